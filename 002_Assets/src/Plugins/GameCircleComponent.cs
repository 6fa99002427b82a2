/*
 * Connects the game to Amazon GameCircle on Android for achievements, leaderboards and score
 * submission. InicializePLuginComponent registers with the plugin system and binds componentClass.
 * The initialized flag stays false until GameCircleReceiver gets the GameCircleInicialized
 * message, so until then the static calls return false. Once the component is ready, each static
 * call returns true and forwards to Java only on Android.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GameCircleComponent : BaseComponentClass {
	//Class for GameCircle(Amazon) service.
	public static GameCircleComponent instance;
	public static int PLUGIN_VERSION_CODE = 1;

	//All platforms
	public override bool InicializePLuginComponent() {
		instance = this;
		this.isPluginInicialized = false;
		// The return value reports whether registration succeeded, not whether the component is
		// ready. Off Android it returns true while the flag stays false.
		if (Application.platform == RuntimePlatform.Android) {	
            if (pluginSystemMainClass
                .CallStatic<bool>("plugin_inicializeComponent",
                                  "com.dortador.pluginsystem.gamecirclecomponent.GameCircleComponentClass", gameObject.name,
                                  "GameCircleReceiver", PLUGIN_VERSION_CODE))
            {
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.gamecirclecomponent.GameCircleComponentClass");
				return true;
			} else
			{
				return false;
			}
		}		
		return true;
	}

	public void GameCircleReceiver(string messageFromJava) {
		if (messageFromJava == "GameCircleInicialized") {
			this.isPluginInicialized = true;
		} 
	}









	#region Unity UI and UnityEngine functions
	void Awake() {

	}

	void Start () {

	}
	void Update () {

	}



	#endregion 

	/// <summary>
	/// Requires instance to have been set by InicializePLuginComponent before any of these static
	/// calls.
	/// </summary>
	public static bool ShowAchievementsWindow() {
        if (instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_showAchievements");
			}
			return true;
		} else
		{
			return false;
		}

	}

	public static bool ShowLeadersBoardWindow() {
        if (instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_showLeaderboards");
			}
			return true;
		} else
		{
			return false;
		}
	}

	public static bool SubmitScore(int resultToSubmit, string leaderBoardname) {
        if (instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				// The constant 0 is passed as the second argument, between the score and the
				// leaderboard name.
				instance.componentClass.CallStatic("plugin_submitScore", resultToSubmit, 0, leaderBoardname);
			}
			return true;
		} else
		{
			return false;
		}
	}

	public static bool UnlockAward(string awardName) {
        if (instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_unlockAward", awardName);

			}
			return true;
		} else
		{
			return false;
		}
	}
}
