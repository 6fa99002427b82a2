/*
 * Raycasts this object's camera at the first pointer from MouseInput and turns presses and
 * releases into menu actions. A press stores the hit object and runs its press handler. While the
 * pointer is held, the code only tracks dragging and scrolls the statistic scoreboards. A release
 * clicks only when it hits the same object and the pointer never late-moved. Clicks are routed by
 * component first, then by tag, then by prefab name. The settings switchers share
 * lastDelegateButton with the confirm and trial dialogs, which replay that button's click after
 * the user agrees.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

// Диспетчер нажатий: висит на TextCamera рядом с MouseInput, находит объект под пальцем и вызывает его обработчик
// (на нажатие - выбор/прокрутка/перетаскивание, на отпускание над тем же объектом - клик). Кнопка Back - WindowManager.OnBackPressed.
public class OnMouseClick : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it points at the last awakened dispatcher.
	/// </summary>
	public static OnMouseClick instance;
	/// <summary>
	/// Updated on each press and click of a ButtonDelegate. IsBlockedInTrial and
	/// IsNeedConfirmForChange read it to know which button to replay.
	/// </summary>
	public ButtonDelegate lastDelegateButton;

	/// <summary>
	/// Hit at press time; the release compares against it to decide whether this is a click.
	/// </summary>
	private GameObject pressedObject;
	private bool isMousePressed = false;
	private bool isMouseDragged = false;
	/// <summary>
	/// Non-null only between a press on a StatisticScroll object and the next release. While it is
	/// set, Update scrolls this transform.
	/// </summary>
	private Transform statisticScoreboards;
	/// <summary>
	/// Holds the button whose switch waits on the settings confirm dialog, for
	/// SettingsConfirmDelegate to replay.
	/// </summary>
	private ButtonDelegate confirmDelegateButton;
	/// <summary>
	/// Holds the saved game chosen for deletion while the Yes/No dialog is open.
	/// </summary>
	private SavesMenuItemScript deletingSaveItem;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// The back key is checked every frame, whatever the touch state.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			WindowManager.OnBackPressed();
		}

		MouseInput.ClickInfo click = MouseInput.clickInfo[0];
		// isMousePressed turns the per-frame button states into one press and one release. A down
		// reported while already pressed is ignored, and so is an up without a press.
		if (click.isMouseButtonDown && !isMousePressed)
		{
			isMousePressed = true;
			isMouseDragged = false;
			pressedObject = GetObjectUnderPointer(click);
			if (pressedObject != null)
			{
				OnObjectDown(pressedObject);
			}
		}
		else if (click.isMouseButtonUp && isMousePressed)
		{
			isMousePressed = false;
			statisticScoreboards = null;
			GameObject releasedObject = GetObjectUnderPointer(click);
			// A click needs the same collider under the pointer at release and no late move.
			// Sliding off a button, or scrolling a list, cancels it.
			if (releasedObject != null && releasedObject == pressedObject && !isMouseDragged)
			{
				OnObjectClick(releasedObject);
			}
			pressedObject = null;
		}
		else if (isMousePressed)
		{
			// Once set, dragging stays on until the next press.
			isMouseDragged = isMouseDragged || click.isMouseLateMoved;
			if (statisticScoreboards != null) //прокрутка таблиц статистики
			{
				// Projects two screen points one frame-delta apart and takes their world y
				// difference. This turns the finger's pixel movement into world units at any
				// screen size.
				float offset = (camera.ScreenToWorldPoint(new Vector3(0f, click.deltaFrameMousePositionY, 0f)) - camera.ScreenToWorldPoint(Vector3.zero)).y;
				// Allows 1.4 world units per scoreboard after the first. With 5 scoreboards y is
				// clamped to 0..5.6. With none, maxOffset is -1.4 and Mathf.Max pins y at 0.
				float maxOffset = 1.4f * (statisticScoreboards.GetComponent<ScoreBoardHider>().scoreboards.Count - 1);
				statisticScoreboards.localPosition = new Vector3(0f, Mathf.Max(0f, Mathf.Min(maxOffset, statisticScoreboards.localPosition.y + offset)), statisticScoreboards.localPosition.z);
			}
		}
	}

	private GameObject GetObjectUnderPointer(MouseInput.ClickInfo click)
	{
		RaycastHit hit;
		// Uses the nearest collider hit along the ray through the current pointer position; no hit
		// returns null.
		if (Physics.Raycast(camera.ScreenPointToRay(new Vector3(click.curentMousePositionX, click.curentMousePositionY, 0f)), out hit))
		{
			return hit.collider.gameObject;
		}
		return null;
	}

	private void OnObjectDown(GameObject hitObject)
	{
		// A ButtonDelegate wins over a SliderProcessor, and both win over the tag. An object
		// carrying either component never reaches the tag switch.
		ButtonDelegate buttonDelegate = hitObject.GetComponent<ButtonDelegate>();
		SliderProcessor slider = hitObject.GetComponent<SliderProcessor>();
		if (buttonDelegate != null)
		{
			lastDelegateButton = buttonDelegate;
			buttonDelegate.processSelect();
		}
		else if (slider != null)
		{
			slider.onClick();
		}
		else switch (hitObject.tag)
		{
		case "Flag":
			hitObject.GetComponent<FlagMover>().onClick();
			break;
		case "SecondFlagCollider":
			hitObject.GetComponent<SecondFlagCollider>().linkToScript.onClick();
			break;
		case "HelpMenuScroll":
			HelpSlider.OnMouseClick();
			break;
		case "StatisticScroll":
			// Only stores the list's moving transform; the scrolling itself happens in Update
			// while the pointer is held.
			statisticScoreboards = hitObject.GetComponentInChildren<ScoreBoardHider>().transform;
			break;
		case "ListItem":
			hitObject.GetComponent<BaseMenuItemScript>().itemRubricScript.onClick();
			break;
		case "SecondCameraField":
			SecondCameraScript.onSecondCameraFieldDown();
			break;
		}
	}

	private void OnObjectClick(GameObject hitObject)
	{
		// Clicks are routed in this order: ButtonDelegate, index button, tag, then prefab name for
		// any other tag.
		ButtonDelegate buttonDelegate = hitObject.GetComponent<ButtonDelegate>();
		GUIIndexButtonScript indexButton = hitObject.GetComponent<GUIIndexButtonScript>();
		if (buttonDelegate != null)
		{
			lastDelegateButton = buttonDelegate;
			buttonDelegate.processClick();
		}
		else if (indexButton != null)
		{
			OnIndexButtonClick(indexButton);
		}
		else switch (hitObject.tag)
		{
		case "ListItem":
			hitObject.GetComponent<BaseMenuItemScript>().onClick();
			break;
		case "SecondCameraField":
			SecondCameraScript.onSecondCameraFieldClick();
			break;
		case "CameraClose":
			SecondCameraScript.instance.ChangeSize();
			break;
		case "FacebookBtn":
			FBlogoutDialog.CreateLogoutDialog();
			break;
		case "SubscriptionInfoBtn":
			SubscriptionInfoDialog.CreateSubscriptionInfoDialog();
			break;
		default:
			OnPrefabButtonClick(hitObject);
			break;
		}
	}

	// кнопки с GUIIndexButtonScript: пункты главного меню, меню/назад, рубрики списка друзей, приглашение, кнопки окон
	private void OnIndexButtonClick(GUIIndexButtonScript button)
	{
		int index = button.index;
		// Plays the click sound for every index button before the index is routed.
		SoundManager.GetInstance().PlaySound("Sounds/click", AudioSourceType.Sound, false);

		// The RubricScript check comes before the index tests, so a rubric's index goes to its
		// list and is never read as a menu index.
		if (button.GetComponent<RubricScript>() != null)
		{
			button.GetComponent<RubricScript>().parentScrollListScript.onRubricClick(index);
		}
		else if (index == 0)
		{
			// Index 0 leads back to the main menu from the statistic and help menus; anywhere else
			// it opens the game menu.
			if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.StatisticMenu || InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.HelpMenu)
			{
				InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.MainMenu);
			}
			else
			{
				GameInterfaceScript.onMenuButtonClick();
			}
		}
		else if (index == 15) //кнопка меню в режиме списка друзей - "Назад"
		{
			ChooseTeamInterfaceScript.hideUserList();
		}
		else if (index == 30 || index == 32) //InviteOk (32 - приглашение в сохраненную игру)
		{
			AcceptInvitation(index == 32);
		}
		else if (index == 31) //InviteCancel
		{
			WindowManager.OnBackPressed();
		}
		else if (index == WindowManager.ButtonOKConfirmBox || index == WindowManager.ButtonLogout)
		{
			// The dialog button indexes map onto the three PressedButton values for whichever
			// window WindowManager has open.
			WindowManager.CallDelegateForCurrentWindow(WindowManager.PressedButton.ButtonOk);
		}
		else if (index == WindowManager.ButtonCancelConfirmBox || index == WindowManager.ButtonCancelLogout)
		{
			WindowManager.CallDelegateForCurrentWindow(WindowManager.PressedButton.ButtonCancel);
		}
		else if (index == WindowManager.ButtonRestorePurchase)
		{
			WindowManager.CallDelegateForCurrentWindow(WindowManager.PressedButton.ButtonAdditional);
		}
		else
		{
			// Any index not matched above goes to InterfaceScript.
			InterfaceScript.instance.UpdateButtonPress(index);
		}
	}

	// кнопки-префабы без индекса узнаем по имени
	private void OnPrefabButtonClick(GameObject hitObject)
	{
		// Instances carry the "(Clone)" suffix; stripping it lets them match their prefab names. A
		// name not listed below does nothing.
		string buttonName = hitObject.name.Replace("(Clone)", string.Empty);
		switch (buttonName)
		{
		case "StartButton":
			// Without single-player access, the buy dialog opens instead of the game.
			if (Global.IsCanPlaySinglePlayer())
			{
				ChooseTeamInterfaceScript.onClickStart();
			}
			else
			{
				ConfirmBoxScript.ShowDialogBoxWithHeader(GameManagerScript.NeedBuyGameDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.BuyFullGameMessage), ConfirmBoxScript.WindowButtonsType.FreeIsOver);
			}
			break;
		case "StartTournamentButton":
			TournamentManager.instance.StartPlayCurrentLevel();
			break;
		case "ShowExampleButton":
			Global.gameMode = GameMode.Single;
			Global.playTournament = false;
			Global.gameAction = LoadGameAction.ShowDemo;
			Application.LoadLevel(Global.GameScene);
			break;
		case "BackButton":
		case "CancelRandom":
			WindowManager.OnBackPressed();
			break;
		case "LeftArrow":
		case "RightArrow":
			FlagMover flagMover = hitObject.transform.parent.GetComponent<FlagMover>();
			// Arrow taps are ignored while the flags are still moving to a rest position, so quick
			// taps don't stack moves.
			if (flagMover.isNeedMoveToFreezePos == false)
			{
				flagMover.deltaClickOffset = 0f;
				flagMover.directionMove = (buttonName == "LeftArrow") ? 1f : -1f; //флаги едут вправо - предыдущая страна
				// A move length of one flag spacing shifts the row by exactly one country.
				flagMover.moveLength = FlagMover.distanceBetweenFlag;
				flagMover.isNeedMoveToFreezePos = true;
			}
			break;
		case "QuickMatchButton":
			// Marks this player as queued before sending the invitation.
			ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.OnlinePlayerStatus.InQueue, ChooseTeamInterfaceScript.setNetworkConnectionState);
			MasterNetwork.invitePlayerForGame();
			break;
		case "ChoiseOpponentButton":
			ChooseTeamInterfaceScript.showUsersList();
			break;
		case "InvitePanelButton":
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.ChooseTeamNetworkMenu);
			break;
		case "InviteButton":
			// The invite button sits two levels below its rubric.
			OnListInviteClick(hitObject.transform.parent.parent.GetComponent<RubricScript>());
			break;
		case "DeleteGameButton":
			RubricScript savesRubric = hitObject.transform.parent.parent.GetComponent<RubricScript>();
			// Stored before the dialog opens, because DeleteSavedGameDelegate reads it when the
			// answer comes.
			deletingSaveItem = (SavesMenuItemScript)savesRubric.itemsScripts[savesRubric.expandedIndex];
			ConfirmBoxScript.instance.ShowBoxAtScreenCenter(DeleteSavedGameDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.DeleteGameConfirm), 0, ConfirmBoxScript.ButtonSet.YesNo);
			break;
		case "InviteFriends":
			ConfirmBoxScript.instance.ShowBoxAtScreenCenter(ScrollList.ConfirmNoFriendsWithAppDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.NoFriendsWithApp), 0, ConfirmBoxScript.ButtonSet.YesNo);
			break;
		}
	}

	// кнопка Play/Invite раскрытого пункта списка: онлайн - приглашение через Photon, иначе push
	private void OnListInviteClick(RubricScript rubric)
	{
		// Acts on the rubric's expanded item. In rubric 2 its itemIndex indexes the saved network
		// games; in other rubrics it indexes itemsData.
		BaseMenuItemScript item = rubric.itemsScripts[rubric.expandedIndex];
		if (rubric.rubricIndex == 2)
		{
			StonesSaveData.NetworkGameData savedGame = StonesSaveData.savedNetworkGames.savedGames[item.itemIndex];
			if (((SavesMenuItemScript)item).getPlayerStatusForSavedGame() == ExtendedUser.OnlinePlayerStatus.Online)
			{
				// The opponent is whichever of the saved game's two players is not this one.
				MasterNetwork.invitePlayerForGame(savedGame.firstPlayerData.playerName == PhotonNetwork.playerName ? savedGame.secondPlayerData.playerName : savedGame.firstPlayerData.playerName, savedGame.uniqueGameId);
			}
			else
			{
				NetworkLayer.instance.StartCoroutine(StonesSaveData.sendPushInviteAboutPlayingSavedGame(item.itemIndex));
			}
		}
		else
		{
			ExtendedUser.ExtendedUserData friend = rubric.itemsData[item.itemIndex];
			if (friend.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
			{
				MasterNetwork.invitePlayerForGame(friend.idInServer);
			}
			else
			{
				// The iOS payload is JSON carrying a localization key plus this user's name and
				// id. Android gets the same data as an XML-serialized AndroidPushType.
				string iOsMessage = "{\"aps\":{\"alert\":{ \"loc-key\" : \"push_invite\", \"loc-args\" : [ \"" + ExtendedUser.mainUser.userName + "\"] } , \"badge\":0 , \"sound\": \"default\" } , \"type\": \"0\" , \"inviter\":\"" + ExtendedUser.mainUser.idInServer + "\" }";
				AndroidPushReceiver.AndroidPushType pushMessageForSend = new AndroidPushReceiver.AndroidPushType();
				pushMessageForSend.pushType = "GameInvite";
				pushMessageForSend.playerId = ExtendedUser.mainUser.idInServer;
				pushMessageForSend.playerName = ExtendedUser.mainUser.userName;
				TextWriter pushStream = new StringWriter();
				new XmlSerializer(typeof(AndroidPushReceiver.AndroidPushType)).Serialize(pushStream, pushMessageForSend);
				NetworkLayer.instance.StartCoroutine(PushComponent.SendPushMessageEnumerator(friend.idInServer, iOsMessage, PushComponent.androidMessage, ExtendedUser.mainUser.userName, pushStream.ToString()));
			}
		}
		// Both branches mark the item as invited and start its resend delay.
		item.isInviteForPlayerSended = true;
		item.timeDelayBeforeCanSendInvite = BaseMenuItemScript.maxDeleyBeforeSendCanInvite;
	}

	// согласие на приглашение: ответ пригласившему через PhotonView MasterNetwork
	private void AcceptInvitation(bool isSavedGame)
	{
		InvitePanel.CloseInviteDialog();
		MasterNetwork.isThisPlayerAcceptInviteFromHostAndWaitResponse = true;
		// The accept flag and a response time of 20 are set before any answer RPC goes out.
		MasterNetwork.responseTimeForAcceptInviteOnHostSide = 20f;
		WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.CreatingGameLabel), true);
		ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.OnlinePlayerStatus.InGame, ChooseTeamInterfaceScript.setNetworkConnectionState);

		if (isSavedGame)
		{
			// A saved-game accept answers only the inviter and passes gameIdForRestore. The
			// coroutine then syncs that saved game with the server.
			MasterNetwork.photonView.RPC("onInvitationAboutSavedGameCofirm", MasterNetwork.inviterPlayer, PhotonNetwork.playerName, MasterNetwork.inviterPlayer.name, StonesSaveData.gameIdForRestore.ToString());
			NetworkLayer.instance.StartCoroutine(StonesSaveData.synchronizeAbortedGameWithServer(StonesSaveData.gameIdForRestore));	// сохраненная партия: игра восстанавливается из сохранения
		}
		else if (InterfaceScript.isPushInviteRcieved)
		{
			// A push-invite accept is sent to PhotonTargets.Others rather than the inviter alone,
			// with the inviter's name as an argument.
			MasterNetwork.photonView.RPC("onInvitationOverPushConfirm", PhotonTargets.Others, PhotonNetwork.playerName, MasterNetwork.inviterPlayer.name, ExtendedUser.mainUser.userName, ExtendedUser.mainUser.photoLink, System.DateTime.Now.ToString(), (int)Global.teamsSexType[0]);
		}
		else
		{
			MasterNetwork.photonView.RPC("onInvitationConfirm", MasterNetwork.inviterPlayer, PhotonNetwork.playerName, ExtendedUser.mainUser.userName, ExtendedUser.mainUser.photoLink, System.DateTime.Now.ToString(), (int)Global.teamsSexType[0]);
		}
	}

	/// <summary>
	/// Yes deletes the save chosen in OnPrefabButtonClick; any answer clears the choice.
	/// </summary>
	private void DeleteSavedGameDelegate(WindowManager.PressedButton pressedButton)
	{
		if (pressedButton == WindowManager.PressedButton.ButtonOk)
		{
			deletingSaveItem.DeleteSavedGame();
		}
		deletingSaveItem = null;
	}

	// выход из сетевой игры по кнопке Back: спрашиваем, сохранить ли партию
	public static void confirmExitFromGameDelegate(WindowManager.PressedButton pressedButton)
	{
		// Only OK leads on to the save question; any other answer closes the flow here.
		if (pressedButton == WindowManager.PressedButton.ButtonOk)
		{
			ConfirmBoxScript.instance.ShowBoxAtScreenCenter(saveAbortedGameDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.SaveGameConfirm), 0, ConfirmBoxScript.ButtonSet.YesNo);
		}
	}

	// да - сохраняем партию на сервере (сопернику onOtherPlayerLeaveButSaveGame), нет - отказ от сохранения (сопернику reciveLeaveMessage)
	public static void saveAbortedGameDelegate(WindowManager.PressedButton pressedButton)
	{
		// Acts on the network game recorded as lastGameId.
		StonesSaveData.NetworkGameData networkGameData = StonesSaveData.getSavedGame(StonesSaveData.savedNetworkGames.lastGameId, false);
		// Decides whether the first-player or second-player state codes go to the server.
		bool isFirstPlayer = networkGameData.firstPlayerData.playerName == PhotonNetwork.player.name;
		bool isInGame = InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.InGame;

		if (pressedButton == WindowManager.PressedButton.ButtonOk)
		{
			// The other player gets an RPC only while the menu state is InGame; the server update
			// below runs either way.
			if (isInGame)
			{
				MasterNetwork.photonView.RPC("onOtherPlayerLeaveButSaveGame", MasterNetwork.otherPlayer);
			}
			NetworkLayer.instance.StartCoroutine(StonesSaveData.saveGameToServer(networkGameData.uniqueGameId, isInGame,
				isFirstPlayer ? StonesSaveData.GameStateOnServer.FirstPlayerSaveGame : StonesSaveData.GameStateOnServer.SecondPlayerSaveGame, networkGameData.stampIndex));
		}
		else
		{
			if (isInGame)
			{
				MasterNetwork.photonView.RPC("reciveLeaveMessage", MasterNetwork.otherPlayer, PhotonNetwork.playerName);
			}
			NetworkLayer.instance.StartCoroutine(StonesSaveData.updateGameStampIndexOnServer(networkGameData.uniqueGameId,
				isFirstPlayer ? StonesSaveData.GameStateOnServer.FirstPlayerDeclineSaveGame : StonesSaveData.GameStateOnServer.SecondPlayerDeclineSaveGame, networkGameData.stampIndex, isInGame));
			// A declined save is also removed from the local saved games.
			StonesSaveData.deleteSavedNetworkGame(networkGameData.uniqueGameId);
		}

		// Either answer clears the aborted flag and lastGameId and writes the data file.
		StonesSaveData.savedNetworkGames.isLastNetworkGameAborted = false;
		StonesSaveData.savedNetworkGames.lastGameId = 0;
		StonesSaveData.saveDataFile();
	}

	#region switchers (ButtonDelegate.callBack of the switch blocks)
	/// <summary>
	/// Switchers return false to reject a switch. The dialog they opened later replays the click
	/// through processClick.
	/// </summary>
	public bool settingsMenu_colorSwitcher(int buttonIndex)
	{
		if (IsNeedConfirmForChange(buttonIndex))
			return false;
		Global.firstColor = (StoneColor)buttonIndex;
		Global.SetRandomSecondColor();
		return true;
	}

	public bool settingsMenu_endSwitcher(int buttonIndex)
	{
		if (IsBlockedInTrial(buttonIndex) || IsNeedConfirmForChange(buttonIndex))
			return false;
		// Maps index 0..3 to 4, 6, 8 or 10 ends; indexes outside the range clamp, so 7 gives 10.
		Global.endCount = new int[] { 4, 6, 8, 10 }[Mathf.Clamp(buttonIndex, 0, 3)];
		return true;
	}

	public bool settingsMenu_stoneCountSwitcher(int buttonIndex)
	{
		if (IsBlockedInTrial(buttonIndex) || IsNeedConfirmForChange(buttonIndex))
			return false;
		// Maps index 0..2 to 4, 6 or 8 stones; out-of-range indexes clamp to the nearest end.
		Global.stoneCount = new int[] { 4, 6, 8 }[Mathf.Clamp(buttonIndex, 0, 2)];
		return true;
	}

	public bool settingsMenu_difficultSwitcher(int buttonIndex)
	{
		if (IsNeedConfirmForChange(buttonIndex))
			return false;
		Global.difficultyLevel = (DifficultyLevel)buttonIndex;
		return true;
	}

	public bool gameScene_gameTypeSwithcer(int buttonIndex) //0 - с компьютером, 1 - вдвоем, 2 - турнир
	{
		// Index 2 means tournament, index 1 a two-player game; tournament play hides the opponent
		// choice.
		Global.playTournament = buttonIndex == 2;
		Global.gameMode = (buttonIndex == 1) ? GameMode.Double : GameMode.Single;
		ChooseTeamInterfaceScript.instance.SetVisibleOponent(!Global.playTournament);
		return true;
	}

	public bool gameScene_sexSwithcer(int buttonIndex) //0 - женщины, 1 - мужчины
	{
		Global.teamsSexType[0] = (buttonIndex == 1) ? TeamSexType.Male : TeamSexType.Female;
		// Both teams always get the same sex.
		Global.teamsSexType[1] = Global.teamsSexType[0];
		ChooseTeamInterfaceScript.instance.UpdateTeamSex(Global.teamsSexType[0]);
		return true;
	}

	// в пробной версии больше 4 концов/камней - только после покупки (или просмотра ролика), как в SettingsMenu
	private bool IsBlockedInTrial(int buttonIndex)
	{
		// Only indexes above 0 are blocked, so the first option stays selectable in the trial.
		if (buttonIndex > 0 && !Global.isFullGame && AdProcessor.is_blocked)
		{
			// Copied to a local so the callback replays this button even if lastDelegateButton
			// changes before the dialog closes.
			ButtonDelegate blockedButton = lastDelegateButton;
			ConfirmBoxScript.ShowBuyFullGameToUnblock(delegate()
			{
				// The callback rechecks the block, so the click is replayed only if the game was
				// actually unlocked.
				if (!AdProcessor.is_blocked)
				{
					blockedButton.processClick();
				}
			});
			return true;
		}
		return false;
	}

	// при наличии сохраненной игры смена настроек удаляет ее - спрашиваем
	private bool IsNeedConfirmForChange(int buttonIndex)
	{
		if (Global.ExistSave())
		{
			confirmDelegateButton = lastDelegateButton;
			// buttonIndex is passed to the dialog along with the Yes/No buttons.
			ConfirmBoxScript.instance.ShowBoxAtScreenCenter(new WindowManager.callBackDelegate(SettingsConfirmDelegate),
				Localization.GetInstance().GetText("SettingMenu_ConfirmForChange"), buttonIndex, ConfirmBoxScript.ButtonSet.YesNo);
			return true;
		}
		return false;
	}

	private void SettingsConfirmDelegate(WindowManager.PressedButton pressedButton)
	{
		if (pressedButton == WindowManager.PressedButton.ButtonOk)
		{
			// The save is deleted first, so the replayed click finds no save and the switch goes
			// through.
			Global.DeleteSave();
			if (confirmDelegateButton != null)
			{
				confirmDelegateButton.processClick();
			}
		}
		// Cleared on any answer, so a later dialog can't replay a stale button.
		confirmDelegateButton = null;
	}
	#endregion
}
