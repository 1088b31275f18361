/*
 * Drives the game through the Player's text commands and a few direct calls, and checks the
 * Challenges page, starting, cancelling and finishing challenges, milestones, overflow boosts,
 * game progress, the clone amount bar and rebirth. Each test begins with Save, which resets the
 * shown page and the ChallengesArea instance and then builds one shared save, with an optional
 * setup applied last. PlayerRun.Run gives back the printed output, and a callback can send more
 * commands through player.Execute. Assertions read either that output, where a screen command
 * lists the controls, or Host.Controls, the controls of the last finished frame. Toasts are picked
 * out of those controls by their place and size.
 */
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class ChallengesRebirthMilestonesAndOverflowTests
    {
        /// <summary>
        /// A save with every god defeated, 500 god power, 100,000 clones, 100 overflow points and
        /// the counters that unlock the Day Baal and Ultimate Challenge Challenges; then setup.
        /// </summary>
        private static GameState Save(System.Action<GameState> setup = null)
        {
            // The current page is static, so without this reset a page left open by an earlier
            // test would still be open at the next Play.
            MainUi.CurrentPage = MainUi.Pages.None;
            // A fresh instance drops whatever the previous test's challenges area kept, such as a
            // chosen tab or the hide-locked choice.
            ChallengesArea.Instance = new ChallengesArea();
            return TestSaves.Make(2, state =>
            {
                foreach (Creation creation in state.AllCreations)
                {
                    creation.GodToDefeat.IsDefeated = true;
                    creation.GodToDefeat.IsDefeatedForFirstTime = true;
                }

                Statistic s = state.Statistic;
                s.HighestGodDefeated = 60;
                s.FastestDRCallenge = 3600000;
                s.UniverseChallengesFinished = 45;
                s.PlanetMultiChallengesFinished = 50;
                s.NoDivChallengesFinished = 25;
                s.OnekChallengesFinished = 40;
                s.GodSkipChallengesFinished = 26;
                s.AchievementChallengesFinished = 50;
                s.CrystalPowerChallengesFinished = 25;
                s.DoubleRebirthChallengesFinished = 25;
                s.CloneBuildupChallengesFinished = 25;
                // The overflow test relies on these 100 base points: after three buys the page
                // reads 10 of 100.
                s.TotalOverflowPointsBase = 100;
                s.RTIChallengesFinished = 1;
                state.HomePlanet.UpgradeLevel = 10;
                state.PremiumBoni.GodPower = 500;
                // 100,000 is the clone amount that MAX picks in the clone bar test, and the value
                // the rebirth test expects the clone count to reach.
                state.Clones.MaxShadowClones = 100000;
                state.Clones.AbsoluteMaximum = 100000;
                state.PrinnyBaal.IsUnlocked = true;
                state.PrinnyBaal.Level = 20;
                // The list is cleared before setup runs, so anything a setup adds to it stays.
                s.AllChallenges.Clear();
                // Setup runs last, so it can override any value set above, for example starting a
                // challenge in the save.
                setup?.Invoke(state);
            });
        }

        /// <summary>The toasts on the screen, oldest first.</summary>
        private static string[] Toasts() => Host.Controls.Where(c => c.Kind == "Box" && c.Rect.x == 280 && c.Rect.height == 35).Select(c => c.Text).ToArray();

        /// <summary>
        /// Enumerable.Last throws when no toast is on the screen, which fails the test.
        /// </summary>
        private static string LastToast() => Toasts().Last();

        [Fact]
        public void ChallengesPageListsTabsWithLockedOnesAndHidesThem()
        {
            Save();

            string output = PlayerRun.Run("click Play\nclick Challenges\nclick Normal\nscreen\nclick Hide locked\nscreen\n");
            // Keeps only the text after the last echoed screen command, which is the screen after
            // Hide locked was clicked.
            string hidden = output.Substring(output.LastIndexOf("> screen"));

            Assert.Contains("Toolbar \"Reset GP\"", output);
            // The first screen must show a locked entry, so that its absence on the second screen
            // proves Hide locked removed it.
            Assert.Contains("SelectionGrid \"*Locked*\"", output);
            Assert.Contains("SelectionGrid \"Ultimate Universe Challenge\"", hidden);
            Assert.DoesNotContain("*Locked*", hidden);
        }

        [Fact]
        public void ChallengeStartsAfterTheRebirthDialogAndTheFinishCheckEndsIt()
        {
            Save(state =>
            {
                state.Statistic.GrowthSinceTGC = 5;
                state.Statistic.LastMultiverseLevels.Add(3);
            });
            // Overflow points are static, so the test sets them here rather than in the save.
            Challenge.OverFlowPoints = 7;

            PlayerRun.Run("click Play\nclick Challenges\nclick Day\nclick Day Baal Challenge\nclick Start Challenge\nclick Cancel\n", player =>
            {
                Statistic s = App.State.Statistic;
                Assert.Equal(ChallengeType.None, s.Challenge);
                // After Cancel no challenge runs, yet the growth, the overflow points and the
                // multiverse levels set above all read zero.
                Assert.Equal((0, 0, 0), (s.GrowthSinceTGC.ToInt(), Challenge.OverFlowPoints.ToInt(), s.LastMultiverseLevels.Count));
                player.Execute("click Start Challenge");
                player.Execute("click Rebirth");
                Assert.Equal(ChallengeType.DBC, s.Challenge);
                // A second rebirth is counted, because the challenge starts through the Rebirth
                // button of the dialog.
                Assert.Equal(2, s.TotalRebirths.Double);
                player.Execute("click Start Challenge");
                Assert.StartsWith("You are already in a challenge!", LastToast());

                // 86,400,000 is the number of milliseconds in a day. Starting 1,500 short of it,
                // 86,398,500 plus the 2,000 of the wait comes to 86,400,500, which is past the end
                // of the day.
                s.TimeAfterChallengeStarted = 86400000 - 1500;
                // Set again after the rebirth, so the finish reads a known level; from level 20
                // the test expects a recorded highest of 19.
                App.State.PrinnyBaal.Level = 20;
                player.Execute("wait 2");
                Assert.Equal(ChallengeType.None, s.Challenge);
                Assert.Equal(1, s.DayBaalChallengesFinished);
                Assert.Equal(19, s.HighestBaalOneDay.Double);
                Assert.StartsWith("You finished your Day Baal Challenge.", LastToast());
            });
        }

        [Fact]
        public void RunningChallengeIsCancelledFromThePage()
        {
            Save(state => state.Statistic.Challenge = ChallengeType.DBC);

            string output = PlayerRun.Run("click Play\nclick Challenges\nscreen\nclick Cancel Challenge\nclick Yes\nscreen\n");

            // The page shows the running challenge, as the save starts with the Day Baal Challenge
            // already running.
            Assert.Contains("Label \"Running: Day Baal Challenge", output);
            Assert.Contains("Box \"Your challenge was cancelled.\"", output);
            Assert.Equal(ChallengeType.None, App.State.Statistic.Challenge);
        }

        [Fact]
        public void GPResetChallengeTakesTheSnapshotAndItsFinishRestoresIt()
        {
            Save();

            PlayerRun.Run("click Play\nclick Challenges\nclick Reset GP\nclick Clone Buildup Challenge\nclick Start Challenge\nclick Rebirth\n", player =>
            {
                GameState state = App.State;
                Assert.Equal(ChallengeType.CBC, state.Statistic.Challenge);
                // Starting the challenge takes god power to zero and lowers the clone maximum to
                // 1,000; the finish below shows that the earlier values come back.
                Assert.Equal(0, state.PremiumBoni.GodPower);
                Assert.Equal(1000, state.Clones.MaxShadowClones.Double);
                player.Execute("click Unlimited");
                player.Execute("click Ultimate Challenge Challenge");
                player.Execute("click Start Challenge");
                // An Ultimate Challenge Challenge cannot be started while the Clone Buildup
                // Challenge runs.
                Assert.Equal("You can't start an UCC while you are in another challenge!", LastToast());

                // Lifting the rebirth clone maximum to 99,999 is enough for one frame's finish
                // check to end the challenge.
                state.Clones.MaxShadowClonesRebirth = 99999;
                player.Execute("frames 1");
                Assert.Equal(ChallengeType.None, state.Statistic.Challenge);
                Assert.Equal(500, state.PremiumBoni.GodPower);
                Assert.Equal(120000, state.Clones.MaxShadowClones.Double);
                // The count of finished Clone Buildup Challenges goes from the 25 in the save to
                // 26.
                Assert.Equal(26, state.Statistic.CloneBuildupChallengesFinished.Double);
            });
        }

        [Fact]
        public void UCCStartsOnceAndRefusesDayChallenges()
        {
            Save();

            string output = PlayerRun.Run("click Play\nclick Challenges\nclick Unlimited\nclick Ultimate Challenge Challenge\nclick Start Challenge\nclick Yes\n" +
                                          "click Start Challenge\nclick Day\nclick Day Baal Challenge\nclick Start Challenge\nscreen\n");

            // The first start goes through the Yes of the confirmation; the second start is
            // refused with a toast, and so is the Day Baal start.
            Assert.True(App.State.Statistic.HasStartedUCC);
            Assert.Contains("Box \"You are already in an UCC!\"", output);
            Assert.Contains("Box \"You can't start day challenges while you are in an UCC.\"", output);
            Assert.Contains("Label \"Ultimate Challenge Challenge since", output);
        }

        [Fact]
        public void MilestoneIsClaimedOnceAndOnlyWhenAchieved()
        {
            Save();

            string output = PlayerRun.Run("click Play\nclick Milestones\nscreen\n", player =>
            {
                // Adding one picks the control recorded right after the milestone's text, which
                // the test clicks to claim it.
                int claim = Host.Controls.FindIndex(c => c.Text.StartsWith("Pet Owner (achieved)")) + 1;
                int notAchieved = Host.Controls.FindIndex(c => c.Text.StartsWith("Light 500 (not achieved)")) + 1;
                player.Execute("click " + claim);
                player.Execute("click " + claim);
                player.Execute("click " + notAchieved);
                // 500 plus one reward of 5 gives 505, which shows that the second click paid
                // nothing.
                Assert.Equal(505, App.State.PremiumBoni.GodPower);
                // The last three toasts in order: the reward, the refusal of the repeated claim,
                // and the refusal for the milestone not yet achieved.
                Assert.Equal(new[] { "You received 5 God Power!", "This milestone was already claimed!", "Not achieved yet!" },
                    Toasts().TakeLast(3));
            });

            Assert.Contains("Toolbar \"Pets\"", output);
        }

        [Fact]
        public void MilestonesCannotBeClaimedInAChallenge()
        {
            GameState state = Save(s => s.Statistic.Challenge = ChallengeType.DRC);
            Milestone milestone = state.Ext.MileStones.AllMilestones.First(x => x.Type == MilestoneTypes.PetOwner);

            // Achieved is checked first, so the refusal that follows comes from the running
            // challenge and not from a missing achievement.
            Assert.True(milestone.Achieved);
            Assert.Equal("You can't claim milestones in challenges. Please finish your challenge first.", milestone.ClaimMilestone(state));
            Assert.False(milestone.Claimed);
        }

        [Fact]
        public void OverflowBoostsAreBoughtWithPointsAndReset()
        {
            Save();

            // Three buys take the points from 100 down to 10, and the fourth buy is refused for
            // lack of points.
            string output = PlayerRun.Run("click Play\nclick Overflow\nclick Buy\nclick Buy\nclick Buy\nclick Buy\nscreen\nclick Reset\nclick Yes\nscreen\n");

            Assert.Contains("Box \"The maximum passive effect from black holes is now reached at 43!\"", output);
            Assert.Contains("Box \"You don't have enough overflow points!\"", output);
            Assert.Contains("Label \"Overflow points: 10 of 100\"", output);
            Assert.Contains("Label \"Overflow points: 91 of 91\"", output);
            // After the reset the black hole value reads 40 again, while one of the buy toasts
            // gave 43.
            Assert.Equal(40, App.State.OverflowBoost.MaxBlackHoles.Double);
        }

        [Fact]
        public void OverflowBoostsAreSaved()
        {
            GameState state = Save(s => s.OverflowBoost.GemCap = 17);

            App.LoadGameState();

            // NotSame shows that the state was read anew from the save and not kept from before,
            // so the 17 went through saving and loading.
            Assert.NotSame(state, App.State);
            Assert.Equal(17, App.State.OverflowBoost.GemCap.Double);
        }

        [Fact]
        public void GameProgressShowsItsPercentagesAndStage()
        {
            Save();

            string output = PlayerRun.Run("click Play\nclick Progress\nscreen\n");

            // The exact percentages and stage that this one save yields; any change to the save or
            // to the weights would change them.
            Assert.Contains("Label \"Game progress: 6.11% (8)   Stage: Newbie\"", output);
            Assert.Contains("Label \"Gods: 11.41% (15.96)", output);
            Assert.Contains("Label \"Challenges: ", output);
        }

        [Fact]
        public void CloneAmountBarTakesTypedPresetAndMaxAmounts()
        {
            Save();

            PlayerRun.Run("click Play\nclick RTI\nclick Levels\n", player =>
            {
                int field = Host.Controls.First(c => c.Kind == "TextField").Index;
                // The text field is addressed by its index, and the typed 2,500 becomes the clone
                // amount.
                player.Execute("type " + field + " 2500");
                Assert.Equal(2500, App.State.GameSettings.ClonesToAddCount.Double);
                player.Execute("click 10K");
                player.Execute("rclick 1K");
                // 10K sets 10,000 and the right-click on 1K takes 1,000 away, which leaves 9,000.
                Assert.Equal(9000, App.State.GameSettings.ClonesToAddCount.Double);
                player.Execute("click MAX");
                Assert.Equal(100000, App.State.GameSettings.ClonesToAddCount.Double);
                player.Execute("type " + field + " 99999999");
                // Typing 99,999,999 is capped at the 100,000 clone maximum of the save.
                Assert.Equal(100000, App.State.GameSettings.ClonesToAddCount.Double);
            });
        }

        [Fact]
        public void RebirthCountsForTheChallengeAndStartsTheRebirthAgain()
        {
            GameState state = Save(s =>
            {
                s.Statistic.Challenge = ChallengeType.DMC;
                s.Statistic.RebirthsAfterChallenge = 1;
                s.AllMights[0].Level = 30;
                s.AllMonuments[0].Level = 5;
                s.AllCreations[0].count = 7;
                s.Clones.Count = 50000;
                s.Multiplier.DrawMultiBattle = 3;
            });

            App.Rebirth(false);

            Statistic stats = state.Statistic;
            // The running Day Multiverse Challenge counts the rebirth, so the count rises from 1
            // to 2, and the might level of 30 is added to its gained might.
            Assert.Equal(2, stats.RebirthsAfterChallenge.Double);
            Assert.Equal(30, stats.DMCMightGained.Double);
            Assert.Equal(1, stats.TotalRebirths.Double);
            // Might, monument and creation counts all go back to zero.
            Assert.Equal(0, state.AllMights[0].Level.Double + state.AllMonuments[0].Level.Double + state.AllCreations[0].Count.Double);
            Assert.Equal(100000, state.Clones.Count.Double);
            Assert.False(state.AllCreations[0].GodToDefeat.IsDefeated);
            // The god counts as undefeated again, but its first defeat is kept.
            Assert.True(state.AllCreations[0].GodToDefeat.IsDefeatedForFirstTime);
            Assert.Equal(1, state.Multiplier.DrawMultiBattle.Double);
            // Rebirth leaves god power and the clone maximum as they were in the save.
            Assert.Equal(500, state.PremiumBoni.GodPower);
            Assert.Equal(100000, state.Clones.MaxShadowClones.Double);
        }

        [Fact]
        public void ChallengeRebirthStartsSpaceDimUBV4AndTheMultiverseAgain()
        {
            Save(state =>
            {
                state.Ext.EarlySpaceDim = true;
                state.GameSettings.SpaceDimSpread = true;
                state.SpaceDim.LightClones = 10000;
                state.SpaceDim.Elements.ForEach(x => x.Level = 60);
                state.SpaceDim.Elements[0].AddClones(state, 3000);
                state.UBV4Battle.CurrentTier = 2;
                state.Multiverse.Level = 10;
            });

            PlayerRun.Run("click Play\nclick Challenges\nclick Day\nclick Day Baal Challenge\nclick Start Challenge\nclick Rebirth\n");

            GameState after = App.State;
            Assert.Equal(ChallengeType.DBC, after.Statistic.Challenge);
            // Every element ends at level 0 with 500 light clones, including the first one, which
            // had 3,000 clones added.
            Assert.All(after.SpaceDim.Elements, x => Assert.Equal((0, 500), (x.Level.ToInt(), x.LightClones.ToInt())));
            // The pool of 10,000 light clones is kept, while the UBV4 tier drops from 2 to 1 and
            // the multiverse level drops to 0.
            Assert.Equal(10000, after.SpaceDim.LightClones.Double);
            Assert.Equal(1, after.UBV4Battle.CurrentTier.Double);
            Assert.Equal(0, after.Multiverse.Level.Double);
        }

        [Fact]
        public void HardModeFinishAddsACompletionAndFinishesInUCCCountForIt()
        {
            GameState state = Save(s =>
            {
                s.Statistic.Challenge = ChallengeType.BHC;
                s.Statistic.HardMode = HardModeType.Mixed;
                // The last monument and its upgrade at level 1 are what this save gives the finish
                // check to pass.
                s.AllMonuments.Last().Level = 1;
                s.AllMonuments.Last().Upgrade.Level = 1;
            });

            Challenge.CheckFinished(state, 1000);
            state.Statistic.HasStartedUCC = true;
            state.Statistic.Challenge = ChallengeType.BHC;
            // The second finish runs with the UCC started, and its 1,000 is recorded as UCC time.
            Challenge.CheckFinished(state, 1000);

            // The finish in mixed hard mode adds one completion instead of a finished Black Hole
            // Challenge, and the finish during the UCC adds none.
            Assert.Equal(1, state.Statistic.ChallengeExtras.Single(x => x.Type == ChallengeType.BHC).Completions.Double);
            Assert.Equal(0, state.Statistic.BlackHoleChallengesFinished.Double);
            Assert.Equal(new[] { ChallengeType.BHC }, state.Statistic.ChallengesFinishedInUCC);
            Assert.Equal(ChallengeType.None, state.Statistic.Challenge);
            Assert.Equal(1000, state.Statistic.TimeAfterUCCChallengeStartedNew.Double);
        }

        [Fact]
        public void DayMultiverseChallengeIsADayChallenge()
        {
            // The multiverse day challenge counts as a day challenge and the DRC does not.
            Assert.True(Challenge.IsDayChallenge(ChallengeType.DMVC));
            Assert.False(Challenge.IsDayChallenge(ChallengeType.DRC));
        }
    }
}
