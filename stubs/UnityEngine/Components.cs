// Stand-in for Unity's components without physics (UnityEngine.dll): Camera, renderers, MeshFilter, TextMesh, GUITexture/GUIText, Light, ParticleEmitter/ParticleAnimator, AudioSource/AudioListener.
using System;
using System.Linq;
namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, depth;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		float? fixedAspect;
		public float aspect { get => fixedAspect ?? (pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1); set => fixedAspect = value; }
		public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		static bool Usable(Camera c) => !c.destroyed && c.isEnabled && c.go.activeInHierarchy;
		public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => Usable(c) && c.go.CompareTag("MainCamera"));
		/// <summary>
		/// Unity's Camera.current is the camera rendering right now and is null outside rendering;
		/// here it is always Camera.main.
		/// </summary>
		public static Camera current => main;
		public static Camera[] allCameras => Engine.components.OfType<Camera>().Where(Usable).ToArray();
		float Tan => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic) return new Vector3(0.5f + l.x / (2 * orthographicSize * aspect), 0.5f + l.y / (2 * orthographicSize), l.z);
			float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3(0.5f + l.x / (z * Tan * aspect) * 0.5f, 0.5f + l.y / (z * Tan) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float nx = (v.x - 0.5f) * 2, ny = (v.y - 0.5f) * 2;
			Vector3 l = orthographic ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, v.z) : new Vector3(nx * Tan * aspect * v.z, ny * Tan * v.z, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Ray ViewportPointToRay(Vector3 v) {
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
	}
	public class Renderer : Component {
		public bool enabled = true, castShadows = true, receiveShadows = true;
		internal Material[] mats = new Material[0]; internal bool instanced;
		public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; else mats = (Material[])mats.Clone(); mats[0] = value; } }
		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])(value ?? new Material[0]).Clone(); }
		// Unity: the first read of material makes the renderer's own copy
		public Material material {
			get { if (!instanced) { if (mats.Length == 0) mats = new Material[1]; mats = mats.Select(m => m != null ? new Material(m) { name = m.name + " (Instance)" } : new Material(Shader.Find("Diffuse"))).ToArray(); instanced = true; } return mats[0]; }
			set { sharedMaterial = value; instanced = true; }
		}
		public Material[] materials { get { Material m = material; return (Material[])mats.Clone(); } set { sharedMaterials = value; instanced = true; } }
		/// <summary>
		/// Only enabled and active are checked, whereas Unity's isVisible means some camera sees
		/// the renderer.
		/// </summary>
		public bool isVisible => enabled && go.activeInHierarchy;
		internal override void OnCloned(Component source) { instanced = false; }
		public Bounds bounds {
			get {
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = (this as SkinnedMeshRenderer)?.sharedMesh ?? f?.sharedMesh;
				TextMesh t = GetComponent<TextMesh>();
				if (t == null && (m == null || m.vertexCount == 0)) { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))); }
				Bounds mb = t != null ? t.LocalBounds() : m.bounds, b = new Bounds(transform.TransformPoint(mb.min), Vector3.zero);
				for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? mb.min.x : mb.max.x, (i & 2) == 0 ? mb.min.y : mb.max.y, (i & 4) == 0 ? mb.min.z : mb.max.z)));
				return b;
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer {
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
		public bool updateWhenOffscreen;
	}
	public class MeshFilter : Component {
		Mesh shared; bool own;
		public Mesh sharedMesh { get => shared; set { shared = value; own = false; } }
		// Unity: the first read of mesh makes the filter's own copy (or a new empty mesh)
		public Mesh mesh { get { if (!own) { shared = shared != null ? shared.Copy() : new Mesh(); own = true; } return shared; } set { shared = value; own = true; } }
		internal override void OnCloned(Component source) { own = false; }
	}
	public class TextMesh : Component {
		public string text = "";
		public Font font;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public float characterSize = 1, lineSpacing = 1;
		public int fontSize;
		public FontStyle fontStyle;
		public Color color = Color.white;
		// the box of the text in local space: a line is fontSize/10 units high at characterSize 1 (fontSize 0: the font's, taken as 32), a glyph half as wide
		internal Bounds LocalBounds() {
			string[] lines = (text ?? "").Split('\n');
			float lh = characterSize * (fontSize > 0 ? fontSize : 32) / 10f, w = lines.Max(l => l.Length) * lh * 0.5f, h = w > 0 ? lh * (1 + (lines.Length - 1) * lineSpacing) : 0;
			int a = (int)anchor;
			return new Bounds(new Vector3((1 - a % 3) * w / 2, (a / 3 - 1) * h / 2, 0), new Vector3(w, h, 0));
		}
	}
	public class GUIElement : Behaviour {
		/// <summary>
		/// Gives an empty rect unless overridden, so GUIText always reports one, unlike Unity,
		/// which gives the element's rect on screen.
		/// </summary>
		public virtual Rect GetScreenRect() => new Rect();
	}
	public class GUITexture : GUIElement {
		public Texture texture;
		public Color color = Color.gray;
		public Rect pixelInset;
		public override Rect GetScreenRect() { Vector3 p = transform.position; Vector3 s = transform.localScale; return new Rect(p.x * Screen.width + pixelInset.x - s.x * Screen.width / 2, p.y * Screen.height + pixelInset.y - s.y * Screen.height / 2, pixelInset.width + s.x * Screen.width, pixelInset.height + s.y * Screen.height); }
	}
	public class GUIText : GUIElement {
		public string text = "";
		public Font font;
		public Material material;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public int fontSize;
		public FontStyle fontStyle;
		public Color color = Color.white;
	}
	public enum LightType { Spot, Directional, Point, Area }
	public class Light : Behaviour {
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1;
	}
	// legacy particles: each lives minEnergy..maxEnergy seconds; emitted as a stream (per second) or, oneShot (the emitter's inspector
	// setting), all at once; the particles' own random numbers, not UnityEngine.Random's
	public class ParticleEmitter : Component {
		public bool emit = true, enabled = true, oneShot;
		public Vector3 localVelocity, rndVelocity;
		public float minEnergy = 3, maxEnergy = 3, minEmission = 50, maxEmission = 50;
		readonly System.Collections.Generic.List<float> deaths = new System.Collections.Generic.List<float>();
		readonly System.Random rnd = new System.Random(1);
		float stream; internal bool emitted;
		float Range(float a, float b) => a + (b - a) * (float)rnd.NextDouble();
		public void Emit() => Emit((int)Range(minEmission, maxEmission));
		public void Emit(int count) { for (int i = 0; i < count; i++) deaths.Add(Engine.time + Range(minEnergy, maxEnergy)); emitted |= count > 0; }
		internal void Advance(float dt) {
			deaths.RemoveAll(t => t <= Engine.time);
			ParticleAnimator animator = GetComponent<ParticleAnimator>();
			if (animator != null && animator.autodestruct && emitted && deaths.Count == 0) { Object.Destroy(gameObject); return; }
			if (!emit || !enabled) return;
			if (oneShot) { if (deaths.Count == 0) Emit(); return; }
			stream += Range(minEmission, maxEmission) * dt;
			Emit((int)stream); stream -= (int)stream;
		}
	}
	// autodestruct: the object goes when its emitter's particles are all gone
	public class ParticleAnimator : Component { public bool autodestruct; public Vector3 force; }
	public class AudioListener : Behaviour {
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true;
		public int priority = 128;
		internal bool playing, paused, woke; internal float t, delay;
		public float time { get => t; set => t = value; }
		public bool isPlaying => playing && !paused && (loop || clip == null || t < clip.length);
		public void Play() { playing = clip != null; paused = false; t = 0; delay = 0; if (clip != null) EngineHost.PlayedSounds.Add(clip.name); }
		public void Play(ulong delaySamples) { Play(); delay = delaySamples / 44100f; }
		public void Stop() { playing = false; paused = false; t = 0; }
		public void Pause() => paused = true;
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
		/// <summary>
		/// Only the clip's name is recorded. volumeScale is ignored and no playback is tracked,
		/// whereas Unity plays the clip once at that scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) EngineHost.PlayedSounds.Add(c.name); }
		internal override void OnCloned(Component source) { playing = paused = woke = false; t = 0; }
		internal void Advance(float dt) {
			if (!isEnabled || !go.activeInHierarchy) return;
			if (!woke) { woke = true; if (playOnAwake && clip != null && !playing) Play(); }
			if (!playing || paused || clip == null) return;
			if (delay > 0) { delay -= dt; return; }
			t += dt * Mathf.Abs(pitch);
			if (t >= clip.length) { if (loop) t = clip.length > 0 ? t % clip.length : 0; else playing = false; }
		}
	}
}
