/*
 * Supplies the list and rule logic for challenges. InitHardMode looks up the saved extra record
 * for a challenge type, then fills in the hard-mode goal, texts and unlock flag for five types.
 * SetUCCReward writes a set of static reward values from the count of finished Ultimate Challenge
 * Challenges, and GetUCCReward reads them back by type. GetChallenges builds a fixed list for each
 * rebirth group, except the Rec group, which GetRecChallenges filters by the player's progress and
 * cuts down to a few entries. FinishAAC consumes a static flag to end an achievement challenge.
 */
using Assets.Scripts.Gui;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Helper;
using UnityEngine;
using Check = Assets.Scripts.Helper.Check;

namespace Assets.Scripts.Data
{
public partial class Challenge
{
    #region HardMode
    /// <summary>
    /// Fills the hard-mode properties of this instance for one challenge type. Only UUC, DRC, BHC,
    /// UGC and SAC get goals, texts and unlock flags here. Any other type keeps the HardMode read
    /// from its saved extra and whatever values its other hard-mode properties already hold.
    /// </summary>
    private void InitHardMode(ChallengeType type, GameState state)
    {
        ChallengeExtra extra = null;
        // The loop does not break, so if several saved extras share the type, the last match
        // supplies HardMode and completions.
        foreach (var ex in state.Statistic.ChallengeExtras)
        {
            if (ex.Type == type)
            {
                extra = ex;
                // For the five switched types this value is overwritten below by a fixed
                // HardModeType. Only other types keep the saved value.
                HardMode = ex.HardMode;
            }
        }

        // A type with no saved record gets a fresh local extra that has only its Type set. It is
        // used here just to read completions and is not added to ChallengeExtras.
        if (extra == null)
        {
            extra = new ChallengeExtra {Type = type};
        }

        // Set for every type, including those with no case in the switch.
        RewardDescriptionHard = "You will receive 1 hard mode challenge point.";
        CDouble goal = 0;
        // The goals below all scale with this completion count, so each hard-mode finish raises
        // the next target.
        HardModeCompletions = extra.Completions;
        switch (type)
        {
            case ChallengeType.UUC:
                // The goal triples with each completion: 0 completions give 3^1 = 3 universes, and
                // 2 completions give 3^3 = 27.
                goal = Math.Pow(3, HardModeCompletions.Double + 1);
                GoalToFinishDescriptionHard = $"Create {goal.GuiText} universes.";
                UnlockInfoHard = $"This will be unlocked if you finished 45 {Name}s.";
                IsHardUnlocked = state.Statistic.UniverseChallengesFinished >= 45;
                HasHardMode = true;
                HardMode = HardModeType.HigherGoal;
                break;
            case ChallengeType.DRC:
                // The goal grows linearly: 0 completions give V10, and 3 completions give 10 + 30
                // = V40.
                goal = 10 + HardModeCompletions*10;
                GoalToFinishDescriptionHard = $"Defeat P.Baal V{goal.GuiText}.";
                UnlockInfoHard = $"This will be unlocked if you finished 25 {Name}s.";
                IsHardUnlocked = state.Statistic.DoubleRebirthChallengesFinished >= 25;
                HasHardMode = true;
                HardMode = HardModeType.HigherGoal;
                break;
            case ChallengeType.BHC:
                // The completion count is taken as an int and the result is floored. 0 completions
                // give floor(1.5) = 1, and 3 completions give floor(5.0625) = 5. The same number
                // is used for both the black hole count and the upgrade count.
                goal = ((CDouble)Math.Pow(1.5, HardModeCompletions.ToInt() + 1)).Floored;
                GoalToFinishDescriptionHard = $"Create {goal.GuiText} Black Hole(s) with {goal.GuiText} upgrade(s).\nWhile in this challenge, only building speed and creating speed from god power helps. All other modifications are useless.";
                UnlockInfoHard = $"This will be unlocked if you finished 40 {Name}s.";
                IsHardUnlocked = state.Statistic.BlackHoleChallengesFinished >= 40;
                HasHardMode = true;
                HardMode = HardModeType.Mixed;
                break;
            case ChallengeType.UGC:
                // This goal lives only in its own local and is never stored in goal. With 0
                // completions it reads V10, and with 4 it reads V14.
                var goal3 = HardModeCompletions + 10;
                GoalToFinishDescriptionHard = $"Defeat P.Baal V{goal3.GuiText}." +
                                        "\n + Gods are 6 (+0.5 * completions)^number of current god as strong. The base multiplier from all monuments is reduced to 1 (like Mighty Statues).";
                UnlockInfoHard = $"This will be unlocked if you finished 20 {Name}s.";
                IsHardUnlocked = state.Statistic.UltimateGodsChallengesFinished >= 20;
                HasHardMode = true;
                HardMode = HardModeType.Mixed;
                break;
            case ChallengeType.SAC:
                var bar = HardModeCompletions.ToInt() + 1;
                // The level target grows as (completions + 1)^1.8 times 300. 0 completions give
                // 300, and 1 completion gives about 3.48 × 300 ≈ 1045.
                goal = (CDouble) Math.Pow(bar, 1.8) * 300;
                GoalToFinishDescriptionHard = "Level up each SpaceDim Element to at least level "
                                        + goal.GuiText + ".\n";
                UnlockInfoHard = $"This will be unlocked if you finished 25 {Name}s.";
                IsHardUnlocked = state.Statistic.ASCsFinished >= 25;
                HasHardMode = true;
                HardMode = HardModeType.HigherGoal;
                break;
        }
    }
    #endregion

    /// <summary>
    /// Recomputes the static reward values from n, the number of finished Ultimate Challenge
    /// Challenges. When n is 0 nothing is written, so earlier values stay as they were.
    /// </summary>
    public static void SetUCCReward(GameState state)
    {
        if(state.Statistic.UltimateChallengeChallengesFinished > 0)
        {
            // Each tier is 3n shifted down by 10 more than the one before, then bounded by 0 and
            // 10, so the tiers fill one after another. With n = 1, UUC is 3. With n = 4, 3n = 12
            // is capped to 10 and PMC starts at 2.
            UUC = Check.MinMax(state.Statistic.UltimateChallengeChallengesFinished * 3, 0, 10);
            PMC = Check.MinMax(state.Statistic.UltimateChallengeChallengesFinished * 3 - 10, 0, 10);
            NDC = Check.MinMax(state.Statistic.UltimateChallengeChallengesFinished * 3 - 20, 0, 10);
            OKC = Check.MinMax(state.Statistic.UltimateChallengeChallengesFinished * 3 - 30, 0, 10);
            DRC = Check.MinMax(state.Statistic.UltimateChallengeChallengesFinished * 3 - 40, 0, 10);
            // The last tier reaches its cap at n = 20, since 60 − 50 = 10. That matches the point
            // where the flat bonuses below switch on.
            CBC = Check.MinMax(state.Statistic.UltimateChallengeChallengesFinished * 3 - 50, 0, 10);
            // These three rewards are all-or-nothing at 5 once n reaches 20. Below 20 they are
            // left untouched.
            if(state.Statistic.UltimateChallengeChallengesFinished >= 20)
            {
                GSC = 5;
                AAC = 5;
                CPC = 5;
            }
        }
    }

    /// <summary>
    /// Returns the value last stored by SetUCCReward for the nine rewarded types. Before any
    /// SetUCCReward call that wrote them, it returns whatever the static fields hold.
    /// </summary>
    public static CDouble GetUCCReward(ChallengeType type)
    {
        if (type == ChallengeType.UUC) return UUC;
        if (type == ChallengeType.PMC) return PMC;
        if (type == ChallengeType.NDC) return NDC;
        if (type == ChallengeType.OKC) return OKC;
        if (type == ChallengeType.DRC) return DRC;
        if (type == ChallengeType.CBC) return CBC;
        if (type == ChallengeType.GSC) return GSC;
        if (type == ChallengeType.AAC) return AAC;
        if (type == ChallengeType.CPC) return CPC;
        // Every type without a UCC reward gets 0.
        return 0;
    }

    /// <summary>
    /// Builds fresh Challenge instances for one rebirth group. Every call constructs new objects
    /// against the given state, so the result reflects that state at call time. A group with no
    /// case returns an empty list.
    /// </summary>
    public static List<Challenge> GetChallenges(ChallengeRebirthType type, GameState state)
    {
        List<Challenge> list = new List<Challenge>();
        switch (type)
        {
            // The Rec group is not fixed. It is chosen from the player's progress and cut down to
            // a few entries.
            case ChallengeRebirthType.Rec:
                list = GetRecChallenges(state);
                break;
            case ChallengeRebirthType.Unlimited:
                list.Add(new Challenge(ChallengeType.OC, state));
                list.Add(new Challenge(ChallengeType.TGC, state));
                list.Add(new Challenge(ChallengeType.UOC, state));
                list.Add(new Challenge(ChallengeType.UBHC, state));
                list.Add(new Challenge(ChallengeType.UCC, state));
                break;
            // The order of these Add calls is the order of the returned list.
            case ChallengeRebirthType.Normal:
                list.Add(new Challenge(ChallengeType.GPC, state));
                list.Add(new Challenge(ChallengeType.UUC, state));
                list.Add(new Challenge(ChallengeType.MMC, state));
                list.Add(new Challenge(ChallengeType.AAC, state));
                list.Add(new Challenge(ChallengeType.BHC, state));
                list.Add(new Challenge(ChallengeType.UPC, state));
                list.Add(new Challenge(ChallengeType.PLC, state));
                list.Add(new Challenge(ChallengeType.CPC, state));
                list.Add(new Challenge(ChallengeType.TMC, state));
                list.Add(new Challenge(ChallengeType.MAC, state));
                list.Add(new Challenge(ChallengeType.PUC, state));
                list.Add(new Challenge(ChallengeType.PMC, state));
                list.Add(new Challenge(ChallengeType.OKBHC, state));
                list.Add(new Challenge(ChallengeType.UBV2C, state));
                list.Add(new Challenge(ChallengeType.UBV4C, state));
                list.Add(new Challenge(ChallengeType.NDMC, state));
                list.Add(new Challenge(ChallengeType.GGC, state));
                list.Add(new Challenge(ChallengeType.DGC, state));
                list.Add(new Challenge(ChallengeType.MCC, state));
                list.Add(new Challenge(ChallengeType.SDC, state));
                list.Add(new Challenge(ChallengeType.SAC, state));
                list.Add(new Challenge(ChallengeType.TLC, state));
                list.Add(new Challenge(ChallengeType.UfCC, state));
                list.Add(new Challenge(ChallengeType.USC, state));
                list.Add(new Challenge(ChallengeType.UMC, state));
                list.Add(new Challenge(ChallengeType.EMC, state));
                list.Add(new Challenge(ChallengeType.SDGC, state));
                list.Add(new Challenge(ChallengeType.BSC, state));
                break;
            case ChallengeRebirthType.DRC:
                list.Add(new Challenge(ChallengeType.DRC, state));
                list.Add(new Challenge(ChallengeType.GSC, state));
                list.Add(new Challenge(ChallengeType.TGSC, state));
                list.Add(new Challenge(ChallengeType.MQC, state));
                list.Add(new Challenge(ChallengeType.NDC, state));
                list.Add(new Challenge(ChallengeType.UGC, state));
                list.Add(new Challenge(ChallengeType.LCC, state));
                list.Add(new Challenge(ChallengeType.SDRC, state));
                list.Add(new Challenge(ChallengeType.OKC, state));
                list.Add(new Challenge(ChallengeType.NTC, state));
                list.Add(new Challenge(ChallengeType.OCCC, state));
                list.Add(new Challenge(ChallengeType.NRC, state));
                list.Add(new Challenge(ChallengeType.PBC, state));
                list.Add(new Challenge(ChallengeType.NRDC, state));
                list.Add(new Challenge(ChallengeType.NRCPC, state));
                break;
            case ChallengeRebirthType.GPReset:
                list.Add(new Challenge(ChallengeType.UBC, state));
                list.Add(new Challenge(ChallengeType.PGC, state));
                list.Add(new Challenge(ChallengeType.CBC, state));
                list.Add(new Challenge(ChallengeType.UAC, state));
                break;
            case ChallengeRebirthType.Day:
                list.Add(new Challenge(ChallengeType.DBC, state));
                list.Add(new Challenge(ChallengeType.DUC, state));
                list.Add(new Challenge(ChallengeType.DPC, state));
                list.Add(new Challenge(ChallengeType.DMC, state));
                list.Add(new Challenge(ChallengeType.DNDC, state));
                list.Add(new Challenge(ChallengeType.DNRC, state));
                list.Add(new Challenge(ChallengeType.DGPC, state));
                list.Add(new Challenge(ChallengeType.DMVC, state));
                list.Add(new Challenge(ChallengeType.DEBC, state));
                list.Add(new Challenge(ChallengeType.RTI, state));
                break;
            // Holds every type listed in the Normal, Unlimited, DRC, GPReset and Day groups, each
            // exactly once, in a different order of its own. A type added to one of those groups
            // has to be added here as well, or it will be missing from the full list.
            case ChallengeRebirthType.All:
                list.Add(new Challenge(ChallengeType.GPC, state));
                list.Add(new Challenge(ChallengeType.UUC, state));
                list.Add(new Challenge(ChallengeType.MMC, state));
                list.Add(new Challenge(ChallengeType.AAC, state));
                list.Add(new Challenge(ChallengeType.BHC, state));
                list.Add(new Challenge(ChallengeType.UBHC, state));
                list.Add(new Challenge(ChallengeType.UPC, state));
                list.Add(new Challenge(ChallengeType.PLC, state));
                list.Add(new Challenge(ChallengeType.CPC, state));
                list.Add(new Challenge(ChallengeType.TMC, state));
                list.Add(new Challenge(ChallengeType.MAC, state));
                list.Add(new Challenge(ChallengeType.PUC, state));
                list.Add(new Challenge(ChallengeType.PMC, state));
                list.Add(new Challenge(ChallengeType.OKBHC, state));
                list.Add(new Challenge(ChallengeType.UBV2C, state));
                list.Add(new Challenge(ChallengeType.UBV4C, state));
                list.Add(new Challenge(ChallengeType.NDMC, state));
                list.Add(new Challenge(ChallengeType.DGC, state));
                list.Add(new Challenge(ChallengeType.MCC, state));
                list.Add(new Challenge(ChallengeType.TLC, state));
                list.Add(new Challenge(ChallengeType.UfCC, state));
                list.Add(new Challenge(ChallengeType.SDC, state));
                list.Add(new Challenge(ChallengeType.SAC, state));
                list.Add(new Challenge(ChallengeType.OC, state));
                list.Add(new Challenge(ChallengeType.UOC, state));
                list.Add(new Challenge(ChallengeType.TGC, state));
                list.Add(new Challenge(ChallengeType.USC, state));
                list.Add(new Challenge(ChallengeType.DRC, state));
                list.Add(new Challenge(ChallengeType.NTC, state));
                list.Add(new Challenge(ChallengeType.GSC, state));
                list.Add(new Challenge(ChallengeType.TGSC, state));
                list.Add(new Challenge(ChallengeType.MQC, state));
                list.Add(new Challenge(ChallengeType.NDC, state));
                list.Add(new Challenge(ChallengeType.UGC, state));
                list.Add(new Challenge(ChallengeType.LCC, state));
                list.Add(new Challenge(ChallengeType.SDRC, state));
                list.Add(new Challenge(ChallengeType.OKC, state));
                list.Add(new Challenge(ChallengeType.OCCC, state));
                list.Add(new Challenge(ChallengeType.NRC, state));
                list.Add(new Challenge(ChallengeType.PBC, state));
                list.Add(new Challenge(ChallengeType.NRDC, state));
                list.Add(new Challenge(ChallengeType.NRCPC, state));
                list.Add(new Challenge(ChallengeType.GGC, state));
                list.Add(new Challenge(ChallengeType.UBC, state));
                list.Add(new Challenge(ChallengeType.PGC, state));
                list.Add(new Challenge(ChallengeType.CBC, state));
                list.Add(new Challenge(ChallengeType.UAC, state));
                list.Add(new Challenge(ChallengeType.UCC, state));
                list.Add(new Challenge(ChallengeType.EMC, state));
                list.Add(new Challenge(ChallengeType.UMC, state));
                list.Add(new Challenge(ChallengeType.DBC, state));
                list.Add(new Challenge(ChallengeType.DUC, state));
                list.Add(new Challenge(ChallengeType.DPC, state));
                list.Add(new Challenge(ChallengeType.DMC, state));
                list.Add(new Challenge(ChallengeType.DNDC, state));
                list.Add(new Challenge(ChallengeType.DNRC, state));
                list.Add(new Challenge(ChallengeType.DGPC, state));
                list.Add(new Challenge(ChallengeType.SDGC, state));
                list.Add(new Challenge(ChallengeType.BSC, state));
                list.Add(new Challenge(ChallengeType.DMVC, state));
                list.Add(new Challenge(ChallengeType.DEBC, state));
                list.Add(new Challenge(ChallengeType.RTI, state));
                break;
        }

        return list;
    }

    /// <summary>
    /// Picks the challenges currently suggested for the player. Each check below adds a type when
    /// its progress rule holds, and the checks run in priority order because only the first seven
    /// matches are kept at the end. Several types appear twice as tiers, where the second check
    /// continues once the first tier's count is passed. The tiers sit further down, so they rank
    /// lower.
    /// </summary>
    public static List<Challenge> GetRecChallenges(GameState state)
    {
        List<Challenge> list = new List<Challenge>();
        // While an Ultimate Challenge Challenge run is active, no suggestions are made at all, not
        // even the point-based extras at the end.
        if(state.Statistic.HasStartedUCC)
        {
            return list;
        }

        // Counts read through stats come from the global App.State, while other checks read the
        // passed state. The results agree only when state is App.State.
        var stats = App.State.Statistic;
        // A count below double.Epsilon in absolute value means exactly zero, so this day challenge
        // is offered only until it has been finished once.
        if (Math.Abs(stats.DayPetChallengesFinished) < double.Epsilon)
        {
            list.Add(new Challenge(ChallengeType.DPC, state));
        }

        // UBC is offered as a first step only while it, the Arty challenge and the universe
        // challenge are all unfinished, and after at least one DRC. Later UBC finishes are handled
        // by the tier further down.
        if (Math.Abs(stats.UltimateBaalChallengesFinished) < double.Epsilon &&
            Math.Abs(stats.ArtyChallengesFinished) < double.Epsilon &&
            Math.Abs(stats.UniverseChallengesFinished) < double.Epsilon &&
            stats.DoubleRebirthChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.UBC, state));
        }

        // This is the first-time GPC entry. Counts 1 to 24 are picked up by the later GPC tier.
        if (Math.Abs(stats.GodPowerChallengesFinished) < double.Epsilon && stats.DoubleRebirthChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.GPC, state));
        }

        if (stats.UltimatePetChallengesFinished < 20 && stats.UnlockedPets >= 12)
        {
            list.Add(new Challenge(ChallengeType.UPC, state));
        }

        // PLC opens only after 20 UPC finishes, which is exactly where the UPC rule above stops
        // offering UPC.
        if (stats.UltimatePetChallengesFinished >= 20 && stats.PLCsFinished < 25)
        {
            list.Add(new Challenge(ChallengeType.PLC, state));
        }

        if (stats.DoubleRebirthChallengesFinished < 25)
        {
            list.Add(new Challenge(ChallengeType.DRC, state));
        }

        // MMC is always offered below 35 finishes. From 35 to 39 it needs more than 3000 challenge
        // points: 37 finishes with 3500 points qualifies, but 37 with 2000 does not.
        if (stats.MonumentMultiChallengesFinished < 35 ||
            (stats.ChallengePoints > 3000 && stats.MonumentMultiChallengesFinished < 40))
        {
            list.Add(new Challenge(ChallengeType.MMC, state));
        }

        // Both GSC and PBC need more than 5 DRC finishes, so a player at exactly 5 sees neither.
        if (stats.DoubleRebirthChallengesFinished > 5 && stats.GodSkipChallengesFinished < 26)
        {
            list.Add(new Challenge(ChallengeType.GSC, state));
        }

        if (stats.DoubleRebirthChallengesFinished > 5 && stats.PBaalChallengesFinished < 25)
        {
            list.Add(new Challenge(ChallengeType.PBC, state));
        }

        // Second round of DPC: it applies only when exactly one DPC is finished, so it cannot
        // clash with the zero-count DPC check at the top.
        if (stats.TotalPetGrowth > 1e6 && Math.Abs(stats.DayPetChallengesFinished - 1) < double.Epsilon)
        {
            list.Add(new Challenge(ChallengeType.DPC, state));
        }

        if (Math.Abs(stats.DayBaalChallengesFinished) < double.Epsilon && stats.HighestGodDefeated > 45)
        {
            list.Add(new Challenge(ChallengeType.DBC, state));
        }

        // RTI needs no finish yet plus both a day-Baal record and a clone count. A separate rule
        // further down can offer RTI again based on UBC progress.
        if (Math.Abs(stats.RTIChallengesFinished) < double.Epsilon && stats.HighestBaalOneDay > 10 &&
            state.Clones.MaxShadowClones >= 5e6)
        {
            list.Add(new Challenge(ChallengeType.RTI, state));
        }

        if (Math.Abs(stats.DayUniverseChallengesFinished) < double.Epsilon && state.Statistic.FastestUUCallenge > 0 &&
            state.Statistic.FastestUUCallenge < 86400000)
        {
            list.Add(new Challenge(ChallengeType.DUC, state));
        }

        // The crystal power gate reads the PremiumBoni value, not a statistic, so buying or losing
        // crystal power changes eligibility right away.
        if (stats.CrystalPowerChallengesFinished < 25 && state.PremiumBoni.CrystalPower >= 1000)
        {
            list.Add(new Challenge(ChallengeType.CPC, state));
        }

        if (state.PremiumBoni.BSFromGP > 10000 && stats.OnekChallengesFinished < 40)
        {
            list.Add(new Challenge(ChallengeType.OKC, state));
        }

        if (Math.Abs(stats.DayMightChallengesFinished) < double.Epsilon && state.Clones.MaxShadowClones >= 1e6)
        {
            list.Add(new Challenge(ChallengeType.DMC, state));
        }

        if (state.Statistic.TotalPetDungeonLevels >= 450 && state.Statistic.NoRbChallengesFinished > 0 &&
            state.Statistic.NoRebirthDungeonChallengesFinished < 20)
        {
            list.Add(new Challenge(ChallengeType.NRDC, state));
        }


        // NDC and NDMC share the same creation-count bonus gate at different levels (49 and 99).
        // CreationCountBoni is called with false both times.
        if (stats.NoDivChallengesFinished < 25 && state.PremiumBoni.CreationCountBoni(false) >= 49)
        {
            list.Add(new Challenge(ChallengeType.NDC, state));
        }

        if (stats.NoDivMonumentChallengesFinished < 10 && state.PremiumBoni.CreationCountBoni(false) >= 99)
        {
            list.Add(new Challenge(ChallengeType.NDMC, state));
        }

        // Both BHC and AAC stay hidden until at least one universe challenge is finished.
        if (stats.UniverseChallengesFinished >= 1)
        {
            if (stats.BlackHoleChallengesFinished < 40)
            {
                list.Add(new Challenge(ChallengeType.BHC, state));
            }

            // The achievement count is rounded before the comparison, so a fractional count of
            // 49.5 already counts as 50 and blocks AAC.
            if (stats.AchievementChallengesFinished.Rounded < 50)
            {
                list.Add(new Challenge(ChallengeType.AAC, state));
            }
        }

        if (stats.UBV2ChallengesFinished < 10 && stats.OnekChallengesFinished >= 40)
        {
            list.Add(new Challenge(ChallengeType.UBV2C, state));
        }

        // UUC is offered for up to 45 finishes, which is the same count that unlocks its hard
        // mode.
        if (stats.UniverseChallengesFinished < 45 && state.HomePlanet.UpgradeLevel >= 5)
        {
            list.Add(new Challenge(ChallengeType.UUC, state));
        }

        if (stats.NoRbChallengesFinished < 20 && stats.OnekChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.NRC, state));
        }

        // PMC follows NRC: it opens at 20 NRC finishes, where the first NRC rule stops offering
        // NRC.
        if (stats.PlanetMultiChallengesFinished < 50 && stats.NoRbChallengesFinished >= 20)
        {
            list.Add(new Challenge(ChallengeType.PMC, state));
        }

        if (stats.TotalMightChallengesFinished < 10 && stats.OnekChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.TMC, state));
        }

        // MAC needs more than 5 TMC finishes, so it can appear while TMC is still in its first
        // tier.
        if (stats.MightAccumulationChallengesFinished < 20 && stats.TotalMightChallengesFinished > 5)
        {
            list.Add(new Challenge(ChallengeType.MAC, state));
        }

        if (stats.PUCsFinished < 10 && stats.HighestMightOneDay > 40000)
        {
            list.Add(new Challenge(ChallengeType.PUC, state));
        }


        if (Math.Abs(stats.DayNoDivinityChallengesFinished) < double.Epsilon && state.PremiumBoni.CSFromGP > 2000)
        {
            list.Add(new Challenge(ChallengeType.DNDC, state));
        }

        if (Math.Abs(stats.OneKBlackHoleChallengesFinished) < double.Epsilon && state.PremiumBoni.BSFromGP > 100000)
        {
            list.Add(new Challenge(ChallengeType.OKBHC, state));
        }

        if (Math.Abs(stats.DayNoRebirthChallengesFinished) < double.Epsilon && state.Statistic.NoRbChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.DNRC, state));
        }

        // The first TGSC tier runs below 12 finishes and needs more than 25 GSC finishes, which is
        // where the GSC rule stops. Finishes 12 to 25 are covered by the later TGSC tier.
        if (stats.TGSCsFinished < 12 && stats.GodSkipChallengesFinished > 25)
        {
            list.Add(new Challenge(ChallengeType.TGSC, state));
        }

        if (state.Statistic.UltimateChallengeChallengesFinished >= 20 && stats.NoRbChallengesFinished < 25 &&
            stats.OnekChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.NRC, state));
        }

        // This is the GPC tier after the first finish. It covers counts 1 through 24, and at 25
        // the day GPC check below takes over.
        if (stats.GodPowerChallengesFinished < 25 && stats.GodPowerChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.GPC, state));
        }

        if (Math.Abs(stats.DayGpChallengesFinished) < double.Epsilon && state.Statistic.GodPowerChallengesFinished > 24)
        {
            list.Add(new Challenge(ChallengeType.DGPC, state));
        }

        // The second TMC tier covers 10 to 24 finishes and so continues where the first TMC rule
        // (below 10) stops.
        if (stats.TotalMightChallengesFinished >= 10 && stats.TotalMightChallengesFinished < 25 &&
            state.Statistic.OnekChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.TMC, state));
        }

        if (stats.NoDivMonumentChallengesFinished >= 10 && stats.NoDivMonumentChallengesFinished < 21)
        {
            list.Add(new Challenge(ChallengeType.NDMC, state));
        }

        if (stats.NoDivMonumentChallengesFinished >= 1 && stats.GreedyGodChallengesFinished < 25)
        {
            list.Add(new Challenge(ChallengeType.GGC, state));
        }

        // The gate mixes two sources, with crystal power counted at half weight. For example,
        // BSFromGP 60000 plus 0.5 × 80000 crystal power reaches exactly 100000 and qualifies.
        if (stats.OneKBlackHoleChallengesFinished < 20 &&
            (state.PremiumBoni.BSFromGP + state.PremiumBoni.TotalCrystalPower * 0.5) >= 100000 &&
            state.Statistic.OnekChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.OKBHC, state));
        }

        if (stats.CloneBuildupChallengesFinished < 25 && stats.DoubleRebirthChallengesFinished >= 25)
        {
            list.Add(new Challenge(ChallengeType.CBC, state));
        }

        if (stats.UltimateBlackHoleChallengesFinished < 5 && stats.BlackHoleChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.UBHC, state));
        }

        if (stats.NTCsFinished < 20 && stats.MQCFinished >= 20)
        {
            list.Add(new Challenge(ChallengeType.NTC, state));
        }

        if (stats.NRCPCChallengesFinished < 25 && state.PremiumBoni.TotalCrystalPower >= 100000)
        {
            list.Add(new Challenge(ChallengeType.NRCPC, state));
        }

        // FirstOrDefault yields null when no Book pet exists, and the null test below guards the
        // IsUnlocked read.
        var petBook = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Book);
        if (stats.DivGenChallengesFinished < 5 && petBook != null && petBook.IsUnlocked)
        {
            list.Add(new Challenge(ChallengeType.DGC, state));
        }

        if (stats.HighestUniversesOneDay < 1048576 && state.Statistic.FastestUUCallenge > 0 &&
            state.Statistic.FastestUUCallenge < 86400000)
        {
            list.Add(new Challenge(ChallengeType.DUC, state));
        }

        // UMC opens on a one-day universe record. The first UMC finish in turn opens the day
        // multiverse challenge checked next.
        if (stats.HighestUniversesOneDay > 1e6 && state.Statistic.UMCsFinished < 21)
        {
            list.Add(new Challenge(ChallengeType.UMC, state));
        }

        if (state.Statistic.UMCsFinished > 0 && Math.Abs(state.Statistic.DayMultiverseChallengesFinished) < double.Epsilon)
        {
            list.Add(new Challenge(ChallengeType.DMVC, state));
        }

        if (Math.Abs(state.Statistic.DayEBCsFinished) < double.Epsilon && state.PremiumBoni.BSFromGP >= 1e6)
        {
            list.Add(new Challenge(ChallengeType.DEBC, state));
        }

        // This UBC tier covers finishes 1 through 49 and continues the first-time UBC rule near
        // the top.
        if (stats.UltimateBaalChallengesFinished > 0 &&
            stats.UltimateBaalChallengesFinished < 50)
        {
            list.Add(new Challenge(ChallengeType.UBC, state));
        }

        if (state.SpaceDim.LightClones >= 100000 && stats.SpaceDimChallengesFinished < 20)
        {
            list.Add(new Challenge(ChallengeType.SDC, state));
        }
        if (state.Ext.EarlySpaceDim && stats.ASCsFinished < 25)
        {
            list.Add(new Challenge(ChallengeType.SAC, state));
        }

        if (stats.HighestPBaalInRTI < 50 && stats.UltimateBaalChallengesFinished > 30)
        {
            list.Add(new Challenge(ChallengeType.RTI, state));
        }

        // MCC needs four conditions at once: the crystal improvement, 50 PMC finishes (the point
        // where PMC stops being offered), an available crystal factory, and fewer than 30 MCC
        // finishes.
        if (state.PremiumBoni.HasCrystalImprovement && state.Statistic.PlanetMultiChallengesFinished >= 50 &&
            state.IsCrystalFactoryAvailable && state.Statistic.MaxCrystalChallengesFinished < 30)
        {
            list.Add(new Challenge(ChallengeType.MCC, state));
        }

        if (stats.USCsFinished < 25 && state.Statistic.HighestPBaalInRTI >= 50)
        {
            list.Add(new Challenge(ChallengeType.USC, state));
        }

        if (stats.UltimateGodsChallengesFinished < 20 && state.Statistic.RTIChallengesFinished > 0)
        {
            list.Add(new Challenge(ChallengeType.UGC, state));
        }

        if (stats.PatreonGodChallengesFinished < 25 && state.Statistic.UltimateBaalChallengesFinished > 4)
        {
            list.Add(new Challenge(ChallengeType.PGC, state));
        }

        if (stats.TGSCsFinished >= 12 && stats.TGSCsFinished < 26)
        {
            list.Add(new Challenge(ChallengeType.TGSC, state));
        }

        if (stats.UBV4ChallengesFinished < 4 && state.Statistic.FastestITRTGV4Defeat > 0)
        {
            list.Add(new Challenge(ChallengeType.UBV4C, state));
        }

        // This UBV4C check fires only at exactly 4 finishes, compared through the CDouble's double
        // value. It then needs a fastest V4 defeat below the threshold, which keeps UBV4C
        // available after the first tier (below 4) ends.
        if (Math.Abs((stats.UBV4ChallengesFinished - 4).Double) < double.Epsilon && state.Statistic.FastestITRTGV4Defeat < 64800000)
        {
            list.Add(new Challenge(ChallengeType.UBV4C, state));
        }

        // Together with the check at or above 20 further down, UCC is added on every call that
        // gets past the early return, in one slot or the other.
        if (stats.UltimateChallengeChallengesFinished < 20)
        {
            list.Add(new Challenge(ChallengeType.UCC, state));
        }

        if (stats.UltimateChallengeChallengesFinished > 19 && stats.PBaalChallengesFinished > 24 &&
            stats.PBaalChallengesFinished < 50)
        {
            list.Add(new Challenge(ChallengeType.PBC, state));
        }

        if (stats.MQCFinished < 20 && state.Statistic.DoubleRebirthChallengesFinished >= 5)
        {
            list.Add(new Challenge(ChallengeType.MQC, state));
        }

        if (stats.OneCCChallengesFinished < 25 && state.Clones.AbsoluteMaximum >= 1e7)
        {
            list.Add(new Challenge(ChallengeType.OCCC, state));
        }

        if (stats.ArtyChallengesFinished < 2 && stats.AchievementChallengesFinished >= 50 &&
            stats.OnekChallengesFinished >= 40)
        {
            list.Add(new Challenge(ChallengeType.UAC, state));
        }

        if (stats.TLCFinished < 20)
        {
            list.Add(new Challenge(ChallengeType.TLC, state));
        }

        if (stats.DivGenChallengesFinished < 25 && stats.DivGenChallengesFinished >= 5)
        {
            list.Add(new Challenge(ChallengeType.DGC, state));
        }

        if (stats.LCCFinished < 25 && state.Statistic.SpaceDimChallengesFinished >= 20)
        {
            list.Add(new Challenge(ChallengeType.LCC, state));
        }

        if (stats.SDRCsfinished < 30 && state.Statistic.LCCFinished >= 25)
        {
            list.Add(new Challenge(ChallengeType.SDRC, state));
        }

        if (stats.UfCCsinished < 25 && state.Clones.MaxShadowClones >= 20000000)
        {
            list.Add(new Challenge(ChallengeType.UfCC, state));
        }

        if (stats.BaseSpeedChallengesFinished < 25 && state.Clones.AbsoluteMaximum >= 250000000)
        {
            list.Add(new Challenge(ChallengeType.BSC, state));
        }

        if (stats.EMCsFinished < 25)
        {
            list.Add(new Challenge(ChallengeType.EMC, state));
        }

        // Once 20 UCC finishes are reached, UCC moves to this low-priority slot, so it keeps a
        // place only if fewer than seven earlier rules matched.
        if (stats.UltimateChallengeChallengesFinished >= 20)
        {
            list.Add(new Challenge(ChallengeType.UCC, state));
        }

        if (stats.UltimateBlackHoleChallengesFinished > 4)
        {
            list.Add(new Challenge(ChallengeType.UBHC, state));
        }

        if (stats.SDGCsFinished < 20)
        {
            // A first SDGC needs the first three generator upgrades at level 100000 or more, so
            // Upgrades must hold at least three entries. Once one SDGC is finished, the
            // short-circuit skips the upgrade reads.
            if (state.Statistic.SDGCsFinished > 0 || (state.Generator.Upgrades[0].Level >= 100000 &&
                state.Generator.Upgrades[1].Level >= 100000 && state.Generator.Upgrades[2].Level >= 100000))
            {
                list.Add(new Challenge(ChallengeType.SDGC, state));
            }
        }

        // Keeps at most the first seven matches in check order, so later rules are dropped when
        // earlier ones already fill the slots. With 12 matches, only the first 7 survive.
        List<Challenge> tmp = new List<Challenge>();
        for (int i = 0; i < 7; i++)
        {
            if (list.Count > i)
            {
                tmp.Add(list[i]);
            }
        }

        // The point-based extras are appended after the cut, so the result can hold up to ten
        // entries. For example, 16000 points with a finished day multiverse challenge adds OC, TGC
        // and UOC to the seven.
        if (state.Statistic.ChallengePoints > 10000)
        {
            tmp.Add(new Challenge(ChallengeType.OC, state));
        }

        if (state.Statistic.ChallengePoints > 15000)
        {
            tmp.Add(new Challenge(ChallengeType.TGC, state));
        }

        // UOC shares OC's 10000-point gate but also needs at least one finished day multiverse
        // challenge.
        if (state.Statistic.ChallengePoints > 10000 && state.Statistic.DayMultiverseChallengesFinished > 0)
        {
            tmp.Add(new Challenge(ChallengeType.UOC, state));
        }

        return tmp;
    }

    /// <summary>
    /// Ends an active achievement challenge once the static HasFinishedAllAchievements flag has
    /// been raised. It returns true whenever it consumes that flag, and false otherwise.
    /// </summary>
    private static bool FinishAAC(GameState state)
    {
        // Returns false with no side effects unless the current challenge is AAC and the flag is
        // set.
        if (state.Statistic.Challenge != ChallengeType.AAC || !HasFinishedAllAchievements)
        {
            return false;
        }

        // The flag is cleared before the UCC branch, so each raise of the flag is consumed by
        // exactly one call, and later calls return false until it is set again.
        HasFinishedAllAchievements = false;
        // During a UCC run the challenge still counts as done, but the AAC count is not raised and
        // no toast is shown.
        if (state.Statistic.HasStartedUCC)
        {
            return true;
        }

        // Raising this count is what both raises the achievement multiplier named in the toast and
        // moves AAC toward the 50-finish cap used in GetRecChallenges.
        state.Statistic.AchievementChallengesFinished++;
        GuiBase.ShowToast("You finished your Achievement Challenge! Your achievements will now increase your multiplier by 1% more.");
        return true;
    }
}

}
