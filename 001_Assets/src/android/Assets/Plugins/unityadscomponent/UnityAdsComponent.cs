using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
#if UNITY_WWW_IOS
using System.Runtime.InteropServices;
#endif

public class UnityAdsComponent : BaseComponentClass {

	public static UnityAdsComponent instance;
	
	public static System.Action<string, bool> afterShow;
	
	public class UnityAdsParams
	{
		public string 	UAdsAppId;
		
		public UnityAdsParams(){
			UAdsAppId 		= string.Empty;
		}
	}
	
	public static  UnityAdsParams 	currentParameters = new UnityAdsParams();
	
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;
		if(Application.platform == RuntimePlatform.Android){
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent",
																		"com.dortador.pluginsystem.unityadscomponent.UnityAdsComponentClass",
																		gameObject.name,
																		"UAdsReceiver",
																		PLUGIN_VERSION_CODE);
			if(isPluginInicialized == true){
				componentClass = new AndroidJavaClass ("com.dortador.pluginsystem.unityadscomponent.UnityAdsComponentClass");
			}
		}
		return isPluginInicialized;
	}
	
	 public static  int						PLUGIN_VERSION_CODE 			= 1;
		public void UAdsReceiver (string messageFromJava){
		string[] split =  messageFromJava.Split (":"[0]);
		if(messageFromJava.StartsWith("reward")){
			if(afterShow!=null){
				afterShow(split[1],false);	
			}
		}
		else if(messageFromJava.StartsWith("skip")){
			if(afterShow!=null){
				afterShow(split[1],true);	
			}
		}
	
	}
		
	#if UNITY_WWW_IOS
	[DllImport("__Internal")]
	private static extern int ShowUAds(string key);
	#endif
	
	public static void showVideo(string reward_key, System.Action<string, bool> _afterShow = null){
		if(instance != null && instance.IsPluginInicialized()){
			
			if((Application.platform == RuntimePlatform.Android)){
				instance.componentClass.CallStatic("plugin_showVideo",reward_key);
				afterShow = _afterShow;
			}
			
			if((Application.platform == RuntimePlatform.IPhonePlayer)){
				#if UNITY_WWW_IOS
				ShowUAds(reward_key);
				#endif
			}

			if(Application.isEditor){
				if(_afterShow != null){
					_afterShow(reward_key,false);
				}
			}			
		}
		else{
			Debug.Log("Try show UnityAds Video, but component not initialized");
			if(_afterShow != null){
				_afterShow(reward_key, false);
			}
		}
	}

	public static bool isVideoReady(){
		bool result = false;
		if(instance != null && instance.IsPluginInicialized()){
		
			result = instance.componentClass.CallStatic<bool>("plugin_isReady");

			
		}
		else{
			Debug.Log("Try check UnityAds Video, but component not initialized");
		}
		return result;
	}
	 
	 /*Data save and display*/
	 public static bool LoadComponentParameters ()
	 {
		XmlSerializer ser = new XmlSerializer(typeof(UnityAdsParams));
		
		#if  UNITY_ANDROID
		if(Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer){
		
		TextAsset level = Resources.Load("PluginParams/UAdsConfig",typeof(TextAsset)) as TextAsset;

		try{
		Stream fsLevel = new MemoryStream(level.bytes);
		TextReader tsrLevel = new StreamReader(fsLevel);
		currentParameters = (UnityAdsParams)(ser.Deserialize(tsrLevel));
		fsLevel.Dispose();
		}
		catch(Exception e) {
			currentParameters = new UnityAdsParams();
			Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/UAdsConfig.xml" );
		}
		return true;
		}
		#endif
		return false;
	}
	
	 void Awake(){}
}
