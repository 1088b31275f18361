/*
 * Holds the saved state of a pet-village dojo: an experience pool, a building level that rises by
 * timed upgrades, fourteen percentage boosts bought with that experience, and seats for up to two
 * master and two pupil pets. Serialize and Deserialize round-trip the fields as single-letter
 * keyed values. The seated pets are saved only as PetType ids, so Init must run after loading to
 * turn the ids into Pet references, re-seat those pets and recompute PupilGrowthGain.
 * UpdateDuration advances a paid upgrade and gives dojo experience to seated pets. BuyBoost prices
 * a boost through GetCost, spends Experience and then has the game recompute pet multipliers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;

namespace Assets.Scripts.PetVillage
{
    public class Dojo : Serializer
    {
        /// <summary>
        /// Pool that BuyBoost spends from. Init also takes its fifth root to derive
        /// PupilGrowthGain.
        /// </summary>
        public CDouble Experience = 0;
        /// <summary>
        /// Building level. It goes up by one each time a paid upgrade finishes in UpdateDuration,
        /// and it drives both TotalDuration and GetUpgradeCost.
        /// </summary>
        public CDouble Level = 0;
        /// <summary>
        /// Progress of the running upgrade, in the same unit as the ms passed to UpdateDuration. It
        /// is set back to 0 when the upgrade completes.
        /// </summary>
        public CDouble CurrentDuration = 0;
        /// <summary>
        /// UpdateDuration only advances CurrentDuration while this is true, and it clears the flag
        /// when an upgrade finishes, so each level needs its own payment.
        /// </summary>
        public bool UpgradeIsPaid = false;
        /// <summary>
        /// Runtime references to the seated pets. They are not serialized and are resolved from the
        /// matching *Id fields in Init.
        /// </summary>
        public Pet Master1 = null;
        public Pet Master2 = null;
        public Pet Pupil1 = null;
        public Pet Pupil2 = null;

        #region boosts
        /// <summary>
        /// Each boost counts upgrades bought, one per BuyBoost call. The matching *Multi property
        /// reads it as a percentage.
        /// </summary>
        public CDouble Attack                   = 0 ;
        public CDouble Health                   = 0 ;
        public CDouble Speed                    = 0 ;
        public CDouble SpeedDamage              = 0 ;
        public CDouble Water                    = 0 ;
        public CDouble Fire                     = 0 ;
        public CDouble Earth                    = 0 ;
        public CDouble Wind                     = 0 ;
        public CDouble DungeonExpGain           = 0 ;
        public CDouble OtherExpGain             = 0 ;
        public CDouble Physical                 = 0 ;
        public CDouble Mystic                   = 0 ;
        public CDouble Battle                   = 0 ;
        public CDouble RebirthMultiCap          = 0 ;
        #endregion

        /// <summary>
        /// Saved form of the master seats. Init resets an id to None when its pet no longer
        /// qualifies, so the next save drops that seat.
        /// </summary>
        public PetType Master1Id = PetType.None;
        public PetType Master2Id = PetType.None;
        /// <summary>
        /// Running total of the Experience spent through BuyBoost.
        /// </summary>
        public CDouble ExperienceSpent = 0;

        public PetType Pupil1Id = PetType.None;
        public PetType Pupil2Id = PetType.None;
        /// <summary>
        /// Number of pupil slots bought. When it is 0, Init unseats both pupils.
        /// </summary>
        public CDouble Pupilslots = 0;
        /// <summary>
        /// Not serialized. Init recomputes it from Experience and the masters' class levels.
        /// </summary>
        public CDouble PupilGrowthGain = 0;

        public Dojo() {}
        /// <summary>
        /// Builds the dojo directly from a string made by Serialize.
        /// </summary>
        public Dojo(string base64String) => Deserialize(base64String);

        /// <summary>
        /// Each field is written under its own key, "a" through "x", and Deserialize must read the
        /// same keys. PetType ids are stored as ints. PupilGrowthGain and the Pet references are
        /// not written; Init rebuilds them.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            Conv.AppendValue(sb, "a", Experience.Serialize());
            Conv.AppendValue(sb, "b", Level.Serialize());
            Conv.AppendValue(sb, "c", CurrentDuration.Serialize());
            Conv.AppendValue(sb, "d", UpgradeIsPaid);
            Conv.AppendValue(sb, "e", Attack.Serialize());
            Conv.AppendValue(sb, "f", Health.Serialize());
            Conv.AppendValue(sb, "g", Speed.Serialize());
            Conv.AppendValue(sb, "h", SpeedDamage.Serialize());
            Conv.AppendValue(sb, "i", Water.Serialize());
            Conv.AppendValue(sb, "j", Fire.Serialize());
            Conv.AppendValue(sb, "k", Earth.Serialize());
            Conv.AppendValue(sb, "l", Wind.Serialize());
            Conv.AppendValue(sb, "m", DungeonExpGain.Serialize());
            Conv.AppendValue(sb, "n", OtherExpGain.Serialize());
            Conv.AppendValue(sb, "o", Physical.Serialize());
            Conv.AppendValue(sb, "p", Mystic.Serialize());
            Conv.AppendValue(sb, "q", Battle.Serialize());
            Conv.AppendValue(sb, "r", RebirthMultiCap.Serialize());
            Conv.AppendValue(sb, "s", (int)Master1Id);
            Conv.AppendValue(sb, "t", (int)Master2Id);
            Conv.AppendValue(sb, "u", ExperienceSpent.Serialize());
            Conv.AppendValue(sb, "v", (int) Pupil1Id);
            Conv.AppendValue(sb, "w", (int) Pupil2Id);
            Conv.AppendValue(sb, "x", Pupilslots.Serialize());

            // The type name passed here is the same one Deserialize passes to
            // Conv.StringPartsFromBase64, so both sides must agree on it.
            return Conv.ToBase64(sb.ToString(), GetType().Name);
        }

        public void Deserialize(string base64String)
        {
            // Only logs the problem. Parsing continues either way.
            if(string.IsNullOrEmpty(base64String)) Log.Error("Dojo.Deserialize with empty value!");
            var values = Conv.StringPartsFromBase64(base64String, GetType().Name);

            Experience = Conv.getCDoubleFromParts(values, "a");
            Level = Conv.getCDoubleFromParts(values, "b");
            CurrentDuration = Conv.getCDoubleFromParts(values, "c");
            UpgradeIsPaid = Conv.getBoolFromParts(values, "d");
            Attack = Conv.getCDoubleFromParts(values, "e");
            Health = Conv.getCDoubleFromParts(values, "f");
            Speed = Conv.getCDoubleFromParts(values, "g");
            SpeedDamage = Conv.getCDoubleFromParts(values, "h");
            Water = Conv.getCDoubleFromParts(values, "i");
            Fire = Conv.getCDoubleFromParts(values, "j");
            Earth = Conv.getCDoubleFromParts(values, "k");
            Wind = Conv.getCDoubleFromParts(values, "l");
            DungeonExpGain = Conv.getCDoubleFromParts(values, "m");
            OtherExpGain = Conv.getCDoubleFromParts(values, "n");
            Physical = Conv.getCDoubleFromParts(values, "o");
            Mystic = Conv.getCDoubleFromParts(values, "p");
            Battle = Conv.getCDoubleFromParts(values, "q");
            RebirthMultiCap = Conv.getCDoubleFromParts(values, "r");
            // The stored ints are cast back to PetType. Each id is only resolved to a Pet later,
            // in Init.
            Master1Id = (PetType) Conv.getIntFromParts(values, "s", 0);
            Master2Id = (PetType) Conv.getIntFromParts(values, "t", 0);
            ExperienceSpent = Conv.getCDoubleFromParts(values, "u");
            Pupil1Id = (PetType) Conv.getIntFromParts(values, "v", 0);
            Pupil2Id = (PetType) Conv.getIntFromParts(values, "w", 0);
            Pupilslots = Conv.getCDoubleFromParts(values, "x");
        }

        /// <summary>
        /// Length of one upgrade, in the same unit as CurrentDuration. It is 1000 at Level 0 and
        /// 6000 per level after that: Level 1 takes 6000 and Level 3 takes 18000.
        /// </summary>
        public CDouble TotalDuration
        {
            get
            {
                if (Level == 0) return 1000;
                return 1000 * Level * 6;
            }
        }

        /// <summary>
        /// Starts at 1. Each seated master adds its class level times 0.01, minus 0.5, and a Monk
        /// adds another 0.0025 per level. Example: one non-Monk master at class level 100 gives 1 +
        /// 1 - 0.5 = 1.5, and as a Monk 1.75. A master below level 50 pulls the result under 1.
        /// </summary>
        public CDouble DojoExpMulti
        {
            get
            {
                CDouble result = 1;
                if (Master1 != null)
                {
                    result += Master1.Dungeon.Class.Level * 0.01 - 0.5;
                    if (Master1.TypeEnum == PetType.Monk)
                    {
                        result += Master1.Dungeon.Class.Level * 0.0025;
                    }
                }
                if (Master2 != null)
                {
                    result += Master2.Dungeon.Class.Level * 0.01 - 0.5;
                    if (Master2.TypeEnum == PetType.Monk)
                    {
                        result += Master2.Dungeon.Class.Level * 0.0025;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Each boost count becomes a factor of 1 + count/100. For example, Attack 25 gives 1.25.
        /// </summary>
        public CDouble AttackMulti => (CDouble) 1 + Attack * 0.01;
        public CDouble HealthMulti => (CDouble) 1 + Health * 0.01;
        public CDouble SpeedMulti => (CDouble) 1 + Speed * 0.01;
        public CDouble SpeedDamageMulti => (CDouble) 1 + SpeedDamage * 0.01;
        public CDouble WaterMulti => (CDouble) 1 + Water * 0.01;
        public CDouble FireMulti => (CDouble) 1 + Fire * 0.01;
        public CDouble EarthMulti => (CDouble) 1 + Earth * 0.01;
        public CDouble WindMulti => (CDouble) 1 + Wind * 0.01;
        public CDouble DungeonExpGainMulti => (CDouble) 1 + DungeonExpGain * 0.01;
        public CDouble OtherExpGainMulti => (CDouble) 1 + OtherExpGain * 0.01;
        public CDouble PhysicalMulti => (CDouble) 1 + Physical * 0.01;
        public CDouble MysticMulti => (CDouble) 1 + Mystic * 0.01;
        public CDouble BattleMulti => (CDouble) 1 + Battle * 0.01;
        public CDouble RebirthMultiCapMulti => (CDouble) 1 + RebirthMultiCap * 0.01;

        /// <summary>
        /// Must run after Deserialize or after any change to the seat ids. It first frees every pet
        /// marked as Dojo, then re-seats only the pets whose ids still qualify, so no pet keeps a
        /// stale Dojo slot.
        /// </summary>
        public void Init(GameState state)
        {
            foreach (var pet in state.Ext.AllPets)
            {
                if (pet.VillageSlot == PetVillageSlot.Dojo)
                {
                    pet.VillageSlot = PetVillageSlot.None;
                }
            }

            if (Master1Id != PetType.None)
            {
                // Takes the first pet in AllPets whose type matches the saved id.
                Master1 = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Master1Id);
                // Master1 must be available, and must also be above class level 50 or be a Monk.
                if (Master1.IsAvailable
                    && (Master1.Dungeon.Class.Level > 50 || Master1.TypeEnum == PetType.Monk))
                {
                    // Seating a pet marks its village slot and action text. Unless the
                    // LevelRTIPets setting is on, it also removes all of that pet's shadow clones.
                    Master1.VillageSlot = PetVillageSlot.Dojo;
                    Master1.ActionDesc = "Dojo";
                    if (!state.GameSettings.LevelRTIPets) Master1.RemoveCloneCount(Master1.ShadowCloneCount, state);                   
                }
                else
                {
                    // Clearing both the reference and the id drops this seat from the next save.
                    Master1 = null;
                    Master1Id = PetType.None;
                }
            }
            else
            {
                Master1 = null;
            }

            if (Master2Id != PetType.None)
            {
                Master2 = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Master2Id);
                // Same rule as Master1: the pet must be available and either above class level 50
                // or a Monk.
                if (Master2.IsAvailable
                    && (Master2.Dungeon.Class.Level > 50 || Master2.TypeEnum == PetType.Monk))
                {
                    Master2.VillageSlot = PetVillageSlot.Dojo;
                    Master2.ActionDesc = "Dojo";
                    if (!state.GameSettings.LevelRTIPets)
                    {
                        Master2.RemoveCloneCount(Master2.ShadowCloneCount, state);
                    }
                }
                else
                {
                    Master2 = null;
                    Master2Id = PetType.None;
                }
            }
            else
            {
                Master2 = null;
            }

            // With no pupil slots, both pupil seats are cleared. The early return also skips the
            // PupilGrowthGain calculation below, so that field keeps whatever value it had.
            if (Pupilslots == 0)
            {
                Pupil1Id = PetType.None;
                Pupil2Id = PetType.None;
                Pupil1 = null;
                Pupil2 = null;
                return;
            }          

            // Pupils only need to be available. Unlike masters, they have no class-level or type
            // requirement.
            if (Pupil1Id != PetType.None)
            {
                Pupil1 = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Pupil1Id);
                if (Pupil1.IsAvailable)
                {
                    Pupil1.VillageSlot = PetVillageSlot.Dojo;
                    Pupil1.ActionDesc = "Dojo";
                    if (!state.GameSettings.LevelRTIPets) Pupil1.RemoveCloneCount(Pupil1.ShadowCloneCount, state);
                }
                else
                {
                    Pupil1 = null;
                    Pupil1Id = PetType.None;
                }
            }
            else
            {
                Pupil1 = null;
            }

            if (Pupil2Id != PetType.None)
            {
                Pupil2 = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Pupil2Id);
                if(Pupil2.IsAvailable)
                {
                    Pupil2.VillageSlot = PetVillageSlot.Dojo;
                    Pupil2.ActionDesc = "Dojo";
                    if (!state.GameSettings.LevelRTIPets) Pupil2.RemoveCloneCount(Pupil2.ShadowCloneCount, state);
                }
                else
                {
                    Pupil2 = null;
                    Pupil2Id = PetType.None;
                }
            }
            else
            {
                Pupil2 = null;
            }

            // Growth is Experience^0.2 times the sum of (class level - 50)/100 over the seated
            // masters, and a negative result is clamped to 0. Example: Experience 100000 gives 10;
            // one master at level 150 makes the multiplier 1, so the gain is 10. Adding a second
            // master at level 30 lowers the multiplier to 0.8, giving 8. With no masters the gain
            // is 0. When Experience is not above 0, the field is left unchanged.
            if (Experience > 0)
            {
                PupilGrowthGain = (CDouble) Math.Pow(Experience.Double, 0.2);
                CDouble multi = 0;
                if (Master1 != null)
                {
                    multi += (Master1.Dungeon.Class.Level - 50) / 100;
                }
                if (Master2 != null)
                {
                    multi += (Master2.Dungeon.Class.Level - 50) / 100;
                }

                PupilGrowthGain *= multi;
                if (PupilGrowthGain < 0) PupilGrowthGain = 0;
            }
        }

        /// <summary>
        /// Returns a new list of five materials, each with the same count, derived from Level.
        /// </summary>
        public List<Item> GetUpgradeCost()
        {
            // step = 3 * (Level + 1)^2. Multiplied by 500/3, each material costs 500 * (Level +
            // 1)^2: 500 at Level 0 and 4500 at Level 2. The float 500/3 makes the counts
            // slightly off whole numbers, so they are rounded.
            CDouble step = (Level + 1) * (Level + 1) * 3;

            // A fresh list is built on every call, so callers may change the returned items.
            List<Item> cost = new List<Item>();

            CDouble multi = 500 / 3f;
            cost.Add(new Item(Items.IronBar) { Count = multi * step });
            cost.Add(new Item(Items.NevermeltingIce) { Count = multi * step});
            cost.Add(new Item(Items.SpecialWood) { Count = multi * step });
            cost.Add(new Item(Items.BoundFeathers) { Count = multi * step });
            cost.Add(new Item(Items.FireStone) { Count = multi * step });

            foreach (var item in cost)
            {
                item.Count.Round();
                item.Init();
            }

            return cost;
        }

        /// <summary>
        /// ms is the elapsed time. Upgrade progress only moves while UpgradeIsPaid is set, but
        /// seated pets get experience whether or not an upgrade is running.
        /// </summary>
        public void UpdateDuration(GameState state, CDouble ms)
        {
            if (UpgradeIsPaid)
            {
                CurrentDuration += ms;
                // On completion, any time past TotalDuration is discarded. Example: at Level 1 the
                // total is 6000, so 5900 plus 500 reaches 6400; Level becomes 2 and
                // CurrentDuration becomes 0, and the extra 400 is not carried over.
                if (CurrentDuration >= TotalDuration)
                {
                    Level++;
                    CurrentDuration = 0;
                    UpgradeIsPaid = false;
                }
            }

            // Pets only gain dojo experience from updates longer than 5000. Shorter calls award
            // them nothing.
            if (Master1 != null && ms > 5000)
            {
                Master1.AddDojoMasterExp(state, ms.Double, false);
            }

            if (Master2 != null && ms > 5000)
            {
                Master2.AddDojoMasterExp(state, ms.Double, false);
            }

            // Pupils pass true to AddDojoMasterExp and masters pass false, so the same Pet method
            // handles both roles.
            if (Pupil1 != null && ms > 5000)
            {
                Pupil1.AddDojoMasterExp(state, ms.Double, true);
            }
            if (Pupil2 != null && ms > 5000)
            {
                Pupil2.AddDojoMasterExp(state, ms.Double, true);
            }
        }

        /// <summary>
        /// Player-facing text for each boost type. Any type not listed returns an empty string.
        /// </summary>
        public string GetDescription(DojoBoosts type)
        {
            switch (type)
            {
                case DojoBoosts.Attack:
                    return "Boosts the dungeon attack of all pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.HP:
                    return "Boosts the dungeon health of all pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.Speed:
                    return "Boosts the dungeon speed of all pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.SpeedDamage:
                    return "Boosts the speed damage your pets do in dungeons by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.Water:
                    return "Boosts the water element of all pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.Fire:
                    return "Boosts the fire element of all pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.Earth:
                    return "Boosts the earth element of all pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.Wind:
                    return "Boosts the wind element of all pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.DungeonExpGain:
                    return "Increases the experience your pets gain in dungeons by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.OtherExpGain:
                    return "Increases the class experience your pets gain in from other jobs by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.Physical:
                    return "Increases the physical stat of your pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.Mystic:
                    return "Increases the mystic stat of your pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.Battle:
                    return "Increases the battle stat of your pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.RebirthMultiCap:
                    return "Increases the rebirth multi cap of your pets by 1% for each upgrade. This is multiplied with other buffs.";
                case DojoBoosts.PupilSlot:
                    return "Adds a slot for a pupil pet. A pupil will gain the current dojo experience ^0.2 in growth per hour and also some class experience.";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Shows each boost count as a percentage, except PupilSlot, which is shown as a plain
        /// count. Any type not listed returns an empty string.
        /// </summary>
        public string GetValueText(DojoBoosts type)
        {
            switch (type)
            {
                case DojoBoosts.Attack:
                    return (Attack.GuiText + "%");
                case DojoBoosts.HP:
                    return (Health.GuiText + "%");
                case DojoBoosts.Speed:
                    return (Speed.GuiText + "%");
                case DojoBoosts.SpeedDamage:
                    return (SpeedDamage.GuiText + "%");
                case DojoBoosts.Water:
                    return (Water.GuiText + "%");
                case DojoBoosts.Fire:
                    return (Fire.GuiText + "%");
                case DojoBoosts.Earth:
                    return (Earth.GuiText + "%");
                case DojoBoosts.Wind:
                    return (Wind.GuiText + "%");
                case DojoBoosts.DungeonExpGain:
                    return (DungeonExpGain.GuiText + "%");
                case DojoBoosts.OtherExpGain:
                    return (OtherExpGain.GuiText + "%");
                case DojoBoosts.Physical:
                    return (Physical.GuiText + "%");
                case DojoBoosts.Mystic:
                    return (Mystic.GuiText + "%");
                case DojoBoosts.Battle:
                    return (Battle.GuiText + "%");
                case DojoBoosts.RebirthMultiCap:
                    return (RebirthMultiCap.GuiText + "%");
                case DojoBoosts.PupilSlot:
                    return (Pupilslots.GuiText);
                default:
                    return "";
            }
        }

        /// <summary>
        /// Starts from the large value 9999999999999999. It is returned when a boost has already
        /// reached 100 and for any type that is not listed. Otherwise the price is (current count +
        /// 1) times a base: 1,000,000 for Attack, HP and Speed, 1,500,000 for SpeedDamage, and
        /// 2,000,000 for the rest. Example: Attack at 4 costs 5,000,000.
        /// </summary>
        public CDouble GetCost(DojoBoosts type)
        {
            CDouble cost = 9999999999999999;
            switch (type)
            {
                case DojoBoosts.Attack:
                    if (Attack >= 100) return cost;
                    cost = (Attack + 1) * 1000000;
                    break;
                case DojoBoosts.HP:
                    if (Health >= 100) return cost;
                    cost = (Health + 1) * 1000000;
                    break;
                case DojoBoosts.Speed:
                    if (Speed >= 100) return cost;
                    cost = (Speed + 1) * 1000000;
                    break;
                case DojoBoosts.SpeedDamage:
                    if (SpeedDamage >= 100) return cost;
                    cost = (SpeedDamage + 1) * 1500000;
                    break;
                case DojoBoosts.Water:
                    if (Water >= 100) return cost;
                    cost = (Water + 1) * 2000000;
                    break;
                case DojoBoosts.Fire:
                    if (Fire >= 100) return cost;
                    cost = (Fire + 1) * 2000000;
                    break;
                case DojoBoosts.Earth:
                    if (Earth >= 100) return cost;
                    cost = (Earth + 1) * 2000000;
                    break;
                case DojoBoosts.Wind:
                    if (Wind >= 100) return cost;
                    cost = (Wind + 1) * 2000000;
                    break;
                case DojoBoosts.DungeonExpGain:
                    if (DungeonExpGain >= 100) return cost;
                    cost = (DungeonExpGain + 1) * 2000000;
                    break;
                case DojoBoosts.OtherExpGain:
                    if (OtherExpGain >= 100) return cost;
                    cost = (OtherExpGain + 1) * 2000000;
                    break;
                case DojoBoosts.Physical:
                    if (Physical >= 100) return cost;
                    cost = (Physical + 1) * 2000000;
                    break;
                case DojoBoosts.Mystic:
                    if (Mystic >= 100) return cost;
                    cost = (Mystic + 1) * 2000000;
                    break;
                case DojoBoosts.Battle:
                    if (Battle >= 100) return cost;
                    cost = (Battle + 1) * 2000000;
                    break;
                case DojoBoosts.RebirthMultiCap:
                    if (RebirthMultiCap >= 100) return cost;
                    cost = (RebirthMultiCap + 1) * 2000000;
                    break;
                case DojoBoosts.PupilSlot:
                    // Pupil slots use fixed prices: 10,000,000,000 for the first, 50,000,000,000
                    // for the second, and 500,000,000,000 for any slot after that.
                    if (Pupilslots == 0) cost = 10000000000;
                    else if (Pupilslots == 1) cost = 50000000000;
                    else cost = 500000000000;
                    break;
            }
            return cost;
        }

        /// <summary>
        /// Works on the game's overflow statistics, not on this dojo's boosts. Ten percent of the
        /// spent overflow points, scaled by the share of base points in the total, is rounded and
        /// subtracted from the base. Example: base 800 out of a total of 1000 gives a ratio of 0.8,
        /// and 500 spent removes 40.
        /// </summary>
        public void ResetBoosts(GameState state)
        {
            CDouble ratio = state.Statistic.TotalOverflowPointsBase / state.Statistic.TotalOverflowPoints();
            CDouble returnPoints = (state.Statistic.OverflowPointsSpent * 0.1 * ratio).Rounded;

            state.Statistic.TotalOverflowPointsBase -= returnPoints;
            state.Statistic.OverflowPointsSpent = 0;
            // The spent counter and the boosts object are reset together so they stay consistent.
            state.OverflowBoost = new OverflowBoosts();
        }

        /// <summary>
        /// Shows a toast and changes nothing when Experience is below GetCost. Otherwise it deducts
        /// the cost, adds it to ExperienceSpent and raises the chosen count by one.
        /// </summary>
        public void BuyBoost(DojoBoosts type, GameState state)
        {
            CDouble cost = GetCost(type);
            if (Experience < cost)
            {
                GuiBase.ShowToast("You don't have enough Dojo experience!");
                return;
            }
            Experience -= cost;
            ExperienceSpent += cost;

            string text = "";
            switch (type)
            {
                case DojoBoosts.Attack:
                    Attack++;
                    text = "The dungeon attack of your pets is now 1% stronger.";
                    break;
                case DojoBoosts.HP:
                    Health++;
                    break;
                case DojoBoosts.Speed:
                    Speed++;
                    break;
                case DojoBoosts.SpeedDamage:
                    SpeedDamage++;
                    break;
                case DojoBoosts.Water:
                    Water++;
                    break;
                case DojoBoosts.Fire:
                    Fire++;
                    break;
                case DojoBoosts.Earth:
                    Earth++;
                    break;
                case DojoBoosts.Wind:
                    Wind++;
                    break;
                case DojoBoosts.DungeonExpGain:
                    DungeonExpGain++;
                    break;
                case DojoBoosts.OtherExpGain:
                    OtherExpGain++;
                    break;
                case DojoBoosts.Physical:
                    Physical++;
                    break;
                case DojoBoosts.Mystic:
                    Mystic++;
                    break;
                case DojoBoosts.Battle:
                    Battle++;
                    break;
                case DojoBoosts.RebirthMultiCap:
                    RebirthMultiCap++;
                    break;
                case DojoBoosts.PupilSlot:
                    Pupilslots++;
                    break;
            }

            // Pet multipliers are recomputed after the increment so the new boost value takes
            // effect.
            state.Multiplier.UpdatePetMultis(state, false);
            GuiBase.ShowToast(text);
        }
    }
}
