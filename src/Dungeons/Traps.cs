/*
 * Enum numbered by position from None at 0 to Gravitybomb at 12; Traps.Poison (2) and
 * Aliments.Poison (3) differ in both type and value.
 */
namespace Assets.Scripts.Dungeons
{
    public enum Traps
    {
        None,
        Spikes,
        Poison,
        Weaken,
        Pit,
        Darkness,
        Quagmire,
        Burn,
        Railgun,
        LethalPoison,
        Oilburn,
        Stungun,
        Gravitybomb
    }
}
