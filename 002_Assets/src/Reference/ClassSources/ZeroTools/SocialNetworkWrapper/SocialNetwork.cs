/*
 * Declares the supported social networks, the permission kinds, and the interface each network
 * backend implements. Most interface calls report completion through a callback. GetUserData and
 * GetFriends return their data without one.
 */
using System;

public enum SocialNet
{
	Unknown,
	Facebook,
	Odnoklassniki,
	VKontakte,
	Moymir,
    GameCenter,
}

public enum SocialPermission
{
	Friends,
	Request,
	Publish,
	EMail,
}

public interface SocialInterface
{
	void OpenSession(Action<bool> finish_act);
	void CloseSession(Action<bool> finish_act);

	void CheckPermissions(Action<SocialPermission[]> finish_act);
	/// <summary>
	/// Takes the permissions to ask for and passes the callback an array of permissions.
	/// </summary>
	void GetPermissions(SocialPermission[] permissions, Action<SocialPermission[]> finish_act);

	void ReadUserData(Action<bool> finish_act);
	SocialData GetUserData();

	void ReadFriends(Action<bool> finish_act);
	SocialData[] GetFriends();

	void ReadLocalization(Action<string> finish_act);

	void SendRequest(string friendSocialId, string message, string imageLink, Action<string> finish_act);
}
