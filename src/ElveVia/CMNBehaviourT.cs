using UnityEngine;

namespace ElveVia
{
	/// <summary>
	/// Singleton behaviour: one instance of T is kept. Instance finds it, or creates it when none exists;
	/// IsExist tells without creating. T is usually the class itself, but a behaviour may also reach another
	/// singleton's instance through its base (then it does not register itself).
	/// </summary>
	public class CMNBehaviour<T> : CMNBehaviour where T : MonoBehaviour
	{
		protected static T instance = null;

		/// <summary>
		/// The kept instance. When none exists, an object of T in the scene is taken, else one is created
		/// (CreateInstance with the class name).
		/// </summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(T)) as T;
					if (instance == null)
					{
						CreateInstance(typeof(T).Name);
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// True while an instance is kept (nothing is created to tell).
		/// </summary>
		public static bool IsExist
		{
			get { return instance != null; }
		}

		/// <summary>
		/// Creates the object "name" with T under the global object "__CMNBehaviourGlobal", which is kept across scene
		/// loads (WidgetEngine.Detach returns its widgets there). An existing instance is returned as it is.
		/// </summary>
		public static T CreateInstance(string name)
		{
			if (IsExist)
			{
				return instance;
			}
			GameObject global = GameObject.Find("__CMNBehaviourGlobal");
			if (global == null)
			{
				global = new GameObject("__CMNBehaviourGlobal");
				DontDestroyOnLoad(global);
			}
			GameObject obj = new GameObject(name);
			obj.transform.parent = global.transform;
			Keep(obj.AddComponent<T>());
			return instance;
		}

		/// <summary>
		/// Loads the prefab at prefabPath through Resources, instantiates it as "name" under parent and keeps its
		/// T. Without the prefab the object is created with T alone. An existing instance is returned as it is.
		/// </summary>
		public static T LoadInstance(string name, string prefabPath, Transform parent = null)
		{
			if (IsExist)
			{
				return instance;
			}
			GameObject prefab = Resources.Load(prefabPath, typeof(GameObject)) as GameObject;
			GameObject obj;
			T component = null;
			if (prefab != null)
			{
				obj = Instantiate(prefab) as GameObject;
				component = obj.GetComponentInChildren<T>(true);
			}
			else
			{
				CMNDebug.LogWarning("LoadInstance: no prefab " + prefabPath + ", creating " + name);
				obj = new GameObject(name);
			}
			obj.name = name;
			if (parent != null)
			{
				obj.transform.parent = parent;
				obj.layer = parent.gameObject.layer;
			}
			if (component == null)
			{
				component = obj.AddComponent<T>();
			}
			Keep(component);
			return instance;
		}

		private static void Keep(T component)
		{
			if (instance == null)
			{
				instance = component;
			}
		}

		/// <summary>
		/// Registers this object as the instance when none is kept yet; a second one is not kept.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			T self = this as T;
			if (self == null)
			{
				return;
			}
			if (instance == null)
			{
				instance = self;
			}
			else if (instance != self)
			{
				CMNDebug.LogWarning("CMNBehaviour<" + typeof(T).Name + ">: another instance exists, " + name + " is not kept");
			}
		}

		protected override void OnDestroy()
		{
			if ((object)instance == this)
			{
				instance = null;
			}
			base.OnDestroy();
		}
	}
}
