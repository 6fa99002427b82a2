using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MasterNetwork : MonoBehaviour
{
    public static string masterLobbyRoomName = "MasterLobby2";
    public static PhotonView photonView;
    public static bool inMasterLobby = false;
    public static bool inPhotonLobby = false;
    public static PhotonPlayer otherPlayer;
    public static string roomNameForGame;
    public static string invitedPlayerName = string.Empty;
    public static MasterNetwork instance;
    public static bool isNeedWaitingWhileRoomCreating = false;
    public static bool isNeedWaitUntilSecondPlayerConnect = false;
    public static bool isNeedCreateNewRoom = false;
    public static bool isNeedLeaveMasterLobbyForJoinToGame = false;
    public static bool isNeedConnectToAbortedGame = false;
    public static bool isNeedFastReconnect = false;
    public static float waitRoomTimer = 1f;
    public static float maxWaitInterval = 1f;
    public static int numberOfAttemps = 5;
    public static float timeDelayBeforeReconnect = 5f;
    public static bool isCurrnetStateSyncronized = true;
    public static bool isPhotonInicialized = false;
    public static bool isNeedExitWithDisconnect = false;
    public static float disconnectTimer = 1f;
    public static bool isOtherPlayerDisconnected = false;
    public static bool isOtherPlayerAcceptInvite = false;
    public static bool isThisPlayerAcceptInviteFromHostAndWaitResponse = false;
    public static PhotonPlayer inviterPlayer;
    public static float responseTimeForAcceptInviteOnHostSide = 20f;
    public static float responseTimeForAcceptInviteOnClientSide = 20f;
    public static float updateStatusTimer = 0f;
    public static bool isRandomInviteSended = false;
    public static float delayBeforeCanSendRandomInvite = 0f;
    public static bool isNeedWaitOtherPlayerConfirm = false;
    public static float waitOtherPlayerTimer = 0f;
    public static bool isUpdatingFriendsAndSaves = false;
    public static float timeForUpdateFriendsAndSaves = 0f;
    public static bool isOpponentPlayerFinishGame = false;
    public static string fbPayAccount = string.Empty;
    public static bool isOnline = false;
    public static bool isNeedTryReconnectAgain = false;
    public static bool isErrorWhileConnecting = false;
    public static float timeForConnectToPhoton = 0f;
    public static int retryCountConectToPhoton = 3;
    public static bool isNowConnectingToPhoton = false;
    public static bool isNeedCreateInterface = false;
    public static string stat_err_code = "B0";

    public static List<PhotonPlayer> receivedPlayers = new List<PhotonPlayer>();
    public static bool isProcessingInvite = false;
    public static bool isNeedShowGameInviteWindow = false;
    public static string nameOfPlayerWhoInviteMe = string.Empty;

    public static void loginInSocialSuccess()
    {
        LocalFriends.FillLocalFriendsData();
        LocalFriends.SaveLocalFriendsData();
        UserSubscription.getTimeFromServer(OnRecieveServerTime);
        InterfaceScript.freindsRecieved = true;
        InterfaceScript.isLoginingInProgress = false;
        InterfaceScript.isConnectedToSocial = true;
    }

    public static void waitingDelegate()
    {
        InterfaceScript.isConnectedToSocial = false;
    }

    public static void resetVariables()
    {
        isErrorWhileConnecting = false;
        timeForUpdateFriendsAndSaves = 30f;
        isUpdatingFriendsAndSaves = false;
        isNowConnectingToPhoton = false;
        retryCountConectToPhoton = 3;
        isNeedWaitOtherPlayerConfirm = false;
        waitOtherPlayerTimer = 0f;
        isRandomInviteSended = false;
        isThisPlayerAcceptInviteFromHostAndWaitResponse = false;
        isOpponentPlayerFinishGame = false;
        responseTimeForAcceptInviteOnHostSide = 20f;
        responseTimeForAcceptInviteOnClientSide = 20f;
        InterfaceScript.sceneForNetworkGameLoading = false;
        StonesSaveData.isNeedLeaveRoomAfterOperation = false;
        isOtherPlayerDisconnected = false;
        isOtherPlayerAcceptInvite = false;
        isNeedFastReconnect = false;
        inPhotonLobby = false;
        inMasterLobby = false;
        isNeedWaitingWhileRoomCreating = false;
        isNeedExitWithDisconnect = false;
        numberOfAttemps = 5;
        isNeedWaitingWhileRoomCreating = false;
        isNeedWaitUntilSecondPlayerConnect = false;
        isNeedCreateNewRoom = false;
        isNeedLeaveMasterLobbyForJoinToGame = false;
        isNeedConnectToAbortedGame = false;
    }

    public enum GameNetworkState
    {
        Idle,
        CreatingRoom,
        WaitingForCreateRoom,
        JoiningToRoom
    }

    public enum RejectCause
    {
        UserCancel = 0,
        ShowingInviteDialog = 1,
        NotInQueue = 2,
        SendInviteToOtherPlayer = 3,
        GameDeleted = 4,
        CantProcessInvitation = 5
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        resetVariables();
        NetworkLayer.resetNetworkLayerData();
        isNeedCreateInterface = true;
        if (InterfaceBuilder.currentMenuState != InterfaceBuilder.MenuState.ChooseTeamNetworkMenu)
        {
            PhotonNetwork.offlineMode = true;
        }
        else
        {
            PhotonNetwork.offlineMode = false;
            photonView = PhotonView.Get(this);
            PhotonNetwork.autoCleanUpPlayerObjects = false;
            ChooseTeamInterfaceScript.hideChooseInterface();
            GameManagerScript.instance.gameInterface.menuButtonScript.gameObject.SetActive(false);
            WaitBox.showConnectingWaitBox();
            StartConnectFBAndPhoton();
        }
    }

    public static void OnRecieveServerTime(UserSubscription.TimeRequestResult requestResult)
    {
        if (requestResult == UserSubscription.TimeRequestResult.TimeRequestSuccessfull)
        {
            fbPayAccount = BaseFunctions.GetStringFromPreferences("PayFbAccount", string.Empty);
            if (Application.platform == RuntimePlatform.Android || fbPayAccount == null || (fbPayAccount!=null && fbPayAccount == string.Empty))
            {
                fbPayAccount = ExtendedUser.mainUser.idInServer;
            }
            UserSubscription.ResolveUnsendedSubscriptions(fbPayAccount, 31, OnResolveSubscription);
        }
        else
        {
            showNetworkErrorDialog("A1");
        }
    }

    public static void OnResolveSubscription(UserSubscription.ResolveSubcriptionResult result)
    {
        Global.Log("Subscription Resolve result:"+result);
        if(result== UserSubscription.ResolveSubcriptionResult.SuccessResolved || result == UserSubscription.ResolveSubcriptionResult.NothingToResolve)
        {
            if (Global.isFullGame)
            {
                UserSubscription.CheckSubscription(fbPayAccount, UserSubscription.currentServerTime, 31, OnSubscriptionChecked);
            }
            else
            {
                UserSubscription.CheckSubscription(fbPayAccount, UserSubscription.currentServerTime, 7, OnSubscriptionChecked);
            }
        }
        else
        {
            showNetworkErrorDialog("A2");
        }
    }

    public static void OnSubscriptionChecked(UserSubscription.SubscriptionState updateResult)
    {
        Global.Log("Subscription checked result:" + updateResult);
        if (updateResult != UserSubscription.SubscriptionState.GetStatusFailed)
        {
            if (Application.platform == RuntimePlatform.Android) // cause we add android subscription status update in game code
            {
                if (BaseFunctions.GetStringFromPreferences("GameBuyedButNotSubscribed", "false") == "true")
                {
                    BaseFunctions.RemoveStringFromPreferences("GameBuyedButNotSubscribed");
                    if (updateResult == UserSubscription.SubscriptionState.Completed)
                    {
                        UserSubscription.UpdateSubscription(ExtendedUser.mainUser.idInServer, UserSubscription.currentServerTime, 31);
                    }
                }
            }
            else if (Global.isWindows) // cause we add winPhone subscription status update in game code
            {
                if(BaseFunctions.GetStringFromPreferences("GameBuyedButNotSubscribed", "false") == "true")
                {
                    BaseFunctions.RemoveStringFromPreferences("GameBuyedButNotSubscribed");
                    if (updateResult == UserSubscription.SubscriptionState.Completed)
                    {
                        UserSubscription.UpdateSubscription(ExtendedUser.mainUser.idInServer, UserSubscription.currentServerTime, 31);
                    }
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if(BaseFunctions.GetStringFromPreferences("GameBuyedButNotSubscribed", "false") == "true")
                {
                    BaseFunctions.RemoveStringFromPreferences("GameBuyedButNotSubscribed");
                    BaseFunctions.SetStringToPreferences("PayFbAccount", string.Empty);
                    BaseFunctions.SetStringToPreferences("GameBuyedButNotSubscribed", "false");
                    UserSubscription.UpdateSubscription(ExtendedUser.mainUser.idInServer, UserSubscription.currentServerTime, 31);
                    UserSubscription.subscriptionState = UserSubscription.SubscriptionState.NotExpired;
                }
            }

            if (updateResult == UserSubscription.SubscriptionState.Completed)
            {
                if (Global.isFullGame)
                {
                    ConfirmBoxScript.ShowDialogBoxWithHeader(ConfirmCongratulationsDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.CongratulationsMessage), ConfirmBoxScript.WindowButtonsType.Congratulations);
                }
                else
                {
                    ConfirmBoxScript.ShowDialogBoxWithHeader(ConfirmCongratulationsDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.CongratulationsMessageWeek), ConfirmBoxScript.WindowButtonsType.Congratulations);
                }
            }
            else if (updateResult == UserSubscription.SubscriptionState.ExpiredTrial)
            {
#if !UNITY_METRO
                if(Application.platform == RuntimePlatform.IPhonePlayer && !string.IsNullOrEmpty(BaseFunctions.GetStringFromPreferences("PayFbAccount", string.Empty)))
                {
                    BaseFunctions.SetStringToPreferences("PayFbAccount", string.Empty);
                    BaseFunctions.SetStringToPreferences("PayFbAccountUserName", string.Empty);
                    OnRecieveServerTime(UserSubscription.TimeRequestResult.TimeRequestSuccessfull);
                }
                else
                {
#endif
                    ShowBuyNetworkGameDialog( Localization.GetText(LocalizibleStrings.StringEtalon.TrialTimeIsUp)+ " " + Localization.GetText(LocalizibleStrings.StringEtalon.BuyMultiplayerMessage));
#if !UNITY_METRO
                }
#endif
            }
            else if (updateResult == UserSubscription.SubscriptionState.Expired)
            {
#if !UNITY_METRO
                if (Application.platform == RuntimePlatform.IPhonePlayer && !string.IsNullOrEmpty(BaseFunctions.GetStringFromPreferences("PayFbAccount", string.Empty)))
                {
                    BaseFunctions.SetStringToPreferences("PayFbAccount", string.Empty);
                    BaseFunctions.SetStringToPreferences("PayFbAccountUserName", string.Empty);
                    OnRecieveServerTime(UserSubscription.TimeRequestResult.TimeRequestSuccessfull);
                }
                else
                {
#endif
                    ShowBuyNetworkGameDialog( Localization.GetText(LocalizibleStrings.StringEtalon.SubscriptionTimeIsUp) + " " + Localization.GetText(LocalizibleStrings.StringEtalon.WouldExtendSubscription));
#if !UNITY_METRO
                }
#endif
            }
            else
            {
#if !UNITY_METRO
                if(Application.platform == RuntimePlatform.IPhonePlayer && string.IsNullOrEmpty(BaseFunctions.GetStringFromPreferences("PayFbAccount", string.Empty)))
                {
                    BaseFunctions.SetStringToPreferences("PayFbAccount", ExtendedUser.mainUser.idInServer);
                    BaseFunctions.SetStringToPreferences("PayFbAccountUserName", ExtendedUser.mainUser.userName);
                    WaitBox.hideWaitBox();
                    BaseFunctions.ShowAlert(ExtendedUser.mainUser.userName, Localization.GetText(LocalizibleStrings.StringEtalon.SubscriptionRestored)
                        + "\n" + Localization.GetText(LocalizibleStrings.StringEtalon.SubscriptionExpirationDate) + " " + GFunc.GetLocalizedDate(UserSubscription.subscriptionExpirationDate), Localization.GetText(LocalizibleStrings.StringEtalon.OkButton), OnRestoreSubscriSuccessClick);
                }
                else
                {
                    timeForUpdateFriendsAndSaves = 30f;
                    if (NetworkLayer.instance != null)
                    {
                        NetworkLayer.instance.StartCoroutine(ScrollList.compareLocalSavedGamesWithServerGames());
                    }
                }
#endif       
            }
        }
        else
        {
            showNetworkErrorDialog("A3");
        }
    }

    public static void OnRestoreSubscriSuccessClick(BaseFunctions.DialogResult pressedKey)
    {
        WaitBox.showConnectingWaitBox();
        timeForUpdateFriendsAndSaves = 30f;
        NetworkLayer.instance.StartCoroutine(ScrollList.compareLocalSavedGamesWithServerGames());
    }

    public static void StartConnectFBAndPhoton()
    {
        Debug.Log("StartConnectFBAndPhoton...");
        if (!WaitBox.isWaitBoxShowed)
        {
            WaitBox.showConnectingWaitBox();
        }

        FacebookComponent.SortFriendsAlphabetically(true);
        ExtendedUser.StartStandartLoginFlow(OnFacebookLoginComplete);
    }

    public static void OnFacebookLoginComplete(ExtendedUser.TransactionResult loginResult)
    {
        if (loginResult == ExtendedUser.TransactionResult.TransactionCompleted)
        {
            LocalFriends.FillLocalFriendsData();
            LocalFriends.SaveLocalFriendsData();
            UserSubscription.getTimeFromServer(OnRecieveServerTime);
            InterfaceScript.freindsRecieved = true;
            InterfaceScript.isLoginingInProgress = false;
            InterfaceScript.isConnectedToSocial = true;
        }
        else if (loginResult == ExtendedUser.TransactionResult.TransactionFailed)
        {
            WaitBox.hideWaitBox();
            Global.Log("ERROR connection to Facebook " );
            showNetworkErrorDialog("A4");

        }
    }

    public static void ConfirmCongratulationsDelegate(WindowManager.PressedButton pressedButton)
    {
        timeForUpdateFriendsAndSaves = 30f;
        NetworkLayer.instance.StartCoroutine(ScrollList.compareLocalSavedGamesWithServerGames());
    }

    public static void ShowBuyNetworkGameDialog(string dlg_text)
    {
        
        if (!Global.isFullGame && Global.isWindows )
        {
            ConfirmBoxScript.ShowDialogBoxWithHeader(GameManagerScript.NeedBuyGameDelegate, dlg_text, ConfirmBoxScript.WindowButtonsType.FreeIsOver);
        }
        else
        {
            ConfirmBoxScript.ShowDialogBoxWithHeader(ConfirmBuyNetworkGame, dlg_text, ConfirmBoxScript.WindowButtonsType.FreeIsOver);
        }

        GameObject fbButton = AnimatedSprite.createTexturedSprite("FaceBook", new Vector2(0.65f, 0.65f), Resources.Load("Materials/Other/FacebookIcon") as Material, true, new Vector2(0.5f, 0.5f));
        fbButton.transform.position = new Vector3(InterfaceBuilder.getRealXCoordinate(0f) + 0.4f, InterfaceBuilder.getRealYCoordinate(0f) + 0.4f, -1.6f);
        fbButton.transform.parent = ConfirmBoxScript.newDialogWindow.transform;
        fbButton.GetComponentInChildren<BoxCollider>().size *= 1.3f;
        fbButton.tag = "FacebookBtn";

        GameObject infoButton = AnimatedSprite.createTexturedSprite("SubsriptionIfon", new Vector2(0.65f, 0.65f), Resources.Load("Materials/Other/SubscriptionInfo") as Material, true, new Vector2(0.5f, 0.5f));
        infoButton.transform.position = new Vector3(InterfaceBuilder.getRealXCoordinate(1f) - 0.4f, InterfaceBuilder.getRealYCoordinate(0f) + 0.4f, -1.6f);
        infoButton.transform.parent = ConfirmBoxScript.newDialogWindow.transform;
        infoButton.GetComponentInChildren<BoxCollider>().size *= 1.3f;
        infoButton.tag = "SubscriptionInfoBtn";
    }

    public static void ConfirmBuyNetworkGame(WindowManager.PressedButton pressedButton)
    {
        if (pressedButton == WindowManager.PressedButton.ButtonOk)
        {
            if (Application.isEditor)
            {
                OnResultBuyingNetworkGame(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
				BaseFunctions.ShowAlert(ExtendedUser.mainUser.userName, Localization.GetText(LocalizibleStrings.StringEtalon.TiedSubscription),
					Localization.GetText(LocalizibleStrings.StringEtalon.OkButton),OnBuyAlertKlick);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                PurchaseManager.StartPurchaseProduct(Global.NETWORK_GAME_PURCHASE, OnResultBuyingNetworkGame, true);
                WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingLabel),true);
            }
            else if (Global.isWindows)
            {
                if (Global.isFullGame)
                {
                    Global.Log("Start Purchase Product:"+Global.NETWORK_GAME_PURCHASE);
                    PurchaseManager.StartPurchaseSubscription(FacebookData.userInfo.socialId, Global.NETWORK_GAME_PURCHASE, OnResultBuyingNetworkGame);
                    WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingLabel), true);
                }
            }
            else
            {
                Debug.Log("Unsupported platform (Buy Network Game)");
                leaveCurrentRoom(0.1f);
            }
        }
        else
        {
            leaveCurrentRoom(0.1f);
        }
        
    }

	public static void OnBuyAlertKlick(BaseFunctions.DialogResult buttonPressed)
	{
		WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingLabel),true);
		IosPurchaseComponent.StartPurchasingProduct(Global.NETWORK_GAME_PURCHASE, OnResultBuyingNetworkGame,string.Empty);
	}

    public static void OnResultBuyingNetworkGame(PluginConstants.PurchaseTransactionResult result)
    {
        //Check transaction status
        WaitBox.hideWaitBox();

        if (result == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
        {
            timeForUpdateFriendsAndSaves = 30f;
            NetworkLayer.instance.StartCoroutine(ScrollList.compareLocalSavedGamesWithServerGames());
        }
        else
        {
            ConfirmBoxScript.instance.ShowBoxAtScreenCenter(exitInMainMenuDelegate, "Purchasing error", 0, ConfirmBoxScript.ButtonSet.Yes);
        }
    }

    void OnGUI()
    {
    }

    public static void WP8PushReciever(PushComponent.PushPlatform platform, string pushmessage)
    {
        Global.Log("WinPushMessageRecieved:" + Environment.NewLine + pushmessage);

        string pushparam = string.Empty;
        try
        {
            pushmessage = Uri.UnescapeDataString(pushmessage.Replace('+', ' '));
            Global.Log("Push unescaped:"+pushmessage);
            if (pushmessage.StartsWith("/MainPage.xaml?")) //This is push was sended when app is not started and push click activate app
            {
                Global.Log("Parsing PUSH which start app");
                pushparam = pushmessage.Split('?')[1].Split('&')[0].Split('=')[1];// This cause pushmessage begin with message argument
            }
            else //else this push was sended when app active
            {
                StringReader reader = new StringReader(pushmessage);
                string p = string.Empty;
                while(!((p = reader.ReadLine()).Contains("wp:Param")));
                pushparam = p.Split('/')[1].Split('?')[1].Split('&')[0].Split('=')[1];
            }
            Global.Log("STRING:" + pushparam);
            string[] pushParams = pushparam.Split(';');
            Global.Log("pushType="+pushParams[0]+ " inviterID=" + pushParams[1] + "inviterName=" + pushParams[2]);
            RecievedPushProcessing(pushParams[0], pushParams[1], pushParams[2]);
        }
        catch ( Exception ex)
        {
            Global.Log("Parsing PUSH param=\"" + pushparam + "\" error. "+ex.Message);
        }
    }

    public static void MetroPushReciever(PushComponent.PushPlatform platform, string pushmessage)
    {
#if UNITY_METRO
        Debug.Log("MetroPushMessageReceived pushmessage=" + pushmessage);
#endif
    }

    private static void RecievedPushProcessing(string pushType, string playerID, string playerName)
    {
        if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.InGame && PhotonNetwork.offlineMode)
        {
            InvitePanel.AddInviteMessage(playerName, playerID);
            AndroidPushReceiver.isPushReceived = true;
            if (pushType == "GameInvite")
            {
                InterfaceScript.isPushAboutSavedGame = false;
            }
            else
            {
                InterfaceScript.isPushAboutSavedGame = true;
            }
        }
        else if(InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.HelpMenu ||
            InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.MainMenu ||
            InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.StatisticMenu ||
            InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.SettingsMenu||
            InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamSingleMenu)
        {
            InvitePanel.AddInviteMessage(playerName, playerID);
            AndroidPushReceiver.isPushReceived = true;
            if (pushType == "GameInvite")
            {
                InterfaceScript.isPushAboutSavedGame = false;
            }
            else
            {
                InterfaceScript.isPushAboutSavedGame = true;
            }
        }
    }

    public static void IosPushReseiver(PushComponent.PushPlatform platform, string pushmessage)
    {
        if (platform == PushComponent.PushPlatform.iPhone)
        {
        }
    }


    public static void choose_otherPlayer(PhotonPlayer _plyr)
    {
        otherPlayer = _plyr;
        if (otherPlayer.customProperties.ContainsKey("icon_url"))
        {
            ChatControl.SetOpponentIcon(otherPlayer.customProperties["icon_url"] as string);
        }
    }

    void Update()
    {
        if ((!InterfaceScript.isConnectedToSocial && PhotonNetwork.offlineMode) || isErrorWhileConnecting)
        {
            return;
        }
        if (isUpdatingFriendsAndSaves)
        {
            if(timeForUpdateFriendsAndSaves <= 0f)
            {
                isErrorWhileConnecting = true;
                WaitBox.hideWaitBox();
                showNetworkErrorDialog("A5");
            }
            else
            {
                timeForUpdateFriendsAndSaves -= Time.deltaTime;
            }
            return;
        }
        if (isNowConnectingToPhoton)
        {
            if (timeForConnectToPhoton > 0f)
            {
                timeForConnectToPhoton -= Time.deltaTime;
            }
            else
            {
                isNowConnectingToPhoton = false;
                WaitBox.hideWaitBox();
                isErrorWhileConnecting = true;
                showNetworkErrorDialog("A6");
            }
        }
        if (isNeedExitWithDisconnect)
        {
            if (disconnectTimer <= 0f)
            {
                disconnectTimer = 1f;
                isNeedExitWithDisconnect = false;
                PhotonNetwork.Disconnect();
                WaitBox.hideWaitBox();
                ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.OnlinePlayerStatus.Offline, ChooseTeamInterfaceScript.setNetworkConnectionState);
                Application.LoadLevel(Global.MainMenuScene);
            }
            else disconnectTimer -= Time.deltaTime;
        }
        if (isNeedWaitOtherPlayerConfirm)
        {
            if (waitOtherPlayerTimer >= 30f)
            {
                if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
                {
                    WaitBox.hideWaitBox();
                    ConfirmBoxScript.instance.ShowBoxAtScreenCenter(null, Localization.GetText(LocalizibleStrings.StringEtalon.TimeIsUpMessage), 0, ConfirmBoxScript.ButtonSet.Yes);
                }
                else if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
                {
                    isRandomInviteSended = false;
                    delayBeforeCanSendRandomInvite = 0f;
                }
                waitOtherPlayerTimer = 0f;
                invitedPlayerName = string.Empty;
                isNeedWaitOtherPlayerConfirm = false;
            }
            else
            {
                if (WaitBox.isWaitBoxShowed)
                {
                    WaitBox.boxText.text = GFunc.WrapWord(Localization.GetText(LocalizibleStrings.StringEtalon.WaitingOpponent) + " " + Mathf.Round(30f - waitOtherPlayerTimer), 5f, 0.1f);
                }
                waitOtherPlayerTimer += Time.deltaTime;
            }
        }
        if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
        {
            if (receivedPlayers.Count > 0)
            {
                if (!isRandomInviteSended && !InvitePanel.isInvitationShowed)
                {
                    if (delayBeforeCanSendRandomInvite > 1.5f)
                    {
                        for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                        {
                            if (PhotonNetwork.otherPlayers[i].name == receivedPlayers[0].name)
                            {
                                isRandomInviteSended = true;
                                delayBeforeCanSendRandomInvite = 0f;
                                invitedPlayerName = receivedPlayers[0].name;
                                photonView.RPC("sendInvitation", receivedPlayers[0], PhotonNetwork.playerName, invitedPlayerName, ExtendedUser.mainUser.userName, ExtendedUser.mainUser.photoLink, (int)Global.firstCountry, Global.endCount, Global.stoneCount);
                                break;
                            }
                        }
                        if (!isRandomInviteSended)
                        {
                            receivedPlayers.RemoveAt(0);
                        }
                    }
                    else
                    {
                        delayBeforeCanSendRandomInvite += Time.deltaTime;
                    }
                }
            }
        }
        if (updateStatusTimer > 25f)
        {
            updateStatusTimer = 0f;
            ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.mainUser.onlineStatusInGame, ChooseTeamInterfaceScript.setNetworkConnectionState);
        }
        else
        {
            updateStatusTimer += Time.deltaTime;
        }
        if (isThisPlayerAcceptInviteFromHostAndWaitResponse)
        {
            if (responseTimeForAcceptInviteOnHostSide > 0f)
            {
                responseTimeForAcceptInviteOnHostSide -= Time.deltaTime;
            }
            else
            {
                WaitBox.hideWaitBox();
                isThisPlayerAcceptInviteFromHostAndWaitResponse = false;
                showNetworkErrorDialog("A7");
            }
        }
        if (isOtherPlayerAcceptInvite)
        {
            if (responseTimeForAcceptInviteOnClientSide > 0f)
            {
                responseTimeForAcceptInviteOnClientSide -= Time.deltaTime;
            }
            else
            {
                WaitBox.hideWaitBox();
                isOtherPlayerAcceptInvite = false;
                showNetworkErrorDialog("A8");
            }
        }




        if ((PhotonNetwork.connected == true) && PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.connectionStateDetailed != PeerState.PeerCreated)
        {
            if ((PhotonNetwork.connectionStateDetailed == PeerState.Joining || PhotonNetwork.connectionStateDetailed == PeerState.Disconnecting
                || PhotonNetwork.connectionStateDetailed == PeerState.Connecting || PhotonNetwork.connectionStateDetailed == PeerState.Leaving
                || PhotonNetwork.connectionStateDetailed == PeerState.Uninitialized))
            {
                return;
            }

            if (inPhotonLobby && isNeedFastReconnect)
            {
                if (isExpectedRoomCreated(roomNameForGame))
                {
                    PhotonNetwork.JoinRoom(roomNameForGame);
                    isNeedFastReconnect = false;
                    waitRoomTimer = maxWaitInterval;
                }
                else if (WindowManager.activeWindows.Count == 0 && !StonesSaveData.isNeedLeaveRoomAfterOperation)
                {
                    StartCoroutine(StonesSaveData.getSavedGameFromServerForSaveQuestion(StonesSaveData.savedNetworkGames.lastGameId, true));
                    isNeedFastReconnect = false;
                    waitRoomTimer = maxWaitInterval;
                }
            }
            else if (isNeedWaitingWhileRoomCreating && inPhotonLobby)
            {
                if (waitRoomTimer > 0f)
                {
                    waitRoomTimer -= Time.deltaTime;
                }
                else
                {
                    if (isExpectedRoomCreated(roomNameForGame))
                    {
                        waitRoomTimer = maxWaitInterval;
                        connectToGameRoom(false);
                    }
                    else
                    {
                        if (numberOfAttemps > 0)
                        {
                            numberOfAttemps -= 1;
                            waitRoomTimer = maxWaitInterval;
                        }
                        else
                        {
                            showErrorConnectionToGameRoom(roomNameForGame);
                        }
                    }
                }
            }
            else if (inPhotonLobby && !isNeedWaitingWhileRoomCreating && !isNeedWaitUntilSecondPlayerConnect)
            {
                if (waitRoomTimer > 0f)
                {
                    waitRoomTimer -= Time.deltaTime;
                }
                else
                {
                    Global.Log("Try join master lobby");
                    waitRoomTimer = maxWaitInterval;
                    joinToMasterLobby();
                }
            }
            else if (isNeedLeaveMasterLobbyForJoinToGame && !inPhotonLobby)
            {
                if (waitRoomTimer > 0f)
                {
                    waitRoomTimer -= Time.deltaTime;
                }
                else
                {
                    isNeedLeaveMasterLobbyForJoinToGame = false;
                    waitRoomTimer = maxWaitInterval;
                    PhotonNetwork.LeaveRoom();
                    isNeedWaitingWhileRoomCreating = true;
                }
            }
            else if (isNeedCreateNewRoom && inPhotonLobby)
            {
                if (waitRoomTimer > 0f)
                {
                    waitRoomTimer -= Time.deltaTime;
                }
                else
                {
                    PhotonNetwork.CreateRoom(roomNameForGame, true, true, 2);
                    isNeedCreateNewRoom = false;
                }
            }
            else if (inMasterLobby && AndroidPushReceiver.isPushReceived)
            {
                ChooseTeamInterfaceScript.showUsersList();
                AndroidPushReceiver.isPushReceived = false;
            }

        }
        else
        {
            if (isOnline)
            {
                isOnline = false;
            }
            if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated)
            {
                PhotonNetwork.Disconnect();
            }
            else if (PhotonNetwork.connectionState == ConnectionState.Disconnected && PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated && isNeedTryReconnectAgain)
            {
                connectToMasterServer();
                isNeedTryReconnectAgain = false;
            }
            else if (PhotonNetwork.connectionState == ConnectionState.Disconnected && PhotonNetwork.connectionStateDetailed == PeerState.Disconnected && isNeedTryReconnectAgain)
            {
                if (timeDelayBeforeReconnect > 0f)
                {
                    timeDelayBeforeReconnect -= Time.deltaTime;
                }
                else
                {
                    Debug.Log("Try to reconnect: " + retryCountConectToPhoton);
                    timeDelayBeforeReconnect = 5f;
                    connectToMasterServer();
                    isNeedTryReconnectAgain = false;
                }
            }
        }
    }

    public static void connectToMasterServer()
    {
        if (retryCountConectToPhoton == 0)
        {
            leaveCurrentRoom(0.1f);
        }
        else
        {
            isNowConnectingToPhoton = true;
            timeForConnectToPhoton = 20f;
            retryCountConectToPhoton--;
            WaitBox.showConnectingWaitBox();
            PhotonNetwork.ConnectUsingSettings("1.0");
            PhotonNetwork.sendRate = 20;
            PhotonNetwork.sendRateOnSerialize = 15;
            setPlayerName();
        }
    }

    public virtual void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");
        PhotonNetwork.JoinRandomRoom();
    }

    public virtual void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(null, true, true, 4);");
        PhotonNetwork.CreateRoom(null, true, true, 4);
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.LogError("Cause: " + cause);
    }


    public static void setPlayerName()
    {
        if (PhotonNetwork.playerName != ExtendedUser.mainUser.idInServer)
        {
            PhotonNetwork.playerName = ExtendedUser.mainUser.idInServer; //need for photon
        }
    }

    public void OnJoinedLobby()
    {
        inPhotonLobby = true;
        Global.Log("Joined to lobby");
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable(2);
        hash.Add("pVer", "1");
        hash.Add("icon_url", ExtendedUser.mainUser.photoLink);
        PhotonNetwork.player.SetCustomProperties(hash);
    }

    public void OnLeftLobby()
    {
        inPhotonLobby = false;
    }

    public static void joinToMasterLobby()
    {
        if (isExpectedRoomCreated(masterLobbyRoomName))
        {
            inPhotonLobby = false;
            PhotonNetwork.JoinRoom(masterLobbyRoomName);
        }
        else
        {
            PhotonNetwork.CreateRoom(masterLobbyRoomName); //This is just room not lobby (look OnJoinedLobby method)
        }
    }

    public void OnJoinedRoom()
    {
        inPhotonLobby = false;
        Global.Log(" On joined to room");
        if (PhotonNetwork.room.name == masterLobbyRoomName)
        {
            inMasterLobby = true;
            if (!isOnline)
            {
                PlayerPrefs.SetInt("IsNetworkGameOpened", 1);
                isNowConnectingToPhoton = false;
                retryCountConectToPhoton = 3;
                WaitBox.hideWaitBox();
                GameManagerScript.instance.gameInterface.menuButtonScript.gameObject.SetActive(true);
                if (isNeedCreateInterface)
                {
                    ChooseTeamInterfaceScript.showChooseInterface();
                    ChooseTeamInterfaceScript.instance.firstModelBody.animation.Play(ChooseTeamInterfaceScript.instance.animName);
                    ChooseTeamInterfaceScript.instance.secondModelBody.animation.Play(ChooseTeamInterfaceScript.instance.animName);
                    isNeedCreateInterface = false;
                }
                isOnline = true;
                ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.OnlinePlayerStatus.Online, ChooseTeamInterfaceScript.setNetworkConnectionState);
            }
            if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamNetworkMenu)
            {
                if(StonesSaveData.isLastGameAborted() && SaveGameDialog.dialogObject == null)
                {
                    Global.Log("Try connect to aborted game");
                    connectToAbortedGame();
                }
            }
            else if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.InGame)
            {
                isNeedFastReconnect = true;
                Global.Log("isNeedFastReconnect = true");
                PhotonNetwork.LeaveRoom(); 
            }
        }
        else if (PhotonNetwork.room.name == roomNameForGame)
        {
            isNeedWaitingWhileRoomCreating = false;
            if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamNetworkMenu)
            {
                if (!PhotonNetwork.isMasterClient)
                {
                    choose_otherPlayer(PhotonNetwork.otherPlayers[0]);
                    Global.Log("Join to game room successful: client");
                    if (NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.Joining)
                    {
                        NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.Normal;
                    }
                    else if(NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.ReconnectingToSavedGame)
                    {
                        Global.Log("Player reconnected");
                        NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.InicializingGameFromGameData;
                    }
                }
                else
                {
                    if(NetworkLayer.isNeedRestoreSavedGame == false)
                    {
                        NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.WaitJoinOtherPlayer;
                    }
                    else
                    {
                        NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.WaitOtherDisconnectedPlayer;
                    }
                }
            }
            else if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.InGame)
            {
                choose_otherPlayer(PhotonNetwork.otherPlayers[0]);
            }
        }
    }

    public void connectToAbortedGame()
    {
        StonesSaveData.NetworkGameData data = StonesSaveData.getSavedGame(StonesSaveData.savedNetworkGames.lastGameId, false);
        if (data != null)
        {
            StartCoroutine(StonesSaveData.getSavedGameFromServerForSaveQuestion(data.uniqueGameId, false));
        }
        else
        {
            StonesSaveData.savedNetworkGames.isLastNetworkGameAborted = false;
            StonesSaveData.saveDataFile();
            WaitBox.hideWaitBox();
        }
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("OnPhotonPlayerConnected: " + player.name);
        if (ExtendedUser.mainUser.idInServer == player.name)
        {//kick the same player
            Debug.Log("kick the same");
            leaveCurrentRoom(0.1f);
        }
        if (NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitJoinOtherPlayer)
        {
            if (player.name != PhotonNetwork.player.name)
            {
                choose_otherPlayer(player);

                photonView.RPC("recieveMasterPlayerData", otherPlayer, (int)Global.firstCountry, Global.stoneCount, Global.endCount);
                isNeedWaitUntilSecondPlayerConnect = false;
                responseTimeForAcceptInviteOnClientSide = 20f;
                isOtherPlayerDisconnected = false;
                NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.Normal;
            }
        }
        else if (NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitOtherDisconnectedPlayer)
        {
            if (player.name != PhotonNetwork.player.name)
            {
                choose_otherPlayer(player);
                isOtherPlayerDisconnected = false;
                isNeedWaitUntilSecondPlayerConnect = false;
                NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.WaitWhileReconnectedPlayerInicializeGame;
                NetworkLayer.isNeedRestoreSavedGame = true;
                photonView.RPC("recieveMasterPlayerData", otherPlayer, (int)Global.firstCountry, Global.stoneCount, Global.endCount);
            }
        }
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (!NetworkLayer.isOpponentLeave && !isOpponentPlayerFinishGame)
        {
            if (player.ID != PhotonNetwork.player.ID)
            {
                if (NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.Normal ||
                    NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitingSynchroImpulse)
                {                 
                    NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.WaitOtherDisconnectedPlayer;
                    isOtherPlayerDisconnected = true;
                    NetworkLayer.isMessageAboutConnectionErrorShowed = true;
                }
            }
        }
    }

    public void OnCreatedRoom()
    {
    }

    public void OnFailedToConnectToPhoton()
    {
        isOtherPlayerAcceptInvite = false;
        isNeedWaitOtherPlayerConfirm = false;
        isThisPlayerAcceptInviteFromHostAndWaitResponse = false;
        if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InGame)
        {
            StonesSaveData.savedNetworkGames.isLastNetworkGameAborted = true;
            StonesSaveData.saveDataFile();
            ChooseTeamInterfaceScript.setNetworkConnectionState(ExtendedUser.OnlinePlayerStatus.Offline);
            WindowManager.ReleaseAllWindows();
            ConfirmBoxScript.instance.ShowBoxAtScreenCenter(exitInMainMenuDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.ConnectionLostMessage), 0, ConfirmBoxScript.ButtonSet.Yes);
        }
        else if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
        {
            ExtendedUser.UpdatePlayerStatus(ExtendedUser.mainUser.idInServer, ExtendedUser.OnlinePlayerStatus.Offline, ChooseTeamInterfaceScript.setNetworkConnectionState);
            showNetworkErrorDialog("A9");
        }
        else if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
        {
            ChooseTeamInterfaceScript.setNetworkConnectionState(ExtendedUser.OnlinePlayerStatus.Offline);
            showNetworkErrorDialog("A10");
        }
    }

    public void reconnectIfInQueue()
    {
        PhotonNetwork.LeaveRoom();
        isNeedTryReconnectAgain = false;
        NetworkLayer.resetNetworkLayerData();
        Application.LoadLevel(Global.MainMenuScene);
    }

    public static void showNetworkErrorDialog(string err_code)
    {
        bool exitDialogShoed = false;
        for (int i = 0; i < WindowManager.windowsDelegats.Count && !exitDialogShoed; i++)
        {
            exitDialogShoed = WindowManager.windowsDelegats[i] == new WindowManager.callBackDelegate(exitInMainMenuDelegate);
        }
        if (!exitDialogShoed)
        {
            Debug.Log("show Network Error Dialog ("+err_code+") from: "+Global.Stack());
            string msg= Localization.GetText(LocalizibleStrings.StringEtalon.NetworkError);
            if (err_code.Length > 0)
                msg = "(" + err_code + MasterNetwork.stat_err_code + ") " + msg;
            ConfirmBoxScript.instance.ShowBoxAtScreenCenter(exitInMainMenuDelegate, msg, 0, ConfirmBoxScript.ButtonSet.Yes);
        }
    }

    public static void exitInMainMenuDelegate(WindowManager.PressedButton pressedButton)
    {
        leaveCurrentRoom(0.5f);
        WaitBox.hideWaitBox();
    }

    public static void ReconnectChoiseIfNetworkError(WindowManager.PressedButton pressedButton)
    {
        if (pressedButton == WindowManager.PressedButton.ButtonOk)
        {
            resetVariables();
            Application.LoadLevel(Global.GameScene);
        }
        else
        {
            exitInMainMenuDelegate(WindowManager.PressedButton.ButtonOk);
        }
    }

    public static void reconnectMessageDelegate(WindowManager.PressedButton pressedButton)
    {
        if (isOtherPlayerAcceptInvite || isThisPlayerAcceptInviteFromHostAndWaitResponse)
        {
            isOtherPlayerAcceptInvite = false;
            isThisPlayerAcceptInviteFromHostAndWaitResponse = false;
            if (WaitBox.isWaitBoxShowed)
            {
                WaitBox.hideWaitBox();
            }
            ChooseTeamInterfaceScript.showChooseInterface();
        }
        if (pressedButton == WindowManager.PressedButton.ButtonOk)
        {
            isNeedTryReconnectAgain = true;
            if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
            {
                ChooseTeamInterfaceScript.toogleOffRandomInterface();
                ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.OnlinePlayerStatus.Offline, ChooseTeamInterfaceScript.setNetworkConnectionState);
            }
        }
        else
        {
            isNeedTryReconnectAgain = false;
            NetworkLayer.resetNetworkLayerData();
            Application.LoadLevel(Global.MainMenuScene);
        }
    }

    public void OnPhotonJoinGameFailed()
    {
        Global.Log("Join to room failed");
    }

    public static void invitePlayerForGame()
    {
        receivedPlayers.Clear();
        photonView.RPC("onRandomIvateSignalReceived", PhotonTargets.Others, PhotonNetwork.player); //send to all players
        ChooseTeamInterfaceScript.toogleOnRandomInterface();
    }

    [RPC]
    public void onOpponentFinishGame()
    {
        isOpponentPlayerFinishGame = true;
    }

    [RPC]
    public void onReceiveSaveGameInviteOverPhoton(string savedGameId, string hostName)
    {
        if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online && !InvitePanel.isInvitationShowed && !InvitePanel.isInvitationHidden && !isProcessingInvite)
        {
            InterfaceScript.hostPlayerName = hostName;
            for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
            {
                if (PhotonNetwork.otherPlayers[i].name == hostName)
                {
                    inviterPlayer = PhotonNetwork.otherPlayers[i];
                }
            }
            StartCoroutine(StonesSaveData.onReceiveSavedGameInvite(ulong.Parse(savedGameId)));
        }
    }

    [RPC]
    public void onRandomIvateSignalReceived(PhotonPlayer senderPlayer)
    {
        
        if(ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
        {
            if (!isRandomInviteSended)
            {
                photonView.RPC("receiveConfirmRandomGame", senderPlayer, PhotonNetwork.player);
            }
            else
            {
                photonView.RPC("onInvitationReject", senderPlayer, PhotonNetwork.playerName, (int)RejectCause.SendInviteToOtherPlayer);
            }
        }
        else if(ExtendedUser.mainUser.onlineStatusInGame != ExtendedUser.OnlinePlayerStatus.InQueue)
        {
            photonView.RPC("onInvitationReject", senderPlayer , PhotonNetwork.playerName , (int)RejectCause.NotInQueue);
        }
        else if((ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue) && InvitePanel.isInvitationShowed)
        {
            photonView.RPC("onInvitationReject", senderPlayer, PhotonNetwork.playerName , (int)RejectCause.ShowingInviteDialog);
        }
    }

    [RPC]
    public void receiveConfirmRandomGame(PhotonPlayer receiverPLayer)
    {
        receivedPlayers.Add(receiverPLayer);
    }

    public static void invitePlayerForGame(string playerId, ulong game_id = 0)
    {
        
        for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
        {
            if (PhotonNetwork.otherPlayers[i].name == playerId)
            {
                invitedPlayerName = playerId;
                WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.WaitingOpponent) + " " + "30", false);
                isNeedWaitOtherPlayerConfirm = true;
                waitOtherPlayerTimer = 0f;
                ChooseTeamInterfaceScript.hideUserList();
                
                if (game_id == 0)
                {
                    photonView.RPC("sendInvitation", PhotonNetwork.otherPlayers[i], PhotonNetwork.playerName, invitedPlayerName, ExtendedUser.mainUser.userName, ExtendedUser.mainUser.photoLink,(int)Global.firstCountry, Global.endCount, Global.stoneCount);
                }
                else
                {
                    photonView.RPC("onReceiveSaveGameInviteOverPhoton", PhotonNetwork.otherPlayers[i], game_id.ToString(), PhotonNetwork.playerName);
                }
                break;
            }
        }
    }

    public static void onReciveGameInvite(string hostPlayerName , string hostSocialName, string hostSocialPhoto, int opponentFlag, int endsCount, int stonesCount)
    {
        if(ChooseTeamInterfaceScript.scroll != null)
        {
            if (ChooseTeamInterfaceScript.scroll.isListShowed)
            {
                ChooseTeamInterfaceScript.hideUserList();
            }
        }
        
        if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online || ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
        {
            for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
            {
                if (PhotonNetwork.otherPlayers[i].name == hostPlayerName)
                {
                    inviterPlayer = PhotonNetwork.otherPlayers[i];
                }
            }
            InvitePanel.CreateInviteDialog(hostSocialName, hostPlayerName, hostSocialPhoto, opponentFlag, endsCount, stonesCount);
        }
    }

    public static void createGame(string roomName, ulong gameId, bool isNeedRestoreSavedGame)
    {
        roomNameForGame = roomName;
        NetworkLayer.currentNetworkGameId = gameId;

        photonView.RPC("sendToSecondPlayerCreatedRoomName", PhotonTargets.Others, invitedPlayerName, ExtendedUser.mainUser.userName, ExtendedUser.mainUser.photoLink, roomNameForGame, NetworkLayer.currentNetworkGameId.ToString(), isNeedRestoreSavedGame, DateTime.Now.ToString(), (int)Global.teamsSexType[0]);
        PhotonNetwork.LeaveRoom();
        waitRoomTimer = maxWaitInterval / 2f;
        isNeedCreateNewRoom = true;
        isNeedWaitUntilSecondPlayerConnect = true;
        NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.Creating;
        NetworkLayer.isNeedRestoreSavedGame = isNeedRestoreSavedGame;
        StonesSaveData.savedNetworkGames.lastGameId = gameId;
    }

    public static string generateNewRoomName()
    {
        return PhotonNetwork.playerName + invitedPlayerName;
    }

    public static void joinToNewRoom(string newRoomName)
    {
        waitRoomTimer = maxWaitInterval;
        roomNameForGame = newRoomName;
        isNeedLeaveMasterLobbyForJoinToGame = true;
    }

    public static bool isExpectedRoomCreated(string expectedRoomName)
    {
        for (int i = 0; i < PhotonNetwork.GetRoomList().Length; i++)
        {
            if (PhotonNetwork.GetRoomList()[i].name == expectedRoomName)
            {
                return true;
            }
        }
        return false;
    }

    public static void connectToGameRoom(bool isNeedRestoreOldGame)
    {
        PhotonNetwork.JoinRoom(roomNameForGame);
    }

    public static void showErrorConnectionToGameRoom(string roomName)
    {
        isNeedWaitingWhileRoomCreating = false;
        Global.Log("Cant connect to game room: " + roomName);
    }

    public static void leaveCurrentRoom(float timeDelayBeforeLeave)
    {
        if (!PhotonNetwork.offlineMode)
        {
            resetVariables();
            NetworkLayer.resetNetworkLayerData();
            StonesSaveData.isNeedLeaveRoomAfterOperation = false;
            StonesSaveData.gameIdForRestore = 0;
            StonesSaveData.saveDataFile();
            isNeedExitWithDisconnect = true;
            disconnectTimer = timeDelayBeforeLeave;
        }
        else
        {
            isNeedExitWithDisconnect = true;
            disconnectTimer = timeDelayBeforeLeave;
        }
    }

    [RPC]
    public void recievePushInviteFromClient(string clientName, string hostName)
    {
        if (hostName == (PhotonNetwork.player.name))
        {
            invitedPlayerName = clientName;
            photonView.RPC("sendInvitation", PhotonTargets.Others, PhotonNetwork.playerName, invitedPlayerName, ExtendedUser.mainUser.userName, ExtendedUser.mainUser.photoLink, (int)Global.firstCountry, Global.endCount, Global.stoneCount);
        }
    }

    [RPC]
    public void reciveLeaveMessage(string leavingPlayerName)
    {
        isCurrnetStateSyncronized = true;
        if (GameManagerScript.instance.gameInterface.messageBox.showing)
        {
            GameManagerScript.instance.gameInterface.messageBox.HideGUI();
        }
        StartCoroutine(StonesSaveData.onOpponentLeave());
    }

    [RPC]
    public void sendInvitation(string invatingPlayerName, string whomToInvitePlayerName, string hostSocialName, string hostSocialPhoto, int opponentFlag, int endsCount, int stonesCount)
    {
        if (whomToInvitePlayerName == PhotonNetwork.playerName)
        {
            if (WindowManager.IsExistWindowWithNeedAnswer() || WaitBox.isWaitBoxShowed)
            {
                for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                {
                    if (PhotonNetwork.otherPlayers[i].name == invatingPlayerName)
                    {
                        Global.Log("Auto reject incoming invite " + RejectCause.CantProcessInvitation);
                        photonView.RPC("onInvitationReject", PhotonNetwork.otherPlayers[i], PhotonNetwork.playerName, (int)RejectCause.CantProcessInvitation);
                        break;
                    }
                }
            }
            else if (!InvitePanel.isInvitationShowed)
            {
                if (!isRandomInviteSended)
                {
                    if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue || ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
                    {
                        Global.Log("On recieve invitation");
                        if(WindowManager.activeWindows.Count > 0)
                        {
                            WindowManager.ReleaseWindowsWithoutCallback();
                        }
                        nameOfPlayerWhoInviteMe = invatingPlayerName;
                        onReciveGameInvite(invatingPlayerName, hostSocialName, hostSocialPhoto, opponentFlag, endsCount, stonesCount);
                        for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                        {
                            if (PhotonNetwork.otherPlayers[i].name == invatingPlayerName)
                            {
                                photonView.RPC("invitationDelivered", PhotonNetwork.otherPlayers[i], PhotonNetwork.playerName);
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                        {
                            if (PhotonNetwork.otherPlayers[i].name == invatingPlayerName)
                            {
                                photonView.RPC("onInvitationReject", PhotonNetwork.otherPlayers[i], PhotonNetwork.playerName, (int)RejectCause.UserCancel);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                    {
                        if (PhotonNetwork.otherPlayers[i].name == invatingPlayerName)
                        {
                            Global.Log("Auto reject incoming invite "+RejectCause.SendInviteToOtherPlayer);
                            photonView.RPC("onInvitationReject", PhotonNetwork.otherPlayers[i], PhotonNetwork.playerName, (int)RejectCause.SendInviteToOtherPlayer);
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                {
                    if (PhotonNetwork.otherPlayers[i].name == invatingPlayerName)
                    {
                        Global.Log("Auto reject incoming invite "+RejectCause.ShowingInviteDialog);
                        photonView.RPC("onInvitationReject", PhotonNetwork.otherPlayers[i], PhotonNetwork.playerName, (int)RejectCause.ShowingInviteDialog);
                        break;
                    }
                }
            }
        }

        // set opponent icon
        ChatControl.SetOpponentIcon(hostSocialPhoto);
    }

    [RPC]
    public void invitationDelivered(string otherPlayerName)
    {
        if(invitedPlayerName == otherPlayerName)
        {
            if(ExtendedUser.mainUser.onlineStatusInGame != ExtendedUser.OnlinePlayerStatus.InQueue)
            {
                if (isNeedWaitOtherPlayerConfirm)
                {
                    waitOtherPlayerTimer = 0f;
                }
            }
        }
    }

    [RPC]
    public void onInvitationConfirm(string playerNameWhoAcceptInvitation, string realPlayerName, string playerPhotoLink, string gameCreateDate, int otherTeamSex)
    {
        
        if (playerNameWhoAcceptInvitation == invitedPlayerName && !isOtherPlayerAcceptInvite)
        {
            isOtherPlayerAcceptInvite = true;
            responseTimeForAcceptInviteOnClientSide = 20f;
            Global.teamsSexType[1] = (TeamSexType)otherTeamSex;
            if(ChooseTeamInterfaceScript.scroll != null)
            {
                if (ChooseTeamInterfaceScript.scroll.isListShowed)
                {
                    ChooseTeamInterfaceScript.hideUserList();
                }
            }
            
            StonesSaveData.playerNameForFirstSave = realPlayerName;
            StonesSaveData.playerPhotoLinkForFirstSave = playerPhotoLink;
            StonesSaveData.otherPlayerDate = gameCreateDate;
            isNeedWaitOtherPlayerConfirm = false;
            isRandomInviteSended = false;
            WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.CreatingGameLabel), true);
            ChooseTeamInterfaceScript.hideChooseInterface();
            createGame(generateNewRoomName(), StonesSaveData.getUniqueIdForGame(int.Parse(PhotonNetwork.playerName), int.Parse(invitedPlayerName)), false);
            ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.OnlinePlayerStatus.InGame, ChooseTeamInterfaceScript.setNetworkConnectionState);
        }
    }

    [RPC]
    public void onInvitationOverPushConfirm(string playerNameWhoAcceptInvitation, string hostName, string realPlayerName, string playerPhotoLink, string gameCreateDate, int otherTeamSex)
    {
        if (PhotonNetwork.player.name == hostName && !isOtherPlayerAcceptInvite)
        {
            Global.Log("onInvitationOverPushConfirm");
            isOtherPlayerAcceptInvite = true;
            StonesSaveData.playerNameForFirstSave = realPlayerName;
            StonesSaveData.playerPhotoLinkForFirstSave = playerPhotoLink;
            StonesSaveData.otherPlayerDate = gameCreateDate;
            Global.teamsSexType[1] = (TeamSexType)otherTeamSex;
            if(ChooseTeamInterfaceScript.scroll != null)
            {
                if (ChooseTeamInterfaceScript.scroll.isListShowed)
                {
                    ChooseTeamInterfaceScript.hideUserList();
                }
            }
            
            invitedPlayerName = playerNameWhoAcceptInvitation;
            ChooseTeamInterfaceScript.hideChooseInterface();
            WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.CreatingGameLabel), true);
            createGame(generateNewRoomName(), StonesSaveData.getUniqueIdForGame(int.Parse(PhotonNetwork.playerName), int.Parse(invitedPlayerName)), false);
        }
    }

    [RPC]
    public void onInvitationAboutSavedGameCofirm(string playerNameWhoAcceptInvitation, string hostName, string gameId)
    {
        Global.Log("onInvitationAboutSavedGameCofirm");
        if (PhotonNetwork.player.name == hostName && !isOtherPlayerAcceptInvite)
        {
            isOtherPlayerAcceptInvite = true;
            if(ChooseTeamInterfaceScript.scroll != null)
            {
                if (ChooseTeamInterfaceScript.scroll.isListShowed)
                {
                    ChooseTeamInterfaceScript.hideUserList();
                }
            }
            ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.OnlinePlayerStatus.InGame, ChooseTeamInterfaceScript.setNetworkConnectionState);
            invitedPlayerName = playerNameWhoAcceptInvitation;
            ChooseTeamInterfaceScript.hideChooseInterface();
            isNeedWaitOtherPlayerConfirm = false;
            WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.CreatingGameLabel), true);
            StonesSaveData.NetworkGameData data = StonesSaveData.getSavedGame(ulong.Parse(gameId), false);
            createGame(data.roomName, data.uniqueGameId, true);
        }
    }

    [RPC]
    public void onInvitationReject(string playerWhoRejectInvite, int rejectCause)
    {
        invitedPlayerName = string.Empty;
        isRandomInviteSended = false;
        isNeedWaitOtherPlayerConfirm = false;
        RejectCause rejectCauseEnum = (RejectCause)rejectCause;
        delayBeforeCanSendRandomInvite = 0f;
        if (rejectCauseEnum == RejectCause.UserCancel || rejectCauseEnum == RejectCause.NotInQueue)
        {
            if (WaitBox.isWaitBoxShowed)
            {
                WaitBox.hideWaitBox();
                isNeedWaitOtherPlayerConfirm = false;
                ConfirmBoxScript.instance.ShowBoxAtScreenCenter(null, Localization.GetText(LocalizibleStrings.StringEtalon.InvitationDecline), 0, ConfirmBoxScript.ButtonSet.Yes);
            }
            if(receivedPlayers.Count > 0)
            {
                receivedPlayers.RemoveAt(0);
            }
        }
        else if (rejectCauseEnum == RejectCause.ShowingInviteDialog || rejectCauseEnum == RejectCause.SendInviteToOtherPlayer)
        {
            if (receivedPlayers.Count > 1)
            {
                PhotonPlayer tmpPLayer = receivedPlayers[0];
                receivedPlayers.RemoveAt(0);
                receivedPlayers.Add(tmpPLayer);
            }
        }
        else if (rejectCauseEnum == RejectCause.GameDeleted)
        {
            if (WaitBox.isWaitBoxShowed)
            {
                WaitBox.hideWaitBox();
                isNeedWaitOtherPlayerConfirm = false;
                ConfirmBoxScript.instance.ShowBoxAtScreenCenter(null, Localization.GetText(LocalizibleStrings.StringEtalon.GameNotFoundOnOpponent), 0, ConfirmBoxScript.ButtonSet.Yes);
            }
            if(receivedPlayers.Count > 0)
            {
                receivedPlayers.RemoveAt(0);
            }
        }
        else if (rejectCauseEnum == RejectCause.CantProcessInvitation)
        {
            if (WaitBox.isWaitBoxShowed)
            {
                WaitBox.hideWaitBox();
                isNeedWaitOtherPlayerConfirm = false;
            }
            if (receivedPlayers.Count > 0)
            {
                receivedPlayers.RemoveAt(0);
            }
        }
        Global.Log("Invite rejected by " + playerWhoRejectInvite + " cause " + rejectCause.ToString());
    }

    [RPC]
    public void sendToSecondPlayerCreatedRoomName(string playerName, string otherPLayerRealName, string otherPlayerPhotoLink, string newRoomName, string newGameId, bool isNeedRestoreGame, string gameCreatingDate, int otherTeamSex)
    {
        if (playerName == PhotonNetwork.playerName)
        {
            StonesSaveData.playerNameForFirstSave = otherPLayerRealName;
            StonesSaveData.playerPhotoLinkForFirstSave = otherPlayerPhotoLink;
            StonesSaveData.otherPlayerDate = gameCreatingDate;
            Global.teamsSexType[0] = (TeamSexType)otherTeamSex;
            responseTimeForAcceptInviteOnHostSide = 20f;
            NetworkLayer.currentNetworkGameId = ulong.Parse(newGameId);
            if (!isNeedRestoreGame)
            {
                NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.Joining;
            }
            else
            {
                NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.ReconnectingToSavedGame;
            }
            joinToNewRoom(newRoomName);
        }
    }

    [RPC]
    public void sendStartSignal() //this thing starts game
    {
        WaitBox.hideWaitBox();
        isThisPlayerAcceptInviteFromHostAndWaitResponse = false;
        isOtherPlayerAcceptInvite = false;
        NetworkLayer.instance.startGame(PhotonNetwork.isMasterClient.ToString());
    }

    [RPC]
    public void recieveMasterPlayerData(int masterPlayerCountry, int stonesCount, int endsCount)
    {
        if (InterfaceBuilder.currentMenuState != InterfaceBuilder.MenuState.InGame)
        {
            Global.secondCountry = Global.firstCountry;
            Global.firstCountry = (TeamCountry)masterPlayerCountry;
            Global.stoneCount = stonesCount;
            Global.endCount = endsCount;
            photonView.RPC("recieveConfirmAboutMasterPlayerData", otherPlayer, (int)Global.secondCountry);
        }
        else
        {
            photonView.RPC("reciveCancelRestoreGame", otherPlayer);
        }
    }

    [RPC]
    public void reciveCancelRestoreGame()
    {
        isNeedWaitUntilSecondPlayerConnect = false;
        NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.WaitingSynchroImpulse;
        NetworkLayer.isNeedRestoreSavedGame = false;
        Global.Log(" Synchro after reconnect sended ");
        GameManagerScript.instance.shouldCallPerformShoot = GameManagerScript.instance.lastPerformShoot;
        RPC_Layer.rpcPhotonView.RPC("recieveSynchroImpulse", PhotonTargets.All);
        if (NetworkLayer.isNeedReceiveTurnDataConfirm)
        {
            NetworkLayer.turnDataConfirmTimer = 3f;
            NetworkLayer.sendTurnDataToOtherPlayerFromStash();
            RPC_Layer.rpcPhotonView.RPC("clientReadyToSyncronize", otherPlayer);
        }
    }

    [RPC]
    public void recieveConfirmAboutMasterPlayerData(int clientPlayerCountry)
    {
        Global.secondCountry = (TeamCountry)clientPlayerCountry;
        photonView.RPC("sendStartSignal", PhotonTargets.All);
    }

    [RPC]
    public void onOtherPlayerLeaveButSaveGame()
    {
        NetworkLayer.currentWaitOtherPlayerTimer = NetworkLayer.maxWaitTimeWhileOtherPlayerCanReconect;
        GameManagerScript.instance.gameInterface.helpPanel.HidePanel(0.5f);
        NetworkLayer.isMessageAboutConnectionErrorShowed = false;
        NetworkLayer.isOpponentLeave = true;
        TurnPopupWindow.SetVisibility(false);
        ConfirmBoxScript.instance.ShowBoxAtScreenCenter(NetworkLayer.instance.onPlayerDisconnectedConfirmDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.SaveGameOnLeaveOpponentConfirm), 0, ConfirmBoxScript.ButtonSet.YesNo);
    }
}
