namespace Assets.Scripts.Dungeons
{
    /// <summary>
    /// Neutral is 0 and the default; the named elements run 0 to 6.
    /// </summary>
    public enum Elements
    {
        Neutral,
        Fire,
        Water,
        Earth,
        Wind,
        Dark,
        Light,
        /// <summary>
        /// All is set apart at 99 so that appending new elements after Light (7, 8 and so on)
        /// cannot collide with it.
        /// </summary>
        All = 99,
        /// <summary>
        /// An element not known yet; no pet or dungeon has it.
        /// </summary>
        Unknown = -1
    }
}
