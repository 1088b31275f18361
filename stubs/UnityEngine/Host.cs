// Engine stand-in: the side that the host program (stubs/Player) sees. It holds the controls each frame recorded,
// the input aimed at them for the next frame, the held keys, the requested scene, the clipboard and the output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Hosting
{
    public class RecordedControl
    {
        public int Index;
        public string Kind;
        public string Text;
        public string Tooltip;
        public string Image;
        public string Value;
        /// <summary>The rectangle on the screen, after groups and scroll views.</summary>
        public Rect Rect;

        internal bool Clicked;
        internal string Typed;
        internal float? Slid;

        public override string ToString()
        {
            string line = $"{Index,4} {Kind} \"{Escape(Text)}\"";
            if (Value != null) line += $" [{Value}]";
            if (Image != null) line += $" <{Image}>";
            if (!string.IsNullOrEmpty(Tooltip)) line += $" tip=\"{Escape(Tooltip)}\"";
            return line + $" @{Rect.x:0},{Rect.y:0} {Rect.width:0}x{Rect.height:0}";
        }

        private static string Escape(string s)
        {
            return (s ?? "").Replace("\r", "").Replace("\n", "\\n");
        }
    }

    public static class Host
    {
        public const int ScreenWidth = 960;
        public const int ScreenHeight = 600;

        public static TextWriter Out = Console.Out;

        /// <summary>The controls of the last finished frame.</summary>
        public static List<RecordedControl> Controls { get; private set; } = new List<RecordedControl>();

        public static int? SceneRequest;
        public static string Clipboard;
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();

        /// <summary>Whether the input of the last frame reached the control it was aimed at.</summary>
        public static bool InputTaken { get; private set; }

        private static List<RecordedControl> frame = new List<RecordedControl>();
        private static readonly Stack<Vector2> Offsets = new Stack<Vector2>();
        private static Vector2 offset;
        private static RecordedControl target, hovered;
        private static string typed;
        private static float? slid;
        private static bool rightClick, taken;

        public static void Print(string line)
        {
            Out.WriteLine(line);
        }

        /// <summary>The middle of the last control clicked, from the bottom left; the button held down for the next frame, else -1.</summary>
        public static Vector2 MousePosition;
        public static int MouseDown = -1;

        public static void Click(RecordedControl control, bool right)
        {
            target = control;
            hovered = control;
            rightClick = right;
            MousePosition = new Vector2(control.Rect.x + control.Rect.width / 2, ScreenHeight - (control.Rect.y + control.Rect.height / 2));
            MouseDown = right ? 1 : 0;
        }

        public static void Type(RecordedControl control, string text)
        {
            target = control;
            typed = text;
        }

        public static void Slide(RecordedControl control, float value)
        {
            target = control;
            slid = value;
        }

        public static void Hover(RecordedControl control)
        {
            hovered = control;
        }

        public static void BeginFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Event.current.button = rightClick ? 1 : 0;
            GUI.tooltip = "";
            frame = new List<RecordedControl>();
            Offsets.Clear();
            offset = Vector2.zero;
            taken = false;
        }

        public static void EndFrame()
        {
            Controls = frame;
            InputTaken = target == null || taken;
            target = null;
            MouseDown = -1;
            typed = null;
            slid = null;
            rightClick = false;
        }

        internal static void PushOffset(float x, float y)
        {
            Offsets.Push(offset);
            offset = new Vector2(offset.x + x, offset.y + y);
        }

        internal static void PopOffset()
        {
            if (Offsets.Count > 0)
            {
                offset = Offsets.Pop();
            }
        }

        internal static RecordedControl Record(string kind, Rect position, GUIContent content, GUIStyle style)
        {
            Texture2D image = content.image ?? style?.normal.background;
            RecordedControl control = new RecordedControl
            {
                Index = frame.Count,
                Kind = kind,
                Text = content.text ?? "",
                Tooltip = content.tooltip,
                Image = image?.name,
                Rect = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height)
            };
            frame.Add(control);

            if (Matches(control, hovered) && !string.IsNullOrEmpty(control.Tooltip))
            {
                GUI.tooltip = control.Tooltip;
            }

            if (!taken && Matches(control, target))
            {
                taken = true;
                control.Clicked = typed == null && slid == null;
                control.Typed = typed;
                control.Slid = slid;
            }

            return control;
        }

        /// <summary>The same kind and text (a field's text may change) at the same place or the same position in the frame.</summary>
        private static bool Matches(RecordedControl control, RecordedControl aim)
        {
            if (aim == null || control.Kind != aim.Kind)
            {
                return false;
            }

            bool anyText = control.Kind == "TextField" || control.Kind == "HorizontalSlider";
            if (!anyText && control.Text != aim.Text)
            {
                return false;
            }

            Rect a = control.Rect, b = aim.Rect;
            bool samePlace = Math.Abs(a.x - b.x) < 0.5f && Math.Abs(a.y - b.y) < 0.5f &&
                             Math.Abs(a.width - b.width) < 0.5f && Math.Abs(a.height - b.height) < 0.5f;
            return samePlace || control.Index == aim.Index;
        }
    }
}
