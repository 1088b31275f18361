/*
 * Drives the Space Dim and RTI pages through the scripted player and checks the screen text and
 * game state each run leaves behind. Each test first builds a save with TestSaves.Make, which also
 * leaves that game in App.State. PlayerRun.Run then replays the given commands, runs the optional
 * callback for steps that need control indexes found at run time, and returns the printed screens.
 * Later asserts read App.State directly. Some tests skip the player and call UpdateDuration,
 * Rebirth, SaveGameState or Init themselves.
 */
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class SpaceDimAndRtiTests : System.IDisposable
    {
        /// <summary>The pages open from a test stay open for the next: each test starts and leaves with none.</summary>
        public void Dispose() => MainUi.CurrentPage = MainUi.Pages.None;

        public SpaceDimAndRtiTests()
        {
            // The constructor clears the page too, so a test never starts on a page left open by a
            // test from another class.
            MainUi.CurrentPage = MainUi.Pages.None;
            // Fresh page singletons, so a chosen amount or tab from an earlier test cannot change
            // which buttons this test finds.
            SpaceDimUi.Instance = new SpaceDimUi();
            RtiUi.Instance = new RtiUi();
        }

        /// <summary>Space Dim open, tracks 1 and 2 unlocked (P.Baal V 12), 10,000 light clones, 700 Baal Power, one reset.</summary>
        private static GameState SpaceDimSave() => TestSaves.Make(0, state =>
        {
            // With P.Baal level 12, the locked-page test expects this save to open the page, and
            // it expects the first two tracks to be usable.
            state.Statistic.HighestGodDefeated = 40;
            state.PrinnyBaal.Level = 12;
            state.SpaceDim.LightClones = 10000;
            state.SpaceDim.LightCloneResets = 1;
            state.HomePlanet.BaalPower = 700;
        });

        /// <summary>RTI open, a million clones, two pet slots, 30,000 perm levels each, two blacksmiths and an assassin.</summary>
        private static GameState RtiSave(int petStones) => TestSaves.Make(0, state =>
        {
            state.Statistic.RTIChallengesFinished = 1;
            state.Statistic.HighestPBaalInRTI = 100;
            // Chained assignment: the clone count and its maximum both become one million, so
            // every clone is free to place.
            state.Clones.Count = state.Clones.MaxShadowClones = 1000000;
            state.Ext.RTIPetSlots = 2;
            state.Ext.PetStones = petStones;
            PetClasses[] classes = { PetClasses.Blacksmith, PetClasses.Blacksmith, PetClasses.Assassin };
            for (int i = 0; i < classes.Length; i++)
            {
                // Only the first three pets are set up, in the order of the classes array: two
                // blacksmiths, then one assassin.
                state.Ext.AllPets[i].Unlock();
                state.Ext.AllPets[i].Dungeon.Class.Type = classes[i];
                state.Ext.AllPets[i].Dungeon.Class.Level = 20;
            }
            // Every RTI element starts with 30,000 perm levels. The slot test expects 5,000 after
            // a third slot is bought.
            state.RTI.Elements.ForEach(x => x.LevelPerm = 30000);
        });

        /// <summary>
        /// Finds the nth button whose text matches exactly and sends its control index with the
        /// verb, so repeated labels such as "+" can be told apart. ElementAt throws if fewer than
        /// nth + 1 such buttons are on screen.
        /// </summary>
        private static void Click(Player.Player player, string text, int nth = 0, string verb = "click")
        {
            player.Execute(verb + " " + Host.Controls.Where(c => c.Kind == "Button" && c.Text == text).ElementAt(nth).Index);
        }

        [Fact]
        public void LightClonesLevelATrackOverTimeAndItsBonusShowsInStats()
        {
            SpaceDimSave();

            string output = PlayerRun.Run("click Play\nclick Space Dim\nclick 1K\n", player =>
            {
                Click(player, "+");
                player.Execute("screen");
                Click(player, "-");
                // MAX is clicked by its text; later "+" clicks add the chosen amount to a track.
                player.Execute("click MAX");
                Click(player, "+");
                player.Execute("wait 20");
                Click(player, "-");
                // The third "+" button belongs to the third track. The asserts expect all 10,000
                // light clones to end up there while its level stays 0.
                Click(player, "+", 2);
                player.Execute("wait 20");
                player.Execute("click Stats");
                player.Execute("screen");
            });

            // After one "+" with 1K chosen, 1,000 of the 10,000 light clones sit on the first
            // track, so the label shows 9,000 free of 10,000.
            Assert.Contains("Label \"9,000 / 10,000\"", output);
            Assert.Equal(2, App.State.SpaceDim.Elements[0].Level.ToInt());
            Assert.Equal((10000, 0), (App.State.SpaceDim.Elements[2].LightClones.ToInt(), App.State.SpaceDim.Elements[2].Level.ToInt()));
            Assert.Contains("Label \"0.5%\" tip=\"Increases the Critical Damage from TBS", output);
        }

        [Fact]
        public void SpreadSharesTheClonesToUseOverUnlockedTracksAndRemoveTakesThemBack()
        {
            SpaceDimSave();

            PlayerRun.Run("click Play\nclick Space Dim\nclick 1K\n", player =>
            {
                // A right-click on the "10" button, unlike the left clicks used elsewhere, changes
                // the share Spread uses. The assert then expects 495 clones on each of the two
                // open tracks.
                Click(player, "10", 0, "rclick");
                player.Execute("click Spread");
            });
            SpaceDim spaceDim = App.State.SpaceDim;
            Assert.Equal(new[] { 495, 495, 0 }, spaceDim.Elements.Take(3).Select(x => x.LightClones.ToInt()));

            // A second run on the same save expects Remove to return every light clone to idle.
            PlayerRun.Run("click Play\nclick Space Dim\nclick Remove\n");
            Assert.Equal(10000, App.State.SpaceDim.IdleClones.ToInt());
        }

        [Fact]
        public void BuyingLightClonesCostsBaalPowerAndAResetBringsThePriceBack()
        {
            SpaceDimSave();

            string output = PlayerRun.Run("click Play\nclick Space Dim\nclick Buy more\n", player =>
            {
                Click(player, "Buy");
                Click(player, "Buy", 2);
                player.Execute("screen");
                player.Execute("click Reset");
                player.Execute("click Yes");
                // Called directly after the reset. It asks for 1,000 clones with 200 Baal Power
                // left at 1 each. The asserts expect the refusal message and the 200 to stay
                // unspent.
                App.State.SpaceDim.BuyLightClones(App.State, 1000);
                // One frame lets the refusal message reach the screen before it is printed.
                player.Execute("frames 1");
                player.Execute("screen");
            });

            SpaceDim spaceDim = App.State.SpaceDim;
            // Before the reset, the two purchases spent 500 of the 700 Baal Power at 2 per clone.
            Assert.Equal(10500, spaceDim.LightClones.ToInt());
            Assert.Equal(200, App.State.HomePlanet.BaalPower.ToInt());
            Assert.Contains("One Light Clone costs 2 Baal Power.", output);
            Assert.Equal(0, spaceDim.LightCloneResets.ToInt());
            Assert.Equal(1, spaceDim.CostForOneLightClone());
            Assert.Contains("You don't have enough baal power!", output);
        }

        [Fact]
        public void LockedPageAndLockedTracksShowWhatUnlocksThem()
        {
            TestSaves.Make();
            // Under the default new save, the page shows only its unlock requirement.
            Assert.Contains("You need to defeat P.Baal V 5 to unlock the Space Dim.", PlayerRun.Run("click Play\nclick Space Dim\nscreen\n"));

            SpaceDimSave();
            string output = PlayerRun.Run("click Play\nclick Space Dim\nscreen\n");

            Assert.Contains("Label \"Quantum Genesis\"", output);
            Assert.Contains("Label \"(l) Fusion Torch\"", output);
            // In the screen text a line break appears as the two characters backslash and n, so
            // the expected string escapes the backslash.
            Assert.Contains("Unlocks at P.Baal V 15\\nYour clones will add", output);
        }

        [Fact]
        public void RtiSlotsTakeOnePetOfAClassAndMoreBuysASlot()
        {
            RtiSave(600000);

            string output = PlayerRun.Run("click Play\nclick RTI\n", player =>
            {
                Click(player, "Select\nPet");
                // The pet list is found by tooltip, because its buttons carry the pet's name and
                // class there and not as text.
                player.Execute("click " + Host.Controls.First(c => (c.Tooltip ?? "").StartsWith("Mouse (Blacksmith")).Index);
                Click(player, "Select\nPet");
                // This screen is taken with the first slot already holding a blacksmith. The
                // asserts expect the other blacksmith to be missing from the list and the assassin
                // to be offered.
                player.Execute("screen");
                player.Execute("click Back");
                player.Execute("click More");
                player.Execute("click Yes");
            });

            Assert.Equal(PetType.Mouse, App.State.RTI.PetIds[0]);
            Assert.True(App.State.RTI.SpaceDimMultiPet > 1);
            Assert.DoesNotContain("tip=\"Rabbit (Blacksmith", output);
            Assert.Contains("tip=\"Cat (Assassin", output);
            Assert.Equal(3, App.State.Ext.RTIPetSlots.ToInt());
            // The third slot cost 500,000 of the 600,000 pet stones.
            Assert.Equal(100000, App.State.Ext.PetStones.ToInt());
            Assert.Equal(5000, App.State.RTI.Elements[0].LevelPerm.ToInt());
            // Worked number: 5,000 to the power 0.3 is about 12.87, so the perm multiplier is
            // about 1 + 0.515 = 1.515.
            Assert.Equal(1 + 4 * System.Math.Pow(5000, 0.3) / 100, App.State.RTI.PhysMultiPerm.Double, 6);

            PlayerRun.Run("click Play\nclick RTI\n", player =>
            {
                player.Execute("click " + Host.Controls.First(c => (c.Tooltip ?? "").StartsWith("Mouse (Blacksmith")).Index);
                player.Execute("click Remove");
            });
            Assert.Equal(PetType.None, App.State.RTI.PetIds[0]);
            Assert.False(App.State.Ext.AllPets[0].IsInRTI);

            // A save with only 100 pet stones checks the refusal text when a slot is bought.
            RtiSave(100);
            Assert.Contains("You don't have enough pet stones!", PlayerRun.Run("click Play\nclick RTI\nclick More\nscreen\n"));
        }

        [Fact]
        public void RtiElementLevelsWithClonesAndItsMultiplierFollows()
        {
            RtiSave(0);

            PlayerRun.Run("click Play\nclick RTI\nclick Levels\nclick 100K\n", player =>
            {
                Click(player, "+");
                // With 100K clones on the physical element, 35 seconds are expected to give
                // exactly two temporary levels.
                player.Execute("wait 35");
            });

            RtiElement physical = App.State.RTI.Elements[0];
            Assert.Equal(2, physical.LevelTemp.ToInt());
            // Worked number: 1 + 2 × 4 / 5000 = 1.0016.
            Assert.Equal(1 + 2 * 4 / 5000.0, App.State.RTI.PhysMultiTemp.Double, 6);

            PlayerRun.Run("click Play\nclick RTI\nclick Levels\nclick Spread\n");
            Assert.All(App.State.RTI.Elements, x => Assert.True(x.ShadowCloneCount > 0));
        }

        [Fact]
        public void RebirthMovesItsPercentOfTempLevelsIntoPermLevels()
        {
            // This test does not use the page, so it starts a new game in memory without a save
            // file.
            App.Init(false);
            GameState state = App.State;
            state.Clones.Count = 100;
            state.RTI.Elements[0].AddCloneCount(100);
            state.RTI.Elements[0].LevelTemp = 1000;
            // 200 minutes in milliseconds. With this play time, the asserts expect half of the
            // 1,000 temporary levels to become perm levels.
            state.Statistic.TimePlayedSinceRebirth = 200 * 60000;

            App.Rebirth(false);

            Assert.Equal(500, state.RTI.Elements[0].LevelPerm.ToInt());
            Assert.Equal(0, state.RTI.Elements[0].LevelTemp.ToInt());
            // Rebirth also frees the 100 clones placed on the element.
            Assert.Equal(0, state.Clones.UsedShadowClones.ToInt());
        }

        [Fact]
        public void AtNextAtClonesMoveToTheNextTrackOrElementWhoseTargetIsNotReached()
        {
            GameState state = SpaceDimSave();
            // Raising P.Baal to 100 opens more tracks, so the third track can take the clones.
            state.PrinnyBaal.Level = 100;
            state.Statistic.HighestPBaalInRTI = 100;
            SpaceDimElement first = state.SpaceDim.Elements[0];
            first.NextAt = 1;
            // The second track is given a target of -1, and the asserts expect the clones to pass
            // over it to the third track.
            state.SpaceDim.Elements[1].NextAt = -1;
            first.AddClones(state, 10000);
            state.UpdateDuration(6000);
            // A short second tick runs one more update once the first track has reached its target
            // of level 1.
            state.UpdateDuration(10);
            Assert.Equal(1, first.Level.ToInt());
            Assert.Equal(10000, state.SpaceDim.Elements[2].LightClones.ToInt());

            state.Clones.Count = 1000000;
            RtiElement physical = state.RTI.Elements[0];
            physical.NextAt = 1;
            physical.AddCloneCount(1000000);
            state.UpdateDuration(1000);
            state.UpdateDuration(10);
            Assert.Equal(1, physical.LevelTemp.ToInt());
            // The same rule for RTI: after the physical element reaches level 1, all million
            // clones are expected on the next element.
            Assert.Equal(1000000, state.RTI.Elements[1].ShadowCloneCount.ToInt());
        }

        [Fact]
        public void LevelsAndClonesSurviveSaveAndLoadAndTheHourPaysBaalPower()
        {
            GameState state = SpaceDimSave();
            state.SpaceDim.Elements[1].AddClones(state, 3000);
            state.SpaceDim.Elements[1].Level = 7;
            state.RTI.Elements[2].LevelPerm = 40;
            state.RTI.PetIds[1] = PetType.Cat;
            App.SaveGameState();

            // Loads the file just written, so the asserts read values that went through saving and
            // loading.
            App.Init(true);
            Assert.Equal(7, App.State.SpaceDim.Elements[1].Level.ToInt());
            // 10,000 light clones minus the 3,000 placed on the second track.
            Assert.Equal(7000, App.State.SpaceDim.IdleClones.ToInt());
            Assert.Equal(40, App.State.RTI.Elements[2].LevelPerm.ToInt());
            Assert.Equal(PetType.Cat, App.State.RTI.PetIds[1]);

            App.State.SpaceDim.BaalPowerPerHour = 2;
            // The timer is cleared so the one-hour tick pays exactly one hour's share. The rise is
            // expected to be exactly the 2 Baal Power per hour.
            App.State.Statistic.BlackHoleGPTimer = 0;
            CDouble before = App.State.HomePlanet.BaalPower;
            App.State.UpdateDuration(3600000);
            Assert.Equal(before.ToInt() + 2, App.State.HomePlanet.BaalPower.ToInt());
        }
    }
}
