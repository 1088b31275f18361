/*
 * An Equip that adds a free-text description, empty by default.
 */
namespace Assets.Scripts.Data
{
    public class MonumentEquip : Equip
    {
        public string Description = "";
    }
}
