/*
 * Four members valued by position: Physical 0, Mystic 1, Battle 2, Creating 3.
 */
namespace Assets.Scripts.Gui
{
    public enum GPBonusType
    {
        Physical,
        Mystic,
        Battle,
        Creating
    }
}
