namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// The boosts the Dojo sells. None = 0.
    /// </summary>
    public enum DojoBoosts
    {
        None,
        Attack,
        HP,
        Speed,
        SpeedDamage,
        Water,
        Fire,
        Earth,
        Wind,
        DungeonExpGain,
        OtherExpGain,
        Physical,
        Mystic,
        Battle,
        RebirthMultiCap,
        PupilSlot
    }
}
