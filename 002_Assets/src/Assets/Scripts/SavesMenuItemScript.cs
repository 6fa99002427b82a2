/*
 * Builds and animates one row in a list of saved network games, showing the opponent's name, the
 * save date, two flags, an online light and a footer line. createItem instantiates these pieces
 * and stacks rows 0.7 apart. expandItem fills the rubric's shared score, photo and button objects
 * and starts the Expanding state, and UpdateAnimation then follows the rubric's state and timer
 * through expand and collapse. Colours pass through the static scratch tempColor, and statuses sit
 * in the static itemsStatuses list indexed by itemIndex. DeleteSavedGame posts a decline, and
 * OnGameStatePosted removes the row on success.
 */
using UnityEngine;
using static LocalizibleStrings;
using System;
using System.Globalization;
using System.Collections.Generic;

public class SavesMenuItemScript : BaseMenuItemScript 
	{
	private TextMesh playerNameMesh;
	private TextMesh gameDateMesh;

	/// <summary>
	/// True when the saved game's turnPlayerNameAfterLoad equals the local user's server id. It
	/// picks the offline light colour and, in async mode, whether the invite button is shown.
	/// </summary>
	public bool isThisPlayerTurn = false;
	public GameObject onlineLight;
	
	private GameObject firstPlayerFlag;
	private GameObject secondPlayerFlag;
	
	private GameObject footerLine;
	/// <summary>
	/// Loaded from Resources on the first createItem call, then shared by the footer line of every
	/// row.
	/// </summary>
	public static Material greyLineMaterial = null;
	
	/// <summary>
	/// Online status per row, kept parallel to itemIndex: createItem appends Offline,
	/// DeleteSavedGame removes the entry at its index, and getPlayerStatusForSavedGame reads it.
	/// </summary>
	public static List<ExtendedUser.OnlinePlayerStatus> itemsStatuses = new List<ExtendedUser.OnlinePlayerStatus>();
	
	private BoxCollider itemCollider;

	/// <summary>
	/// Scratch colour shared by all rows: each step overwrites it before assigning it to a
	/// material, so its value means nothing between calls. Color is a struct, so later edits don't
	/// reach materials already assigned.
	/// </summary>
	private static Color tempColor = new Color(1, 1, 1, 0);
	private ExtendedUser.OnlinePlayerStatus currentItemStatus;
	
	/// <summary>
	/// Scratch start and end points for the Lerp calls in UpdateAnimation, set field by field
	/// before each use.
	/// </summary>
	private static Vector3 oldPosItem;
	private static Vector3 newPosItem;

	// Create new SavesMenuItemScript in scene - with all sub-itms and link to elements
	public static SavesMenuItemScript createItem(RubricScript rubricScript, int friendIndex, Transform listItemTransform)
		{
		// get Data for this item
		StonesSaveData.NetworkGameData sData = StonesSaveData.savedNetworkGames.savedGames[friendIndex];
		
		// Flags start fully transparent and fade in only during the AppearingItem state.
		tempColor.a = 0;
		
		// create MAIN item for this visual list-item
		GameObject mainItem = new GameObject("Item" + friendIndex.ToString());
		SavesMenuItemScript ItemScript = mainItem.AddComponent<SavesMenuItemScript>();

		// init all my data in this new sprite
		ItemScript.mainItemObject = mainItem;
		ItemScript.mainObjTransform = mainItem.transform;
		ItemScript.itemRubricScript = rubricScript;
		ItemScript.itemIndex = friendIndex;
		ItemScript.isVisible = true;
		
		// check - what turn is it?
		ItemScript.isThisPlayerTurn = StonesSaveData.savedNetworkGames.savedGames[ItemScript.itemIndex].turnPlayerNameAfterLoad == ExtendedUser.mainUser.idInServer;
		
		string reformatedGameDate = string.Empty;
		
		// automate delete-game-for-both-players button init
		if(ItemScript.itemRubricScript.buttonDeleteGame == null)
			{
			// define and init button
			ItemScript.itemRubricScript.buttonDeleteGame = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ScrollList/DeleteGameButton")) as GameObject;
			// The delete button is created once per rubric and reused by every row; expandItem
			// moves it under whichever row is expanded.
			ItemScript.itemRubricScript.buttonDeleteGame.transform.parent = ItemScript.itemRubricScript.listItems.transform;
			ItemScript.itemRubricScript.buttonDeleteGame.transform.localPosition += new Vector3(0, 0, 0.1f);
			
			ItemScript.itemRubricScript.shareRenderers.Add( ItemScript.itemRubricScript.buttonDeleteGame.renderer);
			// GetComponentsInChildren lists the object's own renderer first, so index 1 is the
			// next renderer in the prefab. Both go into shareRenderers so the expand and collapse
			// fades reach them.
			ItemScript.itemRubricScript.shareRenderers.Add( ItemScript.itemRubricScript.buttonDeleteGame.GetComponentsInChildren<Renderer>()[1]);
			}
		
		// The system language only picks which culture supplies the short-date pattern; any
		// language not listed falls back to en-US.
		BaseFunctions.SystemLanguages currentLanguage = BaseFunctions.GetSystemLanguage();
		
		DateTimeFormatInfo dateTimeFormatInfoProvider;
		
		#region Map for DateTime formatter
		if(currentLanguage == BaseFunctions.SystemLanguages.Russian)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("ru-RU").DateTimeFormat;
			}
		else if(currentLanguage == BaseFunctions.SystemLanguages.French)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("fr-FR").DateTimeFormat;
			}
		else if(currentLanguage == BaseFunctions.SystemLanguages.Spanish)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("es-ES").DateTimeFormat;
			}
		else if(currentLanguage == BaseFunctions.SystemLanguages.Italian)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("it-IT").DateTimeFormat;
			}
		else if(currentLanguage == BaseFunctions.SystemLanguages.German)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("de-DE").DateTimeFormat;
			}
		else if(currentLanguage == BaseFunctions.SystemLanguages.PortugalBrasil)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("pt-BR").DateTimeFormat;
			}
		else if(currentLanguage == BaseFunctions.SystemLanguages.Korean)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("ko-KR").DateTimeFormat;
			}
		else if(currentLanguage == BaseFunctions.SystemLanguages.Japan)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("ja-JP").DateTimeFormat;
			}
		else if(currentLanguage == BaseFunctions.SystemLanguages.Chinese)
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("zh-TW").DateTimeFormat;
			}
		else
			{
			dateTimeFormatInfoProvider = CultureInfo.CreateSpecificCulture("en-US").DateTimeFormat;
			}
		#endregion
		
		// playerNameMesh, friend name (1st row)
		ItemScript.playerNameMesh = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ScrollList/PlayerName")) as GameObject).GetComponent<TextMesh>();
		
		// The name shown is the other player's: the second player's inner name when the local
		// Photon player is the first player, otherwise the first player's.
		if(StonesSaveData.savedNetworkGames.savedGames[friendIndex].firstPlayerData.playerName == PhotonNetwork.player.name)
			{
			ItemScript.playerNameMesh.text = StonesSaveData.savedNetworkGames.savedGames[friendIndex].secondPlayerData.playerInnerName;
			
			// Only the pattern comes from the chosen culture; separators and names come from
			// DateTimeFormatInfo.CurrentInfo. A pattern such as dd.MM.yyyy prints its dots
			// literally, while a / in a pattern prints the current culture's separator.
			reformatedGameDate = StonesSaveData.savedNetworkGames.savedGames[friendIndex].firstPlayerData.savingDate.ToString(dateTimeFormatInfoProvider.ShortDatePattern, DateTimeFormatInfo.CurrentInfo);
			}
		else
			{
			ItemScript.playerNameMesh.text = StonesSaveData.savedNetworkGames.savedGames[friendIndex].firstPlayerData.playerInnerName;
			
			reformatedGameDate = StonesSaveData.savedNetworkGames.savedGames[friendIndex].firstPlayerData.savingDate.ToString(dateTimeFormatInfoProvider.ShortDatePattern, DateTimeFormatInfo.CurrentInfo);
			
			}
		
		ItemScript.playerNameMesh.transform.parent = mainItem.transform;
		ItemScript.playerNameMesh.transform.localPosition = new Vector3(-2.25f, 0, 0);
		
		// gameDateMesh, saving date of the game
		
		ItemScript.gameDateMesh = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ScrollList/PlayerName")) as GameObject).GetComponent<TextMesh>();
		ItemScript.gameDateMesh.text = reformatedGameDate;
		ItemScript.gameDateMesh.transform.parent = mainItem.transform;
		ItemScript.gameDateMesh.transform.localPosition = new Vector3(0.2f, 0, 0);
		
		// first player flag
		ItemScript.firstPlayerFlag = UnityEngine.Object.Instantiate(FlagMover.flagMeshes[(byte)sData.firstPlayerData.playerCounrty]) as GameObject;
		// Flag meshes are picked by casting the player's country to a byte index into
		// FlagMover.flagMeshes; the second flag sits 0.45 below the first.
		ItemScript.firstPlayerFlag.transform.parent = mainItem.transform;
		ItemScript.firstPlayerFlag.transform.localPosition = new Vector3(-1f, 0, -0.1f);
		ItemScript.firstPlayerFlag.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		
		// first player flag alpha channel switching - need for animation
		ItemScript.firstPlayerFlag.renderer.material.color = SavesMenuItemScript.tempColor;
		
		// second player flag
		ItemScript.secondPlayerFlag = UnityEngine.Object.Instantiate(FlagMover.flagMeshes[(byte)sData.secondPlayerData.playerCounrty]) as GameObject;
		ItemScript.secondPlayerFlag.transform.parent = mainItem.transform;
		ItemScript.secondPlayerFlag.transform.localPosition = new Vector3(-1f, -0.45f, -0.1f);
		ItemScript.secondPlayerFlag.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		
		// second player flag alpha channel switching - need for animation
		ItemScript.secondPlayerFlag.renderer.material.color = SavesMenuItemScript.tempColor;
		
		// online light
		ItemScript.onlineLight = AnimatedSprite.createTexturedSprite("Light", new Vector2(0.262f, 0.36f), ScrollList.offlineStatusMaterial, false, new Vector2(0.5f, 0.5f));
		// The light starts with the offline material. RefresOnlineStatus later swaps its material
		// and scale by status, and the Offline entry appended below keeps it offline until that
		// entry changes.
		ItemScript.onlineLight.transform.localScale = new Vector3(1, 1, 1);
		ItemScript.onlineLight.transform.parent = mainItem.transform;
		ItemScript.onlineLight.transform.localPosition = new Vector3(2, 0, -0.1f);
		
		// define my online-light-status
		SavesMenuItemScript.itemsStatuses.Add(ExtendedUser.OnlinePlayerStatus.Offline);
		
		// create grey line
		
		if(greyLineMaterial == null)
			{
			greyLineMaterial = Resources.Load("Materials/Other/GreyLine") as Material;
			}
		
		// The footer spans the list width minus 0.2 and rests 0.35 below the row centre; expanding
		// slides it down to -2.35.
		ItemScript.footerLine = AnimatedSprite.createTexturedSprite("Footer", new Vector2(ScrollList.listWidth - 0.2f, 0.04f), SavesMenuItemScript.greyLineMaterial, false, new Vector2(0.5f, 0.5f));
		ItemScript.footerLine.transform.parent = mainItem.transform;
		ItemScript.footerLine.transform.localPosition = new Vector3(0f, -0.35f, 0f);
		
		// The footer gets a fixed grey at full alpha. AppearingAllItems reuses the same RGB with a
		// fading alpha.
		SavesMenuItemScript.tempColor.r = 0.53333336f;
		SavesMenuItemScript.tempColor.g = 0.5294118f;
		SavesMenuItemScript.tempColor.b = 0.5921569f;
		SavesMenuItemScript.tempColor.a = 1f;
		
		ItemScript.footerLine.renderer.material.color = SavesMenuItemScript.tempColor;
		ItemScript.itemCollider = mainItem.AddComponent<BoxCollider>();
		// The collider covers the full list width and one row height of 0.7, the same as the row
		// spacing.
		ItemScript.itemCollider.size = new Vector3(ScrollList.listWidth, 0.7f, 0);
		mainItem.tag = "ListItem";
		
		ItemScript.mainItemObject.transform.parent = listItemTransform;
		// Rows stack downward 0.7 apart from -0.6: row 0 at -0.6, row 3 at -0.6 - 2.1 = -2.7.
		// OnGameStatePosted and the animations use the same formula.
		ItemScript.mainItemObject.transform.localPosition = new Vector3(0, -0.6f - friendIndex * 0.7f, 0);
		
		return ItemScript;
		}
	
	public void DeleteSavedGame()
		{
		// The wait box stays up until OnGameStatePosted hides it when the server call returns.
		WaitBox.showWaitBox(Localization.GetText(StringEtalon.DeletingInProgress), true);
		
		// The decline state sent depends on whether the local Photon player is the saved game's
		// first player. In both cases the stamp sent is the stored stampIndex plus one.
		if(StonesSaveData.savedNetworkGames.savedGames[itemIndex].firstPlayerData.playerName == PhotonNetwork.playerName)
			{
			// if pressed first player name, send MSG-FIRST-LEAVE type on server
			NetworkLayer.instance.StartCoroutine( CurlingServerFunctions.SendSessionInfo(StonesSaveData.savedNetworkGames.savedGames[itemIndex].uniqueGameId, (byte)StonesSaveData.GameStateOnServer.FirstPlayerDeclineSaveGame, StonesSaveData.savedNetworkGames.savedGames[itemIndex].stampIndex + 1, OnGameStatePosted));
			}
		else
			{
			// if pressed second player name, send MSG-SECOND-LEAVE type on server
			NetworkLayer.instance.StartCoroutine( CurlingServerFunctions.SendSessionInfo(StonesSaveData.savedNetworkGames.savedGames[itemIndex].uniqueGameId, (byte)StonesSaveData.GameStateOnServer.SecondPlayerDeclineSaveGame, StonesSaveData.savedNetworkGames.savedGames[itemIndex].stampIndex + 1, OnGameStatePosted));
			}
		
		// remove status for this removing item
		itemsStatuses.RemoveAt(itemIndex);
		}
	
	public void OnGameStatePosted(CurlingServerFunctions.TransactionResult result)
		{
		// The wait box is hidden for any result. On anything but TransactionSuccess, the row and
		// its local save are left as they are.
		WaitBox.hideWaitBox();
		
		if(result == CurlingServerFunctions.TransactionResult.TransactionSuccess)
			{
			// On-active expanded index - start item-hiding process
			Global.Log("State posted. Delegate called.");
			// Clearing expandedIndex leaves no row marked as expanded.
			itemRubricScript.expandedIndex = -1;
			
			// reset alpha for buttons
			for(int i=0;i<itemRubricScript.shareRenderers.Count;i++)
				{
				// Every shared renderer is made fully transparent, because the row they were
				// showing details for is going away.
				itemRubricScript.shareRenderers[i].material.color = new Color(1, 1, 1, 0);
				}
			
			// remove item from list
			itemRubricScript.itemsScripts.RemoveAt(itemIndex);
			
			// recalculate indexes and matrix for all visible items
			for(int i=0;i<itemRubricScript.itemsScripts.Count;i++)
				{
				// Remaining rows are renumbered 0..n-1 and moved to their new slot. After deleting
				// index 1, the old index 3 becomes 2 at y = -0.6 - 1.4 = -2.0.
				itemRubricScript.itemsScripts[i].itemIndex = i;
				itemRubricScript.itemsScripts[i].mainObjTransform.localPosition = new Vector3(0, -0.6f - itemRubricScript.itemsScripts[i].itemIndex * 0.7f, 0);
				}

			// remove local saved game
			StonesSaveData.deleteSavedNetworkGame(StonesSaveData.savedNetworkGames.savedGames[itemIndex].uniqueGameId);
			
			UnityEngine.Object.Destroy(this.gameObject);
			}
		}

	//--	Methods
	public void RefresOnlineStatus()
		{
		// check - what status do I have
		currentItemStatus = getPlayerStatusForSavedGame();
		
		// While the row is expanded, the first two shared renderers are hidden for an InGame or
		// InQueue opponent and shown for an Online or Offline one.
		if(this.isExpanded)
			{
			if(currentItemStatus == ExtendedUser.OnlinePlayerStatus.InGame || currentItemStatus == ExtendedUser.OnlinePlayerStatus.InQueue)
				{
				itemRubricScript.shareRenderers[0].material.color = new Color(1,1,1,0);
				itemRubricScript.shareRenderers[1].material.color = new Color(1,1,1,0);
				}
			}
			
		if(this.isExpanded)
			{
			if(currentItemStatus == ExtendedUser.OnlinePlayerStatus.Online || currentItemStatus == ExtendedUser.OnlinePlayerStatus.Offline)
				{
				itemRubricScript.shareRenderers[0].material.color = new Color(1,1,1,1);
				itemRubricScript.shareRenderers[1].material.color = new Color(1,1,1,1);
				
				// In non-async mode, the invite button's label reads Play for an Online opponent
				// and Invite for an Offline one.
				if(itemRubricScript != null)
					if(itemRubricScript.buttonInvite !=  null)
						if(AsyncMultiplayer.is_useAsyncGame == false)
							{
							TextMesh polyTextMesh = itemRubricScript.buttonInvite.GetComponentInChildren<TextMesh>();
							if(polyTextMesh != null)
								{
								if(currentItemStatus == ExtendedUser.OnlinePlayerStatus.Online)
									{
									polyTextMesh.text = Localization.GetText(StringEtalon.PlayButtonInList);
									}
								else
									{
									polyTextMesh.text = Localization.GetText(StringEtalon.InviteButtonInList);
									}
								}
							}
				}
			}
		
		// show status
		if(currentItemStatus == ExtendedUser.OnlinePlayerStatus.Online)
			{
			// online - green
			this.onlineLight.renderer.sharedMaterial = ScrollList.onlineStatusMaterial;
			// The scale is set together with each material; the grey offbusy and busy materials
			// use the wider 2.373 by 1.021 scale. Statuses other than those handled here leave the
			// light unchanged.
			this.onlineLight.transform.localScale = new Vector3(1.074f, 0.945f, 1);
			}
		else if(currentItemStatus == ExtendedUser.OnlinePlayerStatus.Offline)
			{
				// Offline on the local player's turn shows the red light; offline otherwise shows
				// the grey offbusy light.
				if(isThisPlayerTurn)
					{
					// offline - RED
					this.onlineLight.renderer.sharedMaterial = ScrollList.offlineStatusMaterial;
					this.onlineLight.transform.localScale = new Vector3(1, 1, 1);	
					}
				else
					{
					// offline, but server resolve this game for you - grey
					this.onlineLight.renderer.sharedMaterial = ScrollList.offbusyStatusMaterial;
					this.onlineLight.transform.localScale = new Vector3(2.373f, 1.021f, 1);	
					}
			}
		else if(currentItemStatus == ExtendedUser.OnlinePlayerStatus.InGame || currentItemStatus == ExtendedUser.OnlinePlayerStatus.InQueue)
			{
			// busy (search or playing) - grey
			this.onlineLight.renderer.sharedMaterial = ScrollList.busyStatusMaterial;
			this.onlineLight.transform.localScale = new Vector3(2.373f, 1.021f, 1);	
			}
		}

	public ExtendedUser.OnlinePlayerStatus getPlayerStatusForSavedGame()
		{
		// Falls back to Offline when itemsStatuses has no entry at this index, for example after
		// DeleteSavedGame has shortened the list.
		if(itemIndex < SavesMenuItemScript.itemsStatuses.Count)
			{
			return SavesMenuItemScript.itemsStatuses[itemIndex];
			}
		else
			{
			return ExtendedUser.OnlinePlayerStatus.Offline;
			}
		}

	//--	Animations
	public override void expandItem()
		{
		// set expanded index
		itemRubricScript.expandedIndex = itemIndex;
		
		// turn on sprite
		this.isNeedExpand = true;
		// The rubric's state and timer are shared by every row's UpdateAnimation; this starts an
		// Expanding phase of interval 0.2, timed from zero.
		itemRubricScript.currentAnimationState = RubricScript.State.Expanding;
		itemRubricScript.actionTimer = 0;
		itemRubricScript.timeIntervalForAction = 0.2f;
		
		// re-define score of last saved match from server
		SavesMenuItemScript.tempColor = Color.white;
		// The score meshes, ends label and photo get white at alpha 0 here, so they start
		// invisible.
		SavesMenuItemScript.tempColor.a = 0;
		
		int firstScoreSum = 0;
		int secondScoreSum = 0;
		
		// The totals loop over the first player's end count. For example, ends 1,0,2 and 0,3,0
		// give totals of 3 and 3.
		for(int i=0;i<StonesSaveData.savedNetworkGames.savedGames[itemIndex].firstPlayerData.playerScoreInEnds.Count;i++)
			{
			firstScoreSum += StonesSaveData.savedNetworkGames.savedGames[itemIndex].firstPlayerData.playerScoreInEnds[i];
			secondScoreSum += StonesSaveData.savedNetworkGames.savedGames[itemIndex].secondPlayerData.playerScoreInEnds[i];
			}
		
		itemRubricScript.firstScoreMesh.renderer.material.color = SavesMenuItemScript.tempColor;
		// The score meshes sit in list coordinates beside this row: the first at the row's y, the
		// second 0.45 lower, lining up with the two flags.
		itemRubricScript.firstScoreMesh.transform.localPosition = new Vector3(-0.5f, -0.6f - itemIndex * 0.7f, 0);
		itemRubricScript.firstScoreMesh.text = firstScoreSum.ToString();
		
		itemRubricScript.secondScoreMesh.renderer.material.color = SavesMenuItemScript.tempColor;
		itemRubricScript.secondScoreMesh.transform.localPosition = new Vector3(-0.5f, -1.05f - itemIndex * 0.7f, 0);
		itemRubricScript.secondScoreMesh.text = secondScoreSum.ToString();
		
		itemRubricScript.playedEnds.renderer.material.color = SavesMenuItemScript.tempColor;
	
		// The label shows played ends over total ends, for example 3/8 after three ends of eight.
		itemRubricScript.playedEnds.text = Localization.GetText(StringEtalon.EndsPlayedLabel) + " " + StonesSaveData.savedNetworkGames.savedGames[itemIndex].playedEndsCount.ToString() + "/" + StonesSaveData.savedNetworkGames.savedGames[itemIndex].endCountInGame;
		itemRubricScript.playedEnds.transform.localPosition = new Vector3(0.2f, -1.05f - itemIndex * 0.7f, 0);
		
		// define photo-URL for default avatar
		
		string secondPlayerPhotoLinkSave = string.Empty;
		itemRubricScript.photoObject.transform.localScale = Vector3.one;

		// The photo is the opponent's: the second player's link when the local player is first,
		// otherwise the first player's.
		if(StonesSaveData.savedNetworkGames.savedGames[itemIndex].firstPlayerData.playerName == PhotonNetwork.playerName)
			{
			// second player photo URL
			secondPlayerPhotoLinkSave = StonesSaveData.savedNetworkGames.savedGames[itemIndex].secondPlayerData.playerPhotoLink;
			}
		else
			{
			// first player photo URL
			secondPlayerPhotoLinkSave = StonesSaveData.savedNetworkGames.savedGames[itemIndex].firstPlayerData.playerPhotoLink;
			}
		
		// The cached photo is used when LoadPhotoFromCache returns true; otherwise PhotoLoader
		// fetches it into the same renderer.
		if(!LocalFriends.LoadPhotoFromCache(secondPlayerPhotoLinkSave, itemRubricScript.photoObject.renderer))
			{
			PhotoLoader.setPhotoUrl(secondPlayerPhotoLinkSave, true, itemRubricScript.photoObject.renderer);
			}
		
		itemRubricScript.photoObject.renderer.material.color =	SavesMenuItemScript.tempColor;
		itemRubricScript.photoObject.transform.localPosition = new Vector3(-1.84f, -0.89f - itemIndex * 0.7f, -0.1f);
		
		// The delete and invite buttons sit 1.9 below the row's y, at x = -1.22 and 1.22. The
		// invite button is placed only when the game isn't async, the opponent is Online or it is
		// this player's turn; otherwise it goes to x = -555.
		itemRubricScript.buttonDeleteGame.transform.localPosition = new Vector3(-1.22f, -2.5f - itemIndex * 0.7f, 0f);

		// define what buttons need to create
		if(!AsyncMultiplayer.is_useAsyncGame || this.getPlayerStatusForSavedGame() == ExtendedUser.OnlinePlayerStatus.Online || this.isThisPlayerTurn)
			{
			// create buttons to Delete and to Connect
			itemRubricScript.buttonInvite.transform.localPosition = new Vector3(1.22f, -2.5f - itemIndex * 0.7f, 0f);
			}
		else
			{
			// create button to Delete
			itemRubricScript.buttonInvite.transform.localPosition = new Vector3(0-555f, 0f, 0f);
			}
		
		// Outside async mode, the label is Play for an Online opponent and Invite otherwise, the
		// same rule RefresOnlineStatus applies.
		if(!AsyncMultiplayer.is_useAsyncGame)
			{
			if(this.getPlayerStatusForSavedGame() == ExtendedUser.OnlinePlayerStatus.Online)
				{
				itemRubricScript.buttonInvite.GetComponentInChildren<TextMesh>().text = Localization.GetText(StringEtalon.PlayButtonInList);
				}
			else
				{
				itemRubricScript.buttonInvite.GetComponentInChildren<TextMesh>().text = Localization.GetText(StringEtalon.InviteButtonInList);
				}
			}
		}
	
	/// <summary>
	/// Each frame step is chosen by the rubric's shared state: fades and moves during
	/// AppearingAllItems, Expanding, AppearingItem and Collapsing. The None branches advance this
	/// row's own flags. The two expand None checks are told apart only by isExpanded, so their
	/// order matters.
	/// </summary>
	public override void UpdateAnimation()
		{
		// update timer for invite sending delay
		if(this.isInviteForPlayerSended && this.timeDelayBeforeCanSendInvite > 0)
			{
			// Counts the invite cooldown down. Once it reaches zero, the sent flag is cleared and
			// the status text is emptied.
			this.timeDelayBeforeCanSendInvite -= Time.deltaTime;
			}
		else if(this.isInviteForPlayerSended && this.timeDelayBeforeCanSendInvite <= 0)
			{
			this.isInviteForPlayerSended = false;
			
			if(onlineStatusMesh != null)
				{
				this.onlineStatusMesh.text = string.Empty;
				}
			}
		
		//---------- animation event  : divided to states
		if(itemRubricScript.currentAnimationState == RubricScript.State.AppearingAllItems)
			{
			SavesMenuItemScript.tempColor = Color.white;
			// Alpha follows the timer's progress: actionTimer 0.1 of an interval of 0.2 gives 0.5.
			SavesMenuItemScript.tempColor.a = itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction;
			
			// ID
			playerNameMesh.renderer.material.color = SavesMenuItemScript.tempColor;
			
			gameDateMesh.renderer.material.color = SavesMenuItemScript.tempColor;

			
			if(this.isExpanded)
				{
				// 1-st Row
				itemRubricScript.firstScoreMesh.renderer.material.color = SavesMenuItemScript.tempColor;
				itemRubricScript.secondScoreMesh.renderer.material.color = SavesMenuItemScript.tempColor;
				
				itemRubricScript.playedEnds.renderer.material.color = SavesMenuItemScript.tempColor;
				}
			
			// Only the RGB changes for the footer, so it fades in with the same alpha but in its
			// grey.
			SavesMenuItemScript.tempColor.r = 0.53333336f;
			SavesMenuItemScript.tempColor.g = 0.5294118f;
			SavesMenuItemScript.tempColor.b = 0.5921569f;
			
			footerLine.renderer.material.color = SavesMenuItemScript.tempColor;
			}
		
		else if(itemRubricScript.currentAnimationState == RubricScript.State.Expanding)
			{
			// show and expand visible item
			if(this.isNeedExpand && !this.isExpanded)
				{
				// move footer down
				oldPosItem.x = 0;
				oldPosItem.y = -0.35f;
				oldPosItem.z = 0;
				
				newPosItem.x = 0;
				newPosItem.y = -2.35f;
				newPosItem.z = 0;
				
				// The footer slides from -0.35 to -2.35 and the name from y 0 to -1.2, opening 2
				// units of room for the expanded details.
				this.footerLine.transform.localPosition = Vector3.Lerp(oldPosItem, newPosItem, itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
				
				// move ID 
				oldPosItem.x = -2.25f;
				oldPosItem.y = 0;
				oldPosItem.z = 0;
				
				newPosItem.x = -2.25f;
				newPosItem.y = -1.2f;
				newPosItem.z = 0;
				
				this.playerNameMesh.transform.localPosition = Vector3.Lerp(oldPosItem, newPosItem, itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
				}
			// move another items down than expanded item
			else if(!this.isNeedExpand && this.isVisible && this.itemIndex > itemRubricScript.expandedIndex)
				{
				// footer line
				oldPosItem.x = 0;
				// Rows below the expanded one slide down 2 units; row 3 moves from -2.7 to -4.7
				// across the interval.
				oldPosItem.y = -0.6f - itemIndex * 0.7f;
				oldPosItem.z = 0;
				
				newPosItem.x = 0;
				newPosItem.y = -0.6f - itemIndex * 0.7f - 2;
				newPosItem.z = 0;
				
				mainItemObject.transform.localPosition = Vector3.Lerp(oldPosItem, newPosItem, itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
				}
			}
			
		// switch state to next
		else if(itemRubricScript.currentAnimationState == RubricScript.State.None
			 && this.isNeedExpand == true && this.isExpanded == false)
			{
			// Once the rubric reports None, an expanding row starts an AppearingItem phase of
			// interval 0.2 and is marked expanded, so the later None branch finishes the expand.
			itemRubricScript.actionTimer = 0;
			itemRubricScript.timeIntervalForAction = 0.2f;
			itemRubricScript.currentAnimationState = RubricScript.State.AppearingItem;
			
			this.isExpanded = true;
			}
		
		// show MAIN item data
		else if(itemRubricScript.currentAnimationState == RubricScript.State.AppearingItem)
			{
			if(this.isNeedExpand)
				{
				// only first and second player flags
				
				SavesMenuItemScript.tempColor = Color.white;
				SavesMenuItemScript.tempColor.a = itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction;
				
				// first player flag
				this.firstPlayerFlag.renderer.material.color = SavesMenuItemScript.tempColor;
				
				// second player flag
				this.secondPlayerFlag.renderer.material.color = SavesMenuItemScript.tempColor;
				
				
				// all other items
				for(int i=0;i<itemRubricScript.shareRenderers.Count;i++)
					{
					// With an InGame or InQueue opponent, the first two shared renderers stay
					// hidden while the rest fade in.
					if(this.currentItemStatus == ExtendedUser.OnlinePlayerStatus.Online || this.currentItemStatus == ExtendedUser.OnlinePlayerStatus.Offline)
						{
						// all without main friend buttons cancel and invite
						itemRubricScript.shareRenderers[i].material.color = SavesMenuItemScript.tempColor;
						}
					else
						{
						// all without main friend buttons
						if(i != 0 && i != 1)
							itemRubricScript.shareRenderers[i].material.color = SavesMenuItemScript.tempColor;
						}
					}
				}
			}
		
		// switch state to next
		else if(itemRubricScript.currentAnimationState == RubricScript.State.None
				 && this.isNeedExpand == true && this.isExpanded == true)
			{
			// Ends the expand. The invite and delete colliders are enabled only for an Online or
			// Offline opponent; otherwise they stay as they were.
			this.isNeedExpand = false;

			if(this.currentItemStatus == ExtendedUser.OnlinePlayerStatus.Online || this.currentItemStatus == ExtendedUser.OnlinePlayerStatus.Offline)
				{
				itemRubricScript.buttonInvite.collider.enabled = true;
				itemRubricScript.buttonDeleteGame.collider.enabled = true;
				}
			}
	
		//---------- Animation for collapsing
		else if(itemRubricScript.currentAnimationState == RubricScript.State.Collapsing)
			{
			// hide collpasing item
			if(this.isNeedCollapse)
				{
				SavesMenuItemScript.tempColor = Color.white;
			
				// The collapse fade runs twice as fast as the interval: with an interval of 0.2,
				// timer 0.05 gives 0.5, and from 0.1 on it clamps at 0.
				float tempTime = 1 - (itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction) * 2;
				
				if(tempTime <= 0)
					tempTime = 0;
				
				SavesMenuItemScript.tempColor.a = tempTime;
				
				// show all without main friend buttons
				// hide only buttons and other extended visual  items
				
				// first player flag
				this.firstPlayerFlag.renderer.material.color = SavesMenuItemScript.tempColor;
				
				// second player flag
				this.secondPlayerFlag.renderer.material.color = SavesMenuItemScript.tempColor;
				
				// all other items
				for(int i=0;i<itemRubricScript.shareRenderers.Count;i++)
					{
					if(this.currentItemStatus == ExtendedUser.OnlinePlayerStatus.Online || this.currentItemStatus == ExtendedUser.OnlinePlayerStatus.Offline)
						{
						// all without main friend buttons cancel and invite
						itemRubricScript.shareRenderers[i].material.color = SavesMenuItemScript.tempColor;
						}
					else
						{
						// all without main friend buttons
						if(i != 0 && i != 1)
							itemRubricScript.shareRenderers[i].material.color = SavesMenuItemScript.tempColor;
						}
					}
					
				// move footer up
				oldPosItem.x = 0;
				oldPosItem.y = -0.35f;
				oldPosItem.z = 0;
				
				newPosItem.x = 0;
				newPosItem.y = -2.35f;
				newPosItem.z = 0;
				
				// These are the same endpoints as in Expanding with the Lerp arguments swapped, so
				// the footer and name move back up.
				this.footerLine.transform.localPosition = Vector3.Lerp(newPosItem, oldPosItem, (itemRubricScript.actionTimer) / itemRubricScript.timeIntervalForAction);
				
				// move ID 
				oldPosItem.x = -2.25f;
				oldPosItem.y = 0;
				oldPosItem.z = 0;
				
				newPosItem.x = -2.25f;
				newPosItem.y = -1.2f;
				newPosItem.z = 0;
				
				this.playerNameMesh.transform.localPosition = Vector3.Lerp(newPosItem, oldPosItem, (itemRubricScript.actionTimer) / itemRubricScript.timeIntervalForAction);
				}
			
			// move up all items that are below the collapsing item
			else if(!this.isNeedCollapse && this.isVisible && this.itemIndex > itemRubricScript.collapsingIndex)
				{
				// footer line
				oldPosItem.x = 0;
				oldPosItem.y = -0.6f - itemIndex * 0.7f;
				oldPosItem.z = 0;
			
				newPosItem.x = 0;
				newPosItem.y = -0.6f - itemIndex * 0.7f - 2;
				newPosItem.z = 0;
			
				// Rows below the collapsing index move back up 2 units to their resting slot.
				mainItemObject.transform.localPosition = Vector3.Lerp(newPosItem, oldPosItem, (itemRubricScript.actionTimer) / itemRubricScript.timeIntervalForAction);
				}
			}
			
		// switch state to next
		else if(itemRubricScript.currentAnimationState == RubricScript.State.None && this.isNeedCollapse == true)
			{
			// The collapse is done: the buttons lose their colliders and collapsingIndex is reset
			// before any queued rubric click or pending expand runs.
			this.isNeedCollapse = false;
			
			// close all holder
			itemRubricScript.buttonInvite.collider.enabled = false;
			itemRubricScript.buttonDeleteGame.collider.enabled = false;
			
			itemRubricScript.collapsingIndex = -1;
			
			if(this.clickOnRubricAfterAction != -1)
				{
				// A rubric click queued during the collapse is replayed now, then cleared to -1.
				itemRubricScript.parentScrollListScript.onRubricClick(this.clickOnRubricAfterAction);
				
				this.clickOnRubricAfterAction = -1;
				}
			
			// expand pressed item after animation end
			if(itemRubricScript.expandedIndex != -1)
				{
				Global.Log("ReExpand");
				// A row chosen while another was collapsing is expanded now; expandedIndex is
				// cleared first, and expandItem sets it again to that row.
				int tempIndex = itemRubricScript.expandedIndex;
				
				// give permission for expanding item
				itemRubricScript.expandedIndex = -1;
				
				itemRubricScript.itemsScripts[tempIndex].expandItem();
				}
			}
		}
	}
