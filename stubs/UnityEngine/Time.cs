// Stand-in for the Unity engine's Time: a clock that UnityEngine.StandIn.Engine advances by a fixed step per frame.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        /// <summary>Scaled seconds since the scene started (at the start of this frame).</summary>
        public static float time { get; internal set; }
        /// <summary>Scaled seconds of the last frame.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }
    }
}
