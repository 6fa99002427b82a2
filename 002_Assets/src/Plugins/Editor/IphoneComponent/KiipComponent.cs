/*
 * Loads a key and secret pair from an XML resource and, on Android, registers the Java Kiip class
 * with the plugin system's main class. The call passes this object's name and the receiver method
 * name, so that it can report back. saveMoment forwards a moment id to the Java class once
 * initialization has succeeded. KiipReceiver runs NotReadyAction when the message is "notready".
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;

public class KiipComponent : BaseComponentClass
{
    /// <summary>
    /// Serialized to KiipConfig.xml; both fields default to empty.
    /// </summary>
    public class KiipParams
    {
        public string key;
        public string secret;

        public KiipParams()
        {
            key = string.Empty; 
            secret = string.Empty;
        }
    }

    public static KiipComponent instance = null;
    public static System.Action NotReadyAction = null;

    public static int PLUGIN_VERSION_CODE = 1;
    public static KiipParams currentParameters = new KiipParams();

    /// <summary>
    /// Parameters load first, and a web player fails there. The string "KiipReceiver" must match
    /// the receiver method name below. Platforms other than Android stay uninitialized.
    /// </summary>
    public override bool InicializePLuginComponent()
    {
        instance = this;
        isPluginInicialized = false;

        if (LoadComponentParameters() == false)
        {
            return false;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.kiipcomponent.KiipComponentClass", gameObject.name, "KiipReceiver", PLUGIN_VERSION_CODE);

            if (isPluginInicialized == true)
            {
                componentClass = new AndroidJavaClass("com.dortador.pluginsystem.kiipcomponent.KiipComponentClass");
            }
        }

        return isPluginInicialized;
    }

    /// <summary>
    /// Checks instance for null before use, so it only logs when called before initialization.
    /// </summary>
    public static void saveMoment(string moment_id)
    {
        if ((instance != null) && (instance.IsPluginInicialized() == true))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_saveMoment", moment_id);
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }            
        }
        else
        {
            Debug.Log("Try show Kiip moment, but component not initialized");
        }
    }

    /// <summary>
    /// Only the exact string "notready" triggers NotReadyAction; other messages are just logged.
    /// </summary>
    public void KiipReceiver(string messageFromJava)
    {
        BaseFunctions.NSlog("Kiip Receiver: " + messageFromJava);
        if (messageFromJava.Equals("notready")==true)
        {
            if (NotReadyAction != null) 
            {
                NotReadyAction();
            }
        }
    }

    /// <summary>
    /// Web players return false before any read; otherwise a missing or bad resource falls back to
    /// defaults and the method returns true.
    /// </summary>
    public static bool LoadComponentParameters()
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(KiipParams));
        if ((Application.platform == RuntimePlatform.WindowsWebPlayer)||(Application.platform == RuntimePlatform.OSXWebPlayer))
        {
            return false;
        }
		try
		{
			Stream stream = new MemoryStream((Resources.Load("PluginParams/KiipConfig",typeof(TextAsset)) as TextAsset).bytes);
			StreamReader streamReader = new StreamReader(stream);
			currentParameters = (KiipParams)xmlSerializer.Deserialize(streamReader);
			stream.Dispose();
		}
		catch(System.Exception )
		{
			currentParameters = new KiipParams();
            Debug.Log ("No parameters file " + Application.dataPath + "/Resources/PluginParams/KiipConfig.xml");
		}
        return true;
    }

    void Awake()
    {
    }
}
