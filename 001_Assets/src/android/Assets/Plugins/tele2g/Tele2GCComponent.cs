using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections;

public class Tele2GCComponent : BaseComponentClass {

	public static Tele2GCComponent instance;
	
	public class Tele2Params
	{
		public string 		ApplicationID;
		public Tele2Params(){
			ApplicationID 		= string.Empty;
		}
	}

	[XmlRoot ("S")]
	[Serializable]
	public class FriendInfo
	{		
		[XmlElement("userName")]
		public string userName;
		
		[XmlElement("idInSocialNetwork")]
		public string idInSocialNetwork;
		
		[XmlElement("userPhotoLink")]
		public string userPhotoLink;
		
		[XmlElement("isMale")]
		public bool isMale;
		
		public FriendInfo()
		{		
			userName = string.Empty;
			idInSocialNetwork = string.Empty;
			userPhotoLink = string.Empty;
			isMale = false;
		}
	}
	
	public static  Tele2Params 	currentParameters = new Tele2Params();
	
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;
		if(Application.platform == RuntimePlatform.Android){
			is_login_in_process = true;
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent",
																		"com.dortador.pluginsystem.tele2gccomponent.Tele2GCComponent",
																		gameObject.name,
																		"Tele2GCReceiver",
																		PLUGIN_VERSION_CODE);
			if(isPluginInicialized == true){
				componentClass = new AndroidJavaClass ("com.dortador.pluginsystem.tele2gccomponent.Tele2GCComponent");
			}
		}
		
		return isPluginInicialized;
	}
	
	public static  int						PLUGIN_VERSION_CODE 			= 1;
	
	public static	string user_id = string.Empty;
	public static	string photo_url = string.Empty;
	public static	string user_name = string.Empty;
	public static	bool   is_logged_in = false;
	public static	bool   is_embryo = true;
	public static 	bool is_login_in_process	= false;
	public static 	System.Action<string,string> onLoginComplete;
	
	public static void Login( bool isRegisteredOnly, System.Action<string,string> _continue = null ){
		if(instance != null && instance.isPluginInicialized){
			onLoginComplete = _continue;
			instance.componentClass.CallStatic("plugin_TryToLogin",isRegisteredOnly);
		}else{
			if(_continue != null){
				_continue.Invoke("fail",string.Empty);
			}
			onLoginComplete = null;
		}
	}
	
	public static void Logout( System.Action<string,string> callBack ){
		if(instance != null && instance.isPluginInicialized){
			instance.componentClass.CallStatic("plugin_Logout");
			user_id = string.Empty;
			user_name = string.Empty;
			photo_url = string.Empty;
			is_logged_in = false;
			Login(true,callBack);
		}
	}

	public delegate void TransactionResultDelegate(TransactionResult openingResult);
	public enum TransactionResult{
		TransactionSuccess,
		TransactionFailure
	}

	public static TransactionResultDelegate requestResultDelegate = null;
	public static TransactionResultDelegate getFriendsResultDelegate = null;


	public static void SendRequest(string user_id, TransactionResultDelegate resultDelegate){
		requestResultDelegate = resultDelegate;
		instance.componentClass.CallStatic("plugin_SendRequest",user_id);
	}
	
	public void Tele2GCReceiver (string messageFromJava){
		
		Debug.Log("Tele2GCComponent MESSAGE FROM JAVA:" + messageFromJava);
		is_login_in_process = false;
		if(messageFromJava.StartsWith ("{")){
			IDictionary jsonObject = (IDictionary)MiniJSON_dortador.jsonDecode(messageFromJava);
			if(jsonObject["command"].Equals("LoginSuccess")){
				string signInCode = jsonObject["signInCode"] as string;
				string signature="none";
				IDictionary jsonInner = (IDictionary)MiniJSON_dortador.jsonDecode(signInCode);
				if(jsonObject.Contains("signature")){
					signature = jsonObject["signature"] as string;
				}
				
				user_id = (string) jsonInner["accountId"];
				user_name = "Player";
				is_embryo = (bool) jsonInner["isEmbryo"];
				is_logged_in = true;
				if(onLoginComplete != null){
					onLoginComplete(jsonObject["signInCode"] as string,signature);
					onLoginComplete = null;
				}
			}else {
				Debug.Log("Tele2GC messageFromJava:"+messageFromJava);
			}
		}
		else if(messageFromJava.Equals ("ConnectionFailed")){
			user_id = string.Empty;
			user_name = string.Empty;
			photo_url = string.Empty;
			is_logged_in = false;
		}
		else if(messageFromJava.Equals ("LoginFailed")){
			user_id = string.Empty;
			user_name = string.Empty;
			photo_url = string.Empty;
			is_logged_in = false;
			if(onLoginComplete != null){
					onLoginComplete("fail",string.Empty);
					onLoginComplete = null;
			}
		}
		else if(messageFromJava.Equals ("RequestSended")){
			if (requestResultDelegate != null){
				requestResultDelegate(TransactionResult.TransactionSuccess);
				requestResultDelegate = null;
			}
		}
		else if(messageFromJava.Equals ("RequestFailed")){
			if (requestResultDelegate != null){
				
				requestResultDelegate(TransactionResult.TransactionFailure);
				requestResultDelegate =null;
			}
		}
	
	}
	
	
	/*Data save and display*/
	public static bool SaveComponentParameters(	string AppID )
	{
		return true;
	}

		
	public static bool LoadComponentParameters ()
	{
		XmlSerializer ser = new XmlSerializer(typeof(Tele2Params));
		
		#if  UNITY_ANDROID
		TextAsset level = Resources.Load("PluginParams/Tele2GCConfig",typeof(TextAsset)) as TextAsset;

		try{
		Stream fsLevel = new MemoryStream(level.bytes);
		TextReader tsrLevel = new StreamReader(fsLevel);
		currentParameters = (Tele2Params)(ser.Deserialize(tsrLevel));
		fsLevel.Dispose();
		}
		catch(Exception e) {
			currentParameters = new Tele2Params();
			Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/Tele2GCConfig.xml" );
		}
		#endif
		return true;
	}
	
	
	void Awake(){
		
	}
}
