/*
 * Names pet village slots; None holds zero, ahead of five named slots.
 */
namespace Assets.Scripts.Data
{
   public enum  PetVillageSlot
    {
        None,
        Fishing,
        Questing,
        Dojo,
        Tavern,
        StrategyRoom
    }
}
