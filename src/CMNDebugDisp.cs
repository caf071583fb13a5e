using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the debug overlay (drawn with the immediate GUI by a subclass): frame rate, memory, frame time,
/// the game's recent log lines (CMNDebug) in a list or in a window of their own, and commands to clear the
/// cache or the save data and to quit.
/// </summary>
public class CMNDebugDisp : MonoBehaviour
{
	/// <summary>
	/// Lines kept for the console log.
	/// </summary>
	private const int LOG_MAX = 100;
	/// <summary>
	/// Lines shown in the overlay's list (the window shows all).
	/// </summary>
	private const int LOG_VIEW_LINES = 10;

	private static List<string> s_Log = new List<string>();

	private bool m_ShowConsoleWindow = false;
	private float m_Fps = 0f;
	private float m_FpsTime = 0f;
	private int m_FpsFrames = 0;

	/// <summary>
	/// Keeps a log line for the console log (CMNDebug calls this for each message).
	/// </summary>
	public static void AddLog(string type, object message)
	{
		s_Log.Add(type + ": " + message);
		if (s_Log.Count > LOG_MAX)
		{
			s_Log.RemoveAt(0);
		}
	}

	protected virtual void Update()
	{
		m_FpsFrames++;
		m_FpsTime += Time.unscaledDeltaTime;
		if (m_FpsTime >= 1f)
		{
			m_Fps = m_FpsFrames / m_FpsTime;
			m_FpsFrames = 0;
			m_FpsTime = 0f;
		}
	}

	/// <summary>
	/// Hides the overlay.
	/// </summary>
	public virtual void Disable()
	{
		gameObject.SetActive(false);
	}

	protected void DrawFPS(GUIStyle style)
	{
		GUILayout.Box(string.Format("FPS:{0:0.0}", m_Fps), style);
	}

	protected void DrawMemory(GUIStyle style)
	{
		GUILayout.Box(string.Format("Mem:{0:0.0}MB", GC.GetTotalMemory(false) / (1024f * 1024f)), style);
	}

	/// <summary>
	/// Time of the last frame.
	/// </summary>
	protected void DrawProfile(GUIStyle style)
	{
		GUILayout.Label(string.Format("Frame:{0:0.0}ms Time:{1:0.0}s", Time.unscaledDeltaTime * 1000f, Time.realtimeSinceStartup), style);
	}

	/// <summary>
	/// The last log lines, with a button that opens them in a window.
	/// </summary>
	protected void DrawConsoleLog(GUIStyle style)
	{
		if (GUILayout.Button("Console", style))
		{
			m_ShowConsoleWindow = true;
		}
		for (int i = Math.Max(s_Log.Count - LOG_VIEW_LINES, 0); i < s_Log.Count; i++)
		{
			GUILayout.Label(s_Log[i]);
		}
	}

	/// <summary>
	/// Draws the console window while it is open; true when it was drawn (it then takes the whole overlay).
	/// </summary>
	protected bool DrawConsoleWindow()
	{
		if (!m_ShowConsoleWindow)
		{
			return false;
		}
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		if (GUILayout.Button("Close"))
		{
			m_ShowConsoleWindow = false;
		}
		foreach (string line in s_Log)
		{
			GUILayout.Label(line);
		}
		GUILayout.EndArea();
		return true;
	}

	protected void ClearConsoleLog()
	{
		s_Log.Clear();
	}

	/// <summary>
	/// Deletes the downloaded data (asset bundle cache and cache folder).
	/// </summary>
	protected void ClearCache()
	{
		FileAccessor.DeleteCacheAll();
	}

	/// <summary>
	/// Deletes PlayerPrefs and all save data.
	/// </summary>
	protected void ClearSaveData()
	{
		FileAccessor.DeleteSaveAll();
	}

	protected void QuitApplication()
	{
		Application.Quit();
	}
}
