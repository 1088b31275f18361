/*
 * Drives the fishing building through the Player's text commands on prepared saves, and calls the
 * Fishing model directly for the offline maths. Save and RunFishing are used in that order: Save
 * builds the state with evolved pets of mixed elements, then RunFishing starts the game and opens
 * the building before handing the Player to the test. The UI tests read App.State back after the
 * run. The model tests start from NewFishing's fresh game with Cat as the fisher. Caught sums the
 * lifetime catch, so it still counts fish that were sold.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using Assets.Scripts.PetVillage;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class FishingTests
    {
        /// <summary>
        /// A save with 12 pets; Mouse and Cat evolved water pets, Rabbit (fire) and Dog (earth)
        /// evolved too, at class levels 40 to 70.
        /// </summary>
        private static GameState Save(Action<GameState> setup = null)
        {
            // Fresh UI singletons, so the village and fishing pages start on their defaults rather
            // than where an earlier test left them.
            PetVillageUi.Instance = new PetVillageUi();
            FishingUi.Instance = new FishingUi();
            return TestSaves.Make(12, state =>
            {
                // Indexed by pet order, so i = 2 gives the third pet Water and class level 40 + 10
                // * 2 = 60.
                Elements[] elements = { Elements.Water, Elements.Fire, Elements.Water, Elements.Earth };
                for (int i = 0; i < elements.Length; i++)
                {
                    Pet pet = state.Ext.AllPets[i];
                    pet.IsEvolved = true;
                    pet.Dungeon.Element = elements[i];
                    pet.Dungeon.Class.Level = 40 + 10 * i;
                }

                // Runs after the element setup, so a test's own changes win over it.
                setup?.Invoke(state);
            });
        }

        /// <summary>Starts the game from the save, opens the village's Fishing building, then lets the test go on.</summary>
        private static void RunFishing(Action<Player.Player> then)
        {
            PlayerRun.Run("click Play\nclick Village\n", player =>
            {
                // Clicks the control one index after the one labelled Fishing, not the label
                // itself.
                player.Execute("click " + (Host.Controls.First(c => c.Text == "Fishing").Index + 1));
                then(player);
            });
        }

        /// <summary>Clicks the first control of the last frame whose tooltip starts so.</summary>
        private static void ClickTip(Player.Player player, string tip, string verb = "click")
        {
            // The == true drops controls with no tooltip; First throws when nothing matches, which
            // fails the test at that point.
            player.Execute(verb + " " + Host.Controls.First(c => c.Tooltip?.StartsWith(tip) == true).Index);
        }

        /// <summary>
        /// Uses TotalCaught rather than Count, so selling fish does not lower it.
        /// </summary>
        private static double Caught() => App.State.Fishing.Fish.Sum(x => x.TotalCaught.Double);

        [Fact]
        public void PondsAndAManualCastCatchAFishWithExpAndALevel()
        {
            // One catch's experience is enough to cross from 1099.9 into level 2.
            Save(state => state.Fishing.Exp = 1099.9);

            RunFishing(player =>
            {
                // Looks at the next pond and steps back, so the cast happens at the first pond.
                player.Execute("click >");
                Assert.Contains(Host.Controls, c => c.Text == "Lazy Pond");
                player.Execute("click <");
                player.Execute("click Start");
                // Long enough for the single manual cast to land; StartedFishing is false again
                // afterwards.
                player.Execute("wait 11");
            });

            Assert.Equal(PondType.NewPond, App.State.Fishing.Pond.Type);
            Assert.Equal(1, Caught());
            Assert.Equal(2, App.State.Fishing.Level.Double);
            Assert.False(App.State.Fishing.StartedFishing);
        }

        [Fact]
        public void RodsAndBaitsAreBoughtEquippedAndUpgradedForFishPower()
        {
            // 100,000 is refused, and 25,000 for the rod plus 500 for 100 baits leave 30,000 -
            // 25,500 = 4,500.
            Save(state => state.Fishing.FishPower = 30000);

            RunFishing(player =>
            {
                player.Execute("click Stick Rod");
                player.Execute("click Buy for 100,000 FP");
                Assert.Contains(Host.Controls, c => c.Text == "You don't have enough fish power!");
                player.Execute("click Buy for 25,000 FP");
                player.Execute("click Yes");
                player.Execute("click Feather Ball (1)");
                player.Execute("click Buy");
                player.Execute("click Buy 100 (500 FP)");
                player.Execute("click Yes");
                // At 3:1 the 100 baits make 33 of the next kind, which the later click on Big Worm
                // (33) equips.
                player.Execute("click Upgrade all (3:1 ratio)");
                player.Execute("click Yes");
                player.Execute("click Back");
                player.Execute("click Feather Ball (1)");
                player.Execute("click " + (Host.Controls.First(c => c.Text == "Big Worm (33)").Index + 1));
            });

            Fishing fishing = App.State.Fishing;
            Assert.Equal(Items.Rod2, fishing.Rod.Type);
            Assert.Equal(Items.Bait3, fishing.Bait.Type);
            Assert.Equal(33, fishing.Bait.Count.Double);
            Assert.Equal(4500, fishing.FishPower.Double);
        }

        [Fact]
        public void FishingPetsFishByThemselvesBoostSellAndOpenTheirPage()
        {
            Save();

            RunFishing(player =>
            {
                // Only Mouse and Cat are offered, being the evolved water pets; Rabbit and Dog are
                // left out.
                ClickTip(player, "Adding a water pet");
                Assert.Equal(new[] { "Mouse", "Cat" }, Host.Controls.Where(c => c.Tooltip?.Contains("auto fishing") == true).Select(c => c.Tooltip.Split('\n')[0]));
                ClickTip(player, "Cat\n");
                // Dog goes into the booster slot and Rabbit into the autosell slot, so fish are
                // sold as they are caught.
                ClickTip(player, "Adding a pet here will increase");
                ClickTip(player, "Dog\n");
                ClickTip(player, "Adding a pet here will autosell");
                ClickTip(player, "Rabbit\n");
                // A minute of auto fishing by Cat; with autosell the fish counts stay 0 while
                // TotalCaught and fish power grow.
                player.Execute("wait 60");
                // A right click on the fisher's slot leaves the fishing page for Cat's pet page.
                ClickTip(player, "Enables auto fishing", "rclick");
                Assert.Contains(Host.Controls, c => c.Text == "Cat");
            });

            Fishing fishing = App.State.Fishing;
            Assert.Equal(PetType.Dog, fishing.BoosterPet.TypeEnum);
            Assert.True(Caught() > 3);
            Assert.True(fishing.FishPower > 0);
            Assert.Equal(0, fishing.Fish.Sum(x => x.Count.Double));
            Assert.Equal(MainUi.Pages.PetsVisit, MainUi.CurrentPage);
        }

        [Fact]
        public void SellingTurnsTheFishIntoFishPower()
        {
            // Ten crabs sell for 20 fish power, 2 each; TotalCaught stays at 10.
            Save(state => state.Fishing.Fish.Add(new Fish(Items.Crab) { Count = 10, TotalCaught = 10 }));

            RunFishing(player =>
            {
                ClickTip(player, "Click here to sell");
                player.Execute("click Yes");
                Assert.Contains(Host.Controls, c => c.Text == "You sold all your fish for 20 fish power!");
            });

            Assert.Equal(20, App.State.Fishing.FishPower.Double);
            Assert.Equal(0, App.State.Fishing.Fish.Single().Count.Double);
        }

        [Fact]
        public void AStartLaterShowsTheOfflineCatch()
        {
            GameState saved = Save(state => state.Fishing.FishingPetId = PetType.Cat);
            // Moves the save two hours back, in milliseconds, so loading finds that much offline
            // time.
            saved.LastSaveTime -= 2 * 3600000L;
            // The save's second line is the fingerprint made from the changed state, so the two
            // lines match on load.
            File.WriteAllLines(App.SavePath, new[] { saved.Serialize(), Vertifier.GenerateVertifierFromGameState(saved) });

            App.EnableOfflineCalc = true;
            string output = PlayerRun.Run("click Play\nscreen\n");

            // The screen output prints newlines as the two characters \n.
            Assert.Contains("Your pets fished and...\\nCaught ", output);
            Assert.True(Caught() > 500);
        }

        /// <summary>A new game with Cat (class level 40) as the fisher.</summary>
        private static Fishing NewFishing()
        {
            // false starts a new game instead of loading a save.
            App.Init(false);
            App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Cat).Unlock();
            App.State.Fishing.FishingPetId = PetType.Cat;
            // Computes the rates from the fisher, such as the BaitsHour read below.
            App.State.Fishing.InitStats(App.State);
            return App.State.Fishing;
        }

        [Fact]
        public void OfflineCalcCatchesWhatTheHourlyRateSaysAndOfflineTimeCastsNoMore()
        {
            Fishing fishing = NewFishing();
            double perHour = fishing.BaitsHour.Double;

            // One hour offline; the catch may fall short of the hourly rate by up to one fish per
            // kind in the pond.
            fishing.OfflineCalc(App.State, 3600000, new StringBuilder());
            double caught = Caught();
            // Passing the same hour as game time afterwards must add no further catch.
            App.State.UpdateDuration(3600000, true);

            Assert.InRange(caught, perHour - fishing.Pond.Fishes.Count, perHour);
            Assert.Equal(caught, Caught());
        }

        [Fact]
        public void BaitsLimitTheCatch()
        {
            Fishing fishing = NewFishing();
            // A minute with this bait set and no count given catches nothing.
            fishing.SetBait(Items.Bait2);
            fishing.UpdateDuration(60000);
            Assert.Empty(fishing.Fish);

            fishing.Bait.Count = 10;
            StringBuilder text = new StringBuilder();
            fishing.OfflineCalc(App.State, 3600000, text);
            Assert.InRange(Caught(), 10 - fishing.Pond.Fishes.Count, 10);
            // Each fish takes one bait, so 10 baits minus the catch is what remains.
            Assert.Equal(10 - Caught(), fishing.Bait.Count.Double);

            fishing.Bait.Count = 0;
            fishing.OfflineCalc(App.State, 3600000, text);
            // One builder collects the text of both runs, so only its end is checked.
            Assert.EndsWith("Out of Baits, no fish caught!\n", text.ToString());
        }
    }
}
