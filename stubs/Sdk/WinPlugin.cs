// Stand-in for WinPlugin, the maker's Windows Store / Windows Phone SDK (WinApp, AdClient, BaseFunctions, NotificationManager,
// PurchaseManager, Social). Only the Windows players reach it (BaseComponentClass.isWindows), never the Android player built here.
// No Windows Store, toast service or dialogs here: purchases answer unpaid, dialogs are only logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace WinPlugin {
	public class WinApp {
		public static Func<bool> WinPluginDebugMode;
		// one thread here: the app thread is the caller's
		public static void ExecuteOnAppThread(Action item, bool waitUntilDone) { item(); }
		// BaseFunctions.NetworkType codes: 1 NoInternet, 2 Ethernet
		public static int GetNetworkType() { return BaseFunctions.isNetworkAvaliable() ? 2 : 1; }
	}

	public static class AdClient {
		public static Action Init;
	}

	public static class BaseFunctions {
		public delegate void ButtonListenerInDialog(DialogResult result);
		public enum DialogResult { firstButton, secondButton }

		static readonly Dictionary<string, string> preferences = new Dictionary<string, string>();

		public static string plugin_getStringPreferenceParameter(string key, string defaultValue) { string v; return preferences.TryGetValue(key, out v) ? v : defaultValue; }
		public static void plugin_setStringPreferenceParameter(string key, string value) { preferences[key] = value; }
		public static void plugin_removeStringParameter(string key) { preferences.Remove(key); }
		public static void plugin_clearStringParameters() { preferences.Clear(); }

		public static void dialog(string message, string title, string firstButton, string secondButton, ButtonListenerInDialog listener) { Debug.Log("[WinPlugin dialog] " + title + ": " + message + " [" + firstButton + "] [" + secondButton + "]"); }
		public static void messageBox(string message, string title, string button, ButtonListenerInDialog listener) { Debug.Log("[WinPlugin message box] " + title + ": " + message + " [" + button + "]"); }

		public static string GetCurrentAppName() { return AppDomain.CurrentDomain.FriendlyName; }
		public static string GetCurrentLanguage() { string n = CultureInfo.CurrentUICulture.Name; return n.Length > 0 ? n : "en-US"; }
		public static string GetCurrentRegion() { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
		// the game's servers are reached through the host, which is always there
		public static bool isNetworkAvaliable() { return true; }
		public static void PreventScreenLock(bool prevent) { Debug.Log("[WinPlugin] screen lock " + (prevent ? "held off" : "allowed")); }
		public static void rateIt() { Application.OpenURL("ms-windows-store:REVIEW?PFN=" + GetCurrentAppName()); }
	}

	public static class NotificationManager {
		public static void CreateNewLocalToast(string contextMessage, string image, DateTime showTime, string toastName) { Debug.Log("[WinPlugin toast] " + toastName + " at " + showTime + ": " + contextMessage); }
		public static void CanselLocalToast(string id) { Debug.Log("[WinPlugin toast] " + id + " cancelled"); }
	}

	public class PurchaseManager {
		public delegate void PurchaseResult(bool result, string productId);
		public delegate void EnableFulfilledConsumable(string productId);
		public delegate void CompleteInitialization(Dictionary<string, string> prices, List<string> ownedItems);
		public static PurchaseResult PurchaseCompleted;
		public static EnableFulfilledConsumable FulfilledConsumableNeedEnable;
		public static CompleteInitialization returnProductInfoToWinPurchaseComponent;
		public static Func<string> validation_server;
		public static Func<int> store_type;

		// no Windows Store here: the app is a trial and no product licence is active
		public static bool IsFull { get { return false; } }
		public static bool isProductActive(string productId) { return false; }

		// the listing cannot be loaded without the store: initialisation fails
		public PurchaseManager(bool isUsingValidation) { if (returnProductInfoToWinPurchaseComponent != null) returnProductInfoToWinPurchaseComponent(null, null); }
		public void PurchaseProduct(string productId, bool isConsumable, bool isNeedValidate, string additionalVerifyData) { if (PurchaseCompleted != null) PurchaseCompleted(false, productId); }
		public void PurchaseApp(bool isUsingValidation, string additionalVerifyData) { if (PurchaseCompleted != null) PurchaseCompleted(false, BaseFunctions.GetCurrentAppName()); }
		public void ReportUnfulfilledConsumables() { Debug.Log("[WinPlugin store] no unfulfilled consumables: nothing was bought"); }
	}

	public static class Social {
		public static event Action<bool, string, string, string> loginResult;
	}
}
