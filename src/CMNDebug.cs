using UnityEngine;

/// <summary>
/// The game's log: passes each message (and the object it is about) on to Debug, and keeps it for the
/// debug overlay's console log (CMNDebugDisp).
/// </summary>
public static class CMNDebug
{
	public static void Log(object message)
	{
		CMNDebugDisp.AddLog("Log", message);
		Debug.Log(message);
	}

	public static void Log(object message, Object context)
	{
		CMNDebugDisp.AddLog("Log", message);
		Debug.Log(message, context);
	}

	public static void LogWarning(object message)
	{
		CMNDebugDisp.AddLog("Warning", message);
		Debug.LogWarning(message);
	}

	public static void LogWarning(object message, Object context)
	{
		CMNDebugDisp.AddLog("Warning", message);
		Debug.LogWarning(message, context);
	}

	public static void LogError(object message)
	{
		CMNDebugDisp.AddLog("Error", message);
		Debug.LogError(message);
	}

	public static void LogError(object message, Object context)
	{
		CMNDebugDisp.AddLog("Error", message);
		Debug.LogError(message, context);
	}
}
