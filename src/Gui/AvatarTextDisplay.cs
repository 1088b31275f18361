/*
 * Three members valued by position: Title 0, Powerlevel 1, RebirthTime 2.
 */
namespace Assets.Scripts.Gui
{
    public enum AvatarTextDisplay
    {
        Title,
        Powerlevel,
        RebirthTime
    }
}
