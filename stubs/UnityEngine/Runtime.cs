// Stand-in for Unity's player loop (UnityEngine.dll): object registry, messages by reflection, lifecycle, coroutines, destroy, scenes, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace UnityEngine {
	internal static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static readonly Queue<string[]> messages = new Queue<string[]>();
		internal static string pendingLevel, loadedLevel = "";
		internal static AsyncOperation pendingOp;
		internal static bool assetMode, inFixed;
		static int deferDepth; static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		internal static int frame;
		internal static float time, deltaTime, unscaledTime, fixedTime, timeScale = 1, levelTime;
		/// <summary>
		/// Every frame moves the clocks by this fixed step, multiplied by timeScale for time and
		/// deltaTime, so game time does not follow the wall clock. Unity measures deltaTime from
		/// each real frame instead.
		/// </summary>
		internal const float frameStep = 1f / 30f;
		internal static float fixedStep = 0.02f;
		enum Phase { Update, Fixed, EndOfFrame }

		internal static void Reset() {
			foreach (GameObject g in objects.ToArray()) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			objects.Clear(); components.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); scenes.Clear(); sceneOrder.Clear(); messages.Clear(); deferred.Clear();
			pendingLevel = null; pendingOp = null; loadedLevel = ""; assetMode = inFixed = false; deferDepth = 0;
			frame = 0; time = deltaTime = unscaledTime = fixedTime = levelTime = 0; timeScale = 1;
		}
		internal static void Register(GameObject g) { if (assetMode) g.isAsset = true; else objects.Add(g); }
		internal static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => { try { return a.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t)); } catch { return null; } }).FirstOrDefault(t => t != null);

		// ---- messages ----
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static MethodInfo FindMethod(Type type, string name) {
			if (!methodCache.TryGetValue(type, out var d)) methodCache[type] = d = new Dictionary<string, MethodInfo>();
			if (d.TryGetValue(name, out var m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return d[name] = m;
		}
		internal static object Send(Component c, string name, object arg = null) {
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			try {
				ParameterInfo[] ps = m.GetParameters();
				object[] a = ps.Length == 0 ? null : new object[ps.Length];
				if (a != null) { a[0] = arg; for (int i = 1; i < a.Length; i++) a[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : null; }
				object r = m.Invoke(c, a);
				if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, name);
				return r;
			} catch (TargetInvocationException e) { Report(e.InnerException ?? e); } catch (Exception e) { Report(e); }
			return null;
		}
		internal static void Report(Exception e) {
			EngineHost.Exceptions.Add(e);
			Debug.Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", "Exception: " + e);
		}
		static int Order(Component c) => EngineHost.ExecutionOrder.TryGetValue(c.GetType().Name, out int o) ? o : 0;
		static List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().OrderBy(Order).ToList();
		static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy;
		static void Call(string name) { foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Live(mb)) Send(mb, name); }
		internal static void Broadcast(string name, object arg = null) { foreach (MonoBehaviour mb in Behaviours()) if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, name, arg); }

		// ---- lifecycle ----
		internal static Component AddComponent(GameObject g, Type t) {
			if (Object.Dead(g)) return null;
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("AddComponent: '" + t + "' is not a component type"); return null; }
			if (t == typeof(Transform)) return g.tr;
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 }) if (r != null && g.GetComponent(r) == null) AddComponent(g, r);
			Component c;
			try { c = (Component)Activator.CreateInstance(t, true); } catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
			c.go = g; g.comps.Add(c); c.OnAdded();
			if (!g.isAsset) { components.Add(c); if (g.activeInHierarchy) Wake(c); }
			return c;
		}
		static void Wake(Component c) {
			if (!(c is MonoBehaviour mb) || mb.awoken) return;
			if (deferDepth > 0) { if (!deferred.Contains(mb)) deferred.Add(mb); return; }
			mb.awoken = true; Send(mb, "Awake");
			if (mb.isEnabled && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, "OnEnable");
		}
		internal static void Activate(GameObject g, bool on) {
			if (on) {
				foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) { if (!mb.awoken) Wake(mb); else if (mb.isEnabled) Send(mb, "OnEnable"); }
			} else {
				foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour mb && mb.awoken && mb.isEnabled && !mb.destroyed) Send(mb, "OnDisable");
				foreach (Coroutine r in routines) if (r.owner != null && r.owner.go == g) r.done = true;
			}
			foreach (Transform t in g.tr.children.ToArray()) if (t.gameObject.active) Activate(t.gameObject, on);
		}
		// scene building: Awake/OnEnable of everything created inside run after the builder has wired the fields, as a scene load does
		internal static void Deferred(Action build) {
			deferDepth++;
			try { build(); } catch (Exception e) { Report(e); } finally { deferDepth--; }
			if (deferDepth > 0) return;
			List<MonoBehaviour> list = deferred.OrderBy(Order).ToList(); deferred.Clear();
			foreach (MonoBehaviour mb in list) if (!mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
		}
		static void StartPass() {
			for (int pass = 0; pass < 20; pass++) {
				bool any = false;
				foreach (MonoBehaviour mb in Behaviours()) if (!mb.started && mb.awoken && Live(mb)) { any = true; mb.started = true; Send(mb, "Start"); }
				if (!any) break;
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string method) {
			if (e == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (Object.Dead(mb) || mb.go == null || !mb.go.activeInHierarchy) { Debug.LogWarning("Coroutine couldn't be started because the the game object '" + mb?.name + "' is inactive!"); return new Coroutine { done = true }; }
			Coroutine c = new Coroutine { owner = mb, method = method }; c.stack.Push(e); routines.Add(c); Advance(c); return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which) { foreach (Coroutine c in routines) if (c.owner == (object)mb && which(c)) c.done = true; }
		static void Advance(Coroutine c) {
			while (!c.done) {
				if (c.stack.Count == 0) { c.done = true; break; }
				IEnumerator e = c.stack.Peek(); bool more;
				try { more = e.MoveNext(); } catch (Exception ex) { Report(ex); c.done = true; break; }
				if (c.done) break;
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				c.wait = y; c.waitFrame = frame; if (y is WaitForSeconds ws) c.waitUntil = time + ws.seconds;
				return;
			}
			// as Unity: a coroutine waiting on this one goes on at once
			foreach (Coroutine w in routines.ToArray()) if (w.wait == (object)c && !w.done && frame > w.waitFrame && !Object.Dead(w.owner) && w.owner.go.activeInHierarchy) Advance(w);
		}
		static bool Ready(Coroutine c, Phase p) {
			object y = c.wait;
			if (y is WaitForEndOfFrame) return p == Phase.EndOfFrame;
			if (y is WaitForFixedUpdate) return p == Phase.Fixed && frame > c.waitFrame;
			if (p != Phase.Update || frame <= c.waitFrame) return false;
			switch (y) {
				case WaitForSeconds _: return time >= c.waitUntil;
				case Coroutine r: return r.done;
				case WWW w: return w.isDone;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}
		static void RoutinePass(Phase p) {
			foreach (Coroutine c in routines.ToArray()) {
				if (c.done) continue;
				if (Object.Dead(c.owner) || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, p)) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}
		static void InvokePass() {
			foreach (Invocation i in invokes.ToArray()) {
				if (Object.Dead(i.target)) { invokes.Remove(i); continue; }
				if (time < i.at || !i.target.go.activeInHierarchy) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				Send(i.target, i.method);
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object o, float t) { if (!Object.Dead(o)) destroyQueue.Add(new KeyValuePair<Object, float>(o, time + t)); }
		internal static void DestroyNow(Object o) {
			if (Object.Dead(o)) return;
			if (o is GameObject g) {
				List<GameObject> tree = g.tr.SelfAndChildren().Select(t => t.gameObject).ToList();
				List<MonoBehaviour> enabled = tree.Where(x => x.activeInHierarchy).SelectMany(x => x.comps).OfType<MonoBehaviour>().Where(mb => mb.awoken && mb.isEnabled).ToList();
				foreach (MonoBehaviour mb in enabled) Send(mb, "OnDisable");
				foreach (MonoBehaviour mb in tree.SelectMany(x => x.comps).OfType<MonoBehaviour>().ToList()) if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
				if (Object.Dead(g)) return;
				g.tr.par?.children.Remove(g.tr); g.tr.par = null;
				// removed by reference: a destroyed Object equals every other destroyed one
				foreach (GameObject x in tree) { objects.RemoveAll(o => ReferenceEquals(o, x)); x.destroyed = true; foreach (Component c in x.comps) { components.RemoveAll(o => ReferenceEquals(o, c)); c.destroyed = true; } }
			} else if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
			else if (o is Component c) {
				if (c is MonoBehaviour mb && mb.awoken) { if (mb.isEnabled && c.go.activeInHierarchy) Send(mb, "OnDisable"); Send(mb, "OnDestroy"); }
				c.go?.comps.RemoveAll(o => ReferenceEquals(o, c)); components.RemoveAll(o => ReferenceEquals(o, c)); c.destroyed = true;
			} else o.destroyed = true;
		}
		static void DestroyPass() {
			if (destroyQueue.Count == 0) return;
			var due = destroyQueue.Where(p => p.Value <= time).ToList();
			destroyQueue.RemoveAll(p => p.Value <= time);
			foreach (var p in due) DestroyNow(p.Key);
		}

		// ---- scenes ----
		internal static void LoadLevel(string name, AsyncOperation op) {
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); if (op != null) op.finished = true; return; }
			pendingLevel = name; pendingOp = op;
		}
		internal static void LoadSceneNow(string name) {
			if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Level '" + name + "' couldn't be loaded: no such scene"); return; }
			foreach (GameObject g in objects.Where(x => x.tr.par == null && !x.keep).ToList()) DestroyNow(g);
			destroyQueue.RemoveAll(p => Object.Dead(p.Key));
			loadedLevel = name; levelTime = time;
			Deferred(build);
			Broadcast("OnLevelWasLoaded", sceneOrder.IndexOf(name));
		}
		internal static GameObject Find(string name) {
			if (name == null) return null;
			if (!name.Contains("/")) return objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in objects) {
				if (g.destroyed || g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.tr; bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.par; ok = t != null && t.name == parts[i]; }
				if (ok && (!rooted || t.par == null)) return g;
			}
			return null;
		}

		// ---- frame ----
		internal static void Frame() {
			frame++; deltaTime = frameStep * timeScale; time += deltaTime; unscaledTime += frameStep;
			Input.BeginFrame();
			WWW.AwaitInFlight();
			while (true) {
				string[] m; lock (messages) { if (messages.Count == 0) break; m = messages.Dequeue(); }
				GameObject g = Find(m[0]);
				if (g == null) { Debug.Log("SendMessage: object " + m[0] + " not found!"); continue; }
				bool got = false;
				foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour && FindMethod(c.GetType(), m[1]) != null) { got = true; Send(c, m[1], m[2]); }
				if (!got) Debug.Log("SendMessage " + m[1] + " has no receiver!");
			}
			StartPass();
			// Fixed steps run until fixedTime catches up with time, with no limit on how many run
			// in one frame. Unity caps this catch-up through Time.maximumDeltaTime. With timeScale
			// 10, deltaTime is 1/3 s, so about 16 FixedUpdate calls run in a single frame here.
			while (fixedTime + fixedStep <= time + 1e-5f) {
				fixedTime += fixedStep; inFixed = true;
				try { Call("FixedUpdate"); Physics.Step(fixedStep); RoutinePass(Phase.Fixed); } finally { inFixed = false; }
			}
			Call("Update");
			InvokePass();
			RoutinePass(Phase.Update);
			foreach (Component c in components.ToArray()) {
				try { if (c is Animation a && a.isEnabled && a.go.activeInHierarchy) a.Advance(deltaTime); else if (c is AudioSource s) s.Advance(deltaTime); else if (c is Animator an) an.Advance(); else if (c is ParticleEmitter pe && pe.go.activeInHierarchy) pe.Advance(deltaTime); }
				catch (Exception e) { Report(e); }
			}
			Call("LateUpdate");
			RoutinePass(Phase.EndOfFrame);
			DestroyPass();
			if (pendingLevel != null) { string l = pendingLevel; AsyncOperation op = pendingOp; pendingLevel = null; pendingOp = null; LoadSceneNow(l); if (op != null) op.finished = true; }
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent) {
			if (Object.Dead(original)) { Debug.LogError("The Object you want to instantiate is null."); return null; }
			if (original is Material mat) return new Material(mat) { name = mat.name + "(Clone)" };
			if (!(original is GameObject) && !(original is Component)) {
				Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) f.SetValue(copy, f.GetValue(original));
				copy.id = Object.NextId(); copy.destroyed = false; copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<KeyValuePair<Component, Component>>();
			GameObject Make(GameObject s, Transform p) {
				bool was = assetMode; assetMode = false;
				GameObject d; try { d = new GameObject(s.name); } finally { assetMode = was; }
				d.tag = s.tag; d.layer = s.layer; d.active = s.active; d.isStatic = s.isStatic;
				map[s] = d; map[s.tr] = d.tr;
				d.tr.lp = s.tr.lp; d.tr.lr = s.tr.lr; d.tr.ls = s.tr.ls; d.tr.par = p; p?.children.Add(d.tr);
				foreach (Component c in s.comps) {
					if (c is Transform || c.destroyed) continue;
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = d; d.comps.Add(n); map[c] = n; made.Add(new KeyValuePair<Component, Component>(c, n));
					if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
				}
				foreach (Transform ch in s.tr.children) Make(ch.gameObject, d.tr);
				return d;
			}
			GameObject root = Make(src, null);
			root.name = src.name + "(Clone)";
			var seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (var kv in made) {
				// Every instance field declared below MonoBehaviour, Behaviour or Component is
				// copied, private and unmarked ones included, apart from the collection fields
				// that Fresh keeps. Unity's Instantiate copies only serialized fields and leaves
				// the rest at the values the new object's initializers give.
				for (Type t = kv.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!Fresh(f, kv.Value)) try { f.SetValue(kv.Value, Remap(f.GetValue(kv.Key), map, seen, 0)); } catch (Exception e) { Debug.LogWarning("Instantiate: field " + t.Name + "." + f.Name + " not copied: " + e.Message); }
				kv.Value.OnCloned(kv.Key);
			}
			if (parent != null) root.tr.SetParent(parent, false);
			if (pos.HasValue) root.tr.position = pos.Value;
			if (rot.HasValue) root.tr.rotation = rot.Value;
			if (!assetMode) {
				foreach (var kv in made) components.Add(kv.Value);
				foreach (var kv in made) if (!kv.Value.destroyed && kv.Value.go.activeInHierarchy) Wake(kv.Value);
			} else foreach (Transform t in root.tr.SelfAndChildren()) { t.gameObject.isAsset = true; objects.Remove(t.gameObject); }
			return original is GameObject ? root : (Object)map[original];
		}
		// collections that Unity never serializes (dictionaries, sets, queues...) stay the copy's own, as its field initializer made them
		static bool Fresh(FieldInfo f, object copy) {
			Type t = f.FieldType;
			bool unserialized = typeof(IDictionary).IsAssignableFrom(t) || t == typeof(ArrayList) || t.IsGenericType && new[] { typeof(HashSet<>), typeof(Queue<>), typeof(Stack<>), typeof(Dictionary<,>), typeof(LinkedList<>) }.Contains(t.GetGenericTypeDefinition());
			return unserialized && f.GetValue(copy) != null;
		}
		static object Remap(object v, Dictionary<object, object> map, Dictionary<object, object> seen, int depth) {
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			if (seen.TryGetValue(v, out object s)) return s;
			if (depth > 8) return v;
			Type t = v.GetType();
			if (v is Array a) {
				Array n = (Array)a.Clone(); seen[v] = n;
				if (!t.GetElementType().IsValueType) for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map, seen, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t); seen[v] = n;
				foreach (object x in (IList)v) n.Add(Remap(x, map, seen, depth + 1));
				return n;
			}
			if (t.IsSerializable && !t.IsGenericType && t.Namespace == null && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null) {
				object n = RuntimeHelpers.GetUninitializedObject(t); seen[v] = n;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) f.SetValue(n, Remap(f.GetValue(v), map, seen, depth + 1));
				return n;
			}
			return v;
		}
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
