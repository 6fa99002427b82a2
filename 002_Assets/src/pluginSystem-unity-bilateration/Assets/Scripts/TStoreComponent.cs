using UnityEngine;

/// <summary>
/// TStore billing bridge. It uses the same message protocol as Plasma, but restoring needs the list
/// of product ids.
/// </summary>
public class TStoreComponent : BaseComponentClass {

	/// <summary>
	/// Экземпляр класса
	/// </summary>
	public static TStoreComponent instance=null;
	
	/// <summary>
	/// Делегат на востановления всех покупок
	/// </summary>
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate =null;
	
	/// <summary>
	/// Делегат на обработку покупки конкретного продукта
	/// </summary>
	public static	PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate=null;
	
	/// <summary>
	/// Делегат на обработку покупки плагина
	/// </summary>
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver=null;
	
	/// <summary>
	/// 	Список id товаров TStore, используемый при восстановлении покупок
	/// </summary>
	/// <value>Список id существующих товаров</value>
	string[] tstoreProducts;
	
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
		// Only sets the instance. Real initialization is deferred to EnablePurchaseSystem.
		instance=this;
		isPluginInicialized=false;
		return isPluginInicialized;
	}
	#endregion _
	
	
	
	
	#region Pyament_region _
	/// <summary>
	/// Активация Paymant системы
	/// </summary>
	/// <param name="existingProducts">Existing products.</param>
	/// <param name="purchaseDelegate">Purchase delegate.</param>
	/// <param name="purchaseRestoreDelegate">Purchase restore delegate.</param>
	public static bool EnablePurchaseSystem(string[] existingProducts, PluginConstants.PurchaseCompleteDelegate purchaseDelegate,  PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		// Once enabled, this returns true and ignores all arguments, including a new product list.
		if(instance.isPluginInicialized==true)
		{
			return true;
		}
		return instance.EnablePluginSystemInner(existingProducts,purchaseDelegate,purchaseRestoreDelegate);
	}
	
	
	
	
	
	/// <summary>
	/// Активация системы 
	/// Функция пытается активировать android сторону PaymentSystem
	/// </summary>
	/// <returns><c>true</c>, if plugin 	system was enabled, <c>false</c> otherwise.</returns>
	bool EnablePluginSystemInner(string[] existingProducts, PluginConstants.PurchaseCompleteDelegate purchaseDelegate,  PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		// The purchase receiver is required. The restore delegate is optional here, but a
		// successful Android start assigns it again below, so a null argument then clears it.
		if(purchaseDelegate!=null)
		{ purchaseCompleteReceiver=purchaseDelegate;}
		else
		{Debug.Log ("Error. Purchase delegate can not be null"); return false;}
		if(purchaseRestoreDelegate!=null)
		{ restoreDelegate=purchaseRestoreDelegate;}
		
		// On other platforms isPluginInicialized stays false.
		if(Application.platform==RuntimePlatform.Android)
		{
			//Start Android
			isPluginInicialized=pluginSystemMainClass.CallStatic <bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.tstorecomponent.TStoreComponentClass" , gameObject.name , "TStoreReceiver" , PLUGIN_VERSION_CODE);
			if(isPluginInicialized==true)
			{
				componentClass=new AndroidJavaClass("com.dortador.pluginsystem.tstorecomponent.TStoreComponentClass");
				// The product list is kept only after Java accepted initialization. It is reused
				// when "ComponentInitialized" arrives.
				tstoreProducts=existingProducts;
				restoreDelegate=purchaseRestoreDelegate;
			}
		//End Android
		}
		
		return isPluginInicialized;
	}
	
	/// <summary>
	/// Приёмник сообщения с командой о завершении покупки со стороны Android
	/// </summary>
	/// <param name="purchaseData">Purchase data.</param>
	public void CompletedPurchaseReceiver(string purchaseData)
	{
		if(purchaseCompleteReceiver!=null)
		{
			Debug.Log ("Successful purchase "+purchaseData);
			purchaseCompleteReceiver.Invoke(purchaseData);
		}
	}
	
	
	
	/// <summary>
	/// Сообщение из android activity
	/// </summary>
	/// <param name="messageFromJava">Message from java.</param>
	public void TStoreReceiver(string messageFromJava)
	{
		Debug.Log ("Message from push component "+messageFromJava);
		// Restore results are one-shot: the delegate is cleared after either result.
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
		
		// Only success and error are handled. Any other message leaves purchaseDelegate pending.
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
		// Restoring starts automatically with the product list saved at enable time and the
		// current restoreDelegate.
		if(messageFromJava=="ComponentInitialized")
		{
			StartRestoringItems(tstoreProducts,restoreDelegate);
		}
	}
	#endregion Pyament_region _
	
	
	
	/// <summary>
	/// Покупка товара
	/// </summary>
	/// <returns><c>true</c>, if item was purchased, <c>false</c> otherwise.</returns>
	/// <param name="productId">Product identifier.</param>
	public static bool StartPurchaseItem(string productId , PluginConstants.PurchaseTransactionResultDelegate newDelegate )
	{
		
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
			if(Application.platform==RuntimePlatform.Android)
			{
				// The debug build flag goes to Java together with the product id.
				return instance.componentClass.CallStatic<bool>("plugin_purchaseItem" , productId , PluginParameters.pluginParameters.isDebugBuild);
			}
		}
		return false;
	}
	
	
	
	/// <summary>
	/// Проверка существует ли покупка
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	public static bool IsPurchaseExist(string productId)
	{
		if(instance.IsPluginInicialized()==true)
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				return instance.componentClass.CallStatic<bool>("plugin_isItemPurchased" , productId);
			}
		}
		return false;
	}


	/// <summary>
	/// Востановление товаров
	/// </summary>
	/// <param name="productsId">Products identifier.</param>
	/// 
	public static bool StartRestoringItems(string[] productsId ,PluginConstants.PurchaseTransactionResultDelegate restDelegate=null)
	{
		if(instance.IsPluginInicialized()==true)
		{
			// Replaced even by the default null, which drops any pending restore callback.
			restoreDelegate=restDelegate;
			if(Application.platform==RuntimePlatform.Android)
			{
				// Argument order is the debug flag first, then the ids.
				return instance.componentClass.CallStatic<bool>("plugin_startRestoringProducts" ,PluginParameters.pluginParameters.isDebugBuild , productsId );		
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Потребление товара.
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	/// 
	public static bool StartConsumingProduct(string productId)
	{
		if(instance.IsPluginInicialized()==true)
		{
			if(Application.platform==RuntimePlatform.Android)
			{
				// True reports only the result of the Java call.
				return instance.componentClass.CallStatic<bool>("plugin_consumeProduct" , productId );		
			}
		}
		return false;
	}

	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
