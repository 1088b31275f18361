/*
 * Holds a monument upgrade's level and converts it to and from a base64 string tagged
 * "MonumentUpgrade", with the level stored under the key "a".
 */
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The upgrade of a monument.
    /// </summary>
    public class MonumentUpgrade : Serializer
    {
        /// <summary>
        /// The level is 0 until it is set or loaded.
        /// </summary>
        public CDouble Level = 0;

        public MonumentUpgrade()
        {
        }

        public MonumentUpgrade(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", Level.Serialize());
            return sb.ToString().ToBase64("MonumentUpgrade");
        }

        public void Deserialize(string base64String)
        {
            // This reads with the same tag and key that Serialize writes, so changing either on
            // only one side stops saved levels from loading.
            var parts = base64String.StringPartsFromBase64("MonumentUpgrade");
            Level = parts.getCDoubleFromParts("a");
        }
    }
}
