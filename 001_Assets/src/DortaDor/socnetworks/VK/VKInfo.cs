/*
 * Parses VK API JSON replies into UserData profiles kept in static fields. SetUserData fills
 * userInfo from the first entry of the response list, and SetFriendsData rebuilds friendsInfo from
 * response.items. Both rely on ParseUserData, which maps names, photo links, id and sex onto
 * SocialData fields and returns null on any cast or format error.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class VKData {

	public class UserData : SocialData
	{
		public string userFirstName;
		public string userSecondName;

		public UserData()
		{
			userFirstName			= string.Empty;
			userSecondName			= string.Empty;
		}
	}

	public static UserData userInfo;
	public static List<UserData> friendsInfo = new List<UserData>();

	public static bool SetUserData (string jsonString)
	{
		IDictionary jsonDictionary = null;
		jsonDictionary = (IDictionary)MiniJSON_dortador.jsonDecode(jsonString);
		try
		{
			if (jsonDictionary.Contains("response"))
			{
				IList response = (IList)jsonDictionary["response"];
				// An empty response list falls through to "Wrong data for parse" and returns
				// false.
				if (response.Count > 0)
				{
					IDictionary user = (IDictionary)response[0];
					if (user != null)
					{
						if ((userInfo = ParseUserData(user)) != null)
							return true;
					}
				}
			}
		}
		catch (Exception err)
		{
			Debug.Log("Wrong format string " + err.ToString() );
			return false;
		}
		Debug.Log("Wrong data for parse");	
		return false;
	}
	public static bool SetFriendsData (string jsonString)
	{
		// Cleared first, so a failed parse leaves only the friends added before it stopped.
		friendsInfo.Clear();
		IDictionary jsonDictionary = (IDictionary)MiniJSON_dortador.jsonDecode(jsonString);
		if(jsonDictionary.Contains("response"))
		{
			IDictionary responseDictionary = (IDictionary)jsonDictionary["response"];
			// The decoder yields numbers as double, hence the double-then-int cast. A count of 0
			// skips parsing and returns true with an empty list.
			if(responseDictionary.Contains("count") && 
			   responseDictionary.Contains("items") && 
			   ((int)((double)responseDictionary["count"]))>0)
			{
				IList friends = (IList)responseDictionary["items"];
				for(int i = 0; i < friends.Count; i++)
				{
					UserData singleFriend = ParseUserData((IDictionary)friends[i]);
					// One friend that cannot be parsed ends the call with false, keeping the
					// friends already added.
					if (singleFriend == null)
						return false;

					friendsInfo.Add(singleFriend);
				}
			}
		}
		else
			return false;
			
		return true;
	}

	private static UserData ParseUserData(IDictionary user)
	{
		try
		{
			UserData singleFriend = new UserData();

			singleFriend.net = SocialNet.VKontakte;

			if (user.Contains ("first_name"))
				singleFriend.userFirstName = (string)user["first_name"];

			if (user.Contains ("last_name"))
				singleFriend.userSecondName = (string)user["last_name"];

			// Missing names stay empty, so userName can be a single space.
			singleFriend.userName = singleFriend.userFirstName + " " + singleFriend.userSecondName;

			// The first key present wins: photo_200, then photo_200_orig, then photo.
			if (user.Contains ("photo_200"))
				singleFriend.photoLink = (string)user["photo_200"];
			else if(user.Contains ("photo_200_orig"))
				singleFriend.photoLink = (string)user["photo_200_orig"];
			else if(user.Contains ("photo"))
				singleFriend.photoLink = (string)user["photo"];

			// On WebGL, http photo links are moved to https. For vk.me links, the host's "cs"
			// prefix and ".vk.me" suffix are removed and the rest becomes a path segment under
			// pp.vk.me, unless the path already starts with 'c'. Other links only change scheme.
			if(BaseComponentClass.isWebGL)
				if(singleFriend.photoLink.StartsWith("http:"))
			{
				string[] chunks			= singleFriend.photoLink .Replace("http://", string.Empty) .Split(new char[] {'/'}, 2);
				string 	link			= singleFriend.photoLink;

				// image https fix
				if ( link .Contains("vk.me") )
				{
					string	str_c			= chunks[1].StartsWith ("c") ? string.Empty : chunks[0] .Replace("cs","c") .Replace(".vk.me", string.Empty) +"/";
					link					= "https://pp.vk.me/" + str_c + chunks[1] ;
				}
				else
				{
					link = link .Replace("http://", "https://");
				}

				singleFriend.photoLink	= link;
			}

			if (user.Contains ("photo_100"))
				singleFriend.smallPhotoLink = (string)user["photo_100"];

			if (user.Contains ("id"))
				singleFriend.socialId = ((long)((double)user["id"])) .ToString();

			// Only a sex value of 1 clears isMale; other values and a missing key leave it true.
			if (user.Contains ("sex"))
				singleFriend.isMale = !(((int)((double)user["sex"])) == 1);


			return singleFriend;
		}
		catch (Exception err)
		{
			Debug.Log("Wrong format string " + err.ToString() );
			return null;
		}
	}
}
