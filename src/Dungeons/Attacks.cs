/*
 * Enum whose integer values follow declaration order, from None at 0 up to the last member at 32.
 */
namespace Assets.Scripts.Dungeons
{
    public enum Attacks
    {
        None,
        OneTarget,
        TwoTargets,
        Heal,
        HealAll,
        Defend,
        MultiTargetMagic,
        AttackBuff,
        DefenseBuff,
        Summon,
        Scare,
        /// <summary>
        /// Explode (11) and Explosion (21) are distinct members with different values.
        /// </summary>
        Explode,
        SpeedDebuffAll,
        Marking,
        Duplicate,
        Slash,
        Pierce,
        SummonTentacle,
        MultiTargetMagic2,
        Raid,
        Observe,
        Explosion,
        SlothSleep,
        SlothShift,
        SlothFood,
        FelFire,
        DrainLife,
        HolyLight,
        WreathedInFlames,
        ToxicRadulaHarpoon,
        VoidstarVortexImplosion,
        NihiliusVoidanceArrow,
        TheEternalSovereigntyAbyssalClutchOfTheTrueVoid
    }
}
