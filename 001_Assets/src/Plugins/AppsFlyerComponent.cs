/*
 * Wraps an Android attribution-tracking component, and its startup is asynchronous.
 * InicializePLuginComponent asks the native side to start, and the component becomes initialized
 * only when AFReceiver later gets "success" and can read a non-empty user id. Until then the UID
 * and INSTALL_REFERRER properties return "NotInitialized". The event methods log and skip the
 * native call while the component is not ready.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using UnityEngine;

public class AppsFlyerComponent : BaseComponentClass
{
    public class AppsFlyerParams
    {
        public string AF_dev_key;
        public string AF_user_id;
        public string AF_google_base64_key;

        public AppsFlyerParams()
        {
            AF_dev_key = string.Empty;
            AF_user_id = string.Empty;
            AF_google_base64_key = string.Empty;
        }
    }

    public static int PLUGIN_VERSION_CODE = 1;

    public static AppsFlyerComponent instance;
    public static AppsFlyerComponent.AppsFlyerParams currentParameters = new AppsFlyerComponent.AppsFlyerParams();

    /// <summary>
    /// These are the backing fields for the properties below, whose getters hide the values while
    /// the component is not initialized.
    /// </summary>
    private static string uid;
    private static string install_referrer;

    public static string UID
    {
        get
        {
            if (instance != null && instance.isPluginInicialized)
                return uid;
            else
                return "NotInitialized";
        }
        set
        {
            uid = value;
        }
    }

    public static string INSTALL_REFERRER
    {
        get
        {
            // The referrer also reports "NotInitialized" when it is empty, even after
            // initialization. The UID getter lacks this test, but AFReceiver leaves the component
            // uninitialized when the id is empty.
            if (instance != null && instance.isPluginInicialized && !string.IsNullOrEmpty(install_referrer))
                return install_referrer;
            else
                return "NotInitialized";
        }
        set
        {
            install_referrer = value;
        }
    }

    public static System.Action onFinishInitialize = null;

    public override bool InicializePLuginComponent()
    {
        // A repeated call after a successful start does nothing and reports true.
        if (instance != null && this.isPluginInicialized == true)
            return true;

        instance = this;

        this.isPluginInicialized = false;

        if (Application.platform == RuntimePlatform.Android)
        {
            // The native start result is not used. isPluginInicialized stays false here and is set
            // only by AFReceiver.
            pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.appsflyercomponent.AppsFlyerComponentClass", this.gameObject.name, "AFReceiver", AppsFlyerComponent.PLUGIN_VERSION_CODE);
        }

        return this.isPluginInicialized;
    }

    public static void SendTutorialComplete()
    {
        if (instance != null && instance.IsPluginInicialized())
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_sendTutorialCompleteEvent");
            }
        }
        else
        {
            Debug.Log("Try send AppsFlyer event, but component not initialized");
        }
    }

    public static void ValidateAndTrackPurchase(string signature, string currency, string receipt, string price)
    {
        if (instance != null && instance.IsPluginInicialized())
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_validateAndTrackPurchase", signature, currency, receipt, price);
            }
        }
        else
        {
            Debug.Log("Try send AppsFlyer event, but component not initialized");
        }
    }

    public static void SendPurchaseEvent(string content_type, string content_id, string currency, int revenue)
    {
        if (instance != null && instance.IsPluginInicialized())
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_sendPurchaseEvent", content_type, content_id, currency, revenue);
            }
        }
        else
        {
            Debug.Log("Try send AppsFlyer event, but component not initialized");
        }
    }

    public void AFReceiver(string messageFromJava)
    {
        if (messageFromJava == "success")
        {
            // The flag is raised first and then recomputed from the fetched id. An empty id such
            // as "" leaves the component uninitialized, so UID then returns "NotInitialized".
            // onFinishInitialize runs in either case.
            isPluginInicialized = true;

            // The class handle is created here, not at start, so the event methods reach native
            // code only after this message.
            componentClass = new AndroidJavaClass("com.dortador.pluginsystem.appsflyercomponent.AppsFlyerComponentClass");

            UID = componentClass.CallStatic<string>("plugin_getAppsFlyUID");
            INSTALL_REFERRER = componentClass.CallStatic<string>("plugin_getInstallReferrer");

            isPluginInicialized = !string.IsNullOrEmpty(uid);

            if (onFinishInitialize != null)
                onFinishInitialize();
        }
    }

    /// <summary>
    /// Будем загружать ключ ios из ресурсов.
    /// </summary>
    /// <returns>bool success</returns>
    public static bool LoadComponentParameters()
    {
        // Reads the "PluginParams/AFConfig" text resource as XML. A missing or unreadable resource
        // falls back to empty defaults but still returns true; only the two web-player platforms
        // return false.
        XmlSerializer deserializer = new XmlSerializer(typeof(AppsFlyerComponent.AppsFlyerParams));

        if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            try
            {
                TextAsset xmlData = Resources.Load("PluginParams/AFConfig", typeof(TextAsset)) as TextAsset;

                Stream stream = new MemoryStream(xmlData.bytes);
                StreamReader textReader = new StreamReader(stream);
                currentParameters = (AppsFlyerParams)deserializer.Deserialize(textReader);
                stream.Dispose();
            }
            catch (Exception)
            {
                currentParameters = new AppsFlyerParams();

                Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/AFConfig.xml");
            }

            return true;
        }

        return false;
    }

    // Используйте этот код для инициализации
    void Awake()
    {
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
