namespace Assets.Scripts.Data
{
    /// <summary>
    /// A skill: its level and the progress towards the next one (ms).
    /// </summary>
    public class Skill
    {
        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;
    }
}
