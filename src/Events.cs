using Assets.Scripts.Data;
using Assets.Scripts.Gui.Popups;
using Assets.Scripts.Adv;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using Assets.Scripts.Achievements;

namespace Assets.Scripts
{
    /// <summary>
    /// None comes first, so it is the default value of the enum.
    /// </summary>
    public enum Events
    {
        None,
        Halloween,
        Christmas,
        NewYear,
        Valentine,
        Easter,
        Summer,
        AdventurerExp
    }
}
