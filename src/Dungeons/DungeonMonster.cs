/*
 * Loads monster templates from a tab-separated text resource, keeps them in a static list, and
 * builds scaled copies of them for dungeon fights. GenerateMonster depends on InitAllMonsters
 * having filled AllMonsters, because it looks up the template by type, copies its stats and then
 * scales them by depth and difficulty. Each monster holds a DungeonStats object and two display
 * strings, which SetStatsDescription rebuilds from those stats, loot chances included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
	public class DungeonMonster
	{
		/// <summary>
		/// Type is kept in Stats.MonsterType rather than in a field of its own, so assigning a new
		/// Stats object also changes Type.
		/// </summary>
		public Monsters Type
		{
			get
			{
				return this.Stats.MonsterType;
			}
			set
			{
				this.Stats.MonsterType = value;
			}
		}

		public override string ToString()
		{
			return this.Name + ", " + this.StatsDescriptionShort;
		}

		/// <summary>
		/// Builds a one-line summary and a multi-line detail text from the current stats; dropMulti
		/// scales only the printed loot percentages, not the stored chances, so a chance of 5 with
		/// dropMulti 2 shows as 10%.
		/// </summary>
		public void SetStatsDescription(double dropMulti = 1.0)
		{
			this.StatsDescriptionShort = string.Concat(new string[]
			{
				"HP: ",
				this.Stats.MaxHP.GuiText,
				", Att: ",
				this.Stats.Attack.GuiText,
				", Def: ",
				this.Stats.Defense.GuiText,
				", Spd: ",
				this.Stats.Speed.GuiText
			});
			string text = "";
			foreach (Attacks attacks in this.Stats.PossibleAttacks)
			{
				text = text + attacks.ToString() + ", ";
			}
			// Removes the ", " left after the last attack name.
			text = text.Substring(0, text.Length - 2);
			this.StatsDescription = string.Concat(new string[]
			{
				"Element: ",
				this.Stats.Element.ToString(),
				"\nHP: ",
				this.Stats.MaxHP.GuiText,
				", Attack: ",
				this.Stats.Attack.GuiText,
				", Defense: ",
				this.Stats.Defense.GuiText,
				", Speed: ",
				this.Stats.Speed.GuiText,
				", Actions: ",
				this.Stats.NumberOfActions(0.0).ToGuiText(false, 2, false),
				"\nFire: ",
				this.Stats.Fire.GuiText,
				", Water: ",
				this.Stats.Water.GuiText,
				", Earth: ",
				this.Stats.Earth.GuiText,
				", Wind: ",
				this.Stats.Wind.GuiText,
				", Experience: ",
				this.Stats.Experience.GuiText,
				"\nSkills: ",
				text
			});
			if (this.Stats.StatusAttack != Aliments.None)
			{
				this.StatsDescription = this.StatsDescription + "\nDebuff on hit: " + Conv.SpaceBeforeUppercase(this.Stats.StatusAttack.ToString(), false);
			}
			if (this.Stats.Ability != SpecialAbility.None)
			{
				this.StatsDescription = this.StatsDescription + "\nSpecial ability: " + Conv.SpaceBeforeUppercase(this.Stats.Ability.ToString(), false);
			}
			if (this.Stats.Loot.Count > 0)
			{
				this.StatsDescription += "\nDrops: ";
				foreach (ElementWithChance<Item> elementWithChance in this.Stats.Loot)
				{
					this.StatsDescription = this.StatsDescription + elementWithChance.Element.Name + ": " + (elementWithChance.Chance * (CDouble)dropMulti).ToGuiText(false, 2, false) + "%, ";
				}
				// The Count > 0 guard means at least one entry was written, so there is a trailing
				// ", " to cut.
				this.StatsDescription = this.StatsDescription.Substring(0, this.StatsDescription.Length - 2);
			}
		}

		public static DungeonMonster GenerateMonster(Monsters type, bool isBoss, int depth, int difficulty)
		{
			DungeonMonster dungeonMonster = DungeonMonster.AllMonsters.FirstOrDefault((DungeonMonster x) => x.Type == type);
			DungeonMonster dungeonMonster2 = new DungeonMonster
			{
				Type = type,
				Name = dungeonMonster.Name,
				Description = dungeonMonster.Description,
				StatsDescription = dungeonMonster.StatsDescription,
				StatsDescriptionShort = dungeonMonster.StatsDescriptionShort
			};
			// Works on a copy of the template's stats so that scaling this instance leaves the
			// shared template in AllMonsters unchanged.
			dungeonMonster2.Stats = dungeonMonster.Stats.NewCopy();
			dungeonMonster2.Stats.MonsterType = type;
			// num scales attack; num2 scales defense, HP, speed and positive elemental values;
			// num3 scales loot chances; num4 scales experience. These defaults apply to any depth
			// other than 2, 3 or 4. For example, difficulty 2 gives attack ×2.0 and defense ×1.8.
			double num = 1.0 + 0.5 * (double)difficulty;
			double num2 = 1.0 + 0.4 * (double)difficulty;
			double num3 = 1.0 + 0.07 * (double)difficulty;
			double num4 = 1.0 + 0.1 * (double)difficulty;
			if (depth == 2)
			{
				num = 1.0 + 0.4 * (double)difficulty;
				num2 = 1.0 + 0.3 * (double)difficulty;
				num3 = 1.0 + 0.07 * (double)difficulty;
				num4 = 1.0 + 0.1 * (double)difficulty;
			}
			if (depth == 3)
			{
				num = 1.0 + 0.15 * (double)difficulty;
				num2 = 1.0 + 0.1 * (double)difficulty;
				num3 = 1.0 + 0.07 * (double)difficulty;
				num4 = 1.0 + 0.1 * (double)difficulty;
			}
			if (depth == 4)
			{
				// At depth 4 growth is exponential, so difficulty 3 gives 1.4^3 ≈ 2.744 for
				// attack, defense and HP, and 1.1^3 = 1.331 for experience.
				num = Math.Pow(1.4, (double)difficulty);
				num2 = Math.Pow(1.4, (double)difficulty);
				if (dungeonMonster.Stats.Ability == SpecialAbility.DefBreakSpeedImmune)
				{
					// Monsters with this ability use linear growth for defense, HP, speed and
					// elements instead, so difficulty 3 gives 1.3 rather than 2.744.
					num2 = (double)(1f + (float)difficulty / 10f);
				}
				num3 = 1.0 + 0.07 * (double)difficulty;
				num4 = Math.Pow(1.1, (double)difficulty);
			}
			dungeonMonster2.Stats.Attack *= num;
			dungeonMonster2.Stats.Defense *= num2;
			dungeonMonster2.Stats.MaxHP *= num2;
			if (dungeonMonster2.Name.Equals("Metal Slimy"))
			{
				// This monster's HP is fixed at 10 whatever the depth or difficulty.
				dungeonMonster2.Stats.MaxHP = 10.0;
			}
			dungeonMonster2.Stats.Speed *= num2;
			// Only positive elemental values are scaled; zero and negative values stay as read
			// from the template.
			if (dungeonMonster2.Stats.Fire > 0.0)
			{
				dungeonMonster2.Stats.Fire *= num2;
			}
			if (dungeonMonster2.Stats.Water > 0.0)
			{
				dungeonMonster2.Stats.Water *= num2;
			}
			if (dungeonMonster2.Stats.Wind > 0.0)
			{
				dungeonMonster2.Stats.Wind *= num2;
			}
			if (dungeonMonster2.Stats.Earth > 0.0)
			{
				dungeonMonster2.Stats.Earth *= num2;
			}
			dungeonMonster2.Stats.Experience *= num4;
			// CurrentHP is set after every change to MaxHP so the monster starts at full health.
			dungeonMonster2.Stats.CurrentHP = dungeonMonster2.Stats.MaxHP;
			foreach (ElementWithChance<Item> elementWithChance in dungeonMonster2.Stats.Loot)
			{
				elementWithChance.Chance *= num3;
			}
			// Level is 10 × depth and doubled for a boss, so a depth-3 boss gets level 60.
			dungeonMonster2.Stats.Class.Level = 10.0 * (double)depth;
			if (isBoss)
			{
				dungeonMonster2.Stats.Class.Level *= 2.0;
			}
			// The strings copied from the template describe unscaled stats, so they are rebuilt
			// here from the scaled values.
			dungeonMonster2.SetStatsDescription(1.0);
			return dungeonMonster2;
		}

		public static List<DungeonMonster> InitAllMonsters()
		{
			List<DungeonMonster> list = new List<DungeonMonster>();
			// Carriage returns are removed first so that text with CRLF line endings still splits
			// cleanly on '\n'.
			string[] array = (Resources.Load("ITRTG Pet Evolutions - Monster") as TextAsset).text.Replace("\r", "").Split(new char[]
			{
				'\n'
			}, StringSplitOptions.None);
			int num = 0;
			foreach (string text in array)
			{
				num++;
				// num counts from 1, so the first four lines are skipped as the header and parsing
				// starts at the fifth.
				if (num >= 5)
				{
					string[] array3 = text.Split(new char[]
					{
						'\t'
					}, StringSplitOptions.None);
					// A row whose first cell is empty, such as a blank line, produces no monster.
					if (!string.IsNullOrEmpty(array3[0]))
					{
						DungeonMonster dungeonMonster = new DungeonMonster();
						for (int j = 0; j < array3.Length; j++)
						{
							string text2 = array3[j];
							// Empty cells leave the field at its default value.
							if (!string.IsNullOrEmpty(text2))
							{
								if (j == 0)
								{
									dungeonMonster.Type = (Monsters)Enum.Parse(typeof(Monsters), text2, true);
									dungeonMonster.Name = Conv.SpaceBeforeUppercase(dungeonMonster.Type.ToString(), false);
								}
								else if (j == 1)
								{
									dungeonMonster.Description = text2;
								}
								else if (j == 2)
								{
									dungeonMonster.Stats.MaxHP = Conv.StringToInt(text2, 0);
								}
								else if (j == 3)
								{
									dungeonMonster.Stats.Attack = Conv.StringToInt(text2, 0);
								}
								else if (j == 4)
								{
									dungeonMonster.Stats.Defense = Conv.StringToInt(text2, 0);
								}
								else if (j == 5)
								{
									dungeonMonster.Stats.Speed = Conv.StringToInt(text2, 0);
								}
								else if (j == 6)
								{
									dungeonMonster.Stats.Fire = Conv.StringToInt(text2, 0);
								}
								else if (j == 7)
								{
									dungeonMonster.Stats.Water = Conv.StringToInt(text2, 0);
								}
								else if (j == 8)
								{
									dungeonMonster.Stats.Wind = Conv.StringToInt(text2, 0);
								}
								else if (j == 9)
								{
									dungeonMonster.Stats.Earth = Conv.StringToInt(text2, 0);
								}
								else if (j == 10)
								{
									dungeonMonster.Stats.Element = (Elements)Enum.Parse(typeof(Elements), text2, true);
								}
								else if (j == 11 || j == 12 || j == 13)
								{
									if (!string.IsNullOrEmpty(text2))
									{
										try
										{
											// Columns 11 to 13 hold either an attack or a special
											// ability. A name that fails to parse as Attacks is
											// parsed as SpecialAbility instead, and Attacks.None
											// is not added.
											Attacks attacks = (Attacks)Enum.Parse(typeof(Attacks), text2, true);
											if (attacks != Attacks.None)
											{
												dungeonMonster.Stats.PossibleAttacks.Add(attacks);
											}
										}
										catch (Exception)
										{
											dungeonMonster.Stats.Ability = (SpecialAbility)Enum.Parse(typeof(SpecialAbility), text2, true);
										}
									}
								}
								else if (j == 14)
								{
									dungeonMonster.Stats.StatusAttack = (Aliments)Enum.Parse(typeof(Aliments), text2, true);
								}
								else if (j == 15)
								{
									dungeonMonster.Stats.Experience = Conv.StringToInt(text2, 0);
								}
								else if (j == 16 || j == 18 || j == 20 || j == 22 || j == 24)
								{
									// Columns 16, 18, 20, 22 and 24 name an item, and the column
									// after each gives its drop chance, for example item in 16 and
									// chance in 17. Entries with a chance of zero or less are not
									// added.
									Item item = Item.AllItems.FirstOrDefault((Item x) => x.Type == (Items)Enum.Parse(typeof(Items), text2, true));
									CDouble cdouble = Conv.StringToInt(array3[j + 1], 0);
									if (cdouble > 0.0)
									{
										dungeonMonster.Stats.Loot.Add(new ElementWithChance<Item>(item, cdouble));
									}
								}
							}
						}
						// Templates start at full health too, which matches what GenerateMonster
						// sets after scaling.
						dungeonMonster.Stats.CurrentHP = dungeonMonster.Stats.MaxHP;
						list.Add(dungeonMonster);
					}
				}
			}
			// Replaces the whole static list, so calling this again discards the earlier
			// templates.
			DungeonMonster.AllMonsters = list;
			return list;
		}

		public string Name = "";

		public string Description = "";

		public DungeonStats Stats = new DungeonStats();

		public string StatsDescriptionShort = "";

		public string StatsDescription = "";

		public int BattleStage;

		public bool IsSoul;

		public bool HasSoulDrained;

		/// <summary>
		/// Filled by InitAllMonsters and searched by type in GenerateMonster.
		/// </summary>
		private static List<DungeonMonster> AllMonsters = new List<DungeonMonster>();
	}
}
