/*
 * Runs in-app purchases through an Android Java store component. InicializePLuginComponent only
 * stores the instance. EnablePurchaseSystem records the known purchase IDs and the delegates, then
 * asks the Java side to initialize. The Java side answers with string messages to
 * YandexPurchaseReciever, where "InitSuccess" creates componentClass and queries the inventory
 * using Purchases. After that, the Purchase methods start purchases whose outcome comes back as
 * another message routed to purchaseDelegate. While uninitialized, IsPurchaseExist and getPrice
 * fall back to local data.
 */
using UnityEngine;

public class YandexStoreComponent : BaseComponentClass 
{
	public static int PLUGIN_VERSION_CODE = 1;
	public static YandexStoreComponent instance;
	
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate = null;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate = null;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver = null;
	
	/// <summary>
	/// Sent to Java in plugin_QueryInventory. Replaced on every EnablePurchaseSystem call, even
	/// when the component is already initialized.
	/// </summary>
	public static string[] Purchases = null;

	#region TYPES
	public enum PurchaseStartingResult
	{
		Error,
		AlreadyPurchased,
		PurchaseStarted,
		/// <summary>
		/// Failed is an alias of Error with the same value 0, so an int of 0 from Java reads as
		/// both.
		/// </summary>
		Failed = Error
	}
	#endregion
	
	public override bool InicializePLuginComponent ()
	{
		instance = this;
		this.isPluginInicialized = false;
		return this.isPluginInicialized;
	}
	
	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate, string[] existingPurchases)
	{
		Purchases = existingPurchases;
		// instance is used without a null check. Once initialized, later calls only update
		// Purchases, and the delegates passed in are not stored.
		if (instance.isPluginInicialized)
			return true;
		return instance.EnablePluginSystemInner (purchaseDelegate, purchaseRestoreDelegate);
	}
	
	bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		if(purchaseDelegate!=null)
		{
			YandexStoreComponent.purchaseCompleteReceiver = purchaseDelegate;
		}
		else
		{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		
		if(purchaseRestoreDelegate!=null)
		{
			YandexStoreComponent.restoreDelegate = purchaseRestoreDelegate;
		}
		
		
		// The return value of plugin_inicializeComponent is discarded and the method returns true.
		// Readiness comes only with the "InitSuccess" message, and a null restore delegate keeps
		// the previous one.
		pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", 
		                                        "com.dortador.pluginsystem.yandexstore_component.YandexStoreComponent",
		                                        gameObject.name, 
		                                        "YandexPurchaseReciever",
		                                        YandexStoreComponent.PLUGIN_VERSION_CODE);
		
		return true;
	}
	
	public void CompletedPurchaseReceiver(string purchaseData)
	{
		//обработка данных заказа и выдача предмета
		if(purchaseCompleteReceiver!=null)
		{
			// Debug builds log the raw purchase data before forwarding it unchanged to
			// purchaseCompleteReceiver.
			if(PluginParameters.pluginParameters.isDebugBuild)
				Debug.Log("Successful purchase " + purchaseData);
			purchaseCompleteReceiver(purchaseData);
		}
	}
	
	public void YandexPurchaseReciever(string messageFromJava)
	{
		if(PluginParameters.pluginParameters.isDebugBuild)
			Debug.Log("Message from YANDEX purchase component " + messageFromJava);
		
		// The restore delegate fires once: after the first restore result it is cleared, and later
		// restore messages are ignored until a new delegate is set.
		if(restoreDelegate!=null)
		{
			if(messageFromJava == "RestoreComplete")
			{
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				restoreDelegate = null;
			}
				
			
			else
				if(messageFromJava == "RestoreFailed")
				{
					restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					restoreDelegate = null;
				}
		}
		
		
		// purchaseDelegate also fires once: each outcome message calls it and clears it, so a
		// Purchase call must have set it before the outcome arrives.
		if(messageFromJava == "PurchaseComplete")
		{
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			purchaseDelegate = null;
		}
			
		else
			if(messageFromJava == "PurchaseCanceled")
			{
				purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
				purchaseDelegate = null;
			}
				
			else 
				if(messageFromJava == "PurchaseFailed") 
				{
					purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					purchaseDelegate = null;
				}
			
				else
					if(messageFromJava == "InitFailed")
					{
						// An init failure only clears the flag. No delegate is told about it.
						this.isPluginInicialized = false;
					} 
			
				else
					if (messageFromJava == "InitSuccess")
					{
						this.isPluginInicialized = true;
						
						string skuDetails = string.Empty;
						
						// componentClass exists only from this point, so every method that calls
						// it needs "InitSuccess" to have arrived. The inventory query sends an
						// empty skuDetails and the Purchases array.
						this.componentClass = new AndroidJavaClass("com.dortador.pluginsystem.yandexstore_component.YandexStoreComponent");
						
						this.componentClass.CallStatic<bool> ("plugin_QueryInventory", skuDetails, Purchases);
					}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void Awake()
	{
	}
	
	
	#region public functions
	/// <summary>
	/// Returns Error when the component is uninitialized, when no delegate is given or when not on
	/// Android. Otherwise it returns the Java int cast to the enum: 0 is Error, 1 AlreadyPurchased,
	/// 2 PurchaseStarted. The delegate is stored before the Java call.
	/// </summary>
	public static PurchaseStartingResult PurchaseNonConsumableItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false)
	{
		if (instance.IsPluginInicialized ()) 
		{
			if (newDelegate == null) {
				Debug.LogWarning ("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.Error;
			} else
				purchaseDelegate = newDelegate;
			
			if (Application.platform == RuntimePlatform.Android) {
				return (PurchaseStartingResult)instance.componentClass.CallStatic<int> ("plugin_purchaseNonConcumableItem", purchaseBundleId, isNeedUseVerify);
			}
		}
		return PurchaseStartingResult.Error;
	}
	
	public static PurchaseStartingResult PurchaseConsumableItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false)
	{
		if (instance.IsPluginInicialized ()) 
		{
			if (newDelegate == null) {
				Debug.LogWarning ("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.Error;
			}
			else
				purchaseDelegate = newDelegate;
			
			if (Application.platform == RuntimePlatform.Android) 
			{
				return (PurchaseStartingResult)instance.componentClass.CallStatic<int> ("plugin_purchaseConsumableItem", purchaseBundleId, isNeedUseVerify);
			}
		}
		return PurchaseStartingResult.Error;
	}
	#endregion public functions
	
	public static bool IsPurchaseExist(string purchaseBundleId)
	{
		if (instance.IsPluginInicialized ())
			return instance.componentClass.CallStatic<bool> ("plugin_isPurchaseExist", purchaseBundleId);
		else
			return BaseFunctions.GetStringFromPreferences ("PurchasedItemsID", "none").IndexOf (purchaseBundleId)>-1;
	}
	
	public static void ConsumeNotEndedPurchase(string purchaseBundleId) // old function
	{
		if (instance.IsPluginInicialized ()) 
		{
			if (Application.platform == RuntimePlatform.Android) 
			{
				instance.componentClass.CallStatic<bool> ("plugin_consumeNotEndedPurchase", purchaseBundleId);
			}
		}
	}

	public static void ConsumePurchaseByID(string ProductID)
	{
		// Does no initialization check and uses componentClass directly.
		instance.componentClass.CallStatic<bool> ("plugin_consumePurchaseByID", ProductID);
	}
	
	public static string getPrice (string productId, string defaultPrice)
	{
		// Returns defaultPrice until the store has initialized.
		if (instance != null && instance.IsPluginInicialized ())
			return instance.componentClass.CallStatic<string> ("plugin_getPrice", productId, defaultPrice);	
		else
			return defaultPrice;
	}
}
