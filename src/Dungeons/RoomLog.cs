namespace Assets.Scripts.Dungeons
{
    /// <summary>
    /// One turn of a room battle: the turn number and the log lines written in that turn.
    /// </summary>
    public class RoomLog
    {
        public int Turn;
        public string Text = "";

        public RoomLog()
        {
        }

        public RoomLog(int turn, string text)
        {
            Turn = turn;
            Text = text;
        }

        public override string ToString()
        {
            return "Turn " + Turn + ":\n" + Text;
        }
    }
}
