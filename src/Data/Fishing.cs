/*
 * Keeps the fishing state and turns it into catches: fish power, level and exp, owned rods, baits
 * and caught fish, the chosen pond, and three pet slots. After construction or Deserialize, Init
 * selects the bait, rod and pond. InitStats then resolves the pet slots, builds
 * CastingSpeedPercent and SellPricePercent, and refreshes the hourly estimates. UpdateDuration
 * catches one weighted-random fish per cast during play, and OfflineCalc turns elapsed time into
 * bulk catches. The pond's Fish objects are shared scratch space: CalculateExpFPHour, OfflineCalc
 * and UpdateDuration each rewrite their RngValue and catch times before reading them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Data {
    public class Fishing : Serializer {
        public PondType CurrentPondType;
        public CDouble FishPower = 0;
        public CDouble Exp = 0;
        public CDouble Level = 1;
        public Items CurrentBaitType = Items.Bait1;
        public Items CurrentRodType = Items.Rod1;

        /// <summary>
        /// Set for a manual cast. UpdateDuration clears it once the cast resolves unless a fishing
        /// pet without shadow clones keeps the loop going.
        /// </summary>
        public bool StartedFishing = false;
        public List<FishingTool> Rods = new List<FishingTool>();
        public List<FishingTool> Baits = new List<FishingTool>();
        public List<Fish> Fish = new List<Fish>();
        /// <summary>
        /// Only these ids are saved. InitStats resolves them into the Pet fields below and resets
        /// an id to None when its pet is not available.
        /// </summary>
        public PetType FishingPetId = PetType.None;
        public PetType BoosterPetId = PetType.None;
        public PetType SellerPetId = PetType.None;
        public Pet FishingPet = null;
        public Pet BoosterPet = null;
        public Pet SellerPet = null;

        public FishingTool Bait = new FishingTool(Items.Bait1);
        public FishingTool Rod = new FishingTool(Items.Rod1);
        public Pond Pond = new Pond(PondType.NewPond);
        /// <summary>
        /// The fish for the running cast. While it is null, the next UpdateDuration call rolls a
        /// new one; SetPond clears it.
        /// </summary>
        public Fish FishToCatch = null;
        public Fish LastCaughtFish = null;
        /// <summary>
        /// Milliseconds into the current cast. TotalCastingTime is the cast's length; it starts at
        /// the maximum so nothing is caught before a fish is chosen.
        /// </summary>
        public CDouble CurrentCastingTime = 0;
        public CDouble TotalCastingTime = double.MaxValue;
        /// <summary>
        /// Percentages are applied as value * percent / 100, so 100 means no change; InitStats
        /// rebuilds them.
        /// </summary>
        public CDouble SellPricePercent = 100;
        public CDouble CastingSpeedPercent = 100;
        public CDouble BoosterPetPercent = 0;
        public CDouble PetFoodBoost = 0;

        /// <summary>
        /// Hourly estimates filled by CalculateExpFPHour; the catch logic in this class does not
        /// read them.
        /// </summary>
        public CDouble ExpHourFishing = 0;
        public CDouble ExpHourPet = 0;
        public CDouble FPHour = 0;
        public CDouble FPHourExBait = 0;
        public CDouble BaitsHour = 0;
        public CDouble BasePetFoodBoost = 0;

        public Fishing() {
            Init();
        }

        /// <summary>
        /// Deserialize ends by calling Init, so the bait, rod and pond are ready once this
        /// constructor returns.
        /// </summary>
        public Fishing(string base64String) {
            Deserialize(base64String);
        }

        /// <summary>
        /// Writes keyed values and lists, then encodes the text under the Fishing tag; Deserialize
        /// reads the same keys back. Only types and ids are stored, not the derived values, the Pet
        /// objects or the current Bait, Rod and Pond objects.
        /// </summary>
        public string Serialize() {
            StringBuilder str = new StringBuilder();
            str.AppendValue("a", FishPower.Serialize());
            str.AppendValue("b", Exp.Serialize());
            str.AppendValue("c", Level.Serialize());
            str.AppendValue("d", (int)CurrentBaitType);
            str.AppendValue("e", (int)CurrentRodType);
            str.AppendValue("f", (int)CurrentPondType);
            str.AppendList(Rods, "g");
            str.AppendList(Baits, "h");
            str.AppendList(Fish, "i");
            str.AppendValue("j", StartedFishing);
            str.AppendValue("k", (int)FishingPetId);
            str.AppendValue("l", (int)BoosterPetId);
            str.AppendValue("m", (int)SellerPetId);
            return Conv.ToBase64(str.ToString(), "Fishing");
        }

        public void Deserialize(string base64String) {
            // An empty input is only logged, and parsing carries on with it.
            if (string.IsNullOrEmpty(base64String)) {
                Log.Error("Fishing.Deserialize with empty value!");
            }
            string[] steps = Conv.StringPartsFromBase64(base64String, "Fishing");
            FishPower = Conv.getCDoubleFromParts(steps, "a");
            Exp = Conv.getCDoubleFromParts(steps, "b");
            Level = Conv.getCDoubleFromParts(steps, "c");
            // A missing key yields the given default: 0 here, and 999 for the pet ids.
            CurrentBaitType = (Items)Conv.getIntFromParts(steps, "d", 0);
            CurrentRodType = (Items)Conv.getIntFromParts(steps, "e", 0);
            CurrentPondType = (PondType)Conv.getIntFromParts(steps, "f", 0);

            // Saved entries are appended to the existing lists, and empty strings are skipped.
            List<string> dataStrsRods = Conv.getListArrayFromParts(steps, "g");
            foreach (string str in dataStrsRods) {
                if (!string.IsNullOrEmpty(str)) {
                    Rods.Add(new FishingTool(str));
                }
            }
            List<string> dataStrsBaits = Conv.getListArrayFromParts(steps, "h");
            foreach (string str in dataStrsBaits) {
                if (!string.IsNullOrEmpty(str)) {
                    Baits.Add(new FishingTool(str));
                }
            }
            List<string> dataStrsFish = Conv.getListArrayFromParts(steps, "i");
            foreach (string str in dataStrsFish) {
                // A fish entry that fails to parse is logged and dropped, so the rest of the save
                // still loads.
                try {
                    if (!string.IsNullOrEmpty(str)) {
                        Fish.Add(new Fish(str));
                    }
                }
                catch (Exception ex) {
                    Log.Info(ex.Message);
                }
            }
            StartedFishing = Conv.getBoolFromParts(steps, "j");
            FishingPetId = (PetType)Conv.getIntFromParts(steps, "k", 999);
            BoosterPetId = (PetType)Conv.getIntFromParts(steps, "l", 999);
            SellerPetId = (PetType)Conv.getIntFromParts(steps, "m", 999);

            // Runs last so that SetBait, SetRod and SetPond pick their objects from the lists just
            // loaded.
            Init();
        }

        /// <summary>
        /// Calculates exp/catch time, exp/catch time total and the position on the cRNG for every fish in the current pond.
        /// After that calculates the total amount of fish caught per hour and the fpHour.
        /// </summary>
        public void CalculateExpFPHour(GameState state) {
            // Each fish's weight is the sum of all rarities divided by its own rarity, so a higher
            // Rarity means a rarer fish. The weights are then scaled so the pond's last fish
            // counts as 1. Example: rarities 1 and 4 total 5, giving weights 5 and 1.25, which
            // scale to 4 and 1.
            CDouble totalCatchTime = 0;
            CDouble rngPointsTotal = 0;
            CDouble rngPointsForDivision = 0;
            foreach (Fish fish in Pond.Fishes) {
                rngPointsTotal += fish.Rarity.ToInt();
                // Casting speed shortens every catch: 20000 ms at 200 percent becomes 10000 ms.
                fish.CatchTime = fish.BaseCatchTime * 100 / CastingSpeedPercent;
            }
            foreach (Fish fish in Pond.Fishes) {
                fish.RngValue = rngPointsTotal / fish.Rarity;
            }
            // One cycle catches each fish RngValue times and spends CatchTimeTotal ms on it.
            // totalCatchTime is the cycle's length, and rngPointsForDivision is the number of fish
            // per cycle.
            foreach (Fish fish in Pond.Fishes) {
                fish.RngValue = fish.RngValue / Pond.Fishes[Pond.Fishes.Count - 1].RngValue;
                rngPointsForDivision += fish.RngValue;
                fish.CatchTimeTotal = fish.RngValue * fish.CatchTime;
                totalCatchTime += fish.CatchTimeTotal;
            }
            // Cycles per hour. Example: weights 4 and 1 with catch times 10000 and 20000 ms give a
            // 60000 ms cycle, so 60 cycles and 5 * 60 = 300 fish per hour.
            CDouble divide = 3600000 / totalCatchTime;
            CDouble totalFishPerHour = rngPointsForDivision * divide;
            CDouble expHour = 0;
            CDouble fpHour = 0;
            foreach (Fish fish in Pond.Fishes) {
                CDouble catchAmountPerHour = divide * fish.RngValue;
                expHour += fish.TotalExp(state, false) * catchAmountPerHour;
                CDouble fp = fish.FishPower * catchAmountPerHour * SellPricePercent / 100;
                fpHour += fp;
            }
            // Fish-power cost per bait used; Bait1, or any type not listed, costs nothing.
            CDouble baitCost = 0;
            if (Bait.Type == Items.Bait2) {
                baitCost = 5;
            }
            else if (Bait.Type == Items.Bait3) {
                baitCost = 15;
            }
            else if (Bait.Type == Items.Bait4) {
                baitCost = 30;
            }
            else if (Bait.Type == Items.Bait5) {
                baitCost = 50;
            }
            // The pond counts as out of reach when the bait type's numeric value is below a limit
            // that rises with the pond type, or when level / 3 is below the pond type. In that
            // case BaitsHour, FPHourExBait, ExpHourPet and FPHour are zeroed and the method
            // returns.
            if (((int)Pond.Type > 1 && (int)Bait.Type < 521) ||
                     ((int)Pond.Type > 3 && (int)Bait.Type < 522) ||
                     ((int)Pond.Type > 5 && (int)Bait.Type < 523) ||
                     ((int)Pond.Type > 7 && (int)Bait.Type < 524) ||
                    Level / 3 < (CDouble)(int)Pond.Type) {
                BaitsHour = 0;
                FPHourExBait = 0;
                ExpHourPet = 0;
                FPHour = 0;
                return;
            }

            // Every caught fish uses one bait, so baits per hour equal fish per hour, and
            // FPHourExBait subtracts their cost.
            BaitsHour = totalFishPerHour;
            FPHourExBait = fpHour - totalFishPerHour * baitCost;
            ExpHourFishing = expHour;
            ExpHourPet = expHour * state.Village.Dojo.OtherExpGainMulti;
            FPHour = fpHour;
        }

        public CDouble ExpNeeded {
            get {
                if (Level >= 100) {
                    return double.MaxValue;
                }
                // Cubic growth: level 1 needs 1100 exp, level 2 needs 8100, and level 10 needs
                // 1000100. From level 100 on, the max value stops any further level.
                return 100 + ( Level * Level * Level ) * 1000;
            }
        }

        /// <summary>
        /// SetPond runs last because its rate refresh reads the Bait just chosen by SetBait.
        /// </summary>
        public void Init() {
            SetBait(CurrentBaitType);
            SetRod(CurrentRodType);
            SetPond(CurrentPondType);
        }

        /// <summary>
        /// Rebuilds every pet-derived value from scratch, which is why it is rerun after each
        /// level-up.
        /// </summary>
        public void InitStats(GameState state) {
            CastingSpeedPercent = 100;
            SellPricePercent = 100;
            BoosterPetPercent = 0;
            FishingPet = null;
            BoosterPet = null;
            SellerPet = null;
            // Frees every pet that held a fishing slot before the saved ids are applied again, so
            // a pet taken out of a slot is released.
            foreach (Pet pet in state.Ext.AllPets) {
                if (pet.VillageSlot == PetVillageSlot.Fishing) {
                    pet.VillageSlot = PetVillageSlot.None;
                }
            }
            if (FishingPetId != PetType.None) {
                FishingPet = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == FishingPetId);
                if (FishingPet.IsAvailable) {
                    FishingPet.VillageSlot = PetVillageSlot.Fishing;
                    // The fishing pet replaces the base 100 percent. Example: class level 40 gives
                    // 50 + 20 = 70 percent, and a Swan adds 8 more.
                    CastingSpeedPercent = 50 + FishingPet.Dungeon.Class.Level / 2;
                    if (FishingPet.TypeEnum == PetType.Swan) {
                        CastingSpeedPercent += FishingPet.Dungeon.Class.Level * 0.2;
                    }
                    FishingPet.ActionDesc = "Fishing, fisher";

                    // Unless LevelRTIPets is set, all of the pet's shadow clones are removed.
                    if (!state.GameSettings.LevelRTIPets) {
                        FishingPet.RemoveCloneCount(FishingPet.ShadowCloneCount, state);
                    }
                }
                else {
                    FishingPet = null;
                    FishingPetId = PetType.None;
                }
            }

            // The booster adds half its class level to casting speed and records the same value as
            // BoosterPetPercent.
            if (BoosterPetId != PetType.None) {
                BoosterPet = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == BoosterPetId);
                if (BoosterPet.IsAvailable) {
                    BoosterPet.VillageSlot = PetVillageSlot.Fishing;
                    CastingSpeedPercent += BoosterPet.Dungeon.Class.Level / 2;
                    BoosterPetPercent = BoosterPet.Dungeon.Class.Level / 2;
                    BoosterPet.ActionDesc = "Fishing, booster";

                    if (!state.GameSettings.LevelRTIPets) {
                        BoosterPet.RemoveCloneCount(BoosterPet.ShadowCloneCount, state);
                    }
                }
                else {
                    BoosterPet = null;
                    BoosterPetId = PetType.None;
                }
            }

            if (SellerPetId != PetType.None) {
                SellerPet = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == SellerPetId);
                if (SellerPet.IsAvailable) {
                    SellerPet.VillageSlot = PetVillageSlot.Fishing;
                    SellPricePercent = 100 + SellerPet.Dungeon.Class.Level;
                    SellerPet.ActionDesc = "Fishing, seller";
                    // Koi multiplies on top: class level 50 gives 150 percent, then * 1.1 = 165
                    // percent.
                    if (SellerPet.TypeEnum == PetType.Koi) {
                        SellPricePercent *= 1 + SellerPet.Dungeon.Class.Level * 0.002;
                    }

                    if (!state.GameSettings.LevelRTIPets) {
                        SellerPet.RemoveCloneCount(SellerPet.ShadowCloneCount, state);
                    }
                }
                else {
                    SellerPet = null;
                    SellerPetId = PetType.None;
                }
            }
            // Applied after all the pets: 2 percent per fishing level, times the rod and bait
            // multipliers. Example: 70 percent at level 10 with both multipliers at 1 gives 70 *
            // 1.2 = 84. The value must be final before CalculateExpFPHour reads it.
            CastingSpeedPercent = CastingSpeedPercent * (1 + Level * 0.02) * Rod.CatchingSpeedMulti * Bait.CatchingSpeedMulti;
            SetPetFoodBoost(state);
            CalculateExpFPHour(state);
        }

        public void SetBait(Items type) {
            if (type == Items.None) {
                type = Items.Bait1;
            }
            // With fewer than five entries, the list is rebuilt with all five tiers and any counts
            // it held are replaced; only Bait1 is given a count of 1.
            if (Baits.Count < 5) {
                Baits = new List<FishingTool>();
                Baits.Add(new FishingTool(Items.Bait1) { Count = 1 });
                Baits.Add(new FishingTool(Items.Bait2));
                Baits.Add(new FishingTool(Items.Bait3));
                Baits.Add(new FishingTool(Items.Bait4));
                Baits.Add(new FishingTool(Items.Bait5));
            }
            Bait = Baits.FirstOrDefault(x => x.Type == type);
            foreach (FishingTool tool in Baits) {
                tool.Init();
            }
            // Stores the type of the bait actually found, which keeps CurrentBaitType and Bait in
            // step.
            CurrentBaitType = Bait.Type;
        }

        public void SetRod(Items type) {
            if (type == Items.None) {
                type = Items.Rod1;
            }
            // An unknown rod type falls back to the first owned rod, or to a new Rod1 when no rod
            // is owned. CurrentRodType still records the requested type.
            Rod = Rods.FirstOrDefault(x => x.Type == type);
            if (Rod == null) {
                if (Rods.Count > 0) {
                    Rod = Rods[0];
                }
                else {
                    Rod = new FishingTool(Items.Rod1);
                    Rods.Add(Rod);
                }
            }
            foreach (FishingTool tool in Rods) {
                tool.Init();
            }
            CurrentRodType = type;
        }

        public void SetPond(PondType type) {
            CurrentPondType = type;
            // The pond is rebuilt from its type each time, which also drops the fish being cast
            // for.
            Pond = new Pond(CurrentPondType);
            FishToCatch = null;
            // Pond entries the player has caught before are replaced with copies of the saved
            // fish, made through a serialize round trip, so the pond shows the saved counts.
            foreach (Fish fish in Fish) {
                for (int i = 0; i < Pond.Fishes.Count; i++) {
                    if (fish.Type == Pond.Fishes[i].Type) {
                        Pond.Fishes[i] = new Fish(fish.Serialize());
                    }
                }
            }
            // The rates are refreshed only when a game state exists.
            if (App.State != null) {
                CalculateExpFPHour(App.State);
            }
        }

        public void SetPetFoodBoost(GameState state) {
            // With no fish power or no state, the earlier boost values stay as they were.
            if (FishPower <= 0 || state == null) {
                return;
            }
            // Fourth root of fish power, capped to 0..200: 10000 fish power gives 10, and the cap
            // is reached at 1.6e9. BasePetFoodBoost keeps the uncapped value.
            PetFoodBoost = Check.MinMax(Math.Pow(FishPower.Double, 0.25), 0d, 200d);
            BasePetFoodBoost = Math.Pow(FishPower.Double, 0.25);
            // After 3 hours since rebirth the boost fades linearly over the next 27 hours and is 0
            // from hour 30. Example: at 16.5 hours (59400000 ms), subtractPercent is 48600000 /
            // 97200000 = 0.5, which halves the boost.
            if (state.Statistic.TimePlayedSinceRebirth >= 18000000 * 6) {//30h
                PetFoodBoost = 0;
            }
            else if (state.Statistic.TimePlayedSinceRebirth > 10800000) {//3h
                CDouble subtractPercent = (state.Statistic.TimePlayedSinceRebirth - 10800000) / 9.72e+7;//30h-3h=27h
                PetFoodBoost = PetFoodBoost * (1 - subtractPercent);
            }
        }

        /// <summary>
        /// When increaseCount is false the catch only counts toward TotalCaught; a seller pet turns
        /// it into fish power instead.
        /// </summary>
        private void AddNewFish(Fish fish, bool increaseCount, double count = 1) {
            // An existing entry of the same type absorbs the catch. Otherwise the passed fish
            // object itself is stored, with TotalCaught set to the amount and, when counted, Count
            // set to it too.
            LastCaughtFish = fish;
            Fish item = Fish.FirstOrDefault(x => x.Type == fish.Type);
            if (item != null) {
                item.TotalCaught += count;
                if (increaseCount) {
                    item.Count += count;
                }
            }
            else {
                if (increaseCount) {
                    fish.Count = count;
                }
                fish.TotalCaught = count;
                Fish.Add(fish);
            }
        }

        /// <summary>
        /// Will also calculate if any level ups happened.
        /// </summary>
        private void AddExp(CDouble exp, GameState state) {
            // At most one level is gained per call, and surplus exp carries over even if it
            // already covers the next level. InitStats reruns because casting speed depends on the
            // level.
            Exp += exp;
            if (Exp >= ExpNeeded) {
                Exp -= ExpNeeded;
                Level++;
                InitStats(state);
            }
        }

        /// <summary>
        ///     Performs all remaining fishing calcualtions for given milliseconds.
        ///     For each fish it checks if it can be caught with the current bait and adds fishpower.
        ///     If baits run out, fewer fish are caught.
        /// </summary>
        public void OfflineCalc(GameState state, CDouble ms, StringBuilder infoBuilder) {
            // Offline catches need a fishing pet with no shadow clones.
            if (FishingPet == null) {
                return;
            }
            if (FishingPet.ShadowCloneCount > 0) {
                return;
            }

            infoBuilder.Append("\nYour pets fished and...\n");

            // The longest BaseCatchTime the bait can catch: 30 s for Bait1 up to 120 s for Bait4.
            // Any other bait gets a limit of 9999999 ms.
            int tooHardCatchTime = 9999999;
            if (Bait.Type == Items.Bait1) {
                tooHardCatchTime = 30000;
            }
            else if (Bait.Type == Items.Bait2) {
                tooHardCatchTime = 60000;
            }
            else if (Bait.Type == Items.Bait3) {
                tooHardCatchTime = 90000;
            }
            else if (Bait.Type == Items.Bait4) {
                tooHardCatchTime = 120000;
            }

            // The same gate as in CalculateExpFPHour: pond type 2 needs level 6.
            int minLevel = (int)Pond.Type * 3;
            if (Level < minLevel) {
                infoBuilder.Append("\nYour fishing level is too low. No fish caught. (This pond's minimum level needed: " + minLevel + ")\n");
                return;
            }

            if (Bait.Type != Items.Bait1 && Bait.Count < 1) {
                infoBuilder.Append("Out of Baits, no fish caught!\n");
                return;
            }

            // Weights and cycle length follow CalculateExpFPHour, but divide counts the cycles
            // within ms instead of within an hour.
            CDouble totalCatchTime = 0;
            CDouble rngPointsTotal = 0;
            CDouble rngPointsForDivision = 0;

            foreach (Fish fish in Pond.Fishes) {
                rngPointsTotal += fish.Rarity.ToInt();
                fish.CatchTime = fish.BaseCatchTime * 100 / CastingSpeedPercent;
            }
            foreach (Fish fish in Pond.Fishes) {
                fish.RngValue = rngPointsTotal / fish.Rarity;
            }
            foreach (Fish fish in Pond.Fishes) {
                fish.RngValue = fish.RngValue / Pond.Fishes[Pond.Fishes.Count - 1].RngValue;
                rngPointsForDivision += fish.RngValue;
                fish.CatchTimeTotal = fish.RngValue * fish.CatchTime;
                totalCatchTime += fish.CatchTimeTotal;
            }
            CDouble divide = ms / totalCatchTime;
            CDouble totalFishAmount = rngPointsForDivision * divide;


            // Running out of bait scales the cycles down to the bait count. Example: 300 possible
            // fish at 5 fish per cycle with 120 baits left gives divide = 120 / 5 = 24.
            if (Bait.Type != Items.Bait1 && Bait.Count < totalFishAmount) {
                totalFishAmount = Bait.Count;
                divide = totalFishAmount / rngPointsForDivision;
            }

            CDouble fishCaughtTotal = 0;
            CDouble expGet = 0;
            CDouble expGetForPets = 0;
            CDouble fishPowerStart = FishPower;
            CDouble fishPowerGained = 0;

            foreach (Fish fish in Pond.Fishes) {
                // Counts are floored per fish, so fractional catches are lost. With divide 24 and
                // weights 4 and 1, the counts are 96 and 24.
                CDouble count = (divide * fish.RngValue).Floored;
                // Fish slower than the bait allows are skipped, and their share is not handed to
                // the others; bait is spent only on fish that are caught.
                if (tooHardCatchTime >= fish.BaseCatchTime) {
                    if (Bait.Type != Items.Bait1) {
                        Bait.Count -= count;
                    }
                    // With an active seller, the catch only raises TotalCaught and is sold for
                    // SellPricePercent of its fish power instead.
                    AddNewFish(fish, SellerPet == null || SellerPet.ShadowCloneCount > 0, count.Double);
                    infoBuilder.Append("Caught " + count.GuiText + " x " + fish.Name + "\n");
                    CDouble expGetNew = fish.TotalExp(state, false) * count;
                    expGetForPets += expGetNew * state.Village.Dojo.OtherExpGainMulti;
                    expGet += expGetNew;
                    fishCaughtTotal += count;
                    if (SellerPet != null && SellerPet.ShadowCloneCount == 0) {
                        FishPower += (SellPricePercent * (fish.FishPower * count) / 100);
                    }
                }
            }

            // Each evolved pet slot receives the full pet exp, the seller only when it has no
            // shadow clones. A Mermaid in any slot enables scales.
            bool isMermaid = false;
            if (FishingPet != null) {
                if (FishingPet.IsEvolved) {
                    FishingPet.Dungeon.Class.AddExpGained(state, FishingPet, expGetForPets);
                }
                if (FishingPet.TypeEnum == PetType.Mermaid) {
                    isMermaid = true;
                }
            }
            if (BoosterPet != null) {
                if (BoosterPet.IsEvolved) {
                    BoosterPet.Dungeon.Class.AddExpGained(state, BoosterPet, expGetForPets);
                }
                if (BoosterPet.TypeEnum == PetType.Mermaid) {
                    isMermaid = true;
                }
            }
            if (SellerPet != null) {
                if (SellerPet.IsEvolved && SellerPet.ShadowCloneCount == 0) {
                    SellerPet.Dungeon.Class.AddExpGained(state, SellerPet, expGetForPets);
                }
                if (SellerPet.TypeEnum == PetType.Mermaid) {
                    isMermaid = true;
                }
            }

            if (isMermaid) {
                // Scales come to 2 percent of the fish caught: 250 fish give 5.
                int scales = (fishCaughtTotal * 0.02).ToInt();
                if (scales > 0) {
                    infoBuilder.Append("Mermaid found " + scales + " scales!\n\n");
                    state.Ext.AddPetItem(new Item() { Type = Items.Scales}, scales);
                }
            }

            CDouble fishingPowerDiff = FishPower - fishPowerStart;

            if (expGet > 0 || fishingPowerDiff > 0) {
                if (expGet > 0) {
                    // All offline exp goes through a single AddExp call, so a long absence yields
                    // at most one level.
                    AddExp(expGet, state);
                    infoBuilder.Append("You gained " + expGet.GuiText + " fishing experience and " +
                               expGetForPets.GuiText + " class experience for your fishing pets.\n\n");
                }
                if (fishingPowerDiff > 0) {
                    infoBuilder.Append("You gained " + fishingPowerDiff.GuiText + " fish power.\n");
                    SetPetFoodBoost(state);
                }
            }
            else if (Pond.Fishes.Count > 0 && tooHardCatchTime < Pond.Fishes[Pond.Fishes.Count - 1].BaseCatchTime) {
                infoBuilder.Append("The fish didn't like your bait, so you didn't catch anything!");
            }
        }

        /// <summary>
        /// Called each tick with the elapsed ms. It runs for a manual cast, or continuously while a
        /// fishing pet without shadow clones is assigned.
        /// </summary>
        public void UpdateDuration(CDouble ms) {
            if (!StartedFishing) {
                if (FishingPet == null) {
                    return;
                }
                if (FishingPet.ShadowCloneCount > 0) {
                    return;
                }
            }

            // A new cast rolls a fish by cumulative weight, with RngValue becoming a running total
            // of sum / rarity. Example: rarities 1 and 4 give totals 5 and 6.25. A point in
            // 0..6.25 at or below 5 picks the first fish, an 80 percent chance.
            if (FishToCatch == null) {
                CDouble rngPoints = 0;
                CDouble rngPointsTotal = 0;

                foreach (Fish fish in Pond.Fishes) {
                    rngPoints += fish.Rarity.ToInt();
                }
                foreach (Fish fish in Pond.Fishes) {
                    fish.RngValue = (rngPoints / fish.Rarity) + rngPointsTotal;
                    rngPointsTotal += rngPoints / fish.Rarity;
                }
                CDouble point = (double)UnityEngine.Random.Range(0f, rngPointsTotal.ToFloat());
                foreach (Fish fish in Pond.Fishes) {
                    if (fish.RngValue >= point) {
                        FishToCatch = fish;
                        // Cast length example: a BaseCatchTime of 20000 ms at 160 percent gives
                        // 12500 ms.
                        TotalCastingTime = FishToCatch.BaseCatchTime * 100 / CastingSpeedPercent;
                        break;
                    }
                }
            }

            CurrentCastingTime += ms;
            if (CurrentCastingTime >= TotalCastingTime) {//try to catch fish

                // Without an active fishing pet the cast was manual, and this is its only attempt.
                if (FishingPet == null || FishingPet.ShadowCloneCount > 0) {
                    StartedFishing = false;
                }

                CurrentCastingTime = 0;
                int tooHardCatchTime = 9999999;
                if (Bait.Type == Items.Bait1) {
                    tooHardCatchTime = 30000;
                }
                else if (Bait.Type == Items.Bait2) {
                    tooHardCatchTime = 60000;
                }
                else if (Bait.Type == Items.Bait3) {
                    tooHardCatchTime = 90000;
                }
                else if (Bait.Type == Items.Bait4) {
                    tooHardCatchTime = 120000;
                }

                int minLevel = (int)Pond.Type * 3;
                // Returning here keeps FishToCatch, so the same fish is tried again after another
                // full cast; the out-of-bait return below does the same.
                if (Level < minLevel) {
                    GuiBase.ShowToast("Your fishing level is too low. No fish caught. (This pond's minimum level needed: " + minLevel + ")");
                    return;
                }

                // A fish too slow for the bait is dropped, so the next tick rolls a new one.
                if (tooHardCatchTime < FishToCatch.BaseCatchTime) {
                    FishToCatch = null;
                    GuiBase.ShowToast("No fish liked your bait, so nothing was caught!");
                    return;
                }

                if (Bait.Type != Items.Bait1 && Bait.Count < 1) {
                    GuiBase.ShowToast("Out of Baits, no fish caught!");
                    return;
                }
                if (Bait.Type != Items.Bait1) {
                    Bait.Count--;
                }

                // Pets get TotalExp with true, and the player gets it with false below. Each
                // evolved pet receives the whole value.
                CDouble expGet = FishToCatch.TotalExp(App.State, true);
                bool isMermaid = false;
                if (FishingPet != null) {
                    if (FishingPet.IsEvolved) {
                        FishingPet.Dungeon.Class.AddExpGained(App.State, FishingPet, expGet);
                    }
                    if (FishingPet.TypeEnum == PetType.Mermaid) {
                        isMermaid = true;
                    }
                }
                if (BoosterPet != null) {
                    if (BoosterPet.IsEvolved) {
                        BoosterPet.Dungeon.Class.AddExpGained(App.State, BoosterPet, expGet);
                    }
                    if (BoosterPet.TypeEnum == PetType.Mermaid) {
                        isMermaid = true;
                    }
                }
                if (SellerPet != null) {
                    if (SellerPet.IsEvolved && SellerPet.ShadowCloneCount == 0) {
                        SellerPet.Dungeon.Class.AddExpGained(App.State, SellerPet, expGet);
                    }
                    if (SellerPet.TypeEnum == PetType.Mermaid) {
                        isMermaid = true;
                    }
                }

                // Range(0, 100) returns 0..99, so a Mermaid in any slot gives a 2 percent chance
                // of one scale per catch.
                if (isMermaid) {
                    if (UnityEngine.Random.Range(0, 100) < 2) {
                        Item item = new Item { Type = Items.Scales };
                        item.Init();
                        App.State.Ext.AddPetItem(item, 1);
                    }
                }

                expGet = FishToCatch.TotalExp(App.State, false);
                AddNewFish(FishToCatch, SellerPet == null || SellerPet.ShadowCloneCount > 0);
                if (SellerPet != null && SellerPet.ShadowCloneCount == 0) {
                    // With an active seller the fish is sold: 50 fish power at 165 percent adds
                    // 82.5.
                    FishPower += (SellPricePercent * FishToCatch.FishPower) / 100;
                }
                SetPetFoodBoost(App.State);
                AddExp(expGet, App.State);
                // Rebuilding the pond reloads its fish from the updated Fish list, refreshes the
                // rates and clears FishToCatch, which starts the next cast.
                SetPond(CurrentPondType);
            }
        }
    }
}
