// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility, GUISkin, GUIStyle) and the legacy
// GUIElement components (GUITexture, GUIText): nothing is drawn; each control is recorded for Engine and
// GUI.Button reports a left-button release inside its rect.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public sealed class Font : Object { }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float fixedWidth { get; set; }
        public static GUIStyle none { get; } = new GUIStyle();
    }

    public sealed class GUISkin : ScriptableObject
    {
        public Font font { get; set; }
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
    }

    public class GUI
    {
        static readonly GUISkin defaultSkin = new GUISkin { name = "GameSkin" };
        static GUISkin current;
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 offset;

        public static GUISkin skin { get { return current ?? defaultSkin; } set { current = value; } }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static bool enabled { get; set; } = true;

        /// <summary>Called by Engine before each behaviour's OnGUI (Unity resets this state per call).</summary>
        internal static void BeginPass()
        {
            enabled = true;
            color = backgroundColor = Color.white;
            groups.Clear();
            offset = Vector2.zero;
        }

        internal static Rect Abs(Rect r) { return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height); }

        public static void BeginGroup(Rect position) { groups.Push(offset); offset = new Vector2(offset.x + position.x, offset.y + position.y); }
        public static void EndGroup() { if (groups.Count > 0) offset = groups.Pop(); }

        public static bool Button(Rect position, string text)
        {
            var c = Engine.RecordGui("Button", text, Abs(position));
            // Only a release inside the rect counts, unlike Unity, which also needs the press to
            // have started on the same button. The first button hit in a pass takes the click.
            if (!enabled || Engine.clickUsed || !Input.GetMouseButtonUp(0)) return false;
            var m = Input.mousePosition;
            if (!c.Rect.Contains(new Vector2(m.x, Screen.height - m.y))) return false;
            Engine.clickUsed = true;
            return true;
        }

        public static void Label(Rect position, string text) { Engine.RecordGui("Label", text, Abs(position)); }
        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            Engine.RecordGui("DrawTexture", ReferenceEquals(image, null) ? null : image.name, Abs(position));
        }
        public static string TextField(Rect position, string text)
        {
            if (Engine.nextTextField != null) { text = Engine.nextTextField; Engine.nextTextField = null; }
            Engine.RecordGui("TextField", text, Abs(position));
            return text;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly bool width;
        internal readonly float value;
        internal GUILayoutOption(bool width, float value) { this.width = width; this.value = value; }
    }

    /// <summary>Layout is kept plain: areas shift like groups, each label takes the next line of its area.</summary>
    public class GUILayout
    {
        static float lineY;

        public static void BeginArea(Rect screenRect) { GUI.BeginGroup(screenRect); lineY = 0; }
        public static void EndArea() { GUI.EndGroup(); }
        /// <summary>
        /// The position comes back unchanged, and the view neither clips nor shifts the controls
        /// inside it, unlike Unity's scroll view.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(true, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(false, height); }
        public static void Label(string text, params GUILayoutOption[] options)
        {
            // Each label gets a fixed 100 by 20 box unless options set its size, unlike Unity,
            // which sizes a label to its text.
            float w = 100, h = 20;
            foreach (var o in options) if (o.width) w = o.value; else h = o.value;
            Engine.RecordGui("LayoutLabel", text, GUI.Abs(new Rect(0, lineY, w, h)));
            lineY += h;
        }
    }

    public class GUIUtility
    {
        /// <summary>
        /// This does nothing, so recorded rects are never rotated, unlike Unity, which rotates the
        /// GUI matrix.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public class GUIElement : Behaviour { }

    public sealed class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
        /// <summary>Screen rect in mouse coordinates (origin bottom-left): the pixel inset.</summary>
        public Rect GetScreenRect() { return pixelInset; }
    }

    public sealed class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public Vector2 pixelOffset { get; set; }
    }
}
