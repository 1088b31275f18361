using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A creation: how many exist and were created in all, and the god that must be defeated
    /// before it can be created.
    /// </summary>
    public class Creation : Serializer
    {
        /// <summary>
        /// Saved and compared as numbers. A creation's number is the number of the god
        /// (God.GodType) that must be defeated before it can be created; 3 to 28 run from the
        /// energy stream to Pure Existence. Player has no god; god and challenge follow the
        /// creations.
        /// </summary>
        public enum CreationType
        {
            Player = 0,
            Light = 1,
            Universe = 27,
            god = 29,
            challenge = 30
        }

        public CreationType TypeEnum;
        public God GodToDefeat = new God();
        public CDouble count = 0;
        public CDouble TotalCreated = 0;

        /// <summary>
        /// The divinity price of one creation when it is bought.
        /// </summary>
        public CDouble BuyCost = 0;

        public Creation()
        {
        }

        /// <summary>
        /// A creation of this type, guarded by the god with the same number.
        /// </summary>
        public Creation(CreationType type)
        {
            TypeEnum = type;
            GodToDefeat = new God((God.GodType)(int)type);
        }

        public Creation(string base64String)
        {
            Deserialize(base64String);
        }

        public CDouble Count
        {
            get { return count; }
            set { count = value; }
        }

        public string Name
        {
            get { return TypeEnum.Name(); }
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", (int)TypeEnum);
            sb.AppendValue("b", count.Serialize());
            sb.AppendValue("c", TotalCreated.Serialize());
            sb.AppendValue("d", GodToDefeat.Serialize());
            return sb.ToString().ToBase64("Creation");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("Creation");
            TypeEnum = (CreationType)parts.getIntFromParts("a");
            count = parts.getCDoubleFromParts("b");
            TotalCreated = parts.getCDoubleFromParts("c");
            GodToDefeat = new God(parts.getStringFromParts("d"));
        }
    }
}
