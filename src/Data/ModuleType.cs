/*
 * Names six module kinds, numbered from zero in declaration order.
 */
namespace Assets.Scripts.Data
{
    public enum ModuleType
    {
        Physical,
        Mystic,
        Battle,
        Creation,
        Ultimate,
        God
    }
}
