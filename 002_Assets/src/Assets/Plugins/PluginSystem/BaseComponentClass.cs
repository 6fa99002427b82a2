/*
 * Acts as the base MonoBehaviour for every plugin component and as the bootstrapper that creates
 * them. The first instance of the exact base type records platform flags in Awake and creates the
 * Windows bridge on Windows Store and phone players. It then calls InicializePLuginSystem, which
 * loads PluginParameters, finds the host GameObject by name, opens the Android main Java class and
 * adds one subclass component for each enabled index. Subclasses override
 * InicializePLuginComponent to set isPluginInicialized and componentClass, and the static fields
 * here hold state they all share. Any later base instance destroys its own GameObject.
 */
using UnityEngine;

using WinPlugin;

public class BaseComponentClass : MonoBehaviour {
	
	public TextAsset[] parameterAssets;
	
	/// <summary>
	/// Set by each subclass's InicializePLuginComponent and read through IsPluginInicialized, which
	/// the static wrappers use as a gate before native calls.
	/// </summary>
	public bool isPluginInicialized;

	public enum PLuginTargetPlatforms
	{
		Android = 0,
		iOS = 1
	}

	// Containing class object - DortadorPluginSystem plugin
	public static GameObject pluginSystemObject = null;

	/// <summary>
	/// The first base instance to wake, and the guard that makes InicializePLuginSystem run once;
	/// while it is non-null, further base instances are destroyed.
	/// </summary>
	public static BaseComponentClass instanceForCoroutine;
	
	// =============
	// Windows Phone plugin system
	public static WinApp WinApp;
	public static RuntimePlatform platform;
	public static bool isEditor;
	public static bool isWebPlayer;
	public static bool isWindows;
	// =============
	
	// ============
	// Android plugin fields
	// Main getter class
	public static AndroidJavaClass pluginSystemMainClass; // AndroidJavaClass, used to get variable from plugins system
	/// <summary>
	/// Per-component Java handle; subclasses assign it only after the main class reports a
	/// successful registration, so it stays null otherwise.
	/// </summary>
	public AndroidJavaClass componentClass;				// AndroidJavaClass, used to interact with plugin
	// ============
	
	public bool IsPluginInicialized() {
		// Logs a warning every time it is false, so callers that gate on it report use before
		// initialization.
		if (!this.isPluginInicialized) {
			Debug.LogWarning("Try call plugin function. But plugin not initialized.");
		}
		return this.isPluginInicialized;
	}
	
	public virtual int getPluginVersion() {
		return 2;
	}
	public virtual int getPluginID() {
		return 0;
	}
	/// <summary>
	/// The base version returns true without touching isPluginInicialized; subclasses replace it
	/// with their native registration.
	/// </summary>
	public virtual bool InicializePLuginComponent() {
		return true;
	}
	
	// Create component objects, controled by PluginParameters, and  inicialize them
	public static void InicializePLuginSystem() {
		// Parameters must be loaded first because the enabled flags read below decide which
		// components are added.
		PluginParameters.pluginParameters.LoadParameters(false);

		// Every component is added to this object, so a GameObject with this exact name must exist
		// in the scene.
		BaseComponentClass.pluginSystemObject = GameObject.Find("DortaDorPluginSystem");
		if (Application.platform == RuntimePlatform.Android) {
			BaseComponentClass.pluginSystemMainClass = new AndroidJavaClass("com.dortador.pluginsystem.MainActivity");
			if (BaseComponentClass.pluginSystemMainClass == null) {
				Debug.LogError("Cant find main plugin class");
				return;
			}
		}
		
		// Each enabled index adds one component and runs its init. For example, enabledPlugins[3]
		// set to true adds GPPurchaseComponent. Index 0 and any index above 30 add nothing. The
		// init results are discarded because each component keeps its own state.
		for (int i = 0; i < PluginParameters.pluginParameters.enabledPlugins.Count; i++) {
			if (PluginParameters.pluginParameters.enabledPlugins[i]) {
				if (i == 1) {
					pluginSystemObject.AddComponent<BaseFunctions>().InicializePLuginComponent();
				} else if (i == 2) {
					pluginSystemObject.AddComponent<PushComponent>().InicializePLuginComponent();
				} else if (i == 3) {
					pluginSystemObject.AddComponent<GPPurchaseComponent>().InicializePLuginComponent();
				} else if (i == 4) {
					pluginSystemObject.AddComponent<PlasmaComponent>().InicializePLuginComponent();
				} else if (i == 5) {
					pluginSystemObject.AddComponent<FacebookComponent>().InicializePLuginComponent();
				} else if (i == 6) {
					pluginSystemObject.AddComponent<MoreGamesComponent>().InicializePLuginComponent();
				} else if (i == 7) {
					pluginSystemObject.AddComponent<AmazonInAppPurchaseComponent>().InicializePLuginComponent();
				} else if (i == 8) {
					pluginSystemObject.AddComponent<GameCircleComponent> ().InicializePLuginComponent ();
				} else if (i == 9) {
					pluginSystemObject.AddComponent<FlurryComponent> ().InicializePLuginComponent ();
				} else if (i == 10) {
					pluginSystemObject.AddComponent<AmazonPushComponent> ().InicializePLuginComponent ();
				} else if (i == 11) {
					pluginSystemObject.AddComponent<IosPurchaseComponent> ().InicializePLuginComponent ();
				} else if (i == 12) {
					pluginSystemObject.AddComponent<TStoreComponent> ().InicializePLuginComponent ();
				} else if (i == 13) {
					pluginSystemObject.AddComponent<ScoreloopComponent> ().InicializePLuginComponent ();
				} else if (i == 14) {
					pluginSystemObject.AddComponent<ChordComponent> ().InicializePLuginComponent ();
				} else if (i == 15) {
					pluginSystemObject.AddComponent<WinPurchaseComponent> ().InicializePLuginComponent ();
				} else if (i == 16) {
					pluginSystemObject.AddComponent<OBBExpansionComponent> ().InicializePLuginComponent ();
				} else if (i == 17) {
					pluginSystemObject.AddComponent<LocalPushComponent> ().InicializePLuginComponent ();
				} else if (i == 18) {
					pluginSystemObject.AddComponent<VKComponent> ().InicializePLuginComponent ();
				} else if (i == 19) {
					pluginSystemObject.AddComponent<YandexStoreComponent> ().InicializePLuginComponent ();
				} else if (i == 20) {
					pluginSystemObject.AddComponent<NokiaXStore> ().InicializePLuginComponent ();
				} else if (i == 21) {
					pluginSystemObject.AddComponent<YandexMetrica> ().InicializePLuginComponent ();
				} else if (i == 22) {
					pluginSystemObject.AddComponent<LicenseCheckComponent>().InicializePLuginComponent();
				} else if (i == 23) {
					pluginSystemObject.AddComponent<GoogleAccountComponent>().InicializePLuginComponent();
				} else if (i == 24) {
					pluginSystemObject.AddComponent<UnityAdsComponent>().InicializePLuginComponent();
				} else if (i == 25) {
					pluginSystemObject.AddComponent<AppsFlyerComponent>().InicializePLuginComponent();
				} else if (i == 26) {
					pluginSystemObject.AddComponent<GoogleAnalytics>().InicializePLuginComponent();
				} else if (i == 27) {
					pluginSystemObject.AddComponent<KiipComponent>().InicializePLuginComponent();
				} else if (i == 28) {
					pluginSystemObject.AddComponent<FlurryComponent>().InicializePLuginComponent();
				} else if (i == 29) {
					pluginSystemObject.AddComponent<OKComponent>().InicializePLuginComponent();
				} else if (i == 30) {
					pluginSystemObject.AddComponent<MoymirComponent>().InicializePLuginComponent();
				}
			}
		}
		// Only in the Windows editor; this component is added without an init call.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			pluginSystemObject.AddComponent<Assets.PluginSystemScripts.UtilityClasses.ScreenShotMaker>();
		}
		// On the iPhone player every index counts as enabled whatever its flag, but only index 0
		// adds a component.
		for (int i = 0; i < PluginParameters.pluginParameters.innerEnabledPLugins.Count; i++) {
			if (PluginParameters.pluginParameters.innerEnabledPLugins[i] || 
			    Application.platform == RuntimePlatform.IPhonePlayer) {
				if (i == 0) {
					pluginSystemObject.AddComponent<DortadorServerComponent>().InicializePLuginComponent();
                }
            }
        }
	}
	
	void Awake () {
		BaseComponentClass.isEditor = Application.isEditor;
		BaseComponentClass.isWebPlayer = Application.isWebPlayer;
		BaseComponentClass.platform = Application.platform;
		// The Windows bridge is built once, only on these four players, and reports debug mode
		// from the loaded parameters.
		if (BaseComponentClass.platform == RuntimePlatform.MetroPlayerARM 
		    || BaseComponentClass.platform == RuntimePlatform.MetroPlayerX64 
		    || BaseComponentClass.platform == RuntimePlatform.MetroPlayerX86
		    || BaseComponentClass.platform == RuntimePlatform.WP8Player ) {
			if (BaseComponentClass.WinApp == null) {
				BaseComponentClass.WinApp = new WinApp ();
				WinApp.WinPluginDebugMode = () => {
					return PluginParameters.pluginParameters.isDebugBuild;
				};
			}
		}
		// Create base component class ever. Because script should always exist.
		if (this.GetType().ToString().Equals("BaseComponentClass")) {
			if (BaseComponentClass.instanceForCoroutine == null) {
				BaseComponentClass.instanceForCoroutine = this;
				BaseComponentClass.InicializePLuginSystem ();
				// The host object is kept across scene loads so the plugin components survive; a
				// duplicate created by a reloaded scene is destroyed instead.
				DontDestroyOnLoad (this.transform.gameObject);
			} else {
				Destroy(this.transform.gameObject);
			}
		}
	}
}
