/*
 * Holds one monument's state and saves it as a base64 record tagged "Monument". The keys a to d
 * hold the type, level, progress and the upgrade, which is stored in its own serialized text. Init
 * changes only the type and makes sure an upgrade exists.
 */
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A monument: its level, the progress towards the next one (ms) and its upgrade.
    /// </summary>
    public class Monument : Serializer
    {
        /// <summary>
        /// The type is saved as its number (0 to 7), so reordering these members would change which
        /// monument a saved game loads.
        /// </summary>
        public enum MonumentType
        {
            mighty_statue,
            mystic_garden,
            tomb_of_god,
            everlasting_lighthouse,
            godly_statue,
            pyramids_of_power,
            temple_of_god,
            black_hole
        }

        public MonumentType TypeEnum;
        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;
        public MonumentUpgrade Upgrade = new MonumentUpgrade();

        public Monument()
        {
        }

        public Monument(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Makes this the monument of the given type; keeps its level and upgrade.
        /// </summary>
        public void Init(MonumentType type, GameState state)
        {
            TypeEnum = type;
            // This guards against a null Upgrade. Level and CurrentDuration stay as they are, and
            // the state argument is not read.
            if (Upgrade == null)
            {
                Upgrade = new MonumentUpgrade();
            }
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            // The keys written here must match the ones Deserialize reads.
            sb.AppendValue("a", (int)TypeEnum);
            sb.AppendValue("b", Level.Serialize());
            sb.AppendValue("c", CurrentDuration.Serialize());
            sb.AppendValue("d", Upgrade.Serialize());
            return sb.ToString().ToBase64("Monument");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("Monument");
            TypeEnum = (MonumentType)parts.getIntFromParts("a");
            Level = parts.getCDoubleFromParts("b");
            CurrentDuration = parts.getCDoubleFromParts("c");
            // Deserialize always replaces the upgrade with a new one built from the "d" part,
            // dropping the previous object.
            Upgrade = new MonumentUpgrade(parts.getStringFromParts("d"));
        }
    }
}
