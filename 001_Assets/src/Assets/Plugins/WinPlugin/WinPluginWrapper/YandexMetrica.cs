/*
 * Sends analytics events to the Yandex Metrica Java plugin, and does so only on Android.
 * InicializePLuginComponent asks the shared plugin system class to start the Java component; if
 * that succeeds, it keeps a handle to the Java class in componentClass. LogEvent then forwards
 * event names through that handle. LoadComponentParameters reads the app IDs and session timeout
 * from an XML resource into currentParameters.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
public class YandexMetrica : BaseComponentClass
{

    public class MetricaParams
    {
        public string metricaAppId;
        public string metricaAppIdDebug;
        public int secondsBeforeEndSession;

        public MetricaParams()
        {
            metricaAppId = string.Empty;
            metricaAppIdDebug = string.Empty;
            // The session timeout defaults to 25 seconds when the config file leaves the field out
            // or fails to load.
            secondsBeforeEndSession = 25;
        }
    };

    public static YandexMetrica instance = null;
    public static int PLUGIN_VERSION_CODE = 1;

    public static MetricaParams currentParameters = new MetricaParams();

    public override bool InicializePLuginComponent()
    {
        instance = this;
        isPluginInicialized = false;
        // Passes this object's name and "MetricaReceiver" so the Java side can address messages
        // back to this component.
        if (Application.platform == RuntimePlatform.Android)
            isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.yandexmetrica.YandexMetricaClass", gameObject.name, "MetricaReceiver", PLUGIN_VERSION_CODE);
        // componentClass is created only after a successful start, so LogEvent's initialization
        // check also keeps it from being used while null.
        if (isPluginInicialized == true)
            if (Application.platform == RuntimePlatform.Android)
                componentClass = new AndroidJavaClass("com.dortador.pluginsystem.yandexmetrica.YandexMetricaClass");
        Debug.Log("YANDEX METRICA INITIALISED:" + isPluginInicialized);
        return isPluginInicialized;
    }

    public void MetricaReceiver(string messageFromJava)
    {

    }

    public static void LogEvent(string eventName)
    {
        // Outside Android, or before a successful start, events are dropped silently.
        if (instance != null)
            if (instance.IsPluginInicialized())
            {
                if (Application.platform == RuntimePlatform.Android)
                    instance.componentClass.CallStatic("plugin_callMetricaEvent", eventName);
            }
    }

    public static bool LoadComponentParameters()
    { // load yandex porfiles plugin settigns from XML

        XmlSerializer serializer = new XmlSerializer(typeof(MetricaParams));
        // Web player platforms skip loading and return false; elsewhere the result is true even
        // when the file is missing and defaults are used.
        if ((Application.platform != RuntimePlatform.WindowsWebPlayer) && (Application.platform != RuntimePlatform.OSXWebPlayer))
        {
            try
            {
                Stream reader = new MemoryStream((Resources.Load("PluginParams/MetricaConfig",typeof(TextAsset)) as TextAsset).bytes);
                StreamReader textReader = new StreamReader(reader);
                currentParameters = serializer.Deserialize(textReader) as MetricaParams;
                reader.Dispose();

            }
            catch (Exception)
            {
                currentParameters = new MetricaParams();
                Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/MetricaConfig.xml");
            }
            return true;
        }
        else
            return false;
    }

    // Use this for initialization
    private void Awake()
    {
    }
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

}
