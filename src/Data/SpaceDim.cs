/*
 * Holds the owned light clones, the leveling tracks (SpaceDimElement) and the bonus multipliers
 * that each track's Init writes back here. Baal power buys light clones at a unit price that rises
 * by one for every range of clones bought since the last reset. CostForX prices a purchase, and
 * GetPossibleClones searches for how many clones a given amount of Baal power affords.
 * SetIdleClones counts the clones not placed on a track or on state.UBV4Battle, and AddClones and
 * SpreadLCs draw from that idle pool. Only the clone counters and the elements are saved, so the
 * multipliers exist only after the elements' Init has run.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class SpaceDim : Serializer
    {
        /// <summary>
        /// Every light clone owned; the part not placed on an element or the UBV4 battle becomes
        /// IdleClones.
        /// </summary>
        public CDouble LightClones = 0;
        public List<SpaceDimElement> Elements = new();
        /// <summary>
        /// Drives the price steps in the cost methods. It is not increased during the SDRC
        /// challenge, and BuyLightClones can set it back to 0.
        /// </summary>
        public CDouble LightClonesBoughtSinceReset = 0;
        public CDouble LightCloneResets = 0;
        public CDouble TotalLevels = 0;
        /// <summary>
        /// Derived by SetIdleClones each time clones move; it is never serialized.
        /// </summary>
        public CDouble IdleClones = 0;

        /// <summary>
        /// None of the fields from here down are serialized. SpaceDimElement.Init overwrites each
        /// one from its track's level, and until then they keep these starting values.
        /// </summary>
        public CDouble BonusTBS = 1;
        public CDouble MultiCreationSpeed = 1;
        public CDouble MultiDivGenWorker = 1;
        public CDouble DivGenMaxPercent = 400;
        public CDouble ExtraGodPowerUBs = 0;
        public CDouble MultiPetDungeonExp = 1;
        public CDouble MultiBuildSpeed = 1;
        public CDouble MultiCrystalPower = 1;
        public CDouble MultiBlackHoles = 1;
        public CDouble MultiUBV4Damage = 1;
        public CDouble MultiBaalPower = 1;
        public CDouble MultiMightSpeed = 1;
        public CDouble MultiPetFeeding = 1;
        public CDouble MultiTimeMultiplier = 1;
        public CDouble MultiPetStones = 1;
        public CDouble MultiEquippedCrystals = 1;
        public CDouble MultiDungeonDropRate = 1;
        public CDouble MultiCreationCount = 1;
        public CDouble MultiPetStats = 1;
        /// <summary>
        /// Written by the SelfReplicatingAI track and paid out by AddHourlyBaalPower.
        /// </summary>
        public CDouble BaalPowerPerHour = 0;

        public SpaceDim() { }

        public SpaceDim(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Writes only keys "a" to "e"; IdleClones and the bonus fields are rebuilt after loading.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            Conv.AppendValue(sb, "a", LightClones.Serialize());
            Conv.AppendList(sb, Elements, "b");
            Conv.AppendValue(sb, "c", LightClonesBoughtSinceReset.Serialize());
            Conv.AppendValue(sb, "d", LightCloneResets.Serialize());
            Conv.AppendValue(sb, "e", TotalLevels.Serialize());

            return Conv.ToBase64(sb.ToString(), "SpaceDim");
        }

        public void Deserialize(string base64String)
        {
            // Empty input is only logged, and parsing still goes ahead.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("SpaceDim.Deserialize with empty value!");
            }

            var parts = Conv.StringPartsFromBase64(base64String, "SpaceDim");

            LightClones = Conv.getCDoubleFromParts(parts, "a");
            // Elements are stored as one '&'-separated string under key "b", and empty pieces are
            // skipped.
            var elementStrings = Conv.getStringFromParts(parts, "b").Split('&');
            foreach (var serializedElement in elementStrings)
            {
                if (string.IsNullOrEmpty(serializedElement))
                {
                    continue;
                }
                var element = new SpaceDimElement(serializedElement);
                // Init gets no GameState here, so LevelCap stays 2000, no ASC bonus is added, and
                // TotalDuration keeps its sentinel until a later call supplies a state.
                element.Init(this);
                Elements.Add(element);
            }
            LightClonesBoughtSinceReset = Conv.getCDoubleFromParts(parts, "c");
            LightCloneResets = Conv.getCDoubleFromParts(parts, "d");
            TotalLevels = Conv.getCDoubleFromParts(parts, "e");
            // A save with no elements gets a fresh set of level-0 tracks.
            if (Elements.Count == 0)
            {
                Init();
            }
        }

        /// <summary>
        /// Replaces Elements with one level-0 track for each SpaceDimTypes value except None, in
        /// ascending enum order. UpdateDuration relies on that order by finding the next track
        /// through Type + 1.
        /// </summary>
        public void Init()
        {
            Elements = new List<SpaceDimElement>();

            foreach (SpaceDimTypes element in System.Enum.GetValues(typeof(SpaceDimTypes)))
            {
                if (element == SpaceDimTypes.None)
                {
                    continue;
                }

                var newObj = new SpaceDimElement
                    {Type = element};
                Elements.Add(newObj);
                newObj.Init(this);
            }
        }

        /// <summary>
        /// Returns the milliseconds of single-clone progress for the base duration, which each
        /// track multiplies by (1 + Level). With RTI.SpaceDimMulti +
        /// OverflowBoost.SpaceDimMultiTotal = 1 and Ext.SpaceDimBoost = 0, it gives 60,000,000. Ten
        /// finished SpaceDim challenges divide that by 1.2, to 50,000,000. At most 20 challenges
        /// count, which gives a divisor of 1.4.
        /// </summary>
        public static CDouble BaseDuration(GameState state)
        {
            var baseDuration1 = (CDouble)60000000 / (state.RTI.SpaceDimMulti + state.OverflowBoost.SpaceDimMultiTotal) * 100 / (100 + state.Ext.SpaceDimBoost);
            var baseDuration2 = (CDouble)1;
            if (state.Statistic.SpaceDimChallengesFinished > 0)
            {
                baseDuration2 *= 1 + 0.02 * Check.MinMax(0, state.Statistic.SpaceDimChallengesFinished, 20);
            }
            return baseDuration1 / baseDuration2;
        }

        /// <summary>
        /// Levels every track by its light clones.
        /// </summary>
        public void UpdateDuration(GameState state, long ms)
        {
            foreach (var element in Elements)
            {
                element.UpdateDuration(this, state, ms);
            }
        }

        /// <summary>
        /// The hourly Baal Power: the whole part of BaalPowerPerHour, and one more by the chance
        /// of its rest (so below 1 it is only a chance).
        /// </summary>
        public void AddHourlyBaalPower(GameState state)
        {
            // Example: 2.3 per hour gives 2, plus 1 more when the random draw falls below 0.3.
            var baalPower = BaalPowerPerHour.Floored;
            if (Random.Range(0f, 1f) < (BaalPowerPerHour - baalPower).Double)
            {
                baalPower += 1;
            }

            state.HomePlanet.BaalPower += baalPower;
        }

        /// <summary>
        /// IdleClones is LightClones minus the clones on every element and on the UBV4 battle,
        /// rounded. If the result is negative, more clones are assigned than owned, so every
        /// assignment is cleared and all clones become idle.
        /// </summary>
        public void SetIdleClones(GameState state)
        {
            IdleClones = LightClones;
            foreach (var element in Elements)
            {
                IdleClones -= element.LightClones;
            }

            IdleClones -= state.UBV4Battle.LightClones;
            IdleClones.Round();
            if (IdleClones < 0)
            {
                IdleClones = LightClones;
                foreach (var element in Elements)
                {
                    element.LightClones = 0;
                }

                state.UBV4Battle.LightClones = 0;
            }
        }

        /// <summary>
        /// The price comes from CostForX before the LCC bonus is added, so the extra clones cost
        /// nothing. During SDRC neither the price counter nor the statistics grow.
        /// </summary>
        public void BuyLightClones(GameState state, CDouble count)
        {
            CDouble price = CostForX(count);
            if (state.HomePlanet.BaalPower < price)
            {
                GuiBase.ShowToast("You don't have enough baal power!");
                return;
            }

            if (App.State.Statistic.Challenge != ChallengeType.SDRC)
            {
                LightClonesBoughtSinceReset += count;
            }

            var extraLCFromLCC = state.SpaceDim.GetExtraLightClones(state, count);
            count += extraLCFromLCC;

            if (App.State.Statistic.Challenge != ChallengeType.SDRC)
            {
                state.Statistic.LCHour += count;
                state.Statistic.LightClonesSinceLCCStarted += count;
            }

            Log.Info("extra LC: " + extraLCFromLCC);

            state.HomePlanet.BaalPower -= price.ToInt();
            LightClones += count;
            GuiBase.ShowToast("Your light clones increased by " + count.GuiText + "!");
            // Recounts the idle pool so the new clones can be handed out at once.
            SetIdleClones(state);
            Leaderboards.SubmitStat(LeaderBoardType.LightClones, LightClones.ToInt());

            // If a positive LightClonesReset threshold is at or below the current unit price and a
            // reset is still available, one reset is spent and the price counter returns to 0.
            if (state.GameSettings.LightClonesReset > 0 && state.GameSettings.LightClonesReset <= CostForOneLightClone() &&
                state.SpaceDim.LightCloneResets > 0)
            {
                state.SpaceDim.LightCloneResets--;
                LightClonesBoughtSinceReset = 0;
            }
        }

        /// <summary>
        /// Current unit price. Example: with no SDRCs finished the range is 500, so 1,200 clones
        /// bought gives 1 + 2 = 3. Each finished SDRC widens the range by 10, and it stops at 800
        /// after 30.
        /// </summary>
        public int CostForOneLightClone()
        {
            if (App.State.Statistic.Challenge == ChallengeType.SDRC)
            {
                return 1;
            }
            var range = Check.MinMax(500 + App.State.Statistic.SDRCsfinished * 10, 500, 800).ToInt();
            return 1 + (LightClonesBoughtSinceReset / range).Floored.ToInt();
        }

        /// <summary>
        /// Same unit price, but for an explicit bought count; GetPossibleClones uses it while it
        /// simulates purchases.
        /// </summary>
        private int CostForOnLightClone(CDouble countBought)
        {
            if (App.State.Statistic.Challenge == ChallengeType.SDRC)
            {
                return 1;
            }
            var range = Check.MinMax(500 + App.State.Statistic.SDRCsfinished * 10, 500, 800).ToInt();
            return 1 + (countBought / range).Floored.ToInt();
        }

        /// <summary>
        /// Adds 1% per finished LCC, up to 1.25 at 25 finishes.
        /// </summary>
        public static CDouble LCCMulti(GameState state)
        {
            return Check.MinMax(1 + state.Statistic.LCCFinished * 0.01, 1, 1.25);
        }

        /// <summary>
        /// Returns the clones left before the price rises and the cost of buying them all at the
        /// current price. Example: with range 500 and 1,200 bought, 300 are left at price 3, for a
        /// cost of 900. At an exact multiple such as 1,000, the result is a full 500.
        /// </summary>
        public KeyValuePair<int, int> CountUntilNextIncrease()
        {
            var sdrcs = Check.MinMax(500 + App.State.Statistic.SDRCsfinished * 10, 500, 800).ToInt();
            if (LightClonesBoughtSinceReset > 0)
            {
                sdrcs -= LightClonesBoughtSinceReset.ToInt() % sdrcs;
            }

            var price = CostForOneLightClone();

            return new KeyValuePair<int, int>(sdrcs, price * sdrcs);
        }
        /// <summary>
        /// Multiplies the average of the first and last unit price by x. Example: with range 500,
        /// 250 bought and x = 500, the first price is 1 and the last is floor(1 + 749/500) = 2,
        /// giving (1 + 2) × 500 / 2 = 750. In SDRC every clone costs 1.
        /// </summary>
        public int CostForX(CDouble x)
        {
            if (App.State.Statistic.Challenge == ChallengeType.SDRC)
            {
                return x.ToInt();
            }

            var range = Check.MinMax(500 + App.State.Statistic.SDRCsfinished * 10, 500, 800).ToInt();
            CDouble first = 1 + LightClonesBoughtSinceReset / range;
            first = first.Floored;

            CDouble second = 1 + (LightClonesBoughtSinceReset + x - 1) / range;
            second = second.Floored;

            return ((first + second) * x / 2).ToInt();
        }

        /// <summary>
        /// Same formula for an explicit bought count, floored before conversion.
        /// </summary>
        private int CostForX(CDouble countBought, CDouble x)
        {
            if (App.State.Statistic.Challenge == ChallengeType.SDRC)
            {
                return x.ToInt();
            }

            var range = Check.MinMax(500 + App.State.Statistic.SDRCsfinished * 10, 500, 800).ToInt();
            CDouble first = 1 + countBought / range;
            first = first.Floored;

            CDouble second = 1 + (countBought + x - 1) / range;
            second = second.Floored;

            return ((first + second) * x / 2).Floored.ToInt();
        }

        /// <summary>
        /// Gives 1% of the count per finished LCC, up to 25%. Example: 10 finishes and 200 bought
        /// gives 20 extra. The result can be fractional.
        /// </summary>
        public CDouble GetExtraLightClones(GameState state, CDouble count)
        {
            return count * Check.MinMax(state.Statistic.LCCFinished * 0.01, 0, 0.25);
        }

        /// <summary>
        /// Simulates buying greedily in blocks of 100, then 10, then 1, using the unit prices at
        /// the running total. It then steps back while the public CostForX for the total exceeds
        /// baalPower, so the result fits what BuyLightClones will charge. Zero or negative Baal
        /// power gives 0.
        /// </summary>
        public CDouble GetPossibleClones(CDouble baalPower)
        {
            CDouble countToBuy = 0;
            CDouble currentBaalPower = baalPower;
            while (currentBaalPower > 0)
            {
                var priceForHundred = CostForX(countToBuy + LightClonesBoughtSinceReset, 100);
                var priceForTen = CostForX(countToBuy + LightClonesBoughtSinceReset, 10);

                if (currentBaalPower >= priceForHundred)
                {
                    currentBaalPower -= priceForHundred;
                    countToBuy += 100;
                }
                else if (currentBaalPower >= priceForTen)
                {
                    currentBaalPower -= priceForTen;
                    countToBuy += 10;
                }
                else
                {
                    var price = CostForOnLightClone(LightClonesBoughtSinceReset + countToBuy);
                    if (currentBaalPower >= price)
                    {
                        currentBaalPower -= price;
                        countToBuy++;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            while (baalPower < CostForX(countToBuy))
            {
                countToBuy -= 1;
            }

            return countToBuy.ToInt();
        }

        /// <summary>
        /// Returns every element's clones to the idle pool; the UBV4 battle keeps its clones.
        /// </summary>
        public void RemoveLCs(GameState state)
        {
            foreach (var item in Elements)
            {
                item.RemoveClones(state, item.LightClones);
            }
        }

        /// <summary>
        /// Spreads idle clones over the unlocked tracks that have not reached a nonzero NextAt, in
        /// proportion to SpreadRatio.
        /// </summary>
        public void SpreadLCs(GameState state, bool allLCs = false)
        {
            var countActive = 0;
            var totalSpread = 0;
            foreach (var item in Elements)
            {
                if (item.NextAt != 0 && item.NextAt <= item.Level)
                {
                    continue;
                }
                if (item.IsUnlocked(state))
                {
                    countActive++;
                    totalSpread += item.SpreadRatio;
                }
            }

            // If every ratio is 0, all ratios are set to 1, including on skipped tracks, so the
            // division below has a nonzero total.
            if (totalSpread == 0)
            {
                foreach (var element in Elements)
                {
                    element.SpreadRatio = 1;
                    if (element.NextAt != 0 && element.NextAt <= element.Level)
                    {
                        continue;
                    }
                    if (element.IsUnlocked(state))
                    {
                        totalSpread += element.SpreadRatio;
                    }
                }
            }

            // Does nothing unless each active track can receive at least one clone.
            if (countActive <= 0 || !(IdleClones >= countActive))
            {
                return;
            }

            SetIdleClones(state);
            var spreadAmount = IdleClones;
            // Unless allLCs is set, at most GameSettings.LightClonesToUse clones are spread.
            if (state.GameSettings.LightClonesToUse < spreadAmount && !allLCs)
            {
                spreadAmount = (CDouble)state.GameSettings.LightClonesToUse;
            }

            // Rounds down to a multiple of totalSpread so every share is whole. Example: ratios 1,
            // 2 and 1 with 103 idle clones spread 100, as 25, 50 and 25.
            spreadAmount = (spreadAmount / totalSpread).Floored * totalSpread;
            foreach (var item in Elements)
            {
                if (item.NextAt != 0 && item.NextAt <= item.Level)
                {
                    continue;
                }
                if (item.IsUnlocked(state))
                {
                    item.AddClones(state, spreadAmount * item.SpreadRatio / totalSpread);
                }
            }
        }
    }
}
