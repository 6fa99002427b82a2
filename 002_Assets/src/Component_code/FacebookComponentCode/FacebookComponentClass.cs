/*
 * Bridges a Unity game to Facebook, mostly through an Android Java plugin class and partly through
 * Graph API web requests. Callers start an operation through a static method. On Android the
 * method forwards to the plugin and stores the caller's callback in a static delegate field. The
 * plugin later sends a text message to FacebookRequestReceiver, which matches it to the pending
 * delegate, invokes it once and clears it. InicializePLuginComponent must run first, because it
 * sets the shared instance and the componentClass handle that nearly every later call
 * dereferences. The instance methods at the end wrap these static calls in the bool and string
 * callback shapes that the social interfaces expect.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;

public class FacebookComponent : BaseComponentClass, SocialInterface
{
    /// <summary>
    /// Standard app event names, intended as the name argument of LogEvent; they are passed through
    /// to the plugin unchanged.
    /// </summary>
    public const string FBAppEventNameActivatedApp      = "fb_mobile_activate_app";
    public const string FBAppEventNameCompletedRegistration = "fb_mobile_complete_registration";
    public const string FBAppEventNameViewedContent     = "fb_mobile_content_view";
    public const string FBAppEventNameSearched          = "fb_mobile_search";
	public const string FBAppEventNameRated             = "fb_mobile_rate";
	public const string FBAppEventNameCompletedTutorial = "fb_mobile_tutorial_completion";
	public const string FBAppEventNameAddedToCart       = "fb_mobile_add_to_cart";
	public const string FBAppEventNameAddedToWishlist   = "fb_mobile_add_to_wishlist";
	public const string FBAppEventNameInitiatedCheckout = "fb_mobile_initiated_checkout";
	public const string FBAppEventNameAddedPaymentInfo  = "fb_mobile_add_payment_info";
	public const string FBAppEventNamePurchased         = "fb_mobile_purchase";
	public const string FBAppEventNameAchievedLevel     = "fb_mobile_level_achieved";
	public const string FBAppEventNameUnlockedAchievement = "fb_mobile_achievement_unlocked";
	public const string FBAppEventNameSpentCredits      = "fb_mobile_spent_credits";
    
    /// <summary>
    /// Parameter keys for the additionalParameters dictionary of LogEvent; the dictionary is split
    /// into parallel key and value arrays before it reaches the plugin.
    /// </summary>
    public const string FBAppEventParameterNameCurrency               = "fb_currency";
	public const string FBAppEventParameterNameRegistrationMethod     = "fb_registration_method";
	public const string FBAppEventParameterNameContentType            = "fb_content_type";
	public const string FBAppEventParameterNameContentID              = "fb_content_id";
	public const string FBAppEventParameterNameSearchString           = "fb_search_string";
	public const string FBAppEventParameterNameSuccess                = "fb_success";
	public const string FBAppEventParameterNameMaxRatingValue         = "fb_max_rating_value";
	public const string FBAppEventParameterNamePaymentInfoAvailable   = "fb_payment_info_available";
	public const string FBAppEventParameterNameNumItems     		  = "fb_num_items";
	public const string FBAppEventParameterNameLevel                  = "fb_level";
	public const string FBAppEventParameterNameDescription			  = "fb_description";
    
    
    /// <summary>
    /// Maps the permission strings sent to the plugin, the ones CheckPermissions reads back from
    /// granted_permissions on the web player, and the ones GetPermissions builds from
    /// SocialPermission values.
    /// </summary>
    public class Permission
    {
        public const string friends = "user_friends";
        public const string publish = "publish_actions";
        public const string email   = "email";
    }
    
    /// <summary>
    /// String forms of boolean event parameter values, such as the value for
    /// FBAppEventParameterNameSuccess, because every parameter value travels as a string.
    /// </summary>
    public const string FBAppEventParameterValueNo  = "0";
	public const string FBAppEventParameterValueYes = "1";

    /// <summary>
    /// Configuration deserialized by LoadComponentParameters from an XML asset whose root element
    /// must be FacebookParams. Fields missing from the XML keep the empty strings set in the
    /// constructor.
    /// </summary>
    [XmlRoot("FacebookParams")]
    public class FacebookParams
    {
        public string ios_suffix;
        public string ApplicationID;
        public string FBUpdateServer;
        public string fbDisplayName;
        /// <summary>
        /// Gives every field an empty string rather than null, so code that reads currentParameters
        /// after a failed load still sees non-null values.
        /// </summary>
        public FacebookParams()
        {
            ios_suffix      = string.Empty;
            ApplicationID   = string.Empty;
            FBUpdateServer  = string.Empty;
            fbDisplayName   = string.Empty;
        }
    }
    /// <summary>
    /// Assigned in InicializePLuginComponent. The static methods below reach the plugin handle and
    /// StartCoroutine through it, so initialization has to happen before any of them.
    /// </summary>
    public static FacebookComponent instance = null;

    /// <summary>
    /// Version codes handed to the plugin system during initialization; only the Android one is
    /// passed in the shown code.
    /// </summary>
    public static int    ANDROID_PLUGIN_VERSION_CODE = 1;
    public static int    IOS_PLUGIN_VERSION_CODE = 1;
    public static int    WEB_PLUGIN_VERSION_CODE = 1;

    /// <summary>
    /// Permission list that base_permissions_str joins into a comma-separated string.
    /// </summary>
    public static string[] base_permissions = new string[] { };
    /// <summary>
    /// Read only by CheckPermissions on the web player, where each recognised string is mapped to a
    /// SocialPermission and unrecognised strings are skipped.
    /// </summary>
    public static string[] granted_permissions = new string[] { };

    /// <summary>
    /// Joins base_permissions with commas, for example {"email","user_friends"} gives
    /// "email,user_friends". A comma is added before an item only once the accumulated text is
    /// longer than one character.
    /// </summary>
    public static string base_permissions_str
    {
        get
        {
            string _perm = string.Empty;
            foreach(string str in base_permissions)
            {
                if(_perm.Length > 1)
                {
                    _perm += ",";
                }
                _perm += str;
            }
            return _perm;
        }
    }

    // ==================================================
    #region Delegates
    public delegate void TransactionResultDelegate(TransactionResult openingResult);
	/// <summary>
	/// Result callback that also carries a count. FacebookRequestReceiver always passes 0 for it.
	/// </summary>
	public delegate void RequestResultDelegate(TransactionResult openingResult, int friendCount);
	/// <summary>
	/// Receives the key and value pairs that FacebookData.GetIntentParameters extracts from the
	/// JSON handed to IntentHandler.
	/// </summary>
	public delegate void IntentHandlerDelegate(Dictionary<string, string> intentStartParamters);
	public delegate void StringResultDelegate(string _str);
    
    /// <summary>
    /// Two-state outcome that every Facebook callback here reports. The wrappers near the end
    /// convert it to a bool or a "SUCCESS"/"FAIL" string.
    /// </summary>
    public enum TransactionResult
    {
        TransactionSuccess,
        TransactionFailure
    }
    #endregion

    /// <summary>
    /// Root path of the Graph call in deleteRequests, which fetches this user's app requests.
    /// </summary>
    public static string currentUserID = "me";
    public static bool isLogin_finished = false;
    /// <summary>
    /// Replaced by LoadComponentParameters on every load, and with a fresh default object when the
    /// load fails.
    /// </summary>
    public static FacebookParams currentParameters = new FacebookParams();
    
    // ==================================================
    #region Delegates
    public static TransactionResultDelegate sessionDelegate = null;
    /// <summary>
    /// Pending-result slots, one per kind of operation. Starting an operation overwrites its slot,
    /// so a second request before the first result arrives replaces the earlier callback.
    /// FacebookRequestReceiver nulls a slot after it delivers one result.
    /// </summary>
    public static TransactionResultDelegate permissionRequestDelegate = null;
    public static TransactionResultDelegate getUserDataDelegate = null;
	public static StringResultDelegate getUserLocaleDelegate = null;
    public static TransactionResultDelegate getFriendsDataDelegate = null;
    public static TransactionResultDelegate getInvitableFriendsDataDelegate = null;
    public static TransactionResultDelegate feedDialogDelegate = null;
    public static TransactionResultDelegate shareCustomStoryDelegate = null;
    public static TransactionResultDelegate postPhotoDelegate = null;
    public static TransactionResultDelegate requestDialogDelegate = null;
    public static TransactionResultDelegate notificationResultDelegate = null;
    /// <summary>
    /// Set only on Android by SetIntentDataHandler and invoked by IntentHandler when the plugin
    /// delivers intent JSON.
    /// </summary>
    public static IntentHandlerDelegate intentProcessDelegate = null;
    
    public static TransactionResultDelegate Login_delegate = null;
    /// <summary>
    /// Filled by the SendRequestDialog overload that takes a RequestResultDelegate. It is answered
    /// by the same plugin messages as requestDialogDelegate.
    /// </summary>
    public static RequestResultDelegate requestResultDialogDelegate = null;
    #endregion
    /// <summary>
    /// Screen size recorded at the last resize in UpdateFBFrameAutoresize. Because both start at 0,
    /// the first call with autosize enabled always applies the resolution.
    /// </summary>
    private static int swidth = 0;
    private static int sheight = 0;

    /// <summary>
    /// Turned on by SetFBFrameAutoresize. It gates the resize work in UpdateFBFrameAutoresize and
    /// the sizing script in InsertFBFrameBanner.
    /// </summary>
    private static bool is_useAutosize = false;

    /// <summary>
    /// Tracks whether friend data has already been sorted, so SortFriendsAlphabetically sorts only
    /// on a change from off to on.
    /// </summary>
    public static bool is_sortFriendsAlphabetic = false;
    /// <summary>
    /// Cleared by reqDelegate when a request dialog result comes back.
    /// </summary>
    public static bool is_FBDialogShowed = false;

    /// <summary>
    /// Target width and height in pixels, stored by SetFBFrameAutoresize.
    /// </summary>
    private static int autowidth;
    private static int autoheight;

#region WWWResponseReciever
    /// <summary>
    /// Callback shape that CallFBGraphApiMethod invokes once its web request completes. The
    /// optional action and dictionary are passed through untouched, so each receiver decides
    /// whether it uses them.
    /// </summary>
    public delegate void WWWResponseReciever(WWW response, Action<bool> onResponseAction = null, IDictionary additionalParams = null);

    /// <summary>
    /// Parses the user profile text into FacebookData and reports success, then starts
    /// deleteRequests to clear this user's pending app requests. Any exception on the way closes
    /// the session and reports failure instead.
    /// </summary>
    private static WWWResponseReciever UserDataReciever = (response, onResponse, p) => {
        try
        {
            bool isLoaded = FacebookData.SetUserData(response.text);
            Debug.Log("UserDataLoaded=" + isLoaded);
            getUserDataDelegate(TransactionResult.TransactionSuccess);
            Debug.Log("USERS DATA RECIEVED. User ID=" + FacebookData.userFacebookBaseInfo.socialId);
            deleteRequests();
        }catch(Exception exc)
        {
            Debug.Log("Login Facebook Error:" + exc.Message);
            CloseSession();
            getUserDataDelegate(TransactionResult.TransactionFailure);
        }
    };
    /// <summary>
    /// Parses the friends response into FacebookData and reports success. Any exception during
    /// parsing or the callback reports failure and logs the message.
    /// </summary>
    private static WWWResponseReciever FriendsDataReciever = (response, onResponse, p) => {
        try
        {
            string str = response.text;
            Debug.Log("FRIENDS DATA:" + str);
            bool isFriendsDataLoaded = (FacebookData.SetFriendsData(str));
            Debug.Log("FRIENDS DATA RECIEVED=" + isFriendsDataLoaded);
            getFriendsDataDelegate(TransactionResult.TransactionSuccess);
            Debug.Log("Friends count:" + FacebookData.userFriendsFacebookBaseInfo.Count);
        }catch(Exception exc)
        {
            getFriendsDataDelegate(TransactionResult.TransactionFailure);
            Debug.Log(exc.Message);
        }
    };

    /// <summary>
    /// Same flow as FriendsDataReciever, but stores the text through SetInvitableFriendsData and
    /// answers getInvitableFriendsDataDelegate.
    /// </summary>
    private static WWWResponseReciever InvitableFriendsDataReciever = (response, onResponse, p) => {
        try
        {
            string str = response.text;
            Debug.Log("FRIENDS DATA:" + str);
            bool isFriendsDataLoaded = FacebookData.SetInvitableFriendsData(str);
            Debug.Log("FRIENDS DATA RECIEVED=" + isFriendsDataLoaded);
            getInvitableFriendsDataDelegate(TransactionResult.TransactionSuccess);
            Debug.Log("Friends count:" + FacebookData.userFriendsFacebookBaseInfo.Count);
        }catch(Exception exc)
        {
            getInvitableFriendsDataDelegate(TransactionResult.TransactionFailure);
            Debug.Log(exc.Message);
        }
    };

    /// <summary>
    /// Decides whether one permission is granted from a permissions response. The name to look for
    /// must arrive in additionalParams under "checkingPermission", otherwise the answer is false.
    /// Only the first entry in "data" whose "permission" matches counts, and it yields true only
    /// when its "status" is "granted". For example, [{permission:"email",status:"declined"}]
    /// checked for "email" gives false. A response error, a missing match or a parse exception also
    /// gives false.
    /// </summary>
    private static WWWResponseReciever PermissionsReciever = (response, onResponse, p) =>
    {
        if(p.Contains("checkingPermission"))
        {
            string givedPermission = p["checkingPermission"] as string;
            if(string.IsNullOrEmpty(response.error))
            {
                try
                {
                    Debug.Log("PERMISSIONS:" + response.text);
                    Hashtable jsonResp = MiniJSON_dortador.jsonDecode(response.text) as Hashtable;
                    ArrayList jsonData = jsonResp["data"] as ArrayList;
                    foreach (Hashtable item in jsonData)
                    {
                        if (item["permission"].Equals(givedPermission))
                        {                    
                            if (item["status"].Equals("granted"))
                            {
                                Debug.Log(givedPermission + ":" + true);
                                    onResponse(true);
                            }
                            else
                            {
                                Debug.Log(givedPermission + ":" + false);
                                onResponse(false);
                            }
                            return;
                        }
                    }
                    onResponse(false);
                }catch(Exception exc)
                {
                    onResponse(false);
                    Debug.Log(exc.Message);
                }
            }
            else
            {
                Debug.Log("CHECKING PERMISSION ERROR:" + response.error);
                onResponse(false);
            }
        }
        else
        {
            Debug.Log("CHECKING PERMISSION FAILED - NO PERMISSION WAS GIVEN TO CHECK:" + response.error);
            onResponse(false);
        }
    };

    /// <summary>
    /// Only logs the response text on success. onResponse is called, with false, only when an
    /// exception occurs or the response reports an error.
    /// </summary>
    private static WWWResponseReciever PermissionRequestReciever = (response, onResponse, p) => {
        if(string.IsNullOrEmpty(response.error))
        {
            try
            {
                string str = response.text;
                Debug.Log("PERMISSIONS RESULT:" + str);
            }catch(Exception exc)
            {
                onResponse(false);
                Debug.Log(exc.Message);
            }
        }
        else
        {
            Debug.Log("REQUEST PERMISSION ERROR:"+response.error);
            onResponse(false);
        }
    };

    /// <summary>
    /// Collects the "id" of every entry in the response's "data" array and starts one Graph call
    /// per id with method=delete. For example, data [{id:"1"},{id:"2"}] starts two calls, to paths
    /// "1" and "2", each with query "method=delete&amp;". Any exception, such as a missing "data"
    /// key, is logged and no deletions start.
    /// </summary>
    private static WWWResponseReciever DeleteRequestsReciever = (response, onResponse, p) =>
    {
        try
        {
            string str = response.text;
            Debug.Log(str);
            Hashtable jsonResp = MiniJSON_dortador.jsonDecode(str) as Hashtable;
            ArrayList jsonData = jsonResp["data"] as ArrayList;
            Hashtable[] responses = new Hashtable[jsonData.Count];
            List<string> ids = new List<string>();
            for (int i = 0; i < jsonData.Count; i++)
            {
                responses[i] = jsonData[i] as Hashtable;
                ids.Add(responses[i]["id"].ToString());
            }
		// One parameter dictionary is built once and shared by all the delete calls, since every
		// call sends the same method value.
		Dictionary<string, string[]> req = new Dictionary<string, string[]>();
		req.Add("method", new string[] { "delete" });
            for (int i = 0; i < ids.Count; i++)
            {
                Debug.Log("DELETING REQUEST:" + ids[i]);
			instance.StartCoroutine(CallFBGraphApiMethod(ids[i], string.Empty, req, DeleteRequestResultReciever));
            }
        }catch(Exception exc)
        {
            Debug.Log("DeleteRequestsReciever Error:");
            Debug.Log(exc.Message);
        }
    };

    /// <summary>
    /// Logs the body of each single delete call; its outcome is not passed back to any caller.
    /// </summary>
    private static WWWResponseReciever DeleteRequestResultReciever = (response, onResponse, p) =>
    {
        string str = response.text;
        Debug.Log(str);
    };
    #endregion
    // ==================================================
    // ==================================================
    public static void SortFriendsAlphabetically(bool _isSort)
    {
        // Sorting happens only when turning sorting on from off. Passing false records the flag
        // but leaves the current order as it is.
        if (_isSort && !is_sortFriendsAlphabetic)
        {
            FacebookData.SortFriendsData();
        }
        is_sortFriendsAlphabetic = _isSort;
    }

    /// <summary>
    /// Builds page script for a banner above the player. An empty or one-character with_src_reload
    /// is dropped, while a longer one becomes a statement that sets the embed's src.
    /// </summary>
    public static void InsertFBFrameBanner(string _bname, int _hei, string _bhtml, string with_src_reload = "", string aelem = "")
    {
        if (with_src_reload == null)
            with_src_reload = string.Empty;
        if (with_src_reload.Length > 1)
            with_src_reload = "content.setAttribute('src', '" + with_src_reload + "');";

        string _resize = string.Empty;
        string body = string.Empty;
        // The resize script is added only when SetFBFrameAutoresize has turned autosize on, and it
        // uses the stored autowidth and autoheight.
        if(is_useAutosize)
        {
            _resize = @"
				var content = document.getElementsByTagName('embed')[0];
				content.setAttribute('width', '" + autowidth + @"');
				content.setAttribute('height', '" + autoheight + @"');							// position: absolute; top: 4px;
				content.setAttribute('style', 'display: block; width: " + autowidth + @"px; height: " + autoheight + @"px; position: relative; top: 4px; margin: auto;');
			";
        }


        // A non-empty aelem is replaced by script that inserts it as a second block; an empty or
        // null one is replaced by an empty string so the concatenation below stays valid.
        if(!string.IsNullOrEmpty(aelem))
        {
            aelem = @"
				var aElement = document.createElement('div');
				aElement.setAttribute('id', 'aElement');
				aElement.setAttribute('style', 'text-align: center; width: 100%; height: "+_hei+@"px; white-space: nowrap; position: relative; top: 8px');
				aElement.innerHTML = ('"+aelem+@"');
				body.insertBefore(aElement, body.lastChild);
			";
        }else
        {
            aelem = string.Empty;
        }
        string inject = @"
			var body = document.getElementsByTagName('body')[0];
			var prevElement = document.getElementById('" + _bname + @"');
			var aElement = document.getElementById('aElement');
			
			if(!prevElement){
				var container = document.getElementById('unityPlayerEmbed');
				container.setAttribute('style', 'position: relative');
				
				" + _resize + @"
				
				var headerElement = document.createElement('div');
				headerElement.setAttribute('id', '" + _bname + @"');
				headerElement.setAttribute('style', 'text-align: center; width: 100%; height: "+_hei+@"px; white-space: nowrap; position: relative;');
				headerElement.innerHTML = ('" + _bhtml + @"');
				var insertionPoint = body.children[0]; body.insertBefore(headerElement, insertionPoint);
				
				" + aelem + @"
				
				" + with_src_reload + @"
			}
		";
    }

    /// <summary>
    /// Wraps the frame markup in double quotes so it becomes a string literal inside the generated
    /// script, then logs the resulting script.
    /// </summary>
    public static void InsertFBSideBanner(string _bname, Vector2 _bk_size, Vector2 _outshift, string _bframe)
    {
        _bframe = "\"" + _bframe + "\"";
        string outframe = @"
			var body = document.getElementsByTagName('body')[0];
			var container = document.getElementById('unityPlayerEmbed');
			var bElement = document.getElementById('" + _bname + @"');
			
			if(!bElement){
				var bannerElement = document.createElement('div');
				bannerElement.setAttribute('id', '" + _bname + @"');
				bannerElement.setAttribute('style', 'text-align: center; margin: 0 0 0 " + _outshift.x + "px; width: " + _bk_size.x + "px; height: " + _bk_size.y + @"px; white-space: nowrap; display: block; position: absolute; left: 50%; top: " + _outshift.y + @"px');
				bannerElement.innerHTML = (" + _bframe + @");
				container.insertBefore(bannerElement, container.lastChild.nextSibling);
			}
		";

        Debug.Log("injection: " + outframe);
    }

    /// <summary>
    /// Reads the current access token from the Android plugin. CallFBGraphApiMethod and
    /// ShareCustomStoryCoroutine fetch it again for every request.
    /// </summary>
    public static string getToken()
    {
        return instance.componentClass.CallStatic<string>("plugin_getUserAccessToken");
    }

    /// <summary>
    /// Starts the request list fetch and returns true at once; the deletions happen later in
    /// DeleteRequestsReciever.
    /// </summary>
    public static bool deleteRequests()
    {
        Dictionary<string, string[]> stringParams = new Dictionary<string, string[]>();
        instance.StartCoroutine(CallFBGraphApiMethod(currentUserID, "/apprequests", stringParams, DeleteRequestsReciever));
        return true;
    }

    /// <summary>
    /// Coroutine behind every Graph call here. It builds the URL from the user id, the method path,
    /// the stringified parameters and the access token, waits for the web request, then hands the
    /// finished request to the receiver. The receiver runs even when the request failed, so each
    /// receiver checks error itself or relies on its own try block.
    /// </summary>
    private static IEnumerator CallFBGraphApiMethod(string userID, string MethodName, Dictionary<string, string[]> parametrs, WWWResponseReciever reciever, Action<bool> onResponseAction = null, IDictionary additionalParams = null)
    {
        Debug.Log("CALLING FB API METHOD:" + MethodName);
        // Stores the token in the static fb_token as a side effect before it is used in the URL.
        fb_token = getToken();

        string parametrsForSend = string.Empty;
        if(parametrs != null && parametrs.Count > 0)
        {
            // Because each stringified parameter ends with "&", access_token can be appended
            // directly afterwards. With no parameters the query starts straight with access_token.
            parametrsForSend = StringifyAdditionalParams(parametrs);
        }
        WWW request = new WWW(string.Format("https://graph.facebook.com/v2.2/{0}{1}?{2}access_token={3}", userID, MethodName, parametrsForSend, fb_token));
        // The logged URL leaves out the token part.
        Debug.Log("REQUEST SENDED:" + string.Format("https://graph.facebook.com/v2.2/{0}{1}?{2}", userID, MethodName, parametrsForSend));
        yield return request;
        reciever(request, onResponseAction, additionalParams);
    }

    /// <summary>
    /// Turns each key into "key=v1,v2&amp;" with the values joined by commas and written as-is. For
    /// example, {"fields":["id","name"],"method":["delete"]} gives
    /// "fields=id,name&amp;method=delete&amp;", in the dictionary's enumeration order.
    /// </summary>
    private static string StringifyAdditionalParams(Dictionary<string, string[]> parametrs)
    {
        string result = string.Empty;
        foreach (string key in parametrs.Keys)
        {
            string values = string.Empty;
            int valuesCount = parametrs[key].Length;
            for (int i = 0; i < valuesCount; i++)
            {
                values += parametrs[key][i];
                if (i < valuesCount - 1)
                {
                    values += ",";
                }
            }
            result = result + key + "=" + values + "&";
        }
        return result;
    }
    
    /// <summary>
    /// Result handler for a request dialog. A non-empty Error reports failure and anything else
    /// reports success; either way the dialog flag is cleared first.
    /// </summary>
    private static void reqDelegate(FBResult req)
    {
        Debug.Log("reqDelegate err: " + req.Error + "; text:" + req.Text);

        is_FBDialogShowed = false;

        if (requestDialogDelegate != null)
        {
            if (req.Error != null && req.Error.Length > 0)
            {
                requestDialogDelegate(TransactionResult.TransactionFailure);
            }
            else
            {
                requestDialogDelegate(TransactionResult.TransactionSuccess);
            }
        }
    }

    /// <summary>
    /// Reports success whenever a feed dialog delegate is set, whatever the result holds.
    /// </summary>
    private static void feedDelegate(FBResult req)
    {
        Debug.Log("feedDialogDelegate err: " + req.Error + "; text:" + req.Text);

        if (feedDialogDelegate != null)
        {
            feedDialogDelegate(TransactionResult.TransactionSuccess);
        }
    }

    /// <summary>
    /// Stores the autosize switch and target size read by InsertFBFrameBanner and
    /// UpdateFBFrameAutoresize. It applies nothing by itself.
    /// </summary>
    public static void SetFBFrameAutoresize(bool isUse, int _wid, int _hei)
    {
        is_useAutosize = isUse;
        autowidth = _wid;
        autoheight = _hei;
    }

    /// <summary>
    /// Meant to be polled. It acts only when autosize is on and the screen size differs from the
    /// size recorded last time, so repeated calls at the same size do nothing. For example, a
    /// window going from 800x600 to 1024x768 triggers one SetResolution to autowidth x autoheight
    /// and records 1024x768.
    /// </summary>
    public static void UpdateFBFrameAutoresize()
    {
        if (is_useAutosize)
        {
            if (swidth != Screen.width || sheight != Screen.height)
            {
                swidth = Screen.width;
                sheight = Screen.height;

                string inject = @"
					var unity = document.getElementById('unityPlayer');
					
					if(unity == null)unity = document.getElementById('unityPlayerEmbed');
					
					if(unity != null){
						unity.style.height = '"+autoheight+@"px';
						unity.children[0].style.height = '"+autoheight+@"px';
					}
				";
                FBScreen.SetResolution(autowidth, autoheight, false);
            }
        }
    }

    // ==================================================
    /// <summary>
    /// Sets the intent data handler.
    /// </summary>
    /// <param name="newDelegate">New delegate.</param>
    public static void SetIntentDataHandler(IntentHandlerDelegate newDelegate)
	{
		// On other platforms the handler is not stored and the plugin is not told, so
		// IntentHandler never fires.
		if(Application.platform == RuntimePlatform.Android)
		{
			intentProcessDelegate = newDelegate;
			// Tells the plugin to report request state to this object's IntentHandler method.
			instance.componentClass.CallStatic("plugin_handleRequestsState", "IntentHandler");
		}
	}
    
    // ==================================================
    /// <summary>
    /// Shows the feed dialog.
    /// </summary>
    /// <param name="link">Link.</param>
    /// <param name="description">Description.</param>
    /// <param name="name">Name.</param>
    /// <param name="caption">Caption.</param>
    /// <param name="picture">Picture.</param>
    /// <param name="receiver">Receiver.</param>
    public static void ShowFeedDialog(string link, string description, string name, string caption, string picture, TransactionResultDelegate receiver = null)
    {
        // Only stores the callback for FacebookRequestReceiver, which answers it on
        // feedDialogSuccess or feedDialogCanceled.
        if(instance.IsPluginInicialized())
        {
            feedDialogDelegate = receiver;
        }
    }

    /// <summary>
    /// ShowShareDialog
    /// </summary>
    /// <param name="link">Link.</param>
    /// <param name="description">Description.</param>
    /// <param name="name">Name.</param>
    /// <param name="caption">Caption.</param>
    /// <param name="picture">Picture.</param>
    /// <param name="receiver">Receiver.</param>
    public static void ShowShareDialog(string link, string description, string name, string caption, string picture, TransactionResultDelegate receiver = null)
    {
        if (instance.IsPluginInicialized())
        {
            feedDialogDelegate = receiver;
        }
    }

    /// <summary>
    /// Shares the custom story. Share requires ‘publish_actions’ permissions.
    /// </summary>
    /// <param name="story_url">Story URL.</param>
    /// <param name="object_type">Object type.</param>
    /// <param name="object_id">Object URL.</param>
    /// <param name="message">Message.</param>
    /// <param name="receiver">Receiver.</param>
    public static void ShareCustomStory(string story_url, string object_type, string object_id, string message, TransactionResultDelegate receiver = null)
    {
        // Unlike most entry points, this one checks instance for null and reads the flag field
        // directly.
        if (instance != null && instance.isPluginInicialized)
        {
            instanceForCoroutine.StartCoroutine(instance.ShareCustomStoryCoroutine(story_url, object_type, object_id, message, receiver));
        }
    }

    /// <summary>
    /// Posts a custom story as a form to story_url. The token string "expired" ends the coroutine
    /// with failure before any request. On success the receiver is told first, and then the story
    /// id from the JSON reply is logged.
    /// </summary>
    private IEnumerator ShareCustomStoryCoroutine(string story_url, string object_type, string object_id, string message, TransactionResultDelegate receiver = null)
    {
        string access_token = getToken();
        if(access_token.Equals("expired"))
        {
            if(receiver != null)
            {
                receiver(TransactionResult.TransactionFailure);
            }
            yield break;
        }
        WWWForm shareData = new WWWForm();
        // The object type is used as the form field name and the object id as its value.
        shareData.AddField(object_type, object_id);
        shareData.AddField("message", message);
        shareData.AddField("access_token", access_token);

        Debug.Log("Starting share");
        WWW share = new WWW(story_url, shareData);
        yield return share;
        if (string.IsNullOrEmpty(share.error))
        {
            IDictionary story_data = MiniJSON_dortador.jsonDecode(share.text) as IDictionary;
            if (receiver != null)
            {
                receiver(TransactionResult.TransactionSuccess);
            }
            Debug.Log("Published Story ID:" + story_data["id"]);
        }
        else
        {
            Debug.Log("FAILED TO PUBLISH CUSTOM STORY:" + share.error);
            if (receiver != null)
            {
                receiver(TransactionResult.TransactionFailure);
            }
        }
    }
    
    // ==================================================
    /// <summary>
    /// Posts the photo on facebook.
    /// </summary>
    /// <param name="imageBytes">Image bytes.</param>
    /// <param name="message">Message.</param>
    /// <param name="url">URL.</param>
    /// <param name="receiver">Receiver.</param>
    public static void PostPhotoOnFacebook(byte[] imageBytes, string message, string url, TransactionResultDelegate receiver = null)
    {
        // Only stores the callback. FacebookRequestReceiver completes it on postPhotoSuccess or
        // postPhotoCancel.
        if (instance.IsPluginInicialized())
        {
            postPhotoDelegate = receiver;
        }
    }
    
    // ==================================================
    public override bool InicializePLuginComponent()
    {
        // Repeated calls return true once initialization has succeeded, so the instance and
        // parameters are not reset.
        if (isPluginInicialized) return true;
        instance = this;
        isPluginInicialized = false;
        // Parameters are loaded before the platform check, so currentParameters is refreshed on
        // every platform.
        LoadComponentParameters();
        Debug.Log("Application.platform=" + Application.platform);
		if (Application.platform == RuntimePlatform.Android)
		{
            // Registers the Java component with the plugin system, giving it this GameObject's
            // name and the method name FacebookRequestReceiver as the target for its result
            // messages.
            isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass", gameObject.name, "FacebookRequestReceiver", ANDROID_PLUGIN_VERSION_CODE);
            if (isPluginInicialized)
            {
                    // The Java class handle is created only after the plugin system accepts the
                    // component. Every later CallStatic goes through this handle.
                    componentClass = new AndroidJavaClass("com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass");
            }
		}
        // Stays false on platforms other than Android.
        return isPluginInicialized;
    }

    #region FACEBOOK PLUGIN METHODS
    // ==================================================
    private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	// ==================================================
	public void FacebookRequestReceiver(string messageFromJava)
	{
		if(PluginParameters.pluginParameters.isDebugBuild) Debug.Log("Message from FB component " + messageFromJava);
        // login
		if(sessionDelegate != null)
		{
			if(messageFromJava == "SessionOpenSuccess")
			{
				sessionDelegate(TransactionResult.TransactionSuccess);
				sessionDelegate = null;
			} else
			if(messageFromJava == "SessionOpenFailure")
			{
				sessionDelegate(TransactionResult.TransactionFailure);
				sessionDelegate = null;
			}
		}
        //permissions
        if(permissionRequestDelegate != null)
		{
			if(messageFromJava == "RequestPermissionsEnded")
			{
				permissionRequestDelegate(TransactionResult.TransactionSuccess);
				permissionRequestDelegate = null;
			} else
			if(messageFromJava == "RequestPermissionsFailure")
			{
				permissionRequestDelegate(TransactionResult.TransactionFailure);
				permissionRequestDelegate = null;
			}
		}
        //users data
        if(getUserDataDelegate != null)
		{
			// The data for a successful user request is not in the message itself; it is pulled
			// from the plugin with GetTransactionJSONResult. A parse failure in FacebookData turns
			// the outcome into failure.
			if(messageFromJava == "user_request")
			{
                if(FacebookData.SetUserData(GetTransactionJSONResult()))
                {
				    getUserDataDelegate(TransactionResult.TransactionSuccess);
                }else
                {
                    getUserDataDelegate(TransactionResult.TransactionFailure);
                }
				getUserDataDelegate = null;
			} else
			if(messageFromJava == "user_request_error")
			{
				getUserDataDelegate(TransactionResult.TransactionFailure);
				getUserDataDelegate = null;
			}
		}

        //friends data - invitable
        if(getInvitableFriendsDataDelegate != null)
		{
			if(messageFromJava == "invitable_friends_request")
			{
                if(FacebookData.SetInvitableFriendsData(GetTransactionJSONResult()))
                {
				    getInvitableFriendsDataDelegate(TransactionResult.TransactionSuccess);
					getInvitableFriendsDataDelegate = null;
				}else
				{
					getInvitableFriendsDataDelegate(TransactionResult.TransactionFailure);
					getInvitableFriendsDataDelegate = null;
				}
			} else
			if(messageFromJava == "invitable_friends_request_error")
			{
				getInvitableFriendsDataDelegate(TransactionResult.TransactionFailure);
				getInvitableFriendsDataDelegate = null;
			}
		}
        //friends data
		if(getFriendsDataDelegate != null)
		{
		if(messageFromJava == "friends_request")
			{
                // Same pull-and-parse pattern as the user request, here stored through
                // SetFriendsData.
                if(FacebookData.SetFriendsData(GetTransactionJSONResult()))
                {
				    getFriendsDataDelegate(TransactionResult.TransactionSuccess);
                }else
                {
                    getFriendsDataDelegate(TransactionResult.TransactionFailure);
                }
				getFriendsDataDelegate = null;
			} else
			if(messageFromJava == "friends_request_error")
			{
				getFriendsDataDelegate(TransactionResult.TransactionFailure);
				getFriendsDataDelegate = null;
			}
		}
        //dialogs
		if(feedDialogDelegate != null)
		{
			// Plain if rather than else-if; after the first branch clears the delegate the second
			// branch still runs, but only one of the two strings can match.
			if(messageFromJava == "feedDialogSuccess")
			{
				feedDialogDelegate(TransactionResult.TransactionSuccess);
				feedDialogDelegate = null;
			}
			if(messageFromJava == "feedDialogCanceled")
			{
				feedDialogDelegate(TransactionResult.TransactionFailure);
				feedDialogDelegate = null;
			}
		}
		if(requestDialogDelegate != null)
		{
			if(messageFromJava == "requestDialogCanceled")
			{
				requestDialogDelegate(TransactionResult.TransactionFailure);
				requestDialogDelegate = null;
			} else
			if(messageFromJava == "requestSended")
			{
				requestDialogDelegate(TransactionResult.TransactionSuccess);
				requestDialogDelegate = null;
			}
		}
		// The count reported with success is always 0, since none is read from the plugin.
		if(requestResultDialogDelegate != null)
		{
			if(messageFromJava == "requestDialogCanceled")
			{
				requestResultDialogDelegate(TransactionResult.TransactionFailure, 0);
				requestResultDialogDelegate = null;
			} else
			if(messageFromJava == "requestSended")
			{
				int _count = 0;
				requestResultDialogDelegate(TransactionResult.TransactionSuccess, _count);
				requestResultDialogDelegate = null;
			}
		}
		if(postPhotoDelegate != null)
		{
			if(messageFromJava == "postPhotoSuccess")
			{
				postPhotoDelegate(TransactionResult.TransactionSuccess);
				postPhotoDelegate = null;
			}
			if(messageFromJava == "postPhotoCancel")
			{
				postPhotoDelegate(TransactionResult.TransactionFailure);
				postPhotoDelegate = null;
			}
		}
        //incoming notification check
        if (notificationResultDelegate != null)
        {
            // "apprequestNeedLogin" is reported as failure, so the caller cannot tell it apart
            // from any other failure.
            if (messageFromJava == "apprequestNeedLogin")
            {
                notificationResultDelegate(TransactionResult.TransactionFailure);
                notificationResultDelegate = null;
            } else
            if (messageFromJava == "apprequestSuccess")
            {
                notificationResultDelegate(TransactionResult.TransactionSuccess);
                notificationResultDelegate = null;
            }
        }
	}

	// ==================================================
	public void IntentHandler(string intentDataInJsonFormat)
	{
		// An empty payload is skipped, and the handler is never called with an empty parameter set
		// built from empty input.
		if(intentProcessDelegate != null && intentDataInJsonFormat != string.Empty)
		{
			intentProcessDelegate(FacebookData.GetIntentParameters(intentDataInJsonFormat));
		}
		if(PluginParameters.pluginParameters.isDebugBuild) Debug.Log("IntentHandler result " + intentDataInJsonFormat);
	}
	
	// ==================================================
	private void OnApplicationPause(bool newState)
	{
		// Runs only when the application resumes. On iPhone it just logs in debug builds.
		if(newState == false)
		{
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    if(PluginParameters.pluginParameters.isDebugBuild) Debug.Log("Try call facebook AD");
			}
		}
	}
	#endregion

    // ==================================================
    public static bool SaveComponentParameters(string ios_suffix, string AppID, string fbDisplayName, string FBUpdateServer)
    {
        // Returns true without writing anything.
        return true;
    }
    // ==================================================
    public static bool LoadComponentParameters()
    {
        // Reads the XML config asset from Resources at PluginParams/FacebookConfig. Any exception,
        // including a missing asset that makes asset null, falls back to default empty parameters,
        // so the method returns true either way.
        XmlSerializer xmlserializer = new XmlSerializer(typeof(FacebookParams));
        try
        {
            TextAsset asset = Resources.Load("PluginParams/FacebookConfig", typeof(TextAsset)) as TextAsset;
            Stream stream = new MemoryStream(asset.bytes);
            StreamReader reader = new StreamReader(stream);
            currentParameters = (FacebookParams)xmlserializer.Deserialize(reader);
            stream.Dispose();

        } catch(System.Exception)
        {
			currentParameters = new FacebookParams();
            Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/FacebookConfig.xml");
        }
        return true;
    }

    public static string GetTransactionJSONResult()
    {
		string retString = string.Empty;
		// Returns an empty string unless the plugin is initialized and the platform is Android.
		// Callers then pass that empty string to the FacebookData parsers.
		if(instance.IsPluginInicialized())
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				retString = instance.componentClass.CallStatic<string>("plugin_getUserData");
			}
		}
		return retString;
    }
    // ==================================================

    private void Awake()
    {

    }

    private void Update()
    {

    }
    // ==================================================
    #region Facebook Authorization

    public static void CheckIncomingNotification(TransactionResultDelegate checkNotificationResult = null)
    {
        // Only stores the callback; FacebookRequestReceiver answers it on apprequestSuccess or
        // apprequestNeedLogin.
        if (instance.IsPluginInicialized())
        {
            notificationResultDelegate = checkNotificationResult;
        }
    }

    /// <summary>
    /// Opens a session with the login UI. In the editor it reports success right away without
    /// touching the plugin. On Android a rejected plugin call reports failure at once, while an
    /// accepted call stores the delegate until SessionOpenSuccess or SessionOpenFailure arrives. A
    /// null permissions array becomes an empty array before it is passed on.
    /// </summary>
    public static bool OpenSessionWithLogin(TransactionResultDelegate newDelegate = null, string[] permissions = null)
    {
        bool retBool = false;
        if (permissions == null)
        {
            permissions = new string[] { };
        }
        if (instance != null && instance.IsPluginInicialized())
        {
            if (Application.isEditor)
            {
                retBool = true;
                if (newDelegate != null)
                {
                    newDelegate(TransactionResult.TransactionSuccess);
                }
                return true;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                retBool = instance.componentClass.CallStatic<bool>("plugin_openFacebookSession", true, permissions);

                if (retBool)
                {
                    sessionDelegate = newDelegate;
                }
                else
                    if (newDelegate != null)
                {
                    newDelegate(TransactionResult.TransactionFailure);
                }
            }
        }
        return retBool;
    }
    /// <summary>
    /// Same as OpenSessionWithLogin but passes false for the login flag and has no editor shortcut.
    /// The permissions array is forwarded as given, even when it is null.
    /// </summary>
    public static bool OpenSessionHided(TransactionResultDelegate newDelegate = null, string[] permissions = null)
	{
		bool retBool = false;
		if (instance.IsPluginInicialized())
		{
		if(Application.platform == RuntimePlatform.Android)
		{

				retBool = instance.componentClass.CallStatic<bool>("plugin_openFacebookSession", false, permissions);
				
				if (retBool)
				{
					sessionDelegate = newDelegate;
				} else
					if (newDelegate != null)
				{
					newDelegate(TransactionResult.TransactionFailure);
				}

		}
		}
		return retBool;
	}
	public static bool CloseSession()
	{
		bool retBool = false;
		if(instance.IsPluginInicialized())
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				retBool = instance.componentClass.CallStatic<bool>("plugin_closeFacebookSession");
			}
		}
		return retBool;
	}

	/// <summary>
	/// In the editor this reports success at once. On Android an accepted call waits for
	/// RequestPermissionsEnded or RequestPermissionsFailure, and a rejected one reports failure
	/// immediately.
	/// </summary>
	public static bool RequestNewPermissions(string[] permissions, TransactionResultDelegate newDelegate = null)
	{
		bool retBool = false;
		if(instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				retBool = true;
				if (newDelegate != null)
				{
					newDelegate(TransactionResult.TransactionSuccess);
				}
				return true;
			}
            
			if(Application.platform == RuntimePlatform.Android)
			{
				retBool = instance.componentClass.CallStatic<bool>("plugin_requestNewPermissions", true, permissions);
				
				if (retBool)
				{
					permissionRequestDelegate = newDelegate;
				} else
					if (newDelegate != null)
				{
					newDelegate(TransactionResult.TransactionFailure);
				}
			}
        }
        return retBool;
    }
    #endregion
    // ==================================================
    #region ReadData

    public static void ReadGrantedPermission(Action finish_delegate)
    {
        // On the web player finish_delegate is not called; on every other platform it runs at
        // once.
        if(Application.isWebPlayer)
        {
        } else
        {
            finish_delegate();
        }
    }

    /// <summary>
    /// Checks the granted permission.
    /// </summary>
    /// <param name="permission">Permission.</param>
    /// <param name="result">Result.</param>
    public static void CheckGrantedPermission(string permission, Action<bool> result)
    {
        // On Android the answer comes synchronously from the plugin. In the editor it is always
        // true. On other platforms result is not called.
        if (instance.IsPluginInicialized())
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                result(instance.componentClass.CallStatic<bool>("plugin_isPermissionGranted", permission));
            }
            if (Application.isEditor)
            {
                result(true);
            }
        }
    }
    /// <summary>
    /// Gets the user data async.
    /// </summary>
    /// <returns><c>true</c>, if user data async was gotten, <c>false</c> otherwise.</returns>
    /// <param name="newDelegate">New delegate.</param>
    public static bool GetUserDataAsync(TransactionResultDelegate newDelegate)
    {
        // Asks the plugin for the id, picture, name, gender and devices of "me". The result comes
        // back through the "user_request" message and is parsed in FacebookRequestReceiver. A null
        // delegate is refused with false before anything starts.
        bool retBool = false;
        if (instance.IsPluginInicialized())
        {
            if (newDelegate == null)
            {
                Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }
            // In the editor this only returns true; no request starts and the delegate is never
            // called.
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                retBool = true;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                retBool = instance.componentClass.CallStatic<bool>("plugin_startGraphApiRequest", "me", "id,picture,name,gender,devices", "user_request");
                
                if (retBool)
                {
                    getUserDataDelegate = newDelegate;
                }
            }
        }
        return retBool;
    }

	public static bool GetUserLocaleAsync(StringResultDelegate newDelegate)
	{
		bool retBool = false;
        return retBool;
    }
    #endregion
    // ==================================================
    #region Friends Data
    public static bool GetFriendsDataAsync(TransactionResultDelegate resultDelegate)
	{
                
        // Two-step fetch: in-game friends first, then invitable friends only if that step
        // succeeded. Every path ends in exactly one resultDelegate call, whether a step fails to
        // start or reports failure.
        Action act_get_ingame_friends = new Action(() =>
        {
            bool inGameStarted = GetInGameFriendsAsync((inGameFriendsResult) =>
            {
                if (inGameFriendsResult == TransactionResult.TransactionSuccess)
                {

                    bool invitableStarted = GetInvitableFriendsAsync((result) =>
                    {
                        resultDelegate.Invoke(result);
                    });
                    if (!invitableStarted)
                    {
                        resultDelegate.Invoke(TransactionResult.TransactionFailure);
                    }
                }
                else
                {
                    resultDelegate.Invoke(TransactionResult.TransactionFailure);
                }

            });
            if (!inGameStarted)
            {
                resultDelegate.Invoke(TransactionResult.TransactionFailure);
            }
        });

        // When user_friends is not granted, it is requested and the fetch runs afterwards whatever
        // the request outcome. When it is granted, the fetch runs directly.
        CheckGrantedPermission("user_friends", (isGranted) => {
            Debug.Log("Granted Permission: " + isGranted);
            if (!isGranted)
            {
                string[] declinedArray = new string[] { "user_friends" };
                RequestNewPermissions(declinedArray, (requestStartResult) =>
                {
                    act_get_ingame_friends();
                });
            }
            else
            {
                act_get_ingame_friends();
            }
        });

        // Returns true even when nothing could start; the real outcome only reaches
        // resultDelegate.
        return true;
	}

	public static bool GetInGameFriendsAsync(TransactionResultDelegate newDelegate)
	{
		bool retBool = false;
		if(instance.IsPluginInicialized())
		{
			if(newDelegate == null)
			{
				Debug.LogError("Inner Error. Delegate can not be null.");
				return false;
			}
			if(Application.platform == RuntimePlatform.Android)
			{
                // Friends who use the app, with an installed flag; the result arrives as
                // "friends_request".
                retBool = instance.componentClass.CallStatic<bool>("plugin_startGraphApiRequest", "me/friends", "id,picture,name,gender,installed,devices", "friends_request");

                if (retBool)
                {
                    getFriendsDataDelegate = newDelegate;
                }
			}
		}
		return retBool;
	}

	public static bool GetInvitableFriendsAsync(TransactionResultDelegate newDelegate)
	{
		bool retBool = false;
		if(instance.IsPluginInicialized())
		{
			if(newDelegate == null)
			{
				Debug.LogError("Inner Error. Delegate can not be null.");
				return false;
			}
			if(Application.platform == RuntimePlatform.Android)
			{
                // Invitable friends with the same fields; the result arrives as
                // "invitable_friends_request".
                retBool = instance.componentClass.CallStatic<bool>("plugin_startGraphApiRequest", "me/invitable_friends", "id,picture,name,gender,installed,devices", "invitable_friends_request");

                if (retBool)
				{
					getInvitableFriendsDataDelegate = newDelegate;
				}
			}
		}
		return retBool;
	}

    #endregion

	/// <summary>
	/// Stores the count-reporting callback and then calls the other overload with no
	/// TransactionResultDelegate, which sets requestDialogDelegate to null. As a result only this
	/// callback receives the dialog result.
	/// </summary>
	public static void SendRequestDialog(string infoMessage, string friendList, Dictionary<string, string> additionalParameters, RequestResultDelegate newDelegate)
	{
		if(instance.IsPluginInicialized())
		{
			requestResultDialogDelegate = newDelegate;
			SendRequestDialog(infoMessage, friendList, additionalParameters);
		}
	}
    // ==================================================
    /// <summary>
    /// Sends the request dialog.
    /// </summary>
    /// <param name="infoMessage">Info message.</param>
    /// <param name="friendList">Friend list.</param>
    /// <param name="additionalParameters">Additional parameters.</param>
    /// <param name="newDelegate">New delegate.</param>
	public static void SendRequestDialog(string infoMessage, string friendList = "", Dictionary<string, string> additionalParameters = null, TransactionResultDelegate newDelegate = null)
	{
		if(instance.IsPluginInicialized())
		{
            string[] keys;
            string[] values;
            int ParametersCount = 0;
            // The callback is stored before the platform check, so on other platforms it stays
            // pending with no message to answer it.
            requestDialogDelegate = newDelegate;
            if (additionalParameters != null)
			{
                ParametersCount = additionalParameters.Count;
				// Dictionary Keys and Values enumerate in matching order, so keys[i] and values[i]
				// form a pair. The plugin receives the two arrays plus their length.
				keys = new string[additionalParameters.Keys.Count];
				additionalParameters.Keys.CopyTo(keys, 0);
				values = new string[additionalParameters.Values.Count];
				additionalParameters.Values.CopyTo(values, 0);
			} else
			{
                keys = new string[] { };
                values = new string[] { };
            }
			if(Application.platform == RuntimePlatform.Android)
			{
                instance.componentClass.CallStatic("plugin_sendRequestDialog", infoMessage, keys, values, ParametersCount);
			}
		}
	}

    // ==================================================
    /// <summary>
    /// Sends the request to friend.
    /// </summary>
    /// <param name="infoMessage">Info message.</param>
    /// <param name="friendId">Friend identifier.</param>
    /// <param name="additionalParameters">Additional parameters.</param>
    /// <param name="newDelegate">New delegate.</param>
	public static void SendRequestToFriend(string infoMessage, string friendId, Dictionary<string, string> additionalParameters = null, TransactionResultDelegate newDelegate = null)
	{
		if(instance.IsPluginInicialized())
		{
                string[] keys;
                string[] values;
                int ParametersCount = 0;
                // Stores into the same slot as SendRequestDialog, so the two share one pending
                // request callback.
                requestDialogDelegate = newDelegate;

                if (additionalParameters != null)
                {
                    ParametersCount = additionalParameters.Count;
                    keys = new string[additionalParameters.Keys.Count];
                    additionalParameters.Keys.CopyTo(keys, 0);
                    values = new string[additionalParameters.Values.Count];
                    additionalParameters.Values.CopyTo(values, 0);
                }
                else
                {
                    keys = new string[] { };
                    values = new string[] { };
                }
			if(Application.platform == RuntimePlatform.Android)
			{
                instance.componentClass.CallStatic("plugin_sendRequestDialogToTarget", infoMessage, friendId, keys, values, ParametersCount);
			}
		}
	}
    // ==================================================
    #region FBEvents
    public static void LogEvent(string name, Dictionary<string, string> additionalParameters = null)
    {
        // Converts the optional parameters into parallel key and value arrays; with no dictionary,
        // empty arrays and a count of 0 are sent.
        if (instance != null && instance.IsPluginInicialized())
        {
            string[] keys = new string[] { };
            string[] values = new string[] { };
            int ParametersCount = 0;
                    
            if (additionalParameters != null)
            {
                ParametersCount = additionalParameters.Count;
                keys = new string[additionalParameters.Keys.Count];
                additionalParameters.Keys.CopyTo(keys, 0);
                values = new string[additionalParameters.Values.Count];
                additionalParameters.Values.CopyTo(values, 0);
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_logFacebookEvent", name, keys, values, ParametersCount);
            }
        }
    }
	/// <summary>
	/// The amount and currency code go straight to the plugin's purchase logger, with "USD" used
	/// when no currency is given.
	/// </summary>
	public static void LogPurchaseEvent(float val, string currency = "USD")
	{
		if(instance != null && instance.IsPluginInicialized())
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_logFacebookPurchase", val, currency);
			}
		}
	}

    #endregion
    // ==================================================
    #region ISocialAuthorization implementation
    public void OpenSession(Action<bool> finish_act)
    {
        Debug.Log("fb login");
        // Maps the transaction result to a bool for the social interface; success gives true.
        FacebookComponent.OpenSessionWithLogin((result) => {
            finish_act.Invoke(result == TransactionResult.TransactionSuccess);
        });
    }

    public void CloseSession(Action<bool> finish_act)
    {
        // Reports false without closing anything; the static CloseSession is not called.
        finish_act.Invoke(false);
    }

    #endregion

    #region SocialRequestData implementation
    /// <summary>
    /// Reads the user data.
    /// </summary>
    /// <param name="finish_act">Finish action.</param>
    public void ReadUserData(Action<bool> finish_act)
    {
        // Maps the user data result to a bool once the plugin message arrives.
        GetUserDataAsync((result) =>
        {
            finish_act.Invoke(result == TransactionResult.TransactionSuccess);
        });
    }

    /// <summary>
    /// Reads the friends.
    /// </summary>
    /// <param name="finish_act">Finish action.</param>
    public void ReadFriends(Action<bool> finish_act)
    {
        // Maps the result of the two-step friends fetch to a bool.
        GetFriendsDataAsync((result) =>
        {
            finish_act.Invoke(result == TransactionResult.TransactionSuccess);
        });
    }

    // ==================================================
    #region SocialPermission implementation
    public void CheckPermissions(Action<SocialPermission[]> finish_act)
    {
		// Non-web platforms start from Friends, Request and Publish and remove the ones not
		// granted, so Request is always kept. The web player instead builds the list from
		// granted_permissions.
		SocialPermission[] permissions = new SocialPermission[]{ SocialPermission.Friends,
																 SocialPermission.Request,
																 SocialPermission.Publish };

        if (Application.isWebPlayer)
        {
            List<SocialPermission> grantedList = new List<SocialPermission>();
            for (int i = 0; i < granted_permissions.Length; i++)
            {
                switch (granted_permissions[i])
                {
                    case Permission.friends:
                        grantedList.Add(SocialPermission.Friends);
                        break;
                    case Permission.publish:
                        grantedList.Add(SocialPermission.Publish);
                        break;
                    case Permission.email:
                        grantedList.Add(SocialPermission.EMail);
                        break;
                }
            }
            permissions = grantedList.ToArray();
        }
        else
        {
            // The two checks are nested so both answers are known before the list is trimmed and
            // finish_act is called once. The early return stops the shared finish_act call below
            // from running a second time.
            CheckGrantedPermission(Permission.friends, (isFriendsGranted) =>
            {
                CheckGrantedPermission(Permission.publish, (isPublishGranted) =>
                {
                    List<SocialPermission> grantedList = new List<SocialPermission>(permissions);
                    if (!isFriendsGranted)
                        grantedList.Remove(SocialPermission.Friends);
                    if (!isPublishGranted)
                        grantedList.Remove(SocialPermission.Publish);
                    finish_act(grantedList.ToArray());
                });
            });
            return;
        }
        finish_act(permissions);
    }

    public void GetPermissions(SocialPermission[] g_permissions, Action<SocialPermission[]> finish_act)
    {
        // Converts each SocialPermission to its permission string. Values without a case, such as
        // Request, are left out of the request.
        List<string> perms = new List<string>();
        for (int i = 0; i < g_permissions.Length; i++)
        {
            switch (g_permissions[i])
            {
                case SocialPermission.Friends:
                    perms.Add(Permission.friends);
                    break;
                case SocialPermission.Publish:
                    perms.Add(Permission.publish);
                    break;
                case SocialPermission.EMail:
                    perms.Add(Permission.email);
                    break;
            }
        }

        // After the request, whatever its result, the granted set is read again through
        // CheckPermissions, so finish_act receives the permissions actually held.
        RequestNewPermissions(perms.ToArray(), (result) => {
            Debug.Log("Get fb permissions result: " + result);
            CheckPermissions(finish_act);
        });
    }
    #endregion

    /// <summary>
    /// Reads the localization.
    /// </summary>
    /// <param name="finish_act">Finish action.</param>
    public void ReadLocalization(Action<string> finish_act)
    {
        GetUserLocaleAsync((result) => {
            finish_act(result);
        });
    }

    /// <summary>
    /// Sends the request.
    /// </summary>
    /// <param name="friendSocialId">Friend social identifier.</param>
    /// <param name="message">Message.</param>
    /// <param name="imageLink">Image link.</param>
    /// <param name="finish_act">Finish action.</param>
    public void SendRequest(string friendSocialId, string message, string imageLink, Action<string> finish_act)
    {
		// Sends no extra parameters and turns the result into "SUCCESS" or "FAIL" for the
		// interface.
		SendRequestToFriend(message, friendSocialId, null, (result) => {
			Debug.Log("SendRequest result: " + result);
			finish_act((result == TransactionResult.TransactionSuccess) ? "SUCCESS" : "FAIL");
		});
	}

    /// <summary>
    /// Gets the user data.
    /// </summary>
    /// <returns>The user data.</returns>
    public SocialData GetUserData()
    {
        // Returns whatever FacebookData holds from the last successful user data parse.
        return FacebookData.userInfo;
    }

    /// <summary>
    /// Gets the friends.
    /// </summary>
    /// <returns>The friends.</returns>
    public SocialData[] GetFriends()
    {
        // Returns the friend data held by FacebookData after the latest successful fetch.
        return FacebookData.friendsInfo;
    }
    #endregion

    #region PAYMENT IAPHelper Buy

    public static void CanvasPay(string product, PluginConstants.PurchaseTransactionResultDelegate callback)
    {
        // Reports TransactionFailed immediately, without contacting Facebook.
        callback.Invoke(PluginConstants.PurchaseTransactionResult.TransactionFailed);
    }

    public static void SubscriptionPay(string product, PluginConstants.PurchaseTransactionResultDelegate callback)
    {
        callback.Invoke(PluginConstants.PurchaseTransactionResult.TransactionFailed);
    }

    public static void GetPaymentsTransactions(TransactionResultDelegate callback)
    {
        // Reports failure immediately when a callback is given, and does nothing when it is null.
        if (callback != null)
            callback.Invoke(TransactionResult.TransactionFailure);
    }
    #endregion
    // ==================================================
    #region Testing StaticMethods
    public static void AsyncTestProductPurchased(string productId, TransactionResultDelegate resultReceiver)
    {
        // Reports failure immediately for any product id.
        resultReceiver.Invoke(TransactionResult.TransactionFailure);
    }

    public static bool IsProductAlreadyPurchased(string productId)
    {
        // Returns false for any product id.
        return false;
    }
    #endregion
    // ==================================================

	public static void saveToken(string token, string expirationDate)
    {
        // Stores the token and its expiration in one preference string joined by "#". For example,
        // a token T and an expiration E are saved as "T#E" under the key "fb_token".
        BaseFunctions.SetStringToPreferences("fb_token", token + "#" + expirationDate);
    }

    /// <summary>
    /// Last token fetched by CallFBGraphApiMethod before it built its request URL.
    /// </summary>
    public static string fb_token;
    public static DateTime token_expirationDate;
}
