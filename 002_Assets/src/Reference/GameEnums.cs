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
	None
};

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
