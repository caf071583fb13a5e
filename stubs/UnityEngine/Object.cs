// Stand-in for the Unity engine (UnityEngine) for this project: Object (identity, Instantiate, Destroy, Find) and the copier Instantiate uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_instanceId = Interlocked.Increment(ref s_nextId);
		internal bool m_destroyed;
		string m_name = "";

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { return GetNameInternal(); }
			set { SetNameInternal(value); }
		}
		internal virtual string GetNameInternal() { return m_name; }
		internal virtual void SetNameInternal(string value) { m_name = value ?? ""; }

		public int GetInstanceID() { return m_instanceId; }
		public override int GetHashCode() { return m_instanceId; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o == null) return false;
			return this == o;
		}
		public override string ToString() { return m_destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }

		// ---- Destroy ----
		/// <summary>Destroyed at the end of the frame (or once t seconds of scaled time have passed).</summary>
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, so assets are destroyed like any other object;
		/// Unity refuses to destroy an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				// When the type is Object itself, only GameObjects are gathered here and their
				// components are skipped; Unity's FindObjectsOfType with Object also returns the
				// components.
				if (type.IsAssignableFrom(typeof(GameObject))) { list.Add(go); continue; }
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed) list.Add(c);
			}
			return list.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] r = new T[found.Length];
			for (int i = 0; i < found.Length; i++) r[i] = (T)found[i];
			return r;
		}
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>Copy of an engine-side object that is not a GameObject or component (materials, textures...).</summary>
		internal static int NextId() { return Interlocked.Increment(ref s_nextId); }
		internal virtual Object CloneEngineObject()
		{
			Object o = (Object)MemberwiseClone();
			o.m_instanceId = NextId();
			o.m_destroyed = false;
			return o;
		}
	}

	/// <summary>
	/// Copies objects the way Instantiate does: a GameObject with its whole hierarchy and components; the
	/// serialized fields of scripts (public or [SerializeField], not [NonSerialized], of a type Unity serializes)
	/// are copied, with references to objects inside the copied hierarchy pointing at the copies. Other fields
	/// keep their initial values. Engine-side components copy all their fields but the [NonSerialized] ones.
	/// </summary>
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly s_engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy;
				if (original is ScriptableObject)
				{
					copy = (Object)CreateInstance(original.GetType());
					CopyFields(original, copy, null);
					copy.name = original.name + "(Clone)";
					Engine.CallScriptableObjectMessage((ScriptableObject)copy, "Awake");
					Engine.CallScriptableObjectMessage((ScriptableObject)copy, "OnEnable");
				}
				else
				{
					copy = original.CloneEngineObject();
					copy.name = original.name + "(Clone)";
				}
				return copy;
			}

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcGo, map);
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			root.name = srcGo.name + "(Clone)";

			Transform t = root.transform, st = srcGo.transform;
			root.m_inScene = true;
			if (parent != null)
			{
				if (worldSpace)
				{
					Vector3 wp = st.position; Quaternion wr = st.rotation; Vector3 ws = st.lossyScale;
					t.AttachTo(parent);
					t.position = wp; t.rotation = wr; t.SetLossyScale(ws);
				}
				else t.AttachTo(parent);
			}
			else if (st.m_parent != null)
			{
				t.m_localPosition = st.position; t.m_localRotation = st.rotation; t.m_localScale = st.lossyScale;
			}
			if (setPose) { t.position = position; t.rotation = rotation; }
			Engine.RefreshActivation(root);

			if (original is GameObject) return root;
			return map.TryGetValue(original, out Object mapped) ? mapped : null;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_activeSelf = src.m_activeSelf;
			dst.layer = src.layer;
			dst.tag = src.tag;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component nc = dst.AddComponentRaw(c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
				map[c] = nc;
			}
			foreach (Transform child in st.m_children.ToArray())
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.m_parent = dt;
				dt.m_children.Add(cc.transform);
			}
			return dst;
		}

		/// <summary>
		/// Gives a new script what Unity's serializer gives it: null strings, arrays, lists and
		/// [Serializable] objects among its serialized fields become empty ones, as do the null elements of an array of a class (Unity references stay null).
		/// </summary>
		internal static void FillSerializedDefaults(object o, int depth = 0)
		{
			if (depth > 7 || o.GetType().Assembly == s_engine) return;
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				Type ft = f.FieldType;
				if (f.GetValue(o) is Array a && !typeof(Object).IsAssignableFrom(ft.GetElementType()) && ft.GetElementType().IsClass && ft.GetElementType() != typeof(string))
					for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) { object e = CreateInstance(ft.GetElementType()); FillSerializedDefaults(e, depth + 1); a.SetValue(e, i); }	// no null element in a serialized array
				if (f.GetValue(o) != null || ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
				object v;
				if (ft == typeof(string)) v = "";
				else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType) v = Activator.CreateInstance(ft);
				else { v = CreateInstance(ft); FillSerializedDefaults(v, depth + 1); }
				f.SetValue(o, v);
			}
		}

		internal static object CreateInstance(Type t)
		{
			if (t.IsValueType) return Activator.CreateInstance(t);
			ConstructorInfo ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ci != null)
			{
				try { return ci.Invoke(null); }
				catch (TargetInvocationException e) { throw e.InnerException ?? e; }
			}
			object o = RuntimeHelpers.GetUninitializedObject(t);
			if (o is Object uo) uo.m_instanceId = Object.NextId();
			return o;
		}

		static bool IsBaseStop(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
		}

		/// <summary>The fields Unity would serialize for this type (every field for engine-side types).</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (s_fields)
			{
				if (s_fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
				var list = new List<FieldInfo>();
				for (Type t = type; !IsBaseStop(t); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (t.Assembly == s_engine) { if (!f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f); continue; }
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
						if (!IsSerializableType(f.FieldType)) continue;
						list.Add(f);
					}
				}
				FieldInfo[] arr = list.ToArray();
				s_fields[type] = arr;
				return arr;
			}
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
			return IsSerializableElement(t);
		}
		static bool IsSerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object) || t == typeof(decimal)) return false;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;
			if (t.Assembly == s_engine) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsEngineTree(Type t)
		{
			if (t.IsArray) t = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
			return t.Assembly == s_engine;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				if (f.DeclaringType.Assembly == s_engine && !IsSerializableType(f.FieldType) && !IsEngineTree(f.FieldType)) continue;
				object v = f.GetValue(src);
				f.SetValue(dst, CopyValue(v, map, depth));
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map != null && map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (depth > 10) return null;
			if (v is Array arr)
			{
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in list) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (t.Assembly == s_engine && t.IsValueType) return v;
			object copy = CreateInstance(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
