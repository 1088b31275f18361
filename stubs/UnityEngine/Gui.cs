// Engine stand-in: the immediate-mode GUI. It draws nothing: each call records a control of the current frame
// (its kind, text, tooltip and rectangle on the screen) and answers the input the Player aimed at it.
using System;
using System.Collections.Generic;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public string tooltip;
        public Texture2D image;

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }

        public GUIContent(Texture2D image)
        {
            this.image = image;
        }

        public GUIContent(Texture2D image, string tooltip)
        {
            this.image = image;
            this.tooltip = tooltip;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool richText;
        public float fixedWidth;
        public float fixedHeight;
        public Vector2 contentOffset;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            richText = other.richText;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            contentOffset = other.contentOffset;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            hover = new GUIStyleState { textColor = other.hover.textColor, background = other.hover.background };
            active = new GUIStyleState { textColor = other.active.textColor, background = other.active.background };
            onNormal = new GUIStyleState { textColor = other.onNormal.textColor, background = other.onNormal.background };
        }

        /// <summary>The height the wrapped text needs at this width, from an average glyph of half the font size.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            float size = fontSize > 0 ? fontSize : 13;
            int perLine = Math.Max(1, (int) (width / (size * 0.5f)));
            int lines = 0;
            foreach (string line in (content.text ?? "").Split('\n'))
            {
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            }

            return lines * size * 1.25f;
        }
    }

    public class GUISkin : Object
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

        public GUIStyle label => GetStyle("label");
        public GUIStyle textField => GetStyle("textfield");

        /// <summary>
        /// A style name the skin lacks gives a new blank style here, which is kept for later calls.
        /// Unity instead warns and returns the skin's error style.
        /// </summary>
        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.TryGetValue(styleName, out GUIStyle style))
            {
                style = new GUIStyle();
                styles[styleName] = style;
            }

            return style;
        }
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static string tooltip { get; set; } = "";

        public static void Label(Rect position, string text) => Host.Record("Label", position, new GUIContent(text), null);
        public static void Label(Rect position, string text, GUIStyle style) => Host.Record("Label", position, new GUIContent(text), style);
        public static void Label(Rect position, GUIContent content) => Host.Record("Label", position, content, null);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Host.Record("Label", position, content, style);
        public static void Label(Rect position, Texture2D image) => Host.Record("Label", position, new GUIContent(image), null);
        public static void Label(Rect position, Texture2D image, GUIStyle style) => Host.Record("Label", position, new GUIContent(image), style);

        public static void Box(Rect position, string text) => Host.Record("Box", position, new GUIContent(text), null);
        public static void Box(Rect position, string text, GUIStyle style) => Host.Record("Box", position, new GUIContent(text), style);
        public static void Box(Rect position, GUIContent content) => Host.Record("Box", position, content, null);

        public static void DrawTexture(Rect position, Texture2D image) => Host.Record("DrawTexture", position, new GUIContent(image), null);

        public static bool Button(Rect position, string text) => Button(position, new GUIContent(text), null);
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text), style);
        public static bool Button(Rect position, Texture2D image) => Button(position, new GUIContent(image), null);
        public static bool Button(Rect position, Texture2D image, GUIStyle style) => Button(position, new GUIContent(image), style);
        public static bool Button(Rect position, GUIContent content) => Button(position, content, null);

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return Host.Record("Button", position, content, style).Clicked;
        }

        public static bool Toggle(Rect position, bool value, string text) => Toggle(position, value, new GUIContent(text), null);
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => Toggle(position, value, new GUIContent(text), style);
        public static bool Toggle(Rect position, bool value, GUIContent content) => Toggle(position, value, content, null);

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            RecordedControl control = Host.Record("Toggle", position, content, style);
            if (control.Clicked)
            {
                value = !value;
            }

            control.Value = value ? "on" : "off";
            return value;
        }

        public static string TextField(Rect position, string text) => TextField(position, text, null);

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            RecordedControl control = Host.Record("TextField", position, new GUIContent(text), style);
            if (control.Typed != null)
            {
                text = control.Typed;
                control.Text = text;
            }

            return text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            RecordedControl control = Host.Record("HorizontalSlider", position, new GUIContent(""), null);
            if (control.Slid.HasValue)
            {
                value = Math.Clamp(control.Slid.Value, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
            }

            control.Value = value + " of " + leftValue + ".." + rightValue;
            return value;
        }

        public static int Toolbar(Rect position, int selected, string[] texts) => Toolbar(position, selected, texts, null);

        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style)
        {
            return SelectionGrid("Toolbar", position, selected, texts, texts.Length, style);
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => SelectionGrid(position, selected, texts, xCount, null);

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            return SelectionGrid("SelectionGrid", position, selected, texts, xCount, style);
        }

        /// <summary>Each cell is recorded as its own control; a click on a cell selects its index.</summary>
        private static int SelectionGrid(string kind, Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            int count = texts.Length;
            xCount = Math.Max(1, xCount);
            int rows = Math.Max(1, (count + xCount - 1) / xCount);
            float w = position.width / xCount, h = position.height / rows;
            int result = selected;
            for (int i = 0; i < count; i++)
            {
                Rect cell = new Rect(position.x + i % xCount * w, position.y + i / xCount * h, w, h);
                RecordedControl control = Host.Record(kind, cell, new GUIContent(texts[i]), style);
                if (control.Clicked)
                {
                    result = i;
                }

                control.Value = i == selected ? "selected" : null;
            }

            return result;
        }

        /// <summary>
        /// Unity clips the group's contents to its rectangle; this stub only shifts them, so
        /// controls outside the group are still recorded.
        /// </summary>
        public static void BeginGroup(Rect position)
        {
            Host.PushOffset(position.x, position.y);
        }

        public static void EndGroup()
        {
            Host.PopOffset();
        }

        /// <summary>
        /// Unity clips the view and returns the scroll position the user moved to; this stub clips
        /// nothing and always returns the given position unchanged.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Host.PushOffset(position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            Host.PopOffset();
        }
    }
}
