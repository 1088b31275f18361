/*
 * Draws the pet village panel on each GUI pass. While fewer than 10 pets are unlocked and the
 * museum has no statues it shows only a lock message; otherwise it draws a 660x480 group and hands
 * drawing to the screen picked by CurrentTab. The village map draws every tile in three layered
 * passes, then an invisible button on each of the 192 grid cells that selects that cell and opens
 * the tile options panel. That panel changes App.State.Village through SetTile, SetPet, the flip
 * flags and the background index. SetupTab is the entry into a building screen: it sets CurrentTab
 * and calls that screen's Init before its Show is first drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;

namespace Assets.Scripts.PetVillage
{
    public class PetVillageUi : GuiBase
    {
        /// <summary>
        /// Single shared instance; CurrentTab, SelectedTileIndex and the scroll state live on it,
        /// so every caller sees the same panel state.
        /// </summary>
        public static PetVillageUi Instance = new PetVillageUi();
        public static Vector2 ScrollPosition = Vector2.zero;
        public static Vector2 PetsScrollPosition = Vector2.zero;
        protected int ScrollViewHeight;
        /// <summary>
        /// Toolbar labels; the toolbar's index in leftToolbarInt picks the list shown and what Flip
        /// affects: 0 buildings, 1 decos, 2 pets.
        /// </summary>
        private string[] toolbarLeftStrings = { "Buildings", "Decos", "Pets" };
        private int MarginTop;
        private Texture2D Background;

        public TileType CurrentTab;
        private int leftToolbarInt;

        private Vector2 ScrollTileOptions;
        public int SelectedTileIndex;
        /// <summary>
        /// Content height for whichever list was drawn last, measured while drawing it and used as
        /// the scroll view's content height on the next pass; all three lists share it.
        /// </summary>
        private int ScrollHeight;

        /// <summary>
        /// Loads the map background for Village.BG values 0, 1 or 2; any other value leaves
        /// Background unchanged. It also initialises four of the building screens; the others are
        /// initialised by SetupTab when they are entered.
        /// </summary>
        public void Init(GameState state)
        {
            if (state.Village.BG == 0)
                Background = (Texture2D)Resources.Load("Gui/village/Background", typeof(Texture2D));
            if (state.Village.BG == 1)
                Background = (Texture2D)Resources.Load("Gui/village/Background1", typeof(Texture2D));
            if (state.Village.BG == 2)
                Background = (Texture2D)Resources.Load("Gui/village/Background2", typeof(Texture2D));

            FishingUi.Instance.Init(state);
            TavernUi.Instance.Init(state);
            DojoUi.Instance.Init(state);
            StrategyRoomUi.Instance.Init(state);
        }

        public void Show()
        {
            // The skin's shared Label style is changed here and passed down to every sub-screen,
            // so each change to it must be undone before the pass ends.
            var labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.fontSize = FontSize(16);
            MarginTop = 10;

            // Both conditions must hold for the lock: for example, 5 unlocked pets with one museum
            // statue still opens the village.
            if (App.State.Statistic.UnlockedPets < 10 &&
                App.State.Village.Museum.Statues.Count < 1)
            {
                GUI.Box(new Rect(Width(290), Height(110), Width(660), Height(480)), "");
                labelStyle.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(Width(310), Height(150), Width(640), Height(30)),
                    "You need to have at least 10 pets to unlock this.", labelStyle);
            }
            else
            {
                labelStyle.alignment = TextAnchor.UpperLeft;
                labelStyle.fontStyle = FontStyle.Normal;
                GUI.BeginGroup(new Rect(Width(290), Height(110), Width(660), Height(480)));
                GUI.Box(new Rect(Width(0), Height(0), Width(660), Height(480)), "");
                var top = MarginTop;
                var left = 20;

                // TileType.None is the village map; each building screen draws inside the same
                // group at the same offsets. A tab value with no case draws only the empty box.
                switch (CurrentTab)
                {
                    case TileType.None:
                        ShowBuildings(labelStyle, left, top);
                        break;
                    case TileType.Fishing:
                        FishingUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.Tavern:
                        TavernUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.VillageCenter:
                        VillageCenterUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.Dojo:
                        DojoUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.MaterialFactory:
                        MaterialFactoryUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.SnackBar:
                        SnackBarUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.Forge:
                        ForgeUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.AlchemyHut:
                        AlchemyHutUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.Tailor:
                        TailorUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.HuntersGuild:
                        HuntersGuildUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.CrystalTower:
                        CrystalTowerUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.StrategyRoom:
                        StrategyRoomUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.BattleTent:
                        BattleTentUi.Instance.Show(labelStyle, left, top);
                        break;
                    case TileType.Museum:
                        MuseumUi.Instance.Show(labelStyle, left, top);
                        break;
                }

                labelStyle.alignment = TextAnchor.UpperCenter;
                
                // Inside a building screen a Village button returns to the map, and a column of
                // icons on the right switches directly between buildings.
                if (CurrentTab != TileType.None)
                {
                    if (GUI.Button(new Rect(Width(525), Height(10), Width(80), Height(30)),
                        new GUIContent("Village")))
                    {
                        CurrentTab = TileType.None;
                    }

                    // Only unlocked base buildings get an icon. Rows stack 35 units apart starting
                    // at MarginTop, so the nth unlocked building sits at 10 + 35*(n-1).
                    foreach (var building in App.State.Village.BaseBuildings)
                    {
                        if (building.IsUnlocked())
                        {
                            if (GUI.Button(
                                new Rect(Width(615), Height(top), Width(35), Height(30)),
                                new GUIContent("", building.Name + "\n" + building.Description)))
                            {
                                SetupTab(building.LayerTop);
                            }

                            // Drawn after the empty tooltip button so the building image appears
                            // over it.
                            GUI.Label(new Rect(Width(618), Height(top + 2), Width(30), Height(30)),
                                new GUIContent(building.ImageTop));
                            top += 35;
                        }
                    }
                }

                labelStyle.alignment = TextAnchor.UpperLeft;
                GUI.EndGroup();
            }
        }

        /// <summary>
        /// Sets the tab and calls that building screen's Init so it shows current state when
        /// opened; a tab with no case, such as None, only changes CurrentTab.
        /// </summary>
        void SetupTab(TileType newTab)
        {
            CurrentTab = newTab;
            switch (CurrentTab)
            {
                case TileType.Fishing:
                    FishingUi.Instance.Init(App.State);
                    break;
                case TileType.Tavern:
                    TavernUi.Instance.Init(App.State);
                    break;
                case TileType.VillageCenter:
                    VillageCenterUi.Instance.Init(App.State);
                    break;
                case TileType.Dojo:
                    DojoUi.Instance.Init(App.State);
                    break;
                case TileType.MaterialFactory:
                    MaterialFactoryUi.Instance.Init(App.State);
                    break;
                case TileType.SnackBar:
                    SnackBarUi.Instance.Init(App.State);
                    break;
                case TileType.Forge:
                    ForgeUi.Instance.Init(App.State);
                    break;
                case TileType.AlchemyHut:
                    AlchemyHutUi.Instance.Init(App.State);
                    break;
                case TileType.Tailor:
                    TailorUi.Instance.Init(App.State);
                    break;
                case TileType.HuntersGuild:
                    HuntersGuildUi.Instance.Init(App.State);
                    break;
                case TileType.CrystalTower:
                    CrystalTowerUi.Instance.Init(App.State);
                    break;
                case TileType.StrategyRoom:
                    StrategyRoomUi.Instance.Init(App.State);
                    break;
                case TileType.BattleTent:
                    BattleTentUi.Instance.Init(App.State);
                    break;
                case TileType.Museum:
                    MuseumUi.Instance.Init(App.State);
                    break;
            }
        }

        /// <summary>
        /// Draws one tile at its grid cell for one layer: 1 bottom image, 2 top image, 3 pet, and
        /// any other value no image. The name label and the optional click area are drawn on every
        /// call, whatever the layer.
        /// </summary>
        private void DrawTile(VillageTile tile, int left, int top, int layer, Action action = null)
        {
            var name = tile.Name;
            // The name is blanked when the setting hides names or when LayerTop is 0 or 100 or
            // higher.
            if (App.State.GameSettings.HideBuildingNames || (int)tile.LayerTop >= 100 || (int)tile.LayerTop == 0)
                name = "";

            // Positions are 1-based, eight per row, 88 units apart, with rows 21 units apart and
            // odd rows pushed right by 44, giving a staggered grid. Example: Position 10 gives
            // column 1 and row 1, so left + 88 + 44 = left + 132 and top + 21.
            left = left + ((tile.Position - 1) %8) * 88;
            int bottomCorrection = ((tile.Position - 1) /8);
            top = top + (bottomCorrection * 21);
            if (bottomCorrection %2 == 1)
                left = left + 44;

            // An empty GUIStyle makes the 44x44 click area invisible; the action runs only on the
            // pass where the button reports a click.
            if (action != null && GUI.Button(new Rect(Width(left + 23), Height(top + 1), Width(44), Height(44)), new GUIContent(""), new GUIStyle()))
            {
                action.Invoke();
            }

            // Scale applied to the texture pixel sizes of the tile images.
            float zoom = .2933333f;
            if (tile.ImageBottom != null && layer == 1)
            {
                // When flipped, a negative width with x moved right by the image width draws the
                // texture mirrored in the same place.
                if (!tile.BottomFlipped)
                    GUI.DrawTexture(new Rect(Width(left), Height(top), Width(tile.ImageBottom.width * zoom), Height(tile.ImageBottom.height * zoom)),
                        tile.ImageBottom);
                else
                    GUI.DrawTexture(new Rect(Width(left + tile.ImageBottom.width * zoom), Height(top), Width(tile.ImageBottom.width * zoom * -1), Height(tile.ImageBottom.height * zoom)),
                        tile.ImageBottom);
            }

            if (tile.ImageTop != null && layer == 2)
            {
                float height = tile.ImageTop.height * zoom;
                float width = tile.ImageTop.width * zoom;
                // Top images are anchored at the bottom: a 145-pixel-tall image starts at top, and
                // taller ones extend upward. Example: a height of 345 raises it by 200 * 0.2933 ≈
                // 58.7 units.
                float topHeight = (top - (tile.ImageTop.height - 145) * zoom);
                float leftWidth = left;

                if (tile.LayerTop == TileType.VillageCenter)
                {
                    // The village center image is shifted left by 150 * zoom, about 44 units.
                    leftWidth -= 150 * zoom;
                }

                if (tile.TopFlipped)
                {
                    GUI.DrawTexture(new Rect(Width(leftWidth + tile.ImageTop.width * zoom), Height(topHeight),
                            Width(tile.ImageTop.width * zoom * -1), Height(tile.ImageTop.height * zoom)),
                        tile.ImageTop);
                }
                else
                {
                    GUI.DrawTexture(
                        new Rect(Width(leftWidth), Height(topHeight),
                            Width(width), Height(height)),
                        tile.ImageTop);
                }
            }

            if (tile.PetImage != null && layer == 3)
                if (tile.PetFlipped)
                {
                    // The same mirroring as the other layers: x moves to left + 60 with a width of
                    // -30, so the flipped pet covers the same 30-unit span as the unflipped one.
                    GUI.DrawTexture(new Rect(Width(left + 60), Height(top), Width(-30), Height(30)), tile.PetImage);
                }
                else
                {
                    GUI.DrawTexture(new Rect(Width(left + 30), Height(top), Width(30), Height(30)), tile.PetImage);
                }

            GUI.Label(new Rect(Width(left - 5), Height(top + 30), Width(100), Height(50)), new GUIContent(name, ""));
        }

        /// <summary>
        /// Draws the village map. Each layer is drawn for all tiles before the next one starts, so
        /// every bottom image lies under every top image and every pet lies on top, whatever order
        /// the tiles are stored in.
        /// </summary>
        private void ShowBuildings(GUIStyle labelStyle, int left, int top)
        {
            GUI.DrawTexture(new Rect(Width(0), Height(0), Width(660), Height(480)),
                        Background);
            labelStyle.alignment = TextAnchor.UpperCenter;
            labelStyle.normal.textColor = Color.black;
            labelStyle.fontSize = FontSize(12);

            // Moves the grid origin up and left from the group's content offset.
            left -= 60;
            top -= 35;

            foreach (var tile in App.State.Village.Tiles)
            {
                DrawTile(tile, left, top, 1);
            }

            foreach (var tile in App.State.Village.Tiles)
            {
                Action action = null;
                // Only building tiles get a click area in the top-image pass; clicking one enters
                // that building's screen.
                if (tile.IsBuilding)
                    action = () =>
                    {
                        SetupTab(tile.LayerTop);
                    };
                DrawTile(tile, left, top, 2, action);
            }

            foreach (var tile in App.State.Village.Tiles)
            {
                DrawTile(tile, left, top, 3);
            }

            // Draws cells 1 to 192, which is 24 rows of 8. The cells are fresh tiles with no
            // images, used only for their click areas. The closure captures the loop variable i,
            // but it runs inside DrawTile during the same iteration, so it reads the cell being
            // drawn.
            for (int i = 1; i < 193; i++)
            {
                var tile = new VillageTile {Position = i};
                DrawTile(tile, left, top, 0, () =>
                {
                    SelectedTileIndex = i;
                    ShowTileOptions();
                });
            }

            // SelectedTileIndex 0 means no cell is selected (Back sets it to 0). Otherwise a
            // Selector tile is drawn over the chosen cell in the top-image layer.
            if (SelectedTileIndex > 0)
            {
                DrawTile(
                    new VillageTile
                    {
                        Position = SelectedTileIndex,
                        LayerTop = TileType.Selector
                    }, left, top, 2);
            }

            // Restores the shared label style changed at the start of this method.
            labelStyle.alignment = TextAnchor.UpperLeft;
            labelStyle.normal.textColor = Gui.Gui.MainColor;
        }

        /// <summary>
        /// Draws the left-side editing panel for the cell in SelectedTileIndex: the tab toolbar,
        /// Back and Flip buttons, and then the list for the chosen tab.
        /// </summary>
        public void ShowTileOptions()
        {
            var left = 25;
            var top = 120;

            leftToolbarInt = GUI.Toolbar(new Rect(Width(left), Height(top), Width(245), Height(30)), leftToolbarInt, toolbarLeftStrings);
            // These three labels have no text and lie over the toolbar's segments at offsets 0, 80
            // and 160, so each segment gets its own tooltip.
            GUI.Label(new Rect(Width(left + 160), Height(top), Width(80), Height(30)),
                            new GUIContent("", "The pets in the village are purely as deco, do nothing and won't hinder any action they do. \nTo let them do work in the village, click on the buildings and add pets there."));
            GUI.Label(new Rect(Width(left + 80), Height(top), Width(80), Height(30)),
                new GUIContent("", "This is pure deco for no cost so you can customize your village, other than that the tiles here have no function."));
            GUI.Label(new Rect(Width(left), Height(top), Width(80), Height(30)),
                new GUIContent("", "The buildings are the main part in the village and give gameplay value to your village. Buildings can be placed, have a building cost and when you click it on the map you can enter the buildings and see their function."));
            top += 45;

            if (GUI.Button(new Rect(Width(left + 145), Height(top), Width(100), Height(30)), new GUIContent("Back")))
            {
                SelectedTileIndex = 0;
            }
            if (GUI.Button(new Rect(Width(left), Height(top), Width(100), Height(30)),
                new GUIContent("Flip", "Flips the tile so it points to the other side. \nIf the building tab is open, it would only flip a building, if the deco tab is open it flips decos and if the pet tab is open, it flips only the pet.")))
            {
                // Only a tile already stored at the selected position can be flipped; an empty
                // cell leaves nothing to flip.
                var currentTile = App.State.Village.Tiles.FirstOrDefault(x => x.Position == SelectedTileIndex);
                if (currentTile != null)
                {
                    if (leftToolbarInt == 0)
                        currentTile.TopFlipped = !currentTile.TopFlipped;
                    else if (leftToolbarInt == 2)
                        currentTile.PetFlipped = !currentTile.PetFlipped;
                    else if (leftToolbarInt == 1)
                    {
                        // On the deco tab the flooring layer is flipped if there is one, otherwise
                        // the top layer.
                        if (currentTile.LayerBottom != TileType.None)
                            currentTile.BottomFlipped = !currentTile.BottomFlipped;
                        else if (currentTile.LayerTop != TileType.None)
                            currentTile.TopFlipped = !currentTile.TopFlipped;
                    }
                }
            }
            top += 40;
            if (leftToolbarInt == 0)
                ShowBuildingList(left, top);
            else if (leftToolbarInt == 1)
                ShowDecoList(left, top);
            else if (leftToolbarInt == 2)
                ShowPetList(left, top);
        }

        /// <summary>
        /// Lists unlocked pets; clicking one places it on the selected cell through SetPet, and
        /// Remove passes null.
        /// </summary>
        void ShowPetList(int left, int top)
        {
            if (GUI.Button(new Rect(Width(left), Height(top), Width(100), Height(30)), new GUIContent("Remove", "Removes the pet from the selected tile.")))
            {
                App.State.Village.SetPet(null, SelectedTileIndex);
            }
            top += 40;

            // The content height is the one measured on the previous pass, so the first pass after
            // switching lists uses the last list's height.
            ScrollTileOptions = TouchScrollView(new Rect(Width(left), Height(top), Width(245), Height(335)), ScrollTileOptions, new Rect(0, Height(0), Width(225), Height(ScrollHeight)));
            // Rows inside the scroll view are positioned relative to its content, so layout
            // restarts at 0.
            top = 0;
            foreach (var pet in App.State.Ext.AllPets)
            {
                if (pet.IsUnlocked)
                {
                    GUI.Label(new Rect(Width(0), Height(top), Width(30), Height(30)), new GUIContent(pet.Image));
                    if (GUI.Button(new Rect(Width(40), Height(top), Width(150), Height(30)), new GUIContent(pet.Name)))
                    {
                        App.State.Village.SetPet(pet, SelectedTileIndex);
                    }
                    top += 35;
                }
            }
            // 35 units per listed row, saved for the next pass's scroll view.
            ScrollHeight = top;
            GUI.EndScrollView();
        }

        void ShowDecoList(int left, int top)
        {
            if (GUI.Button(new Rect(Width(left), Height(top), Width(100), Height(30)), new GUIContent("Remove", "Removes all decos from the selected tile.")))
            {
                // Passing null to SetTile is the removal case for the selected cell.
                App.State.Village.SetTile(App.State, null, SelectedTileIndex);
            }
            if (GUI.Button(new Rect(Width(left + 110), Height(top), Width(40), Height(30)), new GUIContent("Bg1", "Sets the background to green.")))
            {
                App.State.Village.BG = 0;
                // Init is run again so Background is reloaded for the new BG value; this also
                // re-initialises the four building screens that Init covers.
                Init(App.State);
            }
            if (GUI.Button(new Rect(Width(left + 155), Height(top), Width(40), Height(30)), new GUIContent("Bg2", "Sets the background to a darker green.")))
            {
                App.State.Village.BG = 1;
                Init(App.State);
            }
            if (GUI.Button(new Rect(Width(left + 200), Height(top), Width(40), Height(30)), new GUIContent("Bg3", "Sets the background to gray.")))
            {
                App.State.Village.BG = 2;
                Init(App.State);
            }
            top += 40;

            ScrollTileOptions = TouchScrollView(new Rect(Width(left), Height(top), Width(245), Height(335)), ScrollTileOptions, new Rect(0, Height(0), Width(225), Height(ScrollHeight)));
            top = 0;
            foreach (var item in App.State.Village.BaseDecorations)
            {
                // Decorations with no top image show their bottom image as the icon.
                var image = item.ImageTop;
                if (image == null)
                    image = item.ImageBottom;
                GUI.Label(new Rect(Width(0), Height(top), Width(30), Height(30)), new GUIContent(image));
                // The replacement changes only the shown label; the item passed to SetTile is
                // unchanged.
                if (GUI.Button(new Rect(Width(40), Height(top), Width(150), Height(30)), new GUIContent(item.Name.Replace("Tile", "Flooring"))))
                {
                    App.State.Village.SetTile(App.State, item, SelectedTileIndex);
                }
                top += 35;
            }
            ScrollHeight = top;
            GUI.EndScrollView();
        }

        /// <summary>
        /// Lists the base buildings for placement on the selected cell and offers a confirmed reset
        /// of the whole layout.
        /// </summary>
        void ShowBuildingList(int left, int top)
        {
            if (GUI.Button(new Rect(Width(left), Height(top), Width(100), Height(30)), new GUIContent("Clear All", "Clears the whole village back to its default layout.")))
            {
                ShowDialog("Clear All", "Do you really want to clear the whole village layout? This is not revertable!",
                    () =>
                    {
                        // On Yes the tile list is replaced with an empty one before both Init
                        // overloads run, in this order; No does nothing.
                        App.State.Village.Tiles = new List<VillageTile>();
                        App.State.Village.Init();
                        App.State.Village.Init(App.State);
                    },
                    () => { }, "Yes", "No", false, false);
            }
            top += 40;
            ScrollTileOptions = TouchScrollView(new Rect(Width(left), Height(top), Width(245), Height(335)), ScrollTileOptions, new Rect(0, Height(0), Width(225), Height(ScrollHeight)));
            top = 0;

            foreach (var item in App.State.Village.BaseBuildings)
            {
                GUI.Label(new Rect(Width(0), Height(top), Width(30), Height(30)), new GUIContent(item.ImageTop));
                if (GUI.Button(new Rect(Width(40), Height(top), Width(150), Height(30)), new GUIContent(item.Name, item.Description)))
                {
                    App.State.Village.SetTile(App.State, item, SelectedTileIndex);
                }
                top += 35;
            }
            ScrollHeight = top;
            GUI.EndScrollView();
        }
    }
}
