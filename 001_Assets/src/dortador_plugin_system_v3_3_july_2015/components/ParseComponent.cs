using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

#if UNITY_WSA && (!UNITY_EDITOR)
using WinPlugin;
#endif

#if UNITY_WP_8_1 && (!UNITY_EDITOR)
using WinPlugin;
#endif

public class ParseComponent : BaseComponentClass{
	public delegate void OnReceivePushDelegate(string ReceivedMessage);
	public static OnReceivePushDelegate onReceivePushDelegate;
	public static System.Action<string,string> initWinParse;
	public static System.Action<string,string> setWinInstallationKey;
	public static System.Action checkStartFromPush;
	public delegate void ResultDelegate(bool success);

	/// <summary>
	/// Parse component parameters
	/// </summary>
	public class ParseComponentParameters{
		public string applicationId = string.Empty;
		public string clientKey     = string.Empty;
		public string restApiKey    = string.Empty;
		public string dotNetKey 	= string.Empty;
		public string[] soundFileNames = new string[0];

		public ParseComponentParameters(){
			applicationId = string.Empty;
			clientKey = string.Empty;
			restApiKey = string.Empty;
			dotNetKey = string.Empty;
			soundFileNames = new string[0];
		}
	}
	
	public static ParseComponent instance;
	
	public static ParseComponentParameters currentComponentParameters;
	
	#region init plugin functions
	/// <summary>
	/// Inicializes the Parse component after loading its configuration.
	/// Returns whether it is succesfully inicialized or not
	/// </summary>
	/// <returns><c>true</c>, if inicialized.</returns>
	public override bool InicializePLuginComponent(){
		if (isPluginInicialized)
			return true;

		instance = this;		
		if (Application.isEditor) {
			isPluginInicialized = true;			
		}

		if (LoadComponentParameters ()) {		
			if (Application.platform == RuntimePlatform.Android) {
				isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", "com.dortador.pluginsystem.parsecomponent.ParseComponentClass", gameObject.name, "ParseMessageReceiver", 1);
				if(isPluginInicialized){
					componentClass = new AndroidJavaClass("com.dortador.pluginsystem.parsecomponent.ParseComponentClass");
				}
			}
			#if UNITY_WSA && (!UNITY_EDITOR)
			if(isWindows){
				if(initWinParse!=null && WinPlugin.BaseFunctions.isNetworkAvaliable()){
					initWinParse(currentComponentParameters.applicationId,currentComponentParameters.dotNetKey);
					isPluginInicialized = (setWinInstallationKey!=null) && (checkStartFromPush!=null);
				} else {
					Debug.Log ("FAILED TO INIT PARSE. Install Parse NuGet Package and and init it using initWinParse Action");
					isPluginInicialized = false;
				}
			}
			#endif
			#if UNITY_WP_8_1 && (!UNITY_EDITOR)
			if(isWindows){
				if(initWinParse!=null && WinPlugin.BaseFunctions.isNetworkAvaliable()){
					initWinParse(currentComponentParameters.applicationId,currentComponentParameters.dotNetKey);
					isPluginInicialized = (setWinInstallationKey!=null) && (checkStartFromPush!=null);
				} else {
					Debug.Log ("FAILED TO INIT PARSE. Install Parse NuGet Package and and init it using initWinParse Action");
					isPluginInicialized = false;
				}
			}
			#endif
			if(isWeb){
				isPluginInicialized = true;
			}
		}
		
		return isPluginInicialized;
	}

	public static void RegisterPushNotification(){
		
		if (instance != null && instance.IsPluginInicialized()) {
		}		
		
	}

	public static void CallParseFunction(string functionName, Dictionary<string,string> parameters, ResultDelegate resultDelegate = null){
		if (instance != null && instance.IsPluginInicialized ()) {
			instanceForCoroutine.StartCoroutine(CallFunctionRequest(functionName,parameters,resultDelegate));
		}		
	}

	public static void SetInstallationKey(string key, string value){
		if (instance != null && instance.IsPluginInicialized ()) {
			if(Application.platform == RuntimePlatform.Android){
				instance.componentClass.CallStatic("plugin_addApplicationKey",key,value);
			}

			#if UNITY_WSA && (!UNITY_EDITOR)
			if(isWindows){
				if(setWinInstallationKey!=null){
					setWinInstallationKey(key,value);
				} else {
					Debug.Log ("FAILED TO SET PARSE INSTALLATION KEY. Subscribe to setWinInstallationKey in native xaml project");
				}
			}
			#endif
			#if UNITY_WP_8_1 && (!UNITY_EDITOR)
			if(isWindows){
				if(setWinInstallationKey!=null){
					setWinInstallationKey(key,value);
				} else {
					Debug.Log ("FAILED TO SET PARSE INSTALLATION KEY. Subscribe to setWinInstallationKey in native xaml project");
				}
			}
			#endif
		} else {
			#if UNITY_WSA && (!UNITY_EDITOR)
			if(isWindows && instance!=null && instance.InicializePLuginComponent()){				
				setWinInstallationKey(key,value);
			}
			#endif
			#if UNITY_WP_8_1 && (!UNITY_EDITOR)
			if(isWindows && instance!=null && instance.InicializePLuginComponent()){				
				setWinInstallationKey(key,value);
			}
			#endif
		}
	}

	public static void SetPushReceiver(OnReceivePushDelegate onReceiveDelegate){
		if (instance != null && instance.IsPluginInicialized()) {
			onReceivePushDelegate = onReceiveDelegate;
			if(Application.platform == RuntimePlatform.Android){
				instance.componentClass.CallStatic("plugin_registerPushReceiver","PushReceiver");
			}
			#if UNITY_WSA && (!UNITY_EDITOR)
			if(isWindows){
				if(checkStartFromPush!=null){
					checkStartFromPush();
				}
			}
			#endif
			#if UNITY_WP_8_1 && (!UNITY_EDITOR)
			if(isWindows){
				if(checkStartFromPush!=null){
					checkStartFromPush();
				}
			}
			#endif
		}
	}


	#endregion

	#region helper functions
	public static bool SaveComponentParameters(string _applicationId, string _clientKey, string parseRestApiKey, string _dotNetKey, string[] soundFiles = null){
		if (soundFiles == null) soundFiles = new string[0];	
		return BaseComponentClass.SaveComponentParameters (new ParseComponentParameters (){applicationId = _applicationId, clientKey = _clientKey, restApiKey=parseRestApiKey, dotNetKey=_dotNetKey, soundFileNames = soundFiles},"ParseConfig");
	}
	
	public static bool LoadComponentParameters(){
		return BaseComponentClass.LoadComponentParameters (out currentComponentParameters,"ParseConfig");
	}
	
	private static string[] ToStringArray (ICollection collection)
	{
		var stringArray = new string[collection.Count];
		collection.CopyTo(stringArray, 0);
		return stringArray;
	}

	private static Dictionary<string, ResultDelegate> callbackList = new Dictionary<string, ResultDelegate>();

	private static void AddCallbackDelegate(string callbackName, ResultDelegate resultDelegate){
		if(resultDelegate!=null && !callbackList.ContainsKey(callbackName)) {
			callbackList.Add (callbackName, resultDelegate);
		}
	}

	private void ParseMessageReceiver(string resultString){		
		string[] parsedData = resultString.Split (new char[]{'_'});
		string key = parsedData[0];
		bool isSuccess = true;
		if (parsedData.Length > 1) {
			isSuccess = parsedData[1] == "true";
		}
		if (callbackList.ContainsKey (key)) {			
			callbackList [key].Invoke (isSuccess);
			callbackList.Remove (key);
		}
	}

	public void PushReceiver(string PushMessage){

		if (onReceivePushDelegate != null) {            
            onReceivePushDelegate.Invoke(PushMessage);
		}
		
	}


	private static IEnumerator CallFunctionRequest(string functionName, Dictionary<string,string> parameters, ResultDelegate resultDelegate){
		string  jsonParams = MiniJSON_dortador.jsonEncode(parameters);

		var headers = new WWWForm().headers;
		headers.Add("X-Parse-Application-Id",currentComponentParameters.applicationId);
		headers.Add("X-Parse-REST-API-Key",currentComponentParameters.restApiKey);
		headers["Content-Type"] = "application/json";
		var request = new WWW("https://api.parse.com/1/functions/"+functionName, Encoding.UTF8.GetBytes(jsonParams),headers);

		yield return request;

		bool success = false;
		if (string.IsNullOrEmpty (request.error)) {
			success = true;
		} else {
			Debug.LogError("Parse rest api error: "+request.error);
			Debug.Log(request.text);
		}
		if (resultDelegate != null) {
			resultDelegate(success);
		}
	}

	#endregion

	void Awake(){
	}
}
