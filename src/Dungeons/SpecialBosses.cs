/*
 * Enum numbered 0 to 8 from None to FoolFinal, then from 101 at WolfofNobina up to GoatKing at
 * 114.
 */
namespace Assets.Scripts.Dungeons
{
    public enum SpecialBosses
    {
        None,
        SuperRogueShadowClone,
        Chameleon,
        Nothing,
        EvoBalrog,
        DeliriousEssence,
        Fool,
        Creator,
        FoolFinal,
        /// <summary>
        /// Members after this count on as 102, 103 and so on; TriCamp, declared last, holds 100,
        /// just below this member.
        /// </summary>
        WolfofNobina = 101,
        Fawn,
        ZombieGeneral,
        LerneanHydra,
        Chickens,
        GodlyStatue,
        AnimalBand,
        ChromaticDragon,
        Ukreon,
        SleepingSloth,
        TitanRivalry,
        Sluggernaught,
        DemonKing,
        GoatKing,
        /// <summary>
        /// The first boss of the block that grants Gram.
        /// </summary>
        TriCamp = 100,
    }
}
