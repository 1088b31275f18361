/*
 * Keeps the avatar's gender and whether one was picked, and writes both into a keyed string for
 * the save and reads them back.
 */
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The player's avatar: the chosen gender.
    /// </summary>
    public class Avatar : Serializer
    {
        public bool IsFemale;
        public bool GenderChosen;

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", IsFemale);
            sb.AppendValue("b", GenderChosen);
            return sb.ToString().ToBase64("Avatar");
        }

        public void Deserialize(string base64String)
        {
            // Keys "a" and "b" must stay the same as the ones Serialize writes.
            string[] parts = base64String.StringPartsFromBase64("Avatar");
            IsFemale = parts.getBoolFromParts("a");
            GenderChosen = parts.getBoolFromParts("b");
        }
    }
}
