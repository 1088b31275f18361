/*
 * Decides whether the currently active challenge has been completed, one method per challenge
 * type, each returning true only when its goal is met. Every method first returns false unless
 * state.Statistic.Challenge is its own type, then compares a goal against the game state. The goal
 * usually grows with that challenge's completion counter and is replaced by a fixed value when
 * HasStartedUCC is set. On success, rewards such as god power, GPHour or leaderboard records are
 * often applied before the UCC check, so UCC runs still receive them. After that check, UCC runs
 * return true without raising the counter, while normal runs raise it and show a toast. FinishSAC,
 * FinishBHC and FinishDRC hand hard-mode runs to their HM variants, which never touch a counter
 * here.
 */
using Assets.Scripts.Gui;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Data {
    public partial class Challenge {

        /// <summary>
        /// Sums the levels of all SpaceDim elements and needs 1000 × (completions + 1), so 3
        /// finished ASCs means a total of 4000 levels; under UCC the target is fixed at 25000.
        /// </summary>
        private static bool FinishSAC(GameState state)
        {
            if(state.Statistic.Challenge != ChallengeType.SAC)
            {
                return false;
            }

            // Hard mode is handed off before the normal goal is computed, and its result is
            // returned unchanged, so ASCsFinished never grows during a hard-mode run.
            if (state.Statistic.HardMode != HardModeType.None)
            {
                return FinishHMASC(state);
            }

            CDouble levelNeeded = (1 + state.Statistic.ASCsFinished) * 1000;
            if (state.Statistic.HasStartedUCC)
            {
                levelNeeded = 25000;
            }

            //Check level
            CDouble levels = 0;
            foreach(SpaceDimElement item in state.SpaceDim.Elements)
            {
                levels += item.Level;
            }
            if (levels < levelNeeded)
            {
                return false;
            }

            // A UCC completion reports success but leaves ASCsFinished alone, so the regular goal
            // does not advance from UCC runs.
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.ASCsFinished++;
            // The counter is checked after the increment, so only the first 25 completions show a
            // toast; later ones still count, silently.
            if (state.Statistic.ASCsFinished < 26)
            {
                GuiBase.ShowToast("Accumulative SpaceDim Challenge finished! All SpaceDim elements received 2 ghost levels.");
            }
            return true;
        }

        /// <summary>
        /// Unlike the normal ASC, every SpaceDim element must reach the target on its own, rather
        /// than the sum of their levels. The default of 300 only survives when hard mode is None,
        /// which cannot happen when this is reached through FinishSAC.
        /// </summary>
        private static bool FinishHMASC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.SAC)
            {
                return false;
            }

            CDouble levelNeeded = 300;
            if(state.Statistic.HardMode != HardModeType.None)
            {
                // Target is 300 × (hard-mode completions + 1)^1.8, floored: 0 completions gives
                // 300, and 1 completion gives 300 × 3.482… = 1044.6, floored to 1044.
                levelNeeded = Math.Pow((double)(state.Statistic.GetHardModeCompletions().ToInt() + 1), 1.8) * 300;
                levelNeeded = levelNeeded.Floored;
            }

            //Check level
            foreach (SpaceDimElement item in state.SpaceDim.Elements)
            {
                // The first element under the target fails the check; an empty element list passes
                // it.
                if (item.Level < levelNeeded)
                {
                    return false;
                }
            }

            // No counter is raised here; only the toast reports the hard-mode point.
            GuiBase.ShowToast("HM ASC finished! You received one hard mode challenge point.");
            return true;
        }

        private static bool FinishUMC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.UMC)
            {
                return false;
            }

            // The Multiverse level must reach completions + 1, so 5 finished UMCs need level 6.
            // This rises to 21 at 20 completions; past 20 the goal jumps to 500, and UCC fixes it
            // at 21, overriding both.
            CDouble levelNeeded = state.Statistic.UMCsFinished + 1;
            if (state.Statistic.UMCsFinished > 20)
            {
                levelNeeded = 500;
            }
            if (state.Statistic.HasStartedUCC)
            {
                levelNeeded = 21;
            }

            //Check level
            if (state.Multiverse.Level < levelNeeded)
            {
                return false;
            }

            // UCC success returns before Multiverse.Init, so a UCC run neither raises the counter
            // nor reinitialises the Multiverse.
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.UMCsFinished++;
            // Init runs after the increment, so anything it reads from state already includes this
            // completion.
            state.Multiverse.Init(state);
            // The counter was just raised, so a value of 1 means this is the very first
            // completion.
            if (state.Statistic.UMCsFinished == 1)
            {
                GuiBase.ShowToast("Ultimate Multiverse Challenge finished! The Multiverse tab is now unlocked permanently.");
            }
            else
            {
                GuiBase.ShowToast("Ultimate Multiverse Challenge finished! The levelup speed of your Multiverses is now 5% faster.");
            }
            return true;
        }

        private static bool FinishUBV2C(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.UBV2C)
            {
                return false;
            }

            // The final entry of UltimateBeingsV2 is the one whose defeat ends the challenge; the
            // list is assumed non-empty.
            UltimateBeingV2 ubc7 = state.HomePlanet.UltimateBeingsV2[state.HomePlanet.UltimateBeingsV2.Count - 1];
            if (!ubc7.IsDefeated)
            {
                return false;
            }

            // The reward is 5 × (completions + 1), capped at 200, so 9 previous completions give
            // 50 and the cap is reached from 39 completions on.
            int divToGet = ((state.Statistic.UBV2ChallengesFinished + 1) * 5).ToInt();
            if (divToGet > 200)
            {
                divToGet = 200;
            }
            // God power is granted before the UCC check, so UCC runs get it too, but at a fixed
            // amount because their counter never grows.
            state.Statistic.GPHour += divToGet;
            state.PremiumBoni.GodPower += divToGet;

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.UBV2ChallengesFinished++;
            GuiBase.ShowToast("Ultimate Beings V2 Challenge finished!");
            return true;
        }

        private static bool FinishUBV4C(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.UBV4C)
            {
                return false;
            }

            // Success depends only on every UBV4 battle being beaten; this challenge has no
            // completion-based scaling.
            if (!state.UBV4Battle.AllBeaten)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.UBV4ChallengesFinished++;
            GuiBase.ShowToast("Ultimate Beings V4 Challenge finished!");
            return true;
        }

        private static bool FinishMMC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.MMC)
            {
                return false;
            }

            // The divisor shrinks by one per completion and is clamped to 0.1 once it reaches 0,
            // so it never divides by zero or flips sign.
            CDouble divNeeded = 40 - state.Statistic.MonumentMultiChallengesFinished;
            if (divNeeded <= 0)
            {
                divNeeded = 0.1;
            }
            // The target becomes 60e9 / divisor: 0 completions need 1.5e9, 39 completions need
            // 60e9, and 40 or more need 6e11.
            divNeeded = 60e9 / divNeeded;

            if (state.Statistic.MultiMonumentsMMC() < divNeeded)
            {
                return false;
            }

            //Finished
            state.Statistic.GPHour += 10;
            // The 10 god power is added both to the spendable total and to GPHour, before the UCC
            // exit, so UCC runs receive it as well.
            state.PremiumBoni.GodPower += 10;

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.CheckedMaxMMCs = true;
            state.Statistic.MonumentMultiChallengesFinished++;
            GuiBase.ShowToast("Monument Multi Challenge finished! Your monuments are more powerful and you received 10 god power!");
            // Monuments are reinitialised after the counter increment, so their recomputed values
            // see the new completion count.
            foreach (Monument m in state.AllMonuments)
            {
                m.Init(m.TypeEnum, state);
            }
            return true;
        }

        private static bool FinishBHC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.BHC)
            {
                return false;
            }

            if (state.Statistic.HardMode != HardModeType.None)
            {
                return FinishHMBHC(state);
            }

            // The black hole monument must exist and have at least level 1 and upgrade level 1;
            // the challenge has no other goal.
            Monument bh = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.black_hole);
            if (bh == null || bh.Level < 1 || bh.Upgrade.Level < 1)
            {
                return false;
            }

            //Finished the challenge
            if (state.Statistic.FastestBHCallenge <= 0 || state.Statistic.FastestBHCallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                // A stored record of zero or less counts as no record, so the first finish always
                // sets it; after that, only a faster time replaces it. The submitted stat is the
                // stored time divided by 1000 and truncated to int, and this happens even during
                // UCC.
                state.Statistic.FastestBHCallenge = state.Statistic.TimeAfterChallengeStarted;
                Leaderboards.SubmitStat(LeaderBoardType.FastestBHCallenge, (int)(state.Statistic.FastestBHCallenge.ToLong() / 1000));
            }
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.BlackHoleChallengesFinished++;
            GuiBase.ShowToast("You finished your black hole challenge!");

            return true;
        }

        private static bool FinishHMBHC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.BHC)
            {
                return false;
            }

            //Check HMChallengesFinished for level Needed
            CDouble completions = state.Statistic.GetHardModeCompletions();
            // The target is 1.5^(completions + 1), floored: 0 completions need 1, 1 needs 2 (from
            // 2.25), and 4 need 7 (from 7.59). Both the monument level and its upgrade level must
            // reach it.
            CDouble levelNeeded = Math.Pow(1.5, (double)(completions.ToInt()+1));
            levelNeeded = levelNeeded.Floored;

            Monument bh = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.black_hole);
            if (bh == null || bh.Level < levelNeeded || bh.Upgrade.Level < levelNeeded)
            {
                return false;
            }

            GuiBase.ShowToast("HM Black Hole Challenge finished! You received one hard mode challenge point.");
            return true;
        }

        private static bool FinishDRC(GameState state)
        {
            // Baal must be defeated before anything else is checked, including the hard-mode
            // hand-off below.
            if (state.Statistic.Challenge != ChallengeType.DRC || !state.IsBaalDefeated())
            {
                return false;
            }

            if (state.Statistic.HardMode != HardModeType.None)
            {
                return FinishHMDRC(state);
            }

            if (state.Statistic.FastestDRCallenge <= 0 || state.Statistic.FastestDRCallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestDRCallenge = state.Statistic.TimeAfterChallengeStarted;
                Leaderboards.SubmitStat(LeaderBoardType.FastestDRCallenge, state.Statistic.FastestDRCallenge.ToInt() / 1000);
            }
            // The reward is 10 god power, or 20 once more than 50 completions exist before this
            // one, i.e. from the 52nd completion on.
            int divoToCreate = 10;
            if (state.Statistic.DoubleRebirthChallengesFinished > 50)
            {
                divoToCreate += 10;
            }
            state.Statistic.GPHour += divoToCreate;
            state.PremiumBoni.GodPower += divoToCreate;

            // The record time and god power are already applied at this point, so a UCC run keeps
            // them without raising the counter.
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.DoubleRebirthChallengesFinished++;
            GuiBase.ShowToast("Your god power is increased by " + divoToCreate.ToString() + " because you beat the double rebirth challenge!");
            return true;
        }

        private static bool FinishHMDRC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.DRC || !state.IsBaalDefeated())
            {
                return false;
            }

            //Check HMChallengesFinished for level Needed
            CDouble levelNeeded = 11;

            // Only the HigherGoal hard mode scales the target, to 11 + 10 × completions (2
            // completions need PrinnyBaal level 31); every other hard mode uses 11.
            if (state.Statistic.HardMode == HardModeType.HigherGoal)
            {
                CDouble completions = state.Statistic.GetHardModeCompletions();
                levelNeeded = 11 + completions * 10;
            }
            
            if (state.PrinnyBaal.Level < levelNeeded)
            {
                return false;
            }

            GuiBase.ShowToast("HM Double Rebirth Challenge finished! You received one hard mode challenge point.");
            return true;
        }

        private static bool FinishMQC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.MQC)
            {
                return false;
            }

            //Check demons of archfiend (21)
            Fight demonofarch = state.AllFights[state.AllFights.Count - 1];//21 == pos: count - 1
            // Before 20 completions the goal is the last fight in AllFights. The 20th completion
            // appends a demon lord fight below, which pushes that fight to second-last, so from
            // then on the index moves back by one.
            if (state.Statistic.MQCFinished.ToInt() >= 20)
            {
                //Check archfiend (20)
                demonofarch = state.AllFights[state.AllFights.Count - 2];//pos: count - 2
            }

            // The target fight counts as beaten once its level is at least 1.
            if (demonofarch.Level < 1)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.MQCFinished++;
            GuiBase.ShowToast("Monsters give now more divinity after you defeat them!");
            // The test is an exact match on the freshly raised counter, so the demon lord fight is
            // appended only once, on the 20th completion.
            if (state.Statistic.MQCFinished.ToInt() == 20)
            {
                state.AllFights.Add(new Fight(Fight.FightType.demon_lord));
                GuiBase.ShowToast("You unlocked Demon Lord as a new monster!");
            }
            return true;
        }

        private static bool FinishTLC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.TLC)
            {
                return false;
            }

            // Every RTI element's LevelTemp must reach 100 × (completions + 1), so 4 completions
            // need 500 each; UCC uses 1000. An empty element list passes.
            CDouble dtrLevelNeeded = (state.Statistic.TLCFinished + 1) * 100;
            if (state.Statistic.HasStartedUCC)
            {
                dtrLevelNeeded = 1000;
            }

            foreach (RtiElement element in state.RTI.Elements)
            {
                if (element.LevelTemp < dtrLevelNeeded)
                {
                    return false;
                }
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.TLCFinished++;
            GuiBase.ShowToast("Your base RTI level speed is now increased by 0.01!");
            return true;
        }

        private static bool FinishLCC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.LCC)
            {
                return false;
            }

            // The value from LightClonesAvGInRB must reach 100 × (completions + 1), or 1000 under
            // UCC.
            CDouble avgLevelNeeded = (state.Statistic.LCCFinished + 1) * 100;
            if (state.Statistic.HasStartedUCC)
            {
                avgLevelNeeded = 1000;
            }

            if(state.Statistic.LightClonesAvGInRB() < avgLevelNeeded)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.LCCFinished++;
            GuiBase.ShowToast("You will now receive 1% extra Light Clones on Light Clone buys!");
            // The 25th completion adds 50 LightCloneResets and shows a second toast after the
            // usual one.
            if (state.Statistic.LCCFinished.ToInt() == 25)
            {
                state.SpaceDim.LightCloneResets += 50;
                GuiBase.ShowToast("You will now receive 1% extra Light Clones on Light Clone buys and received an extra 50 resets!");
            }

            return true;
        }

        private static bool FinishSDRC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.SDRC)
            {
                return false;
            }

            // This uses the same summed SpaceDim level check as the ASC, with 500 × (completions +
            // 1) levels (2 completions need 1500), or 10000 under UCC.
            CDouble levelNeeded = (state.Statistic.SDRCsfinished + 1) * 500;
            if (state.Statistic.HasStartedUCC)
            {
                levelNeeded = 10000;
            }

            //Check level
            CDouble levels = 0;
            foreach (SpaceDimElement item in state.SpaceDim.Elements)
            {
                levels += item.Level;
            }
            if (levels < levelNeeded)
            {
                return false;
            }

            //Get Baal power
            CDouble currentLCs = state.SpaceDim.LightClones;
            // The light clones held at finish are read first, then the count is reset to the value
            // saved when the challenge started. The held amount, truncated by ToInt, is added to
            // BaalPower. Reversing the first two steps would convert the restored count instead,
            // and this runs for UCC too.
            state.SpaceDim.LightClones = state.Statistic.LCsBeforeSDRCStarted;
            state.HomePlanet.BaalPower += currentLCs.ToInt();

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.SDRCsfinished++;
            GuiBase.ShowToast("You can now buy 10 more Light Clones before the cost increases!\nThe Light Clones you had were converted into Baal Power.");
            return true;
        }

        private static bool FinishOCCC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.OCCC)
            {
                return false;
            }

            // The goal is reached once the clone count equals AbsoluteMaximum.
            if (state.Clones.Count < state.Clones.AbsoluteMaximum)
            {
                return false;
            }

            // The minimum god power saved when the challenge started is restored and the saved
            // copy cleared to 0. This happens before the UCC exit, so UCC runs restore it too.
            state.GameSettings.MinGodPower = state.GameSettings.MinGodPowerBeforeResetChallenge;
            state.GameSettings.MinGodPowerBeforeResetChallenge = 0;

            // The reward is 300 + 60 × completions with no cap, so 5 completions give 600 god
            // power.
            int divToCreate = 300 + state.Statistic.OneCCChallengesFinished.ToInt() * 60;
            state.Statistic.GPHour += divToCreate;
            state.PremiumBoni.GodPower += divToCreate;

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.OneCCChallengesFinished++;
            GuiBase.ShowToast("Your creation count for shadow clones is increased by 1% because you beat the one creation count challenge!");
            return true;
        }

        private static bool FinishUPC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.UPC || !state.IsBaalDefeated())
            {
                return false;
            }

            // Like the other timed challenges, this records the fastest time and submits it,
            // divided by 1000, before the UCC exit.
            if (state.Statistic.FastestUPCallenge <= 0 || state.Statistic.FastestUPCallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestUPCallenge = state.Statistic.TimeAfterChallengeStarted;
                Leaderboards.SubmitStat(LeaderBoardType.FastestUPCallenge, state.Statistic.FastestUPCallenge.ToInt() / 1000);
            }
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.UltimatePetChallengesFinished++;
            GuiBase.ShowToast("You have finished the ultimate pet challenge! The rewards you can get from pet campaigns are increased by 5%!");
            return true;
        }

        private static bool FinishTGSC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.TGSC || !state.IsBaalDefeated())
            {
                return false;
            }

            // Defeating Baal while this challenge is active is the whole goal; there is no scaling
            // or reward beyond the counter.
            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.TGSCsFinished++;
            GuiBase.ShowToast("You finished your True God Skip Challenge, your time multiplier is increased!");
            return true;
        }

        private static bool FinishPLC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.PLC)
            {
                return false;
            }

            // Needs 1500 × (completions + 1) total pet levels, so 2 completions need 4500; under
            // UCC the target is 10 million.
            CDouble levelNeeded = 1500 * (1 + state.Statistic.PLCsFinished);
            if (state.Statistic.HasStartedUCC)
            {
                levelNeeded = 10e6;//10M
            }

            //Check levels
            CDouble allTotalPetLevel = 0;
            foreach (Pet pet in state.Ext.AllPets)
            {
                // Only unlocked pets count toward the total.
                if (pet.IsUnlocked)
                {
                    allTotalPetLevel += pet.Level;
                }
            }

            if (allTotalPetLevel < levelNeeded)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.PLCsFinished++;
            GuiBase.ShowToast("You finished your Pet Level Challenge, your pets will start with some levels!");
            return true;
        }

        private static bool FinishNTC(GameState state)
        {
            // Instead of a Baal defeat, this requires PrinnyBaal level above 20, so level 21 is
            // the first passing value.
            if (state.Statistic.Challenge != ChallengeType.NTC || state.PrinnyBaal.Level <= 20)
            {
                return false;
            }

            if (state.Statistic.FastestNTC <= 0 || state.Statistic.FastestNTC > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestNTC = state.Statistic.TimeAfterChallengeStarted;
                Leaderboards.SubmitStat(LeaderBoardType.FastestNTCallenge, state.Statistic.FastestNTC.ToInt() / 1000);
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.NTCsFinished++;
            GuiBase.ShowToast("You finished your No Training Challenge! The mystic and physical you get from trainings is increased by 5%.");
            return true;
        }

        private static bool FinishEMC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.EMC)
            {
                return false;
            }

            CDouble levelNeeded = (state.Statistic.EMCsFinished + 1) * 100;
            if (state.Statistic.HasStartedUCC)
            {
                levelNeeded = 1500;
            }

            // Every monument must pass its own target, and any failure ends the check at once.
            foreach (Monument m in state.AllMonuments)
            {
                if (m.TypeEnum == Monument.MonumentType.black_hole)
                {
                    // The black hole uses a separate small target of completions + 1 for both
                    // level and upgrade level, and skips the general formula.
                    CDouble bhneeded = state.Statistic.EMCsFinished + 1;
                    if (m.Level < bhneeded || m.Upgrade.Level < bhneeded)
                    {
                        return false;
                    }
                    continue;
                }

                // Other monuments need levelNeeded × (7 − their enum value) levels and half that
                // in upgrade levels. With 3 completions (levelNeeded 400), a monument whose enum
                // value is 2 needs 2000 levels and 1000 upgrade levels.
                CDouble ldneeded = levelNeeded * (7 - (byte)m.TypeEnum);
                CDouble upneeded = ldneeded / 2;
                if (m.Level < ldneeded || m.Upgrade.Level < upneeded)
                {
                    return false;
                }
            }

            //Finished the challenge
            state.PremiumBoni.GodPower += 300;
            // The 300 god power is granted before the UCC exit, so UCC runs receive it as well.
            state.Statistic.GPHour += 300;

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.EMCsFinished++;
            // UseEMCBonus is switched on only by the exact 25th completion.
            if (state.Statistic.EMCsFinished == 25)
            {
                state.GameSettings.UseEMCBonus = true;
            }
            GuiBase.ShowToast("You finished your Expensive Monument Challenge, your monument boost from each monument is increased!");
            return true;
        }

        private static bool FinishGSC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.GSC || !state.IsBaalDefeated())
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.GodSkipChallengesFinished++;
            // The multiplier is computed after the increment as 1 + completions / 50, so 10
            // completions give 1.2 and 25 give 1.5; above 25 it is fixed at 2.
            state.PremiumBoni.CrystalPowerMulti = 1 * (1 + (state.Statistic.GodSkipChallengesFinished / 50).Double);
            if(state.Statistic.GodSkipChallengesFinished > 25)
            {
                state.PremiumBoni.CrystalPowerMulti = 2;
            }
            int gpPercentToGet = 2;
            // The 26th completion is the one that lifts the multiplier to 2, so its toast reports
            // 50% instead of the usual 2%.
            if (state.Statistic.GodSkipChallengesFinished == 26)
            {
                gpPercentToGet = 50;
            }

            GuiBase.ShowToast("You finished your God Skip Challenge, your crystal power will give now " + gpPercentToGet.ToString() + "% more boost!");
            // SetCrystalPowerMulti is called after CrystalPowerMulti has been written, so it works
            // from the new value.
            state.PremiumBoni.SetCrystalPowerMulti(state);
            return true;
        }

        private static bool Finish1KC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.OKC || !state.IsBaalDefeated())
            {
                return false;
            }

            // Same record-time handling as the other timed challenges; it runs before the UCC
            // exit.
            if (state.Statistic.Fastest1KCCallenge <= 0 || state.Statistic.Fastest1KCCallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.Fastest1KCCallenge = state.Statistic.TimeAfterChallengeStarted;
                Leaderboards.SubmitStat(LeaderBoardType.Fastest1KCCallenge, state.Statistic.Fastest1KCCallenge.ToInt() / 1000);
            }

            int divToCreate = 20;
            state.PremiumBoni.GodPower += divToCreate;
            state.Statistic.GPHour += divToCreate;

            if (state.Statistic.HasStartedUCC)
            {
                // Both paths raise MaxShadowClones to AbsoluteMaximum, but only a normal
                // completion also copies it into ClonesToAddCount.
                state.Clones.MaxShadowClones = state.Clones.AbsoluteMaximum;
                return true;
            }

            state.Statistic.OnekChallengesFinished++;
            state.Clones.MaxShadowClones = state.Clones.AbsoluteMaximum;
            state.GameSettings.ClonesToAddCount = state.Clones.MaxShadowClones;
            GuiBase.ShowToast("Your god power is increased by " + divToCreate.ToString() + " because you beat the 1k challenge!");
            return true;
        }

        private static bool FinishNDMC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.NDMC)
            {
                return false;
            }

            int levelNeeded = 100;
            // Completions pick the monument in bands of three: 0–2 mighty statue, 3–5 mystic
            // garden, 6–8 tomb of god, 9–11 lighthouse, 12–14 godly statue, 15–17 pyramids, 18–20
            // temple, and 21 or more the black hole.
            Monument m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.mighty_statue);
            if (state.Statistic.NoDivMonumentChallengesFinished > 20)
            {
                m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.black_hole);
            }
            else if (state.Statistic.NoDivMonumentChallengesFinished > 17)
            {
                m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.temple_of_god);
            }
            else if (state.Statistic.NoDivMonumentChallengesFinished > 14)
            {
                m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.pyramids_of_power);
            }
            else if (state.Statistic.NoDivMonumentChallengesFinished > 11)
            {
                m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.godly_statue);
            }
            else if (state.Statistic.NoDivMonumentChallengesFinished > 8)
            {
                m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.everlasting_lighthouse);
            }
            else if (state.Statistic.NoDivMonumentChallengesFinished > 5)
            {
                m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.tomb_of_god);
            }
            else if (state.Statistic.NoDivMonumentChallengesFinished > 2)
            {
                m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.mystic_garden);
            }

            // Within a band, completions mod 3 set the level: 0 gives 100, 1 gives 250, 2 gives
            // 500. For example, 7 completions need the tomb of god at level 250 with upgrade level
            // 25.
            if(state.Statistic.NoDivMonumentChallengesFinished.ToInt() % 3 == 1)
            {
                levelNeeded = 250;
            }
            if (state.Statistic.NoDivMonumentChallengesFinished.ToInt() % 3 == 2)
            {
                levelNeeded = 500;
            }
            // UCC overrides both the monument and the target with temple of god at level 250.
            if (state.Statistic.HasStartedUCC)
            {
                m = state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.temple_of_god);
                levelNeeded = 250;
            }

            // The black hole ignores levelNeeded and needs only level 1 and upgrade level 1; any
            // other monument needs levelNeeded plus a tenth of it in upgrade levels.
            if (m.TypeEnum == Monument.MonumentType.black_hole)
            {
                if (m.Level < 1 || m.Upgrade.Level < 1)
                {
                    return false;
                }                
            }
            else if (m.Level < levelNeeded || m.Upgrade.Level < (levelNeeded / 10))
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.NoDivMonumentChallengesFinished++;
            // The counter is compared after the increment, so the title toast appears only on the
            // 22nd completion.
            if (state.Statistic.NoDivMonumentChallengesFinished == 22)
            {
                GuiBase.ShowToast("You finished your No Divinity Monument Challenge and received the title 'Creator of Universes' and an avatar part!");
            }
            else
            {
                GuiBase.ShowToast("You finished your No Divinity Monument Challenge!");
            }
            return true;
        }

        private static bool FinishDGC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.DGC)
            {
                return false;
            }

            // The first run needs 1e18 divinity per second. After that the target is
            // 2^(completions + 1) × 1e18, so 1 completion needs 4e18 and 3 need 1.6e19. Under UCC
            // it is 5e24.
            CDouble divoNeeded = 1e18;
            if (state.Statistic.HasStartedUCC)
            {
                divoNeeded = 5e6 * divoNeeded;
            }
            else if(state.Statistic.DivGenChallengesFinished > 0)
            {
                divoNeeded = Math.Pow(2, state.Statistic.DivGenChallengesFinished.ToInt() + 1) * divoNeeded;
            }

            if (state.Generator.DivinitySecWithWorkerCrystal < divoNeeded)//Math.Pow(2, x +1) * 1e18 for each challenge
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.DivGenChallengesFinished++;
            GuiBase.ShowToast("You finished your Div Gen Challenge. You now need less worker clones and get more overcap reward!");
            return true;
        }

        private static bool FinishMCC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.MCC)
            {
                return false;
            }

            CDouble crystalCountNeeded = 1;
            int levelNeeded = 30;
            ModuleType typeNeeded = ModuleType.Mystic;

            // The crystal count tiers build up through successive ifs: 0–5 completions need 1,
            // 6–11 need 2, 12–17 need 4, 18–23 need 8, and 24 or more need 16.
            int completions = state.Statistic.MaxCrystalChallengesFinished.ToInt();
            if(completions > 5)
            {
                crystalCountNeeded = 2;
            }
            if (completions > 11)
            {
                crystalCountNeeded = 4;
            }
            if (completions > 17)
            {
                crystalCountNeeded = 8;
            }
            if (completions > 23)
            {
                crystalCountNeeded = 16;
            }

            Crystal crys = null;
            if (state.Statistic.HasStartedUCC)
            {
                crystalCountNeeded = 10;
                typeNeeded = ModuleType.God;
                levelNeeded = 15;
            }
            else
            {
                // The module type cycles every six completions: Physical, Mystic, Battle,
                // Creation, Ultimate (level 20), God (level 15), with level 30 otherwise. From 30
                // completions no case matches, so the Mystic, level 30 defaults stay.
                switch (completions)
                {
                    case 0:
                    case 6:
                    case 12:
                    case 18:
                    case 24:
                        {
                            typeNeeded = ModuleType.Physical;
                            break;
                        }
                    case 1:
                    case 7:
                    case 13:
                    case 19:
                    case 25:
                        {
                            typeNeeded = ModuleType.Mystic;
                            break;
                        }
                    case 2:
                    case 8:
                    case 14:
                    case 20:
                    case 26:
                        {
                            typeNeeded = ModuleType.Battle;
                            break;
                        }
                    case 3:
                    case 9:
                    case 15:
                    case 21:
                    case 27:
                        {
                            typeNeeded = ModuleType.Creation;
                            break;
                        }
                    case 4:
                    case 10:
                    case 16:
                    case 22:
                    case 28:
                        {
                            typeNeeded = ModuleType.Ultimate;
                            levelNeeded = 20;
                            break;
                        }
                    case 5:
                    case 11:
                    case 17:
                    case 23:
                    case 29:
                        {
                            typeNeeded = ModuleType.God;
                            levelNeeded = 15;
                            break;
                        }
                }
            }

            // Only the first module of the needed type is searched, and only its first crystal at
            // or above levelNeeded is used; that one crystal's Count must reach the target. For
            // example, 14 completions need 4 Battle crystals at level 30.
            crys = state.Ext.Factory.AllModules.FirstOrDefault(X => X.Type == typeNeeded).Crystals.FirstOrDefault(x => x.Level >= levelNeeded);

            if(crys != null && crys.Count >= crystalCountNeeded)
            {                
                // The counter is raised only outside UCC; the UCC path gets a shorter toast.
                if (!state.Statistic.HasStartedUCC)
                {
                    state.Statistic.MaxCrystalChallengesFinished++;
                    GuiBase.ShowToast("You finished your Max Crystal Challenge. You will now get more crystal power after rebirthing!");
                }
                else
                {
                    GuiBase.ShowToast("You finished your Max Crystal Challenge.");
                }                
                return true;
            }

            return false;
        }

        private static bool FinishGGC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.GGC)
            {
                return false;
            }

            // Each completion moves the target to the next creation index, so 5 completions target
            // index 8. The index is capped at 28, and UCC always uses 28.
            int index = state.Statistic.GreedyGodChallengesFinished.ToInt() + 3;//goes from 3 (energy stream: 1k) to 28 (Pure Existence: 1k)
            if (index > 28)
            {
                index = 28;
            }
            if (state.Statistic.HasStartedUCC)
            {
                index = 28;
            }
            // The creation whose enum value equals the index must reach a count of 1e6.
            if (state.AllCreations.First(x => (int)x.TypeEnum == index).count < 1e6)
            {
                return false;
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            // CreationToCreateCount is refreshed only when MaxAfterEquipCrystal is set, and this
            // happens before the counter is raised.
            if (state.GameSettings.MaxAfterEquipCrystal)
            {
                state.GameSettings.CreationToCreateCount = state.PremiumBoni.CreationCountBoni(true).ToInt() + 1;//Adding one, so that it shows 2.000 starting with 1999 (which will flow over next sec anyway, creating 2k)
            }

            state.Statistic.GreedyGodChallengesFinished++;
            GuiBase.ShowToast("You finished your Greedy God Challenge, your creation count is higher now!");
            return true;
        }


        private static bool FinishNDC(GameState state)
        {
            if (state.Statistic.Challenge != ChallengeType.NDC || !state.IsBaalDefeated())
            {
                return false;
            }


            // Records and submits the fastest time like the other timed challenges; the Baal
            // defeat checked above is the only goal.
            if (state.Statistic.FastestNoDivChallenge <= 0 || state.Statistic.FastestNoDivChallenge > state.Statistic.TimeAfterChallengeStarted)
            {
                state.Statistic.FastestNoDivChallenge = state.Statistic.TimeAfterChallengeStarted;
                Leaderboards.SubmitStat(LeaderBoardType.FastestNoDivChallenge, state.Statistic.FastestNoDivChallenge.ToInt() / 1000);
            }

            if (state.Statistic.HasStartedUCC)
            {
                return true;
            }

            state.Statistic.NoDivChallengesFinished++;
            GuiBase.ShowToast("You finished your No Divinity Challenge, your divinity generator will produce more and your creations are now cheaper!");
            return true;
        }
    }
}
