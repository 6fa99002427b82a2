// The game scene's prefabs: those the scripts load from Prefabs/GameScene (resources.txt; the menu scene loads some too) and
// those the scene's objects hold in wired fields (stone, skip and sweeper bodies, heads, arrow parts): only the components,
// names, children and fields the code reads. GUI parts are MenuPrefabs' quads and labels on layer 13.
using System;
using System.Linq;
using UnityEngine;

public static class GamePrefabs
{
	// a stone of 20 kg that slides on the ice with the friction of their materials (Unity averages the two: a deceleration of 0.112 g),
	// no drag; the project's fixed timestep 0.04 s: the push AddForce(F) over one step gives v0 = 0.1 + 0.04 F / 20. Measured from the
	// skip's release at z 9.9: ComputerPlayer's 3550 stops at z 33.05 (hog line 33.225), 4150 at 41.55 (gameRect's far end 41.45);
	// its draw to the tee (4016) aimed 1.83 aside with angForce -162 / 162 rests at x 2.37 / 2.38, z 39.60 (tee 2.375, 39.62), aimed
	// 2.2 aside with 180 at x 2.23; the player's weakest throw (3334) at z 30.31, short of the hog line. With a step of 0.02 no mass or
	// friction does it: the sideways push of ApplyAngularForce (per second) against the push (per step) curls a 162 draw 4.4 m
	public const float FixedTimestep = 0.04f, StoneMass = 20f, StoneFriction = 0.112f, IceFriction = 0.112f;
	const string ScenePath = "Scene/GameScene/";

	public static void Register()
	{
		Add("MainMenuButton", () => MenuPrefabs.Button("MainMenuButton", 0, 1.2f, 0.5f, "Game_MenuButton"));
		Add("ScoresHead", () => MenuPrefabs.Quad("ScoresHead", 5.2f, 0.3f));
		Add("ScoresTable", ScoresTable);
		Add("HumanType", () => MenuPrefabs.Quad("HumanType", 0.3f, 0.3f));
		Add("ComputerType", () => MenuPrefabs.Quad("ComputerType", 0.3f, 0.3f));
		Add("StatisticTime", () =>
		{
			GameObject time = MenuPrefabs.Node("StatisticTime", null, Vector3.zero);
			MenuPrefabs.Text("Day", time.transform, new Vector3(-0.4f, 0, 0), 0.07f);
			MenuPrefabs.Text("Time", time.transform, new Vector3(0.4f, 0, 0), 0.07f);
			return time;
		});
		Add("StatisticTournament", () => MenuPrefabs.Text("StatisticTournament", null, Vector3.zero, 0.07f, TextAnchor.MiddleCenter, "ChooseComand_Tournament").gameObject);
		Add("TournamentTable", TournamentTable);
		foreach (string flag in FlagMover.flagName)
			Add("Flags/" + flag, () => MenuPrefabs.Quad(flag, 0.6f, 0.4f));
		Add("StartButton", () => MenuPrefabs.Labelled(MenuPrefabs.Plane("StartButton", 2.4f, 0.55f), "ChooseComand_Start"));
		Add("StartTournamentButton", () => MenuPrefabs.Labelled(MenuPrefabs.Plane("StartTournamentButton", 2.4f, 0.55f), "Tournament_PlayButton"));
		Add("QuickMatchButton", () => MenuPrefabs.Labelled(MenuPrefabs.Plane("QuickMatchButton", 3f, 0.55f), LocalizibleStrings.StringEtalon.RandomRival));
		Add("ChoiseOpponentButton", () => MenuPrefabs.Labelled(MenuPrefabs.Plane("ChoiseOpponentButton", 3f, 0.55f), LocalizibleStrings.StringEtalon.InviteForGameButton));
		Add("CancelRandom", () => MenuPrefabs.Labelled(MenuPrefabs.Plane("CancelRandom", 2.4f, 0.55f), LocalizibleStrings.StringEtalon.CancelButton));
		Add("LeftArrow", () => MenuPrefabs.Plane("LeftArrow", 0.35f, 0.5f));
		Add("RightArrow", () => MenuPrefabs.Plane("RightArrow", 0.35f, 0.5f));
		Add("Vs", () => MenuPrefabs.Quad("Vs", 0.6f, 0.4f));
		// ButtonDelegate.buttonIndex: 0 single, 1 double, 2 tournament (OnMouseClick.gameScene_gameTypeSwithcer); 0 women, 1 men
		Add("GameTypeChoise", () => MenuPrefabs.SwitchBlock("GameTypeChoise", null, "Single=#ChooseComand_Single", "Double=#ChooseComand_Double", "Tournament=#ChooseComand_Tournament"));
		Add("SexChoise", () => MenuPrefabs.SwitchBlock("SexChoise", null, "Women=#ChooseComand_Women", "Men=#ChooseComand_Men"));
		Add("ChatControl", () =>
		{
			GameObject chat = MenuPrefabs.Node("ChatControl", null, Vector3.zero);
			chat.AddComponent<ChatControl>().bt_chat = MenuPrefabs.Plane("ChatButton", 0.6f, 0.6f, chat.transform).AddComponent<ButtonDelegate>();
			return chat;
		});
		// the art of the bubble of a received phrase (ChatControl.Awake places it by their sizes): the bubble, 0.65 of them, holds
		// the 128-px avatar, so they are 200 px high; the phrase then stands under the screen's top edge
		foreach (string part in new[] { "chat_msg_left", "chat_msg_right", "chat_msg_tile" })
			EngineHost.RegisterTexture("Textures/chat/" + part, 64, 200);
		Add("chatmesageButton", () =>
		{
			GameObject message = MenuPrefabs.Node("chatmesageButton", null, Vector3.zero);
			GameObject button = MenuPrefabs.Plane("Message", 2.5f, 0.45f, message.transform);
			button.AddComponent<ButtonDelegate>();
			MenuPrefabs.Text("Text", button.transform, new Vector3(0, 0, -0.05f), 0.08f);
			return message;
		});

		// the scene's wired prefabs (no Resources path in the game)
		Scene("Stone", () =>
		{
			GameObject stone = new GameObject("Stone");
			stone.AddComponent<StoneScript>();	// the first MonoBehaviour: StoneScript.OnCollisionEnter takes the other stone's first one for its StoneScript
			stone.AddComponent<MeshRenderer>();
			SphereCollider collider = stone.AddComponent<SphereCollider>();
			collider.radius = 0.145f;	// SceneManagerScript.stoneRadius
			collider.sharedMaterial = new PhysicMaterial { name = "Stone", dynamicFriction = StoneFriction };
			Rigidbody body = stone.AddComponent<Rigidbody>();
			body.mass = StoneMass;
			body.constraints = RigidbodyConstraints.FreezePositionY;	// the engine has no ground: the ice holds the stone at its height
			return stone;
		});
		Scene("KinematicStone", () =>
		{
			GameObject stone = new GameObject("KinematicStone", typeof(StoneScript), typeof(MeshRenderer));
			stone.AddComponent<Rigidbody>().isKinematic = true;
			return stone;
		});
		Scene("NavigationFlag", () => new GameObject("NavigationFlag", typeof(MeshRenderer)));
		Scene("IceCrumbs", () =>	// a burst of crumbs per sweep stroke (the code never destroys them): gone with its particles
		{
			GameObject crumbs = new GameObject("IceCrumbs", typeof(ParticleEmitter));
			crumbs.GetComponent<ParticleEmitter>().oneShot = true;
			crumbs.AddComponent<ParticleAnimator>().autodestruct = true;
			return crumbs;
		});
		Scene("MenBody", () => Body("MenBody", "man"));
		Scene("WomenBody", () => Body("WomenBody", "woman"));
		for (int i = 1; i <= 5; i++)
		{
			string men = "MenHead" + i, women = "WomenHead" + i;
			Scene(men, () => new GameObject(men, typeof(SkinnedMeshRenderer)));
			if (i < 5)
				Scene(women, () => new GameObject(women, typeof(SkinnedMeshRenderer)));
		}
		foreach (string part in new[] { "ArrowStart", "ArrowSegment", "ArrowCap" })
			Scene(part, () => new GameObject(part, typeof(MeshFilter), typeof(MeshRenderer)));
	}

	public static GameObject Scene(string name)
	{
		return (GameObject)Resources.Load(ScenePath + name);
	}

	public static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}

	static void Add(string path, Func<GameObject> build)
	{
		EngineHost.RegisterPrefab("Prefabs/GameScene/" + path, build);
	}

	static void Scene(string name, Func<GameObject> build)
	{
		EngineHost.RegisterPrefab(ScenePath + name, build);
	}

	// ScoreTable: 12 numbers a side (ends 1-10, the extra end, the sum) and the winner's arrow
	static GameObject ScoresTable()
	{
		GameObject table = MenuPrefabs.Node("ScoresTable", null, Vector3.zero);
		ScoreTable score = table.AddComponent<ScoreTable>();
		score.firstPlayerScores = Row(table.transform, "First", 0.205f);
		score.secondPlayerScores = Row(table.transform, "Second", -0.174f);
		score.orangeArrow = MenuPrefabs.Quad("OrangeArrow", 0.3f, 0.3f, table.transform, new Vector3(1.86f, 0.205f, 0.05f));
		score.orangeArrow.SetActive(false);
		return table;
	}

	static TextMesh[] Row(Transform table, string name, float y)
	{
		return Enumerable.Range(0, 12).Select(i => MenuPrefabs.Text(name + (i + 1), table, new Vector3(-2.1f + 0.33f * i, y, 0), 0.07f)).ToArray();
	}

	// TournamentTable: the 15 pairs of the bracket (TournamentManager: pair 0 the final, 1-2, 3-6, 7-14 the first round), a highlight
	// each (its renderer shows the player's pair), and the label of the pair
	static GameObject TournamentTable()
	{
		GameObject root = MenuPrefabs.Node("TournamentTable", null, Vector3.zero);
		TournamentTable table = root.AddComponent<TournamentTable>();
		for (int i = 0; i < 15; i++)
		{
			int level = System.Numerics.BitOperations.Log2((uint)i + 1), count = 1 << level;
			GameObject slot = MenuPrefabs.Quad("Pair" + i, 0.7f, 0.5f, root.transform, new Vector3((i + 1.5f - count) * 6f / count - 3f, 2.5f - 1.2f * level, 0));
			slot.renderer.enabled = false;
			table.tournamentFlags.Add(slot);
		}
		table.countryLabel = MenuPrefabs.Text("CountryLabel", root.transform, new Vector3(0, -2.8f, 0), 0.1f);
		return root;
	}

	// skip and sweeper model: the clips are added by the code; the mesh child named after the sex, the stone's place in the hand
	// (the body turns 180 with x scaled -1: local z -0.5 is half a metre ahead of the skip, y 0.1 the stones' height)
	static GameObject Body(string name, string mesh)
	{
		GameObject body = new GameObject(name, typeof(Animation));
		new GameObject(mesh, typeof(SkinnedMeshRenderer)).transform.parent = body.transform;
		Transform hand = new GameObject("METKA KAMEN").transform;
		hand.parent = body.transform;
		hand.localPosition = new Vector3(0, 0.1f, -0.5f);
		return body;
	}
}
