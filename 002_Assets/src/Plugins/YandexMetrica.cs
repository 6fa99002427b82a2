/*
 * Sends analytics events to an Android Java plugin class through the plugin system's main class.
 * On Android, InicializePLuginComponent registers that Java component and, if registration
 * succeeds, keeps an AndroidJavaClass that LogEvent calls. On other platforms the component stays
 * uninitialized and LogEvent does nothing. LoadComponentParameters reads an XML config into
 * currentParameters, which the code here does not read any further.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System;

public class YandexMetrica : BaseComponentClass 
{
	public static YandexMetrica instance;
	public static int PLUGIN_VERSION_CODE = 1;
	
	public class MetricaParams
	{
		public string metricaAppId;
		public string metricaAppIdDebug;
		public int secondsBeforeEndSession;
		
		public MetricaParams ( ) 
		{
			this.metricaAppId = string.Empty;
			this.metricaAppIdDebug = string.Empty;
			// Used together with the empty IDs whenever the config cannot be loaded.
			this.secondsBeforeEndSession = 25;
		}
	}
	
	public static MetricaParams currentParameters = new MetricaParams();
	
	public override bool InicializePLuginComponent ()
	{
		instance = this;
		this.isPluginInicialized = false;
		if (Application.platform == RuntimePlatform.Android) 
		{
			// Passes the Java class name, this GameObject's name, the receiver method name and the
			// version code. componentClass is created only if this call returns true.
			this.isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", 
			                                                                   "com.dortador.pluginsystem.yandexmetrica.YandexMetricaClass",
			                                                                   gameObject.name, 
			                                                                   "MetricaReceiver",
			                                                                   PLUGIN_VERSION_CODE);
			if(this.isPluginInicialized)
				this.componentClass = new AndroidJavaClass("com.dortador.pluginsystem.yandexmetrica.YandexMetricaClass");
		}

		Debug.Log ("YANDEX METRICA INITIALISED:" + isPluginInicialized);
		return this.isPluginInicialized;
	}
	
	/// <summary>
	/// Named as the receiver in the registration call; messages that arrive here are ignored.
	/// </summary>
	public void MetricaReceiver(string messageFromJava)
	{
	}
	
	public static void LogEvent(string eventName)
	{
		// Events are dropped silently when the component is absent or uninitialized. The WP8
		// branch has no body, so only Android sends events.
		if (instance != null && instance.IsPluginInicialized ())
		{
			if (Application.platform == RuntimePlatform.Android) 
			{
				instance.componentClass.CallStatic ("plugin_callMetricaEvent", eventName);
			}
			
			if (Application.platform == RuntimePlatform.WP8Player) 
			{

			}
		}
	}
	
	#region ComponentParameters
	
	public static bool LoadComponentParameters()
	{
		System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(MetricaParams));
		// Web player platforms return false without reading anything. Every other platform returns
		// true even when the config is missing, falling back to the defaults.
		if(!(Application.platform==RuntimePlatform.WindowsWebPlayer||Application.platform==RuntimePlatform.OSXWebPlayer))
		{
			try
			{
				System.IO.Stream stream = new System.IO.MemoryStream((Resources.Load("PluginParams/MetricaConfig", typeof(TextAsset)) as TextAsset).bytes);
				System.IO.StreamReader fs = new System.IO.StreamReader(stream);
				currentParameters = (MetricaParams)serializer.Deserialize(fs);
				stream.Dispose();
			}
			catch(Exception)
			{
				currentParameters = new MetricaParams();
				Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/MetricaConfig.xml");
			}
		}
		else
			return false;
		return true;
	}
	
	#endregion ComponentParameters
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
