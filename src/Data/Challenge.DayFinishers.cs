/*
 * Decides whether a one-day challenge has run its full day and, if so, records the result. Each
 * private static method handles one challenge type and returns false if the current challenge is
 * another type or the day has not passed yet. All six follow the same path. They match the type in
 * state.Statistic, compare the elapsed time to one day, and return true early if HasStartedUCC is
 * set. Otherwise they bump a finish counter, keep the best score in Statistic, may submit it to a
 * leaderboard, and show a toast. Some also clear per-run values so the next attempt starts from
 * zero.
 */
using Assets.Scripts.Gui;
using System;

namespace Assets.Scripts.Data {
    public partial class Challenge {
        private static bool FinishDNRC(GameState state) {
            // TimeSpan.FromDays(1).TotalMilliseconds is 86,400,000, so TimeAfterChallengeStarted
            // is read as milliseconds, and reaching exactly one day already counts as finished.
            if (state.Statistic.Challenge == ChallengeType.DNRC && state.Statistic.TimeAfterChallengeStarted >= TimeSpan.FromDays(1).TotalMilliseconds) {
                // With HasStartedUCC set, the challenge still reports finished, but nothing is
                // counted, recorded or shown.
                if (state.Statistic.HasStartedUCC) {
                    return true;
                }

                state.Statistic.DayNoRebirthChallengesFinished++;
                // When PrinnyBaal is unlocked, the score is its level plus 27 and the defeated-god
                // count is not used. For example, level 3 gives 30, which is stored and submitted
                // only if it beats the old record.
                if (state.PrinnyBaal.IsUnlocked && state.PrinnyBaal.Level.ToInt() + 27 > state.Statistic.HighestGodDayNoRebirthChallenge) {
                    state.Statistic.HighestGodDayNoRebirthChallenge = state.PrinnyBaal.Level.ToInt() + 27;
                    Leaderboards.SubmitStat(LeaderBoardType.DNRCGod, state.Statistic.HighestGodDayNoRebirthChallenge.ToInt());
                } else {
                    // Otherwise the score is the number of defeated gods across all creations,
                    // skipping creations of the challenge type.
                    int countGods = 0;
                    foreach (Creation c in state.AllCreations) {
                        if (c.TypeEnum != Creation.CreationType.challenge && c.GodToDefeat.IsDefeated) {
                            countGods++;
                        }
                    }
                    if (countGods > state.Statistic.HighestGodDayNoRebirthChallenge) {
                        state.Statistic.HighestGodDayNoRebirthChallenge = countGods;
                        Leaderboards.SubmitStat(LeaderBoardType.DNRCGod, state.Statistic.HighestGodDayNoRebirthChallenge.ToInt());
                    }
                }
                Gui.GuiBase.ShowToast("You finished your Day No Rebirth Challenge!");
                return true;
            }
            return false;
        }

        private static bool FinishDGPC(GameState state) {
            if (state.Statistic.Challenge == ChallengeType.DGPC && state.Statistic.TimeAfterChallengeStarted >= TimeSpan.FromDays(1).TotalMilliseconds) {
                if (state.Statistic.HasStartedUCC) {
                    return true;
                }

                state.Statistic.DayGpChallengesFinished++;
                // Runs without bought god power keep their own record and submit it every time,
                // even when it is unchanged. Runs with a purchase only update a separate record
                // and submit nothing.
                if (!state.Statistic.BoughtGPInDGPC) {
                    if (state.Statistic.HighestGPinDayGPC < state.PremiumBoni.GodPowerSinceRebirthWithoutDungeons) {
                        state.Statistic.HighestGPinDayGPC = state.PremiumBoni.GodPowerSinceRebirthWithoutDungeons;
                    }
                    Leaderboards.SubmitStat(LeaderBoardType.DGPC, state.Statistic.HighestGPinDayGPC.ToInt());
                } else {
                    if (state.Statistic.HighestGPinDayGPCPurchase < state.PremiumBoni.GodPowerSinceRebirthWithoutDungeons) {
                        state.Statistic.HighestGPinDayGPCPurchase = state.PremiumBoni.GodPowerSinceRebirthWithoutDungeons;
                    }
                }
                Gui.GuiBase.ShowToast("You finished your Day God Power Challenge!");
                // Clears the purchase flag and the dungeon god power count so they do not carry
                // into the next run.
                state.Statistic.BoughtGPInDGPC = false;
                state.PremiumBoni.GodPowerSinceRebirthFromDungeons = 0;
                return true;
            }
            return false;
        }

        private static bool FinishDNDC(GameState state) {
            if (state.Statistic.Challenge == ChallengeType.DNDC && state.Statistic.TimeAfterChallengeStarted >= TimeSpan.FromDays(1).TotalMilliseconds) { //86400*1000
                if (state.Statistic.HasStartedUCC) {
                    return true;
                }

                state.Statistic.DayNoDivinityChallengesFinished++;
                // The points are computed once and used for both the record check and the toast,
                // so the message shows this run's score even when it is not a new record.
                CDouble dndcPoints = state.Statistic.DNDCPoints(state);
                if (dndcPoints > state.Statistic.HighestDayNoDivPoints) {
                    state.Statistic.HighestDayNoDivPoints = dndcPoints;
                    // The leaderboard gets the square root of the record, cut to an int; for
                    // example, 250,000 points submits 500.
                    Leaderboards.SubmitStat(LeaderBoardType.DNDCPoints2, (int)Math.Pow(state.Statistic.HighestDayNoDivPoints.Double, 0.5));
                }
                // Resets the monument count for the next run.
                state.Statistic.DayNoDivChallengeMonuments = 0;
                Gui.GuiBase.ShowToast("You finished your Day No Divinity Challenge. Congratulations, you were able to reach " +
                    dndcPoints.GuiText + " points!");
                return true;
            }
            return false;
        }

        private static bool FinishDMC(GameState state) {
            if (state.Statistic.Challenge == ChallengeType.DMC && state.Statistic.TimeAfterChallengeStarted >= TimeSpan.FromDays(1).TotalMilliseconds) {
                if (state.Statistic.HasStartedUCC) {
                    return true;
                }

                state.Statistic.DayMightChallengesFinished++;
                // Sums might gained during the challenge with might this rebirth and caps it at
                // 443556 before the record check, so the stored record never exceeds that value.
                CDouble mightHave = state.Statistic.DMCMightGained + state.Statistic.TotalMightThisRebirth(state);
                if (mightHave > 443556) {
                    mightHave = 443556;
                }
                if (mightHave > state.Statistic.HighestMightOneDay) {
                    state.Statistic.HighestMightOneDay = mightHave;
                    Leaderboards.SubmitStat(LeaderBoardType.DMCMight, state.Statistic.HighestMightOneDay.ToInt());
                }
                // Clears the challenge might so the next run counts from zero.
                state.Statistic.DMCMightGained = 0;
                Gui.GuiBase.ShowToast("You finished your Day Might Challenge. Your unleashable might will now increase their attack power by " +
                    state.Statistic.DMCLevelBoost.ToGuiText(false, 2, false) + "% each level.");
                return true;
            }
            return false;
        }

        private static bool FinishDEBC(GameState state) {
            if (state.Statistic.Challenge == ChallengeType.DEBC && state.Statistic.TimeAfterChallengeStarted >= TimeSpan.FromDays(1).TotalMilliseconds) { //86400*1000
                if (state.Statistic.HasStartedUCC) {
                    return true;
                }

                state.Statistic.DayEBCsFinished++;
                CDouble points = state.GetCurrentDEBCPoints();
                if (points > state.Statistic.DayEBCMaxPoints) {
                    state.Statistic.DayEBCMaxPoints = points;
                    Leaderboards.SubmitStat(LeaderBoardType.DEBCScore, state.Statistic.DayEBCMaxPoints.ToInt());
                }
                // The bonus is 15 times this run's points to the power 0.15, not the record's. For
                // example, 10,000 points gives about 59.7%.
                CDouble caps = new CDouble(Math.Pow(points.Double, 0.15) * 15);
                Gui.GuiBase.ShowToast("You finished your Day Extreme Building Challenge. Your monument rebirth caps are increased by " +
                    caps.ToGuiText(false, 2, false) + "% each level.");
                return true;
            }
            return false;
        }

        private static bool FinishDMVC(GameState state) {
            if (state.Statistic.Challenge == ChallengeType.DMVC && state.Statistic.TimeAfterChallengeStarted >= TimeSpan.FromDays(1).TotalMilliseconds) { //86400*1000
                if (state.Statistic.HasStartedUCC) {
                    return true;
                }

                state.Statistic.DayMultiverseChallengesFinished++;
                CDouble multiverses = state.Statistic.GetCurrentDayMultiversePoints(state);
                if (multiverses > state.Statistic.HighestDMVCLevels) {
                    state.Statistic.HighestDMVCLevels = multiverses;
                    Leaderboards.SubmitStat(LeaderBoardType.DMVCLevels, state.Statistic.HighestDMVCLevels.ToInt());
                }
                state.Statistic.DMCMightGained = 0;
                // The toast shows the stored record, HighestDMVCLevels, rather than this run's
                // value.
                Gui.GuiBase.ShowToast("You finished your Day Multiverse Challenge. Your level speed for the Multiverse Booster is increased by a total of " +
                    state.Statistic.HighestDMVCLevels.ToGuiText(false, 2, false) + "%.");
                return true;
            }
            return false;
        }
    }
}
