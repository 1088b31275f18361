/*
 * Stores the results of the infinity tower for a combined elemental run and for each of the five
 * elements. Each result has a highest floor, a starting floor and a points total, and all of them
 * default to 0. Serialize writes every value in rounded form under a single-letter key, tagged
 * "InfinityTowerResult", and encodes the result as Base64. Deserialize reads each key back into
 * the same field. The pairing of keys and fields is the persisted format, so both methods must
 * keep it identical.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System.Text;

namespace Assets.Scripts.Dungeons
{
    public class InfinityTowerResult : Serializer
    {
        /// <summary>
        /// This group of three is the combined elemental result, separate from the five per-element
        /// groups below.
        /// </summary>
        public CDouble MaxFloorElemental = 0;
        public CDouble StartingFloorElemental = 0;
        public CDouble PointsElemental = 0;

        public CDouble MaxFloorNeutral = 0;
        public CDouble StartingFloorNeutral = 0;
        public CDouble PointsNeutral = 0;

        public CDouble MaxFloorWater = 0;
        public CDouble StartingFloorWater = 0;
        public CDouble PointsWater = 0;

        public CDouble MaxFloorFire = 0;
        public CDouble StartingFloorFire = 0;
        public CDouble PointsFire = 0;

        public CDouble MaxFloorWind = 0;
        public CDouble StartingFloorWind = 0;
        public CDouble PointsWind = 0;

        public CDouble MaxFloorEarth = 0;
        public CDouble StartingFloorEarth = 0;
        public CDouble PointsEarth = 0;

        /// <summary>
        /// Creates a result with all eighteen values at 0.
        /// </summary>
        public InfinityTowerResult() { }

        /// <summary>
        /// Fills the fields from a string made by Serialize.
        /// </summary>
        public InfinityTowerResult(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Keys "a" to "l" hold highest floor and points for each group in pairs, in the order
        /// elemental, neutral, water, fire, wind, earth. Keys "m" to "r" hold the starting floors
        /// in that same order.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            Conv.AppendValue(sb, "a", this.MaxFloorElemental.SerializeRounded()); // MaxFloorElemental
            Conv.AppendValue(sb, "b", this.PointsElemental.SerializeRounded()); // PointsElemental
            Conv.AppendValue(sb, "c", this.MaxFloorNeutral.SerializeRounded()); // MaxFloorNeutral
            Conv.AppendValue(sb, "d", this.PointsNeutral.SerializeRounded()); // PointsNeutral
            Conv.AppendValue(sb, "e", this.MaxFloorWater.SerializeRounded()); // MaxFloorWater
            Conv.AppendValue(sb, "f", this.PointsWater.SerializeRounded()); // PointsWater
            Conv.AppendValue(sb, "g", this.MaxFloorFire.SerializeRounded()); // MaxFloorFire
            Conv.AppendValue(sb, "h", this.PointsFire.SerializeRounded()); // PointsFire
            Conv.AppendValue(sb, "i", this.MaxFloorWind.SerializeRounded()); // MaxFloorWind
            Conv.AppendValue(sb, "j", this.PointsWind.SerializeRounded()); // PointsWind
            Conv.AppendValue(sb, "k", this.MaxFloorEarth.SerializeRounded()); // MaxFloorEarth
            Conv.AppendValue(sb, "l", this.PointsEarth.SerializeRounded()); // PointsEarth
            // The starting floors come after all twelve highest-floor and points values rather
            // than inside each group, and Deserialize expects them under these later keys.
            Conv.AppendValue(sb, "m", this.StartingFloorElemental.SerializeRounded()); // StartingFloorElemental
            Conv.AppendValue(sb, "n", this.StartingFloorNeutral.SerializeRounded()); // StartingFloorNeutral
            Conv.AppendValue(sb, "o", this.StartingFloorWater.SerializeRounded()); // StartingFloorWater
            Conv.AppendValue(sb, "p", this.StartingFloorFire.SerializeRounded()); // StartingFloorFire
            Conv.AppendValue(sb, "q", this.StartingFloorWind.SerializeRounded()); // StartingFloorWind
            Conv.AppendValue(sb, "r", this.StartingFloorEarth.SerializeRounded()); // StartingFloorEarth

            return Conv.ToBase64(sb.ToString(), "InfinityTowerResult");
        }

        /// <summary>
        /// Any change to a key here must be matched in Serialize, or stored values will load into
        /// the wrong field.
        /// </summary>
        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("InfinityTowerResult.Deserialize with empty value!");
            }

            // The tag must match the one passed to ToBase64 in Serialize.
            string[] parts = Conv.StringPartsFromBase64(base64String, "InfinityTowerResult");
            this.MaxFloorElemental = Conv.getCDoubleFromParts(parts, "a");
            this.PointsElemental = Conv.getCDoubleFromParts(parts, "b");

            this.MaxFloorNeutral = Conv.getCDoubleFromParts(parts, "c");
            this.PointsNeutral = Conv.getCDoubleFromParts(parts, "d");

            this.MaxFloorWater = Conv.getCDoubleFromParts(parts, "e");
            this.PointsWater = Conv.getCDoubleFromParts(parts, "f");

            this.MaxFloorFire = Conv.getCDoubleFromParts(parts, "g");
            this.PointsFire = Conv.getCDoubleFromParts(parts, "h");

            this.MaxFloorWind = Conv.getCDoubleFromParts(parts, "i");
            this.PointsWind = Conv.getCDoubleFromParts(parts, "j");

            this.MaxFloorEarth = Conv.getCDoubleFromParts(parts, "k");
            this.PointsEarth = Conv.getCDoubleFromParts(parts, "l");

            // Starting floors are read from keys "m" to "r" in the same element order as
            // Serialize.
            this.StartingFloorElemental = Conv.getCDoubleFromParts(parts, "m");
            this.StartingFloorNeutral = Conv.getCDoubleFromParts(parts, "n");
            this.StartingFloorWater = Conv.getCDoubleFromParts(parts, "o");
            this.StartingFloorFire = Conv.getCDoubleFromParts(parts, "p");
            this.StartingFloorWind = Conv.getCDoubleFromParts(parts, "q");
            this.StartingFloorEarth = Conv.getCDoubleFromParts(parts, "r");
        }
    }
}
