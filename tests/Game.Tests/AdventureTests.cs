/*
 * Drives the adventure mode both through scripted player commands and directly through its model
 * classes. The page tests build a save with Save, run a newline-separated command script through
 * PlayerRun.Run, and may go on in a callback that sends more commands and reads Host.Controls,
 * which holds the controls drawn in the last frame. Click and ValueOf look controls up in that
 * list by kind and text, so they only work after a command that drew the page they need. The last
 * two tests skip the page and check equip stats, a save round trip and level-ups on Adventure and
 * AdvBattleCharacter alone.
 */
using System.Linq;
using Assets.Scripts.Adv;
using Assets.Scripts.Data;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class AdventureTests
    {
        /// <summary>
        /// A save with the adventure open (god 26 defeated unless god is given): a level 20 player in
        /// currentClass, Newbie at class level newbieLevel, Adventurer at 20, two rusty knives and a hood.
        /// </summary>
        private static void Save(int newbieLevel = 10, AdvClasses currentClass = AdvClasses.Newbie, int god = 26)
        {
            // The page singletons and the tab are reset before the save is made, so every test
            // starts from the same adventure page whatever an earlier test left open.
            AdventureUi.Instance = new AdventureUi();
            AdventureUi.CurrentTab = AdvTab.Adventure;
            InventoryUi.Instance = new InventoryUi();
            TestSaves.Make(0, state =>
            {
                // HighestGodDefeated gates the adventure page: the theory below expects 25 to show
                // the locked message and 26 to open the page.
                state.Statistic.HighestGodDefeated = god;
                AdvBattleCharacter player = state.Adventure.Player;
                player.Level = 20;
                // Classes[0] is the Newbie class here; the stats test expects this level 10 to
                // show as "10 (0%)".
                player.Classes[0].Level = newbieLevel;
                player.Classes.Add(new AdvBattleClass { Type = AdvClasses.Adventurer, Level = 20 });
                player.CurrentClassType = currentClass;
                // Init runs only after level, classes and current class are set, so it works from
                // these values and not from the defaults.
                player.Init();
                foreach (AdvEquips type in new[] { AdvEquips.RustyKnife, AdvEquips.RustyKnife, AdvEquips.ClothHood })
                {
                    // Three power-20 equips are generated into the inventory, two main-hand knives
                    // and one head item; the inventory test counts them as All (3) and MainHand
                    // (2).
                    new AdvEquip { Type = type, AutoGenerationPower = 20 }.AutoGenerate(state);
                }
            });
        }

        /// <summary>Clicks the control of the last frame with this kind and text (or image).</summary>
        private static void Click(Player.Player player, string kind, string text)
        {
            // First throws when no control matches, so a wrong text fails the test at this click
            // and not at a later assert.
            player.Execute("click " + Host.Controls.First(c => c.Kind == kind && (c.Text == text || c.Image == text)).Index);
        }

        /// <summary>The value label drawn right after the label with this name.</summary>
        private static string ValueOf(string name)
        {
            // The value is read from the control recorded right after the label, so this depends
            // on the label and its value being drawn one after the other.
            return Host.Controls[Host.Controls.FindIndex(c => c.Kind == "Label" && c.Text == name) + 1].Text;
        }

        [Theory]
        [InlineData(25, "You can unlock the adventure mode after defeating Tyrant Overlord Baal.")]
        [InlineData(26, "The adventure mode is not implemented yet, will be out soon!(™)")]
        public void AdventurePageShowsTheGateUntilBaalThenTheAreaSelectionText(int god, string text)
        {
            Save(god: god);

            // screen writes the recorded controls into the output, which the assertion then
            // searches for the exact label text.
            string output = PlayerRun.Run("click Play\nclick Adventure\nscreen\n");

            Assert.Contains("Label \"" + text + "\"", output);
        }

        [Fact]
        public void StatsTabShowsClassLevelStatsAndElementsWithTooltips()
        {
            Save();

            string output = PlayerRun.Run("click Play\nclick Adventure\nclick Stats\nscreen\nhover Water\n");

            Assert.Contains("Label \"Newbie\" tip=\"Newbie\\nTier: 0\\nRequirements: None", output);
            // For Newbie at level 10 the tooltip is expected to need 2,010 experience; with 0
            // gained the label shows 0%.
            Assert.Contains("Label \"10 (0%)\" tip=\"0 / 2,010 experience.", output);
            Assert.Contains("Label \"396\" tip=\"How much damage", output);
            Assert.Contains("Label \"52.8\" tip=\"The base damage", output);
            Assert.Contains("Label \"Physical\" tip=", output);
            Assert.Contains("tooltip: This value is added to your attack and magic attack if the skill you use is water.", output);
        }

        [Fact]
        public void ClassChangeIsRefusedWithoutTheRequirementsAndDoneWithThem()
        {
            Save();

            // The class list is reached through the selection grid: grid "2" offers Warrior, which
            // is expected to be refused, and grid "1" offers Adventurer, which is expected to
            // succeed.
            string output = PlayerRun.Run("click Play\nclick Adventure\nclick Stats\nclick Change\n", player =>
            {
                Click(player, "SelectionGrid", "2");
                player.Execute("click Warrior");
                player.Execute("click Select");
                Click(player, "SelectionGrid", "1");
                player.Execute("click Adventurer");
                player.Execute("click Select");
                player.Execute("screen");
            });

            Assert.Contains("Box \"You don't meet the requirements yet!\"", output);
            Assert.Contains("Box \"Class changed to Adventurer.\"", output);
            Assert.Contains("Label \"Adventurer\" tip=\"Adventurer\\nTier: 1", output);
        }

        [Fact]
        public void ChosenSkillsFillTheirSlotsAndSurviveSaveAndLoad()
        {
            Save(currentClass: AdvClasses.Adventurer);
            PlayerRun.Run("click Play\nclick Adventure\nclick Stats\n", player =>
            {
                // The slot to fill is the last control reading None above y 300; once Bash fills
                // it, the next None is the following slot, which takes Drops Boost.
                player.Execute("click " + Host.Controls.FindLastIndex(c => c.Text == "None" && c.Rect.y < 300));
                player.Execute("click Bash");
                player.Execute("click None");
                player.Execute("click Drops Boost");
            });

            // A second run starts the game again from what the first run left behind, so the
            // skills shown here are those that came back through the save.
            string output = PlayerRun.Run("click Play\nclick Adventure\nclick Stats\nscreen\n");

            Assert.Contains("Button \"Basic Attack\"", output);
            Assert.Contains("Button \"Bash\"", output);
            Assert.Contains("Button \"Drops Boost\"", output);
            // The fourth slot is expected locked with a level 30 requirement, as the player is
            // only level 20.
            Assert.Contains("Button \"Locked\" tip=\"Locked.\\nYou can unlock it at level 30.\"", output);
        }

        [Fact]
        public void InventoryListsEquipsComparesThemAndEquipChangesTheStats()
        {
            Save();
            string before = null, equipped = null, removed = null;

            string output = PlayerRun.Run("click Play\nclick Adventure\nclick Stats\n", player =>
            {
                before = ValueOf("Attack");
                player.Execute("click Inventory");
                player.Execute("screen");
                // Inventory items carry a tooltip key "AdvEquip|" plus their index; index 2 is the
                // third generated item, the hood, and its Equip button is drawn 10 pixels above
                // it.
                RecordedControl hood = Host.Controls.First(c => c.Tooltip == "AdvEquip|2");
                player.Execute("click " + Host.Controls.First(c => c.Text == "Equip" && c.Rect.y == hood.Rect.y - 10).Index);
                player.Execute("screen");
                // Clicking the main-hand slot image and then Equip puts a knife there; hovering
                // item 1 then draws the comparison with the Selected and Equipped labels.
                Click(player, "Button", "Gui/mv/equip/mainhand_background");
                player.Execute("click Equip");
                player.Execute("hover " + Host.Controls.First(c => c.Tooltip == "AdvEquip|1").Index);
                player.Execute("screen");
                player.Execute("click Stats");
                equipped = ValueOf("Attack");
                player.Execute("click Inventory");
                player.Execute("click Remove");
                player.Execute("click Stats");
                removed = ValueOf("Attack");
            });

            Assert.Contains("Label \"All (3)\"", output);
            Assert.Contains("Label \"MainHand (2)\"", output);
            Assert.Contains("Button \"\" <Gui/mv/equip/headgear/clothhood>", output);
            Assert.Contains("Label \"Selected\"", output);
            Assert.Contains("Label \"Equipped\"", output);
            // 52.8 is the attack with nothing equipped; equipping the knife must change it and
            // removing it must bring it back exactly.
            Assert.Equal("52.8", before);
            Assert.NotEqual(before, equipped);
            Assert.Equal(before, removed);
        }

        [Fact]
        public void EquipAddsItsStatsReplacesTheSlotAndStaysOneObjectAfterLoad()
        {
            Adventure adventure = new Adventure();
            AdvBattleCharacter player = adventure.Player;
            CDouble attack = player.Attack();
            // Both knives are given 10 attack; the expected gains below show the prefix scaling
            // it, Normal by 1 to give 10 and Superior by 1.5 to give 15.
            AdvEquip first = adventure.CreateNewEquip(AdvEquips.RustyKnife, AdvPrefixes.Normal, new AdvBattleStats { Attack = 10 });
            adventure.OwnedEquips.Add(first);
            AdvEquip second = adventure.CreateNewEquip(AdvEquips.RustyKnife, AdvPrefixes.Superior, new AdvBattleStats { Attack = 10 });
            adventure.OwnedEquips.Add(second);

            player.SetEquip(first, AdvEquipSlot.MainHand);
            Assert.Equal(attack.Double + 10, player.Attack().Double, 6);
            // Equipping into an occupied slot replaces the item there: attack is base plus 15, not
            // 25, and the first knife's slot reads None.
            player.SetEquip(second, AdvEquipSlot.MainHand);
            Assert.Equal(attack.Double + 15, player.Attack().Double, 6);
            Assert.Equal(AdvEquipSlot.None, first.EquippedSlot);

            // After a serialize and load the player and inventory must share equip objects:
            // equipping OwnedEquips[0] has to take the slot from OwnedEquips[1], and removing it
            // brings attack back to the base.
            Adventure loaded = new Adventure(adventure.Serialize());
            loaded.Player.SetEquip(loaded.OwnedEquips[0], AdvEquipSlot.MainHand);
            Assert.Equal(AdvEquipSlot.None, loaded.OwnedEquips[1].EquippedSlot);
            Assert.Equal(attack.Double + 10, loaded.Player.Attack().Double, 6);
            loaded.Player.RemoveEquip(loaded.OwnedEquips[0]);
            Assert.Equal(attack.Double, loaded.Player.Attack().Double, 6);
        }

        [Fact]
        public void ExpRaisesSeveralLevelsKeepsTheRestAndStopsAtLevel100()
        {
            AdvBattleCharacter player = new AdvBattleCharacter(AdvCharacterType.Player, 1);

            // 230 experience from level 1 is expected to pass two level-ups and leave 10 over; the
            // current class levels alongside and keeps 100 of its own experience, and each
            // level-up gets its own line in the returned text.
            string text = player.AddExpGained(230);

            Assert.Equal(3, player.Level.Double);
            Assert.Equal(10, player.Experience.Double);
            Assert.Equal(3, player.CurrentClass.Level.Double);
            Assert.Equal(100, player.CurrentClass.Experience.Double);
            Assert.Equal(" Level increased to 3!\nNewbie Level increased to 3!\n", text);

            // From level 99 a gain of 1e12 must stop at level 100 and not go past it.
            player.Level = 99;
            player.AddExpGained(1e12);
            Assert.Equal(100, player.Level.Double);
        }
    }
}
