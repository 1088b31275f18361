namespace Assets.Scripts.Data
{
    /// <summary>
    /// A fight: its level and the progress towards the next one (ms).
    /// </summary>
    public class Fight
    {
        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;
    }
}
