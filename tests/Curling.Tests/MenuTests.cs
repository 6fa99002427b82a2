using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The program as it starts (Host.Boot) and is played by typed commands (Host.Execute): the main menu, its screens,
// the device's language and dialogs, the plugin system
public class MenuTests
{
	static readonly string[] mainMenu = { "Game", "Multiplayer", "Statistics", "Settings", "Help", "More Games" };

	internal static string Start(string language = "en", string data = null)
	{
		// a new process: no window left open and no menu built by an earlier test
		WindowManager.activeWindows.Clear();
		WindowManager.windowsDelegats.Clear();
		InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.None;
		typeof(Global).GetField("getLocation", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);	// the save folder is found anew
		data = data ?? Path.Combine(Path.GetTempPath(), "curling-test-" + Guid.NewGuid().ToString("N"));
		string boot = Host.Boot(new HostSettings { Language = language, DataPath = data, ResourcesPath = Resources() });
		Assert.True(boot == string.Empty, boot);
		return Host.Execute("show");
	}

	internal static string Resources([CallerFilePath] string source = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../002_Assets/src/Assets/Resources"));

	internal static bool Shows(string screen, string text) => screen.Split('\n').Any(l => l.Contains("  " + text + "  ["));

	static void AssertMainMenu(string screen)
	{
		foreach (string button in mainMenu)
			Assert.True(Shows(screen, button), button + " missing in\n" + screen);
	}

	[Fact]
	public void Start_ShowsTheSixMainMenuButtons()
	{
		string screen = Start();
		AssertMainMenu(screen);
		Assert.Equal(6, screen.Split('\n').Count(l => l.Contains("[")));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RussianDevice_ShowsTheMenuInRussian()
	{
		string screen = Start("ru");
		foreach (string button in new[] { "Игра", "Сетевая игра", "Статистика", "Настройки", "Помощь", "Другие игры" })
			Assert.True(Shows(screen, button), button + " missing in\n" + screen);
	}

	[Fact]
	public void Escape_AsksExitQuestion_AndYesQuits()
	{
		Start();
		Assert.Equal(string.Empty, Host.Execute("key Escape"));
		Assert.Contains("dialog: Are you sure you wish to exit?", Host.Execute("show"));
		Assert.False(EngineHost.QuitRequested);
		Assert.Equal(string.Empty, Host.Execute("answer 1"));
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void MoreGames_OpensThePage()
	{
		Start();
		Assert.Equal(string.Empty, Host.Execute("tap More Games"));
		Assert.Equal(new[] { "http://store.dortador.com/baners/moregames/androidportrait.html" }, Device.MoreGames.Opened);
	}

	// the device answers by UnitySendMessage on DortaDorPluginSystem; BaseFunctions hands it to the game's delegate
	[Fact]
	public void DialogAnswer_ReachesItsReceiver()
	{
		Start();
		Host.Execute("tap Multiplayer");
		Assert.Contains("dialog: " + Localization.GetText(LocalizibleStrings.StringEtalon.NeedFacebookLoginLabel), Host.Execute("show"));
		Assert.Equal(0, PlayerPrefs.GetInt("FirstClickOnMultiplayer", 0));
		Host.Execute("answer 0");	// Continue
		Assert.Equal(1, PlayerPrefs.GetInt("FirstClickOnMultiplayer", 0));
		Assert.Null(Device.Dialogs.Open);
		int asks = Global.needShowRateDialogCount;
		Device.RateDialog.Show("Global");	// the Java side's own rate dialog: "Later" reaches RateDialogCounter
		Host.Execute("answer 1");
		Assert.Equal(asks - 1, Global.needShowRateDialogCount);
	}

	[Fact]
	public void Settings_OpensAndBackReturns()
	{
		Start();
		Assert.Equal(string.Empty, Host.Execute("tap Settings"));
		string screen = Host.Execute("show");
		foreach (string label in new[] { "Stone color", "Ends", "10", "Stones", "Difficulty", "Easy", "Normal", "Hard", "Music", "Sound effects", "Back" })
			Assert.True(Shows(screen, label), label + " missing in\n" + screen);
		Assert.False(Shows(screen, "More Games"));
		Assert.Equal(string.Empty, Host.Execute("tap Hard"));
		Assert.Equal(DifficultyLevel.Hard, Global.difficultyLevel);
		Assert.Equal(string.Empty, Host.Execute("tap 10"));	// a trial's ends are capped: the full game is offered instead
		screen = Host.Execute("show");
		Assert.True(Shows(screen, Localization.GetText(LocalizibleStrings.StringEtalon.BuyFullGameButton)), screen);
		Assert.Equal(4, Global.endCount);
		Assert.Equal(string.Empty, Host.Execute("tap " + Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton)));
		Assert.Equal(string.Empty, Host.Execute("tap BackButton"));
		AssertMainMenu(Host.Execute("show"));
		// setting.bin of an older version, without the rate dialog's count at its end, is read at the next start
		string data = Application.persistentDataPath;
		using (FileStream settings = File.Open(Path.Combine(data, Global.settingFile), FileMode.Open))
			settings.SetLength(settings.Length - sizeof(int));
		AssertMainMenu(Start("en", data));
		Assert.Empty(EngineHost.Exceptions);
	}

	// a finished match, kept in score.bin, is listed with its date and per-end scores
	[Fact]
	public void Statistics_ListsTheFinishedMatches_AndItsBackButtonReturns()
	{
		Start();
		StatisticManager statistics = StatisticManager.GetInstance();
		statistics.stats = new[] { new PlayerStatistic { firstCountry = TeamCountry.Russia, secondCountry = TeamCountry.Canada, firstType = PlayerType.Human, secondType = PlayerType.Computer,
			finishTime = new DateTime(2015, 7, 1, 14, 30, 0), firstScore = new[] { 1, 0, 2, -1 }, secondScore = new[] { 0, 3, 0, -1 } } };
		statistics.statCount = 1;
		statistics.SaveStatistics();
		Assert.Equal(string.Empty, Host.Execute("tap Statistics"));
		string screen = Host.Execute("show");
		Assert.True(Shows(screen, "01.07.2015"), screen);
		Assert.False(Shows(screen, "Settings"));
		Assert.Equal(string.Empty, Host.Execute("tap MainMenuButton"));
		AssertMainMenu(Host.Execute("show"));
	}

	[Fact]
	public void Help_OpensAndItsBackButtonReturns()
	{
		Start();
		Assert.Equal(string.Empty, Host.Execute("tap Help"));
		string screen = Host.Execute("show");
		Assert.Contains(Localization.GetText(LocalizibleStrings.StringEtalon.PurposeHeader).Substring(0, 11), screen);
		Assert.True(Shows(screen, "Show example"), screen);
		Assert.Equal(string.Empty, Host.Execute("tap MainMenuButton"));
		AssertMainMenu(Host.Execute("show"));
	}

	// leaving the demonstration by its menu button loads "HelpScene", the menu scene with the help open
	[Fact]
	public void LeavingTheDemo_ReturnsToTheHelpMenu()
	{
		Start();
		Host.Execute("tap Help");
		Host.Execute("tap ShowExampleButton");
		Assert.Equal(LoadGameAction.ShowDemo, Global.gameAction);
		Host.Execute("wait 2");
		Host.Execute("tap MainMenuButton");
		Host.Execute("wait 1");
		string screen = Host.Execute("show");
		Assert.Equal(InterfaceBuilder.MenuState.HelpMenu, InterfaceBuilder.currentMenuState);
		Assert.True(Shows(screen, "Show example"), screen);
	}

	// the first Game click offers the full game; the store answers unpaid, the game stays a trial
	[Fact]
	public void FirstGameClick_OffersTheFullGame_BuyingLeavesATrial()
	{
		Start();
		Host.Execute("tap Game");
		string screen = Host.Execute("show");
		string buy = Localization.GetText(LocalizibleStrings.StringEtalon.BuyFullGameButton);
		Assert.Contains(Localization.GetText(LocalizibleStrings.StringEtalon.TrialGameMessage).Substring(0, 20), screen);
		Assert.True(Shows(screen, buy), screen);
		Assert.Equal(string.Empty, Host.Execute("tap " + buy));
		Host.Execute("wait 1");
		Assert.NotEmpty(Device.Billing.Attempts);
		Assert.False(Global.isFullGame);
	}

	[Fact]
	public void Music_PlaysAtTheSetVolume_AndAClickSounds()
	{
		Start();
		AudioSource music = Object.FindObjectsOfType<AudioSource>().Single(s => s.clip != null && s.clip.name == "background1");
		Assert.True(music.isPlaying);
		Assert.Equal(Global.musicGain, music.volume);
		Host.Execute("tap Settings");
		Assert.Contains("click", EngineHost.PlayedSounds);
	}

	// the components plugin_config enables, each joined to its Java class on the device
	[Fact]
	public void PluginSystem_StartsTheEnabledComponents()
	{
		Start();
		GameObject plugins = GameObject.Find("DortaDorPluginSystem");
		foreach (Type type in new[] { typeof(BaseFunctions), typeof(PushComponent), typeof(FacebookComponent), typeof(MoreGamesComponent), typeof(DortadorServerComponent) })
			Assert.True(plugins.GetComponent(type) != null, type.Name);
		Assert.Contains(Device.Log.Calls, c => c.StartsWith("MainActivity.plugin_inicializeComponent("));
		Assert.True(plugins.GetComponent<MoreGamesComponent>().isPluginInicialized);
	}
}
