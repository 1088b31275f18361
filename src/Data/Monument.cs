namespace Assets.Scripts.Data
{
    /// <summary>
    /// A monument: its level, the progress towards the next one (ms) and its upgrade.
    /// </summary>
    public class Monument
    {
        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;
        public MonumentUpgrade Upgrade = new MonumentUpgrade();
    }
}
