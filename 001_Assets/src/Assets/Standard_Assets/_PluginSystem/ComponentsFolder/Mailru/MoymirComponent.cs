/*
 * Connects a Unity game to a social network's native Android plugin and to its web page, and turns
 * their operation messages back into one-shot string callbacks. Public static calls such as Login
 * or GetUserDataAsync store an Action under a fixed key in the instance's delegates dictionary and
 * ask the native side to act. Later, the native side or the page calls MoymirMessageReceiver.
 * MoymirMessageReceiver2 then matches the operation name, stores any data in MoymirData and fires
 * the pending callback with "SUCCESS" or "FAIL". InicializePLuginComponent must run first, because
 * it sets the static instance that the static calls read and loads the XML parameters the purchase
 * component uses. The SocialInterface methods near the end wrap these calls into bool-returning
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

/* This Component for Moymir social network，
 * contains receiver methods for callings from native moymir_code,
 * and public API for system usage.
 **/

public class MoymirComponent : BaseComponentClass, SocialInterface{
	
	/// <summary>
	/// Assigned by InicializePLuginComponent. SetSafeDelegate and SafeCallDelegate read it without
	/// a null check, so the public methods test it before they call them.
	/// </summary>
	public static MoymirComponent instance=null;
	
	/// <summary>
	/// Filled by LoadComponentParameters, which puts an object with empty fields here when loading
	/// fails, so it is not null after that call. MoymirPurchaseComponent reads PurchaseServer and
	/// ApplicationID from it.
	/// </summary>
	public static Moymir_ComponentParametrs currentComponentParametrs=null;
	
	/// <summary>
	/// Pending callbacks keyed by request kind, such as "DELEGAT_AUTH". There is one slot per key,
	/// so a second request of the same kind replaces the first callback before it fires.
	/// </summary>
	Dictionary<string, Action<string>> delegates=new Dictionary<string, Action<string>> ();
	
	
	/// <summary>
	/// Stores or replaces the callback for a key and returns true only when the key was not there
	/// yet. For example, two Login calls in a row keep only the second callback, and the second
	/// call returns false.
	/// </summary>
	static bool SetSafeDelegate(string dkey, Action<string> delegat) {
		
		bool is_new = false; 
		
		if( instance.delegates.ContainsKey(dkey) ) 
		     instance.delegates[dkey] = delegat;
		else  {
			instance.delegates.Add(dkey, delegat);
            is_new = true;			
		}
		
		return is_new;
	}


	/// <summary>
	/// Invokes the callback for the key with dparam and, by default, removes it afterwards, so each
	/// registration fires once. Returns false and does nothing when no callback is waiting. Because
	/// removal comes after the call, a callback that registers the same key again loses that new
	/// registration here.
	/// </summary>
	static bool SafeCallDelegate(string dkey, string dparam="", bool is_remove_delegate=true) {
		
		if( instance.delegates.ContainsKey(dkey) ) {
			Action<string> del = instance.delegates[dkey];
			del(dparam);
			if(is_remove_delegate) instance.delegates.Remove(dkey);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Taken from the "oid" value of a "Params" message. MoymirPurchaseComponent sends it as
	/// user_id and refuses to send requests while it is empty (outside the editor).
	/// </summary>
	public static string user_id = string.Empty;
	public static bool is_params_loaded = false;
    public static bool is_logined = false;


	/// <summary>
	/// Gets the data that goes with the latest operation message. On Android it asks the native
	/// class for it; on the web it hands out the payload stored by MoymirParamsReceiver and clears
	/// it, so each payload is read once. Returns an empty string when the plugin is not initialized
	/// or neither branch applies.
	/// </summary>
	static string GetTransactionJSONResult() {
		
		string res = string.Empty;
		
		if (instance != null && instance.IsPluginInicialized()) {
			
			if (Application.platform == RuntimePlatform.Android) {
				res = instance.componentClass.CallStatic<string>("plugin_getRequestData");
			}
			
			if (isWeb) {
				res = last_json;
				last_json = string.Empty;
			}
		}
		
		return res;
	}


	/// <summary>
	/// The page calls this before the matching operation message; the stored JSON becomes the
	/// result of the next MoymirMessageReceiver call.
	/// </summary>
	public void MoymirParamsReceiver(string jparams){
		
		last_json = jparams;
		
	}
	
	/// <summary>
	/// The method name given to the native plugin at initialization. The message carries only the
	/// operation name, and the result is pulled separately, so both platforms share
	/// MoymirMessageReceiver2.
	/// </summary>
	public void MoymirMessageReceiver(string jmessage){
		
		MoymirMessageReceiver2( jmessage, GetTransactionJSONResult() );
	}
	
	
	static string last_json = string.Empty;
	

	/// <summary>
	/// Routes an operation to the handler of its pending request. Each block runs only while its
	/// delegate key is registered, so replies that nothing waits for are dropped. "Params", payment
	/// and "mw_log" operations are handled regardless. The blocks are separate ifs checked in
	/// order, not an else chain.
	/// </summary>
	public void MoymirMessageReceiver2(string operation, string result) { // result - string result from Action
		
		
		 Debug.Log("Message from Moymir, operation:  "+operation + ", result: "+result);
		 
		    //
		    // AUTH PROCESSING
		    // no need reading trnsaction result in External code after login
		    //
		    if(delegates.ContainsKey("DELEGAT_AUTH")) {
			    // Authentication sets is_logined together with firing the callback; access_denied
			    // clears it.
			    if(operation=="token_accepted") {
					
				    SafeCallDelegate("DELEGAT_AUTH", "SUCCESS");
				    is_logined = true;
			    }
			    
			    if(operation=="access_denied") {
     			    SafeCallDelegate("DELEGAT_AUTH", "FAIL");
				    is_logined = false;
			    }
		    }
		    // AUTH PROCESSING END
		    
		    
		    
		    //
		    //  READING USER DATA PROCESSING
		    //
			if(delegates.ContainsKey("DELEGAT_USER_DATA")) {
				
				
			    if(operation=="on_user_receive") {
				   // The user JSON is stored before the callback fires, so the callback can read
				   // MoymirData at once.
				   MoymirData.SetUserData(result);
				   SafeCallDelegate("DELEGAT_USER_DATA", "SUCCESS");
			    }

			    if(operation=="on_user_error") {
				   SafeCallDelegate("DELEGAT_USER_DATA", "FAIL");
			    }
				
			}
			// READING USER DATA PROCESSING END
			
			
			
			//
			// FRIENDS OPERATIONS START
			//
			if(delegates.ContainsKey("DELEGAT_GET_FRIENDS")) {

			    if(operation=="on_friend_receive") {
				  MoymirData.SetFriendsData(result);
				  
				   // On Android the friends reply ends the request. Elsewhere the page is asked
				   // for friends who have the app, and the callback waits for
				   // on_app_friends_receive.
				   if (Application.platform == RuntimePlatform.Android)
				       SafeCallDelegate("DELEGAT_GET_FRIENDS", "SUCCESS");
				   else
				       Application.ExternalCall("GetAppFriends");
			    }
				
				//
				// picking friends installed this app
			    if(operation=="on_app_friends_receive") {
					
					MoymirData.SetFriendsAppsInstalled(result);
					SafeCallDelegate("DELEGAT_GET_FRIENDS", "SUCCESS"); // call ONLY after picking friends app's
				}
			    if(operation=="on_friend_error") {
				   SafeCallDelegate("DELEGAT_GET_FRIENDS", "FAIL");
			    }

				//
				// END
			}
		
			//
			// FRIENDS OPERATIONS END
			//
			
			
			//
			//  INVITATION PROCESSING
			//
			if(delegates.ContainsKey("DELEGAT_INVITE")) {
				
			    if(operation=="on_invite_receive") {
				   Debug.Log("Invite fin, delegate: "+instance.delegates["DELEGAT_INVITE"]);
				   
				     try { 
					
					 // The result must decode to a JSON object with "status". "closed" with a
					 // "data" field counts as success and "closed" without it as failure, while
					 // "opened" leaves the callback pending for a later message. A result that
					 // does not decode is logged and the method returns.
					 IDictionary transaction = (IDictionary)MiniJSON_dortador.jsonDecode(result);
					 
					 if(transaction.Contains("status")) {
					  
					      string status = transaction["status"].ToString();
					      if(status=="closed") {
							 
							  if(transaction.Contains("data")) {
								  SafeCallDelegate("DELEGAT_INVITE", "SUCCESS");
						      }
						      else {
							      SafeCallDelegate("DELEGAT_INVITE", "FAIL");
						      }
					      }
					      else if(status=="opened") {
					  
					      }
					  
					 }
					 else {
				         Debug.Log("on_request_receive: error, no status");
					 }   
				  }
				  catch(Exception e) {
				    	Debug.Log("on_request_receive: Wrong format string "+result+";   ex: "+e);
						return;
				  }					  
			    }

			    if(operation=="on_invite_error") {
				   SafeCallDelegate("DELEGAT_INVITE", "FAIL");
			    }
				
			}
			//  INVITATION PROCESSING END




			//
			//  REQUEST FRIEND PROCESSING
			//
			if(delegates.ContainsKey("DELEGAT_REQUEST")) {
				
			    if(operation=="on_request_receive") {
				   
				     try { 
					
					 // Same status rules as the invitation block: {"status":"closed","data":...}
					 // gives SUCCESS, and {"status":"closed"} gives FAIL.
					 IDictionary transaction = (IDictionary)MiniJSON_dortador.jsonDecode(result);
					 
					 if(transaction.Contains("status")) {
					  
					      string status = transaction["status"].ToString();
					      if(status=="closed") {
							 
							  if(transaction.Contains("data")) {
								  SafeCallDelegate("DELEGAT_REQUEST", "SUCCESS");
						      }
						      else {
							      SafeCallDelegate("DELEGAT_REQUEST", "FAIL");
						      }

						      
						  }
					      else if(status=="opened") {
						  }
					  
					 }
					 else {
				         Debug.Log("on_request_receive: error, no status");
					 }
				 
				  }
				  catch(Exception e) {
				    	Debug.Log("on_request_receive: Wrong format string "+result+";   ex: "+e);
						return;
				  }					  
			    }

			    if(operation=="on_request_error") {
				   SafeCallDelegate("DELEGAT_REQUEST", "FAIL");
			    }
				
			}
			//  REQUEST FRIEND PROCESSING END
			
			
			//
			// SEND MESSAGE PROCESSING
			//
			if(delegates.ContainsKey("DELEGAT_SEND_MESSAGE")) {
				// The message and wall-post blocks only map success and error operation names to
				// the pending callback; no result data is read.
				if(operation=="on_sendmessage_receive") {
				  SafeCallDelegate("DELEGAT_SEND_MESSAGE", "SUCCESS");
			    }
				if(operation=="on_sendmessage_error") {
				    SafeCallDelegate("DELEGAT_SEND_MESSAGE", "FAIL");
			    }
				
			}
			//
			// SEND MESSAGE PROCESSING END
			//
			
			
			//
			// POST TO WALL START
			//
			if(delegates.ContainsKey("DELEGAT_POST_WALL")) {
				if(operation=="on_wallpost_receive") {
				  SafeCallDelegate("DELEGAT_POST_WALL", "SUCCESS");
			    }
				if(operation=="on_wallpost_error") {
				    SafeCallDelegate("DELEGAT_POST_WALL", "FAIL");
			    }
				
			}
			//
			// POST TO WALL END
			//
		  
		  if(operation=="Params") {
				
			    // Expects a URL-style result with a query after the first '?'; only the "oid" pair
			    // is used. For example, "app?oid=42&lang=ru" splits into "oid=42" and "lang=ru"
			    // and sets user_id to "42".
			    string[] ords= result.Split('?');
			    string[] mustring = ords[1].Split('&'); 
				
				foreach(string mu in mustring) {
				
				    string[] ks=mu.Split('=');
					
					switch( ks[0] ) {
						case "oid": user_id = ks[1];
                        Debug.Log("UserID set to "+user_id);
						break;
					}
					
				}
				
				// Receiving parameters also marks the user as logged in, which lets purchase
				// requests go out on the web.
				is_params_loaded=true;
				is_logined=true;
			}
		
		
		
		  //
		  // Process CALLS to MoyMir-Payments API
		  //
		  
		  //
		  // No need to catch tranaction Result or JSON-Parse in External code,
		  // dealed inside MoymirPurchaseComponent
		  if(operation=="on_payment_complete" || operation=="on_payment_incoming") {
			  
			  // The raw payment JSON is passed as is to the purchase component, whose PurrCallback
			  // acts only on a "success" status.
			  MoymirPurchaseComponent.PurrCallback(result);
			  
		  }
		  
		  // debug output while testing
		  if(operation=="mw_log") {
              Debug.Log("MW Log: "+result);
		  }

	}


	/// <summary>
	/// Later calls return the cached flag. instance is assigned before the store check, so it is
	/// set even when the component returns false for the other stores listed here.
	/// </summary>
	public override bool InicializePLuginComponent()
	{
        if (isPluginInicialized) {
            return true;
		}
        instance = this;
        PluginParameters pluginParameters = PluginParameters.pluginParameters;
       
        
        if (pluginParameters.usedStoreName == PluginConstants.StoreNames.FBPayments || pluginParameters.usedStoreName == PluginConstants.StoreNames.OKPayments || pluginParameters.usedStoreName == PluginConstants.StoreNames.VKPayments) {
            return false;
			
		}
		
		
		// In the editor the component counts as initialized and logged in before the config is
		// read, so a missing config file still returns true there.
		if(Application.isEditor) {
			   isPluginInicialized = true;
               is_logined = true;
			   
		}
        
        
        
        // A platform is connected only when the XML config loads.
        if (LoadComponentParameters() ) {

					if (Application.platform == RuntimePlatform.Android) {   // connect to MoymirComponent Android plugin

                    // Registers this GameObject and the MoymirMessageReceiver method name with the
                    // native plugin, which is how native replies reach this component. The Java
                    // class is created only when registration succeeds, and later CallStatic calls
                    // depend on it.
                    isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.vkcomponent.VKComponentClass", this.gameObject.name, "MoymirMessageReceiver", 1);
						
						
					Debug.Log("VKComponent init: "+isPluginInicialized);
						
                    if (isPluginInicialized) {
						componentClass = new AndroidJavaClass("com.dortador.pluginsystem.vkcomponent.VKComponentClass");
                    }
               }
			   
			   
			   if (isWeb) {  // connect to web version, need VKMailru Web component 

                      Debug.Log("call params...");
					
                      // Asks the page for launch parameters and marks the component initialized
                      // without waiting for a reply; user_id stays empty until a "Params" message
                      // arrives.
                      Application.ExternalCall("GetParams");  // run Application Url, defined in VKMailru.jslib
                      isPluginInicialized = true;
               }
			   
			   
			   //TEST EDITOR
			   
			   if(Application.isEditor) {
			   isPluginInicialized = true;
			   is_params_loaded = true;
			   }
        }
        return isPluginInicialized;
	}


    
    
    
    /// <summary>
    /// Login user using Moymir login component
    /// </summary>
    /// <returns>TRUE only in editor mode</returns>
	static public bool Login(Action <string> new_delegate) {
		// Only the editor path returns true and answers at once. On Android the callback is stored
		// and answered later by token_accepted or access_denied. On other platforms nothing
		// happens and the callback is never called.
		if (instance != null && instance.IsPluginInicialized()) {
			

			if(Application.isEditor) {
				new_delegate("SUCCESS");
				return true;
			}
			
            if (Application.platform == RuntimePlatform.Android) {   // connect to Moymir and process result

                SetSafeDelegate("DELEGAT_AUTH", new_delegate);

                bool send_with_friends=false;
                instance.componentClass.CallStatic("plugin_Autentificate", send_with_friends);
            }
		}
		
		return false;
	}
    
	
	
	
    /// <summary>
    /// Asynchronously get user data from Moymir social network
    /// </summary>
    /// <param name="new_delegate">Delegate, that will be called after data is received</param>
    /// <returns>True if call was placed successful</returns>
	static public bool GetUserDataAsync(Action <string> new_delegate) {
		
		bool res=false;
		
		if( instance != null && instance.IsPluginInicialized() ) {
			

			// The null check comes before any registration because SafeCallDelegate invokes the
			// callback without testing it for null.
			if(new_delegate==null) {
				Debug.LogError("Inner Error. Delegate can not be null.");
				return false;
			}
				
			
            // The editor path feeds fixed sample JSON to MoymirData and calls back only if it
            // parses, but returns true either way.
            if (Application.isEditor) {
				res=true;
				
				//fot test
				string test_data2="{\"uid\":\"10000000000000000001\",\"link\":\"http://profile.example/mail/test.user/\",\"app_installed\":1,\"pic\":\"https://avatars.example/mail/test.user/_avatar\",\"pic_small\":\"https://avatars.example/mail/test.user/_avatarsmall\",\"has_pic\":0,\"first_name\":\"Тест\",\"last_name\":\"Игроков\",\"nick\":\"Тест Игроков\",\"age\":44,\"sex\":0,\"birthday\":\"07.08.1970\",\"friends_count\":0,\"video_count\":0,\"show_age\":1,\"is_friend\":0,\"is_online\":1,\"referer_id\":\"\",\"referer_type\":\"\",\"last_visit\":\"1421742217\",\"location\":{\"country\":{\"name\":\"Россия\",\"id\":\"24\"},\"city\":{\"name\":\"Ставрополь\",\"id\":\"2640\"},\"region\":{\"name\":\"Ставропольский край\",\"id\":\"312\"}},\"status_text\":\"\",\"is_verified\":1,\"vip\":0,}";
				
				if(MoymirData.SetUserData(test_data2))
				    new_delegate("SUCCESS");

				return true;
            }
		
            if (Application.platform == RuntimePlatform.Android) {   // connect to MoymirComponent's native Android-module and read info
				
				// The two strings are operation names the native side reports back through
				// MoymirMessageReceiver2. The callback is stored only when the native call is
				// accepted, so a false result means no callback ever fires.
				res = instance.componentClass.CallStatic<bool>("plugin_getUserInfo", "on_user_receive", "on_user_error");
                
				if( res ) SetSafeDelegate("DELEGAT_USER_DATA", new_delegate);

            }
		}
		
		return res;

	}
    
	
	
	
	
	static public bool GetFriendsDataAsync(Action<string> new_delegate)
	{
		
		bool res=false;
		
	
		
		if (instance != null && instance.IsPluginInicialized()) {
			

			if(new_delegate==null) {
				Debug.LogError("Inner Error. Delegate can not be null.");
				return false;
			}
				
			
			
			if (Application.isEditor) {
				res=true;
				
				//fot test
				string test_data="[{\"video_count\":0,\"show_age\":1,\"nick\":\"Для Теста\",\"age\":24,\"is_friend\":1,\"is_online\":1,\"pic_big\":\"https://avatars.example/mail/test.friend/_avatarbig\",\"is_verified\":0,\"last_name\":\"Теста\",\"has_pic\":0,\"vip\":0,\"birthday\":\"13.09.1990\",\"link\":\"http://profile.example/mail/test.friend/\",\"last_visit\":\"1421753518\",\"location\":{\"country\":{\"name\":\"Россия\",\"id\":\"24\"},\"city\":{\"name\":\"Ставрополь\",\"id\":\"2640\"},\"region\":{\"name\":\"Ставропольский край\",\"id\":\"312\"}},\"uid\":\"10000000000000000002\",\"app_installed\":0,\"status_text\":\"\",\"sex\":0,\"pic\":\"https://avatars.example/mail/test.friend/_avatar\",\"pic_small\":\"https://avatars.example/mail/test.friend/_avatarsmall\",\"first_name\":\"Для\"}]";
				
				if(MoymirData.SetFriendsData(test_data))
				    new_delegate("SUCCESS");

				return true;
			}

			
			if (Application.platform == RuntimePlatform.Android) {   // connect to MoymirComponent's native Android-module and read info
				
				// Same pattern as the user-data read; on Android, on_friend_receive alone
				// completes the request.
				res = instance.componentClass.CallStatic<bool>("plugin_getFriendsInfo", "on_friend_receive", "on_friend_error");

				if( res ) SetSafeDelegate("DELEGAT_GET_FRIENDS", new_delegate);

			}
		}
		
		return res;
	}
	
	
    /// <summary>
    /// Request friendship one user as friend of other
    /// </summary>
    /// <param name="uid">Moymir Social ID</param>
    /// <param name="rtext">Text, witch will be send to request</param>
    /// <param name="rimage">Image, that will be send with the request</param>
    /// <param name="new_delegate">Delegate witch will be called after operation finish</param>
    /// <returns>Always false</returns>
	public static bool InviteFriend(string uid, string rtext, string rimage, Action<string> new_delegate) {
		// Only stores the callback, with no null check. It runs when an on_invite_receive or
		// on_invite_error message arrives, and the method returns false either way.
		if (instance != null && instance.IsPluginInicialized()) {
			
            SetSafeDelegate("DELEGAT_INVITE", new_delegate);
			
            if (isWindows) {
            }
		}
		
		return false;
	}
	
	
    /// <summary>
    /// Request friendship one user to other
    /// </summary>
    /// <param name="uid">Moymir Social ID, for whom we want to request friendship</param>
    /// <param name="rtext">Text, witch will be send to request</param>
    /// <param name="rimage">Image, that will be send with the request</param>
    /// <param name="new_delegate">Delegate witch will be called after operation finish</param>
    /// <returns>Always false</returns>
	public static bool RequestFriend(string uid, string rtext, string rimage, Action<string> new_delegate) {
		if (instance != null && instance.IsPluginInicialized()) {
			// Image links shorter than five characters are rejected before the callback is stored,
			// so that callback never fires.
			if(rimage.Length<5) {
				Debug.LogWarning("RequestFriend: need image link");
				return false;
			}
			
			SetSafeDelegate("DELEGAT_REQUEST", new_delegate);
			
            if (isWindows) {
            }
		}
		
		return false;
	}
    
	
    /// <summary>
    /// Send message to moymir id
    /// </summary>
    /// <param name="reciever_id">Moymir Social id</param>
    /// <param name="message">Message</param>
    /// <param name="new_delegate">Delegat that will be called after operation finish</param>
    /// <returns>Always false</returns>
	static public bool SendMessage(string reciever_id, string message, Action <string> new_delegate) {
		
		
		if (instance != null && instance.IsPluginInicialized()) {
			if(new_delegate==null) {
				Debug.LogError("Inner Error. Delegate can not be null.");
				return false;
			}
				
			string message2=UnityEngine.Random.Range(-1000000, 1000000).ToString();


            if (Application.platform == RuntimePlatform.Android) {
            }
			

		}
		
        return false;
	}
	
	
	void Update() {


	}
	
	

	
	
	
	//
    //  APP`S INNER OPERATIONS
    //

	
	public static bool SaveComponentParameters(string appId, string purchase_server) {
		

		return true;
	}
	
	/// <summary>
	/// Reads Resources/PluginParams/MoymirConfig as a TextAsset and deserializes it. Any exception,
	/// including a missing asset, leaves an object with empty fields and returns false, which stops
	/// InicializePLuginComponent from connecting a platform.
	/// </summary>
	public static bool LoadComponentParameters() {
		XmlSerializer serializer = new XmlSerializer(typeof(Moymir_ComponentParametrs));
		try {
			
			Stream rs = new MemoryStream((UnityEngine.Resources.Load("PluginParams/MoymirConfig", typeof(TextAsset)) as TextAsset).bytes);
			
			StreamReader reader = new StreamReader(rs);
			currentComponentParametrs = (Moymir_ComponentParametrs)serializer.Deserialize(reader);
			rs.Dispose();
			
		}
		catch (Exception) {
			currentComponentParametrs = new Moymir_ComponentParametrs();
			
			Debug.Log("No parameters file /Resources/PluginParams/MoymirConfig.xml");
			return false;
		}
		return true;
	}
	
	
	
	/*  
	OLD WEB METHODS
	*/
    
	private static IEnumerator CallMMApiMethod(string methodName, Dictionary<string, string[]> parametrs, Action<string> reciever) {

		Debug.Log("CALLING VK API METHOD:"+methodName);
		
		string token = getToken();
		string parametrsForSend = string.Empty;
		string url = string.Format("https://api.vk.com/method/{0}?{1}access_token={2}", methodName, parametrsForSend, token);
		WWW request = new WWW(url);
		yield return request;
	}
	private static string getToken() {
		string token = string.Empty;
		return token;
	}

	/// <summary>
	/// Adapts Login to SocialInterface; any result other than "SUCCESS" maps to false. Outside the
	/// editor and Android, finish_act is never called.
	/// </summary>
	public void OpenSession(Action<bool> finish_act) {
		Debug.Log("mm login");
		Login(delegate (string result) {
				

				if(result=="SUCCESS")
				    finish_act(true);
				else
				    finish_act(false);				
				
			});
		
	}
	
	/// <summary>
	/// Always reports false and touches no session state.
	/// </summary>
	public void CloseSession(Action<bool> finish_act) {
		finish_act(false);
	}
	
	/// <summary>
	/// If GetUserDataAsync rejects the call (no instance, or the native call refused), finish_act
	/// is never called.
	/// </summary>
	public void ReadUserData(Action<bool> finish_act) {
	
		
		GetUserDataAsync(delegate (string result) {

				if(result=="SUCCESS")
				    finish_act(true);
				else
				    finish_act(false);
				
			});

    }
	
	public void ReadFriends(Action<bool> finish_act) {
		
		GetFriendsDataAsync(delegate (string result) {
				if(result=="SUCCESS")
				    finish_act(true);
				else
				    finish_act(false);
			});

	}
	
	/// <summary>
	/// Reports the same three permissions every time, without asking the network.
	/// </summary>
	public void CheckPermissions(Action<SocialPermission[]> finish_act) {
		
		SocialPermission[] permissions = new SocialPermission[]{SocialPermission.Friends, SocialPermission.Request, SocialPermission.Publish};
		finish_act(permissions);
	}
	
	/// <summary>
	/// Ignores the requested list and answers with the fixed set from CheckPermissions.
	/// </summary>
	public void GetPermissions(SocialPermission[] permissions, Action<SocialPermission[]> finish_act) {
		Debug.LogWarning("Moymir component don't support permissions");
		CheckPermissions(finish_act);
	}

	
	public void ReadLocalization(Action<string> finish_act) {
		string lc="ru";
		finish_act(lc);
	}
	
	/// <summary>
	/// Goes through RequestFriend, so an image link under five characters means finish_act is never
	/// called.
	/// </summary>
	public void SendRequest(string friendSocialId, string message, string imageLink, System.Action<string> finish_act) {
		
        RequestFriend(friendSocialId, message, imageLink, delegate (string result) {

            Debug.Log("MM Request result: " + result);
				
            finish_act(result=="SUCCESS" ? "SUCCESS" : "FAIL");
				
        });
		
		
	}
	
	
	/// <summary>
	/// Returns whatever MoymirData holds; ReadUserData or ReadFriends fill it first.
	/// </summary>
	public SocialData GetUserData() {
		return MoymirData.userInfo;
	}
	
	public SocialData[] GetFriends () {
		
		
		return MoymirData.friendsInfo.ToArray();
	}
	
	
	
	void Awake()  {
		
	}
	
	
  /// <summary>
  /// The public fields and the parameterless constructor fit XmlSerializer; the empty strings are
  /// what remains when no config loads.
  /// </summary>
  public class Moymir_ComponentParametrs {

		public string ApplicationID;
		public string PrivateKey;
		public string PurchaseServer;

		public Moymir_ComponentParametrs() {
			this.ApplicationID = string.Empty;
			this.PrivateKey = string.Empty;
			this.PurchaseServer = string.Empty;
		}
	}
	

}
