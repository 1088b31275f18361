namespace Assets.Scripts.Data
{
    /// <summary>
    /// Where an auto clone setting puts clones. Saved as a number.
    /// </summary>
    public enum AutoClonePlaces
    {

    }
}
