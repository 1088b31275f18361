/*
 * Lists twenty-one Petorder choices, with Default first at zero.
 */
namespace Assets.Scripts.Data
{
    public enum Petorder
    {
        Default,
        Name,
        TotalGrowth,
        TotalStats,
        Level,
        Hunger,
        DungeonLevel,
        Element,
        Class,
        DungeonMaxHP,
        DungeonAttack,
        DungeonDefense,
        DungeonSpeed,
        /// <summary>
        /// Values are implicit, so inserting a member here would renumber every later choice.
        /// </summary>
        DamagePot,
        Survivability,
        ClassLevel,
        Activity,
        Weapon,
        Armor,
        Acc,
        FavFood
    }
}
