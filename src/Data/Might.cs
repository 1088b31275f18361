using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A might: its trained level.
    /// </summary>
    public class Might : Serializer
    {
        /// <summary>
        /// Saved as numbers. The physical HP might comes first.
        /// </summary>
        public enum MightType
        {
            physical_hp,
            mystic_regen,
            black_hole
        }

        public MightType TypeEnum;
        public CDouble Level = 0;

        public Might()
        {
        }

        public Might(MightType type)
        {
            TypeEnum = type;
        }

        public Might(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// The trained level plus, once might is unlocked, 2 levels for each finished Clone
        /// Buildup Challenge.
        /// </summary>
        public CDouble TotalLevel(GameState state)
        {
            CDouble total = Level;
            if (state.PremiumBoni.TotalMightIsUnlocked)
            {
                total = total + state.Statistic.CloneBuildupChallengesFinished * 2;
            }
            return total;
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", (int)TypeEnum);
            sb.AppendValue("b", Level.Serialize());
            return sb.ToString().ToBase64("Might");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("Might");
            TypeEnum = (MightType)parts.getIntFromParts("a");
            Level = parts.getCDoubleFromParts("b");
        }
    }
}
