using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A fight: its level and the progress towards the next one (ms).
    /// </summary>
    public class Fight : Serializer
    {
        /// <summary>
        /// The fights in list order; saved as numbers. The demon lord comes after the first 22
        /// fights (0 to 21) and is added after 20 Monster Quest Challenges.
        /// </summary>
        public enum FightType
        {
            demon_lord = 22
        }

        public FightType TypeEnum;
        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;

        public Fight()
        {
        }

        public Fight(FightType type)
        {
            TypeEnum = type;
        }

        public Fight(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", (int)TypeEnum);
            sb.AppendValue("b", Level.Serialize());
            sb.AppendValue("c", CurrentDuration.Serialize());
            return sb.ToString().ToBase64("Fight");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("Fight");
            TypeEnum = (FightType)parts.getIntFromParts("a");
            Level = parts.getCDoubleFromParts("b");
            CurrentDuration = parts.getCDoubleFromParts("c");
        }
    }
}
