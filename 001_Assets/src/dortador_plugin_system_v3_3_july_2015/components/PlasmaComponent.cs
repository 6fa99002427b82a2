/*
 * Bridges Unity to an Android Java purchase class for buying, restoring and pricing items, and
 * falls back to stored preferences or caller defaults when that class is not active. The override
 * InicializePLuginComponent only records the instance, and the real start happens in
 * EnablePurchaseSystem, which must be called after it. Calls into Java return quickly, while
 * results arrive later as strings in PlasmaPurchaseReciever. That method fires and then clears the
 * pending purchase or restore delegate, so each delegate serves one operation.
 */
using System;
using UnityEngine;

public class PlasmaComponent : BaseComponentClass {
    public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
    public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;
    public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;

    public static string[] Purchases;    
    public static PlasmaComponent instance;
    public static int PLUGIN_VERSION_CODE = 1;


    /// <summary>
    /// Always returns false and only sets the instance; the Java side is started later by
    /// EnablePurchaseSystem.
    /// </summary>
    public override bool InicializePLuginComponent() {
        instance = this;
        isPluginInicialized = false;
        return isPluginInicialized;
    }

    #region inicialize
    /// <summary>
    /// Purchases is replaced on every call, even when the component is already initialized. In that
    /// case it returns true at once and keeps the delegates registered earlier.
    /// </summary>
    public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate, string[] existingPurchases) {        
        Purchases = existingPurchases;
        if (instance.isPluginInicialized) {
            return true;
        } else {
            return instance.EnablePluginSystemInner(purchaseDelegate, purchaseRestoreDelegate);
        }
    }
    /// <summary>
    /// Both delegates are required, and a null one returns false before any Java call is made. The
    /// first parameter is stored as purchaseCompleteReceiver, not as the static purchaseDelegate it
    /// shadows.
    /// </summary>
    private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate) {
        if (purchaseDelegate != null) {
            PlasmaComponent.purchaseCompleteReceiver = purchaseDelegate;
        } else {
            Debug.Log("Error. Purchase delegate can not be null");
            return false;
        }
        if (purchaseRestoreDelegate != null) {
            PlasmaComponent.restoreDelegate = purchaseRestoreDelegate;
        } else {
            Debug.Log("PlazmaComponent Error. Restore delegate can not be null");
            return false;
        }

        // Registers this GameObject with the Java side so that its messages come back to
        // PlasmaPurchaseReciever.
        this.isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.plasma_component.PlasmaComponentClass", gameObject.name, "PlasmaPurchaseReciever", PLUGIN_VERSION_CODE);
        if (isPluginInicialized) {
            componentClass = new AndroidJavaClass("com.dortador.pluginsystem.plasma_component.PlasmaComponentClass");
            
        }

        return isPluginInicialized;
    }

    #endregion

    /// <summary>
    /// Forwards the raw purchase data string to purchaseCompleteReceiver, and logs it only in debug
    /// builds.
    /// </summary>
    public void CompletedPurchaseReceiver(String purchaseData) {                
        if(PlasmaComponent.purchaseCompleteReceiver != null) {
            if (PluginParameters.pluginParameters.isDebugBuild) {
                Debug.Log("Successful purchase " + purchaseData);
            }
            PlasmaComponent.purchaseCompleteReceiver(purchaseData);
        }        
    }

    public void PlasmaPurchaseReciever(string messageFromJava) {
        if (PluginParameters.pluginParameters.isDebugBuild) {
            Debug.Log("Message from Plasma purchase component " + messageFromJava);            
        }
        // Restore results are handled first and the delegate is cleared after it is invoked, so a
        // later restore needs a new delegate.
        if (restoreDelegate != null) {
            if (messageFromJava == "RestoreComplete") {
                restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
                restoreDelegate = null;
            } else if (messageFromJava == "RestoreFailed") {
                restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
                restoreDelegate = null;
            }
        }
        // On InitSuccess a restore starts at once with whatever restoreDelegate is still set,
        // which is normally the one given to EnablePurchaseSystem.
        if (messageFromJava == "InitSuccess") {
            isPluginInicialized = true;
            StartRestoringItems(restoreDelegate);
        } else if (messageFromJava == "InitFailed") {
            isPluginInicialized = false;
        }

        // Each purchase outcome fires the delegate stored by PurchaseItem and then clears it.
        if (messageFromJava == "PurchaseComplete") {
            purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
            purchaseDelegate = null;
        } else if (messageFromJava == "PurchaseError") {
            purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
            purchaseDelegate = null;
        } else if (messageFromJava == "PurchaseCancel") {
            purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
            purchaseDelegate = null;
        }


    }

    void Start() {
    }

    void Awake() {
    }

	/// <summary>
	/// Without the Java side it does a substring search of the saved preference, so any ID that
	/// appears inside the stored text counts as purchased, for example "full" inside "x.fullgame".
	/// </summary>
	public static bool IsPurchaseExist(string purchaseBundleId){
        if (instance.IsPluginInicialized()) {
            return instance.componentClass.CallStatic<bool>("plugin_isItemPurchased", purchaseBundleId);            
        } else {            
            Debug.Log ("___FULLGAME:"+BaseFunctions.GetStringFromPreferences("PurchasedItemsID","none"));
            return (BaseFunctions.GetStringFromPreferences("PurchasedItemsID","none")).IndexOf(purchaseBundleId)>-1;
        }
	}
    /// <summary>
    /// A call replaces any purchase delegate still pending. It returns false when the component is
    /// not initialized, when the delegate is null, or when the platform is not Android.
    /// </summary>
    public static bool PurchaseItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, string verifyData = "") {
        if (instance.IsPluginInicialized()) {
			if(newDelegate==null) {
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return false;	
			}else
            	purchaseDelegate = newDelegate;
            if (Application.platform == RuntimePlatform.Android) {
                return instance.componentClass.CallStatic<bool>("plugin_purchaseItem", purchaseBundleId, verifyData);
            }
        }
        
        return false;
    }

    /// <summary>
    /// The stored restore delegate is replaced even by the default null, and the result only
    /// reports whether the Java call started.
    /// </summary>
    public static bool StartRestoringItems(PluginConstants.PurchaseTransactionResultDelegate restDelegate = null) {
        if (instance.IsPluginInicialized()) {
            restoreDelegate = restDelegate;
            if (Application.platform == RuntimePlatform.Android) {
                return instance.componentClass.CallStatic<bool>("plugin_restoreAllPurchasedItems");
            }
        }        
        return false;
    }

    /// <summary>
    /// Returns the caller's default whenever the instance is missing or not initialized.
    /// </summary>
    public static string getPrice(string productId, string defaultPrice) {
        if (instance != null && instance.IsPluginInicialized()) {
            return instance.componentClass.CallStatic<string>("plugin_getPrice",productId, defaultPrice);
        } else {
            return defaultPrice;
        }
    }

    public static double getPriceUnit(string productId, double defaultPrice) {
        if (instance != null && instance.IsPluginInicialized()) {
            return instance.componentClass.CallStatic<double>("plugin_getPriceUnit",productId, defaultPrice);
        } else {
            return defaultPrice;
        }
    }

    /// <summary>
    /// Unlike the price getters, this also requires Android before it asks Java.
    /// </summary>
    public static string getCurrency(string productId, string defaultCurrency = "USD") {
        if (instance != null && instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android) {
            return instance.componentClass.CallStatic<string>("plugin_getCurrency",productId,defaultCurrency);
            
        } else {
            return defaultCurrency;
        }
    }
}
