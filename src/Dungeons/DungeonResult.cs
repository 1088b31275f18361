/*
 * Collects the outcome of one dungeon run: the results of each room, combined loot, event rewards
 * and summary text. AddEventLoot and CalculateAllLoot both merge items by type. The first item of
 * a type is stored as a separate copy, so adding to its count later leaves the source item
 * unchanged.
 */
using Assets.Scripts.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
	public class DungeonResult
	{
		public Dungeon VisitedDungeon;

		public bool IsChallenge;

		public string Name = "";

		public Texture2D BossImage;

		public List<RoomResult> RoomLogs = new List<RoomResult>();

		public bool IsInfinityTower;

		public int StartingFloor;

		public bool StayOnSameFloor;

		public string Summary = "";

		public List<Item> Loot = new List<Item>();

		public int MonstersKilled;

		public string DiedPetsText = "";

		public string EventsText = "";

		public List<Item> EventLoot = new List<Item>();

		public CDouble EventPetStones = 0.0;

		public CDouble EventGodPower = 0.0;

		public CDouble EventGrowth = 0.0;

		public CDouble LuckyDraws = 0.0;

		/// <summary>
		/// Adds to the existing entry of the same type. Otherwise it stores a new Item rebuilt from
		/// the serialized source and initialized.
		/// </summary>
		public void AddEventLoot(Item item)
		{
			Item item2 = EventLoot.FirstOrDefault((Item x) => x.Type == item.Type);
			if (item2 != null)
			{
				item2.Count += item.Count;
				return;
			}
			Item item3 = new Item(item.Serialize());
			item3.Init();
			EventLoot.Add(item3);
		}

		/// <summary>
		/// Rebuilds Loot from scratch on each call, so repeated calls do not double the counts. For
		/// example, two rooms dropping 2 and 3 of one type give a single entry of 5.
		/// </summary>
		public void CalculateAllLoot()
		{
			Loot = new List<Item>();
			foreach (RoomResult roomLog in RoomLogs)
			{
				foreach (Item roomItem in roomLog.Loot)
				{
					Item item = Loot.FirstOrDefault((Item x) => x.Type == roomItem.Type);
					if (item != null)
					{
						item.Count += roomItem.Count;
						continue;
					}
					Item item2 = new Item(roomItem.Serialize());
					item2.Init();
					Loot.Add(item2);
				}
			}
		}
	}
}
