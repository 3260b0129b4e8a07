// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine: GUI, GUILayout, GUIStyle, Event).
// Nothing is drawn: what OnGUI shows is collected as text, and a button is clicked by its label.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

    public class Event
    {
        public static Event current { get; internal set; } = new Event();
        public EventType type = EventType.Layout;
        public Vector2 mousePosition;
        public int button;
        public void Use() => type = EventType.Used;
    }

    public class GUIStyleState { public Color textColor = Color.white; }
    public class GUIStyle
    {
        public int fontSize;
        public bool wordWrap, richText;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; wordWrap = other.wordWrap; richText = other.richText; normal = new GUIStyleState { textColor = other.normal.textColor }; }
    }
    public class GUISkin
    {
        public GUIStyle textArea = new GUIStyle { wordWrap = true }, button = new GUIStyle(), label = new GUIStyle(), box = new GUIStyle(), window = new GUIStyle();
    }
    public class GUILayoutOption
    {
        internal readonly float width;
        internal GUILayoutOption(float width) { this.width = width; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static int depth { get; set; }
        public static GUISkin skin { get; } = new GUISkin();
        static readonly List<string> shown = new List<string>();
        static readonly HashSet<string> pendingClicks = new HashSet<string>(), clicks = new HashSet<string>();
        static Vector3 lastMouse;

        /// <summary>Texts shown through IMGUI in the last frame (window titles, buttons, text areas).</summary>
        public static IReadOnlyList<string> Shown { get { lock (shown) return shown.ToArray(); } }
        /// <summary>The user clicks the IMGUI button with this label in the next frame.</summary>
        public static void ClickButton(string label) { lock (pendingClicks) pendingClicks.Add(label); }

        internal static void BeginFrame()
        {
            lock (shown) shown.Clear();
            lock (pendingClicks) { clicks.Clear(); clicks.UnionWith(pendingClicks); pendingClicks.Clear(); }
            var e = new Event { mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) };
            if (Input.GetMouseButtonDown(0)) e.type = EventType.MouseDown;
            else if (Input.GetMouseButtonUp(0)) e.type = EventType.MouseUp;
            else if (Input.GetMouseButton(0) && Input.mousePosition != lastMouse) e.type = EventType.MouseDrag;
            else e.type = EventType.Repaint;
            lastMouse = Input.mousePosition;
            Event.current = e;
        }
        internal static void EndFrame() => clicks.Clear();
        internal static void Show(string text) { lock (shown) if (!shown.Contains(text)) shown.Add(text); }
        internal static bool Clicked(string label) => clicks.Contains(label);

        /// <summary>
        /// The window function is called once and the rectangle comes back unchanged, where Unity
        /// may return a moved or resized rectangle.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Show(text);
            func(id);
            return clientRect;
        }
        /// <summary>
        /// This does nothing, so windows never move; in Unity it lets the user drag the window.
        /// </summary>
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption(width);
        public static bool Button(string text, params GUILayoutOption[] options) { GUI.Show(text); return GUI.Clicked(text); }
        /// <summary>
        /// The text is returned unchanged, as nothing can be typed here, where Unity returns the
        /// text as the user edited it.
        /// </summary>
        public static string TextArea(string text, params GUILayoutOption[] options) { GUI.Show(text); return text; }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => TextArea(text, options);
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Show(text);
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
    }
}
