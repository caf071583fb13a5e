using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and no save data. persistentDataPath is one folder for the
/// test run (FileAccessor keeps the first path it sees), emptied before each test.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		EngineLoop.Reset();
		Clean();
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		Clean();
	}

	static void Clean()
	{
		SaveDataAccessor.DeleteAll();
		if (Directory.Exists(DataPath)) {
			foreach (string f in Directory.GetFiles(DataPath)) File.Delete(f);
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
		return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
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
}
