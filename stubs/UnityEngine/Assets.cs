// Stand-in for Unity's assets (UnityEngine.dll): Material, Shader, Texture2D, Mesh, Font, TextAsset, AudioClip and Resources.Load. No rendering: they hold their data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// Never null here: any name gives a new Shader of that name, whereas Unity's Shader.Find
		/// returns null for a shader it does not have.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}
	public class Material : Object {
		public Shader shader;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
		public Material(string contents) { shader = new Shader { name = contents }; }
		T Get<T>(string n, T d) => props.TryGetValue(n, out object v) && v is T t ? t : d;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetColor(string n, Color c) => props[n] = c;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetFloat(string n, float f) => props[n] = f;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Vector2 GetTextureOffset(string n) => Get(n + "#offset", Vector2.zero);
		public void SetTextureOffset(string n, Vector2 o) => props[n + "#offset"] = o;
	}
	public class Texture : Object {
		internal int w = 64, h = 64;
		public virtual int width { get => w; set => w = value; }
		public virtual int height { get => h; set => h = value; }
		public TextureWrapMode wrapMode;
	}
	public class Texture2D : Texture {
		public TextureFormat format;
		byte[] data; Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap argument is ignored, and no mip levels are kept.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; this.format = format; }
		Color[] Pixels => pixels ?? (pixels = new Color[Math.Max(0, w * h)]);
		/// <summary>
		/// Only the size is read, from the PNG header (width at byte 16, height at byte 20) or from
		/// the first JPEG frame marker. No pixels are decoded and the pixel buffer is left blank,
		/// whereas Unity's LoadImage fills the texture with the decoded image.
		/// </summary>
		public bool LoadImage(byte[] bytes) {
			if (bytes == null || bytes.Length == 0) return false;
			data = bytes; pixels = null;
			if (bytes.Length > 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G') { w = BE(bytes, 16); h = BE(bytes, 20); return true; }
			if (bytes.Length > 4 && bytes[0] == 0xFF && bytes[1] == 0xD8) {
				for (int i = 2; i + 9 < bytes.Length;) {
					if (bytes[i] != 0xFF) { i++; continue; }
					byte m = bytes[i + 1]; int len = bytes[i + 2] << 8 | bytes[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = bytes[i + 5] << 8 | bytes[i + 6]; w = bytes[i + 7] << 8 | bytes[i + 8]; return true; }
					i += 2 + len;
				}
				return true;
			}
			// Unity: not an image -> an 8x8 "?" texture, false
			w = h = 8; return false;
		}
		static int BE(byte[] b, int o) => b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3];
		/// <summary>
		/// The rows come from the blank pixel buffer, so a loaded picture does not come out, unlike
		/// Unity, which encodes the texture's own pixels.
		/// </summary>
		public byte[] EncodeToPNG() {
			// uncompressed (stored) zlib of the RGBA rows
			Color[] px = Pixels; var raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--) { raw.WriteByte(0); for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); } }
			byte[] r = raw.ToArray(); var z = new MemoryStream(); z.WriteByte(0x78); z.WriteByte(0x01);
			for (int o = 0; o < r.Length || o == 0; o += 65535) { int n = Math.Min(65535, r.Length - o); z.WriteByte((byte)(o + n >= r.Length ? 1 : 0)); z.WriteByte((byte)n); z.WriteByte((byte)(n >> 8)); z.WriteByte((byte)~n); z.WriteByte((byte)(~n >> 8)); z.Write(r, o, n); if (n == 0) break; }
			uint a = 1, b = 0; foreach (byte x in r) { a = (a + x) % 65521; b = (b + a) % 65521; }
			WBE(z, (int)(b << 16 | a));
			var png = new MemoryStream(); png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new MemoryStream(); WBE(ihdr, w); WBE(ihdr, h); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray()); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void WBE(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static void Chunk(Stream s, string type, byte[] d) {
			WBE(s, d.Length); byte[] t = Encoding.ASCII.GetBytes(type); s.Write(t, 0, 4); s.Write(d, 0, d.Length);
			uint crc = 0xFFFFFFFF; foreach (byte x in t.Concat(d)) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			WBE(s, (int)~crc);
		}
	}
	public class Mesh : Object {
		Vector3[] verts = new Vector3[0]; Vector2[] uvs = new Vector2[0]; int[] tris = new int[0];
		public Bounds bounds;
		// arrays are copies both ways, as Unity's
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
		public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])(value ?? new int[0]).Clone(); }
		public int vertexCount => verts.Length;
		internal Mesh Copy() => new Mesh { name = name, verts = verts, uvs = uvs, tris = tris, bounds = bounds };
		public void Clear() { verts = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0]; bounds = new Bounds(); }
		public void RecalculateBounds() { if (verts.Length == 0) { bounds = new Bounds(); return; } Bounds b = new Bounds(verts[0], Vector3.zero); foreach (Vector3 v in verts) b.Encapsulate(v); bounds = b; }
		internal static Mesh Box(string name, Vector3 size) { Vector3 h = size * 0.5f; var v = new List<Vector3>(); for (int i = 0; i < 8; i++) v.Add(new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)); return new Mesh { name = name, vertices = v.Distinct().ToArray() }; }
	}
	public class Font : Object {
		public Material material;
		public Font() { material = new Material(Shader.Find("GUI/Text Shader")) { mainTexture = new Texture2D(256, 256) }; }
		public Font(string name) : this() { this.name = name; }
	}
	public class TextAsset : Object {
		internal byte[] data = new byte[0];
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
		public override string ToString() => text;
	}
	public class AudioClip : Object {
		/// <summary>
		/// Every clip here lasts one second, not the length of its sound as in Unity.
		/// </summary>
		internal float len = 1;
		public float length => len;
	}
	public static class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		internal static void Reset() => loaded.Clear();
		static string Key(string path) => path.Replace('\\', '/').Trim('/');
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null) return null;
			string key = Key(path); Type type = systemTypeInstance ?? typeof(Object);
			if (loaded.TryGetValue(type.Name + ":" + key, out Object o) && o) return o;
			// Where Unity gives null for a missing asset, Find often makes a blank one of the
			// asked type, such as a placeholder material, a 64x64 texture or an empty mesh.
			o = Find(key, type);
			if (o != null && !(o is GameObject)) loaded[type.Name + ":" + key] = o;
			return o;
		}
		static Object Find(string key, Type type) {
			string name = key.Contains("/") ? key.Substring(key.LastIndexOf('/') + 1) : key;
			if (type.IsAssignableFrom(typeof(GameObject)) && EngineHost.prefabs.TryGetValue(key, out Func<GameObject> build)) {
				if (EngineHost.prefabCache.TryGetValue(key, out GameObject g) && g) return g;
				bool was = Engine.assetMode; Engine.assetMode = true;
				try { g = build(); } catch (Exception e) { Engine.Report(e); return null; } finally { Engine.assetMode = was; }
				if (g == null) return null;
				foreach (Transform t in g.transform.SelfAndChildren()) { t.gameObject.isAsset = true; Engine.objects.Remove(t.gameObject); }
				EngineHost.prefabCache[key] = g; return g;
			}
			if (EngineHost.textureSizes.TryGetValue(key, out int[] size) && type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(size[0], size[1]) { name = name };
			string file = FindFile(key);
			if (file != null && (type.IsAssignableFrom(typeof(TextAsset)))) return new TextAsset { name = name, data = File.ReadAllBytes(file) };
			if (type == typeof(Texture2D) || type == typeof(Texture)) { Texture2D t = new Texture2D(64, 64) { name = name }; if (file != null) t.LoadImage(File.ReadAllBytes(file)); return t; }
			if (type == typeof(GameObject) || type == typeof(TextAsset)) return null;
			if (type == typeof(Material)) return Placeholder(name, key);
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Font)) return new Font(name);
			if (type == typeof(Mesh)) return new Mesh { name = name };
			if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
			if (type == typeof(Shader)) return Shader.Find(name);
			if (type != typeof(Object) && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null) { Object o = (Object)Activator.CreateInstance(type); o.name = name; return o; }
			if (type != typeof(Object)) return null;
			// a guess by the path, as the asset the editor held there
			string k = key.ToLowerInvariant();
			if (k.Contains("prefab")) return null;
			if (k.Contains("sound") || k.Contains("audio") || k.Contains("music") || k.Contains("sfx")) return new AudioClip { name = name };
			if (k.Contains("font")) return new Font(name);
			if (k.Contains("texture") || k.Contains("image") || k.Contains("icon") || k.Contains("sprite")) return new Texture2D(64, 64) { name = name };
			return Placeholder(name, key);
		}
		static Material Placeholder(string name, string key) => new Material(Shader.Find("Diffuse")) { name = name, mainTexture = new Texture2D(64, 64) { name = name } };
		static string FindFile(string key) {
			if (string.IsNullOrEmpty(EngineHost.ResourcesPath)) return null;
			string full = Path.Combine(EngineHost.ResourcesPath, key), dir = Path.GetDirectoryName(full), n = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			if (File.Exists(full)) return full;
			return Directory.GetFiles(dir, n + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == n && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
		}
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static Object[] LoadAll(string path, Type type) {
			string key = Key(path);
			var list = EngineHost.prefabs.Keys.Where(k => k.StartsWith(key + "/") && !k.Substring(key.Length + 1).Contains("/")).Select(k => Load(k, type)).Where(o => o != null).ToList();
			string dir = string.IsNullOrEmpty(EngineHost.ResourcesPath) ? null : Path.Combine(EngineHost.ResourcesPath, key);
			if (dir != null && Directory.Exists(dir)) list.AddRange(Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).Select(f => Load(key + "/" + Path.GetFileNameWithoutExtension(f), type)).Where(o => o != null));
			return list.ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
		/// <summary>
		/// Frees nothing and returns an operation that has already finished, whereas Unity unloads
		/// the assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { finished = true };
	}
}
