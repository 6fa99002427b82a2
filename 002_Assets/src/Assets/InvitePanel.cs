/*
 * Shows incoming game invitations in two forms: a queued banner that slides down from the top of
 * the screen with the inviter's name and photo and then slides back, and a modal dialog that
 * places both players side by side with the match settings, a countdown and accept and decline
 * buttons. AddInviteMessage queues invites, and Update pops one whenever the banner is Idle and
 * drives it through Appearing, Showing and Disappearing. All state is static, so the one component
 * instance running Update animates the banner and counts down the dialog. CreateInviteDialog, or
 * the saved-game variant that wraps it, must run before HideInviteDialog and ShowIviteDialog,
 * since those use dialogObject directly. When the 30-second countdown runs out, Update closes the
 * dialog, restores the menu controls it hid, and either shows a time-up box or sends the inviter
 * an onInvitationReject RPC.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvitePanel : MonoBehaviour {


	/// <summary>
	/// Queued invite entry holding the inviter's display name and the id used to look up their
	/// friend data and photo.
	/// </summary>
	public class InviteMessage
    {
      public string inviterName;        
      public string innviterId;

      public InviteMessage(string name, string id)
      {
        inviterName = name;
        innviterId = id;
      }
    }

    /// <summary>
    /// World positions of the banner: start is at getRealYCoordinate(1f), end is panelHeight (1.6)
    /// lower; both are set once, when the banner is first built.
    /// </summary>
    public static Vector3 startPanelPosition;
    public static Vector3 endPanelPosition;

	/// <summary>
	/// Banner parts are created once and reused for every later invite; only the texts and the
	/// photo change.
	/// </summary>
	public static GameObject invitePanelObject;
	public static GameObject photoObject;
	public static GameObject buttonObject;
    public static TextMesh textOnPanel;
    public static TextMesh textOnPanel2;
    /// <summary>
    /// Dialog parts are rebuilt on each CreateInviteDialog call and all parented to dialogObject,
    /// so destroying it removes them together.
    /// </summary>
    public static GameObject dialogObject;
    public static GameObject playerPhoto;
    public static GameObject playerFlag;
    public static TextMesh playerNamelabel;

    public static GameObject opponentPhoto;
    public static GameObject opponentFlag;
    public static TextMesh opponentNameLabel;
    public static TextMesh endsLabel;
    public static TextMesh stonesLabel;
    public static TextMesh endsCount;
    public static TextMesh stonesCount;
    public static TextMesh timeLabel;
    public static TextMesh gameScore;
    public static GameObject okButton;
    public static GameObject cancelButton;
    public static GameObject versusLabel;
    public static GameObject headerLine;
    public static GameObject footerLine;

	/// <summary>
	/// Banner animation phases, advanced by Update in this order and then back to Idle.
	/// </summary>
	public enum PanelState
    {
        Idle,
        Appearing,
        Showing,
        Disappearing
    }

	public static PanelState currentPanelState = PanelState.Idle;
    /// <summary>
    /// FIFO queue; index 0 is the next invite to show.
    /// </summary>
    public static List<InviteMessage> inviteMessages = new List<InviteMessage>();

	/// <summary>
	/// Seconds spent in the current phase; reset to 0 on every phase change.
	/// </summary>
	public static float animationTimer = 0.0f;
	/// <summary>
	/// Showing lasts 5 s and each slide 0.5 s, so one banner takes about 6 s before the next queued
	/// invite can start.
	/// </summary>
	public static float timeDelayBeforeStartHidingPanel = 5.0f;
	public static float animationTime = 0.5f;

	/// <summary>
	/// The 1.2 photo in a 1.6-high banner leaves a 0.2 margin on each side, which the position
	/// formulas below reuse as (panelHeight - photoSize) / 2.
	/// </summary>
	public static float photoSize = 1.2f;
	public static float panelHeight = 1.6f;

	/// <summary>
	/// Dialog children are placed relative to its top edge at dialogHeight / 2 = 3.25.
	/// </summary>
	public static float dialogHeight = 6.5f;

    /// <summary>
    /// Showed means visible, hidden means created but deactivated, both false means no dialog;
    /// Update counts down while either is true.
    /// </summary>
    public static bool isInvitationShowed = false;
    public static bool isInvitationHidden = false;
    /// <summary>
    /// Seconds left before the dialog times out; reset to 30 by CreateInviteDialog and shown
    /// rounded in timeLabel.
    /// </summary>
    public static float timeShowingInviteDialog = 30.0f;




    /// <summary>
    /// Only queues the invite; Update shows it once the banner is Idle.
    /// </summary>
    public static void AddInviteMessage(string playerName, string playerId)
    {
        inviteMessages.Add(new InviteMessage(playerName, playerId));
    }

    // Создает анимированное окно с сообщением об инвайте
    public static void ShowNextInviteMessage()
    {
        // если идет игра, то инвайт надо удалять
        if(InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamNetworkMenu
            || InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.InGame)
        {
            // During a networked game or network team selection the invite is dropped unseen;
            // offline mode still shows it.
            if (!PhotonNetwork.offlineMode)
            {
                inviteMessages.RemoveAt(0);
                return;
            }
        }

        

        // Built on first use, or again if the banner object was destroyed; otherwise the same
        // objects and positions are reused.
        if (invitePanelObject == null)
		{
			startPanelPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0.5f), InterfaceBuilder.getRealYCoordinate(1f), -0.5f);
			endPanelPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0.5f), InterfaceBuilder.getRealYCoordinate(1f) - panelHeight, -0.5f);

			// создаем объект панели
			invitePanelObject = InterfaceBuilder.createBackField("InvitePanel", new Vector2(InterfaceBuilder.getRealSizeX(1.0f) - 0.12f, panelHeight), new Vector2(0.5f, 0.0f), true, InterfaceBuilder.BackFieldTextureSet.Transparent);

			// создаем спрайт фотографии
			Material photoMat = Resources.Load("Materials/GameScene/NoFotoAvatar") as Material;
			photoObject = AnimatedSprite.createTexturedSprite("Photo", new Vector2(photoSize, photoSize), photoMat, false, new Vector2(0.5f, 0.5f));
			photoObject.transform.parent = invitePanelObject.transform;
			// With W = getRealSizeX(1.0), x = -W/2 + 0.6 + 0.2 = -W/2 + 0.8, putting the photo's
			// left edge 0.2 from the banner's left edge; y = 0.8 centres it vertically.
			photoObject.transform.localPosition = new Vector3(0.0f - InterfaceBuilder.getRealSizeX(1.0f) / 2.0f + photoSize / 2.0f + (panelHeight - photoSize) / 2.0f, panelHeight / 2.0f, -0.1f);

            // Название игрока
            textOnPanel = TextCamera.createTextObject(string.Empty, new Vector2(0.0f, 0.0f), 0.1f, Color.white, TextAnchor.MiddleLeft, TextAlignment.Center).GetComponent<TextMesh>();
            textOnPanel.transform.parent = invitePanelObject.transform;
            // x = -W/2 + 1.2 + 0.2 + 0.2 = -W/2 + 1.6, just right of the photo; y = 0.8 + 0.32 =
            // 1.12 puts the name in the upper half.
            textOnPanel.transform.localPosition = new Vector3(0.0f - InterfaceBuilder.getRealSizeX(1.0f) / 2.0f + photoSize + (panelHeight - photoSize) / 2.0f + 0.2f, panelHeight / 2.0f + panelHeight/5, -0.1f);
            textOnPanel.name = "Text";

            // пишем текст о предложении сыграть партию
            textOnPanel2 = TextCamera.createTextObject(string.Empty, new Vector2(0.0f, 0.0f), 0.1f, Color.white, TextAnchor.MiddleLeft, TextAlignment.Center).GetComponent<TextMesh>();
            textOnPanel2.transform.parent = invitePanelObject.transform;
            // Same x as the name; y = 0.8 - 0.32 = 0.48 for the lower line.
            textOnPanel2.transform.localPosition = new Vector3(0.0f - InterfaceBuilder.getRealSizeX(1.0f) / 2.0f + photoSize + (panelHeight - photoSize) / 2.0f + 0.2f, panelHeight / 2.0f - panelHeight / 5, -0.1f);
            textOnPanel2.name = "Text2";
            
			buttonObject = Instantiate(Resources.Load("Prefabs/InvitePanelButton")) as GameObject;
			buttonObject.transform.parent = invitePanelObject.transform;
			// Mirror of the photo: x = W/2 - 0.8 keeps the button 0.2 from the right edge.
			buttonObject.transform.localPosition = new Vector3(0.0f + InterfaceBuilder.getRealSizeX(1.0f) / 2.0f - photoSize / 2.0f - (panelHeight - photoSize) / 2.0f, panelHeight / 2.0f, -0.1f);
			
		}

        textOnPanel.text = inviteMessages[0].inviterName;
        textOnPanel2.text = Localization.GetText(LocalizibleStrings.StringEtalon.InvitePopUpLabel);
		// The photo is replaced only when the inviter is found in local friend data; otherwise it
		// keeps whatever it last showed.
		ExtendedUser.ExtendedUserData userData = LocalFriends.GetFriendData(inviteMessages[0].innviterId);

        if (userData != null)
        {
            // The cached photo is used first; only on a cache miss is it loaded from the link.
            if (!LocalFriends.LoadPhotoFromCache(userData.photoLink, photoObject.renderer))
                PhotoLoader.setPhotoUrl(userData.photoLink, true, photoObject.renderer);
        }

        // Reset to the start position so each invite slides in from the top, then the entry is
        // dequeued.
        invitePanelObject.transform.position = startPanelPosition;
        inviteMessages.RemoveAt(0);
        
		// стартуем анимацию показа фрейма
		currentPanelState = PanelState.Appearing;
		// Timer reset so the Appearing lerp starts at fraction 0.
		animationTimer = 0.0f;
        
    }

    /// <summary>
    /// Places the local user on the left (x = -1.5) and the inviter on the right (x = 1.5), with
    /// the match settings and countdown below, then hides the menu controls that match the user's
    /// online status.
    /// </summary>
    public static void CreateInviteDialog(string playerName, string playerId, string hostPhotoUrl, int hostFlag, int endsCountOnHost, int stonesCountOnHost)
    {
        isInvitationShowed = true;
        isInvitationHidden = false;
        // Called before flagMeshes is indexed below.
        FlagMover.inicializeFlags();

        dialogObject = InterfaceBuilder.createBackField("InviteDialog", new Vector2(6f, dialogHeight), new Vector2(0.5f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.Transparent);

        // Имя игрока
        playerNamelabel = TextCamera.createTextObject(ExtendedUser.mainUser.userName, new Vector2(0.0f, 0.0f), 0.08f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
        playerNamelabel.transform.parent = dialogObject.transform;
        playerNamelabel.transform.localPosition = new Vector3(-1.5f, dialogHeight / 2f - 0.3f, -0.1f);

        // Имя соперника
        opponentNameLabel = TextCamera.createTextObject(playerName, new Vector2(0.0f, 0.0f), 0.08f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
        opponentNameLabel.transform.parent = dialogObject.transform;
        opponentNameLabel.transform.localPosition = new Vector3(1.5f, dialogHeight / 2f - 0.3f, -0.1f);

        // Header linie
        headerLine = AnimatedSprite.createTexturedSprite("Footer", new Vector2(5.6f, 0.05f), Resources.Load("Materials/Other/WhiteLine") as Material, false, new Vector2(0.5f, 0.5f));
        headerLine.transform.parent = dialogObject.transform;
        headerLine.transform.localPosition = new Vector3(0, (dialogHeight / 2f) - 0.7f, -0.1f);

        // Фотография host
        Material photoMat = Resources.Load("Materials/GameScene/NoFotoAvatar") as Material;
        playerPhoto = AnimatedSprite.createTexturedSprite("PlayerPhoto", new Vector2(photoSize * 1f, photoSize * 1f), photoMat, false, new Vector2(0.5f, 0.5f));
        playerPhoto.transform.parent = dialogObject.transform;
        playerPhoto.transform.localPosition = new Vector3((-1.5f), dialogHeight / 2f - (photoSize) / 2f - 1f, -0.1f);

        // Фотография игрока
        if (!LocalFriends.LoadPhotoFromCache(ExtendedUser.mainUser.photoLink, playerPhoto.renderer))
            PhotoLoader.setPhotoUrl(ExtendedUser.mainUser.photoLink, true, playerPhoto.renderer);
        
        // Флаг игрока
        playerFlag = Instantiate(FlagMover.flagMeshes[(int)Global.firstCountry]) as GameObject;
        playerFlag.transform.parent = dialogObject.transform;
        playerFlag.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        playerFlag.transform.localPosition = new Vector3(-1.5f, dialogHeight / 2f - (photoSize) / 2f - 2.3f, -0.1f);

        
        // Фотография соперника
        opponentPhoto = AnimatedSprite.createTexturedSprite("PlayerPhoto", new Vector2(photoSize * 1f, photoSize * 1f), photoMat, false, new Vector2(0.5f, 0.5f));
        opponentPhoto.transform.parent = dialogObject.transform;
        opponentPhoto.transform.localPosition = new Vector3(1.5f, dialogHeight / 2f - (photoSize) / 2f - 1f, -0.1f);
        if (!LocalFriends.LoadPhotoFromCache(hostPhotoUrl, opponentPhoto.renderer))
            PhotoLoader.setPhotoUrl(hostPhotoUrl, true, opponentPhoto.renderer);

        // Флаг соперника
        opponentFlag = Instantiate(FlagMover.flagMeshes[hostFlag]) as GameObject;
        opponentFlag.transform.parent = dialogObject.transform;
        opponentFlag.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        opponentFlag.transform.localPosition = new Vector3(1.5f, dialogHeight / 2f - (photoSize) / 2f - 2.3f, -0.1f);

        // Vs
        versusLabel = Instantiate(Resources.Load("Prefabs/GameScene/Vs")) as GameObject;
        versusLabel.transform.parent = dialogObject.transform;
        versusLabel.transform.localPosition = new Vector3(0f, dialogHeight / 2f - (photoSize) / 2f - 1.65f, -0.1f);
        versusLabel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        // Footer Linie
        footerLine = AnimatedSprite.createTexturedSprite("Footer", new Vector2(5.6f, 0.05f), Resources.Load("Materials/Other/WhiteLine") as Material, false, new Vector2(0.5f, 0.5f));
        footerLine.transform.parent = dialogObject.transform;
        footerLine.transform.localPosition = new Vector3(0, (dialogHeight / 2f) - photoSize / 2f - 3.0f, -0.1f);

        // Количество энд
        string endCount = string.Empty;
        // Korean puts the number before the label with no space; other languages use the label, a
        // space, then the number.
        if(Localization.currentLanguage == Language.Ko)
            endCount = endsCountOnHost.ToString() + "" + Localization.GetText(LocalizibleStrings.StringEtalon.EndsLabel);
        else
            endCount = Localization.GetText(LocalizibleStrings.StringEtalon.EndsLabel) + " " + endsCountOnHost.ToString();

        endsLabel = TextCamera.createTextObject(endCount, new Vector2(0.0f, 0.0f), 0.13f, Color.white, TextAnchor.MiddleRight, TextAlignment.Center).GetComponent<TextMesh>();
        endsLabel.transform.parent = dialogObject.transform;
        endsLabel.transform.localPosition = new Vector3(2.62f, (dialogHeight / 2f) - photoSize / 2f - 3.5f, -0.1f);

        // Количество стоунов
        stonesLabel = TextCamera.createTextObject(Localization.GetText(LocalizibleStrings.StringEtalon.StonesLabel) + " " + stonesCountOnHost.ToString(), new Vector2(0.0f, 0.0f), 0.13f, Color.white, TextAnchor.MiddleRight, TextAlignment.Center).GetComponent<TextMesh>();
        stonesLabel.transform.parent = dialogObject.transform;
        stonesLabel.transform.localPosition = new Vector3(2.62f, (dialogHeight / 2f) - photoSize / 2f - 4.2f, -0.1f);

        // Japanese labels get a smaller character size than the 0.13 used above.
        if (Localization.currentLanguage == Language.Ja)
        {
            endsLabel.GetComponentInChildren<TextMesh>().characterSize = 0.09f;
            stonesLabel.GetComponentInChildren<TextMesh>().characterSize = 0.09f;
        }
        
        // Таймер
        timeLabel = TextCamera.createTextObject("30", new Vector2(0.0f, 0.0f), 0.26f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
        timeLabel.transform.parent = dialogObject.transform;
        timeLabel.transform.localPosition = new Vector3(-1.41f, (dialogHeight / 2f) - photoSize / 2f - 3.85f, -0.1f);

        // Кнопка подтверждения
        okButton = Instantiate(Resources.Load("Prefabs/InvitePanel/InviteOk")) as GameObject;
        okButton.transform.parent = dialogObject.transform;
        okButton.transform.localPosition = new Vector3((-1.5f), (dialogHeight / 2f) - photoSize / 2f - 0.2f - 5.0f, -0.1f);

        // Кнопка отклонения инвайта
        cancelButton = Instantiate(Resources.Load("Prefabs/InvitePanel/InviteCancel")) as GameObject;
        cancelButton.transform.parent = dialogObject.transform;
        cancelButton.transform.localPosition = new Vector3((1.5f), (dialogHeight / 2f) - photoSize / 2f - 0.2f - 5.0f, -0.1f);

        dialogObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.5f);

        // Online hides the team-choice controls and InQueue hides the opponent search area; Update
        // re-enables the same objects for the same status on timeout.
        if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
        {
            ChooseTeamInterfaceScript.choiseInterface.SetActive(false);
            ChooseTeamInterfaceScript.quickPlayButton.SetActive(false);
            ChooseTeamInterfaceScript.usersButton.SetActive(false);
            ChooseTeamInterfaceScript.stonesSwitch.SetActive(false);
            ChooseTeamInterfaceScript.endsSwitch.SetActive(false);
        }

        if(ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
        {
            ChooseTeamInterfaceScript.findOpponentArea.SetActive(false);
            ChooseTeamInterfaceScript.cancelRandomModeButton.SetActive(false);
        }

        // The countdown is reset last; Update starts decrementing it because isInvitationShowed is
        // now true.
        timeShowingInviteDialog = 30.0f;
    }




    // для игры из сохранения
    public static void CreateInviteDialogForSavedGame(ulong savedGameId)
    {
        // Rebuilds the dialog for resuming a saved network game. The local side is found by
        // comparing the first player's name with PhotonNetwork.playerName, the other side becomes
        // the opponent and gets an invitationDelivered RPC, and the Vs label is replaced by the
        // score. Nothing is shown if the save is not found.
        StonesSaveData.NetworkGameData dataForGame = StonesSaveData.getSavedGame(savedGameId, false);
        string gameScoreString = string.Empty;

        if(dataForGame != null)
        {
            int firstPlayerScore = 0;
            int secondPlayerScore = 0;

            // Totals are summed over the ends, indexed by the first player's end count; e.g. ends
            // 1,0,2 against 0,3,0 give 3 and 3.
            for (int i = 0; i < dataForGame.firstPlayerData.playerScoreInEnds.Count; i++)
            {
                firstPlayerScore += dataForGame.firstPlayerData.playerScoreInEnds[i];
                secondPlayerScore += dataForGame.secondPlayerData.playerScoreInEnds[i];
            }

            // When the names match, the local player is the first player; in both branches the
            // score string is ordered local:opponent.
            if (dataForGame.firstPlayerData.playerName == PhotonNetwork.playerName)
            {
                CreateInviteDialog(dataForGame.secondPlayerData.playerInnerName, dataForGame.secondPlayerData.playerName, dataForGame.secondPlayerData.playerPhotoLink, (int)dataForGame.secondPlayerData.playerCounrty, dataForGame.endCountInGame, dataForGame.stoneCountInGame);
                gameScoreString = firstPlayerScore.ToString() + ":" + secondPlayerScore.ToString();

                for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                {
                    if (PhotonNetwork.otherPlayers[i].name == dataForGame.secondPlayerData.playerName)
                    {
                        // Only the other player whose name matches receives the RPC, carrying the
                        // local player's name.
                        MasterNetwork.photonView.RPC("invitationDelivered", PhotonNetwork.otherPlayers[i], new object[] { PhotonNetwork.playerName });
                    }
                }
                // The flag CreateInviteDialog made from Global.firstCountry is swapped for the
                // country stored for the local side of the save.
                Destroy(playerFlag);
                playerFlag = Instantiate(FlagMover.flagMeshes[(int)dataForGame.firstPlayerData.playerCounrty]) as GameObject;
                playerFlag.transform.parent = dialogObject.transform;
                playerFlag.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
                playerFlag.transform.localPosition = new Vector3(-1.5f, dialogHeight / 2f - (photoSize) / 2f - 2.3f, -0.1f);
            }
            else
            {
                CreateInviteDialog(dataForGame.firstPlayerData.playerInnerName, dataForGame.firstPlayerData.playerName, dataForGame.firstPlayerData.playerPhotoLink, (int)dataForGame.firstPlayerData.playerCounrty, dataForGame.endCountInGame, dataForGame.stoneCountInGame);
                gameScoreString = secondPlayerScore.ToString() + ":" + firstPlayerScore.ToString();

                for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                {
                    if (PhotonNetwork.otherPlayers[i].name == dataForGame.firstPlayerData.playerName)
                    {
                        MasterNetwork.photonView.RPC("invitationDelivered", PhotonNetwork.otherPlayers[i], new object[] { PhotonNetwork.playerName });
                    }
                }
                Destroy(playerFlag);
                playerFlag = Instantiate(FlagMover.flagMeshes[(int)dataForGame.secondPlayerData.playerCounrty]) as GameObject;
                playerFlag.transform.parent = dialogObject.transform;
                playerFlag.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
                playerFlag.transform.localPosition = new Vector3(-1.5f, dialogHeight / 2f - (photoSize) / 2f - 2.3f, -0.1f);

            }

            gameScore = TextCamera.createTextObject(gameScoreString, new Vector2(0.0f, 0.0f), 0.26f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
            gameScore.transform.parent = dialogObject.transform;
            // The score takes the Vs label's place (y = 1.0) before the label is destroyed.
            gameScore.transform.localPosition = versusLabel.transform.localPosition;
            Destroy(versusLabel);

            // Both sides move 0.5 outward, to x = -2.0 and 2.0, leaving room for the score between
            // them.
            playerFlag.transform.localPosition += new Vector3(-0.5f, 0.0f, 0.0f);
            playerPhoto.transform.localPosition += new Vector3(-0.5f, 0.0f, 0.0f);

            opponentFlag.transform.localPosition += new Vector3(0.5f, 0.0f, 0.0f);
            opponentPhoto.transform.localPosition += new Vector3(0.5f, 0.0f, 0.0f);

            // The Ok button gets index 32 and a Continue label in place of its prefab settings.
            okButton.GetComponent<GUIIndexButtonScript>().index = 32;
            okButton.GetComponentInChildren<TextMesh>().text = Localization.GetText(LocalizibleStrings.StringEtalon.ContinueButton);
        }
    }




    /// <summary>
    /// Destroys the dialog with all its children and clears both flags, which stops Update's
    /// countdown.
    /// </summary>
    public static void CloseInviteDialog()
    {
        isInvitationShowed = false;
        isInvitationHidden = false;
        if (dialogObject != null)
        Destroy(dialogObject);
    }

    /// <summary>
    /// Deactivates without destroying; the countdown keeps running because isInvitationHidden is
    /// true. Requires an existing dialogObject.
    /// </summary>
    public static void HideInviteDialog()
    {
        dialogObject.SetActive(false);
        isInvitationShowed = false;
        isInvitationHidden = true;
    }

    /// <summary>
    /// Reactivates a dialog hidden by HideInviteDialog; the countdown continues from where it was.
    /// </summary>
    public static void ShowIviteDialog()
    {
        
        dialogObject.SetActive(true);
        isInvitationShowed = true;
        isInvitationHidden = false;
    }
    

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        // The countdown runs whether the dialog is visible or hidden.
        if (isInvitationShowed || isInvitationHidden)
        {
            if(timeShowingInviteDialog <= 0.0f)
            {
                // Captured before CloseInviteDialog clears the flag, so the time-up box appears
                // only if the dialog was visible when time ran out.
                bool wasInvitationShowed = isInvitationShowed;
                CloseInviteDialog();
                if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
                {
                    ChooseTeamInterfaceScript.choiseInterface.SetActive(true);
                    ChooseTeamInterfaceScript.quickPlayButton.SetActive(true);
                    ChooseTeamInterfaceScript.usersButton.SetActive(true);
                    ChooseTeamInterfaceScript.stonesSwitch.SetActive(true);
                    ChooseTeamInterfaceScript.endsSwitch.SetActive(true);
                }
                if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
                {
                    ChooseTeamInterfaceScript.findOpponentArea.SetActive(true);
                    ChooseTeamInterfaceScript.cancelRandomModeButton.SetActive(true);
                }

                if(ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online && wasInvitationShowed)
                    ConfirmBoxScript.instance.ShowBoxAtScreenCenter(null, Localization.GetText(LocalizibleStrings.StringEtalon.TimeIsUpMessage), 0, ConfirmBoxScript.ButtonSet.Yes);
                else if(ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
                {
                    // In the queue, the inviter is found by name and sent onInvitationReject with
                    // the local name and 0; the stored inviter name is cleared only on a match.
                    for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
                    {
                        if (PhotonNetwork.otherPlayers[i].name == MasterNetwork.nameOfPlayerWhoInviteMe)
                        {
                            MasterNetwork.photonView.RPC("onInvitationReject", PhotonNetwork.otherPlayers[i], new object[] { PhotonNetwork.playerName, 0 });
                            MasterNetwork.nameOfPlayerWhoInviteMe = string.Empty;
                            break;
                        }
                    }
                }
                
            }
            else
            {
                timeShowingInviteDialog -= Time.deltaTime;
                // Shows rounded seconds, e.g. 12.6 left shows 13.
                timeLabel.text = Mathf.Round(timeShowingInviteDialog).ToString();
            }
        }
        // A new banner starts only from Idle, so queued invites show one after another.
        if (inviteMessages.Count > 0 && currentPanelState == PanelState.Idle)
        {
            ShowNextInviteMessage();
        }

        if (invitePanelObject != null)
        {
                if (currentPanelState == PanelState.Appearing)
                {
                    if (animationTimer < animationTime)
                    {
                        // The fraction runs from 0 toward 1 over 0.5 s; e.g. at 0.25 s the banner
                        // is halfway down.
                        invitePanelObject.transform.position = Vector3.Lerp(startPanelPosition, endPanelPosition, animationTimer / animationTime);
                        animationTimer += Time.deltaTime;
                    }
                    else
                    {
                        // Snaps to the exact end, since the last lerp fraction was below 1.
                        invitePanelObject.transform.position = endPanelPosition;

                        currentPanelState = PanelState.Showing;
                        animationTimer = 0.0f;
                    }
                }
                else if (currentPanelState == PanelState.Showing)
                {
                    if (animationTimer < timeDelayBeforeStartHidingPanel)
                    {
                        animationTimer += Time.deltaTime;
                    }
                    else
                    {
                        currentPanelState = PanelState.Disappearing;
                        animationTimer = 0.0f;
                    }
                }
                else if (currentPanelState == PanelState.Disappearing)
                {
                    if (animationTimer < animationTime)
                    {
                        // The same lerp with the endpoints swapped slides the banner back up.
                        invitePanelObject.transform.position = Vector3.Lerp(endPanelPosition, startPanelPosition, animationTimer / animationTime);
                        animationTimer += Time.deltaTime;
                    }
                    else
                    {
                        invitePanelObject.transform.position = startPanelPosition;

                        // Back to Idle lets the next queued invite start on a following frame.
                        currentPanelState = PanelState.Idle;
                        animationTimer = 0.0f;
                    }
                }
        }
        else
        {
            // If the banner object is gone, the state is forced to Idle so a queued invite can
            // rebuild it.
            currentPanelState = PanelState.Idle;
        }
	}
}
