namespace Assets.Scripts.Data
{
    /// <summary>
    /// A god to defeat.
    /// </summary>
    public class God
    {
        public bool IsDefeated;
    }
}
