/*
 * Draws the pets page on each GUI pass and keeps the state it needs between passes. Show draws one
 * view per pass: the stone trades, the sort dialog, the dungeon or crafting tab, one visited pet,
 * or the grid of unlocked pets. The visited pet is kept as a PetType and looked up in
 * state.Ext.AllPets on every pass. The unlocked list is a cache, rebuilt after sorting or when its
 * count no longer matches App.State.Ext.UnlockedPetCount(). SetVisitedPet and a toolbar change
 * also reset the dungeon view, so a stale view is not carried into the new one.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The pets page: the list of unlocked pets, the page of a visited pet, the dungeon tab and
    /// the pet stone trades. Drawn below MainUi's menu bar.
    /// </summary>
    public class PetUi : GuiBase
    {
        public static PetUi Instance = new PetUi();

        /// <summary>
        /// Tab of a visited pet: 0 = overview, 1 = dungeon stats.
        /// </summary>
        public int ToolbarStatsType;

        /// <summary>
        /// While this is true, Show draws only the trades. The Trades button sets it and
        /// SetVisitedPet clears it.
        /// </summary>
        public bool ShowTrades;
        /// <summary>
        /// While this is true, Show draws the sort dialog instead of any tab. A sort choice or Back
        /// clears it.
        /// </summary>
        public bool ShouldShowSortDialog;

        private int toolbarPage;
        /// <summary>
        /// Kept as a type rather than a Pet reference, so the same pet stays visited after sorting
        /// replaces AllPets. None shows the pet list.
        /// </summary>
        private PetType visitedType = PetType.None;
        private List<Pet> unlockedPets = new List<Pet>();
        private Vector2 scrollPosition = Vector2.zero;
        private readonly string[] pages = { "Pets", "Dungeons", "Crafting" };
        private readonly string[] statsTypes = { "Overview", "Dungeon" };
        private readonly string[] sortOrders = { "Default", "Name", "Growth", "Level", "Class Level" };

        public void Init()
        {
            Init(App.State);
        }

        /// <summary>
        /// Refreshes the pet list and the visited pet after unlocks, finished dungeons or equip
        /// changes.
        /// </summary>
        public void Init(GameState state)
        {
            InitPetLists();
            // The dungeon and descriptions are refreshed only when the visited pet is found and
            // unlocked.
            Pet pet = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == visitedType);
            if (pet != null && pet.IsUnlocked)
            {
                pet.Dungeon.Init(state, pet);
                pet.SetDungeonDescription();
                state.Ext.SetEvoDescription(pet, state);
            }
        }

        public void InitPetLists()
        {
            unlockedPets = App.State.Ext.AllPets.Where(x => x.IsUnlocked).ToList();
        }

        /// <summary>
        /// Opens the page of this pet.
        /// </summary>
        public void SetVisitedPet(Pet pet)
        {
            // Tab 0 is needed because the visited pet is drawn only when neither the dungeon nor
            // the crafting tab is open. A null pet clears the visit and shows the list.
            toolbarPage = 0;
            visitedType = pet == null ? PetType.None : pet.TypeEnum;
            if (pet != null)
            {
                App.State.Ext.SetEvoDescription(pet, App.State);
            }
            ShowTrades = false;
            PetDungeonUi.Instance.CurrentView = ShownView.Normal;
        }

        /// <summary>
        /// Pets that are busy elsewhere leave their campaign.
        /// </summary>
        public void CancelCampaign()
        {
            // Only pets already in a campaign are checked. Crafting, a dungeon, RTI, a village
            // slot or a dungeon party slot above 0 each removes a pet from its campaign; other
            // pets stay.
            foreach (Pet pet in App.State.Ext.AllPets.Where(x => x.IsInCampaign))
            {
                if (pet.IsCrafting || pet.IsInDungeon || pet.IsInRTI || pet.VillageSlot != PetVillageSlot.None || pet.DungeonPartySlot > 0)
                {
                    pet.IsInCampaign = false;
                }
            }
        }

        public void Show()
        {
            GUIStyle labelStyle = LabelStyle;
            // GUIStyle is a class, so this sets the size on the object LabelStyle returns, which
            // is then passed to the views below.
            labelStyle.fontSize = FontSize(16);
            if (ShowTrades)
            {
                // Trades are drawn in their own group 40 down. The return skips the toolbar, so
                // nothing else is drawn while ShowTrades is set.
                GUI.BeginGroup(new Rect(0, Height(40), Width(960), Height(530)));
                PetStonePurchasesUi.Instance.Show(labelStyle);
                GUI.EndGroup();
                return;
            }

            int page = GUI.Toolbar(new Rect(Width(10), Height(45), Width(240), Height(30)), toolbarPage, pages);
            // A tab change clears the visited pet and the dungeon view, so the new tab starts at
            // its top level.
            if (page != toolbarPage)
            {
                toolbarPage = page;
                visitedType = PetType.None;
                PetDungeonUi.Instance.CurrentView = ShownView.Normal;
            }
            if (GUI.Button(new Rect(Width(260), Height(45), Width(100), Height(30)), new GUIContent("Trades", "Trade pet stones for items and upgrades.")))
            {
                PetStonePurchasesUi.Instance.Init(App.State);
                ShowTrades = true;
            }
            GUI.Label(new Rect(Width(380), Height(45), Width(300), Height(30)), "Pet Stones: " + App.State.Ext.PetStones.GuiText);

            if (ShouldShowSortDialog)
            {
                ShowSortDialog();
                return;
            }

            // Every view below is drawn inside this group, so their coordinates start 80 down.
            GUI.BeginGroup(new Rect(0, Height(80), Width(960), Height(490)));
            Pet visited = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == visitedType);
            if (toolbarPage == 1)
            {
                PetDungeonUi.Instance.ShowDungeonPage(10, labelStyle);
            }
            else if (toolbarPage == 2)
            {
                Dungeons.DungeonCraftingUi.Instance.ShowArea(10, labelStyle);
            }
            else if (visited != null)
            {
                ShowVisitedPet(labelStyle, visited);
            }
            else
            {
                ShowPetList();
            }
            GUI.EndGroup();
        }

        private void ShowPetList()
        {
            // Rebuilds the cache when the number of unlocked pets has changed since it was filled.
            if (unlockedPets.Count != App.State.Ext.UnlockedPetCount())
            {
                InitPetLists();
            }
            if (unlockedPets.Count == 0)
            {
                GUI.Label(new Rect(Width(10), Height(10), Width(600), Height(30)), "You have no pets yet.");
                return;
            }

            const int columns = 6;
            // Rows round up: 13 pets give (13 + 5) / 6 = 3 rows and a content height of 3 * 35 +
            // 10 = 115. The pet at index 7 sits in column 7 % 6 = 1 and row 7 / 6 = 1, at x 160
            // and y 40.
            int rows = (unlockedPets.Count + columns - 1) / columns;
            scrollPosition = TouchScrollView(new Rect(0, 0, Width(950), Height(480)), scrollPosition, new Rect(0, 0, Width(920), Height(rows * 35 + 10)));
            for (int i = 0; i < unlockedPets.Count; i++)
            {
                Pet pet = unlockedPets[i];
                Rect rect = new Rect(Width(10 + i % columns * 150), Height(5 + i / columns * 35), Width(145), Height(30));
                if (GUI.Button(rect, new GUIContent(pet.Name, pet.Description)))
                {
                    SetVisitedPet(pet);
                }
            }
            GUI.EndScrollView();
        }

        private void ShowVisitedPet(GUIStyle labelStyle, Pet pet)
        {
            if (GUI.Button(new Rect(Width(10), 0, Width(80), Height(30)), "Back"))
            {
                // The return skips the rest of this pass, so the page is not drawn for a pet that
                // was just left.
                visitedType = PetType.None;
                PetDungeonUi.Instance.CurrentView = ShownView.Normal;
                return;
            }
            GUI.Label(new Rect(Width(100), 0, Width(290), Height(30)), pet.Name);
            ToolbarStatsType = GUI.Toolbar(new Rect(Width(400), 0, Width(240), Height(30)), ToolbarStatsType, statsTypes);
            // Tab 1 hands the whole view to the dungeon stats; the overview below is drawn only
            // for tab 0.
            if (ToolbarStatsType == 1)
            {
                PetDungeonUi.Instance.ShowPetStats(labelStyle, pet);
                return;
            }

            // The first match wins in this order, so a pet in a dungeon shows that even if it is
            // also in a team. The village line prefers ActionDesc and falls back to the slot name.
            string doing = "Free";
            if (pet.IsInDungeon)
            {
                doing = "In a dungeon";
            }
            else if (pet.IsCrafting)
            {
                doing = "Crafting";
            }
            else if (pet.IsInRTI)
            {
                doing = "In RTI";
            }
            else if (pet.VillageSlot != PetVillageSlot.None)
            {
                doing = "Village: " + (string.IsNullOrEmpty(pet.ActionDesc) ? pet.VillageSlot.ToString() : pet.ActionDesc);
            }
            else if (pet.DungeonPartySlot > 0)
            {
                doing = "In a dungeon team";
            }
            GUI.Label(new Rect(Width(10), Height(40), Width(75), Height(75)), pet.Image);
            GUI.Label(new Rect(Width(100), Height(40), Width(500), Height(200)),
                pet.Description + "\nLevel: " + pet.Level.GuiText + "\nShadow clones: " + pet.ShadowCloneCount.GuiText + "\n" + doing);
        }

        private void ShowSortDialog()
        {
            GUI.Label(new Rect(Width(10), Height(85), Width(300), Height(30)), "Sort your pets by");
            // Passing -1 on every pass keeps nothing selected, so choice is 0 or more only in the
            // pass where a button is clicked. The index follows sortOrders.
            int choice = GUI.SelectionGrid(new Rect(Width(10), Height(115), Width(600), Height(30)), -1, sortOrders, sortOrders.Length);
            if (choice >= 0)
            {
                SortPets(choice);
                ShouldShowSortDialog = false;
            }
            if (GUI.Button(new Rect(Width(10), Height(155), Width(80), Height(30)), "Back"))
            {
                ShouldShowSortDialog = false;
            }
        }

        private void SortPets(int order)
        {
            GameState state = App.State;
            List<Pet> pets = state.Ext.AllPets;
            // Cases match sortOrders: 1 sorts by name, 2 by total growth, 3 by dungeon level and 4
            // by class level, the last three highest first. 0 and any other value sort by the pet
            // type's enum number. OrderBy is stable, so pets with equal keys keep their previous
            // order.
            switch (order)
            {
                case 1:
                    pets = pets.OrderBy(x => x.Name).ToList();
                    break;
                case 2:
                    pets = pets.OrderByDescending(x => x.GetTotalGrowth(state).Double).ToList();
                    break;
                case 3:
                    pets = pets.OrderByDescending(x => x.Dungeon.Level.Double).ToList();
                    break;
                case 4:
                    pets = pets.OrderByDescending(x => x.Dungeon.Class.Level.Double).ToList();
                    break;
                default:
                    pets = pets.OrderBy(x => (int) x.TypeEnum).ToList();
                    break;
            }
            // A new list replaces AllPets instead of the old one being sorted in place. The cache
            // is then rebuilt so the grid shows the new order.
            state.Ext.AllPets = pets;
            InitPetLists();
        }
    }
}
