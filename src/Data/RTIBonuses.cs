/*
 * Turns the levels of the RTI elements and the chosen pets into multipliers for stats, god
 * crystal, SpaceDim, divinity and building or creating speed. SetPetMultis sums pet class bonuses
 * into the Pet fields. SetMultis asks each element for its temp and perm multipliers, hands the
 * pet values to the elements, and combines all three with a base factor that grows with time since
 * rebirth. UpdateDuration takes elapsed milliseconds, levels the elements and recomputes when
 * something changes. Rebirth moves temporary levels into permanent ones. Only the element list and
 * the pet slots are saved; every multiplier is rebuilt from state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Data
{
	public class RTIBonuses : Serializer
	{
		/// <summary>
		/// Deserialize and Init rebuild this list from the enum when it does not hold exactly ten
		/// elements.
		/// </summary>
		public List<RtiElement> Elements = new List<RtiElement>();
		/// <summary>
		/// These are the pet slots, and PetType.None marks an empty one. SetPetMultis picks pets by
		/// matching their type against these entries.
		/// </summary>
		public List<PetType> PetIds = new List<PetType>();

		/// <summary>
		/// Each Temp and Perm pair is copied from an element's multipliers in SetMultis. The Pet
		/// fields are filled by SetPetMultis.
		/// </summary>
		public CDouble GodCrystalMultiTemp = 1;
		public CDouble GodCrystalMultiPerm = 1;

		public CDouble SpaceDimMultiTemp = 1;
		public CDouble SpaceDimMultiPerm = 1;

		public CDouble PhysMultiTemp = 1;
		public CDouble PhysMultiPerm = 1;

		public CDouble MysticMultiTemp = 1;
		public CDouble MysticMultiPerm = 1;

		public CDouble BattleMultiTemp = 1;
		public CDouble BattleMultiPerm = 1;

		public CDouble CreatingMultiTemp = 1;
		public CDouble CreatingMultiPerm = 1;

		public CDouble DivinityMultiTemp = 1;
		public CDouble DivinityMultiPerm = 1;

		public CDouble CSMultiTemp = 1;
		public CDouble CSMultiPerm = 1;

		public CDouble BSMultiTemp = 1;
		public CDouble BSMultiPerm = 1;
		
		public CDouble TBSMultiTemp = 1;
		public CDouble TBSMultiPerm = 1;

		public CDouble GodCrystalMultiPet = 1;
		public CDouble SpaceDimMultiPet = 1;

		public CDouble PhysMultiPet = 1;
		public CDouble MysticMultiPet = 1;
		public CDouble BattleMultiPet = 1;
		
		public CDouble CreatingMultiPet = 1;

		public CDouble DivinityMultiPet = 1;

		public CDouble CSMultiPet = 1;

		public CDouble BSMultiPet = 1;
		
		public CDouble TBSMultiPet = 1;

		/// <summary>
		/// These are the combined results of SetMultis. Each one is 1 when it has no effect, except
		/// CreatingMulti, which is computed without the leading 1 and so is neutral at 0.
		/// </summary>
		public CDouble GodCrystalMulti = 1;
		public CDouble SpaceDimMulti = 1;

		public CDouble PhysMulti = 1;
		public CDouble MysticMulti = 1;
		public CDouble BattleMulti = 1;
		public CDouble CreatingMulti = 0;

		public CDouble DivinityMulti = 1;

		public CDouble CSMulti = 1;

		public CDouble BSMulti = 1;
		
		public CDouble TBSMulti = 1;

		/// <summary>
		/// RTIDivider shortens every element's level duration, and RTIMultiplier scales BaseMulti.
		/// </summary>
		public CDouble RTIDivider = 1;
		public CDouble RTIMultiplier = 1;

		public List<Pet> SelectedPets = new List<Pet>();

		/// <summary>
		/// BaseMulti ramps from 0 to RTIMultiplier over the first 100 minutes after rebirth.
		/// RebirthLevelPercent is the share of temporary levels kept as permanent at rebirth.
		/// </summary>
		public CDouble BaseMulti = 0;
		public CDouble RebirthLevelPercent = 0;

		public RTIBonuses()
		{
		}

		public RTIBonuses(string base64String)
		{
			Deserialize(base64String);
		}

		public string Serialize()
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder();

			s.AppendList(Elements, "a");
			s.AppendList(PetIds, "b");

			return s.ToString().ToBase64("RTIBonuses");
		}

		public void Deserialize(string base64String)
		{
			if (string.IsNullOrEmpty(base64String))
				Log.Error("RTIBonuses.Deserialize with empty value!");
			string[] parts = base64String.StringPartsFromBase64("RTIBonuses");

			// Entries are split on '&', and empty pieces are skipped.
			foreach (string e in parts.getStringFromParts("a").Split(new[] {'&'}, StringSplitOptions.None))
			{
				if (string.IsNullOrEmpty(e))
					continue;

				// Each element is rebuilt from its own Base64 string and then named through Init.
				RtiElement ele = new RtiElement(e);
				ele.Init(this);
				Elements.Add(ele);
			}

			PetIds = new List<PetType>();
			foreach (string pet in parts.getStringFromParts("b").Split(new[] {'&'}, StringSplitOptions.None))
			{
				if (string.IsNullOrEmpty(pet))
					continue;

				PetIds.Add((PetType)pet.StringToInt());
			}

			// A save with the wrong number of elements, or with fewer than eight pet slots, is
			// repaired by Init, which replaces each list that is off.
			if (Elements.Count != 10 || PetIds.Count < 8)
			{
				Init();
			}
		}

		public void Init()
		{
			if (Elements.Count != 10)
			{
				Elements = new List<RtiElement>();
				// Creates one element for each enum value except None, with zero levels and
				// clones; any elements already loaded are dropped.
				foreach (RTIBonusTypes item in Enum.GetValues(typeof(RTIBonusTypes)))
				{
					if (item == RTIBonusTypes.None)
						continue;
					RtiElement ele = new RtiElement();
					ele.Type = item;
					Elements.Add(ele);
					ele.Init(this);
				}
			}

			// Any count other than eight resets all the slots to None.
			if (PetIds.Count != 8)
			{
				PetIds = new List<PetType>();
				for (int i = 0; i < 8; i++)
				{
					PetIds.Add(PetType.None);
				}
			}
		}

		/// <summary>
		/// Rebuilds the pet bonus fields from scratch. Each pet whose type sits in a slot and that
		/// has no shadow clones adds (class level + (BonusPercentLevelIncreaseRTI * 100) ^ 0.8) /
		/// 100 to the fields of its class. For example, level 50 and 0.1 give (50 + 10^0.8) / 100 ≈
		/// 0.563, so one Blacksmith raises SpaceDimMultiPet to about 1.563.
		/// </summary>
		public void SetPetMultis(GameState state)
		{
			// The fields are reset first because the loop below only adds to them.
			GodCrystalMultiPet = 1;
			SpaceDimMultiPet = 1;
			PhysMultiPet = 1;
			MysticMultiPet = 1;
			BattleMultiPet = 1;
			CreatingMultiPet = 1;
			DivinityMultiPet = 1;
			CSMultiPet = 1;
			BSMultiPet = 1;
			TBSMultiPet = 1;

			SelectedPets = new List<Pet>();
			foreach (Pet pet in state.Ext.AllPets)
			{
				// A pet is counted once for each slot that holds its type, so the same type in two
				// slots counts it twice.
				foreach (PetType petType in PetIds)
				{
					if (petType == pet.TypeEnum && pet.ShadowCloneCount < 1)
					{
						SelectedPets.Add(pet);
						CDouble value = pet.Dungeon.Class.Level +
						                (CDouble)Math.Pow(pet.Dungeon.Class.BonusPercentLevelIncreaseRTI.Double * 100, 0.8);
						value /= 100; //because of 100 %
						// Defender and Assassin each feed two fields; a class with no case here
						// adds nothing.
						switch (pet.Dungeon.Class.Type)
						{
							case PetClasses.Blacksmith:
								SpaceDimMultiPet += value;
								break;
							case PetClasses.Alchemist:
								GodCrystalMultiPet += value;
								break;
							case PetClasses.Adventurer:
								TBSMultiPet += value;
								break;
							case PetClasses.Defender:
								MysticMultiPet += value;
								CreatingMultiPet += value;
								break;
							case PetClasses.Supporter:
								BSMultiPet += value;
								break;
							case PetClasses.Rogue:
								DivinityMultiPet += value;
								break;
							case PetClasses.Assassin:
								PhysMultiPet += value;
								BattleMultiPet += value;
								break;
							case PetClasses.Mage:
								CSMultiPet += value;
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Recomputes every combined multiplier. SetPetMultis must run first, because the pet
		/// fields are handed to the elements here and used in the products below.
		/// </summary>
		public void SetMultis(GameState state)
		{
			// Minutes since rebirth.
			CDouble time = state.Statistic.TimePlayedSinceRebirth / 60000;

			RTIDivider = state.Statistic.HighestPBaalInRTI;
			RTIMultiplier = 1;
			// Above 100, the divider grows twice as fast and a multiplier appears. For example,
			// 150 gives a divider of 100 + 50 * 2 = 200 and a multiplier of 1 + 50 * 0.02 = 2.
			if (state.Statistic.HighestPBaalInRTI > 100)
			{
				RTIDivider = 100 + (state.Statistic.HighestPBaalInRTI - 100) * 2;
				RTIMultiplier = 1 + (state.Statistic.HighestPBaalInRTI - 100) * 0.02;
			}
			// Keeps the divider at 1 or more when the stat is below 1.
			if (RTIDivider < 1)
				RTIDivider = 1;

			// Finished TLC runs add at most 20 to the divider.
			RTIDivider += state.Statistic.TLCFinished.MinMax(0, 20);

			RTIDivider *= state.Village.Museum.RTISpeedMulti;
			
			foreach (RtiElement ele in Elements)
			{
				// Each element refreshes its own multipliers from its levels before they are
				// copied.
				ele.SetMultiplier();
				switch (ele.Type)
				{
					case RTIBonusTypes.GodCrystal:
						GodCrystalMultiPerm = ele.MultiplierPerm;
						GodCrystalMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = GodCrystalMultiPet;
						break;
					case RTIBonusTypes.SpaceDim:
						SpaceDimMultiPerm = ele.MultiplierPerm;
						SpaceDimMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = SpaceDimMultiPet;
						break;
					case RTIBonusTypes.Physical:
						PhysMultiPerm = ele.MultiplierPerm;
						PhysMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = PhysMultiPet;
						break;
					case RTIBonusTypes.Mystic:
						MysticMultiPerm = ele.MultiplierPerm;
						MysticMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = MysticMultiPet;
						break;
					case RTIBonusTypes.Battle:
						BattleMultiPerm = ele.MultiplierPerm;
						BattleMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = BattleMultiPet;
						break;
					case RTIBonusTypes.Creating:
						CreatingMultiPerm = ele.MultiplierPerm;
						CreatingMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = CreatingMultiPet;
						break;
					case RTIBonusTypes.Divinity:
						DivinityMultiPerm = ele.MultiplierPerm;
						DivinityMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = DivinityMultiPet;
						break;
					case RTIBonusTypes.BuildingSpeed:
						BSMultiPerm = ele.MultiplierPerm;
						BSMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = BSMultiPet;
						break;
					case RTIBonusTypes.CreatingSpeed:
						CSMultiPerm = ele.MultiplierPerm;
						CSMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = CSMultiPet;
						break;
					case RTIBonusTypes.TBS:
						TBSMultiPerm = ele.MultiplierPerm;
						TBSMultiTemp = ele.MultiplierTemp;
						ele.PetSpeedMulti = TBSMultiPet;
						break;
				}
			}

			if (RTIMultiplier < 1)
				RTIMultiplier = 1;

			// This is a linear ramp: 50 minutes gives 0.5 * RTIMultiplier, and from 100 minutes on
			// the full RTIMultiplier is used.
			BaseMulti = (time / 100).MinMax(0, 1) * RTIMultiplier;
			CDouble valueUsed = BaseMulti;
			// After seven days, the value drops 2% per day. On day 10, times = 10 - 6 = 4, so 92%
			// is kept, and by day 56 it reaches 0. The result is held between 0 and 2. Only
			// GodCrystal and SpaceDim use this decayed value.
			if (state.Statistic.TimePlayedSinceRebirth > 1000 * 60 * 60 * 24 * 7)
			{
				int times = (int) (state.Statistic.TimePlayedSinceRebirth / (1000 * 60 * 60 * 24)) - 6;
				valueUsed = (valueUsed * (100 - times * 2) / 100).MinMax(0, 2);
			}

			// During the GP reset challenge, every bonus is set to neutral.
			if (state.Statistic.HasStartedGPResetChallenge)
			{
				GodCrystalMulti = 1;
				SpaceDimMulti = 1;
				PhysMulti = 1;
				MysticMulti = 1;
				BattleMulti = 1;
				CreatingMulti = 0;
				DivinityMulti = 1;
				CSMulti = 1;
				BSMulti = 1;
				TBSMulti = 1;
			}
			else
			{
				// Each bonus is 1 + factor * (perm * temp - 1) * pet. Above 10, the god crystal
				// and SpaceDim values are damped, so 20 becomes 10 + 10^0.8 ≈ 16.31.
				GodCrystalMulti = 1 + valueUsed * (GodCrystalMultiPerm * GodCrystalMultiTemp - 1) * GodCrystalMultiPet;
				if(GodCrystalMulti > 10)
					GodCrystalMulti = 10 + Math.Pow(GodCrystalMulti.Double - 10, 0.8);
				SpaceDimMulti = 1 + valueUsed * (SpaceDimMultiPerm * SpaceDimMultiTemp - 1) * SpaceDimMultiPet;
				if(SpaceDimMulti > 10)
					SpaceDimMulti = 10 + Math.Pow(SpaceDimMulti.Double - 10, 0.8);
				PhysMulti = 1 + BaseMulti * (PhysMultiPerm * PhysMultiTemp - 1) * PhysMultiPet;
				MysticMulti = 1 + BaseMulti * (MysticMultiPerm * MysticMultiTemp - 1) * MysticMultiPet;
				BattleMulti = 1 + BaseMulti * (BattleMultiPerm * BattleMultiTemp - 1) * BattleMultiPet;
				// There is no leading 1 here, because this value is an added amount and is 0 when
				// inactive.
				CreatingMulti = BaseMulti * (CreatingMultiPerm * CreatingMultiTemp - 1) * CreatingMultiPet;
				DivinityMulti = 1 + BaseMulti * (DivinityMultiPerm * DivinityMultiTemp - 1) * DivinityMultiPet;
				CSMulti = 1 + BaseMulti * (CSMultiPerm * CSMultiTemp - 1) * CSMultiPet;
				BSMulti = 1 + BaseMulti * (BSMultiPerm * BSMultiTemp - 1) * BSMultiPet;
				TBSMulti = 1 + BaseMulti * (TBSMultiPerm * TBSMultiTemp - 1) * TBSMultiPet;
			}

			// Each SpaceDim element recomputes its duration once the new multipliers are set.
			foreach (SpaceDimElement e in state.SpaceDim.Elements)
			{
				e.SetTotalDuration(state);
			}
		}

		/// <summary>
		/// The share of temporary levels kept rises with minutes since rebirth. It grows 0.25% per
		/// minute up to 100% at 400 minutes, then 0.1% per minute, and is capped at 300% from 2400
		/// minutes on. For example, 1000 minutes gives (1000 - 400) * 0.1 + 100 = 160%.
		/// </summary>
		public void SetRebirthLevelPercent(GameState state)
		{
			CDouble time = state.Statistic.TimePlayedSinceRebirth / 60000;
			RebirthLevelPercent = time * 0.25;
			if (RebirthLevelPercent >= 100)
				RebirthLevelPercent = (time - 400) * 0.1 + 100;
			if (RebirthLevelPercent > 300)
				RebirthLevelPercent = 300;

			// While the base multiplier is still ramping in the first 100 minutes, the multipliers
			// are refreshed on every call.
			if (time < 100)
			{
				SetMultis(state);
			}
		}

		/// <summary>
		/// Levels the elements by their clones and keeps the multipliers current: after a level
		/// up, while the base multiplier ramps up, and each new day for the decay after 7 days.
		/// </summary>
		public void UpdateDuration(GameState state, long ms)
		{
			bool levelled = false;
			foreach (RtiElement ele in Elements)
			{
				if (ele.UpdateDuration(state, ms))
					levelled = true;
			}

			SetRebirthLevelPercent(state);
			// Whole days since rebirth. A new day runs SetMultis again so that the daily decay
			// takes effect.
			int day = (int) (state.Statistic.TimePlayedSinceRebirth / (1000 * 60 * 60 * 24));
			if (levelled || day != multisDay)
			{
				multisDay = day;
				SetMultis(state);
			}
		}

		/// <summary>
		/// The day of the last day-triggered SetMultis. It starts at 0, so day 0 itself does not
		/// force a recompute.
		/// </summary>
		private int multisDay;

		/// <summary>
		/// Banks temporary levels, frees every element's clones and rebuilds the multipliers.
		/// </summary>
		public void Rebirth(GameState state, CDouble timeInMinutes)
		{
			SetRebirthLevelPercent(state);
			foreach (RtiElement ele in Elements)
			{
				// For example, 1000 temporary levels at 160% add 1600 permanent levels.
				CDouble add = ele.LevelTemp * RebirthLevelPercent / 100;
				ele.LevelPerm += add;
				ele.LevelTemp = 0;
				ele.CurrentDuration = 0;
				ele.RemoveCloneCount(ele.ShadowCloneCount);
			}

			foreach (Pet pet in SelectedPets)
			{
				// Each selected pet's class runs CheckLevel before SetPetMultis reads the class
				// levels again.
				pet.Dungeon.Class.CheckLevel();
			}

			// The pet fields are set first, since SetMultis copies them into the elements.
			SetPetMultis(state);
			SetMultis(state);
		}
	}
}
