// Stand-in for the Unity engine (UnityEngine) for this project: GameObject (active state, components, Find, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		/// <summary>activeInHierarchy as last told to the scripts (Awake/OnEnable/OnDisable sent for it).</summary>
		internal bool m_activeCached;
		/// <summary>Part of the running scene (false for prefab assets and copies being built).</summary>
		internal bool m_inScene;
		internal bool m_destroying;
		internal bool m_dontDestroyOnLoad;
		string m_goName;

		public int layer { get; set; }
		string m_tag = "Untagged";
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object", true) { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool inScene)
		{
			m_goName = name ?? "";
			m_inScene = inScene;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			m_activeCached = inScene;
			Engine.s_objects.Add(this);
		}

		internal override string GetNameInternal() { return m_goName; }
		internal override void SetNameInternal(string value) { m_goName = value ?? ""; }

		public GameObject gameObject => this;
		// The old shortcut properties: the component of that kind, or null.
		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Transform transform => m_transform;

		internal bool InScene
		{
			get
			{
				Transform t = m_transform;
				while (t.m_parent != null) t = t.m_parent;
				return t.m_gameObject.m_inScene;
			}
		}

		// ---- active state ----
		public bool activeSelf => m_activeSelf;
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy => !m_destroyed && InScene && ActiveChain();
		internal bool ActiveChain()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_destroying) return false;
			return true;
		}
		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.RefreshActivation(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in m_transform.m_children.ToArray()) t.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}
		public bool CompareTag(string tag) { return m_tag == tag; }

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added");
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
			Component c = AddComponentRaw(componentType);
			if (m_activeCached) Engine.AwakeAndEnable(c);
			return c;
		}
		/// <summary>Adds the component without sending any message.</summary>
		internal Component AddComponentRaw(Type componentType)
		{
			Component c;
			GameObject prev = Engine.s_constructing;
			Engine.s_constructing = this;
			try { c = (Component)Cloner.CreateInstance(componentType); Cloner.FillSerializedDefaults(c); }
			finally { Engine.s_constructing = prev; }
			c.m_gameObject = this;
			m_components.Add(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public void GetComponents(Type type, List<Component> results) { results.Clear(); results.AddRange(GetComponents(type)); }

		internal static T[] Cast<T>(Component[] src)
		{
			T[] r = new T[src.Length];
			for (int i = 0; i < src.Length; i++) r[i] = (T)(object)src[i];
			return r;
		}

		internal bool ActiveForQuery() { return !m_destroyed && ActiveChain(); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !ActiveForQuery()) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in m_transform.m_children)
			{
				c = child.m_gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !ActiveForQuery()) return;
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in m_transform.m_children) child.m_gameObject.CollectInChildren(type, includeInactive, list);
		}
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.m_gameObject.ActiveForQuery()) continue;
				Component c = t.m_gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!includeInactive && !t.m_gameObject.ActiveForQuery()) continue;
				list.AddRange(t.m_gameObject.GetComponents(type));
			}
			return list.ToArray();
		}
		public T[] GetComponentsInParent<T>() { return Cast<T>(GetComponentsInParent(typeof(T), false)); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Cast<T>(GetComponentsInParent(typeof(T), includeInactive)); }
		public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }

		// ---- find ----
		/// <summary>An active object by name, or by path ("a/b"; "/a/b" starts at a root).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (rooted && go.m_transform.m_parent != null) continue;
				if (rest == null) return go;
				Transform t = go.m_transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// Unity throws when the tag is not defined, but this stub only compares strings, so an
		/// unknown tag gives null.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
				if (go.m_tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// Unity throws when the tag is not defined, but this stub returns an empty array for an
		/// unknown tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent)
				any |= Engine.SendMessageTo(t.m_gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool any = Engine.SendMessageTo(this, methodName, parameter);
			foreach (Transform child in m_transform.m_children.ToArray()) any |= child.m_gameObject.Broadcast(methodName, parameter);
			return any;
		}
	}
}
