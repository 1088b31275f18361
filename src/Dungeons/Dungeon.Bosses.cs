/*
 * Builds the boss encounter at the end of a dungeon run. AddBoss appends monsters to the caller's
 * list, records the chosen special boss in SpecialBoss, stores the last monster it built in
 * BossMonster and sets Result.BossImage. Special bosses are tried in a fixed order based on
 * dungeon type, depth, difficulty, the party's pets and the items the party brings. None of them
 * is built while PetDungeonUi shows a simulated result. When no special branch adds a monster, the
 * dungeon's regular bosses are generated through DungeonMonster.GenerateMonster. Some branches
 * also change the party: they use up item counts, set pet flags or raise every pet's stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using UnityEngine;
using Assets.Scripts.Helper;
using Assets.Scripts.Gui;

namespace Assets.Scripts.Dungeons
{
	public partial class Dungeon : Serializer
	{
		/// <summary>
		/// The caller must pass an empty monsters list. The final fallback only fires on Count ==
		/// 0, and the Animal Band branch indexes the whole list. Some checks read the passed state,
		/// while others read App.State directly. This method never resets SpecialBoss or
		/// SpecialBossInfo to a neutral value. It only assigns special values, so whatever they
		/// held on entry carries through when no branch assigns them.
		/// </summary>
		private void AddBoss(GameState state, DungeonParty party, int depth, List<DungeonMonster> monsters)
		{
			// The Chameleon encounter is only offered at depth 2, and only while the Chameleon pet
			// is still locked.
			if (depth == 2 && !App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Chameleon).IsUnlocked)
			{
				// Dungeon types not listed below, such as Scrapyard or NewbieGround, keep this
				// Neutral element and MagicOre pairing.
				Elements elementNeeded = Elements.Neutral;
				Items itemNeeded = Items.MagicOre;

				if (this.Type == DungeonTypes.Forest)
				{
					elementNeeded = Elements.Earth;
					itemNeeded = Items.MagicWood;
				}
				else if (this.Type == DungeonTypes.Mountain)
				{
					elementNeeded = Elements.Wind;
					itemNeeded = Items.MagicFeather;
				}
				else if (this.Type == DungeonTypes.Volcano)
				{
					elementNeeded = Elements.Fire;
					itemNeeded = Items.MagicFireStone;
				}
				else if (this.Type == DungeonTypes.WaterTemple)
				{
					elementNeeded = Elements.Water;
					itemNeeded = Items.MagicIce;
				}

				// The pet is matched by its dungeon element, not by pet type. Any party pet whose
				// Dungeon.Element equals the required element qualifies.
				Pet pet = party.Pets.FirstOrDefault(x => x.Dungeon.Element == elementNeeded);
				Item item = party.ItemsToUse.FirstOrDefault(x => x.Type == itemNeeded);

				// The item needs a positive count, but the pet only needs to be present. With
				// both, the flag is set here, before the branch chain below reads it.
				if (item != null && item.Count > 0 && pet != null)
				{
					// Only the flag is set here. The monster is built in the Chameleon branch
					// further down. That branch is skipped if a NewbieGround item branch above it
					// wins, or if a simulated result is shown.
					this.SpecialBoss = SpecialBosses.Chameleon;
				}
			}

			// This instance stays blank unless a branch fills it. Whatever the variable refers to
			// at the end becomes BossMonster, including this blank instance when only generated
			// bosses were added.
			DungeonMonster boss = new DungeonMonster();
			// This is set only by the runestone fallback, which has already added the regular
			// bosses itself.
			bool normalBossesAdded = false;

			// Each lookup yields null when the party did not bring that item. Some branches also
			// require Count > 0, while others such as the hot stone and runestone checks only need
			// the entry to exist.
			Item nothing = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.Nothing);
			Item hotStone = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.HotStone);
			Item shinyStone = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.ShinyStone);
			Item shadowEssence = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.ShadowEssence);
			Item coin = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.AFCoin);
			Item foolsCoin = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.FoolsCoin);
			Item runestone = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.Runestone);
			Item aether = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.AetherRing);

			// While a simulated result is shown, no special boss is built. If SpecialBoss was set
			// above, monsters stays empty here, and the check at the end then adds the regular
			// bosses instead.
			if (!PetDungeonUi.Instance.ShowSimulatedResult)
			{
				// Branch order is priority: shadow essence, AF coin, fool's coin, Chameleon,
				// Nothing, Aether ring, runestone, then the depth-based Balrog and Creator checks.
				// The first three require NewbieGround and overwrite any Chameleon flag set above.
				if (this.Type == DungeonTypes.NewbieGround && shadowEssence != null && shadowEssence.Count > 0)
				{ // Super Rogue Shadow Clone
					SpecialBoss = SpecialBosses.SuperRogueShadowClone;

					boss.Name = "Super Rogue Shadow Clone";
					boss.Stats = new DungeonStats();
					// Name here is the dungeon's own Name member, not boss.Name. Every branch
					// copies it into the stats.
					boss.Stats.Name = Name;
					boss.Stats.StatusAttack = Aliments.Burn2;
					boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.MultiTargetMagic };
					boss.Stats.Experience = 2500;
					boss.Stats.Element = Elements.Neutral;
					boss.Stats.MaxHP = 50000;
					boss.Stats.CurrentHP = 50000;
					boss.Stats.Attack = 350;
					boss.Stats.Defense = 350;
					boss.Stats.Speed = 300;
					boss.Stats.Fire = 200;
					boss.Stats.Water = 200;
					boss.Stats.Wind = 200;
					boss.Stats.Earth = 200;
					boss.Stats.Class.Level = 30;
					boss.Stats.IsPet = false;
					var shadowEssenceItem = Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicShadowEssence);
					// The drop is the shared MagicShadowEssence entry from Item.AllItems, added at
					// chance 50.
					boss.Stats.Loot.Add(new ElementWithChance<Item>(shadowEssenceItem, 50));

					// Init is called only after every stat has been written. Each branch keeps
					// this order.
					boss.Stats.Init();

					monsters.Add(boss);
				}
				else if (this.Type == DungeonTypes.NewbieGround && coin != null && coin.Count > 0)
				{ // Final Loof Slirpa
					SpecialBoss = SpecialBosses.FoolFinal;

					boss.Name = "Final Loof Slirpa";
					boss.Stats = new DungeonStats();
					boss.Stats.Name = Name;
					boss.Stats.StatusAttack = Aliments.Confuse;
					boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.MultiTargetMagic };
					boss.Stats.Experience = 250;
					boss.Stats.Element = Elements.Neutral;

					// The count is greater than zero here, because the branch condition required
					// coin.Count > 0.
					int coinCount = coin.Count.ToInt();

					// A single coin gives the oversized stat block. Two or more coins divide fixed
					// bases with integer division. For example, 5 coins gives MaxHP 100000, Attack
					// and Defense 700, Speed 600 and each element 200.
					if (coinCount == 1)
					{
						boss.Stats.MaxHP = 50000000;
						boss.Stats.CurrentHP = 50000000;
						boss.Stats.Attack = 12000;
						boss.Stats.Defense = 3500000;
						boss.Stats.Speed = 30000;
						boss.Stats.Fire = 20000;
						boss.Stats.Water = 20000;
						boss.Stats.Wind = 20000;
						boss.Stats.Earth = 20000;
					}
					else
					{
						// Integer division truncates: with 7 coins, Speed is 3000 / 7 = 428 and
						// each element is 1000 / 7 = 142.
						boss.Stats.MaxHP = 500000 / coinCount;
						boss.Stats.CurrentHP = 500000 / coinCount;
						boss.Stats.Attack = 3500 / coinCount;
						boss.Stats.Defense = 3500 / coinCount;
						boss.Stats.Speed = 3000 / coinCount;
						boss.Stats.Fire = 1000 / coinCount;
						boss.Stats.Water = 1000 / coinCount;
						boss.Stats.Wind = 1000 / coinCount;
						boss.Stats.Earth = 1000 / coinCount;
					}

					boss.Stats.Class.Level = 30;
					boss.Stats.IsPet = false;
					// A new AFCoin item is created and initialised for the drop, with chance 100,
					// instead of reusing the party's coin entry.
					Item afcoinForDrop = new Item(Items.AFCoin);
					afcoinForDrop.Init();
					boss.Stats.Loot.Add(new ElementWithChance<Item>(afcoinForDrop, 100));

					boss.Stats.Init();

					monsters.Add(boss);
				}
				else if (this.Type == DungeonTypes.NewbieGround && foolsCoin != null && foolsCoin.Count > 0)
				{ // Fool
					SpecialBoss = SpecialBosses.Fool;

					// FoolRightName is cleared first, so a value from an earlier run cannot carry
					// over. Then it is set if any party pet's name contains "Aprils Fool".
					FoolRightName = false;

					// string.Contains compares ordinally and is case-sensitive, so the name must
					// contain exactly "Aprils Fool".
					foreach (Pet pet in party.Pets)
					{
						if (pet.Name.Contains("Aprils Fool"))
						{
							FoolRightName = true;
						}
					}

					boss.Stats = new DungeonStats();
					boss.Stats.Name = Name;
					boss.Stats.StatusAttack = Aliments.Confuse;
					boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget };
					boss.Stats.Experience = 7007;
					boss.Stats.Element = Elements.Neutral;

					if (FoolRightName)
					{
						boss.Name = "Aprils Fool";

						// Scaling uses the FoolsCoin count from the whole inventory through
						// state.Ext, not the count in party.ItemsToUse.
						int coinCount = state.Ext.GetItemCount(Items.FoolsCoin);

						// Stats grow linearly with coins. With 40 coins, MaxHP is 1000000, Attack
						// 400, Defense 800, Speed 600, each element 400, and Level 10 + 40 / 10 =
						// 14.
						boss.Stats.MaxHP = 25000 * coinCount;
						boss.Stats.CurrentHP = 25000 * coinCount;
						boss.Stats.Attack = 10 * coinCount;
						boss.Stats.Defense = 20 * coinCount;
						boss.Stats.Speed = 15 * coinCount;
						boss.Stats.Fire = 10 * coinCount;
						boss.Stats.Water = 10 * coinCount;
						boss.Stats.Wind = 10 * coinCount;
						boss.Stats.Earth = 10 * coinCount;
						boss.Stats.Class.Level = 10 + coinCount / 10;
					}
					else
					{
						// Without a correctly named pet, the boss uses the same oversized block as
						// a single-coin Final Loof Slirpa, at level 100.
						boss.Name = "???";

						boss.Stats.MaxHP = 50000000;
						boss.Stats.CurrentHP = 50000000;
						boss.Stats.Attack = 12000;
						boss.Stats.Defense = 3500000;
						boss.Stats.Speed = 30000;
						boss.Stats.Fire = 20000;
						boss.Stats.Water = 20000;
						boss.Stats.Wind = 20000;
						boss.Stats.Earth = 20000;
						boss.Stats.Class.Level = 100;
					}

					boss.Stats.IsPet = false;
					Item foolsCoinForDrop = new Item(Items.FoolsCoin);
					foolsCoinForDrop.Init();
					boss.Stats.Loot.Add(new ElementWithChance<Item>(foolsCoinForDrop, 100));

					boss.Stats.Init();

					monsters.Add(boss);
				}
				else if (SpecialBoss == SpecialBosses.Chameleon)
				{
					boss.Name = "Chameleon";
					boss.Stats = new DungeonStats();
					boss.Stats.Name = Name;
					boss.Stats.StatusAttack = Aliments.Drain;
					boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.MultiTargetMagic };
					boss.Stats.Experience = 500;
					boss.Stats.Element = Elements.Neutral;
					boss.Stats.MaxHP = 25000;
					boss.Stats.CurrentHP = 25000;
					boss.Stats.Attack = 150;
					boss.Stats.Defense = 150;
					boss.Stats.Speed = 150;
					boss.Stats.Fire = 50;
					boss.Stats.Water = 50;
					boss.Stats.Wind = 50;
					boss.Stats.Earth = 50;
					boss.Stats.Class.Level = 20;
					boss.Stats.IsPet = false;

					// These overrides replace the base 50s for that dungeon type only. Scrapyard
					// raises all four elements to 120 but keeps Element Neutral. NewbieGround
					// keeps the base block.
					if (Type == DungeonTypes.Forest)
					{
						boss.Stats.Element = Elements.Earth;
						boss.Stats.Earth = 250;
					}
					else if (Type == DungeonTypes.Scrapyard)
					{
						boss.Stats.Fire = 120;
						boss.Stats.Water = 120;
						boss.Stats.Wind = 120;
						boss.Stats.Earth = 120;
					}
					else if (Type == DungeonTypes.Mountain)
					{
						boss.Stats.Element = Elements.Wind;
						boss.Stats.Wind = 250;
					}
					else if (Type == DungeonTypes.Volcano)
					{
						boss.Stats.Element = Elements.Fire;
						boss.Stats.Fire = 250;
					}
					else if (Type == DungeonTypes.WaterTemple)
					{
						boss.Stats.Element = Elements.Water;
						boss.Stats.Water = 250;
					}

					boss.Stats.Init();

					monsters.Add(boss);
				}
				else if (depth == 2 && hotStone != null && Type == DungeonTypes.Scrapyard && nothing != null && (App.State.Statistic.AnythingStep == 1 || (party.Pets.Count == 1 && party.Pets[0].TypeEnum == PetType.Nothing)))
				{ // Nothing
					SpecialBoss = SpecialBosses.Nothing;

					boss.Name = "Nothing";
					boss.Stats = new DungeonStats();
					boss.Stats.Name = Name;
					boss.Stats.StatusAttack = Aliments.Confuse;
					boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.Heal };
					boss.Stats.Experience = 500;
					boss.Stats.Element = Elements.Neutral;
					boss.Stats.MaxHP = 25000;
					boss.Stats.CurrentHP = 25000;
					boss.Stats.Attack = 1500;
					boss.Stats.Defense = 500;
					boss.Stats.Speed = 500;
					boss.Stats.Fire = 200;
					boss.Stats.Water = 200;
					boss.Stats.Wind = 200;
					boss.Stats.Earth = 200;
					boss.Stats.Class.Level = 18;
					boss.Stats.IsPet = false;
					boss.Stats.Init();

					monsters.Add(boss);
				}
				else if (this.Type == DungeonTypes.NewbieGround && aether != null && state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Aether).IsUnlocked)
				{ // Delirous Essence
					// The power factor compounds per recorded Aether fight. With 0 fights it is
					// 1.135, giving MaxHP about 1419. With 10 fights it is 1.135^11, about 4.03,
					// giving MaxHP about 5033.
					double powerUp = Math.Pow(1.135, (1 + state.Statistic.AetherFights.Double));

					SpecialBoss = SpecialBosses.DeliriousEssence;
					boss.Name = "Delirious Essence of the Forgotten";
					boss.Stats = new DungeonStats();
					boss.Stats.Name = Name;
					// The repeated entries give the list a 4:3:3 mix of single, two-target and
					// multi-target attacks. Removing duplicates changes that mix.
					boss.Stats.PossibleAttacks = new List<Attacks>()
					{
						Attacks.OneTarget,
						Attacks.OneTarget,
						Attacks.OneTarget,
						Attacks.OneTarget,
						Attacks.TwoTargets,
						Attacks.TwoTargets,
						Attacks.TwoTargets,
						Attacks.MultiTargetMagic,
						Attacks.MultiTargetMagic,
						Attacks.MultiTargetMagic
					};
					boss.Stats.Experience = 500 * (1+state.Statistic.AetherFights.Double);
					boss.Stats.Element = Elements.Neutral;
					boss.Stats.MaxHP = 1250 * powerUp;
					boss.Stats.CurrentHP = 1250 * powerUp;
					boss.Stats.Attack = 48 * powerUp;
					boss.Stats.Defense = 60 * powerUp;
					boss.Stats.Speed = 25 * powerUp;
					boss.Stats.Fire = 10 * powerUp;
					boss.Stats.Water = 10 * powerUp;
					boss.Stats.Wind = 10 * powerUp;
					boss.Stats.Earth = 10 * powerUp;
					// Level is twice (fights + 1): 0 fights gives level 2, and 10 fights gives 22.
					boss.Stats.Class.Level = (1 + state.Statistic.AetherFights.Double) * 2;
					boss.Stats.IsPet = false;
					boss.Stats.Init();

					monsters.Add(boss);
				}
				else if (Type == DungeonTypes.NewbieGround && runestone != null)
				{
					var runestoneCount = runestone.Count.ToInt();
					// Without a Gram in the pet equipment, upgradeGram stays 0. That allows only
					// the one-runestone boss.
					var gram = state.Ext.PetEquips.FirstOrDefault(x => x.Type == Equips.Gram);
					int upgradeGram = 0;
					if (gram != null)
					{
						upgradeGram = gram.UpgradeLevel.ToInt();
					}
					// From two runestones on, each boss needs Gram upgrade level 16 + 2 × count:
					// 20 for 2 and 44 for 14. A count whose threshold is not met falls through to
					// the regular bosses at the end of this chain.
					if (runestoneCount == 1)
					{ // Wolf of Nobina
						SpecialBoss = SpecialBosses.WolfofNobina;

						boss.Name = "Wolf of Nobina";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Stats.StatusAttack = Aliments.Poison2;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.MultiTargetMagic };
						boss.Stats.Experience = 15000;
						boss.Stats.Element = Elements.Wind;
						boss.Stats.MaxHP = 1000000;
						boss.Stats.CurrentHP = 1000000;
						boss.Stats.Attack = 4000;
						boss.Stats.Defense = 5000;
						boss.Stats.Speed = 5000;
						boss.Stats.Fire = 2000;
						boss.Stats.Water = 2000;
						boss.Stats.Wind = 4000;
						boss.Stats.Earth = 500;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 2 && upgradeGram >= 20)
					{ // Fawn
						SpecialBoss = SpecialBosses.Fawn;

						// Five wisps are added instead of a single boss. The boss variable is not
						// filled in this branch, so BossMonster ends up as the blank instance from
						// the top.
						for (int i = 0; i < 5; i++)
						{
							var wisp = new DungeonMonster();
							wisp.Stats = new DungeonStats();
							wisp.Name = "Wisp " + (i + 1);
							wisp.Stats.Name = Name;
							wisp.Stats.StatusAttack = Aliments.Slow;
							wisp.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget };
							wisp.Stats.Experience = 3000;
							wisp.Stats.Element = Elements.Neutral;
							wisp.Stats.MaxHP = 1E12;
							wisp.Stats.CurrentHP = 1E12;
							wisp.Stats.Attack = 8000;
							wisp.Stats.Defense = 9999999;
							wisp.Stats.Speed = 5000;
							wisp.Stats.Fire = 2000;
							wisp.Stats.Water = 2000;
							wisp.Stats.Wind = 2000;
							wisp.Stats.Earth = 2000;
							wisp.Stats.Class.Level = 100;
							wisp.Stats.IsPet = false;
							wisp.Stats.Init();

							monsters.Add(wisp);
						}
					}
					else if (runestoneCount == 3 && upgradeGram >= 22)
					{ // Zombie General
						SpecialBoss = SpecialBosses.ZombieGeneral;

						boss.Name = "Zombie General";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.MultiTargetMagic, Attacks.DefenseBuff, Attacks.MultiTargetMagic };
						boss.Stats.Experience = 15000;
						boss.Stats.Element = Elements.Wind;
						boss.Stats.MaxHP = 4000000;
						boss.Stats.CurrentHP = 4000000;
						boss.Stats.Attack = 2500;
						boss.Stats.Defense = 50000;
						boss.Stats.Speed = 5000;
						boss.Stats.Fire = 2500;
						boss.Stats.Water = 2500;
						boss.Stats.Wind = 2500;
						boss.Stats.Earth = 2500;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();
						// This is written after Init(), so this value stands even if Init()
						// touches the same field.
						boss.Stats.AttacksShield = 30;

						monsters.Add(boss);
					}
					else if (runestoneCount == 4 && upgradeGram >= 24)
					{ // Lernean Hydra
						SpecialBoss = SpecialBosses.LerneanHydra;

						boss.Name = "Hydra Head";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Stats.StatusAttack = Aliments.Venom;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget };
						boss.Stats.Experience = 100;
						boss.Stats.Element = Elements.Water;
						boss.Stats.MaxHP = 40000;
						boss.Stats.CurrentHP = 40000;
						boss.Stats.Attack = 2000;
						boss.Stats.Defense = 500;
						boss.Stats.Speed = 1000;
						boss.Stats.Fire = 2000;
						boss.Stats.Water = 2000;
						boss.Stats.Wind = 1000;
						boss.Stats.Earth = 1000;
						boss.Stats.Class.Level = 60;
						boss.Stats.IsPet = false;
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 5 && upgradeGram >= 26)
					{ // Chicken
						SpecialBoss = SpecialBosses.Chickens;

						boss.Name = "Chicken";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Stats.StatusAttack = Aliments.Weaken;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget };
						boss.Stats.Experience = 100;
						boss.Stats.Element = Elements.Wind;
						boss.Stats.MaxHP = 300;
						boss.Stats.CurrentHP = 300;
						boss.Stats.Attack = 1000;
						boss.Stats.Defense = 50000;
						boss.Stats.Speed = 500;
						boss.Stats.Fire = 2000;
						boss.Stats.Water = 3000;
						boss.Stats.Wind = 5000;
						boss.Stats.Earth = 3000;
						boss.Stats.Class.Level = 60;
						boss.Stats.IsPet = false;
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 6 && upgradeGram >= 28)
					{ // Goodly Statue
						SpecialBoss = SpecialBosses.GodlyStatue;

						boss.Name = "Godly Statue";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.Observe };
						boss.Stats.Experience = 15000;
						boss.Stats.Element = Elements.Neutral;
						// 10^308 is close to the largest finite double, about 1.8 × 10^308. This
						// boss has zero attack and speed and only observes.
						boss.Stats.MaxHP = Math.Pow(10, 308);
						boss.Stats.CurrentHP = boss.Stats.MaxHP;
						boss.Stats.Attack = 0;
						boss.Stats.Defense = Math.Pow(10, 100);
						boss.Stats.Speed = 0;
						boss.Stats.Fire = Math.Pow(10, 99);
						boss.Stats.Water = Math.Pow(10, 99);
						boss.Stats.Wind = Math.Pow(10, 99);
						boss.Stats.Earth = Math.Pow(10, 99);
						boss.Stats.Class.Level = 80;
						boss.Stats.IsPet = false;
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 7 && upgradeGram >= 30)
					{ // Animal Band
						SpecialBoss = SpecialBosses.AnimalBand;

						// The first pass sets the role stats by slot: slots 0–1 FrozenAura tanks,
						// slots 2–3 HealingAura healers, slot 4 a Pierce attacker and slot 5 a
						// Regenerate MultiTargetMagic2 attacker. Each slot gets a new instance, so
						// boss ends as the last one.
						for (int i = 0; i < 6; i++)
						{
							boss = new DungeonMonster();
							boss.Stats = new DungeonStats();

							if (i < 2)
							{
								boss.Stats.MaxHP = 500000;
								boss.Stats.Attack = 4000;
								boss.Stats.Defense = 30000;
								boss.Stats.Speed = 1000;
								boss.Stats.Ability = SpecialAbility.FrozenAura;
								boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.Defend };
							}
							else if (i < 4)
							{
								boss.Stats.MaxHP = 250000;
								boss.Stats.Attack = 15000;
								boss.Stats.Defense = 10000;
								boss.Stats.Speed = 15000;
								boss.Stats.Ability = SpecialAbility.HealingAura;
								boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.Heal };
							}
							else if (i == 4)
							{
								boss.Stats.MaxHP = 200000;
								boss.Stats.Attack = 225000;
								boss.Stats.Defense = 4000;
								boss.Stats.Speed = 20000;
								boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.Pierce };
							}
							else if (i == 5)
							{
								boss.Stats.MaxHP = 150000;
								boss.Stats.Attack = 200000;
								boss.Stats.Defense = 3000;
								boss.Stats.Speed = 15000;
								boss.Stats.Ability = SpecialAbility.Regenerate;
								boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.MultiTargetMagic2 };
							}

							// Every member starts at 500 in each element. The second pass then
							// raises the element that matches its assigned Element.
							boss.Stats.Fire = 500;
							boss.Stats.Water = 500;
							boss.Stats.Wind = 500;
							boss.Stats.Earth = 500;

							monsters.Add(boss);
						}

						// This pass walks the whole monsters list, so slot i here lines up with
						// the i-th band member only when the list was empty on entry. It sets
						// names, elements, experience and level, then calls Init.
						for (int i = 0; i < monsters.Count; i++)
						{
							boss = monsters[i];

							boss.Stats.Experience = 3000;

							if (i == 0)
							{
								boss.Stats.Water = 1500;
								boss.Stats.Element = Elements.Water;
								boss.Name = "Danger Noodle";
							}

							if (i == 1)
							{
								boss.Stats.Earth = 1500;
								boss.Stats.Element = Elements.Earth;
								boss.Name = "Sunny McChubs";
							}

							if (i == 2)
							{
								boss.Stats.Fire = 750;
								boss.Stats.Water = 750;
								boss.Stats.Wind = 750;
								boss.Stats.Earth = 750;
								boss.Stats.Element = Elements.Neutral;
								boss.Name = "Starshine";
							}

							if (i == 3)
							{
								boss.Stats.Fire = 750;
								boss.Stats.Water = 750;
								boss.Stats.Wind = 750;
								boss.Stats.Earth = 750;
								boss.Stats.Element = Elements.Neutral;
								boss.Name = "Flopsy";
							}

							if (i == 4)
							{
								boss.Stats.Wind = 2500;
								boss.Stats.Element = Elements.Wind;
								boss.Name = "Sgt Softie";
							}

							if (i == 5)
							{
								boss.Stats.Fire = 2500;
								boss.Stats.Element = Elements.Fire;
								boss.Name = "Caramel";
							}

							boss.Stats.Class.Level = 100;
							boss.Stats.Name = Name;
							boss.Stats.IsPet = false;
							boss.Stats.Init();
						}
					}
					else if (runestoneCount == 8 && upgradeGram >= 32)
					{ // Chromatic Dragon
						SpecialBoss = SpecialBosses.ChromaticDragon;

						boss.Name = "Chromatic Dragon";
						boss.Stats = new DungeonStats();
						boss.Type = Dungeons.Monsters.ChromaticDragon;
						boss.Stats.Name = Name;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.Pierce, Attacks.Slash };
						boss.Stats.Experience = 18000;
						boss.Stats.Element = Elements.Wind;
						boss.Stats.MaxHP = 30000000;
						boss.Stats.CurrentHP = 30000000;
						boss.Stats.Attack = 50000;
						boss.Stats.Defense = 1000;
						boss.Stats.Speed = 25000;
						boss.Stats.Fire = 50000;
						boss.Stats.Water = 50000;
						boss.Stats.Earth = 2000;
						boss.Stats.Wind = 99999;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 9 && upgradeGram >= 34)
					{ // Ukreon
						SpecialBoss = SpecialBosses.Ukreon;

						boss.Name = "Ukreon";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Stats.Ability = SpecialAbility.ElementalAuras;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.Pierce, Attacks.Slash, Attacks.MultiTargetMagic };
						boss.Stats.Experience = 19000;
						boss.Stats.Element = Elements.Neutral;
						boss.Stats.MaxHP = 15555555;
						boss.Stats.CurrentHP = 15555555;
						boss.Stats.Attack = 300000;
						boss.Stats.Defense = 2000;
						boss.Stats.Speed = 20000;
						boss.Stats.Fire = 3500;
						boss.Stats.Water = 3500;
						boss.Stats.Wind = 3500;
						boss.Stats.Earth = 3500;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 10 && upgradeGram >= 36)
					{ // Sleeping Sloth
						SpecialBoss = SpecialBosses.SleepingSloth;

						boss.Name = "Sleeping Sloth";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.MultiTargetMagic };
						boss.Stats.Experience = 20000;
						boss.Stats.Element = Elements.Earth;
						boss.Stats.MaxHP = 100000000;
						boss.Stats.CurrentHP = 100000000;
						boss.Stats.Attack = 450000;
						boss.Stats.Defense = 1000;
						boss.Stats.Speed = 1500;
						boss.Stats.Fire = 1800;
						boss.Stats.Water = 4500;
						boss.Stats.Wind = 4000;
						boss.Stats.Earth = 5000;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 11 && upgradeGram >= 38)
					{ // Titan's Rivalry
						// A pet is counted as angelic or fiendish, never both, because IsAngelic
						// is checked first. The matching flag is also copied into the pet's
						// dungeon stats.
						int angelicPets = 0;
						int fiendishPets = 0;

						foreach (Pet pet in party.Pets)
						{
							if (pet.IsAngelic)
							{
								pet.Dungeon.IsAngelic = true;
								angelicPets++;
							}
							else if (pet.IsFiendish)
							{
								pet.Dungeon.IsFiendish = true;
								fiendishPets++;
							}
						}
						// Angelic pets shrink Lucifer's multiplier and fiendish pets shrink
						// Sandalphon's, each by a factor of 0.41 per pet from a base of 10. With 0
						// pets the factor is 10, so Lucifer's MaxHP is 1.5 × 10^9. With 3 pets it
						// is about 0.689, so MaxHP is about 1.03 × 10^8.
						double titanNerfEffect = 10;
						if (angelicPets > 0)
						{
							titanNerfEffect *= Math.Pow(0.41, angelicPets);
						}
						double titanNerfEffect2 = 10;
						if (fiendishPets > 0)
						{
							titanNerfEffect2 *= Math.Pow(0.41, fiendishPets);
						}

						SpecialBoss = SpecialBosses.TitanRivalry;
						boss = new DungeonMonster();
						boss.Name = "Lucifer";
						boss.Stats = new DungeonStats();
						boss.Type = Dungeons.Monsters.Lucifer;
						boss.Stats.Name = Name;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.FelFire, Attacks.FelFire, Attacks.FelFire, Attacks.DrainLife, Attacks.DrainLife };
						boss.Stats.Experience = 12000;
						boss.Stats.Element = Elements.Fire;
						boss.Stats.MaxHP = 150000000 * titanNerfEffect;
						boss.Stats.CurrentHP = boss.Stats.MaxHP;
						boss.Stats.Attack = 1650000 * titanNerfEffect;
						boss.Stats.Defense = 1500 * titanNerfEffect;
						boss.Stats.Speed = 35000 * titanNerfEffect;
						boss.Stats.Fire = 25000 * titanNerfEffect;
						boss.Stats.Water = 8000 * titanNerfEffect;
						boss.Stats.Wind = 10000 * titanNerfEffect;
						boss.Stats.Earth = 12000 * titanNerfEffect;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						// Resonance requires exactly three angelic and three fiendish pets. Both
						// titans receive the same value.
						boss.Stats.TitansResonance = (angelicPets == 3 && fiendishPets == 3);
						boss.Stats.Init();

						monsters.Add(boss);

						// The boss variable is reassigned to a second monster, so BossMonster ends
						// up as Sandalphon.
						boss = new DungeonMonster();
						boss.Stats = new DungeonStats();
						boss.Name = "Sandalaphon";
						boss.Stats.Name = Name;
						boss.Type = Dungeons.Monsters.Sandalphon;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.HolyLight };
						boss.Stats.Experience = 12000;
						boss.Stats.Element = Elements.Earth;
						boss.Stats.MaxHP = 40000000 * titanNerfEffect2;
						boss.Stats.CurrentHP = boss.Stats.MaxHP;
						boss.Stats.Attack = 350000 * titanNerfEffect2;
						boss.Stats.Defense = 15000 * titanNerfEffect2;
						boss.Stats.Speed = 85000 * titanNerfEffect2;
						boss.Stats.Fire = 12000 * titanNerfEffect2;
						boss.Stats.Water = 10000 * titanNerfEffect2;
						boss.Stats.Wind = 8000 * titanNerfEffect2;
						boss.Stats.Earth = 25000 * titanNerfEffect2;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.TitansResonance = (angelicPets == 3 && fiendishPets == 3);
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 12 && upgradeGram >= 40)
					{ // Sluggernaught
						SpecialBoss = SpecialBosses.Sluggernaught;

						boss.Name = "Sluggernaught";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Type = Dungeons.Monsters.Sluggernaut;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.ToxicRadulaHarpoon };
						boss.Stats.Ability = SpecialAbility.DefBreakImmune;
						boss.Stats.Experience = 20000;
						boss.Stats.Element = Elements.Earth;
						boss.Stats.MaxHP = 100000000;
						boss.Stats.CurrentHP = 100000000;
						boss.Stats.Attack = 850000;
						boss.Stats.Defense = 999999;
						boss.Stats.Speed = 20000;
						boss.Stats.Fire = 20000;
						boss.Stats.Water = 20000;
						boss.Stats.Wind = 20000;
						boss.Stats.Earth = 20000;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();
						// This is written after Init(), like AttacksShield above, so this value
						// stands even if Init() touches the same field.
						boss.Stats.TargetedValue = 1;

						monsters.Add(boss);

						// This second monster has 1 HP and every stat at 1 except Speed 999999,
						// and its only listed attack is None. BossMonster ends up as this monster.
						boss = new DungeonMonster();
						boss.Stats = new DungeonStats();
						boss.Name = "Dimension Hopper";
						boss.Stats.Name = Name;
						boss.Type = Dungeons.Monsters.DimensionHopper;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.None };
						boss.Stats.Experience = 12000;
						boss.Stats.Element = Elements.Earth;
						boss.Stats.MaxHP = 1;
						boss.Stats.CurrentHP = 1;
						boss.Stats.Attack = 1;
						boss.Stats.Defense = 1;
						boss.Stats.Speed = 999999;
						boss.Stats.Fire = 1;
						boss.Stats.Water = 1;
						boss.Stats.Wind = 1;
						boss.Stats.Earth = 1;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (runestoneCount == 13 && upgradeGram >= 42)
					{ // Demon King
						SpecialBoss = SpecialBosses.DemonKing;

						boss.Name = "Demon King";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Type = Dungeons.Monsters.DemonKing;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.MultiTargetMagic, Attacks.Slash, Attacks.Pierce };
						boss.Stats.Ability = SpecialAbility.DefBreakImmune;
						boss.Stats.Experience = 20000;
						boss.Stats.Element = Elements.Dark;
						boss.Stats.MaxHP = 1E12;
						boss.Stats.CurrentHP = 1E12;
						boss.Stats.Attack = 500000;
						boss.Stats.Defense = 0;
						boss.Stats.Speed = 100000;
						boss.Stats.Fire = 0;
						boss.Stats.Water = 0;
						boss.Stats.Wind = 0;
						boss.Stats.Earth = 0;
						boss.Stats.Dark = 30000;
						boss.Stats.Light = -100000;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();
						boss.Stats.TargetedValue = 1;

						monsters.Add(boss);

						// The loop keeps the pet with the lowest score Attack + Defense + Speed +
						// MaxHP / 10, with ties keeping the earlier pet. It reads party.Pets[0], so
						// an empty party throws.
						Pet weakestPet = party.Pets[0];

						foreach (Pet pet in party.Pets)
						{
							if (pet.Dungeon.Attack + pet.Dungeon.Defense + pet.Dungeon.Speed + pet.Dungeon.MaxHP / 10 < weakestPet.Dungeon.Attack + weakestPet.Dungeon.Defense + weakestPet.Dungeon.Speed + weakestPet.Dungeon.MaxHP / 10)
							{
								weakestPet = pet;
							}
						}

						// The party is buffed by a multiple of the weakest pet's stats. The
						// multiple is 2, or 4 when that pet is a BunnyGirl. Attack gains one
						// multiple less than the other stats.
						double powerUpByWeakest = 2;

						if (weakestPet.TypeEnum == PetType.BunnyGirl)
						{
							powerUpByWeakest = 4;
						}

						// The weakest pet is also in the loop, so its stats change mid-loop. Take
						// weakest pet A with Attack 100 and multiplier 2. If A comes first, A
						// becomes 200 and a later pet B gains 200. If B comes first, B gains 100
						// and then A becomes 200.
						foreach (Pet pet in party.Pets)
						{
							pet.Dungeon.Attack += weakestPet.Dungeon.Attack * (powerUpByWeakest - 1);
							pet.Dungeon.Defense += weakestPet.Dungeon.Defense * powerUpByWeakest;
							pet.Dungeon.Speed += weakestPet.Dungeon.Speed * powerUpByWeakest;
							pet.Dungeon.MaxHP += weakestPet.Dungeon.MaxHP * powerUpByWeakest;
							// CurrentHP is set from the already raised MaxHP times the multiplier.
							// A pet with MaxHP 1000, whose weakest pet also has MaxHP 1000, ends
							// at MaxHP 3000 and CurrentHP 6000 with multiplier 2.
							pet.Dungeon.CurrentHP = pet.Dungeon.MaxHP * powerUpByWeakest;
							pet.Dungeon.Water += weakestPet.Dungeon.Water * powerUpByWeakest;
							pet.Dungeon.Fire += weakestPet.Dungeon.Fire * powerUpByWeakest;
							pet.Dungeon.Earth += weakestPet.Dungeon.Earth * powerUpByWeakest;
							pet.Dungeon.Wind += weakestPet.Dungeon.Wind * powerUpByWeakest;
							pet.Dungeon.Dark += weakestPet.Dungeon.Dark * powerUpByWeakest;
							pet.Dungeon.Light += weakestPet.Dungeon.Light * powerUpByWeakest;
						}
					}
					else if (runestoneCount == 14 && upgradeGram >= 44)
					{ // Goat King
						SpecialBoss = SpecialBosses.GoatKing;

						boss.Name = "Goat King";
						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Type = Dungeons.Monsters.GoatKing;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.MultiTargetMagic };
						boss.Stats.Ability = SpecialAbility.DefBreakImmune;
						boss.Stats.Experience = 20000;
						boss.Stats.Element = Elements.Dark;
						boss.Stats.MaxHP = 1E12;
						boss.Stats.CurrentHP = 1E12;
						boss.Stats.Attack = 50000000;
						boss.Stats.Defense = 0;
						boss.Stats.Speed = 100000;
						boss.Stats.Fire = 0;
						boss.Stats.Water = 0;
						boss.Stats.Wind = 0;
						boss.Stats.Earth = 0;
						boss.Stats.Dark = 30000;
						boss.Stats.Light = -100000;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						boss.Stats.Init();
						boss.Stats.TargetedValue = 1;

						monsters.Add(boss);

						// The weakest-pet selection and the buff below repeat the Demon King
						// branch line for line, including the ordering effects. Changes to one
						// copy are not reflected in the other.
						Pet weakestPet = party.Pets[0];

						foreach (Pet pet in party.Pets)
						{
							if (pet.Dungeon.Attack + pet.Dungeon.Defense + pet.Dungeon.Speed + pet.Dungeon.MaxHP / 10 < weakestPet.Dungeon.Attack + weakestPet.Dungeon.Defense + weakestPet.Dungeon.Speed + weakestPet.Dungeon.MaxHP / 10)
							{
								weakestPet = pet;
							}
						}

						double powerUpByWeakest = 2;

						if (weakestPet.TypeEnum == PetType.BunnyGirl)
						{
							powerUpByWeakest = 4;
						}

						foreach (Pet pet in party.Pets)
						{
							pet.Dungeon.Attack += weakestPet.Dungeon.Attack * (powerUpByWeakest - 1);
							pet.Dungeon.Defense += weakestPet.Dungeon.Defense * powerUpByWeakest;
							pet.Dungeon.Speed += weakestPet.Dungeon.Speed * powerUpByWeakest;
							pet.Dungeon.MaxHP += weakestPet.Dungeon.MaxHP * powerUpByWeakest;
							pet.Dungeon.CurrentHP = pet.Dungeon.MaxHP * powerUpByWeakest;
							pet.Dungeon.Water += weakestPet.Dungeon.Water * powerUpByWeakest;
							pet.Dungeon.Fire += weakestPet.Dungeon.Fire * powerUpByWeakest;
							pet.Dungeon.Earth += weakestPet.Dungeon.Earth * powerUpByWeakest;
							pet.Dungeon.Wind += weakestPet.Dungeon.Wind * powerUpByWeakest;
							pet.Dungeon.Dark += weakestPet.Dungeon.Dark * powerUpByWeakest;
							pet.Dungeon.Light += weakestPet.Dungeon.Light * powerUpByWeakest;
						}
					}
					else
					{
						// Fallback for runestone counts without a matching boss. SpecialBoss stays
						// None here, so normalBossesAdded keeps the check after the chain from
						// adding the normal bosses a second time.
						normalBossesAdded = true;
						// The regular bosses are generated from the dungeon's BossMonsters list at
						// the current depth and difficulty.
						foreach (var monster in CurrentDungeon.BossMonsters)
						{
							var bossInstance = DungeonMonster.GenerateMonster(monster.Element.Type, true, CurrentDungeon.Depth, GetDifficulty(CurrentDungeon.Depth));
							bossInstance.SetStatsDescription(1);

							monsters.Add(bossInstance);
						}
					}
				}
				else
				{
					// Evolved Balrog needs depth 3, difficulty 10 at depth 3, the Volcano and a
					// Balrog pet in the party.
					if (CurrentDungeon.Depth == 3 && CurrentDungeon.DifficultyD3 == 10 && this.Type == DungeonTypes.Volcano && party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Balrog) != null)
					{ // Evolved Balrog
						this.SpecialBoss = SpecialBosses.EvoBalrog;

						boss.Name = "Evolved Balrog";
						double powerUpEvoBalrog = 2.05;

						Pet foundWizard = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Wizard);
						Item foundOre = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.MagicOre);

						// Magic ore and shiny stone each multiply the power factor by 0.7. Each
						// reduces its item count by one, with only a null check before the
						// decrement.
						if (foundOre != null)
						{
							powerUpEvoBalrog *= 0.7;
							foundOre.Count--;
							// Only this line assigns SpecialBossInfo outright. Without magic ore,
							// the later += lines append to whatever SpecialBossInfo held before
							// this call.
							SpecialBossInfo = "Your magic ore weakened evolved Balrog!";
						}

						boss.Stats = new DungeonStats();
						boss.Stats.Name = Name;
						boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.MultiTargetMagic };

						if (shinyStone != null)
						{
							// With both items, the factor is 2.05 × 0.7 × 0.7 = 1.0045, so Attack
							// becomes about 5023 instead of 10250.
							powerUpEvoBalrog *= 0.7;
							// Adding OneTarget next to MultiTargetMagic gives the attack list a
							// single-target entry.
							boss.Stats.PossibleAttacks.Add(Attacks.OneTarget);
							shinyStone.Count--;
							SpecialBossInfo += "\nYour shiny stone weakened evolved Balrog and reduced its chance for multi target attacks!";
						}

						if (foundWizard != null)
						{
							SpecialBossInfo += "\nYour " + foundWizard.Name + " prevents evolved Balrog from healing!";
						}
						else
						{
							// Without a Wizard in the party, Heal is added to the attack list.
							boss.Stats.PossibleAttacks.Add(Attacks.Heal);
						}

						// The heading goes in front of the item and Wizard lines built above.
						SpecialBossInfo = "You encountered evolved Balrog!\n" + SpecialBossInfo;

						// HP is not scaled by the power factor. It is a fixed 200000 after the
						// first win, and until then comes from the EvoBalrogHP statistic.
						double bossHP = 200000;

						if (!App.State.Statistic.EvolvedBalrogDefeated)
						{
							bossHP = App.State.Statistic.EvoBalrogHP.Double;
						}

						boss.Stats.Experience = 12000;
						boss.Stats.Element = Elements.Fire;
						boss.Stats.MaxHP = bossHP;
						boss.Stats.CurrentHP = bossHP;
						boss.Stats.Attack = 5000 * powerUpEvoBalrog;
						boss.Stats.Defense = 5000 * powerUpEvoBalrog;
						boss.Stats.Speed = 3000 * powerUpEvoBalrog;
						boss.Stats.Fire = 5000 * powerUpEvoBalrog;
						boss.Stats.Water = 1000 * powerUpEvoBalrog;
						boss.Stats.Wind = 400 * powerUpEvoBalrog;
						boss.Stats.Earth = 1000 * powerUpEvoBalrog;
						boss.Stats.Class.Level = 100;
						boss.Stats.IsPet = false;
						var fireStone = Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicFireStone);
						boss.Stats.Loot.Add(new ElementWithChance<Item>(fireStone, 150));
						var desperatusSoul = Item.AllItems.FirstOrDefault(x => x.Type == Items.PhoenixFeather);
						boss.Stats.Loot.Add(new ElementWithChance<Item>(desperatusSoul, 100));
						var hornOfBalrog = Item.AllItems.FirstOrDefault(x => x.Type == Items.HornOfBalrog);
						boss.Stats.Loot.Add(new ElementWithChance<Item>(hornOfBalrog, 25));
						boss.Stats.Init();

						monsters.Add(boss);
					}
					else if (CurrentDungeon.Depth == 4 && this.Type == DungeonTypes.Forest && party.ItemsToUse.FirstOrDefault(x => x.Type == Items.ScrollKey) != null)
					{
						if (party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Basilisk) != null)
						{
							// The Creator needs a Basilisk, plus either difficulty 10 at depth 4
							// or both a BHC and a Nothing pet. When these fail, no monster is
							// added here and the check at the end adds the regular bosses.
							if (CurrentDungeon.DifficultyD4 == 10 || (party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.BHC) != null
								&& party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Nothing) != null))
							{
								// Creator
								this.SpecialBoss = SpecialBosses.Creator;

								boss.Name = "Creator";
								boss.Stats = new DungeonStats();
								boss.Stats.Name = Name;
								// Each assignment replaces the list, so only Slash remains after
								// the third line.
								boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.MultiTargetMagic };
								boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.Pierce };
								boss.Stats.PossibleAttacks = new List<Attacks>() { Attacks.Slash };
								boss.Type = Dungeons.Monsters.Creator;
								
								SpecialBossInfo = "You encountered evolved Creator!";

								int difficulty = GetDifficulty(CurrentDungeon.Depth);
								// Stats scale as 1.4^difficulty. At difficulty 10 that is about
								// 28.93, giving MaxHP about 72.3 million. Experience scales as
								// 1.1^10, about 2.594, giving about 51875.
								double powerUpEvoCreator = Math.Pow(1.4, difficulty);

								boss.Stats.Experience = 20000 * Math.Pow(1.1, difficulty);
								boss.Stats.Element = Elements.Earth;
								boss.Stats.MaxHP = 2500000 * powerUpEvoCreator;
								boss.Stats.CurrentHP = 2500000 * powerUpEvoCreator;
								boss.Stats.Attack = 55000 * powerUpEvoCreator;
								boss.Stats.Defense = 15000 * powerUpEvoCreator;
								boss.Stats.Speed = 12000 * powerUpEvoCreator;
								boss.Stats.Fire = 2500 * powerUpEvoCreator;
								boss.Stats.Water = 2500 * powerUpEvoCreator;
								boss.Stats.Wind = 2500 * powerUpEvoCreator;
								boss.Stats.Earth = 7500 * powerUpEvoCreator;
								boss.Stats.Class.Level = 100;
								boss.Stats.IsPet = false;
								var jungleStone = Item.AllItems.FirstOrDefault(x => x.Type == Items.JungleStone);
								boss.Stats.Loot.Add(new ElementWithChance<Item>(jungleStone, 100));
								boss.Stats.Init();

								monsters.Add(boss);

								// Corrupt Fairy Queen if necessary
								foreach (var monster in CurrentDungeon.BossMonsters)
								{
									// Each regular boss is generated, and only instances of type
									// CorruptFairyQueen are kept, so the Creator may fight
									// alongside one.
									var corruptFairyQueenMonster = DungeonMonster.GenerateMonster(monster.Element.Type, true, CurrentDungeon.Depth, GetDifficulty(CurrentDungeon.Depth));
									if (corruptFairyQueenMonster.Type == Dungeons.Monsters.CorruptFairyQueen)
									{
										corruptFairyQueenMonster.SetStatsDescription(1);
										monsters.Add(corruptFairyQueenMonster);
									}
								}
							}
						}
					}
				}
			}

			// The regular bosses are added when SpecialBoss is None, or when no branch added a
			// monster, such as a Chameleon flag under a simulated result. normalBossesAdded stops
			// the runestone fallback's bosses from being added twice.
			if (!normalBossesAdded && (SpecialBoss == SpecialBosses.None || monsters.Count == 0))
			{
				foreach (var monster in CurrentDungeon.BossMonsters)
				{
					var bossInstance = DungeonMonster.GenerateMonster(monster.Element.Type, true, CurrentDungeon.Depth, GetDifficulty(CurrentDungeon.Depth));
					bossInstance.SetStatsDescription(1);

					monsters.Add(bossInstance);
				}
			}

			// For multi-monster encounters this is the last one the variable pointed to. When only
			// generated bosses were added, it is the blank instance from the top.
			BossMonster = boss;

			// The image follows SpecialBoss even when the regular bosses were fought, so a flag
			// set under a simulated result still loads a special image.
			if (SpecialBoss == SpecialBosses.None)
			{
				Result.BossImage = null;
			}
			else if (SpecialBoss == SpecialBosses.Fool)
			{
				Result.BossImage = (Texture2D)Resources.Load("Gui/pets/fool", typeof(Texture2D));
			}
			else
			{
				// The path is the enum name. For example, SpecialBosses.EvoBalrog loads
				// "Gui/monster/EvoBalrog". Resources.Load returns null when no asset exists at
				// that path.
				Result.BossImage = (Texture2D)Resources.Load("Gui/monster/" + SpecialBoss.ToString(), typeof(Texture2D));
			}
		}
	}
}
