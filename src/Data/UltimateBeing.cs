using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// An ultimate being on the home planet: its tier, whether it can be fought (tier up to the
    /// planet's upgrade level) and how often it was defeated.
    /// </summary>
    public class UltimateBeing : Serializer
    {
        public int Tier;
        public bool IsAvailable;
        public CDouble TimesDefeated = 0;

        public UltimateBeing()
        {
        }

        public UltimateBeing(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", Tier);
            sb.AppendValue("b", IsAvailable);
            sb.AppendValue("c", TimesDefeated.Serialize());
            return sb.ToString().ToBase64("UltimateBeing");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("UltimateBeing");
            Tier = parts.getIntFromParts("a");
            IsAvailable = parts.getBoolFromParts("b");
            TimesDefeated = parts.getCDoubleFromParts("c");
        }
    }
}
