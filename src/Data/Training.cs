namespace Assets.Scripts.Data
{
    /// <summary>
    /// A training: its level and the progress towards the next one (ms).
    /// </summary>
    public class Training
    {
        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;
    }
}
