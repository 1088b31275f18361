// Engine stand-in: the engine's basic value types, objects and enums, with only the members the game uses.
namespace UnityEngine
{
    public class Object
    {
        internal string name = "";
    }

    public class MonoBehaviour : Object
    {
    }

    public class AsyncOperation
    {
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        /// <summary>
        /// Unity allocates pixel data for a new texture; this stub keeps only the size.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public static Vector2 zero => new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    /// <summary>
    /// Unity gives key codes fixed numbers; for example, Space is 32 and A is 97. Here the members
    /// are numbered 0, 1, 2 and so on in order, so integer casts differ.
    /// </summary>
    public enum KeyCode
    {
        None,
        A,
        C,
        D,
        S,
        W,
        Space,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }
}

namespace UnityEngine.UI
{
    // Named by an unused alias in the game (PetDungeonUi.StartDungeon.cs); the engine's slider widget is not used.
    public class Slider
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Imported by the game but nothing from it is used.
    internal class SocialPlatformsPlaceholder
    {
    }
}
