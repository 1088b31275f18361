/*
 * Draws the alchemist's list of craftable items inside a scrolling area, and sets up the crafting
 * state for an item when its row button is pressed. While PossibleItems is empty, the method first
 * builds it from Item.CraftableItems, adding further items depending on the dungeon accessory,
 * owned pet items and pet stages. It then calls SetMaxForAllItems, and later draws reuse that list
 * while it still holds items. The scroll content height comes from the MarginTop reached on the
 * previous draw, and MarginTop is then reset and grown row by row. A row click fills
 * CurrentCrafting, ItemToCreate, MaxCreate and CountToCraft for the details view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;

namespace Assets.Scripts.Dungeons {
    public partial class DungeonCraftingUi : GuiBase {
        /// <summary>
        /// marginLeft is a layout offset passed through Width(). Icons, labels, element images and
        /// buttons sit at fixed distances from it: 0, 40, 240, 340, 350 and 400.
        /// </summary>
        private void ShowPossibleItemCrafts(int marginLeft) {
            // The list is rebuilt only when it is empty, so all the checks below are skipped on
            // later draws while it still holds items.
            if (PossibleItems.Count == 0) {
                // Item.CraftableItems and Item.AllItems are read straight after this call, so item
                // data is initialized before the list is built.
                Item.InitAllItems();
                PossibleItems = Item.CraftableItems;

                // Any of AlchemyT3, AlchemyT4 or AlchCostRed at SSS quality adds five magic
                // materials. Each Insert at index 0 pushes earlier entries down, so they end up in
                // reverse order: MagicFireStone first and MagicOre fifth.
                if (Alchemist.Dungeon.Accessory.Special == Specials.AlchemyT3 || (Alchemist.Dungeon.Accessory.Special == Specials.AlchemyT4 || Alchemist.Dungeon.Accessory.Special == Specials.AlchCostRed)) {
                    if (Alchemist.Dungeon.Accessory.Quality == Qualities.SSS) {
                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicOre));

                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicIce));
                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicWood));
                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicFeather));
                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicFireStone));
                    }
                }

                // Only AlchemyT4 or AlchCostRed at SSS also adds these five stones. Because they
                // are inserted after the magic materials, they land above them. With AlchemyT4 at
                // SSS the top ten are SkyStone, JungleStone, OceanStone, SunStone, Mythril, then
                // MagicFireStone down to MagicOre.
                if (Alchemist.Dungeon.Accessory.Special == Specials.AlchemyT4 || Alchemist.Dungeon.Accessory.Special == Specials.AlchCostRed) {
                    if (Alchemist.Dungeon.Accessory.Quality == Qualities.SSS) {
                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.Mythril));

                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.SunStone));
                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.OceanStone));
                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.JungleStone));
                        PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.SkyStone));
                    }
                }

                // WeirdGlowingRock is offered only when the player owns at least one, and it goes
                // to index 0, above every accessory item. The drawing loop still hides it unless
                // the alchemist's dungeon element is Fire.
                var Petal = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == Items.WeirdGlowingRock);
                if (Petal != null && Petal.Count > 0) {
                    PossibleItems.Insert(0, Item.AllItems.FirstOrDefault(x => x.Type == Items.WeirdGlowingRock));
                }

                // Pet-type items are appended after the craftable list rather than inserted at the
                // front. Bee additionally requires IsUpgraded.
                if (Alchemist != null && Alchemist.TypeEnum == PetType.Vaccina) {
                    PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.Vaccine));
                }

                if (Alchemist != null && Alchemist.TypeEnum == PetType.Vampire) {
                    PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.BloodPotion));
                }

                if (Alchemist != null && Alchemist.TypeEnum == PetType.Bee && Alchemist.IsUpgraded) {
                    PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.Honey));
                }

                if (Alchemist != null && Alchemist.TypeEnum == PetType.Cocoa) {
                    PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.Chocolate));
                }


                // Once Undine is unlocked, the Items.Undine entry is removed from the list. If the
                // list holds no such entry, Remove finds nothing and the list is unchanged.
                var UndineItem = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Undine);
                if (UndineItem.IsUnlocked) {
                    var water = PossibleItems.FirstOrDefault(x => x.Type == Items.Undine);
                    PossibleItems.Remove(water);

                    // The Body item's picture is loaded from the lost-body pet's ImagePath with
                    // "_evo" appended. It is kept in BodyImage because a click later builds a
                    // fresh Item for Body, and that Item gets this picture assigned.
                    var body = App.State.Ext.AllPets.FirstOrDefault(x => x.Status == SpecialStatus.LostBody);
                    if (body != null) {
                        var bodyItem = Item.AllItems.FirstOrDefault(x => x.Type == Items.Body);
                        bodyItem.Image = (Texture2D)Resources.Load(body.ImagePath + "_evo", typeof(Texture2D));
                        BodyImage = bodyItem.Image;
                        PossibleItems.Add(bodyItem);
                    }

                    var Arm = App.State.Ext.AllPets.FirstOrDefault(x => x.Status == SpecialStatus.LostArm);
                    if (Arm != null) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.MechaArm));
                    }

                    // Stages are compared by order and each threshold adds its items on top of the
                    // earlier ones. For example, a pet at UndineV2 gets WaterSoul, PurifiedWater,
                    // ImprovedWaterSoul and SoullessSoul. At UndineFinal none of these are added.
                    if (UndineItem.Status != SpecialStatus.UndineFinal) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.WaterSoul));
                        if (UndineItem.Status >= SpecialStatus.UndineV1) {
                            PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.PurifiedWater));
                            PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.ImprovedWaterSoul));
                        }

                        if (UndineItem.Status >= SpecialStatus.UndineV2) {
                            PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.SoullessSoul));
                        }

                        if (UndineItem.Status >= SpecialStatus.UndineV3) {
                            PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.SoulOfUndine));
                        }

                        if (UndineItem.Status >= SpecialStatus.UndineV4) {
                            PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicSoulOfUndine));
                        }
                    }
                }

                // Same staged pattern for Gnome: nothing below GnomeV1, up to three items at
                // GnomeV3, and none at GnomeFinal.
                var GnomeItem = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Gnome);
                if (GnomeItem.IsUnlocked && GnomeItem.Status != SpecialStatus.GnomeFinal) {
                    if (GnomeItem.Status >= SpecialStatus.GnomeV1) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicSoil));
                    }

                    if (GnomeItem.Status >= SpecialStatus.GnomeV2) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.SoulOfGnome));
                    }

                    if (GnomeItem.Status >= SpecialStatus.GnomeV3) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicSoulOfGnome));
                    }
                }

                // Sylph items begin at SylphV0, so an unlocked Sylph below the final stage gets at
                // least SecretsOfTheWind when its status is SylphV0 or later.
                var SylphItem = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Sylph);
                if (SylphItem.IsUnlocked && SylphItem.Status != SpecialStatus.SylphFinal) {
                    if (SylphItem.Status >= SpecialStatus.SylphV0) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.SecretsOfTheWind));
                    }

                    if (SylphItem.Status >= SpecialStatus.SylphV1) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.MysteriesOfTheWind));
                    }

                    if (SylphItem.Status >= SpecialStatus.SylphV2) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.SoulOfSylph));
                    }

                    if (SylphItem.Status >= SpecialStatus.SylphV3) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicSoulOfSylph));
                    }
                }

                // SalamanderV0 adds three items at once and V1 adds two more, so V3 ends with
                // seven Salamander items.
                var SalamanderItem = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Salamander);
                if (SalamanderItem.IsUnlocked && SalamanderItem.Status != SpecialStatus.SalamanderFinal) {
                    if (SalamanderItem.Status >= SpecialStatus.SalamanderV0) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.ProstheticTail));
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.IgneousBones));
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.PliableMagma));
                    }

                    if (SalamanderItem.Status >= SpecialStatus.SalamanderV1) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.SalamanderSkin));
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.LivingFlame));
                    }

                    if (SalamanderItem.Status >= SpecialStatus.SalamanderV2) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.SalamanderSoul));
                    }

                    if (SalamanderItem.Status >= SpecialStatus.SalamanderV3) {
                        PossibleItems.Add(Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicSoulOfSalamander));
                    }
                }


                // Runs once the list is complete and uses the alchemist's type. The per-item
                // maximum it sets is read below through MaxCreateable.
                SetMaxForAllItems(PossibleItems, Alchemist.TypeEnum);
            }

            // The header row sits at 80. The scroll area starts 40 lower.
            var ButtonsTop = 80;
            // Back returns to the main crafting view and clears Alchemist, ending this selection.
            if (GUI.Button(new Rect(Width(600), Height(ButtonsTop), Width(50f), Height(30f)), "Back")) {
                CurrentView = CraftingView.Main;
                Alchemist = null;
            }

            // The ItemInfo view shows the same list but with a different header and tooltip.
            if (CurrentView != CraftingView.ItemInfo) {
                GUI.Label(new Rect(Width(marginLeft), Height(ButtonsTop), Width(120f), Height(30f)), new GUIContent("Create Item", ""));
            } else {
                GUI.Label(new Rect(Width(marginLeft), Height(ButtonsTop), Width(200f), Height(30f)), new GUIContent("Crafting Info", "Your alchemist is already crafting but you can still view the crafting cost of items."));
            }

            ButtonsTop += 40;
            // The content height uses the MarginTop left by the previous draw, before the reset
            // below. For example, ten rows with no cost rows end at 50 + 10 × 35 = 400, which
            // gives Height(350) of content starting at Height(80).
            ScrollPosition = TouchScrollView(new Rect(Width(0), Height(ButtonsTop), Width(580f), Height(320f)), ScrollPosition, new Rect(0f, Height(80f), Width(560f), Height(MarginTop - 50)));
            MarginTop = 50;

            // In ItemInfo mode the same row button reads "Info" and opens the same details setup.
            var ButtonText = "Create";
            if (CurrentView == CraftingView.ItemInfo) {
                ButtonText = "Info";
            }

            foreach (var itemToCraft in PossibleItems) {
                // WeirdGlowingRock stays in the list but is drawn only for an alchemist whose
                // dungeon element is Fire. Skipped rows do not advance MarginTop.
                if (itemToCraft.Type == Items.WeirdGlowingRock && (Alchemist == null || Alchemist.Dungeon.Element != Elements.Fire)) {
                    continue;
                }

                MarginTop += 35;
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 5), Width(40f), Height(40f)), new GUIContent(itemToCraft.Image));
                // Chocolate shows the count stored in App.State.Ext.Chocolate instead of
                // CountAvailable.
                var itemCount = itemToCraft.CountAvailable;
                if (itemToCraft.Type == Items.Chocolate) {
                    itemCount = App.State.Ext.Chocolate;
                }

                // Rows read "Name (available; max craftable)", and the item description is the
                // tooltip.
                GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(300f), Height(30f)), new GUIContent($"{itemToCraft.Name} ({itemCount.GuiText}; {itemToCraft.MaxCreateable.GuiText})", itemToCraft.Description));

                Texture2D del = GetElementImage(itemToCraft.Element);
                GUI.Label(new Rect(Width(marginLeft + 350), Height(MarginTop), Width(30f), Height(30f)), new GUIContent(del));

                // A click clears Blacksmith, opens the details view and builds a Crafting for this
                // alchemist type and item, initialized from App.State.
                if (GUI.Button(new Rect(Width(marginLeft + 400), Height(MarginTop), Width(80f), Height(30f)), ButtonText)) {
                    Blacksmith = null;
                    DetailsView = true;
                    CurrentCrafting = new Crafting {
                            Crafter = Alchemist.TypeEnum,
                            CurrentItemCrafting = itemToCraft.Type
                    };
                    CurrentCrafting.Init(App.State);
                    ItemToCreate = new Item(itemToCraft.Type);
                    ItemToCreate.Init();
                    if (ItemToCreate.Type == Items.Body) {
                        ItemToCreate.Image = BodyImage;
                    }

                    // MaxCreate starts at a cap of 1000. Each ingredient lowers it to floor(owned
                    // / needed). Owning 25 of an ingredient that needs 4 gives floor(6.25) = 6.
                    MaxCreate = 1000;

                    foreach (var cost in CurrentCrafting.ItemsNeeded) {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 5), Width(40f), Height(40f)), new GUIContent(cost.Image));
                        GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(300f), Height(30f)), new GUIContent($"{cost.Name}", $"{cost.Description}"));

                        // The amount shown is the crafting count times the per-item ingredient
                        // count.
                        GUI.Label(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(300f), Height(30f)), new GUIContent(((CurrentCrafting.Count * cost.Count).GuiText)));


                        var count = new CDouble(0);


                        // An ingredient missing from the pet items sets MaxCreate to 0, so nothing
                        // can be crafted.
                        Item countItem = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                        if (countItem != null) {
                            countItem.Count.Round();
                            count = countItem.Count;
                            var needed = cost.Count.ToInt();
                            // An ingredient needing zero or fewer does not limit MaxCreate, and it
                            // skips the clamp, the owned-count label and the row spacing.
                            if (needed <= 0) {
                                continue;
                            }

                            var total = count / needed;
                            var maxCreateForItem = total.ToIntFloor();
                            if (maxCreateForItem < MaxCreate) {
                                MaxCreate = maxCreateForItem;
                            }
                        } else {
                            MaxCreate = 0;
                        }

                        // CountToCraft is clamped after every ingredient, so it never stays above
                        // the smallest limit found so far.
                        if (CountToCraft > MaxCreate) {
                            CountToCraft = MaxCreate;
                        }


                        GUI.Label(new Rect(Width(marginLeft + 340), Height(MarginTop), Width(300f), Height(30f)), new GUIContent($"{count.GuiText}"));
                        // Each cost row adds 35 to MarginTop, which moves later item rows down and
                        // enlarges the content height on the next draw.
                        MarginTop += 35;
                    }
                }
            }

            // Ends the scroll area that all the rows above were drawn into.
            GUI.EndScrollView();
        }
    }
}
