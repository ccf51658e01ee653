using System;

/// <summary>
/// The game's logger: log, warn and error go to the engine console (UnityEngine.Debug).
/// </summary>
public static class D
{
    public static void log(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    /// <summary>
    /// string.Format over the arguments. A plain string (no arguments) is printed as it is, so braces
    /// in it are harmless; a format that does not match its arguments is printed unformatted.
    /// </summary>
    public static void log(string format, params object[] args)
    {
        UnityEngine.Debug.Log(Format(format, args));
    }

    public static void warn(object msg)
    {
        UnityEngine.Debug.LogWarning(msg);
    }

    public static void error(object msg)
    {
        UnityEngine.Debug.LogError(msg);
    }

    private static string Format(string format, object[] args)
    {
        if (format == null || args == null || args.Length == 0) {
            return format;
        }
        try {
            return string.Format(format, args);
        } catch (FormatException) {
            return format + " [" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + "]";
        }
    }
}
