/*
 * Bridges an Android native purchase library into Unity for in-app purchases from a store. Setup
 * takes two steps: InicializePLuginComponent only records the instance, and EnablePurchaseSystem
 * stores the callbacks and starts the native class. The static methods call into that class, and
 * results come back as strings to AmazonPurchaseReceiver. The receiver routes them to callbacks
 * held in static fields, each holding one pending request and cleared once answered.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class AmazonInAppPurchaseComponent : BaseComponentClass
{
    public static int PLUGIN_VERSION_CODE = 1;

    public static AmazonInAppPurchaseComponent instance;
    public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
    public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;
    public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;
    public static System.Action<string> productDataReceiver;

    //purchase restore initialized flag
    public static bool isInternalInitialized = false;

    /// <summary>
    /// Registers this object as the shared instance and reports false, because the native component
    /// is started later by EnablePurchaseSystem.
    /// </summary>
    public override bool InicializePLuginComponent()
    {
        instance = this;

        this.isPluginInicialized = false;


        return this.isPluginInicialized;
    }

    /// <summary>
    /// Returns true at once if the component is already started, so a second call keeps the first
    /// call's delegates. It goes through instance, so InicializePLuginComponent must have run
    /// first.
    /// </summary>
    public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
    {
        if (instance.isPluginInicialized)
            return true;

        return instance.EnablePluginSystemInner(purchaseDelegate, purchaseRestoreDelegate);
    }

    private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
    {
        // A null purchase callback rejects the whole call before anything else is stored. A null
        // restore callback is allowed and leaves any earlier one in place.
        if (purchaseDelegate != null)
            purchaseCompleteReceiver = purchaseDelegate;
        else
        {
            Debug.Log("Error. Purchase delegate can not be null");
            return false;
        }

        if (purchaseRestoreDelegate != null)
            restoreDelegate = purchaseRestoreDelegate;

        if (Application.platform == RuntimePlatform.Android)
        {
            string javaClass = "com.dortador.pluginsystem.amazonpurchasecomponent.AmazonPurchaseClass";

            // Passes the native class name, this object's name, the name of the receiver method
            // below and the version code. The class handle is created only when the native side
            // reports success; on other platforms the result stays false.
            this.isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", javaClass, this.gameObject.name, "AmazonPurchaseReceiver", AmazonInAppPurchaseComponent.PLUGIN_VERSION_CODE);

            if (this.isPluginInicialized)
                this.componentClass = new AndroidJavaClass(javaClass);
        }

        return this.isPluginInicialized;
    }

    public void CompletedPurchaseReceiver(string purchaseData)
    {
        if (purchaseCompleteReceiver != null)
        {
            if (PluginParameters.pluginParameters.isDebugBuild)
                Debug.Log("Successful purchase " + purchaseData);
            purchaseCompleteReceiver(purchaseData);
        }
    }

    /// <summary>
    /// A message matches at most one branch of the purchase chain, while the restore and
    /// product-data checks are separate ifs.
    /// </summary>
    public void AmazonPurchaseReceiver(string messageFromJava)
    {
        if(messageFromJava == "RestoreComplete")
        {
            isInternalInitialized = true;

            if (restoreDelegate != null)
            {
                restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
                restoreDelegate = null;
            }
        }

        if (messageFromJava.StartsWith("PurchaseComplete#"))
        {
            // The receipt id follows the 17-character prefix "PurchaseComplete#", so
            // "PurchaseComplete#r42" gives "r42". The caller's callback runs and is cleared before
            // the fulfillment notice is sent.
            purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
            purchaseDelegate = null;

            NotifyFulfillment(messageFromJava.Substring(17), true);
        }
        else if (messageFromJava == "PurchaseCancelled")
        {
            purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
            purchaseDelegate = null;
        }
        else if (messageFromJava == "PurchaseError")
        {
            purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
            purchaseDelegate = null;
        }

        // Product data goes to the callback registered by GetProductsData, which runs once and is
        // then cleared.
        if(messageFromJava.StartsWith("ProductsDataReceived"))
        {
            if (productDataReceiver != null)
            {
                productDataReceiver(messageFromJava.Substring(19));
                productDataReceiver = null;
            }
        }
    }

    public static bool IsPurchaseExist(string purchaseBundleId)
    {
        if (instance.IsPluginInicialized())
            return instance.componentClass.CallStatic<bool>("plugin_isItemPurchased", purchaseBundleId);
        else
            return false;
    }

    public static bool PurchaseItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate)
    {
        Debug.Log("Amazon PurchaseItem, initiated: " + instance.IsPluginInicialized() + "; internal initialized: " + isInternalInitialized);

        if (instance.IsPluginInicialized())
        {
            if (newDelegate == null)
            {
                Debug.LogWarning("Purchase delegate NOT SETTED");
                return false;
            }

            // The callback is stored before the native call, so the reply arriving through
            // AmazonPurchaseReceiver finds it. A newer purchase replaces any callback that is
            // still pending.
            purchaseDelegate = newDelegate;

            if (Application.platform == RuntimePlatform.Android)
                    return instance.componentClass.CallStatic<bool>("plugin_purchaseItem", purchaseBundleId);
        }

        return false;
    }

    public static void RefreshUserData()
    {
        if (instance.IsPluginInicialized())
        {
            instance.componentClass.CallStatic("plugin_refreshUserData");
        }
    }

    public static void GetProductsData(string[] products, System.Action<string> onDataReceived = null)
    {
        if (instance.IsPluginInicialized())
        {
            productDataReceiver = onDataReceived;
            // The array serves as the params list, so each product id becomes its own argument of
            // the native call. Any pending data callback is replaced, even by null.
            instance.componentClass.CallStatic("plugin_getProductsData", (object[])products);
        }
    }

    /// <summary>
    /// AmazonPurchaseReceiver calls this with true for each completed purchase. It does nothing
    /// before the component is started.
    /// </summary>
    public static void NotifyFulfillment(string receiptId, bool is_succeed)
    {
        if (instance.IsPluginInicialized())
        {
            instance.componentClass.CallStatic("plugin_notifyFulfillment", receiptId, is_succeed);
        }
    }
}
