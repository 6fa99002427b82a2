using UnityEngine;

#if UNITY_WP8 && !UNITY_EDITOR
using WinPluginSystemComponentClass;
#endif

public class GameCircleComponent : BaseComponentClass {
	
	public static GameCircleComponent instance=null;
	
	public static int PLUGIN_VERSION_CODE=1;
	
	public override bool InicializePLuginComponent()
	{
		instance=this;
		
		isPluginInicialized=false;

				if(Application.platform==RuntimePlatform.Android)
				{	
					if(pluginSystemMainClass.CallStatic<bool>(PluginConstants.PLUGIN_INICIALIZE__COMPONENT_NAME,"com.dortador.pluginsystem.gamecirclecomponent.GameCircleComponentClass",	gameObject.name,"GameCircleReceiver",PLUGIN_VERSION_CODE))
					{
						componentClass = new AndroidJavaClass("com.dortador.pluginsystem.gamecirclecomponent.GameCircleComponentClass");
						return true;
					}
					else
						return false;
				}
				return true;
	}
	//BASE FUNCTIONS *****************
	public void GameCircleReceiver(string messageFromJava)
	{
		if(messageFromJava=="GameCircleInicialized")
			isPluginInicialized=true;
	}
	
	// Use this for initialization
	void Awake () {
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static bool ShowAchievementsWindow()
	{
		if(instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_showAchievements",new object[]{});
			}
			return true;
		}
		return false;
	}
	
	public static bool ShowLeadersBoardWindow()
	{
		if(instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_showLeaderboards",new object[]{});
			}
			return true;
		}
		return false;
	}
	
	public static bool SubmitScore(int resultToSubmit,string leaderBoardname)
	{
		if(instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_submitScore",new object[]{resultToSubmit,0,leaderBoardname});
			}
			return true;
		}
		return false;
	}
	
	public static bool UnlockAward(string awardName)
	{
		if(instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_unlockAward",new object[]{awardName});
			}
			return true;
		}
		return false;
	}
}
