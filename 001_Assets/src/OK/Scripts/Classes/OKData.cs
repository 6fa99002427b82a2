/*
 * Keeps Odnoklassniki user, friend and in-game friend records in static fields and fills them from
 * JSON strings decoded by MiniJSON_dortador. Each record is built by ParseUserData, and outcomes
 * are reported through OKComponent delegates as well as return values. SetFriendsData replaces the
 * friend list and then calls OKComponent.GetAppUsers, whose callback reports the friends result.
 * SetAppUsers matches returned ids against that friend list, so the list must be filled first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class OKData
{
	public static UserData userOKBaseInfo;
	public static List<UserData> userFriendsOKBaseInfo = new List<UserData>();
	public static List<UserData> inGameFriendsInfo = new List<UserData>();
	
	public static UserData userInfo
	{
		get
		{
			return userOKBaseInfo;
		}
	}
	
	/// <summary>
	/// ToArray returns a new array on each call, so changing it leaves the list untouched.
	/// </summary>
	public static UserData[] friendsInfo
	{
		get
		{
			return userFriendsOKBaseInfo.ToArray();
		}
	}
	
	/// <summary>
	/// The user field is overwritten even with null on a failed parse, and IsLoggedIn is set only
	/// on success.
	/// </summary>
	public static bool SetUserData(string jsonString)
	{
		var data = (IDictionary)MiniJSON_dortador.jsonDecode(jsonString);
		
		if ((userOKBaseInfo = ParseUserData(data)) == null) {
			OKComponent.getUserDataDelegate(OKComponent.TransactionResult.TransactionFailure);
			return false;
		}
		OKComponent.IsLoggedIn = true;
		OKComponent.getUserDataDelegate(OKComponent.TransactionResult.TransactionSuccess);
		return true;
	}
	
	/// <summary>
	/// Clears the friend list first. If one entry fails to parse, it returns false with only the
	/// earlier entries kept and calls no delegate. After a caught exception it reports failure
	/// through the delegate and still returns true.
	/// </summary>
	public static bool SetFriendsData(string jsonString)
	{
		try
		{
			userFriendsOKBaseInfo.Clear();
			var dict = MiniJSON_dortador.jsonDecode(jsonString) as IList;

			UserData userInfo;
			for(int i = 0; i < dict.Count; i++)
			{
				userInfo = ParseUserData((IDictionary)dict[i]);
				if(userInfo == null)
				{
					return false;
				}
				userFriendsOKBaseInfo.Add(userInfo);
				
			}
			
			// The friends delegate fires from this callback, after optional sorting, rather than
			// when this method returns.
			OKComponent.GetAppUsers((result) => {
				if (result == OKComponent.TransactionResult.TransactionSuccess) {
					if (OKComponent.is_sortFriendsAlphabetic) {
						SortFriendsData();
					}
					if (OKComponent.getFriendsDataDelegate != null) {
						OKComponent.getFriendsDataDelegate(OKComponent.TransactionResult.TransactionSuccess);
					}
				} else {
					if (OKComponent.getFriendsDataDelegate != null) {
						OKComponent.getFriendsDataDelegate(OKComponent.TransactionResult.TransactionFailure);
					}
				}
			});
			
			return true;
			
		}
		catch(Exception e)
		{
			if (OKComponent.getFriendsDataDelegate != null) {
				OKComponent.getFriendsDataDelegate(OKComponent.TransactionResult.TransactionFailure);
			}
			Debug.Log("Failed to set friends data:\n" + e.Message);
		}
		return true;
	}
	
	/// <summary>
	/// Expects an object with a uids array. Each id found among friends marks that same UserData
	/// object as installed and adds it to inGameFriendsInfo, so the flag shows in both lists.
	/// </summary>
	public static bool SetAppUsers(string jsonString)
	{
		try
		{
			var dict = (IDictionary)MiniJSON_dortador.jsonDecode(jsonString);
			IList users = (IList)dict["uids"];
			
			for (int i = 0; i < users.Count; i++) {
				string userId = (string)users[i];
				UserData user = userFriendsOKBaseInfo.Find(x => x.socialId.Equals(userId));
				
				if (user != null) {
					user.isAppInstalled = true;
					inGameFriendsInfo.Add(user);
				}
			}
			
			if (OKComponent.is_sortFriendsAlphabetic) {
				SortFriendsData();
			}
			
			if (OKComponent.getAppUsersDelegate != null) {
				OKComponent.getAppUsersDelegate(OKComponent.TransactionResult.TransactionSuccess);
			}
			
			return true;
		}
		catch(Exception e)
		{
			if (OKComponent.getAppUsersDelegate != null) {
				OKComponent.getAppUsersDelegate(OKComponent.TransactionResult.TransactionFailure);
			}
			Debug.Log("Failed to set friends data:\n" + e.Message);
		}
		return true;
	}
	
	/// <summary>
	/// Uses ordinal, case-insensitive order by userName, so "anna" sorts before "Boris"; only the
	/// friend list is sorted.
	/// </summary>
	public static void SortFriendsData()
	{
		if (userFriendsOKBaseInfo.Count > 1) {
			userFriendsOKBaseInfo.Sort((x, y) => {	return (string.Compare(x.userName, y.userName, StringComparison.OrdinalIgnoreCase)); });
		}
    }
	
	[XmlRoot("S")]
	[Serializable]
	public class UserData : SocialData
	{		
	}
	
	/// <summary>
	/// A missing gender counts as male, and any value other than "male" gives false. Returns null
	/// only when reading throws, for example on a null dictionary.
	/// </summary>
	public static UserData ParseUserData(IDictionary dictForParse)
	{
		try
		{
			var userInfo = new UserData();
			userInfo.net = SocialNet.Odnoklassniki;
			userInfo.userName = dictForParse["name"] as string;
			userInfo.socialId = dictForParse["uid"] as string;
			if (dictForParse.Contains("gender")) {
				userInfo.isMale = (dictForParse["gender"] as string) == "male" ? true : false;
			} else {
				userInfo.isMale = true;
			}
			
			string uriStr = userInfo.photoLink = dictForParse["pic190x190"] as string;
			return userInfo;
		}
		catch(Exception e)
		{
			Debug.Log("Wrong format string " + e.ToString());
			return null;
		}
	}
	/// <summary>
	/// The data field holds a second JSON document as a string and is decoded separately. Keys from
	/// data, then requestid, then the keys of from are merged; a repeated key makes Add throw, and
	/// the result becomes empty.
	/// </summary>
	public static Dictionary<string, string> GetIntentParameters(string parametersInJsonFormat)
	{
		var dict = new Dictionary<string, string>();
		try
		{
			var param = (IDictionary)MiniJSON_dortador.jsonDecode(parametersInJsonFormat);
			
			var invParamStr = (string)param["data"];
			var invParam = (IDictionary)MiniJSON_dortador.jsonDecode(invParamStr);

			foreach (DictionaryEntry kvPair in invParam) {
				dict.Add(kvPair.Key.ToString(), kvPair.Value.ToString());
			}
			dict.Add("requestid", (string)param["id"]);
			
			var fromParam = (IDictionary)param["from"];
			
			foreach (DictionaryEntry kvPair in fromParam) {
				dict.Add(kvPair.Key.ToString(), kvPair.Value.ToString());
			}
			
			return dict;
		}
		catch (Exception e)
		{
			Debug.Log("OK get Intent failed:"+e);
			dict.Clear();
			return dict;
		}
	}
}
