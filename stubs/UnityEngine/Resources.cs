// Stand-in for the Unity engine (UnityEngine) for this project: Resources (JSON settings assets, text files, scene prefabs, placeholders), TextAsset, AsyncOperation, AssetBundle, SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Assets come from the folder Resources/ under AppContext.BaseDirectory:
	/// a ScriptableObject type from &lt;path&gt;.json (its serialized fields by name), a TextAsset from the file
	/// &lt;path&gt; or &lt;path&gt;.txt/.bytes/.json, a GameObject from the scene or views table (EngineLoop.RegisterScene/RegisterPrefab,
	/// by the whole path or the last path part); textures, sprites, audio, animation clips, materials and the like are
	/// blank placeholders named after the path. Anything else is null.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly string[] s_textExtensions = { "", ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml" };

		public static string RootFolder => Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		internal static void ClearCache() { s_cache.Clear(); s_prefabs.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path;
			if (s_cache.TryGetValue(key, out Object cached) && cached != null) return cached;
			Object o = LoadUncached(path, type);
			if (o != null) s_cache[key] = o;
			return o;
		}

		static Object LoadUncached(string path, Type type)
		{
			string leaf = LeafName(path);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = ScenePrefab(path);
				if (prefab != null)
				{
					if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
					return prefab.GetComponent(type);
				}
				if (type != typeof(Object)) return null;
				string file = FindFile(path, s_textExtensions);
				return file != null ? MakeTextAsset(file, leaf) : null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				string file = FindFile(path, new[] { ".json" });
				if (file == null || type.IsAbstract) return null;
				try { return JsonAssetReader.ReadScriptableObject(type, File.ReadAllText(file), leaf); }
				catch (Exception e) { Debug.LogError("Resources.Load: could not read " + file + ": " + e.Message); return null; }
			}
			if (type == typeof(TextAsset))
			{
				string file = FindFile(path, s_textExtensions);
				return file != null ? MakeTextAsset(file, leaf) : null;
			}
			return Placeholder(type, leaf);
		}

		internal static string LeafName(string path)
		{
			int i = path.LastIndexOf('/');
			return i >= 0 ? path.Substring(i + 1) : path;
		}

		/// <summary>The prefab of a name in the scene or views table: its view built outside the scene.</summary>
		internal static GameObject ScenePrefab(string path)
		{
			string key = Engine.SceneView(path) != null ? path : LeafName(path);
			View v = Engine.SceneView(key);
			if (v == null) return null;
			if (s_prefabs.TryGetValue(key, out GameObject cached) && cached != null) return cached;
			GameObject go = v.Build(LeafName(path));
			s_prefabs[key] = go;
			return go;
		}

		/// <summary>A blank engine asset of that type (texture, clip, material...), or null when the type is not one.</summary>
		internal static Object Placeholder(Type type, string name)
		{
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)
				|| typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(AssetBundle)) return null;
			if (type.Assembly != typeof(Object).Assembly) return null;
			Object o;
			try { o = (Object)Cloner.CreateInstance(type); }
			catch (Exception) { return null; }
			o.name = name;
			return o;
		}

		static TextAsset MakeTextAsset(string file, string name)
		{
			return new TextAsset(File.ReadAllBytes(file)) { name = name };
		}

		/// <summary>The file Resources/&lt;path&gt;&lt;ext&gt; for the first extension that exists (names matched case-insensitively if need be).</summary>
		internal static string FindFile(string path, string[] extensions)
		{
			foreach (string ext in extensions)
			{
				string f = Resolve(path + ext);
				if (f != null) return f;
			}
			return null;
		}
		static string Resolve(string relative)
		{
			string full = Path.Combine(RootFolder, relative);
			if (File.Exists(full)) return full;
			string cur = RootFolder;
			if (!Directory.Exists(cur)) return null;
			string[] parts = relative.Split('/', '\\');
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i].Length == 0) continue;
				string next = null;
				bool last = i == parts.Length - 1;
				IEnumerable<string> entries = last ? Directory.EnumerateFiles(cur) : Directory.EnumerateDirectories(cur);
				foreach (string e in entries)
					if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { next = e; break; }
				if (next == null) return null;
				cur = next;
			}
			return File.Exists(cur) ? cur : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}
		/// <summary>Every file directly in Resources/&lt;path&gt; that loads as the type.</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var list = new List<Object>();
			string dir = Path.Combine(RootFolder, path ?? "");
			if (!Directory.Exists(dir)) return list.ToArray();
			var seen = new HashSet<string>();
			foreach (string f in Directory.GetFiles(dir))
			{
				string stem = Path.GetFileNameWithoutExtension(f);
				if (!seen.Add(stem)) continue;
				Object o = Load((string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/") + stem, systemTypeInstance);
				if (o != null && systemTypeInstance.IsInstanceOfType(o)) list.Add(o);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Unlike Unity, which frees the asset's memory, this stub only drops the asset from the
		/// load cache. The object itself stays usable, and a later Load of the same path builds a
		/// fresh one.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			if (assetToUnload == null) return;
			foreach (var pair in new List<KeyValuePair<string, Object>>(s_cache))
				if (ReferenceEquals(pair.Value, assetToUnload)) s_cache.Remove(pair.Key);
		}
		/// <summary>
		/// Unlike Unity, this stub frees nothing. It hands back an operation that is already
		/// finished.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.SetDone();
			return op;
		}
	}

	/// <summary>Reads serialized fields from JSON: objects by field name, arrays for T[]/List&lt;T&gt;, enums by number or name.</summary>
	internal static class JsonAssetReader
	{
		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		internal static ScriptableObject ReadScriptableObject(Type type, string json, string name)
		{
			ScriptableObject so = (ScriptableObject)Cloner.CreateInstance(type);
			using (JsonDocument doc = JsonDocument.Parse(json, s_options))
				Populate(so, doc.RootElement, 0);
			so.name = name;
			if (so is ISerializationCallbackReceiver r)
			{
				try { r.OnAfterDeserialize(); } catch (Exception e) { Debug.LogException(e); }
			}
			Engine.CallScriptableObjectMessage(so, "Awake");
			Engine.CallScriptableObjectMessage(so, "OnEnable");
			return so;
		}

		static bool TryGet(JsonElement obj, string name, out JsonElement value)
		{
			if (obj.TryGetProperty(name, out value)) return true;
			foreach (JsonProperty p in obj.EnumerateObject())
				if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) { value = p.Value; return true; }
			return false;
		}

		internal static void Populate(object target, JsonElement obj, int depth)
		{
			if (obj.ValueKind != JsonValueKind.Object) return;
			Type type = target.GetType();
			if (type.Assembly == typeof(Object).Assembly && !(target is Object))
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (TryGet(obj, f.Name, out JsonElement v)) f.SetValue(target, Read(v, f.FieldType, depth + 1));
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
					if (p.CanWrite && p.GetIndexParameters().Length == 0 && TryGet(obj, p.Name, out JsonElement v)) p.SetValue(target, Read(v, p.PropertyType, depth + 1));
				return;
			}
			foreach (FieldInfo f in Cloner.SerializedFields(type))
			{
				JsonElement v;
				bool found = obj.TryGetProperty(f.Name, out v);
				if (!found)
					foreach (var old in f.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>())
						if (obj.TryGetProperty(old.oldName, out v)) { found = true; break; }
				if (!found) continue;
				f.SetValue(target, Read(v, f.FieldType, depth + 1));
			}
		}

		internal static object Read(JsonElement e, Type t, int depth)
		{
			Type under = Nullable.GetUnderlyingType(t);
			if (under != null) return e.ValueKind == JsonValueKind.Null ? null : Read(e, under, depth);
			if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0) || (e.ValueKind == JsonValueKind.String && bool.TryParse(e.GetString(), out bool b) && b);
			if (t.IsEnum)
			{
				if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, e.GetInt64());
				return Enum.Parse(t, e.GetString(), true);
			}
			if (t.IsPrimitive || t == typeof(decimal))
			{
				string s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
				if (t == typeof(char)) return s.Length > 0 ? s[0] : '\0';
				if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
				return Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(t))
				return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), t) : null;
			if (t == typeof(LayerMask) && e.ValueKind == JsonValueKind.Number) return (LayerMask)e.GetInt32();
			if (depth > 12) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				if (e.ValueKind != JsonValueKind.Array) return Array.CreateInstance(et, 0);
				Array arr = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in e.EnumerateArray()) arr.SetValue(Read(item, et, depth + 1), i++);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				if (e.ValueKind == JsonValueKind.Array)
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, et, depth + 1));
				return list;
			}
			if (e.ValueKind != JsonValueKind.Object) return t.IsValueType ? Activator.CreateInstance(t) : null;
			object o = Cloner.CreateInstance(t);
			Populate(o, e, depth);
			return o;
		}
	}

	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
		public byte[] bytes => m_bytes;
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool m_done;
		public bool isDone => m_done;
		/// <summary>
		/// Unlike Unity, an unfinished operation here never reports progress between values. It
		/// reads 0 while scene activation is allowed and 0.9 while it is held back, then 1 once
		/// SetDone has run.
		/// </summary>
		public float progress => m_done ? 1f : (allowSceneActivation ? 0f : 0.9f);
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		internal void SetDone() { m_done = true; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_bundle;
		public AssetBundle assetBundle => m_bundle;
	}

	/// <summary>
	/// A placeholder bundle: it holds no data. Loading a GameObject gives the scene-table prefab of that name,
	/// media types (textures, clips, materials...) give blank placeholders; anything else is null.
	/// </summary>
	public class AssetBundle : Object
	{
		public Object mainAsset => null;
		public bool isStreamedSceneAssetBundle => false;

		internal static AssetBundle MakePlaceholder(string name) { return new AssetBundle { name = name ?? "" }; }

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest { m_bundle = MakePlaceholder("") };
			r.SetDone();
			return r;
		}
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return MakePlaceholder(""); }
		/// <summary>
		/// Unlike Unity, this stub never reads the file. Any file that exists gives an empty bundle
		/// named after it, even when the file is not a bundle at all; Unity gives null for such a
		/// file.
		/// </summary>
		public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? MakePlaceholder(Path.GetFileNameWithoutExtension(path)) : null; }
		public static AssetBundle LoadFromFile(string path) { return CreateFromFile(path); }
		public static AssetBundle LoadFromMemory(byte[] binary) { return MakePlaceholder(""); }

		public bool Contains(string name) { return LoadAsset(name, typeof(GameObject)) != null; }
		public Object Load(string name) { return LoadAsset(name, typeof(Object)); }
		public Object Load(string name, Type type) { return LoadAsset(name, type); }
		public T Load<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			if (name == null) return null;
			type = type ?? typeof(Object);
			Object o = type == typeof(Object) || type == typeof(GameObject) ? Resources.ScenePrefab(name) : Resources.Placeholder(type, Resources.LeafName(name));
			if (o != null) m_loaded.Add(o);
			return o;
		}
		readonly List<Object> m_loaded = new List<Object>();
		public Object[] LoadAll() { return new Object[0]; }
		public Object[] LoadAll(Type type) { return new Object[0]; }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public Object[] LoadAllAssets(Type type) { return new Object[0]; }
		public string[] GetAllAssetNames() { return new string[0]; }
		/// <summary>Frees the bundle; with true, what was loaded from it is destroyed too (its objects then compare equal to null).</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in m_loaded) Engine.DestroyNow(o);
			m_loaded.Clear();
			m_destroyed = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_name;
		internal int m_index;
		public string name => m_name;
		/// <summary>
		/// Unlike Unity, which reports the scene asset's real location, this path is built from the
		/// name alone under a fixed folder.
		/// </summary>
		public string path => m_name == null ? "" : "Assets/Scenes/" + m_name + ".unity";
		public int buildIndex => m_index;
		public bool isLoaded => m_name != null && m_name == Engine.s_loadedLevelName;
		public bool IsValid() { return m_name != null; }
		public int rootCount => GetRootGameObjects().Length;
		public GameObject[] GetRootGameObjects() { return isLoaded ? Engine.Roots().ToArray() : new GameObject[0]; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseSceneLoaded()
		{
			Action<Scene, LoadSceneMode> h = sceneLoaded;
			if (h == null) return;
			// Every handler is told the load was Single, because the stub does no additive
			// loading.
			try { h(GetActiveScene(), LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
		}
		/// <summary>
		/// Unlike Unity, which counts the scenes currently loaded, this stub always reports one.
		/// </summary>
		public static int sceneCount => 1;
		public static int sceneCountInBuildSettings => Engine.s_sceneOrder.Count;
		public static Scene GetActiveScene() { return new Scene { m_name = Engine.s_loadedLevelName, m_index = Engine.s_loadedLevel }; }
		public static Scene GetSceneByName(string name) { return EngineLoop.IsSceneRegistered(name) ? new Scene { m_name = name, m_index = Engine.s_sceneOrder.IndexOf(name) } : default(Scene); }
		public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
		/// <summary>
		/// Every overload that takes a LoadSceneMode ignores it, and the async ones do the same.
		/// Additive therefore replaces the current scene, where Unity would keep it loaded.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Application.LoadLevel(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Application.LoadLevel(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Application.LoadLevelAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Application.LoadLevelAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Application.LoadLevelAsync(sceneBuildIndex); }
	}
}
