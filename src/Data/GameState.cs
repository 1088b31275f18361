namespace Assets.Scripts.Data
{
    /// <summary>
    /// The whole state of one game.
    /// </summary>
    public class GameState
    {
        /// <summary>
        /// Advances every time-driven part of the game by ms milliseconds.
        /// </summary>
        public void UpdateDuration(long ms)
        {
        }
    }
}
