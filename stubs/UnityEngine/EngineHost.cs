// The whole folder stubs/UnityEngine is a stand-in for Unity's engine (UnityEngine.dll), written from what the game calls; no rendering.
// EngineHost is its host-facing side: what Unity's player did (scenes, prefabs, frame loop, the finger, the Java side).
using System;
using System.Collections.Generic;
using System.IO;
namespace UnityEngine {
	public static class EngineHost {
		public static string ResourcesPath;
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "curling-persistent");
		public static string DataPath = Path.Combine(Path.GetTempPath(), "curling-data");   // Application.dataPath (the apk on a device)
		public static string BundleIdentifier = "com.dortador.curling3d";   // Application.bundleIdentifier
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static Dictionary<string, string> HostMap = new Dictionary<string, string>();
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		// real seconds a frame waits at most for WWW requests in flight (see WWW.AwaitInFlight)
		public static float NetWaitSeconds = 2;
		public static bool QuitRequested;
		public static List<string> OpenedUrls = new List<string>();
		public static TextWriter Log = Console.Out;
		// every exception a behaviour threw (Update, coroutine, message): tests assert it stays empty
		public static List<Exception> Exceptions = new List<Exception>();
		// names of the AudioClips played (AudioSource.Play/PlayOneShot)
		public static List<string> PlayedSounds = new List<string>();
		// Script Execution Order: MonoBehaviour type name -> order (lower first, default 0) for Awake of a scene, Start, Update...
		public static Dictionary<string, int> ExecutionOrder = new Dictionary<string, int>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, Func<string, object[], object>> javaClasses = new Dictionary<string, Func<string, object[], object>>();
		internal static readonly Dictionary<string, int[]> textureSizes = new Dictionary<string, int[]>();

		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; if (!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name); }
		// immediate: unloads the objects not kept by DontDestroyOnLoad, builds the scene, then Awake/OnEnable of what it made
		public static void LoadScene(string name) => Engine.LoadSceneNow(name);
		// objects made inside build() outside any scene with the Awake of their scripts deferred until the end of build (as a scene file's objects): for the host's boot objects
		public static void Build(Action build) => Engine.Deferred(build);
		public static void RegisterPrefab(string path, Func<GameObject> build) { path = path.Replace('\\', '/').Trim('/'); prefabs[path] = build; prefabCache.Remove(path); }
		// the size of the blank texture that Resources.Load gives for that path (else 64x64): what the code reads of missing art
		public static void RegisterTexture(string path, int width, int height) => textureSizes[path.Replace('\\', '/').Trim('/')] = new[] { width, height };
		public static void RegisterJavaClass(string className, Func<string, object[], object> call) => javaClasses[className] = call;
		public static void UnitySendMessage(string objectName, string method, string text) { lock (Engine.messages) Engine.messages.Enqueue(new[] { objectName, method, text ?? "" }); }
		public static void Step() => Engine.Frame();
		public static void RunSeconds(float s) { int n = Math.Max(1, (int)Math.Ceiling(s / Engine.frameStep - 1e-4)); for (int i = 0; i < n && !QuitRequested; i++) Engine.Frame(); }
		// steps frames until cond() holds (true) or maxSeconds of game time pass (false)
		public static bool RunUntil(Func<bool> cond, float maxSeconds) { float end = Engine.time + maxSeconds; while (!cond()) { if (Engine.time >= end) return false; Engine.Frame(); } return true; }
		public static void Touch(Vector2 pos, TouchPhase phase) => Input.HostTouch(pos, phase);
		public static void ReleaseTouch() => Input.HostRelease();
		public static void PressKey(KeyCode key) => Input.HostKey(key);
		// the application goes to the background (true) and back (false): OnApplicationPause on every behaviour
		public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);
		public static void Reset() {
			Engine.Reset(); Input.Reset(); Physics.Reset(); Resources.Reset(); PlayerPrefs.Forget(); Debug.callbacks.Clear();
			prefabs.Clear(); prefabCache.Clear(); javaClasses.Clear(); textureSizes.Clear();
			QuitRequested = false; OpenedUrls.Clear(); Exceptions.Clear(); PlayedSounds.Clear();
		}
		public static void Seed(int seed) => Random.Seed(seed);
		// the URL as WWW and the device send it: its host replaced by HostMap (exact host, else "*"); a mapped https URL goes as http unless the map value names a scheme
		public static string Route(string url, out string why) {
			why = null;
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u) || (u.Scheme != "http" && u.Scheme != "https")) { why = "malformed URL: " + url; return null; }
			string to = HostMap.TryGetValue(u.Host, out string v) ? v : HostMap.TryGetValue("*", out v) ? v : null;
			if (to == null) {
				if (u.Host == "localhost" || u.Host == "127.0.0.1") return u.AbsoluteUri;
				why = "host not reachable"; Log?.WriteLine("net: " + u.Host + " is not mapped: not sent (" + url + ")"); return null;
			}
			string scheme = "http"; if (to.Contains("://")) { scheme = to.Substring(0, to.IndexOf("://")); to = to.Substring(to.IndexOf("://") + 3); }
			return scheme + "://" + to.TrimEnd('/') + u.PathAndQuery;
		}
	}
}
