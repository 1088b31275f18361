/*
 * Enum numbered by position with no None member, so PetToken is 0 and equals default(EventTrade);
 * values run to ForestBar at 31.
 */
namespace Assets.Scripts.Gui
{
    public enum EventTrade
    {
        PetToken,
        EventEquip,
        UpgradeEquip,
        EventStatue,
        AvatarPoints,
        Chocolate,
        PetStones,
        IronOre,
        IceBlock,
        HotStone,
        Feather,
        Wood,
        IronBar,
        NevermeltingIce,
        FireStone,
        BoundFeathers,
        SpecialWood,
        /// <summary>
        /// The Magic-prefixed members fill 17 to 21.
        /// </summary>
        MagicFireStone,
        MagicWood,
        MagicFeather,
        MagicOre,
        MagicIce,
        Mythril,
        OceanStone,
        SunStone,
        SkyStone,
        JungleStone,
        TitaniumBar,
        TsunamiBar,
        InfernoBar,
        HurricaneBar,
        ForestBar
    }
}
