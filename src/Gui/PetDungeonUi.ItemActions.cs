/*
 * Handles the item actions of the pet dungeon screen: buying elemental stones with tower points,
 * rebuilding the list of those stones, drawing the gem upgrade panel, and moving items into and
 * out of a party. Every method reads and writes shared game state under App.State, chiefly the
 * tower point pools and the Ext item stores and parties. UpgradeGem and ShowAddItem are
 * immediate-mode GUI methods that lay out rows by advancing MarginTop. They keep their slider and
 * text values in fields, so input survives from one frame to the next. BuyT4Item calls
 * CheckT4Items after a successful purchase so that T4Items shows the new counts.
 * RemoveItemFromParty returns food to the dedicated Ext counters and sends other items through
 * AddPetItem, while ShowAddItem takes food from those counters and lowers ItemToAdd.Count.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Each stone draws on one point pool: SunStone on fire, JungleStone on earth, SkyStone on
        /// wind, Mythril on neutral and OceanStone on water. Any other type matches no case and
        /// ends in the "not enough points" toast.
        /// </summary>
        private void BuyT4Item(int count, Assets.Scripts.Dungeons.Items type)
        {
            // The price is 500 points per item of the matching element, so buying 3 costs 1500
            // points.
            var cost = (CDouble)(count * 500);
            var points = App.State.Statistic.InfinityTower;
            // Stays false when the pool is too small or the type has no case, and in that case no
            // item is created.
            bool boughtItem = false;

            switch (type)
            {
                case Assets.Scripts.Dungeons.Items.SunStone:
                    if (points.PointsFire >= cost)
                    {
                        points.PointsFire -= cost;
                        boughtItem = true;
                    }
                    break;
                case Assets.Scripts.Dungeons.Items.JungleStone:
                    if (points.PointsEarth >= cost)
                    {
                        points.PointsEarth -= cost;
                        boughtItem = true;
                    }
                    break;
                case Assets.Scripts.Dungeons.Items.SkyStone:
                    if (points.PointsWind >= cost)
                    {
                        points.PointsWind -= cost;
                        boughtItem = true;
                    }
                    break;
                case Assets.Scripts.Dungeons.Items.Mythril:
                    if (points.PointsNeutral >= cost)
                    {
                        points.PointsNeutral -= cost;
                        boughtItem = true;
                    }
                    break;
                case Assets.Scripts.Dungeons.Items.OceanStone:
                    if (points.PointsWater >= cost)
                    {
                        points.PointsWater -= cost;
                        boughtItem = true;
                    }
                    break;
            }

            if (boughtItem)
            {
                // A fresh Item is created and initialized so that its Name can be shown in the
                // toast, and the quantity is passed separately to AddPetItem.
                var item = new Assets.Scripts.Dungeons.Item(type);
                item.Init();
                App.State.Ext.AddPetItem(item, (CDouble)count);

                GuiBase.ShowToast("You bought " + count.ToString() + " * " + item.Name + ".");

                // Rebuilds T4Items so the displayed stone counts include the purchase.
                CheckT4Items();
            }
            else
            {
                GuiBase.ShowToast("You don't have enough points!");
            }
        }

        /// <summary>
        /// The list is rebuilt from scratch on each call in the fixed order Mythril, OceanStone,
        /// SunStone, SkyStone, JungleStone. The hard-coded indices in the loop depend on that
        /// order. A stone that has no entry in PetItems keeps whatever count the Item constructor
        /// gives it.
        /// </summary>
        private void CheckT4Items()
        {
            this.T4Items = new List<Assets.Scripts.Dungeons.Item>();
            this.T4Items.Add(new Assets.Scripts.Dungeons.Item(Items.Mythril));
            this.T4Items.Add(new Assets.Scripts.Dungeons.Item(Items.OceanStone));
            this.T4Items.Add(new Assets.Scripts.Dungeons.Item(Items.SunStone));
            this.T4Items.Add(new Assets.Scripts.Dungeons.Item(Items.SkyStone));
            this.T4Items.Add(new Assets.Scripts.Dungeons.Item(Items.JungleStone));
            // Counts are assigned rather than summed, so if PetItems holds several entries of one
            // stone type, the last one wins.
            foreach (var item in App.State.Ext.PetItems)
            {
                if (item.Type == Items.SunStone)
                {
                    T4Items[2].Count = item.Count;
                }
                if (item.Type == Items.JungleStone)
                {
                    T4Items[4].Count = item.Count;
                }
                if (item.Type == Items.SkyStone)
                {
                    T4Items[3].Count = item.Count;
                }
                if (item.Type == Items.Mythril)
                {
                    T4Items[0].Count = item.Count;
                }
                if (item.Type == Items.OceanStone)
                {
                    T4Items[1].Count = item.Count;
                }
            }
        }

        /// <summary>
        /// GemToUpgrade must be set on entry. Pressing Back clears it and returns at once, so
        /// nothing after that point reads it. Each target-level gem costs 2^(target - level) gems
        /// of the current level, with a minimum of 2.
        /// </summary>
        private void UpgradeGem(int marginLeft, GUIStyle labelStyle)
        {
            if (GUI.Button(new Rect(Width(marginLeft + 315), Height(MarginTop), Width(80), Height(30)), "Back"))
            {
                this.GemToUpgrade = null;
                return;
            }

            // Keeps the target at least one level above the current one, so a level 4 gem forces a
            // target of 5 or more.
            if ((CDouble)GemUpgradeTarget < GemToUpgrade.Level + (CDouble)1)
            {
                GemUpgradeTarget = (GemToUpgrade.Level + (CDouble)1).ToInt();
            }
            // Example: a level 3 gem with target 5 gives 2^2 = 4 source gems per upgraded gem.
            UpgradeCost = (CDouble)Math.Pow(2, ((CDouble)GemUpgradeTarget - GemToUpgrade.Level).Double);
            if (UpgradeCost < (CDouble)2)
            {
                UpgradeCost = (CDouble)2;
            }

            // This is the number of target gems the player can afford. Adding 0.001 before
            // flooring stops a quotient that lands just below a whole number from dropping by one;
            // for example, 12 gems at a cost of 4 gives 3.
            var maxGemUpgradeCount = (GemToUpgrade.Count / UpgradeCost + (CDouble)0.001).Floored;
            // A temporary gem at the target level, built only so its Description can be shown.
            var CurrentGem = new Assets.Scripts.Dungeons.Gem();
            CurrentGem.Level = (CDouble)GemUpgradeTarget;
            CurrentGem.Type = GemToUpgrade.Type;

            labelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(285), Height(60)), "Upgrade your level " + GemToUpgrade.Level.GuiText + " " + GemToUpgrade.Type.ToString().ToLower() + " gems to level " + GemUpgradeTarget.ToString());
            labelStyle.fontStyle = FontStyle.Normal;

            MarginTop += 60;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(70), Height(70)), new GUIContent(GemToUpgrade.Image));
            GUI.Label(new Rect(Width(marginLeft + 110), Height(MarginTop), Width(70), Height(30)), new GUIContent("Target", "Upgrades all the gems to the target level."));
            // The slider runs from one above the current level up to GemCapTotal. The Android
            // number input below uses GemCap.Rounded as its upper bound instead.
            GemUpgradeTarget = (int)GUI.HorizontalSlider(new Rect(Width(marginLeft + 180), Height(MarginTop + 40), Width(200), Height(30)), GemUpgradeTarget, (GemToUpgrade.Level.ToInt() + 1), App.State.OverflowBoost.GemCapTotal.ToInt());

            if (App.CurrentPlatform == Platform.Android)
            {
                var skin = Gui.ChosenSkin.textField;
                if (GUI.Button(new Rect(Width(marginLeft + 110), Height(MarginTop + 32), Width(60), Height(25)), GemUpgradeTarget.ToString(), skin))
                {
                    GuiBase.ShowNumberInput("Upgrade target", (CDouble)GemUpgradeTarget, App.State.OverflowBoost.GemCap.Rounded, (x) =>
                    {
                        GemUpgradeTarget = x.ToInt();
                    }, false);
                }
            }
            else
            {
                string text = GemUpgradeTarget.ToString();
                // Text that does not parse falls back to 0. Negative values become 0, and values
                // above GemCapTotal are clamped. A 0 entered here is raised again on the next
                // frame by the check near the top.
                int count = Conv.StringToInt(GUI.TextField(new Rect(Width(marginLeft + 110), Height(MarginTop + 32), Width(60), Height(25)), text), 0);
                if (count < 0)
                {
                    count = 0;
                }
                if ((CDouble)count > App.State.OverflowBoost.GemCapTotal)
                {
                    count = App.State.OverflowBoost.GemCapTotal.ToInt();
                }
                GemUpgradeTarget = count;
            }

            MarginTop += 75;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 30), Width(320), Height(120)), CurrentGem.Description);

            MarginTop += 100;

            // The slider needs a starting value of at least 1. The text inputs below can still set
            // 0, and the Upgrade button rejects that.
            if (GemUpgradeCount < 1)
            {
                GemUpgradeCount = 1;
            }

            GemUpgradeCount = (int)GUI.HorizontalSlider(new Rect(Width(marginLeft + 110), Height(MarginTop), Width(200), Height(30)), GemUpgradeCount, 1, maxGemUpgradeCount.ToInt());

            if (App.CurrentPlatform == Platform.Android)
            {
                var skin = Gui.ChosenSkin.textField;
                if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), GemUpgradeCount.ToString(), skin))
                {
                    GuiBase.ShowNumberInput("Number of gems to upgrade", (CDouble)GemUpgradeCount, maxGemUpgradeCount, (x) =>
                    {
                        GemUpgradeCount = x.ToInt();
                    }, false);
                }
            }
            else
            {
                string text = GemUpgradeCount.ToString();
                // Same parsing as the target field, but clamped to the number of gems the player
                // can afford.
                int count = Conv.StringToInt(GUI.TextField(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), text), 0);
                if (count < 0)
                {
                    count = 0;
                }
                if ((CDouble)count > maxGemUpgradeCount)
                {
                    count = maxGemUpgradeCount.ToInt();
                }
                GemUpgradeCount = count;
            }

            MarginTop += 35;

            // Total source gems consumed; for example, 4 per gem times 3 gems is 12.
            var cost = UpgradeCost * (CDouble)GemUpgradeCount;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(320), Height(90)), "Each level " + GemUpgradeTarget.ToString() + " gem costs " + UpgradeCost + " level " + GemToUpgrade.Level.GuiText + " gems.\nTotal cost: " + cost.GuiText + "\nYou have: " + GemToUpgrade.Count.GuiText);

            // The checks run in order: already maxed, count below 1, then not enough gems. Each
            // one shows a toast and returns before the confirmation dialog opens.
            if (GUI.Button(new Rect(Width(marginLeft + 315), Height(MarginTop + 50), Width(80), Height(30)), "Upgrade"))
            {
                if (GemToUpgrade.IsMaxed(App.State))
                {
                    GuiBase.ShowToast("That gem is already at max level.");
                    return;
                }

                if (GemUpgradeCount <= 0)
                {
                    GuiBase.ShowToast("Please input at least 1.");
                    return;
                }

                if (GemToUpgrade.Count < cost)
                {
                    GuiBase.ShowToast("You need to have at least " + cost.GuiText + " gems for that!");
                    return;
                }

                GuiBase.ShowDialog("Upgrade " + GemToUpgrade.Type.ToString() + " gems?", "Do you want to upgrade " + cost.GuiText + " level " + GemToUpgrade.Level.GuiText + " " + GemToUpgrade.Type.ToString().ToLower() + " gems for " + GemUpgradeCount.ToString() + " level " + GemUpgradeTarget + " " + Conv.SpaceBeforeUppercase(GemToUpgrade.Type.ToString(), false) + " gems?",
                     () =>
                     {
                         // Runs only when Yes is pressed, using the field values as they are at
                         // that moment. GemToUpgrade is cleared only when Upgrade reports success,
                         // so after a failure the panel stays open.
                         if (GemToUpgrade.Upgrade(App.State, (CDouble)GemUpgradeCount * UpgradeCost, (CDouble)GemUpgradeTarget))
                         {
                             GemToUpgrade = null;
                         }
                     }, () =>
                     {
                     }, "Yes", "No", false, false);
            }
        }

        /// <summary>
        /// Works on ChallengeParty while ShowChallengeTeam is set, and on CurrentParty otherwise.
        /// An ItemIndex past the end of the list does nothing.
        /// </summary>
        private void RemoveItemFromParty()
        {
            var party = CurrentParty;
            if (ShowChallengeTeam)
            {
                party = App.State.Ext.ChallengeParty;
            }

            if (party.ItemsToUse.Count > ItemIndex)
            {
                var item = party.ItemsToUse[ItemIndex];
                party.ItemsToUse.Remove(item);

                // The four food types go back into their own counters on App.State.Ext, and every
                // other type returns to the pet items with its full count.
                if (item.Type == Items.PunyFood)
                {
                    App.State.Ext.PunyFood += item.Count;
                }
                else if (item.Type == Items.StrongFood)
                {
                    App.State.Ext.StrongFood += item.Count;
                }
                else if (item.Type == Items.MightyFood)
                {
                    App.State.Ext.MightyFood += item.Count;
                }
                else if (item.Type == Items.Chocolate)
                {
                    App.State.Ext.Chocolate += item.Count;
                }
                else
                {
                    App.State.Ext.AddPetItem(item, item.Count);
                }
            }
        }

        private void ShowAddItem(int marginLeft, GUIStyle labelStyle)
        {
            // Switching the view does not return, so the rest of this panel is still drawn for the
            // current frame.
            if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop - 10), Width(60), Height(30)), "Back"))
            {
                CurrentView = ShownView.SelectItem;
            }

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 5), Width(40), Height(40)), new GUIContent(ItemToAdd.Image));
            GUI.Label(new Rect(Width(marginLeft + 50), Height(MarginTop + 5), Width(320), Height(150)), new GUIContent(ItemToAdd.Name + "\n" + ItemToAdd.Description));
            MarginTop += 150;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 38), Width(200), Height(30)), new GUIContent("You have: " + ItemToAdd.Count.GuiText));
            MarginTop += 30;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 38), Width(350), Height(60)), new GUIContent("Number to use: " + ItemNumberToUse.ToString()));
            MarginTop += 80;

            // The largest amount the player can choose is the whole number of items held.
            var max = ItemToAdd.Count.ToInt();
            ItemNumberToUse = (int)GUI.HorizontalSlider(new Rect(Width(marginLeft), Height(MarginTop), Width(200), Height(30)), ItemNumberToUse, 0, max);

            // Clamps again in case the item count dropped below the value kept from an earlier
            // frame.
            if (ItemNumberToUse > max)
            {
                ItemNumberToUse = max;
            }

            MarginTop -= 5;

            if (App.CurrentPlatform == Platform.Android)
            {
                var skin = Gui.ChosenSkin.textField;
                if (GUI.Button(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(70), Height(25)), ItemNumberToUse.ToString(), skin))
                {
                    // With nothing held, a toast is shown instead of opening the number input.
                    if (max == 0)
                    {
                        GuiBase.ShowToast("No God Power left.");
                    }
                    else
                    {
                        GuiBase.ShowNumberInput("Input items to use", (CDouble)ItemNumberToUse, (CDouble)max, (x) =>
                        {
                            var num = 0;
                            // The chosen value is parsed back from its text form. If parsing
                            // fails, num is 0.
                            int.TryParse(x.ToString(), out num);
                            ItemNumberToUse = num;
                        }, false);
                    }
                }
            }
            else
            {
                string text = GUI.TextField(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(60), Height(25)), ItemNumberToUse.ToString());
                int count = 0;
                // Text that does not parse gives 0. Only the upper bound is enforced here, and Add
                // acts only on positive values.
                int.TryParse(text, out count);
                if (count > max)
                {
                    count = max;
                }
                ItemNumberToUse = count;
            }

            if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop), Width(60), Height(30)), "Add"))
            {
                if (ItemNumberToUse > 0)
                {
                    var item = new Assets.Scripts.Dungeons.Item(ItemToAdd.Type);
                    // Looks for an existing stack of the same type, but only in CurrentParty.
                    var itemToUpdate = CurrentParty.ItemsToUse.FirstOrDefault((x) =>
                    {
                        return x.Type == ItemToAdd.Type;
                    });

                    // The challenge party never merges stacks, so every add there creates a new
                    // entry.
                    if (ShowChallengeTeam)
                    {
                        itemToUpdate = null;
                    }

                    if (itemToUpdate != null)
                    {
                        item = itemToUpdate;
                    }

                    // A merged stack grows in place, while a new item starts from its constructor
                    // count. Init runs after the count change.
                    item.Count += (CDouble)ItemNumberToUse;
                    ItemToAdd.Count -= (CDouble)ItemNumberToUse;
                    item.Init();

                    // Food types are also taken off their Ext counters. Other types change only
                    // through ItemToAdd.Count.
                    if (ItemToAdd.Type == Items.PunyFood)
                    {
                        App.State.Ext.PunyFood -= (CDouble)ItemNumberToUse;
                    }
                    else if (ItemToAdd.Type == Items.StrongFood)
                    {
                        App.State.Ext.StrongFood -= (CDouble)ItemNumberToUse;
                    }
                    else if (ItemToAdd.Type == Items.MightyFood)
                    {
                        App.State.Ext.MightyFood -= (CDouble)ItemNumberToUse;
                    }
                    else if (ItemToAdd.Type == Items.Chocolate)
                    {
                        App.State.Ext.Chocolate -= (CDouble)ItemNumberToUse;
                    }

                    // Only a new item is appended, because a merged stack is already in the list.
                    if (itemToUpdate == null)
                    {
                        if (ShowChallengeTeam)
                        {
                            App.State.Ext.ChallengeParty.ItemsToUse.Add(item);
                        }
                        else
                        {
                            CurrentParty.ItemsToUse.Add(item);
                        }
                    }
                }

                // Runs whether or not anything was added. The dungeon is reinitialized with
                // CurrentParty's drop multiplier even while the challenge team is shown.
                CurrentView = ShownView.SelectItem;
                CurrentDungeon.Init(CurrentParty.GetDropMulti(App.State, CurrentDungeon.IsInfinityTower()).Double);
            }

            // Final row offset so that whatever the caller draws next sits below this panel.
            MarginTop += 20;
        }
    }
}
