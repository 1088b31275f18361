/*
 * Enum members valued by position, from Main at 0 to Gem at 10.
 */
namespace Assets.Scripts.Dungeons
{
    public enum CraftingView
	{
		Main,
		Forge,
		Upgrade,
		Reforge,
		Alchemy,
		Enchant,
		EquipInfo,
		ItemInfo,
		Inventory,
		Undine,
		Gem
	}
}
