/*
 * Routes a set of cross-platform services (string preferences, two-button dialogs, locale, network
 * state, wake lock, build version, store rating) to an Android Java class, the WinPlugin library,
 * or Unity's own PlayerPrefs and Screen APIs, depending on the running platform.
 * InicializePLuginComponent must run first. It stores the static instance and, on Android,
 * registers with the Java side and creates componentClass. Most static methods then dereference
 * instance and check IsPluginInicialized, returning a default when that fails or the platform
 * branch is empty. Java replies arrive as strings in BaseFunctionsReceiver, which drives the
 * static buttonListener and callDelegate, while Windows dialog results come through
 * DialogResultCallBack.
 */
using UnityEngine;
using System;
using WinPlugin;


public class BaseFunctions :BaseComponentClass 
{
	/// <summary>
	/// Sent to the Java side as the last argument of plugin_inicializeComponent.
	/// </summary>
	public static int PLUGIN_VERSION_CODE = 2;

	/// <summary>
	/// These tags are handed to the Java dialog and compared against the strings that come back in
	/// BaseFunctionsReceiver. ShowAlert passes FIRST_BUTTON_TAG for both buttons, so an alert
	/// always reports firstButton.
	/// </summary>
	private const string FIRST_BUTTON_TAG = "okDialog";
	private const string SECOND_BUTTON_TAG = "cancelDialog";

	/// <summary>
	/// Assigned only by InicializePLuginComponent. Static methods that dereference it without a
	/// null check throw if they run before that.
	/// </summary>
	public static BaseFunctions instance;
	/// <summary>
	/// ShowDialog and ShowAlert both overwrite this field, so only the most recently shown dialog's
	/// callback hears a result. It is not cleared after it fires.
	/// </summary>
	public static ButtonListenerInDialog buttonListener;
	/// <summary>
	/// Receives true when Java reports "CallIncoming" and false on "CallEnded".
	/// </summary>
	public static CallDelegate callDelegate;
	/// <summary>
	/// Supplied by the app. On Windows, GetBuildVersion returns "0.0" while this is null.
	/// </summary>
	public static GetWinBuildVersion getWinBuildVersion;
	
	/// <summary>
	/// The flag is reset first, so a failed Android registration reports false. Editors and Windows
	/// report true without native work, and iOS stays false.
	/// </summary>
	public override bool InicializePLuginComponent ()
	{
		instance = this;
		isPluginInicialized = false;
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			
			isPluginInicialized = true;
		} else if (Application.platform == RuntimePlatform.Android) {
			
			// Passes the Java class name, this GameObject's name, the receiving method name
			// BaseFunctionsReceiver and PLUGIN_VERSION_CODE. The Java call's bool answer becomes
			// the initialized flag.
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", new object[]{
				"com.dortador.pluginsystem.utils.BaseFunctions",
				gameObject.name,
				"BaseFunctionsReceiver",
				PLUGIN_VERSION_CODE
			});
			if (isPluginInicialized) {
				// componentClass is created only on success, so every later CallStatic on Android
				// depends on this registration having worked.
				componentClass = new AndroidJavaClass ("com.dortador.pluginsystem.utils.BaseFunctions");
			}
		}else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		}	else if (isWindows) {
			isPluginInicialized = true;
		}
		return isPluginInicialized;
	}
	
	// Use this for initialization
	void Awake () {
		
	}
	// Update is called once per frame
	void Update () {
	}
	void Start () {
	}

	/// <summary>
	/// Button tags become a DialogResult for buttonListener, "CallIncoming"/"CallEnded" become
	/// true/false for callDelegate, and any other message is only logged. A missing listener or
	/// delegate makes the message a no-op.
	/// </summary>
	public void BaseFunctionsReceiver (string messageFromJava)
	{
		Debug.Log ("Message from base functions " + messageFromJava);
		if (messageFromJava == FIRST_BUTTON_TAG || messageFromJava == SECOND_BUTTON_TAG) {
			if(buttonListener!=null)
			{
				DialogResult result;
				switch (messageFromJava) {
				case FIRST_BUTTON_TAG:
					result = DialogResult.firstButton;
					break;
				case SECOND_BUTTON_TAG:
					result = DialogResult.secondButton;
					break;
				default:
					result = DialogResult.secondButton;
					break;
				}
				buttonListener.Invoke((DialogResult)result);
			}
		}else if(messageFromJava == "CallIncoming")
		{
			if(callDelegate!=null)
				callDelegate.Invoke(true);
		}else if(messageFromJava == "CallEnded")
		{
			if(callDelegate!=null)
				callDelegate.Invoke(false);
		}
		
	}
	public delegate void CallDelegate(bool isCallStarted);
	/// <summary>
	/// In the editor it returns before storing, so callDelegate keeps its old value. Passing null
	/// clears it elsewhere. On Android, if a call is already in progress, the new delegate fires at
	/// once with true, without waiting for "CallIncoming".
	/// </summary>
	public static void SetCallingDelegate(CallDelegate _callDelegate)
	{
		if (Application.isEditor)
						return;
		callDelegate = _callDelegate;
		if (callDelegate != null) {
			// The && short-circuits, so componentClass is touched only on Android. On other
			// platforms isCalling is false.
			bool isCalling = Application.platform == RuntimePlatform.Android && instance.componentClass.CallStatic<bool> ("plugin_getCallingCondition", new object[]{});
			if (isCalling) {
				callDelegate.Invoke(true);
			}
		}
	}
	
	/*Log*/
	public static void NSlog (string logText)
	{
		// Nothing is written until the component is initialized, and on iOS nothing is written at
		// all.
		if (instance.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
				
			} else {
				Debug.Log (logText);
			}
		}
	}
	/*Log*/
	
	public delegate void WP8Log (string message);
	/*WinLog*/
	public static void WinLog (string log)
	{

		// The Windows editor logs through Debug.Log. Elsewhere the text goes to WLog if
		// WP8_logdelegate set one; otherwise it is dropped.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			Debug.Log (log);
		} else if (WLog != null) {
			WLog (log);
		}
	}
	

	/*WP8_logdelegate*/
	public static  WP8Log WLog;
	/// <summary>
	/// Replaces any earlier sink. Null turns WinLog into a no-op outside the Windows editor.
	/// </summary>
	public static void WP8_logdelegate (WP8Log _wpdelegate)
	{
		WLog = _wpdelegate;
	}
	
	/*GetStringFromPreferences*/
	public static string GetStringFromPreferences (string keyName, string defaultValue)
	{
		// Editor and web read PlayerPrefs, Android reads the Java preference store, and Windows
		// reads WinPlugin. iOS, other platforms and an uninitialized component fall through to
		// defaultValue.
		if (instance.IsPluginInicialized ()) {
			if (Application.isEditor || isWeb)
			{
				return PlayerPrefs.GetString (keyName, defaultValue);
			}
			else if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<string> ("plugin_getStringPreferenceParameter", new object[]{keyName,defaultValue});
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
				
			} else if (isWindows) {	
				return WinPlugin.BaseFunctions.plugin_getStringPreferenceParameter (keyName, defaultValue);
			}
		}
		return defaultValue;
	}
	/*GetStringFromPreferences*/
	
	public static bool isPreferencesContainsKey (string key)
	{
		// Only editor/web and Android can answer true. Windows returns false even for keys written
		// there by SetStringToPreferences.
		if (instance.IsPluginInicialized ()) {
			if (Application.isEditor || isWeb) {
				return PlayerPrefs.HasKey (key);
			} else if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<bool> ("plugin_isKeyExistInPrefs", new object[]{key});
			}
		}
		return false;
	}
	
	/*SetStringToPreferences*/
	public static void SetStringToPreferences (string keyName, string newValue)
	{
		// Writes go to the same backend that GetStringFromPreferences reads on each platform, and
		// on iOS the value is discarded.
		if (instance.IsPluginInicialized ()) {
			if (isEditor || isWeb) {
				PlayerPrefs.SetString (keyName, newValue);
			} else if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic ("plugin_setStringPreferenceParameter", new object[]{keyName, newValue});
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {				
				
			} else if (isWindows) {	
				WinPlugin.BaseFunctions.plugin_setStringPreferenceParameter (keyName, newValue);
			}
		}
	}
	/*SetStringToPreferences*/

	/*RemoveStringFromPreferences*/
	public static void RemoveStringFromPreferences (string keyName)
	{
		if (instance.IsPluginInicialized ()) {
			if (Application.isEditor || isWeb) {
				PlayerPrefs.DeleteKey (keyName);
			} else if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic ("plugin_removeStringParameter", new object[]{keyName});
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
				
			} else if (isWindows) {	
				WinPlugin.BaseFunctions.plugin_removeStringParameter (keyName);
			}
		}
	}
	/*RemoveStringFromPreferences*/
	
	/*ClearAllStringsInPreferences*/
	public static void ClearAllStringsInPreferences ()
	{
		// In the editor and on web, PlayerPrefs.DeleteAll erases every PlayerPrefs key, including
		// ones not written through this class.
		if (instance.IsPluginInicialized ()) {
			if (Application.isEditor || isWeb) {
				PlayerPrefs.DeleteAll ();
			} else if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic ("plugin_clearStringParameters", new object[]{});
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
				
			} else if (isWindows) {	
				WinPlugin.BaseFunctions.plugin_clearStringParameters ();
			}
		}
	}
	/*ClearAllStringsInPreferences*/

	/*dialog windows*/
	public delegate void ButtonListenerInDialog (DialogResult result);
	
	public enum DialogResult
	{
		firstButton,
		secondButton
	}

	public delegate string GetWinBuildVersion();
	/// <summary>
	/// Android gets the message, both button titles, mode 1 and the two tags, but not the title.
	/// Windows gets the title too and reports back through DialogResultCallBack. The listener is
	/// stored before the native call so that it is in place when the result arrives.
	/// </summary>
	public static void ShowDialog (string title, string message, string button1Title, string button2Title, ButtonListenerInDialog callBack=null)
	{
		if (instance.IsPluginInicialized ()) {
			buttonListener = callBack;
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic ("plugin_showDialog", new object[]{message, button1Title, button2Title, 1,FIRST_BUTTON_TAG, SECOND_BUTTON_TAG});
			}
			if (isWindows) {	
				WinPlugin.BaseFunctions.dialog (message, title, button1Title, button2Title, new WinPlugin.BaseFunctions.ButtonListenerInDialog (DialogResultCallBack));
			}
		}
	}
	/// <summary>
	/// Maps WinPlugin's result to this class's DialogResult and invokes the listener through
	/// WinApp.ExecuteOnAppThread. buttonListener is read when that delegate runs, so a dialog shown
	/// in the meantime would receive this result.
	/// </summary>
	static void DialogResultCallBack (WinPlugin.BaseFunctions.DialogResult result)
	{
		if (result == WinPlugin.BaseFunctions.DialogResult.firstButton) {
			WinApp.ExecuteOnAppThread (delegate {
				if (buttonListener != null)
					buttonListener.Invoke (DialogResult.firstButton);
			}, false);
		} else if (result == WinPlugin.BaseFunctions.DialogResult.secondButton) {
			WinApp.ExecuteOnAppThread (delegate {
				if (buttonListener != null)
					buttonListener.Invoke (DialogResult.secondButton);
			}, false);
		}
	}
	/// <summary>
	/// On Android the single button title fills both slots with mode 0, and both tags are
	/// firstButton. On Windows the label is fixed to "OK" and button1Title is not used.
	/// </summary>
	public static void ShowAlert (string title, string message, string button1Title, ButtonListenerInDialog callBack=null)
	{
		if (instance.IsPluginInicialized ()) {
			buttonListener = callBack;
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic ("plugin_showDialog", new object[]{message, button1Title, button1Title, 0,FIRST_BUTTON_TAG, FIRST_BUTTON_TAG});
			}
			if (isWindows) {
				WinPlugin.BaseFunctions.messageBox (message, title, "OK", new WinPlugin.BaseFunctions.ButtonListenerInDialog (DialogResultCallBack));
			}
		}
	}

	/*GetBundleName*/
	public static string GetBundleName ()
	{
		// "NotSetted" is what comes back when uninitialized, on iOS or where no branch matches.
		// rateIt builds store URLs from this value.
		string result = "NotSetted";
		if (instance.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.Android) {
				
				result = instance.componentClass.CallStatic<string> ("plugin_getAppBundle", new object[]{});
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
			} else if (isWindows) {	
				result = WinPlugin.BaseFunctions.GetCurrentAppName ();
			}
		}	
		return result;
	}
	/*GetBundleName*/
	
	/*GetSystemLanguage*/
	public static string GetSystemLanguageInString ()
	{
		string result = "en";
		if (instance.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.Android) {
				result = instance.componentClass.CallStatic<string> ("plugin_getSystemLanguage", new object[]{});
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
			} else if (isWindows) {	
				result = WinPlugin.BaseFunctions.GetCurrentLanguage ();
				// Windows keeps the whole tag only for zh-Hans, compared case-insensitively, and
				// otherwise keeps the part before the first '-'. For example, "en-US" becomes
				// "en", while "zh-Hans" stays whole and is lowercased to "zh-hans" on return.
				if(result.ToLower() != "zh-Hans".ToLower())
				{
					result = result.Split(new string[]{"-"}, StringSplitOptions.None)[0];
					
				}
			}
		}
		// Every path is lowercased. When uninitialized the result is "en".
		return result.ToLower ();
	}
	public static SystemLanguages GetSystemLanguage ()
	{
		SystemLanguages result = SystemLanguages.English;
		if(instance.IsPluginInicialized ())
		{
			// Splits on '-' and switches on the first part, so "zh-hans" gives "zh" and Chinese.
			// "po" and any unlisted code give English.
			string[] lNames = GetSystemLanguageInString().Split(new char[]{new char[]{'-'}[0]});
			string lang = lNames[0], lreg = lNames.Length>1? lNames[1]:string.Empty;

			switch (lang) {
			case "en":
				result = SystemLanguages.English;
				break;
			case "ru":
				result = SystemLanguages.Russian;
				break;
			case "fr":
				result = SystemLanguages.French;
				break;
			case "it":
				result = SystemLanguages.Italian;
				break;
			case "de":
				result = SystemLanguages.German;
				break;
			case "es":
				result = SystemLanguages.Spanish;
				break;
			case "ja":
				result = SystemLanguages.Japan;
				break;
			case "zh":
				result = SystemLanguages.Chinese;
				break;
			case "ko":
				result = SystemLanguages.Korean;
				break;
			case "pt":
				result = SystemLanguages.PortugalBrasil;
				break;
			case "po":
				result = SystemLanguages.English;
				break;
			default:
				result=SystemLanguages.English;
				break;
			}
		}

		
		return result;
	}
	/// <summary>
	/// Each test is a substring check and each match overwrites the earlier one, so the last
	/// matching check wins. For example, "es-pt" contains both "es" and "pt" and yields
	/// PortugalBrasil. A null lname throws on the first Contains.
	/// </summary>
	public static SystemLanguages LanguageByName(string lname)
	{

		SystemLanguages result = SystemLanguages.English;
		if (lname.Contains ("en")) {
			result = SystemLanguages.English;
				}
		if (lname.Contains ("ru")) {
			result =SystemLanguages.Russian;
				}
		if (lname.Contains ("fr")) {
			result = SystemLanguages.French;
				}
		if (lname.Contains ("it")) {
			result = SystemLanguages.Italian;
				}
		if (lname.Contains ("de")) {
			result = SystemLanguages.German;
				}
		if (lname.Contains ("es")) {
			result = SystemLanguages.Spanish;
				}
		if (lname.Contains ("ja")) {
			result = SystemLanguages.Japan;
				}
		if (lname.Contains ("zh")) {
			result =SystemLanguages.Chinese;
				}
		if (lname.Contains ("ko")) {
			result = SystemLanguages.Korean;
				}
		if (lname.Contains ("pt")) {
			result = SystemLanguages.PortugalBrasil;
				}
		if (lname.Contains ("po")) {
			result = SystemLanguages.English;
				}
		
		
		return result;
	}
	/*GetSystemLanguage*/
	
	
	/*GetSystemRegion*/
	public static string GetSystemRegion ()
	{
		// Unlike its neighbours, this does not check IsPluginInicialized, so on Android it relies
		// on componentClass already existing. Web builds return the language string (for example
		// "en"), and other platforms return "EN".
		string result = "EN";
		if (Application.platform == RuntimePlatform.Android) {
			result = instance.componentClass.CallStatic<string> ("plugin_getSystemRegion", new object[]{});
		}
		if (isWindows) {	
			result = WinPlugin.BaseFunctions.GetCurrentRegion ();
		}
		if (isWebPlayer || isWebGL) {
			result=GetSystemLanguageInString ();
		}
		return result;
	}
	/*GetSystemRegion*/
	
	/*IsNetworkAvailable*/
	public static bool IsNetworkAvailable ()
	{
		// Editors and web players report true without any check. iOS and uninitialized states
		// report false.
		bool result = false;
		if (instance.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.Android) {
				result = instance.componentClass.CallStatic<bool> ("plugin_isNetworkConnectionAvailable", new object[]{});
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
			} else if (isWindows) {	
				result = WinPlugin.BaseFunctions. isNetworkAvaliable ();
			} else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor
			           || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer) {
				result=true;
			}
		}
		return result;
	}
	/*IsNetworkAvailable*/
	public static void ClearLocalNotifications ()
	{
		
		
	}
	
	public static int GetLocalNotificationCount ()
	{
		int num = 0;
		
		return num;
	}
	
	
	
	public static void SetBadgeNumber (int num=0)
	{
		
		
		
	}
	
	
	
	public static void SetLocalNotification(string notificationString, int time, int number=0, string soundName = "dummy")
	{
		
		
		
	}
	public static void CancelLocalNotification(string notificationString)
	{
		
		
	}

	public static void AcquireWakeLock ()
	{
		// Unity's sleep timeout is set on every platform before the initialization check.
		// ReleaseWakeLock leaves Screen.sleepTimeout as set here.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if ( (instance != null ) && instance.IsPluginInicialized ()) {
			if (isWindows) {
				WinPlugin.BaseFunctions.PreventScreenLock (true);
			}
			
			if (Application.platform == RuntimePlatform.Android) {
				
				instance.componentClass.CallStatic( "plugin_acqureWakeLock", new object[]{});
			}
		}
	}
	
	public static void ReleaseWakeLock ()
	{
		if ( (instance != null ) && instance.IsPluginInicialized ()) {
			if (isWindows) {
				WinPlugin.BaseFunctions.PreventScreenLock (false);
			}
			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic ("plugin_releaseWakeLock", new object[]{});
			}
		}
	}
	
	/// <summary>
	/// Only Android can report true. On Windows this returns false even after AcquireWakeLock.
	/// </summary>
	public static bool IsWakeLockAcquired ()
	{
		if ( (instance != null ) && instance.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<bool> ("plugin_isWakeLockAcquired", new object[]{});
			}
		}
		return false;
	}
	
	/// <summary>
	/// Android asks Java and Windows asks getWinBuildVersion. Every other case yields "0.0".
	/// </summary>
	public static string GetBuildVersion ()
	{
		
		if ( (instance != null ) && instance.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<string> ("plugin_getBuildVersion", new object[]{});
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				
			} else if (isWindows) {	
				string version = "0.0";
				if (getWinBuildVersion != null) {
					version = getWinBuildVersion.Invoke ();
				}
				return version;
			}
		}
		return "0.0";
	}
	
	/// <summary>
	/// Android hands pageId to Java, Windows and iOS open a facebook.com URL, and web does nothing.
	/// Remaining platforms such as the editors open the fb.com form.
	/// </summary>
	public static  void OpenPageOverFacebook (string pageId)
	{
		if ( (instance != null ) && instance.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_openLinkOverFacebook", new object[]{pageId});
			} else if (isWindows) {
				Application.OpenURL("http://www.facebook.com/" + pageId);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Application.OpenURL("http://www.facebook.com/" + pageId);
			}else if (isWeb) {
				
			} else {
				Application.OpenURL("https://fb.com/" + pageId);
			}
		}
	}
	
	public static bool IsLowRAMDevice ()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return false;
		}
		// SystemInfo.systemMemorySize is in megabytes, so 512 MB or less counts as low. iOS never
		// counts as low.
		return SystemInfo.systemMemorySize <= 512;
	}
	
	
	public static void rateIt ()
	{		
		// The store comes from PluginParameters, and Android-style store links append
		// GetBundleName. A store not listed here leaves the call with no effect.
		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.NokiaXStore) {
			Application.OpenURL ("market://details?id=" + BaseFunctions.GetBundleName ());
		} else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore) {
			Application.OpenURL ("samsungapps://ProductDetail/" + BaseFunctions.GetBundleName ());
		} else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsPhoneStore || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore) {
			WinPlugin.BaseFunctions.rateIt ();
		} else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore) {
			Application.OpenURL ("yastore://details?id=" + BaseFunctions.GetBundleName ());
		}
	}

	public static void disableOrientationChange (bool orientation)
	{
		// Whatever the parameter name suggests, true locks LandscapeLeft and false locks Portrait.
		// Only enableOrientationChange restores auto-rotation.
		Screen.orientation = orientation? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;

	}
	public static void enableOrientationChange ()
	{

		Screen.orientation = ScreenOrientation.AutoRotation;
	}
	
	/// <summary>
	/// The explicit numbers are not in declaration order, and 7 is skipped. The Android path
	/// matches by member name, while the Windows path casts an integer.
	/// </summary>
	public enum NetworkType
	{
		NoInternet=1,
		Unknown=0,
		Ethernet=2,
		WiFi=3,
		LTE=4,
		_3G=5,
		UMTS=6,
		EVDO_0=8,
		EVDO_A=9,
		EVDO_B=10,
		HSDPA=11,
		HSUPA=12,
		HSPA=13,
		EHRPD=14,
		HSPAP=15,
		RTT1x=16,
		GPRS=17,
		EDGE=18,
		CDMA=19,
		IDEN=20
		
	}
	
	/// <summary>
	/// Compares exact, case-sensitive member names, so Java must send strings such as "WiFi" or
	/// "_3G". Null or unmatched input yields Unknown.
	/// </summary>
	private static NetworkType ParseNetworkType(string stringType)
	{
		foreach(NetworkType networkType in Enum.GetValues(typeof(NetworkType)))
		{
			if(networkType.ToString() == stringType)
			{
				return networkType;
			}
		}
		return NetworkType.Unknown;
	}
	
	public static NetworkType GetNetworkType ()
	{
		NetworkType networkType = NetworkType.Unknown;
		if ((instance != null ) && instance.IsPluginInicialized ()) {
			
			if (Application.platform == RuntimePlatform.Android) {
				
				string type = instance.componentClass.CallStatic<string> ("plugin_getNetworkType", new object[]{});
				networkType = ParseNetworkType(type);
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
			}
			if (isWindows) {	
				
				// A raw cast, so an integer from WinApp that no member declares passes through as
				// an undeclared value rather than Unknown.
				return (NetworkType)WinPlugin.WinApp.GetNetworkType ();
			}
			
		}
		return networkType;
	}
	
	
	/// <summary>
	/// Declaration order fixes the underlying values, English = 0 through PortugalBrasil = 9.
	/// </summary>
	public enum SystemLanguages{
		English,
		Russian,
		French,
		Italian,
		Spanish,
		German,
		Japan,
		Chinese,
		Korean,
		PortugalBrasil
	}
	
	public static void SetNoBackupFlagToFile(string filePath)
	{
		if ((instance != null ) && instance.IsPluginInicialized ()) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				return;
			}
		}
	}
	
}
