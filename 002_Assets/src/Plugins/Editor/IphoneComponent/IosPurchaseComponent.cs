/*
 * Static facade for in-app purchases driven by one-shot delegates. EnablePurchaseSystem loads
 * parameters and stores the completion delegate; StartPurchasingProduct and
 * StartRestoringPurchases store a result delegate, and IosPurchaseReceiver later turns an exact
 * string message into an enum result and invokes that delegate. The static entry points
 * dereference instance, so InicializePLuginComponent must run first. Parameters, a
 * server-validation flag and URL, come from an XML resource with defaults on failure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class IosPurchaseComponent : BaseComponentClass
{
	/// <summary>
	/// Serialized to IosPurchaseConfig.xml; the URL matters only when isNeedUseServerValidation is
	/// true.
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

	public enum ProductRequestResult
	{
		RequestSuccess,
		RequestFailed
	}

	public delegate void ProductRequestDelegate(ProductRequestResult requestResult);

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
	}

	/// <summary>
	/// Pending callbacks; IosPurchaseReceiver nulls the purchase and restore receivers after each
	/// message it handles.
	/// </summary>
	public static ProductRequestDelegate productRequestDelegate = null;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseResultReceiver = null;
	public static PluginConstants.PurchaseTransactionResultDelegate restoreResultReceiver = null;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver = null;

	public static IosPurchaseComponent instance = null;
	/// <summary>
	/// Starts with defaults so ValidateParameters can run before any load.
	/// </summary>
	public static AdditionaData componentParameters = new AdditionaData ();
	/// <summary>
	/// Product data keyed by product id.
	/// </summary>
	public static Dictionary<string, ProductData> productList = new Dictionary<string, ProductData>();

	public static int PLUGIN_VERSION_CODE = 1;

	/// <summary>
	/// Fails only when server validation is on and the URL is null or empty; e.g. flag true with an
	/// empty URL logs an error and returns false, while flag false passes whatever the URL is.
	/// </summary>
	public static bool ValidateParameters()
	{
		if(componentParameters.isNeedUseServerValidation == false)
		{
			return true;
		}

		if(string.IsNullOrEmpty(componentParameters.releaseVerificationUrl))
		{
			Debug.LogError("iOS purchase component parameters invalidate.");
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Returns true, but leaves isPluginInicialized false; that flag is what the static entry
	/// points check.
	/// </summary>
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;
		return true;
	}

	public static bool EnablePurchaseSystem(string[] existingPurchases, PluginConstants.PurchaseCompleteDelegate purchaseDelegate)
	{
		return instance.EnablePluginSystemInner(existingPurchases,purchaseDelegate);
	}

	/// <summary>
	/// LoadComponentParameters currently always returns true, so the first guard passes; a null
	/// delegate rejects the call before anything else changes.
	/// </summary>
	bool EnablePluginSystemInner(string[] existingPurchases, PluginConstants.PurchaseCompleteDelegate purchaseDelegate)
	{
		if(LoadComponentParameters() == false)
		{
			return false;
		}
		if(purchaseDelegate != null)
		{
			purchaseCompleteReceiver = purchaseDelegate;
		}
		else
		{
			Debug.Log("Error. Purchase delegatecan not be null");
			return false;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		return isPluginInicialized;
	}

	/// <summary>
	/// Forwards the purchase data string to the completion delegate; it is silently dropped when
	/// none is set.
	/// </summary>
	public void CompletedPurchaseReceiver(string purchaseData)
	{
		if(purchaseCompleteReceiver != null)
		{
			Debug.Log("Successful purchase " + purchaseData);
			purchaseCompleteReceiver(purchaseData);
		}
	}

	/// <summary>
	/// Each receiver is checked on its own, so one message can reach several of them.
	/// Product-request is cleared only on its two known strings, but the purchase and restore
	/// receivers are cleared after any message while set. E.g. with both pending,
	/// "RestoreCompleted" calls restore with TransactionSuccess, and the purchase receiver is
	/// nulled without being called.
	/// </summary>
	public void IosPurchaseReceiver(string messageFromJava)
	{
		Debug.Log("IosPurchaseReceiver: "+messageFromJava);
		if(productRequestDelegate != null)
		{
			if (messageFromJava == "ProductRequestSuccess")
			{
				productRequestDelegate(ProductRequestResult.RequestSuccess);
				productRequestDelegate = null;
			}
			else if (messageFromJava == "ProductRequestFailed")
			{
				productRequestDelegate(ProductRequestResult.RequestFailed);
				productRequestDelegate = null;
			}
		}
		if(purchaseResultReceiver != null)
		{
			if (messageFromJava == "PurchaseSuccessful")
			{
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			}
			else if (messageFromJava == "PurchaseError")
			{
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			}
			else if (messageFromJava == "PurchaseCanceled")
			{
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			}
			purchaseResultReceiver = null;
		}
		if(restoreResultReceiver != null)
		{
			if (messageFromJava == "RestoreCompleted")
			{
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			}
			else if (messageFromJava == "RestoreFailed")
			{
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			}
			else if (messageFromJava == "RestoreCanceled")
			{
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			}
			restoreResultReceiver = null;
		}
	}

	/// <summary>
	/// Returns false when not initialized or when the delegate is null; the delegate is not stored
	/// here.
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
			
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The delegate is stored before the platform check, so on platforms that return false it still
	/// stays pending until the next message arrives.
	/// </summary>
	public static bool StartPurchasingProduct(string productId, PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate, string purchaseVerificationString="")
	{
		Debug.Log("Try purchase Item " + productId);
		if(instance.IsPluginInicialized())
		{
			if(newPurchaseDelegate == null)
			{
				Debug.Log ("Purchase result delegate can not be null");
				return false;
			}
			purchaseResultReceiver = newPurchaseDelegate;
			if (Application.platform == RuntimePlatform.OSXEditor)
			{
				return true;
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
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

	/// <summary>
	/// Same pattern as StartPurchasingProduct, storing into restoreResultReceiver.
	/// </summary>
	public static bool StartRestoringPurchases(PluginConstants.PurchaseTransactionResultDelegate newRestoreDelegate)
	{
		Debug.Log("Try restore products");
		if(instance.IsPluginInicialized())
		{
			if(newRestoreDelegate == null)
			{
				Debug.Log ("Purchase result delegate can not be null");
				return false;
			}
			
			restoreResultReceiver = newRestoreDelegate;
			
			if (Application.platform == RuntimePlatform.OSXEditor)
			{
				return true;
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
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

	public static bool IsProductPurchased(string productId)
	{
		string result = "NotPurchased";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		// Any result other than "NotPurchased" counts as purchased.
		if(result == "NotPurchased")
		{
			return false;
		}
		return true;
	}

	public static string GetProductPurchaseDate(string productId)
	{
		string result = "NotPurchased";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		return result;
	}
	
	/// <summary>
	/// Serializes straight to the FileStream and then disposes it, which closes the file.
	/// </summary>
	public static bool SaveComponentParameters()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(AdditionaData));

		if (!Directory.Exists(Application.dataPath + "/Resources/PluginParams/"))
		{
			Directory.CreateDirectory(Application.dataPath + "/Resources/PluginParams/");
		}
		System.IO.Stream newStream = new FileStream(Application.dataPath + "/Resources/PluginParams/IosPurchaseConfig.xml", System.IO.FileMode.Create, System.IO.FileAccess.Write);
		xmlSerializer.Serialize (newStream, componentParameters);
		newStream.Dispose ();
		
		return true;
	}
	
	/// <summary>
	/// A missing resource gives null, so .bytes throws and defaults are used; the method always
	/// returns true.
	/// </summary>
	public static bool LoadComponentParameters()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(AdditionaData));
		try
		{
			Stream stream = new MemoryStream((Resources.Load("PluginParams/IosPurchaseConfig",typeof(TextAsset)) as TextAsset).bytes);
			StreamReader streamReader = new StreamReader(stream);
			componentParameters = (AdditionaData)xmlSerializer.Deserialize (streamReader);
			stream.Dispose ();
		}
		catch(Exception )
		{
			componentParameters = new AdditionaData ();
			Debug.Log ("No parameters file /Resources/PluginParams/IosPurchaseConfig.xml");
		}
		return true;
	}
	
	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
