/*
 * Draws one frame of the dungeon crafting screen's equipment list with Unity's immediate-mode GUI.
 * ShowEquipList first picks the source list from the element selection and the forgeable toggle.
 * It then draws the header controls and walks that list inside a scroll view, filtering, drawing
 * and wiring an action button for each row. Header clicks change shared fields such as Order,
 * Descending, ElementInt and ShowForgeableEquip, and then rebuild lists through InitShownEquip or
 * SetForgeableItems. Row buttons fill CurrentCrafting, EquipToModify, EquipAfterImprove or
 * EquipToCreate and set DetailsView. MarginTop carries the content height from one frame to the
 * next, so the order of the scroll view, the reset and the row loop matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    public partial class DungeonCraftingUi : GuiBase
    {
        /// <summary>
        /// Called for every GUI event, so all layout is recomputed each time. Selections made
        /// through controls drawn partway down only affect the list choice made at the top on the
        /// following call.
        /// </summary>
        private void ShowEquipList(int marginLeft, GUIStyle labelStyle)
        {
            // Maps the element selection to a list: 0 is all, 1 neutral, 2 water, 3 fire, 4 wind,
            // 5 earth and 6 the unused list. Any other value keeps whatever EquipToShow held
            // before. The forgeable-only lists are used only in the Forge view with the toggle on.
            // Value 6 ignores the toggle.
            if (ElementInt == 0)
            {
                if (ShowForgeableEquip && CurrentView == CraftingView.Forge)
                    EquipToShow = ForgeableEquip;
                else
                    EquipToShow = AllEquip;
            }
            else if (ElementInt == 1)
            {
                if (ShowForgeableEquip && CurrentView == CraftingView.Forge)
                    EquipToShow = ForgeableNeutralEquip;
                else
                    EquipToShow = NeutralEquip;
            }
            else if (ElementInt == 3)
            {
                if (ShowForgeableEquip && CurrentView == CraftingView.Forge)
                    EquipToShow = ForgeableFireEquip;
                else
                    EquipToShow = FireEquip;
            }
            else if (ElementInt == 2)
            {
                if (ShowForgeableEquip && CurrentView == CraftingView.Forge)
                    EquipToShow = ForgeableWaterEquip;
                else
                    EquipToShow = WaterEquip;
            }
            else if (ElementInt == 4)
            {
                if (ShowForgeableEquip && CurrentView == CraftingView.Forge)
                    EquipToShow = ForgeableWindEquip;
                else
                    EquipToShow = WindEquip;
            }
            else if (ElementInt == 5)
            {
                if (ShowForgeableEquip && CurrentView == CraftingView.Forge)
                    EquipToShow = ForgeableEarthEquip;
                else
                    EquipToShow = EarthEquip;
            }
            else if (ElementInt == 6)
            {
                EquipToShow = UnusedEquip;
            }

            // These are layout units passed through Width() and Height(), not raw pixels.
            var topMargin = 80;
            var buttonsMargin = 600;

            // Switching back to Main does not stop this call, so the rest of the list is still
            // drawn for this frame.
            if (GUI.Button(new Rect(Width(buttonsMargin), Height(topMargin), Width(50f), Height(30f)), "Back"))
            {
                CurrentView = CraftingView.Main;
            }
            // The inventory label normally sits 60 units above topMargin (at 20). In the Inventory
            // view it moves 20 units higher (to 0), leaving room for the two inventory buttons
            // placed 50 and 20 units above topMargin.
            var smallTopMargin = topMargin - 60;
            if (CurrentView == CraftingView.Inventory) smallTopMargin = topMargin - 80;
            // The count adds EquipsInCrafting to the owned equips, so items still being crafted
            // already take a slot against MaxEquipSlots.
            GUI.Label(new Rect(Width(marginLeft + 450), Height(smallTopMargin), Width(180f), Height(30f)), new GUIContent("Inventory " + (App.State.Ext.PetEquips.Count + EquipsInCrafting) + " / " + App.State.PremiumBoni.MaxEquipSlots.GuiText, "You can only have " + App.State.PremiumBoni.MaxEquipSlots.GuiText + " different equipments. To be able to have more, you need to upgrade the capacity with pet stones."));
            // The && short-circuits, so this button is neither drawn nor clickable outside the
            // Inventory view.
            if ((CurrentView == CraftingView.Inventory) && GUI.Button(new Rect(Width(marginLeft + 440), Height(topMargin - 50), Width(110f), Height(25f)), new GUIContent("Unequip All", "Unequips all dungeon equips from all pets.")))
            {
                // Two delegates are passed. The first walks every pet and unequips it. The second
                // does nothing.
                ShowDialog("Unequip all?", "This will remove the equip from all pets. It might not be possible to re-equip it if they are currently in a dungeon or campaign. Are you sure?", () =>
                {
                    foreach (var pet in App.State.Ext.AllPets)
                    {
                        // Each pet's dungeon data is handed the shared state together with the pet
                        // itself.
                        pet.Dungeon.UnequipAll(App.State, pet);
                    }
                }, () => { });
            }

            // Only drawn in the Inventory view, 30 units below the Unequip All button.
            if ((CurrentView == CraftingView.Inventory) && GUI.Button(new Rect(Width(marginLeft + 440), Height(topMargin - 20), Width(110f), Height(25f)), new GUIContent("Auto equip", "Equips all pets with no equip if there is equip available. There are some limitations. Focus for campaign pets is sticks, building speed and creating speed, focus for dungeon pets is their own element, focus for blacksmiths is hammer, focus for alchemists is pot.")))
            {
                ShowAutoEquip();
            }

            // The chosen index filters rows in the loop below: 0 shows every slot, 1 only weapons,
            // 2 only armor and 3 only accessories. The grid lays these out in two columns.
            CurrentEquipType = GUI.SelectionGrid(new Rect(Width(marginLeft), Height(topMargin - 60), Width(180f), Height(60f)), CurrentEquipType, EquipTypes, 2);

            // View type 0 shows the stat columns HP, Atk, Def, Spd and Quality. Any other value
            // shows the element columns and the enchant count. Headers and row cells switch
            // together.
            EquipViewsType = GUI.Toolbar(new Rect(Width(marginLeft + 240), Height(topMargin - 60), Width(180f), Height(30f)), EquipViewsType, EquipViews);

            // While hidden equips are shown, the rows show Hide toggles instead of values, so no
            // sort headers are drawn.
            if (!ShowHiddenEquip)
            {
                if (EquipViewsType == 0)
                {
                    // Shifts the two header rows down by 10. This is undone right after them so
                    // that later layout still starts from the unshifted margin.
                    topMargin += 10;

                    // Every sort button follows the same pattern: set Order, flip Descending, then
                    // rebuild the shown lists with InitShownEquip. Descending flips even when the
                    // column changes. For example, clicking Tier turns Descending to true, and
                    // then clicking Name sorts by name with Descending false.
                    if (GUI.Button(new Rect(Width(marginLeft + 190), Height(topMargin - 30), Width(70f), Height(25f)), new GUIContent("Tier", "Click to sort by tiers. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.DefaultOrder;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    if (GUI.Button(new Rect(Width(marginLeft + 270), Height(topMargin - 30), Width(70f), Height(25f)), new GUIContent("Name", "Click to sort by name. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.Name;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    if (GUI.Button(new Rect(Width(marginLeft + 350), Height(topMargin - 30), Width(70f), Height(25f)), new GUIContent("Level", "Click to sort by level. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.Level;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    // The second header row sits at topMargin itself, 30 units below the
                    // Tier/Name/Level row.
                    if (GUI.Button(new Rect(Width(marginLeft + 190), Height(topMargin), Width(40f), Height(25f)), new GUIContent("HP", "Click to sort by health points. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.HP;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    if (GUI.Button(new Rect(Width(marginLeft + 235), Height(topMargin), Width(40f), Height(25f)), new GUIContent("Atk", "Click to sort by attack. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.Attack;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    if (GUI.Button(new Rect(Width(marginLeft + 280), Height(topMargin), Width(40f), Height(25f)), new GUIContent("Def", "Click to sort by defense. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.Defense;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    if (GUI.Button(new Rect(Width(marginLeft + 325), Height(topMargin), Width(40f), Height(25f)), new GUIContent("Spd", "Click to sort by speed. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.Speed;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    if (GUI.Button(new Rect(Width(marginLeft + 370), Height(topMargin), Width(80f), Height(25f)), new GUIContent("Quality", "Click to sort by quality. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.Quality;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    if (GUI.Button(new Rect(Width(marginLeft + 455), Height(topMargin), Width(70f), Height(25f)), new GUIContent("Gem", "Click to sort by Gem level. Click twice to toggle between descending and ascending.")))
                    {
                        Order = SortOrder.Gem;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    // Restores topMargin to the value it had before the header rows.
                    topMargin -= 10;
                }
                else
                {
                    // The element sort buttons have no text. Each one is drawn first, and its
                    // element icon label is drawn over it 3 units to the right, so the icon
                    // appears as the button face while the button still takes the click.
                    if (GUI.Button(new Rect(Width(marginLeft + 187), Height(topMargin), Width(35f), Height(35f)), new GUIContent("")))
                    {
                        Order = SortOrder.Water;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    GUI.Label(new Rect(Width(marginLeft + 190), Height(topMargin), Width(35f), Height(35f)), new GUIContent(ImgWater));

                    if (GUI.Button(new Rect(Width(marginLeft + 237), Height(topMargin), Width(35f), Height(35f)), new GUIContent("")))
                    {
                        Order = SortOrder.Fire;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    GUI.Label(new Rect(Width(marginLeft + 240), Height(topMargin), Width(35f), Height(35f)), new GUIContent(ImgFire));

                    if (GUI.Button(new Rect(Width(marginLeft + 287), Height(topMargin), Width(35f), Height(35f)), new GUIContent("")))
                    {
                        Order = SortOrder.Wind;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    GUI.Label(new Rect(Width(marginLeft + 290), Height(topMargin), Width(35f), Height(35f)), new GUIContent(ImgWind));

                    if (GUI.Button(new Rect(Width(marginLeft + 337), Height(topMargin), Width(35f), Height(35f)), new GUIContent("")))
                    {
                        Order = SortOrder.Earth;
                        Descending = !Descending;
                        InitShownEquip();
                    }

                    GUI.Label(new Rect(Width(marginLeft + 340), Height(topMargin), Width(35f), Height(35f)), new GUIContent(ImgEarth));

                    // Sits 10 units lower than the icon buttons because it is a short text button
                    // next to 35-unit-tall icons.
                    if (GUI.Button(new Rect(Width(marginLeft + 390), Height(topMargin + 10), Width(80f), Height(25f)), new GUIContent("Enchant", "Number of enchantments, max 20.")))
                    {
                        Order = SortOrder.Enchants;
                        Descending = !Descending;
                        InitShownEquip();
                    }


                }
            }

            // Each modifying view only gets a title. The Forge title and the Forgeable toggle
            // appear only when a Blacksmith is set.
            if (CurrentView == CraftingView.Reforge)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(topMargin), Width(120f), Height(30f)), new GUIContent("Reforge Equip", "Reforge equipment to increase its quality."));
            }
            else if (CurrentView == CraftingView.Upgrade)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(topMargin), Width(120f), Height(30f)), new GUIContent("Upgrade Equip", "Upgrade equipment for higher stats."));
            }
            else if (CurrentView == CraftingView.Enchant)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(topMargin), Width(120f), Height(30f)), new GUIContent("Enchant Equip", "Enchant equipment to reduce the elemental weakness."));
            }
            else if (CurrentView == CraftingView.Gem)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(topMargin), Width(120f), Height(30f)), new GUIContent("Embed Gem", "Embed a gem into this equipment."));
            }
            else if ((Blacksmith != null) && (CurrentView == CraftingView.Forge))
            {
                // Keeps the toggle's previous value so that SetForgeableItems runs only on the
                // frame the user flips it, not on every GUI event.
                var currentForgableToggle = ShowForgeableEquip;
                ShowForgeableEquip = GUI.Toggle(new Rect(Width(marginLeft + 445), Height(smallTopMargin + 32), Width(100f), Height(25f)), ShowForgeableEquip, new GUIContent("Forgeable", "Shows only equip where you have enough materials to forge it."));
                GUI.Label(new Rect(Width(marginLeft), Height(topMargin), Width(120f), Height(30f)), new GUIContent("Forge Equip", "The shown stats are the base stats for quality A equip and 0 upgrades. They will change depending on quality and upgrades. The chance to forge better quality increases with a higher quality blacksmith."));
                if (ShowForgeableEquip != currentForgableToggle)
                    SetForgeableItems();
            }

            // From here topMargin is 120, the top edge of both the element grid and the scroll
            // view.
            topMargin += 40;
            // Same change detection as the Forgeable toggle. The Forge view uses its own label set
            // and a 300-unit-tall grid, the other views a 350-unit-tall one.
            var elementInt = ElementInt;
            if (CurrentView == CraftingView.Forge)
                ElementInt = GUI.SelectionGrid(new Rect(Width(buttonsMargin), Height(topMargin), Width(50f), Height(300f)), ElementInt, ElementStringsForge, 1);
            else
                ElementInt = GUI.SelectionGrid(new Rect(Width(buttonsMargin), Height(topMargin), Width(50f), Height(350f)), ElementInt, ElementStrings, 1);
            // The list for the new element is picked at the start of the next call, because
            // EquipToShow was already chosen above for this frame.
            if (elementInt != ElementInt)
                SetForgeableItems();
            // Moves the icons 8 units right of the grid's left edge so they sit inside the grid
            // cells.
            buttonsMargin += 8;

            // The icons follow the same neutral, water, fire, wind, earth order as element values
            // 1 to 5 above, one every 50 units starting 58 units below the grid top.
            GUI.Label(new Rect(Width(buttonsMargin), Height(topMargin + 58), Width(300f), Height(35f)), new GUIContent(ImgNeutral));
            GUI.Label(new Rect(Width(buttonsMargin), Height(topMargin + 108), Width(300f), Height(35f)), new GUIContent(ImgWater));
            GUI.Label(new Rect(Width(buttonsMargin), Height(topMargin + 158), Width(300f), Height(35f)), new GUIContent(ImgFire));
            GUI.Label(new Rect(Width(buttonsMargin), Height(topMargin + 208), Width(300f), Height(35f)), new GUIContent(ImgWind));
            GUI.Label(new Rect(Width(buttonsMargin), Height(topMargin + 258), Width(300f), Height(35f)), new GUIContent(ImgEarth));


            // The content height uses MarginTop as left by the previous call's row loop, before it
            // is reset below. For example, 10 rows left MarginTop at 50 + 10 × 35 = 400, which
            // gives Height(350) of scrollable content.
            ScrollPosition = TouchScrollView(new Rect(Width(0), Height(topMargin), Width(590f), Height(320f)), ScrollPosition, new Rect(0, Height(80), Width(560), Height(MarginTop - 50)));

            // MarginTop is reset to 50 and then grows by 35 for every row that passes the filters,
            // including rows skipped for being out of view.
            MarginTop = 50;
            // The row counter drives culling. lastType and count track runs of equal Type so the
            // Inventory view can print a count beside each group.
            var row = 0;
            var lastType = Equips.None;
            var count = 0;
            foreach (var equip in EquipToShow)
            {
                // Rows are filtered in sequence. Hidden equips appear only with Show Hidden on.
                // Haposti appears only in the Inventory. SSS quality is left out of Reforge.
                // EarMuffs appear outside the Inventory only when the Blacksmith is a Hamster.
                if (equip.Hide && !ShowHiddenEquip)
                    continue;
                if ((equip.Type == Equips.Haposti) && (CurrentView != CraftingView.Inventory))
                    continue;
                if ((equip.Quality == Qualities.SSS) && (CurrentView == CraftingView.Reforge))
                    continue;
                if ((equip.Type == Equips.EarMuffs) && (CurrentView != CraftingView.Inventory) && ((Blacksmith == null) || (Blacksmith.TypeEnum != PetType.Hamster)))
                    continue;

                // The upgrade cap is 20 levels, or 25 for the CandyCane.
                var maxUpgraded = equip.UpgradeLevel >= 20;
                if (equip.Type == Equips.CandyCane)
                    maxUpgraded = equip.UpgradeLevel >= 25;

                // In the Upgrade view, items already at their cap are not listed at all.
                if (maxUpgraded && (CurrentView == CraftingView.Upgrade))
                    continue;
                // An ElementEnhance of 20 is the enchant maximum, matching the Enchant header
                // tooltip, so such items are left out of the Enchant view.
                if ((equip.ElementEnhance >= 20) && (CurrentView == CraftingView.Enchant))
                    continue;
                if ((CurrentEquipType == 1) && (equip.Slot != EquipSlot.Weapon))
                    continue;
                if ((CurrentEquipType == 2) && (equip.Slot != EquipSlot.Armor))
                    continue;
                if ((CurrentEquipType == 3) && (equip.Slot != EquipSlot.Accessory))
                    continue;
                var eqp = equip;
                // A row counts as out of view when its bottom edge (row × 35 + 35) is above the
                // scroll offset, or when its top lies more than 310 below it, with Height applied
                // to both sides. For example, with the scroll offset at Height(350), rows 9 to 18
                // are drawn and rows 8 and 19 are culled.
                var isOutView = Height(row * 35 + 35) < ScrollPosition.y || Height(row * 35 - 310) > ScrollPosition.y;
                // Position and row count advance before the culling check. Culled rows therefore
                // still reserve their 35 units, which keeps the visible rows in place and the next
                // frame's content height correct.
                MarginTop += 35;
                row += 1;
                // When the Type changes, the finished group's count is printed one row up, beside
                // its last item. For example, with types A, A, B, reaching B prints 2 next to the
                // second A and restarts the count at 1.
                if (lastType != equip.Type)
                {
                    if ((CurrentView == CraftingView.Inventory) && (count > 0))
                    {
                        GUI.Label(new Rect(Width(marginLeft - 30), Height(MarginTop - 35), Width(40f), Height(40f)), "" + count);
                    }
                    count = 1;
                    lastType = equip.Type;
                }
                else
                {
                    count++;
                }

                // The final group has no following type change, so its count is printed on the
                // list's last element. This happens only when that element itself gets past the
                // filters above.
                if ((CurrentView == CraftingView.Inventory) && (equip == EquipToShow[EquipToShow.Count - 1]))
                {
                    GUI.Label(new Rect(Width(marginLeft - 30), Height(MarginTop), Width(40f), Height(40f)), "" + count);
                }

                // Everything below only draws or handles clicks, so culled rows stop here once
                // their counts and position are recorded.
                if (isOutView)
                    continue;
                GUI.Label(new Rect(Width(marginLeft + 5), Height(MarginTop - 5), Width(40f), Height(40f)), new GUIContent(equip.Image));
                // Shows a small gem icon over the lower right of the equip image, with the gem's
                // description of this equip as its tooltip.
                if (equip.GemLevel > 0)
                    GUI.Label(new Rect(Width(marginLeft + 20), Height(MarginTop + 20), Width(15f), Height(15f)), new GUIContent(equip.Gem.Image, equip.Gem.EquipDescription(equip)));
                // The Forge view lists base items, so it shows no upgrade suffix. Inventory,
                // Reforge and Upgrade show the owned item's Description, while the other views
                // show ForgeDescription.
                var upgradeLevel = "";
                if (equip.UpgradeLevel > 0)
                    upgradeLevel = " + " + equip.UpgradeLevel.GuiText;
                var description = equip.ForgeDescription;
                if ((CurrentView == CraftingView.Inventory) || (CurrentView == CraftingView.Reforge) || (CurrentView == CraftingView.Upgrade))
                    description = equip.Description;
                if (CurrentView == CraftingView.Forge)
                    upgradeLevel = "";
                // labelStyle is changed in place for the name label and set back to size 16 and
                // the main color after the name is drawn, so later labels are not left green or
                // yellow.
                labelStyle.fontSize = FontSize(14);
                var equipName = equip.Name.Replace("Legendary Hammer", "Legend Hammer");
                // A row has one of three states: in crafting (green, not equipable), equipped by a
                // pet (yellow, with that pet's icon), or free. Type None gets an "(N)" suffix
                // while crafting.
                if (equip.IsInCrafting)
                {
                    var nameCraft = equipName + upgradeLevel;
                    if (equip.Type == Equips.None) nameCraft += " (N)";
                    labelStyle.normal.textColor = Color.green;
                    GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(300f), Height(30f)), new GUIContent(nameCraft, "Currently in crafting and not equipable\n" + description));
                }
                else if (equip.PetEquipped != null)
                {
                    labelStyle.normal.textColor = Color.yellow;
                    GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(300f), Height(30f)), new GUIContent(equipName + upgradeLevel, "Currently equipped by: " + equip.PetEquipped.Name + "\n" + description));
                    GUI.Label(new Rect(Width(marginLeft - 15), Height(MarginTop), Width(30f), Height(30f)), new GUIContent(equip.PetEquipped.Image));
                    // An invisible button with an empty style lies over the pet icon. Clicking it
                    // opens the pet visit page for that pet on stats tab 1.
                    if (GUI.Button(new Rect(Width(marginLeft - 15), Height(MarginTop), Width(30f), Height(30f)), "", new GUIStyle()))
                    {
                        MainUi.ShowPage(MainUi.Pages.PetsVisit);
                        PetUi.Instance.SetVisitedPet(equip.PetEquipped);
                        PetUi.Instance.ToolbarStatsType = 1;
                    }
                }
                else
                {
                    GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(300f), Height(30f)), new GUIContent(equipName + upgradeLevel, description));
                }

                labelStyle.fontSize = FontSize(16);
                labelStyle.normal.textColor = Gui.Gui.MainColor;
                // The value columns are shifted 10 units right and shifted back after them.
                // marginLeft is reused for every later row, so without the restore each row would
                // drift a further 10 units.
                marginLeft += 10;
                // Type None has no known stats, so every column shows "?".
                if (equip.Type == Equips.None)
                {
                    GUI.Label(new Rect(Width(marginLeft + 190), Height(MarginTop), Width(40f), Height(30f)), new GUIContent("?"));
                    GUI.Label(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(40f), Height(30f)), new GUIContent("?"));
                    GUI.Label(new Rect(Width(marginLeft + 290), Height(MarginTop), Width(40f), Height(30f)), new GUIContent("?"));
                    GUI.Label(new Rect(Width(marginLeft + 340), Height(MarginTop), Width(40f), Height(30f)), new GUIContent("?"));
                    GUI.Label(new Rect(Width(marginLeft + 390), Height(MarginTop), Width(40f), Height(30f)), new GUIContent("?"));
                }
                else if (ShowHiddenEquip)
                {
                    // The toggle writes Hide straight onto the equip, so unchecking it while Show
                    // Hidden is on unhides the item.
                    equip.Hide = GUI.Toggle(new Rect(Width(marginLeft + 190), Height(MarginTop), Width(120f), Height(25f)), equip.Hide, new GUIContent("Hide"));
                }
                else if (EquipViewsType == 0)
                {
                    GUI.Label(new Rect(Width(marginLeft + 190), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.HP.GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.Attack.GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 290), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.Defense.GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 340), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.Speed.GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 390), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.Quality.ToString()));
                }
                else
                {
                    GUI.Label(new Rect(Width(marginLeft + 190), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.Water.GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.Fire.GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 290), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.Wind.GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 340), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.Earth.GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 390), Height(MarginTop), Width(40f), Height(30f)), new GUIContent(equip.ElementEnhance.GuiText));
                }

                marginLeft -= 10;
                // Items in crafting get no action button in any view.
                if (!equip.IsInCrafting)
                {
                    if (CurrentView == CraftingView.Reforge)
                    {
                        if (GUI.Button(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(80f), Height(30f)), "Reforge"))
                        {
                            // Each modify action follows the same sequence: re-init the equip,
                            // switch to the details view, build a one-item Crafting job and
                            // initialize it against the state, then keep the original as
                            // EquipToModify. It also builds EquipAfterImprove as a preview copy
                            // with one property raised. For Reforge, quality goes up by one step.
                            equip.Init();
                            DetailsView = true;
                            CurrentCrafting = new Crafting {Crafter = Blacksmith.TypeEnum, Equip = equip, Count = 1, UpgradeType = EquipUpgrades.Reforge};
                            CurrentCrafting.Init(App.State);
                            EquipToModify = equip;
                            EquipAfterImprove = new PetEquip
                            {
                                Type = equip.Type,
                                UpgradeLevel = equip.UpgradeLevel,
                                ElementEnhance = equip.ElementEnhance,
                                Quality = equip.Quality + 1,
                                GemElement = equip.GemElement,
                                GemLevel = equip.GemLevel
                            };
                            EquipAfterImprove.Init();
                        }
                    }
                    else if (CurrentView == CraftingView.Upgrade)
                    {
                        if (GUI.Button(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(80f), Height(30f)), "Upgrade"))
                        {
                            // continue ends this row here. Nothing else in the loop body follows,
                            // so the next equip is processed normally.
                            if (maxUpgraded)
                            {
                                ShowToast("It is already maxed.");
                                continue;
                            }

                            // RunePatch and Haposti cannot be upgraded here, and the toast names
                            // their own way of improving.
                            if (equip.Type == Equips.RunePatch)
                            {
                                ShowToast("This equip is not upgradeable. You can do more Ultimate Stats Challenges to improve it.");
                                continue;
                            }

                            if (equip.Type == Equips.Haposti)
                            {
                                ShowToast("This equip is not upgradeable. You can do more Haposti quests to improve it.");
                                continue;
                            }

                            equip.Init();
                            DetailsView = true;
                            CurrentCrafting = new Crafting {Crafter = Blacksmith.TypeEnum, Equip = equip, Count = 1, UpgradeType = EquipUpgrades.Upgrade};
                            CurrentCrafting.Init(App.State);
                            EquipToModify = equip;
                            // The preview copies everything from the original but with the upgrade
                            // level one higher.
                            EquipAfterImprove = new PetEquip
                            {
                                Type = equip.Type,
                                UpgradeLevel = equip.UpgradeLevel + 1,
                                ElementEnhance = equip.ElementEnhance,
                                Quality = equip.Quality,
                                GemElement = equip.GemElement,
                                GemLevel = equip.GemLevel
                            };
                            EquipAfterImprove.Init();
                        }
                    }
                    else if (CurrentView == CraftingView.Enchant)
                    {
                        if (GUI.Button(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(80f), Height(30f)), "Enchant"))
                        {
                            if (equip.ElementEnhance >= 20)
                            {
                                ShowToast("It is already maxed.");
                                continue;
                            }

                            if (equip.Type == Equips.Haposti)
                            {
                                ShowToast("This equip is not upgradeable. You can do more Haposti quests to improve it.");
                                continue;
                            }

                            equip.Init();
                            DetailsView = true;
                            // Enchanting is the one modify action that uses the Alchemist as
                            // crafter. Its preview raises ElementEnhance by one.
                            CurrentCrafting = new Crafting {Crafter = Alchemist.TypeEnum, Equip = equip, Count = 1, UpgradeType = EquipUpgrades.Enhance};
                            CurrentCrafting.Init(App.State);
                            EquipToModify = equip;
                            EquipAfterImprove = new PetEquip
                            {
                                Type = equip.Type,
                                UpgradeLevel = equip.UpgradeLevel,
                                ElementEnhance = equip.ElementEnhance + 1,
                                Quality = equip.Quality,
                                GemElement = equip.GemElement,
                                GemLevel = equip.GemLevel
                            };
                            EquipAfterImprove.Init();
                        }
                    }
                    else if (CurrentView == CraftingView.Gem)
                    {
                        if (GUI.Button(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(80f), Height(30f)), "Embed"))
                        {
                            // Haposti and ShroudOfEnlightenment refuse gems. Every other type goes
                            // on to the embed setup.
                            if ((equip.Type == Equips.Haposti) || (equip.Type == Equips.ShroudOfEnlightenment))
                                ShowToast("You can't embed gems into this equip");
                            else
                            {
                                // Clears any gem picked for an earlier equip before the embed
                                // details open.
                                SelectedGem = null;
                                equip.Init();
                                DetailsView = true;
                                CurrentCrafting = new Crafting {Crafter = Blacksmith.TypeEnum, Equip = equip, Count = 1, UpgradeType = EquipUpgrades.Gemming};
                                CurrentCrafting.Init(App.State);
                                EquipToModify = equip;
                                // The gem preview copies no gem fields, so GemElement and GemLevel
                                // stay at their defaults until a gem is chosen.
                                EquipAfterImprove = new PetEquip
                                {
                                    Type = equip.Type,
                                    UpgradeLevel = equip.UpgradeLevel,
                                    ElementEnhance = equip.ElementEnhance,
                                    Quality = equip.Quality
                                };
                                EquipAfterImprove.Init();
                            }
                        }
                    }
                    else if (CurrentView == CraftingView.Inventory)
                    {
                        // Only tier 3 items at upgrade 20 or more and SSS quality can be
                        // converted. Such items get a Convert button instead of Scrap. The yield
                        // is 10 bars, 15 for MagicPot or MagicStick, and 8 for AlchemistCape.
                        if ((equip.Tier == 3) && (equip.UpgradeLevel >= 20) && (equip.Quality == Qualities.SSS))
                        {
                            var convertNumber = 10;
                            if ((equip.Type == Equips.MagicPot) || (equip.Type == Equips.MagicStick))
                                convertNumber = 15;
                            if ((equip.Type == Equips.AlchemistCape))
                                convertNumber = 8;
                            if (GUI.Button(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(80f), Height(30f)), new GUIContent("Convert", "Converts this equip into " + convertNumber + " elemental bars which are needed to craft T4 equips. If a gem is in this equip it will be removed first.")))
                            {
                                // Equipped items are refused with a toast. continue then ends this
                                // row.
                                if (equip.PetEquipped != null)
                                {
                                    ShowToast("Please unequip first!");
                                    continue;
                                }

                                // Titanium is the fallback bar for any element not matched below.
                                // The name is used only in the confirmation text.
                                var barName = "Titanium Bar";
                                if (equip.Element == Elements.Fire) barName = "Inferno Bar";
                                if (equip.Element == Elements.Water) barName = "Tsunami Bar";
                                if (equip.Element == Elements.Earth) barName = "Forest Bar";
                                if (equip.Element == Elements.Wind) barName = "Hurricane Bar";

                                var text = $"Do you really want to convert {equip.Name} into {convertNumber} {barName}s? This is not revertable.";

                                // MagicHammer gets its own text listing three bar kinds instead of
                                // the single-bar message.
                                if (equip.Type == Equips.MagicHammer)
                                {
                                    text = $"Do you really want to convert {equip.Name} into 5 Inferno Bars, 5 Forest Bars and 5 Titanium bars? This is not revertable.";
                                }
                                // On confirm the equip is converted and the shown lists are
                                // rebuilt so the row disappears.
                                ShowDialog("Convert " + equip.Name, text, () =>
                                {
                                    App.State.Ext.ConvertEquip(equip);
                                    InitShownEquip();
                                }, () => { });
                            }
                        }
                        else if (equip.IsScrapable)
                        {
                            if (GUI.Button(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(80f), Height(30f)), new GUIContent("Scrap", "Scraps this equip to free up inventory space.\nScrapping is instant and you will also receive a few materials.")))
                            {
                                if (equip.PetEquipped != null)
                                {
                                    ShowToast("Please unequip first!");
                                    continue;
                                }

                                ShowDialog("Scrap " + equip.Name, "Do you really want to scrap " + equip.Name + "? This is not revertable.", () =>
                                {
                                    // At owl puzzle step 4, scrapping a Hurricane armor, bow or
                                    // ring counts toward the next step. A scrap within 120000 ms
                                    // (two minutes) of HurricaneTimer adds one. Otherwise the
                                    // timer restarts now with a count of 1. The timer is set only
                                    // on a restart, so the window runs from the first scrap.
                                    if (App.State.Statistic.OwlPuzzleStep == 4)
                                    {
                                        if (equip.Type == Equips.HurricaneArmor || equip.Type == Equips.HurricaneBow || equip.Type == Equips.HurricaneRing)
                                        {
                                            if (App.State.Statistic.HurricaneTimer > UpdateStats.CurrentTimeMillis() - 120000L)
                                            {
                                                App.State.Statistic.HurricaneItemsSalvaged++;
                                            }
                                            else
                                            {
                                                App.State.Statistic.HurricaneTimer = UpdateStats.CurrentTimeMillis();
                                                App.State.Statistic.HurricaneItemsSalvaged = 1;
                                            }

                                            // More than 8 means the ninth Hurricane scrap within
                                            // the window, which moves the puzzle to step 5 and
                                            // shows its message.
                                            if (App.State.Statistic.HurricaneItemsSalvaged > 8)
                                            {
                                                App.State.Statistic.OwlPuzzleStep = 5;
                                                ShowBigMessage(App.State.Statistic.GetOwlMessage());
                                            }
                                        }
                                    }
                                    // The statistic update runs before the scrap, and the lists
                                    // are rebuilt afterwards.
                                    App.State.Ext.ScrapEquip(equip);
                                    InitShownEquip();
                                }, () => { });
                            }
                        }
                    }
                    else
                    {
                        // The remaining views, including Forge and EquipInfo, share one handler.
                        // Only the button text differs, "Info" in EquipInfo.
                        var forgeText = "Forge";
                        if (CurrentView == CraftingView.EquipInfo)
                            forgeText = "Info";
                        if (GUI.Button(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(80f), Height(30f)), forgeText))
                        {
                            var crafting = true;
                            // Only one CelestialBow may exist. One already owned, or one in any
                            // running crafting, blocks a new craft.
                            if (equip.Type == Equips.CelestialBow)
                            {
                                var originalBow = App.State.Ext.PetEquips.FirstOrDefault(x => x.Type == Equips.CelestialBow);
                                var currentCrafting = App.State.Ext.CraftingsInWork.FirstOrDefault(x => x.CurrentEquipCrafting == Equips.CelestialBow);

                                if ((originalBow != null) || (currentCrafting != null))
                                {
                                    crafting = false;
                                    ShowToast("You can only craft this once!");
                                }
                            }


                            if (crafting)
                            {
                                // Forging starts from a fresh equip of the row's type. It serves
                                // as both EquipToCreate and EquipToModify, QualityInt starts at 5,
                                // and ChancesList is emptied for the new details view.
                                DetailsView = true;
                                CurrentCrafting = new Crafting {Crafter = Blacksmith.TypeEnum, CurrentEquipCrafting = equip.Type, Count = 1};
                                CurrentCrafting.Init(App.State);
                                EquipToCreate = new PetEquip
                                {
                                    Type = equip.Type
                                };
                                EquipToCreate.Init();
                                EquipToModify = EquipToCreate;
                                QualityInt = 5;
                                ChancesList = new List<CDouble>();
                            }
                        }
                    }
                }
            }

            // The T3 bar section is drawn inside the scroll area, after the list rows, in the
            // Forge and EquipInfo views only.
            if ((CurrentView == CraftingView.Forge) || (CurrentView == CraftingView.EquipInfo))
            {
                AddT3Bar(marginLeft);
            }

            // Closes the scroll area opened by TouchScrollView. Every path above must reach this
            // call so the GUI clip stack stays balanced.
            GUI.EndScrollView();

            // Drawn after the list, so a change here filters rows and the sort headers from the
            // next call on.
            ShowHiddenEquip = GUI.Toggle(new Rect(Width(marginLeft - 15), Height(450f), Width(150f), Height(25f)), ShowHiddenEquip, new GUIContent("Show Hidden", "If turned on it will show all hidden equips and you can hide or unhide equips.\nIf you want to equip them to pets they toggle needs to be on."));
        }
    }
}
