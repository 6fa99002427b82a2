/*
 * Bridges Unity code to a Flurry analytics component on Android through static JNI calls.
 * InicializePLuginComponent sets the shared instance, registers with the plugin system, and binds
 * componentClass when registration succeeds. After that, the static Log methods forward events.
 * Each forwarding call checks instance and the initialized flag, so initialization must run first;
 * on other platforms the calls do nothing. LoadComponentParameters reads an XML config from
 * Resources into currentParameters and falls back to defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class FlurryComponent : BaseComponentClass {

	public static FlurryComponent instance;
	public static int PLUGIN_VERSION_CODE = 1;

	public static FlurryParams currentParameters = new FlurryParams();

	//All platforms
	public override bool InicializePLuginComponent() {
		instance = this;
		isPluginInicialized = false;
		if (Application.platform == RuntimePlatform.Android) {
			// The plugin system gets the Java class name, this GameObject's name, the receiver
			// name FlurryReceiver and the version code; its bool result becomes the initialized
			// flag.
			isPluginInicialized = pluginSystemMainClass
				.CallStatic<bool>("plugin_inicializeComponent",
				                  "com.dortador.pluginsystem.flurrycomponent.FlurryComponentClass", gameObject.name,
				                  "FlurryReceiver", PLUGIN_VERSION_CODE);
            if (isPluginInicialized) {
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.flurrycomponent.FlurryComponentClass");

			}
		}
		return isPluginInicialized;
	}

	public void FlurryReceiver(string messageFromJava) {}

	public static void LogEvent(string eventName) {
        if (instance != null && instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_callFlurryEvent", eventName);
			}
		}
	}

	public static void LogEventWithParams(string eventName, Dictionary<string, string> parameters) {
		// Keys and Values enumerate in matching order, so index i of the two arrays forms one
		// pair. An empty dictionary gives two empty arrays and a count of 0.
		string[] keysarray = new string[parameters.Count];
		parameters.Keys.CopyTo(keysarray, 0);
		string[] valuesarray = new string[parameters.Count];
		parameters.Values.CopyTo(valuesarray, 0);
        if (instance != null && instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_callFlurryEventWithParams", eventName, keysarray, valuesarray, parameters.Count);
            }
		}
	}

	public static void LogStartEventWithParams(string eventName, Dictionary<string, string> parameters) {
		string[] keysarray = new string[parameters.Count];
		parameters.Keys.CopyTo(keysarray, 0);
		string[] valuesarray = new string[parameters.Count];
		parameters.Values.CopyTo(valuesarray, 0);
	}

	public static void LogEndEventWithParams(string eventName, Dictionary<string, string> parameters) {
		string[] keysarray = new string[parameters.Count];
		parameters.Keys.CopyTo(keysarray, 0);
		string[] valuesarray = new string[parameters.Count];
		parameters.Values.CopyTo(valuesarray, 0);
	}

	public static bool LoadComponentParameters() {
		XmlSerializer serializer = new XmlSerializer(typeof(FlurryParams));
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer){
			//Not supported on WEBPLAYER
			return false;
		}
		try {
			// Resources.Load returns null when FlurryConfig is absent, so the cast and .bytes
			// throw and the catch restores defaults. The method returns true in that case as well,
			// and false only on web player platforms.
			Stream stream = new MemoryStream(((TextAsset)Resources.Load("PluginParams/FlurryConfig", typeof(TextAsset))).bytes);
			StreamReader reader = new StreamReader(stream);
			currentParameters = serializer.Deserialize(reader) as FlurryParams;
			stream.Dispose();
		} catch (Exception)
		{
			currentParameters = new FlurryParams();
			Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/FlurryConfig.xml");
		}
		return true;
	
	}

	void Awake() {
	}

	void Start() {
	}

	void Update() {
	}

	public class FlurryParams {
		public string flurryAppId;
		public string flurryAppIdDebug;
		public int secondsBeforeEndSession;

		/// <summary>
		/// These defaults apply whenever no config is loaded, including 120 for
		/// secondsBeforeEndSession.
		/// </summary>
		public FlurryParams() {
			flurryAppId = "XXXX";
			flurryAppIdDebug = "XXXX";
			secondsBeforeEndSession = 120;

		}
	}
}
