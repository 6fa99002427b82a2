/*
 * Connects the game's purchase callbacks to a WinPlugin PurchaseManager. InicializePLuginComponent
 * first stores the instance. EnablePurchaseSystem then loads the XML config, hooks this class's
 * handlers into PurchaseManager's static callbacks and creates the manager, and only after that
 * can StartPurchaseProduct and StartPurchaseApp be used. Results come back through
 * GetPurchaseResult, enableFulfilledConsumable and getProductsInfo, which forward them to the
 * delegates stored in static fields and copy owned items into PurchaseLocalStorage.
 * IsProductPurchased asks PurchaseManager when the network is up and falls back to the locally
 * saved list when it is not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WinPlugin;

public class WinPurchaseComponent : BaseComponentClass
{
	public static WinPurchaseComponent instance;
	/// <summary>
	/// Created only in EnablePluginSystemInner, and the Start methods call it without checks, so
	/// they need a successful EnablePurchaseSystem first.
	/// </summary>
	private static PurchaseManager winPurchaseManager;
	public static int PLUGIN_VERSION_CODE = 1;
	
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate = null;
	/// <summary>
	/// Each StartPurchase call overwrites this, so only the most recent caller receives the next
	/// purchase result.
	/// </summary>
	public static PluginConstants.PurchaseTransactionResultDelegate interfaceDelegate = null;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver = null;
	

	/// <summary>
	/// Starts with defaults (no validation server, validation off) and is replaced by
	/// LoadComponentParameters.
	/// </summary>
	public static WinPurchaseManagerParams currentParameters = new WinPurchaseManagerParams ();
	
	/// <summary>
	/// Has public fields and a parameterless constructor so that XmlSerializer can fill it from the
	/// config file.
	/// </summary>
	public class WinPurchaseManagerParams
	{
		public string validation_server;
		public bool is_using_validation;
		
		public WinPurchaseManagerParams()
		{
			this.validation_server = string.Empty;
			this.is_using_validation = false;
		}
	}
	#region TYPES
	public enum PurchaseStartingResult
	{
		Error,
		AlreadyPurchased,
		PurchaseStarted
	}
	#endregion
	
	
	void Awake()
	{
	}
	
	public override bool InicializePLuginComponent()
	{
		instance = this;
		// Reports false here. The component counts as initialized only once
		// EnablePluginSystemInner runs, and getProductsInfo may later set the flag again.
		this.isPluginInicialized = false;
		return this.isPluginInicialized;
	}
	
	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		Debug.Log ("Purchase Sytem Enabling");
		// Short-circuits, so the config is read only when an instance exists. A missing or
		// unreadable config stops enabling and returns false.
		if(instance == null || !LoadComponentParameters())
			return false;
		return instance.EnablePluginSystemInner (purchaseDelegate, purchaseRestoreDelegate);
	}
	
	bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		if(purchaseDelegate!=null)
		{
			purchaseCompleteReceiver = purchaseDelegate;
			restoreDelegate = purchaseRestoreDelegate;
			
			PurchaseManager.PurchaseCompleted = new PurchaseManager.PurchaseResult (GetPurchaseResult);
			PurchaseManager.FulfilledConsumableNeedEnable = new PurchaseManager.EnableFulfilledConsumable (enableFulfilledConsumable);
			PurchaseManager.returnProductInfoToWinPurchaseComponent = new PurchaseManager.CompleteInitialization(getProductsInfo);
			// The store type and validation server are passed as lambdas, so PurchaseManager reads
			// their current values each time it calls them, not the values at hook time.
			PurchaseManager.validation_server = () =>
			{
				return WinPurchaseComponent.currentParameters.validation_server;
			};
			
			PurchaseManager.store_type = () =>
			{
				return (int)PluginParameters.pluginParameters.usedStoreName;
			};
			// Every hook is assigned before the manager is constructed.
			winPurchaseManager = new PurchaseManager (WinPurchaseComponent.currentParameters.is_using_validation); 
		}
		else
		{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		
		Debug.Log("App Trial Mode:" + !PurchaseManager.IsFull);
		
		this.isPluginInicialized = true;
		return isPluginInicialized;
	}
	
	/// <summary>
	/// Always returns true. The real outcome arrives later through interfaceDelegate, via
	/// GetPurchaseResult.
	/// </summary>
	public static bool StartPurchaseProduct(string productID, PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate, bool isConsumable = false, bool isNeedValidate = false, string additionalVerifyData = "none")
	{
		interfaceDelegate = newPurchaseDelegate;
		winPurchaseManager.PurchaseProduct (productID, isConsumable, isNeedValidate, additionalVerifyData);
		return true;
	}
	
	public static bool StartPurchaseApp(PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate)
	{
		interfaceDelegate = newPurchaseDelegate;
		// Validation for an app purchase comes from the loaded config, not from the caller.
		winPurchaseManager.PurchaseApp (currentParameters.is_using_validation, "none");
		return true;
	}
	
	public static bool IsProductPurchased(string productId)
	{
		if(BaseFunctions.IsNetworkAvailable() ==true)
		{
			return PurchaseManager.isProductActive (productId);
		}

		// Offline, the answer depends on the list last saved by getProductsInfo or
		// AddPurchasedItem.
		return PurchaseLocalStorage.getPurchaseList().Contains(productId);
	}
	
	private static void GetPurchaseResult(bool result, string ProductID)
	{
		Debug.Log (string.Concat ("WinPurchaseComponent Purchase Result: Product=",ProductID," result=",result));

		// The existence check uses the key "product:socialId:" with a trailing colon, while the
		// value is written under "product:socialId". The value is the invariant-culture current
		// time, a semicolon and the completed status.
		if (BaseFunctions.isPreferencesContainsKey (ProductID + ":" + ExtendedUser.mainUser.socialId + ":")) {
						BaseFunctions.SetStringToPreferences (ProductID + ":" + ExtendedUser.mainUser.socialId, DateTime.Now.ToString (System.Globalization.CultureInfo.InvariantCulture) + ";" + PurchaseManager.subscriptionPurchaseStatus.completed);
				}

		// On success the game receiver gets the ID first, then the UI delegate gets the result,
		// then the ID is saved locally. On failure only interfaceDelegate is called.
		if (result) {
						purchaseCompleteReceiver (ProductID);
						interfaceDelegate (PluginConstants.PurchaseTransactionResult.TransactionSuccess);
						PurchaseLocalStorage.AddPurchasedItem (ProductID);
				} else {
			interfaceDelegate (PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
	}
	
	private static void enableFulfilledConsumable (string ProductID)
	{
		Debug.Log (string.Concat ("WinPurchaseComponent enables fulfilment consumable ", ProductID));

		// Consumables that the manager reports as needing fulfilment reach only
		// purchaseCompleteReceiver. They are not saved locally and no UI delegate is called.
		purchaseCompleteReceiver (ProductID);
	}
	
	void getProductsInfo (Dictionary<string, string> prices, List<string> ownedItems)
	{
		// A null prices dictionary or a null owned list counts as a failed initialization. Apart
		// from this null check, prices is not used here.
		if (prices == null || ownedItems == null) {
			Debug.Log ("WINPURCHASE COMPONENT INITIALIZATION FAILED");
			this.isPluginInicialized = false;
			restoreDelegate (PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
		
		else {
			// Overwrites the local list with the store's owned items, so offline checks match the
			// store. Unfulfilled consumables are then reported, which may call back into
			// enableFulfilledConsumable.
			PurchaseLocalStorage.savePurchaseList (ownedItems);
			winPurchaseManager.ReportUnfulfilledConsumables ();
			this.isPluginInicialized = true;
			restoreDelegate (PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			Debug.Log ("WINPURCHASE COMPONENT INITIALIZED");
		}
	}
	
	
	public static bool LoadComponentParameters()
	{
		System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(WinPurchaseManagerParams));
		{
			try
			{
				// If the PluginParams/WinPurchaseConfig text asset is absent, the as-cast yields
				// null and reading .bytes throws. The catch below then resets the parameters and
				// returns false.
				System.IO.Stream stream = new System.IO.MemoryStream((Resources.Load("PluginParams/WinPurchaseConfig", typeof(TextAsset)) as TextAsset).bytes);
				System.IO.StreamReader fs = new System.IO.StreamReader(stream);
				currentParameters = (WinPurchaseManagerParams)serializer.Deserialize(fs);
				stream.Dispose();
			}
			catch(Exception)
			{
				currentParameters = new WinPurchaseManagerParams();
				Debug.Log("No parameters file " + UnityEngine.Application.dataPath + "/Resources/PluginParams/WinPurchaseConfig.xml");
				return false;
			}
		}
		return true;
	}
}
