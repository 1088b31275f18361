namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// The statues of the museum.
    /// </summary>
    public enum StatueType
    {
        Easter2024,
        Summer2024
    }
}
