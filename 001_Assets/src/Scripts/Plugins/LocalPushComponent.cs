/*
 * Schedules notifications on two platforms. On Android it registers a Java class and forwards
 * push, alarm and cancel calls to it; on Windows it adds a MetroLocalPushRemover to this
 * GameObject and routes toasts through NotificationManager, recording each one with the remover.
 * Every public method does nothing unless instance exists and reports itself initialized.
 */
using UnityEngine;
using WinPlugin;

public class LocalPushComponent : BaseComponentClass
{
	//public fields
	public static LocalPushComponent instance;
	/// <summary>
	/// Static and created only once, so later initializations reuse the same remover even from
	/// another GameObject.
	/// </summary>
	public static MetroLocalPushRemover metroRemover;
	
	public static int PLUGIN_VERSION_CODE = 1;
	public override bool InicializePLuginComponent ()
	{
		instance = this;		
		isPluginInicialized = false;
		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = (pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", 
						"com.dortador.pluginsystem.localpushcomponent.LocalPushComponentClass",
						this.gameObject.name, "LocalPushReceiver",
						PLUGIN_VERSION_CODE
						));
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.localpushcomponent.LocalPushComponentClass");
			}
		}
		// Runs after the Android branch, so on Windows the result depends only on whether the
		// remover exists.
		if (isWindows)
			{
				if (metroRemover == null)
					metroRemover = this.gameObject.AddComponent<MetroLocalPushRemover>();
				isPluginInicialized = (metroRemover == null) ? false : true;
				if (isPluginInicialized)
					Debug.Log("LOCALPUSH COMPONENT INITIALIZED");
			}
		
		return isPluginInicialized;
	}

	// receive message from java
	public void LocalPushReceiver(string messageFromJava)
	{
	}
	
	public static void CreateLocalPush(string titleString, string contextMessage, bool isNeedUseCustomSound)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_createLocalPush", titleString, contextMessage, isNeedUseCustomSound);
			}
		}
	}
	
	public static void CreateAlarm(string titleString, string contextMessage, bool isNeedUseCustomSound, int delayInMiliseconds, int alarmId)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_createAlarmNotification", titleString, contextMessage, 
					isNeedUseCustomSound, delayInMiliseconds, alarmId);
			}
		}
	}

	/// <summary>
	/// Forwards the same five arguments as CreateAlarm to a separate Java cancel method.
	/// </summary>
	public static void CancelAlarm(string titleString, string contextMessage, bool isNeedUseCustomSound, int delayInMiliseconds, int alarmId)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_cancelAlarmNotification", titleString, contextMessage, 
					isNeedUseCustomSound, delayInMiliseconds, alarmId);
			}
		}
	}
	

	/// <summary>
	/// Needs metroRemover, which only the Windows branch of initialization creates.
	/// </summary>
	public static void CreateNewLocalToast(string contextMessage, string image, System.DateTime ShowTime, string toastName = "default")
	{
		if (instance != null && instance.IsPluginInicialized())
		        {
		            // Records the toast under its name with ShowTime as seconds counted from the
		            // fixed DateTime here, then asks NotificationManager to show it.
		            metroRemover.AddPush(toastName, (ShowTime.Subtract(new System.DateTime(1970, 1, 9, 0, 0, 0))).TotalSeconds);
		
		            NotificationManager.CreateNewLocalToast(contextMessage, image, ShowTime, toastName);
		        }
	}
	
	public static void CancelLocalToast(string id)
	{
		if (instance != null && instance.IsPluginInicialized())
		        {
		            // Drops the record from the remover first, then cancels the toast itself.
		            metroRemover.RemovePush(id, false);
		            NotificationManager.CanselLocalToast(id);
		        }
	}

	void Awake()
	{
	}
}
