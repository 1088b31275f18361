/*
 * Enum valued by position, None at 0 through Mage at 8.
 */
namespace Assets.Scripts.Dungeons
{
    public enum PetClasses
    {
        None,
        Blacksmith,
        Alchemist,
        Adventurer,
        Defender,
        Supporter,
        Rogue,
        Assassin,
        Mage
    }
}
