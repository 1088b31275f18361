namespace Assets.Scripts.Data
{
    /// <summary>
    /// Something leveled by shadow clones: its level, the progress towards the next one (ms) and
    /// the clones working on it, which are taken from and given back to the state's clones.
    /// </summary>
    public class TrainingBase
    {
        public CDouble Level = 0;
        public CDouble ShadowCloneCount = 0;
        public CDouble CurrentDuration = 0;

        /// <summary>
        /// Set when the clones or the level changed, so a cached description is built again.
        /// </summary>
        public bool ShouldUpdateText;

        /// <summary>
        /// Puts up to count free clones to work here (never more than are available, never less
        /// than 0). ms is not used here; callers pass null.
        /// </summary>
        public void AddCloneCount(CDouble count, CDouble ms = null)
        {
            CDouble available = App.State.GetAvailableClones(false);
            if (count > available)
            {
                count = available;
            }
            if (count < 0)
            {
                count = 0;
            }

            App.State.Clones.UseShadowClones(count);
            ShadowCloneCount += count;
            ShadowCloneCount.Round();
            ShouldUpdateText = true;
        }

        /// <summary>
        /// Gives up to count of the clones working here back (never more than are here, never
        /// less than 0). ms is not used here; callers pass null.
        /// </summary>
        public void RemoveCloneCount(CDouble count, CDouble ms = null)
        {
            if (count > ShadowCloneCount)
            {
                count = ShadowCloneCount;
            }
            if (count < 0)
            {
                count = 0;
            }

            ShadowCloneCount -= count;
            ShadowCloneCount.Round();
            App.State.Clones.RemoveUsedShadowClones(count);
            ShouldUpdateText = true;
        }
    }
}
