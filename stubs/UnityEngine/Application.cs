// Stand-in for the Unity engine's Application (paths, platform, Quit, OpenURL, level loading), RuntimePlatform,
// AsyncOperation, and Network.player / NetworkPlayer.
//
// Host API (nothing in src/ calls these):
//   Application.SetPersistentDataPath(dir)  the writable folder (created if missing); PlayerPrefs keeps its file
//                                           there. Until set: <temp>/UnityStandIn/persistent.
//   Application.SetDataPath(dir)            the game's data folder (the Assets folder in the editor); until set:
//                                           <current directory>/Assets.
//   Application.SetStreamingAssetsPath(dir) until set: dataPath + "/StreamingAssets".
//   Application.SetPlatform(p)              the platform the game sees; RuntimePlatform.Android until set.
//   Application.IsQuitRequested / Application.QuitRequested
//                                           set / raised by Application.Quit(); the host then ends the run
//                                           (UnityEngine.StandIn.Engine.Quit()).
//   Application.OpenedURLs                  every URL given to OpenURL (also logged).
// LoadLevelAsync hands the load to UnityEngine.StandIn.Engine.LoadLevel (done at the end of the frame).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11,
    }

    public static class Application
    {
        static string sPersistent, sData, sStreaming;
        static readonly List<string> sUrls = new List<string>();

        public static RuntimePlatform platform { get; private set; } = RuntimePlatform.Android;
        public static void SetPlatform(RuntimePlatform p) { platform = p; }

        public static string persistentDataPath
        {
            get
            {
                if (sPersistent == null) SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent"));
                return sPersistent;
            }
        }
        public static void SetPersistentDataPath(string dir)
        {
            Directory.CreateDirectory(dir);
            sPersistent = Slashes(Path.GetFullPath(dir));
            PlayerPrefs.Unload();
        }

        public static string dataPath => sData ?? Slashes(Path.Combine(Directory.GetCurrentDirectory(), "Assets"));
        public static void SetDataPath(string dir) { sData = Slashes(Path.GetFullPath(dir)); }
        public static string streamingAssetsPath => sStreaming ?? dataPath + "/StreamingAssets";
        public static void SetStreamingAssetsPath(string dir) { sStreaming = Slashes(Path.GetFullPath(dir)); }
        static string Slashes(string p) => p.Replace('\\', '/').TrimEnd('/');

        /// <summary>The web page address of a web player; empty here (not a web player).</summary>
        public static string absoluteURL => string.Empty;
        /// <summary>The web player's page source address; empty here.</summary>
        public static string srcValue => string.Empty;
        /// <summary>Calls a function of the web page hosting a web player: there is none, so it is only logged.</summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall(" + functionName + ") ignored: no web page");
        }

        public static IReadOnlyList<string> OpenedURLs => sUrls;
        public static void OpenURL(string url) { sUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }

        public static bool IsQuitRequested { get; private set; }
        public static event Action QuitRequested;
        public static void Quit() { IsQuitRequested = true; Debug.Log("Application.Quit"); QuitRequested?.Invoke(); }

        /// <summary>Loads the level at the end of the frame; isDone turns true then.</summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            var op = new AsyncOperation();
            Engine.LoadLevel(index, () => op.isDone = true);
            return op;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public struct NetworkPlayer
    {
        public string ipAddress { get; internal set; }
    }

    public static class Network
    {
        /// <summary>This device on the network: the loopback address (the stand-in servers run there).</summary>
        public static NetworkPlayer player => new NetworkPlayer { ipAddress = "127.0.0.1" };
    }
}
