using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;


public class SuperSonicComponent : BaseComponentClass {
	public static SuperSonicComponent instance;
	public class SuperSonicParams
	{
		public string ss_app_key;
		public string ss_custom_css;
		public string ss_js_uri;
		public string ss_debug_userid;
		public SuperSonicParams(){
			ss_app_key 		= string.Empty;
			ss_custom_css   = string.Empty;
			ss_js_uri	    = string.Empty;
			ss_js_uri 		= string.Empty;
			ss_debug_userid = string.Empty;
		}
	}

	public static SuperSonicParams currentParameters = new SuperSonicParams();
	
	public override bool InicializePLuginComponent ()
	{
		instance = this;
		isJsApiInitialized = false;
		if(Application.isEditor){
			isPluginInicialized = true;
		}
		if(LoadComponentParameters() && isWeb){
			DynamicAddSDK();
			isPluginInicialized = true;	

		}
		return isPluginInicialized;
	}
	
	public static int PLUGIN_VERSION_CODE 		= 1;
	
	public static bool isJsApiInitialized = false;
	public static bool isVideoCompleted = false;

	public enum VideoState
	{
		Ready,
		Playing,
		NotReady
	}

	public static bool isVideoReady{
		get{
			return video_state == VideoState.Ready;
		}
	}

	public static VideoState video_state = VideoState.NotReady;

	public static System.Action<bool> onVideoShowed = null;
	public static System.Action 	  onVideoCompleted = null;



	public static bool IsBrowserSupported(){
		return true;
	}
	
	public static void DynamicAddSDK(){
		WebLog("adding supersonic.js");
		string fileref = @"
			if(!embed){
				var embed = document.querySelector('[firstFrameCallback=""UnityObject2.instances[0].firstFrameCallback();""]');
				if(!embed){
						embed  = document.querySelector('[value=""UnityObject2.instances[0].firstFrameCallback();""]').parentElement;
				}
			}
			var fileref=document.createElement('script');
			fileref.setAttribute('language','JavaScript');
			fileref.setAttribute('type','text/javascript');
			fileref.setAttribute('src', '" + currentParameters.ss_js_uri + @"');
			document.getElementsByTagName('body')[0].appendChild(fileref);
			embed.SendMessage('DortaDorPluginSystem', 'SuperSonicReceiver', 'api');
		";
		Application.ExternalEval(fileref);
	}
	
	public static void InitializeSuperSonic (string _user_id)
	{
		if(IsBrowserSupported()){
			string ss_user_id 	= PluginParameters.pluginParameters.isDebugBuild == true ? currentParameters.ss_debug_userid : _user_id;
			string ss_css		= currentParameters.ss_custom_css;
			WebLog("ss_user_id:" + ss_user_id);
			WebLog("ss_app_key:" + currentParameters.ss_app_key);
			WebLog("ss_css:" + ss_css);
			if(isJsApiInitialized){
				WebLog("execute ssa_json function");
				string init_url = 
					@"
					window.ssa_json = {
				        'applicationUserId': '" + ss_user_id + @"',
				        'applicationKey': '" + currentParameters.ss_app_key + @"',
						" + (string.IsNullOrEmpty(ss_css) == true ? string.Empty : @"'customCss': '" + ss_css + @"',") + @" 
				        'onCampaignsReady': myBrandConnectReadyEvent, // for auto popup use the string: 'popup',
				        'onCampaignsDone': myBrandConnectDoneEvent, // will be fired when user completed all the available offers
				        'onCampaignOpen': myBrandConnectOpenEvent, // will be fired every time an offer was opened
				        'onCampaignClose': myBrandConnectCloseEvent, // will be fired every time an offer was closed
				        'onCampaignCompleted': myBrandConnectCompletedEvent // will be fired every time an offer was completed
				     };

					// the actual script include from our servers is minified and compressed
					ss_default_height = embed.style.height;
					InitSuperSonicSDK(document,'script');
				";
				Application.ExternalEval(init_url);
			}
			else{
				WebLog("SUPERSONIC JS NOT INITIALIZED");
			}
		}	
		else{
			WebLog("SUPERSONIC DOES NOT SUPPORT THIS BROWSER");
		}
	}
	
	public static void CreateDiv(){
		WebLog("adding ssaAd div");
		string command = @"
			console.log('CreateDiv');
			var container = embed.parentElement;
			var body = document.getElementsByTagName('body')[0];
			var videoElement = document.createElement('div');
			videoElement.setAttribute('id', 'ssaAd');
			videoElement.setAttribute('style','position:absolute; display:block; width:'+embed.width+'px; height:'+embed.height+'px; top:0; left:0; z-index:-1');
			container.appendChild(videoElement);
			container.setAttribute('style', 'position: relative');
			embed.SendMessage('DortaDorPluginSystem', 'SuperSonicReceiver', 'div');
		";
		Application.ExternalEval(command);
	}
	
	 public void SuperSonicReceiver (string messageFromJs){
		WebLog("SuperSonicReceiver:" + messageFromJs);
		if(messageFromJs.Equals("api")){
			
			CreateDiv();}
		if(messageFromJs.Equals("div")){
			isJsApiInitialized = true;
			}
		if(messageFromJs.Equals("ready")){
     		video_state = VideoState.Ready;
		}
		if(messageFromJs.Equals("no_offers")){
     		video_state = VideoState.NotReady;
		}
		if(messageFromJs.StartsWith("opened")){
     		video_state = VideoState.Playing;
		}
		if(messageFromJs.StartsWith("completed")){
     		Debug.Log("ss video completed");
			isVideoCompleted = true;
			if(onVideoCompleted != null)
			{
				onVideoCompleted();
				onVideoCompleted = null;
			}
		}
		if(messageFromJs.StartsWith("closed")){
     		Debug.Log("ss video closed");
			video_state  = VideoState.Ready;
			if(onVideoShowed != null){
				onVideoShowed(isVideoCompleted);
				onVideoShowed = null;
			}
		}
		if(messageFromJs.Equals("done")){
     		video_state = VideoState.NotReady;
		}
		if(messageFromJs.StartsWith("error")){
     		video_state = VideoState.NotReady;
			if(onVideoShowed != null){
				onVideoShowed(false);
				onVideoShowed = null;
			}
		}
	 }
	
	 public static void ShowVideo (System.Action<bool> callBack)
	 {
		if(instance != null && instance.isPluginInicialized && video_state == VideoState.Ready){
			isVideoCompleted = false;
			if(Screen.fullScreen == true && BaseComponentClass.instanceForCoroutine != null){
				BaseComponentClass.instanceForCoroutine.ToggleWebPlayerFullScreen(string.Empty);
			}
			onVideoShowed = callBack;
			string command = @"
				ss_default_height = embed.style.height;
				SSA_CORE.BrandConnect.engage();
			";
			Application.ExternalEval(command);
		}
		else{
			WebLog("video not ready!");
			callBack(false);
		}
	 }

	 public static void WebLog (string message)
	 {
		string log = @"console.log('" + message +"')";
	 }
	 
	 /*Data save and display*/
	 public static bool LoadComponentParameters ()
	 {
		XmlSerializer ser = new XmlSerializer(typeof(SuperSonicParams));
		 
		#if  UNITY_ANDROID
		TextAsset level = Resources.Load("PluginParams/SuperSonicConfig",typeof(TextAsset)) as TextAsset;

		try{
		Stream fsLevel = new MemoryStream(level.bytes);
		TextReader tsrLevel = new StreamReader(fsLevel);
		currentParameters = (SuperSonicParams)(ser.Deserialize(tsrLevel));
		fsLevel.Dispose();
		}
		catch(Exception e) {
			currentParameters = new SuperSonicParams();
			Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/SuperSonicConfig.xml" );
		}
		#endif
		return true;
	}

	 
}
