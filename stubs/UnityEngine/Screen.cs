// Stand-in for the Unity engine's Screen, SleepTimeout and SystemInfo: the display size is whatever the host
// sets with Screen.SetResolution (1280 x 720 until then); the device is this machine.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        /// <summary>Kept only; there is no display to dim.</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string deviceModel => RuntimeInformation.OSArchitecture + " " + System.Environment.MachineName;
    }
}
