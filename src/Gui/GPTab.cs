/*
 * Five members valued by position, GodPower at 0 to UltimateOverFlowPoints at 4.
 */
namespace Assets.Scripts.Gui
{
    public enum GPTab
    {
        GodPower,
        ChallengePoints,
        HMCHP,
        OverflowPoints,
        UltimateOverFlowPoints
    }
}
