namespace Assets.Scripts.MV
{
    /// <summary>
    /// What a multiverse boost raises.
    /// </summary>
    public enum MultiverseType
    {
        RebirthMulti,
        GodPower,
        PetGrowth
    }
}
