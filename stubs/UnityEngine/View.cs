// Stand-in for the Unity engine (UnityEngine) for this project: View, the plain form of a saved scene or prefab (outside Unity's API: host/ registers its views table, EngineLoop.RegisterScene/RegisterPrefab).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// What a scene or prefab holds that the code needs: the components of its root, named children (a slash
	/// path, made as needed) with theirs, and serialized fields set to a child, to a prefab of the table, to a
	/// plain value or left empty. Built as a saved one is loaded: each serialized reference the view does
	/// not set gets a blank child of its type (an array two of them), three levels deep.
	/// </summary>
	public sealed class View
	{
		const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int DEPTH = 3;

		readonly Type[] m_components;
		readonly List<(string path, Type[] components, bool active)> m_children = new List<(string, Type[], bool)>();
		readonly List<(string field, object value, int kind)> m_refs = new List<(string, object, int)>();
		readonly List<(string path, string[] clips)> m_clips = new List<(string, string[])>();
		readonly List<(string path, int layer)> m_layers = new List<(string, int)>();
		readonly List<(string path, Animator.ClipEvent e)> m_events = new List<(string, Animator.ClipEvent)>();
		static readonly Dictionary<Type, View> s_containers = new Dictionary<Type, View>();

		public View(params Type[] components) { m_components = components; }

		/// <summary>The root's component class (a scene's root class).</summary>
		public Type RootType => m_components.Length > 0 ? m_components[0] : null;

		/// <summary>A child at the slash path with those components (a type named twice: two of it).</summary>
		public View Child(string path, params Type[] components) { m_children.Add((path, components, true)); return this; }

		/// <summary>An inactive child at the slash path with those components.</summary>
		public View Hidden(string path, params Type[] components) { m_children.Add((path, components, false)); return this; }

		/// <summary>The object at the path plays these (blank) animation clips by name.</summary>
		public View Clips(string path, params string[] clips) { m_clips.Add((path, clips)); return this; }

		/// <summary>The object at the path is in that layer (raycasts pick their objects by layer).</summary>
		public View Layer(string path, int layer) { m_layers.Add((path, layer)); return this; }

		/// <summary>
		/// The Animator at the path plays a state whose clip carries an event: the method is called once the state has
		/// played that many frames (30 a second), if then the int parameter of <paramref name="when"/> ("Name=value")
		/// has that value; the state's time holds while the bool parameter <paramref name="loop"/> is true.
		/// </summary>
		public View ClipEvent(string path, string state, int frames, string method, string when = null, string loop = null)
		{
			string[] w = when?.Split('=');
			m_events.Add((path, new Animator.ClipEvent { state = state, frames = frames, method = method, param = w?[0], value = w == null ? 0 : int.Parse(w[1]), loop = loop }));
			return this;
		}

		// A field is named "path:field.member": the field of the first component of the object at the slash path
		// ("" or no path: the root) that has it, then members of what it holds ("m_Adapter.m_Prefab").

		/// <summary>The serialized field set to the object at the path (its component of the field's type); an array field to those at the paths.</summary>
		public View Ref(string field, params string[] paths) { m_refs.Add((field, paths, 0)); return this; }

		/// <summary>The serialized field set to the prefab of that name in the table.</summary>
		public View Asset(string field, string prefab) { m_refs.Add((field, prefab, 1)); return this; }

		/// <summary>The serialized field left empty (no blank is made for it).</summary>
		public View None(string field) { m_refs.Add((field, null, 2)); return this; }

		/// <summary>The serialized field set to a plain value (a name, a number, a flag).</summary>
		public View Value(string field, object value) { m_refs.Add((field, value, 3)); return this; }

		/// <summary>A blank component of that type stands in a parent with the root components and values of that view (a list adapter in its scroll view).</summary>
		public static void Container(Type type, View parent) { s_containers[type] = parent; }

		internal static void ClearContainers() { s_containers.Clear(); }

		/// <summary>Builds the view outside the scene (no message is sent until it is put in the scene or copied).</summary>
		internal GameObject Build(string name)
		{
			var go = new GameObject(name, false);
			foreach (Type t in m_components) if (go.GetComponent(t) == null) go.AddComponent(t);
			foreach (var c in m_children) Child(go.transform, c.path, c.components).gameObject.SetActive(c.active);
			foreach (var c in m_clips)
			{
				Animation a = Child(go.transform, c.path, typeof(Animation)).GetComponent<Animation>();
				foreach (string clip in c.clips) a.AddClip((AnimationClip)Resources.Placeholder(typeof(AnimationClip), clip), clip);
			}
			foreach (var l in m_layers) Child(go.transform, l.path).gameObject.layer = l.layer;
			foreach (var e in m_events) Child(go.transform, e.path, typeof(Animator)).GetComponent<Animator>().m_events.Add(e.e);
			var empty = new HashSet<(object, string)>();
			var later = new List<(string, object, int)>();
			foreach (var r in m_refs) if (!Apply(go, r.field, r.value, r.kind, empty)) later.Add(r);
			foreach (Component c in go.GetComponentsInChildren<Component>(true))
				if (!(c is Transform)) Fill(c, c.transform, DEPTH, empty);
			foreach (var r in later)
				if (!Apply(go, r.Item1, r.Item2, r.Item3, empty)) Debug.LogError("View " + name + ": no field " + r.Item1);
			return go;
		}

		static Transform Child(Transform parent, string path, params Type[] components)
		{
			Transform t = parent;
			if (!string.IsNullOrEmpty(path))
			{
				foreach (string part in path.Split('/'))
				{
					Transform c = t.Find(part);
					if (c == null) (c = new GameObject(part, false).transform).AttachTo(t);
					t = c;
				}
			}
			foreach (Type type in components) if (t.gameObject.GetComponents(type).Length < Array.FindAll(components, c => c == type).Length) t.gameObject.AddComponent(type);
			return t;
		}

		/// <summary>Sets the field; false when it cannot be reached yet (a member of a blank made later).</summary>
		static bool Apply(GameObject root, string field, object value, int kind, HashSet<(object, string)> empty)
		{
			int colon = field.IndexOf(':');
			GameObject at = colon < 0 ? root : Child(root.transform, field.Substring(0, colon)).gameObject;
			string[] parts = field.Substring(colon + 1).Split('.');
			object owner = null;
			FieldInfo f = null;
			foreach (Component c in at.GetComponents<Component>())
				if ((f = Field(c.GetType(), parts[0])) != null) { owner = c; break; }
			for (int i = 1; i < parts.Length && owner != null; i++)
			{
				owner = f.GetValue(owner) as Component;
				f = owner == null ? null : Field(owner.GetType(), parts[i]);
			}
			if (owner == null || f == null) return false;
			object v = kind == 3 && value is Array copy ? copy.Clone() : value;	// each build its own copy, as each load of a saved one
			if (kind == 2) empty.Add((owner, f.Name));
			else if (kind == 1) v = As(Resources.Load((string)value, typeof(GameObject)), f.FieldType);
			else if (kind == 0 && f.FieldType.IsArray)
			{
				var paths = (string[])value;
				var a = Array.CreateInstance(f.FieldType.GetElementType(), paths.Length);
				for (int i = 0; i < paths.Length; i++) a.SetValue(As(Child(root.transform, paths[i]).gameObject, a.GetType().GetElementType()), i);
				v = a;
			}
			else if (kind == 0) v = As(Child(root.transform, ((string[])value)[0]).gameObject, f.FieldType);
			f.SetValue(owner, v);
			return true;
		}

		/// <summary>The object as a value of that type: itself, its transform or its component of the type.</summary>
		static object As(Object o, Type type)
		{
			if (!(o is GameObject go) || type == typeof(GameObject) || type == typeof(Object)) return o;
			return type == typeof(Transform) ? go.transform : go.GetComponent(type);
		}

		static FieldInfo Field(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, ANY);
				if (f != null) return f;
			}
			return null;
		}

		/// <summary>Each unset serialized reference of the object (its bases and [Serializable] members too) gets a blank child.</summary>
		static void Fill(object o, Transform parent, int depth, HashSet<(object, string)> empty)
		{
			for (Type t = o.GetType(); depth > 0 && t != null && t != typeof(MonoBehaviour) && t.Namespace != "UnityEngine" && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(ANY))
				{
					Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft;
					if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true) || empty.Contains((o, f.Name))) continue;
					object v = f.GetValue(o);
					if (!(et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract))
					{
						if (v == null || v is IEnumerable || !ft.IsDefined(typeof(SerializableAttribute), false) || ft.IsPrimitive || ft.IsEnum) continue;
						Fill(v, parent, depth - 1, empty);
						if (ft.IsValueType) f.SetValue(o, v);
					}
					else if (ft.IsArray)
					{
						var a = (Array)v;
						if (a == null || a.Length == 0) a = Array.CreateInstance(et, 2);
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) as Object == null) a.SetValue(Blank(et, parent, f.Name + i, depth, empty), i);
						f.SetValue(o, a);
					}
					else if (v as Object == null)
					{
						f.SetValue(o, Blank(ft, parent, f.Name, depth, empty));
					}
				}
			}
		}

		/// <summary>A blank child named after the field with a component of that type (an Animation for a GameObject).</summary>
		static object Blank(Type type, Transform parent, string name, int depth, HashSet<(object, string)> empty)
		{
			if (s_containers.TryGetValue(type, out View around))
			{
				parent = Child(parent, name + "View", around.m_components);
				foreach (var r in around.m_refs) Apply(parent.gameObject, r.field, r.value, r.kind, empty);
			}
			Transform t = Child(parent, name);
			Component c = type == typeof(Transform) ? t : t.gameObject.AddComponent(type == typeof(GameObject) ? typeof(Animation) : type);
			if (c != null && !s_containers.ContainsKey(type)) Fill(c, t, depth - 1, empty);
			return type == typeof(GameObject) ? t.gameObject : c;
		}
	}
}
