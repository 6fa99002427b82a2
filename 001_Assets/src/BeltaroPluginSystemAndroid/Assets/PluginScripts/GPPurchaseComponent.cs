using UnityEngine;

#if UNITY_WP8 && !UNITY_EDITOR
using WinPluginSystemComponentClass;
#endif


public class GPPurchaseComponent : BaseComponentClass
{
	public static GPPurchaseComponent instance=null;
	public static int PLUGIN_VERSION_CODE=1;

	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate=null;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate=null;

	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver=null;

	public static string[] purchases_list=null;
	
	public static System.Action<string> analytics_receiver=null;
	
	public enum PurchaseStartingResult{Error=0,AlreadyPurchased=1,PurchaseStarted=2,Failed=Error}
	
	public override bool InicializePLuginComponent()
	{
		instance=this;
		isPluginInicialized=false;
		return isPluginInicialized;
	}
	
	//COMPONENT FUNCTIONS  ***********
	
	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate,string[] existingPurchases)
	{
		purchases_list=existingPurchases;
		if(instance!=null)
		{
			if(instance.isPluginInicialized)
				return true;

			return instance.EnablePluginSystemInner(purchaseDelegate,purchaseRestoreDelegate);
		}
		return false;
	}

	private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		if(purchaseDelegate==null)
		{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		else purchaseCompleteReceiver=purchaseDelegate;
		if(purchaseRestoreDelegate!=null)
			restoreDelegate=purchaseRestoreDelegate;
		
		pluginSystemMainClass.CallStatic<bool>(PluginConstants.PLUGIN_INICIALIZE__COMPONENT_NAME,"com.dortador.pluginsystem.gp_in_app_billing_component.GooglePurchaseComponent",gameObject.name,"GooglePurchaseReciever",PLUGIN_VERSION_CODE);
		return true;
	}

	public void CompletedPurchaseReceiver(string purchaseData)
	{
		if(purchaseCompleteReceiver!=null)
		{
			if(PluginParameters.pluginParameters.isDebugBuild)
				Debug.Log("Successful purchase "+purchaseData);
			purchaseCompleteReceiver(purchaseData);
		}
	}
	//BASE FUNCTIONS *****************
	public void GooglePurchaseReciever(string messageFromJava)
	{

		if(PluginParameters.pluginParameters.isDebugBuild)
				Debug.Log("Message from GP purchase component "+messageFromJava);

		if(restoreDelegate!=null)
		{
			//restore profile transactions
			if(messageFromJava=="RestoreComplete")
			{
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				restoreDelegate=null;
			}
			else if(messageFromJava=="RestoreFailed")
			{
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				restoreDelegate=null;
			}
		}
		if(messageFromJava=="PurchaseComplete")
		{
			if(purchaseDelegate!=null)
				purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			purchaseDelegate=null;
		}
		else if(messageFromJava=="PurchaseCanceled")
		{
			if(purchaseDelegate!=null)
				purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			purchaseDelegate=null;
		}
		else if(messageFromJava=="PurchaseFailed")
		{
			if(purchaseDelegate!=null)
				purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			purchaseDelegate=null;
		}
		else if(messageFromJava=="InitFailed")
		{
			isPluginInicialized=false;
		}
		else if(messageFromJava=="InitSuccess")
		{
			isPluginInicialized=true;

			string publicKey=string.Empty;
			componentClass = new AndroidJavaClass("com.dortador.pluginsystem.gp_in_app_billing_component.GooglePurchaseComponent");
			componentClass.CallStatic<bool>("plugin_QueryInventory", new object[]{publicKey,purchases_list} );
		}else if(messageFromJava.StartsWith("UnityAnalyticsData"))
		{
			try
			{
				string trData=messageFromJava.Replace("UnityAnalyticsData:",string.Empty);

				if(analytics_receiver!=null)
					analytics_receiver(trData);

			}catch(System.Exception e)
			{
				Debug.Log("FAILED TO SEND UnityAnalytics Transaction!");
				Debug.Log(e.Message);
			}
		}
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	   

	}
	void Awake () {
	   
	}

	public static PurchaseStartingResult PurchaseNonConsumableItem(string purchaseBundleId,PluginConstants.PurchaseTransactionResultDelegate newDelegate,bool isNeedUseVerify=false,string additionalVerifyData="")
	{
		if(instance!=null && instance.IsPluginInicialized())
		{
			if(newDelegate==null)
			{
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.Error;
			}
			purchaseDelegate=newDelegate;
			if(Application.platform==RuntimePlatform.Android)
			{
				return (PurchaseStartingResult)instance.componentClass.CallStatic<int>("plugin_purchaseNonConcumableItem", new object[]{purchaseBundleId,isNeedUseVerify,additionalVerifyData});
			}
		}else Debug.Log("Tried call PurchaseNonConsumableItem but GPPurchaseComponent not initialized");
		return PurchaseStartingResult.Error;
	}
	public static PurchaseStartingResult PurchaseConsumableItem(string purchaseBundleId,PluginConstants.PurchaseTransactionResultDelegate newDelegate,bool isNeedUseVerify=false,string additionalVerifyData="")
	{
		if(instance!=null && instance.IsPluginInicialized())
		{
			if(newDelegate==null)
			{
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.Error;
			}
			purchaseDelegate=newDelegate;
			if(Application.platform==RuntimePlatform.Android)
			{
				return (PurchaseStartingResult)instance.componentClass.CallStatic<int>("plugin_purchaseConsumableItem", new object[]{purchaseBundleId,isNeedUseVerify,additionalVerifyData});
			}
		}else Debug.Log("Tried call PurchaseConsumableItem but GPPurchaseComponent not initialized");
		return PurchaseStartingResult.Error;
	}
	public static bool IsPurchaseExist(string purchaseBundleId)
	{
		if(instance!=null && instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
				return instance.componentClass.CallStatic<bool>("plugin_isPurchaseExist", new object[]{purchaseBundleId});
		}
		return (BaseFunctions.GetStringFromPreferences("PurchasedItemsID","none").IndexOf(purchaseBundleId) > -1);
	}
	public static void ConsumeNotEndedPurchase(string purchaseBundleId)
	{
		if(instance!=null && instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
				instance.componentClass.CallStatic<bool>("plugin_consumeNotEndedPurchase", new object[]{purchaseBundleId});
		}
		else Debug.Log("Tried call ConsumeNotEndedPurchase but GPPurchaseComponent not initialized");
	}
	public static string getPrice(string productId,string defaultPrice)
	{
		if(instance!=null && instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
				return instance.componentClass.CallStatic<string>("plugin_getPrice", new object[]{productId,defaultPrice});
			else
				return defaultPrice;
		}
		return defaultPrice;
	}
	public static double getPriceUnit(string productId,double defaultPrice)
	{
		if(instance!=null && instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
				return instance.componentClass.CallStatic<double>("plugin_getPriceUnit", new object[]{productId,defaultPrice});
			else
				return defaultPrice;
		}
		return defaultPrice;
	}
	public static string getCurrency(string productId,string defaultCurrency="USD")
	{
		if(instance!=null && instance.IsPluginInicialized())
		{
			if(Application.platform==RuntimePlatform.Android)
				return instance.componentClass.CallStatic<string>("plugin_getCurrency", new object[]{productId,defaultCurrency});
			else
				return defaultCurrency;
		}
		return defaultCurrency;
	}
}
