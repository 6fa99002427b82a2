using UnityEngine;

/// <summary>
/// Plasma billing bridge. Callbacks are kept in static fields. The Android class answers by sending
/// string messages to this object's PlasmaPurchaseReciever method.
/// </summary>
public class PlasmaComponent : BaseComponentClass {

	/// <summary>
	/// Экземпляр класса
	/// </summary>
	public static PlasmaComponent instance=null;

	/// <summary>
	/// Делегат на востановления всех покупок
	/// </summary>
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate =null;

	/// <summary>
	/// Делегат на обработку покупки конкретного продукта
	/// </summary>
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate=null;

	/// <summary>
	/// Делегат на обработку покупки плагина
	/// </summary>
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver=null;
	
	/// <summary>
	/// Все проданные товары
	/// </summary>
	public static string[] Purchases;

	/// <summary>
	/// Определяет версию Android компнента
	/// </summary>
	public static int PLUGIN_VERSION_CODE = 1;




	#region BaseComponentClassRealization implementation _
	/// <summary>
	/// Реализация метода класса PluginClass
	/// Настоятельно рекомендуется при реализации этого метода в виртуальном классе компонента использовать конструкцию , такую как ниже , если производится неособое использование Unity Engine:
	/// //Код если компонент должен быть написан на сторону сервера:
	/// if (Application.platform == RuntimePlatform.OSXEditor) 
	/// {
	/// }
	/// if (Application.platform == RuntimePlatform.IPhonePlayer) 
	/// {
	/// }
	/// 
	/// //Код если компонент должен быть написан на сторону Android:
	/// if (Application.platform == RuntimePlatform.Android) 
	/// {
	/// }
	/// if (Application.platform == RuntimePlatform.OSXDashboardPlayer) 
	/// {
	/// }
	/// 
	/// //Код если компонент должен быть написан на сторону WindowsPhone:
	/// if (isWindows)
	/// {
	/// }
	/// 
	/// При реализации кода метода InicializePLuginComponent во время сборки несоответствующего кода на каждой конкретной платформе , Вам может выдать 
	/// ошибку компиляции , это связано с оосбенностями написания классов PluginSystem , не рекомендуется устранять эті ошибки компилируя проекты без 
	/// несоответствующих методов, это может привезти к неожиданным результатам в плагине.
	/// </summary>
	/// <returns>The pluygin componenet.</returns>
	public override bool InicializePLuginComponent()
	{
		// Sets the instance that every static entry point dereferences, so this must run before
		// any of them. It returns false here. The component becomes initialized only through
		// EnablePurchaseSystem or an "InitSuccess" message.
		instance=this;
		isPluginInicialized=false;
		return isPluginInicialized;
	}
	#endregion _




	#region Paymant_region _
	/// <summary>
	/// Активация Paymant системы
	/// </summary>
	/// <param name="purchaseDelegate">Purchase delegate.</param>
	/// <param name="purchaseRestoreDelegate">Purchase restore delegate.</param>
	/// <param name="existingPurchases">Existing purchases.</param>
	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,  PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate ,  string[] existingPurchases)
	{
		// Purchases is replaced on every call, even when the system is already enabled and nothing
		// else happens.
		Purchases=existingPurchases;
		// Once enabled, further calls return true and keep the delegates from the first successful
		// call.
		if(instance.isPluginInicialized==true)
		{
			return true;
		}
		return instance.EnablePluginSystemInner(purchaseDelegate,purchaseRestoreDelegate);
	}
	
	
	
	
	/// <summary>
	/// Активация системы 
	/// Функция пытается активировать android сторону PaymentSystem
	/// </summary>
	/// <returns><c>true</c>, if plugin 	system was enabled, <c>false</c> otherwise.</returns>
	bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,  PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		// Both delegates are required. The purchase receiver is stored before the restore delegate
		// is checked, so a null restore delegate returns false with the new purchase receiver
		// already in place.
		if(purchaseDelegate!=null)
		{ purchaseCompleteReceiver=purchaseDelegate;}
		else
		{Debug.Log ("Error. Purchase delegate can not be null"); return false;}
		if(purchaseRestoreDelegate!=null)
		{ restoreDelegate=purchaseRestoreDelegate;}
		else
		{Debug.Log ("PlazmaComponent Error. Restore delegate can not be null"); return false;}
		
		// Java is given this game object's name and the receiver method name so it can send
		// messages back. Renaming the object or PlasmaPurchaseReciever stops delivery.
		// componentClass exists only after this returns true.
		isPluginInicialized=pluginSystemMainClass.CallStatic <bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.plasma_component.PlasmaComponentClass" , gameObject.name , "PlasmaPurchaseReciever" , PLUGIN_VERSION_CODE);
		if(isPluginInicialized==true)
		{
			componentClass=new AndroidJavaClass("com.dortador.pluginsystem.plasma_component.PlasmaComponentClass");
		}
		return isPluginInicialized;
	}
	
	/// <summary>
	/// Приёмник сообщения с командой о завершении покупки со стороны Android
	/// </summary>
	/// <param name="purchaseData">Purchase data.</param>
	public void CompletedPurchaseReceiver(string purchaseData)
	{
		// Messages that arrive before EnablePurchaseSystem stored a receiver are dropped.
		if(purchaseCompleteReceiver!=null)
		{
			if(PluginParameters.pluginParameters.isDebugBuild)
			{
				Debug.Log("Successful purchase "+purchaseData);
			}
			purchaseCompleteReceiver.Invoke(purchaseData);
		}
	}
	
	

	/// <summary>
	/// Сообщение из android activity
	/// </summary>
	/// <param name="messageFromJava">Message from java.</param>
	public void PlasmaPurchaseReciever(string messageFromJava)
	{
		if(PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log ("Message from Plasma purchase component "+messageFromJava);
		}
		// Restore results are one-shot. The delegate is cleared after either result, so a repeated
		// message does not report twice.
		if(restoreDelegate!=null)
		{
			if(messageFromJava=="RestoreComplete")
			{
				restoreDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				restoreDelegate=null;
			}
			else
				if(messageFromJava=="RestoreFailed")
				{
					restoreDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					restoreDelegate=null;
				}
		}
		// "InitSuccess" starts a restore at once, passing whatever restoreDelegate holds at that
		// moment.
		if(messageFromJava=="InitSuccess")
		{
			isPluginInicialized=true;
			StartRestoringItems(restoreDelegate);
		}
		else
		if(messageFromJava=="InitFailed")
		{
			isPluginInicialized=false;
		}
		// Purchase results are one-shot as well. Each purchase needs a fresh delegate through
		// PurchaseItem.
		if(messageFromJava=="PurchaseComplete")
		{
			purchaseDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			purchaseDelegate=null;
		}
		else
			if(messageFromJava=="PurchaseError")
			{
				purchaseDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				purchaseDelegate=null;
			}
			else
				if(messageFromJava=="PurchaseCancel")
				{
					purchaseDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
					purchaseDelegate=null;
				}
	}
	#endregion Paymant_region




	#region MonoBehavior_region _

	// Use this for initialization
	void Start () {
	
	}

	void Awake()
	{
	}
	#endregion MonoBehavior_region



	/// <summary>
	/// Если ли уже покупка
	/// </summary>
	/// <param name="purchaseBundleId">Product bundle identifier.</param>
	public static bool IsPurchaseExist(string purchaseBundleId)
	{
		// Without an initialized component, the answer comes from the "PurchasedItemsID"
		// preference (default "none") by substring search. For example, stored "pro_pack" matches
		// "pro", and an empty id always matches.
		if(instance.IsPluginInicialized()==true)
		{
			return instance.componentClass.CallStatic<bool>("plugin_isItemPurchased" , purchaseBundleId);
		}
		else
		{
			Debug.Log("___FULLGAME:"+BaseFunctions.GetStringFromPreferences("PurchasedItemsID","none"));

				return ((BaseFunctions.GetStringFromPreferences("PurchasedItemsID","none").IndexOf(purchaseBundleId)>-1));
		}
	}


	/// <summary>
	/// Покупка товара
	/// </summary>
	/// <returns><c>true</c>, if item was purchased, <c>false</c> otherwise.</returns>
	/// <param name="purchaseBundleId">Product bundle identifier.</param>
	public static bool PurchaseItem(string purchaseBundleId , PluginConstants.PurchaseTransactionResultDelegate newDelegate )
	{

		// When not initialized, this returns false and leaves the pending delegate untouched. A
		// null delegate is rejected before it can replace the pending one.
		if(instance.IsPluginInicialized()==true)
		{
			if(newDelegate==null)
			{
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return false;
			}
			else
			{
				purchaseDelegate=newDelegate;
			}
			// On platforms other than Android, the delegate is stored but the call returns false.
			if(Application.platform==RuntimePlatform.Android)
			{
				return instance.componentClass.CallStatic<bool>("plugin_purchaseItem" , purchaseBundleId);
			}
		}
		return false;
	}
	
	/// <summary>
	/// Востановление всех покупок
	/// </summary>
	/// <returns><c>true</c>, if restoring all purchased items, <c>false</c> otherwise.</returns>
	public static bool StartRestoringItems(PluginConstants.PurchaseTransactionResultDelegate restDelegate=null)
	{
		// The restore delegate is replaced even by the default null, which drops any pending
		// restore callback.
		if(instance.IsPluginInicialized()==true)
		{
			restoreDelegate=restDelegate;
			if(Application.platform==RuntimePlatform.Android)
			{
			   return instance.componentClass.CallStatic<bool>("plugin_restoreAllPurchasedItems");
			}
		}
		return false;
	}


	/// <summary>
	/// Цена товара
	/// </summary>
	/// <returns>Цена товара или цена по умолчанию, если компонент не инициализирован.</returns>
	/// <param name="productId">Product identifier.</param>
	/// <param name="defaultPrice">Default price.</param>
	public static string getPrice(string productId , string defaultPrice)
	{
		// This is the one entry point here that tolerates a missing instance; it falls back to
		// defaultPrice.
		if(instance!=null && instance.IsPluginInicialized()==true)
		{
			return instance.componentClass.CallStatic<string>("plugin_getPrice" , productId , defaultPrice);
		}
		return defaultPrice;
	}
	
}
