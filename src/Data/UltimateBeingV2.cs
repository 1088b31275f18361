using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// An ultimate being V2 on the home planet: its tier, whether it can be fought and whether it
    /// was defeated.
    /// </summary>
    public class UltimateBeingV2 : Serializer
    {
        public int Tier;
        public bool IsAvailable;
        public bool IsDefeated;

        public UltimateBeingV2()
        {
        }

        public UltimateBeingV2(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", Tier);
            sb.AppendValue("b", IsAvailable);
            sb.AppendValue("c", IsDefeated);
            return sb.ToString().ToBase64("UltimateBeingV2");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("UltimateBeingV2");
            Tier = parts.getIntFromParts("a");
            IsAvailable = parts.getBoolFromParts("b");
            IsDefeated = parts.getBoolFromParts("c");
        }
    }
}
