using UnityEngine;

/// <summary>
/// The game's log: passes each message (and the object it is about) on to Debug.
/// </summary>
public static class CMNDebug
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void Log(object message, Object context)
	{
		Debug.Log(message, context);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogWarning(object message, Object context)
	{
		Debug.LogWarning(message, context);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	public static void LogError(object message, Object context)
	{
		Debug.LogError(message, context);
	}
}
