using UnityEngine;

/// <summary>
/// Logging helpers; a message goes to the engine's log at the level its type names. The int
/// level is the message's importance; every level is logged.
/// </summary>
public static class DebugUtils
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void Log(string message, LogType type)
    {
        switch (type)
        {
            case LogType.Warning:
                Debug.LogWarning(message);
                break;
            case LogType.Error:
                Debug.LogError(message);
                break;
            default:
                Debug.Log(message);
                break;
        }
    }

    public static void Log(string message, DebugMessageType type)
    {
        Log(message, (LogType)type);
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }

    public static void LogWarning(string message, int level)
    {
        Debug.LogWarning(message);
    }

    public static void LogWarning(string message, LogType type)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    public static void LogError(string message, int level)
    {
        Debug.LogError(message);
    }
}
