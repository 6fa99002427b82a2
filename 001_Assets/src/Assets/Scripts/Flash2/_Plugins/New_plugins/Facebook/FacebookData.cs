/*
 * Turns Graph API JSON text into SocialData records for the logged-in user and for one combined
 * friends list, and pulls key/value pairs out of app-request intents. Each Set method decodes
 * through MiniJSON_dortador and parses entries with ParseUserData. Stored data is replaced only
 * after the whole answer has parsed. The friends list holds two halves told apart by
 * isAppInstalled: SetFriendsData replaces the installed half and SetInvitableFriendsData replaces
 * the other, so either half can be refreshed without losing the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Данные Facebook: пользователь и друзья из ответов Graph API (json)
public class FacebookData
{
	public class FbBaseInfo : SocialData
	{
		public FbBaseInfo() : base(SocialNet.Facebook)
		{
		}
	}

	public static FbBaseInfo userFacebookBaseInfo;
	public static List<FbBaseInfo> userFriendsFacebookBaseInfo = new List<FbBaseInfo>();

	public static SocialData userInfo
	{
		get
		{
			return userFacebookBaseInfo;
		}
	}

	/// <summary>
	/// Returns a new array on each call, so a caller keeps a snapshot that later sorting or
	/// refreshing does not change.
	/// </summary>
	public static SocialData[] friendsInfo
	{
		get
		{
			return userFriendsFacebookBaseInfo.ToArray();
		}
	}

	// "me": {"id", "name", "gender", "picture":{"data":{"url"}}}
	public static bool SetUserData(string jsonString)
	{
		// Invalid JSON decodes to null, ParseUserData then fails, and false is returned without
		// touching the stored user.
		FbBaseInfo user = ParseUserData(MiniJSON_dortador.jsonDecode(jsonString) as IDictionary);
		if (user == null)
			return false;
		userFacebookBaseInfo = user;
		return true;
	}

	// "me/friends": {"data":[...]}, friends who play the game
	public static bool SetFriendsData(string jsonString)
	{
		List<FbBaseInfo> friends = ParseFriendsList(jsonString, true);
		if (friends == null)
			return false;
		// Only entries of the same half are dropped. With 3 invitable friends and 5 players
		// stored, the 5 players are replaced by the new list and the 3 stay.
		userFriendsFacebookBaseInfo.RemoveAll(x => x.isAppInstalled);
		userFriendsFacebookBaseInfo.AddRange(friends);
		if (FacebookComponent.is_sortFriendsAlphabetic)
			SortFriendsData();
		return true;
	}

	// "me/invitable_friends": {"data":[...]}, friends without the game
	public static bool SetInvitableFriendsData(string jsonString)
	{
		List<FbBaseInfo> friends = ParseFriendsList(jsonString, false);
		if (friends == null)
			return false;
		userFriendsFacebookBaseInfo.RemoveAll(x => !x.isAppInstalled);
		userFriendsFacebookBaseInfo.AddRange(friends);
		if (FacebookComponent.is_sortFriendsAlphabetic)
			SortFriendsData();
		return true;
	}

	public static void SortFriendsData()
	{
		userFriendsFacebookBaseInfo.Sort((x, y) => string.Compare(x.userName, y.userName, StringComparison.OrdinalIgnoreCase));
	}

	static List<FbBaseInfo> ParseFriendsList(string jsonString, bool isAppInstalled)
	{
		IDictionary response = MiniJSON_dortador.jsonDecode(jsonString) as IDictionary;
		if (response == null || !(response["data"] is IList))
			return null;
		List<FbBaseInfo> friends = new List<FbBaseInfo>();
		foreach (object friendData in (IList)response["data"])
		{
			FbBaseInfo friend = ParseUserData(friendData as IDictionary);
			// One malformed entry rejects the whole answer, so a partial list never reaches the
			// stored friends.
			if (friend == null)
				return null;
			friend.isAppInstalled = isAppInstalled;
			friends.Add(friend);
		}
		return friends;
	}

	static FbBaseInfo ParseUserData(IDictionary user)
	{
		try
		{
			FbBaseInfo info = new FbBaseInfo();
			// A missing or badly typed field, or a null dictionary, throws here or below; the
			// catch turns that into a null result, which is how callers detect a bad entry.
			info.socialId = user["id"].ToString();
			info.userName = user["name"] as string;
			// A missing or unknown gender counts as male; only the exact string "female" gives
			// false.
			info.isMale = (user["gender"] as string) != "female";
			if (user.Contains("picture"))
				info.photoLink = ((IDictionary)((IDictionary)user["picture"])["data"])["url"] as string;
			return info;
		}
		catch (Exception e)
		{
			Debug.Log("Wrong format string " + e.Message);
			return null;
		}
	}

	// app request intent: {"id", "data":"{json}", "from":{"id","name"}}
	public static Dictionary<string, string> GetIntentParameters(string intentDataInJsonFormat)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		try
		{
			// "data" holds JSON inside a string and is decoded a second time, and keys from "from"
			// are written last, so they overwrite same-named keys. Example:
			// {"id":"5","data":"{\"level\":3}","from":{"id":"7","name":"A"}} gives level=3,
			// requestid=5, id=7, name=A.
			IDictionary intentData = (IDictionary)MiniJSON_dortador.jsonDecode(intentDataInJsonFormat);
			if (intentData.Contains("data"))
				foreach (DictionaryEntry pair in (IDictionary)MiniJSON_dortador.jsonDecode((string)intentData["data"]))
					parameters[pair.Key.ToString()] = pair.Value.ToString();
			if (intentData.Contains("id"))
				parameters["requestid"] = intentData["id"].ToString();
			if (intentData.Contains("from"))
				foreach (DictionaryEntry pair in (IDictionary)intentData["from"])
					parameters[pair.Key.ToString()] = pair.Value.ToString();
		}
		catch (Exception e)
		{
			Debug.Log("FB get Intent failed:" + e.Message);
			// On any failure the result is emptied rather than left partial, so the method never
			// returns null.
			parameters.Clear();
		}
		return parameters;
	}
}
