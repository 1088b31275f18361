using System.Linq;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// How many creations of one type something needs.
    /// </summary>
    public class CreationCost
    {
        public CDouble CountNeeded = 0;
        public Creation.CreationType TypeEnum;

        public CreationCost(CDouble countNeeded, Creation.CreationType type)
        {
            CountNeeded = countNeeded;
            TypeEnum = type;
        }

        /// <summary>
        /// True when there are enough creations of the cost's type, or when autoBuy is on and the
        /// missing ones may be bought with divinity (buying is unlocked and no Greedy God
        /// Challenge runs). The price is the buy cost times (120 - auto buy reduction)%. Unless
        /// ignoreDivinity is set the divinity must also cover it; buyMissing buys them right away.
        /// </summary>
        public static bool HasCreations(GameState state, CreationCost cost, bool autoBuy, bool buyMissing, bool ignoreDivinity)
        {
            Creation creation = state.AllCreations.FirstOrDefault(x => x.TypeEnum == cost.TypeEnum);
            if (creation == null)
            {
                return false;
            }
            if (creation.Count >= cost.CountNeeded)
            {
                return true;
            }
            if (!autoBuy || !state.IsBuyUnlocked || state.Statistic.Challenge == ChallengeType.GGC)
            {
                return false;
            }

            CDouble missing = cost.CountNeeded - creation.Count;
            CDouble price = missing * creation.BuyCost * (120 - state.PremiumBoni.AutoBuyCostReduction) / 100;
            if ((!ignoreDivinity || buyMissing) && state.Divinity < price)
            {
                return false;
            }
            if (buyMissing)
            {
                state.Divinity -= price;
                creation.count += missing;
                state.Statistic.TotalDivinitySpent += price;
            }
            return true;
        }
    }
}
