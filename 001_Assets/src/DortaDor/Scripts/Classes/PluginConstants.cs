/*
 * Defines shared constants and the plugin configuration model, and loads that configuration from
 * XML. PluginParameters is deserialized with XmlSerializer into the static pluginParameters
 * instance. In the editor it comes from a config file under Assets plus an optional project path
 * file; at runtime it comes from a Resources text asset. After loading, enabledPlugins is padded
 * to one flag per ComponentNames member and filled by position from the plugins or exportPlugins
 * lists. Any exception replaces the whole configuration with a default in which every component is
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using UnityEngine;


/// <summary>
/// Holds only constants, enums and delegate types; no state is kept here.
/// </summary>
public class PluginConstants
	{
		/// <summary>
		/// Output locations under EclipsePlugins/ResMerger, with res, jars and assets as separate
		/// folders beside the merged manifest.
		/// </summary>
		public const string antOutputResDir = "/EclipsePlugins/ResMerger/res/";
		public const string antOutputJarsDir = "/EclipsePlugins/ResMerger/jars/";
		public const string antOutputAssetsDir = "/EclipsePlugins/ResMerger/assets/";
		public const string androidManifestFile = "/EclipsePlugins/ResMerger/AndroidManifest.xml";
	
		//SETTINGS
		public const string settingsDir = "/EclipsePlugins/settings/";
		//Linux
		public const string bashFileForRunAnt = "/EclipsePlugins/settings/build_plugin.sh";
		/// <summary>
		/// Each shell script in this group pairs with a batch file of the same purpose in the
		/// Windows group below.
		/// </summary>
		public const string bashFileForRunAntDynamic = "/EclipsePlugins/settings/build_dynamic.sh";
		public const string bashFileForUpdateProjects = "/EclipsePlugins/settings/update_project.sh";
		public const string bashFileForUpdateLibrariesList = "/EclipsePlugins/settings/update_libraries_list.sh";
		//Win
		public const string batFileForRunAnt = "/EclipsePlugins/settings/build_plugin_win.bat";
		public const string batFileForRunAntDynamic = "/EclipsePlugins/settings/build_dynamic_win.bat";
		public const string batFileForUpdateProjects = "/EclipsePlugins/settings/update_project_win.bat";
		public const string batFileForUpdateLibrariesList = "/EclipsePlugins/settings/update_libraries_list_win.bat";

		/// <summary>
		/// Plain text settings files kept in the same settings folder as the scripts.
		/// </summary>
		public const string settingsBundleNameFile = "/EclipsePlugins/settings/project_bundle_name.txt";
		public const string settingsBundlePathFile = "/EclipsePlugins/settings/project_bundle_path.txt";
		public const string settingsLibraryFile = "/EclipsePlugins/settings/libraries.txt";
		public const string PLUGIN_INICIALIZE__COMPONENT_NAME = "plugin_inicializeComponent";
		
		/// <summary>
		/// Values index orientationNames by position, so the enum order must stay in step with that
		/// array.
		/// </summary>
		public enum Orientation
		{
			NotSetted,
			Behind,
			Portrait,
			Landscape
		}
		/// <summary>
		/// Display names indexed by Orientation value, so Behind is shown as "Auto".
		/// </summary>
		public static readonly string[] orientationNames = { "NotSetted", "Auto", "Portrait", "Landscape" };

		/// <summary>
		/// NotSetted is zero, the default value of an enum field, and the constructor also sets it
		/// explicitly.
		/// </summary>
		public enum StoreNames
		{
			NotSetted = 0,
			GooglePlay,
			AmazonStore,
			SamsungStore,
			TStore,
			WindowsPhoneStore,
			WindowsStore,
			FBPayments,
			AppleStore,
			YandexStore,
			NokiaXStore,
			OKPayments,
			VKPayments,
			MoymirPayments,
			UWPStore,
			AuMarket
		}
		
		public delegate void PurchaseCompleteDelegate(string productId);
		
		/// <summary>
		/// Handlers receive one of four outcomes, and Deferred is a separate case from success and
		/// failure.
		/// </summary>
		public enum PurchaseTransactionResult
        {
            TransactionCanceled,
            TransactionFailed,
            TransactionSuccess,
            TransactionDeferred
        }
        public delegate void PurchaseTransactionResultDelegate(PurchaseTransactionResult purchaseResult);
		
		//Social callbacks names
		public const string DELEGAT_AUTH = "DELEGAT_AUTH";
		public const string DELEGAT_LOGOUT = "DELEGAT_LOGOUT";		
		public const string DELEGAT_USER_DATA = "DELEGAT_USER_DATA";
        public const string DELEGAT_GET_FRIENDS = "DELEGAT_GET_FRIENDS";
		public const string DELEGAT_INVITE = "DELEGAT_INVITE";
        public const string DELEGAT_REQUEST = "DELEGAT_REQUEST";
		public const string DELEGAT_SEND_MESSAGE = "DELEGAT_SEND_MESSAGE";
        public const string DELEGAT_POST_WALL = "DELEGAT_POST_WALL";
		
		//Social callbacks types
		public const string SUCCESS = "SUCCESS";
		public const string FAIL = "FAIL";
		public const string ERROR = "ERROR";
	}

/// <summary>
/// Each serialized field becomes a child element of PluginsParameters; enabledPlugins is kept only
/// in memory and is rebuilt on load.
/// </summary>
[Serializable]
[XmlRoot("PluginsParameters")]
public class PluginParameters
{
	[XmlElement("eclipseProjectPath")]
	public string eclipseProjectPath;
	[XmlElement("buildPath")]
	public string buildPath;
	[XmlElement]
	public bool isDebugBuild;
	[XmlElement]
	public PluginConstants.StoreNames usedStoreName;
	[XmlElement]
	public PluginConstants.Orientation screenOrientation;
	
	[XmlElement]
	public int webStreamLevelsCnt;
	[XmlElement]
	public bool webIsStreamed;
	[XmlElement]
	public string webBuildName;
	[XmlElement]
	public string webAssetsName;
	
	[XmlIgnore]
	public List<bool> enabledPlugins;
	/// <summary>
	/// Written as repeated elements named enabledPlugins with one bool each; on load these flags
	/// are used only when plugins is empty.
	/// </summary>
	[XmlElement("enabledPlugins")]
	public List<bool> exportPlugins;
	
	/// <summary>
	/// Each entry is one plugin element with enabled and n attributes. When enabledPlugins is
	/// rebuilt, entries are matched to ComponentNames by position, not by name.
	/// </summary>
	[XmlElement("plugin")]
	public List<PluginComponentSetting> plugins;
	[XmlElement("innerEnabledPLugins")]
	public List<bool> innerEnabledPLugins;
	
	/// <summary>
	/// Static, so XmlSerializer neither writes nor reads it.
	/// </summary>
	public static string[] HelperLibraries = new string[] {"Samsung_IAP_2.0_library", "unity-ads", "OBBDownloadLibraryComponent", "LicenseLibraryComponent"};
	
	/// <summary>
	/// LoadParameters replaces this instance; until then it holds constructor defaults with empty
	/// lists.
	/// </summary>
	public static PluginParameters pluginParameters = new PluginParameters ();

	/// <summary>
	/// Member order is the index into enabledPlugins and the positional XML lists, so inserting or
	/// reordering members shifts which saved flag each component gets. ComponentsCount must stay
	/// last because it serves as the count.
	/// </summary>
	public enum ComponentNames
	{
		BaseComponent,
		PluginSystemUtils,
        PushComponent,
		GPInAppBillingComponent,
		PlasmaComponent,
		FacebookComponent,
		MoreGamesComponent,
		AmazonPurchaseComponent,
		GameCircleComponent,
		FlurryComponent,
		ApplicationInsightsComponent,
		FakeGaComponent,
		AmazonPushComponent,
		IosPurchaseComponent,
		TStoreComponent,
		ScoreloopComponent,
		ChordComponent,
		WinPurchaseComponent,
		OBBExpansionComponent,
		LocalPushComponent,
		VKComponent,
		YandexStoreComponent,
		NokiaXStore,
		YandexMetrica,
		LicenseCheckComponent,
		GoogleAccountComponent,
		XboxLiveComponent,
		UnityAdsComponent,
		AppodealComponent,
		AppsFlyerComponent,
		GoogleAnalytics,
		KiipComponent,
		FBAudienceNetwork,
		SmaatoComponent,
		BeachFrontComponent,
		SuperSonicComponent,
		FlurryComponentGMS,
		OKComponent,
		MoymirComponent,
		ParseComponent,
		GameCenterComponent,
		Tele2GCComponent,
		AuLicenseComponent,
		ComponentsCount
	}
	
	/// <summary>
	/// Uses the same positional scheme for innerEnabledPLugins, with ComponentsCount as the count.
	/// </summary>
	public enum InnerComponentNames
	{
		DortaDorServerComponent,
		ComponentsCount
	}
	
	[Serializable]
	public struct PluginComponentSetting
	{
		[XmlAttribute("enabled")]
		public bool enabled;
		[XmlAttribute("n")]
		public string name;
		
		public PluginComponentSetting(bool pluginEnabled, string pluginName)
		{
			enabled = pluginEnabled;
			name = pluginName;
		}
	}

	/// <summary>
	/// isDebugBuild starts true, and every list starts empty rather than null. The load code reads
	/// enabledPlugins.Count without a null check.
	/// </summary>
	public PluginParameters ()
	{
		eclipseProjectPath = string.Empty;
		buildPath = string.Empty;
		isDebugBuild = true;
		enabledPlugins = new List<bool> ();
		exportPlugins = new List <bool> ();
		plugins = new List <PluginComponentSetting> ();
		innerEnabledPLugins = new List<bool> ();
		usedStoreName = PluginConstants.StoreNames.NotSetted;
		screenOrientation = PluginConstants.Orientation.NotSetted;
	}
	

    public void SaveParameters()
    {
    }
	
	/// <summary>
	/// Must run before pluginParameters is read. isNeedLoadAtEditor selects either the editor file
	/// under Assets or the Resources asset, and both branches then rebuild the flags in the same
	/// way.
	/// </summary>
	public void LoadParameters(bool isNeedLoadAtEditor = true)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(PluginParameters));
		
		try {
			Stream stream;
			
			//Загрузка параметров в эдиторе
			if (isNeedLoadAtEditor)
			{
				enabledPlugins.Clear ();
				stream = new FileStream(Application.dataPath + "/Standard Assets/Editor/DortaDorPluginSystem/PluginConfigs/plugin_config.xml", FileMode.Open, FileAccess.Read);
                XmlTextReader reader = new XmlTextReader(stream);
				// A null resolver stops the reader from fetching external DTDs or entities that
				// the file references.
				reader.XmlResolver = null;
				pluginParameters = (PluginParameters) serializer.Deserialize(reader);
				// enabledPlugins is not serialized, so after Deserialize it is the empty
				// constructor list. This loop fills it with false flags up to ComponentsCount,
				// which is 43 with the current enum.
				for (int i = pluginParameters.enabledPlugins.Count; i < (int)ComponentNames.ComponentsCount; i++) {
				    pluginParameters.enabledPlugins.Add (false);
				}
				
				for (int i = pluginParameters.innerEnabledPLugins.Count; i < (int)InnerComponentNames.ComponentsCount; i++) {
				    pluginParameters.innerEnabledPLugins.Add (false);
				}
                stream.Close();
				
				// This file is optional; when present, its non-empty path overrides the
				// eclipseProjectPath read from the main config.
				if (File.Exists(Application.dataPath + "/Standard Assets/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml"))
				{
					XmlSerializer serializerPath = new XmlSerializer(typeof(EclipseProject));
					stream = new FileStream(Application.dataPath + "/Standard Assets/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml", FileMode.Open, FileAccess.Read);
					XmlTextReader readerPath = new XmlTextReader(stream);
					readerPath.XmlResolver = null;
					EclipseProject pluginParams = (EclipseProject) serializerPath.Deserialize(readerPath);
					
					if (pluginParams.path != string.Empty)
					{
						pluginParameters.eclipseProjectPath = pluginParams.path;
					}
					
					stream.Close();
				}
			}
			else
			{
				//Загрузка параметров из обертки на этапе загрузки
				stream = new MemoryStream ((Resources.Load("PluginParams/plugin_config", typeof(TextAsset)) as TextAsset).bytes);
				var tmp = new StreamReader (stream);
				pluginParameters = (PluginParameters) serializer.Deserialize(tmp);
                stream.Dispose();

                if (File.Exists(Application.dataPath + "/Standard Assets/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml"))
                {
                    XmlSerializer serializerPath = new XmlSerializer(typeof(EclipseProject));
                    stream = new FileStream(Application.dataPath + "/Standard Assets/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml", FileMode.Open, FileAccess.Read);
                    XmlTextReader readerPath = new XmlTextReader(stream);
                    readerPath.XmlResolver = null;
                    EclipseProject path = (EclipseProject)serializerPath.Deserialize(readerPath);

                    if (path.path != string.Empty)
                    {
                        pluginParameters.eclipseProjectPath = path.path;
                    }
                    stream.Close();
                }
			}
			
			//Чистим массив включенных компонентов. С рантайм ничего делать не нужно. Плагины уже подключены.
			enabledPlugins.Clear ();
			// Pads the runtime branch's list. In the editor branch the list is already full, so
			// this adds nothing.
			for (int i = pluginParameters.enabledPlugins.Count; i < (int)ComponentNames.ComponentsCount; i++) {
				pluginParameters.enabledPlugins.Add (false);
			}
			
			// plugins takes precedence, and exportPlugins is copied only when plugins is null or
			// empty. For example, true,false,true sets indices 0 to 2 and leaves the rest false.
			if ((pluginParameters.plugins == null) || (pluginParameters.plugins.Count == 0))
			{
				for (int i = 0; i < pluginParameters.exportPlugins.Count; i++) {
					pluginParameters.enabledPlugins[i] = pluginParameters.exportPlugins[i];
				}
			}
			else
			{
				// The copy is by index, so plugins[i] must describe ComponentNames member i; the n
				// attribute is not consulted.
				for (int i = 0; i < pluginParameters.plugins.Count; i++) {
					pluginParameters.enabledPlugins[i] = pluginParameters.plugins[i].enabled;
				}
			}
		} 
		catch (Exception e)
		{
			// Any exception above, such as a missing file or malformed XML, discards partial
			// results. Components get names from the enum's ToString, for example BaseComponent at
			// index 0.
			pluginParameters = new PluginParameters ();
			for (int i = 0; i < (int)ComponentNames.ComponentsCount; i++) {
				pluginParameters.enabledPlugins.Add (false);
				pluginParameters.plugins.Add (new PluginComponentSetting (false, ((ComponentNames) i).ToString()));
			}
			for (int i = 0; i < (int)InnerComponentNames.ComponentsCount; i++) {
				pluginParameters.innerEnabledPLugins.Add (false);
			}
			if (isNeedLoadAtEditor) {
				Debug.Log ("No parameters file /Standard Assets/Editor/DortaDorPluginSystem/PluginConfigs/plugin_config.xml");
			} else {
				Debug.Log ("No parameters file /Resources/PluginParams/plugin_config.xml");
			}
			Debug.Log ("System.Exception: " + e);
		}
	
	}
	
	/// <summary>
	/// Root of plugin_project_path.xml. An empty path is the default and the loader treats it as no
	/// override.
	/// </summary>
	[Serializable]
	public class EclipseProject {
		[XmlElement("path")]
		public string path = string.Empty;
	}
}
