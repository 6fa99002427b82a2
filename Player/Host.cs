// The host ("player"): Unity's part for the game. It sets the device up, registers the scenes and prefabs, creates the boot
// objects, loads the main menu, and turns typed commands into the finger, the back key, native dialog answers and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public class HostSettings
{
	public string Language = "en";	// the device's language: en ru de fr it es zh ko ja pt
	public string DataPath;	// Application.persistentDataPath; null: the engine's default
	public string ResourcesPath;	// the Resources folder; null: 002_Assets/src/Assets/Resources above the executable
	public int Port = 8093;	// the port on this machine that the hosts the code names go to
	public TextWriter Log;	// the game's Debug.Log; null: dropped
	public int PhotonPort = 5055;	// the port on this machine of the Photon cloud stand-in (PhotonNetwork.ServerAddress)
	public string FacebookUser;	// "ID:NAME": the Facebook account signed in on the phone, token "token-ID"; null: none set
}

public static class Host
{
	public const string Commands = "commands: show, tap NAME, down X Y, move X Y, up, key Escape, answer N, wait SECONDS, quit";
	static readonly string[] namedHosts = { "203.0.113.10", "graph.facebook.com", "store.dortador.com", "www.facebook.com", "127.0.0.1" };	// 127.0.0.1: server_url of DortadorServerConfig
	const int tapFrames = 2, settleFrames = 3;
	static int reported;

	// starts the game as the phone does; returns the engine exceptions of the start
	public static string Boot(HostSettings settings)
	{
		EngineHost.Reset();
		EngineHost.Platform = RuntimePlatform.Android;
		EngineHost.ScreenWidth = 720;	// a portrait phone: TextCamera makes the GUI 6.75 units wide
		EngineHost.ScreenHeight = 1280;
		Time.fixedDeltaTime = GamePrefabs.FixedTimestep;
		if (settings.DataPath != null)
			EngineHost.PersistentDataPath = settings.DataPath;
		EngineHost.ResourcesPath = settings.ResourcesPath ?? FindResources();
		EngineHost.Log = settings.Log ?? TextWriter.Null;
		Device.Settings.Language = settings.Language;
		EngineHost.HostMap.Clear();
		foreach (string host in namedHosts)
			EngineHost.HostMap[host] = "127.0.0.1:" + settings.Port;
		PhotonNetwork.ServerAddress = "127.0.0.1:" + settings.PhotonPort;
		string[] fb = (settings.FacebookUser ?? string.Empty).Split(new[] { ':' }, 2);
		if (fb.Length == 2)
			Device.Facebook.SignedInUser = new Device.FacebookUser { Id = fb[0], Name = fb[1], Token = "token-" + fb[0] };
		// Script Execution Order
		EngineHost.ExecutionOrder.Clear();
		foreach (string first in new[] { "TextCamera", "ConfirmBoxScript", "OnMouseClick", "Localization" })
			EngineHost.ExecutionOrder[first] = -100;
		EngineHost.ExecutionOrder["GameManagerScript"] = 100;
		EngineHost.ExecutionOrder["MasterNetwork"] = 200;
		Device.Bridge.Register();
		EngineHost.RegisterScene(Global.MainMenuScene, BuildMenuScene);
		GameSceneBuilder.Register();
		// left by the demo: the menu scene with the help menu open
		EngineHost.RegisterScene(Global.HelpScene, BuildMenuScene);
		MenuPrefabs.Register();
		reported = EngineHost.Exceptions.Count;
		// the boot objects, kept across loads; their Start (Localization's too) runs before the menu is built
		EngineHost.Build(() =>
		{
			GameObject global = new GameObject("Global");
			global.AddComponent<Global>();
			global.AddComponent<RateDialogCounter>();	// the receiver of the Java side's rate dialog
			new GameObject("Localization").AddComponent<Localization>();
			new GameObject("SoundManager").AddComponent<SoundManager>();
			new GameObject("DortaDorPluginSystem").AddComponent<BaseComponentClass>();
		});
		EngineHost.Step();
		EngineHost.LoadScene(Global.MainMenuScene);
		Frames(settleFrames);
		return Exceptions();
	}

	// the GUI camera of both scenes (orthographic, at z = -10 looking +z, drawing the GUI layer) with the input scripts
	public static GameObject TextCamera()
	{
		GameObject textCamera = new GameObject("TextCamera");
		textCamera.tag = "TextCamera";
		textCamera.transform.position = new Vector3(0, 0, -10);
		Camera camera = textCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.cullingMask = 1 << MenuPrefabs.GuiLayer;
		textCamera.AddComponent<global::TextCamera>();
		textCamera.AddComponent<MouseInput>();
		textCamera.AddComponent<OnMouseClick>();
		return textCamera;
	}

	// MainMenu: the GUI camera, the dialog boxes, the menu builder and the banner of invitations that come by push
	static void BuildMenuScene()
	{
		TextCamera();
		new GameObject("ConfirmBox").AddComponent<ConfirmBoxScript>();
		new GameObject("Interface").AddComponent<InterfaceScript>();
		new GameObject("InvitePanel").AddComponent<InvitePanel>();
	}

	// one typed command; returns what it prints
	public static string Execute(string line)
	{
		string[] words = (line ?? string.Empty).Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return string.Empty;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		StringBuilder o = new StringBuilder();
		KeyCode key;
		int n;
		float seconds;
		switch (words[0].ToLowerInvariant())
		{
		case "show":
			Show(o);
			break;
		case "tap":
			Tap(arg, o);
			break;
		case "down":
		case "move":
			Vector2 at;
			if (!Point(arg, out at))
				o.AppendLine(words[0] + " X Y");
			else
			{
				EngineHost.Touch(at, words[0] == "down" ? TouchPhase.Began : TouchPhase.Moved);
				Frames(1);
			}
			break;
		case "up":
			EngineHost.ReleaseTouch();
			Frames(settleFrames);
			break;
		case "key":
			if (!Enum.TryParse(arg, true, out key))
				o.AppendLine("no key " + arg);
			else
			{
				EngineHost.PressKey(key);
				Frames(settleFrames);
			}
			break;
		case "answer":
			if (!int.TryParse(arg, out n) || !Device.Dialogs.Answer(n))
				o.AppendLine("no dialog button " + arg);
			else
				Frames(settleFrames);
			break;
		case "wait":
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				o.AppendLine("wait SECONDS");
			else
				EngineHost.RunSeconds(seconds);
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			o.AppendLine(Commands);
			break;
		}
		o.Append(Exceptions());
		return o.ToString();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
			EngineHost.Step();
	}

	// the texts on screen, top to bottom, then the native dialog on top
	static void Show(StringBuilder o)
	{
		List<KeyValuePair<Vector3, string>> lines = new List<KeyValuePair<Vector3, string>>();
		foreach (TextMesh text in Object.FindObjectsOfType<TextMesh>())
		{
			Renderer r = text.renderer;
			Vector3 p;
			if (string.IsNullOrEmpty(text.text) || r != null && (!r.enabled || r.sharedMaterial != null && r.sharedMaterial.color.a <= 0) || !OnScreen(text.gameObject, text.transform.position, out p))
				continue;
			lines.Add(new KeyValuePair<Vector3, string>(p, string.Format(CultureInfo.InvariantCulture, "{0,5:0} {1,5:0}  {2}  [{3}]", p.x, p.y, OneLine(text.text, int.MaxValue), OneLine(text.name, 40))));
		}
		foreach (KeyValuePair<Vector3, string> l in lines.OrderByDescending(l => Mathf.Round(l.Key.y)).ThenBy(l => l.Key.x))
			o.AppendLine(l.Value);
		if (Device.Dialogs.Open != null)
			o.AppendLine("dialog: " + Device.Dialogs.Open);
	}

	// finger down on the centre of the collider the text sits on (or of the named object's), a few frames, up
	static void Tap(string name, StringBuilder o)
	{
		IEnumerable<GameObject> named = Object.FindObjectsOfType<GameObject>().Where(g => g.name == name || g.name == name + "(Clone)");
		IEnumerable<GameObject> texts = Object.FindObjectsOfType<TextMesh>().Where(t => t.text.Trim() == name).Select(t => t.gameObject);
		foreach (GameObject g in texts.Concat(named))	// the text on screen first: the buttons of a dialog can share one prefab name
		{
			Collider c = null;
			for (Transform t = g.transform; t != null && c == null; t = t.parent)
				c = t.GetComponents<Collider>().FirstOrDefault(x => x.enabled);
			Vector3 p;
			if (c == null || !OnScreen(c.gameObject, c.bounds.center, out p))
				continue;
			Vector2 at = new Vector2(p.x, p.y);
			EngineHost.Touch(at, TouchPhase.Began);
			Frames(tapFrames);
			EngineHost.Touch(at, TouchPhase.Ended);
			Frames(settleFrames);
			return;
		}
		o.AppendLine("nothing to tap named " + name);
	}

	// screen point of a world point by the camera that sees the object's layer (the deepest one)
	static bool OnScreen(GameObject g, Vector3 world, out Vector3 p)
	{
		Camera cam = Camera.allCameras.Where(c => (c.cullingMask & (1 << g.layer)) != 0).OrderByDescending(c => c.depth).FirstOrDefault();
		p = cam != null ? cam.WorldToScreenPoint(world) : Vector3.zero;
		return cam != null && p.z > 0 && cam.pixelRect.Contains(new Vector2(p.x, p.y));
	}

	static string OneLine(string text, int max)
	{
		text = text.Replace("\r", string.Empty).Replace("\n", " / ");
		return text.Length > max ? text.Substring(0, max - 3) + "..." : text;
	}

	static bool Point(string text, out Vector2 at)
	{
		string[] xy = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		float x = 0, y = 0;
		bool ok = xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
		at = new Vector2(x, y);
		return ok;
	}

	static string Exceptions()
	{
		StringBuilder o = new StringBuilder();
		if (reported > EngineHost.Exceptions.Count)
			reported = 0;
		for (; reported < EngineHost.Exceptions.Count; reported++)
		{
			Exception e = EngineHost.Exceptions[reported];
			o.AppendLine("exception: " + e.GetType().Name + ": " + e.Message);
			foreach (string frame in (e.StackTrace ?? string.Empty).Split('\n').Take(4))
				o.AppendLine("   " + frame.Trim());
		}
		return o.ToString();
	}

	static string FindResources()
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string path = Path.Combine(d.FullName, "002_Assets", "src", "Assets", "Resources");
				if (Directory.Exists(path))
					return path;
			}
		return null;
	}
}
