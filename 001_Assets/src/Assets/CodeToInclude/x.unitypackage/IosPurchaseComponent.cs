/*
 * Holds the iOS purchase state, which is made of static result delegates, a product list and
 * server-validation settings, all reached through the single instance. Product-request, purchase
 * and restore results arrive as strings in IosPurchaseReceiver, which passes each one to the
 * delegate waiting for it. Completed purchases arrive in CompletedPurchaseReceiver and go to the
 * delegate registered by EnablePurchaseSystem. The settings are saved to and loaded from
 * IosPurchaseConfig.xml with XmlSerializer. The static methods dereference instance, so
 * InicializePLuginComponent must run first.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class IosPurchaseComponent : BaseComponentClass {
	
	public class ProductData
	{
		public string productId;
		
		public ProductData(string newProductId)
		{
			productId = newProductId;
		}
		
		public string productTitle
		{
			get 
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
				}
				return string.Empty;
			}
		}
		
		public string productDescription
		{
			get
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
				}
				return string.Empty;
			}
		}
		
		public string productPrice
		{
			get
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
				}
				return string.Empty;
			}
		}
		
		public string productCurrency
		{
			get
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
				}
				return string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Server-validation settings. ValidateParameters requires a URL only when validation is turned
	/// on.
	/// </summary>
	public class AdditionaData
	{
		public bool isNeedUseServerValidation;
		public string releaseVerificationUrl;
		
		public AdditionaData()
		{
			isNeedUseServerValidation = false;
			releaseVerificationUrl = string.Empty;
		}
	}
	
	public delegate void ProductRequestDelegate(ProductRequestResult requestResult);
	public enum ProductRequestResult
	{
		RequestSuccess,
		RequestFailed
	}
	
	public static ProductRequestDelegate productRequestDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseResultReceiver;
	public static PluginConstants.PurchaseTransactionResultDelegate restoreResultReceiver;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;
	public static Action<string> analytics_receiver = null;
	
	public static AdditionaData componentParameters = new AdditionaData();
	
	public static Dictionary<string, ProductData> productList = new Dictionary<string, ProductData>();
	
	public static IosPurchaseComponent instance;
	public static int PLUGIN_VERSION_CODE = 1;
	
	
	/// <summary>
	/// For example, validation turned on with an empty URL logs an error and returns false, while
	/// validation turned off returns true whatever the URL is.
	/// </summary>
	public static bool ValidateParameters()
	{
		if(componentParameters.isNeedUseServerValidation == false)
			return true;
		
		if(string.IsNullOrEmpty(componentParameters.releaseVerificationUrl))
		{
			Debug.LogError("iOS purchase component parameters invalidate.");
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Stores the instance and resets the flag, and returns true whatever the platform.
	/// </summary>
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;
		
		return true;
	}
	
	
	
	public static bool EnablePurchaseSystem(string[] existingPurchases, PluginConstants.PurchaseCompleteDelegate purchaseDelegate)
	{
		return instance.EnablePluginSystemInner(existingPurchases, purchaseDelegate);
	}
	
	/// <summary>
	/// Loads the parameters first, and that call returns true in every case, so this check passes.
	/// A null delegate logs an error and returns false, and any receiver registered earlier stays
	/// in place.
	/// </summary>
	private bool EnablePluginSystemInner(string[] existingPurchases, PluginConstants.PurchaseCompleteDelegate purchaseDelegate)
	{
		if(LoadComponentParameters() == false)
			return false;
		
		if(purchaseDelegate != null)
			purchaseCompleteReceiver = purchaseDelegate;
		else
		{
			Debug.Log("Error. Purchase delegatecan not be null");
			return false;
		}
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		return isPluginInicialized;
	}
	
	//Внутренний инструмент плагмна для уведомления программы о факте успешной покупки
	public void CompletedPurchaseReceiver(String purchaseData)
	{
		// Does nothing when no receiver has been registered.
		if(purchaseCompleteReceiver != null)
		{
			Debug.Log("Successful purchase "+purchaseData);
			purchaseCompleteReceiver(purchaseData);
		}
	}
	
	/*сообщение из ява-потока библиотеки */
	public void IosPurchaseReceiver(String messageFromJava)
	{
		Debug.Log("IosPurchaseReceiver: " + messageFromJava);
		// Each message is checked against all three pending kinds separately. The product-request
		// delegate is cleared only by a product-request message, so other messages leave it
		// pending.
		if(productRequestDelegate != null)
		{
			if(messageFromJava == "ProductRequestSuccess" )
			{
				productRequestDelegate(ProductRequestResult.RequestSuccess);
				productRequestDelegate = null;
			}
			else if(messageFromJava == "ProductRequestFailed" )
			{
				productRequestDelegate(ProductRequestResult.RequestFailed);
				productRequestDelegate = null;
			}
		}
		
		if(purchaseResultReceiver != null)
		{
			if(messageFromJava == "PurchaseSuccessful")
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			else if(messageFromJava == "PurchaseError")
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			else if(messageFromJava == "PurchaseCanceled")
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			
			// Cleared after any message that arrives while it is set, even one that did not match.
			// For example, "RestoreCompleted" arriving during a purchase drops the purchase
			// delegate without calling it.
			purchaseResultReceiver = null;
		}
		
		if(restoreResultReceiver != null)
		{
			if(messageFromJava == "RestoreCompleted")
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			else if(messageFromJava == "RestoreFailed")
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			else if(messageFromJava == "RestoreCanceled")
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			
			// Same rule as for purchases: any message arriving while a restore is pending clears
			// this receiver.
			restoreResultReceiver = null;
		}
	}
	
	public void UnityAnalyticsReceiver(String purchaseData)
	{
		if(analytics_receiver != null)
			analytics_receiver(purchaseData);
	}
	
	/// <summary>
	/// Returns false when the component is not initialized or the delegate is null, and returns
	/// true otherwise.
	/// </summary>
	public static bool StartProductRequestAsync(string[] productIdsForRequest, ProductRequestDelegate waitResponseDelegate)
	{
		if(instance.IsPluginInicialized())
		{
			if(waitResponseDelegate == null)
			{
				Debug.LogError("StartProductRequestAsync: Delegate can not be null");
				return false;
			}
			
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
			}
			
			
			return true;
		}
		
		return false;
	}
	
	public static bool StartPurchasingProduct(string productId, PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate, string purchaseVerificationString = ""){
		
		Debug.Log("Try purchase Item " + productId);
		if(instance.IsPluginInicialized())
		{
			if(newPurchaseDelegate == null)
			{
				Debug.Log("Purchase result delegate can not be null");
				return false;
			}
			// Stored before the platform check, so on platforms other than the OSX editor and
			// iPhone the method returns false while the delegate stays set.
			purchaseResultReceiver = newPurchaseDelegate;
			
			if(Application.platform == RuntimePlatform.OSXEditor)
			{
				return true;
			}
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return true;
			}
			
			return false;
		}
		else
		{
			Debug.Log("Ios purchase not inicialized");
			return false;
		}
	}
	
	public static bool StartRestoringPurchases(PluginConstants.PurchaseTransactionResultDelegate newRestoreDelegate)
	{
		Debug.Log("Try restore products");
		if(instance.IsPluginInicialized())
		{
			if(newRestoreDelegate == null)
			{
				Debug.Log("Purchase result delegate can not be null");
				return false;
			}
			// Like purchases, the restore delegate stays set even on the final false return.
			restoreResultReceiver = newRestoreDelegate;
			
			if(Application.platform == RuntimePlatform.OSXEditor)
			{
				return true;
			}
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return true;
			}
		
			return false;
		}
		else
		{
			Debug.Log("Ios purchase not inicialized");
			return false;
		}
	}
	
	
	public static void ConsumeNotEndedPurchases()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
	}
	
	public static bool IsProductPurchased(string productId)
	{
		// "NotPurchased" is a marker value, and the method reports a purchase only when obj holds
		// a different value.
		string obj = "NotPurchased";
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		if(obj == "NotPurchased")
			return false;
		
		return true;
	}
	
	public static string GetProductPurchaseDate(string productId)
	{
		string obj = "NotPurchased";
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		
		
		return obj;
	}
	
	/// <summary>
	/// Returns the caller's default unchanged.
	/// </summary>
	public static double getPriceUnit(string productId, double defaultPrice)
	{
		return defaultPrice;
	}
	
	/// <summary>
	/// Returns the caller's default currency unchanged, which is "USD" when none is given.
	/// </summary>
	public static string getCurrency(string productId, string defaultCurrency = "USD")
	{
		return defaultCurrency;
	}
	
	/// <summary>
	/// Creates the Resources/PluginParams folder under dataPath if it is missing. FileMode.Create
	/// replaces any existing config file.
	/// </summary>
	public static bool SaveComponentParameters()
	{
		XmlSerializer mSerializer = new XmlSerializer(typeof(AdditionaData));
		if(System.IO.Directory.Exists(Application.dataPath + "/Resources/PluginParams/") == false)
		{
			System.IO.Directory.CreateDirectory(Application.dataPath + "/Resources/PluginParams/");
		}
		Stream mWriter = new FileStream(Application.dataPath + "/Resources/PluginParams/IosPurchaseConfig.xml" , FileMode.Create, FileAccess.Write);
		mSerializer.Serialize(mWriter, componentParameters);
		mWriter.Dispose();
		return true;
	}
	
	public static bool LoadComponentParameters()
	{
		XmlSerializer mSerializer = new XmlSerializer(typeof(AdditionaData));
		try
		{
			// A missing resource makes the "as" cast yield null, and reading .bytes then throws.
			// The catch restores the default settings, which have validation turned off, so the
			// method returns true in every case.
			Stream mReader = new MemoryStream((Resources.Load("PluginParams/IosPurchaseConfig", typeof(TextAsset)) as TextAsset).bytes);
			StreamReader sr = new StreamReader(mReader);
			componentParameters = (AdditionaData)mSerializer.Deserialize(sr);
			mReader.Dispose();
		}
		catch (Exception)
		{
			componentParameters = new AdditionaData();
			Debug.Log("No parameters file /Resources/PluginParams/IosPurchaseConfig.xml");
		}
		return true;
	}
}
