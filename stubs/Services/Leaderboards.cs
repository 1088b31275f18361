// Stand-in for the online leaderboards: a submission is recorded here and printed.
using System.Collections.Generic;

namespace Assets.Scripts.Data
{
    public static class Leaderboards
    {
        public static readonly Dictionary<LeaderBoardType, int> Submitted = new Dictionary<LeaderBoardType, int>();

        public static void SubmitStat(LeaderBoardType board, int value)
        {
            Submitted[board] = value;
            Log.Info("Leaderboard " + board + ": " + value);
        }
    }
}
