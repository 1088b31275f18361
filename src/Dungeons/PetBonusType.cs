namespace Assets.Scripts.Dungeons
{
    /// <summary>
    /// The element a pet needs for a bonus. None = 0.
    /// </summary>
    public enum PetBonusType
    {
        None,
        FirePet,
        WaterPet,
        WindPet,
        EarthPet,
        NeutralPet
    }
}
