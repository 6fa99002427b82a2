/*
 * Builds and runs the team-selection screen shown before a match. Start lays out the background,
 * the sex and game-type switchers, the country panels with arrow buttons and flag movers, and
 * either a Vs label with a start button or the multiplayer button set. It then places two animated
 * player models under the selection camera. Awake stores the component in a static field, and the
 * static show, hide and toggle methods reach the shared objects through it and through static
 * fields that Start fills. UpdateTeamSex rebuilds both models, and SetCountryForPlayer gives each
 * one a head, a scale and a material. onClickStart and showTournament close the screen by starting
 * a game, loading a saved one, or swapping in the tournament table.
 */
using UnityEngine;

public class ChooseTeamInterfaceScript : MonoBehaviour
{		
	//utility stuff
	public static ChooseTeamInterfaceScript instance;

	/// <summary>
	/// Container created in Start under this object; any container left from an earlier Start is
	/// destroyed first. Both switchers, both country panels, the Vs text and the start button are
	/// parented here, so hiding it hides them together.
	/// </summary>
	public static GameObject choiseInterface;

	
	public GameObject firstTeamLabel;
	
	public GameObject secondTeamLabel;
	
	public GameObject firstTeamCountryText;
	
	public GameObject secondTeamCountryText;

    /// <summary>
    /// Country-name labels rewritten by SetCountryForPlayer every time a country is applied.
    /// </summary>
    public TextMesh firstTeamCountryTextMesh;
    public TextMesh secondTeamCountryTextMesh;

    /// <summary>
    /// Status sprite created on the first online call to setNetworkConnectionState and reused
    /// afterwards; later calls only swap its material and scale.
    /// </summary>
    public static GameObject networkStatusObject;
	
	public GameObject chooseCamera;
	
	public AnimationClip idleMenAnim;
	
	public AnimationClip idleWomenAnim;
	
	SceneManagerScript sceneManager;

    public GameObject firstModelBody;
    public GameObject secondModelBody;

    GameObject firstHumanBodyMesh;
    GameObject secondHumanBodyMesh;

    GameObject firstModelHead;
    GameObject secondModelHead;
    /// <summary>
    /// Both ids start at -1 in Awake. Each player's id is passed to GetRandomHeadPrefabId when the
    /// other player's head is chosen.
    /// </summary>
    int firstModelHeadId;
    int secondModelHeadId;

    /// <summary>
    /// Set in Start according to the game mode, then used by UpdateModels as the models' local
    /// positions under chooseCamera.
    /// </summary>
    Vector3 firstPlayerOffset;
    Vector3 secondPlayerOffset;
	
	bool setForFirst = false;
	
	float lastX = 0.0f;
		
	/// <summary>
	/// Holds "idleMen" or "idleWomen", matching the clip names UpdateModels registers;
	/// UpdateTeamSex sets it before the models are rebuilt and played.
	/// </summary>
	public string animName;
		
	/// <summary>
	/// False until the end of Start, so UpdateTeamSex and UpdateModels do nothing before layout is
	/// finished; onClickStart clears it before destroying the object.
	/// </summary>
	public bool isActive;
	
	
	private static GameObject leftBluField;

    /// <summary>
    /// Only created outside multiplayer, which is why setVisibleStatusForSecondBluField checks it
    /// before use.
    /// </summary>
    private static GameObject rightBluField;

	public GameObject backBlueField;
	
	/// <summary>
	/// Static handles to screen controls. hideChooseInterface, showChooseInterface and the
	/// random-mode toggles use several of them without null checks, so those methods rely on the
	/// multiplayer branch of Start having created them.
	/// </summary>
	public static GameObject tournamentStartButton;
	
	public static GameObject startGame;
	
	public static GameObject quickPlayButton;
	
	public static GameObject usersButton;
	
	public static GameObject faceBookButton;
	
	public static GameObject subscriptionInfo;
		
	public static GameObject endsSwitch;
	
	public static GameObject stonesSwitch;
	
	public static GameObject cancelRandomModeButton;
	
	public static GameObject findOpponentArea;
	
	/// <summary>
	/// hideUserList calls hideList on this, so it must be assigned before that method runs.
	/// </summary>
	public static ScrollList scroll;
	
	GameObject firstHead;	
	GameObject secondHead;

    /// <summary>
    /// Applied to the material of both country-name texts in Start.
    /// </summary>
    Color fontColor = new Color(0.222f, 0.133f, 0.375f, 1.0f);

    /// <summary>
    /// Registers the instance and looks up the scene manager by object name. The head ids are reset
    /// so the first head picked for either player has -1 as the other player's id.
    /// </summary>
    public void Awake()
    {
        instance = this;
        sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManagerScript>();
        firstModelHeadId = -1;
        secondModelHeadId = -1;        
    }
		
	/// <summary>
	/// GetComponentsInChildren with true also returns inactive children, so every part of the
	/// second model is switched together, including parts hidden earlier. Showing restarts the idle
	/// clip, because deactivated objects stop animating; the right country panel follows the same
	/// visibility.
	/// </summary>
	public void SetVisibleOponent(bool value)
	{
		if (value != false)
		{
			Transform[] secondModelTransforms = secondModelBody.GetComponentsInChildren<Transform>(true);
		
			foreach (Transform t in secondModelTransforms)
				t.gameObject.SetActive(true);
			
			secondModelBody.animation.Play(animName);
		}
		else
		{
			Transform[] secondModelTransforms = secondModelBody.GetComponentsInChildren<Transform>(true);
		
			foreach (Transform t in secondModelTransforms)
				t.gameObject.SetActive(false);
		}
		ChooseTeamInterfaceScript.setVisibleStatusForSecondBluField(value);
	}

    /// <summary>
    /// The Unity object test also treats a destroyed field as false, so this is a no-op in
    /// multiplayer and after teardown.
    /// </summary>
    public static void setVisibleStatusForSecondBluField(bool newVisibleState)
    {
        if (rightBluField)
            rightBluField.SetActive(newVisibleState);
    }
	
	/// <summary>
	/// Destroys the whole object at once, taking with it every child parented to it, such as the
	/// container and the multiplayer buttons.
	/// </summary>
	public static void destroyChooseTeamInterface()
	{
		DestroyImmediate(instance.gameObject);	
	}
		
	/// <summary>
	/// Both teams are reset to male before any model exists; the UpdateTeamSex call at the end
	/// builds the models from that value.
	/// </summary>
	void Start ()
	{
		Global.teamsSexType[0] = TeamSexType.Male;
		Global.teamsSexType[1] = TeamSexType.Male;

        if (choiseInterface != null)
            DestroyImmediate(choiseInterface);

        choiseInterface = new GameObject("ChoiseInterface");
        choiseInterface.transform.parent = transform;
					
		Vector3 buttonPos = Vector3.zero;
        
		// Multiplayer and local games use different model positions and switcher heights. In
		// multiplayer the second model is placed 60 units to the side of the first.
		if (Global.gameMode == GameMode.Multiplayer)
		{
			firstPlayerOffset = new Vector3(0.0f, 1.2f, 4.372f);
			secondPlayerOffset = new Vector3(60f, 0, 3.1f);
			buttonPos = new Vector3(0f, InterfaceBuilder.getRealYCoordinate(0.25f) + 2f, 0f);

		}
		else
		{
			firstPlayerOffset = new Vector3(-1.6f, 0.58f, 4.0f);
			secondPlayerOffset = new Vector3(1.6f, 0.58f, 4.0f);
			buttonPos = new Vector3(0f, InterfaceBuilder.getRealYCoordinate(0.25f) + 1.53f, 0f);	
				
		}
		
		// Cleared here so the UpdateTeamSex call at the end shows the opponent model instead of
		// hiding it.
		Global.playTournament = false;
		backBlueField = 
			AnimatedSprite.createTexturedSprite("Background",
                                                new Vector2(InterfaceBuilder.getRealSizeX(1f), InterfaceBuilder.getRealSizeY(1f)),
												(Resources.Load("Materials/Other/BackgroundAlpha") as Material),
												false, new Vector2(0.5f,0.5f)); 
		// Uses the same layer number that the models and heads get later, so everything on this
		// screen shares one layer.
		backBlueField.layer = 13;
		backBlueField.transform.parent = transform;
		backBlueField.transform.localPosition = new Vector3 (0.0f, 0f, 3.5f);
		
		// Only local games get a game-type choice; it starts on button 0.
		if (Global.gameMode != GameMode.Multiplayer)
		{
			SettingsButtonSwitcher gameTypeSwitcher;
			InterfaceBuilder.createSwitchBlock(choiseInterface.transform, "Prefabs/GameScene/GameTypeChoise", 
				new Vector3(0, InterfaceBuilder.getRealYCoordinate(0.25f) + 0.9f, 0),
				out gameTypeSwitcher,
				new ButtonDelegate.callBackDelegate(OnMouseClick.instance.gameScene_gameTypeSwithcer));
			gameTypeSwitcher.switchToButton(0);
		}
			
		
		// The sex switcher is created in every mode at the mode-dependent buttonPos and starts
		// highlighted on button 1.
		SettingsButtonSwitcher teamSexTypeSwitcher;
		InterfaceBuilder.createSwitchBlock(choiseInterface.transform, "Prefabs/GameScene/SexChoise",buttonPos,
			out teamSexTypeSwitcher,
			new ButtonDelegate.callBackDelegate(OnMouseClick.instance.gameScene_sexSwithcer));
		teamSexTypeSwitcher.switchToButton(1);
		
		// The left panel's flags start on Canada in Photon offline mode, and otherwise on the
		// country saved from the last network game.
		leftBluField =  InterfaceBuilder.createBackField("LeftField", new Vector2(2.5f, 1.2f), new Vector2(1f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.Transparent);
		leftBluField.transform.position = new Vector3 (-0.12f, InterfaceBuilder.getRealYCoordinate(0.25f) - 0.2f, 0f);
		leftBluField.transform.parent = choiseInterface.transform;
        
        if (PhotonNetwork.offlineMode)
            leftBluField.AddComponent<FlagMover>().instantiateFlags(true, TeamCountry.Canada);
        else
            leftBluField.AddComponent<FlagMover>().instantiateFlags(true, StonesSaveData.savedNetworkGames.lastPlayedCountry);
	
        TextMesh textMesh = firstTeamLabel.GetComponent<TextMesh>();
        textMesh.text = Localization.GetInstance().GetText("ChooseComand_FirstPlayerCountryPanel");	
        firstTeamLabel.transform.parent = leftBluField.transform;	
		firstTeamLabel.transform.localPosition = new Vector3 (-1.32f, 0.43f, -0.1f);
			
		// Arrows are spawned at world positions and then reparented. Assigning transform.parent
		// keeps the world position, so these coordinates are screen placements, not offsets inside
		// the panel.
		GameObject leftFirstTeamArrowButton = 
			Instantiate(Resources.Load("Prefabs/GameScene/LeftArrow"),
				        new Vector3(-2.58f, InterfaceBuilder.getRealYCoordinate(0.25f) - 0.2f, -0.2f), 
                        Quaternion.Euler(0f,180f, 0f)) as GameObject;
		leftFirstTeamArrowButton.transform.parent = leftBluField.transform;
		
		GameObject rightFirstTeamArrowButton =
			Instantiate(Resources.Load("Prefabs/GameScene/RightArrow"),
				        new Vector3(-0.28f, InterfaceBuilder.getRealYCoordinate(0.25f) - 0.2f, -0.2f), 
                        Quaternion.Euler(0f,180f, 0f)) as GameObject;
        rightFirstTeamArrowButton.transform.parent = leftBluField.transform;
			
		GameObject leftSecondTeamArrowButton = 
				Instantiate(Resources.Load("Prefabs/GameScene/LeftArrow"),
					        new Vector3(-2.92f, 1.18f, -0.2f), 
                            Quaternion.Euler(0f,180f, 0f)) as GameObject;
        leftSecondTeamArrowButton.transform.parent = leftBluField.transform;
		
		GameObject rightSecondTeamArrowButton =
				Instantiate(Resources.Load("Prefabs/GameScene/RightArrow"),
					        new Vector3(-0.44f, 1.18f, -0.2f), 
                            Quaternion.Euler(0f,180f, 0f)) as GameObject;
		rightSecondTeamArrowButton.transform.parent = leftBluField.transform;


        // The country text gets a local position here, so unlike the arrows it is placed relative
        // to the panel.
        firstTeamCountryText.transform.parent = leftBluField.transform;
        firstTeamCountryText.transform.localPosition = new Vector3(-1.3f, -0.98f, -0.1f);
        firstTeamCountryText.renderer.material.color = fontColor;

		// Local games mirror the left panel on the right: same size, pivot on the other edge,
		// flags starting on USA, and x coordinates with the opposite sign.
		if (Global.gameMode != GameMode.Multiplayer)
		{
			rightBluField =  InterfaceBuilder.createBackField("RightField", new Vector2(2.5f, 1.2f),new Vector2(0f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.Transparent);
			rightBluField.transform.position = new Vector3 (0.12f, InterfaceBuilder.getRealYCoordinate(0.25f) - 0.2f, 0f);
			rightBluField.transform.parent = choiseInterface.transform;
			rightBluField.AddComponent<FlagMover>().instantiateFlags (false, TeamCountry.USA);
	
			
			textMesh = secondTeamLabel.GetComponent<TextMesh>();
			textMesh.text = Localization.GetInstance().GetText("ChooseComand_SecondPlayerCountryPanel");	
			
			secondTeamLabel.transform.parent = rightBluField.transform;	
			secondTeamLabel.transform.localPosition = new Vector3 (1.32f, 0.43f, -0.1f);
			
			GameObject leftFirstTeamArrowButtonNew = 
				Instantiate(Resources.Load("Prefabs/GameScene/LeftArrow"),
					        new Vector3(0.28f, InterfaceBuilder.getRealYCoordinate(0.25f) - 0.2f, -0.2f), Quaternion.Euler(0f,180f,0f)) as GameObject;
			leftFirstTeamArrowButtonNew.transform.parent = rightBluField.transform;
			
			GameObject rightFirstTeamArrowButtonNew =
				Instantiate(Resources.Load("Prefabs/GameScene/RightArrow"),
					        new Vector3(2.58f, InterfaceBuilder.getRealYCoordinate(0.25f) - 0.2f, -0.2f), Quaternion.Euler(0f,180f, 0f)) as GameObject;
			rightFirstTeamArrowButtonNew.transform.parent = rightBluField.transform;
			
			
			GameObject leftSecondTeamArrowButtonNew = 
				Instantiate (Resources.Load ("Prefabs/GameScene/LeftArrow"),
					new Vector3 (0.44f, 1.18f, -0.2f), Quaternion.Euler (0f, 180f, 0f)) as GameObject;
			leftSecondTeamArrowButtonNew.transform.parent = rightBluField.transform;
			
			GameObject rightSecondTeamArrowButtonNew =
				Instantiate (Resources.Load ("Prefabs/GameScene/RightArrow"),
					new Vector3 (2.92f, 1.18f, -0.2f), Quaternion.Euler (0f, 180f, 0f)) as GameObject;
			rightSecondTeamArrowButtonNew.transform.parent = rightBluField.transform;
			
					
			
			secondTeamCountryText.transform.parent = rightBluField.transform;
			secondTeamCountryText.transform.localPosition = new Vector3(1.3f, -0.98f, -0.1f);
			secondTeamCountryText.renderer.material.color = fontColor;
		}

        // The Vs label and the start button appear only in local games; multiplayer gets its own
        // buttons below.
        if (Global.gameMode != GameMode.Multiplayer)
        {
            GameObject vsText = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/Vs"), new Vector3(0f, 2f, 0f), Quaternion.Euler(0f, 180f, 0f));

            startGame = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/StartButton"), new Vector3(0f, InterfaceBuilder.getRealYCoordinate(0f) + 0.5f, 0f), Quaternion.Euler(0f, 0f, 0f));
            startGame.transform.parent = choiseInterface.transform;

            vsText.transform.parent = choiseInterface.transform;
        }
		// The quick-match label is shrunk for Japanese and Portuguese, presumably so the longer
		// text fits the button.
		if (Global.gameMode == GameMode.Multiplayer)
		{
			quickPlayButton = (GameObject)Instantiate (Resources.Load ("Prefabs/GameScene/QuickMatchButton"), new Vector3 (0f, InterfaceBuilder.getRealYCoordinate (0f) + 1.3f, 0f), Quaternion.Euler (0f, 0f, 0f));
			quickPlayButton.transform.parent = transform;
			if (Localization.currentLanguage == Language.Ja)
			{
				quickPlayButton.GetComponentInChildren<TextMesh>().characterSize = 0.05f;	
			}
			else if (Localization.currentLanguage == Language.Pt)
			{
				quickPlayButton.GetComponentInChildren<TextMesh>().characterSize = 0.064f;	
			}
			usersButton = (GameObject)Instantiate (Resources.Load ("Prefabs/GameScene/ChoiseOpponentButton"), new Vector3 (0f, InterfaceBuilder.getRealYCoordinate (0f) + 0.5f, 0f), Quaternion.Euler (0f, 0f, 0f));
			usersButton.transform.parent = transform;
		}

		// The Facebook and subscription sprites sit in the bottom-left and bottom-right corners,
		// 0.4 units in. Their colliders are enlarged by 1.3 and they are tagged so clicks can be
		// routed by tag.
		if (Global.gameMode == GameMode.Multiplayer)
		{
			faceBookButton = AnimatedSprite.createTexturedSprite("FaceBook",
												new Vector2(0.65f, 0.65f),
												(Resources.Load("Materials/Other/FacebookIcon") as Material),
												true, new Vector2(0.5f,0.5f)); 
			
			faceBookButton.transform.position = new Vector3(InterfaceBuilder.getRealXCoordinate(0f) + 0.4f, InterfaceBuilder.getRealYCoordinate(0f) + 0.4f,-1.6f);
			faceBookButton.transform.parent = choiseInterface.transform;
			faceBookButton.GetComponentInChildren<BoxCollider> ().size *= 1.3f;
			faceBookButton.tag = "FacebookBtn";
			
			subscriptionInfo = AnimatedSprite.createTexturedSprite("SubsriptionIfon",
												new Vector2(0.65f, 0.65f),
												(Resources.Load("Materials/Other/SubscriptionInfo") as Material),
												true, new Vector2(0.5f,0.5f)); 
			
			subscriptionInfo.transform.position = new Vector3(InterfaceBuilder.getRealXCoordinate(1f) - 0.4f, InterfaceBuilder.getRealYCoordinate(0f) + 0.4f,-1.6f);
			subscriptionInfo.transform.parent = choiseInterface.transform;
			subscriptionInfo.GetComponentInChildren<BoxCollider> ().size *= 1.3f;
			subscriptionInfo.tag = "SubscriptionInfoBtn";

			// Multiplayer has no second country panel, so the second text is hidden, the left
			// panel is raised, and its second-row arrows are moved to new local positions inside
			// it.
			secondTeamCountryText.renderer.enabled = false;
			
			leftBluField.transform.position = new Vector3 (-0.46f, InterfaceBuilder.getRealYCoordinate (0.25f) + 1f, 0f);
			leftSecondTeamArrowButton.transform.localPosition = new Vector3 (-1.3f, 3f, 0f);
			rightSecondTeamArrowButton.transform.localPosition = new Vector3 (2f, 3f, 0f);

			SettingsButtonSwitcher switcher;
			//stones and ends counts switch
			InterfaceBuilder.createSwitchBlock (transform, "Prefabs/Settings/SettingsEndsGreen",
			                                    new Vector3 (1.41f, InterfaceBuilder.getRealYCoordinate (0.25f) + 1.33f, -0.1f),
			                                    out switcher,
			                                    new ButtonDelegate.callBackDelegate (OnMouseClick.instance.settingsMenu_endSwitcher));
			// Maps the end count to a button index with integer division: 4 gives 0, 6 gives 1, 8
			// gives 2, and an odd 5 rounds down to 0. The stones switcher below uses the same
			// mapping.
			switcher.switchToButton ((Global.endCount - 4) / 2);
			endsSwitch = switcher.gameObject;
			
			InterfaceBuilder.createSwitchBlock (transform, "Prefabs/Settings/SettingsStonesGreen",
			                                    new Vector3 (1.41f, InterfaceBuilder.getRealYCoordinate (0.25f) + 0.66f, -0.1f), 
			                                    out switcher, 
			                                    new ButtonDelegate.callBackDelegate (OnMouseClick.instance.settingsMenu_stoneCountSwitcher));
			switcher.switchToButton ((Global.stoneCount - 4) / 2);
			stonesSwitch = switcher.gameObject;
			
		}
		
		
		// Set only after all layout exists, so the UpdateTeamSex call that follows is the first
		// one that actually builds models.
		isActive = true;
		UpdateTeamSex(Global.teamsSexType[0]);
        // Online, the status icon starts as Offline. If a push invite arrived, the chooser is
        // hidden at once; the required multiplayer controls were created above.
        if (Global.gameMode == GameMode.Multiplayer)
        {
            setNetworkConnectionState(ExtendedUser.OnlinePlayerStatus.Offline);

            if (InterfaceScript.isPushInviteRcieved)
            {
                hideChooseInterface();
            }
        }
	}

    /// <summary>
    /// In tournament mode the tournament screen replaces the chooser and this object stays alive.
    /// Otherwise a multiplayer game with a pending restore loads the saved network game, and every
    /// other case starts a fresh game. The object is then marked inactive and destroyed; Destroy
    /// takes effect at the end of the frame.
    /// </summary>
    public static void onClickStart()
    {
        if (Global.playTournament)
        {
            showTournament();
        }
        else
        {
            if (Global.gameMode != GameMode.Multiplayer)
            {
                GameManagerScript.instance.StartGame();
            }
            else if (NetworkLayer.isNeedRestoreSavedGame == false)
            {
                GameManagerScript.instance.StartGame();
            }
            else
                StonesSaveData.loadSavedGameForPlay(NetworkLayer.currentNetworkGameId);

            if (instance != null && instance.gameObject != null)
            {
                instance.isActive = false;
                Destroy(instance.gameObject);
            }
        }
    }

    /// <summary>
    /// The container and its related controls are touched only if Start has built the container.
    /// The cancel button and the searching panel are checked on their own because
    /// toogleOnRandomInterface creates them later.
    /// </summary>
    public static void hideChooseInterface()
    {
        if (choiseInterface != null)
        {
            choiseInterface.SetActive(false);
            quickPlayButton.SetActive(false);
            instance.backBlueField.SetActive(false);
            usersButton.SetActive(false);
            stonesSwitch.SetActive(false);
            endsSwitch.SetActive(false);
            instance.chooseCamera.SetActive(false);
            faceBookButton.SetActive(false);
            subscriptionInfo.SetActive(false);
        }
        if (cancelRandomModeButton != null)
            cancelRandomModeButton.SetActive(false);
        if (findOpponentArea != null)
            findOpponentArea.SetActive(false);
    }
	
	/// <summary>
	/// Does not bring back the cancel button or the searching panel; those are handled by
	/// toogleOffRandomInterface.
	/// </summary>
	public static void showChooseInterface()
	{
		if (choiseInterface != null)
		{
			choiseInterface.SetActive(true);
			quickPlayButton.SetActive(true);
			instance.backBlueField.SetActive(true);
			usersButton.SetActive(true);
			stonesSwitch.SetActive(true);
			endsSwitch.SetActive(true);
			instance.chooseCamera.SetActive(true);
			faceBookButton.SetActive(true);
			subscriptionInfo.SetActive(true);

		}
	}

	/// <summary>
	/// Swaps the choice controls for a cancel button and a "finding opponent" panel. Both are built
	/// on the first call and reactivated on later calls. choiseInterface is used without a null
	/// check, so Start must have run.
	/// </summary>
	public static void toogleOnRandomInterface()
	{
		choiseInterface.SetActive(false);
		quickPlayButton.SetActive(false);
		usersButton.SetActive(false);
		stonesSwitch.SetActive(false);
		endsSwitch.SetActive(false);

		if (cancelRandomModeButton == null)
		{
			cancelRandomModeButton = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/CancelRandom"), new Vector3(0f, InterfaceBuilder.getRealYCoordinate(0f) + 1.3f, 0f), Quaternion.Euler(0f, 0f, 0f));
			cancelRandomModeButton.transform.parent = instance.transform;
		}
		else 
			cancelRandomModeButton.SetActive(true);

		if (findOpponentArea == null)
		{
			findOpponentArea = InterfaceBuilder.createBackField("Finding opponent", new Vector2(5.0f, 2.2f), new Vector2(0.5f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.Transparent);
			findOpponentArea.transform.position = new Vector3(0f, InterfaceBuilder.getRealYCoordinate(0.25f) + 1f, 0f);
			findOpponentArea.transform.parent = instance.transform;
			
			
			// The panel shows localized text above a loading-indicator sprite, both parented so
			// that hiding the panel hides them too.
			GameObject textCamera = TextCamera.createTextObject(
                                                Localization.GetText(LocalizibleStrings.StringEtalon.FindOpponent),
				                                Vector3.zero,0.12f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
			textCamera.GetComponent<TextMesh>().lineSpacing = 1f;
            textCamera.transform.parent = findOpponentArea.transform;
			textCamera.transform.localPosition = new Vector3(0f, 0.2f, -0.1f);
			
			
			GameObject indicator = AnimatedSprite.createTexturedSprite("Indivator",
			                                                           new Vector2(0.6f, 0.6f),
			                                                           (Resources.Load("Materials/GameScene/LoadingIndicator") as Material),
			                                                           false, new Vector2(0.5f, 0.5f));
			indicator.AddComponent<LoadingIndicator>();
			indicator.transform.parent = (findOpponentArea.transform);
			indicator.transform.localPosition = new Vector3(0f, -0.66f, -0.1f);
		}
		else 
			findOpponentArea.SetActive(true);
	}

	/// <summary>
	/// Reverses toogleOnRandomInterface; the lazily built objects are hidden, not destroyed, so the
	/// next search reuses them.
	/// </summary>
	public static void toogleOffRandomInterface()
	{
		choiseInterface.SetActive(true);
		quickPlayButton.SetActive(true);
		usersButton.SetActive(true);
		stonesSwitch.SetActive(true);
		endsSwitch.SetActive(true);

		if (cancelRandomModeButton != null)
			cancelRandomModeButton.SetActive(false);

		if (findOpponentArea != null)
			findOpponentArea.SetActive(false);
	}

	/// <summary>
	/// Repurposes the menu button as a back button (index 15) while the user list is open, and
	/// replays the idle clip on both models. If the saved-game push flag is set, it is cleared and
	/// list 2 is opened; otherwise list 0 is opened.
	/// </summary>
	public static void showUsersList() 
	{
		hideChooseInterface();	
		GameManagerScript.instance.gameInterface.menuButtonScript.index = 15;
		GameManagerScript.instance.gameInterface.menuButtonScript.GetComponentInChildren<TextMesh>().text = Localization.GetInstance().GetText("SettingMenu_BackButton");
		
		instance.firstModelBody.animation.Play(instance.animName);
		instance.secondModelBody.animation.Play(instance.animName);
        if (InterfaceScript.isPushAboutSavedGame)
        {
            InterfaceScript.isPushAboutSavedGame = false;
            ScrollList.showList(2);
        }
        else
            ScrollList.showList(0);
	}
		
		
	/// <summary>
	/// Undo of showUsersList: restores the controls, menu button index 0 and its menu label, then
	/// hides the list.
	/// </summary>
	public static void hideUserList()
	{
		showChooseInterface();
		GameManagerScript.instance.gameInterface.menuButtonScript.index = 0;
		GameManagerScript.instance.gameInterface.menuButtonScript.GetComponentInChildren<TextMesh>().text = Localization.GetInstance().GetText("Game_MenuButton");
		
		scroll.hideList();
	}
	
	/// <summary>
	/// Removes both models and the container, adds the tournament start button and table under this
	/// object, and then asks the game manager to set up the tournament.
	/// </summary>
	public static void showTournament()
	{
		instance.DestroyModels();
		Destroy(choiseInterface);
		
		tournamentStartButton = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/StartTournamentButton"), new Vector3(0f, -4.1f, 0f), Quaternion.Euler(0f, 0f, 0f));
		tournamentStartButton.transform.parent = instance.transform;
		
		GameObject tourTableObject = (GameObject)Instantiate(Resources.Load("Prefabs/GameScene/TournamentTable"), new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 0f, 0f));
		tourTableObject.transform.parent = instance.transform;
		GameManagerScript.instance.InicializeTournamentGame();
	}

	/// <summary>
	/// Does nothing in Photon offline mode. ScrollList materials are initialized first because the
	/// sprite is created with the offline material. The icon is inset from the top-right corner by
	/// 6% of the screen width on both axes. Online, Offline and busy (InGame or InQueue) each get
	/// their own material and scale; any other status leaves the icon unchanged.
	/// </summary>
	public static void setNetworkConnectionState(ExtendedUser.OnlinePlayerStatus newStatus)
	{
        if (PhotonNetwork.offlineMode)
            return;

		ScrollList.inicializeMaterials();
		
		if (networkStatusObject == null)
		{
			networkStatusObject = AnimatedSprite.createTexturedSprite("NetworkStatus", 
			                                                          new Vector2(0.262f, 0.36f),
			                                                          ScrollList.offlineStatusMaterial,
			                                                          false, new Vector2(0.5f, 0.5f));
			networkStatusObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			networkStatusObject.transform.position = new Vector3(InterfaceBuilder.getRealXCoordinate(1f) - InterfaceBuilder.getRealSizeX(0.06f),
			                                                     InterfaceBuilder.getRealYCoordinate(1f) - InterfaceBuilder.getRealSizeX(0.06f),
			                                                     0f);
		}
		
		if (newStatus == ExtendedUser.OnlinePlayerStatus.Online)
		{
			networkStatusObject.renderer.sharedMaterial = ScrollList.onlineStatusMaterial;
			networkStatusObject.transform.localScale = new Vector3(1.074f, 0.945f, 1.0f);
		}
		else if (newStatus == ExtendedUser.OnlinePlayerStatus.Offline)
		{
			networkStatusObject.renderer.sharedMaterial = ScrollList.offlineStatusMaterial;
			networkStatusObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		else if (newStatus == ExtendedUser.OnlinePlayerStatus.InGame || 
		         newStatus == ExtendedUser.OnlinePlayerStatus.InQueue)
		{
			networkStatusObject.renderer.sharedMaterial = ScrollList.busyStatusMaterial;
			networkStatusObject.transform.localScale = new Vector3(2.373f, 1.021f, 1.0f);
		}
	}
	
	/// <summary>
	/// Ignored while inactive. Picks the clip name and body prefab, rebuilds both models, and finds
	/// the body mesh named "man" or "woman". It then reapplies both saved countries, which also
	/// draws new heads. The opponent is shown unless a tournament is running.
	/// </summary>
	public void UpdateTeamSex(TeamSexType teamSex)
	{
		if (isActive == false)
			return;
		
		if (teamSex == TeamSexType.Male)
		{
			animName = "idleMen";
			UpdateModels(sceneManager.playerMenBodyPrefab, true);
			firstHumanBodyMesh = GFunc.GetChildByName(firstModelBody, "man");
			secondHumanBodyMesh = GFunc.GetChildByName(secondModelBody, "man");
		}
		else
		{
			animName = "idleWomen";
			UpdateModels(sceneManager.playerWomenBodyPrefab, false);	
			firstHumanBodyMesh = GFunc.GetChildByName(firstModelBody, "woman");
			secondHumanBodyMesh = GFunc.GetChildByName(secondModelBody, "woman");
			
		}	
		SetCountryForPlayer(Global.firstCountry, true);
		SetCountryForPlayer(Global.secondCountry, false);
		
		if (Global.playTournament == false)
			SetVisibleOponent(true);
		else
			SetVisibleOponent(false);
	}
	
	/// <summary>
	/// Returns a uniform scale for a player model by country; unlisted countries get the same value
	/// as USA, France and Sweden.
	/// </summary>
	public float GetCountryHumanGrowth(TeamCountry forCountry)
	{
		
		switch (forCountry)
		{
		case TeamCountry.Russia:
            return 2.2515f;
		case TeamCountry.Canada:
            return 2.28f;
		case TeamCountry.China:
            return 2.1374998f;
		case TeamCountry.Denmark:
            return 2.2087498f;
		case TeamCountry.France:
            return 2.2229998f;
		case TeamCountry.Germany:
            return 2.166f;
		case TeamCountry.Japan:
            return 2.1945f;
		case TeamCountry.Norway:
            return 2.2515f;
		case TeamCountry.Sweden:
            return 2.2229998f;
		case TeamCountry.Switzerland:
            return 2.166f;
		case TeamCountry.UK:
            return 2.1945f;
		case TeamCountry.USA:
            return 2.2229998f;
		default:
            return 2.2229998f;
		}
		
	}

    /// <summary>
    /// Stores the country in Global, updates the label, picks a random head id (passing the other
    /// player's id), records it on the scene manager, and replaces the old head. The body is then
    /// scaled and textured; for example, Canada scales the model by 2.28 on every axis. Head length
    /// and body material both follow team 0's sex for either player. The body mesh must already
    /// have been found by UpdateTeamSex.
    /// </summary>
    public void SetCountryForPlayer(TeamCountry country, bool forFirst)
    {
        GameObject playerHumanBody = null;
        bool attachLongHead = Global.teamsSexType[0] == TeamSexType.Male;
        GameObject parentForPlayer = null;
        if (forFirst)
        {
            Global.firstCountry = country;
            playerHumanBody = firstHumanBodyMesh;
            parentForPlayer = firstModelBody;

            firstTeamCountryTextMesh.text = sceneManager.GetCountryName(country);
            firstModelHeadId = sceneManager.GetRandomHeadPrefabId(Global.firstCountry, attachLongHead, secondModelHeadId);
            sceneManager.firstPlayerHead0Id = firstModelHeadId;

            // DestroyImmediate removes the old head before the new one is created on the same
            // body, so two heads never exist within one frame.
            if (firstHead != null)
                DestroyImmediate(firstHead);
            firstHead = 
                sceneManager.CreateHead(firstModelBody, sceneManager.GetHeadPrefabById(firstModelHeadId, attachLongHead));
            firstHead.GetComponent<Renderer>().enabled = true;
            GFunc.SetLayerForGameObject(firstHead, 13);
        }
        else
        {
            Global.secondCountry = country;
            playerHumanBody = secondHumanBodyMesh;
            parentForPlayer = secondModelBody;
            secondTeamCountryTextMesh.text = sceneManager.GetCountryName(country);

            secondModelHeadId = sceneManager.GetRandomHeadPrefabId(Global.secondCountry, attachLongHead, firstModelHeadId);
            sceneManager.secondPlayerHead0Id = secondModelHeadId;

            if (secondHead != null)
                DestroyImmediate(secondHead);
            secondHead = 
                sceneManager.CreateHead(secondModelBody, sceneManager.GetHeadPrefabById(secondModelHeadId, attachLongHead));
            secondHead.GetComponent<Renderer>().enabled = true;
            GFunc.SetLayerForGameObject(secondHead, 13);
        }

        float playerHeight = GetCountryHumanGrowth(country);
        parentForPlayer.transform.localScale = new Vector3(playerHeight, playerHeight, playerHeight);

        sceneManager.SetMaterialForModel(playerHumanBody, country, Global.teamsSexType[0]);
    }		

	/// <summary>
	/// Ignored while inactive. Replaces both models with fresh instances under chooseCamera at the
	/// mode offsets and registers both idle clips under the names animName can hold. Each model
	/// loops, starts at its own random normalized time so the pair usually do not move in step, and
	/// Sample applies that pose at once.
	/// </summary>
	public void UpdateModels(GameObject modelBodyPrefab, bool forMen)
	{	
		if (isActive == false)
			return;		

		DestroyModels();	
	
		firstModelBody = Instantiate(modelBodyPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		secondModelBody =  Instantiate(modelBodyPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		firstModelBody.transform.parent = chooseCamera.transform;
		secondModelBody.transform.parent = chooseCamera.transform;
						
		firstModelBody.transform.localPosition = firstPlayerOffset;
		secondModelBody.transform.localPosition = secondPlayerOffset;
		
		GFunc.SetLayerForGameObject(firstModelBody, 13);
		GFunc.SetLayerForGameObject(secondModelBody, 13);
		
		GFunc.SetUpdateForSkinnedMeshRenderer(firstModelBody, true);
		GFunc.SetUpdateForSkinnedMeshRenderer(secondModelBody, true);
		
		firstModelBody.animation.AddClip(idleMenAnim, "idleMen");
		firstModelBody.animation.AddClip(idleWomenAnim, "idleWomen");			

		secondModelBody.animation.AddClip(idleMenAnim, "idleMen");
		secondModelBody.animation.AddClip(idleWomenAnim, "idleWomen");			
	
		firstModelBody.animation.wrapMode = WrapMode.Loop;
		secondModelBody.animation.wrapMode = WrapMode.Loop;
		
		firstModelBody.animation.Play(animName);
		firstModelBody.animation[animName].normalizedTime = Random.Range(0f, 1f);
		firstModelBody.animation.Sample();
		secondModelBody.animation.Play(animName);
		secondModelBody.animation[animName].normalizedTime = Random.Range(0f, 1f);
		secondModelBody.animation.Sample();
		
		firstModelBody.layer = 13;
		secondModelBody.layer = 13;
	}

	/// <summary>
	/// Destroy is deferred, so the fields are cleared right away to let later checks and
	/// UpdateModels treat the models as gone within the same frame; the cached body meshes are
	/// cleared too.
	/// </summary>
	public void DestroyModels()
	{	
		if (firstModelBody)
		{
			firstModelBody.animation.Stop();
			Destroy(firstModelBody);
			firstModelBody = null;
			firstHumanBodyMesh = null;
		}	
			
		if (secondModelBody)
		{
			secondModelBody.animation.Stop();
			Destroy(secondModelBody);
			secondModelBody = null;
			secondHumanBodyMesh = null;
		}
	}
	
	/// <summary>
	/// Showing rebuilds the models through UpdateTeamSex, which does nothing while isActive is
	/// false; hiding only destroys the models and leaves the rest of the interface as it is.
	/// </summary>
	public void SetGUIVisible(bool visible)
	{		
		if (visible)
		{
	        UpdateTeamSex(Global.teamsSexType[0]);
		}
		else
		{
			DestroyModels();
		}
	}
}
