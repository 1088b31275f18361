/*
 * Draws the main crafting area of the dungeon crafting screen with Unity's immediate-mode GUI, so
 * every call rebuilds the whole layout. ShowArea first refreshes its cached lists when the game
 * state object has changed. It then hands the frame to one sub-screen chosen from CurrentView,
 * FinishedItem and DetailsView. Only when none of those applies does it draw a scrolled overview
 * with a row per blacksmith and per alchemist, showing their crafting progress, queue and action
 * buttons. Those buttons mostly set Blacksmith or Alchemist and CurrentView, so the dispatch at
 * the top routes the next frame to the matching sub-screen. Finish and Cancel actions change
 * App.State.Ext.CraftingsInWork or CraftingsInQueue directly and then call Init to rebuild the
 * cached lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;
using Conv = Assets.Scripts.Helper.Conv;

namespace Assets.Scripts.Dungeons
{
    public partial class DungeonCraftingUi : GuiBase
    {
        /// <summary>
        /// Renders one GUI pass of the crafting area, either one sub-screen or the crafter
        /// overview. marginLeft is the left edge in unscaled units, and Width and Height convert it
        /// to screen pixels. labelStyle is changed in place (alignment, font size and style), so
        /// the caller's style keeps the last values set here. MarginTop is a running y cursor: it
        /// restarts at 80 and grows with every row drawn, so at the end of the pass it holds the
        /// total content height.
        /// </summary>
        public void ShowArea(int marginLeft, GUIStyle labelStyle)
        {
            // When the cached State is not the current App.State, Init is called first, so the
            // Blacksmiths and Alchemists lists and the related fields read below come from the
            // state being drawn.
            if (State != App.State)
            {
                Init(App.State);
            }

            // Every label drawn below uses this alignment, because GUIStyle changes stick for the
            // rest of the pass.
            labelStyle.alignment = TextAnchor.UpperLeft;

            // The locked hint appears only when there is no blacksmith, no alchemist and no pet
            // equip at all. If the player owns any equip, the screen still opens even without
            // crafters, so the inventory stays reachable.
            if (Blacksmiths.Count == 0 && Alchemists.Count == 0 && App.State.Ext.PetEquips.Count == 0)
            {
                GUI.Label(new Rect(Width(40f), Height(40f), Width(600f), Height(60f)),
                    new GUIContent("You need to evolve at least one pet to a blacksmith or alchemist to unlock crafting."));
                return;
            }

            // The order of these checks sets priority: the Undine view beats a pending finished
            // item, which beats the detail views, which beat the plain lists. Each branch returns,
            // so exactly one sub-screen is drawn per pass.
            if (CurrentView == CraftingView.Undine)
            {
                ShowUndine(marginLeft, labelStyle);
                return;
            }

            // A non-null FinishedItem keeps the result screen up until ShowFinishedItem or another
            // action clears it.
            if (FinishedItem != null)
            {
                ShowFinishedItem(marginLeft, labelStyle);
                return;
            }

            // DetailsView only matters for the views tested inside. With DetailsView set and
            // another view such as Inventory, control falls through to the list dispatch below.
            if (DetailsView)
            {
                if (CurrentView == CraftingView.Alchemy || CurrentView == CraftingView.ItemInfo)
                {
                    ShowItemCraftingInfo(marginLeft, labelStyle);
                    return;
                }

                if (CurrentView == CraftingView.Forge || CurrentView == CraftingView.EquipInfo)
                {
                    ShowEquipCraftingInfo(marginLeft, labelStyle);
                    return;
                }


                // Reforge, Upgrade and Enchant share one detail screen, while Gem has its own.
                if (CurrentView == CraftingView.Reforge || CurrentView == CraftingView.Upgrade || CurrentView == CraftingView.Enchant)
                {
                    ShowReforgeUpgradeInfo(marginLeft, labelStyle);
                    return;
                }

                if (CurrentView == CraftingView.Gem)
                {
                    ShowEmbedGem(marginLeft, labelStyle);
                    return;
                }
            }

            // Without details, the alchemy-related views show the list of craftable items.
            if (CurrentView == CraftingView.Alchemy || CurrentView == CraftingView.ItemInfo)
            {
                ShowPossibleItemCrafts(marginLeft);
                return;
            }

            // Every equip-related view shows the equip list, indented by 15 units more than the
            // crafter rows.
            if (CurrentView == CraftingView.EquipInfo || CurrentView == CraftingView.Inventory ||
                CurrentView == CraftingView.Forge ||
                CurrentView == CraftingView.Reforge || CurrentView == CraftingView.Upgrade ||
                CurrentView == CraftingView.Enchant || CurrentView == CraftingView.Gem)
            {
                ShowEquipList(marginLeft + 15, labelStyle);
                return;
            }

            // The content rect is sized from MarginTop as the previous pass left it, before the
            // reset below. For example, if the last pass ended at MarginTop 900, the content runs
            // from Height(80) with height Height(820). Scrolling kicks in once that exceeds the
            // 440-unit viewport. Every exit after this line must call GUI.EndScrollView.
            ScrollPositionMain = TouchScrollView(new Rect(Width(0), Height(20), Width(655), Height(440)), ScrollPositionMain,
                new Rect(0, Height(80), Width(450), Height(MarginTop - 80)));

            // The cursor restarts at 80 on every pass. It matches the y offset of the content rect
            // above.
            MarginTop = 80;
            labelStyle.fontStyle = FontStyle.Bold;

            if (CurrentView == CraftingView.EquipInfo)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(120), Height(30)),
                    new GUIContent("Forge Info", "Your blacksmith is already forging, you can just view the forging info."));
            }
            else
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(120), Height(30)),
                    new GUIContent("Forge Equip", "A blacksmith can forge and improve equip. You can equip pets with it to improve their survivability in dungeons and they also give some additional boost to your god."));
            }

            labelStyle.fontStyle = FontStyle.Normal;

            // Switching to the inventory returns immediately. The rest of the frame is skipped,
            // after the scroll view opened above is closed.
            if (GUI.Button(new Rect(Width(marginLeft + 150), Height(MarginTop), Width(100), Height(30)),
                new GUIContent("Inventory", "Shows your available equip and you can scrap equip you won't need anymore.")))
            {
                CurrentView = CraftingView.Inventory;
                // The shown equip is set up for the inventory view before the next pass draws it.
                InitShownEquip();
                GUI.EndScrollView();
                return;
            }

            else
            {
                // The toggle writes straight into GameSettings, so the choice persists with the
                // settings. Both crafter loops read it to skip pets that are neither available nor
                // crafting.
                App.State.GameSettings.HideNonCrafters = GUI.Toggle(new Rect(Width(marginLeft + 290), Height(MarginTop), Width(150), Height(25)),
                    App.State.GameSettings.HideNonCrafters,
                    new GUIContent("Hide non crafters", "Hides all pets who are currently in RTI, pet village, dungeons or campaigns."));
            }

            // Export puts one header line and one line per pet in AllPets into a single
            // semicolon-separated text, with 24 header columns. Each row value is written with a
            // trailing ';' and each row ends with '\n'.
            if (GUI.Button(new Rect(Width(marginLeft + 480), Height(MarginTop), Width(90), Height(30)),
                new GUIContent("Export", "Exports all pet stats with equip to your clipboard for people who want to make statistics out of that.")))
            {
                var sb = new StringBuilder();
                sb.Append("Name;Element;Growth;Dungeon Level;Class;Class Level;HP;Attack;Defense;Speed;" +
                          "Water;Fire;Wind;Earth;Dark;Light;");
                sb.Append("Weapon;Armor;Accessory;Action;Unlocked;Improvement;Other;Partner\n");
                foreach (var pet in App.State.Ext.AllPets)
                {
                    // The Name column gets the pet's TypeEnum value, not its display Name.
                    sb.Append(pet.TypeEnum);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Element);
                    sb.Append(";");
                    sb.Append(pet.GetTotalGrowth(App.State).GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Level.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Class.Type);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Class.Level.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.MaxHP.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Attack.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Defense.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Speed.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Water.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Fire.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Wind.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Earth.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Dark.GuiText);
                    sb.Append(";");
                    sb.Append(pet.Dungeon.Light.GuiText);
                    sb.Append(";");
                    // An equip slot with no equipped item is written as "none" so that every row
                    // keeps the same number of separators.
                    if (pet.Dungeon.Weapon.PetEquipped != null)
                    {
                        sb.Append(pet.Dungeon.Weapon.NameWithInfo(true));
                        sb.Append(";");
                    }
                    else
                    {
                        sb.Append("none;");
                    }
                    if (pet.Dungeon.Armor.PetEquipped != null)
                    {
                        sb.Append(pet.Dungeon.Armor.NameWithInfo(true));
                        sb.Append(";");
                    }
                    else
                    {
                        sb.Append("none;");
                    }
                    if (pet.Dungeon.Accessory.PetEquipped != null)
                    {
                        sb.Append(pet.Dungeon.Accessory.NameWithInfo(true));
                        sb.Append(";");
                    }
                    else
                    {
                        sb.Append("none;");
                    }
                    // The Action column takes the first that applies: RTI, then Crafting, then a
                    // non-empty ActionDesc, and otherwise "none".
                    if (pet.IsInRTI)
                    {
                        sb.Append("RTI;");
                    }
                    else if (pet.IsCrafting)
                    {
                        sb.Append("Crafting;");
                    }
                    else if (!string.IsNullOrEmpty(pet.ActionDesc))
                    {
                        sb.Append(pet.ActionDesc);
                        sb.Append(";");
                    }
                    else
                    {
                        sb.Append("none;");
                    }
                    // Unlocked and Improvement hold "Yes" or are left empty, never "No"; only
                    // Partner uses "No".
                    if (pet.IsUnlocked)
                    {
                        sb.Append("Yes;");
                    }
                    else
                    {
                        sb.Append(";");
                    }
                    if (pet.IsUpgraded)
                    {
                        sb.Append("Yes;");
                    }
                    else
                    {
                        sb.Append(";");
                    }

                    // The Other column holds a pet-specific counter from Statistic for Aether,
                    // Owl, Hourglass and LivingDraw. Other pets get their special status when it
                    // is not None. Meteor's camp hours are written only when its status is None,
                    // because the status test comes first. Any other pet leaves the column empty.
                    if (pet.TypeEnum == PetType.Aether)
                    {
                        sb.Append(App.State.Statistic.AetherFights);
                        sb.Append(" fights");
                    }
                    else if (pet.TypeEnum == PetType.Owl)
                    {
                        sb.Append(App.State.Statistic.OwlStep);
                    }
                    else if (pet.TypeEnum == PetType.Hourglass)
                    {
                        sb.Append(App.State.Statistic.HourglassDays);
                        sb.Append(" days");
                    }
                    else if (pet.TypeEnum == PetType.LivingDraw)
                    {
                        sb.Append(App.State.Statistic.LivingDrawBoosts);
                        sb.Append(" boosts");
                    }
                    else if (pet.Status != SpecialStatus.None)
                    {
                        sb.Append(pet.Status);
                    }
                    else if (pet.TypeEnum == PetType.Meteor)
                    {
                        sb.Append(App.State.Statistic.MeteorHoursCamps.GuiText);
                    }

                    sb.Append(";");
                    if (pet.Partner != PetType.None)
                    {
                        sb.Append("Yes;");
                    }
                    else
                    {
                        sb.Append("No;");
                    }
                    sb.Append("\n");
                }

                var copy = sb.ToString();
                // The clipboard copy happens only for the two platform values checked here. On any
                // other platform the text is built and then discarded.
                if (App.CurrentPlatform == Platform.Steam || App.CurrentPlatform == Platform.Kartridge)
                {
                    // A throwaway TextEditor holding the text, with everything selected, lets Copy
                    // put it on the system clipboard.
                    var te = new TextEditor { text = copy };
                    te.SelectAll();
                    te.Copy();
                }
            }
            // Moves the cursor below the header row of buttons.
            MarginTop += 40;

            // With no blacksmith the hint takes 80 units of height, so the alchemist section
            // starts below it.
            if (Blacksmiths.Count == 0)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(500), Height(80)),
                    new GUIContent(
                        "No available blacksmith. You need to evolve a pet into a blacksmith.\nYou can also evolve a wildcard pet to a blacksmith, like Mouse, Bug, Mole, Cupid or Camel."));

                MarginTop += 80;
            }

            labelStyle.fontSize = FontSize(14);
            // Each blacksmith row takes 38 units of height, plus 35 for each queued entry and 35
            // for the add-to-queue row when it is shown.
            foreach (var pet in Blacksmiths)
            {
                // HideNonCrafters skips pets that are busy outside crafting. The skip comes before
                // marginLeft is shifted, so no restore is needed.
                if (App.State.GameSettings.HideNonCrafters && !(pet.IsAvailable || pet.IsCrafting))
                {
                    continue;
                }
                // BlackSmithQualityMulti is scaled by 100 into a percentage, while CraftingSpeed
                // is shown unscaled. The figure in parentheses is the value times 1.1, shown next
                // to the pet's element. For example, a multiplier of 1.5 shows 150% with 165% in
                // parentheses.
                var sBsq = pet.Dungeon.BlackSmithQualityMulti(App.State, pet, false) * 100;
                var sBsqSpeed = pet.Dungeon.CraftingSpeed(App.State, pet, false);
                var sBsqMultiElement = sBsq * 1.1;
                var sBsqSpeedElement = sBsqSpeed * 1.1;
                var qualityDesc = "\nCurrent crafting speed: " + sBsqSpeed.GuiText + "% (" +
                                  pet.Dungeon.Element + " " + sBsqSpeedElement.GuiText + "%)" +
                                  "\nCurrent crafting quality: " + sBsq.GuiText + "% (" +
                                  pet.Dungeon.Element + " " + sBsqMultiElement.GuiText + "%)";
                // An upgraded Robot gets a second pair of lines, computed with the last argument
                // set to true and labelled T4.
                if (pet.TypeEnum == PetType.Robot && pet.IsUpgraded)
                {
                    sBsq = pet.Dungeon.BlackSmithQualityMulti(App.State, pet, true) * 100;
                    sBsqSpeed = pet.Dungeon.CraftingSpeed(App.State, pet, true);
                    sBsqMultiElement = sBsq * 1.1;
                    sBsqSpeedElement = sBsqSpeed * 1.1;
                    qualityDesc += "\nCurrent crafting speed T4: " + sBsqSpeed.GuiText + "% (" +
                                   pet.Dungeon.Element + " " + sBsqSpeedElement.GuiText + "%)" +
                                   "\nCurrent crafting quality T4: " + sBsq.GuiText + "% (" +
                                   pet.Dungeon.Element + " " + sBsqMultiElement.GuiText + "%)";
                }

                // Despite its name, the value is the hourly crafting exp times
                // ClassExpMultiNoDungeon, and the tooltip shows it as per hour.
                var craftingExpPerSec = pet.CraftingExpPerHour;
                craftingExpPerSec *= pet.ClassExpMultiNoDungeon;
                var craftingExpDesc = "Class level: " + pet.Dungeon.Class.Level.GuiText + ", Experience: " +
                                      pet.Dungeon.Class.Experience.GuiText + " / " +
                                      pet.Dungeon.Class.ExpToNextLevel.GuiText + qualityDesc +
                                      "\nCrafting exp per hour: " + craftingExpPerSec.GuiText;

                // top is already in screen pixels. The portrait is 40 units square, the element
                // badge sits at its lower right, and the weapon, armor and accessory icons are
                // stacked down its left side, each with its own name and special as a tooltip.
                var top = Height(MarginTop - 5);
                GUI.Label(new Rect(Width(marginLeft), top,
                        Width(40), Height(40)),
                    new GUIContent(pet.Image));
                GUI.Label(new Rect(Width(marginLeft + 30), top + 30, Width(15), Height(15)),
                    new GUIContent(GetElementImage(pet.Dungeon.Element, false)));
                GUI.Label(new Rect(Width(marginLeft - 10), top + Height(5), Width(15), Height(15)),
                    new GUIContent(pet.Dungeon.Weapon.Image, pet.Dungeon.Weapon.NameWithSpecialDesc(true, EquipSlot.Weapon)));
                GUI.Label(new Rect(Width(marginLeft - 10), top + Height(17), Width(15), Height(15)),
                    new GUIContent(pet.Dungeon.Armor.Image, pet.Dungeon.Armor.NameWithSpecialDesc(true, EquipSlot.Armor)));
                GUI.Label(new Rect(Width(marginLeft - 10), top + Height(29), Width(15), Height(15)),
                    new GUIContent(pet.Dungeon.Accessory.Image, pet.Dungeon.Accessory.NameWithSpecialDesc(true, EquipSlot.Accessory)));

                // An invisible button (empty GUIStyle) over the portrait opens this pet's page
                // under PetsVisit.
                if (GUI.Button(new Rect(Width(marginLeft), top, Width(40), Height(40)), "", new GUIStyle()))
                {
                    MainUi.ShowPage(MainUi.Pages.PetsVisit);
                    PetUi.Instance.SetVisitedPet(pet);
                }

                // The row content is shifted 40 units right for this pet. The shift is undone at
                // the bottom of the loop, because marginLeft is reused for every following row.
                marginLeft += 40;
                // A per-iteration local gives the buttons and dialog delegates below a fixed pet
                // to refer to.
                var currentPet = pet;
                // Each later check overwrites the status, so a village slot wins over a dungeon, a
                // dungeon over a campaign, and the default "is in RTI" applies only when none of
                // them is set.
                if (!pet.IsAvailable && !pet.IsCrafting)
                {
                    var status = "is in RTI";
                    if (pet.IsInCampaign)
                    {
                        status = "is in a campaign";
                    }
                    if (pet.IsInDungeon)
                    {
                        status = "is in a dungeon";
                    }

                    if (pet.VillageSlot != PetVillageSlot.None)
                    {
                        status = "is " + pet.VillageSlot;
                    }
                    GUI.Label(new Rect(Width(marginLeft + 10), Height(MarginTop), Width(400), Height(30)),
                                    new GUIContent(pet.Name + " (Blacksmith, " + status + ")", craftingExpDesc));

                    // A busy blacksmith can only open the read-only EquipInfo view.
                    if (GUI.Button(new Rect(Width(marginLeft + 410), Height(MarginTop), Width(90), Height(30)),
                        "Info"))
                    {
                        Reset();
                        CurrentView = CraftingView.EquipInfo;
                        Blacksmith = currentPet;
                        InitShownEquip();
                    }
                }
                else
                {
                    // The active craft is the first CraftingsInWork entry whose Crafter is this
                    // pet's type. Null means the blacksmith is idle, shown as "is bored".
                    var craftingTime = App.State.Ext.CraftingsInWork.FirstOrDefault(x => x.Crafter == pet.TypeEnum);

                    // True when the blacksmith is making an item instead of equip. The
                    // add-to-queue row further down is then hidden.
                    var isCraftingItem = craftingTime != null && craftingTime.CurrentItemCrafting != Items.None;

                    if (craftingTime == null)
                    {
                        GUI.Label(new Rect(Width(marginLeft + 10), Height(MarginTop), Width(250), Height(30)),
                            new GUIContent(pet.Name + " (Blacksmith, is bored)", craftingExpDesc));

                        // Each of the four buttons selects this pet as Blacksmith and sets the
                        // matching CurrentView. The dispatch at the top of ShowArea then shows the
                        // equip list for that action on the next pass.
                        if (GUI.Button(new Rect(Width(marginLeft + 250), Height(MarginTop), Width(75), Height(30)),
                            new GUIContent("Forge", "Forge new equipment")))
                        {
                            Reset();
                            Blacksmith = currentPet;
                            CurrentView = CraftingView.Forge;
                            InitShownEquip();
                        }

                        if (GUI.Button(new Rect(Width(marginLeft + 330), Height(MarginTop), Width(75), Height(30)),
                            new GUIContent("Upgrade", "Upgrade equipment to increase their stats.")))
                        {
                            Reset();
                            Blacksmith = currentPet;
                            CurrentView = CraftingView.Upgrade;
                            InitShownEquip();
                        }

                        if (GUI.Button(new Rect(Width(marginLeft + 410), Height(MarginTop), Width(75), Height(30)),
                            new GUIContent("Reforge", "You can reforge equipment to increase their quality.\nQuality SSS is maximum and equipment with quality SSS won't be shown here.")))
                        {
                            Reset();
                            Blacksmith = currentPet;
                            CurrentView = CraftingView.Reforge;
                            InitShownEquip();
                        }

                        if (GUI.Button(new Rect(Width(marginLeft + 490), Height(MarginTop), Width(75), Height(30)),
                            new GUIContent("Gem", "Embed a gem into an equip to improve stats. The stats depend on the gem. You can remove a gem afterwards but removing a gem will downgrade it by 1 level.")))
                        {
                            Reset();
                            Blacksmith = currentPet;
                            CurrentView = CraftingView.Gem;
                            InitShownEquip();
                        }
                    }
                    else
                    {
                        // The bar is blue while in progress and turns green once the craft is
                        // complete.
                        var barImage = progressFgBlue;
                        if (GUI.Button(new Rect(Width(marginLeft + 250), Height(MarginTop), Width(75), Height(30)), "Info"))
                        {
                            Reset();
                            CurrentView = CraftingView.EquipInfo;
                            Blacksmith = currentPet;
                            InitShownEquip();
                        }

                        // A craft is complete once its elapsed time reaches its total. Only then
                        // is Finish offered in place of Cancel.
                        if (craftingTime.CurrentCraftingTime >= craftingTime.TotalCraftingTime)
                        {
                            barImage = progressFgGreen;
                            if (GUI.Button(new Rect(Width(marginLeft + 330), Height(MarginTop), Width(75), Height(30)),
                                "Finish"))
                            {
                                App.State.GameSettings.SetPetEquipIds(App.State);
                                // A finished item is stored in FinishedItem, so the next pass
                                // shows the result screen. Its entry is removed from
                                // CraftingsInWork here and the pet is marked as not crafting. For
                                // equip, this method only sets FinishedEquip.
                                if (craftingTime.CurrentItemCrafting != Items.None)
                                {
                                    FinishedItem = craftingTime.FinishItemCrafting(App.State, currentPet, ref CraftingExpText);
                                    App.State.Ext.CraftingsInWork.Remove(craftingTime);
                                    currentPet.IsCrafting = false;
                                }
                                else
                                {
                                    FinishedEquip = craftingTime.FinishEquipCrafting(App.State, currentPet, ref CraftingExpText);
                                }

                                // For an Owl craft while OwlStep is 1, the owl's integer HP,
                                // attack, defense and speed are compared with the fixed values
                                // below. Only an exact match on all four moves OwlStep to 2,
                                // resets OwlTimer and shows the toast.
                                if (App.State.Statistic.OwlStep == 1 && craftingTime.Owner == PetType.Owl)
                                {
                                    // First throws if AllPets has no Owl entry.
                                    var owl = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Owl);

                                    if (owl.Dungeon.MaxHP.ToInt() == 455 &&
                                        owl.Dungeon.Attack.ToInt() == 31 &&
                                        owl.Dungeon.Defense.ToInt() == 45 &&
                                        owl.Dungeon.Speed.ToInt() == 59)
                                    {
                                        App.State.Statistic.OwlStep = 2;
                                        App.State.Statistic.OwlTimer = 0;
                                        ShowToast("Something seems to have changed on " + owl.Name + "...");
                                    }
                                }
                                // Any open dialog is closed after finishing.
                                CloseDialog();
                            }
                        }
                        else
                        {
                            if (GUI.Button(new Rect(Width(marginLeft + 330), Height(MarginTop), Width(75), Height(30)),
                            "Cancel"))
                            {
                                // Cancelling is refused while this pet still has queued equip
                                // entries, so those must be cancelled first.
                                if (currentPet.GetEquipQueue(App.State).Count > 0)
                                {
                                    ShowToast("You can't cancel a crafting if your crafter still has something in the queue. Please cancel items in the queue first.");
                                }
                                else
                                {
                                    ShowDialog("Cancel crafting",
                                        "This will cancel the crafting and not a thing will be finished. You will receive the items used back.",
                                        delegate
                                        {
                                            // The confirm delegate clears the crafting flag, lets
                                            // CancelCrafting handle the refund promised in the
                                            // dialog text, drops the entry, and rebuilds the
                                            // cached lists and the owl sparks.
                                            currentPet.IsCrafting = false;
                                            craftingTime.CancelCrafting(App.State);
                                            App.State.Ext.CraftingsInWork.Remove(craftingTime);
                                            Init(App.State);
                                            Pet.InitOwlSparks(App.State);
                                        },
                                        delegate { },
                                        "Yes",
                                        "No",
                                        false,
                                        false);
                                }
                            }

                            // The auto settings are offered only for a single-count craft that is
                            // an upgrade, a reforge or an item.
                            if (craftingTime.Count == 1)
                            {
                                if (craftingTime.UpgradeType == EquipUpgrades.Upgrade ||
                                    craftingTime.UpgradeType == EquipUpgrades.Reforge ||
                                    craftingTime.CurrentItemCrafting != Items.None)
                                {
                                    AddAutoSettings(craftingTime, marginLeft);
                                }
                            }
                        }

						// A multi-count craft is labelled with its count, for example a Count of 3
						// gives the name followed by " x 3".
						var name = craftingTime.Name;
						if (craftingTime.Count > 1)
						{
							name = craftingTime.Name + " x " + craftingTime.Count;
						}
                        // The bar fill is the elapsed share of the total time, computed in double.
                        // The tooltip combines the pet's exp description, the literal
                        // "\nlowerText" text and the craft's description.
                        CreateProgressBar(marginLeft + 10, MarginTop, 185, 31,
                            craftingTime.CurrentCraftingTime.Double / craftingTime.TotalCraftingTime.Double,
                            name, craftingExpDesc + "\nlowerText" + craftingTime.Description, progressBg, barImage);

                        // The queued entries for this pet are drawn one per 35-unit row under the
                        // active craft.
                        var queues = new List<Crafting>();
                        if (pet != null)
                        {
                            queues = pet.GetEquipQueue(App.State);
                        }

                        for (var i = 0; i < queues.Count; i++)
                        {
                            var queue = queues[i];

                            MarginTop += 35;
                            // A queued entry with an empty Name has Init called before it is
                            // drawn.
                            if (string.IsNullOrEmpty(queue.Name))
                            {
                                queue.Init(App.State);
                            }

                            // A queued entry that has started shows a progress bar like the active
                            // craft. One that has not started shows its name, its total time
                            // formatted by Conv.MsToGuiText, and a Cancel button.
                            if (queue.CurrentCraftingTime > 0)
                            {
                                barImage = progressFgBlue;
                                if (queue.CurrentCraftingTime >= queue.TotalCraftingTime)
                                {
                                    barImage = progressFgGreen;
                                }

                                CreateProgressBar(marginLeft + 10, MarginTop, 185, 31,
                                    queue.CurrentCraftingTime.Double / queue.TotalCraftingTime.Double,
                                    queue.Name,
                                    craftingExpDesc + "\nlowerText" + queue.Description, progressBg, barImage);
                            }
                            else
                            {
                                GUI.Label(new Rect(Width(marginLeft + 10), Height(MarginTop), Width(250), Height(30)),
                                    new GUIContent(queue.Name,
                                        queue.Description + "\nTime until finished: " + Conv.MsToGuiText(queue.TotalCraftingTime)));

                                if (GUI.Button(new Rect(Width(marginLeft + 330), Height(MarginTop), Width(75), Height(30)),
                                    "Cancel"))
                                {
                                    ShowDialog("Cancel queue",
                                        "This will cancel this equip from the queue. You will receive the items used back.",
                                        delegate
                                        {
                                            // Confirming refunds through CancelCrafting, removes
                                            // the entry from CraftingsInQueue and rebuilds the
                                            // cached lists.
                                            queue.CancelCrafting(App.State);
                                            App.State.Ext.CraftingsInQueue.Remove(queue);
                                            Init(App.State);
                                        },
                                        delegate { },
                                        "Yes",
                                        "No",
                                        false,
                                        false);
                                }
                            }

                            // Queued entries get the same auto-setting controls and rules as the
                            // active craft.
                            if (queue.Count == 1)
                            {
                                if (queue.UpgradeType == EquipUpgrades.Upgrade ||
                                    queue.UpgradeType == EquipUpgrades.Reforge ||
                                    queue.CurrentItemCrafting != Items.None)
                                {
                                    AddAutoSettings(queue, marginLeft);
                                }
                            }
                        }



                        // The add-to-queue row appears only while free queue slots remain and the
                        // active craft is not an item. For example, with 3 slots and 2 queued
                        // entries it is shown, and with 3 queued entries it is hidden.
                        if (App.State.Ext.CraftingQueueSlots > pet.GetEquipQueue(App.State).Count && !isCraftingItem)
                        {
                            MarginTop += 35;

                            GUI.Label(new Rect(Width(marginLeft + 10), Height(MarginTop), Width(250), Height(30)),
                                new GUIContent("Add equip to Queue"));

                            if (GUI.Button(new Rect(Width(marginLeft + 250), Height(MarginTop), Width(75), Height(30)),
                                new GUIContent("Forge", "Forge new equipment")))
                            {
                                // Only the Forge path resets ElementInt to 0 before the queue
                                // setup.
                                ElementInt = 0;
                                SetupEquipForQueue(isCraftingItem, currentPet, CraftingView.Forge);
                            }

                            if (GUI.Button(new Rect(Width(marginLeft + 330), Height(MarginTop), Width(75), Height(30)),
                                new GUIContent("Upgrade", "Upgrade equipment to increase their stats.")))
                            {
                                SetupEquipForQueue(isCraftingItem, currentPet, CraftingView.Upgrade);
                            }

                            if (GUI.Button(new Rect(Width(marginLeft + 410), Height(MarginTop), Width(75), Height(30)),
                                new GUIContent("Reforge","You can reforge equipment to increase their quality.\nQuality SSS is maximum and equipment with quality SSS won't be shown here.")))
                            {
                                SetupEquipForQueue(isCraftingItem, currentPet, CraftingView.Reforge);
                            }

                            if (GUI.Button(new Rect(Width(marginLeft + 490), Height(MarginTop), Width(75), Height(30)),
                                new GUIContent("Gem", "Embed a gem into an equip to improve stats. The stats depend on the gem. You can remove a gem afterwards but removing a gem will downgrade it by 1 level.")))
                            {
                                SetupEquipForQueue(isCraftingItem, currentPet, CraftingView.Gem);
                            }
                        }
                    }
                }
                // Undoes the 40-unit shift and advances the cursor by the base row height of 38.
                marginLeft -= 40;
                MarginTop += 38;
            }

            // Font size and the cursor are set up for the alchemist section header.
            labelStyle.fontSize = FontSize(16);

            MarginTop += 10;
            labelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(120), Height(30)),
                new GUIContent("Produce Items","An alchemist can create items for you. Items are used for dungeons and needed to forge equip."));
            labelStyle.fontStyle = FontStyle.Normal;
            MarginTop += 40;

            labelStyle.fontSize = FontSize(16);
            // Unlike the blacksmith hint, this hint does not advance MarginTop.
            if (Alchemists.Count == 0)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 5), Width(500), Height(60)),
                    new GUIContent("No available alchemist. You need to evolve a pet into an alchemist."));
            }

            labelStyle.fontSize = FontSize(14);
            foreach (var pet in Alchemists)
            {
                if (App.State.GameSettings.HideNonCrafters && !(pet.IsAvailable || pet.IsCrafting))
                {
                    continue;
                }
                // Alchemists show only crafting speed, no quality. The figure in parentheses is
                // the speed times 1.1 for items of the pet's element.
                var alchemyLevel = pet.Dungeon.CraftingSpeed(App.State, pet, false);
                var alchemyLevelElement = alchemyLevel * 1.1;
                var craftingExpPerSec = pet.CraftingExpPerHour;
                craftingExpPerSec *= pet.ClassExpMultiNoDungeon;
                var craftingExpDesc = "Class level: " + pet.Dungeon.Class.Level.GuiText + 
                                      "\nExperience: " + pet.Dungeon.Class.Experience.GuiText + " / " +
                                      pet.Dungeon.Class.ExpToNextLevel.GuiText + 
                                      "\nCurrent crafting speed: " + alchemyLevel.GuiText + "% (" +
                                      pet.Dungeon.Element + " items " + alchemyLevelElement.GuiText + "%)" +
                                     "\nCrafting exp per hour: " + craftingExpPerSec.GuiText;

                // Rose and Caterpillar get fixed tooltip lines. Nothing in this method applies
                // those bonuses.
                if (pet.TypeEnum == PetType.Rose)
                {
                    craftingExpDesc += "\nHas an extra 25% speed bonus to enchant equip.";
                }

                if (pet.TypeEnum == PetType.Caterpillar)
                {
                    craftingExpDesc += "\nHas an extra 20% speed bonus when upgrading materials.";
                }

                // The material-saving chance is the sum of two sources. A Bottle adds half its
                // class level. An accessory with the AlchCostRed special adds UpgradeLevel times
                // the integer quality, divided by 8. For example, a level 20 Bottle gives 10, and
                // an accessory at upgrade level 8 with quality 3 adds 24 / 8 = 3, for 13%.
                var costRedChance = new CDouble(0);
                if (pet.TypeEnum == PetType.Bottle)
                {
                    costRedChance = pet.Dungeon.Class.Level * 0.5;
                }

                if (pet.Dungeon.Accessory.Special == Specials.AlchCostRed)
                {
                    costRedChance += (pet.Dungeon.Accessory.UpgradeLevel * ((int)pet.Dungeon.Accessory.Quality)) / 8.0;
                }
                
                // The line is added only when the chance is above zero.
                if (costRedChance > 0)
                {
                    craftingExpDesc += "\nHas a " + costRedChance.ToGuiText(false) + "% chance to not use any materials while continuously crafting.";
                }
                   

                // Alchemist rows draw their portrait 10 units above the cursor, compared with 5
                // for blacksmiths.
                var top = Height(MarginTop - 10);
                GUI.Label(new Rect(Width(marginLeft), top, Width(40), Height(40)),
                    new GUIContent(pet.Image));
                GUI.Label(new Rect(Width(marginLeft + 30), top + 30, Width(15), Height(15)),
                    new GUIContent(GetElementImage(pet.Dungeon.Element, false)));
                GUI.Label(new Rect(Width(marginLeft - 10), top + Height(5), Width(15), Height(15)),
                    new GUIContent(pet.Dungeon.Weapon.Image, pet.Dungeon.Weapon.NameWithSpecialDesc(true, EquipSlot.Weapon)));
                GUI.Label(new Rect(Width(marginLeft - 10), top + Height(17), Width(15), Height(15)),
                    new GUIContent(pet.Dungeon.Armor.Image, pet.Dungeon.Armor.NameWithSpecialDesc(true, EquipSlot.Armor)));
                GUI.Label(new Rect(Width(marginLeft - 10), top + Height(29), Width(15), Height(15)),
                    new GUIContent(pet.Dungeon.Accessory.Image, pet.Dungeon.Accessory.NameWithSpecialDesc(true, EquipSlot.Accessory)));

                if (GUI.Button(new Rect(Width(marginLeft), top, Width(40), Height(40)), "", new GUIStyle()))
                {
                    MainUi.ShowPage(MainUi.Pages.PetsVisit);
                    PetUi.Instance.SetVisitedPet(pet);
                }

                marginLeft += 40;
                var currentPet = pet;
                // && binds tighter than ||, so this branch runs either for a pet that is neither
                // available nor crafting or for any pet with LostBody. A pet with LostBody always
                // lands here, even when available.
                if (!pet.IsAvailable && !pet.IsCrafting || pet.Status == SpecialStatus.LostBody)
                {
                    var status = "is in RTI";
                    if (pet.IsInCampaign)
                    {
                        status = "is in a campaign";
                    }

                    if (pet.IsInDungeon)
                    {
                        status = "is in a dungeon";
                    }

                    if (pet.VillageSlot != PetVillageSlot.None)
                    {
                        status = "is " + pet.VillageSlot;
                    }

                    // The status text is wrapped here. LostBody then replaces it and puts an
                    // explanation in front of the tooltip.
                    status = " (Alchemist, " + status + ")";

                    if (pet.Status == SpecialStatus.LostBody)
                    {
                        status = " (Alchemist, lost his body)";
                        craftingExpDesc = "It can't do anything without a body, maybe another alchemist can help to create a new one?\n" + craftingExpDesc;
                    }

                    GUI.Label(new Rect(Width(marginLeft + 10), Height(MarginTop), Width(400), Height(30)),
                        new GUIContent(pet.Name + status, craftingExpDesc));

                    // Info opens ItemInfo for this alchemist. This path leaves PossibleItems
                    // unchanged.
                    if (GUI.Button(new Rect(Width(marginLeft + 410), Height(MarginTop), Width(90), Height(30)), "Info"))
                    {
                        Reset();
                        CurrentView = CraftingView.ItemInfo;
                        Alchemist = currentPet;
                    }
                }
                else
                {
                    // Same lookup as for blacksmiths. isEnhance marks an equip enhancement, which
                    // uses the equip finish path and the Auto field further down.
                    var craftingTime = App.State.Ext.CraftingsInWork.FirstOrDefault(x => x.Crafter == pet.TypeEnum);

                    var isEnhance = craftingTime != null && craftingTime.UpgradeType == EquipUpgrades.Enhance;
                    if (craftingTime == null)
                    {
                        var acc = "";
                        // A lost arm only adds a tooltip note here.
                        if (pet.Status == SpecialStatus.LostArm)
                        {
                            acc = "\nLost its arm, so crafting speed is halved.";
                        }

                        GUI.Label(new Rect(Width(marginLeft + 10), Height(MarginTop), Width(300), Height(30)),
                            new GUIContent(pet.Name + " (Alchemist, is bored) ", craftingExpDesc + acc));

                        if (GUI.Button(new Rect(Width(marginLeft + 360), Height(MarginTop), Width(90), Height(30)),
                            new GUIContent("Alchemy", "Create new items.")))
                        {
                            // PossibleItems starts as an empty list before the view switches to
                            // Alchemy.
                            PossibleItems = new List<Item>();
                            Reset();
                            Alchemist = currentPet;
                            CurrentView = CraftingView.Alchemy;
                        }

                        if (GUI.Button(new Rect(Width(marginLeft + 460), Height(MarginTop), Width(90), Height(30)),
                            new GUIContent("Enchant", "Enchants equipment to reduce their elemental weakness.\nEach enchantment reduces the weakness by 5%, maxed at 100%. For neutral equip it increases all elemental values by weapon tier * enchantments / 2.2.")))
                        {
                            Reset();
                            Alchemist = currentPet;
                            CurrentView = CraftingView.Enchant;
                            InitShownEquip();
                        }
                    }
                    else
                    {
                        var barImage = progressFgBlue;
                        if (GUI.Button(new Rect(Width(marginLeft + 260), Height(MarginTop), Width(90), Height(30)),
                            "Info"))
                        {
                            PossibleItems = new List<Item>();
                            Reset();
                            CurrentView = CraftingView.ItemInfo;
                            Alchemist = currentPet;
                        }

                        // The AutoUpgrade value is taken before the input fields can change it.
                        // The comparison further down can then tell whether it was edited in this
                        // pass.
                        var lastAutoSetting = craftingTime.AutoUpgrade;
                        // The Stop field is shown only for a single-count item craft that is
                        // continuable and not an enhancement. On Android a button opens a number
                        // prompt. Elsewhere a text field is read back on every pass.
                        if (craftingTime.UpgradeType != EquipUpgrades.Enhance && craftingTime.Count == 1 && Item.IsContinuable(craftingTime.CurrentItemCrafting))
                        {
                            var maxValue = int.MaxValue;
                            GUI.Label(new Rect(Width(marginLeft + 465), Height(MarginTop), Width(40), Height(30)),
                                new GUIContent("Stop", "Stops crafting when the item you are crafting reaches the input amount. 0 means it won't stop unless you are out of materials."));
                            
                            if (App.CurrentPlatform == Platform.Android)
                            {
                                var style = Gui.Gui.ChosenSkin.textField;
                                if (GUI.Button(
                                    new Rect(Width(marginLeft + 510), Height(MarginTop), Width(55), Height(25)),
									craftingTime.AutoUpgrade.ToString(), style))
                                {
                                    ShowNumberInput("Auto stop at " + craftingTime.Name, craftingTime.AutoUpgrade, maxValue,
                                        x =>
                                        {
                                            craftingTime.AutoUpgrade = x.ToInt();
                                        }, true);
                                }
                            }
                            else
                            {
                                var text = GUI.TextField(
                                    new Rect(Width(marginLeft + 510), Height(MarginTop), Width(55),
                                        Height(25)), craftingTime.AutoUpgrade.ToString());

                                // Text containing '-' is forced to 0. Otherwise a failed TryParse
                                // also writes 0 into AutoUpgrade, so empty text, "12a" or a value
                                // beyond int range all become 0, which the tooltip describes as no
                                // stop.
                                if (text.Contains("-"))
                                {
                                    craftingTime.AutoUpgrade = 0;
                                }
                                else
                                {
                                    int.TryParse(text, out craftingTime.AutoUpgrade);
                                }

                                if (craftingTime.AutoUpgrade > maxValue)
                                {
                                    craftingTime.AutoUpgrade = maxValue;
                                }
                            }
                        }

                        if (craftingTime.CurrentCraftingTime >= craftingTime.TotalCraftingTime)
                        {
                            barImage = progressFgGreen;
                            if (GUI.Button(new Rect(Width(marginLeft + 360), Height(MarginTop), Width(90), Height(30)),
                                "Finish"))
                            {
                                // hasbeenCalced records that an Undine craft was found and routes
                                // the finish to the Undine view further down.
                                var hasbeenCalced = false;
                                currentPet.IsCrafting = false;
                                var crafts = new List<Crafting>();
                                // All of this crafter's entries are collected and removed after
                                // the loop, because removing from CraftingsInWork while
                                // enumerating it would throw.
                                foreach (var craft in App.State.Ext.CraftingsInWork)
                                {
                                    if (craft.Crafter == currentPet.TypeEnum)
                                    {
                                        crafts.Add(craft);
                                        // Finishing an Undine costs this alchemist an arm. It also
                                        // unlocks the Undine pet with the fixed base growth shown
                                        // and the FailedUndine status.
                                        if (craft.CurrentItemCrafting == Items.Undine)
                                        {
                                            currentPet.Status = SpecialStatus.LostArm;
                                            hasbeenCalced = true;
                                            var undine = App.State.Ext.AllPets.FirstOrDefault(x =>
                                                x.TypeEnum == PetType.Undine);
                                            undine.SetBaseGrowth(-33333);
                                            undine.Status = SpecialStatus.FailedUndine;
                                            undine.IsUnlocked = true;
                                            undine.FinishUnlocking();

                                            // The first other crafter also working on Undine has
                                            // its craft collected for removal, and that pet gets
                                            // LostBody and stops crafting. The break limits this
                                            // to one partner.
                                            foreach (var craft2 in App.State.Ext.CraftingsInWork)
                                            {
                                                if (craft2.CurrentItemCrafting == Items.Undine &&
                                                    currentPet.TypeEnum != craft2.Crafter)
                                                {
                                                    crafts.Add(craft2);
                                                    var lostBp = App.State.Ext.AllPets.FirstOrDefault(x =>
                                                        x.TypeEnum == craft2.Crafter);
                                                    lostBp.Status = SpecialStatus.LostBody;
                                                    lostBp.IsCrafting = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // The nanotrap flag is set only at OwlPuzzleStep 3, when the
                                // finished craft is a Nanotrap with Count exactly 12.
                                if (App.State.Statistic.OwlPuzzleStep == 3 && craftingTime.CurrentItemCrafting == Items.Nanotrap && craftingTime.Count == 12)
                                {
                                    App.State.Statistic.TwelveNanotrapsFinished = true;
                                    ShowBigMessage(App.State.Statistic.GetOwlMessage());
                                }

                                foreach (var craft in crafts)
                                {
                                    App.State.Ext.CraftingsInWork.Remove(craft);
                                }

                                // The entries are already out of CraftingsInWork before the Finish
                                // calls below. craftingTime still refers to the removed object.
                                Init(App.State);
                                if (hasbeenCalced)
                                {
                                    // For Undine, the crafted item is removed from PetItems right
                                    // after finishing. ShowUndine is drawn in this same pass,
                                    // inside the open scroll view.
                                    CurrentView = CraftingView.Undine;
                                    var item = craftingTime.FinishItemCrafting(App.State, currentPet, ref CraftingExpText);
                                    App.State.Ext.PetItems.Remove(item);
                                    ShowUndine(marginLeft, labelStyle);
                                }
                                else if (isEnhance)
                                {
                                    // An enhancement finishes through the equip path with the
                                    // extra flag set to false.
                                    FinishedEquip = craftingTime.FinishEquipCrafting(App.State, currentPet, ref CraftingExpText, false);
                                }
                                else
                                {
                                    FinishedItem = craftingTime.FinishItemCrafting(App.State, currentPet, ref CraftingExpText);
                                    // Finishing a WeirdGlowingRock unlocks the Carno pet and
                                    // removes one rock from the items. FinishedItem is cleared, so
                                    // the message replaces the result screen. First throws if
                                    // AllPets has no Carno.
                                    if (FinishedItem.Type == Items.WeirdGlowingRock)
                                    {
                                        var carno = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Carno);
                                        carno.IsUnlocked = true;
                                        carno.FinishUnlocking();
                                        App.State.Ext.RemoveItem(FinishedItem, 1);
                                        FinishedItem = null;
                                        ShowBigMessage("The weird glowing Rock turned out to be an egg! Congratulations!! You are now the proud owner of a Carnivorous Dinosaur! Don't worry though. It won't bite, as it thinks that you are it's Mother!");
                                    }
                                }

                                CloseDialog();
                            }
                        }
                        else
                        {
                            if (GUI.Button(new Rect(Width(marginLeft + 360), Height(MarginTop), Width(90), Height(30)),
                                "Cancel"))
                            {
                                ShowDialog("Cancel crafting",
                                    "This will cancel the crafting and not a thing will be finished. You will receive the items used back.",
                                    delegate
                                    {
                                        // The Undine check runs inside the confirm delegate, so
                                        // the player confirms first and only then sees that this
                                        // craft cannot be cancelled.
                                        if (craftingTime.CurrentItemCrafting == Items.Undine)
                                        {
                                            ShowToast("Sorry, the process to create undine is really complicated, so impossible to cancel.");
                                        }
                                        else
                                        {
                                            currentPet.IsCrafting = false;
                                            craftingTime.CancelCrafting(App.State);
                                            App.State.Ext.CraftingsInWork.Remove(craftingTime);
                                            Init(App.State);
                                        }
                                    },
                                    delegate { },
                                    "Yes",
                                    "No",
                                    false,
                                    false);
                            }

                            // For an enhancement, the Auto field caps at 20, both in the Android
                            // prompt and after parsing the text field. A '-' or unparsable text
                            // gives 0, as with the Stop field.
                            if (craftingTime.UpgradeType == EquipUpgrades.Enhance)
                            {
                                GUI.Label(new Rect(Width(marginLeft + 465), Height(MarginTop), Width(40), Height(30)),
                                    new GUIContent("Auto", "If the number is higher than the upgrades after it is finished, and you have enough materials, your alchemist will automatically start a new upgrade."));

                                if (App.CurrentPlatform == Platform.Android)
                                {
                                    var style = Gui.Gui.ChosenSkin.textField;
                                    if (GUI.Button(
                                        new Rect(Width(marginLeft + 510), Height(MarginTop), Width(55), Height(25)),
                                        craftingTime.AutoUpgrade.ToString(), style))
                                    {
                                        ShowNumberInput("Auto stop at " + craftingTime.Name, craftingTime.AutoUpgrade, 20,
                                            x =>
                                            {
                                                craftingTime.AutoUpgrade = x.ToInt();
                                            }, true);
                                    }
                                }
                                else
                                {
                                    var text = GUI.TextField(
                                        new Rect(Width(marginLeft + 510), Height(MarginTop), Width(55), Height(25)),
                                        craftingTime.AutoUpgrade.ToString());

                                    if (text.Contains("-"))
                                    {
                                        craftingTime.AutoUpgrade = 0;
                                    }
                                    else
                                    {
                                        int.TryParse(text, out craftingTime.AutoUpgrade);
                                    }

                                    if (craftingTime.AutoUpgrade > 20)
                                    {
                                        craftingTime.AutoUpgrade = 20;
                                    }
                                }
                            }
                        }

                        // When either field changed AutoUpgrade in this pass,
                        // TotalCraftingTimeAuto is zeroed and the craft is re-initialised with the
                        // new setting.
                        if (lastAutoSetting != craftingTime.AutoUpgrade)
                        {
                            craftingTime.TotalCraftingTimeAuto = 0;
                            craftingTime.Init(App.State);
                        }

                        // The count suffix is left off for enhancements and Undine.
                        var description = craftingTime.Name + " x " + craftingTime.Count;
                        if (isEnhance || craftingTime.CurrentItemCrafting == Items.Undine)
                        {
                            description = craftingTime.Name;
                        }

                        CreateProgressBar(marginLeft + 10, MarginTop, 185, 31,
                            craftingTime.CurrentCraftingTime.Double / craftingTime.TotalCraftingTime.Double, description,
                            craftingExpDesc + "\nlowerText" + craftingTime.Description, progressBg, barImage);
                    }
                }

                // Undoes the 40-unit shift and advances the cursor by the alchemist row height of
                // 38.
                marginLeft -= 40;
                MarginTop += 38;
            }

            labelStyle.fontSize = FontSize(16);

            // Closes the scroll view opened before the crafter lists. Only the Inventory button's
            // early return closes it elsewhere.
            GUI.EndScrollView();
        }
    }
}
