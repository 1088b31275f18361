/*
 * Tests the pet village through a scripted player and through direct calls on the tavern, dojo,
 * strategy room and museum models. Save builds the shared test save and resets the UI singletons,
 * so each test calls it before anything else and later reads the result back through App.State.
 * The UI tests run the script "click Play\nclick Village\n" with PlayerRun.Run and then drive the
 * map from a callback. Inside that callback, the helpers find controls in Host.Controls, which
 * holds the last drawn frame, and click them by their recorded Index. Because the frame is redrawn
 * after each command, control lists have to be fetched again after every click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using Assets.Scripts.PetVillage;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class VillageTests
    {
        /// <summary>
        /// Classes[i] goes to AllPets[i], so reordering this array changes which pet holds which
        /// class, and the quest and slot tests depend on that.
        /// </summary>
        private static readonly PetClasses[] Classes =
        {
            PetClasses.Rogue, PetClasses.Supporter, PetClasses.Adventurer, PetClasses.Blacksmith,
            PetClasses.Mage, PetClasses.Assassin, PetClasses.Defender, PetClasses.Alchemist
        };

        /// <summary>
        /// A save with 12 pets, the first eight (Mouse, Rabbit, Cat, Dog, Fairy, Dragon, Doughnut,
        /// Eagle) evolved at class level 60 in the classes above, and the tavern, dojo, strategy
        /// room and museum on the map at positions 20 to 23.
        /// </summary>
        private static GameState Save(Action<GameState> setup = null)
        {
            // Fresh UI singletons keep panel state such as CurrentTab from carrying over from an
            // earlier test.
            PetVillageUi.Instance = new PetVillageUi();
            TavernUi.Instance = new TavernUi();
            DojoUi.Instance = new DojoUi();
            StrategyRoomUi.Instance = new StrategyRoomUi();
            // The setup callback runs last, after the pets and buildings are prepared, so a test
            // can change or add to the defaults.
            return TestSaves.Make(12, state =>
            {
                for (int i = 0; i < Classes.Length; i++)
                {
                    Pet pet = state.Ext.AllPets[i];
                    pet.IsEvolved = true;
                    pet.Dungeon.Class.Type = Classes[i];
                    pet.Dungeon.Class.Level = 60;
                }

                // The post-increment gives Tavern 20, Dojo 21, StrategyRoom 22 and Museum 23, the
                // positions the load test expects after the save's own tile at 30.
                int position = 20;
                foreach (TileType type in new[] { TileType.Tavern, TileType.Dojo, TileType.StrategyRoom, TileType.Museum })
                {
                    state.Village.Tiles.Add(new VillageTile { LayerTop = type, Position = position++ });
                }

                setup?.Invoke(state);
            });
        }

        /// <summary>
        /// First throws if the save has no pet of that type.
        /// </summary>
        private static Pet PetOf(PetType type) => App.State.Ext.AllPets.First(x => x.TypeEnum == type);

        /// <summary>The map's click areas: one per building in tile order, then the 192 positions.</summary>
        private static List<RecordedControl> Areas()
        {
            // Building areas and position areas are both blank 44-wide buttons, so their count and
            // order in the frame decide the indexes that Open and Select compute.
            return Host.Controls.Where(c => c.Kind == "Button" && c.Text == "" && c.Rect.width == 44).ToList();
        }

        private static void Open(Player.Player player, TileType type)
        {
            // The building's rank among the building tiles, in list order, is its index among the
            // click areas. If the type is absent, FindIndex returns -1 and the indexer throws.
            int index = App.State.Village.Tiles.Where(t => t.IsBuilding).ToList().FindIndex(t => t.LayerTop == type);
            player.Execute("click " + Areas()[index].Index);
        }

        private static void Select(Player.Player player, int position)
        {
            List<RecordedControl> areas = Areas();
            // The last 192 areas are positions 1 to 192. With 5 building areas in front, Count is
            // 197 and position 40 maps to 197 - 192 + 39 = 44.
            player.Execute("click " + areas[areas.Count - 192 + position - 1].Index);
        }

        /// <summary>Clicks the first control of the last frame that matches.</summary>
        private static void Click(Player.Player player, Func<RecordedControl, bool> match)
        {
            // First throws when no control matches, which fails the test at the click rather than
            // at a later assert.
            player.Execute("click " + Host.Controls.First(match).Index);
        }

        private static void Click(Player.Player player, string kind, string text)
        {
            Click(player, c => c.Kind == kind && c.Text == text);
        }

        /// <summary>The in-panel "Village" button, drawn after the menu's.</summary>
        private static void BackToMap(Player.Player player)
        {
            // Last is needed because two "Village" controls are drawn and the menu's comes first.
            player.Execute("click " + Host.Controls.Last(c => c.Text == "Village").Index);
        }

        [Fact]
        public void MapOpensABuildingAndEditModePlacesFlipsRemovesAndClears()
        {
            // Placing a Forge on an empty position and opening it shows its tab. Stacking a tree
            // and a flipped Cat on one tile, then removing them, takes off the pet first and then
            // the whole tile. Clear All leaves only the Fishing tile at 30.
            Save();

            PlayerRun.Run("click Play\nclick Village\n", player =>
            {
                Select(player, 40);
                player.Execute("click Forge");
                Open(player, TileType.Forge);
                Assert.Equal(TileType.Forge, PetVillageUi.Instance.CurrentTab);
                BackToMap(player);
                Assert.Equal(TileType.None, PetVillageUi.Instance.CurrentTab);

                Select(player, 41);
                Click(player, "Toolbar", "Decos");
                player.Execute("click Tree");
                Click(player, "Toolbar", "Pets");
                player.Execute("click Cat");
                player.Execute("click Flip");
                VillageTile tile = App.State.Village.Tiles.Single(t => t.Position == 41);
                Assert.Equal(TileType.Tree, tile.LayerTop);
                Assert.Equal(PetType.Cat, tile.PetId);
                Assert.True(tile.PetFlipped);
                // A flipped pet is drawn with a negative rect width.
                Assert.Contains(Host.Controls, c => c.Image == "Gui/pets/cat_evo" && c.Rect.width < 0);
                player.Execute("click Remove");
                Assert.Equal(PetType.None, tile.PetId);

                Click(player, "Toolbar", "Decos");
                player.Execute("click Bg3");
                // The second Remove deletes the tile itself, because no pet is left on it.
                player.Execute("click Remove");
                Assert.DoesNotContain(App.State.Village.Tiles, t => t.Position == 41);
                Assert.Contains(Host.Controls, c => c.Image == "Gui/village/Background2");

                Click(player, "Toolbar", "Buildings");
                player.Execute("click Clear All");
                player.Execute("click Yes");
                VillageTile fishing = App.State.Village.Tiles.Single();
                // Comparing a tuple checks position and type in one assert.
                Assert.Equal((30, TileType.Fishing), (fishing.Position, fishing.LayerTop));
            });
        }

        [Fact]
        public void APlaceholderBuildingOpensWithItsText()
        {
            // A MaterialFactory tile is added at a free position so it can be opened like the
            // other buildings.
            Save(state => state.Village.Tiles.Add(new VillageTile { LayerTop = TileType.MaterialFactory, Position = 40 }));

            PlayerRun.Run("click Play\nclick Village\n", player =>
            {
                Open(player, TileType.MaterialFactory);
                Assert.Contains(Host.Controls, c => c.Text == "Material Factory");
                Assert.Contains(Host.Controls, c => c.Text == "Not implemented yet, please wait for a future update.");
            });
        }

        [Fact]
        public void TavernQuestRunsFromStartToItsResultWithTheKeepersAle()
        {
            // One available Cellar Rats quest at tavern level 1, plus 10 Ale for the keeper to
            // hand out.
            Save(state =>
            {
                Tavern tavern = state.Village.Tavern;
                tavern.Level = 1;
                tavern.MaxLevel = 1;
                tavern.QuestsUpdated = true;
                tavern.AvailableQuests.Add(new Quest { Type = QuestType.CellarRats });
                state.Ext.AddPetItem(new Item(Items.Ale), 10);
            });

            string output = PlayerRun.Run("click Play\nclick Village\n", player =>
            {
                Open(player, TileType.Tavern);
                Click(player, "Button", "Select\nKeeper");
                // Pet picker buttons are matched by a tooltip that begins with the pet name and a
                // newline.
                Click(player, c => c.Kind == "Button" && c.Tooltip?.StartsWith("Dog\n") == true);
                player.Execute("click Start");
                // The first blank toggle picks the quester, which the next assert shows is the
                // Mouse.
                Click(player, "Toggle", "");
                player.Execute("click Start");
                Assert.Equal(PetVillageSlot.Questing, PetOf(PetType.Mouse).VillageSlot);
                // The wait lets the quest's duration run out before Result is clicked.
                player.Execute("wait 3601");
                player.Execute("click Result");
                player.Execute("screen");
            });

            Assert.Contains("The quest Cellar Rats (rank F) is finished.", output);
            // The Ale's 1.18 multiplier turns 1,000 base exp into the 1,180 checked next.
            Assert.Contains("Dog gave 1 x Ale to your questers, their exp is multiplied by 1.18.", output);
            Assert.Contains("Mouse gained 1,180 class exp.", output);
            // Finishing hands out the points, takes the quest out of StartedQuests and frees the
            // quester's slot.
            Assert.Equal(10, App.State.Village.Tavern.QuestPoints.ToInt());
            Assert.Empty(App.State.Village.Tavern.StartedQuests);
            Assert.Equal(PetVillageSlot.None, PetOf(PetType.Mouse).VillageSlot);
        }

        [Fact]
        public void QuestWithoutItsRequiredClassFailsAndACancelledQuestReturnsForNothing()
        {
            // This test calls the Tavern methods directly, without the UI. Copy keeps the shared
            // BaseQuests entry unchanged by StartQuest.
            GameState state = Save();
            Tavern tavern = state.Village.Tavern;
            Quest rats = Tavern.BaseQuests.First(q => q.Type == QuestType.CellarRats).Copy();
            tavern.StartQuest(rats, new List<Pet> { PetOf(PetType.Rabbit) });
            // Advancing by 3,600,000 matches the Cellar Rats total duration that the load test
            // reads back, so the quest is done when FinishQuest runs.
            tavern.UpdateDuration(state, 3600000);

            string text = tavern.FinishQuest(state, rats);

            // The Rabbit alone does not meet the quest's requirements, so it finishes with this
            // message and no points.
            Assert.Contains("did not meet the required pets or classes", text);
            Assert.Equal(0, tavern.QuestPoints.ToInt());

            Quest herbs = Tavern.BaseQuests.First(q => q.Type == QuestType.HerbPicking).Copy();
            tavern.StartQuest(herbs, new List<Pet> { PetOf(PetType.Rabbit) });
            // Cancelling returns the quest to AvailableQuests and frees the pet, with nothing paid
            // out.
            tavern.CancelQuest(state, herbs);
            Assert.Empty(tavern.StartedQuests);
            Assert.Contains(tavern.AvailableQuests, q => q.Type == QuestType.HerbPicking);
            Assert.Equal(PetVillageSlot.None, PetOf(PetType.Rabbit).VillageSlot);
        }

        [Fact]
        public void PaidTavernUpgradeTakesItsTimeThenOffersQuestsAndTheFreeDrawRefreshesThem()
        {
            GameState state = Save();
            Tavern tavern = state.Village.Tavern;
            // With the upgrade paid, tavern level 1 depends only on elapsed time.
            tavern.UpgradeIsPaid = true;

            // 500 is not enough, but 500 + 600 = 1,100 is, so the upgrade time lies in between.
            state.UpdateDuration(500);
            Assert.Equal(0, tavern.Level.ToInt());
            state.UpdateDuration(600);
            Assert.Equal(1, tavern.Level.ToInt());
            Assert.Contains(tavern.AvailableQuests, q => q.Type == QuestType.Eggs);

            tavern.AvailableQuests.Clear();
            // A negative time makes the free lucky draw due at once. Its checked side effect is
            // refilling the emptied quest list to MaxQuestsPerDay from BaseQuestsAvailable.
            state.PremiumBoni.TimeForNextLuckyDraw = -1;
            state.PremiumBoni.GetFreeLuckyDraw();
            Assert.Equal(tavern.MaxQuestsPerDay.ToInt(), tavern.AvailableQuests.Count);
            Assert.All(tavern.AvailableQuests, q => Assert.Contains(tavern.BaseQuestsAvailable, b => b.Type == q.Type));
        }

        [Fact]
        public void DojoPupilLearnsFromItsMasterOverTimeAndBoostsAreBoughtResetAndUpgraded()
        {
            // 60,000,000 dojo exp pays for the boost, and the five materials at 2,000 each cover
            // the building upgrade started later.
            Save(state =>
            {
                state.Village.Dojo.Level = 1;
                state.Village.Dojo.Experience = 60000000;
                state.Village.Dojo.Pupilslots = 1;
                foreach (Items type in new[] { Items.IronBar, Items.NevermeltingIce, Items.SpecialWood, Items.BoundFeathers, Items.FireStone })
                {
                    state.Ext.AddPetItem(new Item(type), 2000);
                }
            });

            PlayerRun.Run("click Play\nclick Village\n", player =>
            {
                Open(player, TileType.Dojo);
                Click(player, "Button", "Select\nMaster");
                Click(player, c => c.Kind == "Button" && c.Tooltip?.StartsWith("Mouse\n") == true);
                Click(player, "Button", "Select\nPupil");
                Click(player, c => c.Kind == "Button" && c.Tooltip?.StartsWith("Rabbit\n") == true);
                player.Execute("wait 3600");
                Dojo dojo = App.State.Village.Dojo;
                // After the wait, the pupil's gain must be within 1% of PupilGrowthGain, to allow
                // for rounding in the time steps.
                Assert.InRange(PetOf(PetType.Rabbit).DojoGrowthGained.Double, dojo.PupilGrowthGain.Double * 0.99, dojo.PupilGrowthGain.Double * 1.01);

                player.Execute("click Upgrade for 2 M exp");
                player.Execute("click Yes");
                Assert.Equal(1, dojo.DungeonExpGain.ToInt());
                // The boost takes 2,000,000 of the 60,000,000 exp.
                Assert.Equal(58000000, dojo.Experience.ToInt());
                player.Execute("click Reset");
                player.Execute("click Yes");
                Assert.Equal(0, App.State.Village.Dojo.DungeonExpGain.ToInt());
                // Resetting refunds 1,800,000 of the 2,000,000 spent, which is 90%, so the total
                // is 58,000,000 + 1,800,000.
                Assert.Equal(59800000, App.State.Village.Dojo.Experience.ToInt());

                player.Execute("click Upgrade");
                player.Execute("click Start Upgrade");
                // The upgrade from level 1 needs 12 wait steps.
                player.Execute("wait 12");
                Assert.Equal(2, App.State.Village.Dojo.Level.ToInt());
            });
        }

        [Fact]
        public void StrategyRoomSlidersShareTheBudgetAndASlottedPetBoostsHealth()
        {
            // Level 4, plus enough Hot Stones and Feathers for the upgrade to level 5.
            Save(state =>
            {
                state.Village.StrategyRoom.Level = 4;
                state.Ext.AddPetItem(new Item(Items.HotStone), 112500);
                state.Ext.AddPetItem(new Item(Items.Feather), 112500);
            });

            PlayerRun.Run("click Play\nclick Village\n", player =>
            {
                Open(player, TileType.StrategyRoom);
                List<RecordedControl> sliders = Host.Controls.Where(c => c.Kind == "HorizontalSlider").ToList();
                // Asking for 200 sets the first slider to its 140 maximum. Each Value string reads
                // "value of min..max".
                player.Execute("slide " + sliders[0].Index + " 200");
                // The sliders are fetched again because the slide redraws the frame.
                sliders = Host.Controls.Where(c => c.Kind == "HorizontalSlider").ToList();
                Assert.Equal(new[] { "140 of 50..140", "100 of 50..100", "100 of 50..100" }, sliders.Select(s => s.Value));

                Click(player, "Button", "Select\nPet");
                Click(player, c => c.Kind == "Button" && c.Tooltip?.StartsWith("Doughnut\n") == true);
                // A pet placed in the room raises HealthBoost above zero and takes the
                // StrategyRoom slot.
                Assert.True(App.State.Village.StrategyRoom.HealthBoost > 0);
                Assert.Equal(PetVillageSlot.StrategyRoom, PetOf(PetType.Doughnut).VillageSlot);

                player.Execute("click Upgrade");
                player.Execute("click Start Upgrade");
                player.Execute("wait 30");
                Assert.Equal(5, App.State.Village.StrategyRoom.Level.ToInt());
            });
        }

        [Fact]
        public void StatueUpgradeCostsPetStonesAndIsRefusedWithoutThem()
        {
            // A level 3 statue and 100,000 Pet Stones, enough for one upgrade but not two.
            Save(state =>
            {
                state.Village.Museum.Statues.Add(new Statue { Type = StatueType.Easter2024, Level = 3 });
                state.Ext.PetStones = 100000;
            });

            string output = PlayerRun.Run("click Play\nclick Village\n", player =>
            {
                Open(player, TileType.Museum);
                // The first Yes pays 70,000 and leaves 30,000. The second upgrade is refused
                // because 30,000 is too little.
                player.Execute("click Upgrade");
                player.Execute("screen");
                player.Execute("click Yes");
                player.Execute("click Upgrade");
                player.Execute("click Yes");
                player.Execute("screen");
            });

            Assert.Contains("Do you want to upgrade Bunny Statue lv 3 for 70,000 Pet Stones?", output);
            Assert.Contains("You don't have enough Pet Stones!", output);
            Assert.Equal(30000, App.State.Ext.PetStones.ToInt());
            Assert.Equal(4, App.State.Village.Museum.Statues[0].Level.ToInt());
            // At level 4 the statue gives a 1.02 might speed multiplier.
            Assert.Equal(1.02, App.State.Village.Museum.MightSpeedMulti.Double, 6);
        }

        [Fact]
        public void VillageIsSavedAndLoadedWithItsBuildings()
        {
            // The values set here are not defaults, so reading them back shows they went through
            // saving and loading.
            Save(state =>
            {
                Village village = state.Village;
                village.BG = 1;
                village.Tavern.Level = 2;
                village.Tavern.KeeperId = PetType.Dog;
                village.Tavern.StartedQuests.Add(new Quest { Type = QuestType.CellarRats, CurrentDuration = 5000, PetTypesUsed = { PetType.Mouse } });
                village.Dojo.Master1Id = PetType.Cat;
                village.StrategyRoom.Level = 2;
                village.StrategyRoom.PetPhysicalPerc = 120;
                village.Museum.Statues.Add(new Statue { Type = StatueType.Summer2024, Level = 2 });
            });

            // Offline calculation is off during App.Init, so the quest's 5,000 progress is not
            // advanced by elapsed time. It is switched back on for the tests that follow.
            App.EnableOfflineCalc = false;
            App.Init(true);
            App.EnableOfflineCalc = true;

            Village loaded = App.State.Village;
            // The save's own tile at 30 comes before the four added buildings at 20 to 23.
            Assert.Equal(new[] { 30, 20, 21, 22, 23 }, loaded.Tiles.Select(t => t.Position));
            Assert.Equal(1, loaded.BG);
            Assert.Equal(2, loaded.Tavern.Level.ToInt());
            // The keeper is found from the saved KeeperId.
            Assert.Equal(PetType.Dog, loaded.Tavern.Keeper.TypeEnum);
            Quest quest = loaded.Tavern.StartedQuests.Single();
            // Only CurrentDuration was set. TotalDuration comes back as 3,600,000 from the quest
            // type.
            Assert.Equal((5000, 3600000), (quest.CurrentDuration.ToInt(), quest.TotalDuration.ToInt()));
            // The Mouse's Questing slot is rebuilt from the quest's PetTypesUsed.
            Assert.Equal(PetVillageSlot.Questing, PetOf(PetType.Mouse).VillageSlot);
            Assert.Equal(PetType.Cat, loaded.Dojo.Master1.TypeEnum);
            Assert.Equal(120, loaded.StrategyRoom.PetPhysicalPerc.ToInt());
            // The Summer2024 statue at level 2 gives a 10 percent building speed bonus.
            Assert.Equal(10, loaded.Museum.BuildingSpeedPercent.ToInt());
        }
    }
}
