/*
 * Tracks one RTI bonus. Shadow clones assigned to it build up progress in milliseconds, which
 * turns into temporary levels, and SetMultiplier converts the temporary and permanent levels into
 * the multipliers that RTIBonuses combines. The cost of a level comes from DurationInMS and rises
 * with each level. A NextAt above 0 stops levelling and passes the clones on to the next element
 * in enum order. Adding and removing clones goes through the shared clone pool in App.State.
 * Tooltip text is cached in desc and rebuilt only after clone changes or level-ups set
 * ShouldUpdateText.
 */
using System;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
	public class RtiElement : Serializer
	{
		public RTIBonusTypes Type;

		/// <summary>
		/// A NextAt of 0 or below means there is no level limit.
		/// </summary>
		public int NextAt;
		public int SpreadRatio;

		public CDouble LevelTemp = 0;
		public CDouble LevelPerm = 0;
		/// <summary>
		/// Clones are taken from App.State. CurrentDuration is the progress toward the next level,
		/// in clone-milliseconds.
		/// </summary>
		public CDouble ShadowCloneCount = 0;
		public CDouble CurrentDuration = 0;

		public string Name = "";
		public string desc = "";

		public CDouble MultiplierTemp = 1;
		public CDouble MultiplierPerm = 1;
		/// <summary>
		/// RTIBonuses.SetMultis sets this from the pet bonus of this type, and it divides the level
		/// duration.
		/// </summary>
		public CDouble PetSpeedMulti = 1;

		public bool ShouldUpdateText = true;

		public RtiElement()
		{
		}

		public RtiElement(string base64String)
		{
			Deserialize(base64String);
		}

		public string Serialize()
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder();

			s.AppendValue("a", (int) Type);
			s.AppendValue("b", ShadowCloneCount.Serialize());
			s.AppendValue("c", LevelTemp.Serialize());
			s.AppendValue("d", NextAt);
			s.AppendValue("e", CurrentDuration.Serialize());

			s.AppendValue("g", LevelPerm.Serialize());
			s.AppendValue("h", SpreadRatio);

			return s.ToString().ToBase64("RtiElement");
		}

		public void Deserialize(string base64String)
		{
			if (string.IsNullOrEmpty(base64String))
				Log.Error("RtiElement.Deserialize with empty value!");
			string[] parts = base64String.StringPartsFromBase64("RtiElement");

			Type = (RTIBonusTypes) parts.getIntFromParts("a", 0);
			ShadowCloneCount = parts.getCDoubleFromParts("b");
			LevelTemp = parts.getCDoubleFromParts("c");
			NextAt = parts.getIntFromParts("d", 0);
			CurrentDuration = parts.getCDoubleFromParts("e");

			LevelPerm = parts.getCDoubleFromParts("g");
			SpreadRatio = parts.getIntFromParts("h", 0);

		}

		public override string ToString()
		{
			return Type.ToString() + ": " + LevelTemp;
		}

		public void Init(RTIBonuses rti)
		{
			Name = Type.ToString().SpaceBeforeUppercase();
		}

		public string Description
		{
			get
			{
				// The cached text is reused until a change sets ShouldUpdateText.
				if (!string.IsNullOrEmpty(desc) && !ShouldUpdateText)
					return desc;

				switch (Type)
				{	
					case RTIBonusTypes.Physical:
						desc = "Multiplies your Physical stat with (1 + level / 1250 (temporary)) * (1 + level ^ 0.3 * 4% (permanent)) - 1.";
						break;
					case RTIBonusTypes.Mystic:
						desc = "Multiplies your Mystic stat with (1 + level / 1250 (temporary)) * (1 + level ^ 0.3 * 4% (permanent)) - 1.";
						break;
					case RTIBonusTypes.Battle:
						desc = "Multiplies your Battle stat with (1 + level / 1250 (temporary)) * (1 + level ^ 0.3 * 4% (permanent)) - 1.";
						break;
					case RTIBonusTypes.Creating:
						desc = "Adds your creating stat to the pet multipliers and multiplies the average of physical, mystic and battle pet multiplier with (1 + level / 12500 (temporary)) * (1 + level ^ 0.3 * 0.4% (permanent)) - 1.";
						break;
					case RTIBonusTypes.TBS:
						desc = "Multiplies your TBS multiplier with (1 + level / 1250 (temporary)) * (1 + level ^ 0.3 * 4% (permanent)) - 1.";
						break;
					case RTIBonusTypes.GodCrystal:
						desc = "Multiplies the god power you earn with the god crystal with (1 + level / 3330 (temporary)) * (1 + level ^ 0.3 * 1.5% (permanent)) - 1.\nAfter 1000% bonus, the bonus will be 1000% + (bonus - 1000)^0.8";
						break;
					case RTIBonusTypes.SpaceDim:
						desc = "Multiplies the level speed of all SpaceDim elements with (1 + level / 5000 (temporary)) * (1 + level ^ 0.3 (permanent)) - 1.\nAfter 1000% bonus, the bonus will be 1000% + (bonus - 1000)^0.8";
						break;
					case RTIBonusTypes.Divinity:
						desc = "Multiplies the divinity output of the divinity generator with (1 + level / 5000 (temporary)) * (1 + level ^ 0.3 (permanent)) - 1.";
						break;
					case RTIBonusTypes.BuildingSpeed:
						desc = "Multiplies your RTI building speed with (1 + level / 10000 (temporary)) * (1 + level ^ 0.3 * 0.5% (permanent) - 1).";
						break;
					case RTIBonusTypes.CreatingSpeed:
						desc = "Multiplies your RTI creating speed with (1 + level / 10000 (temporary)) * (1 + level ^ 0.3 * 0.5% (permanent) - 1).";
						break;
						
				}

				desc += "lowerText" + DurationInfo;

				ShouldUpdateText = false;

				return desc;
			}
		}

		private string DurationInfo
		{
			get
			{
				// With no clones assigned, the tooltip estimates using the clone count from the
				// game settings.
				CDouble clones = ShadowCloneCount;
				if(clones == 0)
					clones = App.State.GameSettings.TooltipCloneSetting;
				// The remaining cost of the current level, shared among the clones.
				CDouble timeInMs = (DurationInMS(1, App.State) - CurrentDuration) / clones;
				string mainText = "Time to level up: " + timeInMs.MsToGuiText(true) +
				                  $" ({clones.CommaFormatted} Clones)";
				string nextLevelText = "";

				// Levels L+1 through NextAt cost dur * (L+1 + ... + NextAt) / clones in total. The
				// sum is (NextAt + L + 1) * (NextAt - L) / 2, and dividing this level's per-clone
				// cost by L + 1 gives dur / clones. For L = 0 and NextAt = 3, the sum is 4 * 3 / 2
				// = 6 = 1 + 2 + 3.
				if (NextAt > LevelTemp && clones > 0)
				{
					long divider = (DurationInMS(1, App.State) / clones).ToInt();

					CDouble time = ((((CDouble)NextAt + LevelTemp + 1) * ((CDouble)NextAt - LevelTemp)) / 2 * divider /
					                (LevelTemp + 1) - CurrentDuration / clones);
					nextLevelText = "\nTime until level " + NextAt + ": " + time.MsToGuiText(true);
				}

				return mainText + nextLevelText;
			}
		}

		/// <summary>
		/// Temp is LevelTemp / 5000 and perm is LevelPerm ^ 0.3 / 100, each scaled by a per-type
		/// factor and then raised by 1. A Physical element with 1250 temporary levels gets 1 + 0.25
		/// * 4 = 2. With 1000 permanent levels, 1000 ^ 0.3 ≈ 7.94 gives 1 + 0.0794 * 4 ≈ 1.32.
		/// </summary>
		public void SetMultiplier()
		{
			MultiplierTemp = LevelTemp / 5000;
			MultiplierPerm = (CDouble)(Math.Pow(LevelPerm.Double, 0.30) / 100);

			if (Type == RTIBonusTypes.Physical	||
			    Type == RTIBonusTypes.Mystic	||
			    Type == RTIBonusTypes.Battle	||
			    Type == RTIBonusTypes.TBS)
			{
				MultiplierTemp *= 4;
				MultiplierPerm *= 4;
			}
			else if (Type == RTIBonusTypes.Creating)
			{
				MultiplierTemp *= 0.4;
				MultiplierPerm *= 0.4;
			}
			else if (Type == RTIBonusTypes.GodCrystal)
			{
				MultiplierTemp *= 1.5;
				MultiplierPerm *= 1.5;
			}
			else if (Type == RTIBonusTypes.BuildingSpeed ||
			         Type == RTIBonusTypes.CreatingSpeed)
			{
				MultiplierTemp *= 0.5;
				MultiplierPerm *= 0.5;
			}

			// SpaceDim and Divinity keep a factor of 1, and adding 1 makes level 0 neutral.
			MultiplierPerm += 1;
			MultiplierTemp += 1;
		}

		/// <summary>
		/// Takes no more than the clones available in the shared pool, and never a negative count.
		/// </summary>
		public void AddCloneCount(CDouble count)
		{
			CDouble aClones = App.State.GetAvailableClones(false);
			if (count > aClones)
				count = aClones;
			if(count < 0)
				count = 0;
			
			App.State.Clones.UseShadowClones(count);
			
			ShadowCloneCount += count;
			ShadowCloneCount.Round();

			ShouldUpdateText = true;
		}

		/// <summary>
		/// Gives back at most the clones this element holds.
		/// </summary>
		public void RemoveCloneCount(CDouble count)
		{
			if (ShadowCloneCount <= count)
				count = ShadowCloneCount;

			ShadowCloneCount -= count;
			ShadowCloneCount.Round();
			
			App.State.Clones.RemoveUsedShadowClones(count);
			
			ShouldUpdateText = true;
		}

		/// <summary>
		/// Each clone adds ms of progress; a level takes DurationInMS(1) of it (more each level, up
		/// to NextAt). An element at its NextAt first hands its clones on to the next element whose
		/// NextAt is not reached, or back to the idle ones. Returns whether the levels changed.
		/// </summary>
		public bool UpdateDuration(GameState state, long ms)
		{
			// Without clones nothing advances, and CurrentDuration is kept as it is.
			if (ShadowCloneCount <= 0)
				return false;

			// At the cap, all clones move to the next type, by enum value, whose NextAt is 0 or
			// still ahead; if there is none, they stay free. Nothing levels in this call.
			if (NextAt > 0 && LevelTemp >= NextAt)
			{
				CDouble clones = ShadowCloneCount;
				RemoveCloneCount(clones);
				RtiElement next = this;
				do
				{
					RTIBonusTypes type = next.Type + 1;
					next = state.RTI.Elements.Find(x => x.Type == type);
				}
				while (next != null && next.NextAt != 0 && next.NextAt <= next.LevelTemp);

				next?.AddCloneCount(clones);
				return false;
			}

			// Progress is clones times elapsed time: 1000 clones over 1000 ms add 1,000,000.
			CurrentDuration += ShadowCloneCount * ms;
			bool levelled = false;
			// Several levels can come at once, and each costs more than the last because
			// DurationInMS grows with LevelTemp.
			while (CurrentDuration >= DurationInMS(1, state) && (NextAt <= 0 || LevelTemp < NextAt))
			{
				CurrentDuration -= DurationInMS(1, state);
				LevelTemp++;
				levelled = true;
			}

			// Progress beyond the cap is dropped.
			if (NextAt > 0 && LevelTemp >= NextAt)
				CurrentDuration = 0;
			if (levelled)
				ShouldUpdateText = true;
			return levelled;
		}

		/// <summary>
		/// The share of the current level that is done, going from 0 toward 1.
		/// </summary>
		public double getPercent()
		{
			return (CurrentDuration / DurationInMS(1, App.State)).Value;
		}

		/// <summary>
		/// The cost of the next level for the given clone count: 1e11 / RTIDivider / PetSpeedMulti,
		/// divided by the clones and multiplied by (1 + LevelTemp). With a divider of 200 and a pet
		/// multiplier of 1, that base is 5e8 ms, so for one clone level 0 to 1 costs 5e8 and level
		/// 1 to 2 costs 1e9.
		/// </summary>
		public CDouble DurationInMS(CDouble shadowCloneCount, GameState state)
		{
			// When HighestPBaalInRTI is 0 or below, a fixed cost is returned, not scaled by clones
			// or level.
			if (state.Statistic.HighestPBaalInRTI <= 0)
				return 1000000000000L;

			CDouble dur = 100000000000L / state.RTI.RTIDivider / PetSpeedMulti;

			// A clone count of 0 returns the base without the level scaling.
			if (shadowCloneCount == 0)
				return dur;

			return (dur / shadowCloneCount * (1 + LevelTemp)).ToLong();
		}
	}
}
