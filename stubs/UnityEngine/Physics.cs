// Stand-in for Unity's physics (UnityEngine.dll): colliders with ray casts, Rigidbody integration with drag and sliding friction, sphere contacts and collision messages. Plain math, no engine.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public struct RaycastHit {
		public Vector3 point, normal; public float distance; internal Collider col;
		public Collider collider => col;
		public Rigidbody rigidbody => col != null ? col.attachedRigidbody : null;
		public Transform transform => col != null ? col.transform : null;
	}
	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }
	public class Collision {
		internal Collider self, other; internal Vector3 rel; internal ContactPoint[] pts;
		public Collider collider => other;
		public GameObject gameObject => other?.gameObject;
		public Transform transform => other?.transform;
		public Rigidbody rigidbody => other?.attachedRigidbody;
		public ContactPoint[] contacts => pts;
	}
	// the surface of a collider: a body sliding on another collider slows by the average of their dynamic frictions (Unity's default combine) times g
	public class PhysicMaterial : Object { public float dynamicFriction; }
	public abstract class Collider : Component {
		public bool enabled = true, isTrigger;
		public PhysicMaterial sharedMaterial;
		public Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
		internal bool Usable => !destroyed && enabled && go.activeInHierarchy;
		internal abstract bool Hit(Ray ray, out float dist, out Vector3 normal);
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			if (!Usable || !Hit(ray, out float d, out Vector3 n) || d > distance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, col = this };
			return true;
		}
		public abstract Bounds bounds { get; }
		// ray against a box of the local space (center, size), scaled and turned by the transform
		internal bool HitBox(Ray ray, Vector3 c, Vector3 s, out float dist, out Vector3 normal) {
			dist = 0; normal = Vector3.zero;
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
			for (int i = 0; i < 3; i++) {
				float lo = c[i] - Mathf.Abs(s[i]) / 2, hi = c[i] + Mathf.Abs(s[i]) / 2;
				if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < lo - 1e-6f || o[i] > hi + 1e-6f) return false; continue; }
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i], sg = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; sg = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax + 1e-6f) return false;
			}
			if (tmax < 0) return false;
			// A ray that starts inside the box hits at distance 0 here, unlike Unity, whose ray
			// casts do not detect a collider that contains the ray's origin.
			dist = Math.Max(0, tmin);
			Vector3 ln = Vector3.zero; if (axis >= 0) ln[axis] = sign;
			normal = (transform.rotation * ln).normalized;
			return true;
		}
		internal Bounds BoxBounds(Vector3 c, Vector3 s) {
			Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
			for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}
	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		// Unity fits a new box to the object's mesh
		internal override void OnAdded() { Mesh m = go.GetComponent<MeshFilter>()?.sharedMesh; if (m != null && m.vertexCount > 0) { center = m.bounds.center; size = m.bounds.size; } }
		internal override bool Hit(Ray ray, out float dist, out Vector3 normal) => HitBox(ray, center, size, out dist, out normal);
		public override Bounds bounds => BoxBounds(center, size);
	}
	public class SphereCollider : Collider {
		public Vector3 center; public float radius = 0.5f;
		internal override void OnAdded() { Mesh m = go.GetComponent<MeshFilter>()?.sharedMesh; if (m != null && m.vertexCount > 0) { center = m.bounds.center; radius = Mathf.Max(m.bounds.extents.x, Mathf.Max(m.bounds.extents.y, m.bounds.extents.z)); } }
		internal Vector3 WorldCenter => transform.TransformPoint(center);
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		internal override bool Hit(Ray ray, out float dist, out Vector3 normal) {
			dist = 0; normal = Vector3.zero;
			Vector3 c = WorldCenter, oc = ray.origin - c; float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			if (disc < 0) return false;
			float sq = Mathf.Sqrt(disc), t = -b - sq; if (t < 0) t = -b + sq; if (t < 0) return false;
			// A ray starting inside the sphere hits at distance 0 here, unlike Unity, which does
			// not report a collider that contains the ray's origin.
			if (q < 0) t = 0;
			dist = t; normal = (ray.GetPoint(t) - c).normalized; return true;
		}
		public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * WorldRadius * 2);
	}
	// MeshCollider: the box of its mesh (a flat plane for the game's quads and planes); with no mesh, a unit square in the local XZ plane
	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		internal override void OnAdded() => sharedMesh = go.GetComponent<MeshFilter>()?.sharedMesh;
		void Box(out Vector3 c, out Vector3 s) { if (sharedMesh != null && sharedMesh.vertexCount > 0) { c = sharedMesh.bounds.center; s = sharedMesh.bounds.size; } else { c = Vector3.zero; s = new Vector3(1, 0, 1); } }
		internal override bool Hit(Ray ray, out float dist, out Vector3 normal) { Box(out Vector3 c, out Vector3 s); return HitBox(ray, c, s, out dist, out normal); }
		public override Bounds bounds { get { Box(out Vector3 c, out Vector3 s); return BoxBounds(c, s); } }
	}
	public class CapsuleCollider : Collider {
		public Vector3 center; public float radius = 0.5f, height = 2; public int direction = 1;
		/// <summary>
		/// The capsule is cast as a box with the capsule's outer size, the longer of height and
		/// diameter along direction, so rays near its rounded ends hit where Unity's true capsule
		/// shape would be missed.
		/// </summary>
		internal override bool Hit(Ray ray, out float dist, out Vector3 normal) { Vector3 s = Vector3.one * radius * 2; s[direction] = Math.Max(height, radius * 2); return HitBox(ray, center, s, out dist, out normal); }
		public override Bounds bounds { get { Vector3 s = Vector3.one * radius * 2; s[direction] = Math.Max(height, radius * 2); return BoxBounds(center, s); } }
	}
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool isKinematic, detectCollisions = true, freezeRotation;
		public RigidbodyInterpolation interpolation;
		public RigidbodyConstraints constraints;
		internal Vector3 force;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
		public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);
		public void AddForce(Vector3 f, ForceMode mode) {
			if (isKinematic) return;
			switch (mode) { case ForceMode.Force: force += f / mass; break; case ForceMode.Acceleration: force += f; break; case ForceMode.Impulse: velocity += f / mass; break; default: velocity += f; break; }
		}
		internal override void OnCloned(Component source) { force = Vector3.zero; }
		internal void Integrate(float dt, List<Collider> grounds) {
			if (isKinematic) { force = Vector3.zero; return; }
			// no ground here: gravity is left out, bodies keep the height they were given (the stones slide on the ice)
			velocity += force * dt; force = Vector3.zero;
			velocity *= Mathf.Clamp01(1 - drag * dt); angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			// sliding on a collider: its friction, pressed by gravity, against the whole velocity until the body stops
			float slow = SlidingFriction(grounds) * Physics.gravity.magnitude * dt, speed = velocity.magnitude;
			if (slow > 0) velocity = speed > slow ? velocity * (1 - slow / speed) : Vector3.zero;
			if (freezeRotation || (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation) angularVelocity = Vector3.zero;
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}
		// the friction of the body's sphere touching a collider that no body holds (the ice), both with a material
		float SlidingFriction(List<Collider> grounds) {
			SphereCollider s = GetComponent<SphereCollider>();
			if (s == null || !s.Usable || s.isTrigger || s.sharedMaterial == null) return 0;
			Vector3 c = s.WorldCenter;
			foreach (Collider g in grounds) {
				Bounds b = g.bounds;
				if (Vector3.Distance(c, Vector3.Max(b.min, Vector3.Min(b.max, c))) <= s.WorldRadius) return (s.sharedMaterial.dynamicFriction + g.sharedMaterial.dynamicFriction) / 2;
			}
			return 0;
		}
	}
	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
		static readonly HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
		internal static void Reset() => touching.Clear();
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit(); bool got = false;
			foreach (RaycastHit h in RaycastAll(ray, distance, layerMask)) if (!got || h.distance < hitInfo.distance) { hitInfo = h; got = true; }
			return got;
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out RaycastHit h, distance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out RaycastHit h, distance, layerMask);
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			var list = new List<RaycastHit>();
			foreach (Collider c in Engine.components.OfType<Collider>().ToList())
				if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Raycast(ray, out RaycastHit h, distance)) list.Add(h);
			return list.OrderBy(h => h.distance).ToArray();
		}
		static void Message(Component target, string name, Collision c) { foreach (Component m in target.gameObject.comps.ToArray()) if (m is MonoBehaviour mb && mb.awoken && !mb.destroyed) Engine.Send(mb, name, c); }
		/// <summary>
		/// Contacts are found here only between sphere colliders on non-kinematic bodies that
		/// detect collisions; boxes, meshes, capsules and spheres without a body give no contacts,
		/// and triggers get no trigger messages, unlike Unity, which collides every collider shape.
		/// </summary>
		internal static void Step(float dt) {
			List<Rigidbody> bodies = Engine.components.OfType<Rigidbody>().Where(r => !r.destroyed && r.gameObject.activeInHierarchy).ToList();
			List<Collider> grounds = Engine.components.OfType<Collider>().Where(c => c.sharedMaterial != null && c.Usable && !c.isTrigger && c.attachedRigidbody == null).ToList();
			foreach (Rigidbody r in bodies) r.Integrate(dt, grounds);
			var spheres = bodies.Where(r => !r.isKinematic && r.detectCollisions).Select(r => r.GetComponent<SphereCollider>()).Where(s => s != null && s.Usable && !s.isTrigger).ToList();
			var now = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < spheres.Count; i++) for (int j = i + 1; j < spheres.Count; j++) {
				SphereCollider a = spheres[i], b = spheres[j];
				var key = a.id < b.id ? (a, b) : (b, a);
				Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
				Vector3 pa = a.WorldCenter, pb = b.WorldCenter, d = pb - pa; float dist = d.magnitude, rsum = a.WorldRadius + b.WorldRadius;
				if (dist >= rsum + (touching.Contains(key) ? 0.01f : 0)) continue;
				Vector3 n = dist > 1e-6f ? d / dist : Vector3.right;
				Vector3 rel = ra.velocity - rb.velocity; float vn = Vector3.Dot(rel, n);
				// The bounce is fully elastic here and ignores any material, unlike Unity, whose
				// default bounciness of 0 does not send the approaching speed back.
				if (vn > 0) { float j2 = 2 * vn / (1 / ra.mass + 1 / rb.mass); ra.velocity -= n * (j2 / ra.mass); rb.velocity += n * (j2 / rb.mass); }
				float over = Mathf.Max(0, rsum - dist), wa = (1 / ra.mass) / (1 / ra.mass + 1 / rb.mass);
				ra.transform.position -= n * over * wa; rb.transform.position += n * over * (1 - wa);
				now.Add(key);
				Vector3 cp = pa + n * a.WorldRadius;
				string msg = touching.Contains(key) ? "OnCollisionStay" : "OnCollisionEnter";
				Message(a, msg, new Collision { self = a, other = b, rel = rel, pts = new[] { new ContactPoint { point = cp, normal = -n, thisCollider = a, otherCollider = b } } });
				Message(b, msg, new Collision { self = b, other = a, rel = -rel, pts = new[] { new ContactPoint { point = cp, normal = n, thisCollider = b, otherCollider = a } } });
			}
			foreach (var key in touching) if (!now.Contains(key)) {
				SphereCollider a = key.Item1, b = key.Item2;
				if (!a.destroyed && !b.destroyed) { Vector3 rel = (a.attachedRigidbody?.velocity ?? Vector3.zero) - (b.attachedRigidbody?.velocity ?? Vector3.zero); Message(a, "OnCollisionExit", new Collision { self = a, other = b, rel = rel, pts = new ContactPoint[0] }); Message(b, "OnCollisionExit", new Collision { self = b, other = a, rel = -rel, pts = new ContactPoint[0] }); }
			}
			touching.Clear(); touching.UnionWith(now);
		}
	}
}
