/*
 * Wraps an Android Java purchase class behind static methods. The base loop's init only records
 * the instance and leaves it uninitialized. EnablePurchaseSystem must be called later to store the
 * callbacks and register the Java class, after which IsPurchaseExist and PurchaseItem call into
 * componentClass. Java reports outcomes as string messages to AmaoznPurchaseReciever on this
 * GameObject, and purchase data arrives through CompletedPurchaseReceiver.
 */
using UnityEngine;

public class AmazonInAppPurchaseComponent : BaseComponentClass {

	/// <summary>
	/// Set during init; every static method dereferences it, so they can only run after the plugin
	/// system has added this component.
	/// </summary>
	public static AmazonInAppPurchaseComponent instance;

	/// <summary>
	/// restoreDelegate and purchaseDelegate are one-shot and are cleared after they fire, while
	/// purchaseCompleteReceiver stays set for every purchase.
	/// </summary>
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;

	public static int PLUGIN_VERSION_CODE = 1;

	/// <summary>
	/// Always returns false; native registration happens in EnablePurchaseSystem instead.
	/// </summary>
	public override bool InicializePLuginComponent() {
		instance = this;
		this.isPluginInicialized = false;
		return this.isPluginInicialized;
	}

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,
		PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate) {
		// Once enabled, repeated calls return true and leave the stored delegates unchanged.
		if (AmazonInAppPurchaseComponent.instance.isPluginInicialized) {
			// Purchase system already enabled
			return true;
		}
		return instance.EnablePluginSystemInner(purchaseDelegate, purchaseRestoreDelegate);
	}

	private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,
		PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate) {
		// A null completion delegate rejects the call before anything is registered; the restore
		// delegate is optional.
		if (purchaseDelegate != null) {
			AmazonInAppPurchaseComponent.purchaseCompleteReceiver = purchaseDelegate;
		} else {
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		if (purchaseRestoreDelegate != null) {
			AmazonInAppPurchaseComponent.restoreDelegate = purchaseRestoreDelegate;
		}
		// On other platforms isPluginInicialized stays false, so enabling fails.
		if (Application.platform == RuntimePlatform.Android) {
			// The Java side is given this GameObject's name and the receiver method name, which
			// must match AmaoznPurchaseReciever exactly for messages to arrive.
			this.isPluginInicialized =
				pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", 
				                                       "com.dortador.pluginsystem.amazonpurchasecomponent.AmazonPurchaseClass", 
				                                       this.gameObject.name, 
				                                       "AmaoznPurchaseReciever",  
				                                       AmazonInAppPurchaseComponent.PLUGIN_VERSION_CODE);
			if (this.isPluginInicialized) {
				this.componentClass = new AndroidJavaClass("com.dortador.pluginsystem.amazonpurchasecomponent.AmazonPurchaseClass");
			}
		}
		return this.isPluginInicialized;
	}

	public void CompletedPurchaseReceiver(string purchaseData) {
		if (purchaseCompleteReceiver != null) {
			if (PluginParameters.pluginParameters.isDebugBuild) {
				Debug.Log("Successful purchase " + purchaseData);
			}
			purchaseCompleteReceiver(purchaseData);
		}
	}

	// Java plugin obejct send message by this function
	public void AmaoznPurchaseReciever(string messageFromJava) {
		if (PluginParameters.pluginParameters.isDebugBuild) {
			Debug.Log("Message from Plasma purchase component " + messageFromJava);
		}
		// Restore is handled before the pending-purchase check, so a restore is still reported
		// when no purchase is waiting.
		if (AmazonInAppPurchaseComponent.restoreDelegate != null && messageFromJava == "RestoreComplete") {
			AmazonInAppPurchaseComponent.restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			AmazonInAppPurchaseComponent.restoreDelegate = null;
		}
		if (AmazonInAppPurchaseComponent.purchaseDelegate == null) {
			return;
		}
		// Any other message leaves purchaseDelegate set for a later result.
		if (messageFromJava == "PurchaseComplete") {
			AmazonInAppPurchaseComponent.purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			AmazonInAppPurchaseComponent.purchaseDelegate = null;
		} else if (messageFromJava == "PurchaseError") {
			AmazonInAppPurchaseComponent.purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			AmazonInAppPurchaseComponent.purchaseDelegate = null;
		}

	}

	/// <summary>
	/// Returns false when uninitialized or off Android; the first case also logs a warning.
	/// </summary>
	public static bool IsPurchaseExist(string purchaseBundleId) {
		if (AmazonInAppPurchaseComponent.instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android) {	
			return AmazonInAppPurchaseComponent.instance.componentClass
				.CallStatic<bool>("plugin_isItemPurchased", purchaseBundleId);
		} else {
			return false;
		}
	}

	public static bool PurchaseItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate) {
		if (AmazonInAppPurchaseComponent.instance.IsPluginInicialized()) {
			if (newDelegate == null) {
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return false;
			}
			// The delegate is stored before the platform check, so off Android it stays set even
			// though false is returned.
			purchaseDelegate = newDelegate;
			if (Application.platform == RuntimePlatform.Android) {	
				return AmazonInAppPurchaseComponent.instance.componentClass
					.CallStatic<bool>("plugin_purchaseItem", purchaseBundleId);
			}
		} 
		return false;
	}

	void Awake() {
	
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
