// Curling3D: the game on a console phone. Options (or environment): --lang CODE (CURLING_LANG, the device's language),
// --data DIR (CURLING_DATA, persistent data), --port N (CURLING_PORT, this machine's port for the game server and the
// outside hosts), --resources DIR (CURLING_RESOURCES), --log (the game's Debug.Log to stderr), --photon-port N
// (CURLING_PHOTON_PORT, the Photon cloud stand-in), --fb-user ID:NAME[,ID:NAME...] (CURLING_FB_USER: the first is signed in
// to Facebook on this phone; all are registered, friends of each other, on the game server if this process started it; each
// has the game from its first sign-in to it on a phone, before that it is a friend to invite).
// The game server and the Photon cloud start here unless their port is taken (another player's: that one is used).
// Commands on stdin.
using System;
using System.IO;
using System.Text;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		HostSettings settings = new HostSettings
		{
			Language = Option(args, "--lang", "CURLING_LANG") ?? "en",
			DataPath = Option(args, "--data", "CURLING_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Curling3D"),
			ResourcesPath = Option(args, "--resources", "CURLING_RESOURCES"),
			Log = Array.IndexOf(args, "--log") >= 0 ? Console.Error : null,
		};
		int port;
		if (int.TryParse(Option(args, "--port", "CURLING_PORT"), out port))
			settings.Port = port;
		if (int.TryParse(Option(args, "--photon-port", "CURLING_PHOTON_PORT"), out port))
			settings.PhotonPort = port;
		string[] fbUsers = (Option(args, "--fb-user", "CURLING_FB_USER") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
		settings.FacebookUser = fbUsers.Length > 0 ? fbUsers[0] : null;
		try
		{
			Server.GameServer.Start(settings.Port);	// the stand-in game server and Graph API, beside the phone
			string[] ids = Array.ConvertAll(fbUsers, u => u.Split(':')[0]);
			foreach (string u in fbUsers)
				Server.GameServer.AddFacebookUser(u.Split(':')[0], u.Substring(u.IndexOf(':') + 1), "token-" + u.Split(':')[0], ids);
		}
		catch (System.Net.HttpListenerException) { }	// another player's server on this port
		try
		{
			Server.PhotonCloud.Start(settings.PhotonPort);
		}
		catch (System.Net.Sockets.SocketException) { }	// another player's cloud
		Console.Write(Host.Boot(settings));
		Console.WriteLine(Host.Commands);
		string line;
		while (!UnityEngine.EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			Console.Write(Host.Execute(line));
		return 0;
	}

	static string Option(string[] args, string name, string env)
	{
		int i = Array.IndexOf(args, name);
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env);
	}
}
