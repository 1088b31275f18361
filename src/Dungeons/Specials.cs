/*
 * Enum numbered by position from None at 0 to SmallSmithing at 36.
 */
namespace Assets.Scripts.Dungeons
{
    public enum Specials
    {
        None,
        PlayerHP,
        PlayerAttack,
        PlayerMystic,
        BuildingSpeed,
        CreationSpeed,
        SmithingBoost,
        CampaignBoost,
        AlchemyBoost,
        LeechExp,
        DefBreak,
        AlchemyT3,
        DamageReflect,
        HPLeech,
        DodgeIgnore,
        DodgeChance,
        DefensePierce,
        Barrier,
        /// <summary>
        /// LeechExp2 (18) and DefBreak2 (19) are separate members from LeechExp (9) and DefBreak
        /// (10); digits in names do not set values.
        /// </summary>
        LeechExp2,
        DefBreak2,
        AlchemyT4,
        PatreonBoss,
        AlchemyCost,
        BlacksmithExtra,
        SmithAlchCampBoost,
        AlchCostRed,
        BSSpeed,
        BonusExp,
        BonusGrowth,
        CraftingSpeed50,
        /// <summary>
        /// DefensePierce10Perc is 30, while DefensePierce is 16.
        /// </summary>
        DefensePierce10Perc,
        CreationEvent,
        BuildingEvent,
        CampaignBoost2,
        OwlTeaching,
        PassiveGrowth,
        SmallSmithing
    }
}
