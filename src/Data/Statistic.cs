using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Counters and times of the whole game.
    /// </summary>
    public class Statistic : Serializer
    {
        public CDouble TotalAchievements = 0;
        public CDouble TotalGodsDefeated = 0;
        public CDouble TotalRebirths = 0;

        /// <summary>
        /// Time the game was open, in ms.
        /// </summary>
        public CDouble TimePlayed = 0;

        /// <summary>
        /// Time the game was closed, in seconds.
        /// </summary>
        public CDouble TimeOffline = 0;

        /// <summary>
        /// Game time since the last rebirth, offline progress included, in ms.
        /// </summary>
        public CDouble TimePlayedSinceRebirth = 0;

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", TotalAchievements.Serialize());
            sb.AppendValue("b", TotalGodsDefeated.Serialize());
            sb.AppendValue("c", TotalRebirths.Serialize());
            sb.AppendValue("d", TimePlayed.Serialize());
            sb.AppendValue("e", TimeOffline.Serialize());
            sb.AppendValue("f", TimePlayedSinceRebirth.Serialize());
            return sb.ToString().ToBase64("Statistic");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Statistic");
            TotalAchievements = parts.getCDoubleFromParts("a");
            TotalGodsDefeated = parts.getCDoubleFromParts("b");
            TotalRebirths = parts.getCDoubleFromParts("c");
            TimePlayed = parts.getCDoubleFromParts("d");
            TimeOffline = parts.getCDoubleFromParts("e");
            TimePlayedSinceRebirth = parts.getCDoubleFromParts("f");
        }
    }
}
