using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Base of the title, home and resource tests: the connecting indicator the requests show, the scene table, a
/// ScriptedServer for the actions and the server stand-in for files (Serve). Prefabs are not written:
/// Prefab/Screen/Part/List stand them in with the parts their code reaches.
/// </summary>
public abstract class TitleHomeTest : GameTest
{
	protected readonly ScriptedServer Server = new ScriptedServer(FreePort());
	readonly string m_Files = Path.Combine(DataPath, "server");
	bool m_Serving;

	protected TitleHomeTest()
	{
		HttpRequestManager.ConnectingObject = new GameObject("Connecting", typeof(ConnectingGadget));
		UnityEngine.Object.DontDestroyOnLoad(HttpRequestManager.ConnectingObject);
		// FileAccessor keeps the cache folder it first sees (a shared temporary one): these tests have their own.
		typeof(FileAccessor).GetField("cachePath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Path.Combine(DataPath, "cache"));
		foreach (string dir in new[] { m_Files, AppDefine.Constant.AssetBundlePath, FileAccessor.CachePath }) {
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
		}
		CMNResources.UnloadAll(true);	// the bundle list is one object that outlives tests
		PointNetworkAt(Server.Url);
		SceneTable.Register();
	}

	public override void Dispose()
	{
		base.Dispose();
		Server.Dispose();
	}

	/// <summary>A file at that path of the resource URL (the server stand-in serving a folder).</summary>
	protected void Serve(string path, byte[] bytes)
	{
		if (!m_Serving) {
			m_Serving = true;
			int port = FreePort();
			new Thread(() => GameServer.Program.Main(new[] { port.ToString(), m_Files })) { IsBackground = true }.Start();
			using (var client = new System.Net.Sockets.TcpClient()) {
				for (int i = 0; i < 100 && !client.Connected; i++) {
					try { client.Connect("127.0.0.1", port); } catch (System.Net.Sockets.SocketException) { Thread.Sleep(20); }
				}
			}
			NetworkSetting.Instance.useNetworkInfo.resUrl = "http://127.0.0.1:" + port + "/";
		}
		string file = Path.Combine(m_Files, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, bytes);
	}

	protected static string Md5(byte[] bytes) { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(bytes)); }

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	protected static FieldInfo Field(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(type.Name, name);
	}

	protected static void Set(object target, string field, object value) { Field(target.GetType(), field).SetValue(target, value); }

	/// <summary>Calls what the screen's prefab wires to a button or dialog answer.</summary>
	protected static void Press(object target, string method, params object[] args)
	{
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	/// <summary>The prefab "name" (outside the scene) with T; each named field of T gets a child object or component.</summary>
	protected static GameObject Prefab<T>(string name, params string[] fields) where T : Component
	{
		EngineLoop.RegisterScene(name, typeof(T));
		var prefab = (GameObject)Resources.Load(name);
		Wire(prefab.GetComponent<T>(), fields);
		return prefab;
	}

	protected static void Wire(Component target, params string[] fields)
	{
		foreach (string field in fields) {
			FieldInfo f = Field(target.GetType(), field);
			GameObject child = Child(target.gameObject, field);
			f.SetValue(target, f.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(f.FieldType));
		}
	}

	/// <summary>A Prefab that the running scene creates through its link of that name.</summary>
	protected static GameObject Screen<T>(string name, params string[] fields) where T : Component
	{
		GameObject prefab = Prefab<T>(name, fields);
		var link = new GameObject("Link " + name);
		link.SetActive(false);
		var linkPrefab = link.AddComponent<LinkPrefab>();
		linkPrefab.m_LinkAwake = false;
		linkPrefab.prefabName = name;
		link.transform.parent = ElveVia.SceneBase.Instance.transform;
		link.SetActive(true);
		return prefab;
	}

	/// <summary>A part the prefab makes when made (an object "name" with the component) and hands to function.</summary>
	protected static void Part(GameObject prefab, string name, Type component, string function)
	{
		EngineLoop.RegisterScene(name, component);
		var link = Child(prefab, "Link " + name).AddComponent<LinkPrefab>();
		link.prefabName = name;
		link.target = prefab;
		link.functionName = function;
	}

	/// <summary>A list (scroll view and adapter) in that field of the prefab's owner, of TItem items; gives the item prefab.</summary>
	protected static GameObject List<TItem>(GameObject prefab, Type owner, string field, params string[] itemFields) where TItem : Component
	{
		GameObject item = Prefab<TItem>(typeof(TItem).Name, itemFields);
		GameObject scroll = Child(prefab, "Scroll " + field);
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<CMNUIScrollView>();
		var adapter = Child(scroll, field).AddComponent<ListItemAdapter>();
		Set(adapter, "m_Prefab", item);
		Field(owner, field).SetValue(prefab.GetComponent(owner), adapter);
		return item;
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.SetActive(false);
		child.transform.parent = parent.transform;
		child.SetActive(true);
		return child;
	}
}
