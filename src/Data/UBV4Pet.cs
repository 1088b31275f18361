using System.Linq;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A pet placed in one of the 18 slots of the UBV4 fight; only slot and pet type are saved.
    /// </summary>
    public class UBV4Pet : Serializer
    {
        public int Index;
        public PetType Type = PetType.None;
        public Pet Pet;

        public UBV4Pet()
        {
        }

        public UBV4Pet(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// The same id as the pet's: its type number.
        /// </summary>
        public int Id => (int) Type;

        /// <summary>
        /// Relinks the pet by its type and marks it as selected.
        /// </summary>
        public void Init(GameState state)
        {
            Pet = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Type);
            if (Pet != null)
            {
                Pet.SelectedForUBV4 = true;
            }
        }

        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendValue("a", Index);
            sb.AppendValue("b", (int) Type);
            return sb.ToString().ToBase64("UBV4Pet");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("UBV4Pet");
            Index = parts.getIntFromParts("a");
            Type = (PetType) parts.getIntFromParts("b", (int) PetType.None);
        }
    }
}
