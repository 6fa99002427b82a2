/*
 * Connects the game to the Windows store purchase layer in WinPlugin.PurchaseManager and mirrors
 * owned products into PurchaseLocalStorage. The expected order starts with
 * InicializePLuginComponent, which sets instance. EnablePurchaseSystem comes next: it loads the
 * XML parameters, stores the caller's delegates and hooks PurchaseManager's static callbacks
 * before creating the manager. Only after that can StartPurchaseProduct or StartPurchaseApp run.
 * Results arrive through GetPurchaseResult, enableFulfilledConsumable and getProductsInfo, which
 * pass them to the stored static delegates and update local storage.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using WinPlugin;


public class WinPurchaseComponent:BaseComponentClass  {	
		
	public static WinPurchaseComponent instance=null;
	
	
	public static int PLUGIN_VERSION_CODE=1;
	
	
	public class WinPurchaseManagerParams
	{
		public string validation_server;
		
		public bool is_using_validation;
		
		public WinPurchaseManagerParams()
		{
			validation_server = string.Empty;
			is_using_validation = false;
		}
	};
	
			
	public enum PurchaseStartingResult
	{
		Error = 0,
		AlreadyPurchased = 1,		
		PurchaseStarted = 2,		
	}
	
	
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate=null;
	public static PluginConstants.PurchaseTransactionResultDelegate interfaceDelegate=null;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver=null;
	
	/// <summary>
	/// LoadComponentParameters replaces this object wholesale and resets it to defaults when
	/// loading fails.
	/// </summary>
	public static WinPurchaseComponent.WinPurchaseManagerParams currentParameters = new WinPurchaseComponent.WinPurchaseManagerParams();
	
	private static WinPlugin.PurchaseManager winPurchaseManager;
	
	
	void Awake()
	{
	}
	
	public override bool InicializePLuginComponent()
	{
		
		instance = this;		
		// Always false here; the flag becomes true only in EnablePluginSystemInner and
		// getProductsInfo.
		isPluginInicialized = false;
		
				
		return isPluginInicialized;
	}
	
	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, 							            
							            PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		Debug.Log("Purchase Sytem Enabling");
		
		// Fails when no component has registered itself as instance or when the config resource
		// cannot be read.
		if (instance == null || !LoadComponentParameters())
			return false;
		
		return instance.EnablePluginSystemInner(purchaseDelegate,purchaseRestoreDelegate);
	}
	
	public static bool StartPurchaseProduct(string productID,PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate,bool isConsumable = false, bool isNeedValidate = false,string additionalVerifyData = "none")
	{
	    // Only one pending result delegate is held, so starting a purchase before the previous one
	    // has reported replaces the receiver of that earlier result.
	    interfaceDelegate = newPurchaseDelegate;
			
		// winPurchaseManager exists only after EnablePurchaseSystem has succeeded. True is
		// returned as soon as the request is passed on; the outcome comes later through
		// GetPurchaseResult.
		winPurchaseManager.PurchaseProduct(productID,isConsumable, isNeedValidate, additionalVerifyData);
		return true;
	}

    public static bool StartPurchaseApp(PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate)
	{
	    interfaceDelegate = newPurchaseDelegate;
			
		winPurchaseManager.PurchaseApp(WinPurchaseComponent.currentParameters.is_using_validation, "none");
		return true;
	}
	
	public static bool IsProductPurchased(string productId)
	{
		// Offline, the answer comes from the list last saved by getProductsInfo or extended by
		// GetPurchaseResult.
		if (BaseFunctions.IsNetworkAvailable())
			return WinPlugin.PurchaseManager.isProductActive(productId);
		        
        else
        {            
            return PurchaseLocalStorage.getPurchaseList().Contains(productId);
        }
	}
	
	private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,							               
							               PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{		
		if(purchaseDelegate != null)
		{		    			
			purchaseCompleteReceiver = purchaseDelegate;
			restoreDelegate = purchaseRestoreDelegate;  
					
            WinPlugin.PurchaseManager.PurchaseCompleted = GetPurchaseResult;
            WinPlugin.PurchaseManager.FulfilledConsumableNeedEnable = enableFulfilledConsumable;
            WinPlugin.PurchaseManager.returnProductInfoToWinPurchaseComponent = getProductsInfo;
            // validation_server and store_type are lambdas, so the manager reads currentParameters
            // and the store setting when it calls them, not as they stand at this point.
            WinPlugin.PurchaseManager.validation_server = () => { return currentParameters.validation_server; };
            WinPlugin.PurchaseManager.store_type = () => { return (int)PluginParameters.pluginParameters.usedStoreName; };
            winPurchaseManager = new WinPlugin.PurchaseManager(currentParameters.is_using_validation);
		}
		else
		{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		
        Debug.Log("App Trial Mode:" + !WinPlugin.PurchaseManager.IsFull);
        isPluginInicialized = true;
        return isPluginInicialized;
	}

    private static void GetPurchaseResult(bool result, string ProductID)
    {
        Debug.Log("WinPurchaseComponent Purchase Result: Product=" + ProductID + " result=" + result);

        if (BaseFunctions.isPreferencesContainsKey(ProductID + ":" + ExtendedUser.mainUser.socialId + ":"))
        {
            BaseFunctions.SetStringToPreferences(ProductID + ":" + ExtendedUser.mainUser.socialId, (System.DateTime.Now.ToString(CultureInfo.InvariantCulture)) + ";" + PurchaseManager.subscriptionPurchaseStatus.completed);
        }
        
        // On success, the game's completion receiver runs before the purchase screen's delegate,
        // and the ID is then added to local storage for offline checks; on failure nothing is
        // stored.
        if(result)
        {
	        purchaseCompleteReceiver(ProductID);
	        interfaceDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
            PurchaseLocalStorage.AddPurchasedItem(ProductID);
        }
        else
        {
	        interfaceDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
        }        
        
    }

    private static void enableFulfilledConsumable(string ProductID)
    {
        Debug.Log("WinPurchaseComponent enables fulfilment consumable " + ProductID);
        // Only the completion receiver is told; no transaction result is sent and local storage is
        // not changed.
        purchaseCompleteReceiver(ProductID);
    }
    
    private void getProductsInfo(Dictionary<string,string> prices, List<string> ownedItems)
    {
        // A null price table or owned list counts as a failed restore: the component is marked
        // uninitialized and restoreDelegate gets TransactionFailed.
        if (prices == null || ownedItems == null)
        {
            Debug.Log("WINPURCHASE COMPONENT INITIALIZATION FAILED");
            isPluginInicialized = false;
            restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
        }
        else
        {            
            // The store's owned list overwrites the local one entirely, so items no longer owned
            // also leave local storage.
            PurchaseLocalStorage.savePurchaseList(ownedItems);
            winPurchaseManager.ReportUnfulfilledConsumables();
            isPluginInicialized = true;            
            restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
            Debug.Log("WINPURCHASE COMPONENT INITIALIZED");
        }            
    }
    
    public static bool LoadComponentParameters()
    {

        XmlSerializer serializer = new XmlSerializer(typeof(WinPurchaseComponent.WinPurchaseManagerParams));
        try
        {
            // A missing TextAsset makes the as-cast yield null, and the .bytes access then throws
            // into the catch, as malformed XML does.
            Stream reader = new MemoryStream((Resources.Load("PluginParams/WinPurchaseConfig",typeof(TextAsset)) as TextAsset).bytes);
            StreamReader textReader = new StreamReader(reader);
            currentParameters = serializer.Deserialize(textReader) as WinPurchaseComponent.WinPurchaseManagerParams;
            reader.Dispose();
        }
        catch(Exception)
        {
            currentParameters = new WinPurchaseComponent.WinPurchaseManagerParams();
            Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/WinPurchaseConfig.xml");
            return false;
        }
        return true;
    }
}
