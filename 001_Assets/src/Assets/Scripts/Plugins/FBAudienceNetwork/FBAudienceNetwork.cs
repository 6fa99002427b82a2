/*
 * Loads and shows interstitial ads through an Android Java component. Two static flags keep at
 * most one load in flight and one ad ready: LoadInterstitial starts a load only when neither is
 * set and marks it loading. ANReceiver sets isReady when Java reports a load, or just clears
 * loading on an error. ShowInterstitial consumes the ready ad by clearing isReady, and the
 * optional auto-load coroutine calls LoadInterstitial every five seconds once the ad is gone.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;

public class FBAudienceNetwork : BaseComponentClass
{
	[System.Serializable]
	public class ANParams
	{
		/// <summary>
		/// Placement id used by the auto-loader; empty when the FBANConfig resource can't be read.
		/// </summary>
		public string interstitial_pid;

		public ANParams()
		{
			interstitial_pid = string.Empty;
		}
	}

	public static FBAudienceNetwork instance;

	public static int PLUGIN_VERSION_CODE = 1;

	public static bool isInterstitialLoading = false;
	public static bool isReady = false;

	public static bool isAutoLoadEnabled = false;

	private static Action<bool> interstitional_callBack = null;

	private static IEnumerator autoLoadingRoutine = null;

	public static ANParams currentParameters = new ANParams();

	/// <summary>
	/// In the editor the component counts as initialized without any Java class. On Android the
	/// Java entry point's result replaces the flag. When LoadComponentParameters returns false the
	/// Android branch is skipped.
	/// </summary>
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.isEditor)
		{
			isPluginInicialized = true;
		}

		if (LoadComponentParameters())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.fbaudiencenetwork.FBAudienceNetworkClass", gameObject.name, "ANReceiver", PLUGIN_VERSION_CODE);
				if (isPluginInicialized)
				{
					componentClass = new AndroidJavaClass("com.dortador.pluginsystem.fbaudiencenetwork.FBAudienceNetworkClass");
				}
			}
		}

		return isPluginInicialized;
	}

	public static void EnableInterstitionalAutoLoading()
	{
		if (instance != null && instance.isPluginInicialized)
		{
			// The placement id is captured when auto-loading is enabled, so later changes to
			// currentParameters don't reach a running loop.
			autoLoadingRoutine = instance.AutoLoadingInterstitialAd(currentParameters.interstitial_pid);
			instanceForCoroutine.StartCoroutine(autoLoadingRoutine);
		}
	}

	public static void DisableInterstitionalAutoLoading()
	{
		if (instance != null && instance.isPluginInicialized && isAutoLoadEnabled)
		{
			instanceForCoroutine.StopCoroutine(autoLoadingRoutine);
			isAutoLoadEnabled = false;
		}
	}

	public static void LoadInterstitial(string placement_id)
	{
		if (instance != null && instance.IsPluginInicialized() && !isReady && !isInterstitialLoading)
		{
			isInterstitialLoading = true;

			if (Application.platform == RuntimePlatform.Android)
				instance.componentClass.CallStatic("plugin_loadInterstitialAd", placement_id);

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
			}
		}
		else
		{
			Debug.Log("Try LoadInterstitial, but component not initialized");
		}
	}

	/// <summary>
	/// isReady is cleared before the show call, so each loaded ad is shown once; the callback's
	/// result arrives later through ANReceiver.
	/// </summary>
	public static void ShowInterstitial(Action<bool> callBack)
	{
		if (isReady)
		{
			interstitional_callBack = callBack;
			isReady = false;
			if (Application.platform == RuntimePlatform.Android)
				instance.componentClass.CallStatic("plugin_showInterstitialAd");

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
			}
		}
		else
		{
			callBack(false);
			Debug.Log("Try ShowInterstitial, but its not Loaded");
		}
	}

	/// <summary>
	/// Waits five seconds before each attempt, so the first load starts five seconds after
	/// enabling. The loop ends once this instance's isPluginInicialized becomes false.
	/// </summary>
	IEnumerator AutoLoadingInterstitialAd(string placement_id)
	{
		while (isPluginInicialized)
		{
			isAutoLoadEnabled = true;

			yield return new WaitForSeconds(5);

			if (!isReady && !isInterstitialLoading)
			{
				LoadInterstitial(placement_id);
			}
		}
	}

	public void ANReceiver(string messageFromJava)
	{

		if (messageFromJava.Equals("interstitial_loaded"))
		{
			isInterstitialLoading = false;
			isReady = true;
		}
		if (messageFromJava.Equals("interstitial_load_error"))
		{
			isInterstitialLoading = false;
		}
		// The stored callback is not cleared, so a click followed by a dismissal calls it with
		// true and then with false.
		if (messageFromJava.Equals("interstitial_clicked"))
		{
			interstitional_callBack(true);
		}
		if (messageFromJava.Equals("interstitial_didmissed"))
		{
			interstitional_callBack(false);
		}
	}

	/// <summary>
	/// Returns false only on the two web player platforms, where nothing is read. Elsewhere any
	/// read failure falls back to empty parameters and still returns true.
	/// </summary>
	public static bool LoadComponentParameters()
	{
		XmlSerializer serializerANParams = new XmlSerializer(typeof(ANParams));

		if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			try
			{
				Stream reader = new MemoryStream((Resources.Load("PluginParams/FBANConfig", typeof(TextAsset))as TextAsset).bytes);
				StreamReader fs = new StreamReader(reader);
				currentParameters = (ANParams)serializerANParams.Deserialize(fs);
				reader.Dispose();
			}
			catch {
				currentParameters = new ANParams();
				Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/FBANConfig.xml");
			}
			return true;
		}

		return false;
	}
}
