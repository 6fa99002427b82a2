using UnityEngine;
using System.Xml.Serialization;
using System;

public class UnityAdsComponent : BaseComponentClass {

	/// <summary>
	/// The instance.
	/// </summary>
	public static UnityAdsComponent instance;
	
	/// <summary>
	/// A single slot. Each showVideo on Android replaces it and it is never cleared, so a result
	/// from an earlier video reaches the latest callback.
	/// </summary>
	public static Action<string,bool> afterShow;


	/// <summary>
	/// Определяет версию плагина
	/// </summary>
	public static int PLUGIN_VERSION_CODE =1;

	/// <summary>
	/// Класс параметров UnityAds
	/// </summary>
	public class UnityAdsParams
	{

		/// <summary>
		/// id приложения (не родное, а присвоенное Unity)
		/// </summary>
		public string UAdsAppId;


		/// <summary>
		/// Initializes a new instance of the <see cref="UnityAdsComponent+UnityAdsParams"/> class.
		/// </summary>
		public UnityAdsParams()
		{
			// Empty by default, so a missing config file still produces a usable object.
			UAdsAppId = string.Empty;
		}
	}
	
	
	/// <summary>
	/// Текущие параметры расширения UnityAdsComponent
	/// </summary>
	public static UnityAdsParams currentParameters = new UnityAdsParams();
	
	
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
		if(Application.platform==RuntimePlatform.OSXEditor)
		{
		}
		else
		if(Application.platform==RuntimePlatform.WindowsEditor)
		{
		}
		if(Application.platform==RuntimePlatform.Android)
		{
			// Java replies to this game object's "UAdsReceiver" method; renaming either stops
			// delivery.
			isPluginInicialized=pluginSystemMainClass.CallStatic <bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.unityadscomponent.UnityAdsComponentClass" , gameObject.name , "UAdsReceiver" , PLUGIN_VERSION_CODE);
			if(isPluginInicialized==true)
			{
				componentClass=new AndroidJavaClass("com.dortador.pluginsystem.unityadscomponent.UnityAdsComponentClass");
			}
		}
		if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
		}

		return isPluginInicialized;
	}
	
	#region Receiving_regioun javaMessages
	/// <summary>
	/// Представляет обработку сообщений с платформы
	/// </summary>
	/// <param name="messageFromJava">Сообщение с платформы.</param>
	public void UAdsReceiver(string messageFromJava)
	{
		// Expected form is "reward:<key>" or "skip:<key>". "reward:lvl2" calls afterShow("lvl2",
		// false), and "skip:lvl2" calls afterShow("lvl2", true). With "reward:a:b" the key is "a".
		// A matching message with no colon throws IndexOutOfRangeException. Other messages are
		// ignored.
		string[] splitted = messageFromJava.Split(new char[] {':'});

		if (messageFromJava.StartsWith("reward")) {
			if(afterShow!=null)
				{
				afterShow(splitted[1],false);
				}
		} else if (messageFromJava.StartsWith("skip")) {
			if(afterShow!=null)
			{
				afterShow(splitted[1],true);
			}
		}

		
	}
	#endregion Receiving_regioun





	/// <summary>
	/// Показывает видео Unity Ads, если оно готово.
	/// </summary>
	public static void showVideo(string reward_key,Action<string,bool> _afterShow=null)
	{
		if(instance!=null && instance.IsPluginInicialized()==true)
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_showVideo" , reward_key);
				// The callback is stored only on Android, after the Java call.
				afterShow=_afterShow;

			}
			if(Application.platform==RuntimePlatform.IPhonePlayer)
			{

			}
		}
		else
		{
			Debug.Log("Try show UnityAds Video, but component not initialized");
			// When not initialized, the callback still runs once, synchronously, with the key and
			// false.
			if(_afterShow!=null)
			{
				_afterShow(reward_key,false);
			}
		}
	}

	/// <summary>
	/// Проверяет готово ли видео UnityAds .
	/// </summary>
	/// <returns><c>true</c>, если видео готово, <c>false</c> иначе.</returns>
	public static bool isVideoReady()
	{
		bool result=false;
		if(instance!=null && instance.IsPluginInicialized()==true)
		{
			// There is no platform check here; componentClass exists only after Android
			// initialization.
			result= instance.componentClass.CallStatic<bool>("plugin_isReady");
		}
		else
		{
			Debug.Log("Try check UnityAds Video, but component not initialized");
		}

		return result;
	}


	/// <summary>
	/// Загружает параметры плагина
	/// </summary>
	/// <returns><c>true</c>, если параметры загружены или заменены значениями по умолчанию, <c>false</c> на веб-плеере.</returns>
	public static bool LoadComponentParameters()
	{
		// Web players skip loading and get false. Everywhere else the result is true, even when
		// defaults had to be used.
		XmlSerializer xml = new XmlSerializer (typeof(UnityAdsComponent.UnityAdsParams));
		if ((Application.platform!=RuntimePlatform.WindowsWebPlayer)&&(Application.platform!=RuntimePlatform.OSXWebPlayer))
		{
			try
			{
				// The resource path has no extension. A missing asset yields null, and reading
				// bytes from it throws, which is caught below.
				System.IO.Stream streamWithXML = new System.IO.MemoryStream((Resources.Load ("PluginParams/UAdsConfig", typeof(TextAsset)) as TextAsset).bytes);
				System.IO.StreamReader myReader = new System.IO.StreamReader(streamWithXML);
				UnityAdsComponent.currentParameters = (UnityAdsComponent.UnityAdsParams)xml.Deserialize(myReader);
				streamWithXML.Dispose();
			}
			catch(Exception)
			{
				// Any failure, including malformed XML, resets to defaults with an empty app id.
				currentParameters=new UnityAdsComponent.UnityAdsParams();
				Debug.Log ("No parameters file "+Application.dataPath+"/Resources/PluginParams/UAdsConfig.xml");
			}
			return true;
		}
		return false;

	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
	}
}
