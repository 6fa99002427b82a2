/*
 * Connects the game to a native Android in-app store plugin. EnablePurchaseSystem loads the native
 * class and queries the inventory, and the static purchase calls forward to that class. Results
 * come back later as plain string messages on NokiaXPurchaseReciever, which calls the stored
 * one-shot delegates and then clears them. The delegates are static, so only one pending purchase
 * and one pending restore are tracked at a time. InicializePLuginComponent must run before any
 * static method, because each one dereferences instance.
 */
using UnityEngine;
using System;

public class NokiaXStore : BaseComponentClass {
	
	/// <summary>
	/// Failed is an alias of Error and both equal 0, so a native return of 0 reads as Error; 1 is
	/// AlreadyPurchased and 2 is PurchaseStarted.
	/// </summary>
	public enum PurchaseStartingResult{Error,AlreadyPurchased,PurchaseStarted,Failed=Error}
	
	public static int PLUGIN_VERSION_CODE = 1;
	
	public static NokiaXStore instance;
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;
	
	/// <summary>
	/// Only records the instance and leaves the component uninitialized; it becomes initialized
	/// only through EnablePurchaseSystem.
	/// </summary>
	public override bool InicializePLuginComponent(){
		instance=this;
		isPluginInicialized=false;
		return isPluginInicialized;

	}

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate , 
       PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate,string[] existingPurchases){
		// Once setup has succeeded, later calls return at once without replacing the delegates or
		// querying the inventory again.
		if(instance.isPluginInicialized) return true;
		return instance.EnablePluginSystemInner(purchaseDelegate,purchaseRestoreDelegate,existingPurchases);
	}


	private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, 
        PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate,string[] existingPurchases){
		
		// A null completion receiver stops setup before any native call, so the component stays
		// uninitialized.
		if(purchaseDelegate!=null){
			purchaseCompleteReceiver=purchaseDelegate;
		}else{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		
		if(purchaseRestoreDelegate!=null){
			restoreDelegate=purchaseRestoreDelegate;
		}
		
		if(Application.platform==RuntimePlatform.Android){ 
			Debug.Log("Starting Native NokiaXComponent Initialization");
			// The native side gets this object's name and the receiver method name, so it can send
			// status messages back to NokiaXPurchaseReciever.
			isPluginInicialized=pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent","com.dortador.pluginsystem.nokiaxstore.NokiaXStoreClass",gameObject.name,"NokiaXPurchaseReciever",PLUGIN_VERSION_CODE);
			if(isPluginInicialized){
				componentClass=new AndroidJavaClass("com.dortador.pluginsystem.nokiaxstore.NokiaXStoreClass");

                string bundleIDs = string.Empty;
				// With a network the store inventory is queried, passing the purchases already
				// known; offline the native side reads its local storage instead.
				if(BaseFunctions.IsNetworkAvailable()){
					instance.componentClass.CallStatic<bool>("plugin_QueryInventory",bundleIDs, existingPurchases);
				}else{
					instance.componentClass.CallStatic<bool>("plugin_queryLocalStorage");
				}
			}
		}

		// Off Android nothing sets the flag, so the result is false and the purchase calls return
		// Error.
		Debug.Log("NokiaX INITIALIZED:"+isPluginInicialized);
		return isPluginInicialized;
	}
	
	public void CompletedPurchaseReceiver(string purchaseData){
		if(purchaseCompleteReceiver!=null){
			if(PluginParameters.pluginParameters.isDebugBuild) Debug.Log("Successful purchase "+purchaseData);
			purchaseCompleteReceiver(purchaseData);
		}
	}
	
	
    public void NokiaXPurchaseReciever(string messageFromJava)
	{
		if(PluginParameters.pluginParameters.isDebugBuild)	Debug.Log("Message from NOKIAX purchase component " + messageFromJava);
		// Restore messages are handled only while a restore delegate is pending; clearing it after
		// one call makes a repeated message do nothing.
		if (restoreDelegate != null) {
			if (messageFromJava == "RestoreComplete"){
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				restoreDelegate=null;
			}else if(messageFromJava == "RestoreFailed"){
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				restoreDelegate=null;
			}
		}
		
		if (messageFromJava == "PurchaseComplete") {
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			purchaseDelegate=null;
		} else if (messageFromJava == "PurchaseCanceled") {
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			purchaseDelegate=null;
		} else if (messageFromJava == "PurchaseFailed") {
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			purchaseDelegate=null;
		}
	}
	
	void Start () {
	}
	
	void Update () {}
	void Awake(){}
	
	public static PurchaseStartingResult PurchaseNonConsumableItem (string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false){
		if(instance.IsPluginInicialized()){
			if(newDelegate==null){
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return  PurchaseStartingResult.Error;
			}
			// Stored before the native call and replacing any earlier pending delegate, so only
			// the latest purchase gets the result message; isNeedUseVerify is not read.
			purchaseDelegate = newDelegate;
			if (Application.platform == RuntimePlatform.Android) {
				// The native int is cast straight to the enum; the outcome of the purchase itself
				// arrives later through NokiaXPurchaseReciever.
				return (PurchaseStartingResult)instance.componentClass.CallStatic<int>("plugin_purchaseNonConcumableItem", purchaseBundleId);
			}
		}
		return PurchaseStartingResult.Error;
	}
	
	public static PurchaseStartingResult PurchaseConsumableItem (string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false){
		if(instance.IsPluginInicialized()){
			if(newDelegate==null){
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return  PurchaseStartingResult.Error;
			}
			purchaseDelegate = newDelegate;
			if (Application.platform == RuntimePlatform.Android) {
				return  (PurchaseStartingResult)instance.componentClass.CallStatic<int>("plugin_purchaseConsumableItem", purchaseBundleId);
			}
		}
		return PurchaseStartingResult.Error;
	}
	
	public static bool IsPurchaseExist(string purchaseBundleId){
		if(instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android){
			return instance.componentClass.CallStatic<bool>("plugin_isPurchaseExist", purchaseBundleId);
		}
		// When the native class is not available, this is a substring search in a saved preference
		// string. With "coins;gems" saved, "gems" is found at index 6 and the result is true; with
		// nothing saved, the default "none" is searched.
		if(BaseFunctions.GetStringFromPreferences("PurchasedItemsID","none").IndexOf(purchaseBundleId)>-1){
			return true;
		}else{
			return false;
		}
	}

	public static void ConsumeNotEndedPurchase(string purchaseBundleId){
		if(instance.IsPluginInicialized()){
			if (Application.platform == RuntimePlatform.Android) {
				 instance.componentClass.CallStatic<bool>("plugin_consumeNotEndedPurchase", purchaseBundleId);
			}
		}
	}
	
	public static string getPrice(string productId, string defaultPrice){
		// Unlike the other static calls, this one allows a missing instance and then returns
		// defaultPrice; the native side also receives defaultPrice.
		if(instance!=null && instance.IsPluginInicialized()){
			return instance.componentClass.CallStatic<string>("plugin_getPrice", productId, defaultPrice);
		}else{
			return defaultPrice;
		}
	}

}
