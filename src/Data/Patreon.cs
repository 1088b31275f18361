/*
 * Holds a patron's tier, bonus type, name and text. BonusDesc turns the tier and bonus type into a
 * sentence naming the bonus percentage.
 */
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class Patreon
    {
        /// <summary>
        /// Defaults to 4. BonusDesc gives every tier other than 5 the scaled tier-4 figures.
        /// </summary>
        public int Tier = 4;
        public int BonusType;
        public string Name = "";
        public string Text = "";

        public string BonusDesc
        {
            get
            {
                // Tier 5 uses fixed percentages whatever the patron count.
                if (Tier == 5)
                {
                    if (BonusType == 1) return "Gives you 10% divinity boost.";
                    if (BonusType == 2) return "Gives you 15% pet exp boost.";
                    if (BonusType == 3) return "Gives you 50% pet free exp boost.";
                    if (BonusType == 4) return "Gives you 10% crafting speed boost.";
                    if (BonusType == 5) return "Gives you 10% baal power boost.";
                }
                else
                {
                    // Base tier-4 figures, raised in steps by App.T4Patreons. The thresholds are
                    // checked from the highest down so the first match wins: 25 patrons give 4%,
                    // 6% and 20%.
                    CDouble tier4DivinityBoost = 2;
                    CDouble tier4PetExpBoost = 3;
                    CDouble tier4PetFreeExpBoost = 10;
                    if (App.T4Patreons >= 30)
                    {
                     tier4DivinityBoost = 5;
                     tier4PetExpBoost = 7.5;
                     tier4PetFreeExpBoost = 25;
                    }
                    else if (App.T4Patreons >= 20)
                    {
                        tier4DivinityBoost = 4;
                        tier4PetExpBoost = 6;
                        tier4PetFreeExpBoost = 20;
                    }
                    else if (App.T4Patreons >= 10)
                    {
                        tier4DivinityBoost = 3;
                        tier4PetExpBoost = 4.5;
                        tier4PetFreeExpBoost = 15;
                    }
                
                    if (BonusType == 1) return "Gives you " + tier4DivinityBoost.GuiText + "% divinity boost.";
                    if (BonusType == 2) return "Gives you " + tier4PetExpBoost.GuiText + "% pet exp boost.";
                    if (BonusType == 3) return "Gives you " + tier4PetFreeExpBoost.GuiText + "% pet free exp boost.";
                    // Crafting speed and baal power reuse the divinity figure.
                    if (BonusType == 4) return "Gives you " + tier4DivinityBoost.GuiText + "% crafting speed boost.";
                    if (BonusType == 5) return "Gives you " + tier4DivinityBoost.GuiText + "% baal power boost.";
                }

                // Any bonus type outside 1 to 5 yields empty text.
                return "";
            }
        }
    }
}
