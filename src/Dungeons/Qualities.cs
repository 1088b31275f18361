/*
 * Members valued by position, F at 0 to SSS at 8, so values compare in declaration order.
 */
namespace Assets.Scripts.Dungeons
{
    public enum Qualities
    {
        F,
        E,
        D,
        C,
        B,
        A,
        S,
        SS,
        SSS
    }
}
