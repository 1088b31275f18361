/*
 * Five members valued by position, General at 0 to Milestones at 4.
 */
namespace Assets.Scripts.Gui
{
    public enum StatisticsTab
    {
        General,
        Timed,
        Challenges,
        Other,
        Milestones
    }
}
