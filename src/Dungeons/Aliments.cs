/*
 * Enum numbered from None at 0 to Blind at 14; Burn2 directly follows Burn (1, 2), while Poison2
 * sits at 11, far from Poison at 3.
 */
namespace Assets.Scripts.Dungeons
{
    public enum Aliments
    {
        None,
        Burn,
        Burn2,
        Poison,
        Weaken,
        Sleep,
        Confuse,
        Drain,
        Freeze,
        Slow,
        PowerUp,
        Poison2,
        Venom,
        Stun,
        Blind
    }
}
