/*
 * Names the bonus a finished quest pays beyond quest points, exp and god power;
 * Tavern.AddExtraReward maps each member to its payout, and None matches no case there.
 */
namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// The extra reward of a quest. None = 0.
    /// </summary>
    public enum QuestReward
    {
        None,
        UniqueAxe,
        ClassExp,
        UniqueArmorAfter99,
        Growth,
        RandT1,
        RandT2,
        RandT3,
        RandT4,
        RandBar,
        ExpMage,
        ExpAdventurer,
        ExpSupporter,
        ExpBlacksmith,
        ExpRogue,
        ExpAssassin,
        ExpDefender,
        ExpAlchemist,
        Div10h,
        LuckyDraw
    }
}
