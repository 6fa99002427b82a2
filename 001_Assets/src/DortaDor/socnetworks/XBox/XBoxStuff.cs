/*
 * Xbox Live profile type, with static slots for the signed-in user and the friends list and a
 * callback raised when friends update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class XboxLiveData : SocialData 
{
	public static XboxLiveData user;
	public static List<XboxLiveData>  friends = new List<XboxLiveData>();
	
    public XboxLiveData(string id,string gamerTag,string photo)
	{
		net							= SocialNet.XBox;
		socialId					= id;
		userName					= gamerTag;
		photoLink					= photo;
	}

	public static System.Action onFriendsUpdated;

}
