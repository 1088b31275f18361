namespace Assets.Scripts.Data
{
    /// <summary>
    /// A piece of the general equipment inventory (GameState.Equip). Only the canon items that
    /// evolve the Chili and Christmas Pudding pets are read from it (PetDungeonUi.EquipAndEvo.cs); no part
    /// of this project adds any.
    /// </summary>
    public class Equip
    {
        public EquipCategory Category;
    }
}
