namespace Assets.Scripts.Data
{
    /// <summary>
    /// The upgrade of a monument.
    /// </summary>
    public class MonumentUpgrade
    {
        public CDouble Level = 0;
    }
}
