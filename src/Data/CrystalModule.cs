using System.Collections.Generic;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A module of the crystal factory and the crystals it holds, by grade.
    /// </summary>
    public class CrystalModule
    {
        public ModuleType Type;
        public List<Crystal> Crystals = new List<Crystal>();
    }
}
