/*
 * Keeps one bonus per ultimate overflow type and saves it as two parallel lists in the shared
 * base64 part format: the type numbers under "a" and the values under "b". Deserialize rebuilds
 * the dictionary from those two lists, pairing them by position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The ultimate overflow boosts: the bonus each one gives.
    /// </summary>
    public class UltimateOverflowBoosts : Serializer
    {
        public Dictionary<UltimateOverflows, CDouble> Bonuses = new Dictionary<UltimateOverflows, CDouble>();

        public CDouble TotalBonus(UltimateOverflows type)
        {
            // A type with no stored bonus gives 0 instead of throwing.
            return Bonuses.TryGetValue(type, out CDouble bonus) ? bonus : 0;
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendList(Bonuses.Keys.ToList(), "a");
            // The values are read through the same Keys enumeration, so the i-th value lines up
            // with the i-th key in list "a".
            sb.AppendList(Bonuses.Keys.Select(x => Bonuses[x]).ToList(), "b");
            return sb.ToString().ToBase64("UltimateOverflowBoosts");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("UltimateOverflowBoosts");
            List<string> types = parts.getListArrayFromParts("a");
            List<string> values = parts.getListArrayFromParts("b");
            Bonuses = new Dictionary<UltimateOverflows, CDouble>();
            // Pairs are read only up to the shorter list. An empty type entry is skipped, and a
            // type that appears twice keeps its last value.
            for (int i = 0; i < types.Count && i < values.Count; i++)
            {
                if (string.IsNullOrEmpty(types[i]))
                {
                    continue;
                }
                Bonuses[(UltimateOverflows)types[i].StringToInt()] = new CDouble(values[i]);
            }
        }
    }
}
