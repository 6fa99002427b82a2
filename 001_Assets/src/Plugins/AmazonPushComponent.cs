/*
 * Connects Unity to an Android native push-notification component. Initialization loads parameters
 * from the "AmazonPushConfig" resource and starts the native class only if that load succeeds on
 * Android. The native side then sends prefixed text messages to AmazonPushReceiver. The receiver
 * keeps the current registration id in a static field and forwards id changes and message bodies
 * to optional static callbacks.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

public class AmazonPushComponent : BaseComponentClass
{
    public class AmazonPushComponentParameters
    {
        public string api_key = string.Empty;
        public int notification_id = 1111111111;

        public AmazonPushComponentParameters()
        {
            this.api_key = string.Empty;
            this.notification_id = 1111111111;
        }
    }




    public static int PLUGIN_VERSION_CODE = 1;

    public static AmazonPushComponent instance;

    public static AmazonPushComponent.AmazonPushComponentParameters currentParameters;

    public static System.Action<string> onIdChangeDelegate;
    public static System.Action<string> onMessageReceiveDelegate;

    /// <summary>
    /// An empty value means no registration is active.
    /// </summary>
    public static string registered_id = string.Empty;




    public override bool InicializePLuginComponent()
    {
        instance = this;

        this.isPluginInicialized = false;

        if (BaseComponentClass.LoadComponentParameters<AmazonPushComponent.AmazonPushComponentParameters>(out currentParameters, "AmazonPushConfig"))
            if (Application.platform == RuntimePlatform.Android)
            {
                string javaClass = "com.dortador.pluginsystem.amazonpushcomponent.AmazonPushComponentClass";

                this.isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", javaClass, this.gameObject.name, "AmazonPushReceiver", AmazonPushComponent.PLUGIN_VERSION_CODE);

                if (this.isPluginInicialized)
                    this.componentClass = new AndroidJavaClass(javaClass);
            }

        return this.isPluginInicialized;
    }


    public void AmazonPushReceiver(string messageFromJava)
    {
        if (PluginParameters.pluginParameters.isDebugBuild)
            Debug.Log("Message from amazon push: " + messageFromJava);


        if (messageFromJava.StartsWith("register_id:"))
        {
            // Replace drops the prefix, so "register_id:abc" stores "abc", and listeners receive
            // the new id.
            AmazonPushComponent.registered_id = messageFromJava.Replace("register_id:", string.Empty);

            if(onIdChangeDelegate != null)
                onIdChangeDelegate(AmazonPushComponent.registered_id);
        }

        if (messageFromJava.StartsWith("unregister_id:"))
        {
            string id = messageFromJava.Replace("unregister_id:", string.Empty);

            // An unregister for an id other than the current one is ignored. On a match, listeners
            // receive an empty string before the stored id is cleared.
            if(id == AmazonPushComponent.registered_id)
            {
                if (onIdChangeDelegate != null)
                    onIdChangeDelegate(string.Empty);

                AmazonPushComponent.registered_id = string.Empty;
            }
        }

        if (messageFromJava.StartsWith("on_message:"))
        {
            string message = messageFromJava.Replace("on_message:", string.Empty);

            if (onMessageReceiveDelegate != null)
                onMessageReceiveDelegate(message);

        }
    }


    /// <summary>
    /// These two methods test only the platform, not isPluginInicialized, and they call through
    /// componentClass directly.
    /// </summary>
    public static void ReadPushes()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            instance.componentClass.CallStatic("plugin_ReadPushes");
        }
    }

    public static void ClearPushes()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            instance.componentClass.CallStatic("plugin_ClearPushes");
        }
    }
}
