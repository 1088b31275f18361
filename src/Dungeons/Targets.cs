/*
 * Three members valued by position: Random 0, FrontRow 1, Column 2.
 */
namespace Assets.Scripts.Dungeons
{
    public enum Targets
    {
        Random,
        FrontRow,
        Column
    }
}
