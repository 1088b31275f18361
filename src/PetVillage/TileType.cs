namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// What stands on a village tile. None = 0; buildings 1-99, floor decorations 100-119, top decorations 120 and up; Selector marks the chosen tile.
    /// </summary>
    public enum TileType
    {
        None = 0,
        Fishing = 1,
        Tavern,
        VillageCenter,
        Dojo,
        MaterialFactory,
        SnackBar,
        Forge,
        AlchemyHut,
        Tailor,
        HuntersGuild,
        CrystalTower,
        StrategyRoom,
        BattleTent,
        Museum,
        GrassTile = 100,
        StoneTile,
        SandTile,
        WaterTile,
        Tree = 120,
        Bush,
        Flowers,
        Rock,
        Fence,
        Selector = 200
    }
}
