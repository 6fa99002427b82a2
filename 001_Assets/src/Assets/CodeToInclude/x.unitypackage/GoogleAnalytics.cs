/*
 * Sends screen names and timing measurements to an Android analytics plugin class. On other
 * platforms initialization leaves the component uninitialized, and the plugin calls do nothing.
 * StartTimingEvent and EndTimingEvent measure wall-clock time on the device, and EndTimingEvent
 * passes the elapsed milliseconds to SetTiming, which forwards them to the plugin. The tracking ID
 * is read from an XML resource.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : BaseComponentClass {
	
	public class GoogleAnalyticsParams
	{
		[XmlElement("ga_tracking_id")] public string trackId;

		public GoogleAnalyticsParams()
		{
			trackId = string.Empty;
		}
	}
	
	
	private static GoogleAnalytics instance;

	private static int PLUGIN_VERSION_CODE = 1;
	/// <summary>
	/// Start times are keyed by event name only, so the same event name used in two categories
	/// shares one entry. The dictionary is created on first use.
	/// </summary>
	private static Dictionary<string, DateTime> timings = null;

	public static GoogleAnalyticsParams currentParameters = new GoogleAnalyticsParams ();
	

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;
		
		if(Application.platform != RuntimePlatform.OSXEditor && Application.platform == RuntimePlatform.WindowsEditor)
		{
		}
		if(Application.platform == RuntimePlatform.Android)
		{
            isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.googleanalyticscomponent.GoogleAnalyticsComponentClass", gameObject.name, "GAReceiver", PLUGIN_VERSION_CODE);
            if(isPluginInicialized)
			   componentClass = new AndroidJavaClass("com.dortador.pluginsystem.googleanalyticscomponent.GoogleAnalyticsComponentClass");
		}
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		return isPluginInicialized;
	}


	public static void SetScreen(string screenName)
	{
		if(instance != null && instance.isPluginInicialized)
		{
			instance.componentClass.CallStatic("plugin_SetScreenName",screenName);
		}
	}

	public static void StartTimingEvent(string categoryName, string eventName)
	{
		if (timings == null)
						timings = new Dictionary<string, DateTime> ();

		if(timings.ContainsKey(eventName))
		{
			// Starting an event again restarts its timer.
			timings[eventName] = DateTime.Now;
		}
		else
		{
			timings.Add(eventName,DateTime.Now);
		}
	}


	/// <summary>
	/// Does nothing unless a start was recorded. The entry is not removed, so a second call
	/// measures again from the same start. For example, a start at 12:00:00.000 and an end at
	/// 12:00:01.250 sends 1250 ms.
	/// </summary>
	public static void EndTimingEvent(string categoryName,string eventName,string labelName = "")
	{
		if(timings != null && timings.ContainsKey(eventName))
		{
			TimeSpan time = DateTime.Now - timings[eventName];

			SetTiming(categoryName,(long)time.TotalMilliseconds,eventName,labelName);
		}
	}

	public static void SetTiming(string categoryName, long timeInMilliseconds, string eventName, string labelName = "")
	{
		if(instance != null && instance.isPluginInicialized)
		{
			instance.componentClass.CallStatic("plugin_SendTiming",categoryName,timeInMilliseconds,eventName,labelName);
		}

	}
	
	/*сообщение из ява-потока библиотеки */
	public void GAReceiver(String messageFromJava)
	{

	}


	public static bool LoadComponentParameters()
	{
		XmlSerializer mSerializer = new XmlSerializer(typeof(GoogleAnalyticsParams));
		// On web player platforms it returns false without reading the config. Elsewhere it
		// returns true, even when it falls back to defaults.
		if(Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer) 
		{
			try
			{
				Stream mReader = new MemoryStream((Resources.Load("PluginParams/GAConfig", typeof(TextAsset)) as TextAsset).bytes);
				StreamReader sr = new StreamReader(mReader);
				currentParameters = (GoogleAnalyticsParams)mSerializer.Deserialize(sr);
				mReader.Dispose();
			}
			catch (Exception)
			{
				currentParameters = new GoogleAnalyticsParams();
				Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/GAConfig.xml");
			}
			return true;
		}
		return false;
	}



	void Awake () {
	
	}
	
	void Start () {
	}
	
	void Update () {
	
	}
}
