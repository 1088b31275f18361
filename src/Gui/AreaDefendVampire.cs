/*
 * Runs the vampire-defence minigame as an immediate-mode GUI screen with a per-frame simulation.
 * Start builds the pet and trap templates, a 6 × 5 grid of rooms and a boss room holding the
 * vampire, then spawns wave 1. Show draws the board, the room panel for buying and upgrading, or
 * the start screen. Update moves and fights enemies while no panel is open and the game is not
 * paused. Points from kills and generators pay for pets, traps and upgrades. The run ends in
 * EndGame once the vampire dies, which records the highscore and any event reward.
 */
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public partial class AreaDefendVampire : GuiBase
    {
        /// <summary>
        /// Show sets this each call to the skin's Label style, and Creature.Draw recolours it
        /// through Instance.
        /// </summary>
        GUIStyle LabelStyle;
        /// <summary>
        /// Static so that code in the nested Creature class can draw bars. Show loads them.
        /// </summary>
        public static Texture2D HealthBarEnemy = null;
        public static Texture2D HealthBar = null;
        public static Texture2D ActionBar = null;
        public static Texture2D ActionBarEnemy = null;
        public static bool FromAfkPage = false;
        /// <summary>
        /// While false, Update returns at once. Close clears it.
        /// </summary>
        public static bool IsShown = false;

        public static Texture2D ImageBox2 = null;
        public static Texture2D ImageBox = null;
        /// <summary>
        /// The screen instance whose LabelStyle Creature.Draw uses.
        /// </summary>
        public static AreaDefendVampire Instance = new AreaDefendVampire();

        public static string[] ToolbarStrings = new string[] { "1", "2", "3", "4" };

        Texture2D Background;
        Texture2D ImageShot;
        Texture2D ImageShoot;
        /// <summary>
        /// True from Start until EndGame. It chooses between the board and the start screen and
        /// gates Update.
        /// </summary>
        bool GameIsRunning;
        /// <summary>
        /// Milliseconds gathered toward the next one-second tick of traps and poison.
        /// </summary>
        long TriggerInverval = 0;

        Texture2D ButtonField;
        Texture2D ButtonFieldSelected;
        Texture2D ImagePanel;

        /// <summary>
        /// AllShots is only drawn. EnemyShots is drawn and also moved left in each Update.
        /// </summary>
        List<Creature> AllShots = new List<Creature>();
        List<Creature> EnemyShots = new List<Creature>();
        /// <summary>
        /// Enemies of the current wave. Dead ones stay in the list until the removal pass at the
        /// end of Update, and an empty list starts the next wave.
        /// </summary>
        List<Creature> Enemies = new List<Creature>();
        /// <summary>
        /// The 30 grid rooms in row order, followed by the boss room. The boss room must stay last,
        /// because GetRoom and the game-over check read Rooms[Count - 1].
        /// </summary>
        List<Room> Rooms = new List<Room>();
        /// <summary>
        /// Templates offered for purchase. Placing one stores a copy, so the templates stay at
        /// level 1.
        /// </summary>
        List<Creature> PossiblePets = new List<Creature>();
        List<Trap> PossibleTraps = new List<Trap>();

        public bool Pause = false;
        /// <summary>
        /// Points from generator traps only. The highscore and the event reward are based on it.
        /// </summary>
        public CDouble PointsGenerated = 0;
        /// <summary>
        /// The spendable balance, earned from kills and generators.
        /// </summary>
        public CDouble Points = 0;

        /// <summary>
        /// The room whose panel is open. While it is set, Update does nothing and enemies are not
        /// drawn.
        /// </summary>
        Room ClickedRoom;
        CDouble CurrentWave = 1;

        string[] RoomTypeSelection = new string[] { "Pets", "Traps / Boosts" };
        string[] SpeedSelectionValues = new string[] { "1", "2 ", "3" };
        /// <summary>
        /// Tab index in the room panel: 0 lists pets, 1 lists traps.
        /// </summary>
        int RoomSelection = 0;
        /// <summary>
        /// Toolbar index 0–2, which Update turns into SpeedMulti 1–3.
        /// </summary>
        int SpeedSelection = 0;

        bool Initialized = false;

        List<Creature> AvailablePets = new List<Creature>();
        Creature SelectedCreature;
        /// <summary>
        /// Content height of the list scroll view. The pet and trap lists share it, and it is
        /// computed from the row count drawn in the previous frame.
        /// </summary>
        int PetScrollHeight = 0;

        List<Trap> AvailableTraps = new List<Trap>();
        Trap SelectedTrap;
        public CDouble CandiesReceived = 0;
        /// <summary>
        /// The finger id that CheckFingerTouch follows, or -1 when none.
        /// </summary>
        int scrollFinger = -1;
        /// <summary>
        /// Scales elapsed time and the distance of each enemy step.
        /// </summary>
        public float SpeedMulti = 1;

        public static Vector2 PetsScrollPosition = Vector2.zero;
        /// <summary>
        /// Finds the room an enemy stands in. Anything left of x 200 is in the boss room, the last
        /// entry. Otherwise a room matches when the position is from 10 units before to 80 units
        /// after its corner on both axes. Rooms are 105 apart, so 15-unit gaps remain, and an enemy
        /// in a gap gets null. Example: marginLeft 330 lies past the range [230, 320) of the room
        /// at 240 and before [335, 425) of the room at 345, so the result is null.
        /// </summary>
        public Room GetRoom(Creature creature)
        {
            Room result = null;
            if (creature.marginLeft < 200)
            {
                result = Rooms[Rooms.Count - 1];
            }
            else
            {
                foreach (var room in Rooms)
                {
                    if (creature.marginLeft >= room.PosLeft - 10 && creature.marginLeft < room.PosLeft + 80 && creature.marginTop >= room.PosTop - 10 && creature.marginTop < room.PosTop + 80)
                    {
                        result = room;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True inside a 10 × 20 window just within the room's corner. Enemies step 1–3 units per
        /// frame, half that when shocked, so they spend a few frames in it, and Update may change
        /// their direction there.
        /// </summary>
        public bool IsInRoomCenter(Creature creature, Room room)
        {
            if (creature.marginLeft >= room.PosLeft + 10 && creature.marginLeft < room.PosLeft + 20 && creature.marginTop >= room.PosTop + 10 && creature.marginTop < room.PosTop + 30)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True in the right-hand part of a grid room, 50–80 units past its corner, which an enemy
        /// walking left reaches first. It is also true anywhere in the boss room, which has Column
        /// 0. Update lets a pet fight an enemy in this part or in the centre window.
        /// </summary>
        public bool IsBeforeCenter(Creature creature, Room room)
        {
            if (room.Column == 0)
            {
                return true;
            }

            if (creature.marginLeft >= room.PosLeft + 50 && creature.marginLeft < room.PosLeft + 80)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the rooms beside selectedRoom on the 6 × 5 grid from a fixed table of room
        /// numbers, in Rooms order. For room n these are n − 6 and n + 6, plus n − 1 and n + 1
        /// where they lie in the same row. Example: 14 gives 8, 13, 15 and 20. Rooms 7, 13 and 19
        /// also get the boss room; the boss room itself gets none. Pandora pets and Speed traps use
        /// it.
        /// </summary>
        public List<Room> GetSurroundingRooms(Room selectedRoom)
        {
            var result = new List<Room>();
            foreach (var room in Rooms)
            {
                if (room.RoomNumber == 1)
                {
                    if (selectedRoom.RoomNumber == 2 || selectedRoom.RoomNumber == 7)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 2)
                {
                    if (selectedRoom.RoomNumber == 1 || selectedRoom.RoomNumber == 3 || selectedRoom.RoomNumber == 8)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 3)
                {
                    if (selectedRoom.RoomNumber == 2 || selectedRoom.RoomNumber == 4 || selectedRoom.RoomNumber == 9)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 4)
                {
                    if (selectedRoom.RoomNumber == 3 || selectedRoom.RoomNumber == 5 || selectedRoom.RoomNumber == 10)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 5)
                {
                    if (selectedRoom.RoomNumber == 4 || selectedRoom.RoomNumber == 6 || selectedRoom.RoomNumber == 11)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 6)
                {
                    if (selectedRoom.RoomNumber == 5 || selectedRoom.RoomNumber == 12)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 7)
                {
                    if (selectedRoom.RoomNumber == 1 || selectedRoom.RoomNumber == 8 || selectedRoom.RoomNumber == 13)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 8)
                {
                    if (selectedRoom.RoomNumber == 2 || selectedRoom.RoomNumber == 7 || selectedRoom.RoomNumber == 9 || selectedRoom.RoomNumber == 14)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 9)
                {
                    if (selectedRoom.RoomNumber == 3 || selectedRoom.RoomNumber == 8 || selectedRoom.RoomNumber == 10 || selectedRoom.RoomNumber == 15)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 10)
                {
                    if (selectedRoom.RoomNumber == 4 || selectedRoom.RoomNumber == 9 || selectedRoom.RoomNumber == 11 || selectedRoom.RoomNumber == 16)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 11)
                {
                    if (selectedRoom.RoomNumber == 5 || selectedRoom.RoomNumber == 10 || selectedRoom.RoomNumber == 12 || selectedRoom.RoomNumber == 17)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 12)
                {
                    if (selectedRoom.RoomNumber == 6 || selectedRoom.RoomNumber == 11 || selectedRoom.RoomNumber == 18)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 13)
                {
                    if (selectedRoom.RoomNumber == 7 || selectedRoom.RoomNumber == 14 || selectedRoom.RoomNumber == 19)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 14)
                {
                    if (selectedRoom.RoomNumber == 8 || selectedRoom.RoomNumber == 13 || selectedRoom.RoomNumber == 15 || selectedRoom.RoomNumber == 20)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 15)
                {
                    if (selectedRoom.RoomNumber == 9 || selectedRoom.RoomNumber == 14 || selectedRoom.RoomNumber == 16 || selectedRoom.RoomNumber == 21)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 16)
                {
                    if (selectedRoom.RoomNumber == 10 || selectedRoom.RoomNumber == 15 || selectedRoom.RoomNumber == 17 || selectedRoom.RoomNumber == 22)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 17)
                {
                    if (selectedRoom.RoomNumber == 11 || selectedRoom.RoomNumber == 16 || selectedRoom.RoomNumber == 18 || selectedRoom.RoomNumber == 23)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 18)
                {
                    if (selectedRoom.RoomNumber == 12 || selectedRoom.RoomNumber == 17 || selectedRoom.RoomNumber == 24)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 19)
                {
                    if (selectedRoom.RoomNumber == 13 || selectedRoom.RoomNumber == 20 || selectedRoom.RoomNumber == 25)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 20)
                {
                    if (selectedRoom.RoomNumber == 14 || selectedRoom.RoomNumber == 19 || selectedRoom.RoomNumber == 21 || selectedRoom.RoomNumber == 26)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 21)
                {
                    if (selectedRoom.RoomNumber == 15 || selectedRoom.RoomNumber == 20 || selectedRoom.RoomNumber == 22 || selectedRoom.RoomNumber == 27)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 22)
                {
                    if (selectedRoom.RoomNumber == 16 || selectedRoom.RoomNumber == 21 || selectedRoom.RoomNumber == 23 || selectedRoom.RoomNumber == 28)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 23)
                {
                    if (selectedRoom.RoomNumber == 17 || selectedRoom.RoomNumber == 22 || selectedRoom.RoomNumber == 24 || selectedRoom.RoomNumber == 29)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 24)
                {
                    if (selectedRoom.RoomNumber == 18 || selectedRoom.RoomNumber == 23 || selectedRoom.RoomNumber == 30)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 25)
                {
                    if (selectedRoom.RoomNumber == 19 || selectedRoom.RoomNumber == 26)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 26)
                {
                    if (selectedRoom.RoomNumber == 20 || selectedRoom.RoomNumber == 25 || selectedRoom.RoomNumber == 27)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 27)
                {
                    if (selectedRoom.RoomNumber == 21 || selectedRoom.RoomNumber == 26 || selectedRoom.RoomNumber == 28)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 28)
                {
                    if (selectedRoom.RoomNumber == 22 || selectedRoom.RoomNumber == 27 || selectedRoom.RoomNumber == 29)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 29)
                {
                    if (selectedRoom.RoomNumber == 23 || selectedRoom.RoomNumber == 28 || selectedRoom.RoomNumber == 30)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 30)
                {
                    if (selectedRoom.RoomNumber == 24 || selectedRoom.RoomNumber == 29)
                    {
                        result.Add(room);
                    }
                }
                if (room.RoomNumber == 0)
                {
                    if (selectedRoom.RoomNumber == 7 || selectedRoom.RoomNumber == 13 || selectedRoom.RoomNumber == 19)
                    {
                        result.Add(room);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Draws the screen and handles its clicks with immediate-mode GUI calls. First comes the
        /// HUD with points, wave and speed toolbar. Then exactly one of the room panel (when a room
        /// is clicked), the start screen (when no game runs) or the board. After that come enemies
        /// and shots when no panel is open, then the pause button, toast and tooltip. The clicks
        /// change ClickedRoom, the selections, Points and Pause, which Update reads.
        /// </summary>
        public void Show()
        {
            // Loads the textures from Resources. The static bars must be loaded before any
            // Creature draws a progress bar.
            if (!Initialized)
            {
                ImageBox2 = (Texture2D)Resources.Load("Gui/redbox2", typeof(Texture2D));
                ImageBox = (Texture2D)Resources.Load("Gui/redbox", typeof(Texture2D));

                ImageShoot = (Texture2D)Resources.Load("Gui/ball", typeof(Texture2D));
                ImageShot = (Texture2D)Resources.Load("Gui/anim/waterbubble", typeof(Texture2D));
                Background = (Texture2D)Resources.Load("Gui/bgdefend", typeof(Texture2D));

                ButtonField = (Texture2D)Resources.Load("Gui/empty", typeof(Texture2D));
                ButtonFieldSelected = (Texture2D)Resources.Load("Gui/card_select", typeof(Texture2D));

                ImagePanel = (Texture2D)Resources.Load("Gui/defend_panel", typeof(Texture2D));

                HealthBar = (Texture2D)Resources.Load("Gui/progress_fg_yellow", typeof(Texture2D));
                HealthBarEnemy = (Texture2D)Resources.Load("Gui/progress_fg_red2", typeof(Texture2D));

                ActionBar = (Texture2D)Resources.Load("Gui/actionbar", typeof(Texture2D));
                ActionBarEnemy = (Texture2D)Resources.Load("Gui/actionbar2", typeof(Texture2D));
            }

            // Room buttons show the empty-field texture normally and the selection frame on hover.
            var myButtonStyle = new GUIStyle();
            myButtonStyle.normal.background = ButtonField;
            myButtonStyle.onNormal.background = ButtonFieldSelected;
            myButtonStyle.hover.background = ButtonFieldSelected;

            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Background);

            GUI.Box(new Rect(Width(10), Height(10), Width(150), Height(130)), "");
            
            GUI.Label(new Rect(Width(15), Height(12), Width(140), Height(25)),
                new GUIContent($"Points: {Points.ToGuiText(true)} / {PointsGenerated.GuiText}", "Points / Points generated from traps. Your highscore depends on points generated."));
            GUI.Label(new Rect(Width(15), Height(38), Width(140), Height(25)),
                "Wave: " + CurrentWave.GuiText);
            GUI.Label(new Rect(Width(15), Height(64), Width(140), Height(25)), $"Speed Multi: {(int)SpeedMulti}");
            // Update reads the new toolbar index on its next call.
            SpeedSelection = GUI.Toolbar(new Rect(Width(15), Height(100), Width(135), Height(30)), SpeedSelection,
                SpeedSelectionValues);

            LabelStyle = GUI.skin.GetStyle("Label");
            LabelStyle.fontSize = FontSize(24);
            LabelStyle.fontStyle = FontStyle.Bold;
            LabelStyle.fontSize = FontSize(16);
            LabelStyle.fontStyle = FontStyle.Normal;

            if (ClickedRoom != null)
            {
                GUI.Box(new Rect(Width(250), Height(100), Width(400), Height(470)), "");
                // Cancel can clear ClickedRoom partway through the frame, so every branch below
                // checks it again.
                if (GUI.Button(new Rect(Width(550), Height(110), Width(90), Height(30)), "Cancel"))
                {
                    ClickedRoom = null;
                }
                // A room with a trap shows the trap upgrade panel first, then a room with a pet
                // shows the pet panel, and an empty room offers the pet and trap lists.
                if (ClickedRoom != null && ClickedRoom.Trap != null)
                {
                    ShowUpgradeTrap(260, 120);
                }
                else if (ClickedRoom != null && ClickedRoom.Creature != null)
                {
                    ShowUpgradePet(260, 120);
                }
                else if (ClickedRoom != null)
                {
                    GUI.Label(new Rect(Width(260), Height(110), Width(380), Height(30)),
                        "Add pet or trap to room " + ClickedRoom.RoomNumber.ToString());
                    RoomSelection = GUI.Toolbar(new Rect(Width(260), Height(145), Width(300), Height(30)), RoomSelection,
                        RoomTypeSelection);
                    var marginTop = 180;
                    var marginLeft = 260;
                    if (RoomSelection == 0)
                    {
                        SelectPet(marginLeft, marginTop);
                    }
                    else
                    {
                        SelectTrap(marginLeft, marginTop);
                    }
                }
            }
            else if (!GameIsRunning)
            {
                // The box grows by 40 to fit the reward lines from the last run.
                var height = 360;
                if (CandiesReceived > 0)
                {
                    height = 400;
                }
                GUI.Box(new Rect(Width(280), Height(100), Width(420), Height(height + 20)), "");
                GUI.Label(new Rect(Width(290), Height(110), Width(400), Height(300)),
                    "Click on a field, add a trap, pet, or upgrade it.\nThe enemies will invade from the right and go to the left. If the leader on the left side dies you will lose.\nYou get points for each enemy you defeat, which you can spend to upgrade your traps and pets. \nTry to last as long as possible.\nFor a good start, on wave 1, click on 3 emtpy spaces on the right, then on the trap tab and add a generator from the bottom left.\nOn wave 2 add a slime healer to the left to heal your vampire and upgrade slime to lv 2, then build more generators or upgrade them.\nFrom wave 3 onwards try out your own strategies.");

                var marginTop = 410;

                // CandiesReceived keeps the value from the last EndGame until Start sets it to
                // zero.
                if (CandiesReceived > 0)
                {
                    GUI.Label(new Rect(Width(360), Height(marginTop - 10), Width(240), Height(30)), "You received: " + CandiesReceived.GuiText);
                    // EndGame has already added this run's reward to the stored total.
                    GUI.Label(new Rect(Width(360), Height(marginTop + 15), Width(300), Height(30)), "Total from event: " + App.State.Statistic.CurrencyFromMinigame.GuiText + " / 2000");
                    GUI.Label(new Rect(Width(520), Height(marginTop - 10), Width(240), Height(30)), EventUi.Instance.CurrencyImage);
                    marginTop += 35;
                }

                GUI.Label(new Rect(Width(360), Height(marginTop + 20), Width(240), Height(30)), "Highscore: " + App.State.Statistic.DefendVampireScore.ToGuiText(true));
                if (GUI.Button(new Rect(Width(510), Height(marginTop + 20), Width(130), Height(30)), "Start Game"))
                {
                    Start();
                }
            }
            else
            {
                foreach (var room in Rooms)
                {
                    if (room.IsBossRoom)
                    {
                        // The boss room is a 200 × 310 panel. Clicking it opens the panel without
                        // rebuilding the purchase lists, since it holds the vampire for as long as
                        // the game runs and so always shows the pet upgrade panel.
                        GUI.DrawTexture(new Rect(Width(room.PosLeft), Height(room.PosTop), Width(200), Height(310)), ImagePanel);
                        if (GUI.Button(new Rect(Width(room.PosLeft), Height(room.PosTop), Width(200), Height(310)), "", myButtonStyle))
                        {
                            ClickedRoom = room;
                        }
                        if (room.Creature != null)
                        {
                            room.Creature.Draw(room.PosLeft, room.PosTop + 50, 200, 200);
                            GUI.Label(new Rect(Width(room.PosLeft + 10), Height(room.PosTop + 270), Width(100), Height(30)), "Lv: " + room.Creature.Level.GuiText);
                        }
                    }
                    else
                    {
                        GUI.DrawTexture(new Rect(Width(room.PosLeft), Height(room.PosTop), Width(100), Height(100)), ImagePanel);
                        // Opening a grid room rebuilds the purchase lists, leaving out pet types
                        // and trap counts already on the board, and clears any earlier selection.
                        if (GUI.Button(new Rect(Width(room.PosLeft), Height(room.PosTop), Width(100), Height(100)), "", myButtonStyle))
                        {
                            SetAvailableTraps();
                            SetAvailablePets();
                            ClickedRoom = room;

                            SelectedCreature = null;
                            SelectedTrap = null;
                        }
                        if (room.Creature != null)
                        {
                            room.Creature.Draw(room.PosLeft + 10, room.PosTop + 10, 80, 80);
                            GUI.Label(new Rect(Width(room.PosLeft + 5), Height(room.PosTop + 75), Width(100), Height(30)), "Lv: " + room.Creature.Level.GuiText);
                        }
                        else if (room.Trap != null)
                        {
                            // The trap picture is drawn over the whole room panel.
                            GUI.DrawTexture(new Rect(Width(room.PosLeft), Height(room.PosTop), Width(100), Height(100)), room.Trap.Image);
                            GUI.Label(new Rect(Width(room.PosLeft + 5), Height(room.PosTop + 75), Width(100), Height(30)), "Lv: " + room.Trap.Level.GuiText);
                        }
                    }
                }
            }

            // Enemies and shots are hidden while a panel is open; the simulation is paused then
            // too.
            if (ClickedRoom == null)
            {
                foreach (var enemy in Enemies)
                {
                    enemy.Draw();
                }
                foreach (Creature shot in AllShots)
                {
                    shot.Draw();
                }
                foreach (var enemy in Enemies)
                {
                    enemy.Draw();
                }

                foreach (Creature shot in EnemyShots)
                {
                    shot.Draw();
                }
            }

            var pauseButton = "Pause";
            if (Pause)
            {
                pauseButton = "Continue";
            }
            // Pause only stops Update; drawing and the panels keep working.
            if (GUI.Button(new Rect(Width(20), Height(550), Width(130), Height(30)), pauseButton))
            {
                Pause = !Pause;
            }

            showToast();
            ShowToolTip("");

        }

        /// <summary>
        /// Offers each template whose pet type is not yet on the board, so each pet type can be
        /// placed once. Removing a pet makes its type available again the next time a room is
        /// opened.
        /// </summary>
        private void SetAvailablePets()
        {
            AvailablePets = new List<Creature>();
            var selectedTypes = new List<PetType>();
            foreach (var r in Rooms)
            {
                if (r.Creature != null)
                {
                    selectedTypes.Add(r.Creature.Pet.TypeEnum);
                }
            }
            foreach (var p in PossiblePets)
            {
                if (selectedTypes.Contains(p.Pet.TypeEnum))
                {
                    continue;
                }

                AvailablePets.Add(p);
            }
        }

        /// <summary>
        /// Counts placed traps by type and hides any type with five or more, so this list sells at
        /// most five of a type. The starting generator in room 6 counts toward the generators.
        /// </summary>
        private void SetAvailableTraps()
        {
            AvailableTraps = new List<Trap>();
            var selectedTraps = new Dictionary<TrapType, int>();
            foreach (var r in Rooms)
            {
                if (r.Trap != null)
                {
                    // TryGetValue leaves trapCount at 0 for a type not yet counted, which takes
                    // the Add branch.
                    selectedTraps.TryGetValue(r.Trap.Type, out var trapCount);
                    if (trapCount > 0)
                    {
                        selectedTraps[r.Trap.Type] = trapCount + 1;
                    }
                    else
                    {
                        selectedTraps.Add(r.Trap.Type, 1);
                    }
                }
            }

            foreach (var p in PossibleTraps)
            {
                selectedTraps.TryGetValue(p.Type, out var trapCount);
                if (trapCount >= 5)
                {
                    continue;
                }

                AvailableTraps.Add(p);
            }
        }

        /// <summary>
        /// Shows the room's pet with its current values. While the pet is below MaxLevel, it also
        /// shows an upgrade button and a preview of the next level built on a copy. Upgrading
        /// charges LevelUpCost, adds one level, heals by BaseMaxHp (the amount the new level adds
        /// to MaxHp) and closes the panel.
        /// </summary>
        private void ShowUpgradePet(int marginLeft, int marginTop)
        {
            SelectedCreature = ClickedRoom.Creature;
            marginTop -= 20;

            GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 10), Width(100), Height(60)), new GUIContent(SelectedCreature.Pet.Name + " level " + SelectedCreature.Level.GuiText));
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 50), Width(100), Height(100)), new GUIContent(SelectedCreature.Image, ""));

            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 10), Width(120), Height(60)), new GUIContent("HP: "));
            GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 10), Width(120), Height(60)), new GUIContent(SelectedCreature.CurrentHP.GuiText + " / " + SelectedCreature.MaxHp.GuiText));

            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 40), Width(120), Height(60)), new GUIContent("Attack: "));
            GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 40), Width(120), Height(60)), new GUIContent(SelectedCreature.AttackPower.ToGuiText()));

            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 70), Width(120), Height(60)), new GUIContent("Delay: "));
            GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 70), Width(120), Height(60)), new GUIContent(SelectedCreature.AttackInverval.GuiText));

            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 100), Width(120), Height(60)), new GUIContent("Special: "));
            GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 100), Width(195), Height(120)), new GUIContent(SelectedCreature.Description));

            if (SelectedCreature.Level < SelectedCreature.MaxLevel)
            {

                if (GUI.Button(new Rect(Width(marginLeft + 80), Height(marginTop + 200), Width(200), Height(30)), new GUIContent("Upgrade (costs " + SelectedCreature.LevelUpCost.GuiText + " points)", "")))
                {
                    if (Points < SelectedCreature.LevelUpCost)
                    {
                        ShowToast("You don't have enough points!");
                    }
                    else
                    {
                        Points -= SelectedCreature.LevelUpCost;
                        SelectedCreature.Level++;
                        // Example: a Succubus at 120 of 120 HP reaches level 2 with MaxHp 240 and
                        // heals 120 back to full. A damaged pet keeps the HP it was missing.
                        SelectedCreature.Heal(SelectedCreature.BaseMaxHp);
                        ClickedRoom = null;
                    }
                }

                marginTop += 230;

                // The preview repeats the upgrade on a copy: CurrentHP gains BaseMaxHp and Level
                // goes up by one, so Description and the derived values show the next level.
                var preview = new Creature(SelectedCreature);
                preview.CurrentHP += preview.BaseMaxHp;
                preview.Level++;

                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 10), Width(100), Height(60)), new GUIContent(preview.Pet.Name + " level " + preview.Level.GuiText));
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 50), Width(100), Height(100)), new GUIContent(preview.Image, ""));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 10), Width(120), Height(60)), new GUIContent("HP: "));
                GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 10), Width(120), Height(60)), new GUIContent(preview.CurrentHP.GuiText + " / " + preview.MaxHp.GuiText));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 40), Width(120), Height(60)), new GUIContent("Attack: "));
                GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 40), Width(120), Height(60)), new GUIContent(preview.AttackPower.ToGuiText()));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 70), Width(120), Height(60)), new GUIContent("Delay: "));
                GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 70), Width(120), Height(60)), new GUIContent(preview.AttackInverval.GuiText));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 100), Width(120), Height(60)), new GUIContent("Special: "));
                GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 100), Width(195), Height(120)), new GUIContent(preview.Description));
            }

            if (ClickedRoom != null && ClickedRoom.Creature != null)
            {
                // Column > 0 stops the boss room's vampire from being removed. Removal also clears
                // any trap and gives nothing back.
                if (ClickedRoom.Column > 0 && GUI.Button(new Rect(Width(marginLeft), Height(490), Width(130), Height(30)), new GUIContent("Remove", "Removes this pet, the cost won't be refunded.")))
                {
                    ClickedRoom.Creature = null;
                    ClickedRoom.Trap = null;
                    ClickedRoom = null;
                    SelectedCreature = null;
                }
            }
        }

        /// <summary>
        /// Lists the available pets five to a row in a scroll view. Clicking one selects it and
        /// shows its level-1 values. Set charges BaseCost, puts a copy into the clicked room and
        /// closes the panel.
        /// </summary>
        private void SelectPet(int marginLeft, int marginTop)
        {
            PetsScrollPosition = TouchScrollView(new Rect(Width(marginLeft), Height(marginTop), Width(560),
                    Height(240)),
                PetsScrollPosition, new Rect(0, Height(marginTop), Width(520), Height(PetScrollHeight)
                ));

            // Each row sits 70 units lower. Button x positions are relative to the scroll view,
            // which already starts at marginLeft.
            for (var i = 0; i < AvailablePets.Count; i += 5)
            {
                for (var j = 0; j < 5; j++)
                {
                    var index = i + j;
                    if (index >= AvailablePets.Count)
                    {
                        break;
                    }

                    var p = AvailablePets[index];
                    if (GUI.Button(new Rect(Width(j * 75), Height(marginTop), Width(65), Height(65)), new GUIContent("", "")))
                    {
                        SelectedCreature = p;
                    }

                    GUI.Label(new Rect(Width(7 + j * 75), Height(marginTop + 2), Width(60), Height(60)),
                        new GUIContent(p.Image, ""));
                }

                marginTop += 70;
            }

            // Example: 10 pets make 2 rows, moving marginTop from 180 to 320, so the content
            // height becomes 100 for the next frame.
            PetScrollHeight = marginTop - 220;

            // Closes the view that TouchScrollView began. The detail block below starts after the
            // rows, at the advanced marginTop.
            GUI.EndScrollView();

            if (SelectedCreature != null)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 10), Width(100), Height(60)), new GUIContent(SelectedCreature.Pet.Name));
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 50), Width(100), Height(100)), new GUIContent(SelectedCreature.Image, ""));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 10), Width(120), Height(60)), new GUIContent("Cost: "));
                GUI.Label(new Rect(Width(marginLeft + 250), Height(marginTop + 10), Width(120), Height(60)), new GUIContent(SelectedCreature.BaseCost.GuiText));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 40), Width(120), Height(60)), new GUIContent("HP: "));
                GUI.Label(new Rect(Width(marginLeft + 250), Height(marginTop + 40), Width(120), Height(60)), new GUIContent(SelectedCreature.MaxHp.GuiText));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 70), Width(120), Height(60)), new GUIContent("Attack: "));
                GUI.Label(new Rect(Width(marginLeft + 250), Height(marginTop + 70), Width(120), Height(60)), new GUIContent(SelectedCreature.AttackPower.ToGuiText()));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 100), Width(120), Height(60)), new GUIContent("Delay: "));
                GUI.Label(new Rect(Width(marginLeft + 250), Height(marginTop + 100), Width(120), Height(60)), new GUIContent(SelectedCreature.AttackInverval.GuiText));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 130), Width(120), Height(60)), new GUIContent("Special: "));
                GUI.Label(new Rect(Width(marginLeft + 190), Height(marginTop + 130), Width(195), Height(120)), new GUIContent(SelectedCreature.Description));

                if (GUI.Button(new Rect(Width(marginLeft + 320), Height((marginTop + 70)), Width(60), Height(30)), new GUIContent("Set", "Set this pet to this room.")))
                {
                    if (Points < SelectedCreature.BaseCost)
                    {
                        ShowToast("You don't have enough points!");
                        return;
                    }
                    Points -= SelectedCreature.BaseCost;
                    // Storing a copy keeps the template at level 1 for later purchases. Init
                    // filled the template's CurrentHP in Start, so the copy starts at full health.
                    ClickedRoom.Creature = new Creature(SelectedCreature);
                    ClickedRoom = null;
                    SelectedCreature = null;
                }
            }
        }

        /// <summary>
        /// Works like the pet panel, but for traps. It shows the current power and description, and
        /// while below MaxLevel an upgrade for LevelUpCost plus a preview on a copy one level
        /// higher. Generators cannot be removed; other traps can, with nothing given back.
        /// </summary>
        private void ShowUpgradeTrap(int marginLeft, int marginTop)
        {
            SelectedTrap = ClickedRoom.Trap;

            GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 10), Width(100), Height(60)), new GUIContent(SelectedTrap.Name + " level " + SelectedTrap.Level.GuiText));
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 50), Width(100), Height(100)), new GUIContent(SelectedTrap.Image, ""));

            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 10), Width(120), Height(60)), new GUIContent("Power: "));
            GUI.Label(new Rect(Width(marginLeft + 220), Height(marginTop + 10), Width(120), Height(60)), new GUIContent(SelectedTrap.AttackPower.ToGuiText()));

            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 40), Width(120), Height(60)), new GUIContent("Special: "));
            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 70), Width(250), Height(120)), new GUIContent(SelectedTrap.Description));

            if (SelectedTrap.Level < SelectedTrap.MaxLevel)
            {
                if (GUI.Button(new Rect(Width(marginLeft + 80), Height(marginTop + 165), Width(200), Height(30)), new GUIContent("Upgrade (costs " + SelectedTrap.LevelUpCost.GuiText + " points)", "")))
                {
                    if (Points < SelectedTrap.LevelUpCost)
                    {
                        ShowToast("You don't have enough points!");
                    }
                    else
                    {
                        Points -= SelectedTrap.LevelUpCost;
                        SelectedTrap.Level++;
                        ClickedRoom = null;
                    }
                }

                marginTop += 200;

                var preview = new Trap(SelectedTrap);
                preview.Level++;

                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 10), Width(100), Height(60)), new GUIContent(SelectedTrap.Name + " level " + preview.Level.GuiText));
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 50), Width(100), Height(100)), new GUIContent(SelectedTrap.Image, ""));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 10), Width(120), Height(60)), new GUIContent("Power: "));
                GUI.Label(new Rect(Width(marginLeft + 220), Height(marginTop + 10), Width(120), Height(60)), new GUIContent(preview.AttackPower.ToGuiText()));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 40), Width(120), Height(60)), new GUIContent("Special: "));
                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 70), Width(250), Height(120)), new GUIContent(preview.Description));
            }


            if (ClickedRoom != null && ClickedRoom.Trap != null)
            {
                if (ClickedRoom.Trap.Type != TrapType.Generator && GUI.Button(new Rect(Width(marginLeft), Height(490), Width(130), Height(30)), new GUIContent("Remove", "Removes this trap, the cost won't be refunded.")))
                {
                    ClickedRoom.Trap = null;
                    ClickedRoom = null;
                    SelectedTrap = null;
                }
            }
        }

        /// <summary>
        /// The trap counterpart of SelectPet, sharing its scroll position and content height. Set
        /// charges BaseCost and places a copy, whose TriggersThisWave starts at 0.
        /// </summary>
        private void SelectTrap(int marginLeft, int marginTop)
        {
            PetsScrollPosition = TouchScrollView(new Rect(Width(marginLeft), Height(marginTop), Width(560),
                    Height(240)),
                PetsScrollPosition, new Rect(0, Height(marginTop), Width(520), Height(PetScrollHeight)
                ));

            for (var i = 0; i < AvailableTraps.Count; i += 5)
            {
                for (var j = 0; j < 5; j++)
                {
                    var index = i + j;
                    if (index >= AvailableTraps.Count)
                    {
                        break;
                    }

                    var p = AvailableTraps[index];
                    if (GUI.Button(new Rect(Width(j * 75), Height(marginTop), Width(65), Height(65)), new GUIContent("", "")))
                    {
                        SelectedTrap = p;
                    }

                    GUI.Label(new Rect(Width(7 + j * 75), Height(marginTop + 2), Width(60), Height(60)),
                        new GUIContent(p.Image, ""));
                }

                marginTop += 70;
            }

            PetScrollHeight = marginTop - 220;

            GUI.EndScrollView();

            if (SelectedTrap != null)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 10), Width(100), Height(60)), new GUIContent(SelectedTrap.Name));
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 50), Width(100), Height(100)), new GUIContent(SelectedTrap.Image, ""));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 10), Width(120), Height(60)), new GUIContent("Cost: "));
                GUI.Label(new Rect(Width(marginLeft + 250), Height(marginTop + 10), Width(120), Height(60)), new GUIContent(SelectedTrap.BaseCost.GuiText));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 40), Width(120), Height(60)), new GUIContent("Power: "));
                GUI.Label(new Rect(Width(marginLeft + 250), Height(marginTop + 40), Width(120), Height(60)), new GUIContent(SelectedTrap.AttackPower.ToGuiText()));

                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 70), Width(120), Height(60)), new GUIContent("Special: "));
                GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop + 100), Width(250), Height(120)), new GUIContent(SelectedTrap.Description));

                if (GUI.Button(new Rect(Width(marginLeft + 320), Height(marginTop + 70), Width(60), Height(30)), new GUIContent("Set", "Set this pet to this room.")))
                {
                    if (Points < SelectedTrap.BaseCost)
                    {
                        ShowToast("You don't have enough points!");
                        return;
                    }
                    Points -= SelectedTrap.BaseCost;
                    ClickedRoom.Trap = new Trap(SelectedTrap);
                    ClickedRoom = null;
                    SelectedTrap = null;
                }
            }
        }

        /// <summary>
        /// Resets the run, builds the purchase templates, the board and the vampire, and spawns
        /// wave 1. Update does nothing until this has run, because this is where GameIsRunning is
        /// set.
        /// </summary>
        public void Start()
        {
            CurrentWave = 1;
            CandiesReceived = 0;
            AllShots = new List<Creature>();
            Enemies = new List<Creature>();
            EnemyShots = new List<Creature>();
            Points = 0;
            PointsGenerated = 0;
            GameIsRunning = true;
            ClickedRoom = null;
            TriggerInverval = 0;
            PossiblePets = new List<Creature>();
            // Each pet's picture and type come from the matching entry of App.State.Ext.AllPets,
            // and Update dispatches on that type.
            PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Bat),
                BaseAttack = 1,
                BaseMaxHp = 35,
                BaseCost = 6,
                BaseInverval = 1000,
                Special = CreatureSpecial.Confuse
            });
            PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Ghost),
                BaseAttack = 0,
                BaseMaxHp = 1000,
                BaseCost = 7,
                BaseInverval = 1000,
                Special = CreatureSpecial.Scare

            });
            PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Nightmare),
                BaseAttack = 1.5,
                BaseMaxHp = 88,
                BaseCost = 12,
                BaseInverval = 900,
                Special = CreatureSpecial.Poison
            });
            PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Succubus),
                BaseAttack = 3,
                BaseMaxHp = 120,
                BaseCost = 15,
                BaseInverval = 1000,
                Special = CreatureSpecial.Drain
            });
            PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Witch),
                BaseAttack = 3,
                BaseMaxHp = 50,
                BaseCost = 11,
                BaseInverval = 1100,
                Special = CreatureSpecial.Ranged

            });
            PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Pumpkin),
                BaseAttack = 2,
                BaseMaxHp = 66,
                BaseCost = 8,
                BaseInverval = 1200,
                Special = CreatureSpecial.Burn

            }); PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Slime),
                BaseAttack = 0,
                BaseMaxHp = 150,
                BaseCost = 15,
                BaseInverval = 1000,
                Special = CreatureSpecial.Heal

            });PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Mimic),
                BaseAttack = 3,
                BaseMaxHp = 100,
                BaseCost = 10,
                BaseInverval = 1000
            });
            PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Pandora),
                BaseAttack = 0,
                BaseMaxHp = 50,
                BaseCost = 20,
                BaseInverval = 1000,
                Special = CreatureSpecial.BuffAttack

            });
            // Like the Mimic above, the Spoon sets no Special and fights with plain hits. Its 333
            // ms delay is the shortest of any pet here.
            PossiblePets.Add(new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Spoon),
                BaseAttack = 1,
                BaseMaxHp = 75,
                BaseCost = 9,
                BaseInverval = 333
            });

            // Init sets each template's HP to its MaxHp. Without it, copies would start at the
            // default CurrentHP of 1.
            foreach (var p in PossiblePets)
            {
                p.Init();
            }

            PossibleTraps = new List<Trap>();
            PossibleTraps.Add(new Trap
            {
                Type = TrapType.Slow,
                BaseAttack = 5,
                BaseCost = 10
            });
            PossibleTraps.Add(new Trap
            {
                Type = TrapType.Stun,
                BaseAttack = 1,
                BaseCost = 12
            });
            PossibleTraps.Add(new Trap
            {
                Type = TrapType.Lightning,
                BaseAttack = 5,
                BaseCost = 8
            });
            PossibleTraps.Add(new Trap
            {
                Type = TrapType.Arrow,
                BaseAttack = 10,
                BaseCost = 10
            });
            PossibleTraps.Add(new Trap
            {
                Type = TrapType.Poison,
                BaseAttack = 1.5,
                BaseCost = 12
            });
            PossibleTraps.Add(new Trap
            {
                Type = TrapType.Generator,
                BaseAttack = 1,
                BaseCost = 20
            });
            PossibleTraps.Add(new Trap
            {
                Type = TrapType.Weaken,
                BaseAttack = 5,
                BaseCost = 10
            });
            PossibleTraps.Add(new Trap
            {
                Type = TrapType.Speed,
                BaseAttack = 5,
                BaseCost = 18
            });
            // Images are found by the lower-case type name, e.g. Gui/trap_generator.
            foreach (var trap in PossibleTraps)
            {
                trap.Image = (Texture2D)Resources.Load("Gui/trap_" + trap.Type.ToString().ToLower(), typeof(Texture2D));
            }

            // Lays out 30 rooms, six to a row. left starts at 135 and gains 105 before each room,
            // so columns sit at 240, 345 … 765 and row tops at 60, 165 … 480. Example: i = 7 is
            // Row 2, Column 2, room number 8, at (345, 165).
            Rooms = new List<Room>();
            var left = 135;
            var iRow = 0;
            for (var i = 0; i < 30; i++)
            {
                if (i > 0 && i % 6 == 0)
                {
                    iRow++;
                    left = 135;
                }
                var top = 60 + (iRow * 105);

                left += 105;

                var room = new Room
                {
                    PosLeft = left,
                    PosTop = top,
                    Row = iRow + 1,
                    Column = (i % 6) + 1
                };

                // The top-right room starts with a free generator.
                if (room.RoomNumber == 6)
                {
                    room.Trap = new Trap(PossibleTraps.First(x => x.Type == TrapType.Generator));
                }
                Rooms.Add(room);
            }
            // The boss room sits left of the grid at the height of row 2 and keeps Row and Column
            // at 0. It is added last, which GetRoom and the game-over check rely on.
            Room boss = new Room();
            boss.PosLeft = 35;
            boss.PosTop = 165;
            boss.IsBossRoom = true;
            // CurrentHP is set here because the vampire does not go through Init. At Level 1 its
            // MaxHp is 200.
            var vampire = new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Vampire),
                BaseAttack = 5,
                BaseMaxHp = 200,
                CurrentHP = 200,
                BaseCost = 25,
                BaseInverval = 1000
            };
            boss.Creature = vampire;
            Rooms.Add(boss);

            // Enemies walk a fixed distance per Update call rather than per elapsed time, so the
            // frame rate decides their speed. This pins it at 60 with vsync off.
            if (Application.targetFrameRate != 60)
            {
                Application.targetFrameRate = 60;
                QualitySettings.vSyncCount = 0;
            }

            CreateEnemies();
        }

        /// <summary>
        /// Adds 5 + wave / 3 enemies, cycling through rows 1–5. All but the last are the miniboss
        /// type at a level equal to the wave. The last is the boss type at twice that level. The
        /// types are chosen by the thresholds below, each later one overriding the earlier ones.
        /// Example: wave 6 gives 7 enemies: six level-6 Frogs in rows 1–5 and 1, then a level-12
        /// Bee in row 2.
        /// </summary>
        private void CreateEnemies()
        {
            var amount = CurrentWave.ToInt();
            var healthWave = CurrentWave.ToInt() * 2;
            var numEnemies = 5 + (CurrentWave / 3).ToInt();

            var miniboss = PetType.Mouse;
            var boss = PetType.Bug;
            if (CurrentWave > 2)
            {
                miniboss = PetType.Bug;
                boss = PetType.Frog;
            }

            if (CurrentWave > 4)
            {
                miniboss = PetType.Frog;
                boss = PetType.Bee;
            }

            if (CurrentWave > 6)
            {
                miniboss = PetType.Bee;
                boss = PetType.Egg;
            }

            if (CurrentWave > 8)
            {
                miniboss = PetType.Egg;
                boss = PetType.Dog;
            }

            if (CurrentWave > 10)
            {
                miniboss = PetType.Dog;
                boss = PetType.Cat;
            }

            if (CurrentWave > 12)
            {
                miniboss = PetType.Cat;
                boss = PetType.Squirrel;
            }

            if (CurrentWave > 14)
            {
                miniboss = PetType.Squirrel;
                boss = PetType.Rabbit;
            }

            if (CurrentWave > 16)
            {
                miniboss = PetType.Rabbit;
                boss = PetType.Armadillo;
            }

            if (CurrentWave > 18)
            {
                miniboss = PetType.Armadillo;
                boss = PetType.Dragon;
            }

            if (CurrentWave > 20)
            {
                miniboss = PetType.Dragon;
                boss = PetType.Dragon;
            }

            if (CurrentWave > 25)
            {
                miniboss = PetType.Nothing;
                boss = PetType.BHC;
            }

            if (CurrentWave > 30)
            {
                miniboss = PetType.Elf;
                boss = PetType.Cherub;
            }
            for (var i = 0; i < numEnemies; i++)
            {
                var row = i % 5 + 1;
                if (i == numEnemies-1)
                {
                    Enemies.Add(CreateEnemy(boss, healthWave, row));
                    continue;
                }
                Enemies.Add(CreateEnemy(miniboss, amount, row));
            }
        }

        /// <summary>
        /// Makes an enemy at x 800 in the given row, 20 units below that row's room top (105 × row
        /// − 25), walking left. Base values are set by pet type; a type not listed keeps the
        /// Creature defaults. Init then fills HP. Example: a level-6 Frog has MaxHp 390, attack 12
        /// and a delay of about 1224 ms.
        /// </summary>
        public Creature CreateEnemy(PetType type, CDouble level, int row)
        {
            var creature = new Creature
            {
                Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == type),
                Level = level,
                Special = CreatureSpecial.None,
                marginLeft = 800,
                marginTop = 105 * row - 25,
                width = 60,
                height = 60,
                IsAttacker = true
            };

            if (type == PetType.Mouse)
            {
                creature.BaseMaxHp = 35;
                creature.BaseAttack = 1;
                creature.BaseInverval = 1000;
            }
            if (type == PetType.Bug)
            {
                creature.BaseMaxHp = 50;
                creature.BaseAttack = 1;
                creature.BaseInverval = 900;
            }
            if (type == PetType.Frog)
            {
                creature.BaseMaxHp = 65;
                creature.BaseAttack = 2;
                creature.BaseInverval = 1300;
            }
            if (type == PetType.Bee)
            {
                creature.BaseMaxHp = 60;
                creature.BaseAttack = 2;
                creature.BaseInverval = 1200;
            }
            if (type == PetType.Egg)
            {
                creature.BaseMaxHp = 33;
                creature.BaseAttack = 1;
                creature.BaseInverval = 333;
            }
            if (type == PetType.Dog)
            {
                creature.BaseMaxHp = 90;
                creature.BaseAttack = 2;
                creature.BaseInverval = 850;
            }
            if (type == PetType.Cat)
            {
                creature.BaseMaxHp = 80;
                creature.BaseAttack = 1;
                creature.BaseInverval = 600;
            }
            if (type == PetType.Squirrel)
            {
                creature.BaseMaxHp = 40;
                creature.BaseAttack = 2;
                creature.BaseInverval = 666;
            }
            if (type == PetType.Rabbit)
            {
                creature.BaseMaxHp = 50;
                creature.BaseAttack = 2;
                creature.BaseInverval = 750;
            }
            if (type == PetType.Armadillo)
            {
                creature.BaseMaxHp = 150;
                creature.BaseAttack = 1;
                creature.BaseInverval = 1100;
            }
            if (type == PetType.Dragon)
            {
                creature.BaseMaxHp = 130;
                creature.BaseAttack = 5;
                creature.BaseInverval = 1750;
            }
            if (type == PetType.Nothing)
            {
                creature.BaseMaxHp = 180;
                creature.BaseAttack = 4;
                creature.BaseInverval = 1300;
            }
            if (type == PetType.BHC)
            {
                creature.BaseMaxHp = 300;
                creature.BaseAttack = 5;
                creature.BaseInverval = 999;
            }
            if (type == PetType.Elf)
            {
                creature.BaseMaxHp = 200;
                creature.BaseAttack = 5;
                creature.BaseInverval = 800;
            }
            if (type == PetType.Cherub)
            {
                creature.BaseMaxHp = 333;
                creature.BaseAttack = 7;
                creature.BaseInverval = 999;
            }

            creature.CurrentMovement = Movement.left;
            creature.Init();

            return creature;
        }

        /// <summary>
        /// Stores and submits the highscore when PointsGenerated beats it. During the Halloween
        /// event only, it pays a tenth of PointsGenerated as event currency. The payment is cut so
        /// this minigame's total stays within 2000, and none is paid once EvenItemsTotal exceeds
        /// 10000. Clearing GameIsRunning sends Show back to the start screen, which shows the
        /// reward.
        /// </summary>
        public void EndGame()
        {
            if (PointsGenerated > App.State.Statistic.DefendVampireScore)
            {
                App.State.Statistic.DefendVampireScore = PointsGenerated;
                Data.Leaderboards.SubmitStat(LeaderBoardType.ScoreDefendVampire, App.State.Statistic.DefendVampireScore.ToInt());
            }

            CandiesReceived = 0;

            if (UpdateStats.CurrentEvent == Events.Halloween)
            {
                CandiesReceived = PointsGenerated / 10;

                // Example: with 1950 already earned and 800 points generated, a payment of 80
                // would pass 2000, so only 50 is paid.
                if (App.State.Statistic.CurrencyFromMinigame + CandiesReceived > 2000)
                {
                    CandiesReceived = 2000 - App.State.Statistic.CurrencyFromMinigame;
                }

                CandiesReceived.Round();

                if (App.State.Statistic.EvenItemsTotal > 10000)
                {
                    CandiesReceived = 0;

                }

                if (CandiesReceived > 0)
                {
                    App.State.Statistic.CurrencyFromMinigame += CandiesReceived;
                    App.State.Statistic.EvenItems += CandiesReceived;
                    App.State.Statistic.EvenItemsTotal += CandiesReceived;
                }
            }

            GameIsRunning = false;

        }

        /// <summary>
        /// Leaves the game: a running game ends; EndGame has banked what it earned.
        /// </summary>
        public void Close()
        {
            if (GameIsRunning)
            {
                EndGame();
            }

            // Hides the screen, which also makes Update return at once.
            IsShown = false;
        }

        /// <summary>
        /// Follows the finger that most recently began a touch and stores its position in layout
        /// coordinates. It stops following once that touch ends or is cancelled.
        /// </summary>
        public void CheckFingerTouch()
        {
            foreach (var t in InputHelper.GetTouches())
            {
                if (t.phase == UnityEngine.TouchPhase.Began)
                {
                    scrollFinger = t.fingerId;
                }
                else if (scrollFinger == t.fingerId)
                {
                    GUIHelpers.FixedTouchDelta(t);

                    TouchPposition = t.position;
                    TouchLeft = TouchPposition.x / App.WidthMulti;
                    // Touch y counts up from the bottom of the screen. Dividing by App.HeightMulti
                    // and subtracting from 600 turns it into a top-down layout value.
                    TouchTop = 600f + (TouchPposition.y / App.HeightMulti * -1);

                    if (t.phase == UnityEngine.TouchPhase.Ended || t.phase == UnityEngine.TouchPhase.Canceled)
                    {
                        scrollFinger = -1;
                    }
                }
            }
        }
        Vector2 TouchPposition = Vector2.zero;
        float TouchLeft;
        float TouchTop;
        /// <summary>
        /// Advances the game by one frame. Each room's pet and trap acts first. Then each enemy is
        /// handled: death, poison, room trap, combat and walking. Dead enemies are removed next,
        /// then enemy shots move, then a new wave starts if needed and game over is checked.
        /// Elapsed time is counted in milliseconds scaled by the speed setting, so at speed 3 a
        /// 16.7 ms frame counts as 50 ms.
        /// </summary>
        internal void Update()
        {
            if (!IsShown)
            {
                return;
            }

            // Worked out before the pause checks, so the speed label in Show stays current even
            // while paused.
            SpeedMulti = SpeedSelection + 1;

            var deltaTime = (long)(Time.deltaTime * 1000 * SpeedMulti);
            var speedMulti = SpeedMulti;
            // Nothing moves while a room panel is open, while paused, or when no game runs.
            if (!GameIsRunning || ClickedRoom != null || Pause)
            {
                return;
            }
            CheckFingerTouch();

            TriggerInverval += deltaTime;

            var triggerTraps = false;

            // Traps and poison act once per 1000 accumulated milliseconds. Any remainder is
            // dropped when the counter goes back to 0.
            if (TriggerInverval >= 1000)
            {
                TriggerInverval = 0;
                triggerTraps = true;
            }

            foreach (var gridElement in Rooms)
            {
                if (gridElement.Creature != null)
                {

                    // Pet timers run down every frame whether or not an enemy is near, so a pet
                    // can strike as soon as one arrives. The same timer paces a pet's ranged or
                    // healing action and its melee hit.
                    gridElement.Creature.AttackTimer -= deltaTime;


                    gridElement.Creature.DamageTextDuration -= deltaTime;
                    if (gridElement.Creature.DamageTextDuration <= 0)
                    {
                        gridElement.Creature.HealText = "";
                        gridElement.Creature.DamageText = "";
                    }

                    // The slime, pumpkin, witch and Pandora act here by pet type, whether or not
                    // an enemy is close.
                    if (gridElement.Creature.Pet.TypeEnum == PetType.Slime)
                    {
                        // Heals Level × 6 once per delay. Starting with the slime itself, it moves
                        // to any creature that has less HP than the current pick and whose HP plus
                        // the heal stays below its MaxHp. This compares raw HP, not percentage.
                        // Example: a slime at 150/150 and the vampire at 100/200 with a heal of 6:
                        // the vampire is healed.
                        if (gridElement.Creature.AttackTimer <= 0)
                        {
                            var heal = gridElement.Creature.Level * 6;
                            gridElement.Creature.AttackTimer = gridElement.Creature.AttackInverval.ToLong();
                            var receiver = gridElement.Creature;
                            foreach (var r in Rooms)
                            {
                                if (r.Creature != null && receiver.CurrentHP > r.Creature.CurrentHP)
                                {
                                    if (r.Creature.CurrentHP + heal < r.Creature.MaxHp)
                                    {
                                        receiver = r.Creature;
                                    }
                                }
                            }
                            receiver.Heal(heal);
                        }
                    }
                    else if (gridElement.Creature.Pet.TypeEnum == PetType.Pumpkin)
                    {
                        if (gridElement.Creature.AttackTimer <= 0)
                        {
                            gridElement.Creature.AttackTimer = gridElement.Creature.AttackInverval.ToLong();
                            // The int overload of Random.Range leaves out its upper bound, so t is
                            // a valid index. Enemies is never empty here, since an empty list is
                            // refilled at the end of each Update, though it can still hold enemies
                            // killed this frame.
                            var t = UnityEngine.Random.Range(0, Enemies.Count);
                            // Burn adds up. Each hit the enemy takes carries the current
                            // BurnValue, which then halves.
                            Enemies[t].BurnValue += gridElement.Creature.AttackPower;
                        }
                    }
                    else if (gridElement.Creature.Pet.TypeEnum == PetType.Witch)
                    {
                        if (gridElement.Creature.AttackTimer <= 0)
                        {
                            gridElement.Creature.AttackTimer = gridElement.Creature.AttackInverval.ToLong();
                            var t = UnityEngine.Random.Range(0, Enemies.Count);
                            Enemies[t].TakeDamage(gridElement.Creature.AttackPower);
                        }
                    }
                    else if (gridElement.Creature.Pet.TypeEnum == PetType.Pandora)
                    {
                        // Every frame, writes a Level × 5 percent attack boost onto each
                        // neighbouring pet, replacing whatever boost it had.
                        var rooms = GetSurroundingRooms(gridElement);
                        foreach (var r in rooms)
                        {
                            if (r.Creature != null)
                            {
                                r.Creature.AttackBoost = gridElement.Creature.Level * 5;
                            }
                        }
                    }
                }

                if (triggerTraps && gridElement.Trap != null)
                {
                    // Generators pay AttackPower into both Points and PointsGenerated, at most 20
                    // times per wave. The count resets when a wave is cleared.
                    if (gridElement.Trap.Type == TrapType.Generator && gridElement.Trap.TriggersThisWave < 20)
                    {
                        gridElement.Trap.TriggersThisWave++;
                        Points += gridElement.Trap.AttackPower;
                        PointsGenerated += gridElement.Trap.AttackPower;
                    }

                    // Sets each neighbouring pet's SpeedBuff to this trap's power passed through
                    // Check.MinMax with bounds 0 and 50. It only does so when the pet's SpeedBuff
                    // is lower than the power, so among several neighbouring Speed traps the
                    // strongest wins.
                    if (gridElement.Trap.Type == TrapType.Speed)
                    {
                        var rooms = GetSurroundingRooms(gridElement);
                        foreach (var r in rooms)
                        {
                            if (r.Creature != null && r.Creature.SpeedBuff < gridElement.Trap.AttackPower)
                            {
                                r.Creature.SpeedBuff = Check.MinMax(gridElement.Trap.AttackPower, 0, 50);
                            }
                        }
                    }
                }
            }

            // Dead enemies are gathered here and removed after the loop, because the list cannot
            // change while it is being walked.
            var remove = new List<Creature>();
            foreach (var enemy in Enemies)
            {
                enemy.DamageTextDuration -= deltaTime;
                if (enemy.DamageTextDuration <= 0)
                {
                    enemy.HealText = "";
                    enemy.DamageText = "";
                }

                // Every dead enemy is collected and removed after the loop, paying its level in
                // points once.
                if (enemy.CurrentHP <= 0)
                {
                    remove.Add(enemy);

                    // Example: a level-12 boss pays 12.
                    Points += enemy.Level;
                    continue;
                }

                // Poison ticks with the trap clock and falls by 10% each time: 10 deals 10, then
                // 9, then 8.1. The damage goes through TakeDamage, so burn and scare add to it.
                if (triggerTraps && enemy.Poison > 0)
                {
                    var dmg = enemy.Poison;
                    enemy.TakeDamage(dmg);
                    enemy.Poison *= 0.9;
                }
                
                // Null while the enemy is between rooms, which clears RoomTrapReceived in the else
                // branch below.
                var room = GetRoom(enemy);
                if (room != null)
                {
                    // A trap fires once per visit to its room. Generator and Speed have no case
                    // here but still set the flag.
                    if (room.Trap != null && !enemy.RoomTrapReceived)
                    {
                        enemy.RoomTrapReceived = true;
                        var attack = room.Trap.AttackPower;
                        switch (room.Trap.Type)
                        {
                            case TrapType.Arrow:
                                enemy.TakeDamage(attack);
                                break;
                            case TrapType.Lightning:
                                enemy.TakeDamage(attack);
                                enemy.IsShocked = true;
                                break;
                            case TrapType.Slow:
                                // Slow and Weaken replace any earlier value instead of adding to
                                // it.
                                enemy.Slowed = Check.MinMax(attack, 0, 50);
                                break;
                            case TrapType.Stun:
                                // Stun power is in seconds and StunDuration is in milliseconds, so
                                // a power of 2 stuns for 2000 ms.
                                enemy.StunDuration = attack * 1000;
                                break;
                            case TrapType.Poison:
                                enemy.Poison = attack;
                                break;
                            case TrapType.Weaken:
                                enemy.Weakened = attack;
                                break;
                        }
                    }


                    // An enemy in the entry part or centre window of a room with a pet fights it.
                    // Every path inside ends with continue, so the enemy skips the walking step at
                    // the end of the loop.
                    if (IsBeforeCenter(enemy, room) || IsInRoomCenter(enemy, room))
                    {
                        if (room.Creature != null)
                        {
                            // Slime, Pandora and Pumpkin rooms let the enemy creep 0.5 units per
                            // frame while fighting, so it does not stay stuck there.
                            if (room.Creature.Pet.TypeEnum == PetType.Slime || room.Creature.Pet.TypeEnum == PetType.Pandora || room.Creature.Pet.TypeEnum == PetType.Pumpkin)
                            {
                                enemy.Move(0.5f);
                            }
                            // An enemy's attack timer only runs while it faces a pet.
                            enemy.AttackTimer -= deltaTime;
                            if (enemy.AttackTimer <= 0)
                            {
                                // Confusion lasts one attack. Random.Range(0, 100) > 49 holds for
                                // 50 of the 100 values, so the enemy hits itself half the time.
                                if (enemy.IsConfused)
                                {
                                    enemy.IsConfused = false;
                                    if (UnityEngine.Random.Range(0, 100) > 49)
                                    {
                                        enemy.TakeDamage(enemy.AttackPower);
                                    }
                                    else
                                    {
                                        room.Creature.TakeDamage(enemy.AttackPower);
                                    }

                                }
                                else
                                {
                                    room.Creature.TakeDamage(enemy.AttackPower);
                                }
                                enemy.AttackTimer = enemy.AttackInverval.ToLong();
                                // A pet killed here leaves its room empty. In the boss room that
                                // ends the game at the end of this Update.
                                if (room.Creature.CurrentHP <= 0)
                                {
                                    room.Creature = null;
                                }
                            }

                            // The pet hits back only once its own timer has run out. Healers never
                            // hit, and a pet that was just killed cannot.
                            if (room.Creature == null || room.Creature.Special == CreatureSpecial.Heal || room.Creature.AttackTimer > 0)
                            {
                                continue;
                            }

                            // Scaring sets ScareValue to 5 + Level, capped at 50, turns the enemy
                            // right and steps it away at once. This path does not reset the
                            // ghost's timer, so it repeats on every frame an enemy is in reach.
                            if (room.Creature.Special == CreatureSpecial.Scare)
                            {
                                enemy.ScareValue = 5 + room.Creature.Level;
                                if (enemy.ScareValue > 50)
                                {
                                    enemy.ScareValue = 50;
                                }
                                enemy.CurrentMovement = Movement.right;
                                enemy.Move(speedMulti);
                                continue;
                            }

                            // A poison pet sets the enemy's poison to its attack power, replacing
                            // any earlier value, before the hit.
                            if (room.Creature.Special == CreatureSpecial.Poison)
                            {
                                enemy.Poison = room.Creature.AttackPower;
                            }

                            room.Creature.AttackTimer = room.Creature.AttackInverval.ToLong();
                            enemy.TakeDamage(room.Creature.AttackPower);

                            // Drain heals by AttackPower, not by the amount TakeDamage returned,
                            // which scare and burn can make larger.
                            if (room.Creature.Special == CreatureSpecial.Drain)
                            {
                                room.Creature.Heal(room.Creature.AttackPower);
                            }

                            if (room.Creature.Special == CreatureSpecial.Confuse)
                            {
                                enemy.IsConfused = true;
                            }

                            continue;
                        }
                    }

                    // Direction choices run only while an enemy is in a room's centre window, or
                    // anywhere in the boss room. They run once per frame there, so each chance
                    // below is rolled several times per visit.
                    if (IsInRoomCenter(enemy, room) || room.Column == 0)
                    {
                        // Enemies reaching the first column in the top or bottom row turn toward
                        // the middle rows.
                        if (room.Row == 1 && room.Column == 1)
                        {
                            enemy.CurrentMovement = Movement.down;
                        }
                        else if (room.Row == 5 && room.Column == 1)
                        {
                            enemy.CurrentMovement = Movement.up;
                        }

                        // A scared enemy walking right turns up or down on 69 of 100 rolls
                        // (31–99). In the outer rows it turns away from the edge; elsewhere it
                        // picks a direction at random.
                        if (enemy.ScareValue > 0 && UnityEngine.Random.Range(0, 100) > 30 && enemy.CurrentMovement == Movement.right)
                        {
                            if (room.Row == 1)
                            {
                                enemy.CurrentMovement = Movement.down;
                            }
                            else if (room.Row == 5)
                            {
                                enemy.CurrentMovement = Movement.up;
                            }
                            else
                            {
                                if (UnityEngine.Random.Range(0, 100) > 50)
                                {
                                    enemy.CurrentMovement = Movement.down;
                                }
                                else
                                {
                                    enemy.CurrentMovement = Movement.up;
                                }
                            }
                        }
                        else if (enemy.CurrentMovement != Movement.left && UnityEngine.Random.Range(0, 100) > 90)
                        {
                            // Any other enemy not walking left turns back left on 9 of 100 rolls
                            // (91–99).
                            enemy.CurrentMovement = Movement.left;
                        }
                        else if (enemy.CurrentMovement == Movement.left)
                        {
                            // An enemy walking left strays up or down only on a roll of 99, each
                            // about 1 in 100, and never off the top or bottom row.
                            if (room.Row != 1 && UnityEngine.Random.Range(0, 100) > 98)
                            {
                                enemy.CurrentMovement = Movement.up;
                            }
                            else if (room.Row != 5 && UnityEngine.Random.Range(0, 100) > 98)
                            {
                                enemy.CurrentMovement = Movement.down;
                            }
                        }
                    }
                }
                else
                {
                    // The trap flag clears between rooms, so the next trapped room fires.
                    enemy.RoomTrapReceived = false;
                }

                // Screen bounds: enemies turn back inside vertically. Past x 950 they walk left
                // again, and a scared one turns up or down on 94 of 100 rolls, down when above y
                // 250 and up otherwise.
                if (enemy.marginTop > 600)
                {
                    enemy.CurrentMovement = Movement.up;
                }
                if (enemy.marginTop < 0)
                {
                    enemy.CurrentMovement = Movement.down;
                }

                if (enemy.marginLeft > 950)
                {
                    enemy.CurrentMovement = Movement.left;
                    if (enemy.ScareValue > 0 && UnityEngine.Random.Range(0, 100) > 5)
                    {
                        if (enemy.marginTop < 250)
                        {
                            enemy.CurrentMovement = Movement.down;
                        }
                        else
                        {
                            enemy.CurrentMovement = Movement.up;
                        }
                    }
                }

                // A stunned enemy that is not fighting stands still while the stun runs down.
                if (enemy.StunDuration > 0)
                {
                    enemy.StunDuration -= deltaTime;
                    continue;
                }
                // Steps speedMulti units, so at speed 3 an enemy moves 3 units per frame.
                enemy.Move(speedMulti);
            }

            foreach (var dead in remove)
            {
                Enemies.Remove(dead);
            }

            Creature removeShot = null;
            // Enemy shots fly left 5 units per frame. The last one found past x -50 in this frame
            // is removed after the loop.
            for (var i = 0; i < EnemyShots.Count; i++)
            {
                var shot = EnemyShots[i];
                if (shot.marginLeft < -50)
                {
                    removeShot = shot;
                }
                shot.Shoot(-5);
            }

            if (removeShot != null)
            {
                EnemyShots.Remove(removeShot);
            }


            // A cleared wave raises the counter, resets every trap's payout count and spawns the
            // next wave in the same frame.
            if (Enemies.Count == 0)
            {
                CurrentWave++;
                foreach (var room in Rooms)
                {
                    if (room.Trap != null)
                    {
                        room.Trap.TriggersThisWave = 0;
                    }
                }
                CreateEnemies();
            }

            // The vampire lives in the last room, so an empty slot there ends the run.
            if (Rooms.Count > 0 && Rooms[Rooms.Count - 1].Creature == null)
            {
                EndGame();
            }
        }
    }
}
