/*
 * Holds one challenge's texts, completion counts, point and reward values and hard-mode settings,
 * with the constructor handing its type and game state to Init to fill them. Instance members
 * describe a single challenge. Static fields near the end hold values shared across all
 * challenges.
 */
namespace Assets.Scripts.Data
{
    public partial class Challenge
    {
        public Challenge(ChallengeType type, GameState state)
        {
            // Field initializers run before the constructor body, so whatever Init assigns
            // replaces the defaults declared below.
            Init(type,state);
        }

        public ChallengeType Type;
        public string Name = "";
        public string Description = "";
        public string GoalToFinishDescription = "";
        public string RebirthTypeDescription = "";
        public string RewardDescription = "";
        public CDouble CompletedCount = 0;
        public CDouble MaxCount = 0;
        public CDouble ChallengePoints = 0;
        public string ChallengePointsDesc = "";
        public CDouble ChallengePointsTotal = 0;
        public CDouble GodPowerReward = 0;
        public CDouble StatisticMulti = 0;
        public CDouble StatisticMultiTotal = 0;
        public string UnlockInfo = "";
        public bool IsUnlocked = false;
        public ChallengeRebirthType RebirthType = ChallengeRebirthType.DRC;
        public bool HasHardMode = false;
        public int UUCCount = 0;
        public string GPDescription = "";

        public string StatisticMultiDescription = "";
        public string RewardDescriptionHard = "";
        public string GoalToFinishDescriptionHard = "";
        public string UnlockInfoHard = "";
        public bool IsHardUnlocked = false;
        public HardModeType HardMode = HardModeType.TRUC;
        public CDouble HardModeCompletions = 0;
        /// <summary>
        /// Returns true for exactly the ten types listed and false for every other ChallengeType.
        /// </summary>
        public static bool IsDayChallenge(ChallengeType type)
        {
            return type == ChallengeType.DBC ||
                   type == ChallengeType.DUC ||
                   type == ChallengeType.DPC ||
                   type == ChallengeType.DMC ||
                   type == ChallengeType.DNDC ||
                   type == ChallengeType.DNRC ||
                   type == ChallengeType.DGPC ||
                   type == ChallengeType.DMVC ||
                   type == ChallengeType.DEBC ||
                   type == ChallengeType.RTI;
        }
        /// <summary>
        /// A MaxCount of 0 keeps this false no matter how high CompletedCount goes; with MaxCount
        /// 5, a CompletedCount of 5 or more gives true.
        /// </summary>
        public bool IsMaxed {
            get {
                return MaxCount != 0 && CompletedCount >= MaxCount;
            }
        }
        /// <summary>
        /// Values every possible completion at 1.5 times ChallengePoints, rounded down:
        /// ChallengePoints 3 and MaxCount 5 give 22.5, floored to 22.
        /// </summary>
        public CDouble ChallengePointsMax()
        {
            return (CDouble)(ChallengePoints * MaxCount * 1.5).ToIntFloor();
        }
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// These statics belong to the class, not to any one challenge, so a value written through
        /// one instance's code is seen by all.
        /// </summary>
        public static CDouble UUC = 0;
        public static CDouble PMC = 0;
        public static CDouble NDC = 0;
        public static CDouble OKC = 0;
        public static CDouble DRC = 0;
        public static CDouble CBC = 0;
        public static CDouble GSC = 0;
        public static CDouble AAC = 0;
        public static CDouble CPC = 0;
        public static bool HasFinishedAllAchievements;

        public static CDouble OverFlowPoints;
        public static CDouble OCpoints;
        public static string OCPointsText;

        public static CDouble UOverFlowPoints;
        public static string UOCPointsText;
        public static string USCPointsText;
    }
}
