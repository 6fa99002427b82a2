/*
 * Handles in-game purchases through a separate purchase server. Inicialize loads the product
 * catalog into purr_catalog, and Purchase asks the page to open a payment for a catalog item.
 * Completed payments are found by polling: UpdateDa counts frame time against a backoff schedule
 * and calls ReadCheckPurchaseRequest. That method reports finished items through purchaseDelegate
 * and confirms their transaction ids. All server traffic goes through SendCheckPurchaseRequest,
 * which needs MoymirComponent to be initialized, logged in and holding a user id, and which runs
 * the POST coroutine on MoymirComponent.instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Xml.Serialization;

public class MoymirPurchaseComponent  {

    public static MoymirPurchaseComponent instance;

    /// <summary>
    /// Receives the item name of each purchase found finished while polling; a service id not in
    /// the catalog gives an empty name.
    /// </summary>
    public static PluginConstants.PurchaseCompleteDelegate purchaseDelegate;
	
	
	/// <summary>
	/// Maps each item name to a dictionary that holds all five catalog fields, with an empty string
	/// where the server left a field out.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> purr_catalog = new Dictionary<string, Dictionary<string, string>> ();

    /// <summary>
    /// The first call creates the instance and loads the catalog. Later calls report is_loaded at
    /// once, or do not call act at all while loading is still running. After a failed load the
    /// instance stays and is_loaded stays false, so later calls report false without retrying. A
    /// reply of seven characters or fewer, including "" and "Fail", counts as failure.
    /// </summary>
    public static void Inicialize(Action<bool> act=null) {
		
		
		Debug.Log ("MoymirPurchase started: "+(instance!=null)+",  loading: "+is_loading+",  loaded: "+is_loaded);
		
        if (instance != null ) {
			if(!is_loading) if(act!=null) act(is_loaded);
            return;
		}
        
		instance = new MoymirPurchaseComponent();
		
		is_loading=true;

		SendCheckPurchaseRequest ("get_purr_list", null, delegate (string result) {
				
				Debug.Log("purrs: "+result);
				
				is_loading=false;
				
				if(result!=null && result.Length>7) {
				   instance.UpdatePurrCatalog( result );

				   is_loaded=true;
				   
				   if(act!=null) act(true);
				}
				else {
                   if(act!=null) act(false);
				}

		});

    }

    /// <summary>
    /// Expects a JSON array of objects. Elements without "item" are skipped, and the first element
    /// for an item name wins over later duplicates.
    /// </summary>
    void UpdatePurrCatalog(string jpurrs) {

		string[] keys=new string[]{"service_id", "service_name", "mailiki_price", "sms_price", "other_price" };
        purr_catalog.Clear();

        IList ilist = (IList)MiniJSON_dortador.jsonDecode(jpurrs);
        for (int i = 0; i < ilist.Count; i++) {
			
         IDictionary element = (IDictionary)ilist[i];
			
         if(element.Contains("item")) {
				
             string item = element["item"].ToString();
					
             if(!purr_catalog.ContainsKey(item)) {
				
				 Dictionary<string, string> vrr = new Dictionary<string, string>();
				 foreach(string k in keys) {
                      vrr.Add(k,string.Empty);
					 if(element.Contains(k))
					    vrr[k] = element[k].ToString();
				 }
				 
                 purr_catalog.Add(item, vrr);
			 }
		 }

			
        }
			
    }
	
	
	public static Dictionary<string, string> ProductByKey(string service) {
		if(instance==null)
	        return null;
		
		if(instance.purr_catalog.ContainsKey(service)) 
		   return instance.purr_catalog[service];
		
		return null;
	}
	
	/// <summary>
	/// Linear search that returns the first item whose service id matches, or an empty string.
	/// Every entry has all five keys, so vr["service_id"] always exists, but instance is read
	/// without a null check.
	/// </summary>
	public static string ItemByServiceid(string service_id) {
		string res=string.Empty;
		foreach(string item in instance.purr_catalog.Keys) {
            Dictionary<string, string> vr = instance.purr_catalog[item];
			if(vr["service_id"]==service_id) {
				res = item;
				break;
			}
		}

        return res;
}




    /// <summary>
    /// Polling schedule. The first entry is the wait before the next check; after each check the
    /// array shifts left and the last slot is filled with the value above. With the defaults,
    /// checks come after 30 s, then 120 s, then every 180 s.
    /// </summary>
    public static float tm0_check_pUpdates_mx = 180f;
    public static float[] tm0_check_pUpdates = new float[] { 30f, 120f, 180f, 180f };
    public static float tm_check_pUpdates = 0f;
    public static string update_com = "moymir_purchase/";
    
    
    /// <summary>
    /// Runs only after the catalog has loaded and adds Time.deltaTime, so its owner must call it
    /// once per frame for the schedule to be in seconds.
    /// </summary>
    public void UpdateDa() {

        bool valid = is_loaded;

        if (valid) {
            tm_check_pUpdates += Time.deltaTime;
            if (tm_check_pUpdates >= tm0_check_pUpdates[0]) {

                tm_check_pUpdates = 0f;

                int L = tm0_check_pUpdates.Length;

                for (int n1 = 0; n1 < L - 1; n1++) {
                    tm0_check_pUpdates[n1] = tm0_check_pUpdates[n1 + 1];
                }
                tm0_check_pUpdates[L - 1] = tm0_check_pUpdates_mx;

                ReadCheckPurchaseRequest();
            }
        }
    }





    public static PluginConstants.PurchaseTransactionResultDelegate purchaseCallDelegate = null;
    public static bool is_loading = false;
	public static bool is_loaded = false;
    
      /// <summary>
      /// With no instance, the delegate gets TransactionFailed at once. For an unknown product only
      /// a warning is logged and the delegate is not called. For a known product, the five catalog
      /// fields go to the page's CallPurchase function.
      /// </summary>
      public static void Purchase(string purchase, PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate)
      {
          if(instance==null ) {
              newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			  return;
		  }
          
		  if(instance.purr_catalog.ContainsKey(purchase)) {
              
			  purchaseCallDelegate = newPurchaseDelegate;
		  
			  Dictionary<string, string> vrr=instance.purr_catalog[purchase];
			  
			   if(vrr!=null) {
				UnityEngine.Application.ExternalCall("CallPurchase", vrr["service_id"], vrr["service_name"], vrr["mailiki_price"], vrr["sms_price"], vrr["other_price"]);
				Debug.Log("Try purchase: "+vrr["service_id"]+" - "+vrr["service_name"]);
			  }
		 }
		 else Debug.LogWarning("Can't find product: "+purchase+" in "+instance.purr_catalog.Count+" products!");
      }
	

	
	/// <summary>
	/// Only a "success" status has an effect: it restarts the schedule at 3, 15, 60 and then 180
	/// seconds. The elapsed counter is not reset, so if it is already past 3 seconds, the next
	/// UpdateDa polls at once.
	/// </summary>
	public static void PurrCallback(string result) {
		
		
		 IDictionary transaction = (IDictionary)MiniJSON_dortador.jsonDecode(result);
		
		if(transaction.Contains("status")) {
					  
			string status = transaction["status"].ToString();
					      
			if(status=="success") {
				 tm0_check_pUpdates = new float[] { 3f, 15f, 60f, 180f };
			} else
			if(status=="failed") {
            
		    } else 
			if(status=="opened") {
		  
			} else
			if(status=="closed") {
				// done in update function
			}
		
		}

	}



    public static void ReadCheckPurchaseRequest() {

        // The busy flag keeps polls from overlapping. It is cleared when a check ends with nothing
        // to confirm, or only after the confirm request has returned.
        if (is_ReadCheckPurchase_busy)
            return;

        is_ReadCheckPurchase_busy = true;


        SendCheckPurchaseRequest("check_all_purchase", null, delegate (string _str) {

            // Short replies, "Fail" from SendPostRequest and HTML pages are treated as no data.
            if (_str.Length > 10 && !_str.Equals("Fail") && !_str.Contains("<!DOCTYPE html>")) {

                string _rstr = _str;
                if (_rstr.Length > 255)
                    _rstr = _str.Substring(0, 255) + "...";
                Debug.Log("Check new purchases conditions: " + _rstr);

                string lfin = string.Empty;

                IList rlist = (IList)MiniJSON_dortador.jsonDecode(_str);


                Debug.Log("rlist cnt: " + rlist.Count);

                for (int n1 = 0; n1 < rlist.Count; n1++) {

                    IDictionary rq = rlist[n1] as IDictionary;

                    int tid = int.Parse(rq["transaction_id"].ToString());

                    string serv_id = rq["service_id"].ToString();
                    int st = int.Parse(rq["status"].ToString());
                    int app = int.Parse(rq["app"].ToString());
                    int mprice = int.Parse(rq["mailiki_price"].ToString());
                    int oprice = int.Parse(rq["other_price"].ToString());

                    // Rows with status 90 are the ones reported as finished. The item name goes to
                    // purchaseDelegate and the transaction id is appended, so ids 17 and 23 give
                    // "17,23,".
                    if (st == 90) {

                        string item = ItemByServiceid(serv_id);
                        Debug.Log("purchase complete: " + serv_id + " - " + item);

                        if (purchaseDelegate != null) {
                            purchaseDelegate(item);
                        }



                        lfin = lfin + tid + ",";

                    }
                }



                if (lfin.Length > 0) {

                    Debug.Log("Finalize: " + lfin);

                    Dictionary<string, string> confirm_parameters = new Dictionary<string, string>();
                    confirm_parameters.Add("order_ids", lfin);
					
					 // Sends the collected ids back as order_ids; returning here keeps the busy
					 // flag set until that reply arrives.
					 SendCheckPurchaseRequest("confirm_purchases", confirm_parameters, delegate (string _fstr) {
					 
						is_ReadCheckPurchase_busy = false;
					 } );
					 
					 
					 return;
					 
                }
				
            }



            is_ReadCheckPurchase_busy = false;
        }
            );




    }
    
    
	
    /// <summary>
    /// Посылает запрос на сервер покупок
    /// В случае некорректной инициализации сервиса покупок, возможен экстренный выход
    /// </summary>
    /// <param name="command">Команда серверу покупок</param>
    /// <param name="parametrs">Параметры POST-запроса</param>
    /// <param name="receiver">делегат, который будет вызван после получения ответа от сервера</param>
    public static void SendCheckPurchaseRequest(string command, Dictionary<string, string> parametrs = null, Action<string> receiver = null) {

        
		
        // The URL is the configured server with update_com appended, so currentComponentParametrs
        // must already be loaded.
        string _weburl = MoymirComponent.currentComponentParametrs.PurchaseServer + update_com;


		if(instance!=null) {
			
			string usid = string.Empty;
			
			// The editor uses a fixed user id so requests can be tried without a login.
			if(Application.isEditor) {
				usid="123";
			} else
			 usid = MoymirComponent.user_id;
			
		
        if (usid.Length > 0 && MoymirComponent.is_logined) {   // need Moymir inicialized and logined

            if (parametrs == null) {
                parametrs = new Dictionary<string, string>();
            }
            // These keys are added to the caller's dictionary, so a caller must not pass com,
            // app_id or user_id, or Add throws.
            parametrs.Add("com", command);
            parametrs.Add("app_id", MoymirComponent.currentComponentParametrs.ApplicationID);
            parametrs.Add("user_id", usid);


            MoymirComponent.instance.StartCoroutine(instance.SendPostRequest(_weburl, parametrs, receiver));
        }
        else {

            Debug.LogError("SendCheckPurchaseRequest Error: Need VK logged and user data readed");

            // Failure paths call receiver at once with an empty string, before this method
            // returns.
            if (receiver != null) receiver(string.Empty);
        }
		}
		else {
			Debug.LogError("SendCheckPurchaseRequest Error: Need to attached VKComponent");
			
			if (receiver != null) receiver(string.Empty);
		}
    }

	
	
    /// <summary>
    /// Отправляет POST-запрос на сервер по адресу rlink. 
    /// </summary>
    /// <param name="rlink">Адрес шлюза</param>
    /// <param name="parametrs">Список ключ - значение, добавляемые в POST-запрос</param>
    /// <param name="receiver">полученные от сервера данные</param>
    /// <returns></returns>
    private IEnumerator SendPostRequest(string rlink, Dictionary<string, string> parametrs, Action<string> receiver = null) {
        WWWForm form = new WWWForm();
        if (parametrs != null) {
            foreach (string key in parametrs.Keys) {
                string val = parametrs[key];
                // Null values are sent as empty form fields.
                if (val == null) {
                    val = string.Empty;
                }
                form.AddField(key, val);
            }
        }

        WWW request=null;

        // Up to two attempts; the loop stops at the first response without an error. An error
        // followed by a success passes the second response's text to receiver, while two errors
        // pass "Fail".
        int call_cnt = 2;
        while(call_cnt>0) {
             request = new WWW(rlink, form);
  
            yield return request;

           call_cnt = string.IsNullOrEmpty(request.error) ? 0 : call_cnt-1;
    }

        if (!string.IsNullOrEmpty(request.error)) {
            if (receiver != null) receiver("Fail");
            Debug.LogWarning("request error:" + request.error +" :"+rlink);

        } else if (receiver != null)
            receiver(request.text);
    }

	
		/// <summary>
		/// Reports false for every product id.
		/// </summary>
		public static bool IsProductAlreadyPurchased(string productId)
		{
			bool is_already=false;
			return is_already;
		}

		
		
       public static System.Action<string> asyncCheckPurchaseDelegate = null;
		

        public static bool is_ReadCheckPurchase_busy = false;

		
		/// <summary>
		/// Only stores the receiver in asyncCheckPurchaseDelegate.
		/// </summary>
		public static void AsyncTestProductPurchased(string productId, System.Action<string> resultReceiver)
		{
			asyncCheckPurchaseDelegate = resultReceiver;
		}
	     
        void Awake () {
	    }
		
	}
