/*
 * Enum values by position, from None at 0 to Gemming at 4.
 */
namespace Assets.Scripts.Dungeons
{
    public enum EquipUpgrades
    {
        None,
        Upgrade,
        Reforge,
        Enhance,
        Gemming
    }
}
