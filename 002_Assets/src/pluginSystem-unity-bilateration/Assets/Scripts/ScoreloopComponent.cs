using UnityEngine;

/// <summary>
/// Scoreloop bridge. Every public call does nothing unless the Android side initialized
/// successfully.
/// </summary>
public class ScoreloopComponent : BaseComponentClass {

	/// <summary>
	/// Определяет версию Android компнента
	/// </summary>
	private	const int PLUGIN_VERSION_CODE =1;
	
	/// <summary>
	/// Set in InicializePLuginComponent. The static methods dereference it directly, so they need
	/// that method to have run first.
	/// </summary>
	static ScoreloopComponent instance;

	#region BaseComponentClassRealization implementation _
	/// <summary>
	/// Реализация метода класса PluginClass
	/// Настоятельно рекомендуется при реализации этого метода в виртуальном классе компонента использовать конструкцию , такую как ниже , если производится неособое использование Unity Engine:
	/// //Код если компонент должен быть написан на сторону сервера:
	/// if (Application.platform == RuntimePlatform.OSXEditor) 
	/// {
	/// }
	/// if (Application.platform == RuntimePlatform.IPhonePlayer) 
	/// {
	/// }
	/// 
	/// //Код если компонент должен быть написан на сторону Android:
	/// if (Application.platform == RuntimePlatform.Android) 
	/// {
	/// }
	/// if (Application.platform == RuntimePlatform.OSXDashboardPlayer) 
	/// {
	/// }
	/// 
	/// //Код если компонент должен быть написан на сторону WindowsPhone:
	/// if (isWindows)
	/// {
	/// }
	/// 
	/// При реализации кода метода InicializePLuginComponent во время сборки несоответствующего кода на каждой конкретной платформе , Вам может выдать 
	/// ошибку компиляции , это связано с оосбенностями написания классов PluginSystem , не рекомендуется устранять эті ошибки компилируя проекты без 
	/// несоответствующих методов, это может привезти к неожиданным результатам в плагине.
	/// </summary>
	/// <returns>The pluygin componenet.</returns>
	public override bool InicializePLuginComponent()
	{
		instance=this;
		isPluginInicialized=false;
		if(Application.platform==RuntimePlatform.Android)
		{
			// The game object name and "ScoreloopReceiver" are passed to Java for replies.
			// Renaming either stops delivery.
			isPluginInicialized=pluginSystemMainClass.CallStatic <bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.scoreloopcomponent.ScoreloopComponentClass" , gameObject.name , "ScoreloopReceiver" , PLUGIN_VERSION_CODE);
			if(isPluginInicialized==true)
			{
				componentClass=new AndroidJavaClass("com.dortador.pluginsystem.scoreloopcomponent.ScoreloopComponentClass");
			}
		}
		return isPluginInicialized;
	}
#endregion BaseComponentClassRealization
	
	
	#region Receiving_regioun _
	
	/// <summary>
	/// Scoreloops the receiver.
	/// </summary>
	/// <param name="messageFromJava">Message from java.</param>
	public void ScoreloopReceiver(string messageFromJava)
	{
		// Messages are only logged; no callback is raised.
		Debug.Log ("Scoreloop message "+messageFromJava);
	}
	#endregion Receiving_regioun






	/// <summary>
	/// ask terns of use dialog
	/// </summary>
	public static void AskTermsOfUse()
	{
		if(instance.IsPluginInicialized()==true ) 
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_askTermsOfUse");
			}
		}
	}


	/// <summary>
	/// Shows the achievements window.
	/// </summary>
	public static void ShowAchievementsWindow()
	{
		if(instance.IsPluginInicialized()==true ) 
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_showAchievements");
			}
		}
	}

	/// <summary>
	/// Shows the leaderboards window.
	/// </summary>
	public static void ShowLeaderboardsWindow()
	{
		if(instance.IsPluginInicialized()==true ) 
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_showLeaderboards");
			}
		}
	}

	/// <summary>
	/// Submits the score.
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="leaderboardIndex">Leaderboard index.</param>
	public static void SubmitScore(int result, int leaderboardIndex)
	{
		if(instance.IsPluginInicialized()==true ) 
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				// Score and leaderboard index are passed to Java as ints, unchanged.
				instance.componentClass.CallStatic("plugin_submitScore" , result, leaderboardIndex);
			}
		}
	}
	
	/// <summary>
	/// Unlocks the award.
	/// </summary>
	/// <param name="awardId">Award identifier.</param>
	public static void UnlockAward(string awardId)
	{
		if(instance.IsPluginInicialized()==true ) 
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_unlockAward" , awardId);
			}
		}
	}



	#region MonoBehavior_region _
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
	}
	#endregion MonoBehavior_region




}
