/*
 * Schedules and cancels Android notifications through a Java class registered with the plugin
 * system at initialization. On any other platform, or before initialization succeeds, every call
 * does nothing.
 */
using UnityEngine;

public class LocalPushComponent : BaseComponentClass
{
    public static LocalPushComponent instance = null;
    public static int PLUGIN_VERSION_CODE = 1;

    /// <summary>
    /// Only Android can initialize; the receiver name passed must match LocalPushReceiver.
    /// </summary>
    public override bool InicializePLuginComponent()
    {
        instance = this;
        isPluginInicialized = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.localpushcomponent.LocalPushComponentClass", gameObject.name, "LocalPushReceiver", PLUGIN_VERSION_CODE);
            if (isPluginInicialized == true)
            {
                componentClass = new AndroidJavaClass("com.dortador.pluginsystem.localpushcomponent.LocalPushComponentClass");
            }
        }
        return isPluginInicialized;
    }

    /// <summary>
    /// Accepts callbacks from the Java side but ignores their content.
    /// </summary>
    public void LocalPushReceiver(string messageFromJava)
    {
    }

    /// <summary>
    /// Shows a notification immediately; without an instance, initialization or Android it returns
    /// quietly with no log.
    /// </summary>
    public static void CreateLocalPush(string titleString, string contextMessage, bool isNeedUseCustomSound)
    {
        if ((instance != null) && (instance.IsPluginInicialized() == true) && (Application.platform == RuntimePlatform.Android))
        {
            instance.componentClass.CallStatic("plugin_createLocalPush", titleString, contextMessage, isNeedUseCustomSound);
        }
    }

    /// <summary>
    /// delayInMiliseconds and alarmId are passed through to the Java side unchanged.
    /// </summary>
    public static void CreateAlarm(string titleString, string contextMessage, bool isNeedUseCustomSound, int delayInMiliseconds, int alarmId)
    {
        if ((instance != null) && (instance.IsPluginInicialized() == true) && (Application.platform == RuntimePlatform.Android))
        {
            instance.componentClass.CallStatic("plugin_createAlarmNotification", titleString, contextMessage, isNeedUseCustomSound, delayInMiliseconds, alarmId);
        }
    }

    /// <summary>
    /// Takes the same argument list as CreateAlarm and forwards it to the cancel call.
    /// </summary>
    public static void CancelAlarm(string titleString, string contextMessage, bool isNeedUseCustomSound, int delayInMiliseconds, int alarmId)
    {
        if ((instance != null) && (instance.IsPluginInicialized() == true) && (Application.platform == RuntimePlatform.Android))
        {
            instance.componentClass.CallStatic("plugin_cancelAlarmNotification", titleString, contextMessage, isNeedUseCustomSound, delayInMiliseconds, alarmId);
        }
    }

    void Awake()
    {
    }
}
