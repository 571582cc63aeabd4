// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUILayoutUtility, GUIUtility, GUIContent,
// GUIStyle, GUISkin, Event, EventType, TextEditor, FocusType, ScaleMode). Nothing is drawn: a button answers true once
// for a click that UnityEngine.StandIn.InputFeed.ClickGUIButton fed for this frame, else false; toggles and sliders
// answer the value given, scroll views the position given, windows the rect given.
namespace UnityEngine
{
    /// <summary>
    /// Draws and lays out nothing and keeps no per-control state; the only state shared between
    /// calls is static: the skin, color, enabled flag, copy buffer and control-ID counter.
    /// </summary>
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum FocusType { Native, Keyboard, Passive }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, Ignore = 11, Used = 12
    }

    public sealed class Event
    {
        // OnGUI runs once a frame here: the current event is a key down in a frame where a key went down, else a
        // repaint, with the pointer at 0,0.
        static readonly Event s_Current = new Event { type = EventType.Repaint };

        public static Event current
        {
            get
            {
                s_Current.type = StandIn.InputFeed.s_KeysDown.Count > 0 ? EventType.KeyDown : EventType.Repaint;
                return s_Current;
            }
        }

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }

        /// <summary>
        /// The controlID is ignored and the event's own type is answered, whereas Unity filters the
        /// type by which control holds the hot control.
        /// </summary>
        public EventType GetTypeForControl(int controlID) { return type; }
    }

    public class GUIContent
    {
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }

        public string text { get; set; } = string.Empty;
        public Texture image { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }

        public TextAnchor alignment { get; set; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal readonly float value;
        internal GUILayoutOption(float value) { this.value = value; }
    }

    public static class GUIUtility
    {
        static int nextControlID = 1;

        public static int hotControl { get; set; }
        /// <summary>
        /// A plain static string here, not the system clipboard that Unity uses.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = string.Empty;

        /// <summary>
        /// The counter never resets, so each call gives a new ID, unlike Unity, where IDs restart
        /// with each OnGUI pass.
        /// </summary>
        public static int GetControlID(int hint, FocusType focus) { return nextControlID++; }
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
    }

    public class TextEditor
    {
        int selectStart, selectEnd;

        public string text { get; set; } = string.Empty;

        public void SelectAll() { selectStart = 0; selectEnd = text.Length; }

        public void Copy()
        {
            if (selectEnd > selectStart) GUIUtility.systemCopyBuffer = text.Substring(selectStart, selectEnd - selectStart);
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin s_Skin;

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static GUISkin skin { get { return s_Skin ?? (s_Skin = new GUISkin()); } set { s_Skin = value; } }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }

        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }

        public static bool Button(Rect position, string text) { return StandIn.InputFeed.TakeGUIClick(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return StandIn.InputFeed.TakeGUIClick(text); }
        public static bool Button(Rect position, GUIContent content) { return StandIn.InputFeed.TakeGUIClick(content.text); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return StandIn.InputFeed.TakeGUIClick(content.text); }

        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }

        /// <summary>
        /// The window function is never called here, so nothing inside the window runs; Unity calls
        /// it to draw the contents.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return clientRect; }
    }

    public static class GUILayoutUtility
    {
        // Nothing is laid out, so the last control's rect is empty.
        public static Rect GetLastRect() { return new Rect(); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(height); }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { }

        public static void Box(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }

        public static bool Button(string text, params GUILayoutOption[] options) { return StandIn.InputFeed.TakeGUIClick(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return StandIn.InputFeed.TakeGUIClick(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return StandIn.InputFeed.TakeGUIClick(content.text); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }

        public static void Space(float pixels) { }

        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
    }
}
