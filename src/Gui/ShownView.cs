/*
 * Enum numbered by position from Normal at 0 to StartAll at 15, so Normal is the default value;
 * the three Equip members take 7 to 9.
 */
namespace Assets.Scripts.Gui
{
    public enum ShownView
    {
        Normal,
        DungeonInfo,
        EvoInfo,
        SelectPet,
        SelectItem,
        DungeonResult,
        AddItem,
        EquipWeapon,
        EquipArmor,
        EquipRing,
        Inventory,
        FAQ,
        RestartDungeon,
        ChangeElement,
        InfinityInfo,
        StartAll
    }
}
