/*
 * Names thirteen skill types, with MysticMode at zero since there is no None member.
 */
namespace Assets.Scripts.Data
{
    public enum SkillTypeUBV2
    {
        MysticMode,
        TransformationAura,
        ReflectionBarrier,
        GodSpeed,
        ElementalManipulation,
        Clairvoyance,
        FocusedBreathing,
        TimeManipulation,
        AuraBall,
        BigBang,
        IonioiHeroSummon,
        /// <summary>
        /// GiveBaseCreation and GiveModifiedCreation are separate, adjacent values.
        /// </summary>
        GiveBaseCreation,
        GiveModifiedCreation
    }
}
