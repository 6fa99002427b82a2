/*
 * Declares the networks and permissions the social layer knows, and the contract each network
 * component implements. Session and Read* calls report success through a callback, after which the
 * matching Get* returns the data that was read.
 */
using UnityEngine;

using API_dortador.Json;

public enum SocialNet
{ 
	Unknown ,
	Facebook,
	VKontakte,
	Odnoklassniki,
	Moymir,
	GoogleAccount,
	XBox,
    GameCenter,
}


public enum SocialPermission
{
	/// <summary>
	/// Friends is the zero value, so a newly allocated SocialPermission array is filled with
	/// Friends.
	/// </summary>
	Friends,
	Request,
	Publish,
	EMail
}



public interface SocialInterface
{
	void OpenSession(System.Action <bool> finish_act);
	void CloseSession(System.Action <bool> finish_act);
	
	void CheckPermissions(System.Action <SocialPermission[]> finish_act);
	void GetPermissions(SocialPermission[] permissions, System.Action <SocialPermission[]> finish_act);
	void ReadUserData(System.Action <bool> finish_act);
    SocialData  GetUserData();
	void ReadFriends(System.Action <bool> finish_act);
    SocialData[] GetFriends();
    void ReadLocalization(System.Action<string> finish_act);
	void SendRequest(string friendSocialId,string message , string imageLink, System.Action<string> finish_act);
}
