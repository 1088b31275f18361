/*
 * Lists the leaderboard identifiers in alphabetical order. None of them has an explicit value, so
 * each member's number is its position, counting from zero.
 */
namespace Assets.Scripts.Data
{
    /// <summary>
    /// The leaderboards the game submits to.
    /// </summary>
    public enum LeaderBoardType
    {
        /// <summary>
        /// Amimic is 0. If the number of a member is ever stored or sent, inserting a member or
        /// changing the order shifts every member after it.
        /// </summary>
        Amimic,
        ChallengePoints,
        DBCPBaal,
        DEBCScore,
        DGPC,
        DMCMight,
        DMVCLevels,
        DNDCPoints2,
        DNRCGod,
        DPCPetMulti2,
        DUCUniverses2,
        DungeonDummy,
        DungeonEarth,
        DungeonElemental,
        DungeonFire,
        DungeonNeutral,
        DungeonWater,
        DungeonWind,
        Fastest1KBHC,
        Fastest1KCCallenge,
        FastestBHCallenge,
        FastestCBChallenge,
        FastestDRCallenge,
        FastestNRChallenge,
        FastestNTCallenge,
        FastestNoDivChallenge,
        FastestTimeITRTGV4,
        FastestUACallenge,
        FastestUBCallenge,
        FastestUPCallenge,
        LightClones,
        RTIBaal,
        ScoreBatShooter,
        ScoreDefendVampire,
        ScoreGhostDefender,
        ShadowClones,
        TotalDungeonLevels,
        TotalPointsReceived,
        TowerEarth,
        TowerElemental,
        TowerFire,
        TowerNeutral,
        TowerWater,
        /// <summary>
        /// TowerWind is the 44th member, so its value is 43.
        /// </summary>
        TowerWind
    }
}
