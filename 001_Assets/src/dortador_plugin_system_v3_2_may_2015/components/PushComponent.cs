using UnityEngine;
using System.Collections;
using System.Collections.Generic;


#if UNITY_WSA && (!UNITY_EDITOR)
using WinPlugin;
#endif

#if UNITY_WP_8_1 && (!UNITY_EDITOR)
using WinPlugin;
#endif


public class PushComponent : BaseComponentClass {
	
	public static PushComponent instance;

    public enum PushPlatform { iOS, GCM, Amazon, WP8, METRO, iPhone = iOS }
    public enum PushSendResult { PushSendError, PushSendSccessful }

    public delegate void OnReceivePushDelegate(PushComponent.PushPlatform platform, string ReceivedMessage);
    public delegate void SendPushDelegate(PushSendResult sendResult);
    public static OnReceivePushDelegate onReceivePushDelegate;
    public delegate string CheckAppLaunchParametrs();
    public static CheckAppLaunchParametrs CheckAppLaunchParametrsForPushReciever;

    public static int PLUGIN_VERSION_CODE = 2;
    public static int PLUGIN_ID = 2;
	public static string gcm_sender_id = string.Empty;
    public static string androidMessage = "Hello";


    private static System.Action<string> dp;

	public override bool InicializePLuginComponent(){		
		instanceForCoroutine = this;
		isPluginInicialized = false;
		if (!DortadorServerComponent.LoadComponentParameters ()) {
			return false;
		}

		if (Application.isEditor) {
            #if !UNITY_SAMSUNG_TV
			isPluginInicialized = true;				
            #endif
		} else if (Application.platform == RuntimePlatform.Android) {
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", "com.dortador.pluginsystem.pushcomponent.PushComponentClass", gameObject.name, "PushReceiver", PushComponent.PLUGIN_VERSION_CODE);
			if(isPluginInicialized){
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.pushcomponent.PushComponentClass");
			}
		} else if(Application.platform == RuntimePlatform.IPhonePlayer){	
			return false;
        }
        
        #if UNITY_WSA && (!UNITY_EDITOR)
		if (isWindows) {			
			if(PluginParameters.pluginParameters.enabledPlugins[2])
			{
				WinPlugin.NotificationManager.Init();				
				WinPlugin.NotificationManager.RecieveWinPush = this.PushReceiver;
			}

			isPluginInicialized = true;
		}
		#endif
        #if UNITY_WP_8_1 && (!UNITY_EDITOR)
		if (isWindows) {			
			if(PluginParameters.pluginParameters.enabledPlugins[2])
			{
				WinPlugin.NotificationManager.Init();				
				WinPlugin.NotificationManager.RecieveWinPush = this.PushReceiver;
			}

			isPluginInicialized = true;
		}
		#endif
		return isPluginInicialized;
	}		

	public void PushReceiver(string pushMessage){		
		Debug.Log ("Message from push component: "+pushMessage);

		if (PushComponent.onReceivePushDelegate != null) {
			if(Application.platform == RuntimePlatform.WP8Player){
				PushComponent.onReceivePushDelegate(PushComponent.PushPlatform.WP8, pushMessage);			
			} else if(Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX64 || Application.platform == RuntimePlatform.MetroPlayerX86){
				PushComponent.onReceivePushDelegate(PushComponent.PushPlatform.METRO, pushMessage);			
			} else {
				PushComponent.onReceivePushDelegate(PushComponent.PushPlatform.GCM, pushMessage);
			}
		}
	}

	/// <summary>
	/// Sets the push receiver. Does nothing in the Unity Editor
	/// </summary>
	/// <param name="pushReceiver">Push receiver.</param>
	public static void SetPushReceiver(PushComponent.OnReceivePushDelegate pushReceiver){				

        if (BaseComponentClass.isEditor) {
            return;
        }

		if (instanceForCoroutine.IsPluginInicialized ()) {      

			onReceivePushDelegate = pushReceiver;			
			if (Application.platform == RuntimePlatform.Android) {
                instanceForCoroutine.componentClass.CallStatic("plugin_onUnityReceiverSetted");
                if (AmazonPushComponent.instance != null && AmazonPushComponent.instance.isPluginInicialized) {
                    AmazonPushComponent.onMessageReceiveDelegate = (message) => {
                        onReceivePushDelegate(PushPlatform.Amazon, message);
                    };
                    AmazonPushComponent.ReadPushes();
                }
            }
            #if UNITY_WSA && (!UNITY_EDITOR)
			if(isWindows){
                string currentArguments = PushComponent.CheckAppLaunchParametrsForPushReciever();
                #if UNITY_WSA && (!UNITY_EDITOR)
                #if UNITY_WSA_10_0
                
                if (WinPlugin.NotificationManager.onWinPushRecievedEvent != null) {
                    WinPlugin.NotificationManager.onWinPushRecievedEvent(currentArguments);
                }
                #endif
                #endif
            }
			#endif
            #if UNITY_WP_8_1 && (!UNITY_EDITOR)
			if(isWindows){
                string currentArguments = PushComponent.CheckAppLaunchParametrsForPushReciever();
            }
			#endif
		}
	}
	
	#region helper functions
	public static string GetToken(){
		if (instanceForCoroutine.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.Android) {
                if (!string.IsNullOrEmpty(AmazonPushComponent.registered_id)) {
                    return AmazonPushComponent.registered_id;
                }
                else {
                    return instanceForCoroutine.componentClass.CallStatic<string>("plugin_getToken");
                }
            } else if(Application.platform == RuntimePlatform.IPhonePlayer){	
				return string.Empty;
			}
            #if UNITY_WSA && (!UNITY_EDITOR)
            if (isWindows) {                                
                return WinPlugin.NotificationManager.pushChannelUri;              
            }
            #endif
            #if UNITY_WP_8_1 && (!UNITY_EDITOR)
            if (isWindows) {                                
                return WinPlugin.NotificationManager.pushChannelUri;              
            }
            #endif
        }

		return string.Empty;
	}

	public static void SendPushMessage(string peopleServerId, string iOSMessage,string androidMessage,string androidTitle, string androidParameter){
		if (instanceForCoroutine.IsPluginInicialized ()) {
			instanceForCoroutine.StartCoroutine(SendPushMessageEnumerator(peopleServerId,iOSMessage,androidMessage,androidTitle,androidParameter));			
		}
	}

	/// <summary>
	/// Sends the push message enumerator. Requests dortador server with push message parameters
	/// </summary>
	/// <returns>The push message enumerator.</returns>
	/// <param name="peopleServerId">People server identifier.</param>
	/// <param name="iOSMessage">iOS message.</param>
	/// <param name="androidMessage">Android message.</param>
	/// <param name="androidTitle">Android title.</param>
	/// <param name="androidParameter">Android parameter.</param>
	public static IEnumerator SendPushMessageEnumerator(string peopleServerId, string iOSMessage,string androidMessage,string androidTitle, string androidParameter){
		WWWForm form = new WWWForm ();
		form.AddField ("uid", peopleServerId);
		form.AddField ("message", iOSMessage);
		form.AddField ("messageAndroid", androidMessage);
		form.AddField ("title", androidTitle);
		form.AddField ("type", androidParameter);
		WWW request = new WWW (DortadorServerComponent.componentParameters.URL_SEND_PUSH, form);
		yield return request;	
		
		
		if (request.error != null) {
			Debug.Log ("Push send error:" + request.error);
		} else {
			Debug.Log ("Push response text:" + request.text);
		}	
	}

	#endregion

	#region updates, service functions
	void Update(){
	}
	#endregion
}
