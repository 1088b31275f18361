/*
 * Checks the pets page, pet teams, dungeons, towers and challenges, partly through scripted clicks
 * and partly by calling the dungeon model directly. Save builds a fresh state through
 * TestSaves.Make with pets, items, gems and god power, after resetting the pet page singletons and
 * closing any dialog; its setup callback runs last, so it can override those defaults. Play starts
 * each run on the pets page and turns "@x,y", TextField and HorizontalSlider commands into control
 * indexes taken from Host.Controls, so each such command depends on the frame drawn just before
 * it. Started adds a run to StartedDungeons with its time already used up, for the tests that call
 * FinishDungeon without the page.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class PetsAndDungeonsTests
    {
        /// <summary>
        /// A save with count pets at this dungeon level, 20 of every item, 3000 level 1 gems of each
        /// element, 100 god power and the first six pets in team 1 unless told otherwise.
        /// </summary>
        private static GameState Save(int count = 8, int level = 1, bool team = true, System.Action<GameState> setup = null)
        {
            // These are reset before the state is built, so a page, view or dialog left by an
            // earlier test does not carry over.
            PetDungeonUi.Instance = new PetDungeonUi();
            PetDungeonUi.DungeonViewsType = 0;
            PetUi.Instance = new PetUi();
            GuiBase.CloseDialog();
            return TestSaves.Make(count, state =>
            {
                // Only the first count pets get the dungeon level; Init runs after it is set, so
                // each pet's dungeon stats follow that level.
                foreach (Pet pet in state.Ext.AllPets.Take(count))
                {
                    pet.Dungeon.Level = level;
                    pet.Dungeon.Init(state, pet);
                }
                // Items.None is skipped; every other item gets 20, a baseline later tests measure
                // against, such as herbs rising above 20 after a run or staying at 20 after a sim.
                foreach (Item item in Item.AllItems.Where(x => x.Type != Items.None))
                {
                    state.Ext.AddPetItem(new Item(item.Type), 20);
                }
                foreach (Elements element in new[] { Elements.Fire, Elements.Water, Elements.Wind, Elements.Earth, Elements.Neutral })
                {
                    // 3000 level 1 gems for each of the five elements give the gem test its
                    // starting counts.
                    state.Ext.AddGems(element, 3000, 1);
                }
                state.PremiumBoni.GodPower = 100;
                if (team)
                {
                    // Team 1 gets pets 0 to 5 unless team is false, which the party test uses to
                    // begin with no team at all.
                    AddParty(state, state.Ext.DungeonParties, 0);
                }
                // The callback runs after every default above, so it can change pets, items or
                // bonuses already set.
                setup?.Invoke(state);
            });
        }

        /// <summary>Adds a party of the six pets from this index on, in slots 1 to 6.</summary>
        private static DungeonParty AddParty(GameState state, List<DungeonParty> parties, int first)
        {
            DungeonParty party = new DungeonParty();
            parties.Add(party);
            for (int i = 0; i < 6; i++)
            {
                // The persistence test expects AllPets[2], placed here with i = 2, to report
                // DungeonPartySlot 3.
                party.AddPet(state, state.Ext.AllPets[first + i], i);
            }
            return party;
        }

        /// <summary>
        /// Starts the game on the pets page, then runs the commands; "click @x,y" clicks the control there,
        /// "type TextField X" types into the first text field ("slide HorizontalSlider X" the same).
        /// </summary>
        private static string Play(params string[] commands)
        {
            return PlayerRun.Run("click Play\nclick Pets\n", player =>
            {
                foreach (string command in commands)
                {
                    int at = command.IndexOf('@');
                    if (at >= 0)
                    {
                        // Everything after '@' is split at the comma into x and y, so "click
                        // @485,200" gives 485 and 200; any other text after the coordinates makes
                        // int.Parse throw.
                        int[] xy = command.Substring(at + 1).Split(',').Select(int.Parse).ToArray();
                        // The last control in drawing order whose top-left corner, cut to whole
                        // pixels, equals x,y is taken; labels are skipped so the click reaches a
                        // button or grid drawn at the same spot.
                        RecordedControl control = Host.Controls.LastOrDefault(c => c.Kind != "Label" && (int) c.Rect.x == xy[0] && (int) c.Rect.y == xy[1]);
                        // If no control sits at that point, the command is sent unchanged, '@'
                        // text and all.
                        player.Execute(control == null ? command : command.Substring(0, at) + control.Index);
                    }
                    else if (command.Contains(" TextField ") || command.Contains(" HorizontalSlider "))
                    {
                        string[] parts = command.Split(' ');
                        // The second word names a control kind and is replaced by the index of the
                        // first control of that kind, so "type TextField 500" becomes type, that
                        // index, then 500; words after the third are dropped.
                        player.Execute(parts[0] + " " + Host.Controls.First(c => c.Kind == parts[1]).Index + " " + parts[2]);
                    }
                    else
                    {
                        player.Execute(command);
                    }
                }
            });
        }

        /// <summary>
        /// Contains, not equality, so a control matches on a fragment of its text.
        /// </summary>
        private static bool Shown(string kind, string text) => Host.Controls.Any(c => c.Kind == kind && c.Text.Contains(text));

        private static Pet PetOf(PetType type) => App.State.Ext.AllPets.First(x => x.TypeEnum == type);

        [Fact]
        public void PetsPageListsPetsShowsStatsWithTooltipsAndASlotOpensItsPet()
        {
            Save();

            // rclick on the team slot at 485,200 opens that slot's pet, and frames 1 draws one
            // more frame so that pet page is in Host.Controls for the last two asserts.
            string output = Play("screen", "click Mouse", "click Dungeon", "screen", "hover 3.48", "click Back", "click Dungeons", "rclick @485,200", "frames 1");

            Assert.Contains("Button \"Eagle\" tip=\"Growth: 5,000\\nDungeon level: 1, Neutral\"", output);
            Assert.Contains("Label \"Requirements:\\n99,999 total growth (5,000)\\n10 Bound Feathers (20)\"", output);
            Assert.Contains("tip=\"Reduces the damage this pet takes on hits.\"", output);
            Assert.Contains(Host.Controls, c => c.Kind == "Label" && c.Text == "Rabbit" && c.Rect.y == 80);
            Assert.True(Shown("Label", "Health: "));
        }

        [Fact]
        public void EvolveChangeClassDrainGiveAndDojoExp()
        {
            Save(setup: state =>
            {
                // The first pet gets dungeon level 10, which evolving is expected to drop back to
                // 1; the cat starts evolved as a level 60 Defender, and the extra feathers bring
                // the stock to 40.
                state.Ext.AllPets[0].Dungeon.Level = 10;
                Pet cat = state.Ext.AllPets[2];
                cat.IsEvolved = true;
                cat.Dungeon.Class.Type = PetClasses.Defender;
                cat.Dungeon.Class.Level = 60;
                state.Ext.AddPetItem(new Item(Items.BoundFeathers), 20);
                state.PremiumBoni.ClassChangeToken = 1;
            });

            // This script evolves the mouse into an Assassin and drains its exp, then turns on Exp
            // to Dojo for the cat and changes it to Mage; the free exp pool is read afterwards so
            // the give step can be measured by itself.
            Play("click Mouse", "click Dungeon", "click Evolve", "click Assassin", "click Evolve now", "click Yes",
                "click @540,225", "click Drain Exp", "click Yes", "click Back", "click Cat", "click Dungeon", "click Exp to Dojo",
                "click Change Class", "click Mage", "click Change Class", "click Yes", "click @540,225");
            CDouble pool = App.State.Ext.FreeExpPool;
            // Typing 500 and giving it to the rabbit must take exactly 500 from the pool and lift
            // the rabbit above level 1.
            Play("click Back", "click Rabbit", "click Dungeon", "type TextField 500", "click Give Exp", "click Yes");

            Pet mouse = PetOf(PetType.Mouse), cat = PetOf(PetType.Cat), rabbit = PetOf(PetType.Rabbit);
            Assert.True(mouse.IsEvolved);
            Assert.Equal(PetClasses.Assassin, mouse.Dungeon.Class.Type);
            Assert.Equal(1, mouse.Dungeon.Level.ToInt());
            // Of the 40 feathers only 10 are expected left after the evolve and the class change,
            // and god power falls from 100 to 75.
            Assert.Equal(10, App.State.Ext.GetItemCount(Items.BoundFeathers));
            Assert.Equal(PetClasses.Mage, cat.Dungeon.Class.Type);
            // Changing class restarts the class level at 0, down from the 60 set up.
            Assert.Equal(0, cat.Dungeon.Class.Level.ToInt());
            Assert.True(cat.ShouldGiveExpToDojo);
            Assert.Equal(75, App.State.PremiumBoni.GodPower);
            Assert.Equal((pool - 500).ToInt(), App.State.Ext.FreeExpPool.ToInt());
            Assert.True(rabbit.Dungeon.Level > 1);

            // A token change is free once; the next change pays again, and 10 feathers are too few.
            Play("click Back", "click Cat", "click Dungeon", "click Change Class", "click Assassin", "click Token Change", "click Yes",
                "click Mage", "click Change Class", "click Yes");
            Assert.Equal(PetClasses.Assassin, PetOf(PetType.Cat).Dungeon.Class.Type);
            Assert.Equal(10, App.State.Ext.GetItemCount(Items.BoundFeathers));
        }

        [Fact]
        public void EquipOnThePetPageThenClearAndAutoOnTheTeamPage()
        {
            Save(setup: state =>
            {
                foreach (Equips type in new[] { Equips.IronSword, Equips.IronVest, Equips.IronRing })
                {
                    // Quality B gear of three kinds, each initialized before it joins the shared
                    // PetEquips list.
                    PetEquip equip = new PetEquip { Type = type, Quality = Qualities.B };
                    equip.Init();
                    state.Ext.PetEquips.Add(equip);
                }
            });

            // The three items sit at x 40, 130 and 220 on row y 460, and each is equipped on the
            // mouse in turn as weapon, armor and accessory.
            Play("click Mouse", "click Dungeon", "click @40,460", "click Equip", "click @130,460", "click Equip", "click @220,460", "click Equip");
            Pet mouse = PetOf(PetType.Mouse);
            string[] names = { mouse.Dungeon.Weapon.Name, mouse.Dungeon.Armor.Name, mouse.Dungeon.Accessory.Name };
            CDouble attack = mouse.Dungeon.Attack;
            // Clear on the team equip page takes the gear off, leaving an empty weapon name, and
            // Auto on the next run is expected to give all three back to the mouse.
            Play("click Back", "click Dungeons", "click Equip", "click Clear");
            Assert.Equal("", PetOf(PetType.Mouse).Dungeon.Weapon.Name);
            Play("click Dungeons", "click Equip", "click Auto");

            Assert.Equal(new[] { "Iron Sword", "Iron Vest", "Iron Ring" }, names);
            // The mouse's attack with gear is compared with the rabbit's, both at dungeon level 1
            // and the rabbit without gear.
            Assert.True(attack > PetOf(PetType.Rabbit).Dungeon.Attack);
            Assert.Equal("Iron Sword", PetOf(PetType.Mouse).Dungeon.Weapon.Name);
            Assert.Equal(3, App.State.Ext.PetEquips.Count(x => x.PetEquipped == PetOf(PetType.Mouse)));

            // Light and Dark come from the gear once, however often the stats are rebuilt.
            Pet rabbit = PetOf(PetType.Rabbit);
            rabbit.Dungeon.Accessory = new PetEquip { Type = Equips.DivineRing, Quality = Qualities.B };
            rabbit.Dungeon.Accessory.Init();
            // Init runs twice; if it added the accessory's Light on every call the value would
            // double, so matching the accessory's own Light shows it counts once.
            rabbit.Dungeon.Init(App.State, rabbit);
            rabbit.Dungeon.Init(App.State, rabbit);
            Assert.Equal(rabbit.Dungeon.Accessory.Light.Double, rabbit.Dungeon.Light.Double);
        }

        [Fact]
        public void PartyIsRenamedFilledEmptiedAndGetsItems()
        {
            Save(team: false);

            // The first team is renamed Alpha, then emptied through its slot at 420,200 and the
            // pet at 10,210, ending with Remove.
            Play("click Dungeons", "click Pet team 1 / 1", "type TextField Alpha", "click Save", "click @420,200", "click @10,210", "click @420,200", "click Remove");
            DungeonParty party = App.State.Ext.DungeonParties[0];
            Assert.Equal("Alpha", party.Name);
            Assert.Empty(party.PetIds);
            // Auto fills the empty team back to six pets; the slider then sets 5 of the chosen
            // item, and Add takes them from the 20 in stock, leaving 15.
            Play("click Dungeons", "click @420,200", "click Auto", "click Back", "click @420,375", "click @10,210", "slide HorizontalSlider 5", "click Add");

            party = App.State.Ext.DungeonParties[0];
            Assert.Equal(6, party.PetIds.Count);
            Assert.Equal(5, party.ItemsToUse.Single().Count.ToInt());
            Assert.Equal(15, App.State.Ext.GetItemCount(party.ItemsToUse[0].Type));
        }

        [Fact]
        public void DungeonRunFinishesWithRoomsExpAndLootAndABusyTeamIsRefused()
        {
            // Level 50 pets, so a Newbie Ground run is expected to give both experience and herbs.
            Save(level: 50);

            // The first Start sends team 1; choosing the same team for a second dungeon must be
            // refused with the busy message, and wait 30 lets time pass before Finish.
            string output = Play("click Dungeons", "click @220,320", "screen", "click Back",
                "click @220,185", "slide HorizontalSlider 6", "click Start", "click @220,230", "click Start", "screen",
                "click Back", "wait 30", "click Finish", "screen");

            Assert.Contains("Skills: OneTarget\\nDebuff on hit: Burn", output);
            Assert.Contains("Box \"This pet team is already in Newbie Ground. It can't go into more than one dungeon at the same time.\"", output);
            // The slider value 6 shows up as six rooms, with the last one a boss room.
            Assert.True(Shown("Label", "Newbie Ground (0/0/0/0), 6 rooms"));
            Assert.True(Shown("SelectionGrid", "Room 5") && Shown("SelectionGrid", "Boss"));
            Assert.True(Shown("Label", "Mouse gained a total of"));
            Assert.True(App.State.Ext.GetItemCount(Items.Herb) > 20);
            // Each pet either rose past level 50 or holds leftover experience, so every member
            // gained something.
            Assert.All(App.State.Ext.DungeonParties[0].Pets, x => Assert.True(x.Dungeon.Level > 50 || x.Dungeon.Experience > 0));
            Assert.Empty(App.State.Ext.StartedDungeons);
        }

        [Fact]
        public void StartAllSendsEveryTeamAndCancelFreesOne()
        {
            // Twelve pets, GemExtraSlot set, and a second team made of pets 6 to 11.
            Save(12, setup: state =>
            {
                state.Ext.GemExtraSlot = true;
                AddParty(state, state.Ext.DungeonParties, 6);
            });

            // Start All opens a dialog where each team gets its dungeon, Newbie Ground and
            // Scrapyard, before Start now sends them both.
            Play("click Dungeons", "click Start All", "click @80,280", "click Newbie Ground", "click @270,280", "click Scrapyard", "click @42,210", "click Start now");
            List<Dungeon> started = App.State.Ext.StartedDungeons.ToList();
            // The click at 310,230 cancels the second team's run; the asserts check that its
            // dungeon and pets are freed while the first run stays.
            Play("click Dungeons", "click @310,230");

            Assert.Equal(new[] { 0, 1 }, started.Select(x => x.PartyIndex).OrderBy(x => x));
            // Both runs last 8 rooms of TimeForOneRoom, whichever dungeon each team was given.
            Assert.All(started, x => Assert.Equal(8 * Dungeon.TimeForOneRoom(App.State).ToInt(), x.TotalDuration.ToInt()));
            Assert.Equal(DungeonTypes.NewbieGround, App.State.Ext.StartedDungeons.Single().Type);
            Assert.Equal(DungeonTypes.None, App.State.Ext.DungeonParties[1].CurrentDungeon);
            Assert.DoesNotContain(App.State.Ext.DungeonParties[1].Pets, x => x.IsInDungeon);
        }

        [Fact]
        public void TowerRunShowsItsFloorsAndChallengeStartShowsTheScore()
        {
            // Pets 6 to 11 at level 400 form the challenge party, apart from team 1.
            Save(12, 400, setup: state =>
            {
                for (int i = 0; i < 6; i++)
                {
                    state.Ext.ChallengeParty.AddPetChallengeDungeon(state, state.Ext.AllPets[6 + i], i);
                }
            });

            // The tower is started with 2 floors and wait 7210 lets it run out before Finish; the
            // two Close clicks close the open windows before the challenge is started.
            string output = Play("click Dungeons", "click Infinity", "click @220,230", "slide HorizontalSlider 2", "click Start", "wait 7210", "click Finish", "screen",
                "click Close", "click Close", "click Challenge", "click @250,270", "click Start", "screen");

            Assert.Contains("Label \"Neutral Tower, 2 floors\"", output);
            Assert.Contains("SelectionGrid \"Floor 1 (2)\"", output);
            Assert.True(App.State.Statistic.InfinityTower.MaxFloorNeutral >= 1);
            Assert.True(Shown("Label", "Your pets did a total damage of"));
            Assert.True(App.State.Statistic.DungeonChallenges.MaxPointsNeutral > 0);
            // One challenge start counts as one try used.
            Assert.Equal(1, App.State.Ext.ChallengeTriesUsed.ToInt());
        }

        [Fact]
        public void GemUpgradeTeamSlotsAndT4StonesAreBought()
        {
            Save(setup: state =>
            {
                InfinityTowerResult tower = state.Statistic.InfinityTower;
                // Every tower element starts at 20,000 points, 120,000 in all.
                tower.PointsWater = tower.PointsWind = tower.PointsEarth = tower.PointsFire = tower.PointsNeutral = tower.PointsElemental = 20000;
            });

            Play("click Dungeons", "click Items + Gems", "click Gems", "click @330,270", "click Yes", "click @10,210", "click Upgrade", "click Yes", "click Inf", "click @85,250", "click Yes", "click Buy Team Slot", "click Yes");

            // Buying a team slot raises the maximum number of pet teams to 3.
            Assert.Equal(3, App.State.PremiumBoni.TotalMaxPetTeams(App.State).ToInt());
            Assert.Equal(1000, App.State.Ext.Gems.First(x => x.Type == Elements.Water).Count.ToInt());
            Gem upgraded = App.State.Ext.Gems.Single(x => x.Level == 2);
            Assert.Equal(2, upgraded.Count.ToInt());
            Assert.Equal(998, App.State.Ext.Gems.Single(x => x.Level == 1 && x.Type == upgraded.Type).Count.ToInt());
            // Mythril ends one above the 20 from Save, so one was bought with tower points.
            Assert.Equal(21, App.State.Ext.GetItemCount(Items.Mythril));
            InfinityTowerResult points = App.State.Statistic.InfinityTower;
            // The purchases together spend 60,500 of the 120,000 points, leaving 59,500.
            Assert.Equal(6 * 10000 - 500, (points.PointsWater + points.PointsWind + points.PointsEarth + points.PointsFire + points.PointsNeutral + points.PointsElemental).ToInt());
        }

        [Fact]
        public void SimShowsAResultLeavesTheStateAsItWasAndIsRefusedForABusyTeam()
        {
            GameState saved = Save(level: 20);
            // Level and experience of every pet as text, taken before the sim so the result can be
            // shown to change none of them.
            string before = string.Join(",", saved.Ext.AllPets.Select(x => x.Dungeon.Level.GuiText + "/" + x.Dungeon.Experience.GuiText));

            Play("click Dungeons", "click @220,185", "slide HorizontalSlider 6", "click Sim");

            Assert.True(Shown("Label", "This result is simulated just for testing."));
            Assert.True(Shown("SelectionGrid", "Boss"));
            Assert.Equal(before, string.Join(",", App.State.Ext.AllPets.Select(x => x.Dungeon.Level.GuiText + "/" + x.Dungeon.Experience.GuiText)));
            Assert.Empty(App.State.Ext.StartedDungeons);
            // Herbs staying at the 20 from Save show the sim handed out no loot.
            Assert.Equal(20, App.State.Ext.GetItemCount(Items.Herb));

            // A fresh save, so the busy check below starts from a state the sim above did not
            // touch.
            Save(level: 20);
            string output = Play("click Dungeons", "click @220,185", "slide HorizontalSlider 6", "click Start", "click @220,230", "click Sim", "screen");

            Assert.Contains("This pet team is already in Newbie Ground.", output);
            Assert.False(Shown("Label", "This result is simulated just for testing."));
        }

        /// <summary>A started run of this dungeon for team 1, its time up.</summary>
        private static Dungeon Started(GameState state, DungeonTypes type, int rooms, int floor = 0)
        {
            // The first depth of the given dungeon or tower is taken, and TargetDepth is set to
            // match it.
            Dungeon dungeon = Dungeon.InitDungeons().Concat(Dungeon.InitInfinityTowers()).First(x => x.Type == type && x.Depth == 1);
            dungeon.TargetDepth = 1;
            dungeon.Floor = floor;
            // A tower takes 3,600,000 per floor and other dungeons TimeForOneRoom per room;
            // elapsed time is set equal to the total, so the run counts as finished.
            dungeon.TotalDuration = rooms * (dungeon.IsInfinityTower() ? 3600000 : Dungeon.TimeForOneRoom(state));
            dungeon.CurrentDuration = dungeon.TotalDuration;
            state.Ext.StartedDungeons.Add(dungeon);
            // Team 1 is marked as inside the dungeon, as a started run would leave it, so
            // finishing and saving see a consistent team.
            state.Ext.DungeonParties[0].CurrentDungeon = type;
            return dungeon;
        }

        [Fact]
        public void FinishDungeonPlaysTheRoomsAndGivesExpAndLootOnlyWhenTimeIsUp()
        {
            GameState state = Save(level: 40);
            DungeonParty party = state.Ext.DungeonParties[0];
            Dungeon dungeon = Started(state, DungeonTypes.NewbieGround, 6);
            // With no time passed FinishDungeon must return false; only once elapsed time reaches
            // the total does it play the rooms and return true.
            dungeon.CurrentDuration = 0;

            Assert.False(state.Ext.FinishDungeon(state, dungeon, party));
            dungeon.CurrentDuration = dungeon.TotalDuration;
            Assert.True(state.Ext.FinishDungeon(state, dungeon, party));

            // Six rooms give six logs, the last one a boss fight.
            Assert.Equal(6, dungeon.Result.RoomLogs.Count);
            Assert.True(dungeon.Result.RoomLogs.Last().IsBossFight);
            Assert.All(party.Pets, x => Assert.True(x.Dungeon.Level > 40 || x.Dungeon.Experience > 0));
            Assert.True(state.Ext.GetItemCount(Items.Herb) > 20);
            // Finishing removes the run and frees the team and its pets.
            Assert.Empty(state.Ext.StartedDungeons);
            Assert.Equal(DungeonTypes.None, party.CurrentDungeon);
            Assert.DoesNotContain(party.Pets, x => x.IsInDungeon);
        }

        /// <summary>Level 200 pets fell the frog in the first turn; its attack of 1000 fells one of the six pets a turn.</summary>
        [Theory]
        [InlineData(200, 1, 1)]
        [InlineData(1, 1000, 6)]
        [InlineData(1000, 0, DungeonRoom.MaxTurns)]
        public void ABattleEndsWithOneSideBeatenOrAtTheTurnLimit(int level, int attack, int turns)
        {
            GameState state = Save(level: level);
            DungeonParty party = state.Ext.DungeonParties[0];
            // A frog whose attack and HP are set directly: 500 HP normally, 1e15 when attack is 0,
            // so neither side falls and the battle runs to MaxTurns.
            DungeonMonster monster = DungeonMonster.GenerateMonster(Monsters.Frog, false, 1, 0);
            monster.Stats.Attack = attack;
            monster.Stats.MaxHP = monster.Stats.CurrentHP = attack == 0 ? 1e15 : 500;
            // Every pet starts at full health, so only the level and the frog's attack decide the
            // outcome.
            party.Pets.ForEach(x => x.Dungeon.CurrentHP = x.Dungeon.MaxHP);
            DungeonRoom room = new DungeonRoom { monsters = new List<DungeonMonster> { monster } };
            room.Init(DungeonTypes.NewbieGround, new List<DungeonMonster>(), null, SpecialBosses.None, 1, 0, false, new DungeonResult(), new Dungeon());
            int rooms = 1;

            // rooms is passed by ref and starts at 1 for this single room.
            RoomResult result = room.CalculateBattle(party, 1, ref rooms);

            bool monsterDead = monster.Stats.CurrentHP <= 0;
            // Level 200 must kill the frog by turn 1 and attack 1000 must fell all six pets by
            // turn 6; a side's death turn stays 0 when that side survives.
            Assert.Equal(level == 200, monsterDead);
            Assert.Equal(attack == 1000, party.IsDead());
            Assert.Equal(turns, result.TurnFinished);
            Assert.Equal(monsterDead ? result.TurnFinished : 0, result.TurnNumberEnemiesDied);
            Assert.Equal(party.IsDead() ? result.TurnFinished : 0, result.TurnNumberDied);
            Assert.Contains("1: ", result.BattleLog);
        }

        [Fact]
        public void ATowerFloorWonGivesItsPointsAndRaisesTheBestFloor()
        {
            // Level 3000 pets, so every floor from 5 onward is expected to be won.
            GameState state = Save(level: 3000);
            CDouble points = state.Statistic.InfinityTower.PointsNeutral;
            // Three floors starting at floor 5.
            Dungeon tower = Started(state, DungeonTypes.NeutralTower, 3, 5);

            state.Ext.FinishDungeon(state, tower, state.Ext.DungeonParties[0]);

            List<RoomResult> floors = tower.Result.RoomLogs;
            Assert.Equal(3, floors.Count);
            Assert.Equal(5, floors[0].Floor);
            // Each floor won gives points equal to its number: floors 5, 6 and 7 give 18, the best
            // floor becomes 7 and the tower moves on to floor 8.
            Assert.Equal(5 + 6 + 7, (state.Statistic.InfinityTower.PointsNeutral - points).ToInt());
            Assert.Equal(7, state.Statistic.InfinityTower.MaxFloorNeutral.ToInt());
            Assert.Equal(8, tower.Floor);
        }

        [Fact]
        public void AChallengeScoresTheRootOfItsDamageAndKeepsTheBest()
        {
            // Twelve pets at level 300; pets 6 to 11 form the challenge party.
            GameState state = Save(12, 300);
            for (int i = 0; i < 6; i++)
            {
                state.Ext.ChallengeParty.AddPetChallengeDungeon(state, state.Ext.AllPets[6 + i], i);
            }
            Dungeon challenge = Dungeon.ChallengeDungeons.First(x => x.Type == DungeonTypes.NeutralChallenge);
            CDouble gems = state.Ext.Gems.Where(x => x.Type == Elements.Neutral).Sum(x => x.Count.Double);

            state.Ext.FinishChallengeDungeon(state, challenge, 1);

            RoomResult room = challenge.Result.RoomLogs.Single();
            Assert.True(room.DamageDoneInRoom > 0);
            // Points are the square root of the damage times 160, and the neutral gems gained are
            // the rounded square root of the points: 10,000 damage gives 100 × 160 = 16,000 points
            // and 126 gems.
            Assert.Equal(System.Math.Sqrt(room.DamageDoneInRoom.Double) * 160, room.PointsReceived.Double, 6);
            // The best score becomes this run's points, as no earlier score was recorded.
            Assert.Equal(room.PointsReceived.Double, state.Statistic.DungeonChallenges.MaxPointsNeutral.Double);
            Assert.Equal(1, state.Statistic.DungeonChallenges.ChallengesNeutral.ToInt());
            Assert.Equal(System.Math.Round(System.Math.Sqrt(room.PointsReceived.Double)), state.Ext.Gems.Where(x => x.Type == Elements.Neutral).Sum(x => x.Count.Double) - gems.Double);
            Assert.Equal(1, state.Ext.ChallengeTriesUsed.ToInt());
        }

        [Fact]
        public void FrontAndBackRowsLeaveDeadPetsOutAndFrontTargetsNeverHitTheBack()
        {
            GameState state = Save();
            DungeonParty party = state.Ext.DungeonParties[0];
            Pet mouse = party.Pets[0], rabbit = party.Pets[1], dog = party.Pets[3];
            party.Pets.ForEach(x => x.Dungeon.CurrentHP = x.Dungeon.MaxHP);
            mouse.Dungeon.CurrentHP = 0;
            party.SetFrontBack();

            List<DungeonStats> targets = party.GetPetsToAttack(3, new System.Text.StringBuilder(), false, PetClasses.None, false, Targets.FrontRow, new DungeonStats(), 1, 1);

            // The dead mouse is in neither row; the rabbit is in front and the dog, fourth in the
            // party, is in the back.
            Assert.False(party.IsInFront(mouse) || party.IsInBack(mouse));
            Assert.True(party.IsInFront(rabbit) && party.IsInBack(dog));
            // Asking for 3 front-row targets gives only the 2 living pets whose slot is at most 3.
            Assert.Equal(2, targets.Count);
            Assert.DoesNotContain(mouse.Dungeon, targets);
            Assert.All(targets, x => Assert.True(x.pet.DungeonPartySlot <= 3));
            Assert.False(party.IsDead());
            party.Pets.ForEach(x => x.Dungeon.CurrentHP = 0);
            Assert.True(party.IsDead());
            // With every pet dead, target selection returns null, not a list.
            Assert.Null(party.GetPetsToAttack(1, new System.Text.StringBuilder(), false, PetClasses.None, false, Targets.Random, new DungeonStats(), 1, 1));
        }

        [Fact]
        public void PetsPartiesAndRunsComeBackFromTheSave()
        {
            GameState state = Save(setup: s =>
            {
                Pet cat = s.Ext.AllPets[2];
                cat.IsEvolved = true;
                cat.Dungeon.Class.Type = PetClasses.Mage;
                cat.Dungeon.Class.Level = 12;
                cat.Dungeon.Level = 33;
                cat.Name = "Tom";
                cat.ShouldGiveExpToDojo = true;
            });
            // A 4-room Volcano run for team 1 with 1234 elapsed is saved together with the changed
            // cat.
            Dungeon run = Started(state, DungeonTypes.Volcano, 4);
            run.CurrentDuration = 1234;
            run.PartyIndex = 0;
            App.SaveGameState();
            bool offline = App.EnableOfflineCalc;
            // Offline calculation is switched off for the reload and restored right after it, so
            // the loaded run can be compared with the 1234 it was saved with.
            App.EnableOfflineCalc = false;

            // App.Init(true) builds App.State again after SaveGameState wrote the save; the
            // asserts read only the rebuilt state.
            App.Init(true);
            App.EnableOfflineCalc = offline;

            Pet tom = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Cat);
            Assert.Equal("Tom", tom.Name);
            Assert.True(tom.IsEvolved && tom.ShouldGiveExpToDojo);
            Assert.Equal(PetClasses.Mage, tom.Dungeon.Class.Type);
            Assert.Equal(12, tom.Dungeon.Class.Level.ToInt());
            Assert.Equal(33, tom.Dungeon.Level.ToInt());
            // The cat was placed at index 2 by Save, so its slot reads 3.
            Assert.Equal(3, tom.DungeonPartySlot);
            Dungeon loaded = App.State.Ext.StartedDungeons.Single();
            Assert.Equal(DungeonTypes.Volcano, loaded.Type);
            Assert.Equal(1234, loaded.CurrentDuration.ToInt());
            Assert.Equal(DungeonTypes.Volcano, App.State.Ext.DungeonParties[0].CurrentDungeon);
            // The cat is in team 1 and Volcano is that team's dungeon, so after loading it reads
            // as being in a dungeon.
            Assert.True(tom.IsInDungeon);
        }
    }
}
