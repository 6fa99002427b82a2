/*
 * Wraps Google Play in-app billing on Android. EnablePurchaseSystem stores the completion callback
 * and the known purchase ids, then asks the plugin system to start the Java billing component.
 * That component reports back asynchronously through GooglePurchaseReciever. The InitSuccess
 * message sets the initialized flag, binds componentClass and queries inventory with the stored
 * Purchases, so purchase, lookup and price calls take their fallback paths until it arrives.
 * Purchase and restore calls record one-shot delegates that the receiver invokes and then clears
 * when the matching result message comes back.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class GPPurchaseComponent : BaseComponentClass {

	/// <summary>
	/// Values are cast straight from the int the Java purchase calls return, so the member order
	/// maps 0 to Error, 1 to AlreadyPurchased and 2 to PurchaseStarted.
	/// </summary>
	public enum PurchaseStartingResult {
		Error,
		AlreadyPurchased,
		PurchaseStarted
	}

	public static GPPurchaseComponent instance;
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;
	public static int PLUGIN_VERSION_CODE = 1;

	/// <summary>
	/// Holds the product ids handed in by EnablePurchaseSystem; they are forwarded to the inventory
	/// query once InitSuccess arrives.
	/// </summary>
	public static string[] Purchases;
	#region Common functions

	/// <summary>
	/// Does not start the Java side and returns false. Startup happens in EnablePurchaseSystem,
	/// which dereferences the instance set here, so this must run first.
	/// </summary>
	public override bool InicializePLuginComponent() 
	{
		instance = this;
		isPluginInicialized = false;
		return isPluginInicialized;
	}

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,
	                                        PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate, string[] existingPurchases) 
	{
		// Purchases is replaced even when the system is already initialized, but the inventory
		// query that reads it runs only on InitSuccess.
		Purchases = existingPurchases;
		if (instance.isPluginInicialized) {
			return true;
		} else {
			return instance.EnablePluginSystemInner(purchaseDelegate, purchaseRestoreDelegate);
		}
	}

	/// <summary>
	/// The parameter named purchaseDelegate is the completion callback and is stored in
	/// purchaseCompleteReceiver, not in the static purchaseDelegate field it shadows. Returns true
	/// once the start request is sent; the bool from that Java call is not kept, and readiness is
	/// known only when InitSuccess arrives.
	/// </summary>
	bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,
	                             PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate) 
	{
		if (purchaseDelegate != null) {
			purchaseCompleteReceiver = purchaseDelegate;
		} else {
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		if (purchaseRestoreDelegate != null) {
			restoreDelegate = purchaseRestoreDelegate;
		}
		pluginSystemMainClass
			.CallStatic<bool>("plugin_inicializeComponent",
			                  "com.dortador.pluginsystem.gp_in_app_billing_component.GooglePurchaseComponent", gameObject.name,
			                  "GooglePurchaseReciever", PLUGIN_VERSION_CODE);
		return true;
	}

	/// <summary>
	/// Forwards the raw purchase data string to the registered completion callback, if there is
	/// one, and logs it in debug builds.
	/// </summary>
	public void CompletedPurchaseReceiver(string purchaseData) 
	{
		if (purchaseCompleteReceiver != null) {
			if (PluginParameters.pluginParameters.isDebugBuild) {
				Debug.Log("Successful purchase " + purchaseData);
			}
			purchaseCompleteReceiver(purchaseData);
		}
	}

	public void GooglePurchaseReciever(string messageFromJava) 
	{
		if (PluginParameters.pluginParameters.isDebugBuild) {
			Debug.Log("Message from GP purchase component " + messageFromJava);
		}
		// Restore results are handled first and independently of the purchase branch. The delegate
		// is cleared after one call, so a repeated restore message does nothing.
		if (restoreDelegate != null) {
			if (messageFromJava == "RestoreComplete") {
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				restoreDelegate = null;
			} else if (messageFromJava == "RestoreFailed") {
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				restoreDelegate = null;
			}
		}
		// Each purchase result fires purchaseDelegate once and clears it, so every new purchase
		// call must register a fresh delegate.
		if (messageFromJava == "PurchaseComplete") {
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			purchaseDelegate = null;
		} else if (messageFromJava == "PurchaseCanceled") {
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			purchaseDelegate = null;
		} else if (messageFromJava == "PurchaseFailed") {
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			purchaseDelegate = null;
		} else if (messageFromJava == "InitFailed") {
			isPluginInicialized = false;
		} else if (messageFromJava == "InitSuccess") {
			isPluginInicialized = true;			
			// The inventory query receives an empty token and the Purchases array stored by
			// EnablePurchaseSystem.
			var token = string.Empty;			
			componentClass = new AndroidJavaClass("com.dortador.pluginsystem.gp_in_app_billing_component.GooglePurchaseComponent");
			componentClass.CallStatic<bool>("plugin_QueryInventory", token, Purchases);
		}
	}

	#endregion

	#region Unity UI and UnityEngine functions
	void Start () 
	{
	}
	
	void Update () 
	{

	}
	
	
	void Awake () 
	{
	}

	#endregion 


	public static PurchaseStartingResult PurchaseNonConsumableItem(string purchaseBundleId,
	                                                               PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false, string additionalVerifyData = "") {
		if (instance != null && instance.IsPluginInicialized()) {
			if (newDelegate == null) {
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.Error;
			}
			purchaseDelegate = newDelegate;
			if (Application.platform == RuntimePlatform.Android) {
				// The Java int result is cast to PurchaseStartingResult; for example, 1 yields
				// AlreadyPurchased. Off Android the delegate is still stored, but the call falls
				// through and returns Error.
				return (PurchaseStartingResult)instance.componentClass.CallStatic<int>("plugin_purchaseNonConcumableItem",
				                                                                       purchaseBundleId, isNeedUseVerify, additionalVerifyData);
			}
		} else {
			Debug.Log("Tried call PurchaseNonConsumableItem but GPPurchaseComponent not initialized");
		}
        return PurchaseStartingResult.Error;
	}
	
	public static PurchaseStartingResult PurchaseConsumableItem(string purchaseBundleId,
	                                                            PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false, string additionalVerifyData = "") {
        if (instance != null && instance.IsPluginInicialized()) {
			if (newDelegate == null) {
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.Error;
			}
			// Follows the same flow as PurchaseNonConsumableItem but calls the consumable Java
			// entry point.
			purchaseDelegate = newDelegate;
			if (Application.platform == RuntimePlatform.Android) {
				return (PurchaseStartingResult)instance.componentClass.CallStatic<int>("plugin_purchaseConsumableItem",
				                                                                       purchaseBundleId, isNeedUseVerify, additionalVerifyData);
			}			
		} else
		{
			Debug.Log("Tried call PurchaseConsumableItem but GPPurchaseComponent not initialized");
		}
        return PurchaseStartingResult.Error;
	}
	
	public static bool IsPurchaseExist(string purchaseBundleId) {
        if (instance != null && instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<bool>("plugin_isPurchaseExist", purchaseBundleId);
			}
		}
		// This fallback runs when the component is not ready or the platform is not Android. It is
		// a substring search in the stored PurchasedItemsID preference, which defaults to "none".
		return BaseFunctions.GetStringFromPreferences("PurchasedItemsID", "none").IndexOf(purchaseBundleId) > -1;

	}
	
	public static void ConsumeNotEndedPurchase(string purchaseBundleId) {
        if (instance != null && instance.IsPluginInicialized()) {
			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic<bool>("plugin_consumeNotEndedPurchase", purchaseBundleId);
			}
		} else
		{
			Debug.Log("Tried call ConsumeNotEndedPurchase but GPPurchaseComponent not initialized");
		}
	}

	public static string getPrice(string productId, string defaultPrice) {
        if (instance != null && instance.IsPluginInicialized()) {
			// Unlike the other calls, this one is not limited to Android. When the component is
			// not initialized, the caller's defaultPrice is returned unchanged.
			return instance.componentClass.CallStatic<string>("plugin_getPrice", productId, defaultPrice);
		} else
		{
			return defaultPrice;
		}
	}
}
