/*
 * Draws the step of a crafting dialog where the player picks an owned pet equip to consume, and
 * works out how many of each item the stocked materials allow. ShowSelectRequiredEquip filters the
 * state's pet equips by type, upgrade level and a minimum quality set by the tier of
 * EquipToCreate. It lists them in a scroll view, moving the shared MarginTop cursor down as it
 * goes. On a valid pick it starts CurrentCrafting, sends it to the work list or the queue, and
 * resets the view. SetMaxForAllItems sets each item's MaxCreateable from its scarcest material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Dungeons
{
	public partial class DungeonCraftingUi : GuiBase
	{
		private void ShowSelectRequiredEquip(int marginLeft, GUIStyle labelStyle)
		{
			// Tiers up to 2 need quality B and upgrade level 5, tier 3 needs S and 10, and tier 4
			// and above pass both checks and end at SSS and 20.
			var minRequiredQuality = Qualities.B;
			var upgradeLevel = 5;
			if (EquipToCreate.Tier > 2)
			{
				minRequiredQuality = Qualities.S;
				upgradeLevel = 10;
			}
			if (EquipToCreate.Tier > 3)
			{
				minRequiredQuality = Qualities.SSS;
				upgradeLevel = 20;
			}
			
			var possibleEquips = new List<PetEquip>();
			// An owned equip that matches several needed entries of the same type is added once
			// per match, so it can be listed more than once.
			foreach (var equip in CurrentCrafting.EquipNeeded)
			{
				foreach (var localEquip in App.State.Ext.PetEquips)
				{
					if (localEquip.Type == equip.Type && 
					    localEquip.UpgradeLevel >= upgradeLevel && localEquip.Quality >= minRequiredQuality)
					{
						possibleEquips.Add(localEquip);
					}
				}
			}

			labelStyle.fontStyle = FontStyle.Bold;
			GUI.Label(
				new Rect(
					Width(marginLeft), 
					Height(MarginTop),
					Width(200), 
					Height(50)),
				new GUIContent("Select equip to use")
			);
			labelStyle.fontStyle = FontStyle.Normal;
			MarginTop += 50;


			GUI.Label(
				new Rect(
					Width(marginLeft), 
					Height(MarginTop),
					Width(200), 
					Height(50)),
				new GUIContent("Available items")
			);
			GUI.Label(
				new Rect(
					Width(marginLeft + 320), 
					Height(MarginTop),
					Width(200), 
					Height(50)),
				new GUIContent("Owner")
			);
			MarginTop += 40;
			// The content height comes from ScrollHeight, which is set from MarginTop at the end
			// of the previous draw, so the scroll extent follows the list length from the last
			// frame.
			ScrollPosSelectEquip = TouchScrollView(
				new Rect(
					Width(0),
					Height(MarginTop), 
					Width(650), 
					Height(350)
				), 
				ScrollPosSelectEquip, 
				new Rect(
					Width(0), 
					Height(MarginTop),
					Width(630),
					Height(ScrollHeight - 100)
				)
			);

			foreach (var petEquip in possibleEquips)
			{
				var equip = petEquip;
				GUI.Label(
					new Rect(
						Width(marginLeft - 5),
						Height(MarginTop - 10),
						Width(50),
						Height(50)),
					new GUIContent(petEquip.Image)
				);

				var owner = "none";
				if (petEquip.PetEquipped != null)
				{
					owner = petEquip.PetEquipped.Name;
					// The text colour stays on the shared style, so each row sets it again and it
					// is restored after the loop.
					labelStyle.normal.textColor = Color.yellow;
				}
				else
				{
					labelStyle.normal.textColor = Gui.Gui.MainColor;
				}

				GUI.Label(
					new Rect(
						Width(marginLeft + 40),
						Height(MarginTop),
						Width(220),
						Height(30)),
					new GUIContent(petEquip.NameWithInfo(), petEquip.StatsDesc())
				);

				GUI.Label(
					new Rect(
						Width(marginLeft + 320),
						Height(MarginTop),
						Width(200),
						Height(50)),
					new GUIContent(owner)
				);

				if (GUI.Button(
					new Rect(
						Width(marginLeft + 510),
						Height(MarginTop),
						Width(80),
						Height(30)),
					"Select"
				))
				{
					if (!HasAllItems)
					{
						ShowToast("You don't have all required items!");
					}
					else if(EquipToCreate.Tier == 1 && App.State.Ext.PetEquips.Count + EquipsInCrafting >= App.State.PremiumBoni.MaxEquipSlots)
					{
						ShowToast("You already have the maximum number of equips!" + "\n" +
						          "Please upgrade your equip slots, or disassemble other equipments first.");
					}
					else
					{
						Blacksmith.RemoveCloneCount(Blacksmith.ShadowCloneCount);
						PetUi.Instance.CancelCampaign();

						// how many crafts are there already and can we add this to the queue?
						var craftCount = 0;
						if (Blacksmith != null)
						{
							craftCount = Blacksmith.GetEquipsInCrafting(App.State).Count;
						}
						// A craft is queued only when this blacksmith already has a craft running
						// and the queue has a slot; otherwise it goes straight into work.
						var addedToQueue = (craftCount > 0) && App.State.Ext.CraftingQueueSlots > 0;
						CurrentCrafting.StartCrafting(App.State, equip, false, false);
						if (addedToQueue)
						{
							App.State.Ext.CraftingsInQueue.Add(CurrentCrafting);
						}
						else
						{
							App.State.Ext.CraftingsInWork.Add(CurrentCrafting);
						}
						Blacksmith.IsCrafting = true;
						CurrentCrafting = null;
						Blacksmith = null;
						DetailsView = false;
						CurrentView = CraftingView.Main;
						Init(App.State);
						// The early return skips the EndScrollView at the end of the method, so
						// the scroll view is closed here as well.
						GUI.EndScrollView();
						return;
					}
				}
				MarginTop += 35;
			}
			ScrollHeight = MarginTop;
			labelStyle.normal.textColor = Gui.Gui.MainColor;
			GUI.EndScrollView();
		}

		private void SetMaxForAllItems(List<Item> items, PetType crafter)
		{
		    foreach (var item in items)
		    {
			    // The value starts at double.MaxValue so the first material lowers it; with no
			    // materials needed it stays there.
			    item.MaxCreateable = double.MaxValue;
		        var crafting = new Crafting
		        {
			        Crafter = crafter,
			        CurrentItemCrafting = item.Type //to have only 1 item for each crafting
                };
                crafting.Init(App.State);

				// how many do we have overall?
				var localItem = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == item.Type);
				if (localItem != null)
				{
					localItem.Count.Round();
					item.CountAvailable = localItem.Count;
				}

                // how many mats are available and how many are needed?
                foreach (var cost in crafting.ItemsNeeded)
                {
	                CDouble mats = 0;
		            var localMaterial = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
		            if (localMaterial != null)
		            {
			            localMaterial.Count.Round();
			            mats = localMaterial.Count;
					    var amount = cost.Count.ToInt();
			            if (amount > 0)
			            {
				            // With 17 in stock and a cost of 5, floor(3.4) gives 3; the lowest
				            // result across all materials is kept. A missing material sets 0,
				            // while a cost of 0 or less leaves the value unchanged.
				            var itemsCanBeCreated = (mats / amount).ToIntFloor();
				            if (itemsCanBeCreated < item.MaxCreateable)
				            {
					            item.MaxCreateable = itemsCanBeCreated;
				            }
			            }
		            }
		            else
		            {
						item.MaxCreateable = 0;
		            }
                }
		    }
		}
	}//EOC
}//EON
