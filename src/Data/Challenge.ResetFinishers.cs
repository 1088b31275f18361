/*
 * Decides whether the running challenge is complete and, if it is, pays out its reward and writes
 * back the game state changed for the challenge. Each method first checks that
 * `state.Statistic.Challenge` matches its own challenge type and that its goal is met, and
 * otherwise returns false without changing anything. A met goal may record a new best time or
 * score and submit it to a leaderboard. Several methods restore saved pre-challenge values: the
 * premium snapshot string, clone caps and minimum god power. When `HasStartedUCC` is set, each
 * method returns true at its own point, so any step placed after that check is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    public partial class Challenge
    {
        /// <summary>
        /// Needs the NRC challenge and a defeated Baal. From the 20th to the 24th completion
        /// outside UCC, P.Baal's level must also pass a growing bar. God power is granted even
        /// under UCC, but the completion counter and toast are not.
        /// </summary>
        static bool FinishNRC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.NRC || !state.IsBaalDefeated())
            {
                return false;
            }
            // The bar is finished minus 19. At 22 finished the required level is 3, so P.Baal must
            // be at level 4 or higher. From 25 finishes on, no level is required.
            if (state.Statistic.NoRbChallengesFinished < 25 && state.Statistic.NoRbChallengesFinished >= 20 && !state.Statistic.HasStartedUCC)
            {
                var requiredPBaalLevel = (state.Statistic.NoRbChallengesFinished - 19).ToInt();
                if (state.PrinnyBaal.Level <= requiredPBaalLevel)
                {
                    return false;
                }
            }
            // A value of zero or less means no time has been recorded yet. The time is kept in
            // milliseconds and submitted in whole seconds.
            if (state.Statistic.FastestNoRbCCallenge <= 0 || state.Statistic.FastestNoRbCCallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestNoRbCCallenge = state.Statistic.TimeAfterChallengeStarted;
                Leaderboards.SubmitStat(LeaderBoardType.FastestNRChallenge,
                    state.Statistic.FastestNoRbCCallenge.ToInt() / 1000);
            }
            // This runs before the UCC check, so UCC runs also receive the 250 god power.
            state.PremiumBoni.GodPower += 250;
            state.Statistic.GPHour += 250;
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }
            state.Statistic.NoRbChallengesFinished++;
            GuiBase.ShowToast("Your god power is increased by " + 250.ToString() +
                              " because you beat the no rebirth challenge!");
            return true;
        }
        /// <summary>
        /// Both goals grow with the number of completions. At 2 finished, P.Baal's level must be
        /// above 3 and at least 90 crystal power must be gained (30 + 30·2). Under UCC the goals
        /// are fixed at level above 20 and 300 power. No god power is given.
        /// </summary>
        static bool FinishNRCPC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.NRCPC)
            {
                return false;
            }
            var requiredPBaalLevel = (state.Statistic.NRCPCChallengesFinished + 1).ToInt();
            CDouble requiredCPGained = 30 + 30 * state.Statistic.NRCPCChallengesFinished;
            if (state.Statistic.HasStartedUCC)
            {
                requiredPBaalLevel = 20;
                requiredCPGained = 300;
            }
            if (state.PrinnyBaal.Level <= requiredPBaalLevel)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                requiredCPGained = 300;
            }

            // The rounded value is written back into the statistic, not only compared. The stored
            // figure therefore changes even when the check below fails.
            state.Statistic.CrystalPowerGainedInChallenge = state.Statistic.CrystalPowerGainedInChallenge.Rounded;
            if (state.Statistic.CrystalPowerGainedInChallenge < requiredCPGained)
            {
                return false;
            }
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }
            state.Statistic.NRCPCChallengesFinished++;
            GuiBase.ShowToast("You finished your No Rebirth Crystal Power Challenge and increased the upgrade chance of your crystals!");
            return true;
        }
        /// <summary>
        /// Only the first completion needs a defeated Baal. After that, only P.Baal's level
        /// matters. No god power is given.
        /// </summary>
        static bool FinishNRDC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.NRDC)
            {
                return false;
            }
            if (state.Statistic.NoRebirthDungeonChallengesFinished == 0 && !state.IsBaalDefeated())
            {
                return false;
            }
            // The required level equals the completion count. With 0 finished any level above 0
            // passes, and with 3 finished the level must be 4 or higher. Under UCC the level must
            // be above 10.
            var requiredPBaalLevel = (state.Statistic.NoRebirthDungeonChallengesFinished).ToInt();
            if (state.Statistic.HasStartedUCC)
            {
                requiredPBaalLevel = 10;
            }
            if (state.PrinnyBaal.Level <= requiredPBaalLevel)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }
            state.Statistic.NoRebirthDungeonChallengesFinished++;
            GuiBase.ShowToast("You finished your No Rebirth Dungeon Challenge!");
            return true;
        }

        /// <summary>
        /// P.Baal's level must exceed finished + 1, or 25 under UCC. The 30 god power is added
        /// before the UCC check, so both paths receive it.
        /// </summary>
        static bool FinishPBC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.PBC)
            {
                return false;
            }
            var requiredPBaalLevel = (state.Statistic.PBaalChallengesFinished + 1).ToInt();
            if (state.Statistic.HasStartedUCC)
            {
                requiredPBaalLevel = 25;
            }
            if (state.PrinnyBaal.Level <= requiredPBaalLevel)
            {
                return false;
            }
            state.PremiumBoni.GodPower += 30;
            state.Statistic.GPHour += 30;
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }
            state.Statistic.PBaalChallengesFinished++;
            GuiBase.ShowToast("Congratulations, you finished your P.Baal challenge!\n" + "" +
                              "You received 30 God Power.\nYour rebirth caps for your monuments increased by 4% P.Baals also have a 4% higher chance to drop a second god power.");
            return true;
        }

        /// <summary>
        /// A hard-mode run is handed off whole to FinishHMUGC. Otherwise P.Baal's level must exceed
        /// finished + 11, so at 4 finished it must be at least 16. Under UCC the level must exceed
        /// 21.
        /// </summary>
        static bool FinishUGC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.UGC)
            {
                return false;
            }

            if (state.Statistic.HardMode != default(HardModeType))
            {
                return FinishHMUGC(state);
            }
            var requiredPBaalLevel = (state.Statistic.UltimateGodsChallengesFinished + 11).ToInt();
            if (state.Statistic.HasStartedUCC)
            {
                requiredPBaalLevel = 21;
            }
            if (state.PrinnyBaal.Level <= requiredPBaalLevel)
            {
                return false;
            }
            state.PremiumBoni.GodPower += 50;
            state.Statistic.GPHour += 50;
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }
            state.Statistic.UltimateGodsChallengesFinished++;
            var msg = "Congratulations, you finished your Ultimate Gods challenge!\n" +
                              "You received 50 God Power.";
            // The count has already been incremented here, so the extra line appears on
            // completions 1 through 20 only.
            if (state.Statistic.UltimateGodsChallengesFinished <= 20)
            {
                msg += "\nYour Baal Power reward increased by 2%.";
            }
            GuiBase.ShowToast(msg);
            return true;
        }
        
        /// <summary>
        /// The test here is "at least", not "above". With 3 hard-mode completions, P.Baal level 14
        /// passes. Completions are read through `App.State.Statistic`, not the `state` parameter.
        /// There is no UCC branch, no god power and no counter change here. The toast is always
        /// shown on success.
        /// </summary>
        static bool FinishHMUGC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.UGC)
            {
                return false;
            }
            var uhmuc = App.State.Statistic.GetHardModeCompletions();
            if (state.PrinnyBaal.Level < 11 + uhmuc)
            {
                return false;
            }
            GuiBase.ShowToast("HM Ultimate Gods Challenge finished! You received one hard mode challenge point.");
            return true;
        }

        /// <summary>
        /// The goal is a black hole monument with level and upgrade level both at least 1. A
        /// missing monument counts as not finished. On success the shadow clone maximum is reset to
        /// the absolute maximum on both paths.
        /// </summary>
        static bool FinishOKBHC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.OKBHC)
            {
                return false;
            }
            var blackHole = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.black_hole);
            if (blackHole == null || blackHole.Level < 1 || blackHole.Upgrade.Level < 1)
            {
                return false;
            }
            if (state.Statistic.FastestOneKBlackHoleChallenge <= 0 ||
                state.Statistic.FastestOneKBlackHoleChallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestOneKBlackHoleChallenge = state.Statistic.TimeAfterChallengeStarted;
                // The milliseconds are converted to long before dividing, and the whole seconds
                // are cast to int for submission.
                Leaderboards.SubmitStat(LeaderBoardType.Fastest1KBHC,
                    (int)(state.Statistic.FastestOneKBlackHoleChallenge.ToLong() / 1000));
            }
            if (state.Statistic.HasStartedUCC)
            {
                state.Clones.MaxShadowClones = state.Clones.AbsoluteMaximum;
                return true;
            }
            state.Clones.MaxShadowClones = state.Clones.AbsoluteMaximum;
            state.Statistic.OneKBlackHoleChallengesFinished++;
            // Only outside UCC is the clones-to-add setting matched to the restored maximum.
            state.GameSettings.ClonesToAddCount = state.Clones.MaxShadowClones;
            GuiBase.ShowToast("You finished your 1k black hole challenge!");
            return true;
        }

        /// <summary>
        /// Needs at least 99999 shadow clones this rebirth. The restore steps run before the UCC
        /// check, so UCC runs also get their premium data, clone caps and minimum god power back.
        /// Only the non-UCC path adds the 20,000-clone bonus, chocolate and any owed god power.
        /// </summary>
        static bool FinishCBC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.CBC || state.Clones.MaxShadowClonesRebirth < 99999)
            {
                return false;
            }
            // `prem` keeps the in-challenge premium object. A saved snapshot, when present, is
            // rebuilt and `prem` is merged into it. The snapshot string is cleared in every case,
            // so a second call cannot restore it again.
            var prem = state.PremiumBoni;
            if (!string.IsNullOrEmpty(state.Statistic.PremiumStatsBeforeUBCChallenge))
            {
                state.PremiumBoni = Premium.FromString(state.Statistic.PremiumStatsBeforeUBCChallenge);
                state.PremiumBoni.AddPremiumAfterChallenge(prem, true);
            }
            state.Statistic.PremiumStatsBeforeUBCChallenge = "";
            state.Clones.AbsoluteMaximum = state.Statistic.AbsoluteMaxClonesBeforeUBCChallenge;
            state.Clones.MaxShadowClones = state.Statistic.MaxClonesBeforeUBCChallenge;
            state.PremiumBoni.SetCrystalPowerMulti(state);
            // Taken from the in-challenge object, so a might unlock gained during the challenge is
            // kept after the restore.
            state.PremiumBoni.TotalMightIsUnlocked = prem.TotalMightIsUnlocked;
            if (state.Statistic.FastestCloneBuildupChallenge <= 0 ||
                state.Statistic.FastestCloneBuildupChallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestCloneBuildupChallenge = state.Statistic.TimeAfterChallengeStarted;
                if (state.ShouldSubmitScore)
                {
                    long sc = 0;
                    // Whole seconds are formatted and parsed back. If parsing fails, `sc` stays 0
                    // and 0 is submitted.
                    Int64.TryParse((state.Statistic.FastestCloneBuildupChallenge.ToLong() / 1000).ToString(), out sc);
                    Leaderboards.SubmitStat(LeaderBoardType.FastestCBChallenge, (int) sc);
                }
            }
            // The value saved at challenge start is put back and the saved slot is zeroed.
            state.GameSettings.MinGodPower = state.GameSettings.MinGodPowerBeforeResetChallenge;
            state.GameSettings.MinGodPowerBeforeResetChallenge = 0;
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }
            state.Statistic.CloneBuildupChallengesFinished++;
            // The caps were restored above first, so the 20,000 is added to the pre-challenge
            // values. The clone leaderboard receives thousands, for example 120,000 clones submits
            // 120.
            state.Clones.AbsoluteMaximum += 20000;
            state.Clones.MaxShadowClones += 20000;
            state.Ext.Chocolate += 30;
            Leaderboards.SubmitStat(LeaderBoardType.ShadowClones, (state.Clones.MaxShadowClones / 1000).ToInt());
            var restGPMsg = "";
            // God power owed from the reset challenge is added to bought, current and hourly
            // totals, then zeroed so it is paid only once.
            if (state.Statistic.GpMissingInResetChallenge > 0)
            {
                state.PremiumBoni.GodPowerBought += state.Statistic.GpMissingInResetChallenge.ToInt();
                state.PremiumBoni.GodPower += state.Statistic.GpMissingInResetChallenge.ToInt();
                state.Statistic.GPHour += state.Statistic.GpMissingInResetChallenge;
                restGPMsg = "\nYou also received " + state.Statistic.GpMissingInResetChallenge.ToInt() +
                            " god power.";
                state.Statistic.GpMissingInResetChallenge = 0;
            }

            GuiBase.ShowToast(
                "You finished your Clone Buildup Challenge. You received 20,000 more maximum clones, 30 chocolate, and two additional might levels every rebirth!" +
                restGPMsg);
            return true;
        }

        /// <summary>
        /// P.Baal's level must exceed finished + 1, or 13 under UCC. Everything up to the messages
        /// also runs under UCC, including god power, the clone restore and the toast. Only the
        /// counter, the crystal power multiplier and the chicken setting need a non-UCC run.
        /// </summary>
        static bool FinishPGC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.PGC)
            {
                return false;
            }
            var requiredPBaalLevel = (state.Statistic.PatreonGodChallengesFinished + 1).ToInt();
            if (state.Statistic.HasStartedUCC)
            {
                requiredPBaalLevel = 13;
            }
            if (state.PrinnyBaal.Level <= requiredPBaalLevel)
            {
                return false;
            }
            state.HomePlanet.UltimateBeingsV2[0].IsAvailable = true;
            var prem = state.PremiumBoni;
            // The same restore-and-merge of the premium snapshot as in the other reset challenges.
            // The god power changes below apply to the merged object.
            if (!string.IsNullOrEmpty(state.Statistic.PremiumStatsBeforeUBCChallenge))
            {
                state.PremiumBoni = Premium.FromString(state.Statistic.PremiumStatsBeforeUBCChallenge);
                state.PremiumBoni.AddPremiumAfterChallenge(prem,true);
            }
            state.Statistic.PremiumStatsBeforeUBCChallenge = "";
            if (state.Statistic.IsElvivel2Challenge)
            {
                // The lookup runs again after each removal until none is found, so every
                // CelestialBow in `App.State`'s pet equipment is removed, not just the first.
                var bow = App.State.Ext.PetEquips.FirstOrDefault(x => x.Type == Dungeons.Equips.CelestialBow);
                while (bow != null)
                {
                    App.State.Ext.PetEquips.Remove(bow);
                    bow = App.State.Ext.PetEquips.FirstOrDefault(x => x.Type == Dungeons.Equips.CelestialBow);
                }
            }

            if (state.Statistic.IsCalcChallenge || state.Statistic.IsRenleRaChallenge || state.Statistic.IsSymevanChallenge)
            {
                state.PremiumBoni.GodPower += 200;
                state.Statistic.GPHour += 200;
            }

            if (state.Statistic.IsSyverixChallenge || state.Statistic.IsAmelChallenge)
            {
                // The extra god power tracked during these variants is taken back. The tracker is
                // zeroed a few lines below.
                state.PremiumBoni.GodPower = state.PremiumBoni.GodPower - state.Statistic.PGCExtraGPGained.ToInt();
            }

            // The in-challenge cap is read before the restore. If the restored cap is smaller, all
            // clones are removed so none exceed the lower limit.
            var prevClones = state.Clones.AbsoluteMaximum;
            state.Statistic.PGCExtraGPGained = 0;
            state.Clones.AbsoluteMaximum = state.Statistic.AbsoluteMaxClonesBeforeUBCChallenge;
            state.Clones.MaxShadowClones = state.Statistic.MaxClonesBeforeUBCChallenge;
            state.PremiumBoni.GodPower += 150;
            state.Statistic.GPHour += 150;
            state.GameSettings.MinGodPower = state.GameSettings.MinGodPowerBeforeResetChallenge;
            state.GameSettings.MinGodPowerBeforeResetChallenge = 0;
            if (state.Clones.AbsoluteMaximum < prevClones)
            {
                state.RemoveAllClones(true);
            }

            var toastMsg = "Your god power is increased by 150 because you beat the patreon god challenge!";
            
            // With owed god power, the longer text is shown as a big message. Otherwise the base
            // text is shown as a toast.
            if (state.Statistic.GpMissingInResetChallenge > 0)
            {
                state.PremiumBoni.GodPowerBought += state.Statistic.GpMissingInResetChallenge.ToInt();
                state.PremiumBoni.GodPower += state.Statistic.GpMissingInResetChallenge.ToInt();
                state.Statistic.GPHour += state.Statistic.GpMissingInResetChallenge;
                toastMsg = "Your god power is increased by 150 + " + state.Statistic.GpMissingInResetChallenge.ToInt() +
                           " (from purchases) because you beat the patreon god challenge!";
                GuiBase.ShowBigMessage(toastMsg);
                state.Statistic.GpMissingInResetChallenge = 0;
            }
            else
            {
                GuiBase.ShowToast(toastMsg);
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.PatreonGodChallengesFinished++;
            // Runs after the increment, so the multiplier is computed with the new completion
            // count.
            state.PremiumBoni.SetCrystalPowerMulti(state);
            if (state.Statistic.PatreonGodChallengesFinished == 2)
            {
                // Fires on exactly the second completion only.
                state.GameSettings.Chicken = false;
            }
            return true;
        }

        /// <summary>
        /// Needs a defeated Baal. The rebirth count for this run updates the lowest count on
        /// record, where 0 or less means none yet, and is then reset. The premium, clone and
        /// minimum god power restores and the 100 god power run on both paths. Only non-UCC runs
        /// increment the counter and recompute the crystal power multiplier.
        /// </summary>
        static bool FinishUBC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.UBC || !state.IsBaalDefeated())
            {
                return false;
            }
            if (state.Statistic.MinRebirthsAfterUBC <= 0 ||
                state.Statistic.MinRebirthsAfterUBC > state.Statistic.RebirthsAfterChallenge)
            {
                state.Statistic.MinRebirthsAfterUBC = state.Statistic.RebirthsAfterChallenge;
            }
            state.Statistic.RebirthsAfterChallenge = 0;
            state.HomePlanet.UltimateBeingsV2[0].IsAvailable = true;
            var prem = state.PremiumBoni;
            if (!string.IsNullOrEmpty(state.Statistic.PremiumStatsBeforeUBCChallenge))
            {
                state.PremiumBoni = Premium.FromString(state.Statistic.PremiumStatsBeforeUBCChallenge);
                state.PremiumBoni.AddPremiumAfterChallenge(prem,true);
            }
            state.Statistic.PremiumStatsBeforeUBCChallenge = "";
            state.Clones.AbsoluteMaximum = state.Statistic.AbsoluteMaxClonesBeforeUBCChallenge;
            state.Clones.MaxShadowClones = state.Statistic.MaxClonesBeforeUBCChallenge;
            if (state.Statistic.FastestUBCallenge <= 0 || state.Statistic.FastestUBCallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestUBCallenge = state.Statistic.TimeAfterChallengeStarted;
                if (state.ShouldSubmitScore)
                {
                    long sc = 0;
                    // Formatting Double/1000 can give a fraction. For example 1234567 ms gives
                    // "1234.567", which Int64.TryParse rejects, leaving `sc` at 0. The fallback
                    // then uses integer division and gives 1234.
                    Int64.TryParse((state.Statistic.FastestUBCallenge.Double / 1000).ToString(), out sc);
                    if (sc == 0)
                    {
                        sc = state.Statistic.FastestUBCallenge.ToLong() / 1000;
                    }
                    Leaderboards.SubmitStat(LeaderBoardType.FastestUBCallenge, (int) sc);
                }
            }
            state.PremiumBoni.GodPower += 100;
            state.Statistic.GPHour += 100;
            state.GameSettings.MinGodPower = state.GameSettings.MinGodPowerBeforeResetChallenge;
            state.GameSettings.MinGodPowerBeforeResetChallenge = 0;
            var toastMsg = "Your god power is increased by 100 because you beat the ultimate baal challenge!";
            if (state.Statistic.GpMissingInResetChallenge > 0)
            {
                state.PremiumBoni.GodPowerBought += state.Statistic.GpMissingInResetChallenge.ToInt();
                state.PremiumBoni.GodPower += state.Statistic.GpMissingInResetChallenge.ToInt();
                state.Statistic.GPHour += state.Statistic.GpMissingInResetChallenge;
                toastMsg = "Your god power is increased by 100 + " + state.Statistic.GpMissingInResetChallenge.ToInt() +
                           " (from purchases) because you beat the ultimate baal challenge!";
                GuiBase.ShowBigMessage(toastMsg);
                state.Statistic.GpMissingInResetChallenge = 0;
            }
            else
            {
                GuiBase.ShowToast(toastMsg);
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.UltimateBaalChallengesFinished++;
            state.PremiumBoni.SetCrystalPowerMulti(state);
            return true;
        }

        /// <summary>
        /// Needs a defeated Baal. This rebuilds the home planet, restores premium data, clone caps
        /// and skill usage counts, grants 200 god power and tracks time and rebirth records. Only
        /// non-UCC runs get the counter, the multiplier update and the tiered reward.
        /// </summary>
        static bool FinishUAC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.UAC || !state.IsBaalDefeated())
            {
                return false;
            }
            state.HomePlanet.IsCreated = true;
            // The planet keeps whichever upgrade level is higher, the one it had or the one
            // reached inside the challenge.
            if (state.HomePlanet.UpgradeLevelArtyChallenge > state.HomePlanet.UpgradeLevel)
            {
                state.HomePlanet.UpgradeLevel = state.HomePlanet.UpgradeLevelArtyChallenge;
            }

            // From the second run on, the level is raised to at least finished + 5, using the
            // count before this run's increment. For example, 2 finished gives a minimum of 7.
            if (state.Statistic.UniverseChallengesFinished > 0 &&
                state.HomePlanet.UpgradeLevel < state.Statistic.UniverseChallengesFinished + 5)
            {
                state.HomePlanet.UpgradeLevel = state.Statistic.UniverseChallengesFinished + 5;
            }

            state.HomePlanet.UpgradeLevelArtyChallenge = 0;
            // Each being's availability is recomputed from its tier, so beings above the new level
            // are turned off.
            foreach (var being in state.HomePlanet.UltimateBeings)
            {
                being.IsAvailable = being.Tier <= state.HomePlanet.UpgradeLevel;
            }
            state.HomePlanet.UltimateBeingsV2[0].IsAvailable = true;
            if (state.Statistic.MinRebirthsAfterUAC <= 0 ||
                state.Statistic.MinRebirthsAfterUAC > state.Statistic.RebirthsAfterUAC)
            {
                state.Statistic.MinRebirthsAfterUAC = state.Statistic.RebirthsAfterUAC;
            }
            state.Statistic.RebirthsAfterUAC = 0;
            var prem = state.PremiumBoni;
            if (!string.IsNullOrEmpty(state.Statistic.PremiumStatsBeforeUBCChallenge))
            {
                state.PremiumBoni = Premium.FromString(state.Statistic.PremiumStatsBeforeUBCChallenge);
                state.PremiumBoni.AddPremiumAfterChallenge(prem,true);
            }
            state.Statistic.PremiumStatsBeforeUBCChallenge = "";
            state.Statistic.HighestGodInUAC = 0;
            state.Clones.AbsoluteMaximum = state.Statistic.AbsoluteMaxClonesBeforeUBCChallenge;
            state.Clones.MaxShadowClones = state.Statistic.MaxClonesBeforeUBCChallenge;
            // The saved string holds comma-separated usage counts in skill order, which are added
            // back by index. Failed parses add 0, because TryParse yields 0. Entries beyond the
            // skill list are ignored, and an empty string adds nothing.
            var skillUsages = state.Statistic.SkillUsageCountBeforeUAC.Split(',');
            for (int i = 0; i < skillUsages.Length; i++)
            {
                Int32.TryParse(skillUsages[i], out var val);
                if (state.AllSkills.Count > i)
                {
                    state.AllSkills[i].Extension.UsageCount += val;
                }
            }
            state.Statistic.SkillUsageCountBeforeUAC = "";


            long sc = 0;
            // `sc` ends up as this run's time in seconds on both branches, because a new record
            // equals the current time.
            if (state.Statistic.FastestUACallenge <= 0 ||
                state.Statistic.FastestUACallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestUACallenge = state.Statistic.TimeAfterChallengeStarted;
                sc = (long) (state.Statistic.FastestUACallenge.Double / 1000);
                if (state.ShouldSubmitScore)
                {
                    if (sc == 0)
                    {
                        sc = state.Statistic.FastestUACallenge.ToLong() / 1000;
                    }

                    // 7 * 24 * 3600 is one week in seconds (604,800). Times at or below a week are
                    // submitted only when `DollarsPurchaseValue` is above 0.
                    if (sc > 7 * 24 * 3600 || state.PremiumBoni.DollarsPurchaseValue > 0)
                    {
                        Leaderboards.SubmitStat(LeaderBoardType.FastestUACallenge, (int) sc);
                    }
                }
            }
            else
            {
                sc = (long) (state.Statistic.TimeAfterChallengeStarted.Double / 1000);
            }
            state.PremiumBoni.GodPower += 200;
            state.Statistic.GPHour += 200;
            var restGPMsg = "";
            if (state.Statistic.GpMissingInResetChallenge > 0)
            {
                state.PremiumBoni.GodPowerBought += state.Statistic.GpMissingInResetChallenge.ToInt();
                state.PremiumBoni.GodPower += state.Statistic.GpMissingInResetChallenge.ToInt();
                state.Statistic.GPHour += state.Statistic.GpMissingInResetChallenge;
                restGPMsg = " + " + state.Statistic.GpMissingInResetChallenge.ToInt();
                state.Statistic.GpMissingInResetChallenge = 0;
            }
            state.GameSettings.MinGodPower = state.GameSettings.MinGodPowerBeforeResetChallenge;
            state.GameSettings.MinGodPowerBeforeResetChallenge = 0;
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.ArtyChallengesFinished++;
            state.PremiumBoni.SetCrystalPowerMulti(state);
            // Rewards depend on the incremented count: the turtle pet on the 1st run, 300,000 pet
            // stones on the 2nd, and a class change token after that. A time under a week with no
            // purchase value shows only the warning and gives none of them.
            if (sc < 7 * 24 * 3600 && state.PremiumBoni.DollarsPurchaseValue == 0)
            {
                GuiBase.ShowBigMessage(
                    "Congratulations, you have beaten the Ultimate Arty Challenge!\nHowever your time doesn't seem to be legit, you won't get the Pet Stones Reward.\nIf you really beat the challenge in this time without cheating, please report to support@studio.example, so I can look at it.");
            }
            else if (state.Statistic.ArtyChallengesFinished == 1)
            {
                GuiBase.ShowBigMessage(
                    "Congratulations, you have beaten the Ultimate Arty Challenge!\n" +
                    $"Your god power is increased by 200{restGPMsg}, you unlocked the turtle with the 'Arty was here' sign and you received the turtle pet!");
                // This requires a Turtle entry in AllPets. The feed timer is set to 24 hours in
                // milliseconds (86,400,000).
                var achillesPet = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Turtle);
                achillesPet.FeedTimer = 24 * 3600 * 1000;
                achillesPet.IsUnlocked = true;
                achillesPet.FinishUnlocking();
            }
            else if (state.Statistic.ArtyChallengesFinished == 2)
            {
                state.Ext.PetStones += 300000;
                state.Statistic.PetStonesHour += 300000;
                GuiBase.ShowBigMessage(
                    "Congratulations, you have beaten the Ultimate Arty Challenge!\n" +
                    $"Your god power is increased by 200{restGPMsg}, and you received 300,000 pet stones!");
            }
            else if (state.Statistic.ArtyChallengesFinished > 2)
            {
                state.PremiumBoni.ClassChangeToken++;
                GuiBase.ShowBigMessage(
                    "Congratulations, you have beaten the Ultimate Arty Challenge!\n" +
                    $"Your god power is increased by 200{restGPMsg}, and you received a class change token!");
            }

            return true;
        }

        /// <summary>
        /// Needs at least one day, 86,400,000 ms, since the challenge started. Under UCC it returns
        /// true with no reward.
        /// </summary>
        static bool FinishDBC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.DBC || state.Statistic.TimeAfterChallengeStarted < 1000 * 3600 * 24)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            // Two god power per P.Baal level, capped at 100. Level 37 gives 74, and level 60 gives
            // 120, which is capped to 100.
            CDouble gpGain = state.PrinnyBaal.Level.ToInt() * 2;
            if (gpGain > 100)
            {
                gpGain = 100;
            }
            state.PremiumBoni.GodPower += gpGain.ToInt();
            state.Statistic.GPHour += gpGain;
            state.Statistic.DayBaalChallengesFinished++;
            if (state.PrinnyBaal.Level.ToInt() > state.Statistic.HighestBaalOneDay)
            {
                // The stored best is the last defeated version, one below the current level, as
                // the toast also shows.
                state.Statistic.HighestBaalOneDay = state.PrinnyBaal.Level.ToInt() - 1;
                Leaderboards.SubmitStat(LeaderBoardType.DBCPBaal,
                    state.Statistic.HighestBaalOneDay.ToInt());
            }
            GuiBase.ShowToast(
                "You finished your Day Baal Challenge. You defeated P.Baal v " +
                (state.PrinnyBaal.Level - 1).ToInt() + " and gained " + gpGain.GuiText +
                " God Power. Your Planet Level is now " + state.HomePlanet.TotalLevel(state) + ".");
            return true;
        }

        /// <summary>
        /// The only public finisher. It needs 7 days, or 2 days when `manualFinish` is set. A
        /// manual finish first submits challenge points, cancels the challenge, saves, and rebuilds
        /// the challenge area and list. The counter and record updates then still run unless UCC
        /// was started.
        /// </summary>
        public static bool FinishRTI(GameState state, bool manualFinish = false)
        {
            CDouble millis = 1000 * 3600 * 24 * 7;

            // 7 days for a normal rebirth, 2 days for manuel
            if (manualFinish)
            {
                millis = 1000 * 3600 * 24 * 2;
            }
            if (state.Statistic.Challenge != ChallengeType.RTI || state.Statistic.TimeAfterChallengeStarted < millis)
            {
                return false;
            }

            if (manualFinish)
            {
                Leaderboards.SubmitStat(LeaderBoardType.ChallengePoints, state.Statistic.ChallengePoints.ToInt());
                state.Statistic.CancelChallenge(false);
                App.SaveGameState();
                ChallengesArea.Init();
                state.Statistic.AllChallenges = GetChallenges(ChallengeRebirthType.All, state);
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.RTIChallengesFinished++;
            // Stores level minus 1, the last version defeated, matching the toast.
            if (state.PrinnyBaal.Level.ToInt() > state.Statistic.HighestPBaalInRTI)
            {
                state.Statistic.HighestPBaalInRTI = state.PrinnyBaal.Level.ToInt() - 1;
                Leaderboards.SubmitStat(LeaderBoardType.RTIBaal,
                    state.Statistic.HighestPBaalInRTI.ToInt());
            }
            GuiBase.ShowToast(
                "You finished your Road to Infinity. You defeated P.Baal v " +
                (state.PrinnyBaal.Level - 1).ToInt() + ".");
            // First() requires a Basilisk entry in AllPets. Setting the step to 3 makes sure the
            // scroll is given only once.
            var getScrollToTrials = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Basilisk).IsUnlocked && state.Statistic.BasiliskStep < 3;
            if (getScrollToTrials)
            {
                state.Statistic.BasiliskStep = 3;
                var itemTrials = new Dungeons.Item(Dungeons.Items.ScrollOfTrialsHelp);
                itemTrials.Init();
                App.State.Ext.AddPetItem(itemTrials, 1);
                GuiBase.ItemToShow = itemTrials;
            }
            return true;
        }

        /// <summary>
        /// Needs one day. The completion counter rises on every non-UCC finish, but the reward
        /// comes only when the universe count is above 0 and beats the stored best.
        /// </summary>
        static bool FinishDUC(GameState state)
        {
            // 1 day
            CDouble millis = 1000 * 3600 * 24 * 1;
            if (state.Statistic.Challenge != ChallengeType.DUC || state.Statistic.TimeAfterChallengeStarted < millis)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            var uni = state.AllCreations.FirstOrDefault(x => x.TypeEnum == Creation.CreationType.Universe);
            state.Statistic.DayUniverseChallengesFinished++;
            if (uni.Count > state.Statistic.HighestUniversesOneDay && uni.count > 0)
            {
                // The bonus is log2 of the universe count, passed through Check.MinMax with bounds
                // 0 and 50. For 1024 universes, the bonus is 10 TBS levels, the god power is 20
                // and the leaderboard value is the square root, 32.
                CDouble bonus = Check.MinMax(Math.Log(uni.Count.Double, 2), 0, 50);
                state.Statistic.HighestUniversesOneDay = uni.Count;
                state.Statistic.BonusTBSRebirth = bonus;
                Leaderboards.SubmitStat(LeaderBoardType.DUCUniverses2,
                    (int) Math.Pow(uni.Count.Double, 0.5));
                state.PremiumBoni.GodPower += (bonus * 2).ToInt();
                state.Statistic.GPHour += bonus * 2;
                GuiBase.ShowToast("You finished your Day Universe Challenge. After rebirthing, there will now be " +
                                  bonus.GuiText + " levels added to all your TBS-Levels! " +
                                  "\nYou also received " + (bonus * 2).ToInt() + " God Power.");
            }
            else
            {
                // This message also appears when universes exist but do not beat the previous
                // best.
                GuiBase.ShowToast("You failed to create an universe, so no reward...");
            }
            return true;
        }

        /// <summary>
        /// Needs one day. The four pet multipliers are summed, and the bonus is log2 of the sum
        /// with bounds 0 and 50, then rounded. A sum of 4096 gives 12: 24 god power and a food text
        /// of 112%. God power is paid on every finish, while the food bonus and leaderboard update
        /// only on a new best.
        /// </summary>
        static bool FinishDPC(GameState state)
        {
            // 1 day
            CDouble millis = 1000 * 3600 * 24 * 1;
            if (state.Statistic.Challenge != ChallengeType.DPC || state.Statistic.TimeAfterChallengeStarted < millis)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            var petMulti = state.Multiplier.PetMultiPhysical + state.Multiplier.PetMultiMystic +
                           state.Multiplier.PetMultiBattle + state.Multiplier.PetMultiCreation;
            // `bonus` is computed before the record check, so even a run below the best still pays
            // god power.
            CDouble bonus = Check.MinMax(Math.Log(petMulti.Double, 2), 0, 50);
            bonus.Round();
            state.Statistic.DayPetChallengesFinished++;
            if (petMulti > state.Statistic.HighestPetMultiOneDay)
            {
                state.Statistic.HighestPetMultiOneDay = petMulti;
                // The food bonus and its description are recomputed only after the new best is
                // stored, since they are derived from it.
                state.Statistic.SetPetFoodBonus(state);
                Pet.SetPetFoodDescription(state);
                Leaderboards.SubmitStat(LeaderBoardType.DPCPetMulti2,
                    (int) Math.Pow(state.Statistic.HighestPetMultiOneDay.Double, 0.4));
            }

            int gpAmount = (bonus * 2).ToInt();
            state.PremiumBoni.GodPower += gpAmount;
            state.Statistic.GPHour += gpAmount;
            GuiBase.ShowToast("You finished your Day Pet Challenge. All your pet food will now give a total of " +
                              (100 + (CDouble) bonus).GuiText + " % growth!" +
                              $"\nYou also received {(bonus * 2).ToInt()} God Power.");
            // This requires a Seal entry in AllPets. The flag stays true unless some pet's total
            // stats are strictly greater, so ties and the seal itself keep it true.
            var sealStats = state.Ext.AllPets.First(X => X.TypeEnum == PetType.Seal).GetTotalStats();
            state.Statistic.SealHighestInDPC = true;
            foreach (var bStats in state.Ext.AllPets)
            {
                if (bStats.GetTotalStats() > sealStats)
                {
                    state.Statistic.SealHighestInDPC = false;
                }
            }
            return true;
        }
    }
}
