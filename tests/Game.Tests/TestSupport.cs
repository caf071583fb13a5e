using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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
		// AppScene pools the scene prefabs it loaded in a static; those of an earlier test are destroyed.
		typeof(AppScene).GetField("m_PoolSceneResource", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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
