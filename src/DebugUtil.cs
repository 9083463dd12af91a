using UnityEngine;

/// <summary>
/// Logging wrapper over UnityEngine.Debug.
/// </summary>
public static class DebugUtil
{
    public static void Error(string message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// The message is used as a format only when arguments are given, so a plain message may hold
    /// braces.
    /// </summary>
    public static void Warn(string format, params object[] args)
    {
        Debug.LogWarning(args.Length == 0 ? format : string.Format(format, args));
    }
}
