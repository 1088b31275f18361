/*
 * Enum numbered by position with no None member, so PetToken is 0 and the default value; values
 * run to StrategyBook at 40.
 */
namespace Assets.Scripts.Gui
{
    public enum PetStoneTrades
    {
        PetToken,
        Refrigerator,
        INAFC,
        CrystalImprove,
        MaxCrystal,
        ConfigHalfStats,
        CraftingQueueSlot,
        QuestSlots,
        DailyQuestNumber,
        QuestQueue,
        DungeonLoot,
        DungeonExp,
        CraftingBoost,
        /// <summary>
        /// DungeonSlot here is 13, a separate constant from UltimateOverflows.DungeonSlot, which is
        /// 1.
        /// </summary>
        DungeonSlot,
        CampExpBoost,
        InventorySpace,
        ItemSlot,
        InfinityRepeat,
        CCToken,
        Elixir,
        PhoenixFeather,
        FlyingBoots,
        Torches,
        MeltingBomb,
        RebirthBacon,
        LuckyTalisman,
        WiseTalisman,
        StrongFood,
        MightyFood,
        /// <summary>
        /// MightyFoodBuy (29) is its own member next to MightyFood (28).
        /// </summary>
        MightyFoodBuy,
        Ale,
        Nanotrap,
        FreezingBomb,
        GoldenKey,
        FrostKey,
        MagmaKey,
        RainbowKey,
        MysticKey,
        HolyRune,
        DemonicRune,
        StrategyBook
    }
}
