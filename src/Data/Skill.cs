using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A skill: its level and the progress towards the next one (ms).
    /// </summary>
    public class Skill : Serializer
    {
        /// <summary>
        /// What a skill keeps besides its level: how often it was used.
        /// </summary>
        public class SkillExtension
        {
            public int UsageCount;
        }

        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;
        public SkillExtension Extension = new SkillExtension();

        public Skill()
        {
        }

        public Skill(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", Level.Serialize());
            sb.AppendValue("b", CurrentDuration.Serialize());
            sb.AppendValue("c", Extension.UsageCount);
            return sb.ToString().ToBase64("Skill");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("Skill");
            Level = parts.getCDoubleFromParts("a");
            CurrentDuration = parts.getCDoubleFromParts("b");
            Extension.UsageCount = parts.getIntFromParts("c");
        }
    }
}
