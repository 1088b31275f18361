/*
 * Draws the details panel of the crafting screen for upgrading, reforging or enchanting one pet
 * equip (EquipToModify), shown next to EquipAfterImprove with a stat comparison, and acts on the
 * confirm button. Event equips and ShroudOfEnlightenment are paid for in pet stones and changed at
 * once after a Yes/No dialog. Any other equip lists the items CurrentCrafting needs in a scroll
 * view; on confirm it is taken off its pet and out of PetEquips, and CurrentCrafting is started
 * and put in the queue or work list. MarginTop serves as the running vertical cursor, and
 * HasAllItems is computed while drawing and read by the confirm click in the same pass.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    public partial class DungeonCraftingUi : GuiBase
    {
        /// <summary>
        /// Immediate-mode GUI code that runs on every GUI event. EquipAfterImprove is dereferenced
        /// without checks, and so is CurrentCrafting outside the pet-stone branch, so both must be
        /// set before the details view opens.
        /// </summary>
        private void ShowReforgeUpgradeInfo(int marginLeft, GUIStyle labelStyle)
        {
            MarginTop = 30;

            PetEquip equip = EquipToModify;

            // The enum name doubles as the confirm button label and, lowercased, as the verb in
            // the toast and dialog text, e.g. Enchant becomes "enchant".
            string buttonText = CurrentView.ToString();

            string title = "";

            // Any view other than Upgrade or Enchant, Reforge included, gets the quality title,
            // which names the enum member one above the current quality.
            if (CurrentView == CraftingView.Upgrade)
            {
                title = "Upgrade " + equip.Name + " from " + equip.UpgradeLevel.GuiText + " to " +
                        (equip.UpgradeLevel + 1).GuiText;
            }

            else if (CurrentView == CraftingView.Enchant)
            {
                title = "Enchant " + equip.Name + " from " + equip.ElementEnhance.GuiText + " to " +
                        (equip.ElementEnhance + 1).GuiText;
            }

            else
            {
                title = "Improve the quality from " + equip.Quality + " to " + (Qualities) (((int) equip.Quality) + 1);
            }

            // Cancel is handled before anything else is drawn and returns at once, so nothing more
            // of the panel appears in this pass once the details view closes.
            if (GUI.Button(new Rect(Width(marginLeft + 540), Height(MarginTop), Width(80), Height(30)), "Cancel"))
            {
                DetailsView = false;
                return;
            }

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(350), Height(30)),
                new GUIContent(title));

            MarginTop += 35;

            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop),
                    Width(60), Height(60)),
                new GUIContent(equip.Image));

            // The gem icon (20x20, offset 35) sits over the lower-right corner of the 60x60 equip
            // image, and its tooltip is the gem's description for this equip.
            if (equip.GemLevel > 0)
            {
                GUI.Label(
                    new Rect(Width(marginLeft + 35), Height(MarginTop + 35),
                        Width(20), Height(20)),
                    new GUIContent(equip.Gem.Image, equip.Gem.EquipDescription(equip)));
            }

            // Enchant rows show the element enhance as "E n", while Upgrade and Reforge both show
            // the upgrade level as "+ n".
            if (CurrentView == CraftingView.Enchant)
            {
                GUI.Label(
                    new Rect(Width(marginLeft + 80), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent(equip.Name + ", E " + equip.ElementEnhance + " (" + equip.Quality + ")"));

                GUI.Label(
                    new Rect(Width(marginLeft + 310), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent(" > "));

                GUI.Label(
                    new Rect(Width(marginLeft + 350), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent(EquipAfterImprove.Name + ", E " + EquipAfterImprove.ElementEnhance + " (" +
                                   EquipAfterImprove.Quality + ")"));
            }

            else
            {
                GUI.Label(
                    new Rect(Width(marginLeft + 80), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent(equip.Name + " + " + equip.UpgradeLevel + " (" + equip.Quality + ")"));

                GUI.Label(
                    new Rect(Width(marginLeft + 310), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent(" > "));

                GUI.Label(
                    new Rect(Width(marginLeft + 350), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent(EquipAfterImprove.Name + " + " + EquipAfterImprove.UpgradeLevel + " (" +
                                   EquipAfterImprove.Quality + ")"));
            }

            // Shortens the long party clause to " ... ". For a CandyCane the flavour sentence is
            // cut from the raw Description instead, so that first replacement is not kept for
            // candy canes.
            string equipDescr = equip.Description.Replace("if the equipped pet isn't in a party. If it is in a party, in addition to its base", " ... ");
            if (equip.Type == Equips.CandyCane)
            {
                equipDescr = equip.Description.Replace("A candy stick from santa. It probably tastes good, but it is too good for campaigns to eat it! ", "");
            }

            // Long text is truncated to 100 characters plus "...", e.g. 130 characters become 103;
            // the full Description stays as the tooltip below.
            if (equipDescr.Length > 100)
            {
                equipDescr = equipDescr.Substring(0, 100) + "...";
            }

            // Same shortening for the improved equip, so both columns read alike.
            string afterImproveDescr = EquipAfterImprove.Description.Replace("if the equipped pet isn't in a party. If it is in a party, in addition to its base", " ... ");
            if (EquipAfterImprove.Type == Equips.CandyCane)
            {
                afterImproveDescr = EquipAfterImprove.Description.Replace("A candy stick from santa. It probably tastes good, but it is too good for campaigns to eat it! ", "");
            }

            if (afterImproveDescr.Length > 100)
            {
                afterImproveDescr = afterImproveDescr.Substring(0, 100) + "...";
            }

            MarginTop += 30;

            // Description boxes are 100 high, which is why the stat comparison starts at MarginTop
            // + 100.
            GUI.Label(
                new Rect(Width(marginLeft + 80), Height(MarginTop),
                    Width(220), Height(100)),
                new GUIContent(equipDescr,
                    equip.Description));

            GUI.Label(
                new Rect(Width(marginLeft + 310), Height(MarginTop),
                    Width(300), Height(30)),
                new GUIContent(" > "));

            GUI.Label(
                new Rect(Width(marginLeft + 350), Height(MarginTop),
                    Width(220), Height(100)),
                new GUIContent(afterImproveDescr, EquipAfterImprove.Description));

            // Passed by value, so the helper's own cursor changes never move the MarginTop field.
            AddCompareEquipStats(labelStyle, marginLeft + 80, MarginTop + 100, equip, EquipAfterImprove);

            MarginTop += 100;

            GUI.Label(
                new Rect(Width(marginLeft + 410), Height(MarginTop),
                    Width(300), Height(30)),
                new GUIContent("Count needed", ""));

            GUI.Label(
                new Rect(Width(marginLeft + 530), Height(MarginTop),
                    Width(300), Height(30)),
                new GUIContent("You have", ""));

            // Pet-stone branch. Cost is 40000, or 150000 in Reforge, or for a CandyCane at upgrade
            // level 20 or more in any view but Enchant. E.g. a level-20 candy cane costs 150000 in
            // Upgrade view but 40000 in Enchant view.
            if (equip.IsEventEquip || equip.Type == Equips.ShroudOfEnlightenment)
            {
                // Base x for the stone-cost row, whose columns are offset from it.
                int dam = marginLeft + 280;
                CDouble cost = 40000;

                if (CurrentView != CraftingView.Enchant)
                {
                    if (CurrentView == CraftingView.Reforge || (equip.Type == Equips.CandyCane && equip.UpgradeLevel >= 20))
                    {
                        cost = 150000;
                    }
                }

                GUI.Label(
                    new Rect(Width(dam), Height(MarginTop + 25),
                        Width(35), Height(35)),
                    new GUIContent(PetStones));

                GUI.Label(
                    new Rect(Width(dam + 40), Height(MarginTop + 30),
                        Width(150), Height(30)),
                    new GUIContent("Pet stones"));

                GUI.Label(
                    new Rect(Width(dam + 150), Height(MarginTop + 30),
                        Width(100), Height(30)),
                    new GUIContent(cost.GuiText));

                // Shows the stones currently owned, next to the required amount.
                GUI.Label(
                    new Rect(Width(dam + 260), Height(MarginTop + 30),
                        Width(100), Height(30)),
                    new GUIContent(App.State.Ext.PetStones.GuiText));
            }

            else
            {
                // The content height comes from SvHeight, which is only set after the item loop
                // below, so the scroll area uses the height measured in the previous pass.
                ScrollPosition = TouchScrollView(
                    new Rect(Width(280), Height(230), Width(370), Height(170)),
                    ScrollPosition, new Rect(0, Height(0), Width(350), Height(SvHeight)));

                // HasAllItems starts true and any shortfall makes it false. MarginTop restarts at
                // 0 because coordinates inside the scroll view are relative to its content.
                HasAllItems = true;
                MarginTop = 0;

                foreach (Item cost in CurrentCrafting.ItemsNeeded)
                {
                    GUI.Label(
                        new Rect(Width(marginLeft), Height(MarginTop - 5),
                            Width(35), Height(35)),
                        new GUIContent(cost.Image)
                    );

                    GUI.Label(
                        new Rect(Width(marginLeft + 40), Height(MarginTop),
                            Width(150), Height(30)),
                        new GUIContent(cost.Name, cost.Description));

                    // Required amount is the crafting count times the per-item count, e.g. 3
                    // crafts needing 5 each shows 15.
                    GUI.Label(
                        new Rect(Width(marginLeft + 210), Height(MarginTop),
                            Width(100), Height(30)),
                        new GUIContent((CurrentCrafting.Count * cost.Count).GuiText));

                    CDouble have = 0;

                    // The owned stack must match both Type and DungeonType, and only the first
                    // match is counted.
                    Item petItem =
                        App.State.Ext.PetItems.FirstOrDefault(p =>
                            p.Type == cost.Type && p.DungeonType == cost.DungeonType);

                    if (petItem != null)
                    {
                        // The owned count is compared against the rounded requirement, e.g. 14
                        // owned versus 15 needed clears HasAllItems. An item with no stack at all
                        // clears it too and shows 0.
                        petItem.Count.Round();
                        have = petItem.Count;

                        if (have < (CurrentCrafting.Count * cost.Count).Rounded)
                        {
                            HasAllItems = false;
                        }
                    }

                    else
                    {
                        HasAllItems = false;
                    }

                    GUI.Label(
                        new Rect(Width(marginLeft + 260), Height(MarginTop),
                            Width(100), Height(30)),
                        new GUIContent(have.GuiText));

                    MarginTop += 32;
                }

                // Each item row is 32 high, so 4 items give a content height of 128 for the next
                // pass.
                SvHeight = MarginTop;

                GUI.EndScrollView();

                // The bottom row sits at a fixed 415, whatever the scroll content height.
                MarginTop = 415;

                GUI.Label(
                    new Rect(Width(marginLeft + 280), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent("Time needed: " + Conv.MsToGuiText(CurrentCrafting.TotalCraftingTime, true), ""));
            }


            // Alchemist speed is shown only in Enchant view. Otherwise the blacksmith's is shown
            // if one exists. The tier-4 flag goes to CraftingSpeed, and a matching element adds 10
            // %, e.g. 50 becomes 55.
            if (Alchemist != null && CurrentView == CraftingView.Enchant && equip != null)
            {
                CDouble chance = Alchemist.Dungeon.CraftingSpeed(App.State, Alchemist, equip.Tier == 4);

                if (equip.Element == Alchemist.Dungeon.Element)
                {
                    chance = chance * 1.1;
                }

                GUI.Label(
                    new Rect(Width(marginLeft + 500), Height(MarginTop),
                        Width(40), Height(40)),
                    new GUIContent(Alchemist.Image,
                        "Current crafting speed: " + chance.GuiText + "%"));
            }

            else if (Blacksmith != null && equip != null)
            {
                CDouble chance = Blacksmith.Dungeon.CraftingSpeed(App.State, Blacksmith, equip.Tier == 4);

                if (equip.Element == Blacksmith.Dungeon.Element)
                {
                    chance = chance * 1.1;
                }

                GUI.Label(
                    new Rect(Width(marginLeft + 500), Height(MarginTop),
                        Width(40), Height(40)),
                    new GUIContent(Blacksmith.Image,
                        "Current crafting speed: " + chance.GuiText + "%"));
            }

            // Also sets the bottom row for the pet-stone branch, which never reset MarginTop.
            MarginTop = 415;

            // Confirm handler; its label is the current view name.
            if (GUI.Button(new Rect(Width(marginLeft + 540), Height(MarginTop), Width(80), Height(30)), buttonText))
            {
                if (equip.IsEventEquip || equip.Type == Equips.ShroudOfEnlightenment)
                {
                    CDouble cost = 40000;

                    // Recomputed for the charge. It gives the same amount as the displayed cost in
                    // the Upgrade, Reforge and Enchant views.
                    if (CurrentView == CraftingView.Reforge || (equip.Type == Equips.CandyCane && equip.UpgradeLevel >= 20 && CurrentView == CraftingView.Upgrade))
                    {
                        cost = 150000;
                    }

                    // Stones are checked at click time. Without enough, only a toast is shown and
                    // no dialog opens.
                    if (App.State.Ext.PetStones < cost)
                    {
                        ShowToast("You need to have at least " + cost.GuiText + " pet stones to " +
                                  buttonText.ToLower() + " " + equip.Name + "!");

                        return;
                    }

                    // The Yes callback runs later. It captures equip and cost, but reads
                    // CurrentView when it runs, and only then are the change applied and the
                    // stones deducted.
                    ShowDialog(buttonText + " " + equip.Name,
                        "Do you want to spend " + cost.GuiText + " pet stones to " + buttonText.ToLower() + " " + equip.Name +
                        "?\nThis is instant and does not need crafting time.",
                        () =>
                        {
                            // Upgrade raises the level by one and then calls MinorUpgrade; Enchant
                            // applies the Enhance upgrade.
                            if (CurrentView == CraftingView.Upgrade)
                            {
                                equip.UpgradeLevel += 1;
                                equip.MinorUpgrade();
                            }

                            else if (CurrentView == CraftingView.Reforge)
                            {
                                equip.Reforge();
                            }

                            else if (CurrentView == CraftingView.Enchant)
                            {
                                equip.ApplyUpgrades(EquipUpgrades.Enhance, true);
                            }

                            Pet pet = null;

                            // If a pet holds this equip, it is equipped on that pet again.
                            if (equip.IsEquippedOnPet(App.State, out pet))
                            {
                                pet.EquipEquipment(App.State, equip, false);
                            }

                            App.State.Ext.PetStones = App.State.Ext.PetStones - cost;

                            // Closes the panel, returns to the main view, and re-initialises both
                            // this UI and the pet UI.
                            DetailsView = false;
                            CurrentView = CraftingView.Main;
                            Init(App.State);

                            PetUi.Instance.Init(App.State);
                        }, () => { }, "Yes", "No");

                    return;
                }

                // HasAllItems was set by the item loop earlier in this same pass.
                if (!HasAllItems)
                {
                    ShowToast("You don't have all required items!");
                    return;
                }

                // The equip is first removed from its pet, and the returned owner type becomes
                // CurrentCrafting.Owner. Then the pet's campaign is cancelled and the equip is
                // taken out of PetEquips.
                PetType petType = App.State.Ext.RemoveEquipFromPet(EquipToModify);

                PetUi.Instance.CancelCampaign();

                App.State.Ext.PetEquips.Remove(EquipToModify);

                // Maps the view to the upgrade type; any other view leaves UpgradeType unchanged.
                if (CurrentView == CraftingView.Upgrade)
                {
                    CurrentCrafting.UpgradeType = EquipUpgrades.Upgrade;
                }

                else if (CurrentView == CraftingView.Reforge)
                {
                    CurrentCrafting.UpgradeType = EquipUpgrades.Reforge;
                }

                else if (CurrentView == CraftingView.Enchant)
                {
                    CurrentCrafting.UpgradeType = EquipUpgrades.Enhance;
                }

                CurrentCrafting.Owner = petType;

                int equipsInProduction = 0;

                if (Blacksmith != null)
                {
                    equipsInProduction = Blacksmith.GetEquipsInCrafting(App.State).Count;
                }

                // Goes to the queue only when the blacksmith already has at least one equip in
                // crafting and queue slots exist, e.g. 1 crafting with 2 slots is queued. With no
                // blacksmith the count stays 0, so the crafting goes straight to work.
                bool inQueue = equipsInProduction > 0 && App.State.Ext.CraftingQueueSlots > 0;

                // Started before it is added to either list.
                CurrentCrafting.StartCrafting(App.State, null, false, false);

                if (inQueue)
                {
                    App.State.Ext.CraftingsInQueue.Add(CurrentCrafting);
                }

                else
                {
                    App.State.Ext.CraftingsInWork.Add(CurrentCrafting);
                }

                // Clones are taken from the blacksmith if there is one, otherwise from the
                // alchemist, removing the whole ShadowCloneCount, and that worker is marked as
                // crafting.
                if (Blacksmith != null)
                {
                    Blacksmith.RemoveCloneCount(Blacksmith.ShadowCloneCount);
                    Blacksmith.IsCrafting = true;
                }

                else if (Alchemist != null)
                {
                    Alchemist.RemoveCloneCount(Alchemist.ShadowCloneCount);
                    Alchemist.IsCrafting = true;
                }

                // Cleared so the next selection builds a new crafting; the started one stays
                // referenced from the list it was added to.
                CurrentCrafting = null;

                DetailsView = false;
                CurrentView = CraftingView.Main;
                Init(App.State);
            }
        }

        /// <summary>
        /// Draws eight rows: HP, Atk, Def and Spd as percentages, then the Fire, Water, Wind and
        /// Earth icons with plain values. Each row shows the current value, " &gt; " and the value
        /// after. The MarginTop parameter shadows the field, so only the local copy moves.
        /// </summary>
        private void AddCompareEquipStats(GUIStyle labelStyle, int marginLeft, int MarginTop, PetEquip current,
            PetEquip after)
        {
            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop),
                    Width(300), Height(30)),
                new GUIContent("HP"));

            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop + 30),
                    Width(300), Height(30)),
                new GUIContent("Atk"));

            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop + 60),
                    Width(300), Height(30)),
                new GUIContent("Def"));

            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop + 90),
                    Width(300), Height(30)),
                new GUIContent("Spd"));

            // Element icons start below the four stat rows.
            MarginTop += 120;

            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop),
                    Width(300), Height(30)),
                new GUIContent(ImgFire));

            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop + 32),
                    Width(300), Height(30)),
                new GUIContent(ImgWater));

            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop + 64),
                    Width(300), Height(30)),
                new GUIContent(ImgWind));

            GUI.Label(
                new Rect(Width(marginLeft), Height(MarginTop + 96),
                    Width(300), Height(30)),
                new GUIContent(ImgEarth));

            // Both lists must keep the same order, since index i pairs them and indexes 0–3 take a
            // percent sign.
            List<CDouble> currentStats = new List<CDouble>
            {
                current.HP,
                current.Attack,
                current.Defense,
                current.Speed,
                current.Fire,
                current.Water,
                current.Wind,
                current.Earth
            };

            List<CDouble> compareAfterImprove = new List<CDouble>
            {
                after.HP,
                after.Attack,
                after.Defense,
                after.Speed,
                after.Fire,
                after.Water,
                after.Wind,
                after.Earth
            };

            // Back up to the first stat row, so the values line up beside the labels drawn above.
            MarginTop = MarginTop - 120;

            for (int i = 0; i < currentStats.Count; i++)
            {
                CDouble stat = currentStats[i];
                CDouble after1 = compareAfterImprove[i];

                // The colour is reset on each row before the after-value decides green or red, so
                // one row's colour does not carry into the next.
                labelStyle.normal.textColor = Gui.Gui.MainColor;

                string p = "%";

                // Element values (index 4–7) carry no percent sign, e.g. HP 12 shows "12%" and
                // Fire 12 shows "12".
                if (i > 3)
                {
                    p = "";
                }

                GUI.Label(
                    new Rect(Width(marginLeft + 50), Height(MarginTop),
                        Width(50), Height(30)),
                    new GUIContent(stat.GuiText + p));

                GUI.Label(
                    new Rect(Width(marginLeft + 90), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent(" > "));

                // Green for a rise, red for a drop; an equal value keeps the main colour.
                if (stat < after1)
                {
                    labelStyle.normal.textColor = Color.green;
                }
                else if (stat > after1)
                {
                    labelStyle.normal.textColor = Color.red;
                }

                GUI.Label(
                    new Rect(Width(marginLeft + 110), Height(MarginTop),
                        Width(300), Height(30)),
                    new GUIContent(after1.GuiText + p));

                MarginTop += 30;
            }

            // Restores the main colour so later use of labelStyle is not left green or red.
            labelStyle.normal.textColor = Gui.Gui.MainColor;
        }
    }
}
