/*
 * Enum numbered by position from None at 0 to ElementalAuras at 10.
 */
namespace Assets.Scripts.Dungeons
{
    public enum SpecialAbility
    {
        None,
        DamageReflect,
        Revive,
        DefBreakImmune,
        IgnoreDef,
        Dodge,
        DefBreakSpeedImmune,
        Regenerate,
        HealingAura,
        FrozenAura,
        ElementalAuras
    }
}
