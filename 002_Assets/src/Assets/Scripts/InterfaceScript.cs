/*
 * Runs the main menu scene. Awake stores this component in the static instance, loads settings and
 * hides any wait box. Start loads saved network games, builds the background and logo sprites, and
 * opens either the main menu or the help menu. AddButton and RemoveButtons maintain the menu
 * buttons. UpdateButtonPress dispatches a pressed button's task index: the single-player path may
 * offer a purchase or a resume; the multiplayer path is gated by network availability and a
 * first-run dialog; other tasks open menus or external pages. The static delegates receive dialog
 * and purchase results and route back into menus through instance, so Awake must have run before
 * they are called.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterfaceScript : GUIObject
{
	/// <summary>
	/// Kept parallel with buttonsText: AddButton appends to both lists together, so index i of
	/// buttonsText is the label of buttons[i].
	/// </summary>
	public List<GameObject> buttons = new List<GameObject>();
	public List<GameObject> buttonsText = new List<GameObject>();
	/// <summary>
	/// Reset in Start; it gives each new button its name and its vertical slot.
	/// </summary>
	public int buttonCount;
	public string urlString = "http://store.dortador.com/baners/moregames/iosportrait.html";
	public static string hostPlayerName = string.Empty;
	private ConfirmBoxScript confirmBox;
	public bool enable;
	
	/// <summary>
	/// Set in Awake; the static delegates reach GetAnswer through it.
	/// </summary>
	public static InterfaceScript instance;
	public static bool freindsRecieved;
	public static bool isNeedAfterGetFriendsStartNetworkGame;
	public static bool isLoginingInProgress;
	public static bool isConnectedToSocial;
	public static bool isPushInviteRcieved;
	public static bool isNeedLoadHelpMenu;
	
	public static Material forBackground;
	public static GameObject logoInMainMenu;
	public static GameObject background;
	
	public static bool sceneForNetworkGameLoading;
	public static bool isPushReceivedOnMainMainMenu;
	public static bool isPushAboutSavedGame;
	
	public void Awake()
	{
		// Unity calls this Awake instead of the base one, so the base setup runs only through this
		// explicit call.
		base.Awake();
		
		InterfaceBuilder.inicializeNormalizeData();
		instance = this;
		Global.LoadGameSetting();
		
		FlagMover.inicializeFlags();
		enable = false;
		
		WaitBox.hideWaitBox();
	}
	
	public void Start ()
	{
		
		StonesSaveData.loadSavedNetworkGamesToMemory();
		
		buttonCount = 0;
		
		forBackground = Resources.Load("Materials/Other/Background") as Material;
		
		// p scales the texture so its width matches the screen, which makes the width fraction
		// exactly 1. The height is scaled by the same factor, which keeps the aspect ratio. For
		// example, a 640×1136 texture on a 480×800 screen gives p=0.75 and a height fraction of
		// 852/800≈1.065, so the image extends slightly past the screen vertically.
		float p = (float)Screen.width/forBackground.mainTexture.width;
		float backW = InterfaceBuilder.getRealSizeX(((float)forBackground.mainTexture.width* p)/Screen.width);
		float backH = InterfaceBuilder.getRealSizeY(((float)forBackground.mainTexture.height*p)/Screen.height);
		
		background = AnimatedSprite.createTexturedSprite("Background", new Vector2(backW, backH), forBackground, false, new Vector2(0.5f, 0.5f));
		// z 0.5 puts the background behind the logo at 0.4; both use layer 13 and are parented to
		// this object.
		background.transform.position = new Vector3(0,0,0.5f);
		background.transform.parent = this.transform;
		background.layer = 13;

		logoInMainMenu = AnimatedSprite.createTexturedSprite("Logo", new Vector2(5f, 1.77f), Resources.Load("Materials/Other/Logo") as Material, false, new Vector2(0.5f, 0.5f));
		logoInMainMenu.transform.position = new Vector3(0,3,0.4f);
		logoInMainMenu.transform.parent = this.transform;
		logoInMainMenu.layer = 13;
		
		confirmBox = ConfirmBoxScript.instance;
		
		// Labels already in the list are re-enabled and reset to white before a menu is loaded.
		for (int i = 0; i < buttonsText.Count; i++)
		{
			buttonsText[i].renderer.enabled = true;
			buttonsText[i].renderer.material.color = Color.white;
		}
		
		// isNeedLoadHelpMenu is a one-shot request: it opens the help menu once and is then
		// cleared.
		if (!isNeedLoadHelpMenu)
		{
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.MainMenu);
		}
		else
		{
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.HelpMenu);
			isNeedLoadHelpMenu = false;
		}
	}
	
	public void RemoveButtons()
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			Destroy(buttons[i]);
		}
		buttons.Clear();
		for (int i = 0; i < buttonsText.Count; i++)
		{
			Destroy(buttonsText[i]);
		}
		buttonsText.Clear();
	}
	
	public void AddButton(string buttonText, int taskIndex)
	{
		GameObject button;
		// Only the network team menu task uses the green button prefab.
		if(taskIndex == InterfaceBuilder.MenuTask.BuildChooseTeamNetworkMenu)
		{
			button = Instantiate(Resources.Load("Prefabs/MainScene/MainMenuButtonGreen")) as GameObject;
		}
		else
		{
			button = Instantiate(Resources.Load("Prefabs/MainScene/MainMenuButton")) as GameObject;
		}
		
		button.name = "Button"+buttonCount;
		GUIIndexButtonScript buttonScript = button.GetComponent<GUIIndexButtonScript>();
		buttonScript.index = taskIndex;
		// Each button sits 0.7 units below the previous one: button 0 at y 0.85, button 1 at 0.15,
		// button 2 at -0.55.
		button.transform.position = new Vector3(-0.25f, 0.85f-buttonCount * 0.7f, -0.1f);

		// Created at the origin, then parented and placed slightly in front of the button (z
		// -0.1), so it moves with the button.
		GameObject textObj = TextCamera.createTextObject(buttonText, new Vector2(0,0), 0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
		textObj.transform.parent = button.transform;
		textObj.transform.localPosition = new Vector3(0,0,-0.1f);
		
		buttons.Add(button);
		buttonsText.Add(textObj);
		buttonCount++;
	}
	
	
	public void Update()
	{
	}
	
	/// <summary>
	/// Result of the resume prompt: OK loads the last game in single mode; any other button opens
	/// the single-player team choice.
	/// </summary>
	public void GetAnswer(WindowManager.PressedButton pressedButton)
	{
		if(pressedButton == WindowManager.PressedButton.ButtonOk)
		{
			Global.gameAction = LoadGameAction.LoadLastGame;
			Global.gameMode = GameMode.Single;
			Application.LoadLevel(Global.GameScene);
		}
		else
		{
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.ChooseTeamSingleMenu);
		}
	}
	
	public void UpdateButtonPress(int taskIndex)
	{
		Debug.Log("Updating button press. Taskindex:"+taskIndex);

		switch (taskIndex)
		{
		case InterfaceBuilder.MenuTask.LoadLastGame:
			Global.gameAction = LoadGameAction.LoadLastGame;
			Application.LoadLevel(Global.GameScene);
			break;
		case InterfaceBuilder.MenuTask.BuildChooseTeamMenu:
			// In trial builds outside Windows, the full-game flag is refreshed from the purchase
			// record before it is checked.
			if(Global.isTrialBuild && !Global.isWindows)
				Global.isFullGame = PurchaseManager.IsProductAlreadyPurchased(Global.FULL_GAME_PURCHASE);
				
			// The preference defaults to "true" and is set to "false" before the dialog opens, so
			// the purchase offer appears at most once, however it is dismissed. It is shown only
			// when the game is not already full.
			if(((BaseFunctions.GetStringFromPreferences("FirstClickOnSinglePlayer", "true") == "true") &&
				!Global.isFullGame)) 
			{
				BaseFunctions.SetStringToPreferences("FirstClickOnSinglePlayer", "false");
				Global.Log("BUYDialog_onFirstSinglePlayerClick");
				ConfirmBoxScript.ShowDialogBoxWithHeader(FirstClickSinglePlayerDelegate, Localization.GetText(LocalizibleStrings.StringEtalon.TrialGameMessage), ConfirmBoxScript.WindowButtonsType.FirstClickSunglePlayer);
			}
			else
			{
				// When a save exists the main menu is hidden and the player is asked whether to
				// resume; the answer goes to GetAnswer.
				if (Global.ExistSave())
				{
					InterfaceBuilder.mainMenuObject.SetActive(false);
					confirmBox.ShowBoxAtScreenCenter(GetAnswer, Localization.GetText(LocalizibleStrings.StringEtalon.ResumeGameMessage), 0, ConfirmBoxScript.ButtonSet.YesNo);
				}
				else
				{
					InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.ChooseTeamSingleMenu);
				}
			}
			break;
		case InterfaceBuilder.MenuTask.BuildChooseTeamNetworkMenu:
			if (BaseFunctions.IsNetworkAvailable())
			{
				// The first multiplayer click outside the editors shows a confirmation. The flag
				// that skips it is written only when the player accepts, in
				// FirstClickMultiplayerDelegate, so the dialog repeats until accepted.
				if (PlayerPrefs.GetInt("FirstClickOnMultiplayer", 0) == 0 && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
				{
					// The Continue and Cancel buttons are in opposite positions on Android and on
					// other platforms; FirstClickMultiplayerDelegate checks the matching button
					// position for each platform.
					if(Application.platform == RuntimePlatform.Android)
						BaseFunctions.ShowDialog(string.Empty, Localization.GetText(LocalizibleStrings.StringEtalon.NeedFacebookLoginLabel), Localization.GetText(LocalizibleStrings.StringEtalon.ContinueButton), Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton), FirstClickMultiplayerDelegate);
					else
						BaseFunctions.ShowDialog(string.Empty, Localization.GetText(LocalizibleStrings.StringEtalon.NeedFacebookLoginLabel), Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton), Localization.GetText(LocalizibleStrings.StringEtalon.ContinueButton), FirstClickMultiplayerDelegate);
				}
				else
				{
					// The push flags are cleared before opening the network team menu, as the
					// accept path of FirstClickMultiplayerDelegate also does.
					isPushReceivedOnMainMainMenu = false;
					AndroidPushReceiver.isPushReceived = false;
					isPushAboutSavedGame = false;
					InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.ChooseTeamNetworkMenu);
				}
			}
			else
			{
				// Reached when no network is available; the error dialog receives a fixed code.
				MasterNetwork.showNetworkErrorDialog ("A13");
			}
			break;
		case InterfaceBuilder.MenuTask.BuildStaticticMenu:
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.StatisticMenu);
			break;
		case InterfaceBuilder.MenuTask.BuildSettingsMenu:
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.SettingsMenu);
			break;
		case InterfaceBuilder.MenuTask.BuildHelpMenu:
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.HelpMenu);
			break;
		case InterfaceBuilder.MenuTask.MoreGames:
			// Music is muted while the window is open; MoreGamesDelegate restores it to
			// Global.musicGain.
			SoundManager.GetInstance().SetVolume(0, AudioSourceType.Music);
			MoreGamesComponent.OpenMoreGamesWindow("http://store.dortador.com/baners/moregames/androidportrait.html", MoreGamesDelegate);
			break;
		case InterfaceBuilder.MenuTask.BuildUpgradesMenu:
			// The store link differs only by the app id placeholder, chosen by whether this is the
			// universal bundle.
			if (InternalPlugin.isUniversalBundle())
			{
				Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=APP_ID_UNIVERSAL&productType=C&pricingParameter=STDQ");
			}
			else
			{
				Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=APP_ID&productType=C&pricingParameter=STDQ");
			}
			break;
		}
	}
	
	
		
	/// <summary>
	/// Acceptance means the first button on Android and the second on iPhone or Windows; on any
	/// other platform nothing happens. On acceptance the first-click flag is stored, so later
	/// clicks go straight to the network menu.
	/// </summary>
	public static void FirstClickMultiplayerDelegate(BaseFunctions.DialogResult pressedButton)
	{
		if (((Application.platform == RuntimePlatform.Android) && pressedButton == BaseFunctions.DialogResult.firstButton) ||
			((Application.platform == RuntimePlatform.IPhonePlayer) && pressedButton == BaseFunctions.DialogResult.secondButton) ||
			(Global.isWindows && pressedButton == BaseFunctions.DialogResult.secondButton))
		{
			#region preset facebook login flag
			PlayerPrefs.SetInt("FirstClickOnMultiplayer", 1);
			isPushReceivedOnMainMainMenu = false;
			AndroidPushReceiver.isPushReceived = false;
			isPushAboutSavedGame = false;
			#endregion
			
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.ChooseTeamNetworkMenu);
		}
	}
	
	/// <summary>
	/// OK starts the full-game purchase with OnGameBuyingResult as callback. Cancel follows the
	/// same resume-or-choose-team path as UpdateButtonPress. The additional button restores
	/// purchases, but only on iPhone.
	/// </summary>
	public static void FirstClickSinglePlayerDelegate(WindowManager.PressedButton pressedButton)
	{
		if (pressedButton == WindowManager.PressedButton.ButtonOk)
		{
			WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingLabel), false);
			Global.makeFullGamePurchase(OnGameBuyingResult);
		}
		else if (pressedButton == WindowManager.PressedButton.ButtonCancel)
		{
			if (Global.ExistSave())
			{
				InterfaceBuilder.mainMenuObject.SetActive(false);
				ConfirmBoxScript.instance.ShowBoxAtScreenCenter(instance.GetAnswer, Localization.GetText(LocalizibleStrings.StringEtalon.ResumeGameMessage), 0, ConfirmBoxScript.ButtonSet.YesNo);
			}
			else
			{
				InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.ChooseTeamSingleMenu);
			}
		}
		else if (pressedButton == WindowManager.PressedButton.ButtonAdditional && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			WaitBox.showConnectingWaitBox();
			IosPurchaseComponent.StartRestoringPurchases(OnRestoreOperationFinish);
		}
	}
	
	/// <summary>
	/// Like FirstClickSinglePlayerDelegate, except that Cancel does nothing and the restore button
	/// is not limited to iPhone.
	/// </summary>
	public static void NeedBuyGameDelegate(WindowManager.PressedButton pressedButton)
	{
		Debug.Log("Need Buy Game Delegate: "+pressedButton);
		
		if (pressedButton == WindowManager.PressedButton.ButtonOk)
		{
			WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingLabel), false);
			Global.makeFullGamePurchase(OnGameBuyingResult);
		}
		else if (pressedButton == WindowManager.PressedButton.ButtonAdditional)
		{
			WaitBox.showConnectingWaitBox();
			IosPurchaseComponent.StartRestoringPurchases(OnRestoreOperationFinish);
		}
	}
	
	/// <summary>
	/// After a successful restore, the full version counts as owned only if the product id built
	/// from the bundle name plus ".fullver" is recorded. In that case the same path as a fresh
	/// purchase is taken; otherwise a message says nothing was purchased. A failed and a cancelled
	/// restore show the same error.
	/// </summary>
	public static void OnRestoreOperationFinish(PluginConstants.PurchaseTransactionResult purchaseResult)
	{
		if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
		{
			if (PurchaseManager.IsProductAlreadyPurchased(BaseFunctions.GetBundleName()+".fullver"))
			{
				OnGameBuyingResult(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			}
			else
			{
				WaitBox.hideWaitBox();
				ConfirmBoxScript.instance.ShowBoxAtScreenCenter(null, Localization.GetText(LocalizibleStrings.StringEtalon.NoPurchasedItems), 0, ConfirmBoxScript.ButtonSet.Yes);
			}
		}
		else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionFailed)
		{
			WaitBox.hideWaitBox();
			ConfirmBoxScript.instance.ShowBoxAtScreenCenter(null, Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingError), 0, ConfirmBoxScript.ButtonSet.Yes);
		}
		else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionCanceled)
		{
			WaitBox.hideWaitBox();
			ConfirmBoxScript.instance.ShowBoxAtScreenCenter(null, Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingError), 0, ConfirmBoxScript.ButtonSet.Yes);
		}
	}
	
	/// <summary>
	/// The wait box is hidden first for every result. On success a preference flag is stored and
	/// the player is routed to resume or team choice, and only then is isFullGame set. On failure
	/// an error is shown; on cancel nothing more happens.
	/// </summary>
	public static void OnGameBuyingResult(PluginConstants.PurchaseTransactionResult result)
	{
		WaitBox.hideWaitBox();
		if ( result == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
		{
			BaseFunctions.SetStringToPreferences("GameBuyedButNotSubscribed", "true");
			if (Global.ExistSave())
			{
				InterfaceBuilder.mainMenuObject.SetActive(false);
				ConfirmBoxScript.instance.ShowBoxAtScreenCenter(instance.GetAnswer, Localization.GetText(LocalizibleStrings.StringEtalon.ResumeGameMessage), 0, ConfirmBoxScript.ButtonSet.YesNo);
			}
			else
			{
				InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.ChooseTeamSingleMenu);
			}
			Global.isFullGame = true;
		}
		else if (result == PluginConstants.PurchaseTransactionResult.TransactionFailed)
		{
			ConfirmBoxScript.instance.ShowBoxAtScreenCenter(null, Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingError), 0, ConfirmBoxScript.ButtonSet.Yes);
		}
	}
	
	public static void MoreGamesDelegate(MoreGamesComponent.MoreGamesResult result)
	{
		// Undoes the mute applied before the window opened; if the window failed to open, an alert
		// is shown.
		SoundManager.GetInstance().SetVolume(Global.musicGain, AudioSourceType.Music);
		if (result == MoreGamesComponent.MoreGamesResult.MoreGamesOpeningFailed)
		{
			BaseFunctions.ShowAlert(string.Empty, "No internet", "OK", null);
		}
	}
}
