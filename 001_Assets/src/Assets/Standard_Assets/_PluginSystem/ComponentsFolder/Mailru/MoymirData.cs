/*
 * Parses Moymir JSON into static records: one user, a friends list, and installed-app flags set on
 * that list. Every parse failure is caught, logged and reported as false. SetFriendsAppsInstalled
 * searches friendsInfo, so it only has an effect after SetFriendsData has filled the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// User and friends data of the Moymir (Mail.ru) social network, parsed from the JSON that MoymirComponent receives
public class MoymirData {

	public class UserData : SocialData
	{
		public UserData() : base(SocialNet.Moymir)
		{
		}
	}

	public static UserData userInfo;
	public static List<UserData> friendsInfo = new List<UserData>();

	public static bool SetUserData(string jsonString)
	{
		try
		{
			// The field is assigned even when parsing fails, so a bad answer leaves userInfo null.
			return (userInfo = ParseUserData((IDictionary)MiniJSON_dortador.jsonDecode(jsonString))) != null;
		}
		catch (Exception err)
		{
			Debug.Log("Wrong format string " + err.ToString());
			return false;
		}
	}

	public static bool SetFriendsData(string jsonString)
	{
		// The list is cleared before parsing. On a bad entry it keeps the friends parsed before
		// that entry, and the method returns false.
		friendsInfo.Clear();
		try
		{
			IList friends = (IList)MiniJSON_dortador.jsonDecode(jsonString);
			for (int i = 0; i < friends.Count; i++)
			{
				UserData singleFriend = ParseUserData((IDictionary)friends[i]);
				if (singleFriend == null)
					return false;

				friendsInfo.Add(singleFriend);
			}
		}
		catch (Exception err)
		{
			Debug.Log("Wrong format string " + err.ToString());
			return false;
		}
		return true;
	}

	// list of the uids of the friends who installed the app
	public static bool SetFriendsAppsInstalled(string jsonString)
	{
		try
		{
			IList uids = (IList)MiniJSON_dortador.jsonDecode(jsonString);
			for (int i = 0; i < uids.Count; i++)
			{
				// Ids are compared as strings; a numeric uid decoded as a double gives its digits,
				// so 123 gives "123". Unknown uids are skipped, and the flags are only ever set,
				// never cleared.
				UserData friend = friendsInfo.Find(x => x.socialId == uids[i].ToString());
				if (friend != null)
					friend.isAppInstalled = true;
			}
		}
		catch (Exception err)
		{
			Debug.Log("Wrong format string " + err.ToString());
			return false;
		}
		return true;
	}

	private static UserData ParseUserData(IDictionary user)
	{
		try
		{
			UserData singleUser = new UserData();
			singleUser.socialId = user["uid"].ToString();

			// The name is "first last" only when both parts exist, otherwise the nick, otherwise
			// it stays unset.
			if (user.Contains("first_name") && user.Contains("last_name"))
				singleUser.userName = (string)user["first_name"] + " " + (string)user["last_name"];
			else if (user.Contains("nick"))
				singleUser.userName = (string)user["nick"];

			if (user.Contains("pic"))
				singleUser.photoLink = (string)user["pic"];
			if (user.Contains("pic_small"))
				singleUser.smallPhotoLink = (string)user["pic_small"];

			// Moymir: sex 0 - male, 1 - female
			if (user.Contains("sex"))
				singleUser.isMale = Convert.ToInt32(user["sex"]) == 0;
			// Any app_installed value other than 1 leaves the flag false; a missing key leaves the
			// default.
			if (user.Contains("app_installed"))
				singleUser.isAppInstalled = Convert.ToInt32(user["app_installed"]) == 1;

			return singleUser;
		}
		catch (Exception err)
		{
			Debug.Log("Wrong format string " + err.ToString());
			return null;
		}
	}
}
