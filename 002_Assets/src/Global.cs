/*
 * Holds the game's shared state in static fields and runs startup once. The first Global to reach
 * Start becomes the persistent instance, calls OnStartApplication and survives scene loads; later
 * copies destroy themselves. Startup picks the store product ids, initializes the purchase system
 * with them and decides whether the full game is owned. Purchase and restore callbacks then update
 * ownership and the subscription date. Settings are written to and read back from a binary file
 * under the persistent data path in one fixed field order, after which trial and debug builds
 * override the stone and end counts. processWindowSizeChange rebuilds or moves live interface
 * objects to fit a new screen size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;


//	Главный класс игры. Инициализируется при старте игры. Здесь лежит часть настреек игрока.
//	Реализован в виде синглетона. Не удаляется при перезагрузке сцен.
public class Global : MonoBehaviour
{
	/// <summary>
	/// Set only in Start, by the first component that finds it null; it is the object used by
	/// DontDestroyOnLoad.
	/// </summary>
	public static Global               instance;
	
	/// <summary>
	/// Filled on the first call to GetDocumentsPath and reused afterwards; read it only through
	/// that method.
	/// </summary>
	private static string               documentsPath;          // Путь к папке с сохранениями

    /// <summary>
    /// Selects the Windows branch in CalculatePurchasesId and skips the debug stone and end
    /// override in LoadGameSetting.
    /// </summary>
    public static bool isWindows = false;

    public static string MainMenuScene = "MainMenu";
    public static string GameSettingScene = "GameSetting";
    public static string GameScene = "GameScene";
    public static string HelpScene = "HelpScene";
    public static string StatisticsScene = "Statistics";

    /// <summary>
    /// A trial build registers both products with the purchase system and asks the purchase manager
    /// whether the full game is owned; a non-trial build is treated as full in
    /// checkFullGamePurchase.
    /// </summary>
    public static bool isTrialBuild = true;                                                 // Флаг, устанавливает что мы имеем демо билд или полный
    public static bool isFullGame = false;                                                  // Текущий продукт в рамках серии полноценный или демо версия?
    public static bool isDebugEnabled = true;                                               // Флаг, указывает в каком режиме живет приложение, в отладочном или нет. 
    /// <summary>
    /// While false, IsCanPlaySinglePlayer returns true without reading any counters.
    /// </summary>
    public static bool isTrialEndsLimitation = false;                                       // Флаг ограничения на максимальное количество сыгранных концов (в демо версии)
    /// <summary>
    /// Together with isFullGame being false, makes LoadGameSetting reset the stone and end counts
    /// to 4 after loading.
    /// </summary>
    public static bool isTrialSettingsLimit = true;                                         // Флаг указывает что мы должны ограничить выбор количества камней и концов в игре для триального билда

    public static int savedScreenWidth;                                                     // Хранит текущую ширину экрана. Нужно для сохранения соотношения экрана.
    public static TimeSpan elapsedTime;
    private static BaseFunctions.CallDelegate callDelegate;
    
    /// <summary>
    /// Compared against the TrialStonesCount preference in IsCanPlaySinglePlayer;
    /// OnStartApplication lowers it to 1 in a debug build.
    /// </summary>
    public static int maxTrialEndsCount = 15;                                               // Количество бесплатных камней доступных в демо версии
    public static int maxFreeEndsInDay = 4;                                                // Количество бесплатных камней показываемых в сутки на полном билде !!
    public static int maxTrialIntervalInHours = 24;                                          // Интервал в течении которого можно получить бесплатные камни (чаcов)
	
    public static GameMode              gameMode = GameMode.None;                           // В данный момент может быть выбран только Единственый игрок против компьютера (None)						
    public static LoadGameAction        gameAction = LoadGameAction.StartNewGame;           // Продолжить игру или начать новую. Сейчас всегда начинаем новую.

	public static TeamSexType           teamSexType = TeamSexType.Male;                     // Устанавливаем пол команд в игре. Мужской или женский
    /// <summary>
    /// Holds two entries, one per team.
    /// </summary>
    public static TeamSexType[]         teamsSexType = new TeamSexType[2];                  // В случае одиночной игры в первую ячейку массива записываются пол первой команды, а во вторую пол второй. Сделано
                                                                                            // для возможности сменять пол в середине турнира.

    //--Start of game settings, this parameters saves at game beginning
    public static int                   stoneCount = 4;                                     // Устанавливаем количество камней для игры
    public static int                   endCount = 4;                                       // Устанавливаем количество концов

    /// <summary>
    /// Upper limits on stone and end counts; LoadGameSetting does not clamp to them.
    /// </summary>
    public static int                   maxStoneCount = 8;
    public static int                   maxEndCount = 10;

    public static TeamCountry           firstCountry = TeamCountry.USA;                     // Устанавливаем флаги первой и второй команд
    public static TeamCountry           secondCountry = TeamCountry.Canada;

    public static StoneColor            firstColor = StoneColor.Red;                        // Устанавливаем цвета камней для игры
    public static StoneColor            secondColor = StoneColor.Green;

    public static DifficultyLevel       difficultyLevel = DifficultyLevel.Easy;             // Устанавливаем уровень сложности для игры.
    //--End of game settings

	public static float                 musicGain               = 0.5f;                     // Громкость для музыки
	public static float                 sfxGain                 = 0.5f;                     // Громкость для эффектов
    public static bool                  showDemonstrationShoot  = true;                     // Устанавливаем показывать или нет демонстрацию камней в комментариях спортсмена на команду
    public static bool                  showFirstDemonstrationShoot = false;                // Устанавливаем показывать для команды демонстрацию камней спортмена расположенного возле кнопки команды
																				            // Эта фича была изобретена чтобы добавить какое-либо отличие в камнях спортсменов
    public static bool                  playTournament = false;                             // Переменная определяет играем мы матч или турнир. Она связана с событием при нажатии клавиши "дальше" или "продолжить"
	public static bool 					showedLogo 				= true;						// флаг проигрывания логотипа перед игрой

    private static bool                 getLocation = false;                                // Вспомогательная переменная. В начале сессии она false, после первого обращения к свойству GetDocumentsPath()
                                                                                            // становится true.

    

    public static string                gameFile = "game.bin";                              // Имя файла с сохранением для продолжения игры
    public static string                settingFile = "setting.bin";                        // Имя файла с настройками игры, такими как громкость звука, количество метров, концов и т.д.
    public static string                statisticsFile = "score.bin";                       // Имя файла с статистикой
    public static string                tournamentFile = "tournament.bin";                  // Имя файла с турниром для продолжения

    
    /// <summary>
    /// Both values are persisted as the last two fields of the settings file.
    /// </summary>
    public static bool isGameRated = false;
    public static int needShowRateDialogCount = 3;

    //--Product identifiers
    public static string FULL_GAME_PURCHASE = string.Empty;
    public static string NETWORK_GAME_PURCHASE = string.Empty;
    //----

    private static bool is_finishFullGamePurchase = false;
    private static PluginConstants.PurchaseTransactionResultDelegate delegateFullGamePurchase = null;

    void Update()
    {
    }

    /// <summary>
    /// Fills the two product id fields for the running platform and store; on any other platform,
    /// or an Android store not matched here, both stay empty. It must run before the purchase
    /// system is initialized, because OnStartApplication and makeFullGamePurchase pass these fields
    /// to it.
    /// </summary>
    public static void CalculatePurchasesId()
    {
        if (Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore)
            {
                FULL_GAME_PURCHASE = "000000065625";
                NETWORK_GAME_PURCHASE = "000000060450";
            }
            else if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
            {
                //too many changes in bundle so i just make it lowrcased
                FULL_GAME_PURCHASE = BaseFunctions.GetBundleName().ToLower() + ".fullgame";
                NETWORK_GAME_PURCHASE = BaseFunctions.GetBundleName() + ".nonrenewablesubscription.networkgame";
            }
        }
        else if (Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
            FULL_GAME_PURCHASE = BaseFunctions.GetBundleName() + ".fullver";
            NETWORK_GAME_PURCHASE = BaseFunctions.GetBundleName() + ".NonRenewableSubscription.NetworkGame";
        }
        else if (isWindows)
        {
            FULL_GAME_PURCHASE = "APP";
            NETWORK_GAME_PURCHASE = "onemonth.multiplayer.curling3d.dortador.com";
            // Only the Windows branch also hands the network product id to UserSubscription.
            UserSubscription.subscriptionProductId = NETWORK_GAME_PURCHASE;
        }
    }

	/// <summary>
	/// Console output depends on isDebugEnabled, but on the WP8 player the message always goes to
	/// WinLog, whatever the flag.
	/// </summary>
	public static void Log(string debugMessage)
	{
        if (isDebugEnabled) Debug.Log(debugMessage);
        if (Application.platform == RuntimePlatform.WP8Player) BaseFunctions.WinLog(debugMessage);
    }

    public static string Stack()
    {
        return StackTraceUtility.ExtractStackTrace();
    }

    /// <summary>
    /// Rebuilds or moves each interface object that depends on screen size, and only those that
    /// exist at that moment. Clearing isNormalizeDataReady first marks the cached size data as
    /// stale before any object is rebuilt.
    /// </summary>
    public void processWindowSizeChange() 
    {
        Debug.Log("WINDOWSIZECHANGED:" + Screen.width + "x" + Screen.height);
        InterfaceBuilder.isNormalizeDataReady = false;
        if (InterfaceBuilder.helpMenuObject != null && InterfaceBuilder.helpMenuObject.activeSelf)
        {
            // DestroyImmediate removes the old help menu at once, so it is gone before
            // CreateHelpMenu builds the new one.
            DestroyImmediate(InterfaceBuilder.helpMenuObject);
            InterfaceBuilder.CreateHelpMenu();
        }

        if (ChooseTeamInterfaceScript.instance != null && ChooseTeamInterfaceScript.instance.backBlueField != null)
        {
            // The old blue field is replaced by a new full-screen sprite, set at depth 3.5 so it
            // stays behind the menu.
            Destroy(ChooseTeamInterfaceScript.instance.backBlueField);
            ChooseTeamInterfaceScript.instance.backBlueField = AnimatedSprite.createTexturedSprite("Background", new Vector2(InterfaceBuilder.getRealSizeX(1), InterfaceBuilder.getRealSizeY(1)), Resources.Load("Materials/Other/BackgroundAlpha") as Material, false, new Vector2(0.5f, 0.5f));
            ChooseTeamInterfaceScript.instance.backBlueField.transform.localPosition = new Vector3(0f, 0f, 3.5f);
        }

        if (InterfaceBuilder.statisticObject != null && InterfaceBuilder.currentMenuObject == InterfaceBuilder.statisticObject)
        {
            DestroyImmediate(InterfaceBuilder.statisticObject);
            InterfaceBuilder.statisticObject = InterfaceBuilder.createStatisticMenu();
            // The rebuilt menu is made current again so the menu tracking still points at a live
            // object.
            InterfaceBuilder.currentMenuObject = InterfaceBuilder.statisticObject;
        }

        if (InterfaceScript.background != null)
        {
       
            Destroy(InterfaceScript.background);
            // screenSizeK scales the texture to the screen width, so the width fraction always
            // equals 1 and the height keeps the texture's aspect ratio. For a 1024x768 texture on
            // a 2048x1024 screen, k = 2, width = 1024*2/2048 = 1 and height = 768*2/1024 = 1.5
            // screen heights, so the sprite overfills vertically.
            float screenSizeK = 1f * Screen.width / InterfaceScript.forBackground.mainTexture.width;
            float backgroundRealX = 1f * InterfaceBuilder.getRealSizeX(InterfaceScript.forBackground.mainTexture.width * screenSizeK / Screen.width);
            float backgroundRealY = 1f * InterfaceBuilder.getRealSizeY(InterfaceScript.forBackground.mainTexture.height * screenSizeK / Screen.height);
            InterfaceScript.background = AnimatedSprite.createTexturedSprite("Background", new Vector2(backgroundRealX, backgroundRealY), InterfaceScript.forBackground, false, new Vector2(0.5f, 0.5f));

        }

        if (InterfacePlayerInfo.instance)
        {

            InterfacePlayerInfo.instance.transform.localPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0) + 0.7f + 1.3f, InterfaceBuilder.getRealYCoordinate(1) - 0.5f, 0f);
        }

        if (GameInterfaceScript.gameInterfaceMainMenuButton != null)
        {
            GameInterfaceScript.gameInterfaceMainMenuButton.transform.position = new Vector3(InterfaceBuilder.getRealXCoordinate(0) + 0.7f, InterfaceBuilder.getRealYCoordinate(1) - 0.33f, 0f);
        }

        if (SecondCameraScript.instance != null && SecondCameraScript.instance.cameraField.activeSelf)
        {
            SecondCameraScript.instance.SetViewPortRect(SecondCameraScript.instance.cam.camera.rect);
        }
    }

    /// <summary>
    /// Records the width at startup, for later comparison with the current screen width.
    /// </summary>
    private void SetWindowSizeChangedBehavior()
    {
        savedScreenWidth = Screen.width;                                                    
    }

    /// <summary>
    /// The width is saved and the call delegate is registered whether or not this copy becomes the
    /// instance. The delegate mutes all audio during an incoming call and restores full volume
    /// afterwards.
    /// </summary>
    void Start()
	{
        SetWindowSizeChangedBehavior();
		if (instance == null) 
        {
            instance = this;
            // Runs before DontDestroyOnLoad, so every startup step happens once, in the first
            // instance only.
            OnStartApplication();
		            
			DontDestroyOnLoad(transform.gameObject);
		}
		else 
		{
			Destroy(transform.gameObject);
		}

        BaseFunctions.SetCallingDelegate(delegate(bool is_call) 
        {
            Debug.Log("is incoming call: " + is_call);
            AudioListener.volume = is_call ? 0f : 1f;
        });
	}

	/// <summary>
	/// Order matters here. The debug build lowers the trial limit, push receivers are chosen by
	/// platform, and the product ids are calculated before being passed to the purchase system.
	/// Ownership is then checked, the device is kept awake, logging is started and notifications
	/// and the badge are cleared.
	/// </summary>
	public static void OnStartApplication()
	{
        Log("Unity Progect Debug mode:" + PluginParameters.pluginParameters.isDebugBuild);
		if(PluginParameters.pluginParameters.isDebugBuild) maxTrialEndsCount = 1;
		PhotonNetwork.AllocateViewID();

        if (Application.platform == RuntimePlatform.Android)
        {
            PushComponent.SetPushReceiver(AndroidPushReceiver.onReceivePushMessage);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PushComponent.SetPushReceiver(MasterNetwork.IosPushReseiver);
        }
        else if (Application.platform == RuntimePlatform.WP8Player)
        {
            PushComponent.SetPushReceiver(MasterNetwork.WP8PushReciever);
        }
        else if (Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX64 ||
                 Application.platform == RuntimePlatform.MetroPlayerX86)
        {
            PushComponent.SetPushReceiver(MasterNetwork.MetroPushReciever);
        }

        CalculatePurchasesId();

        //Запрос камней, только для демо версии
        if (isTrialBuild)
        {
            // A trial build registers the full game product along with the network product; a full
            // build registers the network product only.
            PurchaseManager.InicializePurchaseSystem(
                new string[] { FULL_GAME_PURCHASE, NETWORK_GAME_PURCHASE },
                OnProductPurchased,
                OnItemsRestored,
                null);
        }
        else //fullBuild 
        {
            PurchaseManager.InicializePurchaseSystem(
                new string[] { NETWORK_GAME_PURCHASE },
                OnProductPurchased,
                OnItemsRestored,
                null);
        }
        

		if (PluginParameters.pluginParameters.usedStoreName != PluginConstants.StoreNames.FBPayments)
		{
			// Passing true sets isFullGame to false in a trial build until a restore reports
			// success.
			checkFullGamePurchase(true);
		}
		
		BaseFunctions.AcquireWakeLock ();

        RemoteLogger.initialize();
        
        if (BaseFunctions.GetLocalNotificationCount() > 0)
        {
            BaseFunctions.ClearLocalNotifications();
        }
        BaseFunctions.SetBadgeNumber(0);
    }

    /// <summary>
    /// Called when a restore finishes. If a purchase was queued while the purchase system was still
    /// initializing, that purchase is started here. A successful restore then checks ownership
    /// again against the purchase manager.
    /// </summary>
    public static void OnItemsRestored(PluginConstants.PurchaseTransactionResult restoringResult)
    {
        Debug.Log("On Items Restored: " + restoringResult);
        if (is_finishFullGamePurchase)
        {
            Debug.Log("is_finishFullGamePurchase");
            finishStartFullGamePurchase();
        }

        if (restoringResult == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
        {
            checkFullGamePurchase(false);
        }
    }

	/// <summary>
	/// Either product extends the subscription by 31 days from the current server time. Only the
	/// full game product also sets isFullGame. Ids are compared without regard to case.
	/// </summary>
	public static void OnProductPurchased(string productId)
	{
		DateTime subscriptionExpirationDate = new DateTime();
        if (productId.ToLower() == NETWORK_GAME_PURCHASE.ToLower() ||
            productId.ToLower() == FULL_GAME_PURCHASE.ToLower()) 
        {
                subscriptionExpirationDate = UserSubscription.currentServerTime;

                UserSubscription.UpdateSubscription(
                    ExtendedUser.mainUser.idInServer,
                    subscriptionExpirationDate,
                    31,
                    null);

                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // On iOS the paying account's id and user name are also written to
                    // preferences.
                    BaseFunctions.SetStringToPreferences("PayFbAccount", ExtendedUser.mainUser.idInServer);
                    BaseFunctions.SetStringToPreferences("PayFbAccountUserName", ExtendedUser.mainUser.userName);
                }

                // Keeps the local expiry date in step with the 31-day extension sent to the
                // server.
                UserSubscription.subscriptionExpirationDate = UserSubscription.currentServerTime;
                UserSubscription.subscriptionExpirationDate = UserSubscription.subscriptionExpirationDate.AddDays(31);
        }

        if (productId.ToLower() == FULL_GAME_PURCHASE.ToLower())
        {
            isFullGame = true;
        }
	}

	/// <summary>
	/// The delegate is stored for finishStartFullGamePurchase. Without a network it is called at
	/// once with TransactionFailed. If the purchase system is not ready, the purchase is flagged
	/// for OnItemsRestored, and initialization is started with the full game product only unless it
	/// is already in progress.
	/// </summary>
	public static void makeFullGamePurchase(PluginConstants.PurchaseTransactionResultDelegate _delegate)
	{
		delegateFullGamePurchase = _delegate;
		if (BaseFunctions.IsNetworkAvailable())
		{
			if (PurchaseManager.isSystemInicialized)
			{
				finishStartFullGamePurchase();
			}
			else 
			{
				is_finishFullGamePurchase = true;
				if (!PurchaseManager.isInitialisationProcess)
				{
					PurchaseManager.InicializePurchaseSystem(
						new string[]{FULL_GAME_PURCHASE}, 
						OnProductPurchased, 
						OnItemsRestored,
						null);
				}
			}
		}
		else 
		{
			delegateFullGamePurchase(PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
	}

	public static void finishStartFullGamePurchase()
	{
		PurchaseManager.StartPurchaseProduct(FULL_GAME_PURCHASE, delegateFullGamePurchase, false);
	}

	/// <summary>
	/// Non-trial builds are always full. In a trial build, a restoring call clears the flag; any
	/// other call asks the purchase manager whether the bundle's full game product is owned.
	/// </summary>
	public static void checkFullGamePurchase(bool isRestoiring)
	{
		if (!isTrialBuild) 
		{
			isFullGame = true;
		}
		else if (isRestoiring) 
		{
			isFullGame = false; 
		}
		else 
		{
            isFullGame = PurchaseManager.IsProductAlreadyPurchased(BaseFunctions.GetBundleName() + ".fullgame");
		}
	}

	/// <summary>
	/// Random.Range with integer bounds excludes the upper bound, so candidates are values 1 to 4.
	/// The loop repeats until one differs from firstColor; for example, if firstColor has value 2,
	/// draws of 2 are rejected.
	/// </summary>
	public static void SetRandomSecondColor()
	{
	    while (true)
	    {
	        StoneColor tempColor = (StoneColor)UnityEngine.Random.Range(1, 5);
	        if (tempColor != firstColor)
	        {
	            secondColor = tempColor;
	            break;
	        }
	    }
	}

	public static bool ExistSave()
	{
		// A save exists when either the single game file or the tournament file is present.
		return File.Exists(GetDocumentsPath() + gameFile) || File.Exists(GetDocumentsPath() + tournamentFile);
    }

    /// <summary>
    /// persistentDataPath is read once and cached with a trailing slash, so callers append bare
    /// file names.
    /// </summary>
    public static string GetDocumentsPath()
    {
        if (!getLocation)
        {
            documentsPath = Application.persistentDataPath + "/";

            getLocation = true;
        }
        return documentsPath;
    }

    /// <summary>
    /// Returns true when the limitation is off, when the full game is owned, or when fewer trial
    /// ends have been used than maxTrialEndsCount; with 15, counts 0 to 14 pass. On the first
    /// refusal it sets a flag and stores the current time once; later refusals leave that time
    /// unchanged.
    /// </summary>
    public static bool IsCanPlaySinglePlayer()
    {
        if (!isTrialEndsLimitation) return true;

        CheckAvailableFreeStones();

        Global.Log("TrialStonesCount " + PlayerPrefs.GetInt("TrialStonesCount", 0));

        if (isFullGame || (PlayerPrefs.GetInt("TrialStonesCount", 0) < maxTrialEndsCount))
            return true;

        if (PlayerPrefs.GetInt("IsTrialStounsEnds", 0) == 0)
        {
            PlayerPrefs.SetInt("IsTrialStounsEnds", 1);
            
            PlayerPrefs.SetString("LastStonesIncreaseDate", System.DateTime.Now.ToString());

            Global.Log("LastStonesIncreaseDate saved " + DateTime.Now.ToString());
        }

        return false;
    }

    public static void CheckAvailableFreeStones()
    {
        Debug.Log("pass");
    }

    /// <summary>
    /// Removes both save files, each only if it exists.
    /// </summary>
    public static void DeleteSave()
    {
        if (File.Exists(GetDocumentsPath() + gameFile)) File.Delete(GetDocumentsPath() + gameFile);
        if (File.Exists(GetDocumentsPath() + tournamentFile)) File.Delete(GetDocumentsPath() + tournamentFile); 
    }

    /// <summary>
    /// Writes the fixed layout LoadGameSetting reads: five Int32 values (stones, ends, two colors,
    /// difficulty), two floats for gains, three booleans and one Int32. FileMode.Create replaces
    /// any earlier file.
    /// </summary>
    public static void SaveGameSetting()
    {
        FileStream fileStream = new FileStream(GetDocumentsPath() + settingFile, FileMode.Create);
	    BinaryWriter binaryWriter = new BinaryWriter(fileStream);
	    binaryWriter.Write(System.Convert.ToInt32(Global.stoneCount));
	    binaryWriter.Write(System.Convert.ToInt32(Global.endCount));
	    binaryWriter.Write(System.Convert.ToInt32(Global.firstColor));
	    binaryWriter.Write(System.Convert.ToInt32(Global.secondColor));
	    binaryWriter.Write(System.Convert.ToInt32(Global.difficultyLevel));
        binaryWriter.Write(Global.musicGain);
        binaryWriter.Write(Global.sfxGain);
        binaryWriter.Write(Global.showDemonstrationShoot);
        binaryWriter.Write(Global.showFirstDemonstrationShoot);
        binaryWriter.Write(Global.isGameRated);
        binaryWriter.Write(Global.needShowRateDialogCount);

        binaryWriter.Close();
		fileStream.Close();
    }

    /// <summary>
    /// Returns false instead of reading past the end, so a shorter file still loads, with these
    /// flags set to false.
    /// </summary>
    public static bool GlobalReadBoolean(BinaryReader reader, Stream fileStream)
    {
        if (fileStream.Position < fileStream.Length)
        {
            return reader.ReadBoolean();
        }
        return false;
    }

    /// <summary>
    /// The first seven fields must be present; the last four are read only while data remains. A
    /// missing file keeps the current values, and the trial and debug overrides below apply either
    /// way.
    /// </summary>
    public static void LoadGameSetting()
    {
        if (File.Exists(GetDocumentsPath() + settingFile))
        {
            FileStream fileStream = new FileStream(GetDocumentsPath() + settingFile, FileMode.Open);
            BinaryReader binaryReader = new BinaryReader(fileStream);
            Global.stoneCount = binaryReader.ReadInt32();
            Global.endCount = binaryReader.ReadInt32();
            Global.firstColor = (StoneColor) (binaryReader.ReadInt32());
            Global.secondColor = (StoneColor) (binaryReader.ReadInt32());

            // A second color that is None or equal to the first is replaced. For example, Red
            // first gives Green second; any other first color gives Red second.
            if (Global.secondColor == StoneColor.None || Global.secondColor == Global.firstColor)
            {
                if (Global.firstColor == StoneColor.Red) Global.secondColor = StoneColor.Green;
                else Global.secondColor = StoneColor.Red;
            }

			Global.difficultyLevel = (DifficultyLevel)binaryReader.ReadInt32();
			Global.musicGain = binaryReader.ReadSingle();
			Global.sfxGain = binaryReader.ReadSingle();
            Global.showDemonstrationShoot = GlobalReadBoolean(binaryReader, fileStream);
            Global.showFirstDemonstrationShoot = GlobalReadBoolean(binaryReader, fileStream);
            Global.isGameRated = GlobalReadBoolean(binaryReader, fileStream);
            // A file without this field keeps the current value, 3 by default.
            if (fileStream.Position < fileStream.Length) Global.needShowRateDialogCount = binaryReader.ReadInt32();
            binaryReader.Close();
			fileStream.Close(); 
        }

		if(isTrialSettingsLimit && !isFullGame)
		{
			stoneCount = 4;
			endCount = 4;
		}

        // Applied last, so on non-Windows debug builds it overrides both the saved values and the
        // trial limit with 1 stone and 2 ends.
        if (!isWindows && PluginParameters.pluginParameters.isDebugBuild)
		{
            Log("Debug Stones(1) and End(2) Count enabled");
			Global.stoneCount = 1;
		    Global.endCount = 2;
		}

    }
}
