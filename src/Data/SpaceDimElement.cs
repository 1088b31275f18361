/*
 * One leveling track of the space dimension: its light clones build up progress, the progress
 * becomes levels, and the level sets one bonus field on the owning SpaceDim. Init has to run after
 * every level change, and UpdateDuration calls it, because it recomputes LevelValue, the bonus,
 * the description and TotalDuration. Clones move between tracks and the idle pool only through
 * AddClones and RemoveClones, which recount SpaceDim.IdleClones. Once a track reaches its NextAt
 * target, UpdateDuration hands its clones to the next type in enum order.
 */
using System;
using System.Text;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    public class SpaceDimElement : Serializer
    {
        public SpaceDimTypes Type;
        public CDouble LightClones = 0;
        public CDouble Level = 0;
        /// <summary>
        /// Target level; 0 means there is no target. Once it is reached, the track gives its clones
        /// away and SpreadLCs skips it.
        /// </summary>
        public int NextAt;
        /// <summary>
        /// Progress toward the next level, in clone-milliseconds.
        /// </summary>
        public CDouble CurrentDuration = 0;
        /// <summary>
        /// Weight of this track when SpreadLCs divides idle clones.
        /// </summary>
        public int SpreadRatio;

        public string Name = "";
        public string BaseDesc = "";
        /// <summary>
        /// Cached text returned by Description until ShouldUpdateText is set.
        /// </summary>
        private string Desc = "";

        /// <summary>
        /// The value 999999999 means no GameState has set the duration yet; DurationInfo checks for
        /// it and computes the real value.
        /// </summary>
        public CDouble TotalDuration = 999999999;
        public bool ShouldUpdateText = true;

        public SpaceDimElement() { }

        public SpaceDimElement(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            Conv.AppendValue(sb, "a", (int)Type);
            Conv.AppendValue(sb, "b", LightClones.Serialize());
            Conv.AppendValue(sb, "c", Level.Serialize());
            Conv.AppendValue(sb, "d", NextAt);
            Conv.AppendValue(sb, "e", CurrentDuration.Serialize());
            Conv.AppendValue(sb, "f", SpreadRatio);

            return Conv.ToBase64(sb.ToString(), "SpaceDimElement");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("SpaceDimElement.Deserialize with empty value!");
            }

            var parts = Conv.StringPartsFromBase64(base64String, "SpaceDimElement");

            Type = (SpaceDimTypes)Conv.getIntFromParts(parts, "a");
            LightClones = Conv.getCDoubleFromParts(parts, "b");
            Level = Conv.getCDoubleFromParts(parts, "c");
            NextAt = Conv.getIntFromParts(parts, "d");
            CurrentDuration = Conv.getCDoubleFromParts(parts, "e");
            SpreadRatio = Conv.getIntFromParts(parts, "f");
        }

        public override string ToString()
        {
            return Type + ": " + Level;
        }

        /// <summary>
        /// Init sets this back to 0.05 and then scales it for each type.
        /// </summary>
        private CDouble BonusPerLevel = 0.1;
        public CDouble DurationLv1 = 60000000;
        public CDouble LevelCap = 2000;
        public CDouble BonusMultiplier = 1;
        /// <summary>
        /// Level used for the bonus, after the cap, the soft cap and the ASC bonus.
        /// </summary>
        public CDouble LevelValue = 0;
        /// <summary>
        /// The next track is the element whose enum value is exactly one higher.
        /// </summary>
        private bool IsNextType(SpaceDimElement x)
        {
            return x.Type == Type + 1;
        }

        private bool IsFollowingType(SpaceDimElement x)
        {
            return x.Type == Type + 1;
        }

        public CDouble TotalBonusPercent => BonusPerLevel * LevelValue;

        /// <summary>
        /// Level plus 2 per finished ASC, at most 50 extra, whenever App.State exists.
        /// </summary>
        public CDouble TotalLevel
        {
            get
            {
                var total = Level;
                if (App.State != null && App.State.Statistic.ASCsFinished > 0)
                {
                    total += Check.MinMax(App.State.Statistic.ASCsFinished * 2, 0, 50);
                }
                return total;
            }
        }

        public void Init(SpaceDim spaceDim, GameState state = null)
        {
            // Finished Ultimate Gods challenges raise this factor by 2% each. At 20 or more it is
            // 1.5 instead of the 1.4 the formula would give.
            var baalPowerMulti = App.BaalPowerMulti;
            if (state != null)
            {
                var multi = 1 + state.Statistic.UltimateGodsChallengesFinished * 0.02;
                if (state.Statistic.UltimateGodsChallengesFinished >= 20)
                {
                    multi = 1.5;
                }

                baalPowerMulti *= multi;
            }

            Name = Conv.SpaceBeforeUppercase(Type.ToString());
            BonusPerLevel = 0.05;
            var isInPercent = true;
            LevelCap = 2000;
            // Twenty finished SpaceDim challenges effectively lift the level cap.
            if (state != null && state.Statistic.SpaceDimChallengesFinished >= 20)
            {
                LevelCap = 99999999999;
            }

            var softCapCalculation = false;
            var valLev = Level;
            // With the 2000 cap, any level above 2000 counts as 2000. With the cap lifted, levels
            // past 2500 on types outside this list are softened. Each piece starts where the last
            // ends: 2500 gives about 2501, and at 10,000 both 1978 + 10000^0.8 and 2932 +
            // 10000^0.7 give about 3563.
            if (LevelCap == 2000 && Level > 2000)
            {
                valLev = 2000;
            }
            else if (LevelCap > 2000 && Level > 2500 && Type != SpaceDimTypes.ControlledEntropy &&
                     Type != SpaceDimTypes.FusionTorch && Type != SpaceDimTypes.FusionRetrofitting &&
                     Type != SpaceDimTypes.DimensionBeamer && Type != SpaceDimTypes.HyperlaneEngine &&
                     Type != SpaceDimTypes.SentientLattice)
            {
                softCapCalculation = true;
                valLev = 1978 + Math.Pow(Level.Double, 0.8);
                if (Level > 10000000)
                {
                    valLev = 17782 + Math.Pow(Level.Double, 0.5);
                }
                else if (Level > 100000)
                {
                    valLev = 5095 + Math.Pow(Level.Double, 0.6);
                }
                else if (Level > 10000)
                {
                    valLev = 2932 + Math.Pow(Level.Double, 0.7);
                }
            }

            LevelValue = Check.MinMax(valLev, 0, LevelCap);
            // The ASC bonus is added after the clamp, so an unlocked track can go beyond LevelCap.
            if (state != null && IsUnlocked(state))
            {
                LevelValue += Check.MinMax(state.Statistic.ASCsFinished * 2, 0, 50);
            }

            // Each type scales BonusPerLevel and writes one SpaceDim field; percentages become
            // multipliers of 1 + percent/100. Example: QuantumGenesis gives 0.025% per level, so
            // 400 levels set MultiCreationSpeed to 1.1. With a state, some types also refresh the
            // values that depend on their field.
            switch (Type)
            {
                case SpaceDimTypes.None:
                    BaseDesc = "Mission impossible.";
                    break;
                case SpaceDimTypes.ControlledEntropy:
                    BonusPerLevel *= 5;
                    spaceDim.BonusTBS = BonusPerLevel * LevelValue;
                    BaseDesc = "Increases the critical damage of TBS by " + BonusPerLevel.ToGuiText(false, 4) +
                               "% per level.";
                    break;
                case SpaceDimTypes.QuantumGenesis:
                    BonusPerLevel *= 0.5;
                    spaceDim.MultiCreationSpeed = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases your creating speed by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.FusionTorch:
                    BonusPerLevel *= 3;
                    spaceDim.MultiDivGenWorker = 1 + BonusPerLevel * LevelValue / 100;
                    state?.Generator.SetClonesForCapMax(state);
                    BaseDesc = "Your clones will add " + BonusPerLevel.ToGuiText(false, 4) +
                               "% more stones per level to the divinity generator.";
                    break;
                case SpaceDimTypes.FusionRetrofitting:
                    BonusPerLevel *= 3;
                    spaceDim.DivGenMaxPercent = 400 + BonusPerLevel * LevelValue;
                    if (state != null)
                    {
                        if (state.Statistic.DivGenChallengesFinished > 0)
                        {
                            spaceDim.DivGenMaxPercent += 5 * Check.MinMax(state.Statistic.DivGenChallengesFinished, 1, 25);
                        }

                        state.Generator.SetClonesForCapMax(state);
                    }
                    BaseDesc = "Increases the maximum bonus of extra worker clones at your divinity generator by " +
                               BonusPerLevel.ToGuiText(false, 4) + "% per level.\nThe bonus from Div Gen Challenges is additive to that.";
                    break;
                case SpaceDimTypes.DysonHarvester:
                    BonusPerLevel *= 3;
                    spaceDim.ExtraGodPowerUBs = BonusPerLevel * LevelValue;
                    BaseDesc = "Increases the god power from Ultimate Beings by " +
                               BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.HiveMind:
                    BonusPerLevel *= 0.3;
                    spaceDim.MultiPetDungeonExp = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the experience your pets receive in dungeons by " +
                               BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.AssemblyMatrix:
                    BonusPerLevel *= 0.5;
                    spaceDim.MultiBuildSpeed = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases your build speed by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.WormholeNetwork:
                    spaceDim.MultiBlackHoles = 1 + BonusPerLevel * LevelValue / 100;
                    state?.SetBHGPHour();
                    BaseDesc = "Increases the passive god power generation from black holes by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.FocusingAmplifier:
                    BonusPerLevel *= 0.5;
                    spaceDim.MultiCrystalPower = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the effect of crystal power by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    state?.PremiumBoni.SetCrystalPowerMulti(state);
                    break;
                case SpaceDimTypes.DimensionBeamer:
                    spaceDim.MultiUBV4Damage = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Unlocks Ultimate Beings V4 on the planet tab. Higher levels will increase the damage you do against them by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.ExpandedAwareness:
                    BonusPerLevel *= 0.5;
                    spaceDim.MultiBaalPower = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the baal power dropped from P.Baals by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.RecursiveMemory:
                    BonusPerLevel *= 0.25;
                    spaceDim.MultiMightSpeed = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the training speed for Might by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.GeneSplicing:
                    BonusPerLevel *= 0.5;
                    spaceDim.MultiPetFeeding = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the growth you get from feeding pets by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.HyperlaneEngine:
                    spaceDim.MultiTimeMultiplier = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the time based rebirth multipliers by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.SubstrateAnalysis:
                    BonusPerLevel *= 0.2;
                    spaceDim.MultiPetStones = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the pet stones you get from item campaigns by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.SentientLattice:
                    spaceDim.MultiEquippedCrystals = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the main stat bonuses of equipped crystals by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.MatterCompiler:
                    spaceDim.MultiCreationCount = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases Creation Count by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.TimelineManipulation:
                    BonusPerLevel *= 0.2;
                    spaceDim.MultiDungeonDropRate = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases drop rate in dungeons by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.SymbioticLink:
                    BonusPerLevel *= 0.3;
                    spaceDim.MultiPetStats = 1 + BonusPerLevel * LevelValue / 100;
                    BaseDesc = "Increases the stats pets will gain from growth by " + BonusPerLevel.ToGuiText(false, 4) + "% per level.";
                    break;
                case SpaceDimTypes.SelfReplicatingAI:
                    // An absolute amount, not a percentage. If baalPowerMulti is 1, each level
                    // adds 0.01 per hour, so 100 levels give 1 per hour.
                    BonusPerLevel = BonusPerLevel * 0.2 * baalPowerMulti;
                    spaceDim.BaalPowerPerHour = BonusPerLevel * LevelValue;
                    isInPercent = false;
                    BaseDesc = "Generates " + BonusPerLevel.ToGuiText(false, 4) + " Baal Power per level, per hour. If less than 1, there is a chance it creates Baal Power.NEXTBP";
                    break;
            }

            if (LevelCap == 2000)
            {
                BaseDesc += " Capped at level " + LevelCap + ".";
            }

            if (softCapCalculation)
            {
                BaseDesc +=
                    " Bonus is decreased after level 2500 (1978 + Level ^0.8). This decreases to (2932 + Level ^0.7) after 10k levels, to (5095 + Level ^0.6) after 100k levels and to (17782 + Level ^0.5) after 10m levels.";
            }

            // For SelfReplicatingAI the total is Baal power per hour, so no percent sign is added.
            BaseDesc += "\nTotal: " + TotalBonusPercent.ToGuiText();
            if (isInPercent)
            {
                BaseDesc += "%";
            }

            // Does nothing without a state, as happens on load.
            SetTotalDuration(state);
        }

        public string Description
        {
            get
            {
                // Returns the cached text unless a level change or duration update has asked for a
                // rebuild.
                if (!string.IsNullOrEmpty(Desc) && !ShouldUpdateText)
                {
                    return Desc;
                }

                Desc = BaseDesc + "lowerText" + DurationInfo;

                if (App.State != null && App.State.UBV4Battle.CurrentDuration > 10 && !App.State.GameSettings.UBV4ManualLightClones &&
                    !App.State.UBV4Battle.AllBeaten)
                {
                    Desc += "\nLeveling won't progress because an UBV4 battle is started.";
                }

                if (NextAt > Level && LightClones > 0)
                {
                    // Estimates the time to reach NextAt. Level k takes base × (k + 1) / clones,
                    // and these are summed from the current level up to NextAt − 1, minus the
                    // progress already made. Example: at level 0 with NextAt 2, base 60,000,000
                    // and one clone, the result is 60M + 120M = 180M ms.
                    var timeForMaxSpeed = ((SpaceDim.BaseDuration(App.State) * (1 + Level) / LightClones)).ToInt();
                    var timeForLevelUp = ((NextAt + Level + 1) * (NextAt - Level) / 2 * timeForMaxSpeed / (Level + 1) -
                        CurrentDuration / LightClones);
                    Desc += "\nTime until level " + NextAt + ": " + Conv.MsToGuiText(timeForLevelUp);
                }
                ShouldUpdateText = false;

                return Desc;
            }
        }

        /// <summary>
        /// A track unlocks when PrinnyBaal's level is above 5 times its enum value, so value 3
        /// needs level 16. EarlySpaceDim also unlocks it unless a GP reset challenge has started;
        /// in LCC, SelfReplicatingAI ignores that second route.
        /// </summary>
        public bool IsUnlocked(GameState state)
        {
            if (Type == SpaceDimTypes.SelfReplicatingAI && state.Statistic.Challenge == ChallengeType.LCC)
            {
                return state.PrinnyBaal.Level > (int)Type * 5;
            }

            return state.PrinnyBaal.Level > (int)Type * 5 || state.Ext.EarlySpaceDim && !state.Statistic.HasStartedGPResetChallenge;
        }

        /// <summary>
        /// Share of the current level already done.
        /// </summary>
        public CDouble getPercent()
        {
            return CurrentDuration / TotalDuration;
        }

        private string DurationInfo
        {
            get
            {
                var countOfClones = LightClones;
                if (countOfClones == 0)
                {
                    // With no clones assigned, the tooltip shows times for the count set in
                    // TooltipCloneSetting.
                    countOfClones = App.State.GameSettings.TooltipCloneSetting;
                }

                if (TotalDuration == 999999999)
                {
                    SetTotalDuration(App.State);
                }

                var durationInMs = (TotalDuration - CurrentDuration) / countOfClones;

                return "Time to level up: " + Conv.MsToGuiText(durationInMs) +
                       $" ({countOfClones.CommaFormatted} Light Clones)";
            }
        }

        public void SetTotalDuration(GameState state)
        {
            if (state is null)
            {
                return;
            }
            // Each level costs (1 + Level) base durations, so level 4 needs five.
            TotalDuration = SpaceDim.BaseDuration(state) * (1 + Level);
            ShouldUpdateText = true;
        }

        /// <summary>
        /// Each light clone adds ms of progress; every TotalDuration of progress is one level (up
        /// to NextAt). A track at its NextAt first hands its clones on to the next track whose
        /// NextAt is not reached, or back to the idle ones. Nothing moves on a track that is not
        /// unlocked, or while an UBV4 fight uses all light clones.
        /// </summary>
        public void UpdateDuration(SpaceDim spaceDim, GameState state, long ms)
        {
            if (LightClones <= 0 || !IsUnlocked(state) || state.UBV4Battle.CurrentDuration > 10 && !state.GameSettings.UBV4ManualLightClones &&
                !state.UBV4Battle.AllBeaten)
            {
                return;
            }

            // A track at its target gives all its clones to the first later type that is unlocked
            // and below its own target. If there is none, the clones stay idle.
            if (NextAt > 0 && Level >= NextAt)
            {
                var clones = LightClones;
                RemoveClones(state, clones);
                var next = this;
                do
                {
                    next = spaceDim.Elements.Find(x => next.IsNextType(x));
                }
                while (next != null && (next.NextAt != 0 && next.NextAt <= next.Level || !next.IsUnlocked(state)));

                next?.AddClones(state, clones);
                ShouldUpdateText = true;
                return;
            }

            // Example: with TotalDuration 60,000,000, 1,000 clones over 100,000 ms add 100M, which
            // makes 1 level with 40M carried over.
            CurrentDuration += LightClones * ms;
            var levels = (CurrentDuration / TotalDuration).Floored;
            if (levels <= 0)
            {
                return;
            }

            CurrentDuration -= levels * TotalDuration;
            // If the gain would pass NextAt, the level stops exactly at the target and the
            // leftover progress is dropped.
            if (NextAt > Level && levels > NextAt - Level)
            {
                levels = NextAt - Level;
                CurrentDuration = 0;
            }

            Level += levels;
            spaceDim.TotalLevels += levels;
            // Recomputes the bonus and the longer TotalDuration for the new level.
            Init(spaceDim, state);
        }

        public void AddClones(GameState state, CDouble count)
        {
            if (count < 0)
            {
                return;
            }

            // The clones added are capped by the freshly counted idle pool; negative counts are
            // ignored.
            state.SpaceDim.SetIdleClones(state);
            if (state.SpaceDim.IdleClones < count)
            {
                count = state.SpaceDim.IdleClones;
            }

            LightClones += count;
            state.SpaceDim.IdleClones -= count;
        }

        public void RemoveClones(GameState state, CDouble count)
        {
            if (count < 0)
            {
                return;
            }
            // At most this track's own clones are removed, and the idle pool is then recounted.
            if (count > LightClones)
            {
                count = LightClones;
            }

            LightClones -= count;
            state.SpaceDim.SetIdleClones(state);
        }
    }
}
