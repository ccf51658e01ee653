// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUILayoutOption): nothing is drawn; the
// controls report the host's input and the pass records what was drawn.
//
// Host API (nothing in src/ calls these):
//   GUI.PressButton(string text, int nth = 1)
//                                 in the next frame's OnGUI pass (the next UnityEngine.StandIn.Engine.Tick frame),
//                                 the nth GUI.Button / GUILayout.Button whose text equals `text` returns true
//                                 (once), or a GUILayout.Toggle with that text flips. Unused in that frame, it lapses.
//   GUI.TypeText(string text)     in the next frame's OnGUI pass, the first TextField / TextArea call returns
//                                 `text` (cut to its maxLength) instead of its current value (once); lapses likewise.
//   GUI.Slide(float value)        in the next frame's OnGUI pass, the first HorizontalSlider returns `value` (kept within
//                                 its range) instead of its current value (once); lapses likewise.
//   GUI.Buttons, GUI.Labels       the button / toggle texts and the label texts drawn in the last frame's OnGUI pass
//                                 (empty if that frame drew none).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class GUI
    {
        // each host input keeps the frame it was given in and counts during the frame after it
        static string sClick, sText;
        static float? sSlide;
        static int sClickNth, sClickFrame = -9, sTextFrame = -9, sSlideFrame = -9, sPassFrame = -9;
        static readonly List<string> sButtons = new List<string>(), sLabels = new List<string>();
        static readonly string[] sNone = new string[0];

        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static IReadOnlyList<string> Buttons => sPassFrame == Engine.Frame ? sButtons : sNone;
        public static IReadOnlyList<string> Labels => sPassFrame == Engine.Frame ? sLabels : sNone;
        public static void PressButton(string text, int nth = 1) { sClick = text; sClickNth = nth; sClickFrame = Engine.Frame; }
        public static void TypeText(string text) { sText = text; sTextFrame = Engine.Frame; }
        public static void Slide(float value) { sSlide = value; sSlideFrame = Engine.Frame; }

        static void Pass()
        {
            if (sPassFrame != Engine.Frame) { sPassFrame = Engine.Frame; sButtons.Clear(); sLabels.Clear(); }
        }
        internal static bool Click(string text)
        {
            Pass();
            sButtons.Add(text ?? string.Empty);
            if (sClick == null || sClick != text || sClickFrame + 1 != Engine.Frame || --sClickNth > 0) return false;
            sClick = null;
            return true;
        }
        internal static string Type(string value, int maxLength)
        {
            if (sText == null || sTextFrame + 1 != Engine.Frame) return value;
            string t = sText; sText = null;
            return maxLength >= 0 && t.Length > maxLength ? t.Substring(0, maxLength) : t;
        }
        internal static void AddLabel(string text) { Pass(); sLabels.Add(text ?? string.Empty); }

        public static bool Button(Rect position, string text) => Click(text);
        public static void Label(Rect position, string text) { AddLabel(text); }
        public static string TextField(Rect position, string text) => Type(text, -1);
        public static string TextArea(Rect position, string text) => Type(text, -1);
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (sSlide == null || sSlideFrame + 1 != Engine.Frame) return value;
            float v = sSlide.Value; sSlide = null;
            return Mathf.Clamp(v, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
        }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public enum EventType { Repaint = 7 }

    /// <summary>The event an OnGUI call handles: the stand-in sends OnGUI once a frame, for its one pass, which
    /// draws, so the current event is always the repaint.</summary>
    public sealed class Event
    {
        public static Event current { get; } = new Event();
        public EventType type => EventType.Repaint;
    }

    /// <summary>A layout size hint; kept and unused.</summary>
    public sealed class GUILayoutOption
    {
        internal readonly string kind; internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("Height", height);

        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Click(text);
        public static void Label(string text, params GUILayoutOption[] options) { GUI.AddLabel(text); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => GUI.Type(text, maxLength);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.Click(text) ? !value : value;
        public static void Space(float pixels) { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
    }
}
