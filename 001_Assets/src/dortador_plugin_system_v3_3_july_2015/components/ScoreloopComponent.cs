/*
 * Wraps an Android Java leaderboard and achievements class, with static calls that forward to Java
 * only after initialization succeeded on Android. InicializePLuginComponent registers this
 * GameObject so that Java messages reach ScoreloopReceiver, which only logs them. Each static call
 * dereferences instance, so InicializePLuginComponent must run first.
 */
using UnityEngine;

public class ScoreloopComponent : BaseComponentClass {

	private const int PLUGIN_VERSION_CODE = 1;
	static ScoreloopComponent instance;

	#region inicialize
	/// <summary>
	/// On any platform other than Android it stays uninitialized and returns false.
	/// </summary>
	public override bool InicializePLuginComponent(){
		instance = this;
        isPluginInicialized = false;
        if (Application.platform == RuntimePlatform.Android) {
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent","com.dortador.pluginsystem.scoreloopcomponent.ScoreloopComponentClass", gameObject.name, "ScoreloopReceiver", 1);
			if(isPluginInicialized){
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.scoreloopcomponent.ScoreloopComponentClass");
			}
		}
        

        return isPluginInicialized;
    }
    #endregion

    /// <summary>
    /// Java messages are only logged and change no state.
    /// </summary>
    public void ScoreloopReceiver(string messageFromJava){
        Debug.Log ("Scoreloop message "+messageFromJava);
    }

	public static void AskTermsOfUse(){
        // The unbraced outer if makes the Android check its body, so both conditions must hold.
        if (instance.IsPluginInicialized())
        if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_askTermsOfUse");
			}    
    }

    public static void ShowAchievementsWindow(){
        if (instance.IsPluginInicialized())
        if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_showAchievements");
			}   
    }

	public static void ShowLeaderboardsWindow(){
        if (instance.IsPluginInicialized())
        if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_showLeaderboards");
			}
    }

	/// <summary>
	/// The score and leaderboard index are passed to Java unchanged.
	/// </summary>
	public static void SubmitScore(int result, int leaderboardIndex){
        if (instance.IsPluginInicialized())
        if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_submitScore",result,leaderboardIndex);
			}
    }
	
	public static void UnlockAward(string awardId){
        if (instance.IsPluginInicialized())
        if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_unlockAward", awardId);
			}
    }


	void Start(){
		
	}
	
	#region updates, service functions
	void Update(){
	
	}
	
	void Awake(){
    }
	#endregion
}
