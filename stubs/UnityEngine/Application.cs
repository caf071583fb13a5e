// Stand-in for the Unity engine (UnityEngine) for this project: Debug, Application, PlayerPrefs, SystemInfo, Screen, settings classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => true;
		public static bool developerConsoleVisible { get; set; }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Text(message)); }
		public static void Assert(bool condition, string message) { if (!condition) LogError("Assertion failed: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		/// <summary>
		/// Prints a line instead of pausing the editor as Unity does.
		/// </summary>
		public static void Break() { Console.Out.WriteLine("Debug.Break"); }
		public static void ClearDeveloperConsole() { }
	}

	public static class Application
	{
		const string ProductName = "Game";
		public static string productName => ProductName;
		public static string companyName => "DefaultCompany";
		public static string version { get; internal set; } = "1.0.0";
		public static string bundleIdentifier => "com." + companyName + "." + productName;
		public static string identifier => bundleIdentifier;
		public static string unityVersion => "5.6.0f3";

		/// <summary>
		/// The folder named by the environment variable UNITY_PERSISTENT_DATA_PATH, else
		/// &lt;local application data&gt;/DefaultCompany/Game; created when read.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
				{
					string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
					if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "unity-standin-data");
					p = Path.Combine(root, companyName, productName);
				}
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string temporaryCachePath
		{
			get
			{
				string p = Path.Combine(Path.GetTempPath(), companyName, productName);
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				switch (lang)
				{
					case "ja": return SystemLanguage.Japanese;
					case "en": return SystemLanguage.English;
					case "zh": return CultureInfo.CurrentUICulture.Name.Contains("Hant") || CultureInfo.CurrentUICulture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "ko": return SystemLanguage.Korean;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "es": return SystemLanguage.Spanish;
					case "it": return SystemLanguage.Italian;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		/// <summary>
		/// Fixed here; Unity reports the device's actual connection, including NotReachable when
		/// offline.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		// ---- levels ----
		public static string loadedLevelName => Engine.s_loadedLevelName;
		public static int loadedLevel => Engine.s_loadedLevel;
		public static int levelCount => Engine.s_sceneOrder.Count;
		public static bool isLoadingLevel => Engine.s_pendingScene != null;
		/// <summary>The scene is built at the end of the current frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestScene(name, null); }
		public static void LoadLevel(int index) { LoadLevel(index >= 0 && index < Engine.s_sceneOrder.Count ? Engine.s_sceneOrder[index] : null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestScene(name, op);
			return op;
		}
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(index >= 0 && index < Engine.s_sceneOrder.Count ? Engine.s_sceneOrder[index] : null); }
		public static bool CanStreamedLevelBeLoaded(string name) { return EngineLoop.IsSceneRegistered(name); }

		public static void Quit() { Engine.s_quitRequested = true; }
		/// <summary>
		/// Only prints the URL; Unity opens it with the system's default handler, such as a
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("Application.OpenURL: " + url); }

		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		/// <summary>
		/// Writes the PNG of a new texture the size of Screen rather than the rendered frame Unity
		/// captures, and ignores superSize, which Unity uses to scale up the image.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	/// <summary>Kept in &lt;persistentDataPath&gt;/PlayerPrefs.json, written on every change.</summary>
	public static class PlayerPrefs
	{
		sealed class Entry { public string t { get; set; } public string v { get; set; } }
		static Dictionary<string, Entry> s_data;
		static string s_loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		/// <summary>Read from the file on first use (and again when persistentDataPath has changed).</summary>
		static Dictionary<string, Entry> Data
		{
			get
			{
				string path = FilePath;
				if (s_data == null || s_loadedFrom != path)
				{
					s_data = new Dictionary<string, Entry>();
					s_loadedFrom = path;
					try
					{
						if (File.Exists(path))
							s_data = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>();
					}
					catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
				}
				return s_data;
			}
		}
		/// <summary>Forget what was read so the file is read again (for tests that change persistentDataPath).</summary>
		internal static void Reload() { s_data = null; }

		static void Set(string key, string type, string value) { Data[key] = new Entry { t = type, v = value }; Save(); }
		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }
		public static int GetInt(string key, int defaultValue)
		{
			return Data.TryGetValue(key, out Entry e) && e.t == "i" && int.TryParse(e.v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key, float defaultValue)
		{
			return Data.TryGetValue(key, out Entry e) && e.t == "f" && float.TryParse(e.v, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out Entry e) && e.t == "s" ? e.v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }
		public static void Save()
		{
			try { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not write " + FilePath + ": " + e.Message); }
		}
	}

	public static class SystemInfo
	{
		/// <summary>A random id made once and kept in &lt;persistentDataPath&gt;/DeviceId.txt beside the player prefs.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "DeviceId.txt");
				try
				{
					if (File.Exists(path))
					{
						string id = File.ReadAllText(path).Trim();
						if (id.Length > 0) return id;
					}
					string nid = Guid.NewGuid().ToString("N");
					File.WriteAllText(path, nid);
					return nid;
				}
				catch (Exception) { return "00000000000000000000000000000000"; }
			}
		}
		public static string deviceModel => "PC (" + RuntimeInformation.OSArchitecture + ")";
		public static string deviceName => "PC";
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		/// <summary>
		/// Fixed at 0 here; Unity reports the graphics device's memory in megabytes.
		/// </summary>
		public static int graphicsMemorySize => 0;
		public static string graphicsDeviceName => "Null Device";
		public static int processorCount => Environment.ProcessorCount;
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
	}

	/// <summary>A portrait phone screen of 720x1280 unless SetResolution changes it.</summary>
	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static float dpi { get; set; } = 320f;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_level = 3;
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { s_level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = index; }
	}

	/// <summary>The asset bundle download cache: nothing is kept, all space is free.</summary>
	public static class Caching
	{
		public static bool ready => true;
		public static bool enabled { get; set; } = true;
		public static long spaceOccupied => 0;
		public static long spaceFree => maximumAvailableDiskSpace;
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;
		public static bool CleanCache() { return true; }
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool MarkAsUsed(string url, int version) { return false; }
	}
}
