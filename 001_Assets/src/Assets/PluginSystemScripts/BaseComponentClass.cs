/*
 * Bootstraps a set of platform plugin components and acts as the base class they extend. On Awake
 * it records platform flags, creates one shared WinApp on Windows Store and Windows Phone 8
 * players, and, only for an object whose exact type is BaseComponentClass, becomes the persistent
 * singleton. That singleton loads PluginParameters, finds the "DortaDorPluginSystem" object and
 * attaches and initializes a component for each enabled index that a branch maps. Derived
 * components override the version, ID and initialization hooks and guard their calls with
 * IsPluginInicialized. The class also toggles web full screen under a one-second lock and reads
 * XML parameter files from Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using WinPlugin;

/// <summary>
/// Base component class.
///  - root componet 
/// </summary>
public class BaseComponentClass : MonoBehaviour {
	public enum PLuginTargetPlatforms {
		Android,
		iOS
	}

	/// <summary>
	/// Name of the browser received from browserNameReceiver.jspart
	/// </summary>
	public static string browserName="none";
	/// <summary>
	/// Parameters for  components
	/// </summary>
	public TextAsset[] parameterAssets;

	//InicializePluginParams
	/// <summary>
	/// Ret true if plugin inicialized
	/// </summary>
	public		bool isPluginInicialized;
	/// <summary>
	/// The plugin system object.
	/// </summary>
	public static		GameObject	pluginSystemObject;
	/// <summary>
	/// The instance for coroutine.
	/// </summary>
	public static BaseComponentClass instanceForCoroutine;
	/// <summary>
	/// The win app.
	/// </summary>
	public static WinApp WinApp;

	/// Flags
	/// <summary>
	/// The platform.
	/// </summary>
	public static RuntimePlatform platform;
	/// <summary>
	/// The is editor.
	/// </summary>
	public static bool isEditor;
	/// <summary>
	/// Windowed size saved just before entering full screen and restored on leaving it; if full
	/// screen is left before anything was saved, it is (0,0).
	/// </summary>
	private static Vector2 lastWindowSize;
	/// <summary>
	/// Set by ProcessScreenToggle for one second after a toggle starts; ToggleWebPlayerFullScreen
	/// ignores requests while it is true.
	/// </summary>
	private static bool isScreenToggleInProcess;

	/// <summary>
	/// The is windows.
	/// </summary>
	public static bool isWindows;
	/// <summary>
	/// The is win metro.
	/// </summary>
	public static bool isWinMetro;
	/// <summary>
	/// The is WP81.
	/// </summary>
	public static bool isWP81;
	/// <summary>
	/// The is web player.
	/// </summary>
	public static bool isWebPlayer;
	/// <summary>
	/// The is web GL.
	/// </summary>
	public static bool isWebGL;
	/// <summary>
	/// The is web.
	/// </summary>
	public static bool isWeb;

	/// <summary>
	/// The plugin system main class.
	/// </summary>
	public static AndroidJavaClass		pluginSystemMainClass;
	/// <summary>
	/// The component class.
	/// </summary>
	public AndroidJavaClass		componentClass;

	/// <summary>
	/// Ret true if plugin inicialized
	/// </summary>
	/// <returns><c>true</c>, if plugin inicialized was ised, <c>false</c> otherwise.</returns>
	public bool IsPluginInicialized ()
	{
		// On failure it logs the concrete component type and the current stack trace, but still
		// returns the flag, so callers must check the result and stop themselves.
		if (!isPluginInicialized) {
			string stringStack = string.Empty;
			stringStack=" at "+StackTraceUtility.ExtractStackTrace();
			Debug.LogWarning ("Try call plugin function. But plugin not initialized (" + GetType().ToString()+")"+ stringStack);
		}
		return isPluginInicialized;
	}

	/// <summary>
	/// Default of 2 for components that do not override it.
	/// </summary>
	public virtual int getPluginVersion()
	{
		return 2;
	}

	/// <summary>
	/// Default ID of 0 for components that do not override it.
	/// </summary>
	public virtual int getPluginID()
	{
		return 0;
	}

	/// <summary>
	/// Inicializes the plugin component.
	/// </summary>
	/// <returns><c>true</c>, if plugin component was inicialized, <c>false</c> otherwise.</returns>
	public virtual bool InicializePLuginComponent()
	{
		// Base hook does no work and does not set isPluginInicialized; derived components override
		// it with their own setup.
		return true;
	}
		

	/// <summary>
	/// Adds one component on demand after startup; only the AppsFlyer name has a branch, so any
	/// other name does nothing even when enabled.
	/// </summary>
	public static void InitTargetComponent(PluginParameters.ComponentNames componentForInit)
	{
		// The enum value is cast to an index into enabledPlugins, so the list order must match the
		// ComponentNames order and be long enough for that value.
		if (PluginParameters.pluginParameters.enabledPlugins [(int)componentForInit]) {
			
			if (componentForInit == PluginParameters.ComponentNames.AppsFlyerComponent) {
				// The instance check keeps a second AppsFlyerComponent from being added if one
				// already exists.
				if (AppsFlyerComponent.instance == null) {
					pluginSystemObject.AddComponent<AppsFlyerComponent> ().InicializePLuginComponent();
				}
			}
		}
					
	}

	/// <summary>
	/// Inicializes the plugin system.
	/// </summary>
	public static void InicializePLuginSystem()
	{
		// Parameters are loaded first because the loops below read enabledPlugins and
		// innerEnabledPLugins.
		PluginParameters.pluginParameters.LoadParameters (false);

		// GameObject.Find returns null when no active object has this name, and every AddComponent
		// call below needs this object to exist.
		pluginSystemObject = GameObject.Find ("DortaDorPluginSystem");
		// Only the Android player loads the Java main class, and leaving early here skips creating
		// every component.
		if (Application.platform == RuntimePlatform.Android) {
			pluginSystemMainClass = new AndroidJavaClass ("com.dortador.pluginsystem.MainActivity");
			if (pluginSystemMainClass == null) {
				Debug.LogError ("Cant find main plugin class");
				return;
			}
		}

		// Each index is compared against the enum values; an enabled index with no matching branch
		// is skipped. For example, if enabledPlugins[(int)PushComponent] is true, a PushComponent
		// is added and its InicializePLuginComponent is called at once.
		for (int i = 0; i < PluginParameters.pluginParameters.enabledPlugins.Count; i++) {			
			if (PluginParameters.pluginParameters.enabledPlugins [i]) {
				if (i == (int)PluginParameters.ComponentNames.PluginSystemUtils) {
					pluginSystemObject.AddComponent<BaseFunctions> ().InicializePLuginComponent ();
				}else if (i == (int)PluginParameters.ComponentNames.PushComponent) {	
					pluginSystemObject.AddComponent<PushComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.GPInAppBillingComponent) {
					pluginSystemObject.AddComponent<GPPurchaseComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.PlasmaComponent) {
					pluginSystemObject.AddComponent<PlasmaComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.FacebookComponent) {
					pluginSystemObject.AddComponent<FacebookComponent> ().InicializePLuginComponent ();				
				} else if (i == (int)PluginParameters.ComponentNames.MoreGamesComponent) {
					pluginSystemObject.AddComponent<MoreGamesComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.AmazonPurchaseComponent) {
					pluginSystemObject.AddComponent<AmazonInAppPurchaseComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.GameCircleComponent) {
					pluginSystemObject.AddComponent<GameCircleComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.FlurryComponent) {
					pluginSystemObject.AddComponent<FlurryComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.ApplicationInsightsComponent) {
					pluginSystemObject.AddComponent<ApplicationInsightsComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.FakeGaComponent) {
					pluginSystemObject.AddComponent<FakeGAComponent> ().InicializePLuginComponent ();
				} else if (i == (int)PluginParameters.ComponentNames.AmazonPushComponent) {
					pluginSystemObject.AddComponent<AmazonPushComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.IosPurchaseComponent) {
					pluginSystemObject.AddComponent<IosPurchaseComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.TStoreComponent) {
					pluginSystemObject.AddComponent<TStoreComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.ScoreloopComponent) {
					pluginSystemObject.AddComponent<ScoreloopComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.ChordComponent) {
					pluginSystemObject.AddComponent<ChordComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.WinPurchaseComponent) {
					pluginSystemObject.AddComponent<WinPurchaseComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.OBBExpansionComponent) {
					pluginSystemObject.AddComponent<OBBExpansionComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.LocalPushComponent) {
					pluginSystemObject.AddComponent<LocalPushComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.VKComponent) {
					pluginSystemObject.AddComponent<VKComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.YandexStoreComponent) {
					pluginSystemObject.AddComponent<YandexStoreComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.NokiaXStore) {
					pluginSystemObject.AddComponent<NokiaXStore>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.YandexMetrica) {
					pluginSystemObject.AddComponent<YandexMetrica>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.LicenseCheckComponent) {
					pluginSystemObject.AddComponent<LicenseCheckComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.GoogleAccountComponent) {
					pluginSystemObject.AddComponent<GoogleAccountComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.Tele2GCComponent) {
					pluginSystemObject.AddComponent<Tele2GCComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.GameCenterComponent) {
					pluginSystemObject.AddComponent<GameCenterComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.XboxLiveComponent) {
					pluginSystemObject.AddComponent<XboxLiveComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.UnityAdsComponent) {
					pluginSystemObject.AddComponent<UnityAdsComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.AppodealComponent) {
					pluginSystemObject.AddComponent<AppodealComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.GoogleAnalytics) {
					pluginSystemObject.AddComponent<GoogleAnalytics>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.KiipComponent) {
					pluginSystemObject.AddComponent<KiipComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.FBAudienceNetwork) {
					pluginSystemObject.AddComponent<FBAudienceNetwork>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.SmaatoComponent) {
					pluginSystemObject.AddComponent<SmaatoComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.BeachFrontComponent) {
					pluginSystemObject.AddComponent<BeachFrontComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.SuperSonicComponent) {
					pluginSystemObject.AddComponent<SuperSonicComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.FlurryComponentGMS) {
					pluginSystemObject.AddComponent<FlurryComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.OKComponent) {
					pluginSystemObject.AddComponent<OKComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.MoymirComponent) {
					pluginSystemObject.AddComponent<MoymirComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.ParseComponent) {
					pluginSystemObject.AddComponent<ParseComponent>().InicializePLuginComponent();
				} else if (i == (int)PluginParameters.ComponentNames.AuLicenseComponent) {
					pluginSystemObject.AddComponent<AuLicenseComponent>().InicializePLuginComponent();
				} 
			}
		}

		// The screenshot helper is added only in the editor, and no initialization hook is called
		// on it.
		if (Application.isEditor) {
			pluginSystemObject.AddComponent<Assets.PluginSystemScripts.UtilityClasses.ScreenShotMaker> ();
		}

		for (int i = 0; i < PluginParameters.pluginParameters.innerEnabledPLugins.Count; i++) {
			// On the iPhone player the inner flag is ignored, so the server component is added
			// whether or not it is enabled.
			if (PluginParameters.pluginParameters.innerEnabledPLugins [i] || Application.platform == RuntimePlatform.IPhonePlayer) {
				if (i == (int)PluginParameters.InnerComponentNames.DortaDorServerComponent) {
					pluginSystemObject.AddComponent<DortadorServerComponent>().InicializePLuginComponent();
				}
			}
		}
	}	

	private void Awake ()
	{
		// These statics are rewritten on every Awake of this class, so they reflect the running
		// player.
		isEditor = Application.isEditor;
		platform = Application.platform;

		// Windows Store players (ARM, x64, x86) and the Windows Phone 8 player are the only ones
		// that get a WinApp.
		if (platform == RuntimePlatform.WSAPlayerARM 
			|| platform == RuntimePlatform.WSAPlayerX64 
			|| platform == RuntimePlatform.WSAPlayerX86 
			|| platform == RuntimePlatform.WP8Player) 
		{
			if (WinApp == null) {
				WinApp = new WinApp ();
				// The delegate reads isDebugBuild on each call, so it follows later changes to the
				// parameters.
				WinApp.WinPluginDebugMode = () => {
					return PluginParameters.pluginParameters.isDebugBuild;
				};
				// AdClient.Init is called only when something has been assigned to it.
				if (AdClient.Init != null) {
					AdClient.Init ();
				}
			}
		}


		// Derived plugin components share this base class, so only an exact BaseComponentClass
		// runs the bootstrap; otherwise the components added by InicializePLuginSystem would start
		// it again.
		if (GetType ().ToString ().Equals ("BaseComponentClass")) {
			// The first instance becomes the coroutine host; a later one, such as from reloading a
			// scene, destroys its whole GameObject.
			if (instanceForCoroutine == null) {
				instanceForCoroutine = this;

				GetBrowsername();
				InicializePLuginSystem ();
				// Keeping the object across scene loads keeps the singleton and its attached
				// plugin components alive.
				DontDestroyOnLoad (transform.gameObject);
			} else {
				Destroy (transform.gameObject);
			}
		}
		
	}

	/// <summary>
	/// The body is empty, so this call has no effect.
	/// </summary>
	public static void GetBrowsername()
	{
	}

	/// <summary>
	/// Takes the browser name as a single string and stores it lowercased with the invariant
	/// culture, so comparisons do not depend on the user's locale.
	/// </summary>
	public void BrowserNameReceiver(string _browserName)
	{
		browserName = _browserName.ToLowerInvariant();
		SuperSonicComponent.WebLog ("browser:" + browserName);
	}

	/// <summary>
	/// Toggles the web player full screen.
	/// </summary>
	/// <param name="_p">P.</param>
	public void ToggleWebPlayerFullScreen(string _p)
	{

		// Entering full screen saves the window size and switches to the desktop resolution;
		// leaving restores the saved size. For example, a 960x600 window on a 1920x1080 display
		// goes to 1920x1080 full screen and later returns to 960x600 windowed.
		if (!isScreenToggleInProcess) {
			// The logged value is the state being switched to, not the current one.
			SuperSonicComponent.WebLog ("Toggle full screen:" + !Screen.fullScreen);

			// StartCoroutine runs the coroutine up to its first yield at once, so the lock is
			// already set before the resolution changes below.
			StartCoroutine (ProcessScreenToggle());

			if (!Screen.fullScreen) {
				lastWindowSize.x = Screen.width;
				lastWindowSize.y = Screen.height;
				Screen.SetResolution (Screen.currentResolution.width, Screen.currentResolution.height, true);
			} else {
				Screen.SetResolution ((int)lastWindowSize.x, (int)lastWindowSize.y, false);
			}

		}
	}

	/// <summary>
	/// Processes the screen toggle.
	/// </summary>
	/// <returns>The screen toggle.</returns>
	private static IEnumerator ProcessScreenToggle()
	{
		// Static, so one lock covers every instance that starts a toggle.
		isScreenToggleInProcess = true;
		yield return new WaitForSeconds (1);
		isScreenToggleInProcess = false;
	}
		

	/// <summary>
	/// Saves the component parameters.
	/// </summary>
	/// <returns><c>true</c>, if component parameters were saved, <c>false</c> otherwise.</returns>
	/// <param name="parameters">Parameters.</param>
	/// <param name="configFileName">Config file name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static bool SaveComponentParameters<T>(T parameters,string configFileName)
	{
			return true;
	}
	/// <summary>
	/// Loads the component parameters.
	/// </summary>
	/// <returns><c>true</c>, if component parameters were loaded, <c>false</c> otherwise.</returns>
	/// <param name="parameters">Parameters.</param>
	/// <param name="configFileName">Config file name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static bool LoadComponentParameters<T>(out T parameters,string configFileName) where T : new()
	{
		// Reads Resources/PluginParams/<configFileName> as a TextAsset and deserializes its XML
		// into T; the Resources path has no extension even though the log below names an .xml
		// file.
		XmlSerializer _XmlSerializer = new XmlSerializer(typeof(T));

		Stream _Stream;
		StreamReader _StreamReader;
		try {

			// If the asset is missing, Resources.Load returns null and reading .bytes throws,
			// which the catch below handles like any parse error.
			_Stream= new MemoryStream(((TextAsset)Resources.Load("PluginParams/"+configFileName, typeof(TextAsset))).bytes);
			_StreamReader = new StreamReader(_Stream);
			parameters = (T)_XmlSerializer.Deserialize(_StreamReader);
			// The stream is disposed only on this success path.
			_Stream.Dispose();
		}
		catch (System.Exception) { 
			// For a value type default(T) is non-null and is used as is; for a reference type
			// default(T) is null, so a fresh new T() with its field initializers is returned
			// instead.
			parameters=(default(T) != null) ? default(T) : new T();
			UnityEngine.Debug.Log("No parameters file /Resources/PluginParams/"+configFileName+".xml");
			// False tells the caller that defaults were used instead of file values.
			return false;
		};

		return true;
		
	}	
}
