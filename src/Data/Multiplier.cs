using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The multipliers of the four stats (battle, creating, mystic, physical) from achievements,
    /// the current rebirth and monuments, and the god multiplier a rebirth gives.
    /// </summary>
    public class Multiplier : Serializer
    {
        public CDouble AchievementMultiBattle = 1;
        public CDouble AchievementMultiCreating = 1;
        public CDouble AchievementMultiMystic = 1;
        public CDouble AchievementMultiPhysical = 1;
        public CDouble CurrentMultiBattle = 1;
        public CDouble CurrentMultiCreating = 1;
        public CDouble CurrentMultiMystic = 1;
        public CDouble CurrentMultiPhysical = 1;
        public CDouble MonumentMultiBattle = 1;
        public CDouble MonumentMultiCreating = 1;
        public CDouble MonumentMultiMystic = 1;
        public CDouble MonumentMultiPhysical = 1;
        public CDouble GodMultiFromRebirth = 1;

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", AchievementMultiBattle.Serialize());
            sb.AppendValue("b", AchievementMultiCreating.Serialize());
            sb.AppendValue("c", AchievementMultiMystic.Serialize());
            sb.AppendValue("d", AchievementMultiPhysical.Serialize());
            sb.AppendValue("e", CurrentMultiBattle.Serialize());
            sb.AppendValue("f", CurrentMultiCreating.Serialize());
            sb.AppendValue("g", CurrentMultiMystic.Serialize());
            sb.AppendValue("h", CurrentMultiPhysical.Serialize());
            sb.AppendValue("i", MonumentMultiBattle.Serialize());
            sb.AppendValue("j", MonumentMultiCreating.Serialize());
            sb.AppendValue("k", MonumentMultiMystic.Serialize());
            sb.AppendValue("l", MonumentMultiPhysical.Serialize());
            sb.AppendValue("m", GodMultiFromRebirth.Serialize());
            return sb.ToString().ToBase64("Multiplier");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Multiplier");
            AchievementMultiBattle = parts.getCDoubleFromParts("a");
            AchievementMultiCreating = parts.getCDoubleFromParts("b");
            AchievementMultiMystic = parts.getCDoubleFromParts("c");
            AchievementMultiPhysical = parts.getCDoubleFromParts("d");
            CurrentMultiBattle = parts.getCDoubleFromParts("e");
            CurrentMultiCreating = parts.getCDoubleFromParts("f");
            CurrentMultiMystic = parts.getCDoubleFromParts("g");
            CurrentMultiPhysical = parts.getCDoubleFromParts("h");
            MonumentMultiBattle = parts.getCDoubleFromParts("i");
            MonumentMultiCreating = parts.getCDoubleFromParts("j");
            MonumentMultiMystic = parts.getCDoubleFromParts("k");
            MonumentMultiPhysical = parts.getCDoubleFromParts("l");
            GodMultiFromRebirth = parts.getCDoubleFromParts("m");
        }
    }
}
