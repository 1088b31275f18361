/*
 * Holds one challenge's type, hard-mode setting and completion count, and converts them to and
 * from a keyed base64 string.
 */
using Assets.Scripts.Helper;
using System.Text;

namespace Assets.Scripts.Data {
    public class ChallengeExtra : Serializer {
        public ChallengeType Type;
        public HardModeType HardMode;
        public CDouble Completions = new CDouble(0);

        public ChallengeExtra() { }

        public ChallengeExtra(ChallengeType type) {
            Type = type;
            Init();
        }

        public ChallengeExtra(string base64String) {
            Deserialize(base64String);
        } 

        /// <summary>
        /// Type goes under key a, completions under b and hard mode under c, with enums stored as
        /// ints. Deserialize reads the same keys, so both sides must change together.
        /// </summary>
        public string Serialize() {
            StringBuilder save = new StringBuilder();
            save.AppendValue("a", (int)Type);
            save.AppendValue("b", Completions.Serialize());
            save.AppendValue("c", (int)HardMode);
            return save.ToString().ToBase64("ChallengeExtra");
        }

        public void Deserialize(string base64String) {
            if (string.IsNullOrEmpty(base64String)) {
                Log.Error("ChallengeExtra.Deserialize with empty value!");
            }
            string[] vals = base64String.StringPartsFromBase64("ChallengeExtra");
            Type = (ChallengeType)vals.getIntFromParts("a");
            Completions = vals.getCDoubleFromParts("b");
            // Init runs after loading, matching the type-only constructor.
            HardMode = (HardModeType)vals.getIntFromParts("c");
            Init();
        }

        public void Init() {
        }
    }
}
