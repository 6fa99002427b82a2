/*
 * Connects Google account sign-in, a friends list, achievements, leaderboards and events on
 * Android to a Java plugin class, and keeps all of its state in static fields.
 * InicializePLuginComponent registers this component's GameObject with the plugin and keeps a
 * handle to the Java class. Each static call then goes through that handle, and most of them
 * return silently when the component is not initialized. Results come back later as strings to
 * GoogleAccountReceiver, which updates the user fields and fires the stored callback for that kind
 * of result. Each kind holds one callback at a time, so a new request overwrites any callback
 * still pending.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GoogleAccountComponent : BaseComponentClass
{
    /// <summary>
    /// Holds the application ID. LoadComponentParameters fills it from an XML resource, and it
    /// stays an empty ID when nothing loads.
    /// </summary>
    public class GoogleAccountParams
    {
        public string ApplicationID;

        public GoogleAccountParams()
        {
            ApplicationID = string.Empty;
        }
    }

    /// <summary>
    /// Result type passed to the SendRequest and GetFriends callbacks.
    /// </summary>
    public delegate void TransactionResultDelegate(TransactionResult openingResult);
    public enum TransactionResult
    {
        TransactionSuccess,
        TransactionFailure
    }

    /// <summary>
    /// Friend entry stored under the XML root element "S". All of its fields come from SocialData,
    /// and FillFriendsList sets net, socialId, userName, photoLink and isMale.
    /// </summary>
    [XmlRoot("S")]
    [Serializable]
    public class FriendInfo : SocialData
    {
        public FriendInfo() : base()
        {
        }
    }

    /// <summary>
    /// Achievement state built from one entry of the achievement JSON sent by the plugin, and
    /// stored in achievements_info under its id.
    /// </summary>
    public class AchievementInfo
    {
        public string id;
        public int progress;
        public int steps_cnt;
        public bool is_unlocked;
        public bool is_incremental;

        /// <summary>
        /// Every key is optional, and a missing key leaves its field at the default of 0 or false.
        /// Numbers are unboxed as double and then truncated to int, so "steps": 10 arrives as 10.0
        /// and is stored as 10. A value boxed as any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public AchievementInfo(string _id , IDictionary datadict)
       {
            id = _id;

            if (datadict.Contains("is_incremental")) is_incremental = (bool)datadict ["is_incremental"];
            if (datadict.Contains("is_unlocked")) is_unlocked = (bool)datadict ["is_unlocked"];
            if (datadict.Contains("progress")) progress = (int)((double)datadict ["progress"]);
            if (datadict.Contains("steps")) steps_cnt = (int)((double)datadict ["steps"]);
       }
    }

    /// <summary>
    /// Preferences key set to "true" on LoginSuccess and to "false" on ConnectionFailed.
    /// LoginFailed leaves it unchanged.
    /// </summary>
    public const string gp_status_key = "gp_connect_status";

    public static GoogleAccountComponent instance;
    /// <summary>
    /// FillFriendsList appends to this list, and GetFriends empties it before each request.
    /// </summary>
    public static List<FriendInfo> userFriendsGooglePlusBaseInfo = new List<FriendInfo>();
    /// <summary>
    /// Rebuilt from scratch on each AchievementsLoaded message.
    /// </summary>
    public static Dictionary<string,AchievementInfo> achievements_info = new Dictionary<string, AchievementInfo>();

    public static GoogleAccountParams currentParameters = new GoogleAccountParams();
    /// <summary>
    /// Sent to the plugin during initialization.
    /// </summary>
    public static int PLUGIN_VERSION_CODE = 1;

    public static string user_id = string.Empty;
    public static string photo_url = string.Empty;
    public static string user_name = string.Empty;
    public static bool is_logged_in = false;
    /// <summary>
    /// Set to true only when Android initialization starts, not by Login. Any message from Java
    /// resets it to false, whatever the message says.
    /// </summary>
    public static bool is_login_in_process = false;
    /// <summary>
    /// Pending login callback. It is fired and cleared on LoginSuccess or LoginFailed.
    /// </summary>
    public static Action<bool> onLoginComplete;
    /// <summary>
    /// Shared by unlock, increment and set-steps requests. Starting a second request before the
    /// first reply arrives replaces the first callback.
    /// </summary>
    public static Action achievementCallBack;
    public static Action leaderboardCallBack;
    public static Action<string> achievementsDataCallBack;

    public static TransactionResultDelegate requestResultDelegate = null;
    public static TransactionResultDelegate getFriendsResultDelegate = null;

    /// <summary>
    /// Sent to plugin_LoadAchievements to say whether the plugin must reload. Login and Logout set
    /// it to true and each LoadAchievements call sets it to false, so only the first load after a
    /// login or logout forces a reload.
    /// </summary>
    public static bool need_force_reload_achievements = true;

    // Use this for initialization
    public override bool InicializePLuginComponent()
    {
        // The static methods reach the plugin through this instance. The flag is reset so that
        // platforms other than Android report false.
        instance = this;
        isPluginInicialized = false;
        
        if (Application.platform == RuntimePlatform.Android)
        {
            is_login_in_process = true;
            // Passes the Java class name, this GameObject's name and the receiver method name so
            // that the plugin can send its replies to GoogleAccountReceiver. The Java class handle
            // is created only when this call returns true.
            isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.googleaccountcomponent.GoogleAccountComponent", gameObject.name, "GoogleAccountReceiver", PLUGIN_VERSION_CODE);
            if (isPluginInicialized)
            {
                componentClass = new AndroidJavaClass("com.dortador.pluginsystem.googleaccountcomponent.GoogleAccountComponent");       
            }
        }

        return isPluginInicialized;
    }

    /// <summary>
    /// When the component is not initialized, the callback gets false at once. Otherwise the
    /// callback is stored and fires later, when LoginSuccess or LoginFailed arrives.
    /// </summary>
    public static void Login(Action<bool> _continue = null)
    {
        if (instance != null && instance.isPluginInicialized)
        {
            onLoginComplete = _continue;
            instance.componentClass.CallStatic("plugin_TryToLogin");
            // Makes the next LoadAchievements force a reload for the new account.
            need_force_reload_achievements = true;
        }
        else
        {
            if (_continue!=null)_continue(false);
            onLoginComplete = null;
        }
    }

    /// <summary>
    /// Clears the local user fields at once, without waiting for a reply. The gp_status_key
    /// preference is left unchanged.
    /// </summary>
    public static void Logout ()
    {
        if(instance != null && instance.isPluginInicialized)
        {
            instance.componentClass.CallStatic("plugin_Logout");
            user_id = string.Empty;
            user_name = string.Empty;
            photo_url = string.Empty;
            is_logged_in = false;
            need_force_reload_achievements = true;
        }
    }

    /// <summary>
    /// The user_id parameter hides the static user_id field, so only the argument is sent. The
    /// result comes back as RequestSended or RequestFailed.
    /// </summary>
    public static void SendRequest(string user_id, TransactionResultDelegate resultDelegate)
    {
        if (instance != null && instance.isPluginInicialized)
        {
            requestResultDelegate = resultDelegate;
            instance.componentClass.CallStatic("plugin_SendRequest",user_id);
        }
    }

    public static void ClearRequests()
    {
        if (instance != null && instance.isPluginInicialized)
        {
            instance.componentClass.CallStatic("plugin_ClearRequests");
        }
    }

    public static void GetFriends(TransactionResultDelegate resultDelegate)
    {
        if (instance != null && instance.isPluginInicialized)
        {
            // Emptied before the call so that the FriendsInfo reply fills a fresh list.
            userFriendsGooglePlusBaseInfo.Clear();
            getFriendsResultDelegate = resultDelegate;
            instance.componentClass.CallStatic("plugin_GetFriends");
        }
    }

    /*сообщение из ява-потока библиотеки */
    public void GoogleAccountReceiver(String messageFromJava)
    {
        // Replies are either JSON objects, which start with "{" and carry a "command" key, or
        // plain text tokens matched in full.
        Debug.Log("GoogleAccount MESSAGE FROM JAVA:" + messageFromJava);

        // Any reply at all ends the login-in-process state.
        is_login_in_process = false;

        if(messageFromJava.StartsWith("{"))
        {
           IDictionary result = (IDictionary) MiniJSON_dortador.jsonDecode(messageFromJava);
            if(result["command"].Equals("LoginSuccess"))
           {
                user_id = (string)result["id"];
                user_name = (string)result["name"];
                photo_url = (string)result["photo-url"];
                
                is_logged_in = true;
                BaseFunctions.SetStringToPreferences(gp_status_key, "true");
                if (onLoginComplete != null)
                {
                    onLoginComplete(is_logged_in);
                    onLoginComplete = null;
                }

           }
           else if(result["command"].Equals("FriendsInfo"))
           {
                Debug.Log("FRIENDS RECIEVED TRY TO PARSE");
                FillFriendsList(result);
                getFriendsResultDelegate(TransactionResult.TransactionSuccess);
           }
       }
       else
       {
        if(messageFromJava.Equals("ConnectionFailed"))
        {
            // ConnectionFailed clears the user and the stored status, but it does not fire
            // onLoginComplete, so any pending login callback stays stored.
            BaseFunctions.SetStringToPreferences(gp_status_key, "false");
            user_id = string.Empty;
            user_name = string.Empty;
            photo_url = string.Empty;
            is_logged_in = false;
        }
        else
        if(messageFromJava.Equals("LoginFailed"))
        {
                user_id = string.Empty;
                user_name = string.Empty;
                photo_url = string.Empty;
            
                is_logged_in = false;
                if (onLoginComplete != null)
                {
                    onLoginComplete(is_logged_in);
                    onLoginComplete = null;
                }
        }
        else
        if(messageFromJava.Equals("RequestSended"))
        {
            if(requestResultDelegate != null)
            {
                requestResultDelegate(TransactionResult.TransactionSuccess);
                requestResultDelegate = null;
            }
        }
        else
        if(messageFromJava.Equals("RequestFailed"))
        {
            if(requestResultDelegate != null)
            {
                requestResultDelegate(TransactionResult.TransactionFailure);
                requestResultDelegate = null;
            }
        }
        else
        if(messageFromJava.Equals("AchievementUnlock") ||
               messageFromJava.Equals("AchievementIncrement") ||
               messageFromJava.Equals("AchievementSteps"))
        {
            if(achievementCallBack != null)
            {
                achievementCallBack();
                achievementCallBack = null;
            }
        }
        else
        if(messageFromJava.StartsWith("AchievementsLoaded"))
        {
                // Removes the 18-character prefix plus one separator character, so 19 characters
                // in all, which leaves only the JSON payload. A bare "AchievementsLoaded" with no
                // separator makes Remove throw ArgumentOutOfRangeException.
                string str = messageFromJava.Remove(0 , "AchievementsLoaded".Length + 1);
                // Parsed before the callback runs, so the callback sees the updated
                // achievements_info.
                ParseAchievementsData(str);

            if(achievementsDataCallBack != null)
            {
                    achievementsDataCallBack("success");
                    achievementsDataCallBack = null;
            }
        }
        else
        if(messageFromJava.Equals("AchievementsFailed"))
        {
                if (achievementsDataCallBack != null)
                {
                    achievementsDataCallBack("failed");
                    achievementsDataCallBack = null;
                }
         
        }
        else
        if(messageFromJava.Equals("LeaderboardUpdated"))
        {
            if(leaderboardCallBack != null)
            {
                leaderboardCallBack();
                leaderboardCallBack = null;
            }
        }
       }
    }

    /// <summary>
    /// Only keys that start with "entry" are read as friends; other keys such as "command" are
    /// skipped. Each entry is parsed inside its own try block, so a malformed entry is logged and
    /// dropped while the rest still load. The id and name fields are required, while photo-url and
    /// gender are optional.
    /// </summary>
    private static void FillFriendsList(IDictionary result)
    {
        foreach(String key in result.Keys)
        {
            if(key.StartsWith("entry"))
            {

                Debug.Log(result[key]);
                try
                {
                    IDictionary userDict = (IDictionary)result[key];

                    FriendInfo info = new FriendInfo();
                    info.net = SocialNet.GoogleAccount;
                    info.socialId = (string)userDict["id"];
                    info.userName = (string)userDict["name"];
                    if (userDict.Contains("photo-url"))
                        info.photoLink = (string)userDict["photo-url"];
                    if (userDict.Contains("gender"))
                    {
                        Debug.Log("GENDER:" + userDict["gender"]);
                        // A gender value of 0 means male and any other number means female. A
                        // gender that is not a double throws before Add runs, which drops the
                        // whole entry.
                        info.isMale = ((double)userDict["gender"] == 0) ? true : false;
                    }

                    userFriendsGooglePlusBaseInfo.Add(info);

                    Debug.Log(info.userName);
                }
                catch (Exception e)
                {
                    Debug.Log("FRIEND PARSE ERROR:" + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Clears the dictionary first, then reads each top-level key as an achievement id whose value
    /// is a dictionary of fields. A non-string key or a non-dictionary value throws partway through
    /// and leaves the dictionary partly filled.
    /// </summary>
    public static void ParseAchievementsData(string data_str)
    {
        achievements_info.Clear();
        IDictionary dict = (IDictionary)MiniJSON_dortador.jsonDecode(data_str);
        foreach(object key in dict.Keys)
        {
            string id = (string)key;
            IDictionary datadict = (IDictionary)dict[id];

            AchievementInfo newAchv = new AchievementInfo(id , datadict);

            achievements_info.Add(id,newAchv);
        }
    }

    /// <summary>
    /// Also requires a signed-in user. When any condition fails, the callback gets "failed" at
    /// once.
    /// </summary>
    public static void LoadAchievements(Action<string> callBack)
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            achievementsDataCallBack = callBack;
            instance.componentClass.CallStatic("plugin_LoadAchievements",need_force_reload_achievements);
            need_force_reload_achievements = false;
        }
        else
        {
            callBack("failed");
        }
    }

    public static void UnlockAchievement(string achievement_id , Action callBack)
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            achievementCallBack = callBack;
            instance.componentClass.CallStatic("plugin_UnlockAchievement" , achievement_id);
        }
    }

    public static void IncrementAchievement(string achievement_id , int increment , Action callBack)
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            // An increment of 0 or less fires the callback at once without calling the plugin, and
            // any pending achievementCallBack is left in place.
            if(increment <1 )
            {
                if(callBack != null)
                    callBack();
                return;
            }

            achievementCallBack = callBack;
            instance.componentClass.CallStatic("plugin_IncrementAchievement" , achievement_id , increment);
        }
    }

    public static void SetAchievementSteps(string achievement_id , int steps , Action callBack)
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            achievementCallBack = callBack;
            instance.componentClass.CallStatic("plugin_SetAchievementSteps" , achievement_id , steps , true);
        }
    }

    public static void ShowAchievementsUI()
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            instance.componentClass.CallStatic("plugin_ShowAchievementsUI");
        }
    }

    public static void ResetAchievementsForTestUser()
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            instance.componentClass.CallStatic("plugin_ResetAchievements");
        }
    }

    public static void UpdateLeaderboard(string leaderboardId, int score, Action callBack)
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            leaderboardCallBack = callBack;
            instance.componentClass.CallStatic("plugin_UpdateLeaderboard",leaderboardId,score);
        }
    }

    public static void ResetLeaderboard(string leaderboardId)
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            instance.componentClass.CallStatic("plugin_ResetLeaderboard", leaderboardId);
        }
    }

    public static void ShowLeaderboard(string leaderboardId)
    {
        if(instance != null && instance.isPluginInicialized && is_logged_in)
        {
            instance.componentClass.CallStatic("plugin_ShowLeaderboard", leaderboardId);
        }
    }

    /// <summary>
    /// Requires only initialization, not a signed-in user.
    /// </summary>
    public static void SubmitEvent(string eventId, int incrementValue = 1)
    {
        if(instance != null && instance.isPluginInicialized)
        {
            instance.componentClass.CallStatic("plugin_SubmitEvent", eventId,incrementValue);
        }
    }

    public static bool SaveComponentParameters(string AppID)
    {
        // Returns true without storing anything.
        return true;
    }

    public static bool LoadComponentParameters()
    {

        XmlSerializer mSerializer = new XmlSerializer(typeof(GoogleAccountParams));
        try
        {
            // If the TextAsset is missing, the "as" cast yields null and reading .bytes throws.
            // The catch then falls back to defaults, so the method returns true in both cases.
            Stream mReader = new MemoryStream((Resources.Load("PluginParams/GoogleAccountConfig", typeof(TextAsset)) as TextAsset).bytes);
            StreamReader sr = new StreamReader(mReader);
            currentParameters = (GoogleAccountParams)mSerializer.Deserialize(sr);
            mReader.Dispose();
        }
        catch (Exception)
        {
            currentParameters = new GoogleAccountParams();
            Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/GoogleAccountConfig.xml");
        }
        return true;
    }




    void Awake () {

    }
}
