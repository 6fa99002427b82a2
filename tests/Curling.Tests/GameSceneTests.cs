using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The match against the computer in the game scene, played through the host by typed commands: the choose-team screen,
// a throw by drag aimed with the second camera, the computer's throw, the score of an end
public class GameSceneTests
{
	internal static GameManagerScript Game => GameManagerScript.instance;
	internal static SceneManagerScript Scene => SceneManagerScript.instance;

	internal static bool PlayerToThrow => Game.currentPlayer != null && Game.currentPlayer.type == PlayerType.Human && Game.shouldCallPerformShoot
		&& !Game.mainCameraScript.Moving() && !Game.gameInterface.HaveInfo() && !Game.gameInterface.IsShowInfo() && WindowManager.activeWindows.Count == 0;

	// Normal difficulty (no help hand; the computer plays the second team), Game, "Play now" in the trial dialog, the game type, Start
	internal static void StartMatch(string gameType = "1 player", int seed = 4)
	{
		MenuTests.Start();
		EngineHost.Seed(seed);
		foreach (string command in new[] { "tap Settings", "tap Normal", "tap BackButton", "tap Game", "tap Play now", "tap " + gameType, "tap Start" })
			Assert.Equal(string.Empty, Host.Execute(command));
		Assert.Equal(gameType == "Tournament" ? GameState.ShowTournament : GameState.Playing, Game.gameState);
	}

	// the finger from the stone up the sheet by dz metres (1.5: a draw to the house), then released
	internal static void Throw(float dz)
	{
		Drag(Camera.main, Scene.startStonePosition, Scene.startStonePosition + new Vector3(0, 0, dz));
	}

	// the finger down on a world point as the camera shows it, moved to another, released
	static void Drag(Camera camera, Vector3 fromPoint, Vector3 toPoint)
	{
		Vector3 from = camera.WorldToScreenPoint(fromPoint), to = camera.WorldToScreenPoint(toPoint);
		Host.Execute(string.Format("down {0:0} {1:0}", from.x, from.y));
		for (int i = 1; i <= 5; i++)
			Host.Execute(string.Format("move {0:0} {1:0}", Mathf.Lerp(from.x, to.x, i / 5f), Mathf.Lerp(from.y, to.y, i / 5f)));
		Host.Execute("up");
	}

	// plays on until done: a tap on the sky closes the messages and the score table; the player's stones are drawn to the house
	internal static bool PlayUntil(Func<bool> done, float seconds)
	{
		for (float end = Time.time + seconds; Time.time < end && !done();)
		{
			if (Game.gameInterface.IsShowInfo())
			{
				Host.Execute("down 360 1000");
				Host.Execute("up");
			}
			else if (PlayerToThrow)
				Throw(1.5f);
			Host.Execute("wait 0.5");
		}
		Assert.Empty(EngineHost.Exceptions);
		return done();
	}

	[Fact]
	public void Game_OpensTheChooseTeamScreen_AndStartBeginsTheMatch()
	{
		MenuTests.Start();
		Host.Execute("tap Game");
		Host.Execute("tap Play now");
		string screen = Host.Execute("show");
		foreach (string label in new[] { "1 player", "2 players", "Tournament", "Men", "Women", "Player 1", "Player 2", "Canada", "USA", "Start" })
			Assert.True(MenuTests.Shows(screen, label), label + " missing in\n" + screen);
		Host.Execute("tap RightArrow");
		Host.Execute("wait 1");
		Assert.Equal(TeamCountry.Canada + 1, Global.firstCountry);
		Assert.Equal(string.Empty, Host.Execute("tap Start"));
		Assert.Equal(GameState.Playing, Game.gameState);
		Assert.True(MenuTests.Shows(Host.Execute("show"), "End 1"));
	}

	// aimed with the second camera (a tap on it shows the house enlarged, its flag is dragged to the tee, Close), thrown by drag
	[Fact]
	public void ThrowByDrag_TheStoneSlidesToTheHouseAndStops()
	{
		StartMatch();
		Assert.True(PlayUntil(() => PlayerToThrow, 150));
		SecondCameraScript second = SecondCameraScript.instance;
		Assert.Equal(string.Empty, Host.Execute("tap CameraField"));
		Assert.True(second.showBigRect && second.showGameZone);
		Drag(second.cam.camera, Scene.navigation_Flag.transform.position, Scene.houseCenter);
		Assert.True(Vector3.Distance(Scene.navigation_Flag.transform.position, Scene.houseCenter) < 0.1f, Scene.navigation_Flag.transform.position.ToString());
		Assert.Equal(string.Empty, Host.Execute("tap Close"));
		Assert.False(second.showBigRect);
		GameObject stone = Game.currentStone;
		Throw(1.5f);
		Assert.True(EngineHost.RunUntil(() => stone.rigidbody.velocity.z > 3, 15), "not pushed");
		Assert.True(EngineHost.RunUntil(() => Game.currentStone != stone, 90), "still sliding");
		Assert.InRange(stone.transform.position.z, Scene.hogLine, Scene.backLine);
	}

	// the finger beside the stone, ahead and to the right, sets a clockwise spin; the drag up the sheet throws it to the tee:
	// it curls to the right and comes to rest in the house
	[Fact]
	public void ThrowWithSpin_CurlsToItsSide_AndRestsInTheHouse()
	{
		StartMatch();
		Assert.True(PlayUntil(() => PlayerToThrow, 150));
		Vector3 beside = Scene.startStonePosition + new Vector3(0.45f, 0, 0.3f);
		Drag(Camera.main, beside, beside + new Vector3(0.05f, 0, -0.05f));
		Assert.True(Game.angularForce > 20, "spin " + Game.angularForce);
		GameObject stone = Game.currentStone;
		Throw(1.5f);
		Assert.True(EngineHost.RunUntil(() => Game.currentStone != stone, 90), "still sliding");
		Vector3 rest = stone.transform.position;
		Assert.True(rest.x > Scene.houseCenter.x + 0.3f && Vector3.Distance(rest, Scene.houseCenter) < Scene.houseRadius, rest.ToString());
	}

	// a throw too weak to reach the hog line stops short of it and is removed with its message
	[Fact]
	public void WeakThrow_StopsShortOfTheHogLine_AndIsRemoved()
	{
		StartMatch();
		Assert.True(PlayUntil(() => PlayerToThrow, 150));
		GameObject stone = Game.currentStone;
		float farthest = 0;
		Throw(0.2f);
		Assert.True(EngineHost.RunUntil(() =>
		{
			if (stone)
				farthest = Mathf.Max(farthest, stone.transform.position.z);
			return Game.currentStone != stone;
		}, 90));
		Assert.True(farthest > 20 && farthest < Scene.hogLine, "the stone stopped at " + farthest);
		Assert.False(stone);
		Assert.DoesNotContain(stone, Scene.stones);
		Assert.True(EngineHost.RunUntil(() => Game.gameInterface.IsShowInfo(), 15));
		Host.Execute("wait 1");	// the message box comes in
		string screen = Host.Execute("show");
		Assert.True(screen.Replace(" / ", "").Contains(Localization.GetInstance().GetText("Game_Msg_StoneIsOut")), screen);	// its lines joined
	}

	[Fact]
	public void ComputersTurn_ItThrowsPastTheHogLine()
	{
		StartMatch();
		Assert.True(PlayUntil(() => Game.currentPlayer.type == PlayerType.Computer && Game.skipPhase == SkipPhase.Stoping, 150));
		GameObject stone = Game.currentStone;
		float farthest = 0;
		Assert.True(EngineHost.RunUntil(() =>
		{
			if (stone)
				farthest = Mathf.Max(farthest, stone.transform.position.z);
			return Game.currentStone != stone;
		}, 90));
		Assert.True(farthest > Scene.hogLine, "the computer's stone stopped at " + farthest);
		Assert.Equal(1, Game.secondPlayer.stoneUsed);
	}

	// the end's points from the stones at rest (team, distance to the tee): the team of the stone nearest the tee, in the house, scores
	// one for each of its stones nearer than the other team's nearest
	static int[] EndScore((PlayerName team, float distance)[] stones)
	{
		var inHouse = stones.Where(s => s.distance < Scene.houseRadius + Scene.stoneRadius).OrderBy(s => s.distance).ToArray();
		int points = inHouse.TakeWhile(s => s.team == inHouse[0].team).Count();
		return inHouse.Length == 0 ? new[] { 0, 0 } : inHouse[0].team == PlayerName.First ? new[] { points, 0 } : new[] { 0, points };
	}

	// the first end scored from the stones at rest, in the score table; the match played on to its end is recorded and listed
	// in the statistics with its per-end scores
	[Fact]
	public void AllStonesThrown_TheEndIsScored_TheFinishedMatchIsListed()
	{
		StartMatch();
		Assert.True(PlayUntil(() => Game.firstPlayer.stoneUsed + Game.secondPlayer.stoneUsed == 2 * Global.stoneCount, 900));
		(PlayerName, float)[] atRest = null;
		Assert.True(EngineHost.RunUntil(() =>
		{
			if (Game.endPlayed == 1)
				return true;
			atRest = Scene.stones.Where(s => !s.GetComponent<StoneScript>().isOut && s.transform.position.z <= Scene.backLine)
				.Select(s => (s.GetComponent<StoneScript>().playerName, Vector3.Distance(s.transform.position, Scene.houseCenter))).ToArray();
			return false;
		}, 60));
		int[] score = EndScore(atRest);
		Assert.True(score[0] + score[1] > 0, "no stone in the house");
		Assert.Equal(score, new[] { Game.firstPlayer.score[0], Game.secondPlayer.score[0] });
		Assert.Equal(score, new[] { Game.firstPlayer.win, Game.secondPlayer.win });
		Assert.True(PlayUntil(() => Game.gameInterface.statisticPanel.scorePanel.activeInHierarchy, 10));
		Host.Execute("wait 1");	// the score table slides in
		string screen = Host.Execute("show");
		Assert.Contains(" " + score[0] + "  [First1]", screen);
		Assert.Contains(" " + score[1] + "  [Second1]", screen);

		Assert.True(PlayUntil(() => Game.gameState == GameState.EndPlay, 900));
		int[] first = Game.firstPlayer.score.Take(Global.endCount).ToArray(), second = Game.secondPlayer.score.Take(Global.endCount).ToArray();
		Assert.True(PlayUntil(() => WindowManager.activeWindows.Count > 0, 30));	// after the winner message, the multiplayer promo
		Assert.Equal(string.Empty, Host.Execute("tap " + Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton)));
		Assert.Equal(string.Empty, Host.Execute("tap Statistics"));
		screen = Host.Execute("show");
		Assert.True(MenuTests.Shows(screen, DateTime.Now.ToString("dd.MM.yyyy")), screen);
		for (int end = 0; end < Global.endCount; end++)
			Assert.True(screen.Contains(" " + first[end] + "  [First" + (end + 1) + "]") && screen.Contains(" " + second[end] + "  [Second" + (end + 1) + "]"), screen);
	}
}
