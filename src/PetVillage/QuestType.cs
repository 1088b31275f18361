namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// The tavern quests. None = 0; saved as numbers, so new members go at the end.
    /// </summary>
    public enum QuestType
    {
        None,
        Eggs,
        Haposti,
        ElementalSummon,
        BeanStalk,
        ProblemSolving,
        CellarRats,
        HerbPicking,
        PuppySitting,
        WoodChopping,
        RiverCleanup,
        FarmHelp,
        BanditCamp,
        MineExploration,
        PotionTesting,
        CaravanEscort,
        HauntedLibrary,
        FeatherHunt,
        ForgeFire,
        AncientRuins,
        HerbalGarden,
        MagicSpring,
        DragonNest,
        PetTournament,
        StormPeak,
        FortuneTeller,
        SunkenShip,
        SkyCastle,
        DivineShrine,
        GuardianTrial,
        WorldTree,
        DemonLord
    }
}
