/*
 * Members are valued by position, None at 0 through HigherPBaal at 6; the trailing comma adds
 * nothing.
 */
namespace Assets.Scripts.Data
{
    public enum UltimateOverflows
	{
		None,
		DungeonSlot,
		MultiverseRebirthMultiIncrease,
		MultiverseGPIncrease,
		MultiverseGrowthPercentIncrease,
		MultiverseGrowthIncreaseLevels,
		HigherPBaal,
	}
}
