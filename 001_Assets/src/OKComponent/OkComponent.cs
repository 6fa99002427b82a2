/*
 * Connects the game to a social network through a native Android plugin class and exposes it
 * through SocialInterface. Static entry points such as Login, GetUserData, GetFriendsData and
 * GetAppUsers store a one-shot delegate and call the native class. The native side answers with a
 * JSON string on OKReceiver, which uses its "method" field to route the reply to OKData or to the
 * stored delegate. In the editor these calls finish at once, with sample user and friend data.
 * Settings come from an XML resource read during initialization, and the SocialInterface methods
 * wrap the static calls and turn their results into booleans or strings.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

public class OKComponent : BaseComponentClass, SocialInterface {
	
	public static int PLUGIN_VERSION_CODE = 1;
	
	public static OKComponent instance;
	
	public static OKAPIScript API;
	
	/// <summary>
	/// Records whether friend data is sorted at present, so that SortFriendsAlphabetically sorts
	/// only when this changes from false to true.
	/// </summary>
	public static bool is_sortFriendsAlphabetic = false;
	public static bool IsLoggedIn = false;
	
	public static bool isLogin_finished = false;
	/// <summary>
	/// Each delegate holds one pending callback, and a new call of the same kind replaces it.
	/// </summary>
	public static TransactionResultDelegate Login_delegate = null;
	public static TransactionResultDelegate permissionRequestDelegate = null;
	public static TransactionResultDelegate getUserDataDelegate = null;
	public static TransactionResultDelegate getFriendsDataDelegate = null;
	public static TransactionResultDelegate getAppUsersDelegate = null;
	public static TransactionResultDelegate feedDialogDelegate = null;
	public static TransactionResultDelegate postPhotoDelegate = null;
	public static RequestResultDelegate requestDialogDelegate = null;
	public static RequestResultDelegate inviteDialogDelegate = null;
	
	public enum TransactionResult{  TransactionSuccess,
		TransactionFailure,
	};
	public delegate void TransactionResultDelegate(TransactionResult openingResult);
	public delegate void RequestResultDelegate(TransactionResult openingResult, string[] IDs);
	public delegate void StringResultDelegate(string _str);
	
	public override bool InicializePLuginComponent(){

		isPluginInicialized = false;
		instance=this;
		// Parameters are loaded before the platform checks, so currentParameters is filled on
		// every platform.
		LoadComponentParameters();

		if (Application.isEditor) {
			Debug.Log("Editor Login Callback");
			isLogin_finished = true;
            isPluginInicialized = true;

            // Login never stores its delegate in the editor, so only a value assigned to this
            // public field beforehand is answered here.
            if (Login_delegate != null)
            {
                Login_delegate(TransactionResult.TransactionSuccess);
            }
        }
		
		// The editor is not reported as Android, so this branch is skipped there and the editor
		// result set above stands.
		if(Application.platform==RuntimePlatform.Android){
			isPluginInicialized=pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent","com.dortador.pluginsystem.okcomponent.OKComponentClass",gameObject.name,"OKReceiver",PLUGIN_VERSION_CODE);
			if(isPluginInicialized){
				componentClass=new AndroidJavaClass("com.dortador.pluginsystem.okcomponent.OKComponentClass");
			}
		}
		return isPluginInicialized;
	}
	
	public static OKParams currentParameters = new OKParams();
	/// <summary>
	/// Filled by XmlSerializer from the config resource; fields missing from the XML keep the empty
	/// strings set by the constructor.
	/// </summary>
	public class OKParams{
		public string pub_key;
		public string secret_key;
		public string app_id = string.Empty;
		public string payments_server;
		
		public OKParams(){
			pub_key = string.Empty;
			secret_key = string.Empty;
			app_id = string.Empty;
			payments_server = string.Empty;
		}
	}
	
	public static void Login(TransactionResultDelegate newDelegate,string permissions=""){
		if(instance==null || !instance.isPluginInicialized){
			Debug.Log("Try to login OK but OKComponent not Initialized");
			return;
		}

		// The editor path marks the session as logged in and answers at once without storing
		// Login_delegate; on a device the answer arrives through OKReceiver.
		if (Application.isEditor) {
			IsLoggedIn = true;
            isLogin_finished = true;
            newDelegate(TransactionResult.TransactionSuccess);
            return;
        }
		
		Login_delegate=newDelegate;
		instance.componentClass.CallStatic("plugin_OAuth");
	}
	
	public static void LogOut(){
		
		if(Application.isEditor ){
			return;
		}
		
		if(instance!=null && instance.isPluginInicialized){
			instance.componentClass.CallStatic("plugin_Logout");
		}
	}
	
	public static void GetUserData(TransactionResultDelegate newDelegate){
		if(instance==null || !instance.isPluginInicialized){
			Debug.Log("Try to Get OK UserData but OKComponent not Initialized");
			return;
		}
		// Stored before the editor branch so both paths register the delegate; in the editor a
		// fixed sample record goes to OKData instead of a native call.
		getUserDataDelegate=newDelegate;

		if (Application.isEditor) {
			OKData.SetUserData("{\"uid\":\"100000000001\",\"name\":\"Demo User\",\"gender\":\"male\",\"pic190x190\":\"http://i500.mycdn.me/res/stub_128x96.gif\"}");
			return;
		}

		instance.componentClass.CallStatic("plugin_getUserData");
	}
	
	public static void GetFriendsData(TransactionResultDelegate newDelegate){
		if(instance==null || !instance.isPluginInicialized){
			Debug.Log("Try to Get OK FriendsData but OKComponent not Initialized");
			return;
		}
		getFriendsDataDelegate=newDelegate;
		
		if (Application.isEditor) {
			OKData.SetFriendsData("[{\"uid\":\"100000000002\",\"name\":\"Demo Friend One\",\"gender\":\"male\",\"pic190x190\":\"http://i500.mycdn.me/res/stub_128x96.gif\"},{\"uid\":\"100000000003\",\"name\":\"Demo Friend Two\",\"gender\":\"male\",\"pic190x190\":\"http://i500.mycdn.me/res/stub_128x96.gif\"},{\"uid\":\"100000000004\",\"name\":\"Demo Friend Three\",\"gender\":\"male\",\"pic190x190\":\"http://i500.mycdn.me/res/stub_128x96.gif\"}])");
			return;
		}

		instance.componentClass.CallStatic("plugin_getFriendsData");
	}
	
	public static void GetAppUsers(TransactionResultDelegate newDelegate){
		// The editor check runs before the initialization check, so in the editor the delegate
		// succeeds even if the component never initialized.
		if (Application.isEditor) {
			newDelegate(TransactionResult.TransactionSuccess);
			return;
		}


		if(instance==null || !instance.isPluginInicialized){
			Debug.Log("Try to Get OK AppUsers but OKComponent not Initialized");
			return;
		}
		getAppUsersDelegate=newDelegate;
		instance.componentClass.CallStatic("plugin_getAppUsers");
	}
	
	public static void InviteFriend(string text,string id,RequestResultDelegate newDelegate = null){
		if(instance==null || !instance.isPluginInicialized){
			Debug.Log("Try to Invite OK Friend, but OKComponent not Initialized");
			return;
		}
		inviteDialogDelegate=newDelegate;
	}
	
	public static void ShowInviteDialog(string text, RequestResultDelegate newDelegate = null){
		if(instance==null || !instance.isPluginInicialized){
			Debug.Log("Try to show OK Invite dialog but OKComponent not Initialized");
			return;
		}
		inviteDialogDelegate=newDelegate;		
	}
	
	public static void SendRequestToFriend(string text,string id,RequestResultDelegate newDelegate = null){
		if(instance==null || !instance.isPluginInicialized){
			Debug.Log("Try to send OK request but OKComponent not Initialized");
			return;
		}
		requestDialogDelegate=newDelegate;
	}
	
	public static void ShowRequestDialog(string text, RequestResultDelegate newDelegate = null){
		if(instance==null || !instance.isPluginInicialized){
			Debug.Log("Try to show OK request dialog but OKComponent not Initialized");
			return;
		}
		requestDialogDelegate=newDelegate;
	}
	
	public static void PostMediaTopic(string message, string imageUrl, string title){
		if(instance!=null && instance.isPluginInicialized){

		}
	}
	
	public static void SortFriendsAlphabetically(bool _isSort){
		// Sorts only when sorting is switched from off to on; switching it off calls nothing and
		// only clears the flag.
		if(_isSort && !is_sortFriendsAlphabetic){
			OKData.SortFriendsData();
		}
		is_sortFriendsAlphabetic=_isSort;
	}
	

	public static bool SaveComponentParameters(string pub_key, string secret_key, string app_id,string payments_server){
		return true;
	}
	
	public static bool LoadComponentParameters(){
		XmlSerializer serializer = new XmlSerializer(typeof(OKParams));
		try{
			// If the resource is missing, the TextAsset cast yields null and reading .bytes
			// throws, which the catch turns into empty parameters; malformed XML lands in the
			// catch as well.
			Stream m = new MemoryStream(((TextAsset)Resources.Load("PluginParams/OKConfig", typeof(TextAsset))).bytes);
			StreamReader sReader = new StreamReader(m);
			currentParameters = (OKParams)serializer.Deserialize(sReader);
			m.Dispose();
		}catch(System.Exception){
			currentParameters = new OKParams();
			Debug.Log("No parameters file "+Application.dataPath+"/Resources/PluginParams/OKConfig.xml");
		}
		// Returns true in both cases, whether the file was read or the defaults were used.
		return true;
	}
	
	public void OKReceiver(string messageFromJava){
		
		Debug.Log("OK Receiver: " + messageFromJava);
		
		// Expects an object with "method", "result" and "data" entries, for example
		// {"method":"User","result":"SUCCESS","data":"..."}, where "data" is itself a JSON string
		// handed on to OKData.
		IDictionary jsonDict = MiniJSON_dortador.jsonDecode(messageFromJava) as IDictionary;
		
		if (jsonDict["method"] as string == "Login") {
			if (jsonDict["result"] as string == "SUCCESS") {
				Login_delegate(TransactionResult.TransactionSuccess);
			} else {
				Login_delegate(TransactionResult.TransactionFailure);
			}
		} else if (jsonDict["method"] as string == "User") {
			if (jsonDict["result"] as string == "SUCCESS") {
				// On success the data goes to OKData, while a failure calls the stored delegate
				// here directly.
				OKData.SetUserData(jsonDict["data"] as string);
			} else {
				getUserDataDelegate(TransactionResult.TransactionFailure);
			}
		} else if (jsonDict["method"] as string == "Friends") {
			if (jsonDict["result"] as string == "SUCCESS") {
				OKData.SetFriendsData(jsonDict["data"] as string);
			} else {
				getFriendsDataDelegate(TransactionResult.TransactionFailure);
			}
		} else if (jsonDict["method"] as string == "AppUsers") {
			if (jsonDict["result"] as string == "SUCCESS") {
				// App users carry no data here; only success or failure is passed on.
				getAppUsersDelegate(TransactionResult.TransactionSuccess);
			} else {
				getAppUsersDelegate(TransactionResult.TransactionFailure);
			}
		} else {
			Debug.Log("UNKNOWN OK JAVA METHOD");
		}
	}
	
	public void OpenSession(System.Action<bool> finish_act) {
		// Adapts the static Login to SocialInterface, mapping success to true and failure to
		// false.
		Login(delegate(TransactionResult result) {
			finish_act(result == TransactionResult.TransactionSuccess);      
		});
	}
	
	public void CloseSession(System.Action<bool> finish_act) {
		// Reports false at once without calling LogOut.
		finish_act(false);   
	}
	
	public void ReadUserData(System.Action<bool> finish_act) {
		OKComponent.GetUserData(delegate(OKComponent.TransactionResult result) {
			finish_act(result == OKComponent.TransactionResult.TransactionSuccess);
		});
	}
	
	public void ReadFriends(System.Action<bool> finish_act) {
		GetFriendsData(delegate(OKComponent.TransactionResult result) {
			finish_act(result==OKComponent.TransactionResult.TransactionSuccess);
		});
	}
	
	public void CheckPermissions(System.Action<SocialPermission[]> finish_act) {
		// Reports a fixed list of three permissions without asking the native side; GetPermissions
		// returns this same list whatever was requested.
		SocialPermission[] permissions = new SocialPermission[] {
				SocialPermission.Friends,
				SocialPermission.Request,
				SocialPermission.Publish,
			};
		
		finish_act(permissions);
	}
	
	public void GetPermissions(SocialPermission[] permissions, System.Action<SocialPermission[]> finish_act) {
		Debug.LogWarning("OK component don't support change permissions");
		CheckPermissions(finish_act);
	}
	
	public void ReadLocalization(System.Action<string> finish_act) {
		// Always reports "ru", whatever the device settings are.
		string lang = "ru";
		finish_act(lang);
	}
	
	public void SendRequest(string friendSocialId, string message, string imageLink, System.Action<string> finish_act) {


		bool isAppInstalled = false;
		// Searches the cached friends one by one for the target id. An id that is not found leaves
		// isAppInstalled false, so that friend gets an invite rather than a request.
		for(int i=0; i<OKData.friendsInfo.Length;i++){
			OKData.UserData currentFriend = OKData.friendsInfo[i];
			if(currentFriend.socialId == friendSocialId){
				isAppInstalled = currentFriend.isAppInstalled;
				break;
			}
		}

		if (isAppInstalled) {
			// Both branches map the result to "SUCCESS" or "FAIL" for the caller and ignore the
			// ids array.
			SendRequestToFriend(message, friendSocialId, delegate(OKComponent.TransactionResult result, string[] ids) {
				finish_act(result == OKComponent.TransactionResult.TransactionSuccess ? "SUCCESS" : "FAIL");
			});
		} else {
			InviteFriend(message, friendSocialId, delegate(OKComponent.TransactionResult result, string[] ids) {
				finish_act(result == OKComponent.TransactionResult.TransactionSuccess ? "SUCCESS" : "FAIL");
			});
			
		}

	}
	
	public SocialData GetUserData() {
		// Returns the records cached in OKData without making any request.
		return OKData.userInfo;
	}
	
	public SocialData[] GetFriends() {
		return OKData.friendsInfo;
	}
	
	void Awake(){}
}
