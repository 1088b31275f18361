/*
 * Collects what an enemy can yield: experience, a monster core with a drop chance, and lists of
 * item and equipment drops, each entry paired with its own percent chance.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Adv
{
	public class AdvEnemyLoot
	{
		public AdvEnemyLoot()
		{
		}

		/// <summary>
		/// Builds the core from character type, quality and tier, paired with its drop chance; the
		/// parameterless constructor leaves Core null.
		/// </summary>
		public AdvEnemyLoot(Assets.Scripts.Data.CDouble exp, AdvCharacterType type, Assets.Scripts.Data.CDouble coreDropChancePerc, Qualities coreQuality, Assets.Scripts.Data.CDouble coreTier)
		{
			Experience = exp;
			Core = new ElementWithChance<MonsterCore>(new MonsterCore(type, coreQuality, coreTier), coreDropChancePerc);
		}

		/// <summary>
		/// Each call appends a new entry, so one item type can appear several times with separate
		/// chances.
		/// </summary>
		public void AddItemDrop(AdvItems type, Assets.Scripts.Data.CDouble percentChance, Assets.Scripts.Data.CDouble count)
		{
			var advItem = new AdvItem
			{
				Type = type,
				Count = count
			};
			ItemDrops.Add(new ElementWithChance<AdvItem>(advItem, percentChance));
		}

		public void AddEquipDrop(AdvEquips type, Assets.Scripts.Data.CDouble percentChance, Assets.Scripts.Data.CDouble generationPower)
		{
			var advEquip = new AdvEquip
			{
				Type = type,
				AutoGenerationPower = generationPower
			};
			EquipDrops.Add(new ElementWithChance<AdvEquip>(advEquip, percentChance));
		}

		public ElementWithChance<MonsterCore> Core;

		public Assets.Scripts.Data.CDouble Experience = 0.0;

		public List<ElementWithChance<AdvItem>> ItemDrops = new List<ElementWithChance<AdvItem>>();

		public List<ElementWithChance<AdvEquip>> EquipDrops = new List<ElementWithChance<AdvEquip>>();
	}
}
