/// <summary>
/// Enums for the help tutorial steps, the stone-skip sequence, movement kinds and interface
/// languages.
/// </summary>
public enum HelpPhase {
	Init,
	broom_A1,
	broom_A2,
	broom_A3,
	broom_A4,
	broom_A5,
	broom_A6,
	broom_A7,
	broom_A8,
	AngA1,
	AngA2,
	AngA3,
	AngA4,
	AngA5,
	AngA6,
	AngA7,
	AngA8,
	ToStoneA1,
	ForceA1,
	ForceA2,
	ForceA3,
	ForceA4,
	ForceA5,
	ToOutA1,
	ToStoneA2,
	Sweeping,
	ToOutA2,
	End,
	// names the help panel reads its texts by
	ReferencePoint = broom_A1,
	Stone2 = AngA1,
	/// <summary>
	/// Stone2 and CounterclockwiseTurn are both AngA1, so they compare equal.
	/// </summary>
	CounterclockwiseTurn = AngA1,
	ClockwiseTurn = AngA5,
	Bang2 = ForceA2,
	ShootingEnd = ToOutA1,
	/// <summary>
	/// ShootingEnd and BroomFirstTouch are both ToOutA1.
	/// </summary>
	BroomFirstTouch = ToOutA1,
	/// <summary>
	/// Equal to End, the last step.
	/// </summary>
	BroomTouchWhileMove = End
};

public enum SkipPhase {
	Init = 0,
	PushStone,
	SlideWithStone,
	DropStone,
	DropedStone,
	Stoping
};

public enum MoveType {
	None,
	MoveToPosition,
	MoveToObject,
	LookingForObject

};

public enum Language {
	En,
	Ru,
	De,
	Fr,
	It,
	Es,
	Zh,
	Ko,
	Ja,
	Pt
};
