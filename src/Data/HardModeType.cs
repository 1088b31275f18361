namespace Assets.Scripts.Data
{
    /// <summary>
    /// The hard modes of a challenge. None = 0.
    /// </summary>
    public enum HardModeType
    {
        None,
        HigherGoal,
        Mixed,
        TRUC
    }
}
