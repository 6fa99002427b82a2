/*
 * Manages a player's Google account sign-in and friend list on Android. InicializePLuginComponent
 * registers with the plugin system and marks a login as in progress. Login, Logout, SendRequest,
 * ClearRequests and GetFriends call into Java, and the results come back as strings to
 * GoogleAccountReceiver. The receiver updates the static profile fields and fires the matching
 * callbacks. Messages beginning with '{' are JSON with a command field, either LoginSuccess with
 * profile data or FriendsInfo with friend entries; plain strings report login failure or request
 * outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;

public class GoogleAccountComponent : BaseComponentClass {
	public enum TransactionResult {
		TransactionSuccess,
		TransactionFailure
	}	

	public delegate void TransactionResultDelegate(TransactionResult openingResult);

	//Class for player's Google account.
	public static GoogleAccountComponent instance;
	public static int PLUGIN_VERSION_CODE = 1;

	public static string userid = string.Empty;
	public static string photo_url = string.Empty;
	public static string name = string.Empty;
	/// <summary>
	/// Kept in step with userid, name and photo_url. It is set true only on LoginSuccess, and
	/// reset, with those fields cleared, on LoginFailed or Logout.
	/// </summary>
	public static bool is_logged_in = false;
	public static bool is_login_in_process = false;
	public static List<FriendInfo> userFriendsGooglePlusBaseInfo = new List<FriendInfo>();

	public static TransactionResultDelegate requestResultDelegate = null;
	public static TransactionResultDelegate getFriendsResultDelegate = null;
	/// <summary>
	/// onLoginComplete is one-shot: Login sets it and it is cleared after any receiver message.
	/// onLoginSuccess persists and fires on each login result.
	/// </summary>
	public static Action<bool> onLoginComplete;
	public static Action<bool> onLoginSuccess;

	public static GoogleAccountParams currentParameters = new GoogleAccountParams();

	//All platforms
	public override bool InicializePLuginComponent() {		
		instance = this;

		isPluginInicialized = false;
		if (Application.platform == RuntimePlatform.Android) { 
			// Set before the Java call and cleared by the first message of any kind that the
			// receiver gets.
			is_login_in_process = true;
			isPluginInicialized = pluginSystemMainClass
				.CallStatic<bool>("plugin_inicializeComponent",
				                  "com.dortador.pluginsystem.googleaccountcomponent.GoogleAccountComponent", gameObject.name,
				                  "GoogleAccountReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized) {
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.googleaccountcomponent.GoogleAccountComponent");
			}
		}
		Debug.Log("INIT COMPLETE:" + isPluginInicialized);
		return isPluginInicialized;
	}

	/// <summary>
	/// When the component is not ready, the callback is invoked with false at once instead of
	/// waiting for Java.
	/// </summary>
	public static void Login(Action<bool> _continue = null) {
		if (instance != null && instance.isPluginInicialized) {
			onLoginComplete = _continue;
			instance.componentClass.CallStatic("plugin_TryToLogin");
		}else
		{
			if (_continue != null) {
				_continue(false);
			}
			onLoginComplete = null;
		}
	}

	public static void Logout() {
		if (instance != null && instance.isPluginInicialized) {
			instance.componentClass.CallStatic("plugin_Logout");
			userid = string.Empty;
			name = string.Empty;
			photo_url = string.Empty;
			is_logged_in = false;
		}
	}

	public static void SendRequest(TransactionResultDelegate resultDelegate) {
		requestResultDelegate = resultDelegate;
		instance.componentClass.CallStatic("plugin_SendRequest");
	}

	public static void ClearRequests() {
		instance.componentClass.CallStatic("plugin_ClearRequests");
	}

	public static void GetFriends(TransactionResultDelegate resultDelegate) {
		getFriendsResultDelegate = resultDelegate;
		// The list is emptied before the request, so the FriendsInfo reply rebuilds it from
		// scratch.
		userFriendsGooglePlusBaseInfo.Clear();
		instance.componentClass.CallStatic("plugin_GetFriends");
	}

	public void GoogleAccountReceiver(string messageFromJava) {
		Debug.Log("MESSAGE FROM JAVA:" + messageFromJava);
		is_login_in_process = false;
		if (messageFromJava.StartsWith("{")) {
			IDictionary result = MiniJSON_dortador.jsonDecode(messageFromJava) as IDictionary;
			if (result["command"].Equals("LoginSuccess")) {
				userid = (string)result["id"];
				name = (string)result["name"];
				photo_url = (string)result["photo-url"];
				is_logged_in = true;
				if (onLoginSuccess != null) {
					onLoginSuccess(true);
				}
			}else if(result["command"].Equals("FriendsInfo"))
			{
				Debug.Log("FRIENDS RECIEVED TRY TO PARSE");
				FillFriendsList(result);
				getFriendsResultDelegate(TransactionResult.TransactionSuccess);
			}
		}else if (messageFromJava.Equals("LoginFailed")) {
			userid = string.Empty;
			name = string.Empty;
			photo_url = string.Empty;
			is_logged_in = false;
			if (onLoginSuccess != null) {
				onLoginSuccess(false);
			}
		}else if (messageFromJava.Equals("RequestSended")) {
			requestResultDelegate(TransactionResult.TransactionSuccess);
		}else if (messageFromJava.Equals("RequestFailed")) {
			requestResultDelegate(TransactionResult.TransactionFailure);
		}

		// Runs after every message, not only login results, passing the current login state and
		// then clearing the callback. For example, a RequestSended message that arrives after a
		// Login call reports is_logged_in as it stands.
		if (onLoginComplete != null) {
			onLoginComplete(is_logged_in);
		}
		onLoginComplete = null;
	}

	private static void FillFriendsList(IDictionary result) {
		foreach(String key in result.Keys) {
			// Each key starting with entry is treated as one friend object. A malformed entry is
			// logged and skipped without stopping the loop, so the list can end up shorter than
			// the number of entries.
			if (key.StartsWith("entry")) {
				Debug.Log(result[key]);
				try
				{
					IDictionary friend = (IDictionary)result[key];
					FriendInfo newFriend = new FriendInfo();
					newFriend.idInSocialNetwork =(string) friend["id"];
					newFriend.userName = (string)friend["name"];
					if (friend.Contains("photo-url")) {
						newFriend.userPhotoLink = (string)friend["photo-url"];
					}
					if (friend.Contains("gender")) {
						Debug.Log("GENDER:" + friend["gender"]);
						// JSON numbers arrive as double. A gender of 0 maps to isMale true and any
						// other value to false; a missing gender leaves the default false.
						newFriend.isMale = (((double)friend["gender"]) == 0d ? true : false);
					}
					userFriendsGooglePlusBaseInfo.Add(newFriend);
					Debug.Log(newFriend.userName);
				}catch(Exception exc)
				{
					Debug.Log("FRIEND PARSE ERROR:" + exc.Message);
				}								
			}
		}
	}
	#region Unity UI and UnityEngine functions
	void Awake() {

	}

	#endregion

	public static bool SaveComponentParameters(string AppID) {
		return true;
	}

	public static bool LoadComponentParameters() {
		XmlSerializer serializer = new XmlSerializer(typeof(GoogleAccountParams));
		try
		{
			// Resources.Load returns null if GoogleAccountConfig is absent, so the access throws
			// and the catch keeps an empty ApplicationID. True is returned in both cases.
			Stream stream = new MemoryStream(((TextAsset)Resources.Load("PluginParams/GoogleAccountConfig", typeof(TextAsset))).bytes);
			StreamReader reader = new StreamReader(stream);
			currentParameters = serializer.Deserialize(reader) as GoogleAccountParams;
			stream.Dispose();
		} catch (Exception)
		{
			currentParameters = new GoogleAccountParams();
			Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/GoogleAccountConfig.xml");
		}
		return true;
	}

	public class GoogleAccountParams {
		public string ApplicationID;

		public GoogleAccountParams() {
			ApplicationID = string.Empty;
		}
	}

	/// <summary>
	/// Defines an XML-serializable friend record whose root element is named S.
	/// </summary>
	[Serializable]
	[XmlRoot("S")]
	public class FriendInfo {
		[XmlElement]
		public string userName;
		[XmlElement]
		public string idInSocialNetwork;
		[XmlElement]
		public string userPhotoLink;
		[XmlElement]
		public bool isMale;

		public FriendInfo() {
			userName = string.Empty;
			idInSocialNetwork = string.Empty;
			userPhotoLink = string.Empty;
			isMale = false;
		}
	}
}
