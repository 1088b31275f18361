/*
 * Holds the dungeon combat profile of a pet or monster: a small persistent part (element, level,
 * experience, class, equipment ids) packed into a tagged base64 string by Serialize and
 * Deserialize, and a large per-battle part. Init(state, pet) rebuilds HP, attack, defense, speed
 * and element values from level, growth, class, pet type and village multipliers, then InitEquip
 * resolves the equipment ids against the state's equipment list and applies their bonuses. During
 * fights ReceiveDamage, Heal and the Add methods change HP and per-room totals, while DefMulti,
 * NumberOfActions and GetElementalDamageMod feed the damage formulas. The experience methods share
 * one curve: 10*L^2 for a level below 10 and 10*L^2.25 from level 10 on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using Assets.Scripts.PetVillage;
using UnityEngine;

namespace Assets.Scripts.Dungeons {
	public class DungeonStats : Serializer {
		/// <summary>
		/// Of the fields above the marker below, only Element, Level, Experience, Class and the
		/// three EquipId fields go into the string Serialize builds; the others here are not part
		/// of it.
		/// </summary>
		public Elements Element;
		/// <summary>
		/// Init(state, pet) raises any Level below 1 to 1 before deriving stats from it.
		/// </summary>
		public CDouble Level = 0;
		public CDouble Experience = 0;
		public PetClass Class = new PetClass();
		public int EquipIdWeapon;
		public int EquipIdArmor;
		public int EquipIdAcc;
		public string Name = "";
		public Aliments StatusAttack;
		public List<Attacks> PossibleAttacks = new List<Attacks>();
		/// <summary>
		/// Overwritten by SetExpNeeded from Level, so the 10 here only holds until that first runs.
		/// </summary>
		public CDouble ExpToNextLevel = 10;
		public SpecialAbility Ability;
		public Monsters MonsterType;
		public PetType PetType = PetType.None;
		/// <summary>
		/// An empty PetEquip stands for no item in the slot; InitEquip swaps in the state entry
		/// whose EquipId equals EquipIdWeapon.
		/// </summary>
		public PetEquip Weapon = new PetEquip();
		public PetEquip Armor = new PetEquip();
		public PetEquip Accessory = new PetEquip();
		//not serialized ->
		public CDouble MaxHP = 0;
		public CDouble CurrentHP = 0;
		/// <summary>
		/// Absorbs damage ahead of CurrentHP in ReceiveDamage; Init() does not reset it.
		/// </summary>
		public CDouble HPShield = 0;
		public CDouble Attack = 0;
		public CDouble Defense = 0;
		public CDouble Speed = 0;
		public CDouble Fire = 0;
		public CDouble Water = 0;
		public CDouble Wind = 0;
		public CDouble Earth = 0;
		public CDouble Dark = 0;
		public CDouble Light = 0;
		public CDouble SpeedBonus = 0;
		public CDouble AttackBonus = 0;
		public CDouble HighestDamageOneTurn = 0;
		public CDouble BrokenDefense = 0; //Break Defense Ability Stat
		/// <summary>
		/// Percent values turned into a reduction factor by ElementsMulti, together with
		/// BrokenElementsExtra.
		/// </summary>
		public CDouble BrokenElements = 0; //Break Element Ability Stat
		public CDouble BrokenElementsExtra = 0; //Break Element Ability Stat
		public CDouble HealTokenValue = 0;
		public CDouble TotalDamageElementalChallenge = 0;
		public CDouble TotalDamageTakenElementalChallenge = 0;
		/// <summary>
		/// Every amount passed to Heal is scaled by this; Init() sets it back to 1.
		/// </summary>
		public CDouble HealMulti = 1;
		/// <summary>
		/// Holds one RoomDamage per room number, created on the first Add call for that room.
		/// </summary>
		public List<RoomDamage> Damages = new List<RoomDamage>();
		public CDouble DefBreakAttack = 0;
		public bool HasTokenHeal;
		public bool IsFiendish;
		public bool IsAngelic;
		public CDouble ExpPercent = 0;
		public CDouble TargetedValue = -1;
		/// <summary>
		/// Subtracted from Fire on both sides in GetElementalDamageMod when the attacker is Fire or
		/// Neutral.
		/// </summary>
		public CDouble OilBurn = 0;
		public string TacoBoostDesc = "";
		public CDouble TacoBoostValue = 0;
		public CDouble BoostedTacoValue = 0;
		public Elements BoostedTacoEle;

		public List<ElementWithChance<Item>> Loot = new List<ElementWithChance<Item>>();
		public CDouble DamageMulti = 1;
		public CDouble ExtraSpeedDamageMulti = 1;
		public CDouble BoostDuration = 0;
		public bool WasWaterRevivedThisTurn;
		public bool IsPet = false;
		public bool IsDefaultDummy = false;
		public bool TitansResonance = false;
		public bool NoDamageThisRoom = false;
		public Aliments Aliment = Aliments.None;
		public int AlimentDuration = 0;
		public CDouble Ini = 0;
		public int AttackBuffDuration = 0;
		public int DefenseBuffDuration = 0;
		public CDouble ExpGained = 0;
		public bool IsScared;
		public int TurnsUntilExplode = 0;
		public CDouble ScarePercent = 0;
		public CDouble SpeedDebuff = 0;
		public int AttackNumber = 1;
		public int AttacksShield;
		public int ActionCounter;
		public CDouble TotalExpUsed = 0; //not serialized
		public int IsInFlamesDuration;
		public bool IsBlinded;
		public int EnragedDuration = 0;
		public bool IsSummon = false;
		public int ExtraActionsNextTurn = 0;
		public int HydraPoisonStacks;
		public bool HasElementalBreak;
		public bool IsGuest = false;
		public int TransformationDuration;
		public bool Notrevivable = false;
		public bool DidUseExplosion;
		public Pet pet;
		/// <summary>
		/// Snapshot taken by Transform and read back by EndTransform, so EndTransform needs a
		/// Transform call before it.
		/// </summary>
		DungeonStats OldStats;
		public bool IsBurningElephant;
		public bool IsBlackTurtle;

		public DungeonStats() { }
		/// <summary>
		/// Rebuilds the persistent part from a string made by Serialize; the per-battle fields keep
		/// their defaults.
		/// </summary>
		public DungeonStats(string base64String) {
			Deserialize(base64String);
		}
// ------------------------------------------------------------------------
		public string Serialize() {
			// Writes seven keys, "a" to "g"; Experience is written rounded, and the class goes in
			// as its own serialized string.
			StringBuilder sb = new StringBuilder();
			sb.AppendValue("a", (int) this.Element);  
			sb.AppendValue("b", this.Level.ToString());
			sb.AppendValue("c", this.Experience.Rounded.ToString());
			sb.AppendValue("d", this.Class.Serialize());
			sb.AppendValue("e", this.EquipIdWeapon.ToString());
            sb.AppendValue("f", this.EquipIdArmor.ToString());
            sb.AppendValue("g", this.EquipIdAcc.ToString());
			
			// The "DungeonStats" tag must match the one Deserialize passes to
			// StringPartsFromBase64.
			return sb.ToString().ToBase64("DungeonStats");
		}

		public void Deserialize(string base64String) {
			if (string.IsNullOrEmpty(base64String)) {
				Log.Error("DungeonStats.FromString with empty value!");
			}
			var parts = base64String.StringPartsFromBase64("DungeonStats");
			this.Element = (Elements) parts.getIntFromParts("a");
			this.Level = parts.getCDoubleFromParts("b");
			this.Experience = parts.getCDoubleFromParts("c");
			this.Class = PetClass.Deserialize(parts.getStringFromParts("d"));
			this.EquipIdWeapon = parts.getIntFromParts("e");
			this.EquipIdArmor = parts.getIntFromParts("f");
            this.EquipIdAcc = parts.getIntFromParts("g");
            
            // ExpToNextLevel and TotalExpUsed are not stored, so they are rebuilt from the
            // restored Level and Experience.
            this.SetExpNeeded();
			SetTotalExpUsed();
		}

		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// Fixed rank per element: Earth 1, Wind 2, Fire 3, Water 4, Neutral 5; any other element,
		/// such as Dark or Light, gives 0.
		/// </summary>
		public int ElementOrder {
			get {
				switch (Element) {
					case Elements.Neutral: return 5;
					case Elements.Fire: return 3;
					case Elements.Water: return 4;
					case Elements.Earth: return 1;
					case Elements.Wind: return 2;
					default: return 0;
				}
			}
		}

		/// <summary>
		/// Each break percent cuts element values multiplicatively, clamped to 0.25..1. Example:
		/// BrokenElements 30 and BrokenElementsExtra 20 give 0.7 * 0.8 = 0.56; 50 and 60 give 0.2,
		/// raised to 0.25.
		/// </summary>
		public CDouble ElementsMulti => Check.MinMax((1 - BrokenElements * 0.01) * (1 - BrokenElementsExtra * 0.01), 0.25, 1);

		/// <summary>
		/// Adds healed hp for the given room.
		/// </summary>
		public void AddHealedHp(int room, int depth, CDouble heal) {
			// Finds the first entry for the room; Depth is only set when the entry is created, so
			// later calls with another depth leave it unchanged.
			RoomDamage dmg = Damages.FirstOrDefault(x => x.RoomNr == room);
			if (dmg == null) {
				RoomDamage newDmg = new RoomDamage();
				newDmg.DamageHealed = heal;
				newDmg.RoomNr = room;
				newDmg.Depth = depth;
				Damages.Add(newDmg);
			} else {
				dmg.DamageHealed += heal;
			}
		}

		/// <summary>
		/// Adds damage done for the given room. Do not use for DamageTaken!
		/// </summary>
		public void AddDamageDone(int room, int depth, CDouble damage) {
			// Same find-or-create pattern as AddHealedHp; a new entry starts with only Damage set.
			RoomDamage dmg = Damages.FirstOrDefault(x => x.RoomNr == room);
			if (dmg == null) {
				RoomDamage newDmg = new RoomDamage();
				newDmg.Damage = damage;
				newDmg.RoomNr = room;
				newDmg.Depth = depth;
				Damages.Add(newDmg);
			} else {
				dmg.Damage += damage;
			}
		}

		/// <summary>
		/// Adds damage taken for the given room. Do not use for DamageDone!
		/// </summary>
		public void AddDamageTaken(int room, int depth, CDouble damage) {
			RoomDamage dmg = Damages.FirstOrDefault(x => x.RoomNr == room);
			if (dmg == null) {
				RoomDamage newDmg = new RoomDamage();
				newDmg.DamageTaken = damage;
				newDmg.RoomNr = room;
				newDmg.Depth = depth;
				Damages.Add(newDmg);
			} else {
				dmg.DamageTaken += damage;
			}
		}

		/// <summary>
		/// Get Damage Taken in a specific room. If room = -1, returns damage taken in total
		/// </summary>
		public CDouble GetDamageTaken(int room = -1) {
			// With -1 it sums DamageTaken over all rooms; otherwise it returns the first entry for
			// that room, or 0 when the room has none.
			CDouble damage = 0;
			foreach (RoomDamage dmg in Damages) {
				if (room == -1) {
					damage += dmg.DamageTaken;
				} else {
					if (room == dmg.RoomNr) {
						return dmg.DamageTaken;
					}
				}
			}
			return damage;
		}

		/// <summary>
		/// Get Damage Done in a specific room. If room = -1, returns damage done in total
		/// </summary>
		public CDouble GetDamageDone(int room = -1) {
			// Same lookup as GetDamageTaken, reading Damage instead.
			CDouble damage = 0;
			foreach (RoomDamage dmg in Damages) {
				if (room == -1) {
					damage += dmg.Damage;
				} else {
					if (room == dmg.RoomNr) {
						return dmg.Damage;
					}
				}
			}
			return damage;
		}

		/// <summary>
		/// Get Hp healed in a specific room. If room = -1, returns Hp healed in total
		/// </summary>
		public CDouble GetHpHealed(int room = -1) {
			CDouble damage = 0;
			foreach (RoomDamage dmg in Damages) {
				if (room == -1) {
					damage += dmg.DamageHealed;
				} else {
					if (room == dmg.RoomNr) {
						return dmg.DamageHealed;
					}
				}
			}
			return damage;
		}

		/// <summary>
		/// Does the Pet have Enriching attached at this slot?
		/// </summary>
		public bool HasExpBoostEquip(EquipSlot slot) {
			// Any slot other than the three listed gives false.
			switch (slot) {
				case EquipSlot.Weapon:
					return Weapon.Special == Specials.BonusExp;
				case EquipSlot.Armor:
					return Armor.Special == Specials.BonusExp;
				case EquipSlot.Accessory:
					return Accessory.Special == Specials.BonusExp;
			}
			return false;
		}

		/// <summary>
		/// Looks only at the four base elements; comparisons are strict, so ties keep the earlier
		/// one in the order Fire, Water, Earth, Wind. Example: Fire 10, Water 10, Earth 5, Wind 5
		/// gives Earth.
		/// </summary>
		public Elements WeakestElement {
			get {
				CDouble minValue = Fire;
				Elements type = Elements.Fire;
				if (Water < minValue) {
					type = Elements.Water;
					minValue = Water;
				}
				if (Earth < minValue) {
					type = Elements.Earth;
					minValue = Earth;
				}
				if (Wind < minValue) {
					type = Elements.Wind;
				}
				return type;
			}
		}

		/// <summary>
		/// Apply damage - use CurrentHp for post-damage values
		/// </summary>
		public bool ReceiveDamage(int room, int depth, CDouble amount, double extraShieldDamage = 0) {
			// The shield takes the hit first and only the overflow reaches CurrentHP. Example:
			// HPShield 30 and amount 50 leave HPShield at -20 and CurrentHP losing 20.
			CDouble amountBeforeShield = amount;
			if (HPShield > 0) {
				HPShield -= amount;
				if (HPShield < 0) {
					amount = HPShield * -1;
				} else {
					amount = 0;
				}
				// Extra shield damage only applies when a shield existed, and it floors the shield
				// at 0; with no extra damage an overdrawn shield stays negative, which the
				// HPShield > 0 check then treats as no shield.
				if (extraShieldDamage > 0) {
					HPShield -= extraShieldDamage;
					if (HPShield < 0) {
						HPShield = 0;
					}
				}
			}

			CurrentHP -= amount;
			
			// Logs the full hit, including the part the shield absorbed.
			AddDamageTaken(room, depth, amountBeforeShield);
            
            // True only when HP falls below zero; landing on exactly 0 returns false.
            return CurrentHP < 0;
		}

		/// <summary>
		/// Check the maximum potential damage output
		/// </summary>
		public CDouble DamagePotential(Pet pet) {
			// Starts from Attack scaled by the pet's own element percent; Neutral, Dark and Light
			// use the highest of the four base elements instead of their own value.
			CDouble damage = Attack;
            CDouble highestElement = Water;
            if (Fire > highestElement) highestElement = Fire;
            if (Wind > highestElement) highestElement = Wind;
            if (Earth > highestElement) highestElement = Earth;
            switch (Element) {
                case Elements.Neutral:
                    damage *= 1 + highestElement / 100;
                    break;
				case Elements.Fire:
					damage *= 1 + Fire / 100;
					break;
				case Elements.Water:
					damage *= 1 + Water / 100;
					break;
				case Elements.Earth:
					damage *= 1 + Earth / 100;
					break;
				case Elements.Wind:
					damage *= 1 + Wind / 100;
					break;
                case Elements.Dark:
                    damage *= 1 + highestElement / 100;
                    break;
                case Elements.Light:
                    damage *= 1 + highestElement / 100;
                    break;
			}


			// Action count is taken from the current Speed before the class and type multipliers
			// below.
			CDouble actions = NumberOfActions();
			// Pet type and class multipliers stack multiplicatively, in this order, before speed
			// adds its flat share.
			if (pet.TypeEnum == PetType.Witch) {
				damage *= 1 + 0.005 * Class.Level;
			}
			if (pet.TypeEnum == PetType.Ape && pet.IsUpgraded) {
				damage *= 1 + 0.02 * Class.Level;
			}
			if (pet.TypeEnum == PetType.Mimic) {
				damage *= App.State.MimicDamageMulti;
			}
			if (Class.Type == PetClasses.Assassin) {
				damage *= DamageMultiPetClass(pet);
			}
			if (Class.Type == PetClasses.Blacksmith && pet.TypeEnum == PetType.Elemental) {
				damage *= DamageMultiPetClass(pet);
			}
			// Mages multiply both the attack part and their speed share by the number of targets
			// from TargetsMage; other classes add half of Speed times the dojo multiplier.
			// Example: Attack 100, Fire pet with Fire 50, Speed 250, multiplier 1: 150 + 125 =
			// 275, times 1.5 actions = 412.5.
			if (Class.Type == PetClasses.Mage) {
				damage *= TargetsMage(pet.TypeEnum);
				damage *= DamageMultiPetClass(pet);
				damage += (Speed * App.State.Village.Dojo.SpeedDamageMulti / 3) * TargetsMage(pet.TypeEnum);
			} else {
				damage += Speed * App.State.Village.Dojo.SpeedDamageMulti / 2;
			}
			if (pet.TypeEnum == PetType.Carno) {
				damage += ((Attack + Speed) / 3) * (1 + Class.Level / 50);
			}
			damage *= actions; // we don't count Speed because actions and speed bonus cancel each other out
			// Floors the result at the action count, so a pet with no attack still reports one
			// damage per action.
			if (damage < actions) {
				damage = actions;
			}
			return damage;
		}

		/// <summary>
		/// Check the maximum received damage - you'd receive much less likely.
		/// </summary>
		public CDouble Survivability(Pet pet, Elements element) {
			// Estimates effective HP against an element: MaxHP is divided by the defense factor,
			// then adjusted by the resistance below.
			CDouble defense = Defense;
			if (pet.TypeEnum == PetType.Gnome) {
				// The Gnome bonus grows with the pet's Earth value and caps at 20% once Earth
				// reaches 6000.
				defense *= 1 + Check.MinMax(pet.Dungeon.Earth / 30000, 0, 0.2);
			}
            // DefMulti is never below its tiny floor, so this division stays finite.
            CDouble health = MaxHP / DefMulti(defense);
			
			// The comparisons keep the lowest of the four base values, and that lowest value is
			// used for Neutral, Dark and Light incoming elements.
			CDouble highestElement = Water;
			if (Fire < highestElement) highestElement = Fire;
			if (Wind < highestElement) highestElement = Wind;
			if (Earth < highestElement) highestElement = Earth;
			CDouble resistN = 100;
			CDouble resist = highestElement;
			switch (element) {
				case Elements.Fire: resist = Fire; break;
				case Elements.Water:resist = Water; break;
				case Elements.Earth:resist = Earth; break;
				case Elements.Wind: resist = Wind; break;
			}
			// Negative resistance moves into the divisor. Examples with health H: resist 50 gives
			// H / 2 * 1.5 = 0.75H, resist 0 gives 0.5H, resist -50 gives H / 2.5 = 0.4H.
			if (resist < 0) {
				resistN += resist * -1;
				resist = 0;
			}
			CDouble resistDividor = 1 + resistN / 100;
			CDouble resistMulti = 1 + resist / 100;
			health = health / resistDividor * resistMulti;
			if (pet.TypeEnum == PetType.Ape && pet.IsUpgraded) {
				health *= 1 + 0.02 * Class.Level;
			}
			return health;
		}

		/// <summary>
		/// A negative argument forces one action and 0 means use Speed. Actions rise linearly from
		/// 1 to 2 over speed 0..500, from 2 to 3 over 500..1500, and stay at 3 above. Example: 250
		/// gives 1.5, 1000 gives 2.5.
		/// </summary>
		public CDouble NumberOfActions(double speed = 0) {
			if (speed < 0) {
				return 1;
			}
			if (speed == 0) {
				speed = Speed.Double;
			}
			if (speed <= 500) {
				return (CDouble) (1d + speed / 500);
			}
			if (speed > 1500) {
				return 3;
			}
			return (CDouble) (2 + (speed - 500) / 1000);
		}

		/// <summary>
		/// Snapshots the stats through NewCopy, then boosts HP, attack, defense and speed by 1% per
		/// class level.
		/// </summary>
		public void Transform() {
            DungeonStats statsTransform = NewCopy();
            OldStats = statsTransform;
            // Example: class level 40 gives floor(40 / 5) = 8 turns and a 1.4 multiplier.
            TransformationDuration = (Class.Level / (CDouble) 5).ToIntFloor();
            CDouble multi = 1 + Class.Level / 100;
			
			MaxHP = MaxHP * multi;
			CurrentHP = CurrentHP * multi;
			Attack = Attack * multi;
			Defense = Defense * multi;
            Speed = Speed * multi;
        }

		/// <summary>
		/// Matches only the five single-element bonus types; any other bonus type gives false.
		/// </summary>
		public bool IsRightElement(PetBonusType type) {
			if (type == PetBonusType.FirePet && Element == Elements.Fire) {
				return true;
			}
			if (type == PetBonusType.WaterPet && Element == Elements.Water) {
				return true;
			}
			if (type == PetBonusType.WindPet && Element == Elements.Wind) {
				return true;
			}
			if (type == PetBonusType.EarthPet && Element == Elements.Earth) {
				return true;
			}
			if (type == PetBonusType.NeutralPet && Element == Elements.Neutral) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Restores MaxHP, Attack, Defense and Speed from the snapshot; CurrentHP is not scaled
		/// back, only capped at the restored MaxHP.
		/// </summary>
		public void EndTransform() {
			TransformationDuration = 0;
			MaxHP = OldStats.MaxHP;
			if (CurrentHP > MaxHP) {
				CurrentHP = MaxHP;
			}
			Attack = OldStats.Attack;
			Defense = OldStats.Defense;
			Speed = OldStats.Speed;
		}

		/// <summary>
		/// Picks the highest of the four base elements, starting from Water; each later element
		/// that is strictly higher overwrites the type, value and text, so ties go to the earlier
		/// one in the order Water, Fire, Earth, Wind.
		/// </summary>
		public Elements SetTacoBoostDesc() {
			CDouble maxValue = Water;
			Elements type = Elements.Water;
			TacoBoostValue = Check.MinMax(Class.Level * 2, 0, 100);
			TacoBoostDesc = "the next attack against the buffed pet will heal it for "
									+ TacoBoostValue.GuiText + "% of its max hp."
									+ "\nIf the pet dies, it will be resurrected with "
									+ (TacoBoostValue / 8).GuiText + "% hp instead. A pet can only revive once per turn."
									+ "\nTarget priority: pet with lowest current hp.";
			// Example at class level 30: Water would give 60, Fire 30, Earth 15 and Wind 30, each
			// clamped to its own cap.
			if (Fire > maxValue) {
				maxValue = Fire;
				type = Elements.Fire;
				TacoBoostValue = Check.MinMax(Class.Level, 0, 50);
				TacoBoostDesc = "the next attack from the buffed pet will deal an additional " + TacoBoostValue.GuiText + "% damage."
					 + "\nIn non boss rooms this attack will also do " + (TacoBoostValue / 2).GuiText
					 + "% of the targets current health as damage."
					 + "\nTarget priority: pet with highest attack.";
			}

			if (Earth > maxValue) {
				maxValue = Earth;
				type = Elements.Earth;
				TacoBoostValue = Check.MinMax(Class.Level / 2, 0, 25);
				TacoBoostDesc = "the next attack against the buffed pet will do "
					 + TacoBoostValue.GuiText + "% less damage. Additionally it will reflect " + (TacoBoostValue * 2).GuiText
					 + " of the received damage."
					 + "\nTarget priority: pet with lowest defense.";
			}

			if (Wind > maxValue) {
				type = Elements.Wind;
				TacoBoostValue = Check.MinMax(Class.Level, 0, 50);
				TacoBoostDesc = "for the next turn, the buffed pet has " + TacoBoostValue.GuiText + "%"
					 + " chance to inflict " + TacoBoostValue.GuiText + "% more damage."
					 + "\nTarget priority: pet with highest speed.";
			}
			// Compares integer parts, so elements that differ only in fractions count as equal;
			// TacoBoostValue keeps whatever the comparisons above set.
			if (Wind.ToInt() == Water.ToInt() && Wind.ToInt() == Fire.ToInt() && Wind.ToInt() == Earth.ToInt()) {
				TacoBoostDesc = "it will randomly do one of its dungeon buffs." +
				                "\nMake sure one of its element has the highest value if you want to remove the randomness.";
					// Unity's integer Random.Range excludes the upper bound, giving 0..99 and four
					// buckets of 25.
					int rdy = UnityEngine.Random.Range(0, 100);
					if (rdy < 25) {
						type = Elements.Fire;
					} else if (rdy < 50) {
						type = Elements.Water;
					} else if (rdy < 75) {
						type = Elements.Wind;
					} else {
						type = Elements.Earth;
					}
			}
			return type;
		}

		/// <summary>
		/// Example: Attack 200, class level 10 and no level bonus give 5 + 200 * 10 * 0.1 = 205.
		/// </summary>
		public CDouble HealPower() {
			CDouble factor = 0.1 * (1 + Class.BonusPercentLevelIncrease);
			return 5 + Attack * (Class.Level * factor);
		}

		/// <summary>
		/// One percent base plus one percent per class level, scaled by the level bonus. Example:
		/// level 30 and bonus 0.5 give 0.46, capped to 0.3 for a Supporter or 0.25 for other
		/// classes.
		/// </summary>
		public CDouble HealPercent() {
			CDouble percent = 0.01 + Class.Level * 0.01 * (1 + Class.BonusPercentLevelIncrease);
			if (Class.Type == PetClasses.Supporter) {
				if (percent > 0.2 * (1 + Class.BonusPercentLevelIncrease)) {
					percent = 0.2 * (1 + Class.BonusPercentLevelIncrease);
				}
			} else {
				if (percent > 0.25) {
					percent = 0.25;
				}
			}
			return percent;
		}

		/// <summary>
		/// Defenders only: 10 plus the class level, capped at 35, then scaled and clamped to 0..50.
		/// Example: level 30 and bonus 0.5 give 35 * 1.5 = 52.5, clamped to 50.
		/// </summary>
		public CDouble DamageSurge() {
			if (Class.Type != PetClasses.Defender) {
				return 0;
			}
			CDouble number = 10 + Class.Level;
			if (number > 35) {
				number = 35;
			}
			return Check.MinMax(number * (1 + Class.BonusPercentLevelIncrease), 0, 50);
		}

		/// <summary>
		/// Equals 200 / (defense + 200): defense 200 gives 0.5 and defense 600 gives 0.25; negative
		/// defense counts as 0.
		/// </summary>
		public CDouble DefMulti(CDouble modifiedDefense) {
			if (modifiedDefense < 0) {
				modifiedDefense = 0;
			}
			// The tiny lower bound keeps callers that divide by this away from zero.
			return Check.MinMax(1 - modifiedDefense / (modifiedDefense + 200), 0.00000000001, 1);
		}

		public CDouble MissingHP => 1 - (CurrentHP / MaxHP);

		/// <summary>
		/// Builds the copy by running Serialize through the string constructor, then copies the
		/// listed runtime fields over it.
		/// </summary>
		internal DungeonStats NewCopy() {
			// PossibleAttacks is assigned by reference, so the copy shares the same list; Loot
			// alone gets a new list.
			DungeonStats statsC = new DungeonStats(Serialize()) {Name = Name, StatusAttack = StatusAttack, PossibleAttacks = PossibleAttacks, ExpToNextLevel = ExpToNextLevel, Ability = Ability, Element = Element, Weapon = Weapon, Armor = Armor, Accessory = Accessory, MaxHP = MaxHP, Attack = Attack, Defense = Defense, Speed = Speed, Fire = Fire, Water = Water, Wind = Wind, Earth = Earth, Loot = new List<ElementWithChance<Item>>()};
			foreach (var loot in Loot) {
				statsC.Loot.Add(new ElementWithChance<Item>(new Item(loot.Element.Type), loot.Chance));
			}
			statsC.IsPet = IsPet;
			// Resets the copy's battle state, including CurrentHP set to the copied MaxHP.
			statsC.Init();
			return statsC;
		}

		/// <summary>
		/// Reset energy
		/// </summary>
		public void Init() {
			BrokenDefense = 0;
			BrokenElements = 0;
			BrokenElementsExtra = 0;
			AttacksShield = 0;
			AttackNumber = 1;
			CurrentHP = MaxHP;
			DamageMulti = 1;
			ExtraSpeedDamageMulti = 1;
			BoostDuration = 0;
			NoDamageThisRoom = false;
			Aliment = Aliments.None;
			AlimentDuration = 0;
            AttackBuffDuration = 0;
			DefenseBuffDuration = 0;
			Ini = 0;
			ExpGained = 0;
			IsScared = false;
			TurnsUntilExplode = 0;
			HydraPoisonStacks = 0;
			TargetedValue = -1;
			ActionCounter = 0;
			SpeedBonus = 0;
			AttackBonus = 0;
			IsInFlamesDuration = 0;
			HealMulti = 1;
			IsBlinded = false;
			ExtraActionsNextTurn = 0;
		}

		/// <summary>
		/// Mage target count is 3 plus one per 20 class levels, using integer division; a Sylph
		/// adds one per 450 Wind, up to 7. Example: level 45 gives 5; a Sylph with Wind 1000 gets
		/// 7.
		/// </summary>
		public int TargetsMage(PetType type) {
			if (Class.Type != PetClasses.Mage) {
				return 1;
			}
			if (type == PetType.Sylph) {
				return 3 + Class.Level.ToIntFloor() / 20 + Check.MinMax(Wind.ToInt() / 450, 0, 7);
			}
			return 3 + Class.Level.ToIntFloor() / 20;
		}

		/// <summary>
		/// An active attack buff multiplies by 1.5. Assassins get 1 + 0.05 per level and Mages 0.35
		/// + 0.01 per level, both scaled by the level bonus; Elemental Blacksmiths get 1 + 0.15 per
		/// level without that bonus. Example: a Mage at level 25 with no buff or bonus gets 0.6.
		/// </summary>
		public CDouble DamageMultiPetClass(Pet pet) {
			double atkBuff = 1;
			if (AttackBuffDuration > 0) {
				atkBuff = 1.5d;
			}
			if (Class.Type == PetClasses.Assassin) {
                return (1 + Class.Level * 0.05) * atkBuff * (1 + Class.BonusPercentLevelIncrease);
			}
			
			if (Class.Type == PetClasses.Mage) {
				return (0.35 + Class.Level * 0.01) * atkBuff * (1 + Class.BonusPercentLevelIncrease);
			}

			if (Class.Type == PetClasses.Blacksmith && pet.TypeEnum == PetType.Elemental) {
				return (1 + Class.Level * 0.15) * atkBuff;
			}

			return atkBuff;
		}

		/// <summary>
		/// Writes to pet.Dungeon rather than this instance. With replaceIfExist false, only an
		/// empty slot is filled; a replaced slot's old id is released through ResetEquipId first.
		/// </summary>
		public void SetEquip(GameState state, Pet pet, PetEquip equip, bool replaceIfExist = true, bool init = true, int counter = 1) {
			int setId = state.Ext.SetEquipId(equip);
			// Retries past the tenth get an id offset by 10000 plus the counter.
			if (counter > 10) {
				setId += 10000 + counter;
			}
			// Equipment whose Slot is none of the three cases is not assigned, but the checks
			// below still run.
			switch (equip.Slot) {
				case EquipSlot.Weapon:
					if (replaceIfExist || pet.Dungeon.EquipIdWeapon == 0) {
						if (pet.Dungeon.EquipIdWeapon != 0) {
							state.Ext.ResetEquipId(pet.Dungeon.EquipIdWeapon);
						}
						pet.Dungeon.EquipIdWeapon = setId;
						pet.Dungeon.Weapon = equip;
						equip.PetEquipped = pet;
					}
					break;
				case EquipSlot.Armor:
					if (replaceIfExist || pet.Dungeon.EquipIdArmor == 0) {
						if (pet.Dungeon.EquipIdArmor != 0) {
							state.Ext.ResetEquipId(pet.Dungeon.EquipIdArmor);
						}
						pet.Dungeon.EquipIdArmor = setId;
						pet.Dungeon.Armor = equip;
						equip.PetEquipped = pet;
					}
					break;
				case EquipSlot.Accessory:
					if (replaceIfExist || pet.Dungeon.EquipIdAcc == 0) {
						if (pet.Dungeon.EquipIdAcc != 0) {
							state.Ext.ResetEquipId(pet.Dungeon.EquipIdAcc);
						}
						pet.Dungeon.EquipIdAcc = setId;
						pet.Dungeon.Accessory = equip;
						equip.PetEquipped = pet;
					}
					break;
			}

			// On a duplicate id it calls itself with a higher counter, up to counter 14; each
			// duplicate path returns early, so only the call that finds no duplicate reaches the
			// init step.
			if (state.Ext.CheckDuplicateEquipIds()) {
				counter++;
				if (counter < 15) {
					SetEquip(state, pet, equip, replaceIfExist, init, counter);
				}
				return;
			}

			// Recomputes the pet's stats with the new item, then the state's equipment bonus.
			if (init) {
				pet.Dungeon.Init(state, pet);
				state.Ext.SetEquipBonus(state);
			}
		}

		/// <summary>
		/// Returns false for an item with EquipId 0; otherwise it clears the first slot whose item
		/// has the same EquipId, checking weapon, armor and accessory in that order, and recomputes
		/// stats.
		/// </summary>
		public bool Unequip(GameState state, PetEquip equip, Pet pet) {
			if (equip.EquipId == 0) {
				return false;
			}
			if (pet.Dungeon.Weapon.EquipId == equip.EquipId) {
				pet.Dungeon.EquipIdWeapon = 0;
				pet.Dungeon.Weapon.EquipId = 0;
				pet.Dungeon.Weapon.PetEquipped = null;
				pet.Dungeon.Weapon = new PetEquip();
				equip.EquipId = 0;
				pet.Dungeon.Init(state, pet);
				return true;
			}

			if (pet.Dungeon.Armor.EquipId == equip.EquipId) {
				pet.Dungeon.EquipIdArmor = 0;
				pet.Dungeon.Armor.EquipId = 0;
				pet.Dungeon.Armor.PetEquipped = null;
				pet.Dungeon.Armor = new PetEquip();
				equip.EquipId = 0;
				pet.Dungeon.Init(state, pet);
				return true;
			}

			if (pet.Dungeon.Accessory.EquipId == equip.EquipId) {
				pet.Dungeon.EquipIdAcc = 0;
				pet.Dungeon.Accessory.EquipId = 0;
				pet.Dungeon.Accessory.PetEquipped = null;
				pet.Dungeon.Accessory = new PetEquip();
				equip.EquipId = 0;
				pet.Dungeon.Init(state, pet);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Works on this instance's slots, and only recomputes stats when at least one slot was
		/// occupied.
		/// </summary>
		public void UnequipAll(GameState state, Pet pet) {
			bool didChange = false;
			if (EquipIdWeapon != 0) {
				EquipIdWeapon = 0;
				Weapon.EquipId = 0;
				Weapon.PetEquipped = null;
				Weapon = new PetEquip();
				didChange = true;
			}

			if (EquipIdArmor != 0) {
				EquipIdArmor = 0;
				Armor.EquipId = 0;
				Armor.PetEquipped = null;
				Armor = new PetEquip();
				didChange = true;
			}

			if (EquipIdAcc != 0) {
				EquipIdAcc = 0;
				Accessory.EquipId = 0;
				Accessory.PetEquipped = null;
				Accessory = new PetEquip();
				didChange = true;
			}
			if (didChange) {
				Init(state, pet);
			}
		}

		/// <summary>
		/// Returns the HP actually gained after HealMulti and the MaxHP cap. Example: MaxHP 100,
		/// CurrentHP 90, amount 20 and HealMulti 1.5 give 30, capped, so it returns 10.
		/// </summary>
		public CDouble Heal(CDouble amount) {
			amount *= HealMulti;
			CDouble before = CurrentHP;
			CurrentHP += amount;
			if (CurrentHP > MaxHP) {
				CurrentHP = MaxHP;
			}
			return CurrentHP - before;
		}

		/// <summary>
		/// Neutral sums the four base elements; Dark, Light and any other element give 0.
		/// </summary>
		public CDouble GetElementalAttackValue() {
			switch (Element) {
				case Elements.Neutral:
					return Fire + Water + Earth + Wind;
				case Elements.Fire:
					return Fire;
				case Elements.Water:
					return Water;
				case Elements.Earth:
					return Earth;
				case Elements.Wind:
					return Wind;
				default: return 0;
			}
		}

		/// <summary>
		/// Called on the target with the attacker passed in; returns the attacker's element
		/// multiplier divided by the target's resistance multiplier.
		/// </summary>
		public CDouble GetElementalDamageMod(DungeonStats attacker, bool isBurn, CDouble waterMulti) {
			CDouble targetsResistance = 0;
			CDouble myAttacking = 0;
			// Burn damage always pits the attacker's Fire against the target's Fire, whatever the
			// attacker's element.
			if (isBurn) {
				myAttacking = attacker.Fire;
				targetsResistance = Fire;
			} else {
				switch (attacker.Element) {
					case Elements.Fire:
						myAttacking = attacker.Fire - attacker.OilBurn;
						targetsResistance = Fire - OilBurn;
						break;
					case Elements.Water:
						myAttacking = attacker.Water;
						// waterMulti scales only positive Water resistance, so a negative value
						// keeps its full size.
						if (Water > 0) {
							targetsResistance = Water * waterMulti;
						} else {
							targetsResistance = Water;
						}
						break;
					case Elements.Earth:
						myAttacking = attacker.Earth;
						targetsResistance = Earth;
						break;
					case Elements.Wind:
						myAttacking = attacker.Wind;
						targetsResistance = Wind;
						break;
					case Elements.Dark: 
						myAttacking = attacker.Dark;
						targetsResistance = Dark;
						break;
					case Elements.Light:
						myAttacking = attacker.Light;
						targetsResistance = Light;
						break;
					// Neutral attackers pick the base element with the largest
					// attacker-minus-target gap; strict comparisons let ties keep the earlier one
					// in the order Fire, Water, Wind, Earth. Fire's gap ignores OilBurn, but the
					// chosen Fire values subtract it.
					case Elements.Neutral:
						CDouble highestDiff = attacker.Fire - Fire;
						targetsResistance = Fire - OilBurn;
						myAttacking = attacker.Fire - attacker.OilBurn;
						if (attacker.Water - Water > highestDiff) {
							targetsResistance = Water;
							myAttacking = attacker.Water;
							highestDiff = attacker.Water - Water;
						}
						if (attacker.Wind - Wind > highestDiff) {
							targetsResistance = Wind;
							myAttacking = attacker.Wind;
							highestDiff = attacker.Wind - Wind;
						}
						if (attacker.Earth - Earth > highestDiff) {
							targetsResistance = Earth;
							myAttacking = attacker.Earth;
						}
						break;
				}
			}

			// Break multipliers only shrink positive values, so they never make a negative
			// resistance deeper.
			if (targetsResistance > 0) {
				targetsResistance *= ElementsMulti;
			}
			if (myAttacking > 0) {
				myAttacking *= attacker.ElementsMulti;
			}

			// Negative resistance is added to the attack instead. Example: attacker Fire 100
			// against target Fire -50 gives 2.5; against target Fire 50 it gives 2 / 1.5, about
			// 1.33.
			if (targetsResistance < 0) {
				myAttacking += targetsResistance * -1;
				targetsResistance = 0;
			}

			CDouble myAttackingMulti = 1 + myAttacking / 100;
			CDouble targetsResistMulti = 1 + targetsResistance / 100;
			
			return myAttackingMulti / targetsResistMulti;
		}

		/// <summary>
		/// Chance compares the inflictor's total base elements with the target's; a target total of
		/// 0 counts as 1.
		/// </summary>
		public bool InflictStatus(DungeonStats inflictor) {
			CDouble myAttacking = (inflictor.Fire + inflictor.Water + inflictor.Earth + inflictor.Wind) * inflictor.ElementsMulti;
			CDouble targetsResistance = Fire + Water + Earth + Wind;
			if (targetsResistance == 0) {
				targetsResistance = 1;
			}
			targetsResistance *= ElementsMulti;
			// Example: inflictor total 200 and target total 100 with no breaks give 100 - 30 = 70,
			// so rolls 0..70 succeed, 71 of 100.
			CDouble chance = ((myAttacking / 2) / targetsResistance * 100) - 30;
			return UnityEngine.Random.Range(0, 100) <= chance;
		}

		/// <summary>
		/// Example: Level 5 needs 250; Level 16 needs 16^2.25 * 10 = 5120.
		/// </summary>
		public void SetExpNeeded() {
			if (Level == 0) ExpToNextLevel = 10;
			if (Level < 10) {
				ExpToNextLevel = (CDouble) (Math.Pow(Level.Double, 2) * 10);
			} else {
				ExpToNextLevel = (CDouble) (Math.Pow(Level.Double, 2.25) * 10);
			}
			ExpToNextLevel.Round();
		}

		/// <summary>
		/// Sums the cost of every level from 1 to Level - 1, then adds the current Experience.
		/// Example: Level 3 with 5 exp gives 10 + 40 + 5 = 55.
		/// </summary>
		public void SetTotalExpUsed() {
			if (Level < 1) {
				TotalExpUsed = Experience;
				return;
			}
			CDouble newTotalExpUsed = 0;
			for (int i = 1; i < Level; i++) {
				if (i < 10) {
					newTotalExpUsed += (CDouble) (Math.Pow(i, 2) * 10);
				} else {
					newTotalExpUsed += (CDouble) (Math.Pow(i, 2.25) * 10);
				}
			}
			TotalExpUsed = newTotalExpUsed + Experience;
		}

		/// <summary>
		/// Sums costs from the current level up to level - 1, starting from 1, and subtracts
		/// current Experience. Example: Level 3, Experience 20, target 5 gives 1 + 90 + 160 - 20 =
		/// 231; a target at or below Level gives 1 - Experience.
		/// </summary>
		public CDouble ExpNeededToLevelX(CDouble level) {
			CDouble newTotalExpUsed = 1;
			for (int i = Level.ToInt(); i < level; i++) {
				if (i < 10) {
					newTotalExpUsed += (CDouble) (Math.Pow(i, 2) * 10);
				} else {
					newTotalExpUsed += (CDouble) (Math.Pow(i, 2.25) * 10);
				}
			}
			return newTotalExpUsed - Experience;
		}

		/// <summary>
		/// A GrayChild keeps nothing: 60% of the amount goes to the first Gray pet in the state,
		/// and SetGray runs when that pet levels.
		/// </summary>
		public string AddExpGained(GameState state, Pet pet, CDouble experience) {
			if (pet.Status == SpecialStatus.GrayChild) {
				Pet mom = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Gray);
				CDouble momExp = mom.Dungeon.Level;
				experience *= 0.6;
				mom.Dungeon.AddExpGained(state, mom, experience);
				pet.Dungeon.ExpGained = 0;
				if (mom.Dungeon.Level > momExp) {
					state.SetGray();
				}
				return pet.Name + " gave " + experience.GuiText + " exp to her mother.\n";
			}


			
			string text = "";
			
			// Example: Level 5 with 200 exp gaining 100 reaches 300, pays 250 for level 6 and
			// keeps 50 toward the next 360.
			Experience += experience;
			ExpGained = 0;
			CDouble levelsEarned = 0;
			SetExpNeeded();
			Experience.Round();
			// Several levels can be gained in one call; each pass recomputes the cost for the new
			// level.
			while (Experience >= ExpToNextLevel) {
				Experience -= ExpToNextLevel;
				Level++;
				levelsEarned++;
				SetExpNeeded();
			}

			// Stats are only rebuilt when at least one level was gained.
			if (levelsEarned > 0) {
				Init(state, pet);
				text = pet.Name + " is now level " + Level.GuiText + "!\n";
			}
			SetTotalExpUsed();

			if (pet.TypeEnum == PetType.Gray) {
				state.SetGray();
			}
			return text;
		}

		/// <summary>
		/// Simulates the gain on a scratch instance holding only Level and Experience; AddExpGained
		/// still runs Init(state, pet) on it after a level-up and state.SetGray for a Gray pet.
		/// </summary>
		public CDouble GetNewLevel(GameState state, Pet pet, CDouble experience) {
			if (pet.Status == SpecialStatus.GrayChild) {
				return Level;
			}
			// A GrayChild reports its current level, since its experience goes elsewhere.
			DungeonStats newDungeon = new DungeonStats();
			newDungeon.Level = Level;
			newDungeon.Experience = Experience;
			newDungeon.AddExpGained(state, pet, experience);
			return newDungeon.Level;
		}

		/// <summary>
		/// Order matters: class and pet-type multipliers, then base stats, element values,
		/// equipment, dojo element multipliers and finally party-only strategy room boosts.
		/// </summary>
		public void Init(GameState state, Pet pet) {
			if (Level < 1) {
				Level = 1;
			}

			CDouble totalPetGrowth = pet.GetTotalGrowth(state);
			// Example: total growth 200000 gives (100 + 100) / 100 = 2; an Owl always uses 10.
			CDouble totalPetGrowthAdj = (100 + totalPetGrowth / 2000) / 100;
			if (pet.TypeEnum == PetType.Owl) {
				totalPetGrowthAdj = 10;
			}
			
			CDouble hpMulti = 1;
			CDouble attackMulti = 1;
			CDouble defenseMulti = 1;
			CDouble speedMulti = 1;


			IsPet = true;
			// Defense break comes from the weapon special unless the pet is a Mage; only DefBreak2
			// also grants the elemental break.
			if (Weapon != null) {
				if (Weapon.Special == Specials.DefBreak || Weapon.Special == Specials.DefBreak2) {
					//if not mage!
					if (pet.Dungeon.Class.Type != PetClasses.Mage) {
						DefBreakAttack = Weapon.SpecialEffectBoost;
						if (Weapon.Special == Specials.DefBreak2) {
							HasElementalBreak = true;
						}
					} else {
						DefBreakAttack = 0;
						HasElementalBreak = false;
					}
				} else {
					DefBreakAttack = 0;
					HasElementalBreak = false;
				}
			} else {
				DefBreakAttack = 0;
				HasElementalBreak = false;
			}

			// A Spoon always uses 0.125, whatever the weapon gives.
			if (pet.TypeEnum == PetType.Spoon) {
				DefBreakAttack = 0.125;
			}

			if (pet.TypeEnum == PetType.AzureDragon && pet.Dungeon.Class.Type == PetClasses.Supporter && pet.IsUpgraded) {
				HasTokenHeal = true;
			}
			// Rebuilt on every Init: OneTarget for all, plus Defend for Defenders and Heal for
			// Supporters; Mage and, further down, Ghost replace the whole list.
			PossibleAttacks = new List<Attacks>();
			PossibleAttacks.Add(Attacks.OneTarget);
			switch (Class.Type) {
				case PetClasses.Blacksmith:
					hpMulti = 1.2d;
					attackMulti = 1.1d;
					defenseMulti = 1.2d;
					speedMulti = 0.4d;
					break;
				case PetClasses.Alchemist:
					hpMulti = 0.8d;
					attackMulti = 1d;
					defenseMulti = 0.8d;
					speedMulti = 1.1d;
					break;

				case PetClasses.Defender:
					hpMulti = 1.2d;
					if (Class.Level > 25) {
						// Example: a Defender at class level 45 gets 1.2 + 20 / 100 = 1.4.
						hpMulti = 1.2d + (Class.Level - 25) / 100;
					}
					attackMulti = 0.4d;
					defenseMulti = 1.5d;
					speedMulti = 0.4d;
					PossibleAttacks.Add(Attacks.Defend);
					break;

				case PetClasses.Supporter:
					hpMulti = 0.8d;
					attackMulti = 0.7d;
					defenseMulti = 1d;
					speedMulti = 1.3d;
					PossibleAttacks.Add(Attacks.Heal);
					break;

				case PetClasses.Rogue:
					hpMulti = 0.8d;
					attackMulti = 1.2d;
					defenseMulti = 0.6d;
					speedMulti = 1.6d;
					break;

				case PetClasses.Assassin:
					hpMulti = 0.7d;
					attackMulti = 1.3d;
					defenseMulti =0.7d;
					speedMulti = 1.4d;
					break;

				case PetClasses.Mage:
					hpMulti = 0.4d;
					attackMulti = 1.5d;
					defenseMulti = 0.4d;
					speedMulti = 1.2d;
					PossibleAttacks = new List<Attacks>();
					PossibleAttacks.Add(Attacks.MultiTargetMagic);
					break;
			}

			// Zero multipliers give Gray pets no base stats; the later strategy room boosts are
			// scaled by these zeros too.
			if (pet.TypeEnum == PetType.Gray) {
				hpMulti = 0;
				attackMulti = 0;
				defenseMulti = 0;
				speedMulti = 0;
			}

			if (pet.TypeEnum == PetType.Leviathan) {
				hpMulti *= 3;
				attackMulti *= 0.5;
				defenseMulti *= 0.5;
				speedMulti *= 0.5;
			}

			// Runs after the class switch, so a Ghost only has Scare even as a Mage, Defender or
			// Supporter.
			if (pet.TypeEnum == PetType.Ghost) {
				PossibleAttacks = new List<Attacks>();
				PossibleAttacks.Add(Attacks.Scare);
			}

			if (pet.TypeEnum == PetType.Fool) {
				if (pet.Dungeon.Class.Type != PetClasses.Mage) {
					StatusAttack = Aliments.Confuse;
				}
			}

			if (pet.TypeEnum == PetType.Hourglass) {
				hpMulti *= 0.9;
				attackMulti *= 0.9;
				defenseMulti *= 0.9;
				speedMulti *= 1.3;
			}

			if (pet.TypeEnum == PetType.Sniper) {
				hpMulti *= 0.9;
				attackMulti *= 1.3;
				defenseMulti *= 0.9;
				speedMulti *= 0.9;
			}

			if (pet.TypeEnum == PetType.Strategist) {
				hpMulti *= 1.3;
				attackMulti *= 0.7;
			}

			if (pet.TypeEnum == PetType.Hamster) {
				defenseMulti *= 1.3;
				hpMulti *= 0.9;
				attackMulti *= 0.9;
				speedMulti *= 0.9;
			}

			// With no horn, balrogMulti is a flat 1.1, and hpMulti is then multiplied by it.
			CDouble balrogMulti = 1;
			// With horns the multiplier is 1.1 + count / 1000 up to 900 horns, e.g. 500 gives 1.6;
			// above 900 it switches to 2 + (count - 900)^0.8 / 1000, e.g. 1900 gives about 2.25.
			if (pet.TypeEnum == PetType.Balrog) {
				Item itemBalrog = state.Ext.PetItems.FirstOrDefault(x => x.Type == Items.HornOfBalrog);
				if (itemBalrog != null && itemBalrog.Count > 0) {
					if (itemBalrog.Count > 900) {
						balrogMulti = 2 + ((CDouble) Math.Pow(itemBalrog.Count.Double - 900, 0.8) / 1000);
					} else {
						balrogMulti = 1.1 + (CDouble) (itemBalrog.Count / 1000);
					}
				} else {
					balrogMulti = 1.1;
				}
				
			}
			hpMulti *= balrogMulti;


			CDouble tainu = 1;
			CDouble zahhak = 1;
			CDouble sakura = 1;
			// Owls ignore the dojo attack, health and speed multipliers.
			if (pet.TypeEnum != PetType.Owl) {
				tainu = state.Village.Dojo.AttackMulti;
				zahhak = state.Village.Dojo.HealthMulti;
				sakura = state.Village.Dojo.SpeedMulti;
			}
			// Example: Level 10 with all multipliers at 1 gives MaxHP 250 and 25 for Attack,
			// Defense and Speed.
			MaxHP = (10 + 24 * Level) * totalPetGrowthAdj * zahhak * hpMulti;
			Attack = (1 + 2.4 * Level) * totalPetGrowthAdj * tainu * attackMulti;
			Defense = (1 + 2.4 * Level) * totalPetGrowthAdj * defenseMulti;
			Speed = (1 + 2.4 * Level) * totalPetGrowthAdj * sakura * speedMulti;
			Fire = 0;
			Water = 0;
			Earth = 0;
			Wind = 0;
			Dark = 0;
			Light = 0;
			// Single-element pets get +50 + 3 per level in their own element and -50 in the
			// element they are weak to. Neutral pets get 0.75 per level in all four. Dark and
			// Light start from 0 here.
			switch (Element) {
				case Elements.Neutral:
					Fire = Level * 0.75;
					Water = Level * 0.75;
					Earth = Level * 0.75;
					Wind = Level * 0.75;
					break;
				case Elements.Fire:
					Fire = 50 + Level * 3;
					Water = -50;
					break;
				case Elements.Water:
					Water = 50 + Level * 3;
					Earth = -50;
					break;
				case Elements.Earth:
					Earth = 50 + Level * 3;
					Wind = -50;
					break;
				case Elements.Wind:
					Wind = 50 + Level * 3;
					Fire = -50;
					break;
			}

			// The BHC bonus is added equally to all four base elements after the element defaults.
			if (pet.TypeEnum == PetType.BHC) {
				CDouble dmgBoosterScore = (CDouble) (Math.Sqrt(Math.Pow(state.UBV4Battle.Points.Double, 1.01)) + 25) * 2;
				if (pet.IsEvolved) {
					dmgBoosterScore += state.Statistic.BHChanEvoBoost() * 2;
				}
				Fire += dmgBoosterScore;
				Water += dmgBoosterScore;
				Earth += dmgBoosterScore;
				Wind += dmgBoosterScore;
			}

			if (pet.TypeEnum == PetType.Undine && pet.Status == SpecialStatus.FailedUndine) {
				MaxHP -= 28.5;
				Attack -= 3;
				Defense -= 3;
				Speed -= 3;
				Water = 1 + Level * 2;
				Earth = -300;
				Wind = -300;
				Fire = -300;
			}

			if (pet.TypeEnum == PetType.Leviathan) {
				Water += 2000;
			}

			// Runs after the element defaults and before the dojo element multipliers, so
			// equipment elements are scaled by those too.
			InitEquip(state, pet);
			
			// Dark and Light are not scaled by the dojo.
			Fire *= state.Village.Dojo.FireMulti;
			Water *= state.Village.Dojo.WaterMulti;
			Earth *= state.Village.Dojo.EarthMulti;
			Wind *= state.Village.Dojo.WindMulti;

			if (pet.TypeEnum == PetType.Fool && state.FoolsDefenseMulti > 1 && pet.IsEvolved) {
				Defense *= state.FoolsDefenseMulti;
			}

			// Within this block hpMulti only scales the strategy room HP boost. Example: a
			// Defender at class level 45 has hpMulti 1.4 and adjustment 1.4, so the boost is
			// scaled by 1.2; a Balrog's horn factor is removed again.
			if (pet.DungeonPartySlot > 0) { //only on PlayerPets!
				CDouble defenseMultiAdj = 1;
				if (pet.Dungeon.Class.Level > 25) {
					defenseMultiAdj = 1.2 + (pet.Dungeon.Class.Level - 25) * 0.01;
				}
				// defenseMultiAdj follows the class level whatever the class, but only Defenders
				// use it here.
				if (pet.Dungeon.Class.Type == PetClasses.Defender) {
					hpMulti *= 1.2 / defenseMultiAdj;
				}
				if (pet.TypeEnum == PetType.Balrog) {
					hpMulti /= balrogMulti;
				}

				if (pet.TypeEnum == PetType.Vampire && pet.Dungeon.Class.Type == PetClasses.Alchemist) {
					MaxHP *= 2;
					Attack *=2;
					Defense *= 2;
					Speed *= 2;
				}

				// The Vampire Alchemist doubling above happens first, so these flat boosts are not
				// doubled.
				MaxHP += state.Village.StrategyRoom.HealthBoost * hpMulti;
				Attack += state.Village.StrategyRoom.AttackBoost * attackMulti;
				Defense += state.Village.StrategyRoom.DefenseBoost * defenseMulti;
				Speed += state.Village.StrategyRoom.SpeedBoost * speedMulti;
				Fire *= state.Village.StrategyRoom.FireMulti;
				Water *= state.Village.StrategyRoom.WaterMulti;
				Earth *= state.Village.StrategyRoom.EarthMulti;
				Wind *= state.Village.StrategyRoom.WindMulti;
			}
		}

		/// <summary>
		/// Only Alchemists and Blacksmiths craft faster; every other class returns a flat 100. The
		/// base is 100 plus 2 per class level, e.g. level 50 gives 200, and a 20 weapon boost makes
		/// 240.
		/// </summary>
		public CDouble CraftingSpeed(GameState state, Pet pet, bool isT4 = false) {
			if (Class.Type == PetClasses.Alchemist || Class.Type == PetClasses.Blacksmith) {
				CDouble speed = 100 + Class.Level * 2;
				CDouble weaponSpecialBoost = 0;
				if ((Class.Type == PetClasses.Alchemist && Weapon.Special == Specials.AlchemyBoost)
				    || (Class.Type == PetClasses.Blacksmith && Weapon.Special == Specials.SmithingBoost)
				    || Weapon.Special == Specials.SmithAlchCampBoost) {
					weaponSpecialBoost = Weapon.SpecialEffectBoost;
				}

				if (pet.TypeEnum == PetType.Octopus && state.Statistic.OctoCraftingBonus > 0) {
					weaponSpecialBoost += state.Statistic.OctoCraftingBonus;
				}

				// Percent multipliers applied before a flat addition below do not scale that
				// addition; only the Owl, BlacksmithExtra and global multipliers at the end scale
				// everything.
				speed = speed * (100 + weaponSpecialBoost) / 100;

				if (Class.Type == PetClasses.Blacksmith && Accessory.Special == Specials.BSSpeed) {
					// The quality enum is cast to int; at UpgradeLevel 8 the gain is 1.5 times
					// that integer as a percent.
					speed *= 1 + 1.5 * Accessory.UpgradeLevel / 8d * (int)Accessory.Quality / 100;
				}

				if (Accessory.Special == Specials.SmallSmithing) {
					speed *= 1 + Accessory.SpecialEffectBoost / 100;
				}

				if (Armor.Special == Specials.CraftingSpeed50) {
					speed *= 1.5;
				}

				// Caterpillars past class level 75 with 40000 upgrades double the level bonus;
				// upgraded Hamsters add 0.35% per class level.
				CDouble endJobBonus = 1 + Class.BonusPercentLevelIncrease;
				if (pet.TypeEnum == PetType.Caterpillar && pet.Dungeon.Class.Level >= 75 && state.Statistic.CaterpillarUpgrades >= 40000) {
					endJobBonus = 1 + Class.BonusPercentLevelIncrease * 2;
				}
				if (pet.TypeEnum == PetType.Hamster && pet.IsUpgraded) {
					endJobBonus += pet.Dungeon.Class.Level * 0.0035;
				}
				speed *= endJobBonus;
				// Applied unconditionally; a boost of 0 leaves speed unchanged.
				speed = speed * (100 + state.Ext.ChpDungeonCraftingBoost) / 100;
				if (state.PremiumBoni.PetDungeonCraftingBonus > 0) {
					speed = speed * (100 + state.PremiumBoni.PetDungeonCraftingBonus) / 100;
				}

				if (pet.TypeEnum == PetType.Robot && pet.IsUpgraded && isT4) {
					CDouble bonus = (CDouble) Math.Pow(Check.MinMax(pet.GetTotalGrowth(state), 0, 100000000).Double, 0.121);
					speed += pet.Dungeon.Class.Level * bonus;
				}

				if (pet.TypeEnum == PetType.Anteater && Class.Type == PetClasses.Blacksmith) {
					speed += pet.AnteaterBSBonus(state);
				}

				if (pet.TypeEnum == PetType.Bee && pet.IsUpgraded) {
					speed *= 1 + state.BeeCraftingSpeedBonus() / 100;
				}

				if (pet.TypeEnum == PetType.Vampire && Class.Type == PetClasses.Alchemist) {
					speed += pet.VampireCraftingBonus(state);
				}

				if (pet.TypeEnum == PetType.Elf) {
					speed += state.ElfCraftingBonus();
				}

				if (pet.TypeEnum == PetType.Dwarf) {
					speed += state.DwarfCraftingBonus();
				}

				if (pet.TypeEnum == PetType.Hamster && pet.IsUpgraded) {
					speed += (state.ElfCraftingBonus() + state.DwarfCraftingBonus()) / 2;
				}

				if (pet.TypeEnum == PetType.Owl) {
					if (pet.IsUpgraded) {
						speed *= 1.9;
					} else {
						speed *= 1.65;
					}
				}

				if (Armor.Special == Specials.BlacksmithExtra) {
					speed = speed * (100 + Armor.UpgradeLevel) / 100;
				}

				// Applied last, so it scales every bonus above.
				speed *= App.CraftingSpeedMulti;

				return speed;
			}
			return 100;
		}

		/// <summary>
		/// Converts speed into an exp factor: 100 gives 1, 300 gives 2.
		/// </summary>
		public CDouble CraftingExpMulti(GameState state, Pet pet, bool isT4) {
			CDouble speed = CraftingSpeed(state, pet, isT4);
			return 1 + (speed - 100) / 200;
		}

		/// <summary>
		/// Endjob materials are converted into item materials at a certain toll rate.
		/// The toll rate increases with the quality of the used endjobmaterial.
		/// Blacksmiths get more materials back with fine quality.
		/// </summary>
		public CDouble BlackSmithQualityMulti(GameState state, Pet pet, bool isT4) {
			// Blacksmiths only, others return 1; a shorter version of the CraftingSpeed chain
			// without accessory, camp or global multipliers.
			if (Class.Type == PetClasses.Blacksmith) {
				CDouble speed = 100 + Class.Level * 2;
				if (Weapon.Special == Specials.SmithingBoost || Weapon.Special == Specials.SmithAlchCampBoost) {
					speed = speed * (100 + Weapon.SpecialEffectBoost) / 100;
				}
				speed *= 1 + Class.BonusPercentLevelIncrease;
				if (pet.TypeEnum == PetType.Hamster && pet.IsUpgraded) {
					speed *= 1 + pet.Dungeon.Class.Level * 0.0035;
				}
				if (state.PremiumBoni.PetDungeonCraftingBonus > 0) {
					speed = speed * (100 + state.PremiumBoni.PetDungeonCraftingBonus) / 100;
				}
				if (pet.TypeEnum == PetType.Robot && pet.IsUpgraded && isT4) {
					CDouble bonus = (CDouble) Math.Pow(pet.GetTotalGrowth(state).Double, 0.121);
					speed += pet.Dungeon.Class.Level * bonus;
				}
				if (pet.TypeEnum == PetType.Anteater) {
					speed += pet.AnteaterBSBonus(state);
				}
				if (pet.TypeEnum == PetType.Firefox) {
					speed += state.Statistic.FoxStones * 0.25;
				}
				if (pet.TypeEnum == PetType.Dwarf) {
					speed += state.DwarfCraftingBonus();
				}
				if (pet.TypeEnum == PetType.Elf) {
					speed += state.ElfCraftingBonus();
				}
				if (pet.TypeEnum == PetType.Hamster && pet.IsUpgraded) {
					speed += (state.ElfCraftingBonus() + state.DwarfCraftingBonus()) / 2;
				}
				if (pet.TypeEnum == PetType.Owl) {
					if (pet.IsUpgraded) {
						speed *= 2.5;
					} else {
						speed *= 2.174;
					}
				}
				if (Armor.Special == Specials.BlacksmithExtra) {
					speed = speed * (100 + Armor.UpgradeLevel) / 100;
				}
				// Returns a factor, so a speed of 250 gives 2.5.
				return speed / 100;
			}
			return 1;
		}

		/// <summary>
		/// Resolves each stored id to the state's equipment; an item that is missing, in the wrong
		/// slot or held by another pet is dropped and its id cleared.
		/// </summary>
		void InitEquip(GameState state, Pet pet) {
			if (EquipIdWeapon > 0) {
				Weapon = state.Ext.PetEquips.FirstOrDefault(x => x.EquipId == EquipIdWeapon);
				// Clearing PetEquipped on a dropped item frees it; a kept item is claimed for this
				// pet.
				if (Weapon == null || Weapon.Slot != EquipSlot.Weapon || (Weapon.PetEquipped != null && Weapon.PetEquipped != pet)) {
					if (Weapon != null) {
						Weapon.PetEquipped = null;
					}
					Weapon = new PetEquip();
					EquipIdWeapon = 0;
				} else {
					Weapon.PetEquipped = pet;
				}
			}

			if (EquipIdArmor > 0) {
				Armor = state.Ext.PetEquips.FirstOrDefault(x => x.EquipId == EquipIdArmor);
				if (Armor == null || Armor.Slot != EquipSlot.Armor || (Armor.PetEquipped != null && Armor.PetEquipped != pet)) {
					if (Armor != null) {
						Armor.PetEquipped = null;
					}
					Armor = new PetEquip();
					EquipIdArmor = 0;					
				} else {
					Armor.PetEquipped = pet;
				}
			}
			if (EquipIdAcc > 0) {
				Accessory = state.Ext.PetEquips.FirstOrDefault(x => x.EquipId == EquipIdAcc);
				if (Accessory == null || Accessory.Slot != EquipSlot.Accessory || (Accessory.PetEquipped != null && Accessory.PetEquipped != pet)) {
					if (Accessory != null) {
						Accessory.PetEquipped = null;
					}
					Accessory = new PetEquip();
					EquipIdAcc = 0;					
				} else {
					Accessory.PetEquipped = pet;
				}
			}
			
			// Element bonuses add flat points; a Sylph gets 1.5 times the Wind from each item.
			Fire += Weapon.Fire + Armor.Fire + Accessory.Fire;
			Water += Weapon.Water + Armor.Water + Accessory.Water;
			Earth += Weapon.Earth + Armor.Earth + Accessory.Earth;
			if (pet.TypeEnum == PetType.Sylph) {
				Wind += Weapon.Wind * 1.5 + Armor.Wind * 1.5 + Accessory.Wind * 1.5;
			} else {
				Wind += Weapon.Wind + Armor.Wind + Accessory.Wind;	
			}
			Light += Weapon.Light + Armor.Light + Accessory.Light;	
			Dark += Weapon.Dark + Armor.Dark + Accessory.Dark;	

			// HP and defense bonuses are percentages of the base values. Example: MaxHP 250 with
			// item bonuses 10, 20 and 0 becomes 325.
			MaxHP = MaxHP * (100 + Weapon.HP + Armor.HP + Accessory.HP) / 100;
			Defense = Defense * (100 + Weapon.Defense + Armor.Defense + Accessory.Defense) / 100;
			CDouble attack1 = Weapon.Attack;
			CDouble attack2 = Armor.Attack;
			CDouble attack3 = Accessory.Attack;
			CDouble speed1 = Weapon.Speed;
			CDouble speed2 = Armor.Speed;
			CDouble speed3 = Accessory.Speed;
			// Upgraded Rabbits get 1.5 times the attack and 5 speed per tier from each Earth item.
			if (pet.TypeEnum == PetType.Rabbit && pet.IsUpgraded) {
				if (Weapon.Element == Elements.Earth) {
					attack1 *= 1.5;
					speed1 += Weapon.Tier * 5;
				}
				if (Armor.Element == Elements.Earth) {
					attack2 *= 1.5;
					speed2 += Armor.Tier * 5;
				}
				if (Accessory.Element == Elements.Earth) {
					attack3 *= 1.5;
					speed3 += Accessory.Tier * 5;
				}
			}
			Attack = Attack * (100 + attack1 + attack2 + attack3) / 100;
			Speed = Speed * (100 + speed1 + speed2 + speed3) / 100;
		}
	}
}
