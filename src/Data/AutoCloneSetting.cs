/*
 * Holds one auto-clone choice (an on/off flag, a target of type AutoClonePlaces and a percent) and
 * turns it into a Base64 string and back. Serialize writes the fields under keys a, b and c and
 * passes the class name to ToBase64. Deserialize reads the same keys back under the same name, so
 * keys and name must stay in step.
 */
using System;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    public class AutoCloneSetting : Serializer
    {
        public bool Auto = false;

        public AutoClonePlaces Type;

        public CDouble Percent = 0;

        public AutoCloneSetting()
        {
        }

        public AutoCloneSetting(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            StringBuilder s = new StringBuilder();
            s.AppendValue("a", Auto);
            s.AppendValue("b", Percent.Serialize());
            s.AppendValue("c", (int) Type);

            return s.ToString().ToBase64("AutoCloneSetting");
        }

        public void Deserialize(string base64String)
        {
            // Null or empty input is only logged, and every field keeps its default.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("AutoCloneSetting.FromString with empty value!");
                return;
            }

            string[] parts = base64String.StringPartsFromBase64("AutoCloneSetting");

            Auto = parts.getBoolFromParts("a");
            Percent = parts.getCDoubleFromParts("b");
            Type = (AutoClonePlaces) parts.getIntFromParts("c", 0);
        }
    }
}
