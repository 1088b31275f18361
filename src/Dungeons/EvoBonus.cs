/*
 * Enum numbered by position up to CreateClones at 17; members None through Mage match PetClasses
 * in both name and value, 0 to 8.
 */
namespace Assets.Scripts.Dungeons
{
    public enum EvoBonus
    {
        None,
        Blacksmith,
        Alchemist,
        Adventurer,
        Defender,
        Supporter,
        Rogue,
        Assassin,
        Mage,
        AllClasses,
        Chocolate,
        MightyFood,
        Food,
        AllCamps100,
        AllElement,
        NewPet,
        Fishing,
        CreateClones
    }
}
