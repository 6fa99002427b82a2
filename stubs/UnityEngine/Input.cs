// Stand-in for Unity's Input on a phone (UnityEngine.dll): one finger set by the host (EngineHost.Touch/ReleaseTouch) read as touch, mouse and KeyCode.Mouse0; keys (Escape = back button) by EngineHost.PressKey.
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public int fingerId; public Vector2 position, deltaPosition, rawPosition; public float deltaTime; public int tapCount; public TouchPhase phase;
	}
	public static class Input {
		// host side: what the finger is doing now
		static bool begin, release; static Vector2 hostPos;
		// frame side: what this frame reads
		static bool active; static Touch touch; static Vector2 mouse;
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		internal static void Reset() { begin = release = active = false; touch = new Touch(); mouse = hostPos = Vector2.zero; pressed.Clear(); down.Clear(); up.Clear(); held.Clear(); }
		internal static void HostTouch(Vector2 pos, TouchPhase phase) {
			if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) { HostRelease(); return; }
			if (!active && !begin || active && touch.phase == TouchPhase.Ended || release) { begin = true; release = false; }
			hostPos = pos;
		}
		internal static void HostRelease() { if (active || begin) release = true; }
		internal static void HostKey(KeyCode key) => pressed.Add(key);
		internal static void BeginFrame() {
			Vector2 prev = touch.position;
			if (active && touch.phase == TouchPhase.Ended) active = false;
			if (begin) {
				begin = false; active = true;
				// tapCount is always 1 and fingerId is always 0, since there is only one finger;
				// Unity counts quick repeated taps.
				touch = new Touch { fingerId = 0, position = hostPos, rawPosition = hostPos, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.deltaTime };
			} else if (active) {
				TouchPhase ph = release ? TouchPhase.Ended : hostPos != touch.position ? TouchPhase.Moved : TouchPhase.Stationary;
				if (release) release = false;
				touch = new Touch { fingerId = 0, position = hostPos, rawPosition = hostPos, deltaPosition = hostPos - prev, phase = ph, tapCount = 1, deltaTime = Time.deltaTime };
			}
			if (active) mouse = touch.position;
			down.Clear(); up.Clear();
			foreach (KeyCode k in held) if (!pressed.Contains(k)) up.Add(k);
			held.Clear();
			foreach (KeyCode k in pressed) { down.Add(k); held.Add(k); }
			pressed.Clear();
		}
		static bool Finger => active && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
		public static int touchCount => active ? 1 : 0;
		public static Touch GetTouch(int index) { if (!active || index != 0) throw new System.ArgumentException("Index out of bounds."); return touch; }
		public static Vector3 mousePosition => new Vector3(mouse.x, mouse.y, 0);
		public static bool anyKey => Finger || held.Count > 0;
		public static bool GetMouseButton(int button) => button == 0 && Finger;
		public static bool GetMouseButtonDown(int button) => button == 0 && active && touch.phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && active && touch.phase == TouchPhase.Ended;
		public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 ? GetMouseButton(0) : held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 ? GetMouseButtonDown(0) : down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 ? GetMouseButtonUp(0) : up.Contains(key);
		/// <summary>
		/// An unknown name gives KeyCode.None, so the lookups answer false, whereas Unity throws an
		/// ArgumentException.
		/// </summary>
		static KeyCode Code(string name) { switch ((name ?? "").ToLowerInvariant()) { case "escape": return KeyCode.Escape; case "return": case "enter": return KeyCode.Return; case "space": return KeyCode.Space; case "menu": return KeyCode.Menu; default: return System.Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None; } }
		public static bool GetKey(string name) => GetKey(Code(name));
		public static bool GetKeyDown(string name) => GetKeyDown(Code(name));
		public static bool GetKeyUp(string name) => GetKeyUp(Code(name));
	}
	public class TouchScreenKeyboard {
		public string text; public bool done, active = true;
		public TouchScreenKeyboardType type;
		// no keyboard on the console phone: nothing is typed, the keyboard stays open
		public static TouchScreenKeyboard Open(string text) => Open(text, TouchScreenKeyboardType.Default);
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "") => new TouchScreenKeyboard { text = text ?? "", type = keyboardType };
	}
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
}
