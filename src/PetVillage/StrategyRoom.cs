/*
 * Tracks a pet village room's level, paid upgrade progress, three pet stat percentages and eight
 * pet slots, and turns them into stat boosts and element multipliers. Serialize and Deserialize
 * round-trip only the level, duration, paid flag, percentages and slot ids. Init rebuilds
 * everything else. It resets the boosts, pads the slots to eight, enforces the percentage budget,
 * derives a percent boost from pet growth and strategy books, then walks the slots in order.
 * UpdateDuration advances a paid upgrade and gives experience to SelectedPets, which only Init
 * fills.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.PetVillage
{
    public class StrategyRoom : Serializer
    {
        /// <summary>
        /// Level sets the percentage budget of 300 plus 10 per level, the upgrade duration and the
        /// upgrade cost.
        /// </summary>
        public CDouble Level = 0;
        public CDouble CurrentDuration = 0;

        /// <summary>
        /// Only while this is set does UpdateDuration advance CurrentDuration; it is cleared again
        /// on each level-up.
        /// </summary>
        public bool UpgradeIsPaid;

        /// <summary>
        /// Whole-number percents, turned into multipliers by dividing by 100 (150 becomes 1.5);
        /// Deserialize clamps each to 50..310.
        /// </summary>
        public CDouble PetPhysicalPerc = 100;
        public CDouble PetMysticPerc = 100;
        public CDouble PetBattlePerc = 100;
        /// <summary>
        /// Slot index decides the effect: 0 health, 1 attack, 2 defense, 3 speed, 4 water, 5 fire,
        /// 6 wind, 7 earth.
        /// </summary>
        public List<PetType> PetIds = new List<PetType>();

        /// <summary>
        /// This and the boost fields below are recomputed by Init and never serialized.
        /// </summary>
        public CDouble PercentStatBoost = 10;
        public CDouble LowestGrowthMulti = 1;
        public Pet LowestGrowthPet;
        public CDouble StratBookMulti = 1;

        public CDouble PercentStatBoostTotal = 10;
        public CDouble HealthBoost = 0;
        public CDouble AttackBoost = 0;
        public CDouble DefenseBoost = 0;
        public CDouble SpeedBoost = 0;
        public CDouble WaterMulti = 1;
        public CDouble FireMulti = 1;
        public CDouble WindMulti = 1;
        public CDouble EarthMulti = 1;

        /// <summary>
        /// Rebuilt on every Init call and read by HasClassAdded and UpdateDuration.
        /// </summary>
        public List<Pet> SelectedPets = new List<Pet>();

        public StrategyRoom() { }
        public StrategyRoom(string base64String)
        {
            this.Deserialize(base64String);
        }

        /// <summary>
        /// Fields are stored under short keys "b" to "h", which Deserialize reads back with the
        /// same keys.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            Conv.AppendValue(sb, "b", Level.Serialize());
            Conv.AppendValue(sb, "c", CurrentDuration.Serialize());
            Conv.AppendValue(sb, "d", UpgradeIsPaid);
            Conv.AppendValue(sb, "e", PetPhysicalPerc.Serialize());
            Conv.AppendValue(sb, "f", PetMysticPerc.Serialize());
            Conv.AppendValue(sb, "g", PetBattlePerc.Serialize());
            Conv.AppendList(sb, PetIds, "h");

            return Conv.ToBase64(sb.ToString(), "StrategyRoom");
        }
        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String)) { Log.Error("StrategyRoom.Deserialize with empty value!"); }

            var values = Conv.StringPartsFromBase64(base64String, "StrategyRoom");

            Level = Conv.getCDoubleFromParts(values, "b");
            CurrentDuration = Conv.getCDoubleFromParts(values, "c");
            UpgradeIsPaid = Conv.getBoolFromParts(values, "d");

            PetPhysicalPerc = Check.MinMax(Conv.getCDoubleFromParts(values, "e"), 50, 310);
            PetMysticPerc = Check.MinMax(Conv.getCDoubleFromParts(values, "f"), 50, 310);
            PetBattlePerc = Check.MinMax(Conv.getCDoubleFromParts(values, "g"), 50, 310);

            PetIds = new List<PetType>();
            string petIdsStr = Conv.getStringFromParts(values, "h");
            // Empty parts are skipped, so an empty or trailing-separator value gives fewer than
            // eight ids, which Init then replaces with eight None slots.
            string[] petIdsSplit = petIdsStr.Split('&');
            foreach (string petId in petIdsSplit)
            {
                if (!string.IsNullOrEmpty(petId))
                {
                    PetIds.Add((PetType)Conv.StringToInt(petId));
                }
            }
        }

        public CDouble PetPhysicalMulti => PetPhysicalPerc / 100;
        public CDouble PetMysticMulti => PetMysticPerc / 100;
        public CDouble PetBattleMulti => PetBattlePerc / 100;

        /// <summary>
        /// Each maximum is the budget minus the other two percentages; at Level 2 with battle 100
        /// and mystic 120, physical may reach 320 - 220 = 200.
        /// </summary>
        public CDouble MaxPercPhysical => 300 + 10 * Level - PetBattlePerc - PetMysticPerc;
        public CDouble MaxPercMystic => 300 + 10 * Level - PetPhysicalPerc - PetBattlePerc;
        public CDouble MaxPercBattle => 300 + 10 * Level - PetMysticPerc - PetPhysicalPerc;

        /// <summary>
        /// Must run before the boosts or SelectedPets are read.
        /// </summary>
        public void Init(GameState state)
        {
            HealthBoost = 0;
            AttackBoost = 0;
            DefenseBoost = 0;
            SpeedBoost = 0;
            WaterMulti = 1;
            FireMulti = 1;
            WindMulti = 1;
            EarthMulti = 1;

            // Any count other than eight discards every existing assignment, not just the missing
            // slots.
            if (this.PetIds.Count != 8)
            {
                PetIds = new List<PetType>();
                for (int i = 0; i < 8; i++)
                {
                    PetIds.Add(PetType.None);
                }
            }

            CheckMaxPetStats();

            SelectedPets = new List<Pet>();
            // Stays at 10 when fewer than four pets are unlocked. In that case StratBookMulti,
            // PercentStatBoostTotal and LowestGrowthPet keep their previous values.
            PercentStatBoost = 10;

            List<Pet> orderdPets = state.Ext.GetUnlockedPets().OrderByDescending(x => x.GetTotalGrowth(state).Double).ToList();
            if (orderdPets.Count > 3)
            {
                // Pets are sorted by total growth, highest first, so this is the fourth-lowest
                // pet; with exactly four unlocked pets it is the highest one.
                LowestGrowthPet = orderdPets[orderdPets.Count - 4];
                if (LowestGrowthPet.GetTotalGrowth(state) > 0)
                {
                    // Growth 10000 gives sqrt 100 / 50 = 2, so the boost becomes 12 percent.
                    PercentStatBoost = 10 + Math.Sqrt(LowestGrowthPet.GetTotalGrowth(state).Double) / 50;
                }

                int strategyBooks = state.Ext.GetItemCount(Items.StrategyBook);
                if (strategyBooks > 0)
                {
                    // 32 books give 32^0.4 = 4, / 800 = 0.005, so the multiplier is 1.005.
                    StratBookMulti = 1 + Math.Pow(strategyBooks, 0.4) / 800;
                }
                else
                {
                    StratBookMulti = 1;
                }

                PercentStatBoostTotal = PercentStatBoost * StratBookMulti;
                // 12 percent times 1.005 is 12.06 percent, so increase is 0.1206.
                var increase = PercentStatBoostTotal / 100;

                var addedClasses = new List<PetClasses>();
                for (int i = 0; i < PetIds.Count; i++)
                {
                    // A slot whose pet is not among the unlocked pets is skipped but keeps its id.
                    var pet = orderdPets.FirstOrDefault(x => x.TypeEnum == PetIds[i]);
                    if (pet != null)
                    {
                        // Only the first pet of each class, in slot order, counts; later
                        // same-class slots are reset to None.
                        if (addedClasses.Contains(pet.Dungeon.Class.Type))
                        {
                            PetIds[i] = PetType.None;
                        }
                        else
                        {
                            addedClasses.Add(pet.Dungeon.Class.Type);

                            // With MaxHP 900, the health slot gives 900 for most pets, 420 for
                            // Leviathan and 400 for Balrog, each then scaled by increase.
                            if (i == 0)
                            {
                                HealthBoost = pet.Dungeon.MaxHP;
                                if (pet.TypeEnum == PetType.Leviathan)
                                {
                                    HealthBoost = pet.Dungeon.MaxHP * 1.4 / 3;
                                }
                                if (pet.TypeEnum == PetType.Balrog)
                                {
                                    HealthBoost = pet.Dungeon.MaxHP / 2.25;
                                }

                                HealthBoost *= increase;
                            }
                            if (i == 1)
                            {
                                // Slot 0 is the only slot that sets no ActionDesc.
                                pet.ActionDesc = "Attack Slot";
                                AttackBoost = pet.Dungeon.Attack * increase;
                            }
                            if (i == 2)
                            {
                                pet.ActionDesc = "Defense Slot";
                                DefenseBoost = pet.Dungeon.Defense * increase;
                            }
                            if (i == 3)
                            {
                                pet.ActionDesc = "Speed Slot";
                                SpeedBoost = pet.Dungeon.Speed * increase;
                            }
                            if (i == 4)
                            {
                                pet.ActionDesc = "Water Slot";
                                // The element value is clamped to 1..99999 before the square root.
                                // Water 900 gives sqrt 30 / 30 = 1, times 0.1206, so the
                                // multiplier is 1.1206.
                                WaterMulti = 1 + (Math.Sqrt(pet.Dungeon.Water.MinMax(1, 99999).Double) / 30 * increase);
                            }
                            if (i == 5)
                            {
                                pet.ActionDesc = "Fire Slot";
                                FireMulti = 1 + (Math.Sqrt(pet.Dungeon.Fire.MinMax(1, 99999).Double) / 30 * increase);
                            }
                            if (i == 6)
                            {
                                pet.ActionDesc = "Wind Slot";
                                WindMulti = 1 + (Math.Sqrt(pet.Dungeon.Wind.MinMax(1, 99999).Double) / 30 * increase);
                            }
                            if (i == 7)
                            {
                                pet.ActionDesc = "Earth Slot";
                                EarthMulti = 1 + (Math.Sqrt(pet.Dungeon.Earth.MinMax(1, 99999).Double) / 30 * increase);
                            }

                            SelectedPets.Add(pet);
                            // Marks the pet as placed here; only pets that passed the class check
                            // get this mark.
                            pet.VillageSlot = PetVillageSlot.StrategyRoom;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs Init first, so the check reflects current pets and may rewrite PetIds as a side
        /// effect.
        /// </summary>
        public bool HasClassAdded(GameState state, PetClasses cl)
        {
            Init(state);
            foreach (Pet strategyRoomPet in SelectedPets)
            {
                if (strategyRoomPet.Dungeon.Class.Type == cl)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets physical, then mystic, then battle to 100, stopping as soon as the sum fits the
        /// budget. At Level 0 (budget 300), 150/120/100 sums to 370. Resetting physical gives 320,
        /// still too high, and resetting mystic gives 300, which stops.
        /// </summary>
        void CheckMaxPetStats()
        {
            CDouble maxPoints = 300 + 10 * Level;

            if (PetPhysicalPerc + PetMysticPerc + PetBattlePerc > maxPoints)
            {
                PetPhysicalPerc = 100;
                if (PetPhysicalPerc + PetMysticPerc + PetBattlePerc > maxPoints)
                {
                    PetMysticPerc = 100;
                    if (PetPhysicalPerc + PetMysticPerc + PetBattlePerc > maxPoints)
                    {
                        PetBattlePerc = 100;
                    }
                }
            }
            // A sum of exactly 150 resets all three to 100.
            if (PetPhysicalPerc + PetMysticPerc + PetBattlePerc == 150)
            {
                PetPhysicalPerc = 100;
                PetMysticPerc = 100;
                PetBattlePerc = 100;
            }
        }

        /// <summary>
        /// Uses the same units as the ms passed to UpdateDuration: 1000 at Level 0, and 18000 at
        /// Level 3.
        /// </summary>
        public CDouble TotalDuration
        {
            get
            {
                if (Level == 0)
                {
                    return 1000L;
                }
                return 1000L * Level * 6;
            }
        }

        public List<Item> GetUpgradeCost()
        {
            // diff is 3 times (Level + 1) squared; at Level 1 it is 12, so hot stones and feathers
            // cost 18000 each. The other three items always cost zero.
            var diff = (Level + 1) * (Level + 1) * 3;

            List<Item> items = new List<Item>();
            items.Add(new Item(Items.HotStone) { Count = 1500 * diff });
            items.Add(new Item(Items.Feather) { Count = 1500 * diff });
            items.Add(new Item(Items.HealthPotion) { Count = 0 * diff });
            items.Add(new Item(Items.SacredStone) { Count = 0 * diff });
            items.Add(new Item(Items.StrategyBook) { Count = 0 * diff });

            foreach (Item item in items)
            {
                item.Init();
            }
            foreach (Item item in items)
            {
                item.Init();
            }
            return items;
        }

        public void UpdateDuration(GameState state, CDouble ms)
        {
            if (UpgradeIsPaid)
            {
                CurrentDuration += ms;

                // Any time past the threshold is dropped, because the duration resets to zero and
                // the next level needs a new payment.
                if (CurrentDuration >= TotalDuration)
                {
                    Level++;
                    CurrentDuration = 0;
                    UpgradeIsPaid = false;
                }
            }

            // Only steps longer than 5000 give experience, and each pet receives the full ms. The
            // pet list is the one from the last Init.
            if (ms > 5000)
            {
                var pets = SelectedPets;
                foreach (Pet pet in pets)
                {
                    pet.AddStrategyRoomExp(state, ms.Double);
                }
            }
        }
    }
}
