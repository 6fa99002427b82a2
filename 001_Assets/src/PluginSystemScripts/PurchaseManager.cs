/*
 * Routes in-app purchase calls to one store component, chosen by the runtime platform and by
 * PluginParameters.pluginParameters.usedStoreName. InicializePurchaseSystem must run first. It
 * stores the known purchases and sets isSystemInicialized, either from the component's return
 * value or later inside a completion callback for stores that start asynchronously, with
 * isInitialisationProcess true in the meantime. The four purchase-starting methods check network
 * availability and isSystemInicialized, then start the store purchase. When a start fails at once,
 * they report TransactionFailed through the same delegate the store would call later.
 * IsProductAlreadyPurchased and getPrice dispatch by store the same way, and getPrice falls back
 * to the caller's default.
 */
using System;
using System.Globalization;
using static PluginConstants;
using UnityEngine;

public class PurchaseManager
{
	/// <summary>
	/// StartPurchaseSubscription writes the started value into preferences; completed is not
	/// written anywhere in this class.
	/// </summary>
	public enum subscriptionPurchaseStatus
	{
		started,
		completed
	}

	/// <summary>
	/// Gate for every purchase-starting method. For stores that initialise through a callback it
	/// stays false until that callback runs, so a purchase attempted before then fails immediately.
	/// </summary>
	public static bool isSystemInicialized = false;
	/// <summary>
	/// True while an asynchronous store initialisation is pending. In the Windows player branch it
	/// also stops a second call from starting another EnablePurchaseSystem while the first is still
	/// running.
	/// </summary>
	public static bool isInitialisationProcess = false;

	/// <summary>
	/// Replaced wholesale by the array passed to each InicializePurchaseSystem call.
	/// </summary>
	public static string[] allPurchases = new string[]{};

	public PurchaseManager()
	{

	}

	/// <summary>
	/// Returns the flag as it stands when the method exits. For GooglePlay, SamsungStore,
	/// YandexStore, NokiaXStore and the Windows player, the flag is set later in a callback, so a
	/// first call returns false and the real outcome arrives through purchaseRestoreDelegate. Those
	/// callbacks invoke purchaseRestoreDelegate directly, so callers using these stores need to
	/// pass one.
	/// </summary>
	public static bool InicializePurchaseSystem(string[] existingPurchases, PurchaseCompleteDelegate purchaseDelegate, PurchaseTransactionResultDelegate purchaseRestoreDelegate, PurchaseCompleteDelegate refundDelegate = null)
	{
		Debug.Log("platform: " + Application.platform + ";  store: " + PluginParameters.pluginParameters.usedStoreName);
		// Assigned before the platform dispatch, so the list is kept even when initialisation then
		// fails.
		allPurchases = existingPurchases;

		if (PluginParameters.pluginParameters == null)
		{
			Debug.LogWarning("You try inicialize purchase system before initializin PluginSystem. Purchase system must be initialize on Start method.");
			PluginParameters.pluginParameters.LoadParameters(false);
		}

		// On iOS, restoring starts only when enabling succeeded and a restore delegate was given.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			isSystemInicialized = IosPurchaseComponent.EnablePurchaseSystem(existingPurchases, purchaseDelegate);

			if (isSystemInicialized && purchaseRestoreDelegate != null)
			{
				IosPurchaseComponent.StartRestoringPurchases(purchaseRestoreDelegate);
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.GooglePlay)
			{
				// Set before the call so the pending state is visible until the callback clears
				// it. This callback marks the system initialised whatever result it receives, and
				// the Samsung, Yandex and NokiaX callbacks do the same.
				isInitialisationProcess = true;
				GPPurchaseComponent.EnablePurchaseSystem(purchaseDelegate, (PurchaseTransactionResult purchaseResult) =>
				{
					Debug.Log("GooglePlay Purchase System initialized, restoring purchases...");
					isSystemInicialized = true;
					isInitialisationProcess = false;
					purchaseRestoreDelegate(purchaseResult);//restore purchase process
				}, existingPurchases);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.AmazonStore)
			{
				// Amazon and TStore report their result synchronously, so the return value is
				// final.
				isSystemInicialized = AmazonInAppPurchaseComponent.EnablePurchaseSystem(purchaseDelegate, purchaseRestoreDelegate);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.SamsungStore)
			{
				isInitialisationProcess = true;
				PlasmaComponent.EnablePurchaseSystem(purchaseDelegate, (PurchaseTransactionResult restoreResult) =>
				{
					Debug.Log("Samsung Purchase System initialized, restoring purchases...");
					isSystemInicialized = true;
					isInitialisationProcess = false;
					purchaseRestoreDelegate(restoreResult);//restore purchase process
				}, existingPurchases);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.TStore)
			{
				isSystemInicialized = TStoreComponent.EnablePurchaseSystem(existingPurchases, purchaseDelegate, purchaseRestoreDelegate);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.YandexStore)
			{
				isInitialisationProcess = true;
				YandexStoreComponent.EnablePurchaseSystem(purchaseDelegate, (PurchaseTransactionResult purchaseResult) =>
				{
					Debug.Log("YandexStore Purchase System initialized, restoring purchases...");
					isSystemInicialized = true;
					isInitialisationProcess = false;
					purchaseRestoreDelegate(purchaseResult);//restore purchase process
				}, existingPurchases);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.NokiaXStore)
			{
				isInitialisationProcess = true;
				Debug.Log("Enabling NokiaXPurchaseSystem");
				NokiaXStore.EnablePurchaseSystem(purchaseDelegate, (PurchaseTransactionResult restoreResult) =>
				{
					Debug.Log("NokiaXStore Purchase System initialized, restoring purchases...");
					isSystemInicialized = true;
					isInitialisationProcess = false;
					purchaseRestoreDelegate(restoreResult);//restore purchase process
				}, existingPurchases);
			}
			else
			{
				// Any other Android store leaves the system uninitialised, so every purchase call
				// reports TransactionFailed at the gate.
				isSystemInicialized = false;
			}
		}
		else if (BaseComponentClass.isWindows)
		{
			// In the editor no store is contacted; the flag is set so that purchase calls pass the
			// gate.
			if (Application.isEditor)
			{
				isSystemInicialized = true;
			}
			else
			{
				// A repeat call while initialisation is pending starts nothing and returns the
				// current flag.
				if (!isInitialisationProcess)
				{
					isInitialisationProcess = true;
					WinPurchaseComponent.EnablePurchaseSystem(purchaseDelegate, (PurchaseTransactionResult restoreResult) =>
					{
						isInitialisationProcess = false;
						// Unlike the Android callbacks, only TransactionSuccess marks the system
						// initialised here.
						if (restoreResult == PurchaseTransactionResult.TransactionSuccess)
						{
							isSystemInicialized = true;
						}
						else
						{
							isSystemInicialized = false;
						}
						purchaseRestoreDelegate(restoreResult);
					});
				}
			}
		}
		else if (BaseComponentClass.isWeb)
		{
			// Web stores need no setup here; the store-specific work happens per purchase in
			// StartPurchaseProduct.
			isSystemInicialized = true;
		}
		else if (Application.isEditor)
		{
			// Set to true first, so the method returns true before VK or Moymir answer; their
			// callbacks may later overwrite it with their own result.
			isSystemInicialized = true;

			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.VKPayments)
			{
				VKComponent.purchaseDelegate = purchaseDelegate;

				VKComponent.PurchaseInicialize((bool result) =>
				{
					isSystemInicialized = result;
					Debug.Log("VK Purr system initialized: " + isSystemInicialized);
				});
			}

			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.MoymirPayments)
			{
				MoymirPurchaseComponent.purchaseDelegate = purchaseDelegate;
				MoymirPurchaseComponent.Inicialize((bool result) =>
					{
						isSystemInicialized = result;
						Debug.Log("Moymir Purr system initialized: " + isSystemInicialized);
					});
			}

		}
		else //udefined platform
		{
			isSystemInicialized = false;
		}

		return isSystemInicialized;
	}

	/// <summary>
	/// Works through WinPurchaseComponent on every platform. The preferences entry is keyed by
	/// product and user, so product "gold" for user "42" gives the key "gold:42". Its value is the
	/// start time, ";" and "started". It is written before the purchase starts, so it remains even
	/// if the start fails.
	/// </summary>
	public static void StartPurchaseSubscription(string userIdInSocialNetwork, string productId, PurchaseTransactionResultDelegate subscriptPurchaseResult)
	{
		if (!BaseFunctions.IsNetworkAvailable() || !isSystemInicialized)
		{
			subscriptPurchaseResult(PurchaseTransactionResult.TransactionFailed);
			return;
		}

		// The invariant culture keeps the stored time format independent of the device locale.
		BaseFunctions.SetStringToPreferences(productId + ":" + userIdInSocialNetwork, DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + ";" + PurchaseManager.subscriptionPurchaseStatus.started.ToString());

		if (!WinPurchaseComponent.StartPurchaseProduct(productId, subscriptPurchaseResult, true, false, "none"))
		{
			subscriptPurchaseResult(PurchaseTransactionResult.TransactionFailed);
			return;
		}
	}

	/// <summary>
	/// Passes additionalVerifyData on to the store component where the platform supports it. Other
	/// platforms fall back to StartPurchaseProduct, which drops that data and checks the gate
	/// again. Android stores other than GooglePlay and SamsungStore start nothing here and the
	/// delegate is not called.
	/// </summary>
	public static void StartPurchaseProductWithVerify(string productId, PurchaseTransactionResultDelegate newPurchaseDelegate, bool isItemConsumable = false, string additionalVerifyData = "")
	{
		if (!BaseFunctions.IsNetworkAvailable() || !isSystemInicialized)
		{
			newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
			return;
		}

		//for ios 
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (!IosPurchaseComponent.StartPurchasingProduct(productId, newPurchaseDelegate, additionalVerifyData))
			{
				newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.GooglePlay)
			{
				if (isItemConsumable)
				{
					if (GPPurchaseComponent.PurchaseConsumableItem(productId, newPurchaseDelegate, true, additionalVerifyData) == GPPurchaseComponent.PurchaseStartingResult.Failed)
					{
						newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
					}
				}
				else
				{
					GPPurchaseComponent.PurchaseStartingResult purchaseResult = GPPurchaseComponent.PurchaseNonConsumableItem(productId, newPurchaseDelegate, true, additionalVerifyData);

					// An item already owned counts as a successful purchase.
					// purchaseCompleteReceiver is given the id first, as a finished purchase
					// would, and then the caller gets TransactionSuccess.
					if (purchaseResult == GPPurchaseComponent.PurchaseStartingResult.AlreadyPurchased)
					{
						GPPurchaseComponent.purchaseCompleteReceiver(productId);
						newPurchaseDelegate(PurchaseTransactionResult.TransactionSuccess);
					}
					else if (purchaseResult == GPPurchaseComponent.PurchaseStartingResult.Failed)
					{
						newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
					}
				}
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.SamsungStore)
			{
				PlasmaComponent.PurchaseItem(productId, newPurchaseDelegate, additionalVerifyData);
			}
		}
		else if (BaseComponentClass.isWindows)
		{
			if (!WinPurchaseComponent.StartPurchaseProduct(productId, newPurchaseDelegate, isItemConsumable, true, additionalVerifyData))
			{
				newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
			}
		}
		else
		{
			StartPurchaseProduct(productId, newPurchaseDelegate, isItemConsumable);
		}
	}

	/// <summary>
	/// The order of the branches matters. isWeb is tested before any platform check, and isWindows
	/// before Android, so a build matching an earlier flag never reaches a later branch. The same
	/// dispatch as the verify variant, but with verification off and empty verify data.
	/// </summary>
	public static void StartPurchaseProduct(string productId, PurchaseTransactionResultDelegate newPurchaseDelegate, bool isItemConsumable = false)
	{
		Debug.Log("StartPurchaseProduct: " + productId + ";  platform: " + Application.platform + ";  store: " + PluginParameters.pluginParameters.usedStoreName);

		if (!BaseFunctions.IsNetworkAvailable() || !isSystemInicialized)
		{
			newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
			return;
		}

		// Web purchases are routed purely by store name. A store with no matching branch starts
		// nothing and does not call the delegate.
		if (BaseComponentClass.isWeb)
		{
			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.FBPayments)
			{
				FacebookComponent.CanvasPay(productId, newPurchaseDelegate);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.VKPayments)
			{
				Debug.Log("Vk purchase: " + productId);
				VKComponent.Purchase(productId, newPurchaseDelegate);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.MoymirPayments)
			{
				Debug.Log("MM purchase: " + productId);
				MoymirPurchaseComponent.Purchase(productId, newPurchaseDelegate);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.OKPayments)
			{

			}
		}
		//for mobile apstore
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (!IosPurchaseComponent.StartPurchasingProduct(productId, newPurchaseDelegate, string.Empty))
			{
				newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
			}
		}
		//for standalone windows
		else if (BaseComponentClass.isWindows)
		{
			if (!WinPurchaseComponent.StartPurchaseProduct(productId, newPurchaseDelegate, isItemConsumable, false, "none"))
			{
				newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
			}
		}
		//for android platform
		else if (Application.platform == RuntimePlatform.Android)
		{
			// The Yandex and NokiaX branches below repeat this pattern: consumables only report a
			// failed start, and non-consumables also turn AlreadyPurchased into a success.
			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.GooglePlay)
			{
				if (isItemConsumable)
				{
					GPPurchaseComponent.PurchaseStartingResult startResult = GPPurchaseComponent.PurchaseConsumableItem(productId, newPurchaseDelegate, false, string.Empty);

					if (startResult == GPPurchaseComponent.PurchaseStartingResult.Failed)
					{
						newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
					}
				}
				else
				{
					GPPurchaseComponent.PurchaseStartingResult purchaseResult = GPPurchaseComponent.PurchaseNonConsumableItem(productId, newPurchaseDelegate, false, string.Empty);

					if (purchaseResult == GPPurchaseComponent.PurchaseStartingResult.AlreadyPurchased)
					{
						GPPurchaseComponent.purchaseCompleteReceiver(productId);

						newPurchaseDelegate(PurchaseTransactionResult.TransactionSuccess);
					}
					else if (purchaseResult == GPPurchaseComponent.PurchaseStartingResult.Failed)
					{
						newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
					}
				}
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.YandexStore)
			{
				if (isItemConsumable)
				{
					YandexStoreComponent.PurchaseStartingResult startResult = YandexStoreComponent.PurchaseConsumableItem(productId, newPurchaseDelegate, false);

					if (startResult == YandexStoreComponent.PurchaseStartingResult.Failed)
					{
						newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
					}
				}
				else
				{
					YandexStoreComponent.PurchaseStartingResult purchaseResult = YandexStoreComponent.PurchaseNonConsumableItem(productId, newPurchaseDelegate, false);

					if (purchaseResult == YandexStoreComponent.PurchaseStartingResult.AlreadyPurchased)
					{
						YandexStoreComponent.purchaseCompleteReceiver(productId);

						newPurchaseDelegate(PurchaseTransactionResult.TransactionSuccess);
					}
					else if (purchaseResult == YandexStoreComponent.PurchaseStartingResult.Failed)
					{
						newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
					}
				}
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.NokiaXStore)
			{
				if (isItemConsumable)
				{
					NokiaXStore.PurchaseStartingResult startResult = NokiaXStore.PurchaseConsumableItem(productId, newPurchaseDelegate, false);

					if (startResult == NokiaXStore.PurchaseStartingResult.Failed)
					{
						newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
					}
				}
				else
				{
					NokiaXStore.PurchaseStartingResult purchaseResult = NokiaXStore.PurchaseNonConsumableItem(productId, newPurchaseDelegate, false);

					if (purchaseResult == NokiaXStore.PurchaseStartingResult.AlreadyPurchased)
					{
						NokiaXStore.purchaseCompleteReceiver(productId);

						newPurchaseDelegate(PurchaseTransactionResult.TransactionSuccess);
					}
					else if (purchaseResult == NokiaXStore.PurchaseStartingResult.Failed)
					{
						newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
					}
				}
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.AmazonStore)
			{
				if (!AmazonInAppPurchaseComponent.PurchaseItem(productId, newPurchaseDelegate))
				{
					newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
				}
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.SamsungStore)
			{
				if (!PlasmaComponent.PurchaseItem(productId, newPurchaseDelegate, string.Empty))
				{
					newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
				}
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.TStore)
			{
				if (!TStoreComponent.StartPurchaseItem(productId, newPurchaseDelegate))
				{
					newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
				}
			}
		}
		else if (Application.platform == RuntimePlatform.OSXEditor ||
				 Application.platform == RuntimePlatform.WindowsEditor)
		{
			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.OKPayments)
			{

			}
			newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
		}
		else //udefined platform
		{
			newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
		}
	}


	//only for WinRT!!!!!
	public static void StartPurchaseApp(PurchaseTransactionResultDelegate newPurchaseDelegate)
	{
		if (!BaseFunctions.IsNetworkAvailable() || !isSystemInicialized)
		{
			newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
			return;
		}

		if (!WinPurchaseComponent.StartPurchaseApp(newPurchaseDelegate))
		{
			newPurchaseDelegate(PurchaseTransactionResult.TransactionFailed);
		}
	}

	/// <summary>
	/// Windows and four Android stores are queried before the initialisation check, with the id
	/// lowercased, so "Gold_Pack" is looked up as "gold_pack". iOS, Amazon and TStore are asked
	/// only after initialisation, and TStore receives the id unchanged.
	/// </summary>
	public static bool IsProductAlreadyPurchased(string productId)
	{
		if (BaseComponentClass.isWindows)
		{
			return WinPurchaseComponent.IsProductPurchased(productId);
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			 if (PluginParameters.pluginParameters.usedStoreName == StoreNames.NokiaXStore)
			{
				return NokiaXStore.IsPurchaseExist(productId.ToLower());
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.YandexStore)
			{
				return YandexStoreComponent.IsPurchaseExist(productId.ToLower());
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.GooglePlay)
			{
				return GPPurchaseComponent.IsPurchaseExist(productId.ToLower());
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.SamsungStore)
			{
				return PlasmaComponent.IsPurchaseExist(productId.ToLower());
			}
		}

		if (!isSystemInicialized)
		{
			Debug.LogError("Try call IsProductAlreadyPurchased but purchases not initialized");
			return false;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return IosPurchaseComponent.IsProductPurchased(productId);
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.AmazonStore)
			{
				return AmazonInAppPurchaseComponent.IsPurchaseExist(productId.ToLower());
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.TStore)
			{
				return TStoreComponent.IsPurchaseExist(productId);
			}
		}

		// Platforms and stores without a branch report the product as not purchased.
		return false;
	}

	/// <summary>
	/// A price is fetched only after initialisation; otherwise the caller's default comes back
	/// unchanged. For GooglePlay, any "RUB" is removed and " руб." is appended, so "RUB99" becomes
	/// "99 руб.".
	/// </summary>
	public static string getPrice(string productId, string defaultPrice)
	{
		if (isSystemInicialized)
		{
			if (PluginParameters.pluginParameters.usedStoreName == StoreNames.GooglePlay)
			{
				defaultPrice = GPPurchaseComponent.getPrice(productId, defaultPrice);
				int index = defaultPrice.IndexOf("RUB");
				if (index != -1)
				{
					defaultPrice = defaultPrice.Replace("RUB", string.Empty);
					defaultPrice = defaultPrice + " руб.";
				}
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.YandexStore)
			{
				defaultPrice = YandexStoreComponent.getPrice(productId, defaultPrice);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.NokiaXStore)
			{
				defaultPrice = NokiaXStore.getPrice(productId, defaultPrice);
			}
			else if (PluginParameters.pluginParameters.usedStoreName == StoreNames.SamsungStore)
			{
				defaultPrice = PlasmaComponent.getPrice(productId, defaultPrice);
			}
		}

		return defaultPrice;
	}

	/// <summary>
	/// Returns true when a check was started, that is for FBPayments or VKPayments, and false
	/// otherwise. The VK result is mapped onto FacebookComponent.TransactionResult, with any result
	/// other than success becoming TransactionFailure.
	/// </summary>
	public static bool AsyncTestProductPurchased(string productId, FacebookComponent.TransactionResultDelegate resultReceiver)
	{
		bool result = false;
		if (PluginParameters.pluginParameters.usedStoreName == StoreNames.FBPayments)
		{
			FacebookComponent.AsyncTestProductPurchased(productId, resultReceiver);
			result = true;
		}
		if (PluginParameters.pluginParameters.usedStoreName == StoreNames.VKPayments)
		{
			VKComponent.AsyncTestProductPurchased(productId, (VKComponent.TransactionResult res) =>
			{
				if (res == VKComponent.TransactionResult.TransactionSuccess)
				{
					resultReceiver(FacebookComponent.TransactionResult.TransactionSuccess);
				}
				else
				{
					resultReceiver(FacebookComponent.TransactionResult.TransactionFailure);
				}
			});
			result = true;
		}
		if (PluginParameters.pluginParameters.usedStoreName == StoreNames.MoymirPayments)
		{
		}

		return result;
	}
}
