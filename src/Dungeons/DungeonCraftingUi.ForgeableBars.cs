/*
 * Builds and draws the list of bars a blacksmith pet can forge, and asks for confirmation before
 * auto-equipping. SetForgeableItems fills ForgeableItems from ElementInt, the salamander's status
 * and the materials in stock. AddT3Bar draws only what SetForgeableItems last stored. Its buttons
 * reuse the alchemy details view, with the blacksmith as the crafter, and set the shared fields
 * CurrentCrafting, ItemToCreate, MaxCreate and CountToCraft. MarginTop acts as a shared vertical
 * cursor that each drawn row moves down.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    public partial class DungeonCraftingUi : GuiBase
    {
        public void ShowAutoEquip()
        {
            ShouldShowAutoEquip = true;

            // Confirming runs App.State.AutoEquip and cancelling does nothing.
            ShowDialog("Auto equip all?", "This will automatically give equip to all pets with nothing equipped, if there is a free equip available. Pets in dungeons can't be equipped, blacksmiths in crafting can't equip hammers, alchemists in crafting can't equip pots and adventurers in campaigns can't equip sticks. Are you sure?", () => { App.State.AutoEquip(); }, () => { });
        }

        private void SetForgeableItems()
        {
            ForgeableItems = new List<Item>();
            var allItems = new List<Item>();
            // ElementInt 0 lists all five bars and 1 to 5 list one bar each. Value 6 returns at
            // once and leaves ForgeableItems empty, without the Nothing entries. Any other value
            // adds no bars here but still gets the entries added further down.
            if (ElementInt == 0)
            {
                allItems.Add(new Item(Items.TitaniumBar));
                allItems.Add(new Item(Items.TsunamiBar));
                allItems.Add(new Item(Items.InfernoBar));
                allItems.Add(new Item(Items.HurricaneBar));
                allItems.Add(new Item(Items.ForestBar));
            }
            else if (ElementInt == 1)
                allItems.Add(new Item(Items.TitaniumBar));
            else if (ElementInt == 3)
                allItems.Add(new Item(Items.InfernoBar));
            else if (ElementInt == 2)
                allItems.Add(new Item(Items.TsunamiBar));
            else if (ElementInt == 4)
                allItems.Add(new Item(Items.HurricaneBar));
            else if (ElementInt == 5)
                allItems.Add(new Item(Items.ForestBar));
            else if (ElementInt == 6)
                return;

            // Glowing Embers is offered only while a salamander exists and its status is not
            // SalamanderFinal.
            var salamander = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Salamander);
            if (salamander != null && salamander.Status != SpecialStatus.SalamanderFinal)
                allItems.Add(new Item(Items.GlowingEmbers));

            foreach (var item in allItems)
            {
                var fortgeable = true;

                // An item counts as forgeable only when a blacksmith is set and every needed
                // material is in PetItems with a rounded count of at least the cost. For example,
                // 4 in stock against a cost of 5 rules it out.
                if (Blacksmith != null)
                {
                    var crafting = new Crafting
                    {
                        Crafter = Blacksmith.TypeEnum,
                        CurrentItemCrafting = item.Type
                    };
                    crafting.Init(App.State);

                    foreach (var cost in crafting.ItemsNeeded)
                    {
                        var materialItem = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                        if (materialItem != null)
                        {
                            if (materialItem.Count.Rounded < cost.Count)
                                fortgeable = false;
                        }
                        else
                            fortgeable = false;
                    }
                }
                else
                    fortgeable = false;

                // With ShowForgeableEquip off, every candidate is listed whether or not it can be
                // forged.
                if (fortgeable || !ShowForgeableEquip)
                    ForgeableItems.Add(item);
            }

            // These entries are added no matter which bar choice was made, except for the early
            // return. Craziness also appears once the player holds more than 9000
            // AbsolutelyNothing or the statistic flag is set.
            ForgeableItems.Add(new Item(Items.Nothing));
            ForgeableItems.Add(new Item(Items.AbsolutelyNothing));
            if (App.State.Ext.GetItemCount(Items.AbsolutelyNothing) > 9000 || App.State.Statistic.HasCraftedOver9000ANothings)
                ForgeableItems.Add(new Item(Items.Craziness));

            if (Blacksmith != null)
                SetMaxForAllItems(ForgeableItems, Blacksmith.TypeEnum);
        }

        private void AddT3Bar(int marginLeft)
        {
            foreach (var item in ForgeableItems)
            {
                // Each item row moves the cursor down 40 before drawing.
                MarginTop += 40;
                // Items whose name is still empty are initialised here, on demand.
                if (string.IsNullOrEmpty(item.Name))
                    item.Init();

                GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(300f), Height(30f)),
                    new GUIContent(item.Name + " (" + item.CountAvailable.GuiText + ", " + item.MaxCreateable.GuiText + ")", item.Description));
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 5), Width(40f), Height(40f)),
                    new GUIContent(item.Image));

                var buttonText = "Forge";
                if (CurrentView == CraftingView.EquipInfo)
                    buttonText = "Info";

                if (GUI.Button(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(80f), Height(30f)), buttonText))
                {
                    // Clicking copies the blacksmith into Alchemist and opens the alchemy details
                    // view for the chosen bar.
                    Alchemist = Blacksmith;

                    CurrentView = CraftingView.Alchemy;

                    DetailsView = true;
                    CurrentCrafting = new Crafting
                    {
                        Crafter = Blacksmith.TypeEnum,
                        CurrentItemCrafting = item.Type
                    };
                    CurrentCrafting.Init(App.State);

                    ItemToCreate = new Item(item.Type);
                    ItemToCreate.Init();

                    // MaxCreate starts at 1000 and drops to the smallest floor(stock / cost)
                    // across the materials. For example, 250 in stock at cost 10 gives 25 and 90
                    // at cost 2 gives 45, so the result is 25. A material that is missing from
                    // PetItems sets it to 0.
                    MaxCreate = 1000;
                    CDouble curValue = 0;

                    foreach (var cost in CurrentCrafting.ItemsNeeded)
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 5), Width(40f), Height(40f)),
                            new GUIContent(cost.Image));
                        GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(300f), Height(30f)),
                            new GUIContent(cost.Name, cost.Description));
                        GUI.Label(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(300f), Height(30f)),
                            new GUIContent((CurrentCrafting.Count * cost.Count).GuiText));

                        curValue = 0;

                        var materialItem = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                        if (materialItem != null)
                        {
                            // Round changes the stored count itself before it is read.
                            materialItem.Count.Round();
                            curValue = materialItem.Count;

                            var costCount = cost.Count.ToInt();
                            // A cost of zero or less is skipped so there is no division by zero.
                            // The skip also jumps past the stock label and the 35-unit row advance
                            // below.
                            if (costCount <= 0)
                                continue;

                            var maxCount = (curValue / costCount).ToIntFloor();

                            if (maxCount < MaxCreate)
                                MaxCreate = maxCount;
                        }
                        else MaxCreate = 0;

                        // CountToCraft is clamped to the current maximum after each material.
                        if (CountToCraft > MaxCreate)
                            CountToCraft = MaxCreate;

                        GUI.Label(new Rect(Width(marginLeft + 340), Height(MarginTop), Width(300f), Height(30f)),
                            new GUIContent(curValue.GuiText));

                        MarginTop += 35;
                    }
                }
            }
        }
    }
}
