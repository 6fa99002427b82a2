// Stand-in for Unity's object model (UnityEngine.dll): Object, GameObject, Component, Behaviour, MonoBehaviour, coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public class Object {
		static int lastId;
		internal int id = ++lastId;
		internal static int NextId() => ++lastId;
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		internal static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>
		/// allowDestroyingAssets is ignored here, unlike Unity, which refuses to destroy an asset
		/// unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) {
			GameObject g = target is Component c ? c.gameObject : target as GameObject;
			if (g != null) g.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Instantiate(original, null, null, parent);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, position, rotation, null);
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) {
			if (typeof(GameObject).IsAssignableFrom(type)) return Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray();
			return Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.comps).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true, isAsset, keep;
		internal Transform tr;
		string tagName = "Untagged";
		public int layer;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { this.name = name; tr = new Transform(); tr.go = this; comps.Add(tr); Engine.Register(this); }
		public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }
		public GameObject gameObject => this;
		public Transform transform => tr;
		/// <summary>
		/// Any string is accepted here and null becomes Untagged, unlike Unity, which reports an
		/// error for a tag not defined in the project; CompareTag likewise just compares strings.
		/// </summary>
		public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
		public bool CompareTag(string t) => tagName == t;
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
		public bool isStatic;
		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy; active = value;
			if (was != activeInHierarchy) Engine.Activate(this, value);
		}
		public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);
		public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
		public Component AddComponent(string className) { Type t = Engine.FindType(className); return t == null ? null : AddComponent(t); }
		public Component GetComponent(Type type) => comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => comps.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		public Component[] GetComponents(Type type) => comps.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		internal IEnumerable<Component> InTree(Type type, bool includeInactive) => tr.SelfAndChildren().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.comps).Where(c => !c.destroyed && type.IsInstanceOfType(c));
		public Component GetComponentInChildren(Type type) => InTree(type, false).FirstOrDefault();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)InTree(typeof(T), includeInactive).FirstOrDefault();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InTree(type, includeInactive).ToArray();
		public T[] GetComponentsInChildren<T>() => InTree(typeof(T), false).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => InTree(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component GetComponentInParent(Type type) { for (Transform t = tr; t != null; t = t.parent) { Component c = t.gameObject.GetComponent(type); if (c != null && t.gameObject.activeInHierarchy) return c; } return null; }
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		/// <summary>
		/// options is ignored here, so a message that no component handles passes silently, unlike
		/// Unity, which logs an error under RequireReceiver; BroadcastMessage inherits this.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { foreach (Component c in comps.ToArray()) if (c is MonoBehaviour) Engine.Send(c, methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { foreach (Transform t in tr.SelfAndChildren().ToArray()) if (t.gameObject.activeInHierarchy) t.gameObject.SendMessage(methodName, value, options); }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();
		public Collider collider => GetComponent<Collider>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
		public GUIText guiText => GetComponent<GUIText>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Light light => GetComponent<Light>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		public static GameObject Find(string name) => Engine.Find(name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => !g.destroyed && g.tagName == tag && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
	}
	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.CompareTag(t);
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);
		public Rigidbody rigidbody => go.rigidbody;
		public Renderer renderer => go.renderer;
		public Animation animation => go.animation;
		public Camera camera => go.camera;
		public Collider collider => go.collider;
		public GUITexture guiTexture => go.guiTexture;
		public GUIText guiText => go.guiText;
		public AudioSource audio => go.audio;
		public Light light => go.light;
		public ParticleEmitter particleEmitter => go.particleEmitter;
		internal virtual void OnCloned(Component source) { }
		internal virtual void OnAdded() { }
	}
	public class Behaviour : Component {
		internal bool isEnabled = true;
		public bool enabled {
			get => isEnabled;
			set {
				if (isEnabled == value) return; isEnabled = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && go != null && go.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) {
			var m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.Has(routine));
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.method == methodName);
		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, at = Time.time + time, repeat = -1 });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == (object)this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
		public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.target == (object)this && i.method == methodName);
		public bool IsInvoking() => Engine.invokes.Any(i => i.target == (object)this);
	}
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner; internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait; internal int waitFrame; internal float waitUntil; internal bool done;
		internal bool Has(IEnumerator e) => stack.Contains(e);
	}
	public class AsyncOperation : YieldInstruction {
		internal bool finished;
		public bool isDone => finished;
		/// <summary>
		/// progress stays at a fixed 0.9 until the operation finishes, unlike Unity, which reports
		/// loading progress as it advances.
		/// </summary>
		public float progress => finished ? 1 : 0.9f;
		public int priority;
	}
	public class TrackedReference {
		public static implicit operator bool(TrackedReference r) => (object)r != null;
	}
}
