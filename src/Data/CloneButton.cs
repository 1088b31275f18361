/*
 * Stores a clone-count button, holding the number of clones and its label, and turns it into a
 * Base64 string and back under keys a and b and the class name.
 */
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    public class CloneButton : Serializer
    {
        public CDouble Clones = 1;

        public string ButtonText = "";

        public CloneButton()
        {
        }

        public CloneButton(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            StringBuilder s = new StringBuilder();
            // This value is read back with getCDoubleFromParts, so the ToString text has to parse
            // as a CDouble.
            s.AppendValue("a", Clones.ToString());
            s.AppendValue("b", ButtonText);

            return s.ToString().ToBase64("CloneButton");
        }

        public void Deserialize(string base64String)
        {
            // Empty input is only logged, which leaves one clone and an empty label.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("CloneButton.FromString with empty value!");
                return;
            }

            string[] parts = base64String.StringPartsFromBase64("CloneButton");

            Clones = parts.getCDoubleFromParts("a");
            ButtonText = parts.getStringFromParts("b");
        }
    }
}
