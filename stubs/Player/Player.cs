// The host example: plays the engine's part. It holds the scene table, creates a scene's behaviours, calls
// Awake and Start once, then Update and OnGUI every frame, and OnApplicationQuit on quit; it turns the
// commands it reads into frames and input, and prints what they ask for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;

namespace Player
{
    public class Player
    {
        /// <summary>The scenes of the build: 0 the start screen, 1 the game.</summary>
        public static readonly Type[] Scenes = { typeof(Assets.Scripts.Init), typeof(Assets.Scripts.Gui.MainUi) };

        /// <summary>
        /// Frames here advance by fixed steps of this length, and "wait" by steps of at most one
        /// second, rather than by the real time that passes between frames in Unity.
        /// </summary>
        public const float FrameSeconds = 1f / 30;

        private static readonly string[] Interactive = { "Button", "Toggle", "Toolbar", "SelectionGrid", "TextField", "HorizontalSlider" };

        private readonly TextWriter output;
        private List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        public int Scene { get; private set; } = -1;
        public bool HasQuit { get; private set; }

        public Player(TextWriter output)
        {
            this.output = output;
            Host.Out = output;
        }

        /// <summary>Runs the commands; the end of the input quits, as closing the window does, unless quitAtEnd is off.</summary>
        public void Run(TextReader commands, bool quitAtEnd = true)
        {
            if (Scene < 0)
            {
                LoadScene(0);
            }

            string line;
            while (!HasQuit && (line = commands.ReadLine()) != null)
            {
                Execute(line);
            }

            if (!HasQuit && quitAtEnd)
            {
                Execute("quit");
            }
        }

        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }

            output.WriteLine("> " + line);
            string[] parts = line.Split(' ', 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "screen":
                    output.WriteLine($"scene {Scene} ({Scenes[Scene].Name}), {Host.Controls.Count} controls");
                    foreach (RecordedControl control in Host.Controls)
                    {
                        output.WriteLine(control);
                    }

                    break;
                case "click":
                case "rclick":
                    Aim(rest, control => Host.Click(control, parts[0] == "rclick"));
                    break;
                case "hover":
                    Aim(rest, Host.Hover);
                    output.WriteLine("tooltip: " + GUI.tooltip);
                    break;
                case "type":
                case "slide":
                    string[] args = rest.Split(' ', 2);
                    string value = args.Length > 1 ? args[1] : "";
                    Aim(args[0], control =>
                    {
                        if (parts[0] == "type")
                        {
                            Host.Type(control, value);
                        }
                        else
                        {
                            Host.Slide(control, float.Parse(value, CultureInfo.InvariantCulture));
                        }
                    });
                    break;
                case "key":
                    string[] keyArgs = rest.Split(' ');
                    KeyCode key = Enum.Parse<KeyCode>(keyArgs[0], true);
                    int keyFrames = keyArgs.Length > 1 ? int.Parse(keyArgs[1]) : 1;
                    Host.HeldKeys.Add(key);
                    for (int i = 0; i < keyFrames; i++)
                    {
                        Frame(FrameSeconds);
                    }

                    Host.HeldKeys.Remove(key);
                    break;
                case "frames":
                    for (int i = int.Parse(rest); i > 0; i--)
                    {
                        Frame(FrameSeconds);
                    }

                    break;
                case "wait":
                    double left = double.Parse(rest, CultureInfo.InvariantCulture);
                    while (left > 0)
                    {
                        float seconds = (float) Math.Min(1, left);
                        Frame(seconds);
                        left -= seconds;
                    }

                    break;
                case "quit":
                    Call("OnApplicationQuit");
                    HasQuit = true;
                    break;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }

        /// <summary>Finds a control of the last frame by its number or its text, aims the input at it and runs the frame that takes it and one more.</summary>
        private void Aim(string which, Action<RecordedControl> aim)
        {
            RecordedControl control = Find(which);
            if (control == null)
            {
                output.WriteLine("no control " + which);
                return;
            }

            output.WriteLine(control);
            aim(control);
            Frame(FrameSeconds);
            if (!Host.InputTaken)
            {
                output.WriteLine("the control was not drawn again");
            }

            Frame(FrameSeconds);
        }

        private static RecordedControl Find(string which)
        {
            List<RecordedControl> controls = Host.Controls;
            if (int.TryParse(which, out int index))
            {
                return index >= 0 && index < controls.Count ? controls[index] : null;
            }

            IEnumerable<RecordedControl> interactive = controls.Where(c => Interactive.Contains(c.Kind));
            return interactive.FirstOrDefault(c => c.Text == which)
                   ?? controls.FirstOrDefault(c => c.Text == which)
                   ?? interactive.FirstOrDefault(c => c.Text.Contains(which, StringComparison.OrdinalIgnoreCase))
                   ?? controls.FirstOrDefault(c => c.Text.Contains(which, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>One frame: Update and OnGUI of every behaviour; then the scene that was asked for is loaded.</summary>
        public void Frame(float seconds)
        {
            Host.BeginFrame(seconds);
            Call("Update");
            // OnGUI runs once a frame here, whereas Unity calls it several times a frame: at least
            // once for layout and once for repaint, and again for each input event.
            Call("OnGUI");
            Host.EndFrame();
            if (Host.SceneRequest is int scene)
            {
                Host.SceneRequest = null;
                LoadScene(scene);
            }
        }

        public void LoadScene(int scene)
        {
            Scene = scene;
            // The previous scene's behaviours are simply replaced, so they never get the OnDisable
            // or OnDestroy that Unity sends when it unloads a scene.
            behaviours = new List<MonoBehaviour> { (MonoBehaviour) Activator.CreateInstance(Scenes[scene]) };
            output.WriteLine($"scene {scene} loaded: {Scenes[scene].FullName}");
            Call("Awake");
            Call("Start");
            Frame(FrameSeconds);
        }

        /// <summary>Calls the engine message on each behaviour that has it; an exception is printed, as the engine logs it, and the game goes on.</summary>
        private void Call(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                try
                {
                    method?.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    output.WriteLine($"Exception in {behaviour.GetType().Name}.{message}: {e.InnerException}");
                }
            }
        }
    }
}
