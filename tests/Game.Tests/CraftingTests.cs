/*
 * Drives the pet crafting system in two ways: through PlayerRun scripts that click through the
 * crafting screens, and directly through Crafting, GameState and the Ext collections. Save builds
 * a fresh save with a blacksmith, an alchemist, a stock of every item and two swords. It first
 * replaces the static DungeonCraftingUi instance and clears GuiBase.FinishedEquip. Start copies
 * the confirm step: it takes an existing equip off its pet and out of the inventory, starts the
 * job, files it under work or queue and marks the crafter busy. Time then advances through
 * state.UpdateDuration, and jobs finish on the timer or through FinishEquipCrafting or
 * FinishItemCrafting.
 */
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class CraftingTests
    {
        /// <summary>
        /// A save with Mouse as a class level 10 blacksmith, Rabbit as an alchemist, every item
        /// materials times, two queue slots, a C Iron Sword, a SSS +20 Titanium Sword and a fire gem.
        /// </summary>
        private static GameState Save(int materials = 200)
        {
            // Both are static, so each save replaces them before the new state is built.
            DungeonCraftingUi.Instance = new DungeonCraftingUi();
            GuiBase.FinishedEquip = null;
            return TestSaves.Make(2, state =>
            {
                Pet smith = state.Ext.AllPets[0];
                smith.IsEvolved = true;
                smith.Dungeon.Class.Type = PetClasses.Blacksmith;
                smith.Dungeon.Class.Level = 10;
                Pet alchemist = state.Ext.AllPets[1];
                alchemist.IsEvolved = true;
                alchemist.Dungeon.Class.Type = PetClasses.Alchemist;
                alchemist.Dungeon.Class.Level = 10;
                state.Ext.CraftingQueueSlots = 2;
                // Items.None is skipped. Every other item gets materials units, and the counts
                // checked below start from these (200 by default).
                foreach (Item item in Item.AllItems.Where(x => x.Type != Items.None))
                {
                    state.Ext.AddPetItem(new Item(item.Type), materials);
                }
                // The order matters: PetEquips[0] is the Iron Sword and PetEquips[1] the Titanium
                // Sword, and the checks below index them that way.
                state.Ext.PetEquips.Add(Equip(Equips.IronSword, Qualities.C, 0));
                state.Ext.PetEquips.Add(Equip(Equips.TitaniumSword, Qualities.SSS, 20));
                // The save and load check later expects a single gem entry with Count 5.
                state.Ext.AddGems(Elements.Fire, 5, 1);
            });
        }

        private static PetEquip Equip(Equips type, Qualities quality, int level)
        {
            PetEquip equip = new PetEquip { Type = type, Quality = quality, UpgradeLevel = level };
            // Init runs only after type, quality and level are set.
            equip.Init();
            return equip;
        }

        /// <summary>Starts the job the way the crafting screen's confirm button does.</summary>
        private static Crafting Start(GameState state, Crafting crafting, bool queue = false)
        {
            // Only upgrade jobs carry an existing equip. New-equip and item jobs leave Equip.Type
            // at None, so this removal step is skipped for them.
            if (crafting.Equip.Type != Equips.None)
            {
                // The previous wearer is kept as Owner; the auto-upgrade check shows the sword
                // going back to that pet.
                crafting.Owner = state.Ext.RemoveEquipFromPet(crafting.Equip);
                state.Ext.PetEquips.Remove(crafting.Equip);
            }
            // Materials are already taken once this returns: the alchemy check sees iron ore at
            // 160 right after starting.
            crafting.Init(state);
            crafting.StartCrafting(state);
            (queue ? state.Ext.CraftingsInQueue : state.Ext.CraftingsInWork).Add(crafting);
            // The crafter is matched by pet type and flagged busy.
            state.Ext.AllPets.First(x => x.TypeEnum == crafting.Crafter).IsCrafting = true;
            return crafting;
        }

        private static int Count(GameState state, Items type) => state.Ext.GetItemCount(type);

        [Fact]
        public void ForgingRunsOnTheTimerAndFinishShowsTheNewEquip()
        {
            Save();

            // Forge is clicked twice and then Create, followed by a wait before Finish; the Iron
            // Vest checks below show which recipe this selects.
            string output = PlayerRun.Run("click Play\nclick Pets\nclick Crafting\nclick Forge\nclick Forge\nclick Create\nwait 5500\nclick Finish\nscreen\nclick Ok\n");

            Assert.Contains("Box \"You received:\"", output);
            Assert.Contains("Label \"Iron Vest, ", output);
            Assert.Contains("Mouse received 83.33 class experience.", output);
            Assert.Contains(App.State.Ext.PetEquips, x => x.Type == Equips.IronVest);
            Assert.Empty(App.State.Ext.CraftingsInWork);
        }

        /// <summary>
        /// Each case changes the C Iron Sword in one way: Upgrade adds "+ 1", Reforge raises C to
        /// B, Enhance appends "(1)" and Gemming appends the fire gem.
        /// </summary>
        [Theory]
        [InlineData(EquipUpgrades.Upgrade, "Iron Sword + 1, C")]
        [InlineData(EquipUpgrades.Reforge, "Iron Sword, B")]
        [InlineData(EquipUpgrades.Enhance, "Iron Sword, C (1)")]
        [InlineData(EquipUpgrades.Gemming, "Iron Sword, C, Fire gem lv 1")]
        public void UpgradeReforgeEnchantAndGemChangeTheEquip(EquipUpgrades type, string name)
        {
            GameState state = Save();
            PetEquip sword = state.Ext.PetEquips[0];
            CDouble statsBefore = sword.TotalStats() + sword.TotalElements;
            // Enhance jobs go to the alchemist at index 1; all other jobs go to the blacksmith at
            // index 0.
            Pet crafter = state.Ext.AllPets[type == EquipUpgrades.Enhance ? 1 : 0];
            // GemToAdd is set in every case, but only the Gemming case shows it in the name.
            Crafting job = Start(state, new Crafting { Crafter = crafter.TypeEnum, Equip = sword, Count = 1, UpgradeType = type, GemToAdd = new Gem(Elements.Fire) { Level = 1 } });

            // Advancing 1000 past TotalCraftingTime makes sure the timer has run out before the
            // job is finished by hand.
            state.UpdateDuration(job.TotalCraftingTime.ToInt() + 1000);
            string text = "";
            PetEquip result = job.FinishEquipCrafting(state, crafter, ref text);

            Assert.Equal(name, result.NameWithInfo());
            // Every kind of change must raise stats plus elements above the starting sum.
            Assert.True(result.TotalStats() + result.TotalElements > statsBefore);
            Assert.Contains(result, state.Ext.PetEquips);
            Assert.False(crafter.IsCrafting);
        }

        [Fact]
        public void AutoUpgradeGoesOnStepByStepAndTheEquipReturnsToItsPetWhenMaterialsRunShort()
        {
            // With only 3 of each item the chain runs out of materials after one step, so
            // UpgradeLevel ends at 1 even though AutoUpgrade asks for 5.
            GameState state = Save(3);
            Pet rabbit = state.Ext.AllPets[1];
            PetEquip sword = state.Ext.PetEquips[0];
            // Rabbit wears the sword first, so Start records Rabbit as the owner to hand it back
            // to.
            rabbit.Dungeon.SetEquip(state, rabbit, sword);
            Start(state, new Crafting { Crafter = PetType.Mouse, Equip = sword, Count = 1, UpgradeType = EquipUpgrades.Upgrade, AutoUpgrade = 5 });

            // Ten steps of 3600000 give the chain far more time than it needs, so the stop comes
            // from the materials.
            for (int i = 0; i < 10; i++)
            {
                state.UpdateDuration(3600000);
            }

            Assert.Equal(1, sword.UpgradeLevel.ToInt());
            Assert.Empty(state.Ext.CraftingsInWork);
            // Same checks that the very sword object went back on Rabbit.
            Assert.Same(sword, rabbit.Dungeon.Weapon);
            Assert.False(state.Ext.AllPets[0].IsCrafting);
        }

        [Fact]
        public void AlchemyCraftsACountOrRunsOnUntilTheStopValue()
        {
            GameState state = Save();
            Pet rabbit = state.Ext.AllPets[1];
            // Starting 5 bars takes the ore at once: 200 minus 160 leaves a cost of 40, which is 8
            // ore per bar.
            Crafting batch = Start(state, new Crafting { Crafter = rabbit.TypeEnum, CurrentItemCrafting = Items.IronBar, Count = 5 });
            Assert.Equal(160, Count(state, Items.IronOre));
            state.UpdateDuration(batch.TotalCraftingTime.ToInt());
            string text = "";
            Assert.Equal(5, batch.FinishItemCrafting(state, rabbit, ref text).Count.ToInt());
            // The 200 starting bars plus 5 finished make 205.
            Assert.Equal(205, Count(state, Items.IronBar));
            // Removed by hand, so the later CraftingsInWork checks see only the next job.
            state.Ext.CraftingsInWork.Remove(batch);

            // For this item job AutoUpgrade is the stop value: one bar is made per cycle until 215
            // bars are held.
            Crafting continuous = Start(state, new Crafting { Crafter = rabbit.TypeEnum, CurrentItemCrafting = Items.IronBar, Count = 1, AutoUpgrade = 215 });
            // 3.5 cycles take 205 to 208. Only whole cycles add bars, and the job stays in work.
            state.UpdateDuration(continuous.TotalCraftingTime.ToInt() * 7 / 2, true);
            Assert.Equal(208, Count(state, Items.IronBar));
            Assert.Contains(continuous, state.Ext.CraftingsInWork);
            // Eight more cycles give more than the 7 bars still missing. The job stops at 215,
            // leaves the work list and frees the rabbit.
            for (int i = 0; i < 8; i++)
            {
                state.UpdateDuration(continuous.TotalCraftingTime.ToInt());
            }

            Assert.Equal(215, Count(state, Items.IronBar));
            Assert.Empty(state.Ext.CraftingsInWork);
            Assert.False(rabbit.IsCrafting);
        }

        [Fact]
        public void QueuedJobStartsWhenTheFirstIsFinished()
        {
            GameState state = Save();
            Pet mouse = state.Ext.AllPets[0];
            // This job builds a new Iron Vest and carries no equip.
            Crafting first = Start(state, new Crafting { Crafter = PetType.Mouse, CurrentEquipCrafting = Equips.IronVest, Count = 1 });
            Crafting queued = Start(state, new Crafting { Crafter = PetType.Mouse, Equip = state.Ext.PetEquips[0], Count = 1, UpgradeType = EquipUpgrades.Upgrade }, true);
            // Starting both jobs takes 200 iron bars down to 198.
            Assert.Equal(198, Count(state, Items.IronBar));

            state.UpdateDuration(first.TotalCraftingTime.ToInt());
            string text = "";
            // Finishing the first job pulls the queued one into work, keeping its equip and
            // upgrade type, and the mouse stays busy.
            first.FinishEquipCrafting(state, mouse, ref text);

            Assert.Empty(state.Ext.CraftingsInQueue);
            Crafting running = Assert.Single(state.Ext.CraftingsInWork);
            Assert.Same(queued.Equip, running.Equip);
            Assert.Equal(EquipUpgrades.Upgrade, running.UpgradeType);
            // The count is still 198, so moving a job out of the queue takes no more bars.
            Assert.Equal(198, Count(state, Items.IronBar));
            Assert.True(mouse.IsCrafting);
        }

        [Fact]
        public void CancelRefundsAndCreateIsRefusedWithoutMaterials()
        {
            Save();
            // Create and then Cancel with Yes: the ore taken at Create comes back in full.
            PlayerRun.Run("click Play\nclick Pets\nclick Crafting\nclick Forge\nclick Forge\nclick Create\nclick Cancel\nclick Yes\n");
            Assert.Equal(200, Count(App.State, Items.IronOre));
            Assert.Empty(App.State.Ext.CraftingsInWork);

            // With only 5 of each item the same forge can't be paid for. Create shows the warning
            // and starts nothing.
            Save(5);
            string output = PlayerRun.Run("click Play\nclick Pets\nclick Crafting\nclick Forge\nclick Forge\nclick Create\nframes 1\nscreen\n");
            Assert.Contains("Box \"You don't have all required items!\"", output);
            Assert.Empty(App.State.Ext.CraftingsInWork);
        }

        [Fact]
        public void InventoryAutoEquipsUnequipsScrapsAndConverts()
        {
            Save();

            PlayerRun.Run("click Play\nclick Pets\nclick Crafting\nclick Inventory\nclick Auto equip\nclick Yes\n", player =>
            {
                // Auto equip puts the first inventory equip, the Iron Sword, on the pet at index
                // 1.
                Assert.Same(App.State.Ext.PetEquips[0], App.State.Ext.AllPets[1].Dungeon.Weapon);
                player.Execute("click Unequip All");
                player.Execute("click Yes");
                Assert.All(App.State.Ext.PetEquips, x => Assert.Null(x.PetEquipped));
                // Scrap and Convert together empty the inventory. They add 1 iron bar and 10
                // titanium bars to the 200 of each.
                player.Execute("click Scrap");
                player.Execute("click Yes");
                player.Execute("click Convert");
                player.Execute("click Yes");
            });

            Assert.Empty(App.State.Ext.PetEquips);
            Assert.Equal(201, Count(App.State, Items.IronBar));
            Assert.Equal(210, Count(App.State, Items.TitaniumBar));
        }

        [Fact]
        public void ExportCopiesThePetTableToTheClipboard()
        {
            Save();

            PlayerRun.Run("click Play\nclick Pets\nclick Crafting\nclick Export\n");

            // Rows of the clipboard text are split on newlines; columns are separated by ';'.
            string[] lines = Host.Clipboard.Split('\n');
            Assert.StartsWith("Name;Element;Growth;", lines[0]);
            Assert.StartsWith("Mouse;Neutral;", lines[1]);
            // 24 separators means 25 columns in the Mouse row.
            Assert.Equal(24, lines[1].Count(x => x == ';'));
        }

        [Fact]
        public void ItemsEquipsGemsAndJobsSurviveSaveAndLoad()
        {
            GameState state = Save();
            PetEquip sword = state.Ext.PetEquips[0];
            // These fields are set directly so that the loaded name can be matched as "C (3), Fire
            // gem lv 2".
            sword.GemElement = Elements.Fire;
            sword.GemLevel = 2;
            sword.ElementEnhance = 3;
            // A running enhance job on the Titanium Sword with AutoUpgrade 4, plus a queued item
            // job of 3 bars.
            Start(state, new Crafting { Crafter = PetType.Rabbit, Equip = state.Ext.PetEquips[1], Count = 1, UpgradeType = EquipUpgrades.Enhance, AutoUpgrade = 4 });
            Start(state, new Crafting { Crafter = PetType.Rabbit, CurrentItemCrafting = Items.IronBar, Count = 3 }, true);

            GameState loaded = new GameState();
            // Round trip into a fresh GameState.
            loaded.Deserialize(state.Serialize());

            Assert.Equal("Iron Sword, C (3), Fire gem lv 2", loaded.Ext.PetEquips[0].NameWithInfo());
            Assert.Equal(Count(state, Items.IronOre), Count(loaded, Items.IronOre));
            Assert.Equal(5, loaded.Ext.Gems.Single().Count.ToInt());
            Crafting job = loaded.Ext.CraftingsInWork.Single();
            Assert.Equal("Titanium Sword + 20, SSS", job.Equip.NameWithInfo());
            Assert.Equal(4, job.AutoUpgrade);
            // The materials held by the running job must keep their total count through save and
            // load.
            Assert.Equal(state.Ext.CraftingsInWork[0].ItemsInUse.Sum(x => x.Count.ToInt()), job.ItemsInUse.Sum(x => x.Count.ToInt()));
            Assert.Equal(3, loaded.Ext.CraftingsInQueue.Single().Count.ToInt());
        }
    }
}
