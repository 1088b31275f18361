/*
 * Builds the weighted prize table for a lucky draw from the current challenge and the draw
 * multipliers, and turns the weights into percentages. Open rebuilds that table, rolls a number
 * from 0 to 100, walks the running sum of chances to choose a prize, and hands the prize to Give.
 * Give changes the game state and returns the message shown to the player. The static info lists
 * are shared state that each PossibleDraws call replaces.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The prizes of a lucky draw and their chances. PossibleDraws builds the table for the current
    /// state and fills the two lists the shop's "Info" page shows: the prize (LuckyDrawInfo) and its
    /// chance (LuckyDrawInfoRight), row by row.
    /// </summary>
    public static class LuckyDraw
    {
        /// <summary>
        /// The values run from 0 (Physical) to 11 (ShadowSummon). PrizeName and Give treat
        /// ShadowSummon as their default case.
        /// </summary>
        public enum Prize
        {
            Physical,
            Mystic,
            Battle,
            Creating,
            Divinity,
            CreatingSpeed,
            PunyFood,
            StrongFood,
            MightyFood,
            GodlyLiquid,
            ChakraPill,
            ShadowSummon
        }

        /// <summary>
        /// Stat multipliers from draws stop at this value, like the stat rewards for ad points.
        /// </summary>
        public static readonly CDouble StatMultiCap = 10000000000L;

        /// <summary>
        /// Each PossibleDraws call assigns new lists instead of clearing these, so code that kept
        /// an earlier reference still sees the old rows. Row i of this list and row i of
        /// LuckyDrawInfoRight describe the same prize.
        /// </summary>
        public static List<string> LuckyDrawInfo = new List<string>();
        public static List<string> LuckyDrawInfoRight = new List<string>();

        /// <summary>
        /// The prizes that can be drawn now, with their chance in percent (they add up to 100).
        /// Stat prizes are left out in UBC, PGC, UAC and RTI and once their multiplier is capped,
        /// creating also in CBC; divinity is left out in DUC, OKBHC, UfCC and EMC. Rebuilds the
        /// info lists.
        /// </summary>
        public static List<ElementWithChance<Prize>> PossibleDraws(GameState state)
        {
            // These are relative weights. They become percentages only after the normalisation
            // step.
            var weights = new List<ElementWithChance<Prize>>();
            var challenge = state.Statistic.Challenge;
            bool statsAllowed = !(challenge == ChallengeType.UBC || challenge == ChallengeType.PGC ||
                                  challenge == ChallengeType.UAC || challenge == ChallengeType.RTI);
            // A capped stat is checked before the draw, and a draw multiplies it by 1.1, so it can
            // end up above the cap once. For example, 9.5e9 becomes 1.045e10, and that stat is
            // then left out of later tables.
            if (statsAllowed)
            {
                if (state.Multiplier.DrawMultiPhysical < StatMultiCap)
                    weights.Add(new ElementWithChance<Prize>(Prize.Physical, 12));
                if (state.Multiplier.DrawMultiMystic < StatMultiCap)
                    weights.Add(new ElementWithChance<Prize>(Prize.Mystic, 12));
                if (state.Multiplier.DrawMultiBattle < StatMultiCap)
                    weights.Add(new ElementWithChance<Prize>(Prize.Battle, 12));
                // Creating has one more exclusion than the other stats: the CBC challenge.
                if (state.Multiplier.DrawMultiCreating < StatMultiCap && challenge != ChallengeType.CBC)
                    weights.Add(new ElementWithChance<Prize>(Prize.Creating, 12));
            }

            // The divinity prize does not depend on the stat rules, so it can stay in the table
            // when every stat prize is out.
            if (challenge != ChallengeType.DUC && challenge != ChallengeType.OKBHC &&
                challenge != ChallengeType.UfCC && challenge != ChallengeType.EMC)
            {
                weights.Add(new ElementWithChance<Prize>(Prize.Divinity, 12));
            }

            // These seven prizes are always added, with weights 10 + 8 + 6 + 4 + 5 + 5 + 2 = 40.
            // The list is therefore never empty and the total is at least 40, so the division
            // below never divides by zero.
            weights.Add(new ElementWithChance<Prize>(Prize.CreatingSpeed, 10));
            weights.Add(new ElementWithChance<Prize>(Prize.PunyFood, 8));
            weights.Add(new ElementWithChance<Prize>(Prize.StrongFood, 6));
            weights.Add(new ElementWithChance<Prize>(Prize.MightyFood, 4));
            weights.Add(new ElementWithChance<Prize>(Prize.GodlyLiquid, 5));
            weights.Add(new ElementWithChance<Prize>(Prize.ChakraPill, 5));
            weights.Add(new ElementWithChance<Prize>(Prize.ShadowSummon, 2));

            // With every prize allowed, the total is 4 × 12 + 12 + 40 = 100, so each chance equals
            // its weight. In UBC the stats are out and the total is 52, so CreatingSpeed gets 10 ×
            // 100 / 52 ≈ 19.23 %.
            CDouble total = 0;
            foreach (var weight in weights)
            {
                total += weight.Chance;
            }

            var draws = weights.Select(x => new ElementWithChance<Prize>(x.Element, x.Chance * 100 / total)).ToList();
            LuckyDrawInfo = new List<string>();
            LuckyDrawInfoRight = new List<string>();
            foreach (var draw in draws)
            {
                // The divinity row is worked out from the divinity gain at the moment the table is
                // built, so the info text changes as that gain changes.
                LuckyDrawInfo.Add(PrizeName(state, draw.Element));
                LuckyDrawInfoRight.Add(draw.Chance.ToGuiText(true, 2) + " %");
            }

            return draws;
        }

        /// <summary>
        /// Draws one prize from PossibleDraws, gives it and returns what was received.
        /// </summary>
        public static string Open(GameState state)
        {
            // Because Open goes through PossibleDraws, every draw also refreshes the info lists.
            var draws = PossibleDraws(state);
            // The float overload of Random.Range can return 100 itself. Rounding can also make the
            // chances add up to slightly less than 100.
            double roll = UnityEngine.Random.Range(0f, 100f);
            // This is the fallback for a roll that is not below any running sum, in the two cases
            // above. The last prize in the table is then used.
            var prize = draws[draws.Count - 1].Element;
            double sum = 0;
            foreach (var draw in draws)
            {
                // The running sum picks the first prize whose upper bound is above the roll. With
                // the full table, a roll of 30 passes Physical (12) and Mystic (24) and stops at
                // Battle (36).
                sum += draw.Chance.Double;
                if (roll < sum)
                {
                    prize = draw.Element;
                    break;
                }
            }

            return Give(state, prize);
        }

        /// <summary>
        /// The text here must match what Give actually grants. Any change to an amount in Give
        /// needs the same change here.
        /// </summary>
        public static string PrizeName(GameState state, Prize prize)
        {
            switch (prize)
            {
                case Prize.Physical:
                    return "+10% Physical";
                case Prize.Mystic:
                    return "+10% Mystic";
                case Prize.Battle:
                    return "+10% Battle";
                case Prize.Creating:
                    return "+10% Creating";
                case Prize.Divinity:
                    return DivinityPrize(state).GuiText + " Divinity";
                case Prize.CreatingSpeed:
                    return "10 min creating speed";
                case Prize.PunyFood:
                    return "3 Puny Food";
                case Prize.StrongFood:
                    return "3 Strong Food";
                case Prize.MightyFood:
                    return "3 Mighty Food";
                case Prize.GodlyLiquid:
                    return "1 Godly Liquid";
                case Prize.ChakraPill:
                    return "1 Chakra Pill";
                default:
                    return "1 Shadow Summon";
            }
        }

        /// <summary>
        /// 20 minutes of the current divinity gain.
        /// </summary>
        private static CDouble DivinityPrize(GameState state)
        {
            // 1200 seconds make 20 minutes. At 5 divinity per second, the prize is 6000.
            return state.DivinityGainSec(true) * 1200;
        }

        /// <summary>
        /// Applies the prize to the state and returns the message. Unlike PrizeName, this method
        /// changes the game.
        /// </summary>
        private static string Give(GameState state, Prize prize)
        {
            switch (prize)
            {
                case Prize.Physical:
                    // Repeated draws compound: two Physical draws give 1.1 × 1.1 = 1.21.
                    state.Multiplier.DrawMultiPhysical *= 1.1;
                    return "Your lucky draw increased your Physical by 10% until you rebirth!";
                case Prize.Mystic:
                    state.Multiplier.DrawMultiMystic *= 1.1;
                    return "Your lucky draw increased your Mystic by 10% until you rebirth!";
                case Prize.Battle:
                    state.Multiplier.DrawMultiBattle *= 1.1;
                    return "Your lucky draw increased your Battle by 10% until you rebirth!";
                case Prize.Creating:
                    state.Multiplier.DrawMultiCreating *= 1.1;
                    return "Your lucky draw increased your Creating by 10% until you rebirth!";
                case Prize.Divinity:
                    // The amount is worked out again here at the moment of the draw, so it may
                    // differ from the figure shown in the info row.
                    var div = DivinityPrize(state);
                    // Both the divinity balance and the statistic since the last rebirth purchase
                    // are increased, so the two stay in step.
                    state.Divinity += div;
                    state.Statistic.DivGainedSinceRebirthBought += div;
                    return "Your lucky draw gave you " + div.GuiText + " divinity!";
                case Prize.CreatingSpeed:
                    // 600000 ms are 10 minutes, added to whatever time is still left.
                    state.CreatingSpeedBoniDuration += 600000;
                    return "Your lucky draw increased your creating speed to 300% for another 10 minutes!";
                case Prize.PunyFood:
                    state.Ext.PunyFood += 3;
                    return "Your lucky draw gave you three Puny Food!";
                case Prize.StrongFood:
                    state.Ext.StrongFood += 3;
                    return "Your lucky draw gave you three Strong Food!";
                case Prize.MightyFood:
                    state.Ext.MightyFood += 3;
                    return "Your lucky draw gave you three Mighty Food!";
                case Prize.GodlyLiquid:
                    state.PremiumBoni.GodlyLiquidCount++;
                    return "Your lucky draw gave you a Godly Liquid!";
                case Prize.ChakraPill:
                    state.PremiumBoni.ChakraPillCount++;
                    return "Your lucky draw gave you a Chakra Pill!";
                default:
                    state.PremiumBoni.UltimateShadowSummonCount++;
                    return "Your lucky draw gave you an Ultimate Shadow Summon!";
            }
        }
    }
}
