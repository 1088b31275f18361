/*
 * Draws the milestone page on each GUI pass. It first initialises the milestones from the game
 * state, then picks one of four lists with a toolbar. Every entry of that list becomes a 75-high
 * row in a scroll view, with a Claim button whose result goes to ShowToast.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The milestones page: the milestones of the chosen group with what they need, their reward
    /// and a "Claim" button; the claim's answer is shown as a toast.
    /// </summary>
    public class MilestonesUi : GuiBase
    {
        private static readonly string[] Groups = { "Newbie", "Progress", "Pets", "Challenges" };
        /// <summary>
        /// Static, so the chosen group is kept when the page is closed and reopened. Indexes 0 to 3
        /// map to Newbie, Progress, Pets and Challenges; any other value maps to Challenges.
        /// </summary>
        private static int group;
        private static Vector2 scrollPosition = Vector2.zero;

        public static void Show()
        {
            GameState state = App.State;
            Milestones milestones = state.Ext.MileStones;
            // Called on every pass, before the lists are read.
            milestones.Init(state);
            group = GUI.Toolbar(new Rect(Width(20), Height(45), Width(480), Height(30)), group, Groups);
            List<Milestone> list = group == 0 ? milestones.Newbie : group == 1 ? milestones.Progress : group == 2 ? milestones.Pets : milestones.Challenges;
            if (list.Count == 0)
            {
                GUI.Label(new Rect(Width(20), Height(90), Width(600), Height(25)), "You have claimed all newbie milestones.");
            }

            // The content height is list.Count * 75, matching the row step; for example, 6
            // milestones give 450.
            scrollPosition = TouchScrollView(new Rect(Width(20), Height(85), Width(920), Height(480)), scrollPosition,
                new Rect(0, 0, Width(900), Height(list.Count * 75)));
            int top = 0;
            foreach (Milestone milestone in list)
            {
                // Claimed is checked before achieved, so a claimed milestone shows as claimed.
                string status = milestone.Claimed ? "claimed" : milestone.Achieved ? "achieved" : "not achieved";
                GUI.Label(new Rect(Width(0), Height(top), Width(700), Height(70)),
                    milestone.Name + " (" + status + ")\n" + milestone.Description + "\nReward: " + milestone.RewardText);
                if (GUI.Button(new Rect(Width(720), Height(top + 20), Width(120), Height(30)), "Claim"))
                {
                    ShowToast(milestone.ClaimMilestone(state));
                }

                top += 75;
            }

            GUI.EndScrollView();
        }
    }
}
