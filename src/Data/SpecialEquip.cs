/*
 * An Equip that also carries a free description text, empty by default.
 */
namespace Assets.Scripts.Data
{
    public class SpecialEquip : Equip
    {
        public string Description = "";
    }
}
