/*
 * Enum numbered by position, None at 0 to EXP25EnemyHPPower50 at 19.
 */
namespace Assets.Scripts.Dungeons
{
    public enum EventResults
    {
        None,
        ExtraMonsters,
        ExtraRoom,
        MonsterExtraDamage,
        NoLoot,
        BossAttackNoLoot,
        PetsLoseSpeed,
        MonstersGainSpeed,
        MonstersLoseSpeedExp,
        PetsDamageExpBoost,
        PetsDamageBoostHpLoss,
        RandomMonsterDiesExpBoost,
        RandomMonsterMoreStats,
        TripleExp,
        LowClassExpLoseTime,
        MonsterHalfHealthDefenderExp,
        /// <summary>
        /// Digits inside member names are part of the identifiers and do not set values;
        /// MonsterLose25Pets50 is 16 and PetsLose20 is 17.
        /// </summary>
        MonsterLose25Pets50,
        PetsLose20,
        GP30EnemyHPPower50Exp15,
        EXP25EnemyHPPower50
    }
}
