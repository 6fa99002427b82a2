using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;

// The network game between two phones on this machine: Ann's runs in this process (Host.Boot, Host.Execute), Bob's is a second
// process of the player (Curling3D.dll beside this assembly) typed to through its stdin. The game server (with both Facebook
// users, friends) and the Photon cloud stand-ins run here; Bob's player finds their ports taken and uses them.
public class NetworkTests
{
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

	static string Resources([CallerFilePath] string source = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../002_Assets/src/Assets/Resources"));

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static string Data() => Path.Combine(Path.GetTempPath(), "curling-test-" + Guid.NewGuid().ToString("N"));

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

	// job 17
	[Fact]
	public void FriendInvited_Accepts_BothStartTheGame_AndAThrowReachesTheOther()
	{
		int port = FreePort(), photonPort = FreePort();
		Server.GameServer.Start(port);
		Server.PhotonCloud.Start(photonPort);
		Server.GameServer.AddFacebookUser("1", "Ann", "token-1", "2");
		Server.GameServer.AddFacebookUser("2", "Bob", "token-2", "1");
		try
		{
			using (Phone bob = new Phone("--data", Data(), "--resources", Resources(), "--port", port.ToString(), "--photon-port", photonPort.ToString(), "--fb-user", "2:Bob"))
			{
				LogIn(bob.Execute);	// Bob first: Ann's friends list has him with his server id
				WindowManager.activeWindows.Clear();
				WindowManager.windowsDelegats.Clear();
				InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.None;
				Assert.Equal(string.Empty, Host.Boot(new HostSettings { DataPath = Data(), ResourcesPath = Resources(), Port = port, PhotonPort = photonPort, FacebookUser = "1:Ann" }));
				LogIn(Host.Execute);
				Assert.Equal(2, Server.PhotonCloud.Rooms()[MasterNetwork.masterLobbyRoomName].Length);	// both in the master lobby room

				// Ann invites Bob from her friends list (the item by its name, then its Play button); Bob accepts
				Host.Execute("tap Play with friends");
				string bobItem = Host.Execute("show").Split('\n').First(l => l.Contains("  Bob  ["));
				Host.Execute("down " + string.Join(" ", bobItem.Split(' ', StringSplitOptions.RemoveEmptyEntries).Take(2)));
				Host.Execute("up");
				Assert.Equal(string.Empty, Host.Execute("tap InviteButton"));
				Assert.True(Both(bob, s => MenuTests.Shows(s, "Accept"), 10), "no invitation on Bob's phone");
				Assert.Equal(string.Empty, bob.Execute("tap InviteOk"));

				// the room for two, the start signal: both play; Ann (the room's master client) throws first
				Assert.True(Both(bob, s => MenuTests.Shows(s, "End 1") && Game.gameState == GameState.Playing && Global.gameMode == GameMode.Multiplayer, 30), "the game did not start on both phones");
				Assert.Equal(2, PhotonNetwork.room.playerCount);
				Assert.True(PhotonNetwork.isMasterClient);
				Assert.True(Both(bob, s => Game.shouldCallPerformShoot && !Game.mainCameraScript.Moving(), 30), "Ann's turn did not come");
				Vector3 from = Camera.main.WorldToScreenPoint(SceneManagerScript.instance.startStonePosition), to = Camera.main.WorldToScreenPoint(SceneManagerScript.instance.startStonePosition + new Vector3(0, 0, 1.5f));
				Host.Execute(string.Format("down {0:0} {1:0}", from.x, from.y));
				for (int i = 1; i <= 5; i++)
					Host.Execute(string.Format("move {0:0} {1:0}", Mathf.Lerp(from.x, to.x, i / 5f), Mathf.Lerp(from.y, to.y, i / 5f)));
				Host.Execute("up");
				// the throw goes over (onRemoteShoot, then the stones' track): Bob's phone plays it, then it is his turn
				Assert.True(Both(bob, s => MenuTests.Shows(s, "Your turn"), 180), "the throw did not reach Bob's phone");
				Assert.Empty(EngineHost.Exceptions);
			}
		}
		finally
		{
			PhotonNetwork.Disconnect();
			Server.PhotonCloud.Stop();
			Server.GameServer.Stop();
			Device.Facebook.SignedInUser = null;
			EngineHost.Step();
		}
	}
}
