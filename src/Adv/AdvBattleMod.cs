/*
 * Extends battle stats with an aliment and its remaining duration.
 */
using Assets.Scripts.Data;

namespace Assets.Scripts.Adv
{
	public class AdvBattleMod : AdvBattleStats
	{
		public AdvAliments Aliment;
		public Assets.Scripts.Data.CDouble DurationLeft = new Assets.Scripts.Data.CDouble(0);
	}
}
