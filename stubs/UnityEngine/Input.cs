// Stand-in for the Unity engine's Input and KeyCode: there is no keyboard, mouse or touch screen, so the
// host feeds them.
//
// Host API (nothing in src/ calls these); "the next frame" is the next UnityEngine.StandIn.Engine.Tick frame:
//   Input.PressKey(KeyCode key)        the key is held during the next frame only (GetKey is true in it), and goes
//                                      down in it (GetKeyDown too).
//   Input.PressMouse(int button)       the button is held during the next frame only; it goes down in it unless it
//                                      was held in the frame before (a press in each of two frames is a drag).
//   Input.SetMousePosition(Vector3 p)  the pointer position in pixels (bottom-left origin), kept until changed.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, JoystickButton0 = 330,
    }

    public static class Input
    {
        // the frame in which each press was made; it counts during the frame after it
        static readonly Dictionary<KeyCode, int> sKeys = new Dictionary<KeyCode, int>();
        static readonly Dictionary<int, int> sButtons = new Dictionary<int, int>(), sHeld = new Dictionary<int, int>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) => sKeys.TryGetValue(key, out int f) && f + 1 == Engine.Frame;
        public static bool GetKeyDown(KeyCode key) => GetKey(key);
        public static bool GetMouseButton(int button) => sButtons.TryGetValue(button, out int f) && f + 1 == Engine.Frame;
        public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !(sHeld.TryGetValue(button, out int f) && f + 2 == Engine.Frame);

        public static void PressKey(KeyCode key) { sKeys[key] = Engine.Frame; }
        public static void PressMouse(int button) { if (sButtons.TryGetValue(button, out int f)) sHeld[button] = f; sButtons[button] = Engine.Frame; }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
    }
}
