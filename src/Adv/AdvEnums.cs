/*
 * Enumerations for the adventure part of the game: classes, character and monster types, item
 * prefixes, ailments, tabs, equipment slots and items, loot items, areas and special bonuses. Most
 * count up from zero, but several set explicit values. Code elsewhere converts between these enums
 * and ints, so the numbers matter as well as the names.
 */
namespace Assets.Scripts.Adv
{
    public enum AdvClasses
    {
        None,
        Newbie,
        Adventurer,
        Squire,
        Student,
        Thief,
        Archer,
        Warrior,
        Fighter,
        Mage,
        Cleric,
        Rogue,
        Assassin,
        Sniper,
        Knight,
        Pyromancer,
        Aeromancer,
        Geomancer,
        Aquamancer,
        Priest,
        Paladin
    }

    public enum AdvCharacterType
    {
        None,
        Player,
        /// <summary>
        /// Slime restarts the numbering at 50, so Player is 1 and the entries after Slime count up
        /// from there (Akuma 51, Amon 52). MonsterCore stores this enum as its int, so inserting or
        /// reordering entries changes which type a stored number maps to.
        /// </summary>
        Slime = 50, Akuma, Amon, Astaroth, Asura, Belial, Baphomet, Bifrons, Charun, Dagon,
        Devil, Eligos, Furfur, Goblin, Ghoul, Gorgon, Haagenti, Ifrit, Incubus, Imp, Jinn, Krampus,
        Kobold, Lamia, Lilim, Lilith, Lucifer, Mammon, Marchosias, Naberius, Oni, Phenex, Raum, Rakshasa, Satan,
        Succubus, Shax, Shinigami, Tengu, Ukobach, Vassago, GrimReaper,
    }

    public enum AdvPrefixes
    {
        None,
        /// <summary>
        /// Values are explicit and unevenly spaced, so any int conversion of this enum uses these
        /// numbers rather than the position in the list.
        /// </summary>
        Poor = 50,
        Flawed = 75,
        Normal = 100,
        Good = 125,
        Superior = 150,
        Exceptional = 200,
        Divine = 250,
        Legendary = 300,
        Mythic = 400,
        Godly = 500
    }

    public enum AdvAliments
    {
        None,
        Burn,
        Poison,
        Weaken,
        Sleep,
        Confuse,
        Drain,
        Freeze,
        Slow,
        PowerUp,
        Venom,
        Stun,
        Blind
    }

    public enum AdvTab
    {
        Adventure,
        Stats,
        Inventory
    }

    public enum AdvEquipSlot
    {
        /// <summary>
        /// None is what the inventory's "All" filter passes as its slot, and it is also the
        /// EquippedSlot of an item that is not worn.
        /// </summary>
        None,
        Headgear = 1,
        Neck,
        Chest,
        Bracers,
        Pants,
        Shoes,
        Accessory,
        /// <summary>
        /// Weapon and Accessory are kinds an item declares. When equipping from the "All" list,
        /// InventoryUi turns Weapon into MainHand or BothHanded and Accessory into Accessory2 or
        /// Accessory1.
        /// </summary>
        Weapon,
        MainHand,
        OffHand,
        BothHanded,
        Accessory1,
        Accessory2
    }

    public enum AdvEquips
    {
        None,
        RustyKnife,
        ClothMantle,
        ClothBracers,
        ClothBoots,
        ClothHood,
        ClothPants,
        LeatherBelt,
        IronRing,
        IronNecklace,
        IronKnuckles,
        ShortBow,
        IronDagger,
        WoodenShield,
        IronWand,
        IronSword,
        IronSpear,
        MagicBook
    }

    public enum AdvItems
    {
        None,
        StickyFluid,
    }

    public enum Areas
    {
        None,
        Meadows,
        Riverside,
        SmallCave,
        YellowHill,
        StonyMaze,
        Canyon,
        PurpleForest,
        FieryUnderground
    }

    public enum AdvSpecials
    {
        None,
        BuildingSpeed,
        CreatingSpeed,
        DivinityBoost,
        GodPhysical,
        GodMystic,
        GodBattle,
        GodCreating,
        ResearchSpeed,
        AdventureExp,
        AdventureClassExp,
        CriticalChance,
        CriticalDamage
    }

}
