using System;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The game scene: advances the game every frame; draws the page menu, the times played and
    /// the open page, and the queued messages over it; saves when the game is closed.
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

        /// <summary>
        /// Time played counts only while the game is open; offline progress does not add to it.
        /// </summary>
        private void Update()
        {
            long ms = (long) Math.Round(Time.deltaTime * 1000);
            App.State.Statistic.TimePlayed += ms;
            App.State.UpdateDuration(ms);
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

            Statistic statistic = App.State.Statistic;
            GUI.Label(new Rect(GuiBase.Width(5), GuiBase.Height(575), GuiBase.Width(950), GuiBase.Height(25)),
                "Time played: " + statistic.TimePlayed.MsToGuiText(true) + "   Since rebirth: " +
                statistic.TimePlayedSinceRebirth.MsToGuiText(true) + "   Offline: " + Conv.MsToGuiText(statistic.TimeOffline * 1000, true));

            GuiBase.DrawMessages();
        }

        private void OnApplicationQuit()
        {
            App.SaveGameState();
        }
    }
}
