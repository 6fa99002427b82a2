// Stands for the Java side of the Dortador plugin system on an Android device: the in-app billing classes of each store
// (Google Play, Samsung Plasma, T Store, Amazon, Nokia X, Yandex). The device's account has paid for nothing.
using System;
using System.Collections.Generic;

namespace Device
{
	public static class Billing
	{
		// The products the game tried to buy; every attempt ends cancelled by the user (failed where the store knows no cancel)
		public static readonly List<string> Attempts = new List<string>();
	}

	// One store's billing class; its receiver reads these words
	class Store : JavaClass
	{
		readonly string initReply, restoreFailed, cancelled, failed;

		Store(string name, string initReply, string restoreFailed, string cancelled, string failed) : base(name)
		{
			this.initReply = initReply;
			this.restoreFailed = restoreFailed;
			this.cancelled = cancelled;
			this.failed = failed;
		}

		public static IEnumerable<JavaClass> All()
		{
			yield return new Store("com.dortador.pluginsystem.gp_in_app_billing_component.GooglePurchaseComponent", "InitSuccess", "RestoreFailed", "PurchaseCanceled", "PurchaseFailed");
			yield return new Store("com.dortador.pluginsystem.yandexstore_component.YandexStoreComponent", "InitSuccess", "RestoreFailed", "PurchaseCanceled", "PurchaseFailed");
			yield return new Store("com.dortador.pluginsystem.nokiaxstore.NokiaXStoreClass", null, "RestoreFailed", "PurchaseCanceled", "PurchaseFailed");
			yield return new Store("com.dortador.pluginsystem.plasma_component.PlasmaComponentClass", "InitSuccess", "RestoreFailed", "PurchaseCancel", "PurchaseError");
			yield return new Store("com.dortador.pluginsystem.tstorecomponent.TStoreComponentClass", "ComponentInitialized", "RestoreFailed", null, "PurchaseError");
			// Amazon's service is not on this phone: it never reports its user data (restore), purchases end as below
			yield return new Store("com.dortador.pluginsystem.amazonpurchasecomponent.AmazonPurchaseClass", null, null, "PurchaseCancelled", "PurchaseError");
		}

		public override void OnInicialized() { Send(initReply); }

		// The inventory query ends: the account owns nothing to restore
		void Restore() { Send(restoreFailed); }

		// nokia/google/yandex answer the starting result (0 error, 1 already purchased, 2 started), the others whether it started
		object Purchase(string id, bool startingResult)
		{
			Billing.Attempts.Add(id);
			bool fail = cancelled == null;
			Log.Write("store: purchase of " + id + (fail ? " failed" : " cancelled") + " (unpaid)");
			Send(fail ? failed : cancelled);
			return startingResult ? 2 : (object)true;
		}

		public override object Call(string m, object[] a)
		{
			switch (m)
			{
			case "plugin_QueryInventory":
			case "plugin_queryLocalStorage":
			case "plugin_restoreAllPurchasedItems":
			case "plugin_startRestoringProducts":
			case "plugin_refreshUserData":
				Restore();
				return true;
			case "plugin_purchaseNonConcumableItem":
			case "plugin_purchaseConsumableItem":
				return Purchase(Arg(a, 0), true);
			case "plugin_purchaseItem":
				return Purchase(Arg(a, 0), false);
			case "plugin_isPurchaseExist":	// the account owns nothing, and no purchase is left unfinished
			case "plugin_isItemPurchased":
			case "plugin_consumeNotEndedPurchase":
			case "plugin_consumePurchaseByID":
			case "plugin_consumeProduct":
				return false;
			case "plugin_getPrice":
			case "plugin_getPriceUnit":
			case "plugin_getCurrency":
				return a.Length > 1 ? a[1] : null;	// no price list from the store: the caller's default
			case "plugin_notifyFulfillment":
			case "plugin_getProductsData":
				return null;
			default:
				return Unknown(m);
			}
		}
	}
}
