namespace Assets.Scripts.Data
{
    /// <summary>
    /// The Afky God game: its upgrades.
    /// </summary>
    public class AfkGame
    {
        public class Upgrade
        {
            public CDouble Level = 0;
        }

        public Upgrade FiringSpeed = new Upgrade();
    }
}
