// Stand-in for Unity's services (UnityEngine.dll): Time, Debug, Application, Screen, SystemInfo, PlayerPrefs, attributes and enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
namespace UnityEngine {
	public static class Time {
		public static float time => Engine.time;
		public static float deltaTime => Engine.inFixed ? Engine.fixedStep : Engine.deltaTime;
		public static float fixedTime => Engine.fixedTime;
		public static float fixedDeltaTime { get => Engine.fixedStep; set => Engine.fixedStep = value; }
		public static float unscaledTime => Engine.unscaledTime;
		public static int frameCount => Engine.frame;
		public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = Math.Max(0, value); }
	}
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public delegate void LogCallback(string condition, string stackTrace, LogType type);
	public static class Debug {
		internal static readonly List<LogCallback> callbacks = new List<LogCallback>();
		/// <summary>
		/// This is fixed at false here, whereas Unity reports true in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild => false;
		internal static void Write(LogType type, string condition, string stack, string line) {
			EngineHost.Log?.WriteLine(line);
			foreach (LogCallback cb in callbacks.ToArray()) try { cb(condition, stack, type); } catch (Exception) { }
		}
		static string Str(object m) => m == null ? "Null" : m.ToString();
		public static void Log(object message) => Write(LogType.Log, Str(message), "", Str(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Write(LogType.Warning, Str(message), "", "Warning: " + Str(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Write(LogType.Error, Str(message), Environment.StackTrace, "Error: " + Str(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Engine.Report(exception);
		public static void LogException(Exception exception, Object context) => Engine.Report(exception);
	}
	public static class StackTraceUtility {
		public static string ExtractStackTrace() => Environment.StackTrace;
	}
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, FlashPlayer = 15, WebGLPlayer = 17, MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19, WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23 }
	public static class Application {
		public static RuntimePlatform platform => EngineHost.Platform;
		public static bool isEditor => false;
		public static bool isWebPlayer => false;
		public static bool isPlaying => true;
		public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
		public static string dataPath => EngineHost.DataPath;
		/// <summary>
		/// This is fixed at "1.0" here, whereas Unity returns the version set in the project's
		/// player settings.
		/// </summary>
		public static string version => "1.0";
		public static string bundleIdentifier => EngineHost.BundleIdentifier;
		public static int loadedLevel => Engine.sceneOrder.IndexOf(Engine.loadedLevel);
		public static string loadedLevelName => Engine.loadedLevel;
		public static void LoadLevel(string name) => Engine.LoadLevel(name, null);
		public static void LoadLevel(int index) => Engine.LoadLevel(index >= 0 && index < Engine.sceneOrder.Count ? Engine.sceneOrder[index] : "#" + index, null);
		public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Engine.LoadLevel(name, op); return op; }
		public static AsyncOperation LoadLevelAsync(int index) => LoadLevelAsync(index >= 0 && index < Engine.sceneOrder.Count ? Engine.sceneOrder[index] : "#" + index);
		/// <summary>
		/// Both overloads return true for any level here, even one missing from the scene order,
		/// whereas Unity returns false for a level it cannot load.
		/// </summary>
		public static bool CanStreamedLevelBeLoaded(int levelIndex) => true;
		public static bool CanStreamedLevelBeLoaded(string levelName) => true;
		public static float GetStreamProgressForLevel(string levelName) => 1;
		public static float GetStreamProgressForLevel(int levelIndex) => 1;
		/// <summary>
		/// No browser is opened: the URL is only logged and appended to EngineHost.OpenedUrls,
		/// where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Log?.WriteLine("Application.OpenURL: " + url); EngineHost.OpenedUrls.Add(url); }
		/// <summary>
		/// No page script runs: the call is formatted as text, logged and recorded with a
		/// "javascript:" prefix, where Unity's web player calls the function in the hosting page.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args) { string s = functionName + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString())) + ")"; EngineHost.Log?.WriteLine("Application.ExternalCall: " + s); EngineHost.OpenedUrls.Add("javascript:" + s); }
		public static void ExternalEval(string script) { EngineHost.Log?.WriteLine("Application.ExternalEval: " + script); EngineHost.OpenedUrls.Add("javascript:" + script); }
		public static void Quit() { EngineHost.QuitRequested = true; Engine.Broadcast("OnApplicationQuit"); }
		public static void RegisterLogCallback(LogCallback handler) { Debug.callbacks.Clear(); if (handler != null) Debug.callbacks.Add(handler); }
		/// <summary>
		/// No image file is written in this stub; only the file name is logged, whereas Unity saves
		/// a screenshot.
		/// </summary>
		public static void CaptureScreenshot(string filename) => EngineHost.Log?.WriteLine("Application.CaptureScreenshot: " + filename);
	}
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public struct Resolution { public int width, height, refreshRate; public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz"; }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
	public static class Screen {
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// The refresh rate is fixed at 60 here, whereas Unity reports the display's actual rate.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = EngineHost.ScreenWidth, height = EngineHost.ScreenHeight, refreshRate = 60 };
		public static void SetResolution(int width, int height, bool fullscreen) { EngineHost.ScreenWidth = width; EngineHost.ScreenHeight = height; fullScreen = fullscreen; }
		/// <summary>
		/// preferredRefreshRate is ignored in this stub.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
	}
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public static class SystemInfo {
		/// <summary>
		/// These are fixed values in this stub, whereas Unity reports the real device and operating
		/// system.
		/// </summary>
		public static string deviceModel => "Stand-in Android Phone";
		public static string deviceName => "stand-in";
		public static DeviceType deviceType => DeviceType.Handheld;
		public static string operatingSystem => "Android OS 4.4.2 / API-19";
		public static int systemMemorySize => 2048;
	}
	// PlayerPrefs: kept in the file "playerprefs.txt" under Application.persistentDataPath (key, type and value per line, escaped)
	public static class PlayerPrefs {
		static Dictionary<string, object> data; static string loadedFrom;
		static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "playerprefs.txt");
		static Dictionary<string, object> Data {
			get {
				if (data != null && loadedFrom == FilePath) return data;
				data = new Dictionary<string, object>(); loadedFrom = FilePath;
				if (File.Exists(FilePath)) foreach (string line in File.ReadAllLines(FilePath)) {
					string[] p = line.Split('\t'); if (p.Length < 3) continue;
					string k = Unesc(p[0]), v = Unesc(p[2]);
					data[k] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
				}
				return data;
			}
		}
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s) { StringBuilder b = new StringBuilder(); for (int i = 0; i < s.Length; i++) { char c = s[i]; if (c == '\\' && i + 1 < s.Length) { c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); } else b.Append(c); } return b.ToString(); }
		internal static void Forget() { data = null; }
		public static void Save() {
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			File.WriteAllLines(FilePath, Data.Select(kv => Esc(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Esc(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
		}
		/// <summary>
		/// Every set rewrites the whole file here, whereas Unity keeps changes in memory until Save
		/// is called or the application quits.
		/// </summary>
		static void Set(string key, object v) { Data[key] = v; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { public int order { get; set; } }
	public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	// RPC: the Unity 4 network attribute that Photon PUN uses to mark its remote procedures
	[AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
