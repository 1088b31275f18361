/*
 * Draws the restart dialog for a pet dungeon and launches dungeon runs into the game state.
 * ShowRestartFeedDialog is an immediate-mode GUI routine run on each GUI pass: it lets the player
 * set run length (floors and starting floor for infinity towers, rooms otherwise) and a food, then
 * Feed or Don't feed calls StartCurrentDungeon. StartCurrentDungeon checks CurrentParty and
 * CurrentDungeon, records settings, computes the total duration and appends the dungeon to
 * state.Ext.StartedDungeons. StartDungeon does the same checks and launch for a given party from
 * its stored preferences, silently returning whether it started. Both tie party and dungeon
 * together and strip shadow clones from the party's pets.
 */
using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;
using Slider = UnityEngine.UI.Slider;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Each control returns the value to keep, so the fields written here (StartingFloor,
        /// DurationRooms, ToolbarFood, game settings) carry the dialog's state from one pass to the
        /// next, and y accumulates the vertical layout offset.
        /// </summary>
        void ShowRestartFeedDialog()
        {
            var x = 40;
            var y = 40;
            // The style object from the skin is changed in place, so its centered bold setting
            // would leak into later labels; the alignment and font style are set back to normal
            // left aligned below for that reason.
            var labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.alignment = TextAnchor.UpperCenter;
            labelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(x), Height(y), Width(600), Height(50)), "Restart " + Conv.SpaceBeforeUppercase(CurrentDungeon.Type.ToString()) + " " + CurrentDungeon.TargetDepth);
            y = y + 65;

            // CurrentDepth is refreshed from the dungeon on every pass; StartCurrentDungeon later
            // writes it back into both the dungeon and the party.
            CurrentDepth = CurrentDungeon.TargetDepth;

            labelStyle.fontStyle = FontStyle.Normal;
            labelStyle.alignment = TextAnchor.UpperLeft;

            if (CurrentDungeon.IsInfinityTower())
            {
                GUI.Label(new Rect(Width(x), Height(y), Width(110), Height(30)), new GUIContent("Starting Floor: ",
                    "The floor where your party starts. The maximum is the highest floor you have beaten until now (" + MaxStartingFloor + ")." + "The higher the floor, the more points you get  if you win."));
                GUI.Label(new Rect(Width(x + 215), Height(y), Width(160), Height(30)), new GUIContent("Duration: " + CurrentDungeon.DurationFloors + " floors ",
                    "Each room takes one hour. \nIf your team beats one floor it will automatically go up by one floor until the set number of floors is reached. If a team dies before reaching the set number of floors, you will receive no reward."));
                y = y + 35;
                var maxFloors = 24;
                // The float slider result is truncated to int, so the floor count moves in whole
                // steps between 1 and 24.
                App.State.GameSettings.DungeonDurationInfinity = (int)GUI.HorizontalSlider(new Rect(Width(x + 215), Height(y), Width(150), Height(30)), App.State.GameSettings.DungeonDurationInfinity, 1f, maxFloors);
                StartingFloor = (int)GUI.HorizontalSlider(new Rect(Width(x), Height(y), Width(140), Height(30)), StartingFloor, 0f, MaxStartingFloor);

                // On Android the numbers are shown as buttons that open a number input, instead of
                // editable text fields.
                if (App.CurrentPlatform == Platform.Android)
                {
                    GUIStyle textFieldStyle = Gui.ChosenSkin.textField;
                    if (GUI.Button(new Rect(Width(x + 385), Height(y - 5), Width(55), Height(25)), App.State.GameSettings.DungeonDurationInfinity + "", textFieldStyle))
                    {
                        // The callback runs after the input closes, outside this pass, so it
                        // clamps the typed value to 1..24 and writes it straight into the dungeon
                        // too.
                        ShowNumberInput("Number of rooms", App.State.GameSettings.DungeonDurationInfinity, maxFloors, value =>
                        {
                            App.State.GameSettings.DungeonDurationInfinity = value.ToInt();
                            App.State.GameSettings.DungeonDurationInfinity = Check.MinMax(App.State.GameSettings.DungeonDurationInfinity, 1, maxFloors);
                            CurrentDungeon.DurationFloors = App.State.GameSettings.DungeonDurationInfinity;
                        });
                    }
                    if (GUI.Button(new Rect(Width(x + 150), Height(y - 5), Width(55), Height(25)), StartingFloor + "", textFieldStyle))
                    {
                        ShowNumberInput("Starting floor", StartingFloor, MaxStartingFloor, value =>
                        {
                            // Typed starting floors are clamped to 0..MaxStartingFloor, then
                            // copied into the dungeon's Floor.
                            StartingFloor = value.ToInt();
                            StartingFloor = Check.MinMax(StartingFloor, 0, MaxStartingFloor);
                            CurrentDungeon.Floor = StartingFloor;
                        });
                    }
                }
                else
                {
                    string stringvalue = GUI.TextField(new Rect(Width(x + 385), Height(y - 5), Width(55), Height(25)), App.State.GameSettings.DungeonDurationInfinity.ToString());
                    // Any minus sign forces 0, which the clamp below lifts to 1; for example "-5"
                    // becomes 1.
                    if (stringvalue.Contains("-"))
                    {
                        App.State.GameSettings.DungeonDurationInfinity = 0;
                    }
                    else
                    {
                        // TryParse sets the value to 0 when parsing fails, so an empty or
                        // non-numeric field also ends up as 1 after the clamp.
                        int.TryParse(stringvalue, out App.State.GameSettings.DungeonDurationInfinity);
                    }
                    App.State.GameSettings.DungeonDurationInfinity = Check.MinMax(App.State.GameSettings.DungeonDurationInfinity, 1, maxFloors);
                    string stringvalue2 = GUI.TextField(new Rect(Width(x + 150), Height(y - 5), Width(55), Height(25)), StartingFloor.ToString());
                    // Same handling for the starting floor, but 0 is a valid floor here, so "-3"
                    // or "abc" give floor 0; "999" with a maximum of 30 gives 30.
                    if (stringvalue2.Contains("-"))
                    {
                        StartingFloor = 0;
                    }
                    else
                    {
                        int.TryParse(stringvalue2, out StartingFloor);
                    }

                    StartingFloor = Check.MinMax(StartingFloor, 0, MaxStartingFloor);
                }

                // Copies the chosen values into the dungeon on every pass so it already holds them
                // when a start button is pressed.
                CurrentDungeon.DurationFloors = App.State.GameSettings.DungeonDurationInfinity;
                CurrentDungeon.Floor = StartingFloor;
            }
            else
            {
                // The room cap is 48, raised to 60 once at least 20 no-rebirth dungeon challenges
                // are finished.
                int maxRooms = 48;

                if (App.State.Statistic.NoRebirthDungeonChallengesFinished >= 20)
                {
                    maxRooms = 60;
                }
                CurrentDungeon.DurationRooms = (int)GUI.HorizontalSlider(new Rect(Width(x), Height(y), Width(200), Height(30)), CurrentDungeon.DurationRooms, 1f, maxRooms);
                // Keeps the room count no higher than the cap after the slider.
                if (CurrentDungeon.DurationRooms > (int)maxRooms)
                {
                    CurrentDungeon.DurationRooms = (int)maxRooms;
                }

                if (App.CurrentPlatform == Platform.Android)
                {
                    GUIStyle textFieldStyle = Gui.ChosenSkin.textField;
                    if (GUI.Button(new Rect(Width(x + 220), Height(y - 5), Width(55), Height(25)), CurrentDungeon.DurationRooms + "", textFieldStyle))
                    {
                        // As with the tower inputs, the callback clamps the typed room count to
                        // 1..maxRooms when it arrives.
                        ShowNumberInput("Difficulty for depth " + CurrentDepth + " dungeons", CurrentDungeon.DurationRooms, maxRooms, value =>
                        {
                            CurrentDungeon.DurationRooms = value.ToInt();
                            CurrentDungeon.DurationRooms = Check.MinMax(CurrentDungeon.DurationRooms, 1, maxRooms);
                        });
                    }
                }
                else
                {
                    string stringvalue = GUI.TextField(new Rect(Width(x + 220), Height(y - 5), Width(55), Height(25)), CurrentDungeon.DurationRooms.ToString());
                    if (stringvalue.Contains("-"))
                    {
                        // A minus sign forces 0 and a failed parse yields 0; both clamp to 1 on
                        // the next line.
                        CurrentDungeon.DurationRooms = 0;
                    }
                    else
                    {
                        int.TryParse(stringvalue, out CurrentDungeon.DurationRooms);
                    }
                    CurrentDungeon.DurationRooms = Check.MinMax(CurrentDungeon.DurationRooms, 1, maxRooms);
                }
                // Sets the room count needed to reach the boss: 6 for depth 1, 16 for depth 2, 30
                // for depth 3, and for depth 4 60 minus the stored ChpD4BossRoom value; other
                // depths leave the count unchanged.
                if (GUI.Button(new Rect(Width(x + 350), Height(y - 5), Width(120), Height(30)), new GUIContent("Until Boss", "This will set the duration you need for the boss room.")))
                {
                    if (CurrentDungeon.TargetDepth == 1)
                    {
                        CurrentDungeon.DurationRooms = 6;
                    }
                    if (CurrentDungeon.TargetDepth == 2)
                    {
                        CurrentDungeon.DurationRooms = 16;
                    }
                    if (CurrentDungeon.TargetDepth == 3)
                    {
                        CurrentDungeon.DurationRooms = 30;
                    }
                    if (CurrentDungeon.TargetDepth == 4)
                    {
                        CurrentDungeon.DurationRooms = 60 - App.State.Ext.ChpD4BossRoom.ToInt();
                    }
                }

                // The Until Boss result is written after the clamp, so this keeps the count at
                // least 1, for example when the depth 4 formula gives 0 or less.
                if (CurrentDungeon.DurationRooms <= 0)
                {
                    CurrentDungeon.DurationRooms = 1;
                }
                y = y + 25;
                string rooms = " room";
                if (CurrentDungeon.DurationRooms > 1)
                {
                    rooms = " rooms";
                }
                // The shown time is rooms multiplied by the per-room time from
                // Dungeon.TimeForOneRoom; 6 rooms show six times that value.
                GUI.Label(new Rect(Width(x), Height(y), Width(300), Height(60)), new GUIContent("Duration: " + CurrentDungeon.DurationRooms + rooms + ", " + Conv.MsToGuiText(CurrentDungeon.DurationRooms * Dungeon.TimeForOneRoom(App.State), true), "More rooms mean more reward, but you might die if your pets are not strong enough. \nYou will only fight the boss in depth 1 if you do at least 6 rooms, for depth 2 at least 16 rooms and for depth 3 at least 30 rooms."));
            }
            y = y + 45;
            string txt = "Which food do you want to feed?";
            GUI.Label(new Rect(Width(x), Height(y), Width(550), Height(50)), txt);
            y = y + 45;
            // The selected index is cast directly to FoodType when feeding, so this order decides
            // which food each button means.
            string[] toolbarStrings = { "Free Food", "Puny Food", " Strong Food", "Mighty Food", "Chocolate" };

            // The four paid options get their current stock text appended on a second line; Free
            // Food has none.
            toolbarStrings[1] = "Puny Food\n(" + App.State.Ext.PunyFood.GuiText + ")";
            toolbarStrings[2] = "Strong Food\n(" + App.State.Ext.StrongFood.GuiText + ")";
            toolbarStrings[3] = "Mighty Food\n(" + App.State.Ext.MightyFood.GuiText + ")";
            toolbarStrings[4] = "Chocolate\n(" + App.State.Ext.Chocolate.GuiText + ")";
            ToolbarFood = GUI.Toolbar(new Rect(Width(x), Height(y), Width(600), Height(55)), ToolbarFood, toolbarStrings);

            y = y + 60;
            // Feed first runs Init on the state, then feeds the current party's pets with the
            // selected food, then launches the dungeon.
            if (GUI.Button(new Rect(Width(x + 100), Height(y + 5), Width(120), Height(30)), new GUIContent("Feed", "This will restart this campaign and feed all the pets to full with the selected food / sauce.")))
            {
                Init(App.State);
                FeedPets(CurrentParty.Pets, (FoodType)ToolbarFood);
                StartCurrentDungeon(App.State);
            }
            if (GUI.Button(new Rect(Width(x + 250), Height(y + 5), Width(120), Height(30)), new GUIContent("Don't feed", "This will restart this campaign without feeding your pets.")))
            {
                StartCurrentDungeon(App.State);
            }
            // Cancel drops the configured dungeon by replacing it with a fresh one, returns to the
            // normal view and clears IsInDungeon on the party's pets.
            if (GUI.Button(new Rect(Width(x + 400), Height(y + 5), Width(120), Height(30)), new GUIContent("Cancel", "Go back without doing anything.")))
            {
                CurrentDungeon = new Dungeon();
                CurrentView = ShownView.Normal;
                foreach (var hpPets in CurrentParty.Pets)
                {
                    hpPets.IsInDungeon = false;
                }
            }
        }

        /// <summary>
        /// Returns false without a message when the party is already in a dungeon, its favourite
        /// dungeon is already running, it has no pets, a pet is crafting, or a running dungeon
        /// already uses this party's index; true once the dungeon is added.
        /// </summary>
        bool StartDungeon(DungeonParty team, GameState state)
        {
            // Only whether any pet is crafting matters here; with several crafting pets the last
            // name wins.
            var crafting = "";
            foreach (Pet pet in team.Pets)
            {
                if (pet.IsCrafting)
                {
                    crafting = pet.Name;
                }
            }
            if (team.CurrentDungeon != 0)
            {
                return false;
            }
            if (state.Ext.StartedDungeons.FirstOrDefault(x => x.Type == team.FavDungeon) != null)
            {
                return false;
            }
            if (team.PetIds.Count == 0)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(crafting))
            {
                return false;
            }
            foreach (Dungeon ex in state.Ext.StartedDungeons)
            {
                // PartyId counts from 1 while a dungeon's PartyIndex counts from 0, hence the
                // minus one here and below.
                if (ex.PartyIndex == team.PartyId - 1)
                {
                    return false;
                }
            }

            CurrentView = ShownView.Normal;
            var random = UnityEngine.Random.Range(0, 1111);
            // Looks in the normal dungeon list first, then in the infinity towers; the object
            // found is configured and added to StartedDungeons as is.
            var dungeon = Dungeons.FirstOrDefault(x => x.Type == team.FavDungeon);
            if (dungeon == null)
            {
                dungeon = InfinityTowers.FirstOrDefault(x => x.Type == team.FavDungeon);
            }
            if (dungeon == null)
            {
                return false;
            }
            dungeon.RandomState = Conv.GetRandomState();
            // Normal dungeons last rooms times per-room time; towers overwrite this below.
            dungeon.TotalDuration = team.FavDungeonRooms * Dungeon.TimeForOneRoom(state);
            if (dungeon.IsInfinityTower())
            {
                // Towers take one hour (3,600,000 ms) per floor minus 1000 ms per unit of
                // HighestGodDayNoRebirthChallenge; for 600 that is 3,000,000 ms, so 10 floors take
                // 500 minutes. FavDungeonRooms serves as the floor count here.
                var msPerFloor = new CDouble(3600000);
                if (state.Statistic.HighestGodDayNoRebirthChallenge > (CDouble)0)
                {
                    msPerFloor -= state.Statistic.HighestGodDayNoRebirthChallenge * 1000;
                }
                dungeon.TotalDuration = team.FavDungeonRooms * msPerFloor;
                dungeon.Floor = team.InfStartingFloor;
            }
            dungeon.PartyIndex = team.PartyId - 1;
            dungeon.TargetDepth = team.TargetDepth;
            dungeon.DifficultyD1 = team.DifficultyD1;
            dungeon.DifficultyD2 = team.DifficultyD2;
            dungeon.DifficultyD3 = team.DifficultyD3;
            dungeon.DifficultyD4 = team.DifficultyD4;
            // Marking the party as busy makes the first check refuse any further start for it.
            team.CurrentDungeon = dungeon.Type;
            var random2 = UnityEngine.Random.Range(0, 10000);
            dungeon.RandomStateEvents = Conv.GetRandomState();
            state.Ext.StartedDungeons.Add(dungeon);

            // Every pet in the party loses all of its shadow clones when the run starts.
            foreach (var hpPets in team.Pets)
            {
                hpPets.RemoveCloneCount(hpPets.ShadowCloneCount);
            }
            return true;
        }

        /// <summary>
        /// Same checks as StartDungeon, but each refusal shows a toast; on success it also stores
        /// the dialog's settings and resets the dialog for the next dungeon.
        /// </summary>
        void StartCurrentDungeon(GameState state)
        {
            var crafting = "";
            foreach (Pet pet in CurrentParty.Pets)
            {
                if (pet.IsCrafting)
                {
                    crafting = pet.Name;
                }
            }
            if (CurrentParty.CurrentDungeon != 0)
            {
                GuiBase.ShowToast("This pet team is already in " + Conv.SpaceBeforeUppercase(CurrentParty.CurrentDungeon.ToString()) + ". It can't go into more than one dungeon at the same time.");
                return;
            }
            if (state.Ext.StartedDungeons.FirstOrDefault(x => x.Type == CurrentDungeon.Type) != null)
            {
                GuiBase.ShowToast("Another team is already in this dungeon. You can only send one team into this dungeon.");
                return;
            }
            if (CurrentParty.PetIds.Count == 0)
            {
                GuiBase.ShowToast("You need to have at least 1 pet in your team!");
                return;
            }
            if (!string.IsNullOrEmpty(crafting))
            {
                GuiBase.ShowToast(crafting + " is currently crafting and can't go to a dungeon!");
                return;
            }
            // Instead of refusing when the chosen party slot is in use, walks running dungeons in
            // ascending PartyIndex and moves CurrentPartyId past each match, wrapping to 0 after
            // the last party; the sort lets consecutive busy slots be skipped in one pass, e.g.
            // busy 0 and 1 take CurrentPartyId from 0 to 2.
            foreach (Dungeon ex in state.Ext.StartedDungeons.OrderBy(x => x.PartyIndex).ToList())
            {
                if (ex.PartyIndex == CurrentPartyId)
                {
                    CurrentPartyId++;
                    if (CurrentPartyId > state.Ext.DungeonParties.Count - 1)
                    {
                        CurrentPartyId = 0;
                    }
                    CurrentParty = state.Ext.DungeonParties[CurrentPartyId];
                }
            }

            // Saves the chosen starting floor per tower type in the statistics; other dungeon
            // types store nothing here.
            if (CurrentDungeon.IsInfinityTower())
            {
                switch (CurrentDungeon.Type)
                {
                    case DungeonTypes.ElementalTower:
                        state.Statistic.InfinityTower.StartingFloorElemental = StartingFloor;
                        break;
                    case DungeonTypes.NeutralTower:
                        state.Statistic.InfinityTower.StartingFloorNeutral = StartingFloor;
                        break;
                    case DungeonTypes.WaterTower:
                        state.Statistic.InfinityTower.StartingFloorWater = StartingFloor;
                        break;
                    case DungeonTypes.FireTower:
                        state.Statistic.InfinityTower.StartingFloorFire = StartingFloor;
                        break;
                    case DungeonTypes.WindTower:
                        state.Statistic.InfinityTower.StartingFloorWind = StartingFloor;
                        break;
                    case DungeonTypes.EarthTower:
                        state.Statistic.InfinityTower.StartingFloorEarth = StartingFloor;
                        break;
                }
            }
            else
            {
                // Normal dungeons are limited to 60 rooms, the highest cap the dialog offers.
                if (CurrentDungeon.DurationRooms > 60)
                {
                    CurrentDungeon.DurationRooms = 60;
                }
            }
            // The last room count is remembered separately for towers and normal dungeons.
            if (CurrentDungeon.IsInfinityTower())
            {
                LastRestartedDungeonRoomsInfinity = CurrentDungeon.DurationRooms;
            }
            else
            {
                LastRestartedDungeonRooms = CurrentDungeon.DurationRooms;
            }
            CurrentView = ShownView.Normal;
            var random = UnityEngine.Random.Range(0, 1111);
            CurrentDungeon.RandomState = Conv.GetRandomState();
            CurrentDungeon.TotalDuration = CurrentDungeon.DurationRooms * Dungeon.TimeForOneRoom(state);
            if (CurrentDungeon.IsInfinityTower())
            {
                // Same per-floor timing as StartDungeon, but the reduction is converted to int
                // before subtracting and the floor count comes from DurationFloors.
                var msPerFloor = 3600000;
                if (state.Statistic.HighestGodDayNoRebirthChallenge > (CDouble)0)
                {
                    msPerFloor -= (state.Statistic.HighestGodDayNoRebirthChallenge * 1000).ToInt();
                }
                CurrentDungeon.TotalDuration = CurrentDungeon.DurationFloors * msPerFloor;
            }
            // CurrentPartyId is already zero-based, so it is stored without adjustment.
            CurrentDungeon.PartyIndex = CurrentPartyId;
            CurrentDungeon.TargetDepth = CurrentDepth;
            // The depth is stored on the party as well as on the dungeon.
            CurrentParty.TargetDepth = CurrentDepth;
            CurrentParty.CurrentDungeon = CurrentDungeon.Type;
            var random2 = UnityEngine.Random.Range(0, 10000);
            CurrentDungeon.RandomStateEvents = Conv.GetRandomState();
            state.Ext.StartedDungeons.Add(CurrentDungeon);

            foreach (var hpPets in CurrentParty.Pets)
            {
                hpPets.RemoveCloneCount(hpPets.ShadowCloneCount);
            }
            // CurrentDungeon is replaced after the started instance is in StartedDungeons, so
            // further dialog edits go to the fresh object; then Init runs and the state checks its
            // dungeons.
            CurrentDungeon = new Dungeon();
            Init(state);
            state.CheckDungeonsForRebirthBacon();
        }
    }
}
