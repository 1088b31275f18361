using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The player's settings.
    /// </summary>
    public class GameSettings : Serializer
    {
        public NumberDisplayType NumberDisplay;

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", (int) NumberDisplay);
            return sb.ToString().ToBase64("GameSettings");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("GameSettings");
            NumberDisplay = (NumberDisplayType) parts.getIntFromParts("a");
        }
    }
}
