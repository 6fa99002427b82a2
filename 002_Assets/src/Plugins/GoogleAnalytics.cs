/*
 * Starts a Google Analytics component on Android through the plugin system and loads its tracking
 * id from an XML config. InicializePLuginComponent sets the shared instance and asks the plugin
 * system to register the Java class with GAReceiver as the message target. It binds componentClass
 * only when registration succeeds, and returns false off Android. GAReceiver ignores every
 * message.
 */
using System;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;

public class GoogleAnalytics : BaseComponentClass {

    public static GoogleAnalytics instance;
	public static int PLUGIN_VERSION_CODE = 1;

	public static GoogleAnalyticsParams currentParameters = new GoogleAnalyticsParams();

	#region Common functions
	//All platforms
	public override bool InicializePLuginComponent() {
        instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android) {	//ANDROID section
            isPluginInicialized = pluginSystemMainClass
				.CallStatic<bool>("plugin_inicializeComponent",
				                  "com.dortador.pluginsystem.googleanalyticscomponent.GoogleAnalyticsComponentClass", gameObject.name,
				                  "GAReceiver", PLUGIN_VERSION_CODE);
			if(isPluginInicialized) {
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.googleanalyticscomponent.GoogleAnalyticsComponentClass");
			}
		}

		return isPluginInicialized;
	}

	public void GAReceiver(string messageFromJava) {
	}	

	#endregion

    #region Unity UI and UnityEngine functions
    void Awake() {

    }

    void Start() {

    }
    void Update() {

    }
    #endregion 

    /// <summary>
    /// Returns false on web player platforms without reading anything. Otherwise it returns true,
    /// using defaults when the GAConfig resource is missing or fails to deserialize.
    /// </summary>
    public static bool LoadComponentParameters() {
		XmlSerializer serializer = new XmlSerializer(typeof(GoogleAnalyticsParams));
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer){			//Not supported on WEBPLAYER
			return false;
		}
		try {
			Stream stream = new MemoryStream(((TextAsset)Resources.Load("PluginParams/GAConfig", typeof(TextAsset))).bytes);
			StreamReader reader = new StreamReader(stream);
			currentParameters = serializer.Deserialize(reader) as GoogleAnalyticsParams;
			stream.Dispose();
		} catch (Exception)
		{
			currentParameters = new GoogleAnalyticsParams();
			Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/GAConfig.xml");
		}
		return true;
			
	}

	public class GoogleAnalyticsParams {
		/// <summary>
		/// The XML element ga_tracking_id maps onto trackId, which is empty by default.
		/// </summary>
		[XmlElement("ga_tracking_id")]
		public string trackId;

		public GoogleAnalyticsParams() {
			trackId = string.Empty;
		}
	}
}
