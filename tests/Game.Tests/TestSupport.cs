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
/// Each test starts from an empty engine, no save data, the settings assets as shipped, the host's scene and views
/// tables and a scripted server (Server) that the game's URLs point at. persistentDataPath is one folder for the
/// test run (FileAccessor keeps the first path it sees), emptied before each test. Scenes and prefabs come from the
/// tables only: a test builds none.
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
	// Reflection: the private fields a test sets as its data or checks.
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

	/// <summary>
	/// Loads the scene from the host's tables as a scene change to it with that menu and control parameter does;
	/// steps until its request, if given, is handled.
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

	/// <summary>The dialog of that name the game has made (null if none).</summary>
	protected static AppDialog Dialog(string name)
	{
		EngineLoop.Step();
		return ((Dictionary<string, AppDialog>)Get(typeof(AppDialog), "m_AllDialog")).GetValueOrDefault(name);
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
