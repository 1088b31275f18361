/*
 * Runs the game scene as a Unity component. Update turns each frame's delta time into
 * milliseconds, adds them to the time played and advances the game state by the same amount. OnGUI
 * draws one row of page buttons, then the page chosen by the static CurrentPage, a time line, and
 * the queued messages on top. CurrentPage and Instance are static, so other screens switch pages
 * through ShowPage and reach this object through Instance, which Awake sets. To ask for a rebirth
 * confirmation, set ChallengeToStart before ShouldShowRebirthDialog; the next OnGUI pass then
 * opens the dialog once.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using Assets.Scripts.PetVillage;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The game scene: advances the game every frame; draws the page menu, the times played and
    /// the open page, and the queued messages over it; saves when the game is closed.
    /// </summary>
    public class MainUi : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it holds the MainUi that woke last.
        /// </summary>
        public static MainUi Instance;

        /// <summary>
        /// None means no page: the switch in OnGUI has no case for it, so only the menu bar, time
        /// line and messages are drawn.
        /// </summary>
        public enum Pages
        {
            None,
            PetsVisit,
            SpaceDim,
            RTI,
            Planet,
            Multiverse,
            Village,
            Event,
            PetCards,
            Adventure,
            Challenges,
            Overflow,
            Milestones,
            Progress,
            Shop
        }

        /// <summary>
        /// The menu button of each page.
        /// </summary>
        private static readonly Dictionary<Pages, string> PageNames = new Dictionary<Pages, string>
        {
            { Pages.PetsVisit, "Pets" },
            { Pages.SpaceDim, "Space Dim" },
            { Pages.RTI, "RTI" },
            { Pages.Planet, "Planet" },
            { Pages.Multiverse, "Multiverse" },
            { Pages.Village, "Village" },
            { Pages.Event, "Event" },
            { Pages.PetCards, "Pet Cards" },
            { Pages.Adventure, "Adventure" },
            { Pages.Challenges, "Challenges" },
            { Pages.Overflow, "Overflow" },
            { Pages.Milestones, "Milestones" },
            { Pages.Progress, "Progress" },
            { Pages.Shop, "Shop" }
        };

        /// <summary>
        /// Static and shared by all code. ShowPage and the menu buttons set it, and the switch in
        /// OnGUI reads it on every GUI pass.
        /// </summary>
        public static Pages CurrentPage = Pages.None;

        /// <summary>
        /// Set when crafting made more than 9000 anothings.
        /// </summary>
        public static bool Over9000Anothings;

        /// <summary>
        /// ShowRebirthDialog reads these values. Set them before ShouldShowRebirthDialog so the
        /// dialog names the intended challenge and shows the crystal hint when it applies.
        /// </summary>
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
            ShopUi.Instance.Init();
        }

        private void Awake()
        {
            // Other code can use Instance only after this runs. AdventureUi is initialised here
            // once, when the scene object wakes.
            Instance = this;
            Adv.AdventureUi.Instance.Init();
        }

        /// <summary>
        /// Time played counts only while the game is open; offline progress does not add to it.
        /// </summary>
        private void Update()
        {
            // Time.deltaTime is in seconds, so 0.0166 s becomes Math.Round(16.6) = 17 ms. The same
            // rounded value goes to the statistic and to the game update, which keeps both in
            // step.
            long ms = (long) Math.Round(Time.deltaTime * 1000);
            App.State.Statistic.TimePlayed += ms;
            App.State.UpdateDuration(ms);
            EventPage.UpdateMiniGames();
        }

        private void OnGUI()
        {
            App.UpdateResolutionInfo();
            // A full-screen empty box drawn first as the backdrop. IMGUI draws in call order, so
            // everything after it lies on top.
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "");
            // While a mini-game is shown, the menu, page and time line are skipped. Messages are
            // still drawn, so dialogs and toasts stay visible.
            if (EventPage.ShowMiniGame())
            {
                GuiBase.DrawMessages();
                return;
            }

            // The menu buttons share one row across the screen.
            float buttonWidth = Math.Min(100, 950f / PageNames.Count - 3);
            // With the 14 entries in PageNames, each button is min(100, 950 / 14 - 3) ≈ 64.9 wide
            // with a gap of 3. The first starts at 5 and the last ends near 952; adding a page
            // narrows every button.
            float left = 5;
            // Buttons follow the dictionary's enumeration order. A click only sets CurrentPage,
            // and the switch below draws the new page in the same pass.
            foreach (KeyValuePair<Pages, string> page in PageNames)
            {
                if (GUI.Button(new Rect(GuiBase.Width(left), GuiBase.Height(5), GuiBase.Width(buttonWidth), GuiBase.Height(30)), page.Value))
                {
                    ShowPage(page.Key);
                }

                left += buttonWidth + 3;
            }

            switch (CurrentPage)
            {
                case Pages.PetsVisit:
                    PetUi.Instance.Show();
                    break;
                case Pages.Challenges:
                    ChallengesArea.Instance.ShowPage();
                    break;
                case Pages.Overflow:
                    OverflowUi.Show();
                    break;
                case Pages.Milestones:
                    MilestonesUi.Show();
                    break;
                case Pages.Progress:
                    GameprogressUi.Show();
                    break;
                case Pages.Shop:
                    ShopUi.Instance.Show();
                    break;
                case Pages.Event:
                    EventPage.Instance.Show();
                    break;
                case Pages.PetCards:
                    PetCardUi.Instance.Show();
                    break;
                case Pages.Adventure:
                    Adv.AdventureUi.Show();
                    break;
                case Pages.SpaceDim:
                    SpaceDimUi.Instance.Show();
                    break;
                case Pages.RTI:
                    RtiUi.Instance.Show();
                    break;
                case Pages.Planet:
                    PlanetUi.Show();
                    break;
                case Pages.Multiverse:
                    MV.MultiverseUi.Show();
                    break;
                case Pages.Village:
                    PetVillageUi.Instance.Show();
                    // Tile options are drawn only for a tile index above 0 while no tile tab is
                    // open.
                    if (PetVillageUi.Instance.SelectedTileIndex > 0 && PetVillageUi.Instance.CurrentTab == TileType.None)
                    {
                        PetVillageUi.Instance.ShowTileOptions();
                    }

                    break;
            }

            // TimeOffline is multiplied by 1000 before formatting because MsToGuiText takes
            // milliseconds.
            Statistic statistic = App.State.Statistic;
            GUI.Label(new Rect(GuiBase.Width(5), GuiBase.Height(575), GuiBase.Width(950), GuiBase.Height(25)),
                "Time played: " + statistic.TimePlayed.MsToGuiText() + "   Since rebirth: " +
                statistic.TimePlayedSinceRebirth.MsToGuiText() + "   Offline: " + Conv.MsToGuiText(statistic.TimeOffline * 1000));

            // The flag is cleared before the dialog opens, so one request queues one dialog
            // instead of one per GUI pass.
            if (ShouldShowRebirthDialog)
            {
                ShouldShowRebirthDialog = false;
                ShowRebirthDialog();
            }

            // Drawn last so that messages and dialogs lie above the page.
            GuiBase.DrawMessages();
        }

        /// <summary>
        /// Asks before the rebirth that starts ChallengeToStart (in hard mode when hard mode
        /// challenges are shown); cancelling leaves all as it was.
        /// </summary>
        private void ShowRebirthDialog()
        {
            // ChallengeToStart and the hard-mode setting are copied when the dialog opens. The
            // confirm lambda uses these copies, so changing either while the dialog is open does
            // not change what starts.
            Challenge challenge = ChallengeToStart;
            bool hardMode = App.State.GameSettings.HardModeChallenges;
            string crystals = HigherCrystalPossible ? "\nYour crystals can still be improved in the crystal factory." : "";
            GuiBase.ShowDialog("Rebirth", "Do you want to rebirth and start the " + (hardMode ? "hard mode " : "") + challenge.Name + "?\n" +
                challenge.RebirthTypeDescription + crystals, () => challenge.Start(App.State, hardMode), null, "Rebirth", "Cancel");
        }

        private void OnApplicationQuit()
        {
            App.SaveGameState();
        }
    }
}
