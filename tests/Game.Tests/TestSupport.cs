using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, no save data, the settings assets as shipped, the scene table, the
/// connecting indicator and a scripted server (Server) that the game's URLs point at. persistentDataPath is one
/// folder for the test run (FileAccessor keeps the first path it sees), emptied before each test.
/// The helpers below stand in the prefabs and scene objects that are not written.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	protected readonly ScriptedServer Server = new ScriptedServer(FreePort());

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		EngineLoop.Reset();
		Clean();
		foreach (Type t in typeof(AppScene).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ScriptableObject)) && !t.ContainsGenericParameters)) {
			typeof(CMNScriptableObject<>).MakeGenericType(t).GetMethod("ClearInstance").Invoke(null, null);
		}
		StoreManager.ResetForTests();
		EngineLoop.WaitForWebRequests = true;
		s_Prefabs.Clear();
		Set(typeof(FileAccessor), "cachePath", Path.Combine(DataPath, "cache"));	// else a folder shared by every run
		SceneTable.Register();
		PointNetworkAt(Server.Url);
	}

	public virtual void Dispose()
	{
		Server.Dispose();
		EngineLoop.Reset();
		Clean();
	}

	static void Clean()
	{
		SaveDataAccessor.DeleteAll();
		if (Directory.Exists(DataPath)) {
			foreach (string f in Directory.GetFiles(DataPath)) File.Delete(f);
			foreach (string d in Directory.GetDirectories(DataPath)) Directory.Delete(d, true);
		}
		ResetGameStatics();
	}

	static Dictionary<FieldInfo, object> s_Statics;

	/// <summary>
	/// The game keeps state in statics (scene pool and history, runtime data, request handlers) that
	/// outlive the objects of an earlier test: each test starts with them as they were before the first.
	/// </summary>
	static void ResetGameStatics()
	{
		if (s_Statics == null) {
			s_Statics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(AppScene).Assembly.GetTypes()) {
				if (type.ContainsGenericParameters) continue;
				try { RuntimeHelpers.RunClassConstructor(type.TypeHandle); } catch (TypeInitializationException) { continue; }
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!f.IsLiteral && !f.IsInitOnly) s_Statics[f] = Copy(f.GetValue(null));
				}
			}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> s in s_Statics) s.Key.SetValue(null, Copy(s.Value));
	}

	static object Copy(object value)
	{
		if (value == null || value is string || value.GetType().IsValueType || value is UnityEngine.Object || value is Delegate) return value;
		if (value is IDictionary d) {
			var copy = (IDictionary)Activator.CreateInstance(value.GetType());
			foreach (DictionaryEntry e in d) copy.Add(e.Key, e.Value);
			return copy;
		}
		if (value is IList l && !value.GetType().IsArray) {
			var copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object o in l) copy.Add(o);
			return copy;
		}
		if (value is Array a) return a.Clone();
		object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
		foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
			if (f.GetValue(clone) is ICollection c) f.SetValue(clone, Copy(c));	// e.g. a cache's table
		}
		return clone;
	}

	/// <summary>Steps frames until the condition holds; false after the given number of frames.</summary>
	protected static bool StepUntil(Func<bool> condition, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames; i++) {
			if (condition()) return true;
			EngineLoop.Step();
		}
		return condition();
	}

	/// <summary>A free loopback port.</summary>
	protected static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Starts the server stand-in on a free loopback port and points the game's NetworkSetting at it.</summary>
	protected static int StartServer()
	{
		int port = FreePort();
		var thread = new Thread(() => GameServer.Program.Main(new[] { port.ToString() })) { IsBackground = true };
		thread.Start();
		using (var client = new TcpClient()) {
			for (int i = 0; i < 100 && !client.Connected; i++) {
				try { client.Connect(IPAddress.Loopback, port); } catch (SocketException) { Thread.Sleep(50); }
			}
		}
		PointNetworkAt("http://127.0.0.1:" + port + "/");
		return port;
	}

	/// <summary>Points appUrl and resUrl of the game's network setting at the given base URL.</summary>
	protected static void PointNetworkAt(string url)
	{
		NetworkSetting.Instance.useNetworkInfo.appUrl = url;
		NetworkSetting.Instance.useNetworkInfo.resUrl = url;
	}

	//---------------------------------------------------------------------------------------------------------
	// Reflection: private fields and handlers that the missing prefabs and their buttons would reach.
	//---------------------------------------------------------------------------------------------------------

	static FieldInfo Field(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, ANY);
			if (f != null) return f;
		}
		throw new MissingFieldException(type.Name, name);
	}

	/// <summary>A field of the object (a static one when o is a Type).</summary>
	protected static object Get(object o, string field) { return Field(o as Type ?? o.GetType(), field).GetValue(o is Type ? null : o); }

	/// <summary>Sets a field of the object (a static one when o is a Type) as its prefab or its own code would.</summary>
	protected static T Set<T>(object o, string field, T value)
	{
		Field(o as Type ?? o.GetType(), field).SetValue(o is Type ? null : o, value);
		return value;
	}

	/// <summary>Calls a method of the object the way its prefab's buttons, list items and dialogs do.</summary>
	protected static object Call(object o, string method, params object[] args)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType) {
			MethodInfo m = t.GetMethods(ANY).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m != null) return m.Invoke(o, args);
		}
		throw new MissingMethodException(o.GetType().Name, method);
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>A map (key, value, ...) as the server packs a body.</summary>
	protected static Dictionary<string, object> Map(params object[] kv)
	{
		var d = new Dictionary<string, object>();
		for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	/// <summary>Steps until the action was posted and its answer handled; gives its (last) request JSON.</summary>
	protected string Posted(string action)
	{
		Assert.True(StepUntil(() => Server.Count(action) > 0, 300), "no " + action);
		EngineLoop.Step(3);
		return Server.Sent(action).Last();
	}

	/// <summary>Runs the routine, then the action.</summary>
	protected static IEnumerator Then(IEnumerator routine, Action done) { yield return routine; done(); }

	protected static string Md5(byte[] bytes) { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(bytes)); }

	//---------------------------------------------------------------------------------------------------------
	// Prefabs and scene objects (no art, no Unity scenes): built from what the scripts read.
	//---------------------------------------------------------------------------------------------------------

	/// <summary>The child at the slash path (made as needed); the last one gets the components it lacks.</summary>
	protected static GameObject Child(GameObject parent, string path, params Type[] components)
	{
		Transform t = parent.transform;
		foreach (string part in path.Split('/')) {
			Transform c = t.Find(part);
			if (c == null) (c = new GameObject(part).transform).parent = t;
			t = c;
		}
		foreach (Type type in components) if (t.gameObject.GetComponent(type) == null) t.gameObject.AddComponent(type);
		return t.gameObject;
	}

	protected static T Child<T>(GameObject parent, string name = null) where T : Component { return Child(parent, name ?? typeof(T).Name, typeof(T)).GetComponent<T>(); }

	/// <summary>A component on a new object, its serialized references filled (Fill) before it wakes.</summary>
	protected static T Build<T>(Transform parent = null, int depth = 3) where T : Component { return (T)Build(typeof(T), parent, depth); }

	static Component Build(Type type, Transform parent, int depth)
	{
		var go = new GameObject(type.Name);
		go.SetActive(false);
		go.transform.parent = parent;
		Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type == typeof(GameObject) ? typeof(Animation) : type);
		if (c is ListItemAdapter) {	// an adapter sits in a scroll view; its item prefab comes from Items
			var view = new GameObject("ScrollView", typeof(UIPanel), typeof(CMNUIScrollView));
			view.transform.parent = parent;
			go.transform.parent = view.transform;
		} else if (c != null) {
			Fill(c, go.transform, depth);
		}
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// What a saved prefab holds: each unset serialized reference of the component (its base classes and
	/// [Serializable] members too) gets a child with that component, an empty array of them two, to that depth.
	/// </summary>
	protected static T Fill<T>(T c, int depth = 3) where T : Component
	{
		Fill(c, c.transform, depth);
		return c;
	}

	/// <summary>Fill for every component under the object.</summary>
	protected static void Fill(GameObject go, int depth = 3)
	{
		foreach (Component c in go.GetComponentsInChildren<Component>(true)) if (!(c is LinkPrefab || c is Transform)) Fill(c, c.transform, depth);
	}

	static void Fill(object o, Transform parent, int depth)
	{
		for (Type t = o.GetType(); depth > 0 && t != null && t != typeof(MonoBehaviour) && t.Namespace != "UnityEngine" && t != typeof(object); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(ANY & ~BindingFlags.Static)) {
				Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft;
				if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
				object v = f.GetValue(o);
				if (!(et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract)) {
					if (v == null || v is IEnumerable || !ft.IsDefined(typeof(SerializableAttribute), false) || ft.IsPrimitive || ft.IsEnum) continue;
					Fill(v, parent, depth - 1);	// a [Serializable] member's references
					if (ft.IsValueType) f.SetValue(o, v);
				} else if (ft.IsArray) {
					var a = (Array)v;
					if (a == null || a.Length == 0) a = Array.CreateInstance(et, 2);
					for (int i = 0; i < a.Length; i++) if (a.GetValue(i) as UnityEngine.Object == null) a.SetValue(Blank(et, parent, f.Name + i, depth), i);
					f.SetValue(o, a);
				} else if (v as UnityEngine.Object == null) {
					f.SetValue(o, Blank(ft, parent, f.Name, depth));
				}
			}
		}
	}

	static object Blank(Type type, Transform parent, string name, int depth)
	{
		Component c = Build(type, parent, depth - 1);
		c.gameObject.name = name;
		return type == typeof(GameObject) ? c.gameObject : (object)c;
	}

	static readonly List<GameObject> s_Prefabs = new List<GameObject>();

	/// <summary>The prefab of that name in the scene table (an object outside the scene) with those components.</summary>
	protected static GameObject Prefab(string name, params Type[] components)
	{
		EngineLoop.RegisterScene(name, components[0]);
		var go = (GameObject)Resources.Load(name, typeof(GameObject));
		foreach (Type t in components.Skip(1)) go.AddComponent(t);
		s_Prefabs.Add(go);
		return go;
	}

	/// <summary>Fill for every prefab the test has made, once their parts are added.</summary>
	protected static void FillPrefabs() { foreach (GameObject p in s_Prefabs) Fill(p); }

	protected static T Prefab<T>(string name) where T : Component { return Prefab(name, typeof(T)).GetComponent<T>(); }

	/// <summary>A LinkPrefab under parent that makes the prefab (a name or an object) and hands it to target's function.</summary>
	protected static LinkPrefab Link(GameObject parent, object prefab, GameObject target = null, string function = "", int number = -1, bool awake = true, string rename = "")
	{
		var go = new GameObject(prefab as string ?? "Link");
		go.SetActive(false);
		go.transform.parent = parent.transform;
		var l = go.AddComponent<LinkPrefab>();
		l.prefabName = prefab as string ?? "";
		l.prefab = prefab as GameObject;
		l.target = target; l.functionName = function; l.number = number; l.m_LinkAwake = awake; l.m_ChangeName = rename;
		go.SetActive(true);
		return l;
	}

	/// <summary>A part the owner makes when it wakes (a prefab of that name with the component), handed to its function.</summary>
	protected static void Part(Component owner, string name, Type component, string function)
	{
		Link(owner.gameObject, Prefab(name, component).name, owner.gameObject, function);
	}

	/// <summary>The screen the scene creates from its link prefab of that name: a built object with the controller (filled to depth).</summary>
	protected static T Screen<T>(AppScene scene, string prefab, int depth = 3) where T : Component
	{
		T c = Build<T>(scene.transform, depth);
		((Hashtable)Get(scene, "m_Prefab"))[prefab] = c.gameObject;
		return c;
	}

	/// <summary>
	/// Loads the scene as a scene change to it with that menu and control parameter does, with the scene's UI camera
	/// and panel (dialogs and widgets hang there), the team menu widget and dialog prefabs; steps until its request,
	/// if given, is handled.
	/// </summary>
	protected T LoadScene<T>(string name, string request = null, int menu = 0, AppScene.CtrlParam param = null) where T : AppScene
	{
		Set(typeof(AppScene), "m_ActiveSceneName", name);
		Set(typeof(AppScene), "m_ActiveSceneParam", new AppScene.SceneParam(menu, param));
		EngineLoop.LoadScene(name);
		var scene = (T)ElveVia.SceneBase.Instance;
		Assert.True(request == null || StepUntil(() => Server.Count(request) > 0 && (int)Get(scene, "m_requestCheck") == 0), "no " + request);
		return scene;
	}

	/// <summary>The other-menu scene up to its top menu (VariousMenu), open; home/Init answered with a user.</summary>
	protected (EtcMenuScene, VariousMenuController) OpenEtcMenu()
	{
		Server.Answer("home/Init", new ResponseData_HomeInit { userData = new Cosmicball.UserData(), vmoney_data = new Cosmicball.ShopVMoneyData() });
		var scene = LoadScene<EtcMenuScene>(SceneName.EtcMenu);
		var top = Screen<VariousMenuController>(scene, "VariousMenu");
		Assert.True(StepUntil(() => top.IsOpen, 300));
		return (scene, top);
	}

	/// <summary>AppSystem as its prefab (CmnAppSystem) gives it: with the camera it puts the connecting indicator and its dialog under.</summary>
	protected static AppSystem SystemPrefab()
	{
		var system = new GameObject("AppSystem");
		Child(system, "Camera", typeof(Camera));
		system.AddComponent<AppSystem>();
		Assert.NotNull(AppSystem.Instance);
		return AppSystem.Instance;
	}

	/// <summary>The dialog of that name the game has made (null if none).</summary>
	protected static AppDialog Dialog(string name)
	{
		EngineLoop.Step();
		return ((Dictionary<string, AppDialog>)Get(typeof(AppDialog), "m_AllDialog")).GetValueOrDefault(name);
	}

	/// <summary>The list adapter of that field in the owner makes items of that kind; gives the item prefab.</summary>
	protected static TItem Items<TItem>(Component owner, string field = "m_Adapter") where TItem : Component
	{
		TItem item = Fill(Prefab<TItem>(typeof(TItem).Name));
		Set(Get(owner, field), "m_Prefab", item.gameObject);
		return item;
	}
}

/// <summary>
/// The game's server for a test, on loopback: answers each action with the body and code the test set (a
/// ResponseData, a map or a function giving one; else success), serves the files set under Files (GET), and
/// keeps each post as "action body-as-JSON" and its headers.
/// </summary>
public sealed class ScriptedServer : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly ConcurrentDictionary<string, (Func<object> body, int code)> m_Answers = new ConcurrentDictionary<string, (Func<object>, int)>();
	readonly List<string> m_Posts = new List<string>();
	public readonly List<NameValueCollection> Headers = new List<NameValueCollection>();
	public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
	public readonly string Url;
	/// <summary>The HTTP status of the answers; 0: none is answered.</summary>
	public int Status = 200;

	public ScriptedServer(int port)
	{
		Url = "http://127.0.0.1:" + port + "/";
		m_Listener.Prefixes.Add(Url);
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>The answer to the action from now on; a code of 0 sends no RESPONSE-CODE.</summary>
	public void Answer(string action, object body, int code = 1) { Answer(action, () => body, code); }

	public void Answer(string action, Func<object> body, int code = 1) { m_Answers[action] = (body ?? (() => null), code); }

	public string[] Posts { get { lock (m_Posts) return m_Posts.ToArray(); } }

	/// <summary>The request JSON of each call of the action, in order.</summary>
	public List<string> Sent(string action)
	{
		return Posts.Where(p => p.StartsWith(action + " ")).Select(p => p.Substring(action.Length + 1)).ToList();
	}

	public int Count(string action) { return Sent(action).Count; }

	void Serve()
	{
		while (true) {
			HttpListenerContext c;
			try { c = m_Listener.GetContext(); } catch (Exception) { return; }
			try {
				string action = c.Request.Url.AbsolutePath.TrimStart('/');
				byte[] bytes;
				if (c.Request.HttpMethod == "GET") {
					if (!Files.TryGetValue(action, out bytes)) c.Response.StatusCode = 404;
				} else {
					var body = new MemoryStream();
					c.Request.InputStream.CopyTo(body);
					(Func<object> answer, int code) = m_Answers.TryGetValue(action, out var a) ? a : (() => null, 1);
					object data = answer() ?? new Dictionary<string, object>();
					if (data is ResponseData_Base r && r.response_code == -1) r.response_code = code;
					if (data is IDictionary<string, object> map) map["response_code"] = code;
					bytes = new MsgPack.ObjectPacker().Pack(data);
					lock (m_Posts) {
						m_Posts.Add(action + " " + MessagePack.MessagePackSerializer.ConvertToJson(body.ToArray()));
						Headers.Add(c.Request.Headers);
					}
					if (Status == 0) continue;
					c.Response.StatusCode = Status;
					if (code != 0) c.Response.Headers["RESPONSE-CODE"] = c.Response.Headers["DETAIL-RESPONSE-CODE"] = code.ToString();
				}
				c.Response.OutputStream.Write(bytes ?? new byte[0]);
				c.Response.Close();
			} catch (Exception) { }	// the test has ended and closed the listener
		}
	}

	public void Dispose() { m_Listener.Close(); }
}
