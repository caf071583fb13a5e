// Stand-in for the Unity engine (UnityEngine) for this project: colliders, Rigidbody, Physics raycasts against collider bounds and trigger contacts, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Vector3 barycentricCoordinate { get; set; }
		public int triangleIndex => -1;
		public Vector2 textureCoord => Vector2.zero;
		public Collider collider => m_collider;
		public Transform transform => m_collider != null ? m_collider.transform : null;
	}

	/// <summary>A collider's volume is its world-space bounds (an axis-aligned box); raycasts hit that box.</summary>
	public class Collider : Component
	{
		[SerializeField] bool m_IsTrigger;
		public bool enabled { get; set; } = true;
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		internal override void OnAddedInternal() { Physics.s_colliders.Add(this); }

		/// <summary>Box in the collider's local space.</summary>
		internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.zero);

		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBox;
				Transform t = transform;
				Vector3 c = lb.center, e = lb.extents;
				Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return b;
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			Bounds b = bounds;
			if (!b.IntersectRay(ray, out float d) || d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d);
			hitInfo = new RaycastHit { m_collider = this, distance = d, point = p, normal = FaceNormal(b, p, ray.direction) };
			return true;
		}

		static Vector3 FaceNormal(Bounds b, Vector3 p, Vector3 dir)
		{
			Vector3 min = b.min, max = b.max;
			float best = float.MaxValue; Vector3 n = -dir;
			for (int i = 0; i < 3; i++)
			{
				float dmin = Mathf.Abs(p[i] - min[i]), dmax = Mathf.Abs(p[i] - max[i]);
				if (dmin < best) { best = dmin; n = Vector3.zero; n[i] = -1f; }
				if (dmax < best) { best = dmax; n = Vector3.zero; n[i] = 1f; }
			}
			return n;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		internal override Bounds LocalBox => new Bounds(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		internal override Bounds LocalBox => new Bounds(center, Vector3.one * radius * 2f);
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override Bounds LocalBox
		{
			get
			{
				Vector3 s = Vector3.one * radius * 2f;
				s[Mathf.Clamp(direction, 0, 2)] = Mathf.Max(height, radius * 2f);
				return new Bounds(center, s);
			}
		}
	}

	/// <summary>A body the physics moves: plain state. Unity reports trigger contacts only for pairs of which one collider is on a Rigidbody (its object or a parent).</summary>
	public class Rigidbody : Component { }

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static bool queriesHitTriggers { get; set; } = true;

		/// <summary>Every hit of the ray on the enabled colliders of active objects in the layers of the mask, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.m_components)
				{
					if (!(c is Collider col) || !col.enabled || col.m_destroyed) continue;
					if (col.isTrigger && !queriesHitTriggers) continue;
					if (col.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray, maxDistance, layerMask).Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), maxDistance, layerMask);
		}

		internal static readonly List<Collider> s_colliders = new List<Collider>();
		internal static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// The fixed step's trigger contacts, as Unity's: an enabled trigger collider and another enabled collider of
		/// active objects whose world bounds overlap, on two bodies of which one is a Rigidbody, send OnTriggerEnter
		/// at the first step, OnTriggerStay at the next ones and OnTriggerExit when they part, to the scripts of
		/// both objects. A collider disabled or destroyed while touching leaves without OnTriggerExit, as in Unity.
		/// </summary>
		internal static void StepTriggers()
		{
			s_colliders.RemoveAll(c => c.m_destroyed);
			if (s_touching.Count == 0 && !s_colliders.Exists(c => c.isTrigger)) return;	// no trigger, nothing to leave: no contact
			var all = new List<(Collider c, Component body)>();
			foreach (Collider c in s_colliders)
				if (c.enabled && c.gameObject.activeInHierarchy)
				{
					Component body = null;
					for (Transform p = c.transform; p != null && body == null; p = p.m_parent) body = p.m_gameObject.GetComponent(typeof(Rigidbody));
					all.Add((c, body));
				}
			var now = new HashSet<(Collider, Collider)>();
			foreach (var (t, bt) in all)
			{
				if (!t.isTrigger) continue;
				Bounds tb = t.bounds;
				foreach (var (o, bo) in all)
				{
					if (o == t || o.isTrigger && o.GetInstanceID() < t.GetInstanceID() || bt == bo || !tb.Intersects(o.bounds)) continue;
					now.Add((t, o));
					string message = s_touching.Contains((t, o)) ? "OnTriggerStay" : "OnTriggerEnter";
					Engine.SendMessageTo(t.gameObject, message, o);
					Engine.SendMessageTo(o.gameObject, message, t);
				}
			}
			foreach (var (t, o) in s_touching)
				if (!now.Contains((t, o)) && all.Exists(a => a.c == t) && all.Exists(a => a.c == o))
				{
					Engine.SendMessageTo(t.gameObject, "OnTriggerExit", o);
					Engine.SendMessageTo(o.gameObject, "OnTriggerExit", t);
				}
			s_touching = now;
		}
	}

	/// <summary>Layer names: Unity's built-in ones plus the project's layer table.</summary>
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		static readonly string[] s_names = BuildNames();
		static string[] BuildNames()
		{
			string[] n = new string[32];
			n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
			n[10] = "BG"; n[13] = "3D"; n[14] = "Ball"; n[15] = "Stage"; n[16] = "StageBase"; n[17] = "Unit";
			n[18] = "BattleEffect"; n[19] = "2D"; n[20] = "BattleOuterWall"; n[21] = "CosmoField"; n[23] = "Front";
			n[27] = "Fade"; n[30] = "AppSystem";
			return n;
		}
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++) if (s_names[i] != null && s_names[i] == layerName) return i;
			return -1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string s in layerNames) { int l = NameToLayer(s); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}

	/// <summary>2D collider: plain state only.</summary>
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}
}
