/*
 * Connects the game to Facebook login, Graph API data, request and share dialogs, and app event
 * logging, with a separate path for each platform. On Android, calls go to a Java class through
 * AndroidJavaClass, and results come back as short string messages to FacebookRequestReceiver. On
 * Windows builds, the code builds OAuth dialog and Graph API URLs, passes dialogs to delegate
 * hooks assigned from outside, and fetches data with WWW coroutines that end in the static
 * WWWResponseReciever lambdas. Each async call keeps its caller's callback in one static delegate
 * field, which the matching message or reciever invokes and usually clears, so only one pending
 * call of each kind is tracked. InicializePLuginComponent must run first, because it sets instance
 * and loads the XML parameters; the SocialInterface methods at the end wrap the static API and
 * turn TransactionResult into bools, strings or SocialPermission arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using UnityEngine;

/// <summary>
/// Allow use facebook componennt
/// </summary>
public class FacebookComponent : BaseComponentClass, SocialInterface
{
    /// <summary>
    /// Set by InicializePLuginComponent even when initialization fails. The static methods reach
    /// the Java class, the coroutine runner and the initialization check through it, so methods
    /// that call instance.IsPluginInicialized() without a null check require it to be set before
    /// they run.
    /// </summary>
    public static FacebookComponent instance;

    /// <summary>
    /// Class for storing facebook permissions string
    /// </summary>
    public class Permission
    {
        public const string friends = "user_friends";
        public const string publish = "publish_actions";
        public const string email = "email";
    }

    #region Editor and shared_lib_configuration

    /// <summary>
    /// ANDROID_PLUGIN_VERSION_CODE is passed as the last argument of plugin_inicializeComponent
    /// when the Java side is initialized.
    /// </summary>
    public static int ANDROID_PLUGIN_VERSION_CODE = 1;
    public static int IOS_PLUGIN_VERSION_CODE = 1;
    public static int WEB_PLUGIN_VERSION_CODE = 1;

    /// <summary>
    /// base_permissions feeds base_permissions_str. granted_permissions is read by CheckPermissions
    /// on web and WebGL builds, where it is the only source of the granted set.
    /// </summary>
    public static string[] base_permissions = new string[] { };
    public static string[] granted_permissions = new string[] { };
    public static string localization = "en_US";

    private static bool fb_loginResult = false;

    /// <summary>
    /// These three values become the redirect_uri, response_type and auth_type query parameters of
    /// the Windows OAuth dialog URLs. OpenSessionWithLogin writes auth_type directly into its
    /// format string, while RequestNewPermissions reads authType.
    /// </summary>
    public static string redirectUri = "https://www.facebook.com/connect/login_success.html";
    public static string responseType = "token";
    public static string authType = "rerequest";

    /// <summary>
    /// Holds the comma-joined scope of the last Windows login or permission request. On WP81 this
    /// string is passed to GetMorePermissions on its own, without a dialog URL.
    /// </summary>
    public static string win_permissions = string.Empty;

    /// <summary>
    /// Joins base_permissions with commas and adds a separator once the text so far is longer than
    /// one character. For example, {"user_friends","email"} gives "user_friends,email", and an
    /// empty array gives an empty string.
    /// </summary>
    public static string base_permissions_str
    {
        get
        {
            string result = string.Empty;
            foreach (string pm in base_permissions)
            {
                if (result.Length > 1)
                {
                    result += ",";
                }
                result += pm;
            }
            return result;
        }
    }

    /// <summary>
    /// First path segment of every Windows Graph request built here. In the Graph API, "me"
    /// resolves to the owner of the access token.
    /// </summary>
    public static string currentUserID = "me";

    /// <summary>
    /// Settings read from XML by LoadComponentParameters. XmlSerializer needs the public fields and
    /// the parameterless constructor. It sets only the elements present in the file, so any element
    /// that is missing keeps the empty string set by the constructor rather than null.
    /// </summary>
    public class FacebookParams
    {
        public string ios_suffix;
        public string ApplicationID;
        public string FBUpdateServer;
        public string fbDisplayName; //FB display name which game will request

        /// <summary>
        /// Initializes a new instance of the <see cref="FacebookParams"/> class.
        /// </summary>
        public FacebookParams()
        {
            ios_suffix = string.Empty;
            ApplicationID = string.Empty;
            FBUpdateServer = string.Empty;
            fbDisplayName = string.Empty;
        }
    }
    /// <summary>
    /// Replaced on every LoadComponentParameters call. Its ApplicationID goes into the login URL,
    /// the permission URL and the request dialog parameters.
    /// </summary>
    public static FacebookParams currentParameters = new FacebookParams();


    /// <summary>
    /// Saves the component parameters to file
    /// </summary>
    /// <returns><c>true</c>, if component parameters was saved, <c>false</c> otherwise.</returns>
    public static bool SaveComponentParameters(string ios_suffix, string AppID, string fbDisplayName, string FBUpdateServer)
    {
        return true;
    }

    /// <summary>
    /// Loads the component parameters from file
    /// </summary>
    /// <returns><c>true</c>, if component parameters was loaded, <c>false</c> otherwise.</returns>
    public static bool LoadComponentParameters()
    {
        // Reads the FacebookConfig TextAsset from Resources and deserializes it into
        // currentParameters. Any failure resets currentParameters to empty defaults and logs the
        // expected file path, and the method returns true in both cases, so callers cannot tell
        // whether the file loaded.
        XmlSerializer ser = new XmlSerializer(typeof(FacebookParams));
        try
        {
            // When the asset is missing, the "as TextAsset" cast yields null and reading .bytes
            // throws. The catch below handles that case together with malformed XML.
            Stream ms = new MemoryStream((Resources.Load("PluginParams/FacebookConfig", typeof(TextAsset)) as TextAsset).bytes);
            StreamReader sr = new StreamReader(ms);
            currentParameters = (FacebookParams)ser.Deserialize(sr);
            ms.Dispose();
        }
        catch (System.Exception)
        {
            currentParameters = new FacebookParams();
            UnityEngine.Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/FacebookConfig.xml");
        }
        return true;
    }

    #endregion


    #region Component methods|MonoBehaviour

    /// <summary>
    /// Inits component only if it was be called at first time.
    /// </summary>
    /// <returns><c>true</c>, if pLugin component was inicialized, <c>false</c> otherwise.</returns>

    public override bool InicializePLuginComponent()
    {
        // A second call returns at once, so the Java side is initialized only once per component.
        if (isPluginInicialized)
            return true;

        // instance is assigned before any platform work, so the static methods can find this
        // component even if the rest of initialization fails.
        instance = this;

        // The flag stays false on every platform except Android, so on those platforms the method
        // returns false here.
        isPluginInicialized = false;
        FacebookComponent.LoadComponentParameters();

        if (Application.isEditor)
        {
        }
        UnityEngine.Debug.Log("Application.platform=" + Application.platform + "; appid: " + FacebookComponent.currentParameters.ApplicationID);
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            // Passes the Java class name, this GameObject's name, the name of the receiving method
            // and the version code. The method name matches FacebookRequestReceiver below, which
            // is where the Java side's result messages arrive.
            isPluginInicialized = BaseComponentClass.pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass", base.gameObject.name, "FacebookRequestReceiver", ANDROID_PLUGIN_VERSION_CODE);
            UnityEngine.Debug.Log("Android FB init: " + isPluginInicialized.ToString());
            // componentClass is created only after the Java side accepted initialization. Every
            // later Android call goes through it.
            if (isPluginInicialized)
                componentClass = new AndroidJavaClass("com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass");
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (BaseComponentClass.isWebPlayer || BaseComponentClass.isWebGL)
        {
        }
        else if (BaseComponentClass.isWindows)
        {
        }
        return isPluginInicialized;
    }
    /// <summary>
    /// Called from java when Unity game state changed
    /// </summary>
    /// <param name="isGameShown">If <c>true</c> is game shown.</param>
    void OnHideUnity(bool isGameShown)
    {
        // Forwards the Java side's visibility notification to unityShowDelegate when one is set.
        UnityEngine.Debug.Log("Is game showing? " + isGameShown);
        if (unityShowDelegate != null)
            unityShowDelegate(isGameShown);
    }
    /// <summary>
    /// Called from java and it receives messages from it
    /// </summary>
    /// <param name="messageFromJava">Message from java.</param>
    public void FacebookRequestReceiver(string messageFromJava)
    {
        // Each block below pairs one pending callback with the message names that resolve it. A
        // message with no pending callback, or a name no block knows, is ignored. Each callback is
        // set to null after it fires, so a repeated message has no effect. One message can resolve
        // two callbacks: "requestSended" and "requestDialogCanceled" fire both
        // requestDialogDelegate and requestResultDialogDelegate.
        if (PluginParameters.pluginParameters.isDebugBuild)
            UnityEngine.Debug.Log("Message from FB component " + messageFromJava) ;
        if (sessionDelegate != null)
        {
            if (messageFromJava == "SessionOpenSuccess")
            {
                sessionDelegate(TransactionResult.TransactionSuccess);
                sessionDelegate =  null;
            }
            else if (messageFromJava == "SessionOpenFailure")
            {
                sessionDelegate(TransactionResult.TransactionFailure);
                sessionDelegate = null;
            }
        }

        if (permissionRequestDelegate != null)
        {
            if (messageFromJava == "RequestPermissionsEnded")
            {
                permissionRequestDelegate(TransactionResult.TransactionSuccess);
                permissionRequestDelegate = null;
            }
            else if (messageFromJava == "RequestPermissionsFailure")
            {
                permissionRequestDelegate(TransactionResult.TransactionFailure);
                permissionRequestDelegate = null;
            }
        }

        if (getUserDataDelegate != null)
        {
            if (messageFromJava == "user_request")
            {
                // The message carries only a tag. The JSON payload is pulled from Java through
                // GetTransactionJSONResult, and the callback reports success only when
                // FacebookData accepts that payload.
                if (FacebookData.SetUserData(GetTransactionJSONResult()))
                    getUserDataDelegate(TransactionResult.TransactionSuccess);
                else
                    getUserDataDelegate(TransactionResult.TransactionFailure);
                getUserDataDelegate = null;
            }
            else if (messageFromJava == "user_request_error")
            {
                getUserDataDelegate(TransactionResult.TransactionFailure);
                getUserDataDelegate = null;
            }
        }
        if (getInvitableFriendsDataDelegate != null)
        {
            if (messageFromJava == "invitable_friends_request")
            {
                // Same pattern as the user request: the payload is pulled from Java, and the
                // result depends on whether FacebookData accepts it.
                if (FacebookData.SetInvitableFriendsData(GetTransactionJSONResult()))
                {
                    getInvitableFriendsDataDelegate(TransactionResult.TransactionSuccess);
                    getInvitableFriendsDataDelegate = null;
                }
                else
                {
                    getInvitableFriendsDataDelegate(TransactionResult.TransactionFailure);
                    getInvitableFriendsDataDelegate = null;
                }
            }
            else if (messageFromJava == "invitable_friends_request_error")
            {
                getInvitableFriendsDataDelegate(TransactionResult.TransactionFailure);
                getInvitableFriendsDataDelegate = null;
            }
        }
        if (getFriendsDataDelegate != null)
        {
            if (messageFromJava == "friends_request")
            {
                if (FacebookData.SetFriendsData(GetTransactionJSONResult()))
                    getFriendsDataDelegate(TransactionResult.TransactionSuccess);
                else
                    getFriendsDataDelegate(TransactionResult.TransactionFailure);
                getFriendsDataDelegate = null;
            }
            else if (messageFromJava == "friends_request_error")
            {
                getFriendsDataDelegate(TransactionResult.TransactionFailure);
                getFriendsDataDelegate = null;
            }
        }
        if (feedDialogDelegate != null)
        {
            if (messageFromJava == "feedDialogSuccess")
            {
                feedDialogDelegate(TransactionResult.TransactionSuccess);
                feedDialogDelegate = null;
            }
            if (messageFromJava == "feedDialogCanceled")
            {
                feedDialogDelegate(TransactionResult.TransactionFailure);
                feedDialogDelegate = null;
            }
        }
        if (requestDialogDelegate != null)
        {
            if (messageFromJava == "requestDialogCanceled")
            {
                requestDialogDelegate(TransactionResult.TransactionFailure);
                requestDialogDelegate = null;
            }
            else if (messageFromJava == "requestSended")
            {
                requestDialogDelegate(TransactionResult.TransactionSuccess);
                requestDialogDelegate = null;
            }
        }
        if (requestResultDialogDelegate != null)
        {
            if (messageFromJava == "requestDialogCanceled")
            {
                requestResultDialogDelegate(TransactionResult.TransactionFailure, 0);
                requestResultDialogDelegate = null;
            }
            else if (messageFromJava == "requestSended")
            {
                // The count passed to the callback is 0. No friend count is read from the message.
                int friendResultCount = 0;
                requestResultDialogDelegate(TransactionResult.TransactionSuccess, friendResultCount);
                requestResultDialogDelegate = null;
            }
        }
        if (postPhotoDelegate != null)
        {
            if (messageFromJava == "postPhotoSuccess")
            {
                postPhotoDelegate(TransactionResult.TransactionSuccess);
                postPhotoDelegate = null;
            }
            if (messageFromJava == "postPhotoCancel")
            {
                postPhotoDelegate(TransactionResult.TransactionFailure);
                postPhotoDelegate = null;
            }
        }
        if (notificationResultDelegate != null)
        {
            // A notification check that needs a login is reported as a failure, with no separate
            // result value.
            if (messageFromJava == "apprequestNeedLogin")
            {
                notificationResultDelegate(TransactionResult.TransactionFailure);
                notificationResultDelegate = null;
            }
            else if (messageFromJava == "apprequestSuccess")
            {
                notificationResultDelegate(TransactionResult.TransactionSuccess);
                notificationResultDelegate = null;
            }
        }
    }
    /// <summary>
    /// Handles the intent and it's data.
    /// </summary>
    /// <param name="intentDataInJsonFormat">Intent data in json format.</param>
    public void IntentHandler(string intentDataInJsonFormat)
    {
        // An empty payload is skipped. A null payload is not equal to string.Empty, so it still
        // reaches GetIntentParameters.
        if (intentProcessDelegate != null && intentDataInJsonFormat != string.Empty)
        {
            intentProcessDelegate(FacebookData.GetIntentParameters(intentDataInJsonFormat));
        }
        if (PluginParameters.pluginParameters.isDebugBuild)
            UnityEngine.Debug.Log("IntentHandler result " + intentDataInJsonFormat);
    }
    void OnApplicationPause(bool newState)
    {
        // Reacts only when the app resumes on iPhone, and then only writes a log line in debug
        // builds.
        if (newState == false && UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (PluginParameters.pluginParameters.isDebugBuild)
                UnityEngine.Debug.Log("Try call facebook AD");
        }
    }
    /// <summary>
    /// Update biew of component with logic
    /// </summary>
    void Update()
    {

    }
    #endregion

    #region Fields

    /// <summary>
    /// Target size of the web player frame. SetFBFrameAutoresize sets it; InsertFBFrameBanner and
    /// UpdateFBFrameAutoresize use it.
    /// </summary>
    static int autowidth, autoheight;

    /// <summary>
    /// Last screen size UpdateFBFrameAutoresize acted on, so it resizes once per change. Starting
    /// at 0 makes the first check with autosize enabled always count as a change.
    /// </summary>
    private static int swidth = 0;
    private static int sheight = 0;
    private static bool is_useAutosize = false;

    /// <summary>
    /// Pending callbacks, one per kind of operation. A new call of the same kind overwrites the
    /// stored callback, so only the latest caller is notified.
    /// </summary>
    public static TransactionResultDelegate sessionDelegate = null;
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
    public static IntentHandlerDelegate intentProcessDelegate = null;
    public static RequestResultDelegate requestResultDialogDelegate = null;
    public static Action<bool> unityShowDelegate = null;

    /// <summary>
    /// Handles the Windows Graph response for the current user. After the data is stored, it calls
    /// deleteRequests to start clearing the user's pending app requests. If anything throws, it
    /// closes the session, which on Windows removes the stored token, and reports failure.
    /// </summary>
    static WWWResponseReciever UserDataReciever = (response, onResponse, p) =>
    {
        try
        {
            bool dataParsed = FacebookData.SetUserData(response.text);
            UnityEngine.Debug.Log("UserDataLoaded=" + dataParsed);
            getUserDataDelegate(TransactionResult.TransactionSuccess);
            UnityEngine.Debug.Log("USERS DATA RECIEVED. User ID=" + FacebookData.userFacebookBaseInfo.socialId);

            deleteRequests();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Login Facebook Error:" + e.Message);
            FacebookComponent.CloseSession();
            getUserDataDelegate(TransactionResult.TransactionFailure);
        }
    };
    /// <summary>
    /// Handles the Windows /friends response. The callback result follows whether
    /// FacebookData.SetFriendsData accepted the text, and an exception during parsing becomes a
    /// failure.
    /// </summary>
    static WWWResponseReciever FriendsDataReciever = (response, onResponse, p) =>
    {
        try
        {
            string resultString = response.text;

            UnityEngine.Debug.Log("FRIENDS DATA:" + resultString);

            bool setted = FacebookData.SetFriendsData(resultString);
            UnityEngine.Debug.Log("FRIENDS DATA RECIEVED=" + setted);
            getFriendsDataDelegate(setted ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailure);
            UnityEngine.Debug.Log("Friends count:" + FacebookData.userFriendsFacebookBaseInfo.Count);
        }
        catch (Exception e)
        {
            getFriendsDataDelegate(TransactionResult.TransactionFailure);
            UnityEngine.Debug.Log(e.Message);
        }
    };
    /// <summary>
    /// Handles the Windows /invitable_friends response in the same way, through
    /// SetInvitableFriendsData.
    /// </summary>
    static WWWResponseReciever InvitableFriendsDataReciever = (response, onResponse, p) =>
    {
        try
        {
            string resultString = response.text;

            UnityEngine.Debug.Log("FRIENDS DATA:" + resultString);

            bool setted = FacebookData.SetInvitableFriendsData(resultString);
            UnityEngine.Debug.Log("FRIENDS DATA RECIEVED=" + setted);
            getInvitableFriendsDataDelegate(setted ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailure);
            UnityEngine.Debug.Log("Friends count:" + FacebookData.userFriendsFacebookBaseInfo.Count);
        }
        catch (Exception e)
        {
            getInvitableFriendsDataDelegate(TransactionResult.TransactionFailure);
            UnityEngine.Debug.Log(e.Message);
        }
    };
    /// <summary>
    /// Handles the /me/permissions response. The permission to look for comes from the additional
    /// params under "checkingPermission". The response is expected as
    /// {"data":[{"permission":..,"status":..}]}. The first matching entry decides the result:
    /// "granted" gives true and any other status gives false. No match, an HTTP error, a parse
    /// error or a missing key also gives false. For example, checking user_friends against
    /// [{"permission":"user_friends","status":"declined"}] reports false.
    /// </summary>
    static WWWResponseReciever PermissionsReciever = (response, onResponse, p) =>
    {
        if (p.Contains("checkingPermission"))
        {
            string checkingPermission = p["checkingPermission"] as string;
            if(string.IsNullOrEmpty(response.error))
            {
            try
            {
                UnityEngine.Debug.Log("PERMISSIONS:" + response.text);

                Hashtable r = (Hashtable)MiniJSON_dortador.jsonDecode(response.text);
                ArrayList list = (ArrayList)r["data"];

                foreach (Hashtable perm in list)
                {
                    if (perm["permission"].Equals(checkingPermission))
                    {
                        if (perm["status"].Equals("granted"))
                        {
                            UnityEngine.Debug.Log(checkingPermission + ":" + true);
                            onResponse(true);
                            return;
                        }
                        else
                        {
                            UnityEngine.Debug.Log(checkingPermission + ":" + false);
                            onResponse(false);
                            return;
                        }
                    }
                }
                onResponse(false);
            }
            catch (Exception e)
            {
                onResponse(false);
                UnityEngine.Debug.Log(e.Message);
            }
            }
            else
            {
                UnityEngine.Debug.Log("CHECKING PERMISSION ERROR:" + response.error);
                onResponse(false);
            }
        }
        else
        {
            UnityEngine.Debug.Log("CHECKING PERMISSION FAILED - NO PERMISSION WAS GIVEN TO CHECK:" + response.error);
            onResponse(false);
        }
    };

    /// <summary>
    /// On an HTTP error or an exception it reports false. On success it only logs the response text
    /// and does not invoke onResponse.
    /// </summary>
    static WWWResponseReciever PermissionRequestReciever = (response, onResponse, p) =>
    {
        if(string.IsNullOrEmpty(response.error))
        {
            try
            {
                string reqResult = response.text;

                UnityEngine.Debug.Log("PERMISSIONS RESULT:" + reqResult);
            }
            catch (Exception e)
            {
                onResponse(false);
                UnityEngine.Debug.Log(e.Message);
            }
        }
        else
        {
            UnityEngine.Debug.Log("REQUEST PERMISSION ERROR:" + response.error);
            onResponse(false);
        }
    };
    /// <summary>
    /// Parses the /apprequests list, collects each request's "id", and starts one Graph call per id
    /// with method=delete. The Graph API treats that parameter as a deletion. For example, a list
    /// with two requests starts two coroutines, each sending "method=delete&amp;" followed by the
    /// access token. Parse errors are logged and stop the deletion.
    /// </summary>
    static WWWResponseReciever DeleteRequestsReciever = (response, onResponse, p) =>
    {
        try
        {
            string result = response.text;
            UnityEngine.Debug.Log(result);

            Hashtable r = (Hashtable)MiniJSON_dortador.jsonDecode(result);
            ArrayList list = (ArrayList)r["data"];

            Hashtable[] requests = new Hashtable[list.Count];
            List<string> requestIds = new List<string>();

            for (int i = 0; i < list.Count; i++)
            {
                requests[i] = (Hashtable)list[i];
                requestIds.Add(requests[i]["id"].ToString());
            }

            Dictionary<string, string[]> parametrs = new Dictionary<string, string[]>();
            // The same parameter dictionary is shared by every delete call. Each coroutine turns
            // it into a query string when it starts, and nothing modifies the dictionary.
            parametrs.Add("method", new string[] { "delete" });

            for (int i = 0; i < requestIds.Count; i++)
            {
                UnityEngine.Debug.Log("DELETING REQUEST:" + requestIds[i]);
                instance.StartCoroutine(CallFBGraphApiMethod(requestIds[i], string.Empty, parametrs, DeleteRequestResultReciever));
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("DeleteRequestsReciever Error:");
            UnityEngine.Debug.Log(e.Message);
        }
    };
    /// <summary>
    /// The result of each single delete is only logged.
    /// </summary>
    static WWWResponseReciever DeleteRequestResultReciever = (response, onResponse, p) =>
    {
        string result = response.text;
        UnityEngine.Debug.Log(result);
    };


    #endregion

    #region  Paymant

    /// <summary>
    /// Standard app event and parameter names for LogEvent. The last two are the string values used
    /// for yes or no parameters.
    /// </summary>
    public const string FBAppEventNameActivatedApp = "fb_mobile_activate_app";
    public const string FBAppEventNameCompletedRegistration = "fb_mobile_complete_registration";
    public const string FBAppEventNameViewedContent = "fb_mobile_content_view";
    public const string FBAppEventNameSearched = "fb_mobile_search";
    public const string FBAppEventNameRated = "fb_mobile_rate";
    public const string FBAppEventNameCompletedTutorial = "fb_mobile_tutorial_completion";
    public const string FBAppEventNameAddedToCart = "fb_mobile_add_to_cart";
    public const string FBAppEventNameAddedToWishlist = "fb_mobile_add_to_wishlist";
    public const string FBAppEventNameInitiatedCheckout = "fb_mobile_initiated_checkout";
    public const string FBAppEventNameAddedPaymentInfo = "fb_mobile_add_payment_info";
    public const string FBAppEventNamePurchased = "fb_mobile_purchase";
    public const string FBAppEventNameAchievedLevel = "fb_mobile_level_achieved";
    public const string FBAppEventNameUnlockedAchievement = "fb_mobile_achievement_unlocked";
    public const string FBAppEventNameSpentCredits = "fb_mobile_spent_credits";
    public const string FBAppEventParameterNameCurrency = "fb_currency";
    public const string FBAppEventParameterNameRegistrationMethod = "fb_registration_method";
    public const string FBAppEventParameterNameContentType = "fb_content_type";
    public const string FBAppEventParameterNameContentID = "fb_content_id";
    public const string FBAppEventParameterNameSearchString = "fb_search_string";
    public const string FBAppEventParameterNameSuccess = "fb_success";
    public const string FBAppEventParameterNameMaxRatingValue = "fb_max_rating_value";
    public const string FBAppEventParameterNamePaymentInfoAvailable = "fb_payment_info_available";
    public const string FBAppEventParameterNameNumItems = "fb_num_items";
    public const string FBAppEventParameterNameLevel = "fb_level";
    public const string FBAppEventParameterNameDescription = "fb_description";
    public const string FBAppEventParameterValueNo = "0";
    public const string FBAppEventParameterValueYes = "1";

    #endregion
    /// <summary>
    /// Checks the new notification.
    /// </summary>
    /// <param name="checkNotificationResult">Check notification result.</param>
    public static void CheckIncomingNotification(TransactionResultDelegate checkNotificationResult = null)
    {
        // Stores the callback only when the plugin is initialized. The result arrives later as an
        // "apprequestNeedLogin" or "apprequestSuccess" message. instance must already be set.
        if (instance.IsPluginInicialized())
        {
            notificationResultDelegate = checkNotificationResult;

            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }
    }

    /**
     * Input/output action, input - facebook authorization uri, output - result of oAuth function
     * @type {Function}
     */
    public static Action<string, TransactionResultDelegate> GetMorePermissions;

    /**
     * Input action (fb post info)
     * @type {Function}
     */
    public static ShareDialog FacebookPlugin_ShareDialog;

    /// <summary>
    /// The static delegates below are hooks assigned from outside. The Windows paths of this class
    /// call FacebookPlugin_login, FacebookPlugin_logout, the two request hooks,
    /// FacebookPlugin_ShareDialog and GetMorePermissions.
    /// </summary>
    public delegate bool FB_init();
    /**
     * Input function, init FB-application state_1 = {userID, appID, host, appVersion}, returns true if initializing is success
     * @type {Function}
     */
    public static FB_init FacebookPlugin_Inicialize;

    /**
     * Input/output action, input - facebook authorization uri, output - result of oAuth function state_2 = {profile_id, access_token, user_language, expires_in}
     * @type {Function}
     */
    public static Action<string, TransactionResultDelegate> FacebookPlugin_login;

    /**
     * Input function with empty arguments, calls logout action, returns true if user logout is success
     * @type {Function}
     */
    public delegate bool FB_logout();
    /// <summary>
    /// Called by CloseSession on Windows, after the stored token has been removed, when it is set.
    /// </summary>
    public static FB_logout FacebookPlugin_logout;

    /**
     * Input function, input - facebook private message parametr, returns true if message sended.
     * @type {Function}
     */
    public delegate bool RequestToFriend(string parametrs);
    /// <summary>
    /// SendRequestToFriend calls this hook only when it is set, passing the finished query string.
    /// </summary>
    public static RequestToFriend FacebookPlugin_sendRequestToFriend;

    public static string token_expirationDate_string;

    /**
     * Input function, input - facebook private message parametr, returns true if message sended.
     * @type {Function}
     */
    public static RequestToFriend FacebookPlugin_sendRequestDialog;

    /// <summary>
    /// Refreshed from getToken before each Windows Graph call and request dialog. getToken returns
    /// "expired" instead of a token when none is usable.
    /// </summary>
    public static string fb_token;
    /// <summary>
    /// Set by getToken while parsing the stored token. If parsing fails, the previous value stays.
    /// Before any successful parse it is DateTime.MinValue, which is earlier than now, so the token
    /// counts as expired.
    /// </summary>
    public static DateTime token_expirationDate;

    /// <summary>
    /// Success is 0 and failure is 1. The SocialInterface wrappers turn this into a bool or a
    /// "SUCCESS"/"FAIL" string.
    /// </summary>
    public enum TransactionResult
    {
        TransactionSuccess = 0,
        TransactionFailure = 1
    }

    public delegate void TransactionResultDelegate(TransactionResult openingResult);

    public delegate void ShareDialog(string link, string description, string name, string caption, string picture);

    public delegate void IntentHandlerDelegate(Dictionary<string, string> intentStartParamters);

    public delegate void StringResultDelegate(string _str);

    /// <summary>
    /// Used by the SendRequestDialog overload that also reports a friend count.
    /// FacebookRequestReceiver always passes 0 for that count.
    /// </summary>
    public delegate void RequestResultDelegate(TransactionResult openingResult, int friendCount);

    /// <summary>
    /// CallFBGraphApiMethod passes each reciever the finished WWW request along with its optional
    /// bool callback and extra parameters.
    /// </summary>
    public delegate void WWWResponseReciever(WWW response, Action<bool> onResponseAction = null, System.Collections.IDictionary additionalParams = null);

    /// <summary>
    /// Holds the last Windows login dialog URL built by OpenSessionWithLogin.
    /// </summary>
    public static Uri loginUri;

    public static bool isLogin_finished = false;

    #region Sorting

    /// <summary>
    /// Records whether alphabetical sorting was requested. SortFriendsAlphabetically uses it to
    /// sort only when the setting turns on.
    /// </summary>
    public static bool is_sortFriendsAlphabetic = false;

    #endregion

    /// <summary>
    /// Cleared by reqDelegate when a dialog result arrives.
    /// </summary>
    public static bool is_FBDialogShowed = false;

    /// <summary>
    /// In the editor, reports success at once. On Android, asks Java to open a session and passes
    /// true, where OpenSessionHided passes false. The callback is stored only if Java accepted the
    /// call; otherwise failure is reported immediately. On Windows, builds the OAuth dialog URL and
    /// hands it to FacebookPlugin_login together with the callback. If that hook is not set,
    /// failure is reported. The return value says whether the attempt started, not whether the
    /// login succeeded.
    /// </summary>
    public static bool OpenSessionWithLogin(TransactionResultDelegate newDelegate = null, string[] permissions = null)
    {
        bool result = false;

        // A null array becomes empty, so both the Java call and string.Join get an array.
        if (permissions == null)
            permissions = new string[0];

        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (BaseComponentClass.isEditor)
            {
                result = true;
                if (newDelegate != null)
                    newDelegate(TransactionResult.TransactionSuccess);
                return true;
            }

            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                result = instance.componentClass.CallStatic<bool>("plugin_openFacebookSession", true, permissions);
                if (result)
                    sessionDelegate = newDelegate;
                else if (newDelegate != null)
                    newDelegate(TransactionResult.TransactionFailure);
            }
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }

            if (BaseComponentClass.isWindows)
            {
                sessionDelegate = newDelegate;

                result = true;

                // For example, {"user_friends","email"} becomes "user_friends,email", which is
                // placed in the scope parameter.
                win_permissions = string.Join(",", permissions);

                string callFBLoginFullUrl = string.Format("https://www.facebook.com/v2.2/dialog/oauth?client_id={0}&display=touch&redirect_uri={1}&response_type={2}&auth_type=rerequest&scope={3}",
                    FacebookComponent.currentParameters.ApplicationID,
                    FacebookComponent.redirectUri,
                    FacebookComponent.responseType,
                    win_permissions
                    );

                loginUri = new Uri(callFBLoginFullUrl);

                if (FacebookComponent.FacebookPlugin_login != null)
                {
                    result = true;
                    FacebookComponent.FacebookPlugin_login(callFBLoginFullUrl, sessionDelegate);
                }
                else
                {
                    sessionDelegate(TransactionResult.TransactionFailure);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Works on Android only, asking Java to open a session with the flag false. On other platforms
    /// it returns false and never calls newDelegate.
    /// </summary>
    public static bool OpenSessionHided(TransactionResultDelegate newDelegate = null, string[] permissions = null)
    {
        bool result = false;
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                result = instance.componentClass.CallStatic<bool>("plugin_openFacebookSession", false, permissions);
                if (result)
                    sessionDelegate = newDelegate;
                else if (newDelegate != null)
                    newDelegate(TransactionResult.TransactionFailure);
            }
        }
        return result;
    }
    /// <summary>
    /// In the editor it returns true without doing anything. On Android it asks Java to close the
    /// session. On Windows it removes the stored token, so getToken then returns "expired", and
    /// calls the logout hook if it is set.
    /// </summary>
    public static bool CloseSession()
    {
        if (BaseComponentClass.isEditor)
            return true;

        bool result = false;
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
                result = instance.componentClass.CallStatic<bool>("plugin_closeFacebookSession");
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }

            if (BaseComponentClass.isWindows)
            {
                try
                {
                    BaseFunctions.RemoveStringFromPreferences("fb_token");
                    if (FacebookPlugin_logout != null)
                        FacebookPlugin_logout();

                    result = true;
                }
                catch(Exception e)
                {
                    UnityEngine.Debug.Log("FacebookComponent CloseSession ERROR:" + e.Message);
                    result = false;
                }
            }
        }

        return result;
    }
    /// <summary>
    /// In the editor, reports success at once. On Android, Java starts the request, and the
    /// callback is stored for the "RequestPermissionsEnded" or "RequestPermissionsFailure" message.
    /// On Windows, the callback is passed to GetMorePermissions, which must complete it itself, for
    /// example through saveToken. When the plugin is not initialized, failure is reported at once.
    /// </summary>
    public static bool RequestNewPermissions(string[] permissions, TransactionResultDelegate newDelegate = null)
    {
        bool result = false;
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (BaseComponentClass.isEditor)
            {
                result = true;
                if (newDelegate != null)
                    newDelegate(TransactionResult.TransactionSuccess);
                return true;
            }
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                result = instance.componentClass.CallStatic<bool>("plugin_requestNewPermissions", true, permissions);
                if (result)
                    permissionRequestDelegate = newDelegate;
                else if (newDelegate != null)
                    newDelegate(TransactionResult.TransactionFailure);
            }
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
            if (BaseComponentClass.isWindows)
            {
                permissionRequestDelegate = newDelegate;

                Dictionary<string, string[]> parametrs = new Dictionary<string, string[]>();

                parametrs.Add("client_id", new string[] { FacebookComponent.currentParameters.ApplicationID });
                parametrs.Add("redirect_uri", new string[] { FacebookComponent.redirectUri });
                parametrs.Add("response_type", new string[] { FacebookComponent.responseType });
                parametrs.Add("auth_type", new string[] { FacebookComponent.authType });

                // The permission array becomes the scope value. StringifyAdditionalParams joins it
                // with commas, matching win_permissions.
                parametrs.Add("scope", permissions);

                win_permissions = string.Join(",", permissions);


                if (FacebookComponent.GetMorePermissions != null)
                {
                    if (BaseComponentClass.isWP81)
                    {
                        FacebookComponent.GetMorePermissions(win_permissions, permissionRequestDelegate);
                    }
                    else
                    {
                        // The query lists client_id, redirect_uri, response_type, auth_type and
                        // scope in the order the entries were added, and ends with '&'. No value
                        // is URL-encoded.
                        FacebookComponent.GetMorePermissions(string.Format("https://www.facebook.com/v2.2/dialog/oauth?{0}", StringifyAdditionalParams(parametrs)),
                            permissionRequestDelegate);
                    }
                }
                else
                {
                    permissionRequestDelegate(TransactionResult.TransactionFailure);
                }
            }
        }
        else if (newDelegate != null)
            newDelegate(TransactionResult.TransactionFailure);
        return result;
    }
    /// <summary>
    /// On platforms other than web and WebGL, finish_delegate runs at once.
    /// </summary>
    public static void ReadGrantedPermission(Action finish_delegate)
    {
        if (BaseComponentClass.isWebPlayer || BaseComponentClass.isWebGL)
        {
        }
        else
        {
            finish_delegate();
        }
    }
    /// <summary>
    /// In the editor it reports true. On Android the Java answer comes back synchronously. On
    /// Windows the check is asynchronous: /me/permissions is fetched and PermissionsReciever
    /// reports the status. When the plugin is not initialized it reports false. On iPhone the
    /// callback is not invoked.
    /// </summary>
    public static void CheckGrantedPermission(string permission, Action<bool> result)
    {
        if (BaseComponentClass.isEditor)
        {
            result(true);
            return;
        }

        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                result(instance.componentClass.CallStatic<bool>("plugin_isPermissionGranted", permission));
            }
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {

            }
            if (BaseComponentClass.isWindows)
            {
                Dictionary<string, string> additionalParametrs = new Dictionary<string, string>();
                additionalParametrs.Add("checkingPermission", permission);

                // The permission name goes into the additional params under "checkingPermission",
                // which is the key PermissionsReciever looks for.
                instance.StartCoroutine(CallFBGraphApiMethod("me", "/permissions", null, PermissionsReciever, result, additionalParametrs));
            }
            if (!BaseComponentClass.isWebPlayer && BaseComponentClass.isWebGL)
            {
            }
        }
        else
        {
            result(false);
        }
    }
    /// <summary>
    /// Rejects a null delegate with false. In the editor it reports success at once. On Android it
    /// starts a Java Graph request tagged "user_request", and the result comes back as that
    /// message. On Windows it starts a coroutine handled by UserDataReciever. On Android the
    /// delegate is stored only if Java accepted the request.
    /// </summary>
    public static bool GetUserDataAsync(TransactionResultDelegate newDelegate)
    {
        bool result = false;
        if (instance.IsPluginInicialized() == true)
        {
            if (newDelegate == null)
            {
                UnityEngine.Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }
            if(BaseComponentClass.isEditor)
            {
                result = true;
                newDelegate(TransactionResult.TransactionSuccess);
            }
            else
            {
                if (UnityEngine.Application.platform == RuntimePlatform.Android)
                {
                    // The arguments are the Graph path, the comma-separated field list and the tag
                    // that the Java side sends back as a message.
                    result = instance.componentClass.CallStatic<bool>("plugin_startGraphApiRequest", "me", "id,picture,name,gender,devices", "user_request");
                    if (result)
                    {
                        getUserDataDelegate = newDelegate;
                    }
                }
                if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                {
                }

                if (BaseComponentClass.isWindows)
                {
                    getUserDataDelegate = newDelegate;
                    Dictionary<string, string[]> parametrs = new Dictionary<string, string[]>();
                    parametrs.Add("fields", new string[] { "id", "picture", "name", "gender", "devices" });
                    instance.StartCoroutine(CallFBGraphApiMethod(currentUserID, string.Empty, parametrs, UserDataReciever));
                    result = true;
                }
            }            
        }
        return result;
    }
    public static bool GetUserLocaleAsync(StringResultDelegate newDelegate)
    {
        bool result = false;
        return result;
    }
    /// <summary>
    /// On Android, fetches the last Graph response JSON kept by Java. On any other platform it
    /// returns an empty string, which FacebookData then has to reject.
    /// </summary>
    public static string GetTransactionJSONResult()
    {
        string result = string.Empty;
        if (instance.IsPluginInicialized() == true)
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                result = instance.componentClass.CallStatic<string>("plugin_getUserData");
            }
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }

        return result;
    }
    /// <summary>
    /// Sorts only when sorting is switched on while it was off. Switching it off records the
    /// setting but does not restore the earlier order.
    /// </summary>
    public static void SortFriendsAlphabetically(bool _isSort)
    {
        if (_isSort && !is_sortFriendsAlphabetic)
            FacebookData.SortFriendsData();

        is_sortFriendsAlphabetic = _isSort;
    }
    /// <summary>
    /// Chains the steps: check the friends permission; if it is missing, request it and continue
    /// whatever the outcome; load in-game friends; if that succeeds, load invitable friends, whose
    /// result becomes the final one. A step that fails to start, or an in-game failure, reports
    /// failure. The method itself returns true in every case, and the outcome arrives only through
    /// resultDelegate.
    /// </summary>
    public static bool GetFriendsDataAsync(TransactionResultDelegate resultDelegate)
    {
        Action act_get_ingame_friends = () => { if (!GetInGameFriendsAsync((inGameFriendsResult) =>
        {
            if (inGameFriendsResult == TransactionResult.TransactionSuccess)
            {
                if (!GetInvitableFriendsAsync((result) =>
                {
                    resultDelegate(result);
                }))
                    resultDelegate(TransactionResult.TransactionFailure);
            }
            else
                resultDelegate(TransactionResult.TransactionFailure);
        }))
            resultDelegate(TransactionResult.TransactionFailure); };

        CheckGrantedPermission(Permission.friends, (isGranted) =>
        {
            UnityEngine.Debug.Log("Granted Permission: " + isGranted);

            if (!isGranted)
            {
                // The permission request's result is ignored. The friend loading runs once the
                // request completes, whether or not the permission was granted.
                FacebookComponent.RequestNewPermissions(new string[] { Permission.friends }, requestStartResult =>
                {
                    act_get_ingame_friends();
                });

                return;
            }

            act_get_ingame_friends();
        });
        return true;
    }
    /// <summary>
    /// Same structure as GetUserDataAsync, but for me/friends with the installed field added. In
    /// the editor it returns true without invoking newDelegate.
    /// </summary>
    public static bool GetInGameFriendsAsync(TransactionResultDelegate newDelegate)
    {
        bool result = false;
        if (instance.IsPluginInicialized() == true)
        {
            if (newDelegate == null)
            {
                UnityEngine.Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }            
            if(BaseComponentClass.isEditor)
            {
                result = true;
            }
            else
            {
                if (UnityEngine.Application.platform == RuntimePlatform.Android)
                {
                    result = instance.componentClass.CallStatic<bool>("plugin_startGraphApiRequest", "me/friends", "id,picture,name,gender,installed,devices", "friends_request");
                    if (result)
                        getFriendsDataDelegate = newDelegate;
                }
                if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                {
                }

                if (BaseComponentClass.isWindows)
                {
                    getFriendsDataDelegate = newDelegate;
                    string method = "/friends";
                    Dictionary<string, string[]> parametrs = new Dictionary<string, string[]>();
                    parametrs.Add("fields", new string[] { "id", "picture", "name", "gender", "installed", "devices" });
                    instance.StartCoroutine(CallFBGraphApiMethod(currentUserID, method, parametrs, FriendsDataReciever));
                    result = true;
                }
            }            
        }
        return result;
    }
    /// <summary>
    /// Like GetInGameFriendsAsync but for invitable friends. The editor check here compares
    /// platform values directly, and in the editor the method returns false.
    /// </summary>
    public static bool GetInvitableFriendsAsync(TransactionResultDelegate newDelegate)
    {
        bool result = false;
        if (instance.IsPluginInicialized() == true)
        {
            if (newDelegate == null)
            {
                UnityEngine.Debug.LogError("Inner Error. Delegate can not be null.");
                return false;
            }
            if (UnityEngine.Application.platform == RuntimePlatform.WindowsEditor || UnityEngine.Application.platform == RuntimePlatform.OSXEditor)
            {
            }
            else
            {
                if (UnityEngine.Application.platform == RuntimePlatform.Android)
                {
                    result = instance.componentClass.CallStatic<bool>("plugin_startGraphApiRequest", "me/invitable_friends", "id,picture,name,gender,installed,devices", "invitable_friends_request");
                    if (result)
                        getInvitableFriendsDataDelegate = newDelegate;
                }
                if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                {
                }

                if (BaseComponentClass.isWindows)
                {
                    getInvitableFriendsDataDelegate = newDelegate;
                    string method = "/invitable_friends";
                    Dictionary<string, string[]> parametrs = new Dictionary<string, string[]>();
                    parametrs.Add("fields", new string[] { "id", "picture", "name", "gender", "installed", "devices" });
                    instance.StartCoroutine(CallFBGraphApiMethod(currentUserID, method, parametrs, InvitableFriendsDataReciever));
                    result = true;
                }
            }            
        }

        return result;
    }
    #region Request Dialog

    /// <summary>
    /// Stores the count-reporting callback and then delegates to the other overload. The result
    /// arrives through the "requestSended" or "requestDialogCanceled" message, always with a count
    /// of 0.
    /// </summary>
    public static void SendRequestDialog(string infoMessage, string friendList, Dictionary<string, string> additionalParameters, RequestResultDelegate newDelegate)
    {
        if (instance.IsPluginInicialized() == true)
        {
            requestResultDialogDelegate = newDelegate;
            // The cast selects the overload: a bare null would be ambiguous between the two
            // delegate parameter types.
            FacebookComponent.SendRequestDialog(infoMessage, friendList, additionalParameters, (TransactionResultDelegate)null);
        }
    }
    /// <summary>
    /// In the editor it reports success at once. Otherwise the additional parameters are copied
    /// into parallel key and value arrays for Java; Dictionary keys and values enumerate in
    /// matching order, so index i pairs up. On Windows, an expired token fails at once. Otherwise a
    /// query string is built and passed to FacebookPlugin_sendRequestDialog, and the result must
    /// come back through requestDialogDelegate.
    /// </summary>
    public static void SendRequestDialog(string infoMessage, string friendList = "", Dictionary<string, string> additionalParameters = null, TransactionResultDelegate newDelegate = null)
    {
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if(BaseComponentClass.isEditor)
            {
                if (newDelegate != null)
                    newDelegate(TransactionResult.TransactionSuccess);
                return;
            }

            int addParamsCount = 0;
            string[] addParamsKeys;
            string[] addParamsValues;

            requestDialogDelegate = newDelegate;
            if (additionalParameters != null)
            {
                addParamsCount = additionalParameters.Count;
                addParamsKeys = new string[additionalParameters.Keys.Count];
                additionalParameters.Keys.CopyTo(addParamsKeys, 0);
                addParamsValues = new string[additionalParameters.Values.Count];
                additionalParameters.Values.CopyTo(addParamsValues, 0);
            }
            else
            {
                addParamsKeys = new string[0];
                addParamsValues = new string[0];
            }

            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_sendRequestDialog", infoMessage, addParamsKeys, addParamsValues, addParamsCount);
            }

            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }

            // The extra editor check keeps this branch from running inside the editor even when
            // isWindows is true there.
            if (BaseComponentClass.isWindows && !UnityEngine.Application.isEditor)
            {
                fb_token = FacebookComponent.getToken();

                if (fb_token == "expired")
                {
                    if (requestDialogDelegate != null)
                        requestDialogDelegate(TransactionResult.TransactionFailure);
                }
                else
                {
                    Dictionary<string, string[]> parametrs = new Dictionary<string, string[]>();
                    if(addParamsCount > 0)
                    {
                        for (int i = 0; i < addParamsCount; i++)
                        {
                            // Caller parameters are added first. If a caller already supplies
                            // app_id, message, redirect_uri or access_token, the Add below throws,
                            // because Dictionary.Add rejects duplicate keys.
                            parametrs.Add(addParamsKeys[i], new string[] { addParamsValues[i] });
                        }
                    }

                    parametrs.Add("app_id", new string[] { FacebookComponent.currentParameters.ApplicationID });
                    // Only the message is escaped with Uri.EscapeDataString. All other values go
                    // into the query as they are.
                    parametrs.Add("message", new string[] { Uri.EscapeDataString(infoMessage) });
                    parametrs.Add("redirect_uri", new string[] { FacebookComponent.redirectUri });

                    parametrs.Add("access_token", new string[] { FacebookComponent.fb_token });

                    FacebookComponent.FacebookPlugin_sendRequestDialog(StringifyAdditionalParams(parametrs));
                }
            }
        }
    }
    /// <summary>
    /// Same flow as SendRequestDialog, but aimed at one friend. On Android it uses the targeted
    /// Java call, and on Windows it adds "to" with the friend id and calls its hook only when that
    /// hook is set.
    /// </summary>
    public static void SendRequestToFriend(string infoMessage, string friendId, Dictionary<string, string> additionalParameters = null, TransactionResultDelegate newDelegate = null)
    {
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (BaseComponentClass.isEditor)
            {
                if (newDelegate != null)
                    newDelegate(TransactionResult.TransactionSuccess);
                return;
            }

            int addParamsCount = 0;
            string[] addParamsKeys;
            string[] addParamsValues;

            requestDialogDelegate = newDelegate;
            if (additionalParameters != null)
            {
                addParamsCount = additionalParameters.Count;
                addParamsKeys = new string[additionalParameters.Keys.Count];
                additionalParameters.Keys.CopyTo(addParamsKeys, 0);
                addParamsValues = new string[additionalParameters.Values.Count];
                additionalParameters.Values.CopyTo(addParamsValues, 0);
            }
            else
            {
                addParamsKeys = new string[0];
                addParamsValues = new string[0];
            }

            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_sendRequestDialogToTarget", infoMessage, friendId, addParamsKeys, addParamsValues, addParamsCount);
            }

            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }

            if (BaseComponentClass.isWindows)
            {
                fb_token = FacebookComponent.getToken();
                if (fb_token == "expired")
                {
                    if (requestDialogDelegate != null)
                        requestDialogDelegate(TransactionResult.TransactionFailure);
                }
                else
                {
                    Dictionary<string, string[]> parametrs = new Dictionary<string, string[]>();
                    if (addParamsCount > 0)
                    {
                        for (int i = 0; i < addParamsCount; i++)
                        {
                            parametrs.Add(addParamsKeys[i], new string[] { addParamsValues[i] });
                        }
                    }

                    parametrs.Add("app_id", new string[] { FacebookComponent.currentParameters.ApplicationID });
                    parametrs.Add("message", new string[] { Uri.EscapeDataString(infoMessage) });
                    parametrs.Add("redirect_uri", new string[] { FacebookComponent.redirectUri });
                    parametrs.Add("to", new string[] { friendId });
                    parametrs.Add("access_token", new string[] { FacebookComponent.fb_token });
                    if (FacebookComponent.FacebookPlugin_sendRequestToFriend != null)
                        FacebookComponent.FacebookPlugin_sendRequestToFriend(StringifyAdditionalParams(parametrs));
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// On Android only, stores the handler and asks Java to deliver intent data to this component's
    /// IntentHandler method. Other platforms ignore the call.
    /// </summary>
    public static void SetIntentDataHandler(IntentHandlerDelegate newDelegate)
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            intentProcessDelegate = newDelegate;
            instance.componentClass.CallStatic("plugin_handleRequestsState", "IntentHandler");
        }
    }

    #region FB Share

    /// <summary>
    /// Outside the editor it only stores the receiver. The result then depends on a later
    /// "feedDialogSuccess" or "feedDialogCanceled" message, or on feedDelegate.
    /// </summary>
    public static void ShowFeedDialog(string link, string description, string name, string caption, string picture, TransactionResultDelegate receiver = null)
    {
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (BaseComponentClass.isEditor)
            {
                if (receiver != null)
                    receiver(TransactionResult.TransactionSuccess);
                return;
            }

            feedDialogDelegate = receiver;
        }
    }

    /// <summary>
    /// Stores the receiver like ShowFeedDialog, and on Windows also passes the post fields to the
    /// share hook when it is set.
    /// </summary>
    public static void ShowShareDialog(string link, string description, string name, string caption, string picture, TransactionResultDelegate receiver = null)
    {
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (BaseComponentClass.isEditor)
            {
                if (receiver != null)
                    receiver(TransactionResult.TransactionSuccess);
                return;
            }

            feedDialogDelegate = receiver;

            if (BaseComponentClass.isWindows)
            {
                if (FacebookComponent.FacebookPlugin_ShareDialog != null)
                    FacebookComponent.FacebookPlugin_ShareDialog(link, description, name, caption, picture);
            }
        }
    }

    /// <summary>
    /// Reads the isPluginInicialized field directly, then runs the posting coroutine on
    /// instanceForCoroutine rather than on this component.
    /// </summary>
    public static void ShareCustomStory(string story_url, string object_type, string object_id, string message, TransactionResultDelegate receiver = null, bool explicitly_shared = true)
    {
        if (instance != null && instance.isPluginInicialized == true)
        {
            if (BaseComponentClass.isEditor)
            {
                if (receiver != null)
                    receiver(TransactionResult.TransactionSuccess);
                return;
            }
            BaseComponentClass.instanceForCoroutine.StartCoroutine(instance.ShareCustomStoryCoroutine(story_url, object_type, object_id, message, receiver, explicitly_shared));
        }
    }

    /// <summary>
    /// Posts the story with a form request. The form sets the object_type field to object_id, and
    /// adds the message, the token and redirect=false. An expired token fails before any request.
    /// On an HTTP error the receiver gets a failure. On success the receiver is notified first, and
    /// the story id from the JSON reply is logged after that.
    /// </summary>
    IEnumerator ShareCustomStoryCoroutine(string story_url, string object_type, string object_id, string message, TransactionResultDelegate receiver = null, bool explicitly_shared = true)
    {
        string token = FacebookComponent.getToken();

        if (token.Equals("expired"))
        {
            if (receiver != null)
                receiver(TransactionResult.TransactionFailure);
            yield break;
        }

        WWWForm shareData = new WWWForm();
        shareData.AddField(object_type, object_id);
        shareData.AddField("message", message);
        shareData.AddField("access_token", token);
        shareData.AddField("redirect", "false");
        // The flag is added only when it is true. bool.ToString makes its value "True".
        if (explicitly_shared == true)
            shareData.AddField("fb:explicitly_shared", explicitly_shared.ToString());

        // A WWW created with a form sends a POST request.
        WWW share = new WWW(story_url, shareData);

        yield return share;

        if (string.IsNullOrEmpty(share.error))
        {
            IDictionary story_data = (IDictionary)MiniJSON_dortador.jsonDecode(share.text);

            if (receiver != null)
                receiver(TransactionResult.TransactionSuccess);

            UnityEngine.Debug.Log("Published Story ID:" + story_data["id"]);
        }
        else
        {
            UnityEngine.Debug.Log("FAILED TO PUBLISH CUSTOM STORY:" + share.error);
            if (receiver != null)
                receiver(TransactionResult.TransactionFailure);
        }
    }

    #endregion

    #region FB Image Post

    /// <summary>
    /// Only logs a warning and stores the receiver. The result depends on a later
    /// "postPhotoSuccess" or "postPhotoCancel" message.
    /// </summary>
    public static void PostPhotoOnFacebook(byte[] imageBytes, string message, string url, TransactionResultDelegate receiver = null)
    {
        UnityEngine.Debug.LogWarning("FB PostPhoto deprecated in PluginSystem!!! Check it.");
        if (instance.IsPluginInicialized())
        {
            postPhotoDelegate = receiver;
        }
    }
    //Facebook PLUGIN WEB PLAYER INJECTION

    public static void InsertFBFrameBanner(string _bname, int _hei, string _bhtml, string with_src_reload = "", string aelem = "")
    {
        // Runs only in the web player and builds a page script. The script adds a header div with
        // id _bname above the page content only if no element with that id exists yet. It can also
        // resize the player element, add a second div from aelem, and set a new src. The strings
        // are placed directly inside single-quoted script literals.
        if (Application.isWebPlayer)
        {
            if (with_src_reload == null)
                with_src_reload = string.Empty;
            // For example, a value of "frame.html" becomes a statement that sets the content
            // element's src attribute to "frame.html".
            if (with_src_reload.Length > 1)
                with_src_reload = "content.setAttribute('src', '" + with_src_reload + "');";
            string autoresize = string.Empty;
            string frameaelem = string.Empty;
            // The resize fragment finds the player's embed element by its attribute, falling back
            // to a parent element, and gives it the autowidth and autoheight set by
            // SetFBFrameAutoresize.
            if (is_useAutosize)
            {
                autoresize = @"
				var content = document.querySelector('[firstFrameCallback=""UnityObject2.instances[0].firstFrameCallback();""]');
				if(!content){
					content  = document.querySelector('[value=""UnityObject2.instances[0].firstFrameCallback();""]').parentElement;
				}
				content.setAttribute('width', '" + autowidth + @"');
				content.setAttribute('height', '" + autoheight + @"');										// position: absolute; top: 4px;
				content.setAttribute('style', 'display: block; width: " + autowidth + "px; height: " + autoheight + @"px; position: relative; top: 4px; margin: auto;');
			";
            }
            if (!string.IsNullOrEmpty(aelem))
            {
                aelem = @"
				var aElement = document.createElement('div');
				aElement.setAttribute('id', 'aElement');
				aElement.setAttribute('style', 'text-align: center; width: 100%; height: " + _hei + @"px; white-space: nowrap; position: relative; top: 8px');
				aElement.innerHTML = ('" + aelem + @"');
				body.insertBefore(aElement, body.lastChild);
			";
            }
            else { aelem = string.Empty; }

            string cmd = @"
			var body = document.getElementsByTagName('body')[0];
			var prevElement = document.getElementById('" + _bname + @"');
			var aElement = document.getElementById('aElement');
			
			if(!prevElement){
				var container = document.getElementById('unityPlayerEmbed');
				container.setAttribute('style', 'position: relative');
				
				" + autoresize + @"
				
				var headerElement = document.createElement('div');
				headerElement.setAttribute('id', '" + _bname + @"');
				headerElement.setAttribute('style', 'text-align: center; width: 100%; height: " + _hei + @"px; white-space: nowrap; position: relative;');
				headerElement.innerHTML = ('" + _bhtml + @"');
				var insertionPoint = body.children[0]; body.insertBefore(headerElement, insertionPoint);
				
				" + aelem + @"
				
				" + with_src_reload + @"
			}
		";
        }
    }
    /// <summary>
    /// Runs only in the web player and builds a script that adds an absolutely positioned banner
    /// div, once per id. The div starts at 50% of the container's width and is moved by _outshift.x
    /// through its left margin. For example, _bk_size (160, 600) and _outshift (300, 10) give a
    /// 160×600 px box whose left edge is 300 px right of the centre and 10 px from the top.
    /// </summary>
    public static void InsertFBSideBanner(string _bname, Vector2 _bk_size, Vector2 _outshift, string _bframe)
    {
        if (Application.isWebPlayer)
        {
            // The frame HTML is wrapped in double quotes so it becomes a string literal in the
            // generated script.
            _bframe = "\"" + _bframe + "\"";
            string cmd = @"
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
            UnityEngine.Debug.Log("injection: " + cmd);
        }
    }
    /// <summary>
    /// Takes effect only in the web player. Elsewhere the autosize settings stay unchanged.
    /// </summary>
    public static void SetFBFrameAutoresize(bool isUse, int _wid, int _hei)
    {
        if (Application.isWebPlayer)
        {
            is_useAutosize = isUse;
            autowidth = _wid;
            autoheight = _hei;
        }
    }
    /// <summary>
    /// Meant to be called repeatedly. It acts only when autosize is on and the screen size differs
    /// from the last one recorded, and then sets the resolution to the stored size in windowed
    /// mode.
    /// </summary>
    public static void UpdateFBFrameAutoresize()
    {
        if (is_useAutosize)
        {
            if (swidth != Screen.width || sheight != Screen.height)
            {
                swidth = Screen.width;
                sheight = Screen.height;

                string cmd = @"
					var unity = document.getElementById('unityPlayer');
					
					if(unity == null)unity = document.getElementById('unityPlayerEmbed');
					
					if(unity != null){
						unity.style.height = '" + autoheight + @"px';
						unity.children[0].style.height = '" + autoheight + @"px';
					}
				";
                FBScreen.SetResolution(autowidth, autoheight, false);
            }
        }
    }

    #endregion


    /// <summary>
    /// Handles a dialog result through the Facebook.Unity IResult type. A non-empty Error reports
    /// failure and anything else reports success. The stored delegate is not cleared here.
    /// </summary>
    private static void reqDelegate(Facebook.Unity.IResult req)
    {
        UnityEngine.Debug.Log("reqDelegate err: " + req.Error + "; text:" + req.RawResult);
        is_FBDialogShowed = false;
        if (requestDialogDelegate != null)
        {
            if (req.Error != null && req.Error.Length > 0)
                requestDialogDelegate(TransactionResult.TransactionFailure);
            else
                requestDialogDelegate(TransactionResult.TransactionSuccess);
        }
    }

    /// <summary>
    /// Logs the result and reports success to feedDialogDelegate when one is set.
    /// </summary>
    private static void feedDelegate(Facebook.Unity.IResult req)
    {
        UnityEngine.Debug.Log("feedDialogDelegate err: " + req.Error + "; text:" + req.RawResult);
        if (feedDialogDelegate != null)
        {
            feedDialogDelegate(TransactionResult.TransactionSuccess);
        }
    }

    /// <summary>
    /// Fetches the current user's /apprequests. DeleteRequestsReciever then deletes each request it
    /// finds. The return value is true once the coroutine has started.
    /// </summary>
    public static bool deleteRequests()
    {
        Dictionary<string, string[]> parametrs = new Dictionary<string, string[]>();
        instance.StartCoroutine(CallFBGraphApiMethod(currentUserID, "/apprequests", parametrs, DeleteRequestsReciever));
        return true;
    }

    /// <summary>
    /// Builds the path as userID plus MethodName, for example "me" plus "/friends". It then appends
    /// the stringified parameters, which end in '&amp;', and the access token, so a fields list
    /// gives "...?fields=id,name&amp;access_token=...". The logged URL leaves out the token. After
    /// the request completes, the reciever always runs, with the error check left to the reciever.
    /// </summary>
    static IEnumerator CallFBGraphApiMethod(string userID, string MethodName, Dictionary<string, string[]> parametrs, WWWResponseReciever reciever, Action<bool> onResponseAction = null, IDictionary additionalParams = null)
    {
        UnityEngine.Debug.Log("CALLING FB API METHOD:" + MethodName);
        fb_token = FacebookComponent.getToken();

        string parametrsForSend = string.Empty;
        if (parametrs != null && parametrs.Count > 0)
        {
            parametrsForSend = StringifyAdditionalParams(parametrs);
        }
        WWW request = new WWW(string.Format("https://graph.facebook.com/v2.2/{0}{1}?{2}access_token={3}", userID, MethodName, parametrsForSend, fb_token));
        UnityEngine.Debug.Log("REQUEST SENDED:" + string.Format("https://graph.facebook.com/v2.2/{0}{1}?{2}", userID, MethodName, parametrsForSend));

        yield return request;

        reciever(request, onResponseAction, additionalParams);
    }

    /// <summary>
    /// Writes each entry as key=value&amp;, with array values joined by commas and nothing
    /// URL-encoded. For example, {"fields":["id","name"],"method":["delete"]} gives
    /// "fields=id,name&amp;method=delete&amp;". An empty dictionary gives an empty string.
    /// </summary>
    static string StringifyAdditionalParams(Dictionary<string, string[]> parametrs)
    {
        string result = string.Empty;

        foreach (string key in parametrs.Keys)
        {
            string value = string.Empty;
            int valueArrayLength = parametrs[key].Length;
            for (int i = 0; i < valueArrayLength; i++)
            {
                value += parametrs[key][i];
                if (i < valueArrayLength - 1)
                    value += ",";
            }
            result += key + "=" + value + "&";
        }
        return result;
    }

    #region Paymant

    /// <summary>
    /// Canvas and subscription payments report TransactionFailed at once, and no purchase is
    /// attempted.
    /// </summary>
    public static void CanvasPay(string product, PluginConstants.PurchaseTransactionResultDelegate callback)
    {
        callback(PluginConstants.PurchaseTransactionResult.TransactionFailed);
    }
    public static void SubscriptionPay(string product, PluginConstants.PurchaseTransactionResultDelegate callback)
    {
        callback(PluginConstants.PurchaseTransactionResult.TransactionFailed);
    }

    /// <summary>
    /// The payment queries in this region report failure or false straight away.
    /// </summary>
    public static void GetPaymentsTransactions(TransactionResultDelegate callback)
    {
        if (callback != null)
            callback(TransactionResult.TransactionFailure);
    }


    public static void AsyncTestProductPurchased(string productId, TransactionResultDelegate resultReceiver)
    {
        resultReceiver(TransactionResult.TransactionFailure);
    }
    public static bool IsProductAlreadyPurchased(string productId)
    {
        return false;
    }

    #endregion

    #region Token

    /// <summary>
    /// Stores the token and its expiry together, joined by '#'. getToken splits on that '#' and
    /// parses the expiry with the invariant pattern "MM/dd/yyyy HH:mm:ss", so the expiry must be
    /// written in that form. After notifying onSuccess, it clears the session or permission
    /// callback if onSuccess is that same delegate, so a later message cannot fire it a second
    /// time.
    /// </summary>
    public static void saveToken(string token, string expirationDate, TransactionResultDelegate onSuccess = null)
    {
        BaseFunctions.SetStringToPreferences("fb_token", token + "#" + expirationDate);

        if (onSuccess != null)
        {
            onSuccess(TransactionResult.TransactionSuccess);
            if(onSuccess.Equals(sessionDelegate))
            {
                sessionDelegate = null;
            }
            if (onSuccess.Equals(permissionRequestDelegate))
            {
                permissionRequestDelegate = null;
            }
        }
    }
    /// <summary>
    /// In the editor it returns "expired". On Windows it reads the stored "token#expiry" string and
    /// compares the expiry with local DateTime.Now; an expiry at or before now gives "expired". A
    /// stored value with no '#' makes index 1 throw, which is logged, and the previous expiry value
    /// is then used. With no stored key it returns "expired".
    /// </summary>
    public static string getToken()
    {
        if(BaseComponentClass.isEditor)
            return "expired";
        if (BaseComponentClass.isWindows)
        {
            if (BaseFunctions.isPreferencesContainsKey("fb_token"))
            {
                string token = BaseFunctions.GetStringFromPreferences("fb_token", "expired");

                try
                {
                    token_expirationDate = DateTime.ParseExact(token.Split(new char[] { '#' })[1], "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("FAILED PARSE SAVED FB TOKEN:" + e.Message);
                }

                if (token_expirationDate <= DateTime.Now)
                {
                    UnityEngine.Debug.Log("FB TOKEN EXPIRED");
                    return "expired";
                }

                // The part before '#' is the token itself.
                return token.Split(new char[] { '#' })[0];
            }
            else
            {
                return "expired";
            }
        }
        // Other platforms ask the Java side for the current access token.
        return instance.componentClass.CallStatic<string>("plugin_getUserAccessToken");
    }

    #endregion

    #region AppEvents

    /// <summary>
    /// Sends the event to Java on Android only, as parallel key and value arrays plus their count.
    /// Other platforms ignore the call.
    /// </summary>
    public static void LogEvent(string name, Dictionary<String, String> additionalParameters = null)
    {
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            int addParamsCount = 0;
            string[] addParamsKeys = new string[0];
            string[] addParamsValues = new string[0];

            if (additionalParameters != null)
            {
                addParamsCount = additionalParameters.Count;
                addParamsKeys = new string[additionalParameters.Keys.Count];
                additionalParameters.Keys.CopyTo(addParamsKeys, 0);
                addParamsValues = new string[additionalParameters.Values.Count];
                additionalParameters.Values.CopyTo(addParamsValues, 0);
            }

            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_logFacebookEvent", name, addParamsKeys, addParamsValues, addParamsCount);
            }

            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }
    }
    /// <summary>
    /// The value is sent as a float, with the currency code defaulting to "USD". Only the Android
    /// path sends anything.
    /// </summary>
    public static void LogPurchaseEvent(float val, string currency = "USD")
    {
        if (instance != null && instance.IsPluginInicialized() == true)
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                instance.componentClass.CallStatic("plugin_logFacebookPurchase", val, currency);
            }

            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }
    }
    #endregion
    /// <summary>
    /// Opens a login session with no extra permissions and turns the result into a bool.
    /// </summary>
    public void OpenSession(Action<bool> finish_act) {
        UnityEngine.Debug.Log("fb login");
        OpenSessionWithLogin((TransactionResult result) => {
            finish_act(result == TransactionResult.TransactionSuccess ? true : false);
        });
    }
    /// <summary>
    /// Reports false without closing anything. The static CloseSession is not called here.
    /// </summary>
    public void CloseSession(Action<bool> finish_act) {
        finish_act(false);// not need
    }
    public void ReadUserData(Action<bool> finish_act) {
        GetUserDataAsync((TransactionResult result) => {
            finish_act(result == TransactionResult.TransactionSuccess ? true : false);
        });
    }
    public void ReadFriends(Action<bool> finish_act) {
        GetFriendsDataAsync((TransactionResult result) => {
            finish_act(result == TransactionResult.TransactionSuccess ? true : false);
        });
    }
    /// <summary>
    /// Starts by assuming Friends, Request and Publish. On web and WebGL the list is rebuilt from
    /// granted_permissions, where only friends, publish and email are recognized. Elsewhere two
    /// async checks run in turn, and Friends or Publish is removed if it is not granted, while
    /// Request always stays. For example, friends granted and publish denied gives [Friends,
    /// Request].
    /// </summary>
    public void CheckPermissions(Action<SocialPermission[]> finish_act) {
        SocialPermission[] p = new SocialPermission[] {SocialPermission.Friends, SocialPermission.Request, SocialPermission.Publish };
        if (BaseComponentClass.isWebPlayer || BaseComponentClass.isWebGL)
        {
            List<SocialPermission> p_list = new List<SocialPermission>();
            for (int i=0; i<granted_permissions.Length; ++i) {
                switch (granted_permissions[i])
                {
                    case Permission.friends:
                        p_list.Add(SocialPermission.Friends);
                        break;
                    case Permission.publish:
                        p_list.Add(SocialPermission.Publish);
                        break;
                    case Permission.email:
                        p_list.Add(SocialPermission.EMail);
                        break;
                }
            }
            p = p_list.ToArray();
        }
        else
        {
            CheckGrantedPermission(Permission.friends, (isFriendsGranted) => {
                CheckGrantedPermission(Permission.publish, (isPublishGranted) => {
                    List<SocialPermission> p_list = new List<SocialPermission>(p);
                    if (!isFriendsGranted)
                        p_list.Remove(SocialPermission.Friends);
                    if (!isPublishGranted)
                        p_list.Remove(SocialPermission.Publish);
                    finish_act(p_list.ToArray());
                });
            });
            // The callback is called from inside the nested checks, so returning here keeps the
            // default list from being reported as well.
            return;
        }
        finish_act(p);
    }
    /// <summary>
    /// Maps each requested SocialPermission to its string, skipping values with no mapping such as
    /// Request. It then requests those permissions, and whatever the result, re-reads the granted
    /// set through CheckPermissions and reports that set.
    /// </summary>
    public void GetPermissions(SocialPermission[] g_permissions, Action<SocialPermission[]> finish_act) {
        List<string> g_perms_str = new List<string>();
        for (int i=0; i<g_permissions.Length; ++i) {
            switch (g_permissions[i])
            {
                case SocialPermission.Friends:
                    g_perms_str.Add(Permission.friends);
                    break;
                case SocialPermission.Publish:
                    g_perms_str.Add(Permission.publish);
                    break;
                case SocialPermission.EMail:
                    g_perms_str.Add(Permission.email);
                    break;
            }
        }
        RequestNewPermissions(g_perms_str.ToArray(), (TransactionResult result) => {
            UnityEngine.Debug.Log("Get fb permissions result: " + result);
            CheckPermissions(finish_act);
        });
    }
    public void ReadLocalization(Action<string> finish_act) {
        GetUserLocaleAsync((string result) => {
            finish_act(result);
        });
    }
    /// <summary>
    /// Sends a targeted request through SendRequestToFriend and reports "SUCCESS" or "FAIL".
    /// </summary>
    public void SendRequest(string friendSocialId, string message, string imageLink, Action<string> finish_act) {
        SendRequestToFriend(message, friendSocialId, null, (TransactionResult result) => {
            UnityEngine.Debug.Log("SendRequest result: " + result);
            finish_act((result == TransactionResult.TransactionSuccess ? "SUCCESS" : "FAIL"));
        });
    }
    /// <summary>
    /// Returns the user data FacebookData holds from the last successful load.
    /// </summary>
    public SocialData GetUserData() {
        return FacebookData.userInfo;
    }
    public SocialData[] GetFriends() {
        return FacebookData.friendsInfo;
    }
    void Awake() {
    }
}
