namespace Assets.Scripts.Data
{
    /// <summary>
    /// Overflow upgrade kinds. None = 0 marks no upgrade, and the order fixes each value.
    /// </summary>
    public enum Overflows
    {
        None,
        /// <Summary>Stores Absorbed Power as Shadow Essence.</Summary>
        BlackHole,
        /// <Summary>Reduces Shadow Essence cost of Black Hole Upgrades.</Summary>
        BlackHoleUpgrade,
        /// <Summary>Increases Gem Cap</Summary>
        GemCap,
        /// <Summary>Increases Gem Gain</Summary>
        GemGain,
        /// <Summary>Amount handled per tick for V2 Auto Killing Might</Summary>
        V2AutoKillMight,
        /// <Summary>Bonus HP% Regen For Sacrificed Pets</Summary>
        HpRegen,
        /// <Summary>Amplifies the power of Crystal Heaven Pets</Summary>
        CrystalPower,
        /// <Summary>Reduces time for Solo Dimension Runs</Summary>
        SpaceDim,
        /// <Summary>Amplifies time for Creation</Summary>
        CreationStat,
        /// <Summary>Gives a % boost to Powersurge Gain</Summary>
        Powersurge,
        /// <summary>
        /// The last three entries have no summary, so the code that reads them decides what they
        /// mean.
        /// </summary>
        CreationCount,
        MightSpeed,
        StatsMulti
    }
}
