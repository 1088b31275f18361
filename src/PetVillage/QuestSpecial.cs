namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// How often a quest may be done and whether cancelling it still rewards. None = 0.
    /// </summary>
    public enum QuestSpecial
    {
        None,
        Unique,
        UniquePerRank,
        CancelableWithReward,
        Count99,
        Count25
    }
}
