// Stand-in for UnityEngine (Unity 4.6 engine API): immediate-mode GUI that records what OnGUI draws, and no-op Gizmos.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>One thing drawn by OnGUI in the last frame: kind ("Label", "Box", "Button", "TextField", "Toggle", "Texture"), text, rect, drawing object.</summary>
    public sealed class GUIRecord
    {
        public string kind;
        public string text;
        public Rect rect;
        public GameObject owner;
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public Font font;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();

        public GUIStyle() { }

        /// <summary>
        /// Only the normal state is copied, and hover, active and focused stay fresh. Unity's copy
        /// constructor copies every state.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            name = other.name; fontSize = other.fontSize; font = other.font; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
        }

        public static GUIStyle none { get { return new GUIStyle(); } }

        /// <summary>
        /// A string becomes a new style that carries only that name. Unity looks the name up in the
        /// current skin instead.
        /// </summary>
        public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(Texture image) { this.image = image; }

        public static GUIContent none { get { return new GUIContent(); } }
    }

    public sealed class GUISkin : Object
    {
        public Font font;
        public GUIStyle box = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle(), toggle = new GUIStyle(), window = new GUIStyle();
    }

    public static class GUI
    {
        static GUISkin s_skin;

        public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
        public static bool enabled = true;
        public static bool changed;
        public static int depth;
        public static GUISkin skin { get { return s_skin ?? (s_skin = new GUISkin()); } set { s_skin = value; } }

        internal static void Record(string kind, Rect rect, string text)
        {
            MonoBehaviour owner = EngineHost.s_guiOwner;
            EngineHost.s_gui.Add(new GUIRecord { kind = kind, text = text ?? "", rect = rect, owner = owner != null ? owner.gameObject : null });
        }

        /// <summary>
        /// A button or toggle reports a click only when the host's pending click text equals its
        /// label, and that click is then used up, so two controls with the same label can't both
        /// fire in one pass. Unity tests the mouse against the rect instead.
        /// </summary>
        internal static bool Clicked(string kind, Rect rect, string text)
        {
            Record(kind, rect, text);
            if (!enabled || EngineHost.s_click == null || EngineHost.s_click != (text ?? "")) return false;
            EngineHost.s_click = null;
            changed = true;
            return true;
        }

        public static void Label(Rect position, string text) { Record("Label", position, text); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
        public static void Label(Rect position, GUIContent content) { Record("Label", position, content.text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content.text); }
        public static void Label(Rect position, Texture image) { Record("Texture", position, ""); }

        public static void Box(Rect position, string text) { Record("Box", position, text); }
        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text); }
        public static void Box(Rect position, GUIContent content) { Record("Box", position, content.text); }

        public static bool Button(Rect position, string text) { return Clicked("Button", position, text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Clicked("Button", position, text); }
        public static bool Button(Rect position, GUIContent content) { return Clicked("Button", position, content.text); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Clicked("Button", position, content.text); }

        /// <summary>
        /// The text comes back unchanged, where Unity's returns what the user typed.
        /// </summary>
        public static string TextField(Rect position, string text) { Record("TextField", position, text); return text; }
        public static string TextField(Rect position, string text, int maxLength) { Record("TextField", position, text); return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { Record("TextField", position, text); return text; }

        public static bool Toggle(Rect position, bool value, string text) { return Clicked("Toggle", position, text) ? !value : value; }

        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, ""); }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        /// <summary>
        /// Every layout control gets this empty rect, and groups, spacing and size options do
        /// nothing, while Unity computes a rect for each control.
        /// </summary>
        static readonly Rect s_none = new Rect(0f, 0f, 0f, 0f);

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("Label", s_none, text); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Record("Box", s_none, text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked("Button", s_none, text); }
        public static string TextField(string text, params GUILayoutOption[] options) { GUI.Record("TextField", s_none, text); return text; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
