/*
 * Starts a license check on Android through a Java class chosen by the configured store name and
 * maps the string reply to a LicenseStatus passed to the caller's delegate. In the Unity editor
 * the component counts as initialized without a native class.
 */
using UnityEngine;

public class LicenseCheckComponent : BaseComponentClass
{
	public enum LicenseStatus
	{
		Licensed, NotLicensed, NeedRetry
	}

	public delegate void LicenseRequestResult(LicenseStatus status);

	/// <summary>
	/// Private singleton; requestResult holds the delegate from the latest CheckLisence call.
	/// </summary>
	private static LicenseCheckComponent instance = null;
	private static LicenseRequestResult requestResult;

	private static int PLUGIN_VERSION_CODE = 1;

	// Use this for initialization
	public override bool InicializePLuginComponent ()
	{
		instance = this;
		isPluginInicialized = false;
		
		// Editor counts as initialized; otherwise GooglePlay and SamsungStore pick different Java
		// classes with the same receiver name, and any other store leaves it uninitialized.
		if((Application.platform == RuntimePlatform.OSXEditor) || (Application.platform == RuntimePlatform.WindowsEditor))
		{
			isPluginInicialized = true;
		}
		else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", "com.dortador.pluginsystem.licensecheckcomponent.LicenseCheckComponentClass", gameObject.name, "LicenseCheckReceiver", PLUGIN_VERSION_CODE);
			if(isPluginInicialized == true)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.licensecheckcomponent.LicenseCheckComponentClass");
			}
		}
		else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", "com.dortador.pluginsystem.licensechecksamsung.LicenseCheckSamsungClass", gameObject.name, "LicenseCheckReceiver", PLUGIN_VERSION_CODE);
			if(isPluginInicialized == true)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.licensechecksamsung.LicenseCheckSamsungClass");
			}
		}
		return isPluginInicialized;
	}

	/// <summary>
	/// The delegate is stored even when not initialized. In the editor the Android branch is
	/// skipped, so no reply ever arrives.
	/// </summary>
	public static void CheckLisence(LicenseRequestResult requestDelegate = null)
	{
        requestResult = requestDelegate;
        if ((instance != null) && (instance.IsPluginInicialized() == true))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_checkLicense");
            }
        }
        else
        {
            Debug.Log ("LicenseCheckComponent not initialized!");
        }
	}

	/// <summary>
	/// Independent ifs on exact strings; unknown messages are ignored, and the delegate is kept for
	/// later replies.
	/// </summary>
	public void LicenseCheckReceiver(string messageFromJava)
	{
		if (requestResult != null)
		{
			if(messageFromJava == "Licensed")
			{
				requestResult(LicenseStatus.Licensed);
			}
            if (messageFromJava == "Retry")
            {
                requestResult(LicenseStatus.NeedRetry);
            }
            if (messageFromJava == "NotLicensed")
            {
                requestResult(LicenseStatus.NotLicensed);
            }
		}
	}

	void Awake()
	{
	}
}
