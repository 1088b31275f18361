/*
 * Runs a challenge dungeon as one or more single-monster rooms and turns each battle into points,
 * gems, statistics and summary text. The dungeon's Type picks a fixed boss for each room, and the
 * elemental challenge runs five rooms in a row, one for each single challenge type. Each room is
 * built and handed to DungeonRoom.CalculateBattle together with the shared DungeonResult. Pet
 * damage totals are then read back to score the room. Pet battle state is reset around every room
 * and used-up items are dropped from the party. The finished result is appended to AllResults and
 * TotalSummary, and RandomState is replaced at the end.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.Text; 
using Assets.Scripts.Data; 
using UnityEngine; 

namespace Assets.Scripts.Dungeons
{
	public partial class Dungeon : Serializer
	{
		/// <summary>
		/// count multiplies the gems awarded and raises the challenge counters in the statistics,
		/// but it does not change the points a room scores. Type must be TestDummy or one of the
		/// six challenge types, because the code after the monster branches reads the monster that
		/// the matching branch built.
		/// </summary>
		public void CalculateChallengeDungeon(GameState state, DungeonParty party, int count) 
		{
			// Sum of the points of every room; only the elemental challenge reports this total and
			// pays gems from it.
			CDouble totalPointsReceived = 0;
			// Gem line for a single challenge; the reward branch fills it and it is appended to
			// that room's summary text.
			string chparetxt = string.Empty;
			foreach (Pet current in party.Pets)
			{
				// Every pet starts at full HP before front and back positions are decided.
				current.Dungeon.CurrentHP = current.Dungeon.MaxHP;
			}
			party.SetFrontBack();
			// Each pet stores whether it stands in the front row, so the room battle can read the
			// position from the pet itself.
			foreach (Pet current2 in party.Pets)
			{
				current2.IsInFront = party.IsInFront(current2);
			}
			// Seeds Unity's global random generator from the stored state before any room is
			// built, so every roll made through that generator in these rooms follows from
			// RandomState.
			UnityEngine.Random.InitState(this.RandomState);
			this.Result = new DungeonResult();
			this.Result.IsChallenge = true;
			// The run-long damage totals are zeroed only here; each room adds into them, and the
			// closing summary and per-pet lines read them.
			foreach (Pet current3 in party.Pets)
			{
				current3.Dungeon.Damages = new List<RoomDamage>();
				current3.Dungeon.TotalDamageElementalChallenge = 0L;
				current3.Dungeon.TotalDamageTakenElementalChallenge = 0L;
			}
			// The supporter multiplier and barrier text are set on this dungeon once and copied
			// into every room below.
			SetSupporterDamageMulti(party);
			// Number of rooms: one, or five for the elemental challenge. It is passed by reference
			// to CalculateBattle, so the room can change how many iterations remain.
			int num = 1;
			if (this.Type == DungeonTypes.ElementalChallenge)
			{
				num = 5;
			}
			for (int i = 0; i < num; i++)
			{
				DungeonMonster dungeonMonster = null;
				// By default the test dummy has a huge HP pool and zero attack, and items the
				// party carries overwrite its stats.
				if (this.Type == DungeonTypes.TestDummy)
				{
					dungeonMonster = new DungeonMonster
					{
						Name = "Test Dummy"
					};
					dungeonMonster.Stats = new DungeonStats
					{
						MonsterType = Assets.Scripts.Dungeons.Monsters.TestDummy
					};
					dungeonMonster.Stats.Name = this.Name;
					dungeonMonster.Stats.PossibleAttacks = new List<Attacks>
					{
						Attacks.MultiTargetMagic
					};
					dungeonMonster.Stats.Experience = 0L;
					dungeonMonster.Stats.Element = Elements.Neutral;
					dungeonMonster.Stats.MaxHP = 100000000000000L;
					dungeonMonster.Stats.CurrentHP = 100000000000000L;
					dungeonMonster.Stats.Attack = 0L;
					dungeonMonster.Stats.Defense = 500L;
					dungeonMonster.Stats.Speed = 1500L;
					dungeonMonster.Stats.Fire = 5000L;
					dungeonMonster.Stats.Water = 5000L;
					dungeonMonster.Stats.Wind = 5000L;
					dungeonMonster.Stats.Earth = 5000L;
					dungeonMonster.Stats.Class.Level = 100L;
					dungeonMonster.Stats.IsPet = false;
					dungeonMonster.Stats.IsDefaultDummy = true;
					// Each item type that is present sets one stat to its Count: iron ore sets
					// attack, iron bar defense, whetstone speed, ice block water, hot stone fire,
					// feather wind and wood earth. Any one of them clears IsDefaultDummy, which
					// later stops the dummy from scoring points. Only the first item of each type
					// is read.
					Item item = party.ItemsToUse.FirstOrDefault((Item x) => x.Type == Items.IronOre);
					if (item != null)
					{
						dungeonMonster.Stats.Attack = item.Count;
						dungeonMonster.Stats.IsDefaultDummy = false;
					}
					item = party.ItemsToUse.FirstOrDefault((Item x) => x.Type == Items.IronBar);
					if (item != null)
					{
						dungeonMonster.Stats.Defense = item.Count;
						dungeonMonster.Stats.IsDefaultDummy = false;
					}
					item = party.ItemsToUse.FirstOrDefault((Item x) => x.Type == Items.Whetstone);
					if (item != null)
					{
						dungeonMonster.Stats.Speed = item.Count;
						dungeonMonster.Stats.IsDefaultDummy = false;
					}
					item = party.ItemsToUse.FirstOrDefault((Item x) => x.Type == Items.IceBlock);
					if (item != null)
					{
						dungeonMonster.Stats.Water = item.Count;
						dungeonMonster.Stats.IsDefaultDummy = false;
					}
					item = party.ItemsToUse.FirstOrDefault((Item x) => x.Type == Items.HotStone);
					if (item != null)
					{
						dungeonMonster.Stats.Fire = item.Count;
						dungeonMonster.Stats.IsDefaultDummy = false;
					}
					item = party.ItemsToUse.FirstOrDefault((Item x) => x.Type == Items.Feather);
					if (item != null)
					{
						dungeonMonster.Stats.Wind = item.Count;
						dungeonMonster.Stats.IsDefaultDummy = false;
					}
					item = party.ItemsToUse.FirstOrDefault((Item x) => x.Type == Items.Wood);
					if (item != null)
					{
						dungeonMonster.Stats.Earth = item.Count;
						dungeonMonster.Stats.IsDefaultDummy = false;
					}
				}
				else if (this.Type == DungeonTypes.NeutralChallenge || (this.Type == DungeonTypes.ElementalChallenge && i == 0))
				{
					// Neutral boss, also room 1 of the elemental challenge; it attacks one target
					// and has even elemental stats.
					dungeonMonster = new DungeonMonster
					{
						Name = "Seiryuu"
					};
					dungeonMonster.Stats = new DungeonStats
					{
						MonsterType = Assets.Scripts.Dungeons.Monsters.Seiryuu
					};
					dungeonMonster.Stats.Name = this.Name;
					dungeonMonster.Stats.PossibleAttacks = new List<Attacks>
					{
						Attacks.OneTarget
					};
					dungeonMonster.Stats.Element = Elements.Neutral;
					dungeonMonster.Stats.MaxHP = 1000000000L;
					dungeonMonster.Stats.CurrentHP = 1000000000L;
					dungeonMonster.Stats.Attack = 100L;
					dungeonMonster.Stats.Defense = 50L;
					dungeonMonster.Stats.Speed = 200L;
					dungeonMonster.Stats.Fire = 100L;
					dungeonMonster.Stats.Water = 100L;
					dungeonMonster.Stats.Wind = 100L;
					dungeonMonster.Stats.Earth = 100L;
					dungeonMonster.Stats.Class.Level = 30L;
					dungeonMonster.Stats.IsPet = false;
				}
				else if (this.Type == DungeonTypes.WaterChallenge || (this.Type == DungeonTypes.ElementalChallenge && i == 1))
				{
					// Water boss, room 2 of the elemental challenge; it has no attack of its own,
					// only summons, with very high defense and elements.
					dungeonMonster = new DungeonMonster
					{
						Name = "Queen Slime"
					};
					dungeonMonster.Stats = new DungeonStats
					{
						MonsterType = Assets.Scripts.Dungeons.Monsters.QueenSlime
					};
					dungeonMonster.Stats.Name = this.Name;
					dungeonMonster.Stats.PossibleAttacks = new List<Attacks>
					{
						Attacks.Summon
					};
					dungeonMonster.Stats.Element = Elements.Neutral;
					dungeonMonster.Stats.MaxHP = 1000000000L;
					dungeonMonster.Stats.CurrentHP = 1000000000L;
					dungeonMonster.Stats.Attack = 0L;
					dungeonMonster.Stats.Defense = 99999L;
					dungeonMonster.Stats.Speed = 10000L;
					dungeonMonster.Stats.Fire = 99999L;
					dungeonMonster.Stats.Water = 99999L;
					dungeonMonster.Stats.Wind = 99999L;
					dungeonMonster.Stats.Earth = 99999L;
					dungeonMonster.Stats.Class.Level = 30L;
					dungeonMonster.Stats.IsPet = false;
				}
				else if (this.Type == DungeonTypes.FireChallenge || (this.Type == DungeonTypes.ElementalChallenge && i == 2))
				{
					// Fire boss, room 3; it hits two targets, and its room is scored partly on the
					// damage the pets take.
					dungeonMonster = new DungeonMonster
					{
						Name = "Suzaku"
					};
					dungeonMonster.Stats = new DungeonStats
					{
						MonsterType = Assets.Scripts.Dungeons.Monsters.Suzaku
					};
					dungeonMonster.Stats.Name = this.Name;
					dungeonMonster.Stats.PossibleAttacks = new List<Attacks>
					{
						Attacks.TwoTargets
					};
					dungeonMonster.Stats.Element = Elements.Neutral;
					dungeonMonster.Stats.MaxHP = 1000000000L;
					dungeonMonster.Stats.CurrentHP = 1000000000L;
					dungeonMonster.Stats.Attack = 100L;
					dungeonMonster.Stats.Defense = 50L;
					dungeonMonster.Stats.Speed = 100L;
					dungeonMonster.Stats.Fire = 500L;
					dungeonMonster.Stats.Water = 0L;
					dungeonMonster.Stats.Wind = 0L;
					dungeonMonster.Stats.Earth = 0L;
					dungeonMonster.Stats.Class.Level = 30L;
					dungeonMonster.Stats.IsPet = false;
				}
				else if (this.Type == DungeonTypes.WindChallenge || (this.Type == DungeonTypes.ElementalChallenge && i == 3))
				{
					dungeonMonster = new DungeonMonster
					{
						Name = "Byakko"
					};
					dungeonMonster.Stats = new DungeonStats
					{
						MonsterType = Assets.Scripts.Dungeons.Monsters.Byakko
					};
					dungeonMonster.Stats.Name = this.Name;
					dungeonMonster.Stats.PossibleAttacks = new List<Attacks>
					{
						Attacks.MultiTargetMagic
					};
					dungeonMonster.Stats.Element = Elements.Neutral;
					dungeonMonster.Stats.MaxHP = 1000000000L;
					dungeonMonster.Stats.CurrentHP = 1000000000L;
					// The wind boss, room 4, is immune to defense break.
					dungeonMonster.Stats.Ability = SpecialAbility.DefBreakImmune;
					dungeonMonster.Stats.Attack = 50L;
					dungeonMonster.Stats.Defense = 50L;
					dungeonMonster.Stats.Speed = 100L;
					dungeonMonster.Stats.Fire = 100L;
					dungeonMonster.Stats.Water = 100L;
					dungeonMonster.Stats.Wind = 500L;
					dungeonMonster.Stats.Earth = 100L;
					dungeonMonster.Stats.Class.Level = 30L;
					dungeonMonster.Stats.IsPet = false;
				}
				else if (this.Type == DungeonTypes.EarthChallenge || (this.Type == DungeonTypes.ElementalChallenge && i == 4))
				{
					// Earth boss, room 5; it has zero speed and very high defense.
					dungeonMonster = new DungeonMonster
					{
						Name = "Genbu"
					};
					dungeonMonster.Stats = new DungeonStats
					{
						MonsterType = Assets.Scripts.Dungeons.Monsters.Genbu
					};
					dungeonMonster.Stats.Name = this.Name;
					dungeonMonster.Stats.PossibleAttacks = new List<Attacks>
					{
						Attacks.MultiTargetMagic
					};
					dungeonMonster.Stats.Element = Elements.Neutral;
					dungeonMonster.Stats.MaxHP = 1000000000L;
					dungeonMonster.Stats.CurrentHP = 1000000000L;
					dungeonMonster.Stats.Attack = 50L;
					dungeonMonster.Stats.Defense = 99999L;
					dungeonMonster.Stats.Speed = 0L;
					dungeonMonster.Stats.Fire = 0L;
					dungeonMonster.Stats.Water = 0L;
					dungeonMonster.Stats.Wind = 0L;
					dungeonMonster.Stats.Earth = 500L;
					dungeonMonster.Stats.Class.Level = 30L;
					dungeonMonster.Stats.IsPet = false;
				}
				dungeonMonster.Stats.Init();
				// Room-level type: the dungeon's own type, except in the elemental challenge,
				// where room i maps to Neutral, Water, Fire, Wind and Earth in that order,
				// matching the boss built above. Room init, scoring, rewards and texts below
				// branch on this value.
				DungeonTypes dungeonTypes = this.Type;
				if (this.Type == DungeonTypes.ElementalChallenge)
				{
					if (i == 0)
					{
						dungeonTypes = DungeonTypes.NeutralChallenge;
					}
					if (i == 1)
					{
						dungeonTypes = DungeonTypes.WaterChallenge;
					}
					if (i == 2)
					{
						dungeonTypes = DungeonTypes.FireChallenge;
					}
					if (i == 3)
					{
						dungeonTypes = DungeonTypes.WindChallenge;
					}
					if (i == 4)
					{
						dungeonTypes = DungeonTypes.EarthChallenge;
					}
				}
				// Every room starts with full HP and an empty damage log, so the damage read after
				// the battle belongs to this room.
				foreach (Pet current4 in party.Pets)
				{
					current4.Dungeon.CurrentHP = current4.Dungeon.MaxHP;
					current4.Dungeon.Damages = new List<RoomDamage>();
				}
				// The room holds only the boss, which is also passed as the room's main monster.
				// Passing the shared Result lets every room add to the same kill count and texts.
				DungeonRoom dungeonRoom = new DungeonRoom();
				dungeonRoom.monsters = new List<DungeonMonster>
				{
					dungeonMonster
				};
				dungeonRoom.SupporterBarrierText = this.SupporterBarrierText;
				dungeonRoom.SupporterDamageMulti = this.SupporterDamageMulti;
				dungeonRoom.Init(dungeonTypes, dungeonRoom.monsters, dungeonMonster, this.SpecialBoss, 1, 0, true, this.Result, this);
				RoomResult result = new RoomResult();
				// If the battle throws, the stack trace is logged and result stays the freshly
				// created RoomResult, so scoring still runs on the pet damage recorded up to that
				// point.
				try
				{
					// Room numbers passed to the battle are one-based.
					result = dungeonRoom.CalculateBattle(party, i + 1, ref num);
				}
				catch (Exception ex)
				{
					Log.Error(ex.StackTrace);
				}
				result.RoomName = dungeonMonster.Name;
				// Each pet's damage done and taken in this room is added both to its run-long
				// totals and to the room's totals.
				foreach (Pet current5 in party.Pets)
				{
					current5.Dungeon.TotalDamageElementalChallenge += current5.Dungeon.GetDamageDone(-1);
					result.DamageDoneInRoom += current5.Dungeon.GetDamageDone(-1);
					current5.Dungeon.TotalDamageTakenElementalChallenge += current5.Dungeon.GetDamageTaken(-1);
					result.DamageReceivedInRoom += current5.Dungeon.GetDamageTaken(-1);
				}
				// Points grow with the square root of damage, scaled by type. For example,
				// 1,000,000 damage in the neutral room gives a root of 1,000, times 160, which is
				// 160,000 points. The fire room averages damage done and damage taken before
				// taking the root. A test dummy scores the plain root, and only when no item
				// changed its stats.
				if (dungeonTypes == DungeonTypes.NeutralChallenge)
				{
					result.PointsReceived = Math.Sqrt(result.DamageDoneInRoom.Double) * 160.0;
				}
				else if (dungeonTypes == DungeonTypes.WaterChallenge)
				{
					result.PointsReceived = Math.Sqrt(result.DamageDoneInRoom.Double) * 80.0;
				}
				else if (dungeonTypes == DungeonTypes.FireChallenge)
				{
					result.PointsReceived = Math.Sqrt((result.DamageDoneInRoom.Double + result.DamageReceivedInRoom.Double) / 2.0) * 110.0;
				}
				else if (dungeonTypes == DungeonTypes.WindChallenge)
				{
					result.PointsReceived = Math.Sqrt(result.DamageDoneInRoom.Double) * 100.0;
				}
				else if (dungeonTypes == DungeonTypes.EarthChallenge)
				{
					result.PointsReceived = Math.Sqrt(result.DamageDoneInRoom.Double) * 80.0;
				}
				else if (dungeonTypes == DungeonTypes.TestDummy && dungeonMonster.Stats.IsDefaultDummy)
				{
					result.PointsReceived = Math.Sqrt(result.DamageDoneInRoom.Double);
				}
				// Gems are the root of the points, softened above 750 by adding only the root of
				// the excess. For example, 160,000 points give 400 gems, and 1,000,000 points give
				// 1,000, which becomes 750 + sqrt(250), about 765.8. The value is then multiplied
				// by the overflow gem multiplier and count, rounded and raised to at least 1.
				CDouble cdouble3 = (CDouble)Math.Sqrt(result.PointsReceived.Double);
				if (cdouble3 > 750L)
				{
					CDouble cdouble4 = (CDouble)Math.Sqrt(cdouble3.Double - 750.0);
					cdouble3 = 750L + cdouble4;
				}
				cdouble3 *= App.State.OverflowBoost.GemGainMultiTotal * count;
				cdouble3.Round();
				if (cdouble3 < 1L)
				{
					cdouble3 = 1L;
				}
				// The test dummy never pays gems, which overrides the minimum of 1.
				if (dungeonTypes == DungeonTypes.TestDummy)
				{
					cdouble3 = 0L;
				}
				// A single challenge records its run count, points and best score here and pays
				// gems of its own element, and each new best score is submitted to its
				// leaderboard. The elemental challenge skips this block and pays once after all
				// its rooms.
				if (this.Type != DungeonTypes.ElementalChallenge)
				{
					if (dungeonTypes == DungeonTypes.NeutralChallenge)
					{
						App.State.Statistic.DungeonChallenges.ChallengesNeutral += count;
						App.State.Statistic.DungeonChallenges.TotalPointsReceived += result.PointsReceived;
						if (App.State.Statistic.DungeonChallenges.MaxPointsNeutral < result.PointsReceived)
						{
							App.State.Statistic.DungeonChallenges.MaxPointsNeutral = result.PointsReceived;
							Leaderboards.SubmitStat(LeaderBoardType.DungeonNeutral, App.State.Statistic.DungeonChallenges.MaxPointsNeutral.ToInt());
						}
						chparetxt = "\nYou received " + cdouble3.GuiText + " neutral gems.";
						App.State.Ext.AddGems(Elements.Neutral, cdouble3, 1L);
					}
					else if (dungeonTypes == DungeonTypes.WaterChallenge)
					{
						App.State.Statistic.DungeonChallenges.ChallengesWater += count;
						App.State.Statistic.DungeonChallenges.TotalPointsReceived += result.PointsReceived;
						if (App.State.Statistic.DungeonChallenges.MaxPointsWater < result.PointsReceived)
						{
							App.State.Statistic.DungeonChallenges.MaxPointsWater = result.PointsReceived;
							Leaderboards.SubmitStat(LeaderBoardType.DungeonWater, App.State.Statistic.DungeonChallenges.MaxPointsWater.ToInt());
						}
						chparetxt = "\nYou received " + cdouble3.GuiText + " water gems.";
						App.State.Ext.AddGems(Elements.Water, cdouble3, 1L);
					}
					else if (dungeonTypes == DungeonTypes.FireChallenge)
					{
						App.State.Statistic.DungeonChallenges.ChallengesFire += count;
						App.State.Statistic.DungeonChallenges.TotalPointsReceived += result.PointsReceived;
						if (App.State.Statistic.DungeonChallenges.MaxPointsFire < result.PointsReceived)
						{
							App.State.Statistic.DungeonChallenges.MaxPointsFire = result.PointsReceived;
							Leaderboards.SubmitStat(LeaderBoardType.DungeonFire, App.State.Statistic.DungeonChallenges.MaxPointsFire.ToInt());
						}
						chparetxt = "\nYou received " + cdouble3.GuiText + " fire gems.";
						App.State.Ext.AddGems(Elements.Fire, cdouble3, 1L);
					}
					else if (dungeonTypes == DungeonTypes.WindChallenge)
					{
						App.State.Statistic.DungeonChallenges.ChallengesWind += count;
						App.State.Statistic.DungeonChallenges.TotalPointsReceived += result.PointsReceived;
						if (App.State.Statistic.DungeonChallenges.MaxPointsWind < result.PointsReceived)
						{
							App.State.Statistic.DungeonChallenges.MaxPointsWind = result.PointsReceived;
							Leaderboards.SubmitStat(LeaderBoardType.DungeonWind, App.State.Statistic.DungeonChallenges.MaxPointsWind.ToInt());
						}
						chparetxt = "\nYou received " + cdouble3.GuiText + " wind gems.";
						App.State.Ext.AddGems(Elements.Wind, cdouble3, 1L);
					}
					else if (dungeonTypes == DungeonTypes.EarthChallenge)
					{
						App.State.Statistic.DungeonChallenges.ChallengesEarth += count;
						App.State.Statistic.DungeonChallenges.TotalPointsReceived += result.PointsReceived;
						if (App.State.Statistic.DungeonChallenges.MaxPointsEarth < result.PointsReceived)
						{
							App.State.Statistic.DungeonChallenges.MaxPointsEarth = result.PointsReceived;
							Leaderboards.SubmitStat(LeaderBoardType.DungeonEarth, App.State.Statistic.DungeonChallenges.MaxPointsEarth.ToInt());
						}
						chparetxt = "\nYou received " + cdouble3.GuiText + " earth gems.";
						App.State.Ext.AddGems(Elements.Earth, cdouble3, 1L);
					}
					else if (dungeonTypes == DungeonTypes.TestDummy)
					{
						// The dummy counter grows by one whatever count is, and dummy points are
						// not added to the total points.
						App.State.Statistic.DungeonChallenges.ChallengesDummy++;
						if (App.State.Statistic.DungeonChallenges.MaxPointsDummy < result.PointsReceived)
						{
							App.State.Statistic.DungeonChallenges.MaxPointsDummy = result.PointsReceived;
							Leaderboards.SubmitStat(LeaderBoardType.DungeonDummy, App.State.Statistic.DungeonChallenges.MaxPointsDummy.ToInt());
						}
					}
				}
				// Items used up during the room are gathered first and removed afterwards, because
				// removing from a List while a foreach enumerates it throws.
				List<Item> list = new List<Item>();
				foreach (Item current6 in party.ItemsToUse)
				{
					if (current6.Count <= 0L)
					{
						list.Add(current6);
					}
				}
				foreach (Item current7 in list)
				{
					party.ItemsToUse.Remove(current7);
				}
				// Aliments, boosts, damage multipliers and the no-damage flag are cleared so that
				// nothing carries into the next room.
				foreach (Pet current8 in party.Pets)
				{
					current8.Dungeon.AlimentDuration = 0;
					current8.Dungeon.Aliment = Aliments.None;
					current8.Dungeon.BoostDuration = 0L;
					current8.Dungeon.DamageMulti = 1L;
					current8.Dungeon.NoDamageThisRoom = false;
				}
				// In the elemental challenge each room's points are divided by 4.5 before they are
				// summed. The gem value computed above for such a room is never paid out. For
				// example, 160,000 room points count as about 35,555.6.
				if (this.Type == DungeonTypes.ElementalChallenge)
				{
					result.PointsReceived = result.PointsReceived / 4.5;
				}
				totalPointsReceived += result.PointsReceived;
				// The default text assumes the whole party died. It is replaced when
				// TurnNumberDied is 0, meaning the turn limit ran out, and replaced again when
				// TurnNumberEnemiesDied is positive, so a win overrides both.
				string str = "Your whole party died in room " + (i + 1).ToString() + ", turn " + result.TurnNumberDied.ToString() + ".";
				if (result.TurnNumberDied == 0)
				{
					str = "You reached the last turn and the battle ended.";
				}
				if (result.TurnNumberEnemiesDied > 0)
				{
					str = "You won and all enemies died in turn " + result.TurnNumberEnemiesDied.ToString() + ".";
				}
				if (this.Type != DungeonTypes.ElementalChallenge)
				{
					str += "\n";
				}
				str = str + "\nYou received " + result.PointsReceived.GuiText + " points.";
				if (this.Type == DungeonTypes.ElementalChallenge)
				{
					// Elemental room texts are labeled with the boss name and carry no gem line,
					// since gems are paid only once at the end.
					str = "\n" + dungeonMonster.Name + ": " + str + "\n";
				}
				else
				{
					str += chparetxt;
				}
				this.Result.Summary += str;
				// The water room log reports the shared Result's summon kill count, which in the
				// elemental challenge includes earlier rooms. The fire room log also reports
				// damage received.
				if (dungeonTypes == DungeonTypes.WaterChallenge)
				{
					result.StartDesc = result.StartDesc + "\nYou killed a total of " + this.Result.MonstersKilled.ToString() + " Summons.";
				}
				if (dungeonTypes == DungeonTypes.FireChallenge || dungeonTypes == DungeonTypes.NeutralChallenge || dungeonTypes == DungeonTypes.TestDummy || dungeonTypes == DungeonTypes.EarthChallenge || dungeonTypes == DungeonTypes.WindChallenge)
				{
					result.StartDesc = result.StartDesc + "\nYour pets did a total damage of " + result.DamageDoneInRoom.GuiText + ".";
				}
				if (dungeonTypes == DungeonTypes.FireChallenge)
				{
					result.StartDesc = result.StartDesc + "\nYour pets received a total damage of " + result.DamageReceivedInRoom.GuiText + ".";
				}
				this.Result.RoomLogs.Add(result);
			}
			// Run totals are summed from the per-pet totals, and each pet gets a line with damage
			// done, damage taken and, if above zero, HP healed.
			CDouble cdouble5 = 0L;
			CDouble cdouble6 = 0L;
			StringBuilder stringBuilder2 = new StringBuilder();
			foreach (Pet current9 in party.Pets)
			{
				cdouble5 += current9.Dungeon.TotalDamageElementalChallenge;
				cdouble6 += current9.Dungeon.TotalDamageTakenElementalChallenge;
				stringBuilder2.Append(current9.Name + " did a total damage of " + current9.Dungeon.TotalDamageElementalChallenge.GuiText + " and received " + current9.Dungeon.TotalDamageTakenElementalChallenge.GuiText + " damage.");
				CDouble hpHealed = current9.Dungeon.GetHpHealed(-1);
				if (hpHealed > 0L)
				{
					stringBuilder2.Append(" " + current9.Name + " also healed " + hpHealed.GuiText + " HP.");
				}
				stringBuilder2.Append("\n");
			}
			// The elemental total is recorded in the statistics with count, and a new best score
			// goes to its leaderboard. Gems per element are sqrt(total) / 4.5, softened above 150.
			// For example, a total of 90,000 gives 300 / 4.5, about 66.7, and a total of 1,000,000
			// gives 222.2, which becomes 150 + sqrt(72.2), about 158.5. The same multiplier,
			// rounding and minimum of 1 apply, and each of the five elements receives that amount.
			if (this.Type == DungeonTypes.ElementalChallenge)
			{
				this.Result.Summary = "\nYou received " + totalPointsReceived.GuiText + " points in total.\n" + this.Result.Summary;
				App.State.Statistic.DungeonChallenges.ElementalChallenges += count;
				App.State.Statistic.DungeonChallenges.TotalPointsReceived += totalPointsReceived;
				if (App.State.Statistic.DungeonChallenges.MaxPointsElemental < totalPointsReceived)
				{
					App.State.Statistic.DungeonChallenges.MaxPointsElemental = totalPointsReceived;
					Leaderboards.SubmitStat(LeaderBoardType.DungeonElemental, App.State.Statistic.DungeonChallenges.MaxPointsElemental.ToInt());
				}
				CDouble cDouble = Math.Sqrt(totalPointsReceived.Double) / 4.5;
				if (cDouble > 150L)
				{
					CDouble cdouble7 = (CDouble)Math.Sqrt(cDouble.Double - 150.0);
					cDouble = 150L + cdouble7;
				}
				cDouble *= App.State.OverflowBoost.GemGainMultiTotal * count;
				cDouble.Round();
				if (cDouble < 1L)
				{
					cDouble = 1L;
				}
				App.State.Ext.AddGems(Elements.Neutral, cDouble, 1L);
				App.State.Ext.AddGems(Elements.Water, cDouble, 1L);
				App.State.Ext.AddGems(Elements.Fire, cDouble, 1L);
				App.State.Ext.AddGems(Elements.Wind, cDouble, 1L);
				App.State.Ext.AddGems(Elements.Earth, cDouble, 1L);
				string text = "\nYou received " + cDouble.GuiText + " gems of every element.\n";
				this.Result.Summary = text + this.Result.Summary;
			}
			// Header lines are prepended, so they read in the reverse order of these checks:
			// damage received, damage done, summons killed, and for the elemental challenge the
			// gem line and the points line, followed by the room texts.
			if (this.Type == DungeonTypes.WaterChallenge || this.Type == DungeonTypes.ElementalChallenge)
			{
				this.Result.Summary = "You killed a total of " + this.Result.MonstersKilled.ToString() + " Summons.\n" + this.Result.Summary;
			}
			if (this.Type == DungeonTypes.FireChallenge || this.Type == DungeonTypes.NeutralChallenge || this.Type == DungeonTypes.TestDummy || this.Type == DungeonTypes.EarthChallenge || this.Type == DungeonTypes.WindChallenge || this.Type == DungeonTypes.ElementalChallenge)
			{
				this.Result.Summary = "Your pets did a total damage of " + cdouble5.GuiText + ".\n" + this.Result.Summary;
			}
			if (this.Type == DungeonTypes.FireChallenge || this.Type == DungeonTypes.ElementalChallenge)
			{
				this.Result.Summary = "Your pets received a total damage of " + cdouble6.GuiText + ".\n" + this.Result.Summary;
			}
			// The overall points total is submitted on every call, even when it did not change.
			Leaderboards.SubmitStat(LeaderBoardType.TotalPointsReceived, App.State.Statistic.DungeonChallenges.TotalPointsReceived.ToInt());
			string text2 = "";
			if (!string.IsNullOrEmpty(this.Result.DiedPetsText))
			{
				text2 = this.Result.DiedPetsText;
			}
			// The events text, the died-pets text and the per-pet lines follow the room texts.
			this.Result.Summary = this.Result.Summary + "\n\n" + this.Result.EventsText + text2 + "\n" + stringBuilder2.ToString();
			// TotalSummary collects the summaries of every run, separated by a blank line.
			if (string.IsNullOrEmpty(this.TotalSummary))
			{
				this.TotalSummary = this.Result.Summary;
			}
			else
			{
				this.TotalSummary = this.TotalSummary + "\n\n" + this.Result.Summary;
			}
			// The next call seeds the generator from the newly stored state.
			this.RandomState = Helper.Conv.GetRandomState();
			this.Result.Name = this.Name;
			this.AllResults.Add(this.Result);
			// Items still at zero or below are set to 0 and removed from the party, using the same
			// gather-then-remove pattern as after each room.
			List<Item> list2 = new List<Item>();
			foreach (Item current10 in party.ItemsToUse)
			{
				if (current10.Count <= 0L)
				{
					current10.Count = 0L;
					list2.Add(current10);
				}
			}
			foreach (Item current11 in list2)
			{
				party.ItemsToUse.Remove(current11);
			}
		}
	}
}
