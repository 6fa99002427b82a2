/// <summary>
/// Choices for what rigidbody and transform state is serialized, log detail, message targets and
/// view synchronization. Each enum starts at 0.
/// </summary>
public enum OnSerializeRigidBody {
	OnlyVelocity = 0,
	OnlyAngularVelocity,
	All
};

public enum OnSerializeTransform {
	OnlyPosition = 0,
	OnlyRotation,
	OnlyScale,
	PositionAndRotation,
	All
};

public enum PhotonLogLevel {
	ErrorsOnly = 0,
	Informational,
	Full
};

public enum PhotonTargets {
	All = 0,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered
};

public enum ViewSynchronization {
	Off = 0,
	ReliableDeltaCompressed,
	Unreliable
};
