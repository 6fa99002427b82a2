using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

#if UNITY_WP8 && !UNITY_EDITOR
using WinPluginSystemComponentClass;
#endif

public class FlurryComponent : BaseComponentClass
{
	public static FlurryComponent instance=null;
	
	public static int PLUGIN_VERSION_CODE=1;
	public static FlurryParams currentParameters=new FlurryParams();
	
	public delegate void InitializeFlurry();
	public static InitializeFlurry _initialiseFlurry;

	public delegate void start_session(string appID);
	public static start_session _start_session;

	public delegate void set_session_continue(int seconds);
	public static set_session_continue _set_session_continue;

	public delegate void log_event(string eventName,bool timed);
	public static log_event _log_event;

	public delegate void log_event_with_params(string eventName, string[] args, string[] parms, bool timed);
	public static log_event_with_params _log_event_with_params;

	public delegate void log_start_event_with_params(string eventName, string[] args, string[] parms, bool timed);
	public static log_start_event_with_params _log_start_event_with_params;

	public delegate void log_end_event_with_params(string eventName, string[] args, string[] parms);
	public static log_end_event_with_params _log_end_event_with_params;
	
	
	public override bool InicializePLuginComponent()
	{
		instance=this;
		
		isPluginInicialized=false;
		
		if(Application.platform==RuntimePlatform.Android)
		{   
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>(PluginConstants.PLUGIN_INICIALIZE__COMPONENT_NAME,"com.dortador.pluginsystem.flurrycomponent.FlurryComponentClass",gameObject.name,"FlurryReceiver",PLUGIN_VERSION_CODE);
			if(isPluginInicialized)
				componentClass= new AndroidJavaClass("com.dortador.pluginsystem.flurrycomponent.FlurryComponentClass");
		}

		//initialise flurry callback
		if(isWindows)
		{
			if(LoadComponentParameters())
			{
				if(_initialiseFlurry!=null)
				{
					_initialiseFlurry();
					if(_start_session!=null)
					{
						_start_session(PluginParameters.pluginParameters.isDebugBuild?currentParameters.flurryAppIdDebug:currentParameters.flurryAppId);
						if(_set_session_continue!=null)
							_set_session_continue(currentParameters.secondsBeforeEndSession);
						Debug.Log("FLURRY INITIALIZED. AppID="+ (PluginParameters.pluginParameters.isDebugBuild?currentParameters.flurryAppIdDebug:currentParameters.flurryAppId));
						Debug.Log("Seconds to continue Flurry session:"+currentParameters.secondsBeforeEndSession);
						isPluginInicialized=true;
					}
					else
						Debug.Log("Flurry region on App.cs Not initialized");
				}
				else Debug.Log("Flurry region on App.cs Not initialized");

			}
			else
				isPluginInicialized=false;
		}
		
		
		return isPluginInicialized;
	}
	//BASE FUNCTIONS *****************
	public void FlurryReceiver(string messageFromJava)
	{
	
	}


	//COMPONENT FUNCTIONS  ***********
	public static void LogEvent(string eventName)
	{
		if(instance!=null)
		{
			if(instance.IsPluginInicialized())
			{
				if(Application.platform==RuntimePlatform.Android)
				{
					instance.componentClass.CallStatic("plugin_callFlurryEvent", new object[]{eventName});
				}
				if(Application.platform==RuntimePlatform.IPhonePlayer)
				{

				}
				if(isWindows)
				{
					if(_log_event!=null)
						_log_event(eventName,false);
				}
			}
		}
	}
	public static void LogEventWithParams(string eventName,Dictionary<string,string> parameters)
	{

		//Convert Dictionary <string,string> into two arrays for native mode
		string[] keys=new string[parameters.Count];
		parameters.Keys.CopyTo(keys,0);
		string[] values=new string[parameters.Count];
		parameters.Values.CopyTo(values,0);

		if(instance!=null)
		{
			if(instance.IsPluginInicialized())
			{
				if(Application.platform==RuntimePlatform.Android)
				{
					instance.componentClass.CallStatic("plugin_callFlurryEventWithParams", new object[]{eventName,keys,values,parameters.Count});
				}else if(Application.platform==RuntimePlatform.IPhonePlayer)
				{
					
				}
				
				if(isWindows)
				{
					if(_log_event_with_params!=null)
						_log_event_with_params(eventName,keys,values,false);
				}
				
			}
		}
	}

	public static void LogStartEventWithParams(string eventName,Dictionary<string,string> parameters)
	{
		
		//Convert Dictionary <string,string> into two arrays for native mode
		string[] keys=new string[parameters.Count];
		parameters.Keys.CopyTo(keys,0);
		string[] values=new string[parameters.Count];
		parameters.Values.CopyTo(values,0);
		
		if(instance!=null)
		{
			if(instance.IsPluginInicialized())
			{
				if(Application.platform==RuntimePlatform.IPhonePlayer)
				{
					
				}
			
				if(isWindows)
				{
					_log_start_event_with_params(eventName,keys,values,true);
				}
				
			}
		}
	}

	public static void LogEndEventWithParams(string eventName,Dictionary<string,string> parameters)
	{
		
		//Convert Dictionary <string,string> into two arrays for native mode
		string[] keys=new string[parameters.Count];
		parameters.Keys.CopyTo(keys,0);
		string[] values=new string[parameters.Count];
		parameters.Values.CopyTo(values,0);
		
		if(instance!=null)
		{
			if(instance.IsPluginInicialized())
			{
				if(Application.platform==RuntimePlatform.IPhonePlayer)
				{
					
				}
				
				if(isWindows)
				{
					_log_end_event_with_params(eventName,keys,values);
				}
				
			}
		}
	}

	public static bool LoadComponentParameters()
	{

		XmlSerializer reader=new XmlSerializer(typeof(FlurryParams));

		if(Application.platform!=RuntimePlatform.WindowsWebPlayer && Application.platform!=RuntimePlatform.OSXWebPlayer)
		{
			
			try
			{
				Stream xmlStream = new MemoryStream((Resources.Load("PluginParams/FlurryConfig",typeof(TextAsset)) as TextAsset).bytes);
				StreamReader streamReader=new StreamReader(xmlStream);
				currentParameters=(FlurryParams)reader.Deserialize(streamReader);
				xmlStream.Dispose();
			}catch(System.Exception e)
			{
				currentParameters=new FlurryParams();
				Debug.Log("No parameters file "+Application.dataPath + "/Resources/PluginParams/FlurryConfig.xml");
			}
			return true;
		}
		else
			return false;
	}
	public class FlurryParams
	{
		public string flurryAppId;
		public string flurryAppIdDebug;
		public int secondsBeforeEndSession;
		public FlurryParams()
		{
		
			flurryAppId="YOUR_FLURRY_APP_ID";
			flurryAppIdDebug="YOUR_FLURRY_APP_ID";
			secondsBeforeEndSession=120;
            
		}
	}
	void Awake () {
	}
	void Start () {
	
	}
	
	void Update () {
	
	}
}
