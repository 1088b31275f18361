/*
 * Draws two Unity immediate-mode panels of the pet dungeon screen: a setup panel for one infinity
 * tower, and a panel that configures and launches every dungeon party at once. Both are redrawn on
 * each GUI pass and write straight into game state as the player edits. MarginTop is a running
 * vertical cursor that the rows move as they are drawn. Each scroll view opened with
 * TouchScrollView is closed with GUI.EndScrollView. Values come from text fields that are
 * re-parsed every pass, or on Android from number dialogs whose callbacks run later.
 * SetInfStartfloor stores a typed starting floor in per-element tower statistics, and ShowStartAll
 * reads it back on the next pass.
 */
using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Marks the view as InfinityInfo on every pass, so the panel stays open until Back sets
        /// Normal. Monsters and traps are listed in a scroll view, and the start controls sit at
        /// fixed heights below it.
        /// </summary>
        private void ShowInfinityInfo(int marginLeft, GUIStyle labelStyle)
        {
            //Infobox
            this.CurrentView = ShownView.InfinityInfo;
            // Shifts the shared cursor up 70 so the header sits above the normal layout; the
            // caller's MarginTop stays changed afterwards.
            this.MarginTop -= 70;

            // Back only switches the view, so the rest of this pass is still drawn.
            if (GUI.Button(new Rect(Width(marginLeft + 340), Height(this.MarginTop), Width(60), Height(30)), "Back"))
                this.CurrentView = ShownView.Normal;

            // labelStyle is a shared style object that is changed here and set back to 16 further
            // down.
            labelStyle.fontSize = FontSize(13);

            labelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(marginLeft), Height(this.MarginTop), Width(250), Height(30)), new GUIContent(this.CurrentDungeon.Name));

            this.MarginTop += 40;
            labelStyle.fontStyle = FontStyle.Normal;

            // The content height is DungeonInfoHeight as measured at the end of the previous pass,
            // so the scroll extent follows list changes one frame late.
            this.RoomScroll = GuiBase.TouchScrollView(new Rect(Width(marginLeft), Height(this.MarginTop), Width(400), Height(340)), this.RoomScroll, new Rect(0, Height(this.MarginTop), Width(380), Height(DungeonInfoHeight + 50)));

            // Inside the scroll view, x is relative to the view, so the left margin drops to 0.
            marginLeft = 0;

            GUI.Label(new Rect(Width(marginLeft), Height(this.MarginTop), Width(200), Height(30)), new GUIContent("Monsters (5 each floor):"));
            this.MarginTop += 38;

            // Each monster row is 40 high: element icon, name with description tooltip, then short
            // stats with ", Def" moved to a second line and the full stats as tooltip.
            foreach (var t in this.TowerMonsters)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(this.MarginTop - 10), Width(20), Height(20)), GetElementImage(t.Stats.Element, false));
                GUI.Label(new Rect(Width(marginLeft + 20), Height(this.MarginTop - 10), Width(150), Height(30)), new GUIContent(t.Name, t.Description));
                GUI.Label(new Rect(Width(marginLeft + 150), Height(this.MarginTop - 10), Width(250), Height(40)), new GUIContent(t.StatsDescriptionShort.Replace(", Def", "\nDef"), t.StatsDescription));

                this.MarginTop += 40;
            }

            this.MarginTop += 20;
            GUI.Label(new Rect(Width(marginLeft), Height(this.MarginTop - 10), Width(120), Height(30)), new GUIContent("Traps:"));
            this.MarginTop += 25;

            foreach (var t in this.CurrentDungeon.Traps)
            {
                // Each trap line shows the element name, its chance as a percentage, and the
                // element description as tooltip.
                GUI.Label(new Rect(Width(marginLeft), Height(this.MarginTop - 10), Width(120), Height(30)), new GUIContent(t.Element.Name + " (" + t.Chance.GuiText + "%)", t.Element.Description));
                this.MarginTop += 25;
            }
            this.MarginTop += 10;

            labelStyle.fontSize = FontSize(16);

            // Saves the content height for the next pass as the final cursor minus 120; a cursor
            // ending at 520 gives a 400 + 50 = 450 content rect.
            this.DungeonInfoHeight = this.MarginTop - 120;

            // Closes the view opened above; this must run before any early return below, so the
            // scroll view is always balanced.
            GUI.EndScrollView();

            // The controls from here on use fixed screen heights (380 to 440) and ignore
            // MarginTop.
            marginLeft = 30;

            // While a team is assigned to this dungeon, only a message is shown; the sliders, Sim
            // and Start are not drawn.
            if (!string.IsNullOrEmpty(this.TeamWhichDoesDungeon))
            {
                GUI.Label(new Rect(Width(marginLeft), Height(420), Width(350), Height(60)), new GUIContent("Team " + this.TeamWhichDoesDungeon + " does this dungeon currently."));
                return;
            }

            // Caps tower duration at 24 floors; ShowStartAll uses the same cap for tower teams.
            var maxFloors = 24;

            // The slider writes the duration straight into the saved game settings, and the int
            // cast truncates the float value.
            App.State.GameSettings.DungeonDurationInfinity = (int)GUI.HorizontalSlider(new Rect(Width(marginLeft + 200), Height(420), Width(205), Height(30)), App.State.GameSettings.DungeonDurationInfinity, 1, maxFloors);

            // Keeps the floor from before this pass's edits, so the monster list is rebuilt only
            // when the floor really changes.
            var startFloor = this.CurrentDungeon.Floor;
            // The starting floor can run from 0 up to MaxStartingFloor.
            this.StartingFloor = (int)GUI.HorizontalSlider(new Rect(Width(marginLeft), Height(420), Width(175), Height(30)), (float)this.StartingFloor, 0, (float)this.MaxStartingFloor);

            // The repeat toggle is offered only with the premium bonus and writes to the current
            // party.
            if (App.State.PremiumBoni.HasInfinityRepeat)
            {
                this.CurrentParty.StayOnSameFloor = GUI.Toggle(new Rect(Width(marginLeft + 200), Height(380), Width(60), Height(30)),
                    this.CurrentParty.StayOnSameFloor, new GUIContent("Repeat Floor", "Repeats the same floor until the end of the duration."));
            }

            // On Android the value is a button that opens a number dialog; the callbacks run
            // later, so each one clamps its own result and updates the dungeon only while the
            // party is idle.
            if (App.CurrentPlatform == Platform.Android)
            {
                var areaStyle = Gui.ChosenSkin.textField;

                if (GUI.Button(new Rect(Width(marginLeft + 355), Height(440), Width(55), Height(25)),
                    App.State.GameSettings.DungeonDurationInfinity.ToString(), areaStyle))
                {
                    GuiBase.ShowNumberInput("Number of rooms", App.State.GameSettings.DungeonDurationInfinity, maxFloors, x =>
                    {
                        App.State.GameSettings.DungeonDurationInfinity = x.ToInt();
                        App.State.GameSettings.DungeonDurationInfinity = Check.MinMax(App.State.GameSettings.DungeonDurationInfinity, 1, maxFloors);
                        if (this.CurrentParty.CurrentDungeon == DungeonTypes.None)
                            this.CurrentDungeon.DurationFloors = App.State.GameSettings.DungeonDurationInfinity;
                    }, false);
                }

                if (GUI.Button(new Rect(Width(marginLeft + 120), Height(440), Width(55), Height(25)),
                    this.StartingFloor.ToString(), areaStyle))
                {
                    GuiBase.ShowNumberInput("Starting floor", this.StartingFloor, this.MaxStartingFloor, x =>
                    {
                        this.StartingFloor = x.ToInt();
                        this.StartingFloor = Check.MinMax(this.StartingFloor, 0, this.MaxStartingFloor);
                        if (this.CurrentParty.CurrentDungeon == DungeonTypes.None)
                            this.CurrentDungeon.Floor = this.StartingFloor;
                    }, false);
                }
            }
            else
            {
                // The text field is parsed anew on every pass. Any minus sign gives 0, and a
                // failed TryParse also writes 0 to its out field; the clamp then lifts either case
                // to 1. For example "abc" becomes 0 then 1, and "30" becomes 24.
                var duration = GUI.TextField(new Rect(Width(marginLeft + 355), Height(440), Width(55), Height(25)),
                    App.State.GameSettings.DungeonDurationInfinity.ToString());

                if (duration.Contains("-"))
                    App.State.GameSettings.DungeonDurationInfinity = 0;
                else
                    int.TryParse(duration, out App.State.GameSettings.DungeonDurationInfinity);

                App.State.GameSettings.DungeonDurationInfinity = Check.MinMax(App.State.GameSettings.DungeonDurationInfinity, 1, maxFloors);

                // Same parsing for the starting floor, clamped to 0..MaxStartingFloor; with a
                // maximum of 12, "99" becomes 12 and "-5" becomes 0.
                var floors = GUI.TextField(new Rect(Width(marginLeft + 120), Height(440), Width(55), Height(25)),
                    this.StartingFloor.ToString());

                if (floors.Contains("-"))
                    this.StartingFloor = 0;
                else
                    int.TryParse(floors, out this.StartingFloor);

                this.StartingFloor = Check.MinMax(this.StartingFloor, 0, this.MaxStartingFloor);
            }

            // Copies duration and floor into the dungeon only while the party is in no dungeon, so
            // a running dungeon is not changed from this panel.
            if (this.CurrentParty.CurrentDungeon == DungeonTypes.None)
            {
                this.CurrentDungeon.DurationFloors = App.State.GameSettings.DungeonDurationInfinity;
                this.CurrentDungeon.Floor = this.StartingFloor;
            }
            // Rebuilds the monsters shown above from the new floor, the tower type and that
            // tower's infinity monster pool.
            if (this.CurrentDungeon.Floor != startFloor)
                this.TowerMonsters = Dungeon.GetTowerMonsters(this.CurrentDungeon.Floor, this.CurrentDungeon.Type, Dungeon.GetInfinityMonsters(this.CurrentDungeon.Type));


            GUI.Label(new Rect(Width(marginLeft), Height(440), Width(110), Height(50)),
                new GUIContent("Starting Floor: ", "The floor where your party starts. The maximum is the highest floor you have beaten until now (" +
                    this.MaxStartingFloor + ").The higher the floor, the more points you get  if you win."));

            GUI.Label(new Rect(Width(marginLeft + 200), Height(440), Width(160), Height(50)),
                new GUIContent("Duration: " + this.CurrentDungeon.DurationFloors + " floors ",
                    "Each room takes one hour. \nIf your team beats one floor it will automatically go up by one floor until the set number of floors is reached. If a team dies before reaching the set number of floors, it will take one hour break, then goes down one floor and tries again."));

            // Sim saves the game, starts the dungeon, jumps it to its total duration, finishes it
            // with the flag set to true, and then reloads the saved game, so the run leaves only
            // the result on screen. Saving must come before the start and loading after the
            // finish.
            if (this.CurrentDungeon.IsInfinityTower() && GUI.Button(new Rect(Width(marginLeft + 420), Height(440), Width(100), Height(30)),
                    new GUIContent("Sim", "Simulates this dungeon without giving you any reward so you can test out your team without losing time and items.It does need quite a bit of cpu, it might crash in the browser version.")))
            {
                this.ShowSimulatedResult = true;
                App.SaveGameState();

                // Type and floor are captured before the run so the result can be found and
                // labelled afterwards.
                var type = this.CurrentDungeon.Type;
                var showFloor = this.CurrentDungeon.Floor;

                StartCurrentDungeon(App.State);

                // The start counts as successful only if a started dungeon of this type now
                // exists; null means the team is busy, so a toast is shown and the result flag is
                // cleared.
                var dungeon = App.State.Ext.StartedDungeons.FirstOrDefault(s => s.Type == type);

                if (dungeon == null)
                {
                    GuiBase.ShowToast("This team is already in a dungeon, please finish the dungeon first.");
                    this.ShowSimulatedResult = false;
                }
                else
                {
                    // Setting the elapsed duration equal to the total marks the run as complete
                    // before FinishDungeon resolves it.
                    dungeon.CurrentDuration = dungeon.TotalDuration;
                    FinishDungeon(dungeon, App.State, true);
                }

                // After the reload, the shown result is given the floor the simulation started on.
                App.LoadGameState();
                if (dungeon != null)
                    this.FinishedDungeonResult.VisitedDungeon.Floor = showFloor;
                // Init is called again after the reload so the panel reads the restored state.
                App.GetOnlineSave = false;
                this.Init(App.State);
            }

            // Start launches the real run with the same StartCurrentDungeon call the simulation
            // used.
            if (GUI.Button(new Rect(Width(marginLeft + 525), Height(440), Width(100), Height(30)), new GUIContent("Start", "Start the dungeon with the current pet team. They will return if the timer is up. If they die, they take an one hour break and then start from the beginning again until the timer is up.")))
                StartCurrentDungeon(App.State);
        }



        /// <summary>
        /// While SetFavTeam is set, the dungeon picker for that team is drawn instead. Otherwise
        /// this draws bulk buttons, twelve hour presets and a two-column grid of team cards, and it
        /// edits each party's favourite dungeon, depth, difficulty, start floor and room count.
        /// </summary>
        private void ShowStartAll(int marginLeft, GUIStyle labelStyle)
        {
            if (this.SetFavTeam != null)
            {
                this.SetFavDungeon(marginLeft);
                return;
            }

            // Boss dur sets rooms by depth: 6, 16 or 30. Depth 4 gets 60 minus ChpD4BossRoom, but
            // only after 20 no-rebirth challenges; otherwise it keeps its value. The tower check
            // runs last, so tower teams always end with 6.
            if (GUI.Button(new Rect(Width(marginLeft + 0), Height(this.MarginTop - 35), Width(80), Height(30)), new GUIContent("Boss dur", "Sets all durations so the teams reach the last boss room.")))
            {
                foreach (var team in App.State.Ext.DungeonParties)
                {
                    if (team.TargetDepth == 1)
                        team.FavDungeonRooms = 6;
                    if (team.TargetDepth == 2)
                        team.FavDungeonRooms = 16;
                    if (team.TargetDepth == 3)
                        team.FavDungeonRooms = 30;
                    if (team.TargetDepth == 4 && App.State.Statistic.NoRebirthDungeonChallengesFinished >= 20)
                        team.FavDungeonRooms = 60 - App.State.Ext.ChpD4BossRoom.ToInt();

                    if (team.FavDungeon.ToString().Contains("Tower"))
                        team.FavDungeonRooms = 6;
                }
            }
            // Max dur gives 48 rooms, or 60 once 20 no-rebirth challenges are done; tower teams
            // get 24 floors.
            if (GUI.Button(new Rect(Width(marginLeft + 85), Height(this.MarginTop - 35), Width(80), Height(30)), new GUIContent("Max dur", "Sets the duration of all teams to maximum.")))
            {
                var hoursMax = 48;

                if (App.State.Statistic.NoRebirthDungeonChallengesFinished >= 20)
                    hoursMax = 60;

                foreach (var team in App.State.Ext.DungeonParties)
                {
                    team.FavDungeonRooms = hoursMax;

                    if (team.FavDungeon.ToString().Contains("Tower"))
                        team.FavDungeonRooms = 24;
                }
            }

            // StartDungeon returns true for each team it started; Init and the rebirth check run
            // only if at least one started, and otherwise a toast is shown.
            if (GUI.Button(new Rect(Width(marginLeft + 180), Height(this.MarginTop - 35), Width(110), Height(30)), new GUIContent("Start now", "Starts all dungeons your teams can go into at once.\nOnly teams which are not already in a dungeon will do that.")))
            {
                var teamsStarted = 0;

                foreach (var team in App.State.Ext.DungeonParties)
                {
                    if (this.StartDungeon(team, App.State))
                        teamsStarted += 1;
                }

                if (teamsStarted > 0)
                {
                    this.Init(App.State);
                    App.State.CheckDungeonsForRebirthBacon();
                }
                else
                {
                    GuiBase.ShowToast("No dungeon could be started, please check if you set the teams to currently available dungeons.");
                }
            }

            if (GUI.Button(new Rect(Width(marginLeft + 300), Height(this.MarginTop - 35), Width(80), Height(30)), new GUIContent("Back")))
            {
                this.CurrentView = ShownView.Normal;
            }

            GUI.Label(new Rect(Width(marginLeft), Height(this.MarginTop), Width(110), Height(50)),
                new GUIContent("Hours: ", "Set how many hours all teams should run. That is rounded down the the room number."));
            this.MarginTop += 30;

            // Button i is labelled i+1 and sets (i+1)*4 rooms, or (i+1)*5 after 20 challenges;
            // tower teams get i+1 floors. For example button 6 gives 24 or 30 rooms, or 6 floors.
            for (var i = 0; i < 12; i++)
            {
                var button1 = new Rect(Width(marginLeft + i * 32), Height(this.MarginTop), Width(27), Height(25));
                if (GUI.Button(button1, (i+1).ToString()))
                {
                    var hours = (i + 1) * 4;

                    if (App.State.Statistic.NoRebirthDungeonChallengesFinished >= 20)
                        hours = (i + 1) * 5;

                    foreach (var team in App.State.Ext.DungeonParties)
                    {
                        team.FavDungeonRooms = hours;
                      
                        if (team.FavDungeon.ToString().Contains("Tower"))
                            team.FavDungeonRooms = i + 1;
                    }
                }

            }
            this.MarginTop += 35;

            // Two cards share a row, and the height is 85 per team plus 85 more for an odd count;
            // 3 teams give 255 + 85 = 340.
            var containerHeight = App.State.Ext.DungeonParties.Count * 85;

            if (App.State.Ext.DungeonParties.Count % 2 == 1)
                containerHeight += 85;

            this.StartAllScroll = GuiBase.TouchScrollView(new Rect(Width(marginLeft), Height(this.MarginTop + 5), Width(400), Height(300)), this.StartAllScroll,
                new Rect(0, Height(this.MarginTop), Width(380), Height(containerHeight)));

            var count = 0;
            var marginX = 0;

            foreach (var team in App.State.Ext.DungeonParties)
            {
                // durMax is reset for each team because a tower card lowers it to 24.
                var durMax = 48;

                if (App.State.Statistic.NoRebirthDungeonChallengesFinished >= 20)
                    durMax = 60;

                // Even cards go in the left column. A non-tower card moves the cursor down 170
                // (30+30+30+30+50), so an odd card steps back 170 to sit beside it at x 190.
                if (count % 2 == 0)
                {
                    marginX = 0;
                }
                else
                {
                    this.MarginTop -= 170;
                    marginX = 190;
                }

                GUI.Label(new Rect(Width(marginX), Height(this.MarginTop), Width(200), Height(30)), new GUIContent("Team " + team.Name, ""));
                this.MarginTop += 30;

                GUI.Label(new Rect(Width(marginX), Height(this.MarginTop), Width(180), Height(30)), new GUIContent("Dungeon: ", ""));
                // Clicking the dungeon name selects this team for the picker, which takes over on
                // the next pass.
                if (GUI.Button(new Rect(Width(marginX + 70), Height(this.MarginTop), Width(100), Height(28)), new GUIContent(team.FavDungeon.ToString())))
                {
                    this.SetFavTeam = team;
                }
                this.MarginTop += 30;

                var durText = "Rooms:";

                // A dungeon counts as a tower when its enum name contains "Tower"; such cards show
                // floors and a start floor instead of depth and difficulty.
                if (team.FavDungeon.ToString().Contains("Tower"))
                {
                    durMax = 24;
                    durText = "Floors:";

                    GUI.Label(new Rect(Width(marginX), Height(this.MarginTop), Width(180), Height(30)), new GUIContent("Start: ", "The floor your team starts at"));
                    var start = 0;
                    var max = 0;
                    // Reads the highest beaten floor and the saved start for the tower's element;
                    // any other type leaves both at 0.
                    switch (team.FavDungeon)
                    {
                        case DungeonTypes.ElementalTower:
                            max = App.State.Statistic.InfinityTower.MaxFloorElemental.ToInt();
                            start = App.State.Statistic.InfinityTower.StartingFloorElemental.ToInt();
                            break;

                        case DungeonTypes.NeutralTower:
                            max = App.State.Statistic.InfinityTower.MaxFloorNeutral.ToInt();
                            start = App.State.Statistic.InfinityTower.StartingFloorNeutral.ToInt();
                            break;

                        case DungeonTypes.WaterTower:
                            max = App.State.Statistic.InfinityTower.MaxFloorWater.ToInt();
                            start = App.State.Statistic.InfinityTower.StartingFloorWater.ToInt();
                            break;
                        case DungeonTypes.FireTower:
                            max = App.State.Statistic.InfinityTower.MaxFloorFire.ToInt();
                            start = App.State.Statistic.InfinityTower.StartingFloorFire.ToInt();
                            break;
                        case DungeonTypes.WindTower:
                            max = App.State.Statistic.InfinityTower.MaxFloorWind.ToInt();
                            start = App.State.Statistic.InfinityTower.StartingFloorWind.ToInt();
                            break;
                        case DungeonTypes.EarthTower:
                            max = App.State.Statistic.InfinityTower.MaxFloorEarth.ToInt();
                            start = App.State.Statistic.InfinityTower.StartingFloorEarth.ToInt();
                            break;
                    }

                    // The team's start floor is refreshed from the statistics on every pass.
                    team.InfStartingFloor = start;


                    if (App.CurrentPlatform == Platform.Android)
                    {
                        var areaStyle = Gui.ChosenSkin.textField;

                        if (GUI.Button(new Rect(Width(marginX + 105), Height(this.MarginTop), Width(55), Height(25)),
                            start.ToString(), areaStyle))
                        {
                            GuiBase.ShowNumberInput("Starting floor for " + team.FavDungeon.ToString() + ".", start, max, x =>
                            {
                                // The dialog result is stored for this team's tower through
                                // SetInfStartfloor.
                                this.SetInfStartfloor(team.FavDungeon, x.ToInt());
                            }, false);
                        }
                    }
                    else
                    {
                        // Minus gives 0 and a failed parse gives 0; the value is capped at max and
                        // written back through SetInfStartfloor on every pass.
                        var start2 = GUI.TextField(new Rect(Width(marginX + 105), Height(this.MarginTop), Width(55), Height(25)),
                            start.ToString());

                        if (start2.Contains("-"))
                            start = 0;
                        else
                            int.TryParse(start2, out start);

                        if (start > max)
                            start = max;

                        this.SetInfStartfloor(team.FavDungeon, start);
                    }

                    if (App.State.PremiumBoni.HasInfinityRepeat)
                    {
                        this.MarginTop += 30;

                        team.StayOnSameFloor = GUI.Toggle(new Rect(Width(marginX), Height(this.MarginTop), Width(60), Height(30)),
                            team.StayOnSameFloor, new GUIContent("Repeat Floor", "Repeats the same floor until the end of the duration."));
                    }
                }
                else
                {
                    GUI.Label(new Rect(Width(marginX), Height(this.MarginTop), Width(180), Height(30)), new GUIContent("Depth: ", ""));
                    // Each click moves the depth on by one, cycling 1, 2, 3, 4, then back to 1.
                    if (GUI.Button(new Rect(Width(marginX + 90), Height(this.MarginTop), Width(80), Height(28)), new GUIContent(team.TargetDepth.ToString())))
                    {
                        team.TargetDepth++;
                        if (team.TargetDepth > 4)
                            team.TargetDepth = 1;
                    }
                    this.MarginTop += 30;

                    // Uses the difficulty stored for the current depth, where any depth other than
                    // 2 to 4 uses D1, and clamps it to 0..10 for display.
                    var diff = team.DifficultyD1;

                    if (team.TargetDepth == 2)
                        diff = team.DifficultyD2;
                    if (team.TargetDepth == 3)
                        diff = team.DifficultyD3;
                    if (team.TargetDepth == 4)
                        diff = team.DifficultyD4;

                    diff = Check.MinMax(diff, 0, 10);

                    GUI.Label(new Rect(Width(marginX), Height(this.MarginTop), Width(180), Height(30)), new GUIContent("Difficulty: ", "It will use the set difficulty for the current set depth. If you want to set the difficulty for other depths, toggle the depths first."));

                    if (App.CurrentPlatform == Platform.Android)
                    {
                        var areaStyle = Gui.ChosenSkin.textField;

                        if (GUI.Button(new Rect(Width(marginX + 105), Height(this.MarginTop), Width(55), Height(25)),
                            diff.ToString(), areaStyle))
                        {
                            // The dialog result is stored in the difficulty field for the depth
                            // that is set when the callback runs.
                            GuiBase.ShowNumberInput("Difficulty for depth " + team.TargetDepth.ToString() + ".", diff, 10, x =>
                            {
                                if (team.TargetDepth == 1)
                                    team.DifficultyD1 = x.ToInt();
                                if (team.TargetDepth == 2)
                                    diff = team.DifficultyD2 = x.ToInt();
                                if (team.TargetDepth == 3)
                                    diff = team.DifficultyD3 = x.ToInt();
                                if (team.TargetDepth == 4)
                                    diff = team.DifficultyD4 = x.ToInt();
                            }, false);
                        }
                    }
                    else
                    {
                        // Minus gives 0, a failed parse gives 0, and values above 10 become 10;
                        // the result goes to the current depth's field.
                        var difi = GUI.TextField(new Rect(Width(marginX + 105), Height(this.MarginTop), Width(55), Height(25)),
                            diff.ToString());

                        if (difi.Contains("-"))
                            diff = 0;
                        else
                            int.TryParse(difi, out diff);

                        if (diff > 10)
                            diff = 10;

                        if (team.TargetDepth == 1)
                            team.DifficultyD1 = diff;
                        if (team.TargetDepth == 2)
                            team.DifficultyD2 = diff;
                        if (team.TargetDepth == 3)
                            team.DifficultyD3 = diff;
                        if (team.TargetDepth == 4)
                            team.DifficultyD4 = diff;
                    }
                }
                this.MarginTop += 30;

                // The label reads "Floors:" for towers and "Rooms:" otherwise.
                GUI.Label(new Rect(Width(marginX), Height(this.MarginTop), Width(250), Height(30)), new GUIContent(durText, "The duration is maxed at 12 hours (up to 60 rooms) for normal dungeons, for towers it is maxed at 24 hours (24 floors)."));

                if (App.CurrentPlatform == Platform.Android)
                {
                    var areaStyle = Gui.ChosenSkin.textField;

                    if (GUI.Button(new Rect(Width(marginX + 105), Height(this.MarginTop), Width(55), Height(25)),
                        team.FavDungeonRooms.ToString(), areaStyle))
                    {
                        GuiBase.ShowNumberInput("Number of rooms", team.FavDungeonRooms, durMax, x =>
                        {
                            team.FavDungeonRooms = x.ToInt();
                        }, false);
                    }
                }
                else
                {
                    // Minus gives 1, and a failed parse gives 0, which the clamp lifts to 1; the
                    // result is clamped to 1..durMax.
                    var dursec = GUI.TextField(new Rect(Width(marginX + 105), Height(this.MarginTop), Width(55), Height(25)),
                        team.FavDungeonRooms.ToString());

                    if (dursec.Contains("-"))
                        team.FavDungeonRooms = 1;
                    else
                        int.TryParse(dursec, out team.FavDungeonRooms);

                    team.FavDungeonRooms = Check.MinMax(team.FavDungeonRooms, 1, durMax);
                }

                // This cap also covers the Android dialog value on the next pass, for example a
                // tower team entered as 40 drops to 24.
                if (team.FavDungeonRooms > durMax)
                    team.FavDungeonRooms = durMax;
               
                this.MarginTop += 50;
                // count decides which column the next card goes in.
                count++;
            }

            // Closes the scroll view opened for the team grid.
            GUI.EndScrollView();
        }


        /// <summary>
        /// Writes a starting floor into the tower statistic for the given element; non-tower types
        /// change nothing. ShowStartAll reads these fields back on the next pass.
        /// </summary>
        private void SetInfStartfloor(DungeonTypes type, int floor)
        {
            switch (type)
            {
                case DungeonTypes.ElementalTower:
                    App.State.Statistic.InfinityTower.StartingFloorElemental = floor;
                    break;

                case DungeonTypes.NeutralTower:
                    App.State.Statistic.InfinityTower.StartingFloorNeutral = floor;
                    break;

                case DungeonTypes.WaterTower:
                    App.State.Statistic.InfinityTower.StartingFloorWater = floor;
                    break;
                case DungeonTypes.FireTower:
                    App.State.Statistic.InfinityTower.StartingFloorFire = floor;
                    break;
                case DungeonTypes.WindTower:
                    App.State.Statistic.InfinityTower.StartingFloorWind = floor;
                    break;
                case DungeonTypes.EarthTower:
                    App.State.Statistic.InfinityTower.StartingFloorEarth = floor;
                    break;
            }

        }
    }
}
