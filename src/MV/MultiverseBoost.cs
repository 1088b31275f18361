/*
 * Models the multiverse boost, a second leveled track that clones advance while the divinity
 * generator pays a per-second cost per clone. Its level multiplies the multiverse's reset-currency
 * multiplier. Multiverse.UpdateDuration calls UpdateDuration every tick. The boost advances only
 * after a day multiverse challenge is finished. Progress slows in proportion to any divinity
 * shortfall, and several levels can be gained in one tick up to the NextAt target. SetCapClones
 * and SetDivCost keep the assigned clones and the cost in step.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using System.Text;

namespace Assets.Scripts.MV
{
    /// <summary>
    /// Like the multiverse but just a +1 to every other multiverse
    /// </summary>
    public class MultiverseBoost : TrainingBase, Serializer
    {
        /// <summary>
        /// Target level; 0 means no cap, otherwise clones are released once Level reaches it.
        /// </summary>
        public int NextAt = 0;
        public CDouble LevelSpeedMulti = 1;
        public string Name = "Boost";
        private string description = "";
        /// <summary>
        /// Shortfall text appended to the tooltip; set by UpdateDuration while divinity/s is
        /// insufficient.
        /// </summary>
        public string MissingDivDesc = "";
        /// <summary>
        /// Divinity per second the assigned clones cost; kept current by SetDivCost whenever the
        /// clone count changes.
        /// </summary>
        public CDouble DivSecCost = 0;

        /// <summary>
        /// MS for level 1 at 100% speed
        /// </summary>
        public CDouble BaseDuration = 30000000000000L; 
        /// <summary>
        /// Divinity per second each clone costs at speed multiplier 1.
        /// </summary>
        public CDouble BaseDivCost = 1000000000000000L;

        public MultiverseBoost() { }

        public MultiverseBoost(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Persists level, clones, progress and target under keys "a" to "d"; the cost and speed
        /// fields are recomputed by Init.
        /// </summary>
        public string Serialize()
        {
            StringBuilder Sb = new StringBuilder();
            Conv.AppendValue(Sb, "a", Level.Serialize());
            Conv.AppendValue(Sb, "b", ShadowCloneCount.Serialize());
            Conv.AppendValue(Sb, "c", CurrentDuration.Serialize());
            Conv.AppendValue(Sb, "d", NextAt.ToString());

            return Conv.ToBase64(Sb.ToString(), "MultiverseBoost");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("MultiverseBoost.Deserialize with empty value!");
            }

            string[] parts = Conv.StringPartsFromBase64(base64String, "MultiverseBoost");

            Level = new CDouble(Conv.getStringFromParts(parts, "a"));
            ShadowCloneCount = Conv.getCDoubleFromParts(parts, "b", false);
            CurrentDuration = Conv.getCDoubleFromParts(parts, "c", false);
            NextAt = Conv.getIntFromParts(parts, "d", 0);
        }

        /// <summary>
        /// Init durations and speed
        /// </summary>
        /// <param name="state"></param>
        public void Init(GameState state)
        {
            // Each highest day-challenge level adds 1% speed: 50 levels give 1.5.
            LevelSpeedMulti = 1 + state.Statistic.HighestDMVCLevels * 0.01;
            SetDivCost();
        }

        /// <summary>
        /// Get the Duration in MS with the input of clones, as the clone count must not be stored here to support sticky clones!
        /// Used for time
        /// </summary>
        public CDouble DurationInMS(CDouble shadowCloneCount)
        {
            // Level duration does not grow with level; it is divided by clones and speed, with a
            // 30 ms minimum so huge clone counts cannot make it arbitrarily short.
            CDouble dur = BaseDuration;
            if (shadowCloneCount == 0)
            {
                return dur;
            }

            dur = dur / shadowCloneCount / LevelSpeedMulti;
            if (dur < 30) { dur = 30; }

            return dur;
        }
        
        public CDouble TotalMultiplier
        {
            get
            {
                // Applied by Multiverse.TotalMultiplier, so boost level 2 triples the multiverse's
                // multiplier.
                return 1 + Level;
            }
        }

        /// <summary>
        /// Info to look at, add clones, duration, etc
        /// </summary>
        public string Description
        {
            get
            {
                if (App.State == null) { return ""; }
                // Cached like the multiverse description and rebuilt only when empty or
                // ShouldUpdateText is set.
                if (!string.IsNullOrEmpty(description) && !ShouldUpdateText) { return description; }

                StringBuilder DivCostNeededDesc = new StringBuilder("To boost your multiverse you need to pay in divinity/s from your divinity generator. It is automatically subtracted (this does not affect the divinity gain from pet campaigns, ultimate beings or god power buys).\nIf your divinity/s is lower than needed, the clones added here will use up as much as available.\nBase cost is 1e15 (1 quadrillion)/s per clone. A higher level up speed can increase this.\n" +
                    "Current cost is: " + DivSecCost.GuiText + " div/s" + MissingDivDesc);
                if (!App.State.GameSettings.ShowToolTipsOnTop)
                {
                    DivCostNeededDesc.Append("\n");
                }

                description = DivCostNeededDesc + DurationInfo +
                @"
Multiplies the bonus from your Multiverses x (1 + level).";

                ShouldUpdateText = false;
                return description;
            }
        }

        /// <summary>
        /// Cost scales with clones and the speed multiplier: 10 clones at speed 1.5 cost 10 × 1e15
        /// × 1.5 per second; no clones cost nothing.
        /// </summary>
        public void SetDivCost()
        {
            DivSecCost = 0;
            if(ShadowCloneCount > 0)
            {
                DivSecCost = ShadowCloneCount * BaseDivCost * LevelSpeedMulti;
            }
        }

        private string DurationInfo
        {
            get
            {
                if (App.State == null) { return ""; }
                // Add clones info    
                CDouble CloneToAdd = ShadowCloneCount;
                // Shows times for 1000 clones when none are assigned.
                if (CloneToAdd == 0) { CloneToAdd = 1000; }

                CDouble totalDuration = DurationInMS(1); // With 1 clone for ui text
                CDouble MS_to_finish = CurrentDuration;

                // Remaining single-clone time for the current level split across clones, floored
                // at 30 ms; it assumes full divinity payment.
                totalDuration = (totalDuration - MS_to_finish) / CloneToAdd;
                if (totalDuration < 30) { totalDuration = 30; }

                string output = "lowerTextTime to level up at 100% efficiency: " + Conv.MsToGuiText(totalDuration, true) + string.Format(" ({0} Clones)", CloneToAdd.CommaFormatted);

                if (NextAt > Level + 1 && ShadowCloneCount > 0)
                {
                    // Adds one full level duration for each level between the next one and the
                    // target.
                    CDouble timeUntil = DurationInMS(CloneToAdd) * (NextAt - Level - 1) + totalDuration;
                    output += "\nTime until level " + NextAt.ToString() + ": " + Conv.MsToGuiText(timeUntil, true);
                }

                return output;
            }
        }

        public double getPercent()
        {
            return CurrentDuration.Double / DurationInMS(1).Double;
        }

        /// <summary>
        /// Reassigns clones from scratch, limited by the free clones, the user's add count, what
        /// the generator's divinity/s can pay for, and the count beyond which the 30 ms duration
        /// floor would waste clones.
        /// </summary>
        public void SetCapClones(GameState state)
        {
            // Remove all and make sure we have a good base
            RemoveCloneCount(ShadowCloneCount, null);

            CDouble freeClones = state.GetAvailableClones(false);
            if(App.State.GameSettings.ClonesToAddCount < freeClones)
            {
                freeClones = state.GameSettings.ClonesToAddCount;
            }

            if (freeClones <= 0)
            {
                return;
            }

            // See how many we can have with the div/s and duration
            // so we can use only the maximum possible clones!                       
            CDouble div = BaseDivCost * LevelSpeedMulti;
            // Number of clones the current divinity/s can fully fund.
            CDouble divSec = state.Generator.DivinitySecWithWorkerCrystal / div;
            // Clones beyond this would push the per-level time under the 30 ms floor; dividing by
            // slightly under 30 keeps the limit from rounding low.
            CDouble timeMax = (BaseDuration / LevelSpeedMulti) / (CDouble)29.9999999; // To not get a lower result ...
            if (divSec > timeMax) { divSec = timeMax; }
            if (freeClones > divSec) 
            {
                freeClones = divSec;
            }
            
            // Now add the maximum with the money we have!
            AddCloneCount(freeClones);
            SetDivCost();
        }

        public void UpdateDuration(long ms, GameState state)
        {
            // No clones no math!
            if (state == null || ShadowCloneCount == 0) { return; }
            // Without a finished day multiverse challenge the boost cannot run, so any assigned
            // clones are released.
            if (state.Statistic.DayMultiverseChallengesFinished == 0) 
            {
                RemoveCloneCount(ShadowCloneCount);
                return;
            }

            Level.Round();
            // Done?
            if (Level >= NextAt && NextAt != 0)
            {
                // Move back the clones to the count, and level up as far as possible                
                state.Clones.RemoveUsedShadowClones(ShadowCloneCount);
                ShadowCloneCount = 0;
                SetDivCost();
                return;
            }

            // Check div/s and adjust the ms to run the math only with
            if (DivSecCost <= 0) { SetDivCost(); }
            // Fraction of full speed the divinity generator can fund: with a cost of 10 and 4
            // available, diff is 6 and the speed factor is 0.4.
            CDouble mulCost = 1;
            if (state.Generator.DivinitySecWithWorkerCrystal < DivSecCost)
            {
                // Now reduce the time elapse based on div/s
                CDouble diff = DivSecCost - state.Generator.DivinitySecWithWorkerCrystal;                
                mulCost = 1 - diff / DivSecCost;

                // Update info text only if below 100%
                CDouble CloneToAdd = ShadowCloneCount;
                if (CloneToAdd == 0) { CloneToAdd = 1000; }

                CDouble totalDuration = DurationInMS(1); // With 1 clone for ui text
                CDouble MS_to_finish = CurrentDuration;

                totalDuration = (totalDuration - MS_to_finish) / CloneToAdd;
                if (totalDuration < 30) { totalDuration = 30; }

                if (mulCost > 0)
                {
                    // Stretches the displayed level time by the speed factor, so a 0.4 factor
                    // shows 2.5 times the full-speed time.
                    totalDuration /= mulCost;
                }

                string until = "";
                if (mulCost < 1)
                {
                    until = " (real time for 1 level: " + Conv.MsToGuiText(totalDuration, true) + ")";
                }

                MissingDivDesc = "\nYou still need: " + diff.GuiText + " more div/s to be able to afford the full level speed for the added clones.\n" + 
                                 "The level speed is reduced to "+ (100 * mulCost).ToGuiText(false, 2, false) +"% of max speed" + until + ".";
            }
            else
            {
                MissingDivDesc = "";
            }

            // Progress is elapsed ms × clones × speed factor, counted in single-clone milliseconds
            // against DurationInMS(1).
            CDouble addDuration = ms * ShadowCloneCount * mulCost;
            CurrentDuration += addDuration;
            if (CurrentDuration < 0)
            {
                CurrentDuration = 0;
            }

            // level up?
            CDouble levelDuration = DurationInMS(1);
            if (CurrentDuration > levelDuration)
            {
                // Several levels can be gained at once; with a target set, the count is capped so
                // Level never passes NextAt, and the leftover progress is kept.
                double levels = System.Math.Floor(CurrentDuration.Double / levelDuration.Double);
                if (NextAt != 0 && Level.Double + levels > NextAt)
                {
                    levels = NextAt - Level.Double;
                }
                Level += levels;
                CurrentDuration -= levelDuration * levels;
                if (CurrentDuration < 0)
                {
                    CurrentDuration = 0;
                }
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
    }
}
