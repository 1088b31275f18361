using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The Event page: the event shop or the beach gathering game, and a button for each mini-game.
    /// A shown mini-game takes the whole screen until its Back.
    /// </summary>
    public class EventPage : GuiBase
    {
        public static EventPage Instance = new EventPage();

        /// <summary>
        /// The beach game is shown instead of the shop.
        /// </summary>
        public bool ShowBeach;

        /// <summary>
        /// The frame rate before a mini-game set its own; Back restores it.
        /// </summary>
        private static int FrameRate;

        public void Show()
        {
            // The beach game is 650 wide, so the buttons go to its right; beside the shop they
            // take the empty left column.
            int left = ShowBeach ? 700 : 10;
            if (GUI.Button(new Rect(Width(left), Height(110), Width(140), Height(30)), ShowBeach ? "Event Shop" : "Beach"))
            {
                ShowBeach = !ShowBeach;
            }

            if (GUI.Button(new Rect(Width(left), Height(160), Width(140), Height(30)), "Bat Shooting"))
            {
                FrameRate = Application.targetFrameRate;
                AreaBatShooting.IsShown = true;
            }

            if (GUI.Button(new Rect(Width(left), Height(200), Width(140), Height(30)), "Ghost Defender"))
            {
                FrameRate = Application.targetFrameRate;
                AreaGhostDefender.IsShown = true;
            }

            if (GUI.Button(new Rect(Width(left), Height(240), Width(140), Height(30)), "Defend Vampire"))
            {
                FrameRate = Application.targetFrameRate;
                AreaDefendVampire.IsShown = true;
            }

            if (ShowBeach)
            {
                EventGameUi.Instance.Show(20, 50);
            }
            else
            {
                EventUi.Instance.Show();
            }
        }

        /// <summary>
        /// Draws the shown mini-game and its Back, which ends it; false when none is shown.
        /// </summary>
        public static bool ShowMiniGame()
        {
            if (AreaBatShooting.IsShown)
            {
                AreaBatShooting.Instance.Show();
            }
            else if (AreaGhostDefender.IsShown)
            {
                AreaGhostDefender.Instance.Show();
            }
            else if (AreaDefendVampire.IsShown)
            {
                AreaDefendVampire.Instance.Show();
            }
            else
            {
                return false;
            }

            if (GUI.Button(new Rect(Width(870), Height(10), Width(80), Height(30)), "Back"))
            {
                if (AreaBatShooting.IsShown)
                {
                    AreaBatShooting.Instance.Close();
                }
                else if (AreaGhostDefender.IsShown)
                {
                    AreaGhostDefender.Instance.Close();
                }
                else
                {
                    AreaDefendVampire.Instance.Close();
                }

                Application.targetFrameRate = FrameRate;
            }

            return true;
        }

        /// <summary>
        /// Runs a frame of the shown mini-game; the others return at once.
        /// </summary>
        public static void UpdateMiniGames()
        {
            AreaBatShooting.Instance.Update();
            AreaGhostDefender.Instance.Update();
            AreaDefendVampire.Instance.Update();
        }
    }
}
