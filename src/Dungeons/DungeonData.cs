/*
 * Holds per-element dungeon challenge counts and maximum points, plus a points total, and converts
 * them to and from a keyed Base64 string. Serialize writes each field under a one-letter key and
 * encodes the whole text with a type label. Deserialize decodes with the same label and reads each
 * field back by its key, so the two methods must agree on every key and on the label.
 */
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    public partial class Dungeon : Serializer
    {
    }

    /// <summary>
    /// Each element (neutral, water, fire, wind, earth, dummy, plus the elemental group) has a
    /// challenge count and a max-points value. Every field starts at zero.
    /// </summary>
    public class DungeonChallengeResult : Serializer
    {
        public CDouble ElementalChallenges = 0;

        public CDouble MaxPointsElemental = 0;

        public CDouble ChallengesNeutral = 0;

        public CDouble MaxPointsNeutral = 0;

        public CDouble ChallengesWater = 0;
        public CDouble MaxPointsWater = 0;

        public CDouble ChallengesFire = 0;

        public CDouble MaxPointsFire = 0;

        public CDouble ChallengesWind = 0;

        public CDouble MaxPointsWind = 0;

        public CDouble ChallengesEarth = 0;

        public CDouble MaxPointsEarth = 0;

        public CDouble ChallengesDummy = 0;

        public CDouble MaxPointsDummy = 0;

        public CDouble TotalPointsReceived = 0;

        public DungeonChallengeResult() { }
        /// <summary>
        /// Fills a new object directly from a string that Serialize produced, by passing it to
        /// Deserialize.
        /// </summary>
        public DungeonChallengeResult(string base64String)
        {
            this.Deserialize(base64String);
        }

        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();

            // Each value goes under its own letter, and Deserialize must read that field with the
            // same letter.
            sb.AppendValue("a", this.ElementalChallenges.SerializeRounded());
            sb.AppendValue("b", this.MaxPointsElemental.SerializeRounded());
            sb.AppendValue("c", this.ChallengesNeutral.SerializeRounded());
            sb.AppendValue("d", this.MaxPointsNeutral.SerializeRounded());
            sb.AppendValue("e", this.ChallengesWater.SerializeRounded());
            sb.AppendValue("f", this.MaxPointsWater.SerializeRounded());
            sb.AppendValue("g", this.ChallengesFire.SerializeRounded());
            sb.AppendValue("h", this.MaxPointsFire.SerializeRounded());
            sb.AppendValue("i", this.ChallengesWind.SerializeRounded());
            sb.AppendValue("j", this.MaxPointsWind.SerializeRounded());
            sb.AppendValue("k", this.ChallengesEarth.SerializeRounded());
            sb.AppendValue("l", this.MaxPointsEarth.SerializeRounded());
            // Keys m, n and o do not follow the field order. Fields are matched only by their
            // letter, so keep these pairings as they are.
            sb.AppendValue("m", this.TotalPointsReceived.SerializeRounded());
            sb.AppendValue("n", this.MaxPointsDummy.SerializeRounded());
            sb.AppendValue("o", this.ChallengesDummy.SerializeRounded());
            
            // The same label is passed to StringPartsFromBase64 in Deserialize, so the two must
            // stay identical.
            return sb.ToString().ToBase64("DungeonChallengeResult");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
                Log.Error("DungeonChallengeResult.Deserialize with empty value!");

            // Decodes the string into its keyed parts. Each field below picks out its part by the
            // letter that Serialize gave it.
            string[] values = base64String.StringPartsFromBase64("DungeonChallengeResult");

            this.ElementalChallenges = values.getCDoubleFromParts("a", false);
            this.MaxPointsElemental = values.getCDoubleFromParts("b", false);
            this.ChallengesNeutral = values.getCDoubleFromParts("c", false);
            this.MaxPointsNeutral = values.getCDoubleFromParts("d", false);
            this.ChallengesWater = values.getCDoubleFromParts("e", false);
            this.MaxPointsWater = values.getCDoubleFromParts("f", false);
            this.ChallengesFire = values.getCDoubleFromParts("g", false);
            this.MaxPointsFire = values.getCDoubleFromParts("h", false);
            this.ChallengesWind = values.getCDoubleFromParts("i", false);
            this.MaxPointsWind = values.getCDoubleFromParts("j", false);
            this.ChallengesEarth = values.getCDoubleFromParts("k", false);
            this.MaxPointsEarth = values.getCDoubleFromParts("l", false);
            this.TotalPointsReceived = values.getCDoubleFromParts("m", false);
            this.MaxPointsDummy = values.getCDoubleFromParts("n", false);
            this.ChallengesDummy = values.getCDoubleFromParts("o", false);
        }

    }

}
