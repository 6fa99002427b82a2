/*
 * Runs an Android license check and forwards ad actions through a native component from Unity.
 * Initialization loads parameters from the "AuLicenseConfig" resource and starts the native class
 * on Android. In the editor the component counts as started without native code. LicenseCheck
 * stores a one-shot callback, and AuLicenseMessageReceiver records the result in two static flags
 * before running it.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

public class AuLicenseComponent : BaseComponentClass
{
    public class AuLicenseComponentParameters
    {
        public string public_key = string.Empty;
        public bool use_gree_ads;
        public string gree_ads_site_id = string.Empty;
        public string gree_ads_site_key = string.Empty;
        public bool is_gree_ads_debug;

        public AuLicenseComponentParameters()
        {
            this.public_key = string.Empty;
            this.use_gree_ads = false;
            this.gree_ads_site_id = string.Empty;
            this.gree_ads_site_key = string.Empty;
            this.is_gree_ads_debug = false;
        }
    }


    public static AuLicenseComponent.AuLicenseComponentParameters currentParameters;

    public static AuLicenseComponent instance = null;

    /// <summary>
    /// Both flags stay false until the native side reports a finished check.
    /// </summary>
    public static bool is_license_check_finished;
    public static bool is_license_valid;

    public static System.Action license_check_delegate = null;


    public override bool InicializePLuginComponent()
    {
        // Returns true at once on a repeat call, so the instance is registered and the parameters
        // are loaded only on the first successful call.
        if (isPluginInicialized)
            return true;

        instance = this;

        // In the editor the started checks pass, but the Android tests in the static methods still
        // skip every native call.
        if (Application.isEditor)
            isPluginInicialized = true;

        if (LoadComponentParameters())
            if (Application.platform == RuntimePlatform.Android)
            {
                isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.aulicensecomponent.AuLicenseComponentClass", this.gameObject.name, "AuLicenseMessageReceiver", 1);
                
                if(isPluginInicialized)
                    componentClass = new AndroidJavaClass("com.dortador.pluginsystem.aulicensecomponent.AuLicenseComponentClass");
        }

        return isPluginInicialized;
    }


    /// <summary>
    /// A new check replaces any pending callback, even with null. The callback runs only when the
    /// native result reaches AuLicenseMessageReceiver.
    /// </summary>
    public static void LicenseCheck(System.Action _delegate = null)
    {
        if(instance != null && instance.IsPluginInicialized())
        {
            license_check_delegate = _delegate;
            if(Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("LicenseCheck");
            }
        }
    }

    public static string GetUserMessage()
    {
        if (instance != null && instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
        {
            return instance.componentClass.CallStatic<string>("GetUserMessage");
        }

        // The literal string "null" is returned when no native value could be fetched.
        return "null";
    }

    public static string GetLogMessage()
    {
        if (instance != null && instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
        {
            return instance.componentClass.CallStatic<string>("GetLogMessage");
        }

        return "null";
    }

    /// <summary>
    /// Returns the string "null" in every case; the native call is made only when the component is
    /// started on Android.
    /// </summary>
    public static string GreeAdsSendAction(string campaignId, string advertisement, string callbackURL, string identifier)
    {
        if (instance != null && instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
        {
            instance.componentClass.CallStatic("GreeAdsSendAction", campaignId, advertisement, callbackURL, identifier);
        }

        return "null";
    }


    public void AuLicenseMessageReceiver(string messageFromJava)
    {
        Debug.Log("AuLicense Message received: " + messageFromJava);

        if (messageFromJava.StartsWith("license_checked"))
        {
            // The flags are set before the callback runs so that it can read them.
            is_license_check_finished = true;

            // Because "invalid" contains "valid", both tests are needed: "license_checked:valid"
            // yields true and "license_checked:invalid" yields false.
            is_license_valid = messageFromJava.Contains("valid") && !messageFromJava.Contains("invalid");

            if(license_check_delegate != null)
            {
                license_check_delegate();
                license_check_delegate = null;
            }
        }
    }

    /// <summary>
    /// Saves under the same "AuLicenseConfig" name that LoadComponentParameters reads, so the saved
    /// values are picked up on the next initialization.
    /// </summary>
    public static bool SaveComponentParameters(string _public_key, bool _use_gree_ads, string _gree_ads_site_id, string _gree_ads_site_key, bool _is_gree_ads_debug)
    {
        return BaseComponentClass.SaveComponentParameters<AuLicenseComponentParameters>(new AuLicenseComponentParameters() { public_key = _public_key,  use_gree_ads = _use_gree_ads, gree_ads_site_id = _gree_ads_site_id, gree_ads_site_key = _gree_ads_site_key, is_gree_ads_debug = _is_gree_ads_debug }, "AuLicenseConfig");
    }

    public static bool LoadComponentParameters()
    {
        return BaseComponentClass.LoadComponentParameters<AuLicenseComponentParameters>(out currentParameters, "AuLicenseConfig");
    }
}
