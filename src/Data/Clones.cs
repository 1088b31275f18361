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

        /// <summary>
        /// The shadow clones there are now, at most MaxShadowClones; MaxShadowClones can rise to
        /// AbsoluteMaximum.
        /// </summary>
        public CDouble Count = 0;
        public CDouble AbsoluteMaximum = 0;

        /// <summary>
        /// How many of the shadow clones are busy (e.g. in RTI or fighting UBV4s).
        /// </summary>
        public CDouble UsedShadowClones = 0;

        public void UseShadowClones(CDouble count)
        {
            UsedShadowClones += count;
        }

        /// <summary>
        /// Frees used shadow clones; never below 0.
        /// </summary>
        public void RemoveUsedShadowClones(CDouble count)
        {
            UsedShadowClones -= count;
            if (UsedShadowClones < 0)
            {
                UsedShadowClones = 0;
            }
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", MaxShadowClones.Serialize());
            sb.AppendValue("b", MaxShadowClonesRebirth.Serialize());
            sb.AppendValue("c", TotalClonesCreated.Serialize());
            sb.AppendValue("d", TotalClonesKilled.Serialize());
            sb.AppendValue("e", Count.Serialize());
            sb.AppendValue("f", AbsoluteMaximum.Serialize());
            sb.AppendValue("g", UsedShadowClones.Serialize());
            return sb.ToString().ToBase64("Clones");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Clones");
            MaxShadowClones = parts.getCDoubleFromParts("a");
            MaxShadowClonesRebirth = parts.getCDoubleFromParts("b");
            TotalClonesCreated = parts.getCDoubleFromParts("c");
            TotalClonesKilled = parts.getCDoubleFromParts("d");
            Count = parts.getCDoubleFromParts("e");
            AbsoluteMaximum = parts.getCDoubleFromParts("f");
            UsedShadowClones = parts.getCDoubleFromParts("g");
        }
    }
}
