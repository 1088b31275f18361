using System;
using System.Collections.Generic;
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
            None,
            PetsVisit
        }

        /// <summary>
        /// The menu button of each page.
        /// </summary>
        private static readonly Dictionary<Pages, string> PageNames = new Dictionary<Pages, string>
        {
            { Pages.PetsVisit, "Pets" }
        };

        public static Pages CurrentPage = Pages.None;

        /// <summary>
        /// Set when crafting made more than 9000 anothings.
        /// </summary>
        public static bool Over9000Anothings;

        public Challenge ChallengeToStart;
        public bool ShouldShowRebirthDialog;
        public bool HigherCrystalPossible;
        public bool ShouldShowCloneEdit;
        public bool UpdateTimeOneClone;

        public static void ShowPage(Pages page)
        {
            CurrentPage = page;
        }

        /// <summary>
        /// Closes the open page.
        /// </summary>
        public void UncheckCurrencyToggles()
        {
            CurrentPage = Pages.None;
        }

        public static void InitPurchases()
        {
        }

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
            foreach (KeyValuePair<Pages, string> page in PageNames)
            {
                if (GUI.Button(new Rect(GuiBase.Width(left), GuiBase.Height(5), GuiBase.Width(100), GuiBase.Height(30)), page.Value))
                {
                    ShowPage(page.Key);
                }

                left += 105;
            }

            switch (CurrentPage)
            {
                case Pages.PetsVisit:
                    PetUi.Instance.Show();
                    break;
            }

            Statistic statistic = App.State.Statistic;
            GUI.Label(new Rect(GuiBase.Width(5), GuiBase.Height(575), GuiBase.Width(950), GuiBase.Height(25)),
                "Time played: " + statistic.TimePlayed.MsToGuiText() + "   Since rebirth: " +
                statistic.TimePlayedSinceRebirth.MsToGuiText() + "   Offline: " + Conv.MsToGuiText(statistic.TimeOffline * 1000));

            GuiBase.DrawMessages();
        }

        private void OnApplicationQuit()
        {
            App.SaveGameState();
        }
    }
}
