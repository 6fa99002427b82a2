using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameSceneTests;

// The offline game's other ways to play, through the host as the program starts: two players on one device, the tournament,
// continuing the last game, the help's demonstration
public class SinglePlayerTests
{
	static string Text(LocalizibleStrings.StringEtalon etalon) => Localization.GetText(etalon);

	// "2 players" on the choose-team screen; both teams are thrown by the finger
	[Fact]
	public void TwoPlayers_BothTeamsThrowByHand()
	{
		StartMatch("2 players");
		Assert.Equal(GameMode.Double, Global.gameMode);
		Assert.True(PlayUntil(() => Game.firstPlayer.stoneUsed == 1 && Game.secondPlayer.stoneUsed == 1 && PlayerToThrow, 120));
		Assert.Equal(PlayerType.Human, Game.firstPlayer.type);
		Assert.Equal(PlayerType.Human, Game.secondPlayer.type);
	}

	// 8 teams in the first round; the easy first match (seed 5: the player wins 5:0); the table again after it, the winner moved on;
	// kept in tournament.bin, resumed at the table
	[Fact]
	public void Tournament_EightTeams_TheTableBetweenGames_SavedInTournamentBin()
	{
		StartMatch("Tournament", 5);
		TournamentManager tournament = TournamentManager.instance;
		TournamentPair[] firstRound = tournament.pairs.Where(p => p.level == 3).ToArray();
		Assert.Equal(8, firstRound.Select(p => p.country).Distinct().Count());
		Assert.Equal(Global.firstCountry, firstRound.Single(p => p.playerType == PlayerType.Human).country);
		TeamCountry rival = tournament.GetPairById(8).country;
		Host.Execute("wait 1");
		Assert.True(MenuTests.Shows(Host.Execute("show"), Scene.GetCountryName(Global.firstCountry) + " vs " + Scene.GetCountryName(rival)));
		Assert.Equal(string.Empty, Host.Execute("tap Play"));
		Assert.Equal(GameState.Playing, Game.gameState);
		Assert.Equal(DifficultyLevel.Easy, Global.difficultyLevel);
		Assert.Equal(rival, Global.secondCountry);
		Assert.True(PlayUntil(() => Game.gameState == GameState.ShowTournament, 1500));
		Assert.True(Game.firstPlayer.win > Game.secondPlayer.win);
		Assert.Equal(2, tournament.currentPairLevel);
		Assert.Equal(Global.firstCountry, tournament.GetPairById(3).country);
		Host.Execute("tap MainMenuButton");
		Assert.True(File.Exists(Global.GetDocumentsPath() + Global.tournamentFile));
		Host.Execute("tap Game");
		Host.Execute("tap " + Text(LocalizibleStrings.StringEtalon.OkButton));
		Assert.Equal(GameState.ShowTournament, Game.gameState);
		Assert.Equal(2, TournamentManager.instance.currentPairLevel);
		Assert.Equal(Global.firstCountry, TournamentManager.instance.GetPairById(3).country);
		Assert.Empty(EngineHost.Exceptions);
	}

	// the app pausing and the menu button save game.bin; Game asks to resume: yes puts the stones back, no starts anew
	[Fact]
	public void LeftGame_IsSaved_YesResumesIt_NoStartsAnew()
	{
		StartMatch();
		string save = Global.GetDocumentsPath() + Global.gameFile;
		Assert.True(PlayUntil(() => Game.firstPlayer.stoneUsed + Game.secondPlayer.stoneUsed == 2 && PlayerToThrow, 150));
		Func<Vector3[]> stones = () => Scene.stones.Where(s => s != Game.currentStone).Select(s => s.transform.position).ToArray();
		Vector3[] before = stones();
		Assert.NotEmpty(before);
		Assert.False(File.Exists(save));
		EngineHost.Pause(true);
		Assert.True(File.Exists(save));
		EngineHost.Pause(false);
		Host.Execute("tap MainMenuButton");
		Host.Execute("tap Game");
		Assert.Contains(Text(LocalizibleStrings.StringEtalon.ResumeGameMessage), Host.Execute("show"));
		Host.Execute("tap " + Text(LocalizibleStrings.StringEtalon.OkButton));
		Assert.Equal(LoadGameAction.LoadLastGame, Global.gameAction);
		Vector3[] after = stones();	// where they were
		Assert.True(before.Length == after.Length && before.Zip(after, Vector3.Distance).All(d => d < 0.05f), string.Join(" ", before) + " / " + string.Join(" ", after));
		Assert.Equal(2, Game.firstPlayer.stoneUsed + Game.secondPlayer.stoneUsed);
		Assert.True(PlayUntil(() => PlayerToThrow, 30));
		Host.Execute("tap MainMenuButton");
		Host.Execute("tap Game");
		Host.Execute("tap " + Text(LocalizibleStrings.StringEtalon.CancelButton));
		Assert.False(File.Exists(save));
		Assert.Equal(GameState.ChooseTeam, Game.gameState);
		Assert.True(MenuTests.Shows(Host.Execute("show"), "Start"));
	}

	// "Show example" throws for the player with the help panel's texts, then the help menu is back by itself
	[Fact]
	public void ShowExample_ADemonstrationThrowWithTheHelpTexts_ThenTheHelpMenu()
	{
		MenuTests.Start();
		Host.Execute("tap Help");
		Host.Execute("tap Show example");
		HashSet<string> texts = new HashSet<string>();
		bool thrown = false;
		Assert.True(EngineHost.RunUntil(() =>
		{
			if (Application.loadedLevelName != Global.GameScene)
				return true;
			texts.Add(Game.gameInterface.helpPanel.panelText.text);
			thrown |= Game.currentStone != null && Game.currentStone.rigidbody.velocity.z > 1;
			return false;
		}, 120));
		Assert.True(thrown);
		foreach (string key in new[] { "ReferencePoint", "CounterclockwiseTurn", "ClockwiseTurn", "MoreForce", "LessForce", "Direction", "Sweeping" })
			Assert.Contains(Localization.GetInstance().GetText("Game_Help_" + key), texts);
		Host.Execute("wait 1");
		Assert.Equal(InterfaceBuilder.MenuState.HelpMenu, InterfaceBuilder.currentMenuState);
		Assert.True(MenuTests.Shows(Host.Execute("show"), "Show example"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
