using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The crystal factory: one module per ModuleType, each holding crystals by grade.
    /// </summary>
    public class CrystalFactory : Serializer
    {
        public List<CrystalModule> AllModules = Enum.GetValues(typeof(ModuleType)).Cast<ModuleType>()
            .Select(x => new CrystalModule { Type = x }).ToList();

        /// <summary>
        /// Each module saved as "grade:count" pairs joined by ',', in module order.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendList(AllModules.Select(m => string.Join(",", m.Crystals.Select(c => c.Level + ":" + c.Count.Serialize()))), "a");
            return sb.ToString().ToBase64("CrystalFactory");
        }

        public void Deserialize(string base64String)
        {
            List<string> modules = base64String.StringPartsFromBase64("CrystalFactory").getListArrayFromParts("a");
            for (int i = 0; i < modules.Count && i < AllModules.Count; i++)
            {
                AllModules[i].Crystals = modules[i].Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Split(':'))
                    .Select(x => new Crystal { Level = x[0].StringToInt(), Count = new CDouble(x[1]) }).ToList();
            }
        }
    }
}
