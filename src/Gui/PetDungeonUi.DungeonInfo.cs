/*
 * Draws two pet dungeon panels with Unity's immediate-mode GUI, and both are redrawn every frame.
 * The first lets the player pick a favourite dungeon for the team held in SetFavTeam. The second
 * shows the monsters, bosses, traps and events of the current dungeon at the selected depth, along
 * with controls for difficulty, run length, simulation and starting. Layout works by advancing the
 * shared MarginTop field after each row, so the order of the draw calls sets the vertical
 * positions. ShowDungeonInfo keeps CurrentDepth, shownDungeons, CurrentDungeon and
 * DungeonInfoHeight between frames, and later steps depend on the values earlier steps leave
 * there.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Dungeons;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Draws one button per offered dungeon type. A click stores that type as the favourite
        /// dungeon of the team in SetFavTeam, then clears SetFavTeam. Clearing SetFavTeam, either
        /// through a dungeon button or through Cancel, is what lets the caller's view move on.
        /// </summary>
        private void SetFavDungeon(int marginLeft)
        {
            if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop), Width(80), Height(25)), "Cancel"))
            {
                SetFavTeam = null;
            }
            int marginLeft2 = marginLeft + 0;
            int numCols = 0;
            // The seven base entries, including None, are always offered. None lets a team's
            // favourite be cleared.
            List<Assets.Scripts.Dungeons.DungeonTypes> showDungeons = new List<Assets.Scripts.Dungeons.DungeonTypes>();
            showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.None);
            showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.NewbieGround);
            showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.Scrapyard);
            showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.WaterTemple);
            showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.Volcano);
            showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.Mountain);
            showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.Forest);
            // The six tower dungeons are listed only after 3000 total pet dungeon levels. Below
            // that, the list holds seven entries and fits in one column.
            if (App.State.Statistic.TotalPetDungeonLevels >= 3000)
            {
                showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.ElementalTower);
                showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.NeutralTower);
                showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.WaterTower);
                showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.FireTower);
                showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.WindTower);
                showDungeons.Add(Assets.Scripts.Dungeons.DungeonTypes.EarthTower);
            }

            foreach (var showP in showDungeons)
            {
                // Buttons flow into a second column 150 units to the right. The eighth button
                // (numCols 7) resets MarginTop to 95, so the second column starts back at the top.
                // Buttons after that keep stacking from there.
                if (numCols == 7)
                {
                    MarginTop = 95;
                    marginLeft2 = marginLeft + 150;
                }
                else if (numCols > 7)
                {
                    marginLeft2 = marginLeft + 150;
                }
                else
                {
                    marginLeft2 = marginLeft;
                }
                // The button text is the enum name with spaces inserted before capitals, such as
                // "Water Temple".
                var p2 = showP;
                if (GUI.Button(new Rect(Width(marginLeft2 + 100), Height(MarginTop), Width(140), Height(25)), showP.ToString().SpaceBeforeUppercase()))
                {
                    SetFavTeam.FavDungeon = p2;
                    SetFavTeam = null;
                }
                MarginTop += 35;
                numCols++;
            }
        }

        /// <summary>
        /// Draws the detail view for CurrentDungeon at CurrentDepth. It reads and updates the
        /// party's target depth and difficulty and the saved room count. It also offers a
        /// simulation that rolls the game state back afterwards.
        /// </summary>
        private void ShowDungeonInfo(int marginLeft, GUIStyle labelStyleResult)
        {
            CurrentView = ShownView.DungeonInfo;
            // Holds the number of depths this dungeon offers. That is four by default and one for
            // NewbieGround. A depth above it wraps back to 1, which is how the Depth button cycles
            // 1, 2, 3, 4, 1.
            var onlyDepth1 = 4;
            // The per-depth dungeon list is fetched once and cached in shownDungeons. Index
            // CurrentDepth - 1 picks the entry for the chosen depth.
            if (shownDungeons == null)
            {
                shownDungeons = Dungeon.GetDungeon(CurrentDungeon);
            }

            if (CurrentDungeon.Type == Assets.Scripts.Dungeons.DungeonTypes.NewbieGround)
            {
                onlyDepth1 = 1;
            }

            if (CurrentDepth > onlyDepth1)
            {
                CurrentDepth = 1;
            }
            // Only a party that is not in a dungeon has its target depth follow the selector, so
            // browsing depths does not change a run in progress.
            if (CurrentParty.CurrentDungeon == 0)
            {
                CurrentParty.TargetDepth = CurrentDepth;
            }

            // Switching to another depth's dungeon re-initialises it with the party's drop
            // multiplier. The Infinity Tower check is passed in, so that multiplier can differ for
            // tower dungeons.
            if (CurrentDungeon != shownDungeons[CurrentDepth - 1])
            {
                CurrentDungeon = shownDungeons[CurrentDepth - 1];
                CurrentDungeon.Init(CurrentParty.GetDropMulti(App.State, CurrentDungeon.IsInfinityTower()).Double);
            }

            // Pulls the header row up by 70 so that Back, Depth and the title share one line above
            // the scroll area.
            MarginTop -= 70;
            if (GUI.Button(new Rect(Width(marginLeft + 340), Height(MarginTop), Width(60), Height(30)), "Back"))
            {
                CurrentView = ShownView.Normal;
            }
            if (onlyDepth1 > 1)
            {
                if (GUI.Button(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(80), Height(30)), new GUIContent("Depth " + CurrentDepth, "You will always start the dungeon in depth 1. If the depth is set higher than 1, you will go deeper after defeating a boss on the upper level.\nBut be careful, in lower levels, there are much harder monsters.\nTo defeat the boss in depth 1, you need at least 6 rooms, 16 rooms for the boss in depth 2. You can reach the boss in depth 3 in 30 rooms and the boss in depth 4 in room 60 if you are strong enough (you need to max out no rebirth dungeon challenges to enable 60 room dungeons).")))
                {
                    // Returning right after the increment skips the rest of this frame. On the
                    // next frame the new depth is wrapped if needed and its dungeon is loaded
                    // before anything is drawn. For example, clicking at depth 4 gives 5, which is
                    // reset to 1.
                    CurrentDepth++;
                    return;
                }
            }

            labelStyleResult.fontSize = FontSize(13);
            labelStyleResult.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(250), Height(30)), new GUIContent(CurrentDungeon.Name + " (" + CurrentDungeon.Rooms + " rooms)", ""));
            MarginTop += 40;
            labelStyleResult.fontStyle = FontStyle.Normal;



            // The scroll content height comes from DungeonInfoHeight, which the previous frame
            // computed. A newly longer list may be clipped for one frame until the height catches
            // up.
            RoomScroll = TouchScrollView(new Rect(Width(marginLeft), Height(MarginTop), Width(400), Height(340)), RoomScroll, new Rect(0, Height(MarginTop), Width(380), Height(DungeonInfoHeight + 50)));

            // The scroll view has its own coordinate space, so rows start at x = 0 from here on.
            marginLeft = 0;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(200), Height(30)), new GUIContent("Monsters (max " + CurrentDungeon.MaxMonsters.GuiText + " each room):"));
            MarginTop += 38;
            foreach (var add in CurrentDungeon.Monsters)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(20), Height(20)), GetElementImage(add.Element.Stats.Element));
                GUI.Label(new Rect(Width(marginLeft + 20), Height(MarginTop - 10), Width(150), Height(30)), new GUIContent(add.Element.Name, add.Element.Description));
                GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop - 10), Width(230), Height(40)), new GUIContent(add.Element.StatsDescriptionShort, add.Element.StatsDescription));
                MarginTop += 25;
                // At depth 4, each monster row gets 10 extra units of spacing, probably because
                // the stat text is taller there.
                if (CurrentDungeon.Depth == 4)
                {
                    MarginTop += 10;
                }
            }
            MarginTop += 5;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(120), Height(30)), new GUIContent("Boss:"));
            MarginTop += 25;
            foreach (var add in CurrentDungeon.BossMonsters)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(20), Height(20)), GetElementImage(add.Element.Stats.Element));
                GUI.Label(new Rect(Width(marginLeft + 20), Height(MarginTop - 10), Width(150), Height(30)), new GUIContent(add.Element.Name, add.Element.Description));
                GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop - 10), Width(230), Height(40)), new GUIContent(add.Element.StatsDescriptionShort, add.Element.StatsDescription));
                MarginTop += 25;
                if (CurrentDungeon.Depth == 4)
                {
                    MarginTop += 10;
                }
            }
            MarginTop += 30;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(120), Height(30)), new GUIContent("Traps:"));
            MarginTop += 25;
            foreach (var add in CurrentDungeon.Traps)
            {
                // The five trap types named here are left out of the normal trap list. At depth 4
                // they appear under a separate heading below. At other depths they are not shown
                // at all.
                if (add.Element.Type != Assets.Scripts.Dungeons.Traps.Railgun && add.Element.Type != Assets.Scripts.Dungeons.Traps.LethalPoison && add.Element.Type != Assets.Scripts.Dungeons.Traps.Oilburn && add.Element.Type != Assets.Scripts.Dungeons.Traps.Gravitybomb && add.Element.Type != Assets.Scripts.Dungeons.Traps.Stungun)
                {
                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(120), Height(30)), new GUIContent(add.Element.Name + " (" + (add.Chance.GuiText) + "%)", add.Element.Description));
                    MarginTop += 25;
                }
            }
            if (CurrentDungeon.Depth == 4)
            {
                MarginTop += 10;
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(120), Height(30)), new GUIContent("Unblockable traps:"));
                MarginTop += 25;
                foreach (var add in CurrentDungeon.Traps)
                {
                    if (add.Element.Type == Assets.Scripts.Dungeons.Traps.Railgun || add.Element.Type == Assets.Scripts.Dungeons.Traps.LethalPoison || add.Element.Type == Assets.Scripts.Dungeons.Traps.Oilburn || add.Element.Type == Assets.Scripts.Dungeons.Traps.Gravitybomb || add.Element.Type == Assets.Scripts.Dungeons.Traps.Stungun)
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(120), Height(30)), new GUIContent(add.Element.Name + " (" + (add.Chance.GuiText) + "%)", add.Element.Description));
                        MarginTop += 25;
                    }
                }
            }
            MarginTop += 10;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(120), Height(30)), new GUIContent("Events:"));
            MarginTop += 25;
            foreach (var add in CurrentDungeon.Events)
            {
                string extraInfo = add.Element.DescRequirement;
                // Events that need Pet Food replace the normal requirement text with a fixed note
                // asking for 30 Pet Food.
                if (add.Element.ItemNeeded == Items.PetFood)
                {
                    extraInfo = "\nTo succeed you need:\n\nPet Food * 30";
                }

                CDouble chance = add.Chance;
                // An Alien pet in the party with a class level above zero raises the displayed
                // event chance. The chance is multiplied by 1 + 0.5% per level, with the
                // multiplier capped at 1.25. For example, level 20 gives 1.1, and level 60 would
                // give 1.3 but is clamped to 1.25.
                var hasAlien = CurrentParty.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Alien);
                if (hasAlien != null && hasAlien.Dungeon.Class.Level > 0)
                {
                    CDouble modifier = Check.MinMax(1 + hasAlien.Dungeon.Class.Level * 0.005, 1, 1.25);
                    chance *= modifier;
                }
                // An empty failure description is replaced with a fixed text, so the tooltip never
                // shows a blank after "If fail:".
                string negativePart = add.Element.DescNegative;
                if (string.IsNullOrEmpty(negativePart))
                {
                    negativePart = "No penalty, enemies have only base stats.";
                }
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(170), Height(30)), new GUIContent(add.Element.Name + " (" + chance.ToGuiText() + "%)", "If success: " + add.Element.DescPositive + "\nIf fail: " + negativePart + extraInfo));
                MarginTop += 25;
            }

            if (CurrentDungeon.Events.Count == 0)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 10), Width(120), Height(30)), new GUIContent("None"));
            }
            labelStyleResult.fontSize = FontSize(16);
            // Stores the height reached by the content for the next frame's scroll view. The 120
            // accounts for where the content started.
            DungeonInfoHeight = MarginTop - 120;
            GUI.EndScrollView();
            marginLeft = 30;
            // While another team is running this dungeon, only a notice is shown. The difficulty,
            // duration, Sim and Start controls are hidden.
            if (!string.IsNullOrEmpty(TeamWhichDoesDungeon))
            {
                GUI.Label(new Rect(Width(marginLeft), Height(420), Width(350), Height(60)), new GUIContent("Team " + TeamWhichDoesDungeon + " does this dungeon currently."));
            }
            else
            {
                // NewbieGround has no difficulty controls. Its depth 1 difficulty is forced to 0
                // instead.
                if (CurrentDungeon.Type != Assets.Scripts.Dungeons.DungeonTypes.NewbieGround)
                {
                    // The slider starts from the party's stored difficulty for the current depth,
                    // and its float result is truncated to an integer. If Depth were outside 1 to
                    // 4, no slider would run and SelectedDifficulty would keep its earlier value.
                    if (CurrentDungeon.Depth == 1)
                    {
                        SelectedDifficulty = (Int32)GUI.HorizontalSlider(new Rect(Width(marginLeft), Height(420), Width(120), Height(30)), (float)CurrentParty.DifficultyD1, 0f, 10f);
                    }
                    if (CurrentDungeon.Depth == 2)
                    {
                        SelectedDifficulty = (Int32)GUI.HorizontalSlider(new Rect(Width(marginLeft), Height(420), Width(120), Height(30)), (float)CurrentParty.DifficultyD2, 0f, 10f);
                    }
                    if (CurrentDungeon.Depth == 3)
                    {
                        SelectedDifficulty = (Int32)GUI.HorizontalSlider(new Rect(Width(marginLeft), Height(420), Width(120), Height(30)), (float)CurrentParty.DifficultyD3, 0f, 10f);
                    }
                    if (CurrentDungeon.Depth == 4)
                    {
                        SelectedDifficulty = (Int32)GUI.HorizontalSlider(new Rect(Width(marginLeft), Height(420), Width(120), Height(30)), (float)CurrentParty.DifficultyD4, 0f, 10f);
                    }
                    // Clamps to the 0 to 10 range, matching the slider bounds.
                    SelectedDifficulty = Check.MinMax(SelectedDifficulty, 0, 10);

                    GUI.Label(new Rect(Width(marginLeft), Height(440), Width(140), Height(50)), new GUIContent("Difficulty: " + SelectedDifficulty, "A higher difficulty increases the stats of the enemies and also the rewards."));
                    if (App.CurrentPlatform == Platform.Android)
                    {
                        GUIStyle numberStyle = Gui.ChosenSkin.textField;
                        // On Android, the value is a button styled like a text field. It opens a
                        // number input, and the callback applies the value through
                        // CheckNewDifficulty without checking whether a run is active.
                        if (GUI.Button(new Rect(Width(marginLeft + 105), Height(440), Width(55), Height(25)), SelectedDifficulty + "", numberStyle))
                        {
                            GuiBase.ShowNumberInput("Difficulty for depth " + CurrentDepth + " dungeons", SelectedDifficulty, 10, (x) =>
                            {
                                SelectedDifficulty = x.ToInt();
                                CheckNewDifficulty(SelectedDifficulty);
                            });
                        }
                    }
                    else
                    {
                        string input = GUI.TextField(new Rect(Width(marginLeft + 105), Height(440), Width(55), Height(25)), SelectedDifficulty + "");
                        // Any minus sign turns the entry into 0. Otherwise Int32.TryParse also
                        // writes 0 when the text is not a number, such as an empty field. Values
                        // above 10 are cut to 10.
                        if (input.Contains("-"))
                        {
                            SelectedDifficulty = 0;
                        }
                        else
                        {
                            Int32.TryParse(input, out SelectedDifficulty);
                        }
                        if (SelectedDifficulty > 10)
                        {
                            SelectedDifficulty = 10;
                        }
                    }

                    // A new difficulty is applied only while the party is idle, so a running
                    // dungeon keeps its difficulty.
                    if (CurrentParty.CurrentDungeon == 0)
                    {
                        CheckNewDifficulty(SelectedDifficulty);
                    }
                }
                else
                {
                    CurrentDungeon.DifficultyD1 = 0;
                }
                if (GUI.Button(new Rect(Width(marginLeft + 175), Height(380), Width(120), Height(30)), new GUIContent("Until Boss", "This will set the duration you need for the boss room.\nFor D4 you need to have maxed your NRDCs for that.")))
                {
                    // Sets the run length to the boss room of the current depth: 6, 16 or 30
                    // rooms. At depth 4 it uses 60 minus the ChpD4BossRoom value, but only after
                    // 20 finished no-rebirth dungeon challenges. Without those, a depth 4 click
                    // keeps the previous length.
                    if (CurrentDungeon.Depth == 1)
                    {
                        CurrentDungeon.DurationRooms = 6;
                    }
                    if (CurrentDungeon.Depth == 2)
                    {
                        CurrentDungeon.DurationRooms = 16;
                    }
                    if (CurrentDungeon.Depth == 3)
                    {
                        CurrentDungeon.DurationRooms = 30;
                    }
                    if (CurrentDungeon.Depth == 4)
                    {
                        if (App.State.Statistic.NoRebirthDungeonChallengesFinished >= 20)
                        {
                            CurrentDungeon.DurationRooms = 60 - App.State.Ext.ChpD4BossRoom.ToInt();
                        }
                    }

                    // The result is written to the saved game setting, which the slider and text
                    // field below read from. That is what makes the click stick.
                    App.State.GameSettings.DungeonDurationRooms = CurrentDungeon.DurationRooms;
                }
                // The room limit is 48, or 60 once 20 no-rebirth dungeon challenges are finished.
                // It bounds the slider, the Android input and the text field alike.
                Int32 maxRooms = 48;
                if (App.State.Statistic.NoRebirthDungeonChallengesFinished >= 20)
                {
                    maxRooms = 60;
                }
                App.State.GameSettings.DungeonDurationRooms = (Int32)GUI.HorizontalSlider(new Rect(Width(marginLeft + 175), Height(420), Width(230), Height(30)), (float)App.State.GameSettings.DungeonDurationRooms, 1, (float)maxRooms);


                if (App.CurrentPlatform == Platform.Android)
                {
                    GUIStyle numberStyle = Gui.ChosenSkin.textField;
                    if (GUI.Button(new Rect(Width(marginLeft + 350), Height(440), Width(55), Height(25)), App.State.GameSettings.DungeonDurationRooms + "", numberStyle))
                    {
                        GuiBase.ShowNumberInput("Number of rooms", App.State.GameSettings.DungeonDurationRooms, maxRooms, (x) =>
                        {
                            App.State.GameSettings.DungeonDurationRooms = x.ToInt();
                            App.State.GameSettings.DungeonDurationRooms = Check.MinMax(App.State.GameSettings.DungeonDurationRooms, 1, maxRooms);
                            CurrentDungeon.DurationRooms = App.State.GameSettings.DungeonDurationRooms;
                        });
                    }
                }
                else
                {
                    // The desktop field follows the same rules as the difficulty field: a minus
                    // sign or unparsable text gives 0. The result is then clamped to 1 to
                    // maxRooms, so an empty field becomes 1.
                    string input = GUI.TextField(new Rect(Width(marginLeft + 350), Height(440), Width(55), Height(25)), App.State.GameSettings.DungeonDurationRooms + "");
                    if (input.Contains("-"))
                    {
                        App.State.GameSettings.DungeonDurationRooms = 0;
                    }
                    else
                    {
                        Int32.TryParse(input, out App.State.GameSettings.DungeonDurationRooms);
                    }
                    App.State.GameSettings.DungeonDurationRooms = Check.MinMax(App.State.GameSettings.DungeonDurationRooms, 1, maxRooms);
                }
                // The saved setting is copied to the dungeon every frame, so the dungeon always
                // follows the latest slider or field value.
                CurrentDungeon.DurationRooms = App.State.GameSettings.DungeonDurationRooms;
                // Room length is 15 minutes normally and 12 minutes after 20 finished no-rebirth
                // dungeon challenges. Only the tooltip uses this number. The duration text comes
                // from Dungeon.TimeForOneRoom.
                Int32 minutesPerRoom = 15;
                if (App.State.Statistic.NoRebirthDungeonChallengesFinished >= 20)
                {
                    minutesPerRoom = 12;
                }

                // With 15-minute rooms, the dungeon's duration is capped at 48 rooms. This holds
                // even if the saved setting is higher.
                if (minutesPerRoom > 12)
                {
                    if (CurrentDungeon.DurationRooms > 48)
                    {
                        CurrentDungeon.DurationRooms = 48;
                    }
                }
                // The total duration text is the room count multiplied by the time for one room,
                // converted from milliseconds.
                GUI.Label(new Rect(Width(marginLeft + 175), Height(432), Width(200), Height(60)), new GUIContent("Duration: " + CurrentDungeon.DurationRooms + " rooms,\n" + Conv.MsToGuiText((CDouble)CurrentDungeon.DurationRooms * Dungeon.TimeForOneRoom(App.State), true), "Each room takes " + minutesPerRoom + " minutes. \nA boss can only be fought once. The first boss appears in room 6 (d1), the second boss in room 16 (d2) and the third boss in room 30 (d3)\nIf your party dies, they will lose all loot gained, but still keep the experience they gained so far. They will then take a break for an hour and restart the dungeon until the time is up."));


                if (GUI.Button(new Rect(Width(marginLeft + 420), Height(440), Width(100), Height(30)), new GUIContent("Sim", "Simulates this dungeon without giving you any reward so you can test out your team without losing time and items.\nIt does need quite a bit of cpu, it might crash on the browser version.")))
                {
                    // Sim saves the game, starts the dungeon for real and finishes it at once in
                    // simulation mode. It then reloads the saved state, which discards every
                    // change the run made. ShowSimulatedResult tells the result display to present
                    // the outcome as a simulation.
                    ShowSimulatedResult = true;
                    App.SaveGameState();
                    // The dungeon type is captured before starting, so the started run can be
                    // found again among StartedDungeons.
                    var sameWay = CurrentDungeon.Type;
                    StartCurrentDungeon(App.State);
                    var simDungeon = App.State.Ext.StartedDungeons.FirstOrDefault(s => s.Type == sameWay);
                    // Setting the current duration to the total makes FinishDungeon resolve the
                    // whole run at once instead of waiting for the timer. A refused start leaves
                    // nothing to finish.
                    if (simDungeon != null)
                    {
                        simDungeon.CurrentDuration = simDungeon.TotalDuration;
                        FinishDungeon(simDungeon, App.State, true);
                    }
                    else
                    {
                        ShowSimulatedResult = false;
                    }
                    // After the state is reloaded, online save fetching is turned off and the UI
                    // is re-initialised from the restored state. This keeps views from holding
                    // references into the discarded state.
                    App.LoadGameState();
                    App.GetOnlineSave = false;
                    Init(App.State);
                }
                // Start begins a real run with the current settings, which were already written to
                // CurrentDungeon above.
                if (GUI.Button(new Rect(Width(marginLeft + 525), Height(440), Width(100), Height(30)), new GUIContent("Start", "Start the dungeon with the current pet team. They will return if the timer is up. If they die, they take an one hour break and then start from the beginning again until the timer is up.")))
                {
                    StartCurrentDungeon(App.State);
                }
            }
        }
    }
}
