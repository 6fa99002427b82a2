/*
 * Opens a more-games page and reports the outcome through a MoreGamesResultDelegate. On Android a
 * registered Java class opens the window and answers later through MoreGamesReceiver; on Windows
 * initialization needs the URL from the PluginParams/MoreGamesConfig resource. On Windows Metro
 * the page opens with Application.OpenURL, and the outcome is stored in OpenMoreGamesResult and
 * flagged for Update, which calls the delegate on a later frame.
 */
using UnityEngine;
using System;

using System.IO;
using System.Xml.Serialization;

public class MoreGamesComponent : BaseComponentClass
{
	//public fields
	public static bool NeedSendDelegateOnUnityThread;
	public enum MoreGamesResult
	{
		MoreGamesWindowClosed,
		MoreGamesOpeningFailed
	}
	public delegate void MoreGamesResultDelegate(MoreGamesResult moreGamesResult);

	public static MoreGamesResult OpenMoreGamesResult;
	
	/// <summary>
	/// Only one delegate is kept; each OpenMoreGamesWindow call replaces it on both the Java and
	/// Metro paths.
	/// </summary>
	public static MoreGamesResultDelegate moreGamesDelegate;
	
	public static MoreGamesComponent instance;

	[XmlInclude(typeof(MoreGamesOptions))]
	public class MoreGamesOptions
	{		
		public string moreGamesUrl;
		
		public MoreGamesOptions()
		{			
			this.moreGamesUrl = string.Empty;
		}
	}
	
	public static MoreGamesOptions currentMoreGamesOptions;

	public static int PLUGIN_VERSION_CODE = 1;

	public override bool InicializePLuginComponent ()
	{
		instance = this;
		isPluginInicialized = false;
		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = (pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", 
						"com.dortador.pluginsystem.moregamescomponent.MoreGamesComponentClass",
						this.gameObject.name, "MoreGamesReceiver",
						PLUGIN_VERSION_CODE
						));
						
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.moregamescomponent.MoreGamesComponentClass");
			}
		}
		// On Windows, the outcome of loading the config resource alone decides initialization.
		if (isWindows)
			{
				if (LoadComponentParameters())
					isPluginInicialized = true;
				else
					isPluginInicialized = false;
			}
		if (isPluginInicialized)
							UnityEngine.Debug.Log("MoreGamesComponentInitialized");
		return isPluginInicialized;
	}

	// receive message from java
	public void MoreGamesReceiver(string messageFromJava)
	{
		if (moreGamesDelegate != null)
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
	
	void Start()
	{
	}
	
	void Update()
	{
		if (NeedSendDelegateOnUnityThread)
		{
			// Cleared before the call, so a delegate that opens another window sets the flag again
			// and gets its result on the next frame.
			NeedSendDelegateOnUnityThread = false;
			if (moreGamesDelegate != null)
				moreGamesDelegate(OpenMoreGamesResult);
		}
	}
	
	public static bool SaveComponentParameters(string moreGamesUrl)
	{	
		// Replaces the in-memory options as well as the file, so the new URL is usable without
		// reloading.
		currentMoreGamesOptions = new MoreGamesOptions();
		currentMoreGamesOptions.moreGamesUrl = moreGamesUrl;
		XmlSerializer serializer = new XmlSerializer(typeof(MoreGamesOptions));
		if (!Directory.Exists(Application.dataPath + "/Resources/PluginParams/"))
		{
			Directory.CreateDirectory(Application.dataPath + "/Resources/PluginParams/");
		}
		FileStream stream;
		stream = new FileStream(Application.dataPath + "/Resources/PluginParams/MoreGamesConfig.xml", FileMode.Create, FileAccess.Write);
		
		StreamWriter writer = new StreamWriter(stream);
		serializer.Serialize(writer, currentMoreGamesOptions);
		writer.Dispose();
		return true;
	}
	
	public static bool LoadComponentParameters()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(MoreGamesOptions));
		try
		{
			Stream xmlStream = new MemoryStream(((TextAsset)Resources.Load("PluginParams/MoreGamesConfig", typeof(TextAsset))).bytes);
			StreamReader reader = new StreamReader(xmlStream);
			currentMoreGamesOptions = (MoreGamesOptions)serializer.Deserialize(reader);
			xmlStream.Dispose();
		}
		catch (Exception e)
		{
			currentMoreGamesOptions = new MoreGamesOptions();
			Debug.Log("No parameters file /Resources/PluginParams/MoreGamesConfig.xml");
			// Unlike the other components, a missing resource returns false here, which makes
			// Windows initialization fail.
			return false;
		}
		return true;
	}

	public static bool OpenMoreGamesWindow(string moreGamesUrl, MoreGamesResultDelegate newDelegate)
	{
		bool result = false;
		if (instance.IsPluginInicialized())
		{
		        moreGamesDelegate = newDelegate;
		        // An empty URL calls the no-argument Java method, and any other URL is passed
		        // along; the returned bool becomes the result.
		        if (instance.componentClass != null && moreGamesUrl.Length == 0)
		        {
		            result = instance.componentClass.CallStatic<bool>("plugin_openMoreGamesWindow");
		        }
		        else if (instance.componentClass != null)
		        {
		            result = instance.componentClass.CallStatic<bool>("plugin_openMoreGamesWindow", moreGamesUrl);
		        }
		        // This path never sets result, so on Metro the outcome reaches the caller only
		        // through the delegate.
		        if (isWinMetro)
		        {
		            if (BaseFunctions.IsNetworkAvailable())
		            {
		                OpenMoreGamesResult = MoreGamesResult.MoreGamesWindowClosed;
		                NeedSendDelegateOnUnityThread = true;
		                // An empty argument falls back to the URL loaded from the config resource.
		                if (moreGamesUrl.Length != 0)
		                {
		                    UnityEngine.Application.OpenURL(moreGamesUrl);
		                }
		                else
		                {
		                    UnityEngine.Application.OpenURL(currentMoreGamesOptions.moreGamesUrl);
		                }
		            }
		            else
		            {
		            OpenMoreGamesResult = MoreGamesResult.MoreGamesOpeningFailed;
		            NeedSendDelegateOnUnityThread = true;
		            }
		        }
		    }
		return result;
	}

	public static bool OpenMoreGamesWindow(MoreGamesResultDelegate newDelegate)
	{
		// The empty string selects the default page: the no-argument Java call or, on Metro, the
		// configured URL.
		return OpenMoreGamesWindow(string.Empty, newDelegate);
	}
}
