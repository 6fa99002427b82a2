/*
 * Wraps an Android Java store class behind static calls. EnablePurchaseSystem stores the purchase
 * and restore callbacks and asks the shared plugin class to register the Java class with this
 * object's name and the TStoreReceiver method. After that succeeds, purchase, ownership, restore
 * and consume requests go through componentClass. Results return as strings to TStoreReceiver,
 * which calls the waiting delegate and then clears it. The static methods dereference instance, so
 * InicializePLuginComponent must run first.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TStoreComponent : BaseComponentClass {

	public static TStoreComponent instance;
	
	public override bool InicializePLuginComponent()
	{
		instance = this;
		// Only sets instance here; the component counts as initialized only after
		// EnablePluginSystemInner gets true from the Java side.
		isPluginInicialized = false;
		return isPluginInicialized;
	}
	
	public static  int						PLUGIN_VERSION_CODE = 1;
	
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;
	
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;
	
	private string[] tstoreProducts;
	
	public static bool EnablePurchaseSystem( 	string[] existingProducts, 
											PluginConstants.PurchaseCompleteDelegate purchaseDelegate, 
											PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{	
		// A repeat call after success returns true at once, without replacing the delegates or the
		// product list.
		if(instance.isPluginInicialized){
			return true;
		}
		
		return instance.EnablePluginSystemInner(existingProducts,purchaseDelegate,purchaseRestoreDelegate);
	}
	
	private bool EnablePluginSystemInner ( 	string[] existingProducts	, 
											PluginConstants.PurchaseCompleteDelegate purchaseDelegate, 
											PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		// A null completion delegate makes the call return false before any Java call is made.
		if(purchaseDelegate != null){
			purchaseCompleteReceiver = purchaseDelegate;
		}
		else{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		if(purchaseRestoreDelegate != null){
			restoreDelegate = purchaseRestoreDelegate;
		}
		
		// On other platforms isPluginInicialized keeps its earlier value, which is false after
		// InicializePLuginComponent, so the call returns false.
		if(Application.platform == RuntimePlatform.Android){
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent",
																		"com.dortador.pluginsystem.tstorecomponent.TStoreComponentClass",
																		gameObject.name,
																		"TStoreReceiver",
																		PLUGIN_VERSION_CODE);
			if(isPluginInicialized == true){
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.tstorecomponent.TStoreComponentClass");
				// These products are the list that the ComponentInitialized message later asks
				// Java to restore.
				tstoreProducts = existingProducts;
				restoreDelegate = purchaseRestoreDelegate;
			}
		}
		
		return isPluginInicialized;
	}
	/// <summary>
	/// Hands the raw purchase string to the completion delegate; unlike the other delegates, this
	/// one is kept for later purchases.
	/// </summary>
	public void CompletedPurchaseReceiver(string purchaseData){
		if(purchaseCompleteReceiver != null){			
			Debug.Log("Successful purchase " + purchaseData);
			purchaseCompleteReceiver(purchaseData);
		}
	}
	 public void TStoreReceiver (string messageFromJava){
		Debug.Log("Message from push component " +messageFromJava);
		// Restore results are used only while a restore delegate is set, and that delegate is
		// cleared after one result.
		if(restoreDelegate != null){
			
			if(messageFromJava == "RestoreComplete"){
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				restoreDelegate = null;
			}
			else if(messageFromJava == "RestoreFailed"){
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				restoreDelegate = null;
			}
		}
		// purchaseDelegate is set by StartPurchaseItem and cleared after it receives one result.
		if(messageFromJava == "PurchaseComplete"){
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			purchaseDelegate = null;
		}
		else if(messageFromJava == "PurchaseError"){
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);			
			purchaseDelegate = null;
		}
		// With products {"a","b"} saved at enable time, both ids are passed to
		// plugin_startRestoringProducts, and the current restoreDelegate is kept.
		if(messageFromJava == "ComponentInitialized"){
			StartRestoringItems( tstoreProducts,restoreDelegate);
		}
	 }
	 
	public static  bool StartPurchaseItem ( string productId,
											PluginConstants.PurchaseTransactionResultDelegate newDelegate	)
	{
		// Returns false when the component is not initialized, the delegate is null, or the
		// platform is not Android; otherwise it returns the Java result.
		if(instance.IsPluginInicialized()){
			if(newDelegate == null){
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return false;
			}
			purchaseDelegate = newDelegate;
			
			if(Application.platform == RuntimePlatform.Android){																					
				return instance.componentClass.CallStatic<bool>("plugin_purchaseItem",productId,PluginParameters.pluginParameters.isDebugBuild);
			}
		}
		return false;
	}
	
	public static  bool IsPurchaseExist(string productId)
	{
		if(instance.IsPluginInicialized()){
			if(Application.platform == RuntimePlatform.Android){																					
				return instance.componentClass.CallStatic<bool>("plugin_isItemPurchased",productId);
			}
		}
		return false;
	}
	
	public static  bool StartRestoringItems(string[] productsId, PluginConstants.PurchaseTransactionResultDelegate restDelegate = null)
	{
		if(instance.IsPluginInicialized()){
			// The default argument is null, so a call without a delegate clears any earlier one.
			restoreDelegate = restDelegate;
			if(Application.platform == RuntimePlatform.Android){																					
				return instance.componentClass.CallStatic<bool>("plugin_startRestoringProducts",PluginParameters.pluginParameters.isDebugBuild,productsId);
			}
		}
		return false;
	}

	public static  bool StartConsumingProduct(string productId) {
		if(instance.IsPluginInicialized()){
			if(Application.platform == RuntimePlatform.Android){																					
				return instance.componentClass.CallStatic<bool>("plugin_consumeProduct",productId);
			}
		}
		return false;
	}

	
	
	void Awake(){
		
	}

	void Start () {

	}
	
	void Update () {
	
	}
}
