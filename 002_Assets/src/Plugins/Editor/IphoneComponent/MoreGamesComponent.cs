/*
 * Opens a "more games" web window on Android through a Java class and reports when it closes or
 * fails to open. Results arrive through MoreGamesReceiver, or through Update when another thread
 * sets OpenMoreGamesResult and then NeedSendDelegateOnUnityThread, so the delegate runs on the
 * main thread. The URL can be saved to and loaded from an XML resource.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

public class MoreGamesComponent : BaseComponentClass
{
	/// <summary>
	/// Serialized to MoreGamesConfig.xml; an empty URL means the no-argument Java call.
	/// </summary>
	public class MoreGamesOptions
	{
		public string moreGamesUrl;
		
		public MoreGamesOptions()
		{
			moreGamesUrl = string.Empty;
		}
	}

	public enum MoreGamesResult
	{
		MoreGamesWindowClosed,
		MoreGamesOpeningFailed
	}
	
	public delegate void MoreGamesResultDelegate(MoreGamesResult moreGamesResult);

	/// <summary>
	/// Hand-off to Update: write OpenMoreGamesResult before setting the flag, or Update may deliver
	/// a stale result.
	/// </summary>
	public static bool NeedSendDelegateOnUnityThread = false;
	public static MoreGamesResult OpenMoreGamesResult;
	public static MoreGamesResultDelegate moreGamesDelegate = null;
	public static MoreGamesComponent instance = null;

	public static int PLUGIN_VERSION_CODE = 1;
	public static MoreGamesOptions currentMoreGamesOptions = null;

	/// <summary>
	/// Only Android initializes; success is logged.
	/// </summary>
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", "com.dortador.pluginsystem.moregamescomponent.MoreGamesComponentClass", gameObject.name, "MoreGamesReceiver", PLUGIN_VERSION_CODE);
			if(isPluginInicialized == true)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.moregamescomponent.MoreGamesComponentClass");
			}
		}

		if(isPluginInicialized == true)
		{
			Debug.Log("MoreGamesComponentInitialized");
		}
		return isPluginInicialized;
	}

	/// <summary>
	/// The delegate is not cleared, so it receives every later close or error message.
	/// </summary>
	public void MoreGamesReceiver(string messageFromJava)
	{
		if(moreGamesDelegate != null)
		{
			if (messageFromJava == "WebWindowClosed")
			{
				moreGamesDelegate(MoreGamesResult.MoreGamesWindowClosed);
			}
			else if (messageFromJava == "WebWindowError")
			{
				moreGamesDelegate(MoreGamesResult.MoreGamesOpeningFailed);
			}
		}
	}

	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(NeedSendDelegateOnUnityThread == true)
		{
			// The flag is cleared before the call, so a throwing delegate is not retried every
			// frame; moreGamesDelegate must be non-null by then.
			NeedSendDelegateOnUnityThread = false;
			moreGamesDelegate(OpenMoreGamesResult);
		}
	}

	/// <summary>
	/// Replaces currentMoreGamesOptions with the given URL before writing; disposing the
	/// StreamWriter closes the file stream.
	/// </summary>
	public static bool SaveComponentParameters(string moreGamesUrl)
	{
		currentMoreGamesOptions = new MoreGamesOptions ();
		currentMoreGamesOptions.moreGamesUrl = moreGamesUrl;
		
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(MoreGamesOptions));
		
		if (!Directory.Exists(Application.dataPath + "/Resources/PluginParams/"))
		{
			Directory.CreateDirectory(Application.dataPath + "/Resources/PluginParams/");
		}
		System.IO.Stream newStream = new FileStream(Application.dataPath + "/Resources/PluginParams/MoreGamesConfig.xml", System.IO.FileMode.Create, System.IO.FileAccess.Write);
		System.IO.StreamWriter xmlWriter = new StreamWriter (newStream);
		xmlSerializer.Serialize (xmlWriter, currentMoreGamesOptions);
		xmlWriter.Dispose ();
		return true;
	}
	
	/// <summary>
	/// Unlike the other components' loaders, this returns false after installing defaults when the
	/// resource is missing or unreadable.
	/// </summary>
	public static bool LoadComponentParameters()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(MoreGamesOptions));
		try
		{
			Stream stream = new MemoryStream((Resources.Load("PluginParams/MoreGamesConfig",typeof(TextAsset)) as TextAsset).bytes);
			StreamReader streamReader = new StreamReader(stream);
			currentMoreGamesOptions = (MoreGamesOptions)xmlSerializer.Deserialize(streamReader);
			stream.Dispose();
		}
		catch(System.Exception )
		{
			currentMoreGamesOptions = new MoreGamesOptions();
			Debug.Log ("No parameters file /Resources/PluginParams/MoreGamesConfig.xml");
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Requires instance to be set and moreGamesUrl to be non-null, since .Length is read. The
	/// delegate is stored before the Java call, and the result is the Java return value, or false
	/// when uninitialized.
	/// </summary>
	public static bool OpenMoreGamesWindow(string moreGamesUrl, MoreGamesResultDelegate newDelegate)
	{
		bool result = false;
		if(instance.IsPluginInicialized() == true)
		{
			moreGamesDelegate = newDelegate;
			if(moreGamesUrl.Length == 0)
			{
				result = instance.componentClass.CallStatic<bool> ("plugin_openMoreGamesWindow");
			}
			else
			{
				result = instance.componentClass.CallStatic<bool> ("plugin_openMoreGamesWindow", moreGamesUrl);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Uses the empty URL, which selects the no-argument Java call.
	/// </summary>
	public static bool OpenMoreGamesWindow(MoreGamesResultDelegate newDelegate)
	{
		return OpenMoreGamesWindow(string.Empty,newDelegate);
	}
}
