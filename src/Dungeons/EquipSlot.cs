/*
 * Three members valued by position: Weapon 0, Armor 1, Accessory 2.
 */
namespace Assets.Scripts.Dungeons
{
    public enum EquipSlot
    {
        Weapon,
        Armor,
        Accessory
    }
}
