using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// P.Baal: whether it is unlocked and its level, the next version to defeat (the highest
    /// defeated in this rebirth + 1).
    /// </summary>
    public class PrinnyBaal : Serializer
    {
        public bool IsUnlocked;
        public CDouble Level = 1;

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", IsUnlocked);
            sb.AppendValue("b", Level.Serialize());
            return sb.ToString().ToBase64("PrinnyBaal");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("PrinnyBaal");
            IsUnlocked = parts.getBoolFromParts("a");
            Level = parts.getCDoubleFromParts("b");
            if (Level < 1)
            {
                Level = 1;
            }
        }
    }
}
