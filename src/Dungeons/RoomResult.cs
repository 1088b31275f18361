/*
 * Records what happened in one dungeon room: its event, traps, loot, text logs, damage totals and
 * turn counters. AddItemDrop rolls one weighted drop entry and merges the result into Loot by item
 * type.
 */
using Assets.Scripts.Helper;
using Assets.Scripts.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
	public class RoomResult
	{
		public int RoomNumber;

		public Events DunEvent;

		public bool IsBossFight;

		public List<Trap> Traps = new List<Trap>();

		public List<Item> Loot = new List<Item>();

		public string StartDesc = "";

		public string BattleLog = "";

		public string EndDesc = "";

		public CDouble RoomCountChange = 0.0;

		public int Floor;

		public string RoomName = "";

		public CDouble DamageDoneInRoom = 0.0;

		public CDouble DamageReceivedInRoom = 0.0;

		public int TurnFinished;

		public int TurnNumberEnemiesDied;

		public int TurnNumberDied;

		public CDouble PointsReceived = 0.0;

		public List<RoomLog> Logs = new List<RoomLog>();

		/// <summary>
		/// The chance is a percentage multiplied by dropMulti, and each full 100 gives one item for
		/// certain. For example, 30 × 5 = 150 gives 1 item, then the remaining 50 is rolled against
		/// a float from 0 to 100 for a second. The method returns the number of items added, or 0
		/// when the roll fails.
		/// </summary>
		public int AddItemDrop(ElementWithChance<Item> drop, CDouble dropMulti)
		{
			CDouble num = drop.Chance * dropMulti;
			CDouble cDouble = 0.0;
			if (num > 100.0)
			{
				cDouble = (num / 100.0).Floored;
				num -= cDouble * 100.0;
			}
			if ((double)UnityEngine.Random.Range(0f, 100f) <= num)
			{
				cDouble += 1.0;
			}
			if (cDouble == 0.0)
			{
				return 0;
			}
			Item item = Loot.FirstOrDefault((Item x) => x.Type == drop.Element.Type);
			if (item != null)
			{
				item.Count += cDouble;
			}
			else
			{
				Item item2 = new Item(drop.Element.Type);
				item2.Count = cDouble;
				Loot.Add(item2);
			}
			return cDouble.ToInt();
		}

	}
}
