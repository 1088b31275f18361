namespace Assets.Scripts.Data
{
    /// <summary>
    /// What kind of rebirth a challenge counts.
    /// </summary>
    public enum ChallengeRebirthType
    {
        Rec,
        Unlimited,
        Normal,
        DRC,
        GPReset,
        Day,
        All
    }
}
