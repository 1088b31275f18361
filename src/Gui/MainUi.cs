using System;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The game scene: advances the game every frame and draws the page menu and the open page.
    /// </summary>
    public class MainUi : MonoBehaviour
    {
        public static MainUi Instance;

        public enum Pages
        {
            None
        }

        public static Pages CurrentPage = Pages.None;

        private void Awake()
        {
            Instance = this;
        }

        private void Update()
        {
            App.State.UpdateDuration((long) Math.Round(Time.deltaTime * 1000));
        }

        private void OnGUI()
        {
            App.UpdateResolutionInfo();
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "");

            int left = 5;
            foreach (Pages page in Enum.GetValues(typeof(Pages)))
            {
                if (page == Pages.None)
                {
                    continue;
                }

                if (GUI.Button(new Rect(GuiBase.Width(left), GuiBase.Height(5), GuiBase.Width(100), GuiBase.Height(30)), page.ToString()))
                {
                    CurrentPage = page;
                }

                left += 105;
            }
        }

        private void OnApplicationQuit()
        {
            Log.Info("Game closed");
        }
    }
}
