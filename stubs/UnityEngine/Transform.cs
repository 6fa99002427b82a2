// Stand-in for Unity's Transform (UnityEngine.dll): the object hierarchy with local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public enum Space { World, Self }
	public class Transform : Component, IEnumerable {
		internal Vector3 lp, ls = Vector3.one; internal Quaternion lr = Quaternion.identity;
		internal Transform par; internal readonly List<Transform> children = new List<Transform>();
		public bool hasChanged;
		public Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
		public Quaternion localRotation { get => lr; set { lr = value.Normalized(); hasChanged = true; } }
		public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 position { get => par == null ? lp : par.TransformPoint(lp); set => localPosition = par == null ? value : par.InverseTransformPoint(value); }
		public Quaternion rotation { get => par == null ? lr : par.rotation * lr; set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale { get { Vector3 s = ls; for (Transform t = par; t != null; t = t.par) s = Vector3.Scale(s, t.ls); return s; } }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		public Transform parent { get => par; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.par != null) t = t.par; return t; } }
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		internal IEnumerable<Transform> SelfAndChildren() { yield return this; foreach (Transform c in children.ToArray()) foreach (Transform t in c.SelfAndChildren()) yield return t; }
		internal IEnumerable<Transform> AllChildren() => SelfAndChildren().Skip(1);
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == this) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool was = go != null && go.activeInHierarchy;
			par?.children.Remove(this);
			par = Dead(p) ? null : p; par?.children.Add(this);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				Vector3 ps = par == null ? Vector3.one : par.lossyScale;
				ls = new Vector3(ps.x != 0 ? ws.x / ps.x : 0, ps.y != 0 ? ws.y / ps.y : 0, ps.z != 0 ? ws.z / ps.z : 0);
			}
			if (go != null && was != go.activeInHierarchy) Engine.Activate(go, !was);
		}
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) { t = t.children.FirstOrDefault(c => c.name == part); if (t == null) return null; }
			return t;
		}
		public Vector3 TransformPoint(Vector3 p) { Vector3 v = lr * Vector3.Scale(ls, p) + lp; return par == null ? v : par.TransformPoint(v); }
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (par != null) p = par.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(ls.x != 0 ? v.x / ls.x : 0, ls.y != 0 ? v.y / ls.y : 0, ls.z != 0 ? v.z / ls.z : 0);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public void Translate(Vector3 t) => Translate(t, Space.Self);
		public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.World ? t : TransformDirection(t);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
		public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
		public void Translate(Vector3 t, Transform relativeTo) => position += relativeTo != null ? relativeTo.TransformDirection(t) : t;
		public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
		public void Rotate(Vector3 euler, Space relativeTo) { Quaternion q = Quaternion.Euler(euler); if (relativeTo == Space.Self) localRotation = lr * q; else rotation = q * rotation; }
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
		public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { if (relativeTo == Space.Self) localRotation = lr * Quaternion.AngleAxis(angle, axis); else rotation = Quaternion.AngleAxis(angle, axis) * rotation; }
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }
	}
}
