/*
 * Runs the Facebook login chain and the game server requests for the player, keeping the results
 * in static fields: the main user, plus friends split by whether they have the app.
 * StartStandartLoginFlow stores one callback, and each step either starts the next or reports
 * TransactionFailed to it. The steps run in order: session, Facebook user data, server user,
 * Facebook friends, server friends, then TransactionCompleted. Status and statistic calls post
 * forms to URLs from DortadorServerComponent, parse MiniJSON_dortador answers and report through
 * delegates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// Игрок сети: вход через Facebook, id на игровом сервере, статусы, друзья и статистика (DortadorServerComponent)
public class ExtendedUser
{
	public enum OnlinePlayerStatus
	{
		Offline,
		Online,
		InGame,
		InQueue
	}

	public enum TransactionResult
	{
		TransactionSuccess,
		TransactionCompleted,
		TransactionFailed
	}

	public enum GameResult
	{
		FirstPlayerWin,
		SecondPlayerWin
	}

	// хранится в localFriends.xml (LocalFriends)
	public class ExtendedUserData
	{
		/// <summary>
		/// Stays empty for a user the server did not return data for, such as friends without the
		/// app.
		/// </summary>
		public string idInServer = string.Empty;
		public string socialId = string.Empty;
		public string userName = string.Empty;
		public string photoLink = string.Empty;
		public int numberOfGamesWon;
		public int numberOfGamesLost;
		public OnlinePlayerStatus onlineStatusInGame = OnlinePlayerStatus.Offline;
	}

	public delegate void TransactionResultDelegate(TransactionResult result);
	public delegate void StatusDelegate(OnlinePlayerStatus newStatus);
	public delegate void StatusesSetDelegate(TransactionResult result, string[] idsSet, OnlinePlayerStatus[] statusesSet);

	public static ExtendedUserData mainUser = new ExtendedUserData();
	public static List<ExtendedUserData> usersWithInstalledApp = new List<ExtendedUserData>();
	public static List<ExtendedUserData> usersWithoutInstalledApp = new List<ExtendedUserData>();

	/// <summary>
	/// Shared by every step of the chain; starting a new login replaces it, so only the latest
	/// caller hears the outcome.
	/// </summary>
	static TransactionResultDelegate loginDelegate;

	// Facebook session -> user data -> user id on server -> friends -> friends on server
	public static void StartStandartLoginFlow(TransactionResultDelegate resultDelegate)
	{
		loginDelegate = resultDelegate;
		// Without an initialized plugin the callback runs at once, before this method returns.
		if (FacebookComponent.instance == null || !FacebookComponent.instance.IsPluginInicialized())
			loginDelegate(TransactionResult.TransactionFailed);
		else
			FacebookComponent.OpenSessionWithLogin(OnSessionOpened, new string[] { FacebookComponent.Permission.friends });
	}

	static void OnSessionOpened(FacebookComponent.TransactionResult result)
	{
		// GetUserDataAsync returning false also counts as failure, so the callback hears back from
		// this step either way.
		if (result != FacebookComponent.TransactionResult.TransactionSuccess || !FacebookComponent.GetUserDataAsync(OnUserDataReceived))
			loginDelegate(TransactionResult.TransactionFailed);
	}

	static void OnUserDataReceived(FacebookComponent.TransactionResult result)
	{
		if (result != FacebookComponent.TransactionResult.TransactionSuccess)
			loginDelegate(TransactionResult.TransactionFailed);
		else
			BaseComponentClass.instanceForCoroutine.StartCoroutine(GetUserFromServer());
	}

	// answer: {"user":[{"id":"17","won":"0","lost":"0"}]}
	static IEnumerator GetUserFromServer()
	{
		// Uses the Facebook user stored by the previous step.
		SocialData facebookUser = FacebookData.userInfo;
		WWWForm form = new WWWForm();
		form.AddField("socialId", facebookUser.socialId);
		form.AddField("userName", facebookUser.userName);
		form.AddField("photoLink", facebookUser.photoLink);
		WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_USER, form);
		yield return request;
		try
		{
			if (request.error != null)
				throw new Exception(request.error);
			// Only the first entry of "user" is read; an empty array throws and ends the flow as a
			// failure.
			IList users = (IList)((IDictionary)MiniJSON_dortador.jsonDecode(request.text))["user"];
			mainUser = CreateUserData(facebookUser, (IDictionary)users[0]);
		}
		catch (Exception e)
		{
			Debug.Log("Get user from server error: " + e.Message);
			loginDelegate(TransactionResult.TransactionFailed);
			yield break;
		}
		// Friends are requested only after mainUser holds the server id, which
		// GetFriendsFromServer sends as uid.
		FacebookComponent.GetFriendsDataAsync(OnFriendsReceived);
	}

	static void OnFriendsReceived(FacebookComponent.TransactionResult result)
	{
		if (result != FacebookComponent.TransactionResult.TransactionSuccess)
			loginDelegate(TransactionResult.TransactionFailed);
		else
			BaseComponentClass.instanceForCoroutine.StartCoroutine(GetFriendsFromServer());
	}

	// answer: {"friends":[{"id":"18","socialId":"1000...","won":"0","lost":"0","status":"1"}]}
	static IEnumerator GetFriendsFromServer()
	{
		SocialData[] friends = FacebookData.friendsInfo;
		string socialIds = string.Empty;
		// Only friends with the app are sent, each followed by the separator, so two players give
		// "101;202;".
		for (int i = 0; i < friends.Length; i++)
		{
			if (friends[i].isAppInstalled)
				socialIds += friends[i].socialId + ";";
		}
		WWWForm form = new WWWForm();
		form.AddField("uid", mainUser.idInServer);
		form.AddField("friends", socialIds);
		WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_FRIENDS, form);
		yield return request;
		try
		{
			if (request.error != null)
				throw new Exception(request.error);
			IList serverFriends = (IList)((IDictionary)MiniJSON_dortador.jsonDecode(request.text))["friends"];
			// A request or decode error leaves the previous lists untouched, because they are
			// cleared only after the answer has decoded.
			usersWithInstalledApp.Clear();
			usersWithoutInstalledApp.Clear();
			for (int i = 0; i < friends.Length; i++)
			{
				if (!friends[i].isAppInstalled)
				{
					usersWithoutInstalledApp.Add(CreateUserData(friends[i], null));
					continue;
				}
				// A friend with the app whom the server answer does not list is left out of both
				// lists.
				for (int j = 0; j < serverFriends.Count; j++)
				{
					IDictionary serverFriend = (IDictionary)serverFriends[j];
					if (serverFriend["socialId"].ToString() == friends[i].socialId)
					{
						ExtendedUserData friend = CreateUserData(friends[i], serverFriend);
						// The status number maps onto OnlinePlayerStatus in declaration order, so
						// "2" gives InGame.
						friend.onlineStatusInGame = (OnlinePlayerStatus)int.Parse(serverFriend["status"].ToString());
						usersWithInstalledApp.Add(friend);
						break;
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log("Get friends from server error: " + e.Message);
			loginDelegate(TransactionResult.TransactionFailed);
			yield break;
		}
		// Success is reported as TransactionCompleted, not TransactionSuccess.
		loginDelegate(TransactionResult.TransactionCompleted);
	}

	static ExtendedUserData CreateUserData(SocialData socialUser, IDictionary serverData)
	{
		ExtendedUserData user = new ExtendedUserData();
		user.socialId = socialUser.socialId;
		user.userName = socialUser.userName;
		user.photoLink = socialUser.photoLink;
		// Without server data the id stays empty and both counts stay 0.
		if (serverData != null)
		{
			user.idInServer = serverData["id"].ToString();
			user.numberOfGamesWon = int.Parse(serverData["won"].ToString());
			user.numberOfGamesLost = int.Parse(serverData["lost"].ToString());
		}
		return user;
	}

	public static void UpdatePlayerStatus(string userId, OnlinePlayerStatus newStatus, StatusDelegate statusDelegate, TransactionResultDelegate resultDelegate = null)
	{
		// The local status changes at once and is not reverted if the server call fails.
		if (userId == mainUser.idInServer)
			mainUser.onlineStatusInGame = newStatus;
		BaseComponentClass.instanceForCoroutine.StartCoroutine(UpdatePlayerStatusOnServer(userId, newStatus, statusDelegate, resultDelegate));
	}

	static IEnumerator UpdatePlayerStatusOnServer(string userId, OnlinePlayerStatus newStatus, StatusDelegate statusDelegate, TransactionResultDelegate resultDelegate)
	{
		WWWForm form = new WWWForm();
		form.AddField("uid", userId);
		form.AddField("status", (int)newStatus);
		WWW request = new WWW(DortadorServerComponent.componentParameters.URL_UPDATE_STATUS, form);
		yield return request;
		if (request.error != null)
			Debug.Log("Update status error: " + request.error);
		if (statusDelegate != null)
			statusDelegate(request.error == null ? newStatus : OnlinePlayerStatus.Offline);
		if (resultDelegate != null)
			resultDelegate(request.error == null ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailed);
	}

	// statuses of the friends with the game (usersWithInstalledApp)
	public static void GetFriendsStatus(TransactionResultDelegate resultDelegate)
	{
		string[] ids = new string[usersWithInstalledApp.Count];
		for (int i = 0; i < ids.Length; i++)
			ids[i] = usersWithInstalledApp[i].idInServer;
		// Answers are matched back to the list by server id, not by position.
		GetCustomSetStatuses(ids, delegate(TransactionResult result, string[] idsSet, OnlinePlayerStatus[] statusesSet)
		{
			// On failure idsSet is null, so no status changes and only the result is passed on.
			for (int i = 0; idsSet != null && i < idsSet.Length; i++)
			{
				for (int j = 0; j < usersWithInstalledApp.Count; j++)
				{
					if (usersWithInstalledApp[j].idInServer == idsSet[i])
						usersWithInstalledApp[j].onlineStatusInGame = statusesSet[i];
				}
			}
			if (resultDelegate != null)
				resultDelegate(result);
		});
	}

	// answer: {"statuses":[{"id":"18","status":"1"}]}
	public static void GetCustomSetStatuses(string[] ids, StatusesSetDelegate resultDelegate)
	{
		// resultDelegate must not be null. It is called exactly once, with null arrays on failure.
		BaseComponentClass.instanceForCoroutine.StartCoroutine(GetStatusesFromServer(ids, resultDelegate));
	}

	static IEnumerator GetStatusesFromServer(string[] ids, StatusesSetDelegate resultDelegate)
	{
		WWWForm form = new WWWForm();
		// Ids are joined without a trailing separator, such as "18;19".
		form.AddField("uids", string.Join(";", ids));
		WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_STATUSES, form);
		yield return request;
		string[] idsSet;
		OnlinePlayerStatus[] statusesSet;
		try
		{
			if (request.error != null)
				throw new Exception(request.error);
			IList statuses = (IList)((IDictionary)MiniJSON_dortador.jsonDecode(request.text))["statuses"];
			idsSet = new string[statuses.Count];
			statusesSet = new OnlinePlayerStatus[statuses.Count];
			for (int i = 0; i < statuses.Count; i++)
			{
				idsSet[i] = ((IDictionary)statuses[i])["id"].ToString();
				statusesSet[i] = (OnlinePlayerStatus)int.Parse(((IDictionary)statuses[i])["status"].ToString());
			}
		}
		catch (Exception e)
		{
			Debug.Log("Get statuses error: " + e.Message);
			resultDelegate(TransactionResult.TransactionFailed, null, null);
			yield break;
		}
		resultDelegate(TransactionResult.TransactionSuccess, idsSet, statusesSet);
	}

	/// <summary>
	/// Unlike the other requests this one is returned, not started, so the caller must run it with
	/// StartCoroutine.
	/// </summary>
	public static IEnumerator SendStatisticInfo(GameResult gameResult, int firstPlayerId, int secondPlayerId, int firstPlayerScore, int secondPlayerScore, TransactionResultDelegate resultDelegate, string additionalInfo)
	{
		WWWForm form = new WWWForm();
		form.AddField("gameResult", (int)gameResult);
		form.AddField("firstPlayerId", firstPlayerId);
		form.AddField("secondPlayerId", secondPlayerId);
		form.AddField("firstPlayerScore", firstPlayerScore);
		form.AddField("secondPlayerScore", secondPlayerScore);
		form.AddField("info", additionalInfo);
		WWW request = new WWW(DortadorServerComponent.componentParameters.URL_SEND_STATISTIC, form);
		yield return request;
		if (request.error != null)
			Debug.Log("Send statistic error: " + request.error);
		if (resultDelegate != null)
			resultDelegate(request.error == null ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailed);
	}
}
