/*
 * Drives an Android ad component for rewarded video and interstitial ads from Unity.
 * InicializePLuginComponent only records the instance, and Activate loads the XML parameters and
 * starts the native class. The native side can later confirm or revoke initialization through
 * AppodealReceiver. Each Show method stores a one-shot callback that AppodealReceiver runs and
 * clears when the ad finishes or closes. In the editor the callback runs at once, as if the ad
 * succeeded.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using UnityEngine;

public class AppodealComponent : BaseComponentClass
{
    public class AppodealParams
    {
        public string AppodealAppKey;

        public AppodealParams()
        {
            AppodealAppKey = string.Empty;
        }
    }

    public static int PLUGIN_VERSION_CODE = 1;

    public static AppodealComponent instance;

    public static System.Action<bool> videoAfterShow;
    public static System.Action interstitialAfterShow;

    /// <summary>
    /// Starts with defaults, so it is not null even before LoadComponentParameters runs or when the
    /// load fails.
    /// </summary>
    public static AppodealComponent.AppodealParams currentParameters = new AppodealComponent.AppodealParams();

    /// <summary>
    /// Returns true even though the component is not yet started; Activate still has to be called.
    /// </summary>
    public override bool InicializePLuginComponent()
    {
        isPluginInicialized = false;

        instance = this;

        return true;
    }

    /// <summary>
    /// Returns false when no instance has registered and true at once when already started.
    /// Otherwise it returns the native start result. On the two web-player platforms the parameter
    /// load reports false and nothing is started.
    /// </summary>
    public static bool Activate()
    {
        if (instance == null)
        {
            Debug.LogWarning("Appodeal Component is not initialized");
            return false;
        }

        if (instance.isPluginInicialized)
            return true;

        if (LoadComponentParameters())
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                instance.isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.appodealcomponent.AppodealComponentClass", instance.gameObject.name, "AppodealReceiver", AppodealComponent.PLUGIN_VERSION_CODE);

                if (instance.isPluginInicialized)
                    instance.componentClass = new AndroidJavaClass("com.dortador.pluginsystem.appodealcomponent.AppodealComponentClass");
            }
        }

        return instance.isPluginInicialized;
    }

    // It uses for Android only.
    // Данный метод пришлось объявить как public вопреки всему. Это из-за накладных расходов требующихся чтобы сделать его статическим.

    public void AppodealReceiver(string messageFromJava)
    {
        // Matching is by prefix and substring, so a reply such as "init_success" marks the
        // component started and "init_failed" marks it stopped.
        if(messageFromJava.StartsWith("init"))
        {
            if (messageFromJava.Contains("success"))
                isPluginInicialized = true;

            if (messageFromJava.Contains("failed"))
                isPluginInicialized = false;
        }


        if (messageFromJava.StartsWith("video"))
        {
            // When one message contains both "finished" and "closed", the finished branch reports
            // true and clears the callback, so the closed branch then does nothing.
            if (messageFromJava.Contains("finished"))
            {
                if(videoAfterShow != null)
                {
                    videoAfterShow(true);
                    videoAfterShow = null;
                }
            }

            if (messageFromJava.Contains("closed"))
            {
                if (videoAfterShow != null)
                {
                    videoAfterShow(false);
                    videoAfterShow = null;
                }
            }
        }


        if (messageFromJava.StartsWith("interstitial"))
        {
            if (messageFromJava.Contains("closed"))
            {
                if (interstitialAfterShow != null)
                {
                    interstitialAfterShow();
                    interstitialAfterShow = null;
                }
            }
        }
    }

    /// <summary>
    /// Only one video callback is held, and a new call replaces it. When the component is not
    /// ready, the caller is still answered, with false.
    /// </summary>
    public static void ShowVideo(System.Action<bool> _afterShow = null)
    {
        if (instance != null && instance.IsPluginInicialized())
        {
            videoAfterShow = _afterShow;

            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_showVideo");
            }

            // The editor has no native ad, so a successful view is reported at once and the stored
            // callback is dropped.
            if(Application.isEditor)
            {
                if (_afterShow != null)
                    _afterShow(true);
                videoAfterShow = null;
            }
        }
        else
        {
            Debug.Log("Try show Appodeal Video, but component not initialized");

            if (_afterShow != null)
            {
                _afterShow(false);
            }
        }
    }

    public static void ShowInterstitial(System.Action _afterShow = null)
    {
        if (instance != null && instance.IsPluginInicialized())
        {
            interstitialAfterShow = _afterShow;

            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_showInterstitial");
            }

            if (Application.isEditor)
            {
                if (_afterShow != null)
                    _afterShow();
                interstitialAfterShow = null;
            }
        }
        else
        {
            Debug.Log("Try show Appodeal Interstitial, but component not initialized");

            // Failure and a normal close run the same parameterless callback, so the caller cannot
            // tell them apart.
            if (_afterShow != null)
            {
                _afterShow();
            }
        }
    }

    /// <summary>
    /// Answers false without calling native code when the component is not started.
    /// </summary>
    public static bool isVideoReady()
    {
        bool isReady = false;

        if (instance != null && instance.IsPluginInicialized())
        {
            isReady = instance.componentClass.CallStatic<bool>("plugin_isVideoReady");
        }
        else
        {
            Debug.Log("Try check Appodeal Video, but component not initialized");
        }

        return isReady;
    }

    public static bool isInterstitialReady()
    {
        bool isReady = false;

        if (instance != null && instance.IsPluginInicialized())
        {
            isReady = instance.componentClass.CallStatic<bool>("plugin_isInterstitialReady");
        }
        else
        {
            Debug.Log("Try check Appodeal Interstitial, but component not initialized");
        }

        return isReady;
    }

    /// <summary>
    /// Returns true on every platform except the two web players, even when the resource is missing
    /// or malformed. A missing resource makes xmlData null, which throws inside the try, so the
    /// defaults are used and the exception is logged.
    /// </summary>
    public static bool LoadComponentParameters()
    {
        XmlSerializer deserializer = new XmlSerializer(typeof(AppodealComponent.AppodealParams));

        if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            try
            {
                TextAsset xmlData = Resources.Load("PluginParams/AppodealConfig", typeof(TextAsset)) as TextAsset;

                Stream stream = new MemoryStream(xmlData.bytes);
                StreamReader textReader = new StreamReader(stream);
                currentParameters = (AppodealParams)deserializer.Deserialize(textReader);
                stream.Dispose();
            }
            catch (Exception e)
            {
                currentParameters = new AppodealParams();

                Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/AppodealConfig.xml, " + e.ToString());
            }

            return true;
        }

        return false;
    }

    // Используйте этот код для инициализации
    void Awake()
    {

    }
}
