// Stand-in for the Unity engine (UnityEngine) for this project: Transform (hierarchy and parent-child position/rotation/scale maths).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		/// <summary>
		/// Unlike Unity, this flag is set only by changes made through this transform's own
		/// setters. Moving, rotating or scaling an ancestor does not set it on the children,
		/// although their world values change.
		/// </summary>
		public bool hasChanged { get; set; }

		// ---- hierarchy ----
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			for (Transform t = p; t != null; t = t.m_parent)
				if (t == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor (" + name + ")"); return; }
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			AttachTo(p);
			if (worldPositionStays) { position = wp; rotation = wr; SetLossyScale(ws); }
			hasChanged = true;
			Engine.RefreshActivation(gameObject);
		}
		internal void AttachTo(Transform p)
		{
			if (m_parent != null)
			{
				bool wasInScene = gameObject.InScene;
				m_parent.m_children.Remove(this);
				gameObject.m_inScene = wasInScene;
			}
			m_parent = p;
			if (p != null) p.m_children.Add(this);
		}
		internal void SetLossyScale(Vector3 ws)
		{
			Vector3 ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
			m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount => m_children.Count;
		public Transform GetChild(int index) { return m_children[index]; }
		public int GetSiblingIndex() { return m_parent != null ? m_parent.m_children.IndexOf(this) : Engine.RootIndex(this); }
		/// <summary>
		/// Unlike Unity, which also reorders root objects in the scene, a transform with no parent
		/// is left where it is here. The same holds for SetAsFirstSibling and SetAsLastSibling.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			List<Transform> list = m_parent.m_children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { if (m_parent != null) SetSiblingIndex(m_parent.m_children.Count); }
		public void DetachChildren()
		{
			foreach (Transform c in m_children.ToArray()) c.SetParent(null, true);
		}
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent) if (t == parent) return true;
			return false;
		}
		/// <summary>A child by name, or by path "a/b"; inactive children included.</summary>
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				if (part == "..") { cur = cur.m_parent; if (cur == null) return null; continue; }
				Transform next = null;
				foreach (Transform c in cur.m_children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string n) { return Find(n); }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		// ---- local values ----
		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = Quaternion.Normalize(value); hasChanged = true; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		// ---- world values ----
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return m_parent == null ? m : m_parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		// ---- conversions ----
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 lp = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? lp : m_parent.TransformPoint(lp);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_localRotation) * (q - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

		// ---- movement ----
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
		}
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion e = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_localRotation * e;
			else rotation = e * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
