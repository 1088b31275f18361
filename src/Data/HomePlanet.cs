using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The home planet: its upgrade level, the Baal Power and god power gained there, and the
    /// ultimate beings that live on it (V1 tiers 1 to 5, V2 tiers 1 to 7).
    /// </summary>
    public class HomePlanet : Serializer
    {
        public bool IsCreated;
        public CDouble UpgradeLevel = 0;

        /// <summary>
        /// The upgrade level from before an Ultimate Arty Challenge, given back when it ends.
        /// </summary>
        public CDouble UpgradeLevelArtyChallenge = 0;
        public CDouble BaalPower = 0;
        public CDouble TotalGainedGodPower = 0;
        public List<UltimateBeing> UltimateBeings = new List<UltimateBeing>();
        public List<UltimateBeingV2> UltimateBeingsV2 = new List<UltimateBeingV2>();

        public HomePlanet()
        {
            for (int tier = 1; tier <= 5; tier++)
            {
                UltimateBeings.Add(new UltimateBeing { Tier = tier });
            }
            for (int tier = 1; tier <= 7; tier++)
            {
                UltimateBeingsV2.Add(new UltimateBeingV2 { Tier = tier });
            }
        }

        /// <summary>
        /// The planet level: the upgrade level plus one level per P.Baal of the best Day Baal
        /// Challenge.
        /// </summary>
        public CDouble TotalLevel(GameState state)
        {
            return UpgradeLevel + state.Statistic.HighestBaalOneDay;
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", IsCreated);
            sb.AppendValue("b", UpgradeLevel.Serialize());
            sb.AppendValue("c", UpgradeLevelArtyChallenge.Serialize());
            sb.AppendValue("d", BaalPower.Serialize());
            sb.AppendValue("e", TotalGainedGodPower.Serialize());
            sb.AppendList(UltimateBeings, "f");
            sb.AppendList(UltimateBeingsV2, "g");
            return sb.ToString().ToBase64("HomePlanet");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("HomePlanet");
            IsCreated = parts.getBoolFromParts("a");
            UpgradeLevel = parts.getCDoubleFromParts("b");
            UpgradeLevelArtyChallenge = parts.getCDoubleFromParts("c");
            BaalPower = parts.getCDoubleFromParts("d");
            TotalGainedGodPower = parts.getCDoubleFromParts("e");

            // Saved beings replace the starting ones of the same tier.
            foreach (string value in parts.getListArrayFromParts("f"))
            {
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                var being = new UltimateBeing(value);
                int index = UltimateBeings.FindIndex(x => x.Tier == being.Tier);
                if (index >= 0)
                {
                    UltimateBeings[index] = being;
                }
            }
            foreach (string value in parts.getListArrayFromParts("g"))
            {
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                var being = new UltimateBeingV2(value);
                int index = UltimateBeingsV2.FindIndex(x => x.Tier == being.Tier);
                if (index >= 0)
                {
                    UltimateBeingsV2[index] = being;
                }
            }
        }
    }
}
