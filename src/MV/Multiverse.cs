/*
 * Models the multiverse training: a leveled entry that clones advance over time, holding the boost
 * and the bonus elements alongside it. Game ticks call UpdateDuration. That call first advances
 * the boost and every element. With clones assigned, it then pays the universe cost for the
 * current level, auto-buying with divinity where allowed. It then accumulates clone-time until the
 * level completes. The level feeds the stat multipliers, the reset-currency multiplier and the
 * tooltip text. The element-driven hourly, god power and rebirth gains only apply when an element
 * of the matching type is leveled and the since-rebirth play time is under a fixed threshold.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Assets.Scripts.Data.Creation;

namespace Assets.Scripts.MV
{
    /// <summary>
    /// A multiverse that holds its elements and boost. This class manages duration upgrades and serialization.
    /// </summary>
    public class Multiverse : TrainingBase, Serializer
    {
        /// <summary>
        /// Shown in the missing-creations toast and text, not persisted by Serialize.
        /// </summary>
        public string Name = "Multiverse";
        /// <summary>
        /// Each entry supplies one bonus type looked up by MultiverseType; Deserialize fills it
        /// with the initial set when nothing was stored.
        /// </summary>
        public List<MultiverseElement> Elements = new List<MultiverseElement>();
        /// <summary>
        /// Cached tooltip text, rebuilt by Description only when empty or ShouldUpdateText is set.
        /// </summary>
        private string description = "";
        /// <summary>
        /// True once the current level's creations have been deducted; cleared on each level up so
        /// the next level must be paid again.
        /// </summary>
        public bool IsPaid;
        /// <summary>
        /// Target level at which clones are released; 0 means no target and leveling continues
        /// indefinitely.
        /// </summary>
        public int NextAt;
        /// <summary>
        /// Per-level percentage for the main stats used by StatMulti and StatBonusPerc; not
        /// serialized, so it stays at its default after loading.
        /// </summary>
        public CDouble StatBase = 1;
        public MultiverseBoost Boost = new MultiverseBoost();
        /// <summary>
        /// Holds the "You still need" text while sticky clones wait for payment; cleared once
        /// payment succeeds.
        /// </summary>
        public string MissingItems = "";
        public CDouble GPSinceRebirth = 0;
        public CDouble GrowthSinceRebirth = 0;
        public int SpreadRatio = 0;

        /// <summary>
        /// Set by Init from finished challenge count to a value between 1 and 2; divides every
        /// level duration.
        /// </summary>
        public CDouble LevelSpeedMulti = 1;
        /// <summary>
        /// Duration of level zero, value for level 1, not level 0!
        /// </summary>
        public CDouble DurationLv1 = 10000000000000000000ul;

        public Multiverse()
        {
        }

        /// <summary>
        /// Restores state from a string produced by Serialize.
        /// </summary>
        public Multiverse(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Writes each persisted field under a one-letter key and wraps the result as base64 tagged
        /// "Multiverse"; keys must match those read back in Deserialize.
        /// </summary>
        public string Serialize()
        {
            StringBuilder Sb = new StringBuilder();
            Conv.AppendValue(Sb, "a", Level.Serialize());
            Conv.AppendValue(Sb, "b", ShadowCloneCount.Serialize());
            Conv.AppendValue(Sb, "c", CurrentDuration.Serialize());
            Conv.AppendValue(Sb, "d", IsPaid.ToString());
            Conv.AppendValue(Sb, "e", NextAt.ToString());
            Conv.AppendValue(Sb, "f", Boost.Serialize());
            // Elements are written as one list entry under "g", which Deserialize splits on '&'.
            Conv.AppendList(Sb, Elements, "g");
            Conv.AppendValue(Sb, "h", GPSinceRebirth.Serialize());
            Conv.AppendValue(Sb, "i", GrowthSinceRebirth.Serialize());
            Conv.AppendValue(Sb, "j", SpreadRatio.ToString());

            return Conv.ToBase64(Sb.ToString(), "Multiverse");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Multiverse.Deserialize with empty value!");
            }

            // Fields absent from the data fall back to the defaults passed to each getter, such as
            // 0 for NextAt and SpreadRatio.
            string[] parts = Conv.StringPartsFromBase64(base64String, "Multiverse");
            Level = new CDouble(Conv.getStringFromParts(parts, "a"));
            ShadowCloneCount = Conv.getCDoubleFromParts(parts, "b", false);
            CurrentDuration = Conv.getCDoubleFromParts(parts, "c", false);

            IsPaid = Conv.getBoolFromParts(parts, "d");
            NextAt = Conv.getIntFromParts(parts, "e", 0);

            Boost = new MultiverseBoost(Conv.getStringFromParts(parts, "f"));

            string boosts = Conv.getStringFromParts(parts, "g");
            // Empty segments between separators are skipped, so a trailing '&' adds no element.
            string[] bossPart = boosts.Split(new char[] { '&' });
            foreach (string onePart in bossPart)
            {
                if (string.IsNullOrEmpty(onePart)) { continue; }
                Elements.Add(new MultiverseElement(onePart));
            }

            // Guarantees a usable element list for saves that stored none.
            if (Elements.Count == 0)
            {
                Elements = MultiverseElement.Initial();
            }

            GPSinceRebirth = Conv.getCDoubleFromParts(parts, "h", false);
            GrowthSinceRebirth = Conv.getCDoubleFromParts(parts, "i", false);
            SpreadRatio = Conv.getIntFromParts(parts, "j", 0);
        }

        /// <summary>
        /// Init durations
        /// </summary>
        /// <param name="state"></param>
        public void Init(GameState state)
        {
            LevelSpeedMulti = 1;
            if (state.Statistic.UMCsFinished > 1)
            {
                // Each finished challenge beyond the first adds one twentieth, clamped so the
                // multiplier never exceeds 2.
                LevelSpeedMulti = 1 + ((state.Statistic.UMCsFinished - 1) / 20).MinMax(0, 1);
            }

            Boost.Init(state);

            foreach (MultiverseElement me in Elements)
            {
                me.Init(state);
            }
        }

        /// <summary>
        /// Multi for the 4 main stats
        /// </summary>
        public CDouble StatMulti
        {
            // With StatBase 1 and Level 50 this yields 1 + 50/100 = 1.5.
            get 
            { 
                return 1 + StatBase * Level / 100;
            }
        }

        /// <summary>
        /// Same bonus as StatMulti expressed in percent: Level 50 gives 50.
        /// </summary>
        public CDouble StatBonusPerc
        {
            get 
            {
                return StatBase * Level;
            }
        }

        /// <summary>
        /// Gets the multiplier for the reset currencies 
        /// </summary>
        public CDouble TotalMultiplier
        {
            get
            {
                // Multiverse and boost levels compound: Level 3 with boost level 2 gives 4 × 3 =
                // 12.
                return (1 + Level) * (1 + Boost.Level);
            }
        }

        /// <summary>
        /// Returns the god power element's total bonus per hour. It returns 0 when that element is
        /// missing or unleveled, or when play time since rebirth has reached 172800000.
        /// </summary>
        public CDouble GPHGain(GameState state)
        {
            CDouble GPMulti = 0;
            MultiverseElement gpbonus = Elements.FirstOrDefault((x) => x.Type == MultiverseType.GodPower);
            if (gpbonus != null && gpbonus.Level > 0 &&
                state.Statistic.TimePlayedSinceRebirth < 172800000L)
            {
                GPMulti = gpbonus.TotalBonus(App.State, 0, 0);
            }
            return GPMulti;
        }

        /// <summary>
        /// Like GPHGain but for the pet growth element, scaled by the unlocked pet count so the
        /// result is the total to spread across pets.
        /// </summary>
        public CDouble GrowthHGain(GameState state)
        {
            CDouble GrowthMulti = 0;
            MultiverseElement growthBonus = Elements.FirstOrDefault((x) => x.Type == MultiverseType.PetGrowth);
            if (growthBonus != null && growthBonus.Level > 0 &&
                state.Statistic.TimePlayedSinceRebirth < 172800000L)
            {
                GrowthMulti = growthBonus.TotalBonus(App.State, 0, 0) * state.Ext.UnlockedPetCount();
            }
            return GrowthMulti;
        }

        /// <summary>
        /// The hourly gains of the elements: god power (a rest below 1 is a chance) and base
        /// growth for every unlocked pet.
        /// </summary>
        public void AddHourlyGains(GameState state)
        {
            // A fractional part is a chance: 2.3 gives 2 for sure plus a 30% chance of a third.
            CDouble gp = GPHGain(state);
            CDouble gpWon = gp.Floored;
            if (UnityEngine.Random.Range(0f, 1f) < (gp - gpWon).Double)
            {
                gpWon += 1;
            }
            state.PremiumBoni.GodPower += gpWon.ToInt();
            GPSinceRebirth += gpWon;

            // The total is divided evenly, so with a bonus of 2 and 5 unlocked pets the total is
            // 10 and each pet gets 2.
            CDouble growth = GrowthHGain(state);
            if (growth > 0)
            {
                foreach (Pet pet in state.Ext.AllPets.Where(x => x.IsUnlocked))
                {
                    pet.AddBaseGrowth(growth / state.Ext.UnlockedPetCount());
                }
                GrowthSinceRebirth += growth;
            }
        }

        /// <summary>
        /// Percent multiplier for rebirth rewards: 100 when the rebirth element is inactive,
        /// otherwise 100 plus its total bonus.
        /// </summary>
        public CDouble RebirthBonusPercent(GameState state)
        {
            CDouble output = 100;
            MultiverseElement membonus = Elements.FirstOrDefault((x) => x.Type == MultiverseType.RebirthMulti);
            if (membonus != null && membonus.Level > 0 &&
               state.Statistic.TimePlayedSinceRebirth < 172800000L)
            {
                output = 100 + membonus.TotalBonus(App.State, 0, 0);
            }
            return output;
        }

        /// <summary>
        /// Info to look at, add clones, duration, etc
        /// </summary>
        public string Description
        {
            // Returns the cached text unless ShouldUpdateText forces a rebuild, so the creation
            // list and durations refresh only on request.
            get
            {
                if (App.State == null) { return ""; }
                if (!string.IsNullOrEmpty(description) && !ShouldUpdateText) { return description; }

                StringBuilder reqCreations = new StringBuilder("\nTo level up by 1 level you need: ");
                if (!App.State.GameSettings.ShowToolTipsOnTop)
                {
                    reqCreations.Append("\n");
                }
                foreach (CreationCost cost in RequiredCreations(Level))
                {
                    reqCreations.Append(cost.CountNeeded.ToGuiText(true, 2, false)).Append(" x ").Append(cost.TypeEnum.Name()).Append(", ");
                }
                // Drops the trailing ", " after the last cost; RequiredCreations always returns
                // one entry, so the text is never shorter than two characters.
                reqCreations.Remove(reqCreations.Length - 2, 2);

                description =
                @"A Multiverse, combined from many Universes. It is like a new dimension where time and space runs differently.
You need creation speed to upgrade it faster. " + reqCreations + DurationInfo +
 @"
Stat Bonus 1 x level for all 4 main stats.";

                ShouldUpdateText = false;
                return description;
            }
        }

        /// <summary>
        /// Builds the time-to-level text. It uses the assigned clones, or the tooltip clone setting
        /// when none are assigned.
        /// </summary>
        private string DurationInfo
        {
            get 
            {
                if (App.State == null) { return ""; }
                // Add clones info    
                CDouble CloneToAdd = ShadowCloneCount;
                if (CloneToAdd == 0) { CloneToAdd = App.State.GameSettings.TooltipCloneSetting; }

                CDouble totalDuration = DurationInMS(1);
                CDouble creationSpeed = App.State.CreationSpeedMulti(true);

                // Durations are stored in clone-milliseconds at base speed, so dividing by
                // creation speed converts them to real milliseconds for one clone.
                CDouble totalMS = totalDuration / creationSpeed;
                CDouble MS_to_finish = CurrentDuration / creationSpeed;

                // Real time one clone needs for the base level duration, divided among the clones;
                // the cubic estimate below scales it by level.
                CDouble maxLevelup = (DurationLv1 / LevelSpeedMulti / creationSpeed) / CloneToAdd;

                // Remaining time for the current level split across clones, with a 30 ms floor for
                // display.
                totalDuration = (totalMS - MS_to_finish) / CloneToAdd;
                if (totalDuration < 30) { totalDuration = 30; }

                string output = "lowerTextTime to create: " + Conv.MsToGuiText(totalDuration, true) + string.Format(" ({0} Clones)", CloneToAdd.CommaFormatted);

                // The level-target estimate only appears when a target more than one level away is
                // set and clones are working.
                if (NextAt > Level + 1 && ShadowCloneCount > 0)
                {
                    CDouble DurationUntilNext = (DurationLv1 / LevelSpeedMulti) * (1 + NextAt * NextAt) / creationSpeed / (CDouble)CloneToAdd;
                    // Next level to finish - current MS - (1/ 3 MS at current level + 1/3 MS at next level)
                    CDouble max_t = (maxLevelup * (NextAt * NextAt * NextAt / 3) + maxLevelup * NextAt + maxLevelup / 2);
                    CDouble current_t = (maxLevelup * (Level * Level * Level / 3) + maxLevelup * Level + maxLevelup / 2 + MS_to_finish / ShadowCloneCount);
                    CDouble until = max_t - current_t - DurationUntilNext / 3;
                    output += "\nTime until level " + NextAt.ToString() + ": " + Conv.MsToGuiText(until, true);
                }

                return output;
            }
        }

        /// <summary>
        /// Universes needed to pay for the next level: 1,000,000 at level 0, otherwise 5,000,000 ×
        /// level, so level 3 costs 15,000,000.
        /// </summary>
        public List<CreationCost> RequiredCreations(CDouble level)
        {
            CDouble multi = 1;
            if (level > 0)
            {
                multi = level * 5;
            }

            CDouble baseCost = 1000000 * multi;
                        
            List<CreationCost> output = new List<CreationCost>();
            output.Add(new CreationCost(baseCost, CreationType.Universe));            

            return output;
        }

        /// <summary>
        /// Progress of the current level as a fraction, since CurrentDuration and DurationInMS(1)
        /// both count single-clone milliseconds.
        /// </summary>
        public double getPercent()
        {
            return CurrentDuration.Double / DurationInMS(1).Double;
        }

        /// <summary>
        /// Per-tick update with elapsed milliseconds. It first advances the boost and all elements,
        /// which run even when this multiverse has no clones. It then handles the target level, the
        /// payment and the progress, in that order.
        /// </summary>
        public void UpdateDuration(long ms)
        {
            Boost.UpdateDuration(ms, App.State);
            foreach (MultiverseElement me in Elements)
            {
                me.UpdateDuration(ms);
            }

            // No clones no math!
            if (App.State == null || ShadowCloneCount == 0) { return; }

            // Rounds the level before comparing it with the integer NextAt target.
            Level.Round();
            // Done?
            if (Level >= NextAt && NextAt != 0)
            {
                // Move back the clones to the count, and level up as far as possible
                App.State.Clones.RemoveUsedShadowClones(ShadowCloneCount);

                // Clones released at the target are handed to the boost only after at least one
                // day multiverse challenge is finished and the boost has not reached its own
                // target.
                if (App.State.Statistic.DayMultiverseChallengesFinished > 0)
                {
                    if (Boost.NextAt == 0 || Boost.NextAt > Boost.Level)
                    {
                        Boost.AddCloneCount(ShadowCloneCount);
                    }
                }
                // Recomputes the boost's divinity cost, since its clone count may have changed.
                Boost.SetDivCost();
                ShadowCloneCount = 0;
                return;
            }

            // We have to pay first!
            // Check if we have universes to pay, else wait for later
            if (!IsPaid)
            {
                // Payment runs once per level. Each shortfall is either bought with divinity or
                // recorded for the message, and creations are only deducted when nothing is
                // missing.
                bool Missing = false;
                StringBuilder sb = new StringBuilder("You still need:\n");

                CDouble missingDivCost = 0;
                foreach (CreationCost cost in RequiredCreations(Level))
                {
                    Creation creation = App.State.AllCreations.FirstOrDefault((x) => x.TypeEnum == cost.TypeEnum);
                    cost.CountNeeded.Round();
                    creation.count.Round();
                    // Not enough creations?
                    if (cost.CountNeeded > creation.Count)
                    {
                        // Can we check and check if we can buy the needed ones?
                        if (CreationCost.HasCreations(App.State, cost, App.State.GameSettings.AutoBuyCreationsForMonuments, false, true))
                        {
                            // Yes we can!, just reeduc div and add the atoms
                            CDouble addAtoms = cost.CountNeeded - creation.Count;
                            // Auto-buy price per missing unit is (120 − AutoBuyCostReduction)% of
                            // the buy cost; a reduction of 20 makes it exactly the buy cost.
                            CDouble price = addAtoms * creation.BuyCost * (120 - App.State.PremiumBoni.AutoBuyCostReduction) / 100;
                            // When divinity is too low, nothing is spent and the shortfall is
                            // reported instead.
                            if (App.State.Divinity >= price)
                            {
                                // All good!
                                App.State.Divinity -= price;
                                creation.count += addAtoms;
                                App.State.Statistic.TotalDivinitySpent += price;
                            }
                            else
                            {
                                // To show the missing creations we have to build the text here
                                // because in the HasCreations text would rebuild every time!
                                Missing = true;
                                // Records the quantity and divinity still needed so the toast or
                                // sticky text can show the full cost.
                                CDouble missingAtoms = cost.CountNeeded - creation.Count;
                                missingDivCost += missingAtoms * creation.BuyCost * (120 - App.State.PremiumBoni.AutoBuyCostReduction) / 100;
                                sb.Append(creation.Name).Append(" x ").Append(missingAtoms.ToGuiText(true, 2, false));
                                sb.Append("\n");
                            }
                        }
                        else
                        {
                            // Missing the normal way
                            Missing = true;
                            // To show the missing creations we have to build the text here
                            // because in the HasCreations text would rebuild every time!
                            CDouble missingAtoms = cost.CountNeeded - creation.Count;
                            missingDivCost += missingAtoms * creation.BuyCost * (120 - App.State.PremiumBoni.AutoBuyCostReduction) / 100;
                            sb.Append(creation.Name).Append(" x ").Append(missingAtoms.ToGuiText(true, 2, false));
                            sb.Append("\n");
                        }
                    }
                }
                // Not enough creations! wait
                if (Missing)
                {                    
                    // Message ends with the multiverse name and the total divinity the missing
                    // creations would cost.
                    sb.Append("to build ").Append(Name);
                    sb.Append(" (div cost: " + missingDivCost.GuiText + ")");

                    // Return all!
                    if (!App.State.GameSettings.StickyClones)
                    {
                        // Without sticky clones the clones are released and the user is notified
                        // once; with sticky clones they stay assigned and payment is retried every
                        // tick.
                        GuiBase.ShowToast(sb.ToString());
                        App.State.Clones.RemoveUsedShadowClones(ShadowCloneCount);
                        ShadowCloneCount = 0;
                    }
                    else
                    {
                        MissingItems = "\n\n" + sb.ToString();
                    }
                    return;
                }
                // Else remove those creations                
                foreach (CreationCost cost in RequiredCreations(Level))
                {
                    Creation creation = App.State.AllCreations.FirstOrDefault((x) => x.TypeEnum == cost.TypeEnum);
                    // Remove only the needed ones!
                    creation.Count -= cost.CountNeeded;
                }
                // Marks the level paid so later ticks skip straight to progress.
                IsPaid = true;
            }

            // All paid
            MissingItems = "";
            // Update with creation speed, as should not stop automagically if this is low here
            CDouble addDuration = ms * ShadowCloneCount * App.State.CreationSpeedMulti(true);
            // Progress grows by elapsed ms × clones × creation speed; the clamp keeps it from
            // going negative.
            CurrentDuration += addDuration;
            if (CurrentDuration < 0)
            {
                CurrentDuration = 0;
            }

            // level up?
            if (CurrentDuration > DurationInMS(1))
            {
                // At most one level is gained per tick and any excess progress is discarded. The
                // next level must be paid before progress resumes.
                Level++;
                CurrentDuration = 0;
                IsPaid = false;

                // Add some stats                 
                AddStatBoni();
            }
        }

        /// <summary>
        /// Just to update the gui elements for more stats and powers
        /// </summary>
        internal void AddStatBoni()
        {
            App.State.UpdateAllInfoTexts();
        }

        /// <summary>
        /// Get the Duration in MS with the input of clones, as the clone count must no be stored here to support sticky clones!
        /// Used for time
        /// </summary>
        public CDouble DurationInMS(CDouble shadowCloneCount)
        {
            // With zero clones the unscaled base duration is returned to avoid dividing by zero.
            CDouble dur = DurationLv1;
            if (shadowCloneCount == 0)
            {
                return dur;
            }

            // Scales with 1 + Level², so level 2 takes 5 × DurationLv1 for one clone before
            // dividing by LevelSpeedMulti.
            dur = dur / shadowCloneCount * (1 + Level * Level);

            return dur / LevelSpeedMulti;
        }
    }
}
