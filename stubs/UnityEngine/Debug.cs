// Stand-in for the Unity engine's Debug log: writes to the console (and to UnityEngine.StandIn.Engine.LogWritten).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => StandIn.Engine.WriteLog("Log", message);
        public static void LogWarning(object message) => StandIn.Engine.WriteLog("Warning", message);
        public static void LogError(object message) => StandIn.Engine.WriteLog("Error", message);
    }
}
