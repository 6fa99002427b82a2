/*
 * Adapts Xbox sign-in, profile, friends, invites and events to the game's SocialInterface.
 * Platform work goes through static delegate hooks such as WinInit, WinLogin, WinUserData and
 * WinFriendsData, which are set from outside this class. Asynchronous calls store their callback
 * in a matching static on...Delegate field so the result can be reported later. When a hook is
 * null, login, user data and friends report failure at once, while in the Unity editor many calls
 * succeed immediately with fixed local data. The SocialInterface methods wrap the
 * TransactionResult callbacks into Action<bool>.
 */
using UnityEngine;
using System.Collections;
using WinPlugin;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;

public class XboxLiveComponent : BaseComponentClass, SocialInterface
{
    public class XboxLiveParams
    {
        public string param1;
        public string param2;
        public string param3;

        public XboxLiveParams()
        {
            param1 = string.Empty;
            param2 = string.Empty;
            param3 = string.Empty;

        }
    }

    public enum TransactionResult
    {
        TransactionSuccess,
        TransactionFailure
    }

    public delegate void TransactionResultDelegate(TransactionResult openingResult);
    public delegate void XboxFriendAction(string xboxId, Action<bool> callBack);

    public delegate void XboxLiveEvent(string eventName, Dictionary<string, object> dimensions, Dictionary<string, object> measurements);
    public delegate bool InitXboxLivePlugin();
    /// <summary>
    /// Preference key that CloseSession sets to "false".
    /// </summary>
    public const string xbox_status_key = "xbox_connect_status";

    public static XboxLiveComponent instance = null;

    /// <summary>
    /// Each on...Delegate holds only the latest caller, so a second request made before the first
    /// completes replaces it.
    /// </summary>
    public static TransactionResultDelegate onLoginDelegate = null;
    public static TransactionResultDelegate onUserDataDelegate = null;
    public static TransactionResultDelegate onFriendsDataDelegate = null;
    public static TransactionResultDelegate onSwitchAccountDelegate = null;

    public static InitXboxLivePlugin WinInit;
    public delegate bool CheckXboxConnection();
    public static CheckXboxConnection isXboxConnected;
    public static XboxLiveEvent xboxEvent;
    public static Action WinSwitchAccount;
    public static Action WinLogin;
    public static Action WinUserData;
    public static Action WinFriendsData;
    public static XboxFriendAction WinProfile;
    public static XboxFriendAction WinInvite;
    public static Action<Action<bool>> WinInviteDialog;
    public static Action WinAchievementsUI;
    public static bool is_logged_in = false;

    public static XboxLiveParams currentComponentParametrs;

    public override bool InicializePLuginComponent()
    {
        // Once initialization has succeeded, later calls return at once without running WinInit
        // again.
        if (isPluginInicialized)
            return true;

        instance = this;
        isPluginInicialized = false;

        if (Application.isEditor)
        {
            isPluginInicialized = true;
            // In the editor, isXboxConnected is replaced by a stub that always reports a
            // connection.
            isXboxConnected = () => { return true; };
            return isPluginInicialized;
        }

        if (WinInit != null)
        {
            // Outside the editor with no WinInit hook, the component stays uninitialized, and
            // SendEvent then drops every event.
            isPluginInicialized = WinInit();
        }

        return isPluginInicialized;
    }

    private void Login(TransactionResultDelegate callBack)
    {
        Debug.Log("Login with Xbox");

        if(Application.isEditor)
        {
            // In the editor the callback runs synchronously and onLoginDelegate is left untouched.
            callBack(TransactionResult.TransactionSuccess);
            return;
        }
            

        onLoginDelegate = callBack;

        if (WinLogin != null)
        {
            WinLogin();
        }
        else
        {
            Debug.Log("Xbox WinLogin is empty");
            onLoginDelegate(TransactionResult.TransactionFailure);
            // Cleared after the immediate failure so no later result reaches this caller.
            onLoginDelegate = null;
        }
    }

    public void SwitchAccount(TransactionResultDelegate callBack)
    {
        // Stored before the editor check, unlike in Login. Outside the editor with no
        // WinSwitchAccount hook, nothing reports and the callback stays in
        // onSwitchAccountDelegate.
        onSwitchAccountDelegate = callBack;

        if (Application.isEditor)
        {
            onSwitchAccountDelegate(TransactionResult.TransactionSuccess);
            return;
        }

        if (WinSwitchAccount != null)
        {
            WinSwitchAccount();
        }       
                        
    }

    private void GetUserDataAsync(TransactionResultDelegate callBack)
    {
        Debug.Log("Gettting Xbox user data");

        if (Application.isEditor)
        {
            // In the editor, a fixed local user record is set directly in XboxLiveData.user.
            XboxLiveData.user = new XboxLiveData("2814600000000001", "win_editor", string.Empty);
            callBack(TransactionResult.TransactionSuccess);
            return;
        }

        onUserDataDelegate = callBack;

        if (WinUserData != null)
        {
            WinUserData();            
        }
        else
        {
            Debug.Log("Xbox WinUserData is empty");
            onUserDataDelegate(TransactionResult.TransactionFailure);
            onUserDataDelegate = null;
        }
                
    }

    

    private void GetFriendsDataAsync(TransactionResultDelegate callBack)
    {
        // The friends list is created up front on every path, so readers see an empty list rather
        // than null while a load is pending.
        if (XboxLiveData.friends == null)
            XboxLiveData.friends = new List<XboxLiveData>();

        if (Application.isEditor)
        {
            // Success is reported right away, before FakeUpdateFriends fills the list about five
            // seconds later and raises onFriendsUpdated.
            BaseComponentClass.instanceForCoroutine.StartCoroutine(FakeUpdateFriends());
            callBack(TransactionResult.TransactionSuccess);
            return;
        }
            

        onFriendsDataDelegate = callBack;
        if (WinFriendsData != null)
        {
            WinFriendsData();
        }
        else
        {
            Debug.Log("Xbox WinFriendsData is empty");
            onFriendsDataDelegate(TransactionResult.TransactionFailure);
            onFriendsDataDelegate = null;
        }
    }

    public static void SendEvent(string eventName, Dictionary<string, object> dimensions, Dictionary<string, object> measurements)
    {
        // Events are dropped without a log when the component is missing or not initialized; only
        // a missing xboxEvent hook is logged.
        if (instance != null && instance.isPluginInicialized == true)
        {
            if (xboxEvent != null)
                xboxEvent(eventName, dimensions, measurements);
            else Debug.Log("XboxEvent " + eventName + " not sended! Delegate is empty");
        }
    }

    public static void ShowXboxProfile(string xboxId, Action<bool> callBack)
    {
        // Fallbacks run in this order: the hook if set, else an immediate true in the editor, else
        // only a log line, and in that last case callBack is never called. ShowInviteDialog and
        // SendInvite follow the same pattern.
        if (WinProfile != null)
            WinProfile(xboxId, callBack);
        else
            if (Application.isEditor)
                callBack(true);
            else
                Debug.Log("WinProfile is empty");
    }

    public static void ShowInviteDialog(Action<bool> callBack)
    {
        if (WinInviteDialog != null)
            WinInviteDialog(callBack);
        else
            if (Application.isEditor)
                callBack(true);
            else
                Debug.Log("WinInviteDialog is empty");
    }

    public static void SendInvite(string xboxId, Action<bool> callBack)
    {
        if (WinInvite != null)
            WinInvite(xboxId, callBack);
        else
            if (Application.isEditor)
                callBack(true);
            else
                Debug.Log("WinInvite is empty");
    }

    IEnumerator FakeUpdateFriends()
    {
        // Runs as a coroutine started through instanceForCoroutine and waits about five seconds
        // before replacing the friends list with three fixed entries.
        yield return new WaitForSeconds(5.0f);
        XboxLiveData.friends.Clear();
        XboxLiveData.friends.Add(new XboxLiveData("2814600000000002", "Jackie Chan", "http://images-eds.xboxlive.com/image?url=z951ykn43p4FqWbbFvR2Ec.8vbDhj8G2Xe7JngaTToBrrCmIEEXHC9UNrdJ6P7KIU9bcRvGYJAQotfisIC8nP2R3gKqd4PBnjXV9fDp5BlAEiV273wAV8SJGKuIPGCfC&format=png"));
        XboxLiveData.friends.Add(new XboxLiveData("2814600000000003", "Chack Norris", "http://images-eds.xboxlive.com/image?url=z951ykn43p4FqWbbFvR2Ec.8vbDhj8G2Xe7JngaTToBrrCmIEEXHC9UNrdJ6P7KIU9bcRvGYJAQotfisIC8nP6yvIhVTiVo4VNLZWad5Ll70E1SzV3hVG17Wdzc4dSSl&format=png"));
        XboxLiveData.friends.Add(new XboxLiveData("2814600000000004", "Van Damm", "http://images-eds.xboxlive.com/image?url=z951ykn43p4FqWbbFvR2Ec.8vbDhj8G2Xe7JngaTToBrrCmIEEXHC9UNrdJ6P7KIoIeJ1sl4QgwrJRGcdRHOCtryOc6_nGZor8k2Vm11UWg_f_6TcRLWTdm_jW6CiCZS&format=png"));
        
       
        // Listeners learn of the new list only through onFriendsUpdated, since GetFriendsDataAsync
        // has already reported success.
        if (XboxLiveData.onFriendsUpdated != null)
            XboxLiveData.onFriendsUpdated();
        
        Debug.Log("FRIENDS ADDED");
    }

    public static void ShowAchievementsUI()
    {
        if (WinAchievementsUI != null)
            WinAchievementsUI();
    }

	public static bool SaveComponentParameters(string param1, string param2, string param3)
	{
        // Stores nothing; the arguments are ignored and the result is always true.
        return true;
    }
    
    public static bool LoadComponentParameters()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(XboxLiveComponent.XboxLiveParams));
        try
        {
            // Uses the same loading pattern as the purchase and metrics components: a missing
            // asset or bad XML falls into the catch, which leaves default empty parameters and
            // returns false.
            Stream reader = new MemoryStream((Resources.Load("PluginParams/XboxConfig",typeof(TextAsset)) as TextAsset).bytes);
            StreamReader textReader = new StreamReader(reader);
            currentComponentParametrs = serializer.Deserialize(textReader) as XboxLiveComponent.XboxLiveParams;
            reader.Dispose();
        }
        catch (Exception)
        {
            currentComponentParametrs = new XboxLiveComponent.XboxLiveParams();
            Debug.Log("No parameters file /Resources/PluginParams/XboxConfig.xml");
            return false;
        }

        return true;
    }

    public void OpenSession(Action<bool> finish_act)
    {
        Debug.Log("xbox login");
        Login((TransactionResult result) =>
        {
            // Only TransactionSuccess maps to true; TransactionFailure gives false.
            finish_act(result == TransactionResult.TransactionSuccess);
        });
    }

    public void CloseSession(Action<bool> finish_act)
    {
        // The status preference is written as "false" and finish_act always gets false, with no
        // platform sign-out call.
        BaseFunctions.SetStringToPreferences(xbox_status_key, "false");
        finish_act(false);
    }

    public void ReadUserData(Action<bool> finish_act)
    {
        GetUserDataAsync((TransactionResult result) =>
        {
            finish_act(result == TransactionResult.TransactionSuccess);
        });
    }

    public void ReadFriends(Action<bool> finish_act)
    {
        GetFriendsDataAsync((TransactionResult result) =>
        {
            finish_act(result == TransactionResult.TransactionSuccess);
        });
    }

    public void CheckPermissions(Action<SocialPermission[]> finish_act)
    {
        // Always the same three permissions, whatever the account state.
        SocialPermission[] allowed = new SocialPermission[3] { SocialPermission.Friends, SocialPermission.Request, SocialPermission.Publish };
        finish_act(allowed);
    }

    public void GetPermissions(SocialPermission[] permissions, Action<SocialPermission[]> finish_act)
    {
        Debug.LogWarning("Xbox Permissions not implemented");
        // The requested permissions are ignored; the caller receives the fixed set from
        // CheckPermissions.
        CheckPermissions(finish_act);
    }

    public void ReadLocalization(Action<string> finish_act)
    {

    }

    public void SendRequest(string friendSocialId, string message, string imageLink, Action<string> finish_act)
    {

    }

    public SocialData GetUserData()
    {
        return VKData.userInfo;
    }

    public SocialData[] GetFriends()
    {
        return VKData.friendsInfo.ToArray();
    }
}
