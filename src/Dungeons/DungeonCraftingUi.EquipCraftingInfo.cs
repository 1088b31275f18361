/*
 * Draws, in one immediate-mode GUI pass, the detail panel for crafting one equip: the equip's
 * name, image and description, a quality picker for the base equip on tier 2 and 3 recipes, a
 * Create button, a table of chances for the result quality, preview stats, and a scrollable list
 * of required items and equips. It reads and writes state shared with the rest of the partial
 * class, such as CurrentCrafting, EquipToCreate, Blacksmith, SelectedQuality, ChancesList and
 * HasAllItems. ChancesList is cached and rebuilt only when the selected base quality changes.
 * HasAllItems is recomputed near the end of each pass, so the Create button acts on the value from
 * the previous frame. Starting a craft moves CurrentCrafting into the queue or the work list,
 * clears the selection and calls Init again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;
using Conv = Assets.Scripts.Helper.Conv;

namespace Assets.Scripts.Dungeons
{
    public partial class DungeonCraftingUi : GuiBase
    {
        private void ShowEquipCraftingInfo(int marginLeft, GUIStyle labelStyle)
        {
            // MarginTop is the vertical cursor for this panel, and each row below moves it down.
            MarginTop = 25;
            // Cancel clears the selection and the required-equip mode, then returns before
            // anything else is drawn, so the rest of the method never runs in a frame where
            // CurrentCrafting was just set to null.
            if (GUI.Button(new Rect(Width(marginLeft + 540), Height(MarginTop), Width(80), Height(30)), "Cancel"))
            {
                ShouldShowRequiredEquip = false;
                DetailsView = false;
                CurrentCrafting = null;
                return;
            }
            
            // After Create has found that the recipe needs base equips, this selection view
            // replaces the whole panel on later frames until Cancel is pressed.
            if (ShouldShowRequiredEquip)
            {
                ShowSelectRequiredEquip(marginLeft, labelStyle);
                return;
            }

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(300), Height(30)), new GUIContent(CurrentCrafting.Name, ""));
            MarginTop += 28;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(100), Height(100)), new GUIContent(EquipToCreate.Image));
            labelStyle.fontSize = FontSize(14);
            GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop), Width(500), Height(110)), new GUIContent(EquipToCreate.ForgeDescription, ""));
            labelStyle.fontSize = FontSize(16);
            MarginTop += 95;
            // Tier 1 recipes have no picker, so the base quality is fixed to F and only the row's
            // vertical space is kept.
            if (EquipToCreate.Tier == 1)
            { 
                SelectedQuality = Qualities.F;
                MarginTop += 35;
            }
            if (EquipToCreate.Tier == 2)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(200), Height(30)),
                    new GUIContent("Quality of used equip", "This updates the chances for the result if the base equip you use is this quality."));
                SelectedQualityInt = GUI.SelectionGrid(new Rect(Width(marginLeft + 200), Height(MarginTop), Width(250), Height(30)), SelectedQualityInt, QualityStringsT2, 5);
                // The grid index is shifted by 4 to get the Qualities value, so index 0 becomes
                // value 4 and index 2 becomes value 6.
                SelectedQuality = (Qualities)SelectedQualityInt + 4;
                MarginTop += 35;
            }
            else if (EquipToCreate.Tier == 3)
            {
                // The tier 3 grid has only three entries, so an index left over from the
                // five-entry tier 2 grid (up to 4) is clamped to 2 before it is drawn.
                if (SelectedQualityInt > 2)
                    SelectedQualityInt = 2;
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(200), Height(30)), new GUIContent("Quality of used equip", "This updates the chances for the result if the base equip you use is this quality."));
                SelectedQualityInt = GUI.SelectionGrid(new Rect(Width(marginLeft + 200), Height(MarginTop), Width(150), Height(30)), SelectedQualityInt, QualityStringsT3, 3);
                SelectedQuality = (Qualities)SelectedQualityInt + 6;
                MarginTop += 35;
            }

            // Tiers above 3 have no picker and always use SSS as the base quality.
            if (EquipToCreate.Tier > 3)
            {
                SelectedQuality = Qualities.SSS;
            }

            // This check runs after the tier checks, so these listed types always use S, whatever
            // quality the tier logic chose.
            if (EquipToCreate.Type == Equips.RobeOfEconomy || EquipToCreate.Type == Equips.DemonicArmor || 
                EquipToCreate.Type == Equips.DemonicRing || EquipToCreate.Type == Equips.DemonicSword ||
                EquipToCreate.Type == Equips.DivineArmor || EquipToCreate.Type == Equips.DivineBow ||
                EquipToCreate.Type == Equips.DivineRing)
            {
                SelectedQuality = Qualities.S;
            }
            GUI.Label(new Rect(Width(marginLeft + 280), Height(MarginTop), Width(300), Height(30)), new GUIContent("Time needed: " + CurrentCrafting.TotalCraftingTime.MsToGuiText(true), ""));
            // These are the requirements for the base equip. Tiers 1 and 2 need quality B and +5
            // upgrade levels, tier 3 needs S and +10, and tier 4 and above need SSS and +20. They
            // are used for the equip counts and labels in the list below.
            Qualities minQual = Qualities.B;
            int upLevel = 5;
            if (EquipToCreate.Tier > 2)
            {
                minQual = Qualities.S;
                upLevel = 10;
            }
            if (EquipToCreate.Tier > 3)
            {
                minQual = Qualities.SSS;
                upLevel = 20;
            }

            // crafterCount stays 0 when no blacksmith is selected, so queueOpen can only be true
            // when the selected blacksmith already has equips in crafting and the player has queue
            // slots.
            var crafterCount = 0;
            if (Blacksmith != null)
                crafterCount = Blacksmith.GetEquipsInCrafting(App.State).Count;
            var queueOpen = crafterCount > 0 && App.State.Ext.CraftingQueueSlots > 0;

            // Create is shown only outside the pure info view, and only when the blacksmith is
            // free or the craft can go into the queue.
            if (CurrentView != CraftingView.EquipInfo && (Blacksmith != null && Blacksmith.IsAvailable || queueOpen))
            {
                if (GUI.Button(new Rect(Width(marginLeft + 540), Height(MarginTop), Width(80), Height(30)), "Create"))
                {
                    // HasAllItems was set during the previous frame's pass over the item list
                    // below.
                    if (!HasAllItems)
                    {
                        ShowToast("You don't have all required items!");
                    }
                    else if ((EquipToCreate.Tier == 1 || EquipToCreate.Type == Equips.RobeOfEconomy) &&
                             App.State.Ext.PetEquips.Count + EquipsInCrafting >= App.State.PremiumBoni.MaxEquipSlots)
                    {
                        // The slot limit is checked only for tier 1 recipes and RobeOfEconomy.
                        // Owned pet equips plus equips still in crafting must stay below
                        // MaxEquipSlots, so 28 owned plus 2 crafting with 30 slots is refused.
                        ShowToast(
                            "You already have the maximum number of equips!\nPlease upgrade your equip slots, or disassemble other equipments first.");
                    }
                    else if (CurrentCrafting.EquipNeeded.Count > 0)
                    {
                        // Setting the flag makes the selection view take over this frame and every
                        // later frame, through the early return near the top.
                        ShouldShowRequiredEquip = true;
                        ShowSelectRequiredEquip(marginLeft, labelStyle);
                    }
                    else
                    {
                        // The order here is fixed. Owl sparks are set up for the shroud, the
                        // blacksmith's shadow clones are removed and the pet campaign is
                        // cancelled, all before StartCrafting runs.
                        if (EquipToCreate.Type == Equips.ShroudOfEnlightenment)
                            Pet.InitOwlSparks(App.State);
                        Blacksmith.RemoveCloneCount(Blacksmith.ShadowCloneCount);
                        PetUi.Instance.CancelCampaign();
                        CurrentCrafting.StartCrafting(App.State);
                        // A busy blacksmith with open queue slots sends the craft to the queue,
                        // otherwise it goes straight into the work list.
                        if (queueOpen)
                        {
                            App.State.Ext.CraftingsInQueue.Add(CurrentCrafting);
                        }
                        else
                        {
                            App.State.Ext.CraftingsInWork.Add(CurrentCrafting);
                        }
                        // The selection is cleared and the main view is rebuilt. The return is
                        // needed because the rest of the method reads CurrentCrafting and
                        // Blacksmith, which are now null.
                        Blacksmith.IsCrafting = true;
                        CurrentCrafting = null;
                        Blacksmith = null;
                        DetailsView = false;
                        CurrentView = CraftingView.Main;
                        Init(App.State);
                        return;
                    }
                }
                if (Blacksmith != null && EquipToCreate != null)
                {
                    // Tier 4 recipes pass a flag to the speed calculation. A blacksmith whose
                    // dungeon element matches the equip's element gets 10% more, so a speed of 150
                    // is shown as 165. The speed text is the tooltip of the blacksmith's image.
                    var craftSpeed = Blacksmith.Dungeon.CraftingSpeed(App.State, Blacksmith, EquipToCreate.Tier == 4);
                    if (EquipToCreate.Element == Blacksmith.Dungeon.Element)
                        craftSpeed *= 1.1;
                    var speedText = "Current crafting speed: " + craftSpeed.GuiText + "%";
                    GUI.Label(new Rect(Width(marginLeft + 540), Height(MarginTop + 35), Width(40), Height(40)),
                        new GUIContent(Blacksmith.Image, speedText));
                }
            }

            MarginTop += 20;
            // QualityInt is the row picked in the result grid drawn below. When the row changes,
            // the preview equip is set up again at that quality, so the stat labels show the stats
            // for the chosen result.
            if (LastQuality != QualityInt)
            {
                LastQuality = QualityInt;
                EquipToCreate.Quality = (Qualities)QualityInt;
                EquipToCreate.Init();
            }

            var elementStat = 0;
            // A dungeon element that matches the equip's element adds an element bonus of 10 to
            // every chance calculation.
            if (Blacksmith.Dungeon.Element == EquipToCreate.Element)
                elementStat = 10; 
            // The shroud always turns out as S, so its table is fixed at 100% on S and is rebuilt
            // every frame.
            if (EquipToCreate.Type == Equips.ShroudOfEnlightenment)
            {
                LastSelectedQuality = SelectedQuality;
                ChancesList = new List<CDouble>();
                ChancesList.Add(0); // F
                ChancesList.Add(0); // E
                ChancesList.Add(0); // D
                ChancesList.Add(0); // C
                ChancesList.Add(0); // B
                ChancesList.Add(0); // A
                ChancesList.Add(100); // S
                ChancesList.Add(0); // SS
                ChancesList.Add(0); // SSS
            }

            else if (ChancesList.Count == 0 || LastSelectedQuality != SelectedQuality)
            {
                // The nine chances are computed only when the cache is empty or the selected base
                // quality changed. They are stored in F to SSS order, which matches the rows of
                // the grid drawn below.
                var isT4 = EquipToCreate.Tier == 4;
                LastSelectedQuality = SelectedQuality;
                ChancesList = new List<CDouble>();
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.F, Blacksmith, SelectedQuality, elementStat, isT4));
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.E, Blacksmith, SelectedQuality, elementStat, isT4));
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.D, Blacksmith, SelectedQuality, elementStat, isT4));
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.C, Blacksmith, SelectedQuality, elementStat, isT4));
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.B, Blacksmith, SelectedQuality, elementStat, isT4));
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.A, Blacksmith, SelectedQuality, elementStat, isT4));
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.S, Blacksmith, SelectedQuality, elementStat, isT4));
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.SS, Blacksmith, SelectedQuality, elementStat, isT4));
                ChancesList.Add(EquipToCreate.CraftingChance(Qualities.SSS, Blacksmith, SelectedQuality, elementStat, isT4));
            }

            // This undoes the 20 added above, so the header sits right below the quality picker
            // rows.
            MarginTop -= 20;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(300), Height(30)), new GUIContent("Chances of result", "That are the chances how the equip could turn out after the forging is finished. F is worst, SSS is best."));
            MarginTop += 29;
            // The grid is 261 tall, which is nine rows of 29, so each quality button lines up with
            // the chance label drawn beside it at the same 29-step spacing.
            QualityInt = GUI.SelectionGrid(new Rect(Width(marginLeft), Height(MarginTop), Width(50), Height(261)), QualityInt, QualityStrings, 1);
            var i = 0;
            foreach (var chance in ChancesList)
            {
                GUI.Label(new Rect(Width(marginLeft + 60), Height(MarginTop), Width(300), Height(30)), new GUIContent((chance).ToGuiText(false, 2, false) + " %"));
                MarginTop += 29;
                i++;
            }

            // The stat column starts at a fixed position. Its values are shown as percentages with
            // a 32-unit row spacing.
            MarginTop = 210;
            marginLeft += 160;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(300), Height(30)), new GUIContent("HP"));
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 32), Width(300), Height(30)), new GUIContent("Atk"));
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 64), Width(300), Height(30)), new GUIContent("Def"));
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 96), Width(300), Height(30)), new GUIContent("Spd"));

            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop), Width(300), Height(30)), new GUIContent(EquipToCreate.HP.GuiText + "%"));
            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop + 32), Width(300), Height(30)), new GUIContent(EquipToCreate.Attack.GuiText + "%"));
            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop + 64), Width(300), Height(30)), new GUIContent(EquipToCreate.Defense.GuiText + "%"));
            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop + 96), Width(300), Height(30)), new GUIContent(EquipToCreate.Speed.GuiText + "%"));

            // 128 is four rows of 32, which moves the cursor past the HP, Atk, Def and Spd rows to
            // the element block.
            MarginTop += 128;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(300), Height(30)), new GUIContent(ImgFire));
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 32), Width(300), Height(30)), new GUIContent(ImgWater));
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 64), Width(300), Height(30)), new GUIContent(ImgWind));
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 96), Width(300), Height(30)), new GUIContent(ImgEarth));

            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop), Width(300), Height(30)), new GUIContent(EquipToCreate.Fire.GuiText));
            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop + 32), Width(300), Height(30)), new GUIContent(EquipToCreate.Water.GuiText));
            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop + 64), Width(300), Height(30)), new GUIContent(EquipToCreate.Wind.GuiText));
            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop + 96), Width(300), Height(30)), new GUIContent(EquipToCreate.Earth.GuiText));

            // The net shift is +10 from the original left margin, which the item list below uses
            // as its column base.
            marginLeft -= 150;

            // 210 plus 128 minus 70 puts the column headers at 268, above the scroll view that
            // starts at 290.
            MarginTop -= 70;
            GUI.Label(new Rect(Width(marginLeft + 410), Height(MarginTop), Width(300), Height(30)), new GUIContent("Count needed", ""));
            GUI.Label(new Rect(Width(marginLeft + 530), Height(MarginTop), Width(300), Height(30)), new GUIContent("You have", ""));

            // The content height comes from SvHeight, which is stored at the end of the previous
            // frame, so a new list takes one frame to reach its full scroll height.
            ScrollPosition = TouchScrollView(
                new Rect(Width(280), Height(290), Width(375), Height(180)), ScrollPosition,
                new Rect(0, Height(0), Width(355), Height(SvHeight)));

            // HasAllItems starts as true, and any shortfall found below sets it to false.
            HasAllItems = true;
            
            // From here on, positions are relative to the scroll view's content.
            MarginTop = 5;
            
            labelStyle.fontSize = FontSize(14);
            
            foreach (var cost in CurrentCrafting.ItemsNeeded)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 5), Width(35), Height(35)), new GUIContent(cost.Image));
                GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(150), Height(30)),
                    new GUIContent(cost.Name, cost.Description));
                // The needed amount is the craft count times the per-craft cost, so 3 crafts of an
                // item that costs 5 each need 15.
                GUI.Label(new Rect(Width(marginLeft + 210), Height(MarginTop), Width(100), Height(30)), new GUIContent((CurrentCrafting.Count * cost.Count).GuiText));

                CDouble current = 0;
                Item have = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                // An item type the player doesn't own counts as a shortfall and is shown as 0.
                if (have != null)
                {
                    // fixing that too small items to show up as needed
                    have.Count.Round();
                    
                    current = have.Count;
                    if (current < (CurrentCrafting.Count * cost.Count))
                    {
                        HasAllItems = false;
                    }
                }
                else
                {
                    HasAllItems = false;
                }

                GUI.Label(new Rect(Width(marginLeft + 250), Height(MarginTop), Width(110), Height(30)), new GUIContent(current.GuiText));

                MarginTop += 32;
            }
            foreach (var cost in CurrentCrafting.EquipNeeded)
            {
                // Only equips of this type that have at least upLevel upgrades and at least
                // quality minQual are counted, and each craft needs one of them.
                var count = App.State.Ext.GetEquipCount(cost.Type, upLevel, minQual);
                if (count < CurrentCrafting.Count)
                {
                    HasAllItems = false;
                }
                GUI.Label(new Rect(Width(marginLeft - 5), Height(MarginTop - 10), Width(50), Height(50)), new GUIContent(cost.Image));
                GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(170), Height(30)),
                    new GUIContent(cost.Name + " +" + upLevel + " (" + minQual + ")",
                        "It needs to be at least Quality " + minQual + " with " + upLevel + " upgrade levels.\n" +
                        " If you have more equipments available, you can select the one you want to use.\n" +
                        "The higher the quality of the used equip the better the chance to make a high quality new equip."));
                GUI.Label(new Rect(Width(marginLeft + 210), Height(MarginTop), Width(100), Height(30)),
                    new GUIContent(CurrentCrafting.Count.GuiText));
                GUI.Label(new Rect(Width(marginLeft + 250), Height(MarginTop), Width(110), Height(30)),
                    new GUIContent(count.ToString()));
                MarginTop += 32;
            }

            labelStyle.fontSize = FontSize(16);
            // The final cursor becomes the content height for the next frame's scroll view.
            SvHeight = MarginTop;
            // This closes the scroll region opened with TouchScrollView above.
            GUI.EndScrollView();
        }
    }
}
