using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml.Serialization;


public class SmaatoComponent : BaseComponentClass {
    public static int PLUGIN_VERSION_CODE = 1;
    public static bool isInterstitialReady = false;
    public static bool isVideoReady = false;

    public static bool isInterstitialAutoLoadEnabled = false;
    public static bool isVideoAutoLoadEnabled = false;

	public static SmaatoComponent instance;

    private static Coroutine interstitialAutoLoadingRoutine;
    private static Coroutine videoAutoLoadingRoutine;
	

    public class SmaatoParams {
        public bool isVideoEnabled;
        public bool isInterstitialEnabled;
        public string interstitial_AdSpace;
        public string video_AdSpace;

		public string publisher_id;

        public SmaatoParams() {
            this.isVideoEnabled = false;
            this.isInterstitialEnabled = false;
            this.interstitial_AdSpace = "0";
            this.video_AdSpace = "0";
        }
    }
    public static SmaatoParams currentParameters = new SmaatoParams();

    /// <summary>
    /// In the editor, the component counts as initialized even with no config or actions. Otherwise
    /// WindowsInit runs first, and success needs all four load and show actions to be set after it.
    /// </summary>
    public override bool InicializePLuginComponent() {
		instance = this;
		isPluginInicialized = false;

		if (Application.isEditor) {

            
			isPluginInicialized = true;				
		}

		if (LoadComponentParameters() && WindowsInit != null) {		
            WindowsInit();
            isPluginInicialized = (WindowsLoadInterstitial != null) && (WindowsShowInterstitial != null) && (WindowsLoadVideo != null) && (WindowsShowVideo != null);
		}

        return isPluginInicialized;
    }


    #region Auto loading functions
    /// <summary>
    /// Enables interstitial auto loading mode. In this mode app tries to load interstitial ad each 10 seconds.
    /// </summary>
    public static void EnableInterstitialAutoLoading() {
        if (instance != null && instance.isPluginInicialized) {
            // Every call starts another loop and keeps only the newest handle.
            // DisableInterstitialAutoLoading can stop only that one.
            interstitialAutoLoadingRoutine = instanceForCoroutine.StartCoroutine(instance.AutoLoadingInterstitialAd());
        }
    }

    /// <summary>
    /// Useful to avoid evertlasting coroutine . Disables interstitial autoloading
    /// </summary>
    public static void DisableInterstitialAutoLoading() {
        // Does nothing until the loop has made its first pass, because that pass sets
        // isInterstitialAutoLoadEnabled.
        if (instance != null && instance.isPluginInicialized && isInterstitialAutoLoadEnabled) {
            if (interstitialAutoLoadingRoutine != null) {
                instanceForCoroutine.StopCoroutine(interstitialAutoLoadingRoutine);
                interstitialAutoLoadingRoutine = null;
            }
            isInterstitialAutoLoadEnabled = false;
        }
    }

    public static void EnableVideoAutoLoading() {
        if (instance != null && instance.isPluginInicialized) {
            videoAutoLoadingRoutine = instanceForCoroutine.StartCoroutine(instance.AutoLoadingVideo());
        }
    }

    public static void DisableVideoAutoLoading() {
        if (instance != null && instance.isPluginInicialized && isVideoAutoLoadEnabled) {
            if (videoAutoLoadingRoutine != null) {
                instanceForCoroutine.StopCoroutine(videoAutoLoadingRoutine);
                videoAutoLoadingRoutine = null;
            }
            isVideoAutoLoadEnabled = false;
        }
    }
    #endregion

    #region load interstitial functions
    /// <summary>
    /// Tries to load interstitial ad
    /// </summary>
    public static void LoadInterstitial() {
		// Skipped while an ad is already ready. Loading happens only on Windows, through the
		// subscribed action.
		if (instance != null && instance.IsPluginInicialized() && !isInterstitialReady && isWindows) {		
            WindowsLoadInterstitial();
		}
    }

    public static void LoadVideo() {
		if (instance != null && instance.IsPluginInicialized() && !isVideoReady && isWindows) {
			WindowsLoadVideo();
		}
	}
    #endregion

    #region  Show interstitial functions
    /// <summary>
    /// Shows loaded interstitial ad
    /// </summary>
    public static void ShowInterstitial() {
        // The ready flag is cleared before showing, so a repeated call cannot show the same ad
        // twice.
        if (isInterstitialReady) {            
            isInterstitialReady = false;
			if(isWindows){
				WindowsShowInterstitial();
			}
		} else {
			Debug.Log ("Try ShowInterstitial, but its not Loaded");
		}
    }
    #endregion

    /// <summary>
    /// The first load attempt comes 10 seconds after start, then one every 10 seconds. The loop
    /// ends once isPluginInicialized turns false.
    /// </summary>
    private IEnumerator AutoLoadingInterstitialAd() {
        while (isPluginInicialized) {
            isInterstitialAutoLoadEnabled = true;
            yield return new WaitForSeconds(10);
            if (!isInterstitialReady) {
                LoadInterstitial();
            }
        }
    }

    /// <summary>
    /// Same 10 second cycle as the interstitial loop, driven by isVideoReady and LoadVideo.
    /// </summary>
    private IEnumerator AutoLoadingVideo() {
        while (isPluginInicialized) {
            isVideoAutoLoadEnabled = true;
            yield return new WaitForSeconds(10);
            if (!isVideoReady) {
                LoadVideo();
            }
        }
    }

    #region WindowsActions


	/// <summary>
	/// Raises the init event. Subscribes to it in UWP or WP8.x c# code to initialize SMAATO
	/// </summary>
	public static System.Action WindowsInit;

    /// <summary>
    /// Raises the load interstitial event. Subscribes to it in UWP or WP8.x c# code to load interstitial
    /// </summary>
    public static System.Action WindowsLoadInterstitial;

    /// <summary>
    /// Raises the show interstitial event. Subscribes to it in UWP or WP8.x c# code to show interstitial
    /// </summary>
    public static System.Action WindowsShowInterstitial;

    /// <summary>
    /// Raises the load video event. Subscibe to it in  UWP or WP8.x c# code to load video
    /// </summary>
    public static System.Action WindowsLoadVideo;

    /// <summary>
    /// Raises the show video event. Subscibe to it in UWP or WP8.x c# code to show video
    /// </summary>
    public static System.Action WindowsShowVideo;

    #endregion

    #region load and save component parameters functions

    /// <summary>
	/// Loads the component parameters. Uses PluginParams/SmaatoConfig.xml
	/// </summary>
	/// <returns><c>true</c>, if component parameters was loaded, <c>false</c> otherwise.</returns>
	public static bool LoadComponentParameters(){
        // Web players return false without reading anything. On other platforms, a missing asset
        // or bad XML falls back to default SmaatoParams and still returns true.
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(SmaatoParams));
        if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer) {
            try {
                Stream stream = new MemoryStream((Resources.Load("PluginParams/SmaatoConfig", typeof(TextAsset)) as TextAsset).bytes);

                System.IO.StreamReader sr = new System.IO.StreamReader(stream);
                currentParameters = (SmaatoParams)xmlSerializer.Deserialize(sr);
                // Only the memory stream is disposed here. On an exception the catch path skips
                // this line.
                stream.Dispose(); //close and deletes
            } catch (System.Exception) {
                currentParameters = new SmaatoParams();
                Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/SmaatoConfig.xml");
            }

			return true;
        }
		
		return false;
	}
	
	#endregion
}
