/*
 * Draws the game progress page. On each draw it refreshes the shared Gameprogress instance from
 * the current app state, then stacks five labels down the page: overall progress, gods,
 * challenges, pets and god power, each formatted the same way by Percent.
 */
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The game progress page: the overall progress and its stage name, then the god, challenge,
    /// pet and god power parts with how they are counted.
    /// </summary>
    public class GameprogressUi : GuiBase
    {
        public static void Show()
        {
            Gameprogress progress = Gameprogress.Instance;
            // Runs on every draw, before any field below is read.
            progress.Init(App.State);
            GUI.Label(new Rect(Width(20), Height(45), Width(900), Height(25)),
                "Game progress: " + Percent(progress.OverallProgressPerc, progress.OverallProgressPoints) + "   Stage: " + progress.GameProgressName);
            GUI.Label(new Rect(Width(20), Height(80), Width(900), Height(70)),
                "Gods: " + Percent(progress.GodProgressPerc, progress.GodProgressPoints) + "\n" + progress.GodDesc);
            GUI.Label(new Rect(Width(20), Height(155), Width(900), Height(55)),
                "Challenges: " + Percent(progress.ChallengeProgressPerc, progress.ChallengeProgressPoints) + "\n" + progress.ChallengeDesc);
            // The pet label is by far the tallest box, leaving room for a long, multi-line
            // description.
            GUI.Label(new Rect(Width(20), Height(215), Width(900), Height(270)),
                "Pets: " + Percent(progress.PetProgressPerc, progress.PetProgressPoints) + "\n" + progress.PetDesc);
            GUI.Label(new Rect(Width(20), Height(490), Width(900), Height(55)),
                "God power: " + Percent(progress.GpSpentPerc, progress.GpSpentPoints) + "\n" + progress.GodPowerDesc);
        }

        private static string Percent(CDouble percent, CDouble points)
        {
            // Both values use the same ToGuiText arguments, so each part reads as the percent with
            // a % sign, then the points in parentheses.
            return percent.ToGuiText(false, 2, false) + "% (" + points.ToGuiText(false, 2, false) + ")";
        }
    }
}
