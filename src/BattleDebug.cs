/*
 * Static pass-through logging for battle code: each Log, LogWarning and LogError overload forwards
 * its message, and its context object when given, unchanged to the matching CMNDebug method.
 */
using UnityEngine;

public class BattleDebug
{
    public static void Log(object message)
    {
        CMNDebug.Log(message);
    }

    public static void Log(object message, Object context)
    {
        CMNDebug.Log(message, context);
    }



    public static void LogWarning(object message)
    {
        CMNDebug.LogWarning(message);
    }

    public static void LogWarning(object message, Object context)
    {
        CMNDebug.LogWarning(message, context);
    }



    public static void LogError(object message)
    {
        CMNDebug.LogError(message);
    }

    public static void LogError(object message, Object context)
    {
        CMNDebug.LogError(message, context);
    }
}
