/*
 * Declares the Events enumeration of named occasions, with None as its zero and default value.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Adv;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;

namespace Assets.Scripts
{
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
