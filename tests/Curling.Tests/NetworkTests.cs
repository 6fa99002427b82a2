using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The network game between two phones on this machine: Ann's runs in this process (Host.Boot, Host.Execute), Bob's is a second
// process of the player (Curling3D.dll beside this assembly) typed to through its stdin. The game server (with both Facebook
// users, friends, and Carol, Ann's Facebook friend without the game) and the Photon cloud stand-ins run here, one pair a test;
// Bob's player finds their ports taken and uses them.
public class NetworkTests : IDisposable
{
	readonly int port = FreePort(), photonPort = FreePort();

	public NetworkTests()
	{
		Server.GameServer.Start(port);
		Server.PhotonCloud.Start(photonPort);
		Server.GameServer.AddFacebookUser("1", "Ann", "token-1", "2", "3");
		Server.GameServer.AddFacebookUser("2", "Bob", "token-2", "1");
		Server.GameServer.AddFacebookUser("3", "Carol", "token-3");	// who never signs in to the game
	}

	public void Dispose()
	{
		End();
		Server.PhotonCloud.Stop();
		Server.GameServer.Stop();
		Device.Facebook.SignedInUser = null;
	}

	// the second phone: each command is followed by an unknown one, whose help line ("commands: ...") ends the answer
	class Phone : IDisposable
	{
		readonly Process process;
		readonly BlockingCollection<string> lines = new BlockingCollection<string>();

		public Phone(params string[] args)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Curling3D.dll"));
			foreach (string a in args)
				start.ArgumentList.Add(a);
			process = Process.Start(start);
			new System.Threading.Thread(() => { for (string l; (l = process.StandardOutput.ReadLine()) != null;) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
			Read();
		}

		public void Send(string command) => process.StandardInput.Write(command + "\nsync\n");

		public string Read()
		{
			StringBuilder o = new StringBuilder();
			for (DateTime end = DateTime.UtcNow.AddSeconds(60); lines.TryTake(out string l, end - DateTime.UtcNow > TimeSpan.Zero ? end - DateTime.UtcNow : TimeSpan.Zero);)
			{
				if (l.StartsWith("commands:"))
					return o.ToString();
				o.AppendLine(l);
			}
			Assert.Fail("Bob's phone did not answer in time:\n" + o);
			return null;
		}

		public string Execute(string command) { Send(command); return Read(); }

		public void Dispose()
		{
			if (!process.HasExited)
				process.Kill(true);
			process.Dispose();
		}
	}

	static GameManagerScript Game => GameManagerScript.instance;

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static string Data() => Path.Combine(Path.GetTempPath(), "curling-test-" + Guid.NewGuid().ToString("N"));

	// the phone's process ends: its objects, and PUN's connection (static, not cleared by EngineHost.Reset) back to a new peer
	static void End()
	{
		EngineHost.Reset();
		PhotonNetwork.Disconnect();
		PhotonNetwork.offlineMode = true;
		PhotonNetwork.offlineMode = false;
	}

	// a phone in this process (Ann's unless told), started as the program starts: no window open nor menu built by an earlier run
	void Boot(string data, string facebookUser = "1:Ann")
	{
		End();
		WindowManager.activeWindows.Clear();
		WindowManager.windowsDelegats.Clear();
		InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.None;
		Assert.Equal(string.Empty, Host.Boot(new HostSettings { DataPath = data, ResourcesPath = MenuTests.Resources(), Port = port, PhotonPort = photonPort, FacebookUser = facebookUser }));
	}

	// the phone in this process plays on, half a second a step, until its screen shows what is awaited (or the time is up)
	static string Until(Func<string, bool> done, float seconds)
	{
		string screen = Host.Execute("show");
		for (float t = 0; !done(screen) && t < seconds; t += 0.5f)
		{
			Host.Execute("wait 0.5");
			screen = Host.Execute("show");
		}
		return screen;
	}

	// a form posted to the game server as a phone posts it: what another phone did
	string Post(string service, params string[] fields)
	{
		using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
			return http.PostAsync("http://127.0.0.1:" + port + "/" + service, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Split('=')[0], f.Substring(f.IndexOf('=') + 1)))))
				.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
	}

	// Bob logged in to the game once, on his phone, and left it: a Facebook user of the app, a user of the game server, offline
	string BobPlayedBefore()
	{
		Post("v2.2/me", "access_token=token-2");
		Post("users/get_user_game_data.php?gid=3", "socialId=2", "userName=Bob", "photoLink=");
		return Server.GameServer.ServerUserId("2");
	}

	// a tap on the middle of the object's collider, seen by the GUI camera
	static void TapObject(GameObject g)
	{
		Vector3 p = GameObject.FindWithTag("TextCamera").camera.WorldToScreenPoint(g.collider.bounds.center);
		Assert.Equal(string.Empty, Host.Execute(string.Format("down {0:0} {1:0}", p.x, p.y)));
		Assert.Equal(string.Empty, Host.Execute("up"));
	}

	// the screen has the text (its start: the game wraps long texts)
	static bool Says(string screen, LocalizibleStrings.StringEtalon key)
	{
		string text = Localization.GetText(key).Split('\n')[0].Trim();
		return screen.Contains(text.Substring(0, Math.Min(20, text.Length)));
	}

	// taps the list item of that name (a tap on its text falls through to the item's collider)
	static void TapItem(string name)
	{
		string item = Host.Execute("show").Split('\n').First(l => l.Contains("  " + name + "  ["));
		Host.Execute("down " + string.Join(" ", item.Split(' ', StringSplitOptions.RemoveEmptyEntries).Take(2)));
		Host.Execute("up");
	}

	// Multiplayer, the Facebook login notice, the new user's trial week: the network choose screen
	static void LogIn(Func<string, string> execute)
	{
		foreach (string command in new[] { "tap Multiplayer", "answer 0", "wait 3", "tap Ok", "wait 3" })
			execute(command);
		Assert.True(MenuTests.Shows(execute("show"), "Play with friends"));
	}

	// both phones play on, half a second a step, until done (checked on Bob's screen)
	static bool Both(Phone bob, Func<string, bool> done, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.5f)
		{
			string screen = bob.Execute("show");
			if (done(screen))
				return true;
			if (screen.Contains("[MessageText]"))
				bob.Execute("down 360 1000\nup");	// a tap on the sky closes a message
			if (Game != null && Game.gameInterface.IsShowInfo())
			{
				Host.Execute("down 360 1000");
				Host.Execute("up");
			}
			bob.Send("wait 0.5");
			Host.Execute("wait 0.5");
			bob.Read();
		}
		return false;
	}

	// Bob's phone, a second process, with its own data
	Phone Bob() => new Phone("--data", Data(), "--resources", MenuTests.Resources(), "--port", port.ToString(), "--photon-port", photonPort.ToString(), "--fb-user", "2:Bob");

	// Bob and Ann log in; Ann invites Bob from her friends list (the item by its name, then its Play button); Bob accepts;
	// the room for two, the start signal: both play
	void Play(Phone bob, string data = null)
	{
		LogIn(bob.Execute);	// Bob first: Ann's friends list has him with his server id
		Boot(data ?? Data());
		LogIn(Host.Execute);
		Assert.Equal(2, Server.PhotonCloud.Rooms()[MasterNetwork.masterLobbyRoomName].Length);	// both in the master lobby room
		Host.Execute("tap Play with friends");
		TapItem("Bob");
		Assert.Equal(string.Empty, Host.Execute("tap InviteButton"));
		Assert.True(Both(bob, s => MenuTests.Shows(s, "Accept"), 10), "no invitation on Bob's phone");
		Assert.Equal(string.Empty, bob.Execute("tap InviteOk"));
		Assert.True(Both(bob, s => MenuTests.Shows(s, "End 1") && Game.gameState == GameState.Playing && Global.gameMode == GameMode.Multiplayer, 30), "the game did not start on both phones");
	}

	// Ann (the room's master client) throws first: a drag from the stone towards the house, when her turn has come; returns the
	// drag's screen points (the thrower's camera stands the same on both phones)
	static Vector3[] AnnThrows(Phone bob)
	{
		Assert.True(Both(bob, s => Game.shouldCallPerformShoot && !Game.mainCameraScript.Moving(), 30), "Ann's turn did not come");
		Vector3[] drag = { Camera.main.WorldToScreenPoint(SceneManagerScript.instance.startStonePosition), Camera.main.WorldToScreenPoint(SceneManagerScript.instance.startStonePosition + new Vector3(0, 0, 1.5f)) };
		Drag(Host.Execute, drag);
		return drag;
	}

	static void Drag(Func<string, string> execute, Vector3[] drag)
	{
		execute(string.Format("down {0:0} {1:0}", drag[0].x, drag[0].y));
		for (int i = 1; i <= 5; i++)
			execute(string.Format("move {0:0} {1:0}", Mathf.Lerp(drag[0].x, drag[1].x, i / 5f), Mathf.Lerp(drag[0].y, drag[1].y, i / 5f)));
		execute("up");
	}

	// Multiplayer, the Facebook login: the game server's user id; the first check of the subscription adds a trial week,
	// still valid on its sixth day; past it, the trial-time-is-up message: buying goes to the store, which answers unpaid
	[Fact]
	public void Multiplayer_FacebookLogin_TrialWeekAdded_ValidUntilItsEnd_ThenExpired_AndBuyingStaysUnpaid()
	{
		BobPlayedBefore();
		string data = Data();
		Boot(data);
		Host.Execute("tap Multiplayer");
		Assert.Contains("dialog: " + Localization.GetText(LocalizibleStrings.StringEtalon.NeedFacebookLoginLabel), Host.Execute("show"));
		Host.Execute("answer 0");	// Continue
		string screen = Until(s => Says(s, LocalizibleStrings.StringEtalon.CongratulationsMessageWeek), 5);
		Assert.True(Says(screen, LocalizibleStrings.StringEtalon.CongratulationsMessageWeek));
		Assert.Equal(Server.GameServer.ServerUserId("1"), ExtendedUser.mainUser.idInServer);
		Assert.Equal(UserSubscription.SubscriptionState.AddedTrial, UserSubscription.subscriptionState);
		Assert.InRange((UserSubscription.subscriptionExpirationDate - Server.GameServer.Now).TotalDays, 6.99, 7);
		SocialPermission[] permissions = null;
		FacebookComponent.instance.CheckPermissions(p => permissions = p);
		Assert.Equal(new[] { SocialPermission.Friends, SocialPermission.Request }, permissions);	// the login asked for the friends, not to publish
		Host.Execute("tap Ok");
		Assert.True(MenuTests.Shows(Until(s => MenuTests.Shows(s, "Play with friends"), 5), "Play with friends"));
		Assert.Equal(ExtendedUser.mainUser.idInServer, PhotonNetwork.playerName);
		Host.Execute("tap Play with friends");
		Assert.True(MenuTests.Shows(Host.Execute("show"), "Bob"), "Bob is not in Ann's friends list");

		// the sixth day: started again, straight to the network choose screen
		Server.GameServer.Now = Server.GameServer.Now.AddDays(6);
		Boot(data);
		Host.Execute("tap Multiplayer");
		Assert.True(MenuTests.Shows(Until(s => MenuTests.Shows(s, "Play with friends"), 5), "Play with friends"));
		Assert.Equal(UserSubscription.SubscriptionState.NotExpiredTrial, UserSubscription.subscriptionState);

		// the eighth day: the trial is over; Buy goes to the store, unpaid: no network game
		Server.GameServer.Now = Server.GameServer.Now.AddDays(2);
		Boot(data);
		Host.Execute("tap Multiplayer");
		screen = Until(s => Says(s, LocalizibleStrings.StringEtalon.TrialTimeIsUp), 5);
		Assert.True(Says(screen, LocalizibleStrings.StringEtalon.TrialTimeIsUp));
		Assert.Equal(UserSubscription.SubscriptionState.ExpiredTrial, UserSubscription.subscriptionState);
		Assert.Equal(string.Empty, Host.Execute("tap " + Localization.GetText(LocalizibleStrings.StringEtalon.BuyButton)));
		Assert.Equal(new[] { Global.NETWORK_GAME_PURCHASE }, Device.Billing.Attempts);
		screen = Until(s => MenuTests.Shows(s, "Purchasing error"), 5);
		Assert.True(MenuTests.Shows(screen, "Purchasing error"), screen);
		Assert.False(Global.isFullGame);
		Host.Execute("tap Ok");
		screen = Until(s => MenuTests.Shows(s, "Multiplayer"), 5);
		Assert.True(MenuTests.Shows(screen, "Multiplayer"), screen);	// back in the main menu
		Assert.False(MenuTests.Shows(screen, "Play with friends"));

		// and so it stays on the next start
		Boot(data);
		Host.Execute("tap Multiplayer");
		Assert.True(Says(Until(s => Says(s, LocalizibleStrings.StringEtalon.TrialTimeIsUp), 5), LocalizibleStrings.StringEtalon.TrialTimeIsUp));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FriendInvited_Accepts_BothStartTheGame_AndAThrowReachesTheOther()
	{
		using (Phone bob = Bob())
		{
			Play(bob);
			Assert.Equal(2, PhotonNetwork.room.playerCount);
			Assert.True(PhotonNetwork.isMasterClient);
			AnnThrows(bob);
			// the throw goes over (onRemoteShoot, then the stones' track): Bob's phone plays it, then it is his turn
			Assert.True(Both(bob, s => MenuTests.Shows(s, "Your turn"), 180), "the throw did not reach Bob's phone");
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// the chat's preset phrases go to the other phone; the one who watches the other's throw gets the replay control
	[Fact]
	public void Chat_PhraseReachesTheOther_AndTheWatcherSpeedsUpTheReplay()
	{
		using (Phone bob = Bob())
		{
			Play(bob);
			// Ann opens the chat: the phrases; one sent closes it
			Assert.Equal(string.Empty, Host.Execute("tap ChatButton"));
			string screen = Host.Execute("show");
			Assert.True(ChatControl.msgs.All(m => MenuTests.Shows(screen, m)), screen);
			Assert.Equal(string.Empty, Host.Execute("tap Nice shot!"));
			Assert.False(MenuTests.Shows(Host.Execute("show"), "Nice shot!"));
			// Bob sends one: Ann's phone shows it
			Assert.Equal(string.Empty, bob.Execute("tap ChatButton"));
			Assert.Equal(string.Empty, bob.Execute("tap Good luck!"));
			Assert.True(Both(bob, s => MenuTests.Shows(Host.Execute("show"), "Good luck!"), 5), "Bob's phrase is not on Ann's screen");

			// Ann throws, Bob watches with the replay control; then Bob throws the same way, and Ann watches
			Vector3[] drag = AnnThrows(bob);
			Assert.True(Both(bob, s => MenuTests.Shows(s, "4x"), 180), "no replay control on Bob's phone");
			Assert.True(Both(bob, s => MenuTests.Shows(s, "Your turn"), 180), "Bob's turn did not come");
			Drag(bob.Execute, drag);
			Assert.True(Both(bob, s => MultiplayerPlayControl.isVisible, 180), "no replay control on Ann's phone");
			Assert.Equal(1, StoneSmothMove.speed_k);
			Assert.Equal(string.Empty, Host.Execute("tap 4x"));
			Assert.Equal(4, StoneSmothMove.speed_k);
			Assert.Equal(string.Empty, Host.Execute("tap >>|"));	// all at once: the replay ends, it is Ann's turn
			Assert.Equal(200, StoneSmothMove.speed_k);
			Assert.True(Both(bob, s => MenuTests.Shows(Host.Execute("show"), "Your turn"), 60), "Ann's turn did not come");
			Assert.False(MultiplayerPlayControl.isVisible);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// one breaks the game off by the back key and saves it; the other, told the opponent left, saves it too: both in the main menu
	static void BreakOffAndSave(Phone bob, Func<string, string> leaver, Func<string, string> other)
	{
		Assert.Equal(string.Empty, leaver("key Escape"));
		Assert.True(Says(leaver("show"), LocalizibleStrings.StringEtalon.LeaveGame));
		Assert.Equal(string.Empty, leaver("tap Ok"));
		Assert.True(Says(leaver("show"), LocalizibleStrings.StringEtalon.SaveGameConfirm));
		Assert.Equal(string.Empty, leaver("tap Ok"));
		Assert.True(Both(bob, s => Says(other("show"), LocalizibleStrings.StringEtalon.SaveGameOnLeaveOpponentConfirm), 10), "the other was not asked to save");
		Assert.Equal(string.Empty, other("tap Ok"));
		Assert.True(Both(bob, s => MenuTests.Shows(s, "Multiplayer") && MenuTests.Shows(Host.Execute("show"), "Multiplayer"), 10), "not both back in the main menu");
	}

	// Ann's saved network games: back to the network choose screen, her list, its third rubric, Bob's game expanded
	static SavesMenuItemScript AnnOpensTheSavedGame(Phone bob)
	{
		Host.Execute("tap Multiplayer");
		Assert.True(Both(bob, s => MenuTests.Shows(Host.Execute("show"), "Play with friends"), 20), "Ann is not back in the network game");
		Host.Execute("tap Play with friends");
		Assert.Equal(string.Empty, Host.Execute("tap " + Localization.GetText(LocalizibleStrings.StringEtalon.SavedGamesRubric)));
		RubricScript saves = ChooseTeamInterfaceScript.scroll.rubrics[2];
		Assert.True(Both(bob, s => saves.isRubricExpanded && ChooseTeamInterfaceScript.scroll.rubrics.All(r => r.currentAnimationState == RubricScript.State.Idle), 10), "the saved games did not open");
		TapItem("Bob");
		SavesMenuItemScript item = Object.FindObjectsOfType<SavesMenuItemScript>().Single();
		Assert.True(Both(bob, s => item.isExpanded && !item.isNeedExpand, 10), "the saved game did not open");
		return item;
	}

	// the game's session on the server: its state (StonesSaveData.GameStateOnServer) and stamp
	string[] Session(ulong gameId)
	{
		JsonElement session = JsonDocument.Parse(Post("users/get_session_service.php?gid=3", "session=" + gameId)).RootElement.GetProperty("session")[0];
		return new[] { ((StonesSaveData.GameStateOnServer)int.Parse(session.GetProperty("state").GetString())).ToString(), session.GetProperty("stamp").GetString() };
	}

	static List<StonesSaveData.NetworkGameData> SavedGames(string data)
	{
		using (StreamReader file = new StreamReader(Path.Combine(data, "savedGames.xml")))
			return ((StonesSaveData.SavedNetworkGames)new XmlSerializer(typeof(StonesSaveData.SavedNetworkGames)).Deserialize(file)).savedGames;
	}

	// a network game broken off after a throw is saved by both (savedGames.xml, the server's session), listed
	// in Ann's saved games, resumed by her invitation from its item (the stone back on the ice, Bob's turn), broken off again
	// and deleted
	[Fact]
	public void SavedGame_BrokenOffAndSaved_Listed_ResumedByInvitation_ThenDeleted()
	{
		string data = Data();
		using (Phone bob = Bob())
		{
			Play(bob, data);
			AnnThrows(bob);
			Assert.True(Both(bob, s => MenuTests.Shows(s, "Your turn"), 180), "Bob's turn did not come");
			ulong gameId = StonesSaveData.savedNetworkGames.lastGameId;
			BreakOffAndSave(bob, bob.Execute, Host.Execute);
			StonesSaveData.NetworkGameData saved = SavedGames(data).Single();
			Assert.Equal(gameId, saved.uniqueGameId);
			Assert.Equal(new[] { "BothPlayerSaveGame", saved.stampIndex.ToString() }, Session(gameId));
			Assert.Equal(1, saved.firstPlayerData.countUsedStones);
			// a game that the server no longer holds, listed before it, is dropped when Ann comes back to the network game
			StonesSaveData.savedNetworkGames.savedGames.Insert(0, new StonesSaveData.NetworkGameData { uniqueGameId = gameId + 1 });

			// Bob comes back online; Ann's item of the game invites him, he continues it
			Assert.Equal(string.Empty, bob.Execute("tap Multiplayer"));
			SavesMenuItemScript item = AnnOpensTheSavedGame(bob);
			Assert.True(Both(bob, s => item.getPlayerStatusForSavedGame() == ExtendedUser.OnlinePlayerStatus.Online, 10), "Bob is not online in Ann's saved games");
			TapObject(ChooseTeamInterfaceScript.scroll.rubrics[2].buttonInvite);
			Assert.True(Both(bob, s => MenuTests.Shows(s, Localization.GetText(LocalizibleStrings.StringEtalon.ContinueButton)), 10), "no invitation to the saved game on Bob's phone");
			Assert.Equal(string.Empty, bob.Execute("tap InviteOk"));
			Assert.True(Both(bob, s => MenuTests.Shows(s, "Your turn") && Game.gameState == GameState.Playing, 60), "the saved game did not go on");
			Vector3 thrown = saved.firstPlayerData.playerStones.stonePosition.Single();	// Ann's stone, back where it stopped
			Assert.Contains(SceneManagerScript.instance.stones, stone => Vector3.Distance(stone.transform.position, thrown) < 0.01f);

			// broken off again, by Ann; she deletes it: gone from her file, declined on the server
			BreakOffAndSave(bob, Host.Execute, bob.Execute);
			AnnOpensTheSavedGame(bob);
			TapObject(ChooseTeamInterfaceScript.scroll.rubrics[2].buttonDeleteGame);
			Assert.True(Says(Host.Execute("show"), LocalizibleStrings.StringEtalon.DeleteGameConfirm));
			Assert.Equal(string.Empty, Host.Execute("tap Ok"));
			Assert.True(Both(bob, s => Object.FindObjectsOfType<SavesMenuItemScript>().Length == 0, 10), "the item is still listed");
			Assert.Empty(SavedGames(data));
			Assert.Equal("FirstPlayerDeclineSaveGame", Session(gameId)[0]);
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// Ann's friends list shows Bob online (Play), then offline (Invite: a push through the game server, which GCM brings to
	// his phone waiting in its main menu: an invitation there); friends without the game get a Facebook app request
	[Fact]
	public void FriendsList_ShowsOnlineStatus_OfflineFriendGetsAPushInvitation_OthersAFacebookRequest()
	{
		string bobId = BobPlayedBefore();
		Post("users/update_status.php", "uid=" + bobId, "status=1");	// Bob is online
		using Phone bob = Bob();	// Bob's phone, in its main menu
		Boot(Data());
		LogIn(Host.Execute);
		Host.Execute("tap Play with friends");
		TapItem("Bob");
		FriendsMenuItemScript item = Object.FindObjectsOfType<FriendsMenuItemScript>().Single();
		Assert.Same(ScrollList.onlineStatusMaterial, item.onlineLight.renderer.sharedMaterial);
		Assert.True(MenuTests.Shows(Host.Execute("show"), Localization.GetText(LocalizibleStrings.StringEtalon.PlayButtonInList)));
		Assert.Contains(ExtendedUser.usersWithoutInstalledApp, u => u.userName == "Carol");

		// Bob leaves the game: the list's next status update shows him offline, his button invites by push
		Post("users/update_status.php", "uid=" + bobId, "status=0");
		string invite = Localization.GetText(LocalizibleStrings.StringEtalon.InviteButtonInList);
		Assert.True(MenuTests.Shows(Until(s => MenuTests.Shows(s, invite), 10), invite));
		Assert.Same(ScrollList.offlineStatusMaterial, item.onlineLight.renderer.sharedMaterial);
		Assert.Equal(string.Empty, Host.Execute("tap InviteButton"));
		// Bob's phone gets the push (its GCM connection asks every second, in real time): Ann's invitation slides in (the banner
		// of the menu scene's InvitePanel)
		System.Threading.Thread.Sleep(2000);
		Assert.True(Both(bob, s => MenuTests.Shows(s, "Ann") && MenuTests.Shows(s, Localization.GetText(LocalizibleStrings.StringEtalon.InvitePopUpLabel)), 10), "no invitation on Bob's phone");

		// the friends without the game: Facebook's request dialog lists Carol; sent to her
		Assert.Equal(string.Empty, Host.Execute("tap " + Localization.GetText(LocalizibleStrings.StringEtalon.SecondRubricName)));
		Assert.Contains("dialog: Facebook request to Carol", Host.Execute("show"));
		Host.Execute("answer 0");
		Assert.Equal(new[] { "Carol: " + Localization.GetText(LocalizibleStrings.StringEtalon.FacebookWallMessage2) }, Device.Facebook.Requests);
		Assert.Empty(EngineHost.Exceptions);

		// the banner's button: Bob logs in (his own trial week) and, in the master lobby, his friends list opens with Ann
		Assert.Equal(string.Empty, bob.Execute("tap InvitePanelButton"));
		Assert.True(Both(bob, s => Says(s, LocalizibleStrings.StringEtalon.CongratulationsMessageWeek), 10), "Bob did not log in");
		bob.Execute("tap Ok");
		Assert.True(Both(bob, s => s.Contains("  Ann  [PlayerName"), 10), "Ann is not in Bob's friends list");
	}
}
