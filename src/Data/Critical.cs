using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The critical hits in TBS: the critical damage (%) and the critical chance (%), which
    /// depends on whether the eyes are mirrored.
    /// </summary>
    public class Critical : Serializer
    {
        public CDouble CriticalDamage = 0;
        public CDouble CriticalChance = 0;
        public CDouble CriticalChanceMirrored = 0;

        /// <summary>
        /// The critical chance in % for the eye setting.
        /// </summary>
        public CDouble CriticalPercent(bool eyesMirrored)
        {
            return eyesMirrored ? CriticalChanceMirrored : CriticalChance;
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", CriticalDamage.Serialize());
            sb.AppendValue("b", CriticalChance.Serialize());
            sb.AppendValue("c", CriticalChanceMirrored.Serialize());
            return sb.ToString().ToBase64("Critical");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("Critical");
            CriticalDamage = parts.getCDoubleFromParts("a");
            CriticalChance = parts.getCDoubleFromParts("b");
            CriticalChanceMirrored = parts.getCDoubleFromParts("c");
        }
    }
}
