/*
 * Enum numbered by position from None at 0 to BigBoulder at 24, with the five Path members
 * together at 15 to 19. No member has an explicit value.
 */
namespace Assets.Scripts.Dungeons
{
    public enum Events
    {
        None,
        WildAnimals,
        LavaFilledCorridor,
        UnattendedWeapons,
        WoundedPet,
        CursedChest,
        PortalFromBeyond,
        Treasure,
        DeepSeaTreasure,
        Fog,
        BurningWeapons,
        MonsterProdigy,
        HiddenLibrary,
        FloatingShrine,
        CrushingLandslide,
        IronPath,
        OceanPath,
        VolcanoPath,
        HiddenPath,
        JunglePath,
        DwarfenRelict,
        Atlantis,
        Geyser,
        SkyTower,
        BigBoulder
    }
}
