// Stands in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin, Event, EventType, TextAnchor) and
// the two uGUI widgets the game names (UnityEngine.UI Text and Slider). Nothing is drawn: OnGUI is
// never called by the player loop, a GUI.Button is never pressed, the widgets keep their values.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Text fields hand back the text they were given, and only the style, skin and widget
    /// properties keep any state.
    /// </summary>
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

    public class Event
    {
        public EventType type { get; set; } = EventType.Layout;
        /// <summary>
        /// This is never null here, unlike Unity, where Event.current is null outside OnGUI.
        /// </summary>
        public static Event current { get; set; } = new Event();
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize; font = other.font; alignment = other.alignment;
        }
        public int fontSize { get; set; }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle button { get; set; } = new GUIStyle { alignment = TextAnchor.MiddleCenter };
    }

    public static class GUI
    {
        public static Color contentColor { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool RepeatButton(Rect position, string text, GUIStyle style) { return false; }
        public static string TextArea(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { return text; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Slider : Behaviour
    {
        float m_value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get { return m_value; } set { m_value = Mathf.Clamp(value, minValue, maxValue); } }
    }
}
