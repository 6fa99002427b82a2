/*
 * Checks for and downloads Android expansion files through a native plugin class, and passes every
 * check through on Windows. IsExpansionFilesExist and StartDowloanig store static delegates and
 * call native code. The native side reports back by sending strings to OnDownloadStateChange,
 * ObbProgressReceiver and OBBCheckReceiver, which parse them and call those delegates.
 * currentDownloadState keeps the last state that was reported.
 */
using UnityEngine;


/*
 * Component for loading OBB-expansion files
 */
public class OBBExpansionComponent : BaseComponentClass {
	
	/// <summary>
	/// The values are explicit because OnDownloadStateChange casts the integer parsed from a native
	/// message straight to this enum, so changing them changes the meaning of every message.
	/// </summary>
	public enum DownloadingStates{
		Idle=1,FetchingUrl=2,Connecting=3,DownloadingInProgress=4,
		DownloadFinished=5,PausedNetworkUnavailable=6,PausedByRequest=7,PausedWiFiDisabledNeedPermission=8,
		PausedNeedCellurarPermission=9,PausedWiFiDisabled=10,PausedNeedWiFi=11,
		PausedRoaming=12,PausedNetworkSetupFailure=13,PausedSdcardUnavailable=14,FailedUnlicensed=15,
		FailedFetchingUrl=16,FailedSdcardFull=17,
		FailedCancel	=18,Unknown=19
	};

		
	public static int PLUGIN_VERSION_CODE = 1;

	public delegate void CheckFileDelegate(bool isFileExist);
	public delegate void DownloadDelegate(DownloadingStates state, string messageToUser);
	public delegate void ProgressDelegate(string downloadSpeed, string timeRemaining, string progress, string downloadedBytes,string allBytes);
	
	public static CheckFileDelegate checkExpansionDelegate;
	public static DownloadDelegate downloadExpansionDelegate;
	public static ProgressDelegate dowloadProgressDelegate;
		
	public static OBBExpansionComponent instance;
	public static DownloadingStates currentDownloadState=DownloadingStates.Idle;

    public override bool InicializePLuginComponent(){
		instance=this;
		isPluginInicialized=false;
		
		// Windows has no native class, so the component counts as initialized and the Android-only
		// calls do nothing.
		if(Application.platform==RuntimePlatform.WindowsEditor||
		   Application.platform==RuntimePlatform.WindowsPlayer){
			isPluginInicialized=true;
		}
		
		
		if(Application.platform==RuntimePlatform.Android){
			isPluginInicialized=pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent","com.dortador.pluginsystem.obbexpansioncomponent.OBBExpansionComponentClass",gameObject.name,"OnDownloadStateChange",PLUGIN_VERSION_CODE);
			if(isPluginInicialized){
				componentClass=new AndroidJavaClass("com.dortador.pluginsystem.obbexpansioncomponent.OBBExpansionComponentClass");
			}
		}
		return isPluginInicialized;

	}

	/// <summary>
	/// Set by IsExpansionFilesExist and read by OBBCheckReceiver when a debug build gets a result
	/// other than "Exist".
	/// </summary>
	public static bool isNeedCheckSizeAtDebug;
	public void OnDownloadStateChange(string newState){
		// Messages have the form "state:text"; "4:Downloading" becomes DownloadingInProgress with
		// the text "Downloading". The state is recorded only while a download delegate is
		// registered.
		string[] splitData = newState.Split(new char[]{':'});
		if(downloadExpansionDelegate!=null){
			currentDownloadState=(DownloadingStates)int.Parse(splitData[0]);
			downloadExpansionDelegate((DownloadingStates)int.Parse(splitData[0]),splitData[1]);
		}
	}

	public void OBBCheckReceiver(string checkResult){
		if(checkExpansionDelegate!=null){
			if(Application.platform==RuntimePlatform.Android){
				if(checkResult=="Exist"){
					// A reported file counts only when the app's data path equals the main
					// expansion file name from native code; otherwise the delegate gets false.
					if(Application.dataPath!=GetMainObbFileName()){ // when main file became patch
						checkExpansionDelegate(false);
					}else{
						checkExpansionDelegate(true);
					}
				}else{
					// Release builds report false. In a debug build with size checking off, a
					// missing file can still pass through the same path comparison.
					if(!PluginParameters.pluginParameters.isDebugBuild){
						checkExpansionDelegate(false);
					}else{ // We are in debug mode. We can check file size or not
						if(isNeedCheckSizeAtDebug){
							checkExpansionDelegate(false);
						}else{
							if(Application.dataPath!=GetMainObbFileName()){ // when main file became patch
								checkExpansionDelegate(false);
							}else{
								checkExpansionDelegate(true);
							}
						}
					}
				}
			}else{
				checkExpansionDelegate(true);
			}
		}
	}
	
	public void ObbProgressReceiver(string dowloadInfo){
		// Expects five semicolon-separated fields: speed, time remaining, progress, downloaded
		// bytes and total bytes. Shorter messages are dropped.
		string[] splitData = dowloadInfo.Split(new char[]{';'});
		if(splitData.Length>=5 && dowloadProgressDelegate!=null) dowloadProgressDelegate(splitData[0],splitData[1],splitData[2],splitData[3],splitData[4]);
	}



	public static bool IsExpansionFilesExist(bool isNeedCheckMain, bool isNeedCheckPatch, CheckFileDelegate newDelegate, bool isNeedCheckSizeAtDebugMode=false){
		if(instance!=null && instance.IsPluginInicialized()){
			checkExpansionDelegate=newDelegate;
			isNeedCheckSizeAtDebug=isNeedCheckSizeAtDebugMode;

			if(Application.platform==RuntimePlatform.Android){
				// On Android the answer arrives later through OBBCheckReceiver. Elsewhere the
				// receiver runs at once, so the delegate gets true before this method returns.
				return instance.componentClass.CallStatic<bool>("plugin_isOBBFilesExist");
			}else{
				instance.OBBCheckReceiver("Exist");
				return true;
			}
		}
		return false;
	}
	
	public static bool StartDowloanig(DownloadDelegate newDelegate,ProgressDelegate newProgressDelegate){
		if(instance!=null && instance.IsPluginInicialized()){
			if(Application.platform==RuntimePlatform.Android){
				downloadExpansionDelegate = newDelegate;
				dowloadProgressDelegate = newProgressDelegate;
				// Reset so that a state left from an earlier download is not read before the first
				// new message arrives.
				currentDownloadState=DownloadingStates.Idle;
				return instance.componentClass.CallStatic<bool>("plugin_startDownloadOBBFiles");
			}
		}
		return false;
	}
	
	public static string GetMainObbFileName(){
		if(instance!=null && instance.IsPluginInicialized()){
			if(Application.platform==RuntimePlatform.Android){
				return instance.componentClass.CallStatic<string>("GetMainObbFileName");
			}
		}
		return string.Empty;
	}
	
	
	public static void PauseDownloading(){
		if(instance!=null && instance.IsPluginInicialized()){
			if(Application.platform==RuntimePlatform.Android){
				instance.componentClass.CallStatic("plugin_pauseDownloading");
			}
		}
	}
	
	public static void ContinueDownloading(){
		if(instance!=null && instance.IsPluginInicialized()){
			if(Application.platform==RuntimePlatform.Android){
				instance.componentClass.CallStatic("plugin_continueDownloading");
			}
		}
	}

	void Awake(){}
	
	void Start () {
	}
	
	void Update () { 
	}


}
