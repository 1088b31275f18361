/*
 * Draws the overflow boost page on each GUI pass, reading everything from state.OverflowBoost. It
 * shows a points line, a Reset button that asks for confirmation, and one row for each Overflows
 * value except None. Each row holds the boost's name, value and cost, and a Buy button.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The overflow boosts page: each boost with its value and the cost of the next step, a "Buy"
    /// button per boost, and "Reset" to take them all back.
    /// </summary>
    public class OverflowUi : GuiBase
    {
        public static void Show()
        {
            GameState state = App.State;
            GUI.Label(new Rect(Width(20), Height(45), Width(600), Height(25)),
                "Overflow points: " + state.Statistic.OverFlowPoints().GuiText + " of " + state.Statistic.TotalOverflowPoints().GuiText);
            if (GUI.Button(new Rect(Width(800), Height(45), Width(120), Height(25)),
                new GUIContent("Reset", "Puts all overflow boosts back to their base values and returns the spent points, less a tenth of them.")))
            {
                ShowDialog("Reset overflow boosts", "Do you really want to reset all your overflow boosts? You lose 10% of the points you spent.",
                    () =>
                    {
                        // After the reset, the UCC bonus and the unicorn's CP bonus are set again
                        // from the boosts. The unicorn is found in AllPets by its type; List.Find
                        // gives null when no pet matches.
                        App.State.OverflowBoost.ResetOverflowBoosts(App.State);
                        App.State.OverflowBoost.SetUCCBonus(App.State);
                        App.State.OverflowBoost.SetCPBonusUnicorn(App.State.Ext.AllPets.Find(x => x.TypeEnum == PetType.Unicorn));
                    });
            }

            int top = 80;
            // Enum.GetValues lists values in order of their numbers, so the rows follow that
            // order. Rows start at 80 and step 32, so the fifth drawn row sits at 208.
            foreach (Overflows type in Enum.GetValues(typeof(Overflows)))
            {
                if (type == Overflows.None)
                {
                    continue;
                }

                OverflowBoosts boosts = state.OverflowBoost;
                // The tooltip is the boost's description. The shown name is the enum identifier
                // split by SpaceBeforeUppercase.
                GUI.Label(new Rect(Width(20), Height(top), Width(250), Height(28)),
                    new GUIContent(type.ToString().SpaceBeforeUppercase(), boosts.GetDescription(type)));
                GUI.Label(new Rect(Width(280), Height(top), Width(150), Height(28)), boosts.GetValueText(type));
                GUI.Label(new Rect(Width(440), Height(top), Width(200), Height(28)), "Cost: " + boosts.GetCost(type).GuiText);
                if (GUI.Button(new Rect(Width(650), Height(top), Width(80), Height(28)), "Buy"))
                {
                    boosts.BuyOverflowBoost(type, state);
                }

                top += 32;
            }
        }
    }
}
