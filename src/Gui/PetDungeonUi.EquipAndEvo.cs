/*
 * Draws two immediate-mode GUI screens for the pet dungeon village, redrawn every frame: an
 * equipment picker for one slot of a pet, and a dialog to evolve a pet or change its class. Both
 * read and write shared state of the partial class. CurrentView selects or leaves a screen,
 * MarginTop is a running y cursor, and ScrollPosition, EquipScrollHeight, Order, Descending,
 * EquipToShow, ClassId and Classes carry over between frames. Equipping or removing an item writes
 * to the pet's Dungeon data, after which Init and SetEquipBonus recompute stats. The evo dialog
 * turns the grid index ClassId into a PetClasses value and applies it either at once or inside
 * ShowDialog confirm delegates, after items or premium tokens are paid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Gui
{
	/// <summary>
	/// This is an gui object to display the dungeon crawler village.
	/// </summary>
	public partial class PetDungeonUi : GuiBase
	{
		#region Gui

		#region Equip List

		/// <summary>
		/// Shows the list of equipment the visited pet can wear in the selected slot.
		/// </summary>
		/// <param name="labelStyle"></param>
		/// <param name="visitedPet"></param>
		/// <param name="fromPetDetails"></param>
		private void ShowEquipView(GUIStyle labelStyle, Pet visitedPet, bool fromPetDetails)
		{
			// extra padding when clicked from pet details
			int start = 150;
			// The top offset is 150 when opened from pet details and 70 otherwise, and the list
			// further down moves by the same amount.
			if (!fromPetDetails)
			{
				start = 70;
			}

			// return button
			if (GUI.Button(new Rect(Width(580), Height(start), Width(60), Height(30)), "Back"))
			{
				// Leaving clears the list, so it must be rebuilt the next time the view opens. The
				// method does not return here, so the rest of this frame is still drawn.
				EquipToShow = new List<PetEquip>();
				CurrentView = ShownView.Normal;
			}

			// if there is no visited, return
			if (visitedPet == null)
			{
				// This return comes before the scroll view opens, so no GUI.EndScrollView is
				// needed.
				CurrentView = ShownView.Normal;
				return;
			}
			// A pet in a dungeon gets only this message and the Back button. The return again
			// comes before the scroll view opens.
			if (visitedPet.IsInDungeon)
			{
				GUI.Label(new Rect(Width(30), Height(150), Width(500), Height(30)),
					new GUIContent(
						"You can't change equip while this pet is in dungeons."));
				return;
			}

			// replaces text
			labelStyle.fontSize = FontSize(14);

			// equip stays null when CurrentView is none of the three equip views, and then the
			// equipped row below is skipped.
			PetEquip equip = null;

			//display a selected item
			if (CurrentView == ShownView.EquipWeapon)
			{
				equip = visitedPet.Dungeon.Weapon;
			}
			if (CurrentView == ShownView.EquipArmor)
			{
				equip = visitedPet.Dungeon.Armor;
			}
			if (CurrentView == ShownView.EquipRing)
			{
				equip = visitedPet.Dungeon.Accessory;
			}

			// xStart is an unscaled base x. Every column is xStart plus a fixed offset passed
			// through Width, and the equipped row and the list rows reuse the sort buttons'
			// offsets so the values sit under their headers.
			const int xStart = 20;

			// SELECT FILTERS
			if (GUI.Button(new Rect(Width(xStart + 10), Height(start), Width(100), Height(30)),
				new GUIContent("Name", "Click to sort by name. Click twice to toggle between descending and ascending.")))
			{
				// Every sort button flips Descending, even when switching to another column, so a
				// new column starts in whatever direction the last click left. SetEquipToShow then
				// rebuilds EquipToShow from Order and Descending.
				Order = SortOrder.Name;
				Descending = !Descending;
				SetEquipToShow();
			}

			if (GUI.Button(new Rect(Width(xStart + 190), Height(start), Width(38), Height(30)),
				new GUIContent("HP", "Click to sort by hp. Click twice to toggle between descending and ascending.")))
			{
				Order = SortOrder.HP;
				Descending = !Descending;
				SetEquipToShow();
			}

			if (GUI.Button(new Rect(Width(xStart + 230), Height(start), Width(38), Height(30)),
				new GUIContent("Atk", "Click to sort by atk. Click twice to toggle between descending and ascending.")))
			{
				Order = SortOrder.Attack;
				Descending = !Descending;
				SetEquipToShow();
			}

			if (GUI.Button(new Rect(Width(xStart + 270), Height(start), Width(38), Height(30)),
				new GUIContent("Def", "Click to sort by def. Click twice to toggle between descending and ascending.")))
			{
				Order = SortOrder.Defense;
				Descending = !Descending;
				SetEquipToShow();
			}

			if (GUI.Button(new Rect(Width(xStart + 310), Height(start), Width(38), Height(30)),
				new GUIContent("Spd", "Click to sort by spd. Click twice to toggle between descending and ascending.")))
			{
				Order = SortOrder.Speed;
				Descending = !Descending;
				SetEquipToShow();
			}

			// element bonus

			if (GUI.Button(new Rect(Width(xStart + 390), Height(start), Width(38), Height(30)),
				new GUIContent(ImgWater, "Click to sort by water. Click twice to toggle between descending and ascending.")))
			{
				// Fire sits at offset 350 and Water at 390, even though the Water button is coded
				// first. The value labels use the same order, with Fire at 335 and Water at 375.
				Order = SortOrder.Water;
				Descending = !Descending;
				SetEquipToShow();
			}

			if (GUI.Button(new Rect(Width(xStart + 350), Height(start), Width(38), Height(30)),
				new GUIContent(ImgFire, "Click to sort by fire. Click twice to toggle between descending and ascending.")))
			{
				Order = SortOrder.Fire;
				Descending = !Descending;
				SetEquipToShow();
			}

			if (GUI.Button(new Rect(Width(xStart + 430), Height(start), Width(38), Height(30)),
				new GUIContent(ImgWind, "Click to sort by wind. Click twice to toggle between descending and ascending.")))
			{
				Order = SortOrder.Wind;
				Descending = !Descending;
				SetEquipToShow();
			}

			if (GUI.Button(new Rect(Width(xStart + 470), Height(start), Width(38), Height(30)),
				new GUIContent(ImgEarth, "Click to sort by earth. Click twice to toggle between descending and ascending.")))
			{
				Order = SortOrder.Earth;
				Descending = !Descending;
				SetEquipToShow();
			}

			// extra padding while in pet details
			int addPadY = 50;

			// The visible list area is Height(240) from pet details and Height(320) otherwise,
			// which fills the space freed by the smaller start offset.
			if (!fromPetDetails)
				addPadY = 130;

			// LIST
			ScrollPosition = TouchScrollView(new Rect(Width(0), Height(start + 50), Width(645), Height(addPadY + 190)), ScrollPosition,
				new Rect(0, Height(80), Width(625), Height(EquipScrollHeight + 10)));

			// MarginTop is the y cursor inside the scroll content. It starts at 80 to match the
			// content rect's y of Height(80).
			MarginTop = 80;

			string plus;

			// A slot holding a blank PetEquip, as Remove leaves it, has an empty Name and counts
			// as empty, so no equipped row is drawn.
			if (equip != null && !string.IsNullOrEmpty(equip.Name))
			{
				plus = "";

				// The shown name gets a " + level" suffix only above level 0, while the tooltip
				// always shows the level.
				if (equip.UpgradeLevel > 0)
				{
					plus = " + " + equip.UpgradeLevel.GuiText;
				}

				// then display the image
				GUI.Label(new Rect(Width(xStart), Height(MarginTop - 5), Width(40), Height(40)),
					new GUIContent(equip.Image));

				// draw the gem image if there is one
				if (equip.GemLevel > 0)
				{
					// The gem icon overlaps the lower right of the item image, and its tooltip is
					// the gem's description for this particular item.
					GUI.Label(new Rect(Width(xStart + 20), Height(MarginTop + 20), Width(15), Height(15)),
					new GUIContent(equip.Gem.Image, equip.Gem.EquipDescription(equip)));
				}

				// display all stats (with equipped marking)
				GUI.Label(new Rect(Width(xStart + 40), Height(MarginTop), Width(130), Height(50)),
				new GUIContent(
					equip.Name + plus,
					"Currently equipped\n" + equip.Name + " + " + equip.UpgradeLevel.GuiText + ", " + equip.Quality + " (" + equip.ElementEnhance.GuiText + ")\n" + equip.Description));

				// labelStyle belongs to the caller, so right alignment is set only around the
				// number columns and returned to UpperLeft right after them.
				labelStyle.alignment = TextAnchor.UpperRight;

				GUI.Label(new Rect(Width(xStart + 175), Height(MarginTop), Width(40), Height(30)), new GUIContent(equip.HP.GuiText));
				GUI.Label(new Rect(Width(xStart + 215), Height(MarginTop), Width(40), Height(30)), new GUIContent(equip.Attack.GuiText));
				GUI.Label(new Rect(Width(xStart + 255), Height(MarginTop), Width(40), Height(30)), new GUIContent(equip.Defense.GuiText));
				GUI.Label(new Rect(Width(xStart + 295), Height(MarginTop), Width(40), Height(30)), new GUIContent(equip.Speed.GuiText));
				GUI.Label(new Rect(Width(xStart + 375), Height(MarginTop), Width(40), Height(30)), new GUIContent(equip.Water.GuiText));
				GUI.Label(new Rect(Width(xStart + 335), Height(MarginTop), Width(40), Height(30)), new GUIContent(equip.Fire.GuiText));
				GUI.Label(new Rect(Width(xStart + 415), Height(MarginTop), Width(40), Height(30)), new GUIContent(equip.Wind.GuiText));
				GUI.Label(new Rect(Width(xStart + 455), Height(MarginTop), Width(40), Height(30)), new GUIContent(equip.Earth.GuiText));

				labelStyle.alignment = TextAnchor.UpperLeft;

				#region Remove Button

				// Remove is drawn inside the scroll view, so each early return below calls
				// GUI.EndScrollView first, closing the view in this frame just as the end of the
				// method does.
				if (GUI.Button(new Rect(Width(xStart + 525), Height(MarginTop), Width(80), Height(30)), new GUIContent("Remove", "Removes the current equip without replacement.")))
				{
					// The slot follows the current view: it defaults to Weapon and changes only
					// for the armor and ring views.
					EquipSlot slot = EquipSlot.Weapon;

					if (CurrentView == ShownView.EquipArmor)
						slot = EquipSlot.Armor;
					else if (CurrentView == ShownView.EquipRing)
						slot = EquipSlot.Accessory;

					// check if need to prevent
					if (visitedPet.IsCrafting)
					{
						// Only the slot being removed is checked. A crafting pet may drop items in
						// general, but not one with a crafting bonus in the slot shown.
						if ((visitedPet.Dungeon.Weapon.HasCraftingBonus && CurrentView == ShownView.EquipWeapon) ||
							(visitedPet.Dungeon.Armor.HasCraftingBonus && CurrentView == ShownView.EquipArmor) ||
							(visitedPet.Dungeon.Accessory.HasCraftingBonus && CurrentView == ShownView.EquipRing))
						{
							ShowToast("You can't remove equipment with crafting or alchemy bonus if a pet is crafting.");
							GUI.EndScrollView();
							return;
						}
					}

					// When IsAvailable is false, an item in this slot that HasExpBoostEquip
					// reports can't be removed, whether or not the pet is crafting.
					if (!visitedPet.IsAvailable && visitedPet.Dungeon.HasExpBoostEquip(slot))
					{
						ShowToast("You can't remove equipment with an exp bonus while a pet is doing something.");
						GUI.EndScrollView();
						return;
					}

					// do something depending on type
					switch (CurrentView)
					{
						// Each case releases a nonzero equip id through ResetEquipId, then sets
						// the id to 0. It replaces the item with a blank PetEquip rather than
						// null, which the Name check above treats as empty.
						case ShownView.EquipWeapon:
							if (visitedPet.Dungeon.EquipIdWeapon != 0)
							{
								App.State.Ext.ResetEquipId(visitedPet.Dungeon.EquipIdWeapon);
							}

							visitedPet.Dungeon.EquipIdWeapon = 0;
							visitedPet.Dungeon.Weapon = new PetEquip();
							break;
						case ShownView.EquipArmor:
							if (visitedPet.Dungeon.EquipIdArmor != 0)
							{
								App.State.Ext.ResetEquipId(visitedPet.Dungeon.EquipIdArmor);
							}

							visitedPet.Dungeon.EquipIdArmor = 0;
							visitedPet.Dungeon.Armor = new PetEquip();
							break;
						case ShownView.EquipRing:
							if (visitedPet.Dungeon.EquipIdAcc != 0)
							{
								App.State.Ext.ResetEquipId(visitedPet.Dungeon.EquipIdAcc);
							}

							visitedPet.Dungeon.EquipIdAcc = 0;
							visitedPet.Dungeon.Accessory = new PetEquip();
							break;
					}

					// reload current stats
					visitedPet.Dungeon.Init(App.State, visitedPet);

					// Init has already rebuilt the pet's stats without the item. The shared
					// equipment bonus is then recomputed through App.State.Ext.
					App.State.Ext.SetEquipBonus(App.State);

					// then return to other view
					CurrentView = ShownView.Normal;

					// init all crafting again, so their expout get's updated
					if (visitedPet.IsCrafting)
					{
						// After a crafting pet loses an item, every crafting in work is
						// re-initialised, not only this pet's.
						foreach (var crafting in App.State.Ext.CraftingsInWork)
						{
							crafting.Init(App.State);
						}
					}

					// Blacksmith and Alchemist pets also get their crafting exp per hour
					// recomputed from the remaining equipment.
					if (visitedPet.Dungeon.Class.Type == PetClasses.Blacksmith ||
						visitedPet.Dungeon.Class.Type == PetClasses.Alchemist)
					{
						visitedPet.SetCraftingExpPerHour(App.State);
					}
				}

				#endregion

				// The equipped row takes 35 units and pushes the list below it down.
				MarginTop += 35;
			}

			plus = "";

			// counter counts only rows that pass the Hide filter. It gives each row's position for
			// the visibility test.
			int counter = 0;
			foreach (var e in EquipToShow)
			{
				// do not show what's hidden
				if (e.Hide && !DungeonCraftingUi.Instance.ShowHiddenEquip)
					continue;

				// A row is skipped once its bottom (counter*35+35) is above ScrollPosition.y, or
				// while its top lies more than 310 below it. For counter 20, the row is drawn only
				// while ScrollPosition.y is between Height(390) and Height(735).
				bool scrolledOver = Height(counter * 35 + 35) < ScrollPosition.y ||
									Height(counter * 35 - 310) > ScrollPosition.y;

				// Skipped rows still advance MarginTop, so later rows keep their positions and the
				// content height stays right.
				MarginTop += 35;

				counter++;

				if (scrolledOver) // if the current position is not visible
				{
					continue; // move on.
				}

				// move forward for this item, 
				MarginTop -= 35;
				// scopeEquip holds this row's item for the Equip button below.
				PetEquip scopeEquip = e;

				// then display the image
				GUI.Label(new Rect(Width(xStart), Height(MarginTop - 5), Width(40), Height(40)),
					new GUIContent(e.Image));

				// draw the gem image if there is one
				if (e.GemLevel > 0)
				{
					GUI.Label(new Rect(Width(xStart + 20), Height(MarginTop + 20), Width(15), Height(15)),
					new GUIContent(e.Gem.Image, e.Gem.EquipDescription(e)));
				}

				plus = "";

				if (e.UpgradeLevel > 0)
				{
					plus = " + " + e.UpgradeLevel.GuiText;
				}

				// display all stats
				GUI.Label(new Rect(Width(xStart + 40), Height(MarginTop), Width(130), Height(50)),
				new GUIContent((e.Name + plus),
					e.Name + " + " + e.UpgradeLevel.GuiText + ", " + e.Quality + " (" +
					e.ElementEnhance.GuiText + ")\n" + e.Description));

				labelStyle.alignment = TextAnchor.UpperRight;

				GUI.Label(new Rect(Width(xStart + 175), Height(MarginTop), Width(40), Height(30)), new GUIContent(e.HP.GuiText));
				GUI.Label(new Rect(Width(xStart + 215), Height(MarginTop), Width(40), Height(30)), new GUIContent(e.Attack.GuiText));
				GUI.Label(new Rect(Width(xStart + 255), Height(MarginTop), Width(40), Height(30)), new GUIContent(e.Defense.GuiText));
				GUI.Label(new Rect(Width(xStart + 295), Height(MarginTop), Width(40), Height(30)), new GUIContent(e.Speed.GuiText));
				GUI.Label(new Rect(Width(xStart + 335), Height(MarginTop), Width(40), Height(30)), new GUIContent(e.Fire.GuiText));
				GUI.Label(new Rect(Width(xStart + 375), Height(MarginTop), Width(40), Height(30)), new GUIContent(e.Water.GuiText));
				GUI.Label(new Rect(Width(xStart + 415), Height(MarginTop), Width(40), Height(30)), new GUIContent(e.Wind.GuiText));
				GUI.Label(new Rect(Width(xStart + 455), Height(MarginTop), Width(40), Height(30)), new GUIContent(e.Earth.GuiText));

				labelStyle.alignment = TextAnchor.UpperLeft;

				#region Equip Button

				if (GUI.Button(new Rect(Width(xStart + 525), Height(MarginTop), Width(80), Height(30)), "Equip"))
				{
					// IsEquipableNow returns a message explaining why the item can't be worn, or
					// null or empty when it can. Only in that last case is the item equipped.
					string result = visitedPet.IsEquipableNow(scopeEquip);

					if (!string.IsNullOrEmpty(result))
					{
						ShowToast(result);
					}
					else
					{
						// set it
						visitedPet.Dungeon.SetEquip(App.State, visitedPet, scopeEquip, true, true, 1);

						// reload current stats
						visitedPet.Dungeon.Init(App.State, visitedPet);

						// In this path the crafting rate is recomputed before SetEquipBonus, and
						// the dungeon description is refreshed with SetDungeonDescription(0).
						if (visitedPet.Dungeon.Class.Type == PetClasses.Blacksmith ||
							visitedPet.Dungeon.Class.Type == PetClasses.Alchemist)
						{
							visitedPet.SetCraftingExpPerHour(App.State);
						}

						App.State.Ext.SetEquipBonus(App.State);

						visitedPet.SetDungeonDescription(0);

						// then return to other view
						CurrentView = ShownView.Normal;

						// Anniversary Part: Check owl anniversary missions
						if (visitedPet.TypeEnum == PetType.Owl && App.State.Statistic.OwlStep == 1 &&
							visitedPet.Dungeon.MaxHP.ToInt() == 455 && visitedPet.Dungeon.Attack.ToInt() == 31 && visitedPet.Dungeon.Defense.ToInt() == 45 &&
							visitedPet.Dungeon.Speed.ToInt() == 59)
						{
							// The owl step advances from 1 to 2, and its timer restarts, only when
							// the owl's four stats after equipping equal the exact values checked
							// above.
							App.State.Statistic.OwlStep = 2;
							App.State.Statistic.OwlTimer = 0;
							ShowToast("Something seems to have changed on " + visitedPet.Name + "...");
						}
					}
				}

				#endregion

				// Together with the +35 and -35 above, each drawn row moves MarginTop by 35, the
				// same as a skipped row.
				MarginTop += 35;
			}

			// font stuff
			labelStyle.fontSize = FontSize(16);

			// This sets the content height that the TouchScrollView call uses on the next frame.
			// With no equipped item and 10 rows, MarginTop ends at 80 + 350 = 430, giving 345, so
			// the next content rect is Height(355).
			EquipScrollHeight = MarginTop - 85;
			GUI.EndScrollView();
		}

		#endregion

		#region Pet Class Evo Dialog

		/// <summary>
		/// Shows the Class Change or Evolve Dialog.
		/// </summary>
		private void ShowEvoDialog(GUIStyle labelStyle, Pet visitedPet)
		{
			// font size
			labelStyle.fontSize = FontSize(14);

			// can't change class of the owl or certain other unique pet types
			if (visitedPet.TypeEnum == PetType.Owl || visitedPet.TypeEnum == PetType.Basilisk)
			{
				// For Owl and Basilisk the view switches back to Normal, but the rest of the
				// dialog is still drawn for this frame.
				CurrentView = ShownView.Normal;
			}

			// x start value
			int xStart = 40;

			// MarginTop is reset here as the y cursor for the text blocks further down.
			MarginTop = 145;

			if (GUI.Button(new Rect(Width(540), Height(145), Width(100), Height(30)), "Back"))
			{
				CurrentView = ShownView.Normal;
			}

			// original evolution available
			if (visitedPet.IsEvolved)
			{
				// the cost
				Item cost = visitedPet.Dungeon.Class.NeededItemsForClassChange;
				// d becomes the Change Class tooltip. Pets with the AllClasses bonus get a no-cost
				// text instead of the item cost.
				string d = "";
				if (visitedPet.Dungeon.Class.EvoBoni == EvoBonus.AllClasses)
				{					
					d = visitedPet.Name + " can freely change classes without cost.";
				}
				else
				{
					d = "You can change the class for a cost of " + cost.Count.GuiText + " " + cost.Name + ".\nAfter changing the class, you will lose half of your class experience.\nYou can skip the item cost with a pet token, but you will still lose the experience.";
				}

				// normal change
				if (visitedPet.Dungeon.Class.Type != (PetClasses)(ClassId + 1))
				{
					// special button if class change premium token is avail and no all class pet
					if (visitedPet.Dungeon.Class.EvoBoni != EvoBonus.AllClasses && App.State.PremiumBoni.ClassChangeToken > 0 &&  GUI.Button(new Rect(Width(400), Height(200), Width(115), Height(30)), 
						new GUIContent("Token Change", "You will spend a class change Token and can change the class without cost and without class level loss.")))
					{
						
						// Token Change is drawn only when the selected class differs from the
						// current one, the pet lacks AllClasses and at least one token is left.
						// Because && short-circuits, GUI.Button is not even called otherwise. A
						// crafting pet is refused before any dialog opens.
						if (visitedPet.IsCrafting)
						{
							ShowToast(visitedPet.Name +
									  " can't change the class while crafting. Please finish the crafting first.");
						}
						else
						{
							// The dialog title shows the class selected now, but the delegate
							// reads ClassId again when it runs.
							ShowDialog("Do you want to change the class to " + (PetClasses) (ClassId + 1) + "?",
								"You need to pay one class change token. You currently have " + App.State.PremiumBoni.ClassChangeToken.GuiText +
								" token.",
								delegate
								{
									// pay with class change token
									App.State.PremiumBoni.ClassChangeToken--;

									// A token change keeps the pet's own class bonus, so later
									// changes pay their usual cost again.

									// select class to change
									PetClasses selectedClass = (PetClasses) (ClassId + 1);

									// save the type
									visitedPet.Dungeon.Class.Type = selectedClass;

									// This path makes no MoveClassLevels call, so the pet keeps
									// its class levels. As in the other two change paths, the pet
									// leaves RTI and any UBV4 selection, and the strategy room is
									// re-initialised.
									visitedPet.IsInRTI = false;

									// remove from ubv4 if possible
									UBV4Pet pet = App.State.UBV4Battle.SelectedPets.FirstOrDefault(o => o.Id == visitedPet.Id);

									if (pet != null)
									{
										App.State.UBV4Battle.SelectedPets.Remove(pet);
									}

									// reset the tourmanent
									App.State.Village.StrategyRoom.Init(App.State);

									ShowToast(visitedPet.Name + " changed the class to " + selectedClass + "!");
								}, delegate { }, "Yes", "No", false, false);
						}
					}

					// Change Class checks crafting first, then RTI, then the AllClasses bonus.
					// Only the final branch opens a paid confirmation dialog.
					if (GUI.Button(new Rect(Width(525), Height(200), Width(115), Height(30)), new GUIContent("Change Class", d)))
					{
						if (visitedPet.IsCrafting)
						{
							ShowToast(visitedPet.Name +
									  " can't change the class while crafting. Please finish the crafting first.");
						}
						else if (visitedPet.IsInRTI)
						{
							ShowToast(visitedPet.Name +
									  " can't change the class while in RTI. Please remove it from RTI first.");
						}
						// all class pet
						else if (visitedPet.Dungeon.Class.EvoBoni == EvoBonus.AllClasses)
						{
							// select class to change
							PetClasses selectedClass = (PetClasses)(ClassId + 1);

							// save the type
							visitedPet.Dungeon.Class.Type = selectedClass;

							// An AllClasses pet switches at once, with no dialog, no item cost and
							// no MoveClassLevels call.
							visitedPet.IsInRTI = false;

							// remove from ubv4 if possible
							UBV4Pet pet = App.State.UBV4Battle.SelectedPets.FirstOrDefault(o => o.Id == visitedPet.Id);

							if (pet != null)
							{
								App.State.UBV4Battle.SelectedPets.Remove(pet);
							}

							// reset the tourmanent
							App.State.Village.StrategyRoom.Init(App.State);

							ShowToast(visitedPet.Name + " changed the class to " + selectedClass + "!");
						}
						else
						{
							// Cost and class levels are taken only when the dialog is confirmed.
							// The delegate captures the cost read in this frame.
							ShowDialog("Do you want to change class?",
								"You need to pay " + cost.Name + " x " + cost.Count.GuiText +
								" and the class levels of " + visitedPet.Name + " will be drained to free exp with a 50% loss.",
								delegate
								{
									// Affordability is checked at confirmation. On a shortfall,
									// ShowTooLittleMessage reports it and nothing changes.
									if (cost.IsTooLittle(App.State))
									{
										// you don't have enough funds...
										cost.ShowTooLittleMessage();

										return;
									}

									// pay with cost
									cost.CalcAllInventories(App.State);

									// Payment through CalcAllInventories comes before any other
									// state change. MoveClassLevels then runs while the pet still
									// has its old class type, which is replaced last.
									visitedPet.IsInRTI = false;

									// remove from ubv4 if possible
									UBV4Pet pet = App.State.UBV4Battle.SelectedPets.FirstOrDefault(o => o.Id == visitedPet.Id);

									if (pet != null)
									{
										App.State.UBV4Battle.SelectedPets.Remove(pet);
									}

									// reset the tourmanent
									App.State.Village.StrategyRoom.Init(App.State);

									// drain the class levels of owner and also the pet
									PetClass.MoveClassLevels(App.State, visitedPet);

									// select class to change
									PetClasses selectedClass = (PetClasses)(ClassId + 1);

									// save the type
									visitedPet.Dungeon.Class.Type = selectedClass;

								}, delegate { }, "Yes", "No", false, false);
						}
					}
				}
			}
			else
			{
				// The tooltip shows the pet's evolution condition, and the button is drawn whether
				// or not that condition is met.
				if (GUI.Button(new Rect(Width(540), Height(200), Width(100), Height(30)), new GUIContent("Evolve now", "To evolve " + visitedPet.Name + " you need " + visitedPet.Dungeon.Class.EvoConditionDesc)))
				{
					// check if we can evolve
					if (visitedPet.TypeEnum == PetType.Basilisk || visitedPet.TypeEnum == PetType.Nothing)
					{
						// can't requirements no met
						ShowToast("Finish the questline to evolve this pet.");
					}
					else
					{
						// These pet types, and any elemental pet, can't use an evo token. They
						// always go through the item cost below, even when tokens are held.
						bool isNotTokenEvolvable = (visitedPet.TypeEnum == PetType.Book ||
							visitedPet.TypeEnum == PetType.Pandora ||
							visitedPet.TypeEnum == PetType.Cloud ||
							visitedPet.TypeEnum == PetType.Ape ||
							visitedPet.TypeEnum == PetType.Goat ||
							visitedPet.TypeEnum == PetType.GoldDragon ||
							visitedPet.IsElemental ||
							visitedPet.TypeEnum == PetType.Fool ||
							visitedPet.TypeEnum == PetType.LuckyCoin ||
							visitedPet.TypeEnum == PetType.BHC ||
							visitedPet.TypeEnum == PetType.Leviathan ||
							visitedPet.TypeEnum == PetType.Yggdrasil ||
							visitedPet.TypeEnum == PetType.Balrog ||
							visitedPet.TypeEnum == PetType.Goblin ||
							visitedPet.TypeEnum == PetType.Basilisk ||
							visitedPet.TypeEnum == PetType.Bat);
						// The evo item cost is read now and captured by the delegate.
						Item selectedCost = visitedPet.Dungeon.Class.NeededItemsForEvo;

						ShowDialog("Evolve " + visitedPet.Name + "?",
												"You will evolve " + visitedPet.Name + " to the class " + (PetClasses)(ClassId + 1) + ". You can change the class later, but the cost is relatively high.",
												delegate
												{
													// pay with amount
													bool tokenUsed = false;
												// An evo token, when one is held and allowed,
												// replaces both the item cost and the canon ball
												// check. tokenUsed then triggers removal of canon
												// ball items below.
												if (App.State.PremiumBoni.EvoToken > 0 && !isNotTokenEvolvable)
												{
													// change to the selected class
													visitedPet.Dungeon.Class.Type = (PetClasses)(ClassId + 1);

													// remove the token
													App.State.PremiumBoni.EvoToken--;
													tokenUsed = true;
												}
												else
												{
													// only check for specific cannon items if regular evolution
													if (visitedPet.TypeEnum == PetType.Chili || visitedPet.TypeEnum == PetType.ChristmasPudding)
													{
														// Chili and ChristmasPudding also need canon ball
														// items, checked at confirmation. Only an unevolved
														// pet is counted; an evolved one passes.
														bool hasAllCanon = false;
														if (!visitedPet.IsEvolved)
														{
															if (visitedPet.TypeEnum == PetType.Chili)
															{
																int needMegaChili, needChipotle, needChiliPepper, needSpecialChili;
																// Each counter starts at 3 and drops by one for
																// every Special equip matching that kind, so at
																// least 3 of each are needed. With 2 Chipotle,
																// needChipotle ends at 1 and the check fails.
																int needChiliMoon = needMegaChili = needChipotle = needChiliPepper = needSpecialChili = 3;
																foreach (var eq in App.State.Equip.GetAllEquip())
																{
																	if (eq.Category != EquipCategory.Special)
																		continue;
																	// Items are matched by comparing Description, read
																	// from the SpecialEquip or MonumentEquip subtype,
																	// against each kind's ItemWarehouse entry.
																	string desc = ((eq is SpecialEquip)) ? (eq as SpecialEquip).Description :
																					((eq is MonumentEquip)) ? (eq as MonumentEquip).Description : "";

																	if (desc == ItemWarehouse.CHIPOTLE.Description)
																		needChipotle--;
																	if (desc == ItemWarehouse.CHILIMOON.Description)
																		needChiliMoon--;
																	if (desc == ItemWarehouse.CHILIPEPPER.Description)
																		needChiliPepper--;
																	if (desc == ItemWarehouse.SPECIALCHILI.Description)
																		needSpecialChili--;
																	if (desc == ItemWarehouse.MEGACHILI.Description)
																		needMegaChili--;
																}

																if (needChipotle <= 0 && needMegaChili <= 0 && needChiliPepper <= 0 && needChiliMoon <= 0 && needSpecialChili <= 0)
																{
																	hasAllCanon = true;
																}
															}
															else if (visitedPet.TypeEnum == PetType.ChristmasPudding)
															{
																int needWallOpener, needWallKiller, needWallPuncher, needWallBuster, needRetroCannon;
																// This uses the same counting scheme as the Chili
																// case, but with six kinds, each needing at least 3.
																int needWallBreaker = needWallOpener = needRetroCannon = needWallKiller = needWallPuncher = needWallBuster = 3;
																foreach (var eq in App.State.Equip.GetAllEquip())
																{
																	if (eq.Category != EquipCategory.Special)
																		continue;
																	string desc = ((eq is SpecialEquip)) ? (eq as SpecialEquip).Description :
																					((eq is MonumentEquip)) ? (eq as MonumentEquip).Description : "";
																	
																	if (desc == ItemWarehouse.WALLBREAKER.Description)
																		needWallBreaker--;
																	if (desc == ItemWarehouse.WALLOPENER.Description)
																		needWallOpener--;
																	if (desc == ItemWarehouse.WALLKILLER.Description)
																		needWallKiller--;
																	if (desc == ItemWarehouse.WALLPUNCHER.Description)
																		needWallPuncher--;
																	if (desc == ItemWarehouse.WALLBUSTER.Description)
																		needWallBuster--;
																	if (desc == ItemWarehouse.RETROCANNON.Description)
																		needRetroCannon--;
																}

																if (needWallOpener <= 0 && needWallBreaker <= 0 && needWallKiller <= 0 && needWallPuncher <= 0 && needWallBuster <= 0 && needRetroCannon <= 0)
																{
																	hasAllCanon = true;
																}
															}
														}
														else
														{
															hasAllCanon = true;
														}

														// A missing set ends the delegate before any cost
														// check or payment.
														if (!hasAllCanon)
														{
															ShowToast("Collect all 6 canon balls to evolve this pet.");
															return;
														}
													}

													// A shortfall ends the delegate with the pet
													// unchanged. Otherwise the class is set first and
													// the items are paid after.
													if (selectedCost.IsTooLittle(App.State))
													{
														// you don't have enough funds...
														selectedCost.ShowTooLittleMessage();

														return;
													}

													// change to the selected class
													visitedPet.Dungeon.Class.Type = (PetClasses)(ClassId + 1);

													// remove the pet amount
													selectedCost.CalcAllInventories(App.State);
												}

												// remove all canon if used any evo element
												if (tokenUsed)
												{
													// After a token evolve, every canon ball item of
													// both sets is removed, whichever pet type evolved.
													// Matches are collected first and removed in a
													// second pass, so the inventory isn't changed during
													// the scan over GetAllEquip.
													List<Equip> remove = new List<Equip>();
													foreach (var eq in App.State.Equip.GetAllEquip())
													{
														if (eq.Category != EquipCategory.Special)
															continue;
														string desc = ((eq is SpecialEquip)) ? (eq as SpecialEquip).Description :
																		((eq is MonumentEquip)) ? (eq as MonumentEquip).Description : "";

														if (desc == ItemWarehouse.WALLBREAKER.Description || desc == ItemWarehouse.WALLKILLER.Description || desc == ItemWarehouse.WALLOPENER.Description || desc == ItemWarehouse.WALLPUNCHER.Description || desc == ItemWarehouse.WALLBUSTER.Description || desc == ItemWarehouse.RETROCANNON.Description || desc == ItemWarehouse.CHILIMOON.Description || desc == ItemWarehouse.CHILIPEPPER.Description || desc == ItemWarehouse.CHIPOTLE.Description || desc == ItemWarehouse.MEGACHILI.Description || desc == ItemWarehouse.SPECIALCHILI.Description)
														{
															remove.Add(eq);
														}
													}

													foreach (var rem in remove)
													{
														if (rem == null)
															continue;

														// remove the item via generic inventory
														App.State.Equip.Remove(rem);
													}
												}

												// now toggle the equip
												visitedPet.IsEvolved = true;

												// success
												ShowToast("Congratulations. Your pet " + visitedPet.Name +
														  " evolved to " + (PetClasses)(ClassId + 1) + "!");
											}, delegate { }, "Yes", "No", false, false);
					}
				}
			}

			// list all classes
			if (Classes == null)
			{

				// Classes is built once and then cached as the grid labels: the PetClasses names
				// minus None, in enum value order. Its length of names minus one holds only while
				// the enum has exactly one None entry.
				string[] names = Enum.GetNames(typeof(PetClasses));

				Classes = new string[names.Length -1];

				// skip the None entry
				int counter = 0;
				foreach (PetClasses classItem in Enum.GetValues(typeof(PetClasses)))
				{
					if (classItem == PetClasses.None)
					{
						continue;
					}

					Classes[counter] = classItem.ToString();

					counter++;
				}
			}


			// show current pet image	
			GUI.Label(new Rect(Width(170), Height(65), Width(100), Height(100)), visitedPet.Image);

			// show only evolved if it is so
			if (visitedPet.IsEvolved)
			{

				// Evolved pets get the change-class header 30 units below the cursor. Unevolved
				// pets get the arrow and target image, with the header at the cursor and the
				// explanation 30 units below.
				MarginTop += 30;

				// header
				GUI.Label(new Rect(Width(xStart), Height(MarginTop), Width(450), Height(75)), new GUIContent("Change class of " + visitedPet.Name + "!"));
			}
			else
			{

				GUI.Label(new Rect(Width(270), Height(120), Width(25), Height(30)), new GUIContent(" > "));

				// show evo pet
				// check for mysterious egg evolution!
				if (visitedPet.TypeEnum == PetType.MysteriousEgg)
				{
					// A MysteriousEgg shows " ??? " in place of its evolved image.
					GUI.Label(new Rect(Width(300), Height(120), Width(25), Height(30)), new GUIContent(" ??? "));
				}
				else
				{
					GUI.Label(new Rect(Width(290), Height(65), Width(100), Height(100)), visitedPet.ImageEvo);
				}

				// header
				GUI.Label(new Rect(Width(xStart), Height(MarginTop), Width(450), Height(75)), new GUIContent("Evolve " + visitedPet.Name + "!"));

				MarginTop += 30;

				GUI.Label(new Rect(Width(xStart), Height(MarginTop), Width(450), Height(75)), new GUIContent("Evolving a pet will let you select a class which increases its abilities depending on the selected class."));
			}

			MarginTop += 50;

			GUI.Label(new Rect(Width(xStart), Height(MarginTop), Width(600), Height(75)), new GUIContent(visitedPet.Name + " has the special ability:\n" + visitedPet.Dungeon.Class.EvoBonusDesc));

			MarginTop += 70;
			GUI.Label(new Rect(Width(xStart), Height(MarginTop), Width(150), Height(30)), new GUIContent("Select Class"));

			MarginTop += 35;

			// ClassId is the zero-based index into Classes, shown four buttons per row, and it
			// persists across frames. ClassId + 1 turns it into a PetClasses value, which matches
			// the grid only while None is 0 and the other values run 1, 2, 3 in enum order. For
			// example, index 0 gives value 1, the first listed class.
			ClassId = GUI.SelectionGrid(new Rect(Width(xStart), Height(MarginTop), Width(600), Height(60)), ClassId, Classes, 4);

			MarginTop += 65;

			PetClasses selected = (PetClasses) (ClassId + 1);
			// The description shown belongs to the grid selection, not to the pet's current class.
			GUI.Label(new Rect(Width(xStart), Height(MarginTop), Width(600), Height(120)), new GUIContent(EnumName.Description(selected)));
		}

		#endregion

		#endregion
	}
}
