// Curling3D: the game on a console phone. Options (or environment): --lang CODE (CURLING_LANG, the device's language),
// --data DIR (CURLING_DATA, persistent data), --port N (CURLING_PORT, this machine's port for the game server and the
// outside hosts), --resources DIR (CURLING_RESOURCES), --log (the game's Debug.Log to stderr). Commands on stdin.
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
		Server.GameServer.Start(settings.Port);	// the stand-in game server and Graph API, beside the phone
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
