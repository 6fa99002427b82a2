/// <summary>
/// Game-wide enums for game flow, shot results, stone colours, sweeping, game modes, states and
/// phases, difficulty, draw shots, audio and GUI transitions, plus a delegate that takes one
/// string.
/// </summary>
public enum LoadGameAction {
	StartNewGame = 0,
	LoadLastGame,
	ShowDemo
};

public enum MainInterfaceAction {
	ShowMessage = 0,
	ShowStatistic
};

public enum ShootResult {
	InGameZone = 0,
	IsOut,
	FreeGuardZone
};

public enum StoneColor {
	Red = 0,
	Green,
	Blue,
	Yellow,
	/// <summary>
	/// None sits after the four colours, so it has the value 4.
	/// </summary>
	None
};

/// <summary>
/// Later members count up by one from the explicit 0, so MoveUp is 7.
/// </summary>
public enum SweepPhase {
	Init = 0,
	MoveToStone,
	Moving,
	StartMoveDown,
	MoveDown,
	Sweep,
	StartMoveUp,
	MoveUp
};

public delegate void rpReceiver( string _rp );

public enum GameMode {
	None = 0,
	Single,
	Double,
	Multiplayer
};

public enum GameState {
	Undefined = 0,
	ChooseTeam,
	Playing,
	EndPlay,
	ShowTournament,
	ShowCompany,
	InGame,
	NotReadyToGame,
	ReadyToGame,
	WaitInviteAnswer
};

public enum GamePhase {
	PrepareFieldForShoot = 0,
	StartShowShoot,
	StartPushStone,
	PushStone,
	MovedHog,
	MovedBackLine,
	ImmediateHog,
	PlayerWent,
	ShootingStone,
	/// <summary>
	/// StoneInGame and PrepareFieldForShoot are the same value 0, so they compare equal and cannot
	/// both be case labels in one switch.
	/// </summary>
	StoneInGame = PrepareFieldForShoot	// the stone waits in the game for its throw: the second camera's aim flag and enlarging
};

public enum DifficultyLevel {
	Easy = 0,
	Normal,
	Hard
};

public enum DrawShootType {
	Left = 0,
	Right,
	Direct
};

public enum AudioSourceType {
	None = 0,
	Sound,
	Music
};

public enum GUIAction {
	None = 0,
	Appearing,
	Disappearing
};
