/*
 * Draws the pet dungeon screens with Unity's immediate-mode GUI, redrawn on every GUI pass. It
 * covers a recommended pet setup as element, equipment and gem icons with tooltips, and it maps a
 * drop count to a texture. It also writes a chosen difficulty for the current depth to both the
 * dungeon and the party. Most of the code renders a finished dungeon result: a room list with the
 * selected room's text, plus Again, Export, Close and Restart buttons. The views share
 * FinishedDungeonResult, ShownRoomIndex, the cached Rooms labels and the scroll positions, and
 * setting Rooms to null makes the next pass rebuild the list.
 */
using UnityEngine;
using Assets.Scripts.Dungeons;
using System;
using Assets.Scripts.Data;
using System.Linq;
using Assets.Scripts.Helper;
using System.Text;
using Random = System.Random;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Draws one recommendation at marginLeft and marginTop, with the element icon and name on
        /// the first row, equipment 22 units lower and gems 44 units lower, each column 22 apart.
        /// Any equip type passed in is expected to exist in RecommendEquips, because the found
        /// item's Image and StatsDesc are used without a check.
        /// </summary>
        private void AddPetRecommendation(int marginLeft, int marginTop, string typeName, Elements element, Equips weapon = Equips.None, Equips armor = Equips.None, Equips acc = Equips.None, Gem gem1 = null, Gem gem2 = null, Gem gem3 = null)
        {
            int left = marginLeft;
            // A specific element shifts the name right by 15 and puts the icon 20 left of it. With
            // marginLeft 100, the icon is drawn at 95 and the name at 115; with Elements.All the
            // name stays at 100 and no icon is drawn.
            if (element != Elements.All)
            {
                left += 15;
                GUI.Label(new Rect(Width(left - 20), Height(marginTop), Width(25), Height(25)), new GUIContent(GetElementImage(element), element.ToString()));
            }
            GUI.Label(new Rect(Width(left), Height(marginTop), Width(250), Height(500)), new GUIContent(typeName));
            int grid = marginLeft;
            if (weapon != Equips.None)
            {
                PetEquip equip = RecommendEquips.Find(x => x.Type == weapon);
                GUI.Label(new Rect(Width(grid), Height(marginTop + 22), Width(25), Height(25)), new GUIContent(equip.Image, equip.StatsDesc()));
            }
            if (armor != Equips.None)
            {
                PetEquip equip = RecommendEquips.Find(x => x.Type == armor);
                GUI.Label(new Rect(Width(grid + 22), Height(marginTop + 22), Width(25), Height(25)), new GUIContent(equip.Image, equip.StatsDesc()));
            }
            if (acc != Equips.None)
            {
                PetEquip equip = RecommendEquips.Find(x => x.Type == acc);
                GUI.Label(new Rect(Width(grid + 44), Height(marginTop + 22), Width(25), Height(25)), new GUIContent(equip.Image, equip.StatsDesc()));
            }

            // Gem tooltips read, for example, "Ruby gem, level 10+", using the gem type's name. At
            // depth 4 the suffix becomes level 15+ instead.
            string gemLevel = " gem, level 10+";
            if (CurrentDepth == 4)
            {
                gemLevel = " gem, level 15+";
            }
            if (gem1 != null)
            {
                GUI.Label(new Rect(Width(grid), Height(marginTop + 44), Width(20), Height(20)), new GUIContent(gem1.Image, gem1.Type.ToString() + gemLevel));
            }
            if (gem2 != null)
            {
                GUI.Label(new Rect(Width(grid + 22), Height(marginTop + 44), Width(20), Height(20)), new GUIContent(gem2.Image, gem2.Type.ToString() + gemLevel));
            }
            if (gem3 != null)
            {
                GUI.Label(new Rect(Width(grid + 44), Height(marginTop + 44), Width(20), Height(20)), new GUIContent(gem3.Image, gem3.Type.ToString() + gemLevel));
            }
        }

        /// <summary>
        /// Maps counts 1 to 7 to drop2 through drop8, so a count of 3 gives drop4. Every other
        /// value, including 0, negatives and anything above 7, falls back to drop1.
        /// </summary>
        private Texture2D GetCountInfo(CDouble Count)
        {
            Texture2D countInfo = drop1;
            if (Count == 1)
            {
                countInfo = drop2;
            }
            if (Count == 2)
            {
                countInfo = drop3;
            }
            if (Count == 3)
            {
                countInfo = drop4;
            }
            if (Count == 4)
            {
                countInfo = drop5;
            }
            if (Count == 5)
            {
                countInfo = drop6;
            }
            if (Count == 6)
            {
                countInfo = drop7;
            }
            if (Count == 7)
            {
                countInfo = drop8;
            }
            return countInfo;
        }

        /// <summary>
        /// Only one branch runs, the one for CurrentDepth 1 to 4, and only when the stored
        /// difficulty differs. Dungeon and party both get the new value, and shownDungeons is
        /// cleared. Any other depth, or an unchanged difficulty, leaves everything as it is.
        /// </summary>
        private void CheckNewDifficulty(int difficulty)
        {
            if (CurrentDepth == 1 && CurrentDungeon.DifficultyD1 != difficulty)
            {
                CurrentDungeon.DifficultyD1 = difficulty;
                CurrentParty.DifficultyD1 = difficulty;
                shownDungeons = null;
            }
            else if (CurrentDepth == 2 && CurrentDungeon.DifficultyD2 != difficulty)
            {
                CurrentDungeon.DifficultyD2 = difficulty;
                CurrentParty.DifficultyD2 = difficulty;
                shownDungeons = null;
            }
            else if (CurrentDepth == 3 && CurrentDungeon.DifficultyD3 != difficulty)
            {
                CurrentDungeon.DifficultyD3 = difficulty;
                CurrentParty.DifficultyD3 = difficulty;
                shownDungeons = null;
            }
            else if (CurrentDepth == 4 && CurrentDungeon.DifficultyD4 != difficulty)
            {
                CurrentDungeon.DifficultyD4 = difficulty;
                CurrentParty.DifficultyD4 = difficulty;
                shownDungeons = null;
            }
        }

        /// <summary>
        /// Lays out the result screen: a title row, action buttons, a selectable list of Summary
        /// plus one entry per room log, and a scroll view with the selected text. Buttons may
        /// replace FinishedDungeonResult or switch CurrentView in the middle of the pass.
        /// </summary>
        private void ShowDungeonResult(int marginLeft, GUIStyle labelStyle)
        {
            labelStyle.fontSize = FontSize(16);
            string dungeonName = FinishedDungeonResult.Name;
            if (ShowSimulatedResult)
            {
                dungeonName = "Simulated " + dungeonName;
            }
            if (FinishedDungeonResult.IsChallenge)
            {
                // Challenge results are titled by the visited dungeon's type, with spaces inserted
                // before uppercase letters, instead of the name and room count.
                GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop - 10), Width(500), Height(30)), FinishedDungeonResult.VisitedDungeon.Type.ToString().SpaceBeforeUppercase());
                if (GUI.Button(new Rect(Width(marginLeft + 260), Height(20), Width(100), Height(30)), new GUIContent("Again", "Does the same challenge once more.")))
                {
                    // Allows 10 tries a day: with 10 used, 10 - 10 = 0 and the run is refused.
                    // TestDummy challenges skip this limit.
                    if (10 - App.State.Ext.ChallengeTriesUsed.ToInt() <= 0 && CurrentChallengeDungeon.Type != DungeonTypes.TestDummy)
                    {
                        ShowToast("You don't have any tries left today. Please try again tomorrow.");
                    }
                    else
                    {
                        // Runs the challenge once more and shows its result from the summary
                        // again. Both scroll positions are reset, and Rooms is nulled so the list
                        // is rebuilt for the new room logs.
                        App.State.Ext.FinishChallengeDungeon(App.State, CurrentChallengeDungeon, 1);
                        ShownRoomIndex = 0;
                        RoomScroll = new Vector2();
                        DungeonResultScoll = new Vector2();
                        CurrentChallengeDungeon.Result.Summary = CurrentChallengeDungeon.TotalSummary;
                        FinishedDungeonResult = CurrentChallengeDungeon.Result;
                        FinishedDungeonResult.VisitedDungeon = CurrentChallengeDungeon;

                        Rooms = null;
                    }
                }
            }
            else if (ShowSimulatedResult)
            {
                if (GUI.Button(new Rect(Width(marginLeft + 260), Height(20), Width(100), Height(30)), new GUIContent("Again", "Does the same simulation once more.")))
                {
                    // The simulated run sits between a save and a load of the game state. Init
                    // then re-reads the state.
                    App.SaveGameState();
                    CurrentDungeon = FinishedDungeonResult.VisitedDungeon;
                    // The floor is captured before the dungeon starts so it can be written back
                    // onto the visited dungeon after the simulated run.
                    int floor = CurrentDungeon.Floor;
                    DungeonTypes type = CurrentDungeon.Type;
                    StartCurrentDungeon(App.State);
                    Dungeon dungeon = App.State.Ext.StartedDungeons.FirstOrDefault(s => s.Type == type);
                    // Setting CurrentDuration to TotalDuration makes the started dungeon count as
                    // finished at once. FinishDungeon is then called with the simulation flag set.
                    dungeon.CurrentDuration = dungeon.TotalDuration;
                    FinishDungeon(dungeon, App.State, true);
                    FinishedDungeonResult.VisitedDungeon.Floor = floor;
                    App.LoadGameState();
                    App.GetOnlineSave = false;
                    Init(App.State);
                }
            }
            else if (FinishedDungeonResult.IsInfinityTower)
            {
                GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop - 10), Width(500), Height(30)), dungeonName + ", " + FinishedDungeonResult.RoomLogs.Count.ToString() + " floors");
            }
            else
            {
                GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop - 10), Width(500), Height(30)), dungeonName + ", " + FinishedDungeonResult.RoomLogs.Count.ToString() + " rooms");
            }

            labelStyle.fontSize = FontSize(14);
            if (GUI.Button(new Rect(Width(marginLeft + 380), Height(20), Width(100), Height(30)), new GUIContent("Export", "This exports (Kongregate, copy to clipboard for Steam or Android) the whole dungeon result. For android that sadly doesn't work if the text is too long so it will only export the summary.")))
            {
                // The header always says "rooms", even for an infinity tower. After the summary,
                // each room log adds a heading, then its start text, battle log and end text.
                var sb = new StringBuilder("Dungeon result for " + FinishedDungeonResult.Name + ", " + FinishedDungeonResult.RoomLogs.Count.ToString() + " rooms\n\nSummary\n\n");

                sb.Append(FinishedDungeonResult.Summary);
                int rooms = 1;
                foreach (var room in FinishedDungeonResult.RoomLogs)
                {
                    if (FinishedDungeonResult.IsInfinityTower)
                    {
                        sb.Append("\n\nFloor " + room.Floor.ToString() + "\n\n");
                    }
                    else
                    {
                        sb.Append("\n\nRoom " + rooms.ToString() + "\n\n");
                    }
                    sb.Append(room.StartDesc + "\n" + room.BattleLog + "\n" + room.EndDesc);
                    // The room counter advances for every normal room. In an infinity tower that
                    // stays on the same floor it does not advance, though tower headings use
                    // room.Floor either way.
                    if (!FinishedDungeonResult.IsInfinityTower || !FinishedDungeonResult.StayOnSameFloor)
                    {
                        rooms++;
                    }
                }

                // Bold tags are stripped. Only Steam and Kartridge then copy the text to the
                // clipboard through a TextEditor; on other platforms the button builds the text
                // without copying it.
                string newText = sb.ToString().Replace("<b>", "").Replace("</b>", "");
                if (App.CurrentPlatform == Platform.Steam || App.CurrentPlatform == Platform.Kartridge)
                {
                    TextEditor te = new TextEditor();
                    te.text = newText;
                    te.SelectAll();
                    te.Copy();
                }
            }
            MarginTop += 20;

            string db = "";
            // Index 0 is the summary, and index k shows RoomLogs[k - 1], so with 3 logs index 3
            // shows the last room. An index beyond the log count, for example one left over from a
            // longer result, is reset to the summary.
            if (ShownRoomIndex > FinishedDungeonResult.RoomLogs.Count)
            {
                ShownRoomIndex = 0;
            }
            if (ShownRoomIndex > 0)
            {
                ShownRoomResult = FinishedDungeonResult.RoomLogs[ShownRoomIndex - 1];
                db = ShownRoomResult.StartDesc + "\n" + ShownRoomResult.BattleLog + "\n" + ShownRoomResult.EndDesc;
            }
            else
            {
                if (ShowSimulatedResult)
                {
                    db = "This result is simulated just for testing. A real dungeon run can be a similar result, but some variation might happen.\nYou didn't receive any reward or experience and hidden bosses are not shown.\n\n" + FinishedDungeonResult.Summary;
                }
                else
                {
                    db = FinishedDungeonResult.Summary;
                }
            }

            // Built once per result and reused until Rooms is set to null. Labels follow the
            // result kind: challenges use room names, towers show "Floor 5 (2)" as floor and list
            // position, boss rooms show "Boss", and other rooms use their names.
            if (Rooms == null)
            {
                Rooms = new string[FinishedDungeonResult.RoomLogs.Count + 1];
                Rooms[0] = "Summary";

                for (int i = 1; i < FinishedDungeonResult.RoomLogs.Count + 1; i++)
                {
                    if (FinishedDungeonResult.IsChallenge)
                    {
                        Rooms[i] = FinishedDungeonResult.RoomLogs[i - 1].RoomName;
                    }
                    else if (FinishedDungeonResult.IsInfinityTower)
                    {
                        Rooms[i] = "Floor " + FinishedDungeonResult.RoomLogs[i - 1].Floor.ToString() + " (" + i.ToString() + ")";
                    }
                    else if (FinishedDungeonResult.RoomLogs[i - 1].IsBossFight)
                    {
                        Rooms[i] = "Boss";
                    }
                    else
                    {
                        Rooms[i] = FinishedDungeonResult.RoomLogs[i - 1].RoomName;
                    }
                }
            }
            // The content height is Count * 30 + 40, which is 10 more than the grid's (Count + 1)
            // * 30. That gives every list entry room to scroll into view.
            RoomScroll = GuiBase.TouchScrollView(new Rect(Width(marginLeft), Height(MarginTop), Width(140), Height(360)), RoomScroll, new Rect(0, Height(MarginTop), Width(120), Height(FinishedDungeonResult.RoomLogs.Count * 30 + 40)));
            ShownRoomIndex = GUI.SelectionGrid(new Rect(Width(0), Height(MarginTop), Width(110), Height(Rooms.Length * 30)), ShownRoomIndex, Rooms, 1);
            GUI.EndScrollView();

            marginLeft += 150;
            // Text height is measured at the label width of 410. If the result has a boss image,
            // 200 is added to the scroll content even when a non-boss room or the summary is
            // shown.
            int length = (int)labelStyle.CalcHeight(new GUIContent(db), Width(410));
            if (FinishedDungeonResult.BossImage != null)
            {
                length += 200;
            }

            DungeonResultScoll = GuiBase.TouchScrollView(new Rect(Width(marginLeft), Height(MarginTop), Width(440), Height(360)), DungeonResultScoll, new Rect(Width(marginLeft), Height(MarginTop), Width(420), length));
            int margin = 100;
            // The boss image is shown only for a selected boss room. The text then starts 150
            // lower and its label is 150 taller, while the scroll content keeps its earlier
            // height.
            if (ShownRoomResult != null && ShownRoomResult.IsBossFight && FinishedDungeonResult.BossImage != null)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(margin), Width(200), Height(140)), FinishedDungeonResult.BossImage);
                margin += 150;
                length += 150;
            }

            GUI.Label(new Rect(Width(marginLeft), Height(margin), Width(410), length), db);
            GUI.EndScrollView();

            // Close clears the simulation flag, returns to the normal view and replaces the result
            // with an empty one before re-initialising.
            if (GUI.Button(new Rect(Width(marginLeft + 350), Height(20), Width(100), Height(30)), "Close"))
            {
                ShowSimulatedResult = false;
                CurrentView = ShownView.Normal;
                FinishedDungeonResult = new DungeonResult();
                Init(App.State);
            }
            // Restart is offered only for real, non-challenge runs.
            if (!ShowSimulatedResult && !FinishedDungeonResult.IsChallenge)
            {
                if (GUI.Button(new Rect(Width(marginLeft + 350), Height(60), Width(100), Height(30)), new GUIContent("Restart", "Restarts the same dungeon and gives you the option to feed your pets.")))
                {
                    // Re-links each started dungeon to a party whose CurrentDungeon has the same
                    // type. If several parties match, the last index wins.
                    foreach (Dungeon startedDungeon in App.State.Ext.StartedDungeons)
                    {
                        for (int i = 0; i < App.State.Ext.DungeonParties.Count; i++)
                        {
                            if (App.State.Ext.DungeonParties[i].CurrentDungeon == startedDungeon.Type)
                            {
                                startedDungeon.PartyIndex = i;
                            }
                        }
                    }

                    CurrentDungeon = FinishedDungeonResult.VisitedDungeon;
                    CurrentDepth = CurrentDungeon.Depth;
                    // Each finished no-rebirth challenge lowers the minimum room duration by 9000.
                    // With 10 challenges it is 900000 - 90000 = 810000, and a TotalDuration of
                    // 3240000 then gives 4 rooms.
                    var minRoomDuration = 900000L;
                    if (App.State.Statistic.NoRebirthDungeonChallengesFinished > 0)
                    {
                        minRoomDuration = (900000 - (9000 * App.State.Statistic.NoRebirthDungeonChallengesFinished)).ToLong();
                    }
                    CurrentDungeon.DurationRooms = (CurrentDungeon.TotalDuration / minRoomDuration).ToInt();
                    // A remembered room count replaces the computed one. For infinity towers, a
                    // remembered tower count is checked afterwards and takes precedence.
                    if (LastRestartedDungeonRooms != 0)
                    {
                        CurrentDungeon.DurationRooms = LastRestartedDungeonRooms;
                    }
                    if (LastRestartedDungeonRoomsInfinity != 0 && CurrentDungeon.IsInfinityTower())
                    {
                        CurrentDungeon.DurationRooms = LastRestartedDungeonRoomsInfinity;
                    }

                    // The party comes from the dungeon's PartyIndex, set by the loop above. The
                    // result is cleared before the restart view opens.
                    CurrentPartyId = CurrentDungeon.PartyIndex;
                    CurrentParty = App.State.Ext.DungeonParties[CurrentDungeon.PartyIndex];
                    FinishedDungeonResult = new DungeonResult();
                    SetInfinityStartingFloors(CurrentDungeon);
                    CurrentView = ShownView.RestartDungeon;
                }
            }
        }
    }
}
