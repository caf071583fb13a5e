using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using MessagePack;
using UnityEngine;

/// <summary>
/// Base of the gacha and shop tests: the system object as its prefab (CmnAppSystem) would make it,
/// and a loopback server that answers each action with the body and code a test gives it.
/// </summary>
public abstract class ShopGachaTest : GameTest
{
	protected readonly ScriptedServer Server = new ScriptedServer(FreePort());

	protected ShopGachaTest()
	{
		PointNetworkAt(Server.Url);
		StoreManager.ResetForTests();
		// Scene parameters and history are static (they outlive scenes): each test starts without them.
		SetStatic(typeof(AppScene), "m_ActiveSceneName", string.Empty);
		SetStatic(typeof(AppScene), "m_ActiveSceneParam", null);
		((System.Collections.IList)typeof(ElveVia.SceneBase).GetField("m_HistoryList", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		// What the absent settings asset and prefabs would give (only where they are absent): the
		// application setting, AppSystem with its camera (CmnAppSystem), the request indicator.
		if (CMNScriptableObject<ApplicationSetting>.Instance == null) {
			CMNScriptableObject<ApplicationSetting>.SetInstance(ScriptableObject.CreateInstance<ApplicationSetting>());
		}
		var system = new GameObject("AppSystem");
		new GameObject("Camera").AddComponent<Camera>().transform.parent = system.transform;
		system.AddComponent<AppSystem>();
		_ = AppSystem.Instance;
		if (HttpRequestManager.ConnectingObject == null) {
			HttpRequestManager.ConnectingObject = new GameObject("Connecting");
		}
		SceneTable.Register();
	}

	public override void Dispose()
	{
		base.Dispose();
		Server.Dispose();
		CMNScriptableObject<ApplicationSetting>.ClearInstance();
	}

	/// <summary>Loads a scene through the scene table and steps until its start request is answered.</summary>
	protected T LoadScene<T>(string name) where T : AppScene
	{
		EngineLoop.LoadScene(name);
		T scene = UnityEngine.Object.FindObjectOfType<T>();
		StepUntil(() => Server.Requests.Count > 0 && (int)Field(scene, "m_requestCheck") == 0, 60);
		return scene;
	}

	/// <summary>A controller as its prefab gives it: the component with its serialized fields set.</summary>
	protected static T Window<T>(params (string field, object value)[] fields) where T : Component
	{
		T c = new GameObject(typeof(T).Name).AddComponent<T>();
		foreach (var (field, value) in fields) SetField(c, field, value);
		return c;
	}

	/// <summary>Calls a method of the controller the way its prefab's buttons and list items do.</summary>
	protected static object Call(object o, string name, params object[] args)
	{
		return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args);
	}

	protected static object Field(object o, string name)
	{
		return FindField(o.GetType(), name).GetValue(o);
	}

	protected static void SetField(object o, string name, object value)
	{
		FindField(o.GetType(), name).SetValue(o, value);
	}

	static void SetStatic(Type t, string name, object value)
	{
		t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	static FieldInfo FindField(Type t, string name)
	{
		for (; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(name);
	}
}

/// <summary>
/// Answers POST actions on a loopback port: a body set for the action (packed as the client packs),
/// else the server stand-in's plain success. Keeps each action and its request as JSON.
/// </summary>
public sealed class ScriptedServer : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly ConcurrentDictionary<string, (int code, object body)> m_Answers = new ConcurrentDictionary<string, (int, object)>();
	public readonly ConcurrentQueue<(string action, string json)> Requests = new ConcurrentQueue<(string, string)>();
	public readonly string Url;

	public ScriptedServer(int port)
	{
		Url = "http://127.0.0.1:" + port + "/";
		m_Listener.Prefixes.Add(Url);
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Answer(string action, object body, int code = 1)
	{
		m_Answers[action] = (code, body);
	}

	/// <summary>The request JSON of each call of the action, in order.</summary>
	public List<string> Sent(string action)
	{
		var list = new List<string>();
		foreach (var r in Requests) if (r.action == action) list.Add(r.json);
		return list;
	}

	void Serve()
	{
		try {
			while (true) {
				HttpListenerContext context = m_Listener.GetContext();
				var body = new MemoryStream();
				context.Request.InputStream.CopyTo(body);
				string action = context.Request.Url.AbsolutePath.TrimStart('/');
				Requests.Enqueue((action, MessagePackSerializer.ConvertToJson(body.ToArray())));
				(int code, object answer) = m_Answers.TryGetValue(action, out var a) ? a : (1, null);
				byte[] bytes = answer != null ? new MsgPack.ObjectPacker().Pack(answer)
					: MessagePackSerializer.Serialize(new Dictionary<string, int> { { "response_code", 1 } });
				context.Response.Headers["RESPONSE-CODE"] = code.ToString();
				context.Response.Headers["DETAIL-RESPONSE-CODE"] = code.ToString();
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		} catch (HttpListenerException) {
		} catch (ObjectDisposedException) {
		}
	}

	public void Dispose()
	{
		m_Listener.Close();
	}
}
