/*
 * Draws the pet dungeon inventory panel with Unity's immediate-mode GUI, so every control is
 * rebuilt and checked for clicks on each GUI pass. When a gem has been picked for upgrading, the
 * whole panel is replaced by UpgradeGem. Otherwise it draws the navigation, sorting and party
 * controls, then one of three tabs chosen by InventoryViewsType: usable items, gems, or infinity
 * tower points with tier 4 item purchases. MarginTop is a shared layout cursor that each row moves
 * down, and SvHeight is worked out from it at the end of a pass to size the scroll content on the
 * next pass. Purchases, conversions and destruction only happen inside ShowDialog callbacks, which
 * run later when the player confirms.
 */
using System.Linq;
using UnityEngine;
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Pet = Assets.Scripts.Data.Pet;
using System.Collections.Generic;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Renders the item, gem or points tab for the current view, starting at marginLeft.
        /// labelStyle is changed for count labels and set back to upper-left, size 14, afterwards,
        /// so later labels that use the same style keep those settings.
        /// </summary>
        private void ShowItemList(int marginLeft, GUIStyle labelStyle)
        {
            // Moves the layout cursor 10 units up before anything is placed; every control below
            // is positioned relative to this adjusted MarginTop.
            MarginTop -= 10;

            // A selected gem switches the panel to the upgrade screen and skips everything else.
            // GemToUpgrade is set further down when a gem with a Count of at least 2 is clicked.
            if (GemToUpgrade != null)
            {
                UpgradeGem(marginLeft, labelStyle);
                return;
            }

            // Back is drawn in every view and only switches CurrentView to Normal; the rest of
            // this pass still draws with the old view.
            if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop), Width(75), Height(30)), "Back"))
                CurrentView = ShownView.Normal;

            // Sorting is only offered on the items tab while in the Inventory or SelectItem view.
            // Each button replaces the stored PetItems list with a sorted copy, so the new order
            // persists and is used by the item grid below.
            if (InventoryViewsType == 0 && (CurrentView == ShownView.Inventory || CurrentView == ShownView.SelectItem))
            {
                GUI.Label(new Rect(Width(marginLeft + 320), Height(MarginTop + 70), Width(75), Height(30)), "Sort by");
                if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop + 100), Width(80), Height(30)), "Default"))
                    App.State.Ext.PetItems = App.State.Ext.PetItems.OrderBy(x => x.SortId).ToList();
                if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop + 135), Width(80), Height(30)), "Element"))
                    App.State.Ext.PetItems = App.State.Ext.PetItems.OrderBy(x => x.Element).ToList();
                if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop + 170), Width(80), Height(30)), "Name"))
                    App.State.Ext.PetItems = App.State.Ext.PetItems.OrderBy(x => x.Name).ToList();
            }

            // Any view other than Inventory picks an item for a party. Remove clears the party's
            // item through RemoveItemFromParty and returns to Normal. The tab index is forced to 0
            // so that only the item grid is shown there.
            if (CurrentView != ShownView.Inventory)
            {
                if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop + 35), Width(75), Height(30)), "Remove"))
                {
                    RemoveItemFromParty();
                    CurrentView = ShownView.Normal;
                }

                InventoryViewsType = 0;
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(120), Height(30)), new GUIContent("Select Item", "The items you take with you into the dungeons will be used only if you need them."));
            }
            else
            {
                // GUI.Toolbar returns the index of the selected tab label from InventoryViews.
                // Index 0 is items, 1 is gems and 2 is tower points, matching the branches below.
                InventoryViewsType = GUI.Toolbar(new Rect(Width(marginLeft), Height(MarginTop), Width(250), Height(30)), InventoryViewsType, InventoryViews);
                if (InventoryViewsType == 1)
                {
                    // The cape trade is only on the gems tab. It costs 2000 level-1 gems of each
                    // of the five elements.
                    if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop + 35), Width(75), Height(60)), new GUIContent(CapeImage, "Trade 2000 gems of each element for an Alchemist Cape. An Alchemist can create Tier 3 materials with it equipped.")))
                    {
                        // Each element is looked up as the first level-1 gem of that type. A
                        // missing stack or a Count under 2000 clears hasEnough. For example, fire
                        // at 1999 with the rest at 5000 is enough to show the "need 2000" toast.
                        bool hasEnough = true;
                        Gem neutral = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Neutral && x.Level == 1);
                        if (neutral == null || neutral.Count < 2000)
                            hasEnough = false;
                        Gem fire = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Fire && x.Level == 1);
                        if (fire == null || fire.Count < 2000)
                            hasEnough = false;
                        Gem water = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Water && x.Level == 1);
                        if (water == null || water.Count < 2000)
                            hasEnough = false;
                        Gem earth = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Earth && x.Level == 1);
                        if (earth == null || earth.Count < 2000)
                            hasEnough = false;
                        Gem wind = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Wind && x.Level == 1);
                        if (wind == null || wind.Count < 2000)
                            hasEnough = false;

                        // Gems are checked before capacity. With enough gems, the cape is refused
                        // while PetEquips.Count has reached PremiumBoni.MaxEquipSlots.
                        if (!hasEnough)
                            ShowToast("You need to have at least 2000 level 1 gems of each element!");
                        else if (App.State.PremiumBoni.MaxEquipSlots <= App.State.Ext.PetEquips.Count)
                            ShowToast("Your inventory is full!");
                        else
                            ShowDialog("Buy an Alchemist Cape?", "Do you want to spend 2000 level 1 gems of each element for a Alchemist Cape?", () =>
                            {
                                // Runs only when the dialog is confirmed. It subtracts from the
                                // same Gem objects that were found when the button was clicked.
                                neutral.Count -= 2000;
                                fire.Count -= 2000;
                                water.Count -= 2000;
                                earth.Count -= 2000;
                                wind.Count -= 2000;

                                // The cape is always created at tier 3 and SSS quality, and Init
                                // is called on it before it is stored.
                                PetEquip newGear = new PetEquip
                                {
                                    Type = Equips.AlchemistCape,
                                    Tier = 3,
                                    Quality = Qualities.SSS
                                };
                                newGear.Init();
                                App.State.Ext.PetEquips.Add(newGear);
                                // After the cape is added, the crafting UI's experience text is
                                // cleared, the new gear becomes FinishedEquip, and SetPetEquipId
                                // is called with it.
                                DungeonCraftingUi.Instance.CraftingExpText = "";
                                FinishedEquip = newGear;
                                App.State.GameSettings.SetPetEquipId(newGear);
                            });
                    }


                    // The && means the party slot button is not even drawn once GemExtraSlot is
                    // true, so the slot can only be bought once.
                    if (!App.State.Ext.GemExtraSlot && GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop + 100), Width(75), Height(60)), new GUIContent("Party\nSlot", "Trade 2000 gems of each element for an extra party slot so you can go into more dungeons at once. You still need enough pets for that.")))
                    {
                        // The same five level-1 gem checks as the cape, at 2000 each. No inventory
                        // limit applies here.
                        bool hasEnough = true;
                        Gem neutral = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Neutral && x.Level == 1);
                        if (neutral == null || neutral.Count < 2000)
                            hasEnough = false;
                        Gem fire = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Fire && x.Level == 1);
                        if (fire == null || fire.Count < 2000)
                            hasEnough = false;
                        Gem water = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Water && x.Level == 1);
                        if (water == null || water.Count < 2000)
                            hasEnough = false;
                        Gem earth = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Earth && x.Level == 1);
                        if (earth == null || earth.Count < 2000)
                            hasEnough = false;
                        Gem wind = App.State.Ext.Gems.FirstOrDefault(x => x.Type == Elements.Wind && x.Level == 1);
                        if (wind == null || wind.Count < 2000)
                            hasEnough = false;

                        if (!hasEnough)
                            ShowToast("You need to have at least 2000 level 1 gems of each element!");
                        else
                            ShowDialog("Buy a party slot?", "Do you want to spend 2000 level 1 gems of each element for a party slot?", () =>
                            {
                                // Like the cape, this deducts from the gem objects captured at
                                // click time and then sets the flag that hides this button.
                                neutral.Count -= 2000;
                                fire.Count -= 2000;
                                water.Count -= 2000;
                                earth.Count -= 2000;
                                wind.Count -= 2000;

                                App.State.Ext.GemExtraSlot = true;
                            });
                    }
                }
            }

            // Labels with empty text and only a tooltip, placed over the toolbar area, to explain
            // the items and gems tabs on hover.
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(80), Height(30)), new GUIContent("", "All the dungeon related items you currently have."));
            GUI.Label(new Rect(Width(marginLeft + 85), Height(MarginTop), Width(100), Height(30)), new GUIContent("", "All gems you currently have. You can use gems to improve equipment."));
            // Moves below the header row so the tab contents start 40 units lower.
            MarginTop += 40;

            if (InventoryViewsType == 0)
            {
                // Builds a fresh display list on every pass. Only PetItems with a positive Count
                // are kept, so a stack reduced to 0 disappears on the next pass.
                List<Item> items = new List<Item>();
                foreach (Item item in App.State.Ext.PetItems)
                {
                    if (item.Count > 0)
                        items.Add(item);
                }

                // Food is stored as separate counters rather than in PetItems. Each positive
                // counter is wrapped in a new Item of the matching type with that Count and added
                // after the pet items.
                if ((CDouble)App.State.Ext.PunyFood > 0) items.Add(new Item(Items.PunyFood) { Count = App.State.Ext.PunyFood });
                if ((CDouble)App.State.Ext.StrongFood > 0) items.Add(new Item(Items.StrongFood) { Count = App.State.Ext.StrongFood });
                if ((CDouble)App.State.Ext.MightyFood > 0) items.Add(new Item(Items.MightyFood) { Count = App.State.Ext.MightyFood });
                if ((CDouble)App.State.Ext.Chocolate > 0) items.Add(new Item(Items.Chocolate) { Count = App.State.Ext.Chocolate });

                // An empty list shows a message instead of opening a scroll view, so EndScrollView
                // is only called in the branch that began one.
                if (items.Count == 0)
                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 10), Width(300), Height(30)), new GUIContent("You don't have any useable items.", ""));
                else
                {
                    // Shows a 350-high window over content whose height is the SvHeight computed
                    // on the previous pass.
                    scrollPosition = TouchScrollView(new Rect(Width(0), Height(MarginTop), Width(340), Height(350)), scrollPosition, new Rect(0, Height(MarginTop), Width(315), Height(SvHeight)));

                    // Lays the items out four per row, 75 units apart, and moves down 70 per row.
                    // For example, 9 items give rows at i = 0, 4 and 8, and the last row holds one
                    // item because of the break below.
                    for (int i = 0; i < items.Count; i += 4)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            int currentItemNum = i + j;
                            if (currentItemNum >= items.Count)
                                break;

                            Item item = items[currentItemNum];

                            if (GUI.Button(new Rect(Width(marginLeft + j * 75), Height(MarginTop), Width(65), Height(65)), ""))
                            {
                                // In a party selection view, a click replaces the party's current
                                // item: it removes the old one, stores the clicked one as
                                // ItemToAdd and switches to AddItem. In the Inventory view, a
                                // click can only destroy items of certain types.
                                if (CurrentView != ShownView.Inventory)
                                {
                                    RemoveItemFromParty();
                                    ItemToAdd = item;
                                    CurrentView = ShownView.AddItem;
                                }
                                else
                                {
                                    // An item counts as a soul when its enum name contains "soul",
                                    // ignoring case.
                                    bool soul = item.Type.ToString().ToLower().Contains("soul");
                                    bool anyBasiliskSkin = item.Type == Items.ShadowEssence
                                        || item.Type == Items.SecretsOfTheWind
                                        || item.Type == Items.SalamanderSkin
                                        || item.Type == Items.PurifiedWater
                                        || item.Type == Items.ProstheticTail
                                        || item.Type == Items.PliableMagma
                                        || item.Type == Items.MysteriesOfTheWind
                                        || item.Type == Items.LivingFlame
                                        || item.Type == Items.IgneousBones
                                        || item.Type == Items.GlowingEmbers
                                        || item.Type == Items.CoreShardOfGnome
                                        || item.Type == Items.WhispersOfTheWind
                                        || item.Type == Items.MagicShadowEssence
                                        || item.Type == Items.MagicSoil;
                                    bool anyScroll = item.Type == Items.ScrollKey
                                        || item.Type == Items.ScrollOfBeginnings
                                        || item.Type == Items.ScrollOfTrialsHelp
                                        || item.Type == Items.ScrollOfTrialsInfinite;

                                    // Souls, the listed skins and essences, and ShiftingScroll can
                                    // always be destroyed. The four scrolls in anyScroll can be
                                    // destroyed only once the Basilisk pet is evolved. First
                                    // requires a Basilisk in AllPets and throws if there is none.
                                    if (soul
                                        || anyBasiliskSkin
                                        || item.Type == Items.ShiftingScroll
                                        || (anyScroll
                                        && App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Basilisk).IsEvolved))
                                    {
                                        ShowDialog("Destroy " + item.Name + "?", "Do you want to destroy all your " + item.Name + "?\nThis is not revertable!",
                                            () =>
                                            {
                                                // Confirming sets the whole stack to 0, and the
                                                // Count > 0 filter above then drops it from the next
                                                // pass's list.
                                                item.Count = 0;
                                            });
                                    }
                                }
                            }

                            // The description is filled in lazily the first time it is found
                            // empty, so SetFoodDescription runs only when needed.
                            if (string.IsNullOrEmpty(item.Description))
                                item.SetFoodDescription();
                            GUI.Label(new Rect(Width(marginLeft + 17 + j * 75), Height(MarginTop + 5), Width(40), Height(40)), new GUIContent(item.Image, item.Name + "\n" + item.Description
                                + "\nExact count: " + item.Count.CommaFormatted));

                            // The count is drawn small and anchored bottom-right inside the tile,
                            // using a short text form. The exact comma-formatted count is in the
                            // icon's tooltip.
                            labelStyle.alignment = TextAnchor.LowerRight;
                            labelStyle.fontSize = FontSize(13);
                            GUI.Label(new Rect(Width(marginLeft - 14 + j * 75), Height(MarginTop + 42), Width(75), Height(50)), new GUIContent(item.Count.ToShortText()));
                            labelStyle.alignment = TextAnchor.UpperLeft;
                            labelStyle.fontSize = FontSize(14);
                        }

                        // Each completed row moves the cursor down by one tile height plus a gap.
                        MarginTop += 70;
                    }

                    // Records the content height for the next pass's scroll view. Subtracting 100
                    // offsets the starting cursor the scroll content began at.
                    SvHeight = MarginTop - 100;
                    // Closes the scroll view opened by TouchScrollView in this branch.
                    GUI.EndScrollView();
                }
            }
            else if (InventoryViewsType == 1)
            {
                // With no gems the scroll view is skipped entirely, as in the item tab.
                if (App.State.Ext.Gems.Count == 0)
                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 10), Width(300), Height(30)), new GUIContent("You don't have any gems.", ""));
                else
                {
                    scrollPosition = TouchScrollView(new Rect(Width(0), Height(MarginTop), Width(340), Height(350)), scrollPosition, new Rect(0, Height(MarginTop), Width(315), Height(SvHeight)));

                    // Uses the same four-column, 70-unit row grid as the items, but reads the Gems
                    // list directly instead of building a filtered copy.
                    for (int i = 0; i < App.State.Ext.Gems.Count; i += 4)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            int currentItemNum = i + j;
                            if (currentItemNum >= App.State.Ext.Gems.Count)
                                break;

                            Gem gem = App.State.Ext.Gems[currentItemNum];

                            if (GUI.Button(new Rect(Width(marginLeft + j * 75), Height(MarginTop), Width(65), Height(65)), ""))
                            {
                                // Upgrading needs at least two gems in the stack. Setting
                                // GemToUpgrade makes the next pass show UpgradeGem through the
                                // check at the top.
                                if (gem.Count < 2)
                                    ShowToast("You need at least 2 gems to upgrade them.");
                                else
                                    GemToUpgrade = gem;
                            }
                            GUI.Label(new Rect(Width(marginLeft + 17 + j * 75), Height(MarginTop + 5), Width(40), Height(40)), new GUIContent(gem.Image, gem.Type + " gem lv " + gem.Level.GuiText
                                + "\n" + gem.Description + "\nClick to upgrade"));

                            labelStyle.alignment = TextAnchor.LowerRight;
                            labelStyle.fontSize = FontSize(13);
                            // Each gem tile shows its level near the top and its count near the
                            // bottom, both in the smaller bottom-right style.
                            GUI.Label(new Rect(Width(marginLeft + 6 + j * 75), Height(MarginTop - 2), Width(55), Height(40)), new GUIContent("(" + gem.Level.GuiText + ")"));
                            GUI.Label(new Rect(Width(marginLeft + 4 + j * 75), Height(MarginTop + 42), Width(55), Height(40)), new GUIContent(gem.Count.GuiText));
                            labelStyle.alignment = TextAnchor.UpperLeft;
                            labelStyle.fontSize = FontSize(14);
                        }

                        MarginTop += 70;
                    }

                    SvHeight = MarginTop - 100;
                    GUI.EndScrollView();
                }
            }
            else if (InventoryViewsType == 2)
            {
                // The starting values are for the elemental points, because the switch has no case
                // 0. Index 0 draws elemental, and indexes 1–5 overwrite the three values for
                // neutral, water, fire, wind and earth.
                Elements element = Elements.All;
                CDouble points = App.State.Statistic.InfinityTower.PointsElemental;
                string elementDesc = "Your elemental points. You can get more from beating the elemental tower depending on the floor beaten.";
                labelStyle.fontSize = FontSize(13);
                for (int i = 0; i < 6; i++)
                {
                    switch (i)
                    {
                        case 1:
                            element = Elements.Neutral;
                            points = App.State.Statistic.InfinityTower.PointsNeutral;
                            elementDesc = "Your neutral points. You can get more from beating the neutral tower depending on the floor beaten.";
                            break;
                        case 2:
                            element = Elements.Water;
                            points = App.State.Statistic.InfinityTower.PointsWater;
                            elementDesc = "Your water points. You can get more from beating the water tower depending on the floor beaten.";
                            break;
                        case 3:
                            element = Elements.Fire;
                            points = App.State.Statistic.InfinityTower.PointsFire;
                            elementDesc = "Your fire points. You can get more from beating the fire tower depending on the floor beaten.";
                            break;
                        case 4:
                            element = Elements.Wind;
                            points = App.State.Statistic.InfinityTower.PointsWind;
                            elementDesc = "Your wind points. You can get more from beating the wind tower depending on the floor beaten.";
                            break;
                        case 5:
                            element = Elements.Earth;
                            points = App.State.Statistic.InfinityTower.PointsEarth;
                            elementDesc = "Your earth points. You can get more from beating the earth tower depending on the floor beaten.";
                            break;
                    }

                    // The six point totals form a column at marginLeft + 320, each 52 units below
                    // the last. For example, fire (i = 3) is at MarginTop + 156, with its number
                    // 33 units lower.
                    GUI.Label(new Rect(Width(marginLeft + 320), Height(MarginTop + i * 52), Width(40), Height(40)), new GUIContent(GetElementImage(element, false), elementDesc));
                    GUI.Label(new Rect(Width(marginLeft + 320), Height(MarginTop + i * 52 + 33), Width(75), Height(50)), new GUIContent(points.CommaFormatted));
                }
                // Sets the font size back after the six point labels.
                labelStyle.fontSize = FontSize(14);

                // The scroll view begins after the points column, so only the buttons and tier 4
                // rows below scroll.
                scrollPosition = TouchScrollView(new Rect(Width(0), Height(MarginTop), Width(340), Height(350)), scrollPosition, new Rect(0, Height(MarginTop), Width(315), Height(SvHeight)));

                // Sets the cursor to a fixed 130 inside the scroll content rather than continuing
                // from the header offset.
                MarginTop = 130;
                if (!App.State.Ext.InfinityPartsSlot)
                {
                    if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(30)), new GUIContent("Buy Team Slot", "Get a new pet team slot.\nIt will cost 10,000 points of all 6 types.")))
                    {
                        // The check runs at confirmation time against the current totals. All six
                        // point types must each be at least 10,000; only then is the slot flag set
                        // and 10,000 taken from each.
                        ShowDialog("Buy dungeon team slot", "Do you want to spend 10,000 points of all 6 types for a new dungeon team slot?", () =>
                        {
                            InfinityTowerResult inf = App.State.Statistic.InfinityTower;
                            if (inf.PointsWater >= 10000
                                && inf.PointsWind >= 10000
                                && inf.PointsEarth >= 10000
                                && inf.PointsElemental >= 10000
                                && inf.PointsFire >= 10000
                                && inf.PointsNeutral >= 10000)
                            {
                                App.State.Ext.InfinityPartsSlot = true;
                                inf.PointsWater -= 10000;
                                inf.PointsWind -= 10000;
                                inf.PointsEarth -= 10000;
                                inf.PointsElemental -= 10000;
                                inf.PointsFire -= 10000;
                                inf.PointsNeutral -= 10000;
                            }
                            else
                                ShowToast("You don't have enough points!");
                        });
                    }
                }
                else
                {
                    // Once the team slot is owned, its button is replaced by conversion buttons.
                    if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop), Width(110), Height(30)), new GUIContent("Convert 500", "Convert 500 elemental points to 100 points of each other element.")))
                    {
                        ShowDialog("Convert 500 elemental points.", "Do you want to convert 500 elemental points to 100 of each other element?", () =>
                        {
                            InfinityTowerResult inf = App.State.Statistic.InfinityTower;
                            // Turns exactly 500 elemental points into 100 each of the five other
                            // types, so the points total stays the same.
                            if (inf.PointsElemental >= 500)
                            {
                                inf.PointsElemental -= 500;
                                inf.PointsWater += 100;
                                inf.PointsWind += 100;
                                inf.PointsEarth += 100;
                                inf.PointsFire += 100;
                                inf.PointsNeutral += 100;
                                ShowToast("You have converted 500 elemental points into other elements.");
                            }
                            else
                                ShowToast("You don't have enough points!");
                        });
                    }
                    if (GUI.Button(new Rect(Width(marginLeft + 115), Height(MarginTop), Width(110), Height(30)), new GUIContent("Convert all", "Convert all elemental points into other points. 5 elemental points for 1 point of each other element.")))
                    {
                        InfinityTowerResult inf = App.State.Statistic.InfinityTower;
                        // Worked out at click time only for the dialog text. For example, 1234
                        // elemental points give floor(1234 / 5) = 246 of each other type.
                        CDouble countEach = (inf.PointsElemental / 5).Floored;
                        ShowDialog("Convert elemental points.", "Do you want to convert " + inf.PointsElemental.GuiText + " elemental points to " + countEach.GuiText + " of each other element?", () =>
                        {
                            // Reads the totals again at confirmation, because points may have
                            // changed while the dialog was open. Only multiples of 5 are spent, so
                            // 1234 loses 1230, keeps 4, and each other type gains 246.
                            inf = App.State.Statistic.InfinityTower;
                            countEach = (inf.PointsElemental / 5).Floored;
                            if (countEach > 0)
                            {
                                inf.PointsElemental -= countEach*5;
                                inf.PointsWater += countEach;
                                inf.PointsWind += countEach;
                                inf.PointsEarth += countEach;
                                inf.PointsFire += countEach;
                                inf.PointsNeutral += countEach;
                                ShowToast("You have converted your elemental points into other elements.");
                            }
                            else
                                ShowToast("You need to have at least 5 points!");
                        });
                    }
                }

                MarginTop += 40;

                // The tier 4 list is filled by CheckT4Items whenever it is found empty.
                if (T4Items.Count == 0)
                    CheckT4Items();
                for (int i = 0; i < T4Items.Count; i++)
                {
                    Item item = T4Items[i];
                    if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop), Width(60), Height(50)), ""))
                    {
                        // Clicking a tier 4 item only does something in party selection views,
                        // where it replaces the party item the same way as on the items tab.
                        if (CurrentView != ShownView.Inventory)
                        {
                            RemoveItemFromParty();
                            ItemToAdd = item;
                            CurrentView = ShownView.AddItem;
                        }
                    }
                    if (string.IsNullOrEmpty(item.Description))
                        item.SetFoodDescription();
                    GUI.Label(new Rect(Width(marginLeft + 7), Height(MarginTop + 5), Width(40), Height(40)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                    labelStyle.alignment = TextAnchor.LowerRight;
                    labelStyle.fontSize = FontSize(13);
                    GUI.Label(new Rect(Width(marginLeft - 4), Height(MarginTop + 32), Width(60), Height(50)), new GUIContent(item.Count.GuiText));
                    labelStyle.alignment = TextAnchor.UpperLeft;
                    labelStyle.fontSize = FontSize(14);

                    // Names the point type shown in the dialog text. Any item that is not one of
                    // the four stones, such as Mythril, is described as costing neutral points.
                    string elementName = "neutral";
                    if (item.Type == Items.OceanStone)
                        elementName = "water";
                    if (item.Type == Items.SunStone)
                        elementName = "fire";
                    if (item.Type == Items.SkyStone)
                        elementName = "wind";
                    if (item.Type == Items.JungleStone)
                        elementName = "earth";

                    // The dialog text states 500 points per item. The actual spending and granting
                    // are done by BuyT4Item with the count and item type.
                    if (GUI.Button(new Rect(Width(marginLeft + 75), Height(MarginTop), Width(70), Height(50)), "Buy 1\nfor 500"))
                    {
                        ShowDialog("Buy " + item.Name, "Do you want to spend " + elementName + " 500 points for one " + item.Name + "?", () =>
                        {
                            BuyT4Item(1, item.Type);
                        });
                    }
                    if (GUI.Button(new Rect(Width(marginLeft + 155), Height(MarginTop), Width(70), Height(50)), "Buy 10\nfor 5000"))
                    {
                        ShowDialog("Buy " + item.Name, "Do you want to spend " + elementName + " 5000 points for 10 * " + item.Name + "?", () =>
                        {
                            BuyT4Item(10, item.Type);
                        });
                    }
                    if (GUI.Button(new Rect(Width(marginLeft + 235), Height(MarginTop), Width(70), Height(50)), "Buy max"))
                    {
                        // Buy max buys as many as the matching point type allows at 500 each. For
                        // example, 1750 fire points buy 3 SunStones for 1500. An item type not
                        // listed here leaves the count at 0.
                        CDouble countToBuy = 0;
                        if (item.Type == Items.SunStone)
                            countToBuy = (App.State.Statistic.InfinityTower.PointsFire / 500).Floored;
                        if (item.Type == Items.Mythril)
                            countToBuy = (App.State.Statistic.InfinityTower.PointsNeutral / 500).Floored;
                        if (item.Type == Items.OceanStone)
                            countToBuy = (App.State.Statistic.InfinityTower.PointsWater / 500).Floored;
                        if (item.Type == Items.SkyStone)
                            countToBuy = (App.State.Statistic.InfinityTower.PointsWind / 500).Floored;
                        if (item.Type == Items.JungleStone)
                            countToBuy = (App.State.Statistic.InfinityTower.PointsEarth / 500).Floored;

                        // countToBuy is computed at click time, captured by the callback, and
                        // converted with ToInt when the purchase is confirmed.
                        CDouble countToPay = countToBuy * 500;
                        ShowDialog("Buy " + item.Name, "Do you want to spend " + elementName + " " + countToPay.GuiText + " points for " + countToBuy.GuiText + " * " + item.Name + "?", () =>
                        {
                            BuyT4Item(countToBuy.ToInt(), item.Type);
                        });
                    }

                    // Tier 4 rows are 55 units tall.
                    MarginTop += 55;
                }

                // As on the other tabs, this stores the content height for the next pass and
                // closes the scroll view begun above.
                SvHeight = MarginTop - 100;
                GUI.EndScrollView();
            }
        }
    }
}
