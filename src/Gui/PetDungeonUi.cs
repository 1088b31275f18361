/*
 * Builds and draws the pet dungeon screen with Unity's immediate-mode GUI. Init loads textures,
 * restores pet and party links from the saved started dungeons, and empties the Dungeons and
 * InfinityTowers lists. ShowDungeonPage runs on every GUI pass: while either list is empty it
 * rebuilds it by merging saved dungeons with fresh templates, then draws the toolbar and
 * dispatches on CurrentView. CurrentView, DungeonViewsType and CurrentParty carry state between
 * passes, so Init must run before the page is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Gui
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Loaded once in Init; static, so all instances share the texture.
        /// </summary>
        protected static Texture2D CapeImage;
        private int CurrentPartyId;
        private int SvHeight;
        private Vector2 scrollPosition = Vector2.zero;
        /// <summary>
        /// Toolbar index 3 is the one ShowDungeonPage routes to ShowChallengeDungeons.
        /// </summary>
        public bool ShowChallengeTeam => DungeonViewsType == 3;

        /// <summary>
        /// Selects which panel ShowDungeonPage draws. Init turns RestartDungeon and DungeonResult
        /// back into Normal.
        /// </summary>
        public ShownView CurrentView = ShownView.Normal;

        private int SelectedPartySlot;
        private Pet SelectedPet;

        public int InventoryViewsType;

        /// <summary>
        /// Set to true in Init when any started dungeon is an infinity tower; Init never sets it
        /// back to false.
        /// </summary>
        public bool TeamInInfinityTower;

        /// <summary>
        /// While true, every pass of ShowDungeonPage forces CurrentView to DungeonResult.
        /// </summary>
        public bool ShowSimulatedResult;
        /// <summary>
        /// When true, ShowDungeonPage draws the starter pack instead of the normal panels, unless a
        /// result is on screen.
        /// </summary>
        private bool ShouldShowStarterDungeonPack;

        private long DungeonStartTime;
        private DungeonTypes CurrentDungeonChallenge;
        private Dungeon CurrentChallengeDungeon;
        private int StartingFloor;
        private int MaxStartingFloor;
        private DungeonParty SetFavTeam = null;
        private Vector2 StartAllScroll;
        private int DungeonInfoHeight;
        private int SelectedDifficulty;

        List<Dungeon> shownDungeons;

        /// <summary>
        /// drop1 to drop8 are filled in Init from Gui/drop1 to Gui/drop8.
        /// </summary>
        protected static Texture2D drop1;
        protected static Texture2D drop2;
        protected static Texture2D drop3;
        protected static Texture2D drop4;
        protected static Texture2D drop5;
        protected static Texture2D drop6;
        protected static Texture2D drop7;
        protected static Texture2D drop8;

        private Vector2 RoomScroll;
        private Vector2 DungeonResultScoll;
        private int ShownRoomIndex;
        private string[] Rooms;
        private int LastRestartedDungeonRooms;
        private int LastRestartedDungeonRoomsInfinity;
        private bool RenameTeam;
        private bool hideAdventurers;
        private Gem GemToUpgrade;
        private int GemUpgradeCount;
        private int ItemIndex;
        private Item ItemToAdd;
        private int ItemNumberToUse;
        public int ToolbarExpType;
        private double ExpToDistribute;
        private double LevelToSetExp;
        private Vector2 ScrollPosition;
        private int EquipScrollHeight;
        private bool Descending;
        private SortOrder Order;
        private string[] Classes;
        private int ClassId;

        /// <summary>
        /// Prepares dungeon state from the save. Pet flags are set before SetPetStats, and parties
        /// learn their dungeon from StartedDungeons before their pets are initialised.
        /// </summary>
        public void Init(GameState state)
        {
            CapeImage = (Texture2D)Resources.Load("Gui/Items/Accessories/alchemistcape", typeof(Texture2D));
            drop1 = (Texture2D)Resources.Load("Gui/drop1", typeof(Texture2D));
            drop2 = (Texture2D)Resources.Load("Gui/drop2", typeof(Texture2D));
            drop3 = (Texture2D)Resources.Load("Gui/drop3", typeof(Texture2D));
            drop4 = (Texture2D)Resources.Load("Gui/drop4", typeof(Texture2D));
            drop5 = (Texture2D)Resources.Load("Gui/drop5", typeof(Texture2D));
            drop6 = (Texture2D)Resources.Load("Gui/drop6", typeof(Texture2D));
            drop7 = (Texture2D)Resources.Load("Gui/drop7", typeof(Texture2D));
            drop8 = (Texture2D)Resources.Load("Gui/drop8", typeof(Texture2D));
            // ShowDungeonPage rebuilds these lists only while they are empty, so clearing them
            // here makes the next draw re-merge them with the current save.
            Dungeons = new List<Dungeon>();
            InfinityTowers = new List<Dungeon>();
            foreach (var pet in state.Ext.AllPets)
            {
                pet.SetIsInDungeon(state);
            }
            state.Statistic.SetPetStats(state);
            foreach (var dungeon in state.Ext.StartedDungeons)
            {
                if (dungeon.TargetDepth < 1) dungeon.TargetDepth = 1;  // Hack. Every time there is a negative target_depth, the game has a problem. This is a hacky workaround, but at least prevents corrupt savefiles.
                // A started dungeon whose PartyIndex is past the end of DungeonParties is skipped
                // rather than indexing out of range.
                if (dungeon.PartyIndex < state.Ext.DungeonParties.Count)
                {
                    state.Ext.DungeonParties[dungeon.PartyIndex].CurrentDungeon = dungeon.Type;
                }
                if (dungeon.IsInfinityTower())
                {
                    TeamInInfinityTower = true;
                }
            }
            foreach (var party in state.Ext.DungeonParties)
            {
                party.InitPets(state);
                // NewbieGround parties are held at depth 1, e.g. TargetDepth 3 becomes 1.
                if (party.TargetDepth > 1 && party.CurrentDungeon == DungeonTypes.NewbieGround) party.TargetDepth = 1;
            }
            // The challenge party is initialised on its own because it is not part of
            // DungeonParties.
            state.Ext.ChallengeParty.InitPets(state);

            // Keeps a reopened page from landing on an old result or restart dialog.
            if (CurrentView == ShownView.RestartDungeon || CurrentView == ShownView.DungeonResult) CurrentView = ShownView.Normal;
            GemToUpgrade = null;
            CheckT4Items();
        }

        /// <summary>
        /// Draws the whole dungeon page. The first pass after Init also builds the dungeon lists
        /// and selects CurrentParty.
        /// </summary>
        public void ShowDungeonPage(int marginLeft, GUIStyle labelStyle)
        {
            labelStyle.fontSize = FontSize(16);
            labelStyle.alignment = TextAnchor.UpperLeft;
            // Returns before any list is built, so Dungeons stays empty until at least 6 pets are
            // unlocked.
            if (App.State.Statistic.UnlockedPets < 6)
            {
                labelStyle.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(Width(30), Height(40), Width(640), Height(30)), new GUIContent("You need to have at least 6 pets to unlock dungeons.", ""));
                return;
            }

            // Compares every template with every saved dungeon. A saved dungeon replaces a
            // template only when its Type matches and its TargetDepth equals the template's Depth.
            // Example: a saved Volcano at TargetDepth 2 matches the Volcano template of Depth 2,
            // but not the one of Depth 1.
            if (Dungeons.Count == 0)
            {
                List<Dungeon> possibleDungeons = Dungeon.InitDungeons();
                var startedDungeons = App.State.Ext.StartedDungeons;

                List<DungeonTypes> addedDungeons = new List<DungeonTypes>();

                foreach (var possibleDungeon in possibleDungeons)
                {
                    foreach (var started in startedDungeons)
                    {
                        // The clamp runs before the match test, so a NewbieGround save deeper than
                        // 1 can still match a depth-1 template.
                        if (started.Type == DungeonTypes.NewbieGround && started.TargetDepth > 1) started.TargetDepth = 1;                        

                        if (started.Type == possibleDungeon.Type && started.TargetDepth == possibleDungeon.Depth)
                        {
                            // The saved copy keeps its own progress, but its description is
                            // refreshed from the first template of the same type.
                            var templateDungeon = possibleDungeons.FirstOrDefault(x => x.Type == started.Type);
                            started.Description = templateDungeon.Description;

                            // These four types get their element set from the type, whatever the
                            // save held.
                            if (started.Type == DungeonTypes.Volcano) started.Element = Elements.Fire;
                            if (started.Type == DungeonTypes.WaterTemple) started.Element = Elements.Water;
                            if (started.Type == DungeonTypes.Mountain) started.Element = Elements.Wind;
                            if (started.Type == DungeonTypes.Forest) started.Element = Elements.Earth;
              
                            Dungeons.Add(started);
                            addedDungeons.Add(started.Type);
                        }
                    }
                }
                // addedDungeons tracks types only, so a template is added only when no dungeon of
                // its type is in the list yet. Only the first template of each type can pass this
                // test.
                foreach (var dungeon in possibleDungeons)
                {
                    if (!addedDungeons.Contains(dungeon.Type))
                    {
                        // The first template of this type is the first one to reach this point, so
                        // templateDungeon is normally this dungeon itself.
                        var templateDungeon = possibleDungeons.FirstOrDefault(x => x.Type == dungeon.Type);
                        dungeon.Description = templateDungeon.Description; 
                        dungeon.DescriptionWithTime = templateDungeon.Description;
                        Dungeons.Add(dungeon); 
                        addedDungeons.Add(dungeon.Type);
                    }
                }


                // Orders the list by DungeonTypes value, then moves the Forest entry to the end.
                // First throws if no Forest entry exists.
                Dungeons = Dungeons.OrderBy(x => x.Type).ToList();

                var mountain = Dungeons.First(x => x.Type == DungeonTypes.Forest);
                Dungeons.Remove(mountain);
                Dungeons.Add(mountain);

                // Each pet's dungeon data is initialised, and its description is set with argument
                // 0.
                foreach (var pet in App.State.Ext.AllPets)
                {
                    pet.Dungeon.Init(App.State, pet);
                    pet.SetDungeonDescription(0);
                }

                // Guarantees at least one party so that index 0 below is valid.
                if (App.State.Ext.DungeonParties.Count == 0)
                {
                    var p = new DungeonParty();
                    App.State.Ext.DungeonParties.Add(p);
                }
                // A stale CurrentPartyId, for example after parties were removed, falls back to
                // the first party.
                if (CurrentPartyId >= App.State.Ext.DungeonParties.Count)
                    CurrentPartyId = 0;
                CurrentParty = App.State.Ext.DungeonParties[CurrentPartyId];
                CurrentParty.InitPets(App.State);
            }
            // Infinity towers match saved entries by Type alone, with no depth check. A saved
            // tower keeps its progress, but its description, element, monsters, traps, events and
            // name are overwritten from the template.
            if (InfinityTowers.Count == 0)
            {
                List<Dungeon> possibleDungeons = Dungeon.InitInfinityTowers();
                var startedDungeons = App.State.Ext.StartedDungeons;
                List<DungeonTypes> addedDungeons = new List<DungeonTypes>();

                foreach (var possibleDungeon in possibleDungeons)
                {
                    foreach (var started in startedDungeons)
                    {
                        if (started.Type == possibleDungeon.Type)
                        {
                            InfinityTowers.Add(started);
                            addedDungeons.Add(started.Type);
                        }
                    }
                }
                foreach (var dungeon in possibleDungeons)
                {
                    if (!addedDungeons.Contains(dungeon.Type))
                    {
                        InfinityTowers.Add(dungeon); 
                    }
                    else
                    {
                        var infinityTower = InfinityTowers.FirstOrDefault(x => x.Type == dungeon.Type);
                        infinityTower.Description = dungeon.Description;
                        infinityTower.DescriptionWithTime = dungeon.Description;

                        infinityTower.Element = dungeon.Element;
                        infinityTower.Monsters = dungeon.Monsters;
                        infinityTower.Traps = dungeon.Traps;
                        infinityTower.Events = dungeon.Events;
                        infinityTower.Name = dungeon.Name;
                    }
                }
                InfinityTowers = InfinityTowers.OrderBy(x => x.Type).ToList();
            }
            // Reset on every pass; the Normal branch below adds 5 after its Start All row.
            MarginTop = 80;
            // The toolbar and header buttons appear only outside the full-screen views listed
            // here.
            if (CurrentView != ShownView.DungeonResult &&
                CurrentView != ShownView.FAQ &&
                CurrentView != ShownView.RestartDungeon &&
                CurrentView != ShownView.DungeonInfo &&
                CurrentView != ShownView.InfinityInfo)
            {
                // The previous index is kept so a change made this frame can be detected.
                // Switching to any tab except 3 returns to Normal, and switching to tab 2 runs
                // CheckEquipsInCrafting.
                var toolbarAcc = DungeonViewsType;
                DungeonViewsType = GUI.Toolbar(new Rect(Width(marginLeft + 60), Height(20), Width(340), Height(30)), DungeonViewsType, DungeonViews);
                if (toolbarAcc != DungeonViewsType && DungeonViewsType != 3)
                {
                    CurrentView = ShownView.Normal;
                }
                if (toolbarAcc != DungeonViewsType && DungeonViewsType == 2)
                {
                    App.State.CheckEquipsInCrafting();
                }
                if (GUI.Button(new Rect(Width(marginLeft + 480), Height(20), Width(120), Height(30)), "Items + Gems"))
                {
                    // Items are sorted by SortId and gems are initialised just before the
                    // inventory opens.
                    App.State.Ext.PetItems = App.State.Ext.PetItems.OrderBy(x => x.SortId).ToList();
                    CurrentView = ShownView.Inventory;
                    App.State.Ext.InitGems();
                }
                if (
                    GUI.Button(
                        new Rect(Width(marginLeft), Height(20), Width(50), Height(30)),
                        new GUIContent("?",
                            "Dungeons are a slow progress and can be a bit frustrating if you don't know what to do, but they also can be very rewarding if you invest more time into it. \nWhile most campaigns require a lot of growth and pet stats for good rewards, pets have different stats for dungeons and rewards are independent of the normal pet growth or stats.\nDungeons will list all available dungeons and Equip will list all pets from the party with their equips and options to change it.\n" +
                            "For more info click the '?' - Button.")))
                {
                    CurrentView = ShownView.FAQ;
                }
            }

            // The starter pack takes the whole content area and skips both the team strip and the
            // switch below.
            if (ShouldShowStarterDungeonPack && CurrentView != ShownView.DungeonResult)
                ShowStarterDungeonPack();
            else
            {
                // Equip views draw the equip panel for SelectedPet. Every other view except
                // result, FAQ and restart gets the team strip above its content.
                if (CurrentView == ShownView.EquipWeapon || CurrentView == ShownView.EquipArmor ||
                    CurrentView == ShownView.EquipRing)
                {
                    ShowEquipView(labelStyle, SelectedPet, false);
                }
                else if (CurrentView != ShownView.DungeonResult && CurrentView != ShownView.FAQ && CurrentView != ShownView.RestartDungeon)
                    ShowPetTeam(marginLeft, labelStyle);

                // This comes after the team strip, so on the pass when ShowSimulatedResult turns
                // true the strip has already been drawn once.
                if (ShowSimulatedResult)
                    CurrentView = ShownView.DungeonResult;

                // Views with no case here, such as the equip views, draw only what was drawn
                // above.
                switch (CurrentView)
                {
                    case ShownView.FAQ:
                        ShowFAQ(marginLeft, labelStyle);
                        return;
                    case ShownView.EvoInfo:
                    case ShownView.Normal:
                        if (DungeonViewsType == 0 || DungeonViewsType == 1)
                        {
                            // Start All is offered only when there is more than one party and at
                            // least one party is not in a dungeon.
                            bool hasFreeTeam = false;
                            foreach (var party in App.State.Ext.DungeonParties)
                            {
                                if (party.CurrentDungeon == DungeonTypes.None) hasFreeTeam = true;
                            }
                            if (App.State.Ext.DungeonParties.Count > 1 && hasFreeTeam &&
                                GUI.Button(new Rect(Width(marginLeft), Height(MarginTop - 35), Width(80), Height(30)),
                                    new GUIContent("Start All", "Starts all dungeons your teams can go into at once.\nOnly teams which are not already in a dungeon will do that.")))
                            {
                                CurrentView = ShownView.StartAll;
                            }
                            MarginTop += 5;
                        }
                        // Tab 0 lists dungeons, tab 1 infinity towers, tab 2 team equipment and
                        // tab 3 challenge dungeons.
                        if (DungeonViewsType == 0)
                            ShowDungeonList(marginLeft, labelStyle);
                        else if (DungeonViewsType == 1)
                            ShowInfinityTowerList(marginLeft, labelStyle);
                        else if (DungeonViewsType == 2)
                            ShowTeamEquip(marginLeft, labelStyle);
                        else if (DungeonViewsType == 3)
                            ShowChallengeDungeons(marginLeft, labelStyle);
                        return;
                    case ShownView.StartAll:
                        ShowStartAll(marginLeft, labelStyle);
                        return;
                    case ShownView.DungeonInfo:
                        ShowDungeonInfo(marginLeft, labelStyle);
                        return;
                    case ShownView.InfinityInfo:
                        ShowInfinityInfo(marginLeft, labelStyle);
                        return;
                    case ShownView.SelectPet:
                        ShowPetSelectDialog(marginLeft);
                        return;
                    case ShownView.SelectItem:
                    case ShownView.Inventory:
                        ShowItemList(marginLeft, labelStyle);
                        return;
                    case ShownView.AddItem:
                        ShowAddItem(marginLeft, labelStyle);
                        return;
                    case ShownView.DungeonResult:
                        ShowDungeonResult(marginLeft, labelStyle);
                        return;
                    case ShownView.RestartDungeon:
                        ShowRestartFeedDialog();
                        return;
                }
            }
        }

        /// <summary>
        /// Loads the faq_dungeon text asset on every call and shows it in a scroll area sized to
        /// the measured text. Back returns to Normal.
        /// </summary>
        private void ShowFAQ(int marginLeft, GUIStyle labelStyle)
        {
            if (GUI.Button(new Rect(Width(marginLeft + 550), Height(20), Width(60), Height(30)), "Back"))
            {
                CurrentView = ShownView.Normal;
            }
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 50), Width(300), Height(30)), new GUIContent("Info about Pet Dungeons and evolving", ""));
            string text = ((TextAsset)Resources.Load("faq_dungeon")).text;
            var h = new GUIStyle();
            h.richText = true;
            // The text is measured at the same width, Width(590), that the label uses below, so
            // the scroll content fits the wrapped text.
            int contentHeight = (int)labelStyle.CalcHeight(new GUIContent(text), Width(590));
            // The inner rect is Height(60) taller than the text, which leaves room at the bottom
            // of the scroll area.
            scrollPosition = GuiBase.TouchScrollView(new Rect(Width(10), Height(70), Width(630), Height(395)), scrollPosition, new Rect(0, Height(15), Width(610), contentHeight + Height(60)));
            // content
            labelStyle.fontStyle = FontStyle.Normal;
            labelStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(Width(20), Height(10), Width(590), contentHeight + Height(60)), text);
            GUI.EndScrollView();
        }
    }
}
