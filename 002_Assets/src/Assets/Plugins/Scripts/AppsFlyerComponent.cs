/*
 * Registers an Android Java AppsFlyer class and caches two strings it reports, the UID and the
 * install referrer. Static properties expose these and return "NotInitialized" until they can be
 * used. Initialization counts as successful only when a non-empty UID is returned. sendEvent
 * forwards name and value pairs to Java once initialized. Separately, LoadComponentParameters
 * deserializes AppsFlyerParams from an XML text asset in Resources.
 */
using UnityEngine;
using System.IO;
using System;
using System.Xml.Serialization;

public class AppsFlyerComponent : BaseComponentClass {

	public static AppsFlyerComponent instance;
	
	public static int PLUGIN_VERSION_CODE = 1;

	private static string uid;
	private static string install_referrer;

	/// <summary>
	/// Deserialized by XmlSerializer, which needs this public parameterless constructor; both
	/// fields default to empty strings when the XML omits them.
	/// </summary>
	public class AppsFlyerParams {
		public string AF_dev_key;
		public string AF_user_id;

		public AppsFlyerParams() {
			this.AF_dev_key = string.Empty;
			this.AF_user_id = string.Empty;
		}
	}

	/// <summary>
	/// Starts as defaults so it is never null before LoadComponentParameters runs.
	/// </summary>
	public static AppsFlyerComponent.AppsFlyerParams currentParameters = new AppsFlyerComponent.AppsFlyerParams();

	public static string UID {
		// Returns the cached value only when an instance exists and is initialized; before init it
		// yields "NotInitialized".
		get { 
			if (AppsFlyerComponent.instance != null && AppsFlyerComponent.instance.isPluginInicialized) {
				return uid;
			} else {
				return "NotInitialized";
			}
		}
		set {
			uid = value;
		}
	}

	public static string INSTALL_REFERRER {
		get { 
			// This getter also requires a non-empty value, so an initialized component whose
			// referrer is "" still yields "NotInitialized".
			if (AppsFlyerComponent.instance != null && 
			    AppsFlyerComponent.instance.isPluginInicialized &&
			    !String.IsNullOrEmpty(install_referrer)) {
				return install_referrer;
			} else {
				return "NotInitialized";
			}
		}
		set {
			install_referrer = value;
		}
	}
	
	public override bool InicializePLuginComponent() {
		instance = this;
		this.isPluginInicialized = false;
		if (Application.platform == RuntimePlatform.Android) {
			this.isPluginInicialized =
				pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", 
				                                       "com.dortador.pluginsystem.appsflyercomponent.AppsFlyerComponentClass", 
				                                       this.gameObject.name, 
				                                       "AFReceiver",  
				                                       AppsFlyerComponent.PLUGIN_VERSION_CODE);
			if (this.isPluginInicialized) {
				this.componentClass = new AndroidJavaClass("com.dortador.pluginsystem.appsflyercomponent.AppsFlyerComponentClass");
				// Both values are written through the setters, which store them unconditionally.
				AppsFlyerComponent.UID = this.componentClass.CallStatic<string>("plugin_getAppsFlyUID");
				AppsFlyerComponent.INSTALL_REFERRER = this.componentClass.CallStatic<string>("plugin_getInstallReferrer");
				// An empty or null UID marks initialization as failed even though componentClass
				// is already assigned.
				this.isPluginInicialized = !String.IsNullOrEmpty(AppsFlyerComponent.uid);
			}
		}
		return this.isPluginInicialized;
	}

	public static void sendEvent(string eventName, string eventValue) {
		// When the component is not ready, a warning is logged by IsPluginInicialized and a second
		// message is logged here.
		if (AppsFlyerComponent.instance != null && AppsFlyerComponent.instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				AppsFlyerComponent.instance.componentClass.CallStatic("plugin_sendEvent", eventName, eventValue);
			}
		} else {
			Debug.Log("Try send AppsFlyer event, but component not initialized");
		}
	}
	
	// Java plugin obejct send message by this function
	public void AFReceiver(string messageFromJava) {
	}

	/// <summary>
	/// Returns true on every non-web-player platform, even if loading fails. On web players it
	/// returns false and currentParameters is left unchanged.
	/// </summary>
	public static bool LoadComponentParameters() {
		XmlSerializer serializer = new XmlSerializer(typeof(AppsFlyerComponent.AppsFlyerParams));
		if (Application.platform != RuntimePlatform.WindowsWebPlayer &&
			Application.platform != RuntimePlatform.OSXWebPlayer) {
			try {
				// A missing asset makes the cast yield null and the bytes access throw. Malformed
				// XML also throws. Either way the catch resets the parameters to defaults.
				Stream parameterStream = new MemoryStream((Resources.Load("PluginParams/AFConfig", typeof(TextAsset)) as TextAsset).bytes);
				StreamReader reader = new StreamReader(parameterStream);
				AppsFlyerComponent.currentParameters = (AppsFlyerComponent.AppsFlyerParams)serializer.Deserialize(reader);
				parameterStream.Dispose();
			} catch (Exception) {
				AppsFlyerComponent.currentParameters = new AppsFlyerComponent.AppsFlyerParams();
				Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/AFConfig.xml");
			}
			return true;
		}
		return false;
	}
	
	void Awake() {
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
