/*
 * Plays Ultimate Beings V4 and the Multiverse through the scripted player and through direct
 * update calls, checking tiers, god power, clone placement and the boost's divinity rule. Ubv4Save
 * and MultiverseSave build saves with TestSaves.Make. The Classes and Slots arrays are paired by
 * index: pet i gets class Classes[i], and with pick set it is saved in slot Slots[i]. The
 * constructor and Dispose clear the current page, and the constructor also renews both page
 * singletons. Because App.State holds the last loaded game, asserts made after PlayerRun.Run read
 * the state that the run left behind.
 */
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.MV;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class UltimateBeingsV4AndMultiverseTests : System.IDisposable
    {
        /// <summary>
        /// The class given to each of the first ten pets, in pet order. Slots uses the same order.
        /// </summary>
        private static readonly PetClasses[] Classes =
        {
            PetClasses.Defender, PetClasses.Defender, PetClasses.Assassin, PetClasses.Assassin, PetClasses.Supporter,
            PetClasses.Supporter, PetClasses.Mage, PetClasses.Mage, PetClasses.Rogue, PetClasses.Adventurer
        };

        /// <summary>The slot of each pet above when filled in: defenders 0-1, assassins 3-4, supporters 9-10, mages 12-13, others 6-7.</summary>
        private static readonly int[] Slots = { 0, 1, 3, 4, 9, 10, 12, 13, 6, 7 };

        /// <summary>The pages open from a test stay open for the next: each test starts and leaves with none.</summary>
        public void Dispose() => MainUi.CurrentPage = MainUi.Pages.None;

        public UltimateBeingsV4AndMultiverseTests()
        {
            MainUi.CurrentPage = MainUi.Pages.None;
            // New page objects, so the slot, tier and tab choices of an earlier test are not
            // carried into this one.
            Ubv4Ui.Instance = new Ubv4Ui();
            MultiverseUi.Instance = new MultiverseUi();
        }

        /// <summary>UBV4 unlocked: Dimension Beamer 50, black hole might 100, a million light clones, 20M clones, all
        /// UBV2s beaten, each UB beaten 100 times, and ten grown dungeon level 60 pets of the classes above.</summary>
        private static GameState Ubv4Save(bool pick = false) => TestSaves.Make(0, state =>
        {
            state.SpaceDim.Elements[9].Level = 50;
            state.SpaceDim.LightClones = 1000000;
            // The black hole might is found by its type, not by position in the list.
            state.AllMights.First(x => x.TypeEnum == Might.MightType.black_hole).Level = 100;
            state.Clones.Count = state.Clones.MaxShadowClones = 20000000;
            state.GameSettings.ClonesToAddCount = 1000000;
            state.HomePlanet.UltimateBeingsV2.ForEach(x => x.IsDefeated = true);
            state.HomePlanet.UltimateBeings.ForEach(x => x.TimesDefeated = 100);
            for (int i = 0; i < Classes.Length; i++)
            {
                Pet pet = state.Ext.AllPets[i];
                pet.Unlock();
                // The third argument here is false, while TestSaves.Make passes true for the pets
                // it grows.
                pet.AddBaseGrowth(50000, false, false);
                pet.Dungeon.Class.Type = Classes[i];
                pet.Dungeon.Class.Level = 30;
                pet.Dungeon.Level = 60;
                // Init runs after the class and dungeon level are set, so the pet is set up from
                // these values.
                pet.Dungeon.Init(state, pet);
                if (pick)
                {
                    // Slots are written straight into the battle so that loading can be tested
                    // without clicking the page.
                    state.UBV4Battle.SelectedPets.Add(new UBV4Pet { Index = Slots[i], Type = pet.TypeEnum });
                }
            }
        });

        private static int Index(string kind, string text, int nth = 0)
        {
            // Returns the control index of the nth control of this kind with exactly this text. It
            // throws when too few match.
            return Host.Controls.Where(c => c.Kind == kind && c.Text == text).ElementAt(nth).Index;
        }

        [Fact]
        public void AFightInItsSlotsOverTimeRaisesTheTierAndPaysGodPower()
        {
            Ubv4Save();

            string output = PlayerRun.Run("click Play\nclick Planet\nclick V4 Info\nscreen\nclick Back\n", player =>
            {
                foreach (int slot in Slots)
                {
                    // Slot buttons have no text and are 60 wide. The nth one is taken in Slots
                    // order, then the first 65-wide button is clicked to fill it, and the assert
                    // expects ten pets chosen.
                    player.Execute("click " + Host.Controls.Where(c => c.Kind == "Button" && c.Text == "" && c.Rect.width == 60).ElementAt(slot).Index);
                    player.Execute("click " + Host.Controls.First(c => c.Kind == "Button" && c.Rect.width == 65).Index);
                }
                // Twelve "+" clicks and one "-" set the page's counter before the fight starts.
                for (int i = 0; i < 12; i++)
                {
                    player.Execute("click " + Index("Button", "+"));
                }
                player.Execute("click " + Index("Button", "-"));
                player.Execute("click Start Fight");
                // 901 seconds covers a fight of just over 900,000 ms. The other test steps 900,001
                // ms for the same reason.
                player.Execute("wait 901");
                player.Execute("click Battle Log");
                player.Execute("screen");
            });

            Assert.Contains("Label \"Info about Ultimate Beings V4\"", output);
            Assert.Equal(10, App.State.UBV4Battle.SelectedPets.Count);
            Assert.Contains("You won!\\nYou received 20 god power.", output);
            // One win moves the battle from the first tier to the second.
            Assert.Equal(2, App.State.UBV4Battle.CurrentTier.ToInt());
            Assert.Equal(20, App.State.PremiumBoni.GodPower);
            // The asserts expect the win to also unlock the BHC pet.
            Assert.True(App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.BHC).IsUnlocked);
        }

        [Fact]
        public void CancelStopAtAndAutoProgressAndTheLockedRequirementList()
        {
            Ubv4Save(true);

            PlayerRun.Run("click Play\nclick Planet\nclick 1M\n", player =>
            {
                for (int i = 0; i < 11; i++)
                {
                    player.Execute("click " + Index("Button", "+"));
                }
                player.Execute("click Start Fight");
                player.Execute("click Cancel Fight");
                player.Execute("click Yes");
                // The text field showing "5" is typed over with 2; the assert reads it back as
                // UBV4AutoStop.
                player.Execute("type " + Index("TextField", "5", 0) + " 2");
                player.Execute("click Auto Progress");
            });

            BattleUBV4 battle = App.State.UBV4Battle;
            Assert.False(battle.IsFighting);
            Assert.Equal(2, App.State.GameSettings.UBV4AutoStop);
            Assert.True(App.State.GameSettings.UBV4AutoProgress);

            battle.StartFighting();
            for (int i = 0; i < 6; i++)
            {
                // Six fight lengths, which is more than enough. With auto progress, the asserts
                // expect fighting to stop by itself at tier 3 with 60 god power paid.
                App.State.UpdateDuration(900001);
            }
            Assert.Equal(3, battle.CurrentTier.ToInt());
            Assert.False(battle.IsFighting);
            Assert.Equal(60, App.State.PremiumBoni.GodPower);

            // A default new save is loaded so the locked page shows its requirement list.
            TestSaves.Make();
            string locked = PlayerRun.Run("click Play\nclick Planet\nscreen\n");
            Assert.Contains("To fight against Ultimate Beings V4 you need:", locked);
            Assert.Contains("- All Ultimate Beings V2 have to be defeated.", locked);
        }

        [Fact]
        public void SavedSlotsLoadWithTheirPetsAndThePageShowsThem()
        {
            Ubv4Save(true);

            string output = PlayerRun.Run("click Play\nclick Planet\nscreen\n");

            UBV4Pet first = App.State.UBV4Battle.SelectedPets[0];
            Assert.Equal(10, App.State.UBV4Battle.SelectedPets.Count);
            // Loading links each saved slot back to the pet object in the state, not to a copy,
            // and marks that pet as chosen.
            Assert.Same(App.State.Ext.AllPets[0], first.Pet);
            Assert.Equal(first.Pet.Id, first.Id);
            Assert.True(first.Pet.SelectedForUBV4);
            Assert.Contains("<Gui/pets/" + first.Pet.TypeEnum.ToString().ToLower() + "> tip=\"" + first.Pet.Name + "\\nHP", output);
        }

        /// <summary>Multiverse, boost and elements open, a million billion clones, 12 hours since rebirth (time
        /// multiplier 50%), plenty of universes and no divinity generator.</summary>
        private static GameState MultiverseSave() => TestSaves.Make(0, state =>
        {
            state.Statistic.UMCsFinished = 1;
            state.Statistic.DayMultiverseChallengesFinished = 1;
            state.Statistic.UOCsFinished = 1;
            // 12 hours in milliseconds.
            state.Statistic.TimePlayedSinceRebirth = 12 * 3600000;
            state.Clones.Count = state.Clones.MaxShadowClones = 1e15;
            state.GameSettings.ClonesToAddCount = 1e14;
            state.AllCreations.First(x => x.TypeEnum == Creation.CreationType.Universe).count = 1e9;
        });

        [Fact]
        public void MultiverseAndElementsLevelWithClonesAndTheBoostShowsItsDivinityShortage()
        {
            MultiverseSave();

            string output = PlayerRun.Run("click Play\nclick Multiverse\n", player =>
            {
                // The indexes are collected into a list before any click, so every "+" on the
                // first screen is clicked once.
                foreach (int plus in Host.Controls.Where(c => c.Text == "+").Select(c => c.Index).ToList())
                {
                    player.Execute("click " + plus);
                }
                player.Execute("wait 320");
                player.Execute("screen");
                player.Execute("click Info");
                player.Execute("screen");
                player.Execute("click Back");
            });

            Multiverse multiverse = App.State.Multiverse;
            Assert.Equal(2, multiverse.Level.ToInt());
            Assert.All(multiverse.Elements, x => Assert.Equal(2, x.Level.ToInt()));
            Assert.Equal(0, multiverse.Boost.Level.ToInt());
            // Don't decode this label's numbers; the test only expects the text to appear.
            Assert.Contains("Label \"300.00 % / 105.04 %\"", output);
            Assert.Contains("Gives you 0.1 god power every hour", output);
            Assert.Contains("You still need: 100 Oc more div/s", output);
            Assert.Contains("You can level up your Multiverse to boost all your god stats.", output);

            PlayerRun.Run("click Play\nclick Multiverse\nclick Remove\n");
            Assert.Equal(0, App.State.Multiverse.ShadowCloneCount.ToInt());
            Assert.All(App.State.Multiverse.Elements, x => Assert.Equal(0, x.ShadowCloneCount.ToInt()));
            // Remove clears the Multiverse and its elements but not the boost, which keeps the
            // 1e14 clones added earlier.
            Assert.Equal(1e14, App.State.Multiverse.Boost.ShadowCloneCount.Double);

            PlayerRun.Run("click Play\nclick Multiverse\nclick Spread\n");
            // After Spread, the Multiverse and every element hold the same 2.5e13 clones each.
            Assert.Equal(2.5e13, App.State.Multiverse.ShadowCloneCount.Double);
            Assert.All(App.State.Multiverse.Elements, x => Assert.Equal(2.5e13, x.ShadowCloneCount.Double));
        }

        [Fact]
        public void BoostProgressIsTheShareOfItsDivinityCostTheGeneratorPays()
        {
            GameState state = MultiverseSave();
            MultiverseBoost boost = state.Multiverse.Boost;
            boost.AddCloneCount(1000);
            boost.SetDivCost();

            // The generator pays a quarter of the boost's divinity cost. One second then gives a
            // quarter of full progress, read as 250,000.
            state.Generator.DivinitySecWithWorkerCrystal = boost.DivSecCost / 4;
            boost.UpdateDuration(1000, state);
            Assert.Equal(250000, boost.CurrentDuration.ToInt());

            state.Generator.DivinitySecWithWorkerCrystal = 0;
            // With nothing paid, no progress is made, and the description reports 0% speed.
            boost.UpdateDuration(1000, state);
            Assert.Equal(250000, boost.CurrentDuration.ToInt());
            Assert.Contains("The level speed is reduced to 0% of max speed", boost.MissingDivDesc);

            // Paid in full, a second of 1e12 clones (30 ms a level) is worth 33 levels.
            boost.AddCloneCount(1e12 - 1000);
            // The divinity cost is set again after more clones are added, so the payment below
            // matches the cost for 1e12 clones.
            boost.SetDivCost();
            state.Generator.DivinitySecWithWorkerCrystal = boost.DivSecCost;
            // Progress is cleared so that only this second counts toward levels.
            boost.CurrentDuration = 0;
            boost.UpdateDuration(1000, state);
            Assert.Equal(33, boost.Level.ToInt());
        }

        [Fact]
        public void TheHourPaysTheElementsGodPowerAndGrowth()
        {
            GameState state = MultiverseSave();
            state.Ext.AllPets[0].Unlock();
            // 23 hours since rebirth in milliseconds, longer than the 12 hours set in the save.
            state.Statistic.TimePlayedSinceRebirth = 23 * 3600000;
            state.Multiverse.Elements[1].Level = 20;
            state.Multiverse.Elements[2].Level = 100;
            // The timer is cleared so that one hour pays exactly once.
            state.Statistic.BlackHoleGPTimer = 0;
            CDouble growth = state.Ext.AllPets[0].BaseGrowth;

            state.UpdateDuration(3600000);

            Assert.Equal(2, state.PremiumBoni.GodPower);
            Assert.Equal(2, state.Multiverse.GPSinceRebirth.ToInt());
            // The one-hour tick also raises the unlocked pet's base growth.
            Assert.True(state.Ext.AllPets[0].BaseGrowth > growth);
        }
    }
}
