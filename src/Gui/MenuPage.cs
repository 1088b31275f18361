/*
 * Internal enum, since no access modifier is given: Menu 0, Shortcuts 1.
 */
namespace Assets.Scripts.Gui
{
    enum MenuPage
    {
        Menu,
        Shortcuts
    }
}
