using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The shadow clones: how many there may be and how many were created and killed.
    /// </summary>
    public class Clones : Serializer
    {
        public CDouble MaxShadowClones = 0;
        public CDouble MaxShadowClonesRebirth = 0;
        public CDouble TotalClonesCreated = 0;
        public CDouble TotalClonesKilled = 0;

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", MaxShadowClones.Serialize());
            sb.AppendValue("b", MaxShadowClonesRebirth.Serialize());
            sb.AppendValue("c", TotalClonesCreated.Serialize());
            sb.AppendValue("d", TotalClonesKilled.Serialize());
            return sb.ToString().ToBase64("Clones");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Clones");
            MaxShadowClones = parts.getCDoubleFromParts("a");
            MaxShadowClonesRebirth = parts.getCDoubleFromParts("b");
            TotalClonesCreated = parts.getCDoubleFromParts("c");
            TotalClonesKilled = parts.getCDoubleFromParts("d");
        }
    }
}
