/*
 * Drives a web video ad through a JavaScript handshake and tracks its playback in static fields.
 * Initialization loads settings from an XML resource and, on the web, starts the chain.
 * DynamicAddSDK builds script text that ends by sending 'sdk' to BeachfrontReceiver, which answers
 * 'sdk' with DynamicAddAPI, 'api' with CreateDiv, and 'div' by setting isJsApiInitialized. Until
 * those three steps finish in order, ShowVideo reports failure and auto-loading won't start. Later
 * page messages move video_state between its values and settle the pending onVideoShowed callback.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;

public class BeachFrontComponent : BaseComponentClass
{
    /// <summary>
    /// Settings read from the BFConfig XML resource. XmlSerializer calls this constructor before it
    /// sets the elements it finds, so an element missing from the XML leaves its field as an empty
    /// string rather than null.
    /// </summary>
    [System.Serializable]
    public class BFParams
    {
        public string bf_app_id;
        public string bf_adunit_id;
        public string bf_api_url;

        public BFParams() {
            bf_app_id = string.Empty;
            bf_adunit_id = string.Empty;
            bf_api_url = string.Empty;
        }
    }

    public enum VideoState
    {
        Ready,
        Loading,
        Playing,
        NotReady
    }

    /// <summary>
    /// Set by InicializePLuginComponent; the static receiver paths use it to reach the
    /// instance-only SetVideoDivVisibility.
    /// </summary>
    public static BeachFrontComponent instance;

    /// <summary>
    /// Pending result for one ShowVideo call. BeachfrontReceiver invokes it with true on 'complete'
    /// or false on an 'error' message, then clears it, so it fires at most once per stored
    /// callback.
    /// </summary>
    public static Action<bool> onVideoShowed = null;

    public static int PLUGIN_VERSION_CODE = 1;

    /// <summary>
    /// Becomes true only when the 'div' message arrives, the last handshake step; ShowVideo and
    /// both auto-load switches check it.
    /// </summary>
    public static bool isJsApiInitialized = false;

    /// <summary>
    /// Set inside the AutoLoad loop and cleared by DisableVideoAutoLoad, which stops the coroutine
    /// only while this is true.
    /// </summary>
    public static bool isAutoLoadEnabled = false;

    private static Coroutine autoLoadCoroutine = null;

    /// <summary>
    /// 'init' sets Loading, 'ready' sets Ready, 'started' sets Playing, and 'complete' or any
    /// 'error…' message returns it to NotReady; AutoLoad requests a new ad only while it is
    /// NotReady.
    /// </summary>
    public static VideoState video_state = VideoState.NotReady;

    public static BFParams currentParameters = new BFParams();

    /// <summary>
    /// In the editor the component counts as initialized before any parameters are read; elsewhere
    /// it becomes initialized only when isWeb is true, right after the SDK step is started.
    /// isJsApiInitialized is reset so a repeated call must complete the handshake again.
    /// </summary>
    public override bool InicializePLuginComponent()
    {
        instance = this;
        isJsApiInitialized = false;

        if (Application.isEditor)
        {
            isPluginInicialized = true;
        }

        WebLog("loading params");

        if (LoadComponentParameters())
        {
            WebLog("params loaded");

            if ( isWeb )
            {
                DynamicAddSDK ();
                
                isPluginInicialized = true;
            }
        }


        return isPluginInicialized;
    }

    /// <summary>
    /// Always returns true. Any failure is caught and replaced by empty parameters, including a
    /// missing resource (the 'as TextAsset' cast yields null and .bytes throws) or malformed XML.
    /// </summary>
    public static bool LoadComponentParameters()
    {
        XmlSerializer serializerBFParams = new XmlSerializer(typeof(BFParams));

        try
        {
            Stream reader = new MemoryStream((Resources.Load("PluginParams/BFConfig", typeof(TextAsset))as TextAsset).bytes);
            StreamReader fs = new StreamReader(reader);
            currentParameters = (BFParams)serializerBFParams.Deserialize(fs);
            reader.Dispose();
        }
        catch {
            currentParameters = new BFParams();
            Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/BFConfig.xml");
        }

        return true;
    }

    /// <summary>
    /// First handshake step: the script appends the SDK script tag to the page body, then calls
    /// SendMessage on the Unity embed with method 'BeachfrontReceiver' and argument 'sdk', which
    /// leads to DynamicAddAPI.
    /// </summary>
    public static void DynamicAddSDK()
    {
        WebLog("adding sdk");

        string scriptText = "\n"+
                            "			console.log('add sdk');\n"+
                            "			var embed = document.querySelector('embed[type=\"application/vnd.unity\"]');\n"+
                            "			var fileref=document.createElement('script');\n"+
                            "			fileref.setAttribute('language','JavaScript');\n"+
                            "			fileref.setAttribute('type','text/javascript');\n"+
                            "			fileref.setAttribute('src', 'https://platform.beachfront.io/bfio_ad.min.js');\n"+
                            "			document.getElementsByTagName('body')[0].appendChild(fileref);\n"+
                            "			embed.SendMessage('DortaDorPluginSystem', 'BeachfrontReceiver', 'sdk');\n"+
                            "		";
    }

    /// <summary>
    /// Second step: the script tag's source is the configured bf_api_url. This script reuses the
    /// embed variable declared by the SDK script instead of looking it up again, and its 'api'
    /// reply leads to CreateDiv.
    /// </summary>
    public static void DynamicAddAPI()
    {
        WebLog("adding api");

        string scriptText = "\n"+
                            "			console.log('add api');\n"+
                            "			var fileref=document.createElement('script');\n"+
                            "			fileref.setAttribute('language','JavaScript');\n"+
                            "			fileref.setAttribute('type','text/javascript');\n"+
                            "			fileref.setAttribute('src', '" + currentParameters.bf_api_url + "');\n"+
                            "			document.getElementsByTagName('body')[0].appendChild(fileref);\n"+
                            "			embed.SendMessage('DortaDorPluginSystem', 'BeachfrontReceiver', 'api');\n"+
                            "		";
    }

    /// <summary>
    /// Final step: adds a div with id 'beachfront', sized from the embed's width and height at its
    /// top-left with z-index -1 so it sits behind the player. The container is made position:
    /// relative so the absolute offsets are measured from it. The 'div' reply marks the bridge as
    /// ready.
    /// </summary>
    public static void CreateDiv()
    {
        WebLog("adding div");

        string scriptText = "\n"+
                            "			console.log('CreateDiv');\n"+
                            "			var container = embed.parentElement;\n"+
                            "			var body = document.getElementsByTagName('body')[0];\n"+
                            "			var videoElement = document.createElement('div');\n"+
                            "			videoElement.setAttribute('id', 'beachfront');\n"+
                            "			videoElement.setAttribute('style','position:absolute; display:block; width:'+embed.width+'px; height:'+embed.height+'px; top:0; left:0; z-index:-1');\n"+
                            "			container.appendChild(videoElement);\n"+
                            "			container.setAttribute('style', 'position: relative');\n"+
                            "			embed.SendMessage('DortaDorPluginSystem', 'BeachfrontReceiver', 'div');\n"+
                            "		";
    }



    /// <summary>
    /// Each token is tested separately rather than with else-if. The exact tokens are distinct, so
    /// at most one exact branch runs, and error messages only need the 'error' prefix, so any text
    /// after it is accepted.
    /// </summary>
    public void BeachfrontReceiver(string messageFromJs)
    {
        WebLog("BeachfrontReceiver:" + messageFromJs);
        Debug.Log(messageFromJs);

        if (messageFromJs.Equals("sdk"))
        {
            DynamicAddAPI();
        }

        if (messageFromJs.Equals("api"))
        {
            CreateDiv();
        }

        if (messageFromJs.Equals("div"))
        {
            isJsApiInitialized = true;
        }

        if (messageFromJs.Equals("init"))
        {
            video_state = VideoState.Loading;
        }

        if (messageFromJs.Equals("ready"))
        {
            video_state = VideoState.Ready;
        }

        if (messageFromJs.Equals("started"))
        {
            video_state = VideoState.Playing;
        }
      
        // Completion removes the ad content before hiding the div and reports success; the error
        // branch hides the div but removes nothing.
        if (messageFromJs.Equals("complete"))
        {
            ClearVideoDivContent();
            video_state = VideoState.NotReady;
            instance.SetVideoDivVisibility(false);
            if (onVideoShowed != null)
            {
                onVideoShowed(true);
                onVideoShowed = null;
            }
        }

        if (messageFromJs.StartsWith("error"))
        {
            video_state = VideoState.NotReady;
            instance.SetVideoDivVisibility(false);
            if (onVideoShowed != null)
            {
                onVideoShowed(false);
                onVideoShowed = null;
            }
        }
    }

    /// <summary>
    /// When ready, the callback is stored, not called; its result arrives later through
    /// BeachfrontReceiver. If the plugin or handshake isn't ready it is called with false at once.
    /// A second call before the first finishes replaces the stored callback, and video_state is not
    /// checked here.
    /// </summary>
    public static void ShowVideo(Action<bool> callBack)
    {
        if (instance != null && instance.isPluginInicialized && isJsApiInitialized)
        {
            onVideoShowed = callBack;

            string scriptText = "video_ad.AdStart();";
            instance.SetVideoDivVisibility(true);
        }
        else
        {
            callBack(false);
        }
    }

    /// <summary>
    /// Runs AutoLoad on the shared coroutine host instanceForCoroutine and keeps the handle so
    /// DisableVideoAutoLoad can stop it.
    /// </summary>
    public static void EnableVideoAutoLoad()
    {
        if (instance != null && instance.isPluginInicialized && isJsApiInitialized)
        {
            autoLoadCoroutine = instanceForCoroutine.StartCoroutine(AutoLoad());         
        }
    }

    public static void DisableVideoAutoLoad()
    {
        if (instance != null && instance.isPluginInicialized && isJsApiInitialized)
        {
            if(isAutoLoadEnabled)
            {
                instanceForCoroutine.StopCoroutine(autoLoadCoroutine);
                isAutoLoadEnabled = false;
            }
        }  
    }

    /// <summary>
    /// Every five seconds, while the handshake flag stays true, builds an ad request for the
    /// 'beachfront' div from the configured app and ad unit ids, but only when video_state is
    /// NotReady. isAutoLoadEnabled is set before the first wait, so it is already true when
    /// StartCoroutine returns.
    /// </summary>
    static IEnumerator AutoLoad()
    {
        while (isJsApiInitialized)
        {
            isAutoLoadEnabled = true;

            if (BeachFrontComponent.video_state == BeachFrontComponent.VideoState.NotReady)
            {
                string injection = "\n"+
                                    "					var ad_params = {\n"+
                                    "						app_id:'" + currentParameters.bf_app_id + "',\n"+
                                    "						ad_init_id:'" + currentParameters.bf_adunit_id + "',\n"+
                                    "						autoplay: false,\n"+
                                    "						poster: 'https://images.mefeedia.com/entries/66256474/video_250.png',\n"+
                                    "						overlay_width: '100%',\n"+
                                    "						overlay_height: '100%'\n"+
                                    "					}\n"+
                                    "					video_ad.Ad('beachfront', ad_params);\n"+
                                    "				";
            }

            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// Resizes the div to the embed's current size; unlike SetVideoDivVisibility, the style it
    /// writes carries no z-index.
    /// </summary>
    public static void UpdateVideoSize()
    {
        string scriptText = "\n"+
                            "			videoElement.setAttribute('style','position:absolute; display:block; width:'+embed.width+'px; height:'+embed.height+'px; top:0; left:0;');\n"+
                            "		";
    }

    /// <summary>
    /// Rewrites the whole style with z-index 1 to bring the div in front of the player or -1 to put
    /// it behind. ShowVideo passes true; completion and errors pass false.
    /// </summary>
    void SetVideoDivVisibility(bool isVisible)
    {
        string scriptText = "\n"+
                            "			videoElement.setAttribute('style','position:absolute; display:block; width:'+embed.width+'px; height:'+embed.height+'px; top:0; left:0; z-index:" + (isVisible?1:-1) + "');\n"+
                            "		";
    }

    /// <summary>
    /// Builds the call that removes the current ad; BeachfrontReceiver uses it only on 'complete'.
    /// </summary>
    void ClearVideoDivContent()
    {
        string scriptText = "video_ad.AdRemove();";
    }

    /// <summary>
    /// Builds a console.log statement around the message; used to trace each initialization step
    /// and every received message.
    /// </summary>
    public static void WebLog(string message)
    {
        string scriptText = "console.log('" + message + "')";
    }
}
