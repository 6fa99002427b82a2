/*
 * Runs one curling match as a Unity component: it picks who throws, turns a drag on the ice into a
 * throw direction, force and curl, plays the skip and sweeper animations through delivery and
 * slide, then scores each end and decides the game. Update is the hub: each frame it reads the
 * touch point and calls UpdatePerformShoot, UpdateShowShoot and UpdateSweeping while their
 * shouldCall flags are set, and each call's return value becomes that flag's next value.
 * FixedUpdate adds curl and sweeping forces while the sweeping stage is active. Once every stone
 * has stopped, Update either hands the turn over through PrepareFieldForCurrentPlayer or scores
 * the end with DetermineWinnerForEnd and starts the next end or calls EndGame. SaveGame and
 * LoadGame share one binary file whose layout is their exact write and read order.
 */
using UnityEngine;
using System.IO;

public class GameManagerScript : MonoBehaviour {

    /// <summary>
    /// Seconds allowed per throw. PrepareForNewGame sets it to 20 for multiplayer and 30 otherwise,
    /// and PrepareFieldForCurrentPlayer copies it into currentPlayer.timeToShoot, which Update
    /// counts down. As a static it is shared by every instance and survives scene reloads.
    /// </summary>
    public static float timeForShoot = 20.0f;
    /// <summary>
    /// Assigned in Start, not Awake. Static methods such as getCurrentTurnOlayerIndex and
    /// NeedBuyGameDelegate dereference it without a null check, so they must not run before this
    /// component's Start.
    /// </summary>
    public static GameManagerScript instance;
	
	/// <summary>
	/// Divides metres by 0.3048 metres per foot and formats with two decimals, so 1.524 becomes
	/// "5.00". Used for the distance-to-centre message that Update shows after a stone stops inside
	/// play.
	/// </summary>
	public System.String MeterToFoot(float metr)
	{
		return (metr/0.3048F).ToString("f2");
	}
	
	[HideInInspector]
	public SceneManagerScript SManager;
	[HideInInspector]
	public GameInterfaceScript gameInterface;
	
	/// <summary>
	/// Taken from ConfirmBoxScript.instance in Awake; PrepareForNewGame uses it to ask whether to
	/// show the demonstration shot.
	/// </summary>
	ConfirmBoxScript confirmBox;
	
	//current physical stone object
	[HideInInspector]
	public GameObject currentStone;
	/// <summary>
	/// Cached StoneScript of currentStone. It is refreshed wherever currentStone gets a new stone
	/// (PrepareFieldForCurrentPlayer, LoadGame), so code that replaces currentStone elsewhere must
	/// refresh it too.
	/// </summary>
	StoneScript currentStoneScript;

	[HideInInspector]
	public GameObject mainCamera;
	/// <summary>
	/// Reassigned by ResetCameraScript from the camera's active script, so the Inspector value is
	/// replaced at Start.
	/// </summary>
	public MainCameraScript mainCameraScript;
    [HideInInspector]
    public GameObject secondCamera;
    public ScriptingCamera SKScriptingCamera;
	public SecondCameraScript SKMainScript;

	public SoundManager soundManager;
    [HideInInspector]
    public ComputerHelpHandScript helpHand;
    Localization texts;
	
	//temp fields for shoot
	[HideInInspector]
	public bool selectCurrentStone;
	/// <summary>
	/// selectCurrentStone (above) stays true while a drag that began on the stone controls the
	/// force arrow. selectAngularArrow stays true while the rotation sound plays after the curl
	/// arrow moved. The two exclude each other: a drag can only select the stone while the curl
	/// arrow is not selected.
	/// </summary>
	[HideInInspector]
	public bool selectAngularArrow;
	/// <summary>
	/// Countdown in seconds. It is set to 0.5 on every frame that the curl arrow still differs from
	/// angularForce by more than 0.5, and when it reaches zero the rotation sound stops and
	/// selectAngularArrow clears.
	/// </summary>
	public float tm_cAngle_sound;
	
	/// <summary>
	/// Becomes true once all stones have stopped after a push, or when the shot timer runs out.
	/// Update then resolves the turn. UpdateInfoOnTurn clears it for the next throw.
	/// </summary>
	[HideInInspector]
	public bool currentPlayerWent;

	/// <summary>
	/// Set by PushStone. Until currentPlayerWent is also set, Update checks each frame for stones
	/// leaving the sheet and for all motion stopping.
	/// </summary>
	[HideInInspector]
	public bool currentPlayerPushedStone;
	
	/// <summary>
	/// Impulse applied at release. For a human it is startForceDir times a 1.5 to 3 factor derived
	/// from the arrow length times 1820. For the computer it comes from SetForcesForStone.
	/// </summary>
	[HideInInspector]
	public Vector3 forceVec;
	/// <summary>
	/// Unit direction on the ice picked by the drag. It is clamped to within maxForceAngle degrees
	/// of straight ahead.
	/// </summary>
	Vector3 startForceDir;
	/// <summary>
	/// World point on the ice under the pointer this frame, or Vector3.zero when no key or touch is
	/// held. Zero is treated as "no touch" by both UpdatePerformShoot and UpdateSweeping.
	/// </summary>
	Vector3 touchPoint;
	
	//sweeping vars
	[HideInInspector]
	public bool sweeping;
	
	/// <summary>
	/// Capacity of sweeps and nearSweeps, which Start allocates once. When sweepCount reaches it,
	/// new strokes are ignored until UpdateInfoOnTurn resets the count. It also sets the per-stroke
	/// growth of biasAngularFactor in ApplySweeping.
	/// </summary>
	int maxSweepCount = 200;
	/// <summary>
	/// Midpoints of the broom strokes recorded for the current throw, written by UpdateSweeping and
	/// read by ApplySweeping.
	/// </summary>
	Vector3[] sweeps;
	/// <summary>
	/// Scratch buffer that ApplySweeping refills every physics step with the strokes lying near the
	/// stone along z.
	/// </summary>
	Vector3[] nearSweeps;
	/// <summary>
	/// Number of valid entries in sweeps; reset to 0 for every throw.
	/// </summary>
	[HideInInspector]
	public int sweepCount;
	/// <summary>
	/// Upper limit on how many nearby strokes count toward the forward push in one physics step.
	/// </summary>
	int sweepCountForSlur = 10;
	
	/// <summary>
	/// Position of the last recorded stroke. A new stroke counts only when the touch has moved more
	/// than minSweepLength world units from here.
	/// </summary>
	Vector3 lastSweepPos;
	/// <summary>
	/// Pointer position at the last recorded stroke. A stroke also requires the pointer to have
	/// moved on screen, so a held but still finger adds nothing.
	/// </summary>
	Vector2 lastSweepScreenPos;
	/// <summary>
	/// Minimum world distance in x/z between consecutive recorded strokes.
	/// </summary>
	float minSweepLength = 0.3f;
	
	/// <summary>
	/// Seconds between stroke checks while the player touches the stone area.
	/// </summary>
	float sweepTime = 0.1f;
	/// <summary>
	/// Degrees. Throw directions are clamped to plus or minus this value. A curl drag must exceed
	/// it to set angularForce; inside it, curl is cleared.
	/// </summary>
	float maxForceAngle = 20;
	float dropLine = 7.6f; //end of skip moving line
	float skipSpeed = 3.0f; //skip sprint speed and deceleration rate
	float skipStopTime = 2.0f; //deceleration time
	/// <summary>
	/// Seconds the sweepers take to move from their start poses to their places beside the sliding
	/// stone.
	/// </summary>
	float sweepersDriveUpTime = 2.0f;
	
	/// <summary>
	/// Pose given to the main camera in Start, before any game phase moves it.
	/// </summary>
	Vector3 startMainCameraPosition = new Vector3(2.375f, 2.0f, 0.7f);
	Quaternion startMainCameraRotation = new Quaternion(0.3f, 0, 0, 1);
	
	
	/// <summary>
	/// Last touch point used for the sweeping lean. The x difference between successive points is
	/// added to sweepLean.
	/// </summary>
	Vector3 lastSweepLean;
	Vector3 lastTouchPos;
	/// <summary>
	/// Lean of the sweeping blend, kept within -1 to 1 and written into the sweepAnim normalized
	/// times.
	/// </summary>
	float sweepLean;
	/// <summary>
	/// Time since the last stroke check, compared with sweepTime.
	/// </summary>
	float timeSinceLastSweep;
	
	
	/// <summary>
	/// The three stage flags are polled by Update in this order each frame. Each stage method's
	/// return value becomes its own flag. A stage can also raise the next flag, which then runs
	/// later in the same frame. CurrentPlayerWent clears all three.
	/// </summary>
	[HideInInspector]
	public bool shouldCallShowShoot;
	[HideInInspector]
	public bool shouldCallPerformShoot;
	[HideInInspector]
	public bool shouldCallSweeping;
	
	//sweepers position
	public Vector3 firstSweepPosition;
	/// <summary>
	/// Targets for the two sweepers, offset from the stone by (-0.7, 0, 0.2) and (0.6, 0, -0.1).
	/// UpdateSweeping recomputes them only offline or on the multiplayer side that has the turn.
	/// </summary>
	public Vector3 secondSweepPosition;
	
	
	[HideInInspector]
	public GamePhase gamePhase;
	[HideInInspector]
	public GameState gameState;
	/// <summary>
	/// Largest stone velocity seen during the current slide. ApplyAngularForce and the slide volume
	/// compare the current speed against it.
	/// </summary>
	[HideInInspector]
	public Vector3 startStoneVelocity;
	/// <summary>
	/// Divisor for the sideways curl force in ApplyAngularForce. It is reset to 0.4 each throw, and
	/// ApplySweeping raises it, so sweeping weakens that sideways push.
	/// </summary>
	[HideInInspector]
	public float biasAngularFactor;
	/// <summary>
	/// Minimum forward drag, in world units, before the force arrow appears or a release counts.
	/// Set to 0.05 in Start.
	/// </summary>
	float minShowForceArrow;
	/// <summary>
	/// Curl angle accepted on the previous frame. UpdatePerformShoot rejects a new angle that jumps
	/// by 90 degrees or more from it.
	/// </summary>
	[HideInInspector]
	public float lastSelectAngle;
    /// <summary>
    /// Owner of the stone returned by GetNearStone after a throw that improved the thrower's score
    /// or lowered the opponent's. Reset to None per end.
    /// </summary>
    public PlayerName winning;
	
	//this pair of results have relation to skip position
	[HideInInspector]
	public int firstPlayerPusherIndex;
	/// <summary>
	/// Both pusher indices pick which of four team members delivers, running 0 to 3 and wrapping.
	/// PrepareFieldForCurrentPlayer advances the current team's index on every second throw of that
	/// team.
	/// </summary>
	[HideInInspector]
	public int secondPlayerPusherIndex;
		
	//when false, then choice from skip index
	[HideInInspector]
	public bool firstPusherPushFirst;
	/// <summary>
	/// Paired with the pusher indices: true means the member at the current index has not yet
	/// thrown their first of two stones.
	/// </summary>
	[HideInInspector]
	public bool secondPusherPushFirst;
	
	/// <summary>
	/// Curl request from -180 to 180. The sign gives the direction and the size scales the spin and
	/// sideways force. A value of 0 at release means no curl was chosen, and a random value is then
	/// picked.
	/// </summary>
	public float angularForce = 0.0f;
	/// <summary>
	/// Created in Start with a reference back to this manager. It chooses the computer's throw and
	/// is updated every physics step while the stone slides.
	/// </summary>
	public ComputerPlayer computerPlayer;
	
	public Player firstPlayer;
	public Player secondPlayer;
	
	//stat count
	[HideInInspector]
	public int nextStoneName;
	/// <summary>
	/// nextStoneName (above) is a running counter used to name each newly created stone.
	/// totalPushStone counts the stones thrown by both teams in this end. It gates the
	/// free-guard-zone checks (fewer than 5 and fewer than 6) and the first-throw turn message.
	/// </summary>
	[HideInInspector]
	public int totalPushStone;
	
	/// <summary>
	/// Seconds left in the skip's glide after the drop clip starts. It also serves as the glide
	/// speed, so the skip slows linearly to a stop.
	/// </summary>
	float skipDamping;
	
	//num ends played (0 if first end)
	[HideInInspector]
	public int endPlayed;
	/// <summary>
	/// Same count as endPlayed but never capped by increaseEndPlayed. The end label shows
	/// endPlayShow + 1.
	/// </summary>
	public int endPlayShow; //show non zero value
	
	public Player currentPlayer;
	/// <summary>
	/// The team that starts the next end. DetermineWinnerForEnd sets it to the scoring team; it is
	/// left unchanged when no team scores.
	/// </summary>
	public Player nextStartPlayer;

	public Player gameWinner;
	/// <summary>
	/// firstWin and gameWinner are set from the win totals whenever an end finishes. A tie leaves
	/// firstWin true. In tournaments, Update uses firstWin to report the result.
	/// </summary>
	public bool firstWin;
	
	public TournamentManager tournamentManager;
	/// <summary>
	/// True when firstPlayer started the current end. ResetEnd sets it, and it drives the turn
	/// label and is saved with the game.
	/// </summary>
	bool isFirstStart;
	
	/// <summary>
	/// Countdown from sweepersDriveUpTime during the sweepers' drive-up. It is saved so a loaded
	/// game resumes mid-approach.
	/// </summary>
	[HideInInspector]
	public float sweepersCurrentTime;
	
	[HideInInspector]
	public SkipPhase skipPhase;
	[HideInInspector]
	public SweepPhase sweepPhase;

	/// <summary>
	/// Animation state most recently started on each sweeper by PlayRandomSweepAnimation. Its speed
	/// follows the stone speed in UpdateSweeping.
	/// </summary>
	AnimationState lastFirstSweeperAnim;
	AnimationState lastSecondSweeperAnim;

	/// <summary>
	/// Looping slide sound, started when the skip begins sliding. It is stopped and nulled when the
	/// stone leaves the sheet or the turn ends, so null means no slide sound is playing.
	/// </summary>
	SMAudioSource slideAudioSource;
	
	/// <summary>
	/// Seconds during which Update does nothing. PauseGame sets it.
	/// </summary>
	private float pauseTime = 0;
	
	/// <summary>
	/// Timers for the computer's sweeping. Sweeping is re-decided once per second, and
	/// computerSweepLeft flips the lean direction at the limits.
	/// </summary>
	float currentComputerSweepTime;
	bool computerSweepLeft;
	
    [HideInInspector]
	public bool showComputerHandHelp = false; //true when shoot first and ai hand hint is enable
	/// <summary>
	/// Set on the first demo throw. A second call of PrepareFieldForCurrentPlayer in demo mode then
	/// leaves for the help menu, so the demo plays one throw.
	/// </summary>
	bool showedDemo = false; //shown only one time if need view demo
	
	/// <summary>
	/// Saved and restored with the game; ResetEnd resets it at every end.
	/// </summary>
	int automaticShootMask;
	
	/// <summary>
	/// World x/z rectangle centred on the stone each frame. A touch inside it counts as sweeping.
	/// Start sets its size from stoneRadius with a margin of 5 by 3 units.
	/// </summary>
	Rect sweepRect;

	/// <summary>
	/// In multiplayer, UpdatePerformShoot copies shouldCallPerformShoot here, and UpdateShowShoot
	/// clears it.
	/// </summary>
	public bool lastPerformShoot;
	/// <summary>
	/// Elapsed time of the current scripted force drag in the help demo, reset whenever the hand
	/// advances a phase.
	/// </summary>
	public float timerForForce;

	/// <summary>
	/// Writes the whole match to Global.GetDocumentsPath() + Global.gameFile. FileMode.Create
	/// replaces any earlier file. The order of writes is the file format: LoadGame reads the same
	/// values in the same sequence, so any field added, removed or moved here must change
	/// identically there. Player references are stored as booleans meaning "is firstPlayer".
	/// Tournament progress goes to its own save through TournamentManager.
	/// </summary>
	public void SaveGame()
	{
		FileStream fs = new FileStream(Global.GetDocumentsPath() + Global.gameFile, FileMode.Create);
		BinaryWriter w = new BinaryWriter(fs);

		w.Write((int)Global.gameMode);
		w.Write((int)Global.teamsSexType[0]);
		w.Write(Global.stoneCount);
		w.Write(Global.endCount);
		w.Write((int)Global.firstCountry);
		w.Write((int)Global.secondCountry);
		w.Write((int)Global.firstColor);
		w.Write((int)Global.secondColor);
		w.Write((int)Global.difficultyLevel);
		w.Write(Global.playTournament);
		w.Write(selectCurrentStone);
		w.Write(currentPlayerWent);
		w.Write(currentPlayerPushedStone);
		w.Write(shouldCallShowShoot);
		w.Write(shouldCallPerformShoot);
		w.Write(shouldCallSweeping);
		w.Write(firstPusherPushFirst);
		w.Write(secondPusherPushFirst);
		w.Write(movedHog);
		w.Write(movedBackLine);
		w.Write(movedHouseLine);
		w.Write(showComputerHandHelp);
		w.Write(isFirstStart);
		w.Write(firstWin);
		w.Write((int)gamePhase);
		w.Write((int)gameState);
		w.Write((int)skipPhase);
		w.Write((int)sweepPhase);
		w.Write(endPlayed);
		w.Write(nextStoneName);
		w.Write(totalPushStone);
		w.Write(firstPlayerPusherIndex);
		w.Write(secondPlayerPusherIndex);
		w.Write(automaticShootMask);
		w.Write((int)winning);

		w.Write(biasAngularFactor);
		w.Write(angularForce);
		w.Write(lastSelectAngle);
		w.Write(skipDamping);
		w.Write(sweepersCurrentTime);

		GFunc.WriteVector3(w, forceVec);
		GFunc.WriteVector3(w, startForceDir);
		GFunc.WriteVector3(w, startStoneVelocity);

		firstPlayer.SaveToStream(w);
		secondPlayer.SaveToStream(w);

		// A null currentPlayer, as after EndGame, is written as false and reloads as secondPlayer.
		w.Write(currentPlayer == firstPlayer);
		w.Write(nextStartPlayer == firstPlayer);

		mainCameraScript.SaveToStream(w);
		SKScriptingCamera.SaveToStream(w);
		helpHand.SaveToStream(w);

		// The skip and sweepers that matter are those of the team on turn; index 0 or 1.
		int turnIndex = GameManagerScript.getCurrentTurnOlayerIndex();

		GameObject skip = SManager.playerSkip[turnIndex];
		GFunc.WriteVector3(w, skip.transform.position);
		GFunc.WriteQuaternion(w, skip.transform.rotation);
		w.Write(skip.animation.isPlaying);

		// Stores how far the skip's clip has progressed. Init stores 0, PushStone uses jump,
		// SlideWithStone uses slide, and DropStone and every later phase use drop, matching the
		// clip LoadGame replays.
		float modelAnimTime = 0.0f;

		if (skipPhase == SkipPhase.PushStone)
			modelAnimTime = skip.animation["jump"].normalizedTime;

		if (skipPhase == SkipPhase.SlideWithStone)
			modelAnimTime = skip.animation["slide"].normalizedTime;

		if (skipPhase >= SkipPhase.DropStone)
			modelAnimTime = skip.animation["drop"].normalizedTime;
		
		w.Write(modelAnimTime);
	
		GFunc.WriteVector3(w, SManager.playerFirst[turnIndex].transform.position);
		GFunc.WriteQuaternion(w, SManager.playerFirst[turnIndex].transform.rotation);
		GFunc.WriteVector3(w, SManager.playerSecond[turnIndex].transform.position);
		GFunc.WriteQuaternion(w, SManager.playerSecond[turnIndex].transform.rotation);

		// The scene manager writes its stones after all player and model data. LoadGame reads them
		// in that same position.
		SManager.SaveToStream(w, currentStone);
		computerPlayer.SaveToStream(w);

		// The writer is closed before the stream it wraps.
		w.Close();
		fs.Close();

		if (Global.playTournament)
			tournamentManager.Save();
	}
	
	/// <summary>
	/// Reads the file written by SaveGame in the same order and rebuilds the scene. It restores
	/// globals and flags, players, cameras and help hand, then recreates models and panels, poses
	/// the skip and sweepers, and finally restores stones and the computer player. FileMode.Open
	/// throws when the file does not exist, so it must only run when a save is present. StartGame
	/// calls it after UpdateInfoOnTurn, so every per-throw field read here overrides those resets.
	/// </summary>
	public void LoadGame()
	{
		FileStream fs = new FileStream(Global.GetDocumentsPath() + Global.gameFile, FileMode.Open);
		BinaryReader r = new BinaryReader(fs);

		Global.gameMode = (GameMode)r.ReadInt32();
        Global.Log("LOAD GAME WITH " + Global.gameMode);
		Global.teamsSexType[0] = (TeamSexType)r.ReadInt32();
		Global.stoneCount = r.ReadInt32();
		Global.endCount = r.ReadInt32();
		Global.firstCountry = (TeamCountry)r.ReadInt32();
		Global.secondCountry = (TeamCountry)r.ReadInt32();
		Global.firstColor = (StoneColor)r.ReadInt32();
		Global.secondColor = (StoneColor)r.ReadInt32();
		Global.difficultyLevel = (DifficultyLevel)r.ReadInt32();
		Global.playTournament = r.ReadBoolean();
		selectCurrentStone = r.ReadBoolean();
		currentPlayerWent = r.ReadBoolean();
		currentPlayerPushedStone = r.ReadBoolean();
		shouldCallShowShoot = r.ReadBoolean();
		shouldCallPerformShoot = r.ReadBoolean();
		shouldCallSweeping = r.ReadBoolean();
		firstPusherPushFirst = r.ReadBoolean();
		secondPusherPushFirst = r.ReadBoolean();
		movedHog = r.ReadBoolean();
		movedBackLine = r.ReadBoolean();
		movedHouseLine = r.ReadBoolean();
		showComputerHandHelp = r.ReadBoolean();
		isFirstStart = r.ReadBoolean();
		firstWin = r.ReadBoolean();
		gamePhase = (GamePhase)r.ReadInt32();
		gameState = (GameState)r.ReadInt32();
		skipPhase = (SkipPhase)r.ReadInt32();
		sweepPhase = (SweepPhase)r.ReadInt32();
		endPlayed = r.ReadInt32();
		// The display counter is not stored separately; it restarts equal to endPlayed.
		endPlayShow = endPlayed;
		nextStoneName = r.ReadInt32();
		totalPushStone = r.ReadInt32();
		firstPlayerPusherIndex = r.ReadInt32();
		secondPlayerPusherIndex = r.ReadInt32();
		automaticShootMask = r.ReadInt32();
		winning = (PlayerName)r.ReadInt32();

		biasAngularFactor = r.ReadSingle();
		angularForce = r.ReadSingle();
		lastSelectAngle = r.ReadSingle();
		skipDamping = r.ReadSingle();
		sweepersCurrentTime = r.ReadSingle();

		forceVec = GFunc.ReadVector3(r);
		startForceDir = GFunc.ReadVector3(r);
		startStoneVelocity = GFunc.ReadVector3(r);

		firstPlayer.LoadFromStream(r);
		secondPlayer.LoadFromStream(r);

		// The first boolean picks the current player and the second picks the next end's starter,
		// both as "is firstPlayer".
		bool firstPlayerNext = r.ReadBoolean();

		if (firstPlayerNext)
			currentPlayer = firstPlayer;
		else
			currentPlayer = secondPlayer;
			
		firstPlayerNext = r.ReadBoolean();
			
		if (firstPlayerNext)
			nextStartPlayer = firstPlayer;
		else
			nextStartPlayer = secondPlayer;

		mainCameraScript.LoadFromStream(r);
		SKScriptingCamera.LoadFromStream(r);
		helpHand.LoadFromStream(r);

		// Models and scene objects are rebuilt before the saved transforms below are applied to
		// them, otherwise the reset would undo those poses.
		SManager.CreatePlayerModels();
		SManager.ResetSceneObjects();
		SManager.ResetSkipAnimation();

		gameInterface.playerPanel.createStones();
		UpdateInterfaceScoreInfo();
		
		// Restores the help panel for a running demonstration, unless the hand was already in its
		// ToOutA1 or ToOutA2 exit phases.
		if (showComputerHandHelp && helpHand.handPhase != HelpPhase.ToOutA1 && helpHand.handPhase != HelpPhase.ToOutA2)
		{
			gameInterface.helpPanel.ShowPanel(0.0f);
			gameInterface.helpPanel.SetTextForHelpPhase(helpHand.handPhase);
		}	

		int turnIndex = getCurrentTurnOlayerIndex();
		
		// Team models are visible only once delivery has started.
		SManager.ShowHumanModels(skipPhase != SkipPhase.Init);
		
		// The stone carried by the skip is shown from the start of delivery through DropStone;
		// after release the physical stone replaces it.
		GFunc.SetObjectVisible(SManager.kinematicStone[turnIndex], skipPhase != SkipPhase.Init && skipPhase <= SkipPhase.DropStone);

		if (gameState != GameState.EndPlay)
		{
			if (skipPhase == SkipPhase.Init)
			{
				// Uses the same rule as Update for when the shot timer is visible: a human player,
				// no demonstration hand, and not Easy.
				if (currentPlayer != null && currentPlayer.type == PlayerType.Human && !showComputerHandHelp && Global.difficultyLevel != DifficultyLevel.Easy)
					gameInterface.timePanel.SetGUIVisible(true);

				SManager.angularForceArrowScript.SetAngle(angularForce);
			}

			// The active UI stone is the next unused one, stoneCount - stoneUsed, and it is marked
			// only before release.
			if (skipPhase < SkipPhase.DropedStone)
				gameInterface.playerPanel.ActivateStone(currentPlayer == firstPlayer, Global.stoneCount - currentPlayer.stoneUsed);

			gameInterface.playerPanel.SetTurnLabel(!isFirstStart);
			
			// A save made mid-delivery resumes the looping slide sound.
			if (skipPhase != SkipPhase.Init)
				slideAudioSource = soundManager.PlaySound("Sounds/slide", AudioSourceType.Sound, true);

			GameObject skip = SManager.playerSkip[turnIndex];

			skip.transform.position = GFunc.ReadVector3(r);
			skip.transform.rotation = GFunc.ReadQuaternion(r);

			bool animPause = r.ReadBoolean();
			float modelAnimTime = r.ReadSingle();

			// Replays the same clip SaveGame sampled and jumps to the saved normalized time. In
			// Init no clip plays.
			string playClipName = string.Empty;

			if (skipPhase == SkipPhase.PushStone)
				playClipName = "jump";

			if (skipPhase == SkipPhase.SlideWithStone)
				playClipName = "slide";

			if (skipPhase >= SkipPhase.DropStone)
				playClipName = "drop";

			if (playClipName != string.Empty)
			{
				skip.animation.Play(playClipName);
				skip.animation[playClipName].normalizedTime = modelAnimTime;
			}

			SManager.playerFirst[turnIndex].transform.position = GFunc.ReadVector3(r);
			SManager.playerFirst[turnIndex].transform.rotation = GFunc.ReadQuaternion(r);
			SManager.playerSecond[turnIndex].transform.position = GFunc.ReadVector3(r);
			SManager.playerSecond[turnIndex].transform.rotation = GFunc.ReadQuaternion(r);

			// Sweepers restart on a random clip rather than a saved one, which also refreshes
			// lastFirstSweeperAnim and lastSecondSweeperAnim.
			PlayRandomSweepAnimation(true);
			PlayRandomSweepAnimation(false);

			SManager.SetModelHeadPrefab(false, Global.teamsSexType[0] == TeamSexType.Male, Global.teamsSexType[0] == TeamSexType.Male);

			UpdateSceneForPlayer();

			GFunc.SetUpdateForSkinnedMeshRenderer(SManager.playerSkip[turnIndex], true);
			GFunc.SetUpdateForSkinnedMeshRenderer(SManager.playerFirst[turnIndex], true);
			GFunc.SetUpdateForSkinnedMeshRenderer(SManager.playerSecond[turnIndex], true);

			// The shot timer restarts at its full length instead of the saved remainder.
			currentPlayer.timeToShoot = timeForShoot;
		}

		// Stones come back after the skip block and before the computer player, matching the write
		// order.
		currentStone = SManager.LoadFromStream(r);
		computerPlayer.LoadFromStream(r);

		// The computer listener cannot be stored in the file, so every stone flagged
		// shouldSetNotified is linked to computerPlayer again.
		for (int i = 0; i < SManager.stones.Count; ++i)
		{
			GameObject stone = SManager.stones[i];
			StoneScript stoneScript = stone.GetComponent<StoneScript>();

			if (stoneScript.shouldSetNotified)
				stoneScript.computerNotified = computerPlayer;
		}

		// currentStone can be null, for example after the thrown stone left the sheet.
		if (currentStone)
		{
			currentStoneScript = currentStone.GetComponent<StoneScript>();
			SManager.SetColorForCurrentStone(currentStone, currentStoneScript.stoneColor);
			computerPlayer.OnUpdateCurrentStone();
		}

		r.Close();
		fs.Close();

		// A new TournamentManager replaces the field and reads its own save.
		if (Global.playTournament)
		{
			tournamentManager = new TournamentManager();
			tournamentManager.Load();
		}
	}

	/// <summary>
	/// Returns 0 when the first team is on turn and 1 otherwise, comparing player names rather than
	/// references. It falls back to 0 when currentPlayer or firstPlayer is null, as after EndGame,
	/// so indexes into the SManager team arrays stay valid. It reads the static instance.
	/// </summary>
	public static int getCurrentTurnOlayerIndex()
	{
		if (instance.currentPlayer != null && instance.firstPlayer != null)
		{
			if (instance.currentPlayer.name == instance.firstPlayer.name)
				return 0;

			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Offline, it saves the game on pause except during the demo, after the game ended, or on team
	/// selection. Online, while on the network team menu and marked Online, it disconnects, reports
	/// the user Offline, closes the user list and any invite dialog, and calls the reconnect prompt
	/// callback as if OK were pressed.
	/// </summary>
	public void OnApplicationPause()
	{
		if (Global.gameAction != LoadGameAction.ShowDemo && gameState != GameState.EndPlay && gameState != GameState.ChooseTeam && PhotonNetwork.offlineMode)
			SaveGame();

		if (!PhotonNetwork.offlineMode && InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamNetworkMenu
			&& ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
		{
			PhotonNetwork.Disconnect();
			ExtendedUser.UpdatePlayerStatus(ExtendedUser.mainUser.idInServer, ExtendedUser.OnlinePlayerStatus.Offline, ChooseTeamInterfaceScript.setNetworkConnectionState, null);

			if (ChooseTeamInterfaceScript.scroll != null && ChooseTeamInterfaceScript.scroll.isListShowed)
				ChooseTeamInterfaceScript.hideUserList();

			if (InvitePanel.isInvitationShowed || InvitePanel.isInvitationHidden)
				InvitePanel.CloseInviteDialog();

			MasterNetwork.reconnectMessageDelegate(WindowManager.PressedButton.ButtonOk);
		}
	}

	/// <summary>
	/// Stores the phase and fans it out. StoneSmothMove gets the push flag for PushStone, MovedHog
	/// and MovedBackLine. Both cameras get the phase, except that the watching multiplayer side
	/// gets ImmediateHog when MultiplayerPlayControl.on_mode is 3. PrepareFieldForShoot resets the
	/// second camera and raises its viewport, and any other phase lowers it.
	/// updateOnlyTargetForCameras is passed through unchanged to both camera scripts.
	/// </summary>
	public void SetGamePhase(GamePhase phaseValue, bool updateOnlyTargetForCameras)
	{
		gamePhase = phaseValue;

		if (gamePhase == GamePhase.PushStone || gamePhase == GamePhase.MovedHog || gamePhase == GamePhase.MovedBackLine)
			StoneSmothMove.setPushPhase(true);
		else
			StoneSmothMove.setPushPhase(false);

		if (Global.gameMode == GameMode.Multiplayer && !NetworkLayer.isOnTurnSide() && MultiplayerPlayControl.on_mode == 3)
		{
			mainCameraScript.UpdateGamePhase(GamePhase.ImmediateHog, false, updateOnlyTargetForCameras);
			SKScriptingCamera.UpdateGamePhase(GamePhase.ImmediateHog, false, updateOnlyTargetForCameras);
		}
		else
		{
			mainCameraScript.UpdateGamePhase(gamePhase, false, updateOnlyTargetForCameras);
			SKScriptingCamera.UpdateGamePhase(gamePhase, false, updateOnlyTargetForCameras);
		}

		if (phaseValue == GamePhase.PrepareFieldForShoot)
		{
			SKMainScript.ResetCamera();
			SKMainScript.SetViewPortRect(new Rect(0.02f, 0.58f, 0.266f, 0.28f));

			if (currentPlayer != null && currentPlayer.type == PlayerType.Human)
			{
				if (Global.gameMode != GameMode.Multiplayer || NetworkLayer.isOnTurnSide())
				{
					// The aiming flag is placed only on the device whose human player aims.
					SceneManagerScript.instance.navigation_Flag.transform.position = new Vector3(0.2f, 0.0f, 41.2f);
					SceneManagerScript.instance.navigation_Flag.transform.localEulerAngles = new Vector3(270.0f, 0.0f, 0.0f);
				}
			}
		}
		else
		{
			SKMainScript.SetViewPortRect(new Rect(0.02f, 0.1f, 0.266f, 0.28f));
			// Moving the flag far outside the scene hides it without deactivating it.
			SceneManagerScript.instance.navigation_Flag.transform.position = new Vector3(-555.0f, -555.0f, -555.0f);
		}
	}

	/// <summary>
	/// Fetches the active camera scripts for both cameras. The cast assumes the main camera's
	/// active script is a MainCameraScript and throws otherwise.
	/// </summary>
	public void ResetCameraScript()
	{
		mainCameraScript = (MainCameraScript)ScriptingCamera.GetActiveScript(mainCamera);
		SKScriptingCamera = ScriptingCamera.GetActiveScript(SKMainScript.cam);
	}

	/// <summary>
	/// Starts a pause of pTime seconds only when realyPause is true, and returns false in every
	/// case.
	/// </summary>
	public bool PauseGame(float pTime, bool realyPause)
	{
		if (realyPause)
			pauseTime = pTime;

		return false;
	}
	
	/// <summary>
	/// Finds scene objects by name: MainCamera, SecondCamera, SceneManager, GameInterface and
	/// ComputerHelpHand. A renamed object makes the lookup or the following GetComponent fail.
	/// Start relies on helpHand, SManager and gameInterface found here.
	/// </summary>
	public void Awake()
	{
		mainCamera = GameObject.Find("MainCamera");
		
        secondCamera = GameObject.Find("SecondCamera");
		SKScriptingCamera = secondCamera.GetComponent<ScriptingCamera>();
		SKMainScript = secondCamera.GetComponent<SecondCameraScript>();
		SManager = GameObject.Find("SceneManager").GetComponent<SceneManagerScript>();
		gameInterface = GameObject.Find("GameInterface").GetComponent<GameInterfaceScript>();
        helpHand = GameObject.Find("ComputerHelpHand").GetComponent<ComputerHelpHandScript>();
		confirmBox = ConfirmBoxScript.instance;
	}
	
	// Use this for initialization
	public void Start () {
		
		// instance is set first because StartGame, which can run at the end of this method,
		// reaches code that reads it.
		instance = this;
		soundManager = SoundManager.GetInstance();
		
		minShowForceArrow = 0.05f;
		pauseTime = 0;

        showComputerHandHelp = false;
        // The demonstration state starts off and the hand is reset; PrepareForNewGame may switch
        // it on.
        helpHand.ResetHand();

		ResetCameraScript();
		
		// Both stroke buffers are allocated once at maxSweepCount and reused every throw.
		sweeps = new Vector3[maxSweepCount];
		nearSweeps = new Vector3[maxSweepCount];

		// Fresh Player objects are created on every scene load; PrepareForNewGame or LoadGame
		// fills them.
		firstPlayer = new Player();
		secondPlayer = new Player();
		
		computerPlayer = new ComputerPlayer(this);
		
		//set start camera
		mainCamera.transform.position = startMainCameraPosition;
		mainCamera.transform.rotation = startMainCameraRotation;
		
		gameInterface.playerPanel.SetGUIVisible(false);
		gameInterface.timePanel.SetGUIVisible(false);
	
		// The sweep area is wider than it is long, extending well beyond the stone's diameter on
		// each axis.
		sweepRect.width = SManager.stoneRadius * 2 + 5;
		sweepRect.height = SManager.stoneRadius * 2 + 3;

		texts = Localization.GetInstance();

        helpHand.MoveTo(new Vector3((float)InterfaceBuilder.getRealXCoordinate(1.2F), 0.2F));

		// The scene opens on team choice unless a saved game is being loaded or the demo is shown.
		// In that case the choice UI is switched off and the match starts at once.
		gameState = GameState.ChooseTeam;

		if (Global.gameAction == LoadGameAction.LoadLastGame || Global.gameAction == LoadGameAction.ShowDemo)
		{
			ChooseTeamInterfaceScript.choiseInterface.SetActive(false);
			ChooseTeamInterfaceScript.instance.backBlueField.SetActive(false);
			ChooseTeamInterfaceScript.instance.chooseCamera.SetActive(false);
			
			StartGame();
		}
	}
	
	/// <summary>
	/// Only for tournament play: creates the tournament with the player's country and a random
	/// opponent, updates titles and flags, and switches to the tournament table state.
	/// </summary>
	public void InicializeTournamentGame()
	{
		if (Global.playTournament)
		{
			tournamentManager = new TournamentManager();
			tournamentManager.SetPlayerCountry(Global.firstCountry);
			tournamentManager.SetRandomCountry();
			tournamentManager.UpdatePlayerTitle();
			
			gameState = GameState.ShowTournament;
			TournamentTable.CreateFlags();
		}
	}

	/// <summary>
	/// Handles the purchase prompt. OK buys at once in the editor, or starts a real purchase behind
	/// a wait box. Cancel deletes the save when the tournament is at level 0 or 3 or the player
	/// lost; otherwise it saves an offline game that has models, then loads the main menu. The
	/// additional button restores purchases: success counts as a purchase, while failure or
	/// deferral shows an error box whose button returns to the main menu.
	/// </summary>
	public static void NeedBuyGameDelegate(WindowManager.PressedButton pressedButton)
	{
        switch (pressedButton)
        {
            case WindowManager.PressedButton.ButtonOk:
                if (Application.isEditor)
                {
                    Global.OnProductPurchased(Global.FULL_GAME_PURCHASE);
                    OnGameBuyingResult(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
                }
                else
                {
                    WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingLabel), false);
                    Global.makeFullGamePurchase(OnGameBuyingResult);
                }
                break;
            case WindowManager.PressedButton.ButtonCancel:
                bool saveDeleted = false;

                if (instance.gameState == GameState.ShowTournament && Global.playTournament)
                {
                    if (instance.tournamentManager.currentPairLevel == 0
                        || instance.tournamentManager.isPlayerLose
                        || instance.tournamentManager.currentPairLevel == 3)
                    {
                        Global.DeleteSave();
                        saveDeleted = true;
                    }
                }

                // The playerSkip[0] check keeps a match whose models were never created from being
                // saved.
                if (!saveDeleted && PhotonNetwork.offlineMode && SceneManagerScript.instance.playerSkip[0] != null)
                    instance.SaveGame();
                InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.MainMenu;
                Application.LoadLevel(Global.MainMenuScene);
                break;

            case WindowManager.PressedButton.ButtonAdditional:
                WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.RestoringPurchases), false);
                IosPurchaseComponent.StartRestoringPurchases(delegate (PluginConstants.PurchaseTransactionResult purchaseResult)
                {
                    if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
                    {
                        OnGameBuyingResult(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
                    }
                    else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionFailed)
                    {
                        WaitBox.hideWaitBox();
                        ConfirmBoxScript.instance.ShowBoxAtScreenCenter(OnPurchasinError, Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingError), 0, ConfirmBoxScript.ButtonSet.Yes);
                    }
                    else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionDeferred)
                    {
                        WaitBox.hideWaitBox();
                        ConfirmBoxScript.instance.ShowBoxAtScreenCenter(OnPurchasinError, Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingError), 0, ConfirmBoxScript.ButtonSet.Yes);
                    }
                });
                break;
        }
    }
	
	/// <summary>
	/// Hides the wait box, then on success marks the full game and extends the subscription 31 days
	/// from the current server time. It updates the server only when the user has a server id, and
	/// updates the local expiry in every case. It also sets the GameBuyedButNotSubscribed
	/// preference and, in multiplayer, starts connecting. Failure shows an error box; any other
	/// result only hides the wait box.
	/// </summary>
	public static void OnGameBuyingResult(PluginConstants.PurchaseTransactionResult result)
	{
		WaitBox.hideWaitBox();
		
		if (result == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
		{
			Global.isFullGame = true;
			
			System.DateTime newServerTime = UserSubscription.currentServerTime;
		
			Global.Log("Update subscription on 31 day cause buyed full game");
			
			if (ExtendedUser.mainUser.idInServer != string.Empty)
				UserSubscription.UpdateSubscription(ExtendedUser.mainUser.idInServer, newServerTime, 31, null);
			
			BaseFunctions.SetStringToPreferences("GameBuyedButNotSubscribed", "true");
				
			// Example: a server time of day N gives an expiry of day N + 31.
			UserSubscription.subscriptionExpirationDate = UserSubscription.currentServerTime;
			UserSubscription.subscriptionExpirationDate = UserSubscription.subscriptionExpirationDate.AddDays(31);
			
        	if (Global.gameMode == GameMode.Multiplayer)
				MasterNetwork.StartConnectFBAndPhoton();
			
		}
		else if (result == PluginConstants.PurchaseTransactionResult.TransactionFailed)
		{
			ConfirmBoxScript.instance.ShowBoxAtScreenCenter(OnPurchasinError, Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingError), 0, ConfirmBoxScript.ButtonSet.Yes);
		}
	}
	
	/// <summary>
	/// Whatever button closed the error box, the game returns to the main menu.
	/// </summary>
	public static void OnPurchasinError(WindowManager.PressedButton pressedButton)
	{
		InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.MainMenu;
		Application.LoadLevel(Global.MainMenuScene);
	}
	
	/// <summary>
	/// Switches to Playing and either sets up a fresh match (new game or demo) or restores the
	/// saved one. For a new offline game, models are built before PrepareForNewGame. For a restored
	/// game, UpdateInfoOnTurn resets per-throw fields first and LoadGame then overwrites them. The
	/// tournament UI is rebuilt, and the table is shown again if the save was taken there.
	/// SetGamePhase(gamePhase, true) then points the cameras at the restored phase.
	/// </summary>
	public void StartGame()
	{
		// Clears a connection error left from an earlier network game and restarts the sync timer.
		if (NetworkLayer.isMessageAboutConnectionErrorShowed)
		{
			gameInterface.helpPanel.HidePanel(0.5f);
			
			NetworkLayer.isMessageAboutConnectionErrorShowed = false;
        	NetworkLayer.timeAfterLastSycnhroImpulse = 0.0f;
		}
		
		MoveCube.id = 0;
		
		gameState = GameState.Playing;
		
		InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.InGame;
		
		SKMainScript.SetGUIVisible(true);
		gameInterface.playerPanel.SetGUIVisible(true);
		
		if (Global.gameAction == LoadGameAction.StartNewGame || Global.gameAction == LoadGameAction.ShowDemo)
		{
			//main menu was called
			
			if (Global.gameMode != GameMode.Multiplayer)
			{
				SManager.CreatePlayerModels();
				// gameState is already Playing here, so models are hidden exactly when a
				// tournament is played.
				SManager.ShowHumanModels(!Global.playTournament && gameState != GameState.ShowTournament);
				SManager.SetModelHeadPrefab(true, Global.teamsSexType[0] == TeamSexType.Male, Global.teamsSexType[1] == TeamSexType.Male);
			}
			
			// Tournament games reset both players' info before the match setup.
			if (Global.playTournament)
			{
				firstPlayer.ResetInfo();
				secondPlayer.ResetInfo();
			}
			
			PrepareForNewGame();
		}
		else
		{
			UpdateInfoOnTurn();
			LoadGame();
			
			if (Global.playTournament)
			{
				ChooseTeamInterfaceScript.tournamentStartButton = Instantiate(Resources.Load("Prefabs/GameScene/StartTournamentButton"), new Vector3(0, -4.1F, 0), Quaternion.Euler(0, 0, 0)) as GameObject;
				ChooseTeamInterfaceScript.tournamentStartButton.transform.parent = ChooseTeamInterfaceScript.instance.transform;
				
				GameObject table = Instantiate(Resources.Load("Prefabs/GameScene/TournamentTable"), new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0)) as GameObject;
				table.transform.parent = ChooseTeamInterfaceScript.instance.transform;
				
				if (gameState == GameState.ShowTournament)
				{
					InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.ChooseTeamSingleMenu;
					
					Destroy(ChooseTeamInterfaceScript.choiseInterface);
					
					ChooseTeamInterfaceScript.instance.backBlueField.SetActive(true);
					
					SManager.ShowHumanModels(false);
					tournamentManager.UpdatePlayerTitle();
					TournamentTable.CreateFlags();
					Global.Log("Need show tournament table");
				}
				else
				{
					table.SetActive(false);
					ChooseTeamInterfaceScript.tournamentStartButton.SetActive(false);
				}
			}
			
			SetGamePhase(gamePhase, true);
		}
		
		gameInterface.playerPanel.SetFlags();
		
		// On the tournament table screen the second-camera view and the player panel stay hidden.
		if (Global.playTournament && gameState == GameState.ShowTournament)
		{
			SKMainScript.SetGUIVisible(false);
			gameInterface.playerPanel.SetGUIVisible(false);
		}
		
		if (Global.gameMode == GameMode.Multiplayer)
			ChatControl.show_infc(true);
	}
	
	/// <summary>
	/// Ends the match. It clears turn state, so getCurrentTurnOlayerIndex falls back to 0, hides
	/// models, resets the cameras and removes the stones. Offline it deletes the save and records
	/// statistics; in multiplayer it tells the opponent by RPC. Update then sees EndPlay and either
	/// shows the tournament table or leaves the scene.
	/// </summary>
	public void EndGame()
	{
        Debug.Log("EndGame(): ");
		skipPhase = SkipPhase.Init;
		gameState = GameState.EndPlay;
		
		currentStone = null;
		currentPlayer = null;
		currentPlayerWent = false;
		currentPlayerPushedStone = false;
		
		// Resets the per-throw fields, including skipPhase and the stage flags set just above.
		UpdateInfoOnTurn();
		SManager.ShowHumanModels(false);
		SetGamePhase(GamePhase.PrepareFieldForShoot, false);
		
		SManager.DeleteStones();
        if (Global.gameMode != GameMode.Multiplayer)
        {
		    Global.DeleteSave();
            StatisticManager.GetInstance().AddNewRecord(Global.difficultyLevel, firstPlayer, Global.firstCountry, secondPlayer, Global.secondCountry, Global.playTournament);
        }
        else
        {
			MasterNetwork.photonView.RPC("onOpponentFinishGame", MasterNetwork.otherPlayer);
        }
		
		MultiplayerPlayControl.show_infc(false);
		ChatControl.show_infc(false);
	}

	/// <summary>
	/// Chooses player types, colours and the first thrower, resets the match, and for multiplayer
	/// may rebuild a saved network game. Offline outside tournaments, Easy or the demo makes the
	/// second player start. The demo always shows the help hand; Easy single with the demonstration
	/// enabled shows the hand and may ask first; other Easy single games get a computer opponent.
	/// Single games otherwise pick a random starter against the computer, and Double games pick a
	/// random starter between two humans. It finishes in PrepareFieldForCurrentPlayer unless a
	/// restored end was already complete.
	/// </summary>
	public void PrepareForNewGame()
	{
		if (!PhotonNetwork.offlineMode)
		{
			// When online, the previous network game is marked aborted and saved before anything
			// else changes.
			StonesSaveData.savedNetworkGames.isLastNetworkGameAborted = true;
			StonesSaveData.saveDataFile();
		}

		// Both players start as human; the branches below turn the second into the computer where
		// needed.
		firstPlayer.type = PlayerType.Human;
		secondPlayer.type = PlayerType.Human;
		firstPlayer.name = PlayerName.First;
		secondPlayer.name = PlayerName.Second;

		// Looked up before any branch; it may be null and is used only when a network game is
		// restored.
		StonesSaveData.NetworkGameData savedGame = StonesSaveData.getSavedGame(NetworkLayer.currentNetworkGameId, false);
		StoneSmothMove.stonesData.Clear();

		if (Global.gameMode == GameMode.Multiplayer)
		{
			timeForShoot = 20.0f;
			firstPlayer.color = StoneColor.Red;
			secondPlayer.color = StoneColor.Green;

			// A new network game starts with firstPlayer, builds models and saves its opening
			// state. A restored one takes the thrower stored in the save.
			if (!NetworkLayer.isNeedRestoreSavedGame)
			{
				currentPlayer = firstPlayer;
				SManager.CreatePlayerModels();
				SManager.ShowHumanModels(true);
				SManager.SetModelHeadPrefab(true, Global.teamsSexType[0] == TeamSexType.Male, Global.teamsSexType[1] == TeamSexType.Male);
				StonesSaveData.saveNetworkGame(true);
			}
			else if (savedGame.turnPlayerNameAfterLoad == savedGame.firstPlayerData.playerName)
				currentPlayer = firstPlayer;
			else
				currentPlayer = secondPlayer;
		}
		else
		{
			timeForShoot = 30.0f;

			if (!Global.playTournament && (Global.difficultyLevel == DifficultyLevel.Easy || Global.gameAction == LoadGameAction.ShowDemo))
			{
				currentPlayer = secondPlayer;

				if (Global.gameAction == LoadGameAction.ShowDemo)
					showComputerHandHelp = true;
				else if (Global.difficultyLevel == DifficultyLevel.Easy && Global.gameMode == GameMode.Single && Global.showDemonstrationShoot)
				{
					if (Global.showFirstDemonstrationShoot)
					{
						confirmBox.ShowBoxAtScreenCenter(GetAnswer, texts.GetText("Game_ConfirmDemoShoot"), 0, ConfirmBoxScript.ButtonSet.YesNo);
						gameInterface.messageBox.StopAnimation();
					}

					showComputerHandHelp = true;
				}
				else if (Global.gameMode == GameMode.Single)
					secondPlayer.type = PlayerType.Computer;
			}
			else if (Global.gameMode == GameMode.Single)
			{
				// Random.Range(0, 100) yields 0 to 99, so values 50 and up (half of them) give
				// firstPlayer the first throw.
				if (Random.Range(0, 100) >= 50)
					currentPlayer = firstPlayer;
				else
					currentPlayer = secondPlayer;

				secondPlayer.type = PlayerType.Computer;
			}
			else if (Global.gameMode == GameMode.Double)
			{
				if (Random.Range(0, 100) >= 50)
					currentPlayer = firstPlayer;
				else
					currentPlayer = secondPlayer;
			}
		}

		// ResetGame clears nextStartPlayer, so the starter is recorded only after it runs.
		ResetGame();
		nextStartPlayer = currentPlayer;

		if (NetworkLayer.isNeedRestoreSavedGame)
		{
			if (savedGame != null)
			{
				StoneSmothMove.isPushPhase = false;
				endPlayed = savedGame.playedEndsCount;
				endPlayShow = endPlayed;
				nextStoneName = savedGame.nextStoneName;

				firstPlayer.color = savedGame.firstPlayerData.playerStoneColor;
				firstPlayer.stoneUsed = savedGame.firstPlayerData.countUsedStones;
				secondPlayer.color = savedGame.secondPlayerData.playerStoneColor;
				secondPlayer.stoneUsed = savedGame.secondPlayerData.countUsedStones;

				Global.teamsSexType[0] = savedGame.firstPlayerData.teamSex;
				Global.teamsSexType[1] = savedGame.secondPlayerData.teamSex;

				SManager.CreatePlayerModels();
				SManager.ShowHumanModels(true);
				SManager.SetModelHeadPrefab(true, Global.teamsSexType[0] == TeamSexType.Male, Global.teamsSexType[1] == TeamSexType.Male);

				Global.firstCountry = savedGame.firstPlayerData.playerCounrty;
				Global.secondCountry = savedGame.secondPlayerData.playerCounrty;
				Global.endCount = savedGame.endCountInGame;
				Global.stoneCount = savedGame.stoneCountInGame;

				// Per-end scores and win totals are rebuilt from the save. For example, saved ends
				// of 2, 0 and 1 give a win total of 3.
				for (int i = 0; i < savedGame.playedEndsCount; ++i)
				{
					firstPlayer.score[i] = savedGame.firstPlayerData.playerScoreInEnds[i];
					secondPlayer.score[i] = savedGame.secondPlayerData.playerScoreInEnds[i];
					firstPlayer.win += firstPlayer.score[i];
					secondPlayer.win += secondPlayer.score[i];
				}

				restoreFirstPlayerStones(savedGame);
				restoreSecondPlayerStones(savedGame);

				gameInterface.playerPanel.createStones();
				gameInterface.playerPanel.ShowStones(Global.stoneCount - firstPlayer.stoneUsed, true);
				gameInterface.playerPanel.ShowStones(Global.stoneCount - secondPlayer.stoneUsed, false);

				// When both teams had already thrown every stone, the end is scored by onLastStone
				// and no new stone is prepared.
				if (Global.stoneCount == firstPlayer.stoneUsed && Global.stoneCount == secondPlayer.stoneUsed)
				{
					onLastStone();
					NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.Normal;
					return;
				}

				NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.Normal;
			}
		}
		else
			gameInterface.playerPanel.createStones();

		// Clearing showedDemo lets PrepareFieldForCurrentPlayer run exactly one demo throw before
		// leaving for the help menu.
		if (Global.gameAction == LoadGameAction.ShowDemo)
			showedDemo = false;

		PrepareFieldForCurrentPlayer();
	}
	
	/// <summary>
	/// Creates one physical stone per saved position for the first team. Each takes the next name
	/// from nextStoneName, so the counter must be restored before these calls.
	/// </summary>
	public void restoreFirstPlayerStones(StonesSaveData.NetworkGameData savedGame)
	{
		for (int i = 0; i < savedGame.firstPlayerData.playerStones.stonePosition.Count; ++i)
		{
			GameObject stone = SManager.CreateStone(nextStoneName);
			++nextStoneName;

			StoneScript stoneScript = stone.GetComponent<StoneScript>();
			stoneScript.playerName = PlayerName.First;
			stoneScript.stoneColor = savedGame.firstPlayerData.playerStoneColor;
			stoneScript.SetPhysicalActive(true);
			SManager.SetColorForCurrentStone(stone, stoneScript.stoneColor);
			     
			stone.transform.position = savedGame.firstPlayerData.playerStones.stonePosition[i];
		}
	}
	
	/// <summary>
	/// Same as restoreFirstPlayerStones, for the second team's stones.
	/// </summary>
	public void restoreSecondPlayerStones(StonesSaveData.NetworkGameData savedGame)
	{
		for (int i = 0; i < savedGame.secondPlayerData.playerStones.stonePosition.Count; ++i)
		{
			GameObject stone = SManager.CreateStone(nextStoneName);
			++nextStoneName;

			StoneScript stoneScript = stone.GetComponent<StoneScript>();
			stoneScript.playerName = PlayerName.Second;
			stoneScript.stoneColor = savedGame.secondPlayerData.playerStoneColor;
			stoneScript.SetPhysicalActive(true);
			SManager.SetColorForCurrentStone(stone, stoneScript.stoneColor);
			     
			stone.transform.position = savedGame.secondPlayerData.playerStones.stonePosition[i];
		}
	}
	
	/// <summary>
	/// Adds match-wide resets on top of ResetEnd. Offline, the first player takes Global.firstColor
	/// and the second gets Green if that colour is Red and Red otherwise; for example, Blue against
	/// Red. With no colour chosen (None) the pairing is Red against Green. Multiplayer colours are
	/// left to PrepareForNewGame.
	/// </summary>
	public void ResetGame()
	{
		// ResetEnd reads currentPlayer to set isFirstStart, so the starter must be chosen before
		// this call.
		ResetEnd();
		
		firstPlayer.win = 0;
		firstPlayer.totalPlayedTime = 0;
        
		secondPlayer.win = 0;
		secondPlayer.totalPlayedTime = 0;
		
		nextStoneName = 0;
		endPlayed = 0;
		endPlayShow = 0;
		nextStartPlayer = null;
		firstPlayerPusherIndex = 0;
		secondPlayerPusherIndex = 0;
		// With both flags true, the first throw of each team flips the flag without advancing the
		// index. Member 0 therefore delivers the first two stones.
		firstPusherPushFirst = true;
		secondPusherPushFirst = true;

      
        if (Global.gameMode != GameMode.Multiplayer)
        {
			firstPlayer.color = Global.firstColor;
			
			secondPlayer.color = Global.secondColor;
			
			if (firstPlayer.color != StoneColor.None)
			{
				if (firstPlayer.color == StoneColor.Red)
					secondPlayer.color = StoneColor.Green;
				else
					secondPlayer.color = StoneColor.Red;
			}
			
			else
			{
				firstPlayer.color = StoneColor.Red;
				secondPlayer.color = StoneColor.Green;
			}
		}
		
        gameInterface.ResetPanels();
	}
	
	//reset the game whenever an end is completed
	public void ResetEnd()
	{
		// Per-end reset: used stones, thrown count, stones on the ice, UI stone rows back to full,
		// and the turn label. isFirstStart comes from currentPlayer, so callers set currentPlayer
		// to the end's starter first. Offline trial builds add one to the TrialStonesCount
		// preference for each end after the first.
		winning = PlayerName.None;
		firstPlayer.stoneUsed = 0;
		secondPlayer.stoneUsed = 0;
		totalPushStone = 0;
		currentStone = null;
		
		SManager.DeleteStones();
		
		gameInterface.playerPanel.ShowStones(Global.stoneCount, true);
		gameInterface.playerPanel.ShowStones(Global.stoneCount, false);
		isFirstStart = (currentPlayer == firstPlayer);
		gameInterface.playerPanel.SetTurnLabel(isFirstStart);
		automaticShootMask = 260;
		
		if (PhotonNetwork.offlineMode && !Global.isFullGame && endPlayed != 0)
		{
			Global.Log(PlayerPrefs.GetInt("TrialStonesCount", 0) + "+1A TrialStone, endPlayer=" + endPlayed);
			
			PlayerPrefs.SetInt("TrialStonesCount", PlayerPrefs.GetInt("TrialStonesCount", 0)+1);
			Global.Log("TrialStonesCount:"+PlayerPrefs.GetInt("TrialStonesCount",0));
		}
	}
	
	/// <summary>
	/// Puts every per-throw field back to the start of aiming. shouldCallPerformShoot becomes true,
	/// so Update starts aiming on the next frame, and the other stages are off. Curl goes to 0, the
	/// bias to 0.4, the stroke list is emptied, the line-crossing flags are cleared, and skip and
	/// sweep phases return to Init.
	/// </summary>
	public void UpdateInfoOnTurn()
	{
		angularForce = 0.0f;
		lastSelectAngle = 0.0f;
		currentComputerSweepTime = 0.0f;
		biasAngularFactor = 0.4f;
		startForceDir = Vector3.zero;
		lastSweepLean = Vector3.zero;
		startStoneVelocity = Vector3.zero;
		sweepLean = 0.0f;
		sweepCount = 0;
		sweeping = false;
		currentPlayerWent = false;
		currentPlayerPushedStone = false;
		
		shouldCallPerformShoot = true;
		shouldCallShowShoot = false;
		shouldCallSweeping = false;
		
		computerSweepLeft = false;
		
		movedHog = false;
		movedBackLine = false;
		movedHouseLine = false;
		
		skipPhase = SkipPhase.Init;
		sweepPhase = SweepPhase.Init;

		lastFirstSweeperAnim = null;
		lastSecondSweeperAnim = null;
	}
	
	/// <summary>
	/// Passes the team on turn and that team's current pusher index to the scene manager.
	/// </summary>
	public void UpdateSceneForPlayer()
	{
		if (currentPlayer == firstPlayer)
			SManager.UpdateSceneForPlayer(true, firstPlayerPusherIndex);
		else
			SManager.UpdateSceneForPlayer(false, secondPlayerPusherIndex);
	}
	
	/// <summary>
	/// Sets up the next throw for currentPlayer. It creates a new stone with physics off, resets
	/// per-throw state, advances the pusher rotation, resets models, scene and cameras, and
	/// restarts the timer. On an end's first throw it shows the turn message. It also snapshots
	/// both players' scores so Update can judge whether the coming shot improved them. In the demo
	/// a second call leaves for the help menu instead.
	/// </summary>
	public void PrepareFieldForCurrentPlayer()
	{
		if (Global.gameAction == LoadGameAction.ShowDemo)
		{
			if (showedDemo)
			{
				soundManager.StopSources(AudioSourceType.Sound);
				InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.HelpMenu;
				InterfaceScript.isNeedLoadHelpMenu = true;
				Application.LoadLevel(Global.MainMenuScene);
				return;
			}
			else
				showedDemo = true;
		}

		// The stone is named from the running counter, which then advances, so names are unique
		// within a match.
		currentStone = SManager.CreateStone(nextStoneName);
		++nextStoneName;

		currentStoneScript = currentStone.GetComponent<StoneScript>();
		currentStoneScript.playerName = currentPlayer.name;
		currentStoneScript.stoneColor = currentPlayer.color;
		// The stone stays non-physical until UpdateShowShoot releases it from the skip's hand.
		currentStoneScript.SetPhysicalActive(false);
		SManager.SetColorForCurrentStone(currentStone, currentStoneScript.stoneColor);

        if (Global.gameMode == GameMode.Multiplayer)
        {
            MasterNetwork.isCurrnetStateSyncronized = true;
        }
		
		UpdateInfoOnTurn();
		UpdateInterfaceScoreInfo();

		// Rotation example: index 0 with the flag true, so the first throw sets the flag false and
		// keeps 0. The next throw advances to 1 and sets it true, so each member throws two
		// stones. An index above 3 wraps to 0.
		if (currentPlayer == firstPlayer)
		{
			if (firstPusherPushFirst)
				firstPusherPushFirst = false;
			else
			{
				++firstPlayerPusherIndex;
				firstPusherPushFirst = true;
			}
			
			if (firstPlayerPusherIndex > 3)
				firstPlayerPusherIndex = 0;
		}
		else
		{
			if (secondPusherPushFirst)
				secondPusherPushFirst = false;
			else
			{
				++secondPlayerPusherIndex;
				secondPusherPushFirst = true;
			}
			
			if (secondPlayerPusherIndex > 3)
				secondPlayerPusherIndex = 0;
		}
		
		SManager.ShowHumanModels(false);
		SManager.ResetSceneObjects();
		SetGamePhase(GamePhase.PrepareFieldForShoot, false);
		
		gameInterface.playerPanel.ActivateStone(currentPlayer == firstPlayer, Global.stoneCount - currentPlayer.stoneUsed);
		currentPlayer.timeToShoot = timeForShoot;
		
		// totalPushStone is 0 only before the first throw of an end, so the turn message appears
		// once per end. Offline it goes through the message box, online through the turn popup.
		if (totalPushStone == 0 && Global.gameAction != LoadGameAction.ShowDemo)
		{
            if (PhotonNetwork.offlineMode)
                gameInterface.ShowMessage(GetStringOnTurn(currentPlayer.color), MessageBoxScript.ActionAfterHiding.ShowTurnPopupWindow);
            else
                TurnPopupWindow.ShowTurnMessage();
		}
		
		UpdateSceneForPlayer();

        computerPlayer.ResetVariables();
		
		// Scores at the start of the throw. Update compares them after the stones stop to pick the
		// celebration clip.
		firstPlayer.currentScore = SManager.GetPlayerScore(PlayerName.First);
		secondPlayer.currentScore = SManager.GetPlayerScore(PlayerName.Second);
		
		if (!NetworkLayer.isOnTurnSide() && Global.gameMode == GameMode.Multiplayer)
			MultiplayerPlayControl.show_infc(true);

		MultiplayerPlayControl.show_infc(false);
		
		MultiplayerPlayControl.btn_call(0);
	}
	
	/// <summary>
	/// Maps a stone colour to its localized turn text. Any colour not listed, such as None, gives
	/// an empty string.
	/// </summary>
	public string GetStringOnTurn(StoneColor forPlayerColor)
	{
		string res = string.Empty;
		
		switch (forPlayerColor)
		{
		case StoneColor.Red:
			res = texts.GetText("Game_RedPlayerTurn");
			break;
		case StoneColor.Green:
			res = texts.GetText("Game_GreenPlayerTurn");
			break;
		case StoneColor.Blue:
			res = texts.GetText("Game_BluePlayerTurn");
			break;
		case StoneColor.Yellow:
			res = texts.GetText("Game_YellowPlayerTurn");
			break;
		}
		
		return res;
	}
	
	/// <summary>
	/// Maps a stone colour to its localized win text. Any colour not listed gives an empty string.
	/// </summary>
	public string GetStringOnWin(StoneColor forPlayerColor)
	{
		string res = string.Empty;
		
		switch (forPlayerColor)
		{
		case StoneColor.Red:
			res = texts.GetText("Game_RedPlayerWin");
			break;
		case StoneColor.Green:
			res = texts.GetText("Game_GreenPlayerWin");
			break;
		case StoneColor.Blue:
			res = texts.GetText("Game_BluePlayerWin");
			break;
		case StoneColor.Yellow:
			res = texts.GetText("Game_YellowPlayerWin");
			break;
		}
		
		return res;
	}
	
	/// <summary>
	/// Answer to the demonstration prompt. OK makes the opponent the computer, turns the hand off
	/// and stops asking. Any other answer keeps the hand and keeps asking. The setting is saved and
	/// the message animation, paused when the prompt opened, resumes.
	/// </summary>
	public void GetAnswer(WindowManager.PressedButton pressedButton)
	{
        if (pressedButton == WindowManager.PressedButton.ButtonOk)
		{
			secondPlayer.type = PlayerType.Computer;
			showComputerHandHelp = false;
			
			Global.showDemonstrationShoot = false;
		}
		else
		{
			showComputerHandHelp = true;
			
			Global.showDemonstrationShoot = true;
		}
		
		Global.SaveGameSetting();
		
        gameInterface.messageBox.ResumeAnimation();
	}
	
	/// <summary>
	/// Refreshes totals, remaining stones (stoneCount - stoneUsed) and the end label, shown
	/// 1-based: endPlayShow 0 displays end 1.
	/// </summary>
	public void UpdateInterfaceScoreInfo()
	{
		gameInterface.playerPanel.SetScore(firstPlayer.win, true);
		gameInterface.playerPanel.SetScore(secondPlayer.win, false);
		gameInterface.playerPanel.ShowStones(Global.stoneCount - firstPlayer.stoneUsed, true);
		gameInterface.playerPanel.ShowStones(Global.stoneCount - secondPlayer.stoneUsed, false);
		gameInterface.playerPanel.SetEnd(endPlayShow + 1);
	}
	
	/// <summary>
	/// Scores the finished end. The owner of the stone from GetNearStone(PlayerName.None) scores
	/// one point for each of their stones closer to houseCenter than the opponent's nearest stone.
	/// If the opponent has no such stone, every stone within houseRadius + stoneRadius counts.
	/// Example: winner stones at 0.3, 0.9 and 2.0 against an opponent's best at 1.2 gives 2. Points
	/// go to score[endPlayed] while endPlayed &lt; endCount, otherwise to slot 10, and the scorer
	/// starts the next end.
	/// </summary>
	public void DetermineWinnerForEnd()
	{
        if (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOpponentLeave)
        {
            // When the opponent left a multiplayer game, the end is recorded 0-0 without looking
            // at the stones.
            firstPlayer.score[endPlayed] = 0;
            secondPlayer.score[endPlayed] = 0;
            UpdateInterfaceScoreInfo();

            return;
        }

		GameObject nearStone = SManager.GetNearStone(PlayerName.None);
		
		// With no stone in play the end is 0-0 and nextStartPlayer keeps its previous value.
		if (nearStone == null)
		{
			if (endPlayed < Global.endCount)
			{
				firstPlayer.score[endPlayed] = 0;
				secondPlayer.score[endPlayed] = 0;
			}
			else
			{
				firstPlayer.score[10] = 0;
				secondPlayer.score[10] = 0;
			}
			
			UpdateInterfaceScoreInfo();
			
			return;
		}
			
		Player currentWinner = null;
		Player loser = null;
		
		if (((StoneScript)nearStone.GetComponent(typeof(StoneScript))).playerName == PlayerName.First)
		{
			currentWinner = firstPlayer;
			loser = secondPlayer;
		}
		else
		{
			currentWinner = secondPlayer;
			loser = firstPlayer;
		}
		
		//find second stone for determine count stones
		GameObject nearLoserStone = SManager.GetNearStone(loser.name);
		
		float maxRadius;
		
		if (nearLoserStone != null)
			maxRadius = Vector3.Distance(nearLoserStone.transform.position, SManager.houseCenter);
		else
			maxRadius = SManager.houseRadius + SManager.stoneRadius;
		
		// Counts only the scoring team's stones inside maxRadius; the loser's own nearest stone
		// sets the limit and is never counted.
		int winnerInHouseCount = 0;
		
		for (int i = 0; i < SManager.stones.Count; ++i)
		{
			GameObject stone = SManager.stones[i];
			
			//stone is not same color
			if (((StoneScript)stone.GetComponent(typeof(StoneScript))).playerName != currentWinner.name)
				continue;
			
			if (Vector3.Distance(stone.transform.position, SManager.houseCenter) < maxRadius)
				++winnerInHouseCount;
		}
		
		if (endPlayed < Global.endCount)
		{
			if (currentWinner == firstPlayer)
			{
				firstPlayer.score[endPlayed] = winnerInHouseCount;
				secondPlayer.score[endPlayed] = 0;
			}
			else
			{
				firstPlayer.score[endPlayed] = 0;
				secondPlayer.score[endPlayed] = winnerInHouseCount;
			}
		}
		else
		{
			if (currentWinner == firstPlayer)
			{
				firstPlayer.score[10] = winnerInHouseCount;
				secondPlayer.score[10] = 0;
			}
			else
			{
				firstPlayer.score[10] = 0;
				secondPlayer.score[10] = winnerInHouseCount;
			}
		}
		
		// The points are added to the match total once here; the per-end slot written above is
		// overwritten, not accumulated.
		currentWinner.win += winnerInHouseCount;
		
		nextStartPlayer = currentWinner;
		
		UpdateInterfaceScoreInfo();
	}
	
	/// <summary>
	/// Aiming stage, run every frame while shouldCallPerformShoot is set. It returns false to end
	/// aiming once a throw is released, and true otherwise. A touch within two stone radii of the
	/// start selects the stone, and dragging forward sets the force arrow's direction and length. A
	/// touch 2 to 10 radii away sets curl from its angle. Releasing with a visible arrow commits
	/// forceVec and angularForce and sends them to the remote side. In multiplayer the side without
	/// the turn, or any side whose status is not Normal, returns false.
	/// </summary>
	public bool UpdatePerformShoot()
	{
        if (Global.gameMode == GameMode.Multiplayer)
        {
            lastPerformShoot = shouldCallPerformShoot;

            if (!NetworkLayer.isOnTurnSide() ||
                (NetworkLayer.currentNetworkGameStatus !=
                    NetworkLayer.NetworkGameStatus.Normal))
            {
                return false;
            }
        }

        Vector3 vTouchPoint = touchPoint;
		
		// In the demo the touch point is scripted. Whenever the hand finishes a move, the move for
		// the current HelpPhase is issued and the phase advances by one.
		if (showComputerHandHelp)
		{
            vTouchPoint = Vector3.zero;
            // Between AngA1 and ToStoneA1 (both exclusive) the touch point is the ice under the
            // hand's pointer, so the hand's arc gestures set the curl.
            if (helpHand.handPhase > HelpPhase.AngA1 && helpHand.handPhase < HelpPhase.ToStoneA1)
            {
                vTouchPoint = SManager.GetIntersectOnIce((Vector3)helpHand.GetPointerPos());
            }
			
			Vector3 startPos = SManager.startPosition;
			float timeToMove = 1;
			float delayAfter = 0.5f;
            if (!helpHand.isMoving)
            {
                gameInterface.helpPanel.SetTextForHelpPhase(helpHand.handPhase);
                
                // Fixed ice points near the start are projected into the text camera's world space
                // so the hand lands over them on screen.
                Vector3 sp = TextCamera.textCameraComponent.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(new Vector3(2.375F, 0.1F, 2.2F)));
                Vector3 sp1 = TextCamera.textCameraComponent.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(new Vector3(2.375F, 0.1F, 1.8F)));
                Vector3 sp2 = TextCamera.textCameraComponent.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(new Vector3(2.375F, 0.1F, 2.3F)));
                
                float cameraScale = 0.75F;
                float bkgWidth = 0F + Screen.width;
                float bkgHeight = 0F + Screen.height;
                float bkgAspect = bkgWidth / bkgHeight;

                float currScaleAsp = bkgAspect / cameraScale;
                
                Rect sccr = SecondCameraScript.instance.cam.camera.rect;
                
                // Broom-button targets below are divided by currScaleAsp (screen aspect over 0.75)
                // and shifted by offsetY, derived from the second camera's viewport centre.
                float offsetY = (sccr.y + sccr.height * 0.5F - 0.5F) * 9.0F / currScaleAsp;

            switch (helpHand.handPhase)
            {
                case HelpPhase.Init:
                    gameInterface.helpPanel.ShowPanel(0.5f);
                    helpHand.MoveToWorld(new Vector3(0, sp.y, startPos.z + 1.2F), 0, timeToMove, 0);
                    break;
                case HelpPhase.broom_A1:
                    helpHand.MoveToWorld(new Vector3(-2.3F, 0.42F, sp.z), 0, 0.8f, 0.4f);
                    break;
                case HelpPhase.broom_A2:
                    if (!SecondCameraScript.instance.showBigRect)
                        SecondCameraScript.instance.ChangeSize();
                    helpHand.MoveToWorld(new Vector3(-2.3F, 0.42F, sp.z), 0, 0.2f, 0.1f);
                    helpHand.PushButton(true);
                    break;
                case HelpPhase.broom_A3:
                    helpHand.MoveToWorld(new Vector3(-2.1F / currScaleAsp, (2.0F - offsetY) / currScaleAsp + offsetY, sp.z), 0, 0.8f, 0.5f);
                    helpHand.PushButton(false);
                    break;
                case HelpPhase.broom_A4:
                    helpHand.MoveToWorld(new Vector3(-0.46F / currScaleAsp, (0.57F - offsetY) / currScaleAsp + offsetY, sp.z), 0, 0.8f, 0.4f);
                    helpHand.PushButton(true);
                    break;
                case HelpPhase.broom_A5:
                    helpHand.MoveToWorld(new Vector3(-2.0F / currScaleAsp, -5.0F / currScaleAsp, sp.z), 0, 0.9f, 0.1f);
                    helpHand.PushButton(false);
                    break;
                case HelpPhase.broom_A6:
                    helpHand.MoveToWorld(new Vector3(-2.0F / currScaleAsp, -5.0F / currScaleAsp, sp.z), 0, 0.2f, 0.1f);
                    helpHand.PushButton(true);
                    if (SecondCameraScript.instance.showBigRect)
                        SecondCameraScript.instance.ChangeSize();
                    break;
                case HelpPhase.broom_A7:
                    helpHand.MoveToWorld(new Vector3(-2.0F / currScaleAsp, -5.0F / currScaleAsp, sp.z), 0, 0.2f, 0.1f);
                    helpHand.PushButton(false);
                    break;
                case HelpPhase.broom_A8:
                    helpHand.MoveToWorld(sp, 0, 0.5f, 0.5f);
                    break;
				case HelpPhase.AngA1:
                    helpHand.MoveToWorld(sp, -50, timeToMove, 0);
					break;
				case HelpPhase.AngA2:
                    helpHand.MoveToWorld(sp, -100, timeToMove, delayAfter);
					break;
				case HelpPhase.AngA3:
                    helpHand.MoveToWorld(sp, -50, timeToMove, 0);
					break;
				case HelpPhase.AngA4:
                    helpHand.MoveToWorld(sp, 0, timeToMove, 0);
					break;
				case HelpPhase.AngA5:
                    helpHand.MoveToWorld(sp, 40, timeToMove, 0);
					break;
				case HelpPhase.AngA6:
                    helpHand.MoveToWorld(sp, 90, timeToMove, delayAfter);
					break;
				case HelpPhase.AngA7:
                    helpHand.MoveToWorld(sp, 70, timeToMove, delayAfter);
					break;
				case HelpPhase.AngA8:
                    helpHand.MoveToWorld(sp1, 0, timeToMove, delayAfter);
					break;
                case HelpPhase.ToStoneA1:
                    helpHand.MoveToWorld(new Vector3(0, -1.1F, 0), 0, timeToMove, delayAfter);
					break;
				case HelpPhase.ForceA1:
                    helpHand.MoveToWorld(sp2, 0, timeToMove, delayAfter);
					break;
				case HelpPhase.ForceA2:
                    helpHand.MoveToWorld(new Vector3(0.9F, sp2.y, 0), 0, timeToMove, delayAfter);
					break;
				case HelpPhase.ForceA3:
                    helpHand.MoveToWorld(new Vector3(-0.9F, sp2.y, 0), 0, timeToMove, delayAfter);
					break;
				case HelpPhase.ForceA4:
                    helpHand.MoveToWorld(new Vector3(-0.2F, sp2.y, 0), 0, timeToMove, delayAfter);
					break;
				case HelpPhase.ForceA5:
                    gameInterface.helpPanel.HidePanel(0.5f);
                    helpHand.MoveOnScreen(new Vector3((float)InterfaceBuilder.getRealXCoordinate(1.2F), -1.0f), 0, timeToMove, delayAfter);
					break;
				}
			
				// One step per finished move. timerForForce restarts so the next scripted drag
				// begins from its start point.
				if (helpHand.handPhase <= HelpPhase.ForceA5)
                {
					++helpHand.handPhase;
					timerForForce = 0;
				}
			}
            // In ForceA1 to ForceA5 the virtual touch slides between fixed ice points over
            // timeToMove seconds, imitating a drag. Vector3.Lerp clamps t at 1, so overshooting
            // the timer holds the end point.
            if (helpHand.handPhase == HelpPhase.ForceA1)
            {
                if (timerForForce < timeToMove)
                    timerForForce += Time.deltaTime;
                vTouchPoint = Vector3.Lerp(new Vector3(2.375F, 0.1F, 2.2F), new Vector3(2.375F, 0.1F, 2.8F), timerForForce / timeToMove);
            }
            else if (helpHand.handPhase == HelpPhase.ForceA2)
            {
                if (timerForForce < timeToMove)
                    timerForForce += Time.deltaTime;
                vTouchPoint = Vector3.Lerp(new Vector3(2.375F, 0.1F, 2.8F), new Vector3(2.375F, 0.1F, 2.5F), timerForForce / timeToMove);
            }
            else if (helpHand.handPhase == HelpPhase.ForceA3)
            {
                if (timerForForce < timeToMove)
                    timerForForce += Time.deltaTime;
                vTouchPoint = Vector3.Lerp(new Vector3(2.375F, 0.1F, 2.5F), new Vector3(2.5F, 0.1F, 2.5F), timerForForce / timeToMove);
            }
            else if (helpHand.handPhase == HelpPhase.ForceA4)
            {
                if (timerForForce < timeToMove)
                    timerForForce += Time.deltaTime;
                vTouchPoint = Vector3.Lerp(new Vector3(2.5F, 0.1F, 2.5F), new Vector3(2.25F, 0.1F, 2.5F), timerForForce / timeToMove);
            }
            else if (helpHand.handPhase == HelpPhase.ForceA5)
            {
                if (timerForForce < timeToMove)
                    timerForForce += Time.deltaTime;
                vTouchPoint = Vector3.Lerp(new Vector3(2.25F, 0.1F, 2.5F), new Vector3(2.35F, 0.1F, 2.5F), timerForForce / timeToMove);
            }
		}
		
		if (vTouchPoint != Vector3.zero)
		{
			// Selection starts only when the curl arrow is not active and the touch is within two
			// stone radii of the start position.
			if (!selectAngularArrow && !selectCurrentStone && Vector3.Distance(SManager.startStonePosition, vTouchPoint) < SManager.stoneRadius * 2)
				selectCurrentStone = true;
			
			if (selectCurrentStone)
			{
                if (!showComputerHandHelp)
                {
                    // Real drags are damped around the stone: the x offset is divided by 4 and the
                    // z offset by 3. For example, a 1.2 forward drag moves the point 0.4. Scripted
                    // demo points are used as given.
                    vTouchPoint = new Vector3((vTouchPoint.x - SManager.startStonePosition.x) / 4F + SManager.startStonePosition.x,
                                              vTouchPoint.y,
                                              (vTouchPoint.z - SManager.startStonePosition.z) / 3F + SManager.startStonePosition.z);
                }
				// The arrow appears only once the point is more than minShowForceArrow (0.05)
				// ahead of the stone; otherwise it is hidden.
				if (vTouchPoint.z - SManager.startStonePosition.z > minShowForceArrow && vTouchPoint.z >= SManager.startStonePosition.z)
				{
					// Adding 0.3 to z before taking the direction flattens the angle. An offset of
					// (0.3, 0.3) would give 45 degrees, but with the extra 0.3 it gives about
					// 26.6.
					vTouchPoint.z += 0.3F;
					Vector3 dir = vTouchPoint - SManager.startStonePosition;
					dir = new Vector3(dir.x, 0, dir.z).normalized;
					float signedAngle = Vector3.Angle(dir, Vector3.forward);
					
					int sign = 1;
					
					if (Vector3.Dot(dir, Vector3.right) < 0)
						sign = -1;
					
					signedAngle *= sign;
					
					// Within plus or minus 20 degrees the drag direction is used; beyond that both
					// arrow and direction are clamped to the 20-degree limit on the same side.
					if (Mathf.Abs(signedAngle) < maxForceAngle)
					{
						startForceDir = dir;
						SManager.forceArrow.transform.rotation = Quaternion.Euler(new Vector3(0, signedAngle, 0));
					}
					else
					{
						SManager.forceArrow.transform.rotation = Quaternion.Euler(new Vector3(0, maxForceAngle * sign, 0));
						startForceDir = (Quaternion.Euler(0, maxForceAngle * sign, 0) * Vector3.forward).normalized;

					}					
					
					// Length is the forward offset, including the added 0.3, times 3.5. A 0.2
					// offset gives (0.2 + 0.3) * 3.5 = 1.75.
					float length = (vTouchPoint.z - SManager.startStonePosition.z) * 3.5F;
					
                    // A rising length plays the impulse sound and a falling one plays
                    // impulse_back, each only when that sound is not already playing.
                    if (SManager.forceArrowScript.currentLength < length && !soundManager.Playing("impulse"))
                    {
                        soundManager.PlaySound("Sounds/impulse", AudioSourceType.Sound, false);
                    }
                    if (SManager.forceArrowScript.currentLength > length && !soundManager.Playing("impulse_back"))
                    {
                        soundManager.PlaySound("Sounds/impulse_back", AudioSourceType.Sound, false);
                    }

					SManager.forceArrowScript.SetLength(length);
				}
				else
					SManager.forceArrowScript.HideArrow();
			}
			//jump from one to second
			else if (Vector3.Distance(vTouchPoint, SManager.startStonePosition) > SManager.stoneRadius * 2 &&
			         Vector3.Distance(vTouchPoint, SManager.startStonePosition) < SManager.stoneRadius * 10)
			{
				// Ring zone between 2 and 10 stone radii: the signed angle of the touch around the
				// stone sets the curl. Negative angles are to the left.
				Vector3 dir = vTouchPoint - SManager.startStonePosition;
				dir = new Vector3(dir.x, 0, dir.z).normalized;
				float signedAngle = Vector3.Angle(dir, Vector3.forward);
				
				if (Vector3.Dot(dir, Vector3.right) < 0)
					signedAngle *= -1;
				
				// A jump of 90 degrees or more from the last accepted angle, as when the touch
				// crosses behind the stone where the angle flips sign, is not accepted. Curl is
				// then pinned to 180 or -180 on the side of the last angle.
				if (Mathf.Abs(lastSelectAngle - signedAngle) < 90)
				{
					lastSelectAngle = signedAngle;
					
					angularForce = signedAngle;
					
					// Beyond 20 degrees the curl equals the signed angle and the stone turns to 53
					// or 127 degrees. Example: a touch at 60 gives angularForce 60 and a 53-degree
					// stone. Inside 20 degrees curl is cleared and the stone squares to 90.
					if (Mathf.Abs(signedAngle) > maxForceAngle)
					{
						if (angularForce > 0)
							currentStone.transform.rotation = Quaternion.Euler(0, 53, 0);
						else
							currentStone.transform.rotation = Quaternion.Euler(0, 127, 0);
					}
					else
					{
						angularForce = 0;
						SManager.angularForceArrowScript.HideArrow();
						currentStone.transform.eulerAngles = new Vector3(0, 90, 0);
					}
				}
				else
				{
					if (lastSelectAngle > 0)
						angularForce = 180;
					else if (lastSelectAngle < 0)
						angularForce = -180;
				}
				
				// While the arrow still has to move more than 0.5, the rotation sound timer is
				// refilled. The sound starts once and stops 0.5 s after the arrow settles.
				if (Mathf.Abs(SManager.angularForceArrowScript.currentAngle - angularForce) > 0.5F)
				{
					tm_cAngle_sound = 0.5F;
					
					if (!selectAngularArrow)
					{
						selectAngularArrow = true;
                        soundManager.PlaySound("Sounds/rotation", AudioSourceType.Sound, true);
					}
				}
				
				if (selectAngularArrow && tm_cAngle_sound > 0)
				{
					tm_cAngle_sound -= Time.deltaTime;
					if (tm_cAngle_sound <= 0)
					{
						selectAngularArrow = false;
                        soundManager.StopSound("rotation");
					}
				}
				
				SManager.angularForceArrowScript.SetAngle(angularForce);
			}
		}
		
		// Release: no key held for a real player, or a zero virtual point for the demo hand.
		if (!Input.anyKey && !showComputerHandHelp || (showComputerHandHelp && vTouchPoint == Vector3.zero))
		{
			if (selectCurrentStone)
			{
				selectCurrentStone = false;
				
				// The throw commits only if the arrow is visible and last frame's touch was
				// farther than 0.05 from the start, so a tap on the stone does not throw.
				if (SManager.forceArrowScript.isVisible && Vector3.Distance(lastTouchPos, SManager.startStonePosition) > minShowForceArrow)
				{
					float lenForForce = SManager.forceArrowScript.GetCurrentLength();

					// Arrow length L below 2.5 maps to 1.5 + L/3, and lengths of 2.5 or more give
					// the maximum 3. Example: L = 1.5 gives 2.0, so forceVec has magnitude 2.0 *
					// 1820 = 3640.
					if (lenForForce < 2.5F)
						lenForForce = 1.5F + (lenForForce / 3F) * 1F;
					else
						lenForForce = 3;
					
					forceVec = startForceDir * lenForForce * 1820;
					
					shouldCallShowShoot = true;
					
					//disable angular force if player don't move arc arrow
					if (angularForce == 0)
					{
						//from -1 to 1 set angular velocity in value 0
						if (Random.Range(0, 2) == 0)
						{
							// With equal odds (Random.Range(0, 2) returns 0 or 1) the curl is
							// either a value between -1 and 0 or a value between 2 and 4.
							angularForce = Random.Range(0.0F, 1.0F);
							angularForce = -angularForce;
						}
						else
							angularForce = Random.Range(2.0F, 4.0F);
					}

					// Shot data goes to the remote side before returning false; that return ends
					// aiming, while shouldCallShowShoot starts delivery later in the same Update.
					RPC_Layer.startRemoteShoot(forceVec, angularForce);
					
					return false;
				}
			}
			
            if (selectAngularArrow)
                soundManager.StopSound("rotation");

			// A release without a committed throw only drops both selections and the rotation
			// sound.
			selectAngularArrow = false;
			selectCurrentStone = false;
		}
		
		// Kept for next frame's release test, which measures this point's distance from the start.
		lastTouchPos = vTouchPoint;
		
		return true;
	}
	
	/// <summary>
	/// Delivery stage. The skip's state moves to the next SkipPhase value each time its clip stops,
	/// until the phase after DropedStone is reached. PushStone plays jump, SlideWithStone plays
	/// slide and moves the skip forward, and DropStone plays drop and begins the glide. DropedStone
	/// releases the physical stone, applies the push and starts sweeping. It returns false only
	/// when the glide time runs out, which ends this stage.
	/// </summary>
	public bool UpdateShowShoot()
	{
        if (Global.gameMode == GameMode.Multiplayer && !NetworkLayer.isOnTurnSide())
        {
            if (!MultiplayerPlayControl.isVisible)
                MultiplayerPlayControl.show_infc(true);
        }
        lastPerformShoot = false;
		int turnIndex = getCurrentTurnOlayerIndex();
		
		// First frame of delivery: the skip is positioned, models are shown, both arrows are
		// hidden and the aimed stone is hidden behind the carried copy.
		if (!SManager.showHumanModels)
		{
			//need position for exact pushing stone
			SManager.ApplySkipPositionForStartStonePosition();
			SManager.ShowHumanModels(true);
			SManager.forceArrowScript.HideArrow();
			SManager.angularForceArrowScript.HideArrow();

			currentStoneScript.SetVisible(false);
			
			//reset camera and set start position for skip
			SetGamePhase(GamePhase.StartShowShoot, false);
		}
		
		// Leaving Init hides the timer and starts the jump clip, and enables skinned mesh updates
		// for the skip and both sweepers.
		if (skipPhase == SkipPhase.Init)
		{
			gameInterface.timePanel.SetGUIVisible(false);
			skipPhase = SkipPhase.PushStone;
			SetGamePhase(GamePhase.StartPushStone, false);
			
			SManager.playerSkip[turnIndex].animation.CrossFade("jump");
			GFunc.SetUpdateForSkinnedMeshRenderer(SManager.playerSkip[turnIndex], true);
			GFunc.SetUpdateForSkinnedMeshRenderer(SManager.playerFirst[turnIndex], true);
			GFunc.SetUpdateForSkinnedMeshRenderer(SManager.playerSecond[turnIndex], true);
		}
		
		//move skip forward after slide phase
		if (skipPhase == SkipPhase.SlideWithStone && SManager.playerSkip[turnIndex].animation.isPlaying)
		{
			// The skip slides forward at skipSpeed (3) times the network speed factor until z
			// reaches dropLine (7.6); stopping its clip then advances the phase.
			if (SManager.playerSkip[turnIndex].transform.position.z < dropLine)
				SManager.playerSkip[turnIndex].transform.position += new Vector3(0, 0, skipSpeed * Time.deltaTime * StoneSmothMove.speed_k);
			else
				SManager.playerSkip[turnIndex].animation.Stop();
		}
		
		if (skipPhase == SkipPhase.DropStone || skipPhase == SkipPhase.Stoping)
		{
			// The glide starts at skipStopTime (2) and drops by 1 per second, used as speed. The
			// skip moves about 2 units in 2 s, and when the value falls below zero the stage ends.
			skipDamping -= Time.deltaTime;
			
			if (skipDamping < 0.0f)
				return false;
			
			SManager.playerSkip[turnIndex].transform.position += new Vector3(0, 0, skipDamping * Time.deltaTime);
		}
		
		// The phase is advanced before the switch below, so the switch starts the clip for the
		// phase just entered.
		if (!SManager.playerSkip[turnIndex].animation.isPlaying && skipPhase <= SkipPhase.DropedStone)
			skipPhase = (SkipPhase)((int)skipPhase + 1);

		// PushStone needs nothing here because the jump clip was started on entry.
		if (skipPhase != SkipPhase.Stoping && !SManager.playerSkip[turnIndex].animation.isPlaying)
		{
			switch (skipPhase)
			{
			case SkipPhase.PushStone:
				break;
			case SkipPhase.SlideWithStone:
				slideAudioSource = soundManager.PlaySound("Sounds/slide", AudioSourceType.Sound, true);
				SManager.playerSkip[turnIndex].animation.Play("slide");
				break;
			case SkipPhase.DropStone:
				skipDamping = skipStopTime;
				SManager.playerSkip[turnIndex].animation.Play("drop");
				break;
			case SkipPhase.DropedStone:
				// The carried copy is hidden and the real stone appears at the skip's hand, facing
				// 90 degrees.
				GFunc.SetObjectVisible(SManager.kinematicStone[turnIndex], false);
				currentStoneScript.SetVisible(true);

                // если мы после локального расчета - то физику не включаем - мы ее получили синхронизацией.
                // если физику включить то получится конфликт.

                if (Global.gameMode != GameMode.Multiplayer || (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide()))
                {
				    currentStoneScript.SetPhysicalActive(true);
                    currentStone.rigidbody.velocity = new Vector3 (currentStone.rigidbody.velocity.x, currentStone.rigidbody.velocity.y, 0.1f);
                }

				currentStone.transform.position = SManager.skipStoneTransform[turnIndex].position;
				currentStone.transform.rotation = Quaternion.Euler(0, 90, 0);
				
				// The computer's force and curl are chosen only now, just before the push.
				if (currentPlayer.type == PlayerType.Computer)
					SetForcesForStone();
				
				// PushStone applies forceVec on the simulating side and counts the stone on both
				// sides.
				PushStone(forceVec);
				
				// Sweeping begins in the same frame's later check, while this stage keeps running
				// until the skip stops.
				shouldCallSweeping = true;
				
				SetGamePhase(GamePhase.PushStone, false);

                if (Global.teamsSexType[getCurrentTurnOlayerIndex()] == TeamSexType.Male)
                {
                    soundManager.PlaySound("Sounds/shoot_men", AudioSourceType.Sound, false);
                }
                else
                {
                    soundManager.PlaySound("Sounds/shoot_women", AudioSourceType.Sound, false);
                }

				break;

			default:
				break;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Chooses one of four approach clips with equal odds and cross-fades it on the chosen sweeper
	/// of the team on turn. The state is remembered so UpdateSweeping can tie its speed to the
	/// stone's speed.
	/// </summary>
	public void PlayRandomSweepAnimation(bool forFirst)
	{
		string clipName = string.Empty;
		int currentIndex = getCurrentTurnOlayerIndex();
		
		switch (Random.Range(0, 4))
		{
		case 0:
			clipName = "sweepMove1_1";
			break;
		case 1:
			clipName = "sweepMove1_2";
			break;
		case 2:
			clipName = "sweepMove1_3";
			break;
		case 3:
			clipName = "sweepMove1_4";
			break;
		}
		
		if (forFirst)
		{
			lastFirstSweeperAnim = SManager.playerFirst[currentIndex].animation[clipName];
			SManager.playerFirst[currentIndex].animation.CrossFade(clipName);
		}
		else
		{
			lastSecondSweeperAnim = SManager.playerSecond[currentIndex].animation[clipName];
			SManager.playerSecond[currentIndex].animation.CrossFade(clipName);
		}
	}
	
	/// <summary>
	/// Starts one of the two sweeping clips at random, but only when both show time 0. A clip
	/// already in progress is never cut off.
	/// </summary>
	public void PlayRandomBlendSweepAnimation(bool forFirst)
	{
		GameObject sweeper;
		int currentIndex = getCurrentTurnOlayerIndex();
		
		if (forFirst)
			sweeper = SManager.playerFirst[currentIndex];
		else
			sweeper =SManager.playerSecond[currentIndex];
		
		if (sweeper.animation["sweepMove2_1"].time == 0 && sweeper.animation["sweepMove2_2"].time == 0)
		{
			if (Random.Range(0, 2) == 0)
				sweeper.animation.CrossFade("sweepMove2_1");
			else
				sweeper.animation.CrossFade("sweepMove2_2");
		}
	}
	
	/// <summary>
	/// The three line flags are set once per throw when the stone first passes hogLine, houseLine
	/// and backLine. They are saved with the game and cleared by UpdateInfoOnTurn.
	/// </summary>
	[HideInInspector]
	public bool movedHog;
	[HideInInspector]
	public bool movedBackLine;
	[HideInInspector]
	public bool movedHouseLine;
	
	/// <summary>
	/// Lean used on the watching multiplayer side. It swings between -1 and 1 at a random rate,
	/// reversing animationDirection at each limit.
	/// </summary>
	float tempAnimationosition = 0;
	
	/// <summary>
	/// Slide stage, run every frame while the stone moves. It always returns true;
	/// CurrentPlayerWent ends it. It updates the sweeper targets, line-crossing flags and camera
	/// phases, the peak velocity and the slide volume. It records human strokes or decides computer
	/// sweeping, then moves the sweepers through MoveToStone, Moving, StartMoveDown, MoveDown,
	/// Sweep, StartMoveUp and MoveUp, back to Moving.
	/// </summary>
	public bool UpdateSweeping()
	{
		Vector3 vTouchPoint = touchPoint;
		if (showComputerHandHelp)
		{
			vTouchPoint = Vector3.zero;
			Vector3 stonePos = currentStone.transform.position;
			float currentMoveTime = 2;
			// Scripted sweeping: sweepCount strokes of 2 s each with 1 s pauses between them. The
			// hand zigzags 0.5 left and right below the stone, and the touch point is the ice
			// under its pointer.
			if (helpHand.handPhase == HelpPhase.Sweeping && helpHand.sweepCount > 0)
			{
                if (helpHand.sweepTimePause > 0)
                {
                    helpHand.sweepTimePause -= Time.deltaTime;
                    if (helpHand.sweepTimePause <= 0)
                    {
                        helpHand.sweepTime = currentMoveTime;
                    }
                }
                else
                {
				    if (helpHand.sweepTime >= 0)
					    helpHand.sweepTime -= Time.deltaTime;
				    else
                    {
					    --helpHand.sweepCount;
                        if (helpHand.sweepCount > 0)
                        {
                            helpHand.sweepTimePause = 1;
                        }
                        else
                        {
                            helpHand.sweepTimePause = 0;
                            helpHand.sweepTime = 0;
                        }
                    }
				
				    vTouchPoint = SManager.GetIntersectOnIce((Vector3)helpHand.GetPointerPos());
				
				    if (!helpHand.isMoving && helpHand.sweepTimePause <= 0)
				    {
					    helpHand.sweepLeft = !helpHand.sweepLeft;
					    Vector3 sp = Camera.main.WorldToScreenPoint(stonePos + new Vector3(0, 0, 0.2F));
					    Vector3 sp1 = TextCamera.textCameraComponent.ScreenToWorldPoint(sp);
					    sp1.y -= 1.2f;
					    if (helpHand.sweepLeft)
						    sp1.x -= 0.5f;
					    else
                            sp1.x += 0.5f;
                        helpHand.MoveToWorld(sp1, 0, 0.2f, 0);
				    }
                }
			}
			// Once the sweepers have arrived and the hand is idle, the script moves the hand to
			// the stone (ToOutA1), arms three sweeps (ToStoneA2), then hides the panel and parks
			// the hand (ToOutA2), advancing one phase per idle moment.
			if (!helpHand.isMoving && helpHand.sweepTimePause <= 0 && sweepPhase > SweepPhase.MoveToStone && helpHand.sweepTime <= 0)
            {
                gameInterface.helpPanel.SetTextForHelpPhase(helpHand.handPhase);
                switch (helpHand.handPhase)
                {
                    case HelpPhase.ToOutA1:
                        gameInterface.helpPanel.ShowPanel(0.5f);
                        helpHand.MoveToObject(currentStone, 0f, 1f, 0.5f);
                        break;
                    case HelpPhase.ToStoneA2:
                        helpHand.sweepCount = 3;
					    helpHand.sweepTime = currentMoveTime;
                        helpHand.sweepTimePause = 0;
                        break;
                    case HelpPhase.ToOutA2:
                        gameInterface.helpPanel.HidePanel(0.5f);
					    helpHand.MoveOnScreen(new Vector3((float)InterfaceBuilder.getRealXCoordinate(1.2F), 0.2f, 0.2f), 0f, 1f, 0.5f);
                        break;
                }
                if (helpHand.handPhase <= HelpPhase.ToOutA2)
                ++helpHand.handPhase;
			}
		}
		
		if (Global.gameMode != GameMode.Multiplayer || (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide()))
		{
            firstSweepPosition = currentStone.transform.position + new Vector3(-0.7F, 0, 0.2F);
			secondSweepPosition = currentStone.transform.position + new Vector3(0.6F, 0, -0.1F);
		}
        //update phase
		
		if (!movedHog)
		{
			if (currentStone.transform.position.z > SManager.hogLine)
            {
				movedHog = true;
                SetGamePhase(GamePhase.MovedHog, false);
            }
		}
		
		// Keeps the fastest velocity of this slide as the reference for volume and curl scaling.
		if (startStoneVelocity.magnitude < currentStone.rigidbody.velocity.magnitude)
			startStoneVelocity = currentStone.rigidbody.velocity;
		
		if (!movedHouseLine)
		{
			if (currentStone.transform.position.z > SManager.houseLine)
				movedHouseLine = true;
		}
		
		if (!movedBackLine)
		{
			if (currentStone.transform.position.z > SManager.backLine) {
				movedBackLine = true;
                SetGamePhase(GamePhase.MovedBackLine, false);
            }
		}
		
		//move forvard sweepers
		if (sweepPhase == SweepPhase.Init)
		{
			sweepersCurrentTime = sweepersDriveUpTime;
			sweepPhase = SweepPhase.MoveToStone;
		}
		
		// Volume is current speed over peak speed, so the slide sound fades from 1 to 0 as the
		// stone slows.
		if (slideAudioSource != null && startStoneVelocity.magnitude > 0.0f)
			soundManager.SetVolumeForSource(slideAudioSource, currentStone.rigidbody.velocity.magnitude / startStoneVelocity.magnitude);
		
		if (currentPlayer.type == PlayerType.Human)
		{
			sweepRect.x = currentStone.transform.position.x - sweepRect.width / 2;
			sweepRect.y = currentStone.transform.position.z - sweepRect.height / 2;
			
			// Touches are ignored when nothing is held (except for the demo hand) and on the side
			// that only watches a multiplayer turn.
			if (!Input.anyKey && !showComputerHandHelp || (Global.gameMode == GameMode.Multiplayer && !NetworkLayer.isOnTurnSide()))
				vTouchPoint = Vector3.zero;
			
			//player is sweep
			if (vTouchPoint != Vector3.zero && sweepRect.Contains(new Vector2(vTouchPoint.x, vTouchPoint.z)))
			{
				if (!sweeping)
				{
					StoneSmothMove.onStartSweeping();
					sweeping = true;
					timeSinceLastSweep = 0;
					lastSweepPos = vTouchPoint;
					lastSweepScreenPos = (Vector2)Input.mousePosition;
					soundManager.PlaySound("Sounds/sweep", AudioSourceType.Sound, true);
				}
				
				timeSinceLastSweep += Time.deltaTime;
				
				// Every 0.1 s a stroke is recorded if the touch moved more than 0.3 units and the
				// pointer moved on screen. The midpoint of the old and new points is stored, and
				// ice crumbs are sprayed in the direction of travel.
				if (sweeping && timeSinceLastSweep > sweepTime)
				{
					float distance = Vector3.Distance(vTouchPoint, lastSweepPos);
					
					if (distance > minSweepLength && sweepCount < maxSweepCount
                        && lastSweepScreenPos != (Vector2)Input.mousePosition)
					{
						Vector3 newPos = vTouchPoint;
						newPos.y = 2.5F;
						
						GameObject obj = Instantiate(SManager.iceCrumbsPrefab, vTouchPoint, Quaternion.Euler(new Vector3(0, 0, 0))) as GameObject;
						
						if (vTouchPoint.x > lastSweepPos.x)
						{
							obj.GetComponent<ParticleEmitter>().localVelocity = new Vector3(1, 0, 0);
							obj.GetComponent<ParticleEmitter>().rndVelocity = new Vector3(1, 1, 0);
						}
						else
						{
							obj.GetComponent<ParticleEmitter>().localVelocity = new Vector3(-1, 0, 0);
							obj.GetComponent<ParticleEmitter>().rndVelocity = new Vector3(-1, 1, 0);
						}
						
						sweeps[sweepCount] = Vector3.Lerp(vTouchPoint, lastSweepPos, 0.5F);
						++sweepCount;
						
						lastSweepPos = vTouchPoint;
						lastSweepScreenPos = (Vector2)Input.mousePosition;
					}

					timeSinceLastSweep = 0.0f;
				}
			}
			//player is not sweep
			else if (sweeping)
			{
				// Only the simulating side ends sweeping when the finger leaves the stone area;
				// the watching side keeps its state.
				if (Global.gameMode != GameMode.Multiplayer || (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide()))
				{
					StoneSmothMove.onEndSweeping();
				
					//reset lean for safety
					sweepLean = 0;
				
					sweeping = false;
					soundManager.StopSound("sweep");
				}
			}
		}
		else
		{
			// The computer re-decides once per second after the drive-up. Random.Range(0, 10) > 1
			// holds for 8 of 10 values, so it sweeps with 80% odds while the stone moves faster
			// than 0.5.
			if (sweepPhase != SweepPhase.MoveToStone)
			{
				currentComputerSweepTime += Time.deltaTime;
				
				if (currentComputerSweepTime >= 1)
				{
					currentComputerSweepTime = 0;
					
					if (Random.Range(0, 10) > 1 && currentStone.rigidbody.velocity.magnitude > 0.5F)
					{
						if (!sweeping)
							soundManager.PlaySound("Sounds/sweep", AudioSourceType.Sound, true);
						
						sweeping = true;
					}
					else
					{
						if (sweeping)
							soundManager.StopSound("sweep");
						
						sweeping = false;
					}
				}
			}
		}
		
		int turnIndex = getCurrentTurnOlayerIndex();
		
		if (Global.gameMode != GameMode.Multiplayer || (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide()))
		{
			// After the drive-up the sweepers are placed on their targets every frame, following
			// the stone.
			if (sweepPhase != SweepPhase.MoveToStone)
			{
				SManager.playerFirst[turnIndex].transform.position = firstSweepPosition;
				SManager.playerSecond[turnIndex].transform.position = secondSweepPosition;
			}
		}

		// The approach clips play at 0.6 times the stone speed, so the sweepers slow down as it
		// does.
		if (lastFirstSweeperAnim)
			lastFirstSweeperAnim.speed = currentStone.rigidbody.velocity.magnitude * 0.6f;

		if (lastSecondSweeperAnim)
			lastSecondSweeperAnim.speed =  currentStone.rigidbody.velocity.magnitude * 0.6f;
		
		switch (sweepPhase)
		{
		//interpolate sweepers driving
		case SweepPhase.MoveToStone:
			
			if (!SManager.playerFirst[turnIndex].animation.isPlaying)
				PlayRandomSweepAnimation(true);

			if (!SManager.playerSecond[turnIndex].animation.isPlaying)
				PlayRandomSweepAnimation(false);

			// lerpK goes from 0 to 1 as the countdown falls from 2 to 0; with 0.5 s left it is
			// 0.75. The watching side counts down with the network speed factor.
			float lerpK = 1 - sweepersCurrentTime / sweepersDriveUpTime;

			SManager.playerFirst[turnIndex].transform.rotation = Quaternion.Lerp(SManager.firstStartRotation, SManager.firstSweepRotation, lerpK);
			SManager.playerSecond[turnIndex].transform.rotation = Quaternion.Lerp(SManager.secondStartRotation, SManager.secondSweepRotation, lerpK);
			SManager.playerFirst[turnIndex].transform.position = Vector3.Lerp(SManager.firstStartPosition, firstSweepPosition, lerpK);
			SManager.playerSecond[turnIndex].transform.position = Vector3.Lerp(SManager.secondStartPosition, secondSweepPosition, lerpK);

			if (!NetworkLayer.isOnTurnSide() && Global.gameMode == GameMode.Multiplayer)
				sweepersCurrentTime -= Time.deltaTime * StoneSmothMove.speed_k;
			else
				sweepersCurrentTime -= Time.deltaTime;
				
			
			if (sweepersCurrentTime <= 0.0f)
				sweepPhase = SweepPhase.Moving;
			
			break;
			
		case SweepPhase.Moving :
			
			if (!SManager.playerFirst[turnIndex].animation.isPlaying)
				PlayRandomSweepAnimation(true);
			
			if (!SManager.playerSecond[turnIndex].animation.isPlaying)
				PlayRandomSweepAnimation(false);
			
			// Starting to sweep moves the sweepers down; StartMoveDown only triggers the clip and
			// then waits in MoveDown.
			if (sweeping)
				sweepPhase = SweepPhase.StartMoveDown;
			
			break;
			
		case SweepPhase.StartMoveDown :
			
			SManager.CrossFadeSweepers("moveDown");
			sweepPhase = SweepPhase.MoveDown;
			
			break;
		
		case SweepPhase.MoveDown :

			if (!SManager.playerFirst[turnIndex].animation.isPlaying && !SManager.playerSecond[turnIndex].animation.isPlaying)
			{
				// When both move-down clips have finished, the sweep loop starts and the team's
				// four lean blend states (turnIndex * 4 to turnIndex * 4 + 3) are enabled.
				SManager.CrossFadeSweepers("sweepMove2_1");
				SManager.sweepAnim[turnIndex * 4 + 0].enabled = true;
				SManager.sweepAnim[turnIndex * 4 + 1].enabled = true;
				SManager.sweepAnim[turnIndex * 4 + 2].enabled = true;
				SManager.sweepAnim[turnIndex * 4 + 3].enabled = true;

				sweepPhase = SweepPhase.Sweep;
			}
			
			break;
			
		case SweepPhase.StartMoveUp :
			
			SManager.CrossFadeSweepers("moveUp");
			SManager.sweepAnim[turnIndex * 4 + 0].enabled = false;
			SManager.sweepAnim[turnIndex * 4 + 1].enabled = false;
			SManager.sweepAnim[turnIndex * 4 + 2].enabled = false;
			SManager.sweepAnim[turnIndex * 4 + 3].enabled = false;
			sweepPhase = SweepPhase.MoveUp;
			
			break;
			
		case SweepPhase.MoveUp :
			
			if (!SManager.playerFirst[turnIndex].animation.isPlaying && !SManager.playerSecond[turnIndex].animation.isPlaying)
				sweepPhase = SweepPhase.Moving;
			
			break;
			
		case SweepPhase.Sweep :
			
			PlayRandomBlendSweepAnimation(true);
			PlayRandomBlendSweepAnimation(false);
			
			//animation speed
			SManager.playerFirst[turnIndex].animation["sweepMove2_1"].speed = currentStone.rigidbody.velocity.magnitude * 0.4f;
			SManager.playerSecond[turnIndex].animation["sweepMove2_1"].speed = currentStone.rigidbody.velocity.magnitude * 0.4f;
			
			SManager.playerFirst[turnIndex].animation["sweepMove2_2"].speed = currentStone.rigidbody.velocity.magnitude * 0.4f;
			SManager.playerSecond[turnIndex].animation["sweepMove2_2"].speed = currentStone.rigidbody.velocity.magnitude * 0.4f;
			
			// Lean is animated only until the stone crosses the house line.
			if (!movedHouseLine)
			{
				if (Global.gameMode != GameMode.Multiplayer || (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide()))
				{
					if (currentPlayer.type == PlayerType.Human)
					{
						// The human lean adds the x difference between successive touch points.
						// For example, moving from x 2.0 to 1.6 adds 0.4.
						if (lastSweepLean != Vector3.zero)
							sweepLean += lastSweepLean.x - vTouchPoint.x;
						
						lastSweepLean = vTouchPoint;
					}
					else //computer
					{
						// The computer lean drifts at a random rate of 3 to 12 units per second
						// and reverses at the limits.
						if (computerSweepLeft)
							sweepLean -= Time.deltaTime * 3 * Random.Range(1, 5);
						else
							sweepLean += Time.deltaTime * 3 * Random.Range(1, 5);
				
						if (sweepLean < -1)
							computerSweepLeft = false;
				
						if (sweepLean > 1)
							computerSweepLeft = true;
					}
				
					// Clamped to the range -1 to 1 before it drives the four blend states with
					// mirrored signs.
					if (sweepLean < -1)
						sweepLean = -1;
			
					if (sweepLean > 1)
						sweepLean = 1;
						
					SManager.sweepAnim[turnIndex * 4 + 0].normalizedTime = -sweepLean;
					SManager.sweepAnim[turnIndex * 4 + 1].normalizedTime = sweepLean;
					SManager.sweepAnim[turnIndex * 4 + 2].normalizedTime = sweepLean;
					SManager.sweepAnim[turnIndex * 4 + 3].normalizedTime = -sweepLean;
				}
				else
				{
					tempAnimationosition += Time.deltaTime * animationDirection * 3 * Random.Range(1, 5);
					
					if (tempAnimationosition < -1)
					{
						tempAnimationosition = -1;
						animationDirection *= -1f;
					}

					if (tempAnimationosition > 1)
					{
						tempAnimationosition = 1;
						animationDirection *= -1f;
					}
				
					SManager.sweepAnim[turnIndex * 4 + 0].normalizedTime = -tempAnimationosition;
					SManager.sweepAnim[turnIndex * 4 + 1].normalizedTime = tempAnimationosition;
					SManager.sweepAnim[turnIndex * 4 + 2].normalizedTime = tempAnimationosition;
					SManager.sweepAnim[turnIndex * 4 + 3].normalizedTime = -tempAnimationosition;
				}
			}
			
			// When sweeping stops the brooms are raised, and MoveUp returns to Moving after both
			// clips finish.
			if (!sweeping)
				sweepPhase = SweepPhase.StartMoveUp;
			
			break;
		}

		return true;
	}
	
	/// <summary>
	/// Direction, +1 or -1, of the watching side's lean swing.
	/// </summary>
	private float animationDirection = 1f; 
	
	//update position of move forwar arrow, shoot force and change view camera
	// Update is called once per frame
	public void Update () {
		
		// Per-frame driver. It returns early for non-Normal network status, a running pause, an
		// open window (unless in push phase), pending info, or a finished game. Otherwise it runs
		// the shot timer, reads the touch point, runs the three stages in order and then resolves
		// a finished throw.
		if (Global.gameMode == GameMode.Multiplayer && NetworkLayer.currentNetworkGameStatus != NetworkLayer.NetworkGameStatus.Normal)
			return;
		
		bool onlineOpponentTastTurn = false;
		if (Global.gameMode == GameMode.Multiplayer && !NetworkLayer.isOnTurnSide())
			onlineOpponentTastTurn = true;
			
		// During a pause nothing runs, not even the timer.
		if (pauseTime > 0)
		{
			pauseTime -= Time.deltaTime;
			
			return;
		}
		
		if (WindowManager.activeWindows.Count > 0 && !StoneSmothMove.isPushPhase)
			return;
		
		if (gameState == GameState.EndPlay && gameInterface.WillShowStatistic())
			mainCameraScript.ShowParticle();
		
		// When the cameras have settled outside the push phases, the info display is allowed and
		// this frame ends. On the watching multiplayer side this only happens while a stage flag
		// is set.
		if (!gameInterface.canShowInfo && !mainCameraScript.Moving() && gamePhase != GamePhase.StartPushStone && gamePhase != GamePhase.PushStone
			 && (!onlineOpponentTastTurn || shouldCallPerformShoot || shouldCallShowShoot || shouldCallSweeping)) {
			Debug.Log("gameInterface.canShowInfo true");
			gameInterface.canShowInfo = true;
				return;
		}

		// Pending or visible info, or the enlarged second-camera view (except during the demo
		// hand), freezes play.
		if (gameInterface.HaveInfo() || gameInterface.IsShowInfo() || (SKMainScript.showBigRect && !showComputerHandHelp))
		{
			return;
		}
		
		// After EndGame, tournaments report the result and show the table. Offline games return to
		// the main menu, and multiplayer leaves the room unless a disconnect exit is pending.
		if (gameState == GameState.EndPlay)
		{
			if (Global.playTournament)
			{
				shouldCallPerformShoot = false;
				
				gameState = GameState.ShowTournament;
				
				if (firstWin)
				{
					tournamentManager.isPlayerLose = false;
					tournamentManager.OnEndPlayerGame(Global.firstCountry, firstPlayer.type);
				}
				else
				{
					tournamentManager.isPlayerLose = true;
					tournamentManager.OnEndPlayerGame(Global.secondCountry, secondPlayer.type);
				}
				
				SKMainScript.SetGUIVisible(false);
				gameInterface.playerPanel.SetGUIVisible(false);
				
				TournamentTable.isNeedUseAppearMechanism = true;
				
				TournamentTable.showTable();
				TournamentTable.CreateFlags();
				tournamentManager.UpdatePlayerTitle();
			}
			else if (!Global.playTournament)
			{
                if (Global.gameMode == GameMode.Multiplayer && !MasterNetwork.isNeedExitWithDisconnect)
                {
                    soundManager.StopSources(AudioSourceType.Sound);
                    Global.Log("try leave");
                    MasterNetwork.leaveCurrentRoom(0.1f);
                }
                else if (Global.gameMode != GameMode.Multiplayer)
                {
				    soundManager.StopSources(AudioSourceType.Sound);
				    Application.LoadLevel(Global.MainMenuScene);
                }

				return;
			}
		}
		
		if (currentPlayer != null)
		{
            // On the watching side a timeout reported by the remote player is applied here once.
            if (Global.gameMode == GameMode.Multiplayer && !NetworkLayer.isOnTurnSide() && NetworkLayer.remoteTimeIsUp)
            {
                onTimeIsUp();
                NetworkLayer.remoteTimeIsUp = false;
            }

			// Play time counts only while aiming or sweeping.
			if (shouldCallPerformShoot || shouldCallSweeping)
				currentPlayer.totalPlayedTime += Time.deltaTime;
			
			if (shouldCallPerformShoot)
			{
				// The computer skips aiming and goes straight to delivery, where its force is
				// chosen.
				if (currentPlayer.type == PlayerType.Computer)
				{
					shouldCallPerformShoot = false;
					shouldCallShowShoot = true;
				}
				else if (Global.difficultyLevel != DifficultyLevel.Easy && Global.gameMode != GameMode.Multiplayer
				|| (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide()))
				{
					// The timer runs for a human outside Easy offline, and for the side with the
					// turn online.
					if (!gameInterface.timePanel.isVisible)
						gameInterface.timePanel.SetGUIVisible(true);
					
					gameInterface.timePanel.SetTime(currentPlayer.timeToShoot);
					if (Global.gameMode != GameMode.Multiplayer
					|| (Global.gameMode == GameMode.Multiplayer && NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.Normal))
						currentPlayer.timeToShoot -= Time.deltaTime;

					// A timeout forfeits the stone; in multiplayer the other side is told first.
					if (currentPlayer.timeToShoot <= 0.0f)
					{
						if (Global.gameMode == GameMode.Multiplayer)
						{
							gameInterface.timePanel.SetGUIVisible(false);
                            NetworkLayer.instance.onTurnTimeIsUp();
						}
						
						onTimeIsUp();
					}
				}
			}
		}

		// Each frame the touch point is recomputed from the pointer, and Escape alone does not
		// count as a touch.
		touchPoint = Vector3.zero;
	
		if (Input.anyKey && !Input.GetKey(KeyCode.Escape))
		{
			touchPoint = SManager.GetIntersectOnIce(Input.mousePosition);
		}

		//calc and perform shoot
		if (shouldCallPerformShoot)
			shouldCallPerformShoot = UpdatePerformShoot();
		
		// Each stage may raise the next stage's flag, so delivery can start in the frame aiming
		// ended.
		if (shouldCallShowShoot)
			shouldCallShowShoot = UpdateShowShoot();
		
		if (shouldCallSweeping)
			shouldCallSweeping = UpdateSweeping();
		
		PlayerName winner = PlayerName.First;
		bool stoneIsOut = false;
		bool stoneMovedHog = false;
		bool stoneMovedHouseLine = false;
		bool freeGuardZoneFault = false;
		int outStoneCount = 0;
		
		// After the push, until the turn is resolved, out-of-play stones are checked every frame
		// and the turn ends once nothing moves.
		if (currentPlayerPushedStone && !currentPlayerWent)
		{
			// This pass only detects the stone leaving, to stop the slide sound early; the second
			// call, after all stones stop, is the final check.
			stoneIsOut = SManager.CheckMoveOutStones(currentStone, false);
			
			if (stoneIsOut && slideAudioSource != null)
			{
				soundManager.StopSource(slideAudioSource);
				slideAudioSource = null;
			}
				
			if (!SManager.IsStonesMoving() && !currentPlayerWent)
			{
				CurrentPlayerWent();

				gameInterface.canShowInfo = false;
				
				soundManager.PlaySound("Sounds/fon", AudioSourceType.Sound, true);
				if (slideAudioSource != null)
				{
					soundManager.StopSource(slideAudioSource);
					slideAudioSource = null;
				}
				
				stoneIsOut = SManager.CheckMoveOutStones(currentStone, true);
				
				// The player's opponent is the one whose knocked-out stones are counted.
				if (currentPlayer.name == PlayerName.First)
					winner = PlayerName.Second;
				else
					winner = PlayerName.First;
				
				//if on last turn fail move stone to hog line or stone is out backline
				stoneMovedHog = (currentStone.transform.position.z >= SManager.hogLine);
				// Measured at rest. The clip choice below uses whether the stone reached the hog
				// line and the house line.
				stoneMovedHouseLine = (currentStone.transform.position.z >= SManager.houseLine);

				// Within the first five stones of an end, a free-guard-zone foul removes the
				// thrown stone and puts the others back where SaveStonesPosition recorded them.
				if (totalPushStone < 5 && SManager.CheckFreeGuardZone(currentPlayer))
				{
                    gameInterface.ShowMessage(texts.GetText("Game_Msg_FGZ"), MessageBoxScript.ActionAfterHiding.ShowTurnPopupWindow);
                    SManager.DeleteStone(currentStone);
                    SManager.MoveStonesToOldPosition();

                    freeGuardZoneFault = true;
				}
				else
				{
                // Otherwise the opponent's stones that left play are counted and removed.
                outStoneCount = SManager.GetMoveOutStoneCount(winner);
                SManager.DeleteMoveOutStones();
					
				if (Global.gameAction == LoadGameAction.ShowDemo)
					mainCameraScript.Stop();

				if (stoneIsOut)
				{
					string postfix = string.Empty;

                    // Offline, while any stones remain, the message names the player who throws
                    // next.
                    if (PhotonNetwork.offlineMode)
                    {
					    if (firstPlayer.stoneUsed != Global.stoneCount || secondPlayer.stoneUsed != Global.stoneCount)
					    {
						    if (currentPlayer.name == PlayerName.First)
							    postfix = ". " + GetStringOnTurn(secondPlayer.color);
						    else
							    postfix = ". " + GetStringOnTurn(firstPlayer.color);
					    }
                    }
					
					 gameInterface.ShowMessage(texts.GetText("Game_Msg_StoneIsOut") + postfix, MessageBoxScript.ActionAfterHiding.ShowTurnPopupWindow);

				}
				else
			     {
				     // Distance in the x/z plane from the stone to the house centre, shown in feet
				     // through MeterToFoot.
				     float radius = Vector2.Distance(new Vector2(currentStone.transform.position.x, currentStone.transform.position.z), new Vector2(SManager.houseCenter.x, SManager.houseCenter.z));
			     
				     string postfix = string.Empty;

                     if (PhotonNetwork.offlineMode)
                     {					     
					     if (firstPlayer.stoneUsed != Global.stoneCount || secondPlayer.stoneUsed != Global.stoneCount)
					     {
						    postfix = ". " + GetStringOnTurn(currentPlayer.color);
						 
						    if (currentPlayer.name == PlayerName.First)
							    postfix = ". " + GetStringOnTurn(secondPlayer.color);
						    else
							    postfix = ". " + GetStringOnTurn(firstPlayer.color);
					     }
                     }
						
					gameInterface.ShowMessage(System.String.Format(texts.GetText("Game_Msg_DistanceToCenter"),MeterToFoot(radius))+ postfix, MessageBoxScript.ActionAfterHiding.ShowTurnPopupWindow);
				}
				}

                // The network turn passes to the other side whatever the result.
                setNextNetworkPlayer();
				
				if (stoneIsOut)
				{
					currentStone = null;
				}
			}
		}

		// The turn is resolved in the same frame the stones stop, or the timer ran out. The
		// celebration or disappointment clip is chosen, then either the end is scored or the other
		// player is prepared.
		if (currentPlayerWent)
		{
			Player otherPlayer = firstPlayer;
			
			if (currentPlayer == firstPlayer)
				otherPlayer = secondPlayer;
			
			string clipName = "winner1";
			PlayerName winnerStonePlayerName = PlayerName.None;
			// The end is over when both players have used every stone.
			bool endIsOver = currentPlayer.stoneUsed == Global.stoneCount && otherPlayer.stoneUsed == Global.stoneCount;
			
			GameObject nearStone = SManager.GetNearStone(PlayerName.None);
			
			if (nearStone != null)
				winnerStonePlayerName = ((StoneScript)nearStone.GetComponent(typeof(StoneScript))).playerName;
			
			// A shot that raised the thrower's score or lowered the opponent's counts as good.
			// With a stone within the four-foot radius plus a stone radius it plays winner2 or
			// winner3 instead of winner1.
			if (SManager.GetPlayerScore(currentPlayer.name) > currentPlayer.currentScore ||
			    SManager.GetPlayerScore(otherPlayer.name) < otherPlayer.currentScore)
			{
				if (SManager.PlayerHaveStoneInRadius(currentPlayer, SManager.fourFootRadius + SManager.stoneRadius, null))
				{
					if (Random.Range(0, 2) == 0)
						clipName = "winner2";
					else
						clipName = "winner3";
				}
				
				winning = winnerStonePlayerName;
			}
			
			// looser2 is played for a stone short of the hog line, a stone that went out without
			// reaching the house line and knocked nothing out, or a guard-zone foul. A timeout
			// also ends here, because stoneMovedHog stays false.
			if (!stoneMovedHog || ((stoneIsOut && !stoneMovedHouseLine && outStoneCount == 0) || freeGuardZoneFault))
				clipName = "looser2";
			
			// looser1 is played for an own stone lost past the house line with nothing knocked
			// out, except on an end's last stone.
			if ((stoneIsOut && stoneMovedHouseLine && outStoneCount == 0) && !endIsOver)
				clipName = "looser1";
			
			//move end
			if (endIsOver)
			{
				DetermineWinnerForEnd();
				
				increaseEndPlayed();
				gameInterface.ShowStatistic();
				
				// sameWin is set true when the totals differ. The match ends only then, after
				// endCount ends, so a tie goes on into further ends.
				bool sameWin = false;
				
				gameWinner = firstPlayer;
				firstWin = true;
				
				if (firstPlayer.win != secondPlayer.win)
					sameWin = true;
				
				if (secondPlayer.win > firstPlayer.win)
				{
					gameWinner = secondPlayer;
					firstWin = false;
				}
					// A decided match sends the result, shows the winner, plays a win sound, ends
					// the game and counts a trial stone offline.
					if (endPlayed >= Global.endCount && sameWin)
					{
                        Debug.Log("Update: endPlayed >= Global.endCount && haveWinner");

						NetworkLayer.instance.StartCoroutine(StonesSaveData.sendGameResult(firstWin));

						gameInterface.ShowMessage(GetStringOnWin(gameWinner.color), MessageBoxScript.ActionAfterHiding.ShowNetworkPromo);
					
						if (Random.Range(0, 2) == 0)
							clipName = "winner4";
						else
							clipName = "winner5";
							
						EndGame();
					
						soundManager.PlaySound("Sounds/" + clipName, AudioSourceType.Sound, true);

						if (PhotonNetwork.offlineMode && ! Global.isFullGame)
						{
							Global.Log(PlayerPrefs.GetInt("TrialStonesCount", 0)+ "+1B TrialStonesCount");
							PlayerPrefs.SetInt("TrialStonesCount", PlayerPrefs.GetInt("TrialStonesCount", 0)+1);
							Global.Log("TrialStonesCount:"+PlayerPrefs.GetInt("TrialStonesCount",0));
						
						}
					
						return;
					}
					else
					{
						gameInterface.playerPanel.createStones();
					
					// When the same player also starts the next end, the network turn name is
					// flipped back to that side.
					if (currentPlayer == nextStartPlayer)
					{
						if (Global.gameMode == GameMode.Multiplayer)
						{
							if (NetworkLayer.isOnTurnSide())
								NetworkLayer.currentTurnPlayerName = MasterNetwork.otherPlayer.name;
							else
								NetworkLayer.currentTurnPlayerName = PhotonNetwork.player.name;
						}
					}
					
					// The starter is set before ResetEnd, which reads currentPlayer for
					// isFirstStart.
					currentPlayer = nextStartPlayer;
					ResetEnd();
					PrepareFieldForCurrentPlayer();
						StonesSaveData.saveNetworkGame(false);
						
						soundManager.PlaySound("Sounds/" + clipName, AudioSourceType.Sound, false);
					
						return;
					}
			}
			else
			{
				// A normal turn saves the network state and records stone positions for a later
				// guard-zone restore. Stones in the guard zone are marked during the first six
				// throws.
				StonesSaveData.saveNetworkGame(false);

				soundManager.PlaySound("Sounds/" + clipName, AudioSourceType.Sound, false);
				SManager.SaveStonesPosition();
                
			if (totalPushStone < 6)
				SManager.MarkStoneInFreeGuardZone();
				
				// After the first demonstrated throw the hand is switched off and that player's
				// side is handed to the computer, and the setting is saved.
				if (showComputerHandHelp)
				{
					showComputerHandHelp = false;
					
					currentPlayer.type = PlayerType.Computer;
					
                    gameInterface.helpPanel.HidePanel(0.0F);
                    
					helpHand.isActive = false;
					
					Global.showFirstDemonstrationShoot = true;
					
					Global.SaveGameSetting();
				}
				// Turns alternate by name, and the next throw is prepared at once.
				if (currentPlayer.name == PlayerName.First)
					currentPlayer = secondPlayer;
				else
					currentPlayer = firstPlayer;
				
				gameInterface.playerPanel.SetTurnLabel(currentPlayer.name == PlayerName.First);
				
				PrepareFieldForCurrentPlayer();
			}
		}
	}
	
	//when last stone is out in out
	public void onLastStone()
	{
		// Closes an end whose last stone was already thrown, as when a restored network game had
		// every stone used. It mirrors the end-over branch of Update. If the match is decided it
		// ends the game; otherwise the scorer starts a new end and a trial stone is counted
		// offline.
		DetermineWinnerForEnd();
                
		increaseEndPlayed();
		gameInterface.ShowStatistic();

		bool sameWin = false;
		string winSoundName = string.Empty;
		
		gameWinner = firstPlayer;
		firstWin = true;
		
		if (firstPlayer.win != secondPlayer.win)
			sameWin = true;
		
		if (secondPlayer.win > firstPlayer.win)
		{
			gameWinner = secondPlayer;
			firstWin = false;
		}
		
		//game totally end
		if (endPlayed >= Global.endCount && sameWin)
		{
            Debug.Log("onLastStone: endPlayed >= Global.endCount && haveWinner");

            NetworkLayer.instance.StartCoroutine(StonesSaveData.sendGameResult(firstWin));
			
			gameInterface.ShowMessage(GetStringOnWin(gameWinner.color), MessageBoxScript.ActionAfterHiding.ShowNetworkPromo);
			if (Random.Range(0, 2) == 0)
				winSoundName = "winner4";
			else
				winSoundName = "winner5";
				
			EndGame();
			soundManager.PlaySound("Sounds/" + winSoundName, AudioSourceType.Sound, true);
			
			
			if (PhotonNetwork.offlineMode && ! Global.isFullGame)
				{
					Global.Log(PlayerPrefs.GetInt("TrialStonesCount", 0)+ "+1D TrialStonesCount");
					PlayerPrefs.SetInt("TrialStonesCount", PlayerPrefs.GetInt("TrialStonesCount", 0)+1);
					Global.Log("TrialStonesCount:"+PlayerPrefs.GetInt("TrialStonesCount",0));
					
				}
			
			return;
		}
		else
		{
		
		//next start
		gameInterface.playerPanel.createStones();
		// The new end's starter is set before ResetEnd for the same reason as in Update.
		currentPlayer = nextStartPlayer;
		
		ResetEnd();
		
		if (PhotonNetwork.offlineMode && ! Global.isFullGame)
		{
			Global.Log(PlayerPrefs.GetInt("TrialStonesCount", 0)+ "+1E TrialStonesCount");
			PlayerPrefs.SetInt("TrialStonesCount", PlayerPrefs.GetInt("TrialStonesCount", 0)+1);
			Global.Log("TrialStonesCount:"+PlayerPrefs.GetInt("TrialStonesCount",0));
		
		}
		
		PrepareFieldForCurrentPlayer();
			StonesSaveData.saveNetworkGame(false);
			
			soundManager.PlaySound("Sounds/" + winSoundName, AudioSourceType.Sound, false);
		
			return;
	}
	}
	
	/// <summary>
	/// Adds one end to both counters. Only endPlayed is capped at Global.maxEndCount + 1, keeping
	/// it a valid score index; with maxEndCount 10 it stops at 11 while endPlayShow keeps counting.
	/// </summary>
	public void increaseEndPlayed()
	{
        const int increaseTo = 1;
		int maxEndCount = Global.maxEndCount + 1;
		
        endPlayShow += increaseTo;
        endPlayed += increaseTo;

        if (endPlayed > maxEndCount)
        {
			endPlayed = maxEndCount;
        }
	}
	
	/// <summary>
	/// In multiplayer the turn name becomes the opponent's if this side had the turn, and this
	/// side's own otherwise.
	/// </summary>
	public void setNextNetworkPlayer()
	{
		if (Global.gameMode == GameMode.Multiplayer)
		{
			if (NetworkLayer.isOnTurnSide())
				NetworkLayer.currentTurnPlayerName = MasterNetwork.otherPlayer.name;
			else
				NetworkLayer.currentTurnPlayerName = PhotonNetwork.player.name;
		}
	}
	
	/// <summary>
	/// Forfeits a throw on timeout. It stops the stages, deletes the unthrown stone, counts it as
	/// used, and shows a message naming the next player offline. currentPlayerPushedStone stays
	/// false, so Update skips the out-of-play checks and resolves the turn directly.
	/// </summary>
	public void onTimeIsUp()
	{
		CurrentPlayerWent();
		SManager.DeleteStone(currentStone);
		currentStone = null;
		
		UpdateUsedStonesForCurrentPlayer();
		
		gameInterface.canShowInfo = false;

		
		string postfix = string.Empty;
		
		if (PhotonNetwork.offlineMode)
		{		
			if (currentPlayer.name == PlayerName.First)
				postfix = ". " + GetStringOnTurn(secondPlayer.color);
			else
				postfix = ". " + GetStringOnTurn(firstPlayer.color);
		}

		gameInterface.ShowMessage(texts.GetText("Game_Msg_TimeIsUp") + postfix, MessageBoxScript.ActionAfterHiding.ShowTurnPopupWindow);
		
		setNextNetworkPlayer();
	}
	
	/// <summary>
	/// Stops all three stages, both cameras and the slide and sweep sounds, and enters PlayerWent.
	/// Update resolves the turn in the same frame or the next.
	/// </summary>
	public void CurrentPlayerWent()
	{
		currentPlayerWent = true;
		shouldCallPerformShoot = false;
		shouldCallShowShoot = false;
		shouldCallSweeping = false;
		mainCameraScript.Stop();
		SKScriptingCamera.Stop();
		
		SetGamePhase(GamePhase.PlayerWent, false);
		if (slideAudioSource != null)
		{
			soundManager.StopSource(slideAudioSource);
			slideAudioSource = null;
		}

		soundManager.StopSound("sweep");
	}
	
	/// <summary>
	/// One stone is added to the end's count and to the thrower's used stones.
	/// </summary>
	public void UpdateUsedStonesForCurrentPlayer()
	{
		++totalPushStone;
		++currentPlayer.stoneUsed;
	}

    /// <summary>
    /// Only offline or on the side with the turn does it apply the force, since the watching side
    /// receives the motion by synchronisation. Both sides count the stone and reset the stone's
    /// movement tracking so later checks begin afresh.
    /// </summary>
    public void PushStone(Vector3 pushForce)
    {
        if (currentStone)
        {
            if (Global.gameMode != GameMode.Multiplayer || (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide()))
            {
                currentStone.rigidbody.AddForce(pushForce);
                currentStone.rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.1f);
            }

            UpdateUsedStonesForCurrentPlayer();
            UpdateInterfaceScoreInfo();

            currentPlayerPushedStone = true;
            currentStoneScript.SetVisible(true);

            currentStoneScript.lastMovePosition = Vector3.zero;
            currentStoneScript.lastMoveDistance = Mathf.Infinity;
        }
    }
	
	//update angular velocity
	public void FixedUpdate()
	{
		// Runs only during the slide. Curl applies for every player, strokes only for a human, and
		// the computer player is updated each physics step.
		if (shouldCallSweeping)
		{
			ApplyAngularForce();
			
			if (currentPlayer.type == PlayerType.Human)
				ApplySweeping();
			
			computerPlayer.Update();
		}
	}


    /// <summary>
    /// Curl model, for a non-kinematic stone. Once speed falls below 60% of the peak, a sideways
    /// force speed × |angularForce|/180 / biasAngularFactor is added in the curl's direction. Spin
    /// about y is then set to speed × min(180, angularForce)/180 × 5 × scale, where scale is 1 -
    /// speed/peak, possibly raised by GFunc.GetValueF1. Example: curl 90, speed 1 and peak 2 give a
    /// force of 1 × 0.5 / 0.4 = 1.25.
    /// </summary>
    public void ApplyAngularForce()
    {
        if (!currentStone.rigidbody.isKinematic)
        {
            //angle
            float forceK = currentStone.rigidbody.velocity.magnitude;

            //sign
            if (angularForce < 0)
                forceK *= -1;

            //add forward force for saveing velocity
            if (currentStone.rigidbody.velocity.magnitude < startStoneVelocity.magnitude * 0.6F)
                currentStone.rigidbody.AddForce(new Vector3(forceK * Mathf.Abs(angularForce / 180) / biasAngularFactor, 0.0f, 0.0f));
            
            forceK = Mathf.Abs(currentStone.rigidbody.velocity.magnitude);

            //add sweeping force and reduce angula velocity
            forceK = Mathf.Abs(Mathf.Min(180, (angularForce * 1)) / 180 * forceK);

            //sign
            if (angularForce < 0)
                forceK *= -1;

            float redecreUserScale = 1 - currentStone.rigidbody.velocity.magnitude / startStoneVelocity.magnitude;

            redecreUserScale = Mathf.Max(GFunc.GetValueF1(redecreUserScale, 0.5f, 2.0f), redecreUserScale);
            float sweepingSpeed = 5.0f;

            currentStone.rigidbody.angularVelocity = new Vector3(0.0f, forceK * sweepingSpeed * redecreUserScale, 0.0f);
        }
    }
	
	/// <summary>
	/// Sweeping physics, skipped on the watching multiplayer side. Strokes within four stone radii
	/// of the stone along z are collected. Each step raises the bias by 0.1/200 per stroke and
	/// pushes the stone along its motion by 0.8 × min(count, 10). It also adds a sideways force of
	/// -0.55 × the sum of min(stone x - stroke x, 0.5). For example, strokes 0.2 and 1.0 to the
	/// lower-x side sum to 0.7 and give -0.385, pulling the stone toward them.
	/// </summary>
	public void ApplySweeping()
	{
		if (Global.gameMode == GameMode.Multiplayer && !NetworkLayer.isOnTurnSide())
			return;
		
		int newSweepCount = 0;
		
		float forceForSweep = 0.8f;
		float decreaseK = 0.55f;
		
		if (currentStone != null && sweepCount > 0)
		{
			Vector3 normalVelocity = currentStone.rigidbody.velocity.normalized;
			Vector3 pos = currentStone.transform.position;

			for (int i = 0; i < sweepCount; ++i)
			{
				Vector3 sweep = sweeps[i];
				
				//calc  near sweeps
				if (sweep.z > pos.z - SManager.stoneRadius * 4 && sweep.z < pos.z + SManager.stoneRadius * 4)
				{
					nearSweeps[newSweepCount] = sweep;
					++newSweepCount;
				}
			}
			
			//no near sweeps return
			if (newSweepCount == 0)
				return;

            biasAngularFactor += 0.1F / maxSweepCount * newSweepCount;

			int forceSweepCount = Mathf.Min(newSweepCount, sweepCountForSlur);
			
			currentStone.rigidbody.AddForce(normalVelocity * forceSweepCount * forceForSweep);
			
			float offset = 0;
			
			for (int i = 0; i < newSweepCount; ++i)
				offset += Mathf.Min(pos.x - nearSweeps[i].x, 0.5f);

			currentStone.rigidbody.AddForce(new Vector3(offset * -1 * decreaseK, 0, 0));
		}
	}
	
	/// <summary>
	/// The computer aims against the other player, and its chosen curl replaces angularForce.
	/// </summary>
	public void SetForcesForStone()
	{
		if (currentPlayer.name == PlayerName.First)
			forceVec = computerPlayer.DecideAndGetShootPoint(secondPlayer);
		else
			forceVec = computerPlayer.DecideAndGetShootPoint(firstPlayer);
		
		angularForce = computerPlayer.angForce;
	}
}
