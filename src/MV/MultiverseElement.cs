/*
 * Models one multiverse upgrade that levels up while shadow clones work on it, and stores its
 * state as tagged base64 text. Each level is first paid for in Universe creations, which are
 * bought with divinity when settings allow. UpdateDuration then adds clone-scaled milliseconds to
 * CurrentDuration until that passes DurationInMS(1), which grows as 1 + Level² over DurationLv1.
 * TotalBonus turns the level into a reward for its type through StatBase, and Description and
 * DurationInfo render the cost, reward and time estimates for tooltips. When NextAt is reached,
 * the clones move on to the element of the next type, or to the multiverse leftover pool after
 * PetGrowth.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.MV
{
    public class MultiverseElement : TrainingBase, Serializer
    {
        //Fields
        public MultiverseType Type;
        public bool IsPaid;
        /// <summary>
        /// Target level at which UpdateDuration releases this element's clones; zero means no
        /// target.
        /// </summary>
        public int NextAt;
        /// <summary>
        /// Stored and restored with the other fields; nothing else in this class reads it.
        /// </summary>
        public int SpreadRatio;

        //Nonstatic
        string description = "";
        /// <summary>
        /// Set by UpdateDuration when sticky clones wait on a shortage, and cleared once the level
        /// is paid or progress runs.
        /// </summary>
        public string MissingItems = "";
        /// <summary>
        /// Divisor on every level duration; after Init it lies between 1 and 2.
        /// </summary>
        public CDouble LevelSpeedMulti = 1;
        /// <summary>
        /// Base time in milliseconds for one clone at level 0; DurationInMS scales it by 1 +
        /// Level².
        /// </summary>
        public CDouble DurationLv1 = (CDouble)10000000000000000000.0; //10^19

        //Constructors
        public MultiverseElement() { }

        public MultiverseElement(string base64String)
        {
            // Restores the seven persisted fields; LevelSpeedMulti is not stored, so Init
            // recomputes it.
            Deserialize(base64String);
        }

        //SerializeableClasses
        public string Serialize()
        {
            // Each field goes under a one-letter key that Deserialize reads back; Type is written
            // as its integer value, so saved data depends on the enum's numbering.
            var sb = new StringBuilder();
            Conv.AppendValue(sb, "a", Level.Serialize());
            Conv.AppendValue(sb, "b", ShadowCloneCount.Serialize());
            Conv.AppendValue(sb, "c", CurrentDuration.Serialize());
            Conv.AppendValue(sb, "d", IsPaid.ToString());
            Conv.AppendValue(sb, "e", NextAt.ToString());
            Conv.AppendValue(sb, "f", ((int)Type).ToString());
            Conv.AppendValue(sb, "g", SpreadRatio.ToString());

            // The tag given here has to match the one Deserialize passes.
            return Conv.ToBase64(sb.ToString(), "MultiverseElement");
        }

        // the inverse of Serialize()
        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                // The error is only logged, and parsing still goes on with the empty input.
                Log.Error("MultiverseElement.Deserialize with empty value!");
            }
            var values = Conv.StringPartsFromBase64(base64String, "MultiverseElement");

            // Level is rebuilt from its raw string part, while the other CDouble fields use
            // getCDoubleFromParts.
            Level = new CDouble(Conv.getStringFromParts(values, "a"));
            ShadowCloneCount = Conv.getCDoubleFromParts(values, "b", false);
            CurrentDuration = Conv.getCDoubleFromParts(values, "c", false);
            IsPaid = Conv.getBoolFromParts(values, "d");
            NextAt = Conv.getIntFromParts(values, "e");
            Type = (MultiverseType)Conv.getIntFromParts(values, "f");
            SpreadRatio = Conv.getIntFromParts(values, "g");
        }

        /// <summary>
        /// Creates one unlevelled element per type; UpdateDuration finds the next type's element by
        /// its Type among the multiverse's elements.
        /// </summary>
        public static List<MultiverseElement> Initial()
        {
            List<MultiverseElement> results = new List<MultiverseElement>();

            results.Add(new MultiverseElement() { Type = MultiverseType.RebirthMulti });
            results.Add(new MultiverseElement() { Type = MultiverseType.GodPower });
            results.Add(new MultiverseElement() { Type = MultiverseType.PetGrowth });

            return results;
        }

        public void Init(GameState state)
        {
            // Reset first so repeated calls do not compound. The finished count above one is
            // divided by 20 and clamped to 0..1, so 21 or more finished UMCs give the maximum
            // multiplier of 2.
            LevelSpeedMulti = 1;
            if (state.Statistic.UMCsFinished > 1)
            {
                LevelSpeedMulti = (1 + Check.MinMax((state.Statistic.UMCsFinished - 1) / 20, 0, 1));
            }
        }

        public CDouble StatBase(GameState state)
        {
            // Per-level reward before the time multiplier: 5, 0.1 or 0.01, each raised by its
            // matching ultimate overflow bonus. For example, a bonus of 0.5 makes RebirthMulti
            // 7.5. Unknown types give 0.
            switch (Type)
            {
                case MultiverseType.RebirthMulti:
                    return 5 * (1 + state.UOverflowBoost.TotalBonus(UltimateOverflows.MultiverseRebirthMultiIncrease));
                case MultiverseType.GodPower:
                    return 0.1 * (1 + state.UOverflowBoost.TotalBonus(UltimateOverflows.MultiverseGPIncrease));
                case MultiverseType.PetGrowth:
                    return 0.01 * (1 + state.UOverflowBoost.TotalBonus(UltimateOverflows.MultiverseGrowthPercentIncrease));
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the total bonus granted by the current multiverse element.
        /// </summary>
        /// <param name="multi">Useful if you just need to know the bonus at a different multiplier for optimization</param>
        public CDouble TotalBonus(GameState state, double level = 0, double multi = 0)
        {
            // Zero means "not given" for both optional arguments, so they fall back to the current
            // Level and MVTimeMultiplier; a caller cannot ask for the bonus at level 0 or
            // multiplier 0.
            if (level == 0)
            {
                level = Level.Double;
            }
            if (multi == 0)
            {
                multi = state.MVTimeMultiplier().Double;
            }

            var baseStat = StatBase(state);
            // PetGrowth gets an extra share: the smaller of 0.04 × overflow levels and 0.04 ×
            // Level, divided by Level, so the extra never exceeds 0.04. For example, Level 10 with
            // an overflow bonus of 5 adds 0.2 / 10 = 0.02. The Level > 0 check keeps the division
            // away from zero.
            if (Type == MultiverseType.PetGrowth && Level > 0)
            {
                //adjusted bonus from ultimate overflows
                var uOverflowBonus = state.UOverflowBoost.TotalBonus(UltimateOverflows.MultiverseGrowthIncreaseLevels) * 0.04;
                var levelBonus = Level * 0.04;
                if (uOverflowBonus < levelBonus)
                {
                    baseStat += uOverflowBonus / Level;
                }
                else
                {
                    baseStat += levelBonus / Level;
                }
            }
            // The reward is linear in level and multiplier; for example, a base of 5 at level 4
            // with multiplier 1 gives 20.
            return baseStat * level * multi;
        }

        public string Name
        {
            get
            {
                return Conv.SpaceBeforeUppercase(Type.ToString()); ;
            }
        }

        public string Description
        {
            get
            {
                // Without a loaded game state there is nothing to price or time, so the tooltip is
                // empty.
                if (App.State == null)
                {
                    return "";
                }

                var sb = new StringBuilder("\nTo level up by 1 level you need: ");

                if (!App.State.GameSettings.ShowToolTipsOnTop)
                {
                    sb.Append("\n");
                }
                foreach (var cost in RequiredCreations(Level))
                {
                    sb.Append(cost.CountNeeded.ToGuiText(true, 2)).Append(" x ").Append(EnumName.Name(cost.TypeEnum)).Append(", ");
                }
                // Drops the separator after the last cost; RequiredCreations returns one entry, so
                // a separator is always there to remove.
                sb.Remove(sb.Length - 2, 2);

                string bonusDescription = "";
                switch (Type)
                {
                    case MultiverseType.RebirthMulti:
                        bonusDescription = "Increases your rebirth multiplier for your next rebirth by " + TotalBonus(App.State).GuiText + "%";
                        break;
                    case MultiverseType.GodPower:
                        bonusDescription = "Gives you " + TotalBonus(App.State).ToGuiText(false) + " god power every hour (less than 1 is a chance).";
                        break;
                    case MultiverseType.PetGrowth:
                        bonusDescription = "Gives you " + TotalBonus(App.State).ToGuiText(false) + " pet growth for all pets every hour.";
                        break;
                    default:
                        break;
                }

                // The text is stored and ShouldUpdateText is cleared, marking the tooltip as
                // current.
                description = bonusDescription + sb.ToString() + DurationInfo;
                ShouldUpdateText = false;
                return description;
            }
        }

        private string DurationInfo
        {
            get
            {
                if (App.State == null)
                {
                    return "";
                }

                var shadowCloneCount = ShadowCloneCount;
                // With no clones assigned, the tooltip clone setting stands in so that a time can
                // still be shown.
                if (shadowCloneCount == 0)
                {
                    shadowCloneCount = App.State.GameSettings.TooltipCloneSetting;
                }

                var durationInMs = DurationInMS(1);
                var creationSpeedMulti = App.State.CreationSpeedMulti(true);
                var durationReduced = durationInMs / creationSpeedMulti;
                var currentDurationReduced = CurrentDuration / creationSpeedMulti;
                // DurationInMS(1) is the single-clone time at the current level; each figure here
                // is divided by the creation speed multiplier and the clone count to give
                // wall-clock milliseconds.
                var durationLv1Reduced = DurationLv1 / LevelSpeedMulti / creationSpeedMulti / shadowCloneCount;

                durationInMs = (durationReduced - currentDurationReduced) / shadowCloneCount;
                // The remaining time is floored at 30 ms, so a nearly finished level never shows
                // zero.
                if (durationInMs < 30)
                {
                    durationInMs = 30;
                }
                StringBuilder adText = new StringBuilder("lowerTextTime to create: " + Conv.MsToGuiText(durationInMs, true) +
                    string.Format(" ({0} Clones)", shadowCloneCount.CommaFormatted));

                // The estimate appears only when the target is more than one level away and clones
                // are really assigned; the second check also guards the division by
                // ShadowCloneCount below.
                if (NextAt > Level + 1 && ShadowCloneCount > 0)
                {
                    var durationLevel1 = DurationLv1 / LevelSpeedMulti * (1 + NextAt * NextAt) / creationSpeedMulti / shadowCloneCount;
                    // Level n takes DurationLv1 × (1 + n²), and the total time up to n is
                    // approximated as DurationLv1 × (n³/3 + n + 1/2). The remaining time is the
                    // target total minus the current total, with current progress counted as done,
                    // less a third of one target-level duration.
                    var durationTotalUntilNextLevel = durationLv1Reduced * (NextAt * NextAt * NextAt / 3) + durationLv1Reduced * NextAt + durationLv1Reduced / 2;
                    var durationTotalUntilCurrentLevel = durationLv1Reduced * (Level * Level * Level / 3) + durationLv1Reduced * Level + durationLv1Reduced / 2 + currentDurationReduced / ShadowCloneCount;
                    var durationRest = durationTotalUntilNextLevel - durationTotalUntilCurrentLevel - durationLevel1 / 3;
                    adText.Append("\nTime until level " + NextAt + ": " + Conv.MsToGuiText(durationRest, true));
                }
                return adText.ToString();
            }
        }

        public List<CreationCost> RequiredCreations(CDouble level)
        {
            CDouble maleNeeded = 1;
            // Level 0 or below costs one unit; otherwise the cost is five units per level, and
            // each unit is a million Universe creations. For example, level 3 needs 15,000,000.
            if (level > 0)
            {
                maleNeeded = level * 5;
            }
            CDouble universesNeeded = 1000000 * maleNeeded;
            var countNeeded = new List<CreationCost>();
            countNeeded.Add(new CreationCost(universesNeeded, Creation.CreationType.Universe));
            return countNeeded;
        }

        public double getPercent()
        {
            // Progress fraction of the current level; CurrentDuration uses the same single-clone
            // unit as DurationInMS(1).
            return CurrentDuration.Double / DurationInMS(1).Double;
        }

        public void UpdateDuration(long ms)
        {
            // Elements without clones neither pay nor progress.
            if (App.State == null || ShadowCloneCount == 0)
            {
                return;
            }

            Level.Round();
            // Once the target is reached, the clones are freed and re-added to the element of the
            // next type, or to the leftover pool after PetGrowth. Type + 1 relies on the three
            // types being consecutive enum values that end at PetGrowth.
            if (Level >= NextAt && NextAt != 0)
            {
                App.State.Clones.RemoveUsedShadowClones(ShadowCloneCount);

                var type = Type + 1;
                if (type <= MultiverseType.PetGrowth)
                {
                    //add shadow clones to next multiverse element
                    App.State.Multiverse.Elements.FirstOrDefault(x => x.Type == type).AddCloneCount(ShadowCloneCount);
                }
                else
                {
                    //add shadow clones as leftovers
                    App.State.Multiverse.AddCloneCount(ShadowCloneCount);
                }
                ShadowCloneCount = 0;
                return;
            }

            // Each level is paid once, before any progress; IsPaid is cleared again on level-up.
            if (!IsPaid)
            {
                var missing = false;
                StringBuilder missingItemsLeft = new StringBuilder("You still need:\n");
                CDouble divinityCost = 0;

                foreach (var cost in RequiredCreations(Level))
                {
                    var creation = App.State.AllCreations.FirstOrDefault(x => x.TypeEnum == cost.TypeEnum);
                    cost.CountNeeded.Round();
                    creation.count.Round();
                    if (cost.CountNeeded > creation.Count)
                    {
                        //auto-buy creations if possible
                        if (CreationCost.HasCreations(App.State, cost, App.State.GameSettings.AutoBuyCreationsForMonuments, false, true))
                        {
                            var creationsToBuy = cost.CountNeeded - creation.Count;
                            // Auto-buy pays (120 - AutoBuyCostReduction) percent of BuyCost per
                            // missing creation; with a reduction of 20, that is exactly BuyCost.
                            // Bought creations are added to the stock and are consumed by the
                            // payment step below.
                            var priceOfCreations = creationsToBuy * creation.BuyCost * (120 - App.State.PremiumBoni.AutoBuyCostReduction) / 100;

                            if (App.State.Divinity >= priceOfCreations)
                            {
                                App.State.Divinity -= priceOfCreations;
                                creation.count += creationsToBuy;
                                App.State.Statistic.TotalDivinitySpent += priceOfCreations;
                            }
                            else
                            {
                                // When divinity falls short nothing is bought, and the shortfall
                                // and its divinity price go into the message.
                                missing = true;
                                var creationsMissing = cost.CountNeeded - creation.Count;
                                divinityCost += creationsMissing * creation.BuyCost * (120 - App.State.PremiumBoni.AutoBuyCostReduction) / 100;
                                missingItemsLeft.Append(creation.Name).Append(" x ").Append(creationsMissing.ToGuiText(true));
                                missingItemsLeft.Append("\n");
                            }
                            continue;
                        }
                        else
                        {
                            missing = true;
                            var creationMissing = cost.CountNeeded - creation.Count;
                            divinityCost += creationMissing * creation.BuyCost * (120 - App.State.PremiumBoni.AutoBuyCostReduction) / 100;
                            missingItemsLeft.Append(creation.Name).Append(" x ").Append(creationMissing.ToGuiText(true));
                            missingItemsLeft.Append("\n");
                        }
                    }
                }

                // Without sticky clones, a shortage shows a toast and frees this element's clones.
                // With sticky clones, they stay assigned and the message is kept in MissingItems,
                // so the check is retried on each update.
                if (missing)
                {
                    missingItemsLeft.Append("to build " + Name).ToString();
                    missingItemsLeft.Append(" (div cost: " + divinityCost.GuiText + ")");
                    if (!App.State.GameSettings.StickyClones)
                    {
                        GuiBase.ShowToast(missingItemsLeft.ToString());
                        App.State.Clones.RemoveUsedShadowClones(ShadowCloneCount);
                        ShadowCloneCount = 0;
                        return;
                    }
                    else
                    {
                        MissingItems = "\n\n" + missingItemsLeft.ToString();
                        return;
                    }
                }
                else
                {
                    foreach (var cost in RequiredCreations(Level))
                    {
                        var creation = App.State.AllCreations.FirstOrDefault(x => x.TypeEnum == cost.TypeEnum);
                        // Payment removes the required creations, including any just auto-bought,
                        // and marks the level paid.
                        creation.Count -= cost.CountNeeded;
                    }
                    IsPaid = true;
                }
            }

            MissingItems = "";
            // Progress adds elapsed ms × clones × creation speed, so doubling the clones halves
            // the wall time against the single-clone DurationInMS(1).
            CDouble duration = ms * ShadowCloneCount * App.State.CreationSpeedMulti(true);
            CurrentDuration += duration;

            // A negative result, such as from a negative elapsed time, is clamped to zero.
            if (CurrentDuration < 0)
            {
                CurrentDuration = 0;
            }

            // On completion the level rises by one and any excess progress is discarded; the new
            // level must be paid before it advances.
            if (CurrentDuration > DurationInMS(1))
            {
                Level++;
                CurrentDuration = 0;
                IsPaid = false;
                AddStatBoni();
            }
        }

        internal void AddStatBoni()
        {
            // Refreshes the info texts across the game state so that bonuses derived from the new
            // level show.
            App.State.UpdateAllInfoTexts();
        }

        /// <summary>
        /// returns the duration in ms for a single creation
        /// </summary>
        public CDouble DurationInMS(CDouble shadowCloneCount)
        {
            // With zero clones the raw DurationLv1 is returned, without level or speed scaling.
            // Otherwise the result is DurationLv1 / clones × (1 + Level²) / LevelSpeedMulti; for
            // example, Level 2, one clone and multiplier 2 give DurationLv1 × 5 / 2.
            CDouble result = DurationLv1;
            if (shadowCloneCount == 0)
            {
                return result;
            }

            result = result / shadowCloneCount * (1 + Level * Level);
            return result / LevelSpeedMulti;
        }
    }
}
