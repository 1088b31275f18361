/*
 * Holds the state of one dungeon room, such as its number, depth, difficulty, boss flags and
 * owning dungeon. All of it is filled in by Init, which also works out from the dungeon type
 * whether the room belongs to a tower or a challenge.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Dungeons;

namespace Assets.Scripts.Dungeons
{
	public partial class DungeonRoom
	{
		public int RoomNumber;
		public SpecialBosses SpecialBoss;
		public int Depth;
		public int Difficulty;
		public DungeonEvent TriggeredEvent;
		/// <summary>
		/// Init sets this true only for the six tower types.
		/// </summary>
		public bool IsInfinityTower;
		public int InfinityFloor;
		/// <summary>
		/// Init sets this; TestDummy counts as a challenge along with the six challenge types.
		/// </summary>
		public bool IsChallengeDungeon;
		public bool IsBossFight;

		private Dungeon Dungeon;

		/// <summary>
		/// Init overwrites each field it sets and starts a new, empty IniList, so calling it again
		/// drops the previous list.
		/// </summary>
		public void Init(DungeonTypes type, List<DungeonMonster> summonableMonsters, DungeonMonster summonableBoss, SpecialBosses specialboss, int depth, int difficulty, bool isBossFight, DungeonResult result, Dungeon dungeon)
		{
			IniList = new List<IniElement>();
			Type = type;
			SummonableMonsters = summonableMonsters;
			SummonableBoss = summonableBoss;
			SpecialBoss = specialboss;
			Depth = depth;
			Difficulty = difficulty;
			IsBossFight = isBossFight;
			Result = result;
			Dungeon = dungeon;

			// Infinity Tower
			IsInfinityTower = type == DungeonTypes.EarthTower
			            || type == DungeonTypes.ElementalTower
			            || type == DungeonTypes.FireTower
			            || type == DungeonTypes.NeutralTower
			            || type == DungeonTypes.WaterTower
			            || type == DungeonTypes.WindTower;

			// Challenge Dungeons
			IsChallengeDungeon = type == DungeonTypes.EarthChallenge
			                  || type == DungeonTypes.ElementalChallenge
			                  || type == DungeonTypes.FireChallenge
			                  || type == DungeonTypes.NeutralChallenge
			                  || type == DungeonTypes.WaterChallenge
			                  || type == DungeonTypes.WindChallenge
			                  || type == DungeonTypes.TestDummy;
		}
	}
}
