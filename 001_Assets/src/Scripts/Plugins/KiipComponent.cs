/*
 * Bridges to a Java-side component on Android. Initialization first loads key and secret from the
 * PluginParams/KiipConfig resource, then asks the shared plugin class to register the named Java
 * class and report back through KiipReceiver on this GameObject. saveMoment forwards a moment id
 * to that Java class only once initialized, and an incoming "notready" message triggers the static
 * NotReadyAction.
 */
using UnityEngine;
using System;

using System.IO;
using System.Xml.Serialization;

public class KiipComponent : BaseComponentClass
{
	//public fields
	public static KiipComponent instance;
	/// <summary>
	/// Called from KiipReceiver only when the Java side sends exactly "notready"; other messages
	/// are just logged.
	/// </summary>
	public static Action NotReadyAction;
	[XmlInclude(typeof(KiipParams))]
	public class KiipParams
	{		
		public string key;
		public string secret;
		
		public KiipParams()
		{			
			this.key = string.Empty;
			this.secret = string.Empty;
		}
	}

	public static int PLUGIN_VERSION_CODE = 1;
	public static KiipParams currentParameters = new KiipParams();

	public override bool InicializePLuginComponent ()
	{
		instance = this;
		isPluginInicialized = false;
		// Load must succeed first; it returns false on web players, so initialization fails there
		// as well as on every non-Android platform.
		if (LoadComponentParameters() && Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = (pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", 
						"com.dortador.pluginsystem.kiipcomponent.KiipComponentClass",
						this.gameObject.name, "KiipReceiver",
						PLUGIN_VERSION_CODE
						));
							
			if (isPluginInicialized)
			{
				// The Java class handle is created only after registration succeeded, so later
				// calls can go straight to it.
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.kiipcomponent.KiipComponentClass");
			}
		}
		return isPluginInicialized;
	}

	public static void saveMoment(string moment_id)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_saveMoment", moment_id);
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
			}
		}
		else
		{
			Debug.Log("Try show Kiip moment, but component not initialized");
		}		
	}

	public void KiipReceiver(String messageFromJava)
	{
		BaseFunctions.NSlog("Kiip Receiver: " + messageFromJava);
		if (messageFromJava.Equals("notready"))
		{
			if (NotReadyAction != null)
				NotReadyAction();
		}
	}
	public static bool LoadComponentParameters()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(KiipParams));

		// On web players the resource is not read, and currentParameters keeps its earlier value.
		if (Application.platform!=RuntimePlatform.WindowsWebPlayer
			&& Application.platform!=RuntimePlatform.OSXWebPlayer)
		{
			try
			{
				Stream xmlStream = new MemoryStream(((TextAsset)Resources.Load("PluginParams/KiipConfig", typeof(TextAsset))).bytes);
				StreamReader reader = new StreamReader(xmlStream);
				currentParameters = (KiipParams)serializer.Deserialize(reader);
				xmlStream.Dispose();
			}
			catch (Exception e)
			{
				currentParameters = new KiipParams();
				Debug.Log("No parameters file "+(Application.dataPath + "/Resources/PluginParams/KiipConfig.xml"));
			}
			return true;
		}
		return false;
	}

	void Awake()
	{
	}
}
