// The scene "GameScene" as its scene file held it: the objects the scripts find by name or tag, with the components and wired
// fields the code reads. The scripts build the rest at run time.
using System.Reflection;
using UnityEngine;

public static class GameSceneBuilder
{
	const int CameraFieldLayer = 9;	// SecondCameraScript's field
	static readonly string[] countries = { "Russian", "Canada", "China", "Denmark", "France", "Germany", "Japan", "Norway", "Sweden", "Switzerland", "UK", "USA" };

	// the legacy clips the code plays, with the lengths the game's phases wait on (skip: jump, slide until the drop line, drop)
	static readonly string[] clips = { "jump", "slide", "drop", "moveDown", "moveUp", "sweepLeft", "sweepRight", "sweepMove1_1", "sweepMove1_2", "sweepMove1_3", "sweepMove1_4", "sweepMove2_1", "sweepMove2_2" };
	static readonly float[] clipLengths = { 1.2f, 1f, 1f, 1f, 1f, 1f, 1f, 1.2f, 1.2f, 1.2f, 1.2f, 0.6f, 0.6f };

	public static void Register()
	{
		EngineHost.RegisterScene(Global.GameScene, Build);
		GamePrefabs.Register();
	}

	static void Build()
	{
		Camera gui = Host.TextCamera().camera;
		gui.depth = 2;	// the GUI camera draws over the game's cameras,
		gui.cullingMask |= 1 << CameraFieldLayer;	// the second camera's frame too
		Add<ConfirmBoxScript>("ConfirmBox");

		Camera main = Camera("MainCamera", null, 0);
		main.tag = "MainCamera";
		MainCameraScript mainScript = main.gameObject.AddComponent<MainCameraScript>();
		mainScript.particle1 = new GameObject("Fireworks1");
		mainScript.particle2 = new GameObject("Fireworks2");
		mainScript.particle1.transform.parent = mainScript.particle2.transform.parent = main.transform;
		// SecondCameraScript keeps its close button and field (TextCamera coordinates) under its own transform, the camera is a child:
		// it looks down on the house (the aim flag stays in x 0.27..4.47, z 34.3..41.3)
		SecondCameraScript second = Add<SecondCameraScript>("SecondCamera");
		second.cam = Camera("Camera", second.transform, 1).gameObject;
		second.cam.AddComponent<ScriptingCamera>();
		second.cam.transform.position = new Vector3(2.375f, 6.5f, 37.8f);
		second.cam.transform.rotation = Quaternion.Euler(90, 0, 0);

		Add<GameManagerScript>("GameManager");
		SceneManager();
		BoxCollider ice = Add<BoxCollider>("Ice");	// the sheet: x 0.14..4.62, z 0..44.5, at y 0
		ice.center = new Vector3(2.38f, 0, 22.25f);
		ice.size = new Vector3(4.48f, 0, 44.5f);
		ice.sharedMaterial = new PhysicMaterial { name = "Ice", dynamicFriction = GamePrefabs.IceFriction };
		Add<MeshObjectScript>("Hack");
		foreach (ForceArrowClassScript arrow in new ForceArrowClassScript[] { Add<ForceArrowScript>("ForceArrow"), Add<AngularForceArrowScript>("AngularForceArrow") })
		{
			arrow.arrowStartPrefab = GamePrefabs.Scene("ArrowStart");
			arrow.arowSegmentPrefab = GamePrefabs.Scene("ArrowSegment");
			arrow.arrowCapPrefab = GamePrefabs.Scene("ArrowCap");
		}

		GameInterfaceScript gameInterface = Add<GameInterfaceScript>("GameInterface");
		Transform panel = MenuPrefabs.Node("PlayerPanel", gameInterface.transform, Vector3.zero).transform;
		InterfacePlayerInfo info = gameInterface.playerPanel = panel.gameObject.AddComponent<InterfacePlayerInfo>();
		info.firstPlayerLogo = MenuPrefabs.Node("FirstPlayerFlag", panel, new Vector3(-0.75f, 0.24f, 0));
		info.secondPlayerLogo = MenuPrefabs.Node("SecondPlayerFlag", panel, new Vector3(-0.75f, -0.03f, 0));
		info.firstPlayerText = MenuPrefabs.Text("FirstPlayerScore", panel, new Vector3(2.1f, 0.24f, 0), 0.1f);
		info.secondPlayerText = MenuPrefabs.Text("SecondPlayerScore", panel, new Vector3(2.1f, -0.03f, 0), 0.1f);
		info.endText = MenuPrefabs.Text("End", panel, new Vector3(0.6f, -0.3f, 0), 0.07f);
		info.turnLabel = MenuPrefabs.Quad("TurnLabel", 0.1f, 0.1f, panel, new Vector3(-0.41f, 0.22f, 0.1f));
		Add<InterfaceStatisticMenu>("Statistic");
		Add<InterfaceTimePanel>("TimePanel");
		MessageBoxScript messageBox = Add<MessageBoxScript>("MessageBox");
		messageBox.textElement = MenuPrefabs.Text("MessageText", messageBox.transform, Vector3.zero, 0.1f);
		Add<HelpPanelScript>("HelpPanel");
		Add<StoneInfoMessageScript>("StoneInfoMessage");
		Add<ComputerHelpHandScript>("ComputerHelpHand");

		ChooseTeamInterfaceScript choose = Add<ChooseTeamInterfaceScript>("ChooseTeamInterface");
		choose.firstTeamLabel = MenuPrefabs.Text("FirstTeamLabel", choose.transform, Vector3.zero, 0.1f).gameObject;
		choose.secondTeamLabel = MenuPrefabs.Text("SecondTeamLabel", choose.transform, Vector3.zero, 0.1f).gameObject;
		choose.firstTeamCountryTextMesh = MenuPrefabs.Text("FirstTeamCountry", choose.transform, Vector3.zero, 0.1f);
		choose.secondTeamCountryTextMesh = MenuPrefabs.Text("SecondTeamCountry", choose.transform, Vector3.zero, 0.1f);
		choose.firstTeamCountryText = choose.firstTeamCountryTextMesh.gameObject;
		choose.secondTeamCountryText = choose.secondTeamCountryTextMesh.gameObject;
		choose.chooseCamera = MenuPrefabs.Node("ChooseCamera", choose.transform, Vector3.zero);	// the two models stand under it
		choose.idleMenAnim = GamePrefabs.Clip("idleMen", 2f);
		choose.idleWomenAnim = GamePrefabs.Clip("idleWomen", 2f);

		Add<MasterNetwork>("MasterNetwork").gameObject.AddComponent<PhotonView>().viewID = 1;	// the scene's view ids, the same in both clients
		new GameObject("NetworkLayer", typeof(NetworkLayer), typeof(RPC_Layer), typeof(PhotonView)).GetComponent<PhotonView>().viewID = 2;
		new GameObject("StoneSmothMove", typeof(StoneSmothMove), typeof(PhotonView)).GetComponent<PhotonView>().viewID = 3;
		foreach (System.Type helper in new[] { typeof(LocalFriends), typeof(InvitePanel), typeof(TurnPopupWindow), typeof(CurlingServerFunctions), typeof(AsyncMultiplayer), typeof(FBFakePush), typeof(AndroidPushReceiver) })
			new GameObject(helper.Name, helper);
	}

	// SceneManagerScript: the prefabs, clips and materials of its inspector
	static void SceneManager()
	{
		SceneManagerScript manager = Add<SceneManagerScript>("SceneManager");
		manager.stonePrefab = GamePrefabs.Scene("Stone");
		manager.kinematicStonePrefab = GamePrefabs.Scene("KinematicStone");
		manager.selFlag = GamePrefabs.Scene("NavigationFlag");
		manager.iceCrumbsPrefab = GamePrefabs.Scene("IceCrumbs");
		manager.playerMenBodyPrefab = GamePrefabs.Scene("MenBody");
		manager.playerWomenBodyPrefab = GamePrefabs.Scene("WomenBody");
		manager.playerMenBodyFlipMesh = new Mesh { name = "MenBodyFlip" };
		manager.playerWomenBodyFlipMesh = new Mesh { name = "WomenBodyFlip" };
		for (int i = 1; i <= 5; i++)
		{
			Wire(manager, "playerMenHeadPrefab" + i, GamePrefabs.Scene("MenHead" + i));
			if (i < 5)
				Wire(manager, "playerWomenHeadPrefab" + i, GamePrefabs.Scene("WomenHead" + i));
		}
		for (int i = 0; i < clips.Length; i++)
			Wire(manager, clips[i] + "Clip", GamePrefabs.Clip(clips[i], clipLengths[i]));
		foreach (string country in countries)
			foreach (string sex in new[] { "Men", "Women" })
				Wire(manager, country + sex + "BodyMat", new Material(Shader.Find("Diffuse")) { name = country + sex + "Body" });
	}

	static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
	}

	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	// a perspective camera of the 3D scene: everything but the GUI layers
	static Camera Camera(string name, Transform parent, float depth)
	{
		Camera camera = Add<Camera>(name);
		camera.transform.parent = parent;
		camera.depth = depth;
		camera.cullingMask = ~(1 << MenuPrefabs.GuiLayer | 1 << CameraFieldLayer);
		return camera;
	}
}
