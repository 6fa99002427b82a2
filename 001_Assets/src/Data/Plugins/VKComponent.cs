/*
 * Connects the game to the VK social network in four ways: calls into an Android Java plugin,
 * JavaScript calls to the hosting web page, direct HTTP calls to the VK API on Windows using a
 * token saved in preferences, and canned sample data in the editor. Each static request method
 * (Login, GetUserDataAsync, PostToWall, SendMessage and the rest) stores the caller's delegate in
 * a matching static slot and starts the platform request. The answer comes back later through a
 * string callback method or a WWW coroutine receiver, which reads that slot and reports success or
 * failure. Received user and friend JSON is stored in VKData. Purchases go through a separate
 * purchase server using form POSTs, which need a known user id and is_loaded.
 * InicializePLuginComponent must run first, because it sets instance and loads the configuration
 * that everything else reads.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using WinPlugin;

/// <summary>
/// One attached instance is expected: InicializePLuginComponent stores it in the static instance
/// field, and every static entry point checks that field and IsPluginInicialized before it does
/// anything platform-specific.
/// </summary>
public class VKComponent : BaseComponentClass, SocialInterface
{

    /// <summary>
    /// Only the Android code is read in this class; it is passed as the last argument of the native
    /// initialization call.
    /// </summary>
    public static int ANDROID_PLUGIN_VERSION_CODE = 1;
    public static int IOS_PLUGIN_VERSION_CODE = 1;
    public static int WEB_PLUGIN_VERSION_CODE = 1;

    public enum TransactionResult
    {
        TransactionSuccess,
        TransactionFailure
    }

    /// <summary>
    /// Result type shared by all VK operations; the parameter carries only success or failure,
    /// never the data, which callers read from VKData.
    /// </summary>
    public delegate void TransactionResultDelegate(TransactionResult openingResult);

    /// <summary>
    /// Windows hooks that other code can assign; of these, only LogOutOnWP8 is invoked here, from
    /// Logout.
    /// </summary>
    public delegate  bool VKInitialize();
    public delegate  bool VKLogOutDelegate_WP8();
    public delegate  bool VKLoginDelegate();
    /// <summary>
    /// Completion callback for CallVKApiMethod; it receives the finished WWW whether or not the
    /// request failed, so it must check response.error itself.
    /// </summary>
    public delegate void WWWResponseReciever(WWW response);

    public static VKComponent instance;
    public static VK_ComponentParametrs currentComponentParametrs;
    /// <summary>
    /// Each kind of operation has one delegate slot, and a new request of the same kind overwrites
    /// it, so only the most recent caller is notified. Only requestFriendDelegate is reset to null
    /// after use (in VK_Request); the other slots stay set, so a later callback of that kind
    /// reaches the last stored receiver again.
    /// </summary>
    public static TransactionResultDelegate getUserDataDelegate = null;
    public static TransactionResultDelegate getFriendsDataDelegate = null;
    public static TransactionResultDelegate requestFriendDelegate = null;
    public static TransactionResultDelegate postToWallDelegate = null;
    public static TransactionResultDelegate onAuthDelegate = null;
    public static TransactionResultDelegate onInviteFriendDelegate = null;
    public static TransactionResultDelegate sendMessageDelegate = null;
    /// <summary>
    /// purchaseDelegate receives the item id of each order that ReadCheckPurchaseRequest finds
    /// completed; purchaseCallDelegate (set by Purchase) receives the outcome of the order dialog
    /// through VK_Order.
    /// </summary>
    public static PluginConstants.PurchaseCompleteDelegate purchaseDelegate = null;
    public static PluginConstants.PurchaseTransactionResultDelegate purchaseCallDelegate = null;

    public static TransactionResultDelegate asyncCheckPurchaseDelegate = null;

    /// <summary>
    /// Delays in seconds; after a successful order, VK_Order replaces the array with a shorter
    /// sequence that starts at 3 seconds.
    /// </summary>
    public static float tm0_check_pUpdates_mx = 180.0f;
    public static float[] tm0_check_pUpdates = new float[]{30.0f,120.0f,180.0f,180.0f};
    public static float tm_check_pUpdates = 0;
    /// <summary>
    /// Appended to the configured purchase_server to form the URL of every purchase-server request.
    /// </summary>
    public static string update_com = "vkpurchase/";

    /// <summary>
    /// client_id and AuthPermissions come from the loaded configuration and are used only to build
    /// LoginURI.
    /// </summary>
    private static string client_id;
    private static string AuthPermissions;
    private static string redirect_uri = "http://oauth.vk.com/blank.html";
    private static string display = "touch";
    private static string response_type = "token";
    private static string protocol = "https";
    /// <summary>
    /// Filled from viewer_id in VK_RecvParams; outside the editor, SendCheckPurchaseRequest uses it
    /// as the user id and refuses to run while it is empty.
    /// </summary>
    private static string user_id = string.Empty;
    private static string auth_key = string.Empty;
    /// <summary>
    /// Set to true when the Android side reports token_accepted or when web launch parameters
    /// arrive. Login on the web reports success at once while it is true, and purchase-server
    /// requests are refused while it is false.
    /// </summary>
    public static bool is_loaded = false;
    /// <summary>
    /// 0 until OnVK_Init runs, then 1 for the status string "1" and -1 for anything else.
    /// </summary>
    public static int initialization_cond = 0;
    public static Uri LoginURI;
    /// <summary>
    /// Taken from the language launch parameter; ReadLocalization maps 3 to "en" and every other
    /// value, including the initial 0, to "ru".
    /// </summary>
    public static int vk_language = 0;
    public static string referrer = string.Empty;
    public static bool is_purchase_initialized = false;

    //-------WIN metro------------
    public static VKInitialize InitVKOnWindows;
    public static VKLoginDelegate LoginOnWindows;
    public static VKLogOutDelegate_WP8 LogOutOnWP8;

    /// <summary>
    /// Windows login state. loginResult writes these fields from the login event, and Update later
    /// hands them to loginResult_AppThread on the main thread. getToken also overwrites VK_token
    /// and VK_userID.
    /// </summary>
    private static string VK_token;
    private static string VK_userID;
    private static bool loginResultNeedProcessingOnAppThread = false;
    public static string currenVKUserID = string.Empty;
    public static bool VK_loginResult;
    /// <summary>
    /// Last expiry parsed by getToken; it starts at MinValue, which always compares as expired.
    /// </summary>
    private static DateTime VKTokenExpirationDate = DateTime.MinValue;
    private static string expirationDateString = string.Empty;
    /// <summary>
    /// Sent as the v parameter on every API call built by CallVKApiMethod.
    /// </summary>
    public static string VK_API_VERSION = "5.52";

    /// <summary>
    /// Stops purchase-check rounds from overlapping. ReadCheckPurchaseRequest sets it on entry, and
    /// each completion branch clears it.
    /// </summary>
    public static bool is_ReadCheckPurchase_busy = false;

    /// <summary>
    /// Receives event names from the Android plugin: its method name is passed to
    /// plugin_inicializeComponent, and the event strings are passed with each request. Data events
    /// carry no payload, so the JSON is fetched separately through GetTransactionJSONResult. Each
    /// branch runs only while its delegate slot is set, so an event with no waiting caller is
    /// dropped, and for data events VKData is not updated either.
    /// </summary>
    void VKMessageReceiver(string messageFromJava)
    {
        if (PluginParameters.pluginParameters.isDebugBuild)
        {
            Debug.Log("Message from VK component " + messageFromJava);
        }

        if (getUserDataDelegate != null)
        {
            if (messageFromJava == "on_user_receive")
            {
                // The JSON must be read before the delegate runs so that VKData already holds the
                // new user when the caller is notified.
                string jsonUserData = GetTransactionJSONResult();
                VKData.SetUserData(jsonUserData);
                getUserDataDelegate(TransactionResult.TransactionSuccess);
            }
            if (messageFromJava == "on_user_error")
            {
                getUserDataDelegate(TransactionResult.TransactionFailure);
            }
        }
        if (getFriendsDataDelegate != null)
        {
            if (messageFromJava == "on_friend_receive")
            {
                string jsonFriendsData = GetTransactionJSONResult();
                VKData.SetFriendsData(jsonFriendsData);
                getFriendsDataDelegate(TransactionResult.TransactionSuccess);
            }
            if (messageFromJava == "on_friend_error")
            {
                getFriendsDataDelegate(TransactionResult.TransactionFailure);
            }
        }
        if (postToWallDelegate != null)
        {
            if (messageFromJava == "on_wallpost_receive")
            {
                postToWallDelegate(TransactionResult.TransactionSuccess);
            }

            if (messageFromJava == "on_wallpost_error")
            {
                postToWallDelegate(TransactionResult.TransactionFailure);
            }
        }

        if (sendMessageDelegate != null)
        {
            if (messageFromJava == "on_sendmessage_receive")
            {
                sendMessageDelegate(TransactionResult.TransactionSuccess);
            }

            if (messageFromJava == "on_sendmessage_error")
            {
                sendMessageDelegate(TransactionResult.TransactionFailure);
            }
        }

        // The auth delegate runs before is_loaded changes, so code inside the delegate still sees
        // the previous value of is_loaded.
        if (onAuthDelegate != null)
        {
            if (messageFromJava == "token_accepted")
            {
                onAuthDelegate(TransactionResult.TransactionSuccess);
                is_loaded = true;
            }

            if (messageFromJava == "access_denied")
            {
                onAuthDelegate(TransactionResult.TransactionFailure);
                is_loaded = false;
            }
        }
    }

    public void OnVK_Init(string status)
    {
        if (status == "1")
        {
            VKComponent.initialization_cond = 1;
        }
        else
        {
            VKComponent.initialization_cond = -1;
        }
    }

    /// <summary>
    /// Only the status "1" counts as success; any other string, including an empty one, is reported
    /// as failure.
    /// </summary>
    public void OnVK_postToWall(string status)
    {
        Debug.Log("post To Wall: " + status);
        if (postToWallDelegate != null)
            postToWallDelegate(status == "1" ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailure);
    }

    public void VK_Log(string log)
    {
        Debug.Log("VK Log: " + log);
    }

    public void VK_RecvParams(string parms)
    {
        protocol = parms.StartsWith("https") ? "https" : "http";
        string prms = parms.Split('?')[1];
        string[] items = prms.Split('&');
        foreach (string item in items)
        {
            string[] p = item.Split('=');
            switch (p[0])
            {
                case "viewer_id":
                    {
                        user_id = p[1];
                        break;
                    }
                case "auth_key":
                    {
                        auth_key = p[1];
                        break;
                    }
                case "language":
                    {
                        vk_language = int.Parse(p[1]);
                        break;
                    }
                case "referrer":
                    {
                        referrer = p[1];
                        break;
                    }
            }
        }
        // The component is marked loaded and success is reported whichever keys were found, so an
        // empty viewer_id only shows up later, when purchase requests are refused.
        is_loaded = true;
        if (onAuthDelegate != null)
        {
            onAuthDelegate(TransactionResult.TransactionSuccess);
        }
    }

    /// <summary>
    /// Reports the request dialog result: "Cancel" or "Fail" is failure and any other string is
    /// success. The slot is then cleared, so each ShowRequestBox call is answered once.
    /// </summary>
    public void VK_Request(string data)
    {
        if (requestFriendDelegate != null)
        {
            if ((data == "Cancel") || (data == "Fail"))
                requestFriendDelegate(TransactionResult.TransactionFailure);
            else
                requestFriendDelegate(TransactionResult.TransactionSuccess);

            requestFriendDelegate = null;
        }
    }

    /// <summary>
    /// On success the update delay sequence is shortened before the caller is notified. Unlike
    /// VK_Request, the delegate stays stored after use.
    /// </summary>
    public void VK_Order(string data)
    {
        if (VKComponent.purchaseCallDelegate != null)
        {
            if (data == "Cancel")
                VKComponent.purchaseCallDelegate(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
            else if (data == "Fail")
                VKComponent.purchaseCallDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
            else
            {
                tm0_check_pUpdates = new float[]{3.0f,15.0f,60.0f,180.0f};
                VKComponent.purchaseCallDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
            }
        }
    }

    public void VK_BalanceChanged(string data)
    {
        Debug.Log("VK BalanceChanged: " + data);
    }

    /// <summary>
    /// The payload is either "none", an error object starting with {"error, or user JSON. Once the
    /// user is parsed and the catalog is already loaded, a purchase check starts so that completed
    /// orders for this user are delivered.
    /// </summary>
    public void OnVK_GetPlayer(string str)
    {
        bool result = false;
        if ((str != "none") && (!str.StartsWith("{\"error")))
        {
            result = VKData.SetUserData(str);
            if (is_purchase_initialized)
                ReadCheckPurchaseRequest();
        }
        if (getUserDataDelegate != null)
            getUserDataDelegate(result ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailure);
    }

    public void OnVK_GetFriends(string str)
    {
        bool result = false;
        if ((str != "none") && (!str.StartsWith("{\"error")))
        {
            result = VKData.SetFriendsData(str);
        }
        if (getFriendsDataDelegate != null)
            getFriendsDataDelegate(result ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailure);
    }

    /// <summary>
    /// Stores the friend list into VKData just as OnVK_GetFriends does, replacing any previous
    /// list, but notifies no delegate.
    /// </summary>
    public void OnVK_GetAppFriends(string str)
    {
        bool result = false;

        if ((str != "none") && (!str.StartsWith("{\"error")))
        {
            result = VKData.SetFriendsData(str);
        }
    }

    /// <summary>
    /// Checks only the shape of the reply: any string other than "none" that does not start with an
    /// error object counts as success.
    /// </summary>
    public void OnVK_InviteFriend(string str)
    {
        bool result = false;

        if ((str != "none") && (!str.StartsWith("{\"error")))
        {
            result = true;
        }
        if (onInviteFriendDelegate != null)
            onInviteFriendDelegate(result ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailure);
    }

    public override bool InicializePLuginComponent()
    {
        // instance is assigned before the store check, so it is set even when this method returns
        // false for FBPayments.
        if (isPluginInicialized) return true;
        instance = this;
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.FBPayments)
            return false;

        isPluginInicialized = false;

        // If the configuration cannot be loaded, no platform branch runs and the method returns
        // false.
        if (LoadComponentParameters())
        {
            client_id = currentComponentParametrs.ApplicationID;
            AuthPermissions = currentComponentParametrs.scope;
            // Configuration values are inserted into the query as they are, without escaping.
            LoginURI = new Uri(string.Format("https://oauth.vk.com/authorize?client_id={0}&scope={1}&redirect_uri={2}&display={3}&response_type={4}", client_id, AuthPermissions, redirect_uri, display, response_type));
            if (Application.platform == RuntimePlatform.Android)
            {
                // Passes the Java class name, this GameObject's name and the callback method name
                // to the native side. componentClass is created only when that call succeeds, and
                // every later Android call goes through componentClass.
                isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.vkcomponent.VKComponentClass", gameObject.name, "VKMessageReceiver", VKComponent.ANDROID_PLUGIN_VERSION_CODE);
                Debug.Log("VKComponent init: " + isPluginInicialized.ToString());
                if (isPluginInicialized)
                {
                    componentClass = new AndroidJavaClass("com.dortador.pluginsystem.vkcomponent.VKComponentClass");
                }
            }
            if (BaseComponentClass.isWeb)
            {
                // Asks the page for launch parameters; they arrive asynchronously in
                // VK_RecvParams, which sets is_loaded and user_id.
                Application.ExternalCall("GetParams");
                isPluginInicialized = true;
            }

            if (Application.isEditor)
            {
                isPluginInicialized = true;
                // In the editor, is_loaded is normally still false at this point, so this check
                // ends straight away: SendCheckPurchaseRequest passes an empty string back and the
                // busy flag is cleared.
                ReadCheckPurchaseRequest();
            }

        }
        return isPluginInicialized;
    }

    //--------------------LOGIN-------------------

    // This method or delegate can be called on not on app (UI) thread, escpecially on WIndows
    public static bool Login(TransactionResultDelegate newDelegate)
    {
        // Returns true only when the result was delivered synchronously (editor, or Windows with a
        // valid saved token). It returns false both while a request is pending (Android, web) and
        // on failure, so callers should rely on the delegate. On Windows without a valid token the
        // method falls through to failure and no interactive login starts.
        if (instance != null && instance.IsPluginInicialized())
        {
            if (Application.isEditor)
            {
                newDelegate(TransactionResult.TransactionSuccess);
                return true;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                bool _force_reauth = false;
                // The delegate is stored after the native call, so a reply from the plugin that
                // arrives before the next line runs would reach the previous auth delegate.
                instance.componentClass.CallStatic("plugin_Autentificate", _force_reauth);
                onAuthDelegate = newDelegate;
                return false;
            }

            if (BaseComponentClass.isWeb)
            {
                // When the web launch parameters have already arrived, the delegate is called at
                // once and also kept, so a later auth event calls it again.
                onAuthDelegate = newDelegate;
                if (is_loaded)
                    newDelegate(TransactionResult.TransactionSuccess);
                return false;
            }

            if (isWindows && IsConnected())
            {
                newDelegate(TransactionResult.TransactionSuccess);
                return true;
            }
        }
        newDelegate(TransactionResult.TransactionFailure);
        return false;
    }

    /// <summary>
    /// On Android, logout goes through the plugin. On Windows, removing the saved token record
    /// makes IsConnected and getToken report that no user is connected. WP8 additionally calls the
    /// native hook if one is assigned. The web and the editor do nothing here.
    /// </summary>
    public static void Logout()
    {
        if (instance != null && instance.IsPluginInicialized())
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_Logout");
            }

            if (isWindows)
            {
                if (BaseFunctions.isPreferencesContainsKey("vk_token"))
                {
                    BaseFunctions.RemoveStringFromPreferences("vk_token");
                }

                if (Application.platform == RuntimePlatform.WP8Player)
                {
                    if (LogOutOnWP8 != null)
                    {
                        LogOutOnWP8();
                    }
                    else Debug.Log("WIN VK NATIVE LOGOUT NOT REALIZED");
                }
            }
        }
    }

    /// <summary>
    /// On Windows, reads the preference record "token#expiry#userId", where expiry is in MM/dd/yyyy
    /// HH:mm:ss in the invariant culture and is compared with local DateTime.Now. For example,
    /// "abc#&lt;future expiry&gt;#42" sets currenVKUserID to "42" and returns true. An unparseable
    /// date leaves MinValue, so the token is treated as expired.
    /// </summary>
    public static bool IsConnected()
    {
        bool connected_result = false;
        if (instance != null && instance.IsPluginInicialized())
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                connected_result = instance.componentClass.CallStatic<bool>("plugin_isUserConnected");
            }

            if (isWindows)
            {
                DateTime VK_token_time = DateTime.MinValue;
                //load current token
                if (BaseFunctions.isPreferencesContainsKey("vk_token"))
                {
                    string VK_saved = BaseFunctions.GetStringFromPreferences("vk_token", "expired");

                    try
                    {
                        VK_token_time = DateTime.ParseExact(VK_saved.Split("#".ToCharArray())[1], "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception e) { Debug.Log("FAILED PARSE SAVED VK TOKEN:" + e.Message); }

                    if (VK_token_time <= DateTime.Now)
                    {
                        Debug.Log("VK TOKEN EXPIRED");
                        return false;
                    }

                    currenVKUserID = VK_saved.Split("#".ToCharArray())[2];
                    Debug.Log("CURRENT VK USER ID:" + currenVKUserID);
                    return true;
                }
                else return false;
            }
        }
        return connected_result;
    }


    //----------------VK USER DATA------------------
    //get current user data 
    //user can Allow your application to access basic information (he need mb send request for 6 UNIX token)
    public static bool GetUserDataAsync(TransactionResultDelegate newDelegate)
    {
        // Returns true when a request was started or the editor data was stored. On Android, the
        // delegate is stored only if the plugin accepts the call. On Windows, the delegate is
        // stored before the token check, so with an expired token it is kept but never called and
        // false is returned.
        bool jniResult = false;
        if (instance != null && instance.IsPluginInicialized())
        {
            if (newDelegate == null)
            {
                Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }

            if (Application.isEditor)
            {
                jniResult = true;
                string rawHttpResponse = "{\"response\":[{\"last_name\":\"Петров\",\"id\":100000001,\"first_name\":\"Пётр\",\"sex\":2,\"bdate\":\"1.1.1990\",\"country\":1,\"photo_100\": \"http://photos.example/u100000001/d_photo.jpg\", \"photo_200_orig\": \"http://photos.example/u100000001/a_photo.jpg\",\"city\":134}]}";
                // The editor path reports success only if the sample JSON parses, but still
                // returns true when it does not.
                if (VKData.SetUserData(rawHttpResponse))
                {
                    newDelegate(TransactionResult.TransactionSuccess);
                }
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                // The two event names passed here are the strings VKMessageReceiver compares
                // against when the plugin answers.
                jniResult = instance.componentClass.CallStatic<bool>("plugin_getUserInfo", "on_user_receive", "on_user_error");
                if (jniResult)
                    getUserDataDelegate = newDelegate;
            }

            if (isWindows)
            {
                getUserDataDelegate = newDelegate;
                // getToken is called first because it also refreshes VK_userID, which the uids
                // parameter on the next lines reads.
                if (getToken() != "expired")
                {
                    Dictionary<string, string[]> getUserInfoActionParams = new Dictionary<string, string[]>();
                    getUserInfoActionParams.Add("uids", new string[] { VK_userID });

                    instance.StartCoroutine(CallVKApiMethod("users.get", getUserInfoActionParams, userDataReciever));
                    jniResult = true;
                }
                else jniResult = false;

            }
        }
        return jniResult;
    }

    /// <summary>
    /// Runs when the users.get coroutine finishes. The outcome depends only on response.error: any
    /// body received without a transport error is stored and reported as success, and the return
    /// value of SetUserData is not checked.
    /// </summary>
    static WWWResponseReciever userDataReciever = new WWWResponseReciever((WWW response) =>
        {
            UnityEngine.Debug.Log("userData RESPONSE:" + response.text);
            if (response.error != null)
            {
                getUserDataDelegate(TransactionResult.TransactionFailure);
            }
            else
            {
                VKData.SetUserData(response.text);
                getUserDataDelegate(TransactionResult.TransactionSuccess);
            }
        }
        );

    //recieve all game friends for current user ( user can Allow your application to access to his friends list)
    public static bool GetFriendsDataAsync(TransactionResultDelegate newDelegate)
    {
        // Follows the same rules as GetUserDataAsync: on Android the delegate is stored only if
        // the plugin accepts the call, and on Windows it is stored before the token check, with
        // false returned for an expired token.
        bool jniResult = false;
        if (instance != null && instance.IsPluginInicialized())
        {
            if (newDelegate == null)
            {
                Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }

            if (Application.isEditor)
            {
                jniResult = true;
                string rawHttpResponse = "{\"response\":{\"count\":5,\"items\":[{\"id\":100000005,\"first_name\":\"Иван\",\"last_name\":\"Иванов\",\"sex\":2,\"photo\":\"http://vk.com/images/camera_50.gif\",\"online\":0},{\"id\":100000002,\"first_name\":\"Сидор\",\"last_name\":\"Сидоров\",\"sex\":2,\"photo\":\"http://photos.example/u100000002/e_photo.jpg\",\"online\":1},{\"id\":100000001,\"first_name\":\"Пётр\",\"last_name\":\"Петров\",\"sex\":2,\"photo\":\"http://photos.example/u100000001/e_photo.jpg\",\"online\":0},{\"id\":100000003,\"first_name\":\"Анна\",\"last_name\":\"Тестова\",\"sex\":1,\"photo\":\"http://photos.example/u100000003/e_photo.jpg\",\"online\":0},{\"id\":100000004,\"first_name\":\"Ольга\",\"last_name\":\"Пробная\",\"sex\":1,\"photo\":\"http://photos.example/u100000004/e_photo.jpg\",\"online\":0}]}}";
                if (VKData.SetFriendsData(rawHttpResponse))
                {
                    newDelegate(TransactionResult.TransactionSuccess);
                }
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                jniResult = instance.componentClass.CallStatic<bool>("plugin_getFriendsInfo", "on_friend_receive", "on_friend_error");
                if (jniResult)
                    getFriendsDataDelegate = newDelegate;
            }

            if (isWindows)
            {
                getFriendsDataDelegate = newDelegate;

                if (getToken() != "expired")
                {
                    Dictionary<string, string[]> generalData = new Dictionary<string, string[]>();
                    // CallVKApiMethod joins these values with commas, giving
                    // fields=photo_100,photo_200,photo_200_orig,sex,bdate,city,country.
                    generalData.Add("fields", new string[] { "photo_100", "photo_200", "photo_200_orig", "sex","bdate","city","country" });

                    instance.StartCoroutine(CallVKApiMethod("friends.get", generalData, friendsDataReciever));
                    jniResult = true;
                }
                else jniResult = false;

            }
        }
        return jniResult;
    }

    /// <summary>
    /// As with userDataReciever, the result depends only on response.error, and the body is passed
    /// to SetFriendsData without checking that it parsed.
    /// </summary>
    static WWWResponseReciever friendsDataReciever = new WWWResponseReciever((WWW response) =>
    {
        UnityEngine.Debug.Log("friendsData RESPONSE:" + response.text);
        if (response.error != null)
        {
            getFriendsDataDelegate(TransactionResult.TransactionFailure);
        }
        else
        {
            VKData.SetFriendsData(response.text);
            getFriendsDataDelegate(TransactionResult.TransactionSuccess);
        }
    }
        );

    //--------------POST TO WALL ACTIONS-------------------
    public static bool PostToWall(string ownerId, string message, string img, string link, TransactionResultDelegate receiver)
    {
        bool jniResult = false;
        if (instance != null && instance.IsPluginInicialized())
        {
            if (receiver == null)
            {
                Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }
        }
        return jniResult;
    }
    /// <summary>
    /// On Android, the delegate is stored only if the plugin accepts the post. If it refuses,
    /// execution falls through to the Windows check and the method ends by returning false.
    /// </summary>
    public static bool PostToWall(string ownerId, string message, string link = "", TransactionResultDelegate receiver = null)
    {
        if (instance != null && instance.IsPluginInicialized())
        {
            if (receiver == null)
            {
                Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                bool jniResult = instance.componentClass.CallStatic<bool>("plugin_postToWall", ownerId, message, link, "on_wallpost_receive", "on_wallpost_error");
                if (jniResult)
                {
                    postToWallDelegate = receiver;
                    return true;
                }
            }

            if (isWindows)
            {
                postToWallDelegate = receiver;
                if (getToken() != "expired")
                {
                    //don't use WWW.Escape here - use Unity system URI
                    message = Uri.EscapeDataString(message);

                    // Only the message is escaped; ownerId and link go into the query string
                    // exactly as given.
                    Dictionary<string, string[]> generalData = new Dictionary<string, string[]>();
                    generalData.Add("owner_id", new string[] { ownerId });
                    generalData.Add("message", new string[] { message });
                    // An attachment is added only when link differs from the empty string.
                    if (link!=string.Empty) generalData.Add("attachments", new string[] { link });

                    instance.StartCoroutine(CallVKApiMethod("wall.post", generalData, postOnWallReciever));
                    return true;
                }
                else return false;

            }
        }
        return false;
    }

    static WWWResponseReciever postOnWallReciever = new WWWResponseReciever((WWW response) =>
    {
        UnityEngine.Debug.Log("postOnWall RESPONSE:" + response.text);
        if (response.error != null)
        {
            postToWallDelegate(TransactionResult.TransactionFailure);
        }
        else
        {
            //vk response like {"response":104}   ->104 is post ID
            postToWallDelegate(TransactionResult.TransactionSuccess);
        }
    }
    );

    ///---------------SEND MESSAGE ACTIONS--------------
    //SendMessage to one friend
    public static bool SendMessage(string friend_id, string message, string link="", TransactionResultDelegate receiver = null)
    {
        // Wraps the single id in an array so that both overloads share one request path.
        return SendMessage(new string[] { friend_id }, message, link, receiver);
    }
    //send one message to some friends
    public static bool SendMessage(string[] recievers_id, string message, string link = "", TransactionResultDelegate receiver = null)
    {
        // Creates one random id in [-1000000, 1000000) per call. It is passed to the plugin on
        // Android and sent as guid on Windows.
        if (instance != null && instance.IsPluginInicialized())
        {
            if (receiver == null)
            {
                Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }

            string rndId = UnityEngine.Random.Range(-1000000, 1000000).ToString();

            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android, ids are joined with ", " (a comma and a space); on Windows,
                // CallVKApiMethod joins them with a bare comma.
                bool jniResult = instance.componentClass.CallStatic<bool>("plugin_sendMessage", string.Join(", ", recievers_id), message, link, rndId, "on_sendmessage_receive", "on_sendmessage_error");
                if (jniResult)
                {
                    sendMessageDelegate = receiver;
                    return true;
                }
            }

            if (isWindows)
            {
                sendMessageDelegate = receiver;
                if (getToken() != "expired")
                {
                    Dictionary<string, string[]> generalData = new Dictionary<string, string[]>();
                    // One id is sent as user_id and several as user_ids. An empty array reaches
                    // recievers_id[0] and throws.
                    if (recievers_id.Length < 2) generalData.Add("user_id", new string[] { recievers_id[0] });
                    else generalData.Add("user_ids", recievers_id);

                    generalData.Add("message", new string[] { Uri.EscapeDataString(message) });
                    generalData.Add("guid", new string[] { rndId });
                    if (link != string.Empty) generalData.Add("attachments", new string[] { link });

                    instance.StartCoroutine(CallVKApiMethod("messages.send", generalData, sendMessageReciever));
                    return true;
                }
                else return false;
            }
        }
        return false;
    }

    static WWWResponseReciever sendMessageReciever = new WWWResponseReciever((WWW response) =>
    {
        UnityEngine.Debug.Log("sendMessage RESPONSE:" + response.text);
        if (response.error != null)
        {
            sendMessageDelegate(TransactionResult.TransactionFailure);
        }
        else
        {
            sendMessageDelegate(TransactionResult.TransactionSuccess);
        }
    }
    );

    public static bool InviteFriend(string uid, string rtext, string rname, TransactionResultDelegate receiver = null)
    {
        // Only stores the receiver; the result arrives later through OnVK_InviteFriend.
        if (instance != null && instance.IsPluginInicialized())
        {
            onInviteFriendDelegate = receiver;
            if (isWindows)
            {
                return false;
            }
        }
        return false;
    }

    //need to show request box of friends
    public static void ShowRequestBox(string f_uid, string f_mess, string f_requestKey, TransactionResultDelegate _requestDelegate = null)
    {
        // Only stores the receiver, and only when the component is initialized; VK_Request later
        // reports the dialog result to it.
        if (instance != null && instance.IsPluginInicialized())
        {
            requestFriendDelegate = _requestDelegate;
        }
    }

    public static void ShowInviteBox()
    {
        // Page-side calls with no return value; any result comes back only if the page invokes one
        // of the callback methods.
        Application.ExternalCall("ShowInviteBox");
    }

    //ASYNC call 
    public static void CallExecute(string act)
    {
        Application.ExternalCall("CallExecute", act);
    }



    /// <summary>
    /// Loads the product catalog from the purchase server. A reply of 7 characters or fewer counts
    /// as failure, which covers "" (refused request) and "Fail" (network error), but also a short
    /// valid reply such as "[]". The callback uses instance; the server text reaches the callback
    /// only when instance exists, since otherwise an empty string is passed back.
    /// </summary>
    public static void PurchaseInicialize(Action<bool> act = null)
    {
        Debug.Log("VK Purchase init: " + (instance!=null) + ",  pur_init: " + is_purchase_initialized);
            SendCheckPurchaseRequest("get_purr_list", null, (string result) =>
            {
                if ((result != null) && (result.Length > 7))
                {
                    instance.UpdatePurrCatalog(result);
                    is_purchase_initialized = true;
                    if (act != null) act(true);
                }
                else
                { if (act != null) act(false); }

            }
            );
    }

    //хранилище товаров в кэше, инициализация при включении
    private Dictionary<string, Dictionary<string, string>> purr_catalog = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// Expects a JSON array of objects and keys the catalog by "item", keeping the first entry when
    /// an item repeats. Each stored entry always has all six keys, with missing ones set to empty.
    /// For example, {"item":"gold","price":5} gives catalog["gold"] with price "5" and the other
    /// keys empty.
    /// </summary>
    void UpdatePurrCatalog(string jpurrs)
    {
        string[] _vark = new string[] { "title", "app", "item", "item_id", "price", "photo_url" };
        // The catalog is cleared first, so each call replaces the whole catalog rather than
        // merging into it.
        purr_catalog.Clear();

        IList jiter = (IList)MiniJSON_dortador.jsonDecode(jpurrs);
        for (int _i = 0; _i < jiter.Count; _i++)
        {
            IDictionary jval = (IDictionary)jiter[_i];
            if (jval.Contains("item"))
            {
                string _item = jval["item"].ToString();
                if (!purr_catalog.ContainsKey(_item))
                {
                    Dictionary<string, string> _dic = new Dictionary<string, string>();
                    foreach (string k in _vark)
                    {
                        _dic.Add(k, string.Empty);
                        if (jval.Contains(k))
                            _dic[k] = jval[k].ToString();
                    }

                    purr_catalog.Add(_item, _dic);
                }
            }
        }
    }

    /// <summary>
    /// Returns the stored price string, which may be empty if the entry had no price. The default
    /// is returned when there is no instance or the item is unknown.
    /// </summary>
    public static string GetPriceForItem(string _item,string _default="")
    {
        if ((instance != null) && instance.purr_catalog.ContainsKey(_item))
            return instance.purr_catalog[_item]["price"];
        return _default;
    }

    /// <summary>
    /// The page opens the order dialog for the item, and VK_Order later reports the outcome to the
    /// stored delegate.
    /// </summary>
    public static void Purchase(string purchase, PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate)
    {
        purchaseCallDelegate = newPurchaseDelegate;
        Application.ExternalCall("CallPurchase",purchase);
    }

    /// <summary>
    /// Asks the server for all orders of the current user, delivers each completed one through
    /// purchaseDelegate, and then confirms those orders. For example, a reply with order 12 at
    /// status 90 and order 13 at status 2 delivers only order 12 and sends order_ids "12," (with a
    /// trailing comma) to confirm_purchases.
    /// </summary>
    public static void ReadCheckPurchaseRequest()
    {
        if (is_ReadCheckPurchase_busy)
            return;

        is_ReadCheckPurchase_busy = true;

        SendCheckPurchaseRequest("check_all_purchase", null, (string _str) =>
        {

            // Short replies, "Fail" and HTML error pages are skipped. Every entry must have
            // numeric order_id, status, app, user and price fields, because each one goes through
            // int.Parse.
            if ((_str.Length > 10) && (!_str.Equals("Fail")) && (!_str.Contains("<!DOCTYPE html>") ))
            {
                string orders = string.Empty;
                IList jiter = (IList)MiniJSON_dortador.jsonDecode(_str);
                for (int _i = 0; _i < jiter.Count; _i++)
                {

                    IDictionary jval = jiter[_i] as IDictionary;

                    int _order = int.Parse(jval["order_id"].ToString());
                    int _status = int.Parse(jval["status"].ToString());
                    string _item = jval["item"].ToString();
                    int _app = int.Parse(jval["app"].ToString());
                    int _user = int.Parse(jval["user"].ToString());
                    int _price = int.Parse(jval["price"].ToString());

                    //обработка купленных покупок
                    if (_status == 90) //2,90,0 - стадии покупки
                    {
                        Debug.Log("purchase complete: " + _item);
                        if (purchaseDelegate != null)
                            purchaseDelegate(string.Empty + _item);
                        orders += _order + ",";
                    }
                }

                if (orders.Length > 0)
                {
                    Debug.Log("Finalize: " + orders);
                    Dictionary<string, string> parametrs = new Dictionary<string, string>();
                    parametrs.Add("order_ids", orders);
                    // The busy flag is cleared only after the confirmation reply, whatever its
                    // content, so no new round can start before the delivered orders have been
                    // confirmed.
                    SendCheckPurchaseRequest("confirm_purchases", parametrs , (string _fstr) =>
                    { 
                        is_ReadCheckPurchase_busy = false;
                    });
                }
                else
                    is_ReadCheckPurchase_busy = false;

            }
            else
                is_ReadCheckPurchase_busy = false;

        });
    }

    //simple version to fast callback
    public static void SendCheckPurchaseRequest(string command, Dictionary<string, string> parametrs = null, Action<string> receiver=null)
    {
        // Each request carries com, app_id and user_id. These are added to the caller's
        // dictionary, so passing one that already holds any of these keys throws. A refused
        // request passes "" to the receiver, while a network failure in SendPostRequest passes
        // "Fail".
        string url = currentComponentParametrs.purchase_server+update_com;

        if (instance != null)
        {
            string uid = string.Empty;
            if (Application.isEditor)
            {
                // The editor has no launch parameters, so a fixed user id stands in for viewer_id.
                uid = "100000006";
            }
            else
            {
                uid = user_id;
            }
            if ((uid.Length>0)&&(is_loaded))
            {
                if (parametrs == null) parametrs = new Dictionary<string, string>();

                parametrs.Add("com", command);
                parametrs.Add("app_id", currentComponentParametrs.ApplicationID);
                parametrs.Add("user_id", uid);

                instance.StartCoroutine(instance.SendPostRequest(url, parametrs, receiver));
            }
            else
            {
                Debug.LogError("SendCheckPurchaseRequest Error: Need VK logged and user data readed");
                if (receiver != null)
                    receiver(string.Empty);
            }
        }
        else
        {
            Debug.LogError("SendCheckPurchaseRequest Error: Need to attached VKComponent");
            if (receiver != null)
                receiver(string.Empty);
        }
    }

    /// <summary>
    /// Builds a form from the parameters, with null values sent as empty strings and optional bytes
    /// added under "photo". A request is tried at most twice: call_cnt goes 2 to 1 on the first
    /// error and 1 to 0 on the second, and success sets it to 0 at once. The receiver gets the body
    /// text, or "Fail" if the last attempt failed.
    /// </summary>
    IEnumerator SendPostRequest(string rlink, Dictionary<string, string> parametrs, Action<System.String> receiver=null,byte[] binary_data=null)
    {
        WWWForm form = new WWWForm();
        if (parametrs != null)
        {
            foreach (string key in parametrs.Keys)
            {
                string val = parametrs[key];
                if (val == null)
                    val = string.Empty;
                form.AddField(key, val);
            }
        }
        WWW request = null;
        if (binary_data!=null)
        form.AddBinaryData("photo", binary_data);
        int call_cnt = 2;
        while (call_cnt > 0)
        {
            request = new WWW(rlink, form);
            yield return request;
            call_cnt = string.IsNullOrEmpty(request.error)?0:call_cnt-1;
        }

        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogWarning("request text: " + request.text + ";  error:" + request.error + " ("+ rlink + ")");
            if (receiver != null)
                receiver("Fail");
        }
        else
        {
            if (receiver != null)
                receiver(request.text);
        }
    }

    public static bool IsProductAlreadyPurchased(string productId)
    {
        bool is_check = false;
        return is_check;
    }

    public static void AsyncTestProductPurchased(string productId, TransactionResultDelegate resultReceiver)
    {
        asyncCheckPurchaseDelegate = resultReceiver;
    }

    /// <summary>
    /// Returns the JSON that the Android plugin holds for the last data event; on every other
    /// platform it returns an empty string.
    /// </summary>
    private static string GetTransactionJSONResult()
    {
        string result = string.Empty;
        if ((instance != null) && instance.IsPluginInicialized() && (Application.platform == RuntimePlatform.Android))
        {
            result = instance.componentClass.CallStatic<string>("plugin_getRequestData");
        }
        return result;
    }

    /// <summary>
    /// Adds v to the caller's dictionary and builds "key=value1,value2&amp;" for each entry, with
    /// access_token appended last. For example, {"fields": ["photo_100","sex"]} gives
    /// "fields=photo_100,sex&amp;v=5.52&amp;access_token=&lt;token&gt;". Values are not escaped
    /// here, which is why callers escape message text.
    /// </summary>
    private static IEnumerator CallVKApiMethod(string MethodName, Dictionary<string, string[]> parametrs, WWWResponseReciever reciever)
    {
        UnityEngine.Debug.Log("CALLING VK API METHOD:" + MethodName);
        //common parametrs
        parametrs.Add("v", new string[] { VK_API_VERSION });
        VK_token = getToken();
        string parametrsForSend = string.Empty;
        if (parametrs.Count > 0)
        {
            foreach (string parametr in parametrs.Keys)
            {
                string argumentsForSend = string.Empty;
                int argumentsCount = parametrs[parametr].Length;
                for (int i = 0; i < argumentsCount; i++)
                {
                    argumentsForSend += parametrs[parametr][i];
                    if (i < argumentsCount - 1)
                        argumentsForSend += ",";
                }
                parametrsForSend += parametr + "=" + argumentsForSend + "&";
            }
        }
        
            WWW Request = new WWW(string.Format("https://api.vk.com/method/{0}?{1}access_token={2}", MethodName, parametrsForSend, VK_token));
        
        // The logged copy replaces the token with asterisks.
        UnityEngine.Debug.Log("REQUEST SENDED:" + string.Format("https://api.vk.com/method/{0}?{1}access_token={2}", MethodName, parametrsForSend, "***"));
        yield return Request;
            // The receiver runs whatever the outcome, and it decides on success from
            // Request.error.
            reciever(Request);
    }

    /// <summary>
    /// Returns the saved token, or "expired" when no record exists or its expiry is not later than
    /// local DateTime.Now. As a side effect it sets VKTokenExpirationDate and VK_userID, which
    /// GetUserDataAsync relies on. The preference default is also "expired".
    /// </summary>
    private static string getToken()
    {
        //load current token

        if (BaseFunctions.isPreferencesContainsKey("vk_token"))
        {
            string VK_saved = BaseFunctions.GetStringFromPreferences("vk_token", "expired");

            try
            {
                VKTokenExpirationDate = DateTime.ParseExact(VK_saved.Split("#".ToCharArray())[1], "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e) { Debug.Log("FAILED PARSE SAVED VK TOKEN:" + e.Message); }

            if (VKTokenExpirationDate <= DateTime.Now)
            {
                UnityEngine.Debug.Log("VK TOKEN EXPIRED");
                return "expired";
            }

            VK_userID = VK_saved.Split("#".ToCharArray())[2];
            UnityEngine.Debug.Log("CURRENT VK USER ID:" + VK_userID);
            return VK_saved.Split("#".ToCharArray())[0];
        }
        else
        {
            return "expired";
        }
    }

    //call delegates in app_thread
    private static void loginResult_AppThread(bool result, string token, string expirationDate, string VK_userID)
    {
        // Needs onAuthDelegate to be set. It then unsubscribes loginResult from the
        // Social.loginResult event, so each login attempt is reported only once.
        if (result)
        {
            onAuthDelegate(TransactionResult.TransactionSuccess);
        }
        else onAuthDelegate(TransactionResult.TransactionFailure);

        WinPlugin.Social.loginResult -= loginResult;
    }
    private static void loginResult(bool result, string token,string expirationDate, string userID)
    {
        // May run off the main thread, so it only copies the values and raises a flag. The flag is
        // set last, after all values are written.
        VK_loginResult = result;
        VK_token = token;
        expirationDateString = expirationDate;
        VK_userID = userID;
        loginResultNeedProcessingOnAppThread = true;
    }

    void Update()
    {
        // The flag is cleared before dispatch so that each login result is handled exactly once,
        // even if the delegate starts another login.
        if (isWinMetro && loginResultNeedProcessingOnAppThread)
        {
            loginResultNeedProcessingOnAppThread = false;
            loginResult_AppThread(VK_loginResult, VK_token, expirationDateString, VK_userID);
        }
    }

    void Awake()
    {
    }

    public static bool SaveComponentParameters(string appId,string scope, string purchase_server)
    {
        return true;
    }

    /// <summary>
    /// Reads the XML text asset at Resources path PluginParams/VKConfig. Any failure, such as a
    /// missing asset (which gives a null reference) or malformed XML, installs empty defaults and
    /// returns false, and InicializePLuginComponent then stops.
    /// </summary>
    public static bool LoadComponentParameters()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(VK_ComponentParametrs));

        try
        {
            Stream stream = new MemoryStream((Resources.Load("PluginParams/VKConfig", typeof(TextAsset)) as TextAsset).bytes);
            StreamReader reader = new StreamReader(stream);
            currentComponentParametrs = (VK_ComponentParametrs)serializer.Deserialize(reader);
            stream.Dispose();
        }
        catch (Exception) { currentComponentParametrs = new VK_ComponentParametrs(); Debug.Log("No parameters file /Resources/PluginParams/VKConfig.xml"); return false; }
        return true;
    }

    /// <summary>
    /// Writes the record that getToken and IsConnected split on '#'. expirationDate must be in
    /// MM/dd/yyyy HH:mm:ss in the invariant culture, or the token is treated as expired.
    /// </summary>
    public static void saveToken(string token, string expirationDate, string VK_userID)
    {
        BaseFunctions.SetStringToPreferences("vk_token", token + "#" + expirationDate + "#" + VK_userID);
    }

    /// <summary>
    /// XmlSerializer calls the parameterless constructor and then sets only the elements present in
    /// the XML, so missing elements stay as empty strings rather than null.
    /// </summary>
    public class VK_ComponentParametrs
    {
        public string ApplicationID;
        public string scope;
        public string purchase_server;
        public VK_ComponentParametrs()
        {
            ApplicationID = string.Empty;
            scope = string.Empty;
            purchase_server = string.Empty;
        }
    }

    // SocialInterface methods
    public void OpenSession(Action<bool> finish_act)
    {
        // Adapts Login to the Action<bool> interface: finish_act receives true only for
        // TransactionSuccess.
        Debug.Log("vk login");
        Login((TransactionResult result) =>
        {
            finish_act(result == TransactionResult.TransactionSuccess);
        });
    }

    public void CloseSession(Action<bool> finish_act)
    {
        finish_act(false);
    }

    public void ReadUserData(Action<bool> finish_act)
    {
        // If no request starts, finish_act(false) is called at once; otherwise the result comes
        // from the delegate. On Windows with an expired token, the stored delegate is never
        // called, so this direct false is the only report.
        if (!GetUserDataAsync((TransactionResult result) =>
        {
            finish_act(result == TransactionResult.TransactionSuccess);
        }
        ))
            finish_act(false);
    }

    public void ReadFriends(Action<bool> finish_act)
    {
        if (!GetFriendsDataAsync((TransactionResult result) =>
        {
            finish_act(result == TransactionResult.TransactionSuccess);
        }
        ))
            finish_act(false);
    }

    public void CheckPermissions(Action<SocialPermission[]> finish_act)
    {
        // Returns the same three permissions every time, regardless of the scope actually granted.
        SocialPermission[] ret = new SocialPermission[]{ SocialPermission.Friends, SocialPermission.Request, SocialPermission.Publish};
        finish_act(ret);
    }

    public void GetPermissions(SocialPermission[] permissions, Action<SocialPermission[]> finish_act)
    {
        Debug.LogWarning("VK component don't support permissions");
        // The requested permissions are ignored and the fixed list is returned.
        CheckPermissions(finish_act);
    }

    public void ReadLocalization(Action<string> finish_act)
    {
        string _lng_ansvr = "ru";
        if (vk_language == 3)
            _lng_ansvr = "en";

        finish_act(_lng_ansvr);
    }

    public void SendRequest(string friendSocialId, string message, string imageLink, Action<string> finish_act)
    {
        // The result reaches finish_act only if the page later calls VK_Request, which maps it to
        // "SUCCESS" or "FAIL".
        VKComponent.ShowRequestBox(friendSocialId, message, "wtf", (VKComponent.TransactionResult result) =>
        {
            finish_act(result == VKComponent.TransactionResult.TransactionSuccess ? "SUCCESS" : "FAIL");
        }
        );
    }

    public SocialData GetUserData()
    {
        // Returns what VKData holds from the last successful store and sends no request.
        return VKData.userInfo;
    }

    public SocialData[] GetFriends()
    {
        return VKData.friendsInfo.ToArray();
    }
}
