/*
 * Members take values by position, None at 0 through LightFinal at 27; the Challenge members fill
 * 7 to 12 and the Tower members 13 to 18, in the same Elemental, Neutral, Water, Fire, Wind, Earth
 * order.
 */
namespace Assets.Scripts.Dungeons
{
    public enum DungeonTypes
    {
        None,
        NewbieGround,
        Scrapyard,
        WaterTemple,
        Volcano,
        Forest,
        Mountain,
        ElementalChallenge,
        NeutralChallenge,
        WaterChallenge,
        FireChallenge,
        WindChallenge,
        EarthChallenge,
        ElementalTower,
        NeutralTower,
        WaterTower,
        FireTower,
        WindTower,
        EarthTower,
        TestDummy,
        DarkLeft,
        DarkMiddle,
        DarkRight,
        DarkFinal,
        LightLeft,
        LightMiddle,
        LightRight,
        LightFinal
    }
}
