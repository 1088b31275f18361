using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Premium items and boni: what was bought, how many items are left and how long the running
    /// ones still last (ms).
    /// </summary>
    public class Premium : Serializer
    {
        public int TotalItemsBought;
        public int GodlyLiquidCount;
        public int ChakraPillCount;
        public int UltimateShadowSummonCount;
        public long GodlyLiquidDuration;
        public long ChakraPillDuration;

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", TotalItemsBought);
            sb.AppendValue("b", GodlyLiquidCount);
            sb.AppendValue("c", ChakraPillCount);
            sb.AppendValue("d", UltimateShadowSummonCount);
            sb.AppendValue("e", GodlyLiquidDuration);
            sb.AppendValue("f", ChakraPillDuration);
            return sb.ToString().ToBase64("Premium");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Premium");
            TotalItemsBought = parts.getIntFromParts("a");
            GodlyLiquidCount = parts.getIntFromParts("b");
            ChakraPillCount = parts.getIntFromParts("c");
            UltimateShadowSummonCount = parts.getIntFromParts("d");
            GodlyLiquidDuration = parts.getStringFromParts("e").StringToLong();
            ChakraPillDuration = parts.getStringFromParts("f").StringToLong();
        }
    }
}
