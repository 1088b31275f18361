// Engine stand-in: runtime services. The Player (stubs/Player) drives time, input and scene loads through UnityEngine.Hosting.Host.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Texture2D> Images = new Dictionary<string, Texture2D>();

        /// <summary>The text asset NAME.txt under the Resources folder next to the program, or null.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }

            return new TextAsset { name = path, text = File.ReadAllText(file) };
        }

        /// <summary>Images are blank placeholders; other types load as text assets.</summary>
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Texture2D))
            {
                if (!Images.TryGetValue(path, out Texture2D image))
                {
                    image = new Texture2D(64, 64) { name = path };
                    Images[path] = image;
                }

                return image;
            }

            return Load(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }

    public static class Screen
    {
        public static int width => Host.ScreenWidth;
        public static int height => Host.ScreenHeight;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA");
                return Path.GetFullPath(string.IsNullOrEmpty(dir) ? "gamedata" : dir);
            }
        }

        public static void OpenURL(string url)
        {
            Host.Print("OpenURL " + url);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>min inclusive, max exclusive; min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        /// <summary>min and max inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (float) random.NextDouble() * (max - min);
        }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Host.HeldKeys.Contains(key);
        }

        /// <summary>The mouse on the screen, from the bottom left as the engine counts.</summary>
        public static Vector2 mousePosition => Host.MousePosition;

        /// <summary>True in the frame after the Player clicked (0) or right-clicked (1) a control.</summary>
        public static bool GetMouseButtonDown(int button) => Host.MouseDown == button;
    }

    public class Event
    {
        public static Event current { get; } = new Event();

        /// <summary>0 for the left mouse button, 1 for the right.</summary>
        public int button;
    }

    public class TextEditor
    {
        public string text = "";
        private bool selected;

        public void SelectAll()
        {
            selected = true;
        }

        public void Copy()
        {
            if (selected)
            {
                Host.Clipboard = text;
                Host.Print("Copied " + text.Length + " characters to the clipboard");
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print(message?.ToString());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.SceneRequest = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Host.SceneRequest = sceneBuildIndex;
            return new AsyncOperation();
        }
    }
}
