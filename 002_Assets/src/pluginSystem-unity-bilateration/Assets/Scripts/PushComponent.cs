using UnityEngine;
using System.Collections;

/// <summary>
/// Push component.
/// </summary>
public class PushComponent :BaseComponentClass {

		/// <summary>
		/// Определяет версию Android компнента
		/// </summary>
		public static	int PLUGIN_VERSION_CODE =2;

		public static	int PLUGIN_ID	=2;
		
		public static string androidMessage="Hello";


	/// <summary>
	/// PushComponent sinlgeton instance
	/// </summary>
	public static PushComponent instance=null;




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
		// The static methods of this class reach the component through instanceForCoroutine, so it
		// must be set before any of them run.
		BaseComponentClass.instanceForCoroutine=this;
		isPluginInicialized=false;
		// Server parameters must load first, because sending a push reads URL_SEND_PUSH from them.
		if(DortadorServerComponent.LoadComponentParameters()==false)
		{
			return false;
		}
		if (Application.platform == RuntimePlatform.Android) 
		{
		// Only Android can set isPluginInicialized to true. Elsewhere this returns false and every
		// static method below does nothing.
		isPluginInicialized=pluginSystemMainClass.CallStatic <bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.pushcomponent.PushComponentClass" , gameObject.name , "PushReceiver" , PLUGIN_VERSION_CODE);
		if(isPluginInicialized==true)
		{
			componentClass=new AndroidJavaClass("com.dortador.pluginsystem.pushcomponent.PushComponentClass");
		}
		}
		if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
		}
		if(isWindows)
		{

		}
		return isPluginInicialized;
	}
	#endregion BaseComponentClassRealization





	#region Recieving_region _

	/// <summary>
	/// Приёмник сообщения с Андроида
	/// </summary>
	/// <param name="PushMessage">Push message.</param>
	public void PushReceiver(string PushMessage)
	{
		// Every message is logged, but it is forwarded only after SetPushReceiver has stored a
		// receiver.
		Debug.Log ("Message from push component "+PushMessage);
			if(onReceivePushDelegate!=null)
			{
				// The platform tag comes from the running player. Anything other than WP8 or Metro
				// is reported as GCM.
				if(Application.platform==RuntimePlatform.WP8Player)
				{
					onReceivePushDelegate(PushPlatform.WP8,PushMessage);
				}
				else
				if(Application.platform==RuntimePlatform.MetroPlayerARM||Application.platform==RuntimePlatform.MetroPlayerX86||Application.platform==RuntimePlatform.MetroPlayerX64)
				{
					onReceivePushDelegate(PushPlatform.METRO,PushMessage);
				}
				else
				{
					onReceivePushDelegate(PushPlatform.GCM,PushMessage);
				}
			}

	}

	/// <summary>
	/// Устанвока делегата получения пуш уведомлений , только после уснановки делегата , плагин сообщает о всех полученных push сообщениях
	/// </summary>
	/// <param name="pushReceiver">Push receiver.</param>
	public static void SetPushReceiver(OnReceivePushDelegate pushReceiver)
	{
		// Before initialization the call is ignored and no receiver is kept.
		if(BaseComponentClass.instanceForCoroutine.IsPluginInicialized()==true)
		{
			onReceivePushDelegate=pushReceiver;

			// Java is notified only after the delegate is stored, so messages it sends in response
			// find a receiver.
			if(Application.platform==RuntimePlatform.Android)
			{
				BaseComponentClass.instanceForCoroutine.componentClass.CallStatic("plugin_onUnityReceiverSetted");
			}
			if(isWindows)
			{
				// On Windows, CheckAppLaunchParametrsForPushReciever must be assigned beforehand;
				// invoking a null delegate throws NullReferenceException.
				string result=CheckAppLaunchParametrsForPushReciever();
			}
		}
	}

	#endregion Recieving_region 





	#region Sending_region _



	/// <summary>
	/// 	Получить токен устройства
	/// </summary>
	/// <returns>Токен устройства</returns>
	public static string GetToken()
	{
		// An empty string means no token: the component is not initialized or the platform is not
		// Android.
		if(BaseComponentClass.instanceForCoroutine.IsPluginInicialized()==true)
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				return BaseComponentClass.instanceForCoroutine.componentClass.CallStatic <string>("plugin_getToken");
			}
			else
			if(Application.platform==RuntimePlatform.IPhonePlayer)
			{
			}
			else
			if(isWindows==true)
			{
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// 	Делает запрос на сервер для отправки push сообщения
	/// </summary>
	/// <param name="peopleServerId"> ID пользователя (ФБ , или другой валидный идентификатор) после верификации с сервером.</param>
	/// <param name="iOSMessage">IOS Message.</param>
	/// <param name="androidMessage">Android Message.</param>
	/// <param name="androidTitle">Android title.</param>
	/// <param name="androidParameter">Android parameter.</param>
	public static void SendPushMessage(string peopleServerId , string iOSMessage , string androidMessage , string androidTitle , string androidParameter)
	{
		// The request runs as a coroutine on the shared instance. It stops if that object is
		// disabled or destroyed.
		if(BaseComponentClass.instanceForCoroutine.IsPluginInicialized()==true)
		{
		BaseComponentClass.instanceForCoroutine.StartCoroutine (SendPushMessageEnumerator(peopleServerId , iOSMessage , androidMessage , androidTitle , androidParameter));
		}
	}
	
	/// <summary>
	/// 	Делает запрос на сервер для отправки push сообщения
	/// </summary>
	/// <param name="peopleServerId"> ID пользователя (ФБ , или другой валидный идентификатор) после верификации с сервером.</param>
	/// <param name="iOSMessage">IOS Message.</param>
	/// <param name="androidMessage">Android Message.</param>
	/// <param name="androidTitle">Android title.</param>
	/// <param name="androidParameter">Android parameter.</param>
	public static IEnumerator SendPushMessageEnumerator(string peopleServerId , string iOSMessage , string androidMessage , string androidTitle , string androidParameter)
	{
		// Field names must match what the server at URL_SEND_PUSH reads.
		WWWForm	form=new WWWForm();
		form.AddField("uid",peopleServerId);
		form.AddField("message",iOSMessage);
		form.AddField("messageAndroid" ,androidMessage);
		form.AddField("title",androidTitle);
		form.AddField("type",androidParameter);

		WWW request =new WWW(DortadorServerComponent.componentParameters.URL_SEND_PUSH,form);

		yield return request;

		// Failures are only logged; the caller gets no result.
		if(request.error!=null)
		{
			Debug.Log ("Push send error:"+request.error);
		}
	}
	

	#endregion Sending_region




	#region MonoBehavior_region _
	// Use this for initialization
	void Start () {
	}

	void Awake()
	{
	}

	// Update is called once per frame
	void Update () {
	
	}
	#endregion MonoBehavior_region





	#region Delegates_region _

	/// <summary>
	/// Push plarform.
	/// </summary>
	public enum PushPlatform {iOS , GCM , Amazon , WP8 , METRO};

	/// <summary>
	/// Делегат на приём Push сообщения
	/// </summary>
	public delegate void OnReceivePushDelegate(PushPlatform platform , string ReceivedMessage);


	/// <summary>
	/// Push sending result.
	/// </summary>
	public enum PushSendResult {PushSendError , PushSendSccessful};
	
	/// <summary>
	/// Делегат на отправку Push сообщения
	/// </summary>
	public delegate void SendPushDelegate(PushSendResult sendResult);

	/// <summary>
	/// Static, so one receiver is shared and it outlives re-initialization of the component.
	/// </summary>
	public static OnReceivePushDelegate onReceivePushDelegate=null;


	public delegate string CheckAppLaunchParametrs();
	public static CheckAppLaunchParametrs CheckAppLaunchParametrsForPushReciever=null;
	#endregion Delegates_region

}
