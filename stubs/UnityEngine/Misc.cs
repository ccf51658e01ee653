// Stand-in for small parts of the Unity engine: Handheld (movies), Profiler, Gizmos, Ray,
// RaycastHit, Physics (no physics: rays hit nothing) and LayerMask (the project's layer names).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        /// <summary>There is no movie player: nothing is shown and the call returns at once.</summary>
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { }
    }

    public static class Profiler
    {
        /// <summary>Native memory is not tracked here: 0.</summary>
        public static int GetRuntimeMemorySize(Object o) => 0;
        public static uint usedHeapSize => (uint)System.GC.GetTotalMemory(false);
    }

    /// <summary>Editor scene-view drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>What a ray hit; the UI stand-in fills it in for a click.</summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        /// <summary>No physics: nothing is ever hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
    }

    public struct LayerMask
    {
        // The engine's built-in layers; the project's own layers ("NewHand", "ViewRole", ...) were set in its
        // lost project settings, so each new name takes the next free user layer from 8 on (up to 31).
        static readonly Dictionary<string, int> sLayers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        int mMask;
        public int value { get => mMask; set => mMask = value; }
        public static implicit operator int(LayerMask mask) => mask.mMask;
        public static implicit operator LayerMask(int mask) => new LayerMask { mMask = mask };
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (sLayers)
            {
                if (sLayers.TryGetValue(layerName, out int l)) return l;
                int next = 8;
                foreach (int v in sLayers.Values) if (v >= next) next = v + 1;
                if (next > 31) return -1;
                sLayers[layerName] = next;
                return next;
            }
        }
    }
}
