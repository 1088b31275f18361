/*
 * Enum valued by position from DefaultOrder at 0 to Gem at 13; its Fire, Water, Wind, Earth
 * members (7 to 10) differ in order and value from Elements.
 */
namespace Assets.Scripts.Dungeons
{
    public enum SortOrder
    {
        DefaultOrder,
        Name,
        HP,
        Attack,
        Defense,
        Speed,
        Quality,
        Fire,
        Water,
        Wind,
        Earth,
        Level,
        Enchants,
        Gem
    }
}
