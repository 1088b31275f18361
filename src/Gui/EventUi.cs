/*
 * Draws the event tab in Unity's immediate-mode GUI and lets the player spend the event currency
 * kept in Statistic.EvenItems on pet tokens, pet stones, pet items, the event equip, the event
 * statue and their upgrades, and shows a paid pack. Init builds the list of selectable trades from
 * the EventTrade enum, after CheckUniqueEquipCount has refreshed the counts of owned event statues
 * and equips. Show is drawn on every GUI pass: it renders the header text and the pack through
 * AddEventPurchase, then dispatches on the selected trade to AddTrade, AddItemTrade,
 * AddTradeForPetStones or inline code. Each purchase happens inside a dialog callback that checks
 * the balance again, deducts it, grants the reward and calls Init again. ItemBuyCount, the static
 * marginTop and the cached templates and counts are shared state across frames and helper methods.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using Assets.Scripts.PetVillage;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Gui
{
	/// <summary>
	/// Used through the static Instance. The template and count fields below only hold current
	/// values after CheckUniqueEquipCount has run, and Init runs it first.
	/// </summary>
	public class EventUi : GuiBase
	{
		public static EventUi Instance = new EventUi();
		public readonly static string CurrencyName = "Green Coral";
		/// <summary>
		/// Static so the trade list's scroll offset survives from one GUI pass to the next.
		/// </summary>
		private static Vector2 ScrollPosition = Vector2.zero;
		public Texture2D CurrencyImage;
		Texture2D PetToken;
		/// <summary>
		/// Index into both Trades and AvailableTrades; it is set back to 0 after an equip or statue
		/// purchase because the following Init can shorten the list.
		/// </summary>
		int TradeIndex;
		/// <summary>
		/// Display labels built in the same order as AvailableTrades, so one index selects both the
		/// label and the trade.
		/// </summary>
		string[] Trades;
		List<EventTrade> AvailableTrades = new List<EventTrade>();

		/// <summary>
		/// Level 10, S-quality template that is both drawn in the shop and added to the inventory
		/// on purchase; CheckUniqueEquipCount replaces it with a new object on every call, so a
		/// later purchase never adds the same instance twice.
		/// </summary>
		public PetEquip EventEquip;
		public PetEquip EventEquipMaxed;
		/// <summary>
		/// Level 10 statue template; like EventEquip, it is the instance added to the museum on
		/// purchase and is rebuilt on every count refresh.
		/// </summary>
		public Statue EventStatue;
		public Statue EventStatueMaxed;
		public List<PetEquip> EventEquips = new List<PetEquip>();
		public List<PetEquip> UnmaxedEventEquips = new List<PetEquip>();
		/// <summary>
		/// Number of museum statues of the event type; Init, AddEventPurchase and the statue price
		/// all treat a value above 1 as the cap.
		/// </summary>
		public int EventStatues = 0;
		public int UnmaxedEventStatues = 0;
		/// <summary>
		/// Filled lazily, once, with a single level 20 statue used only as a preview icon for the
		/// pack.
		/// </summary>
		List<Statue> ItemsToBuy = new List<Statue>();
		/// <summary>
		/// Static vertical cursor. Show resets it to 20 on each pass, and AddEventPurchase moves it
		/// forward directly (by 130 when the pack is shown) in addition to returning its height.
		/// </summary>
		static int marginTop = 0;

		/// <summary>
		/// Quantity shared by AddItemTrade and AddTradeForPetStones, so switching between those
		/// trades carries the last quantity over; each helper clamps it again every frame.
		/// </summary>
		CDouble ItemBuyCount = 1;
		/// <summary>
		/// Shows PetToken only until it has been bought once. AvatarPoints, EventEquip and
		/// UpgradeEquip are always left out, and EventStatue is left out once the removal timer is
		/// negative or two statues are owned. The list keeps the declaration order of the enum.
		/// </summary>
		public void Init(GameState state)
		{
			PetToken = (Texture2D)Resources.Load("Gui/pet_token", typeof(Texture2D));
			CurrencyImage = (Texture2D)Resources.Load("Gui/events/Summer24EventCurrency", typeof(Texture2D));
			// Has to run before the loop, because the EventStatue filter reads EventStatues, which
			// this call recounts.
			CheckUniqueEquipCount();

			AvailableTrades = new List<EventTrade>();
			foreach (EventTrade trade in Enum.GetValues(typeof(EventTrade)))
			{
				bool show = true;
				if (trade == EventTrade.PetToken && state.Statistic.BoughtEventPetToken)
				{
					show = false;
				}
				if (trade == EventTrade.AvatarPoints)
				{
					show = false;
				}
				if (trade == EventTrade.EventEquip)
				{
					show = false;
				}
				if (trade == EventTrade.UpgradeEquip)
				{
					show = false;
				}
				if (trade == EventTrade.EventStatue)
				{
					// Example: with one owned statue and a timer still positive the trade stays
					// listed; after a second statue, EventStatues is 2 and the trade disappears on
					// the next Init.
					if (UpdateStats.TimeTillEventRemoved < 0 || EventStatues > 1)
					{
						show = false;
					}
				}

				if (show)
				{
					AvailableTrades.Add(trade);
				}
			}


			Trades = new string[AvailableTrades.Count];
			int tradeIndex = 0;
			foreach (EventTrade trade in AvailableTrades)
			{
				// SpaceBeforeUppercase turns enum names into readable labels for the
				// SelectionGrid.
				Trades[tradeIndex] = trade.ToString().SpaceBeforeUppercase();
				tradeIndex++;
			}
		}

		/// <summary>
		/// Counts museum statues whose type matches the event statue template, and counts as
		/// unmaxed any of them below level 20, the same level the maxed template uses.
		/// </summary>
		private void CheckStatueCounts()
		{
			EventStatues = 0;
			UnmaxedEventStatues = 0;
			EventStatue = new Statue() { Type = StatueType.Summer2024, Level = 10 };
			EventStatue.Init();
			EventStatueMaxed = new Statue() { Type = StatueType.Summer2024, Level = 20 };
			EventStatueMaxed.Init();
			// The templates must exist before this loop because the comparison reads
			// EventStatue.Type.
			foreach (Statue statue in App.State.Village.Museum.Statues)
			{
				if (statue.Type == EventStatue.Type)
				{
					EventStatues ++;
					if (statue.Level < 20)
					{
						UnmaxedEventStatues++;
					}
				}
			}
		}

		/// <summary>
		/// Recounts statues, then gathers every equip of the event type from owned equips, equips
		/// being crafted and equips queued for crafting. Crafts in progress therefore count toward
		/// the two-item limit.
		/// </summary>
		public void CheckUniqueEquipCount()
		{
			CheckStatueCounts();

			EventEquips = new List<PetEquip>();
			UnmaxedEventEquips = new List<PetEquip>();

			EventEquip = new PetEquip() { Type = Equips.GrowingLovePendant, Quality = Qualities.S, UpgradeLevel = 10 };
			EventEquip.Init();
			// Unlike EventEquip, the maxed template is built only on the first call and kept
			// afterwards.
			if (EventEquipMaxed == null)
			{
				EventEquipMaxed = new PetEquip() { Type = Equips.GrowingLovePendant, Quality = Qualities.SSS, UpgradeLevel = 20 };
				EventEquipMaxed.Init();
			}

			foreach (PetEquip equip in App.State.Ext.PetEquips)
			{
				if (equip.Type == EventEquip.Type)
				{
					EventEquips.Add(equip);
				}
			}
			// Crafted equips are added by reference, so upgrade buttons in the UpgradeEquip view
			// act on the object that the craft will finish.
			foreach (var crafting in App.State.Ext.CraftingsInWork)
			{
				if (crafting.Equip.Type == EventEquip.Type)
				{
					EventEquips.Add(crafting.Equip);
				}
			}
			foreach (var crafting in App.State.Ext.CraftingsInQueue)
			{
				if (crafting.Equip.Type == EventEquip.Type)
				{
					EventEquips.Add(crafting.Equip);
				}
			}

			foreach (var equip in EventEquips)
			{
				// An equip counts as unmaxed if any of quality, upgrade level or element enhance
				// is short of its cap; for example SSS, level 20 with enhance 19 still gets a row
				// in the upgrade view.
				if (equip.Quality != Qualities.SSS || equip.UpgradeLevel < 20 || equip.ElementEnhance < 20)
				{
					UnmaxedEventEquips.Add(equip);
				}
			}

			// With three or more, a single equip is removed. The scan replaces the candidate
			// whenever an equip has a lower upgrade level or a lower quality than the current
			// candidate. Example with [L15 SS, L12 SSS, L18 S]: the start is L15 SS, L12 is lower
			// so it becomes the candidate, then S is lower quality than SSS so L18 S is removed.
			if (EventEquips.Count > 2)
			{
				PetEquip equipToRemove = EventEquips[0];
				foreach (var equip in EventEquips)
				{
					if (equip.UpgradeLevel < equipToRemove.UpgradeLevel || equip.Quality < equipToRemove.Quality)
					{
						equipToRemove = equip;
					}
				}

				// Unequips from its pet before dropping it from the inventory list, then refunds
				// 2000 currency.
				App.State.Ext.RemoveEquipFromPet(equipToRemove);
				App.State.Ext.PetEquips.Remove(equipToRemove);
				App.State.Statistic.EvenItems += 2000;
				ShowBigMessage("For some reason you had 3 event items but only 2 should be possible.\n" +
					"The lowest upgraded one of the 3 was removed and you got 2000 event currency back.");
			}
		}

		public void Show()
		{
			// Hides the tab only when all three hold: no currency left, no current event and a
			// negative time left.
			if (App.State.Statistic.EvenItems == 0 && UpdateStats.CurrentEvent == Events.None && UpdateStats.TimeLeftForEvent < 0)
			{
				// Hide the event tab
				MainUi.Instance.UncheckCurrencyToggles();
				return;
			}
			App.State.Statistic.EvenItems.Round();
			App.State.Statistic.EvenItemsTotal.Round();

			GUI.Box(new Rect(Width(290), Height(110), Width(660), Height(480)), "");

			// GetStyle returns the skin's shared style objects, so the alignment and font sizes
			// set here remain in effect for other GUI code that uses the same skin.
			var label = GUI.skin.GetStyle("Label");
			var button = GUI.skin.GetStyle("Button");

			label.alignment = TextAnchor.MiddleLeft;
			label.fontSize = FontSize(16);
			button.fontSize = FontSize(16);

			int marginLeft = 310;
			// Number of paid pack purchases; the first equip or statue bought with currency costs
			// 5000 instead of 2000 when one is already owned and no pack was bought.
			int boughtCount = App.State.Statistic.SummerStatue2024Purchases;

			marginTop = 20;
			if (UpdateStats.TimeLeftForEvent > 0)
			{
				// TimeLeftForEvent is multiplied by 1000 before MsToGuiText, while
				// TimeTillEventRemoved below is passed to it as is.
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(600), Height(30)), "The event will end in " + (UpdateStats.TimeLeftForEvent * 1000).MsToGuiText());
				marginTop += 25;
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(600), Height(100)),
				"While this event is active, you can generate " + CurrencyName + "s " +
				"in the Multiverse Tab.\n" +
				"That is only available while the event is active " +
				"and you need internet for it to appear.\n");
			}
			else
			{
				if (UpdateStats.TimeTillEventRemoved > 0)
				{
					GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(600), Height(70)),
						"The event already ended. You can't earn any more event currency but still have time until " +
						UpdateStats.TimeTillEventRemoved.MsToGuiText() + " to spend your event currency. " +
						"After that it will be automatically converted into pet stones.");
					marginTop += 25;
				}
			}

			// Fixed gap reserved for the header text, added whichever branch above was drawn.
			marginTop += 95;
			// AddEventPurchase returns 0 when the pack is hidden, so the gap then closes.
			marginTop += AddEventPurchase(marginLeft);

			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(150), Height(30)), "You have:");
			GUI.Label(new Rect(Width(marginLeft + 130), Height(marginTop - 12), Width(50), Height(50)), CurrencyImage);
			GUI.Label(new Rect(Width(marginLeft + 180), Height(marginTop), Width(150), Height(30)), " * " + App.State.Statistic.EvenItems.GuiText);

			// Time left above 1209600 is shown as a countdown to the start; for example 1,300,000
			// displays 90,400 (times 1000). The method returns before the trade list, so nothing
			// can be traded then.
			if (UpdateStats.TimeLeftForEvent > 1209600L)
			{
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 50), Width(600), Height(100)), "The event will start in: " + ((UpdateStats.TimeLeftForEvent - 1209600L) * 1000).MsToGuiText() + "\n" +
					"After the event starts you can make currency the Multiverse Adventure tab.");
				return;
			}

			marginTop += 40;
			// The list fills the space down to 565; for example with marginTop at 435 the scroll
			// view is 130 high.
			int height = 565 - marginTop;
			// Content height is 30 per trade, so the view scrolls only when the trades do not fit.
			ScrollPosition = TouchScrollView(new Rect(Width(marginLeft), Height(marginTop), Width(170), Height(height)), ScrollPosition, new Rect(0, Height(0), Width(130), Height(Trades.Length * 30)));
			TradeIndex = GUI.SelectionGrid(new Rect(Width(0), Height(0), Width(150), Height(Trades.Length * 30)), TradeIndex, Trades, 1);
			GUI.EndScrollView();

			// Assumes TradeIndex is within the current AvailableTrades.
			var currentSelection = AvailableTrades[TradeIndex];

			// Placeholder; every case that charges anything sets its own cost before use.
			CDouble cost = 100000000;

			GameState state = App.State;
			// The detail panel starts 180 to the right of the trade list.
			marginLeft += 180;

			switch (currentSelection)
			{
				case EventTrade.PetToken:
					cost = 2000;

					GUI.Label(new Rect(Width(marginLeft + 205), Height(marginTop - 20), Width(100), Height(50)), PetToken);
					AddTrade(marginLeft, marginTop, "You have " + state.PremiumBoni.PetToken.GuiText + " x Pet Token.\n" +
						"Pet Tokens can be used to unlock new pets, to decrease the evolving cost, or to add extra growth to pets.\n" +
						"Only one token is available for trade.", " for one Pet Token?", cost, currentSelection, (bool success) =>
						{
							if (success)
							{
								// Setting this flag makes the following Init drop PetToken from
								// the list.
								state.Statistic.BoughtEventPetToken = true;
								GuiBase.ShowToast("You traded " + cost.GuiText + " " + CurrencyName + " for one Pet Token!");
								state.PremiumBoni.PetToken += 1;
								Init(state);
							}
						});
					break;

				case EventTrade.PetStones:
					// For pet stones this value is the number of stones per coin, not a price.
					cost = 40;
					AddTradeForPetStones(marginLeft, marginTop, cost, state);
					break;

				case EventTrade.Chocolate:
					// Price per chocolate; AddItemTrade multiplies it by the quantity.
					cost = 10;

					AddItemTrade(marginLeft, marginTop, cost, Items.Chocolate, (success, boughtItems) =>
					{
						if (success)
						{
							// Chocolate goes to its own counter rather than into the pet item
							// inventory.
							state.Ext.Chocolate += boughtItems.Count;
							ShowToast("You traded " + (cost * boughtItems.Count).GuiText +
								" " + CurrencyName + " for " + boughtItems.Count + " x " + boughtItems.Name + "!");
							Init(state);
						}
					});
					break;

				case EventTrade.IronBar:
				case EventTrade.NevermeltingIce:
				case EventTrade.FireStone:
				case EventTrade.BoundFeathers:
				case EventTrade.SpecialWood:
					// Starts with a default item and overrides it by the selected trade; each case
					// group holds items sharing one unit price.
					Items itemType = Items.IronBar;
					if (currentSelection == EventTrade.NevermeltingIce) itemType = Items.NevermeltingIce;
					if (currentSelection == EventTrade.FireStone) itemType = Items.FireStone;
					if (currentSelection == EventTrade.BoundFeathers) itemType = Items.BoundFeathers;
					if (currentSelection == EventTrade.SpecialWood) itemType = Items.SpecialWood;
					cost = 1;

					AddItemTrade(marginLeft, marginTop, cost, itemType, (success, boughtItems) =>
					{
						if (success)
						{
							state.Ext.AddPetItem(boughtItems, boughtItems.Count);
							ShowToast("You traded " + (cost * boughtItems.Count).GuiText +
								" " + CurrencyName + " for " + boughtItems.Count + " x " + boughtItems.Name + "!");
							Init(state);
						}
					});
					break;

				case EventTrade.IronOre:
				case EventTrade.IceBlock:
				case EventTrade.HotStone:
				case EventTrade.Feather:
				case EventTrade.Wood:
					itemType = Items.HotStone;
					if (currentSelection == EventTrade.IronOre) itemType = Items.IronOre;
					if (currentSelection == EventTrade.IceBlock) itemType = Items.IceBlock;
					if (currentSelection == EventTrade.Feather) itemType = Items.Feather;
					if (currentSelection == EventTrade.Wood) itemType = Items.Wood;
					// Fractional price: AddItemTrade rounds the total up, so 15 items cost
					// ceil(1.5) = 2 currency.
					cost = 0.1;

					AddItemTrade(marginLeft, marginTop, cost, itemType, (success, boughtItems) =>
					{
						if (success)
						{
							state.Ext.AddPetItem(boughtItems, boughtItems.Count);
							ShowToast("You traded " + (cost * boughtItems.Count).GuiText +
								" " + CurrencyName + " for " + boughtItems.Count + " x " + boughtItems.Name + "!");
							Init(state);
						}
					});
					break;

				case EventTrade.MagicFireStone:
				case EventTrade.MagicWood:
				case EventTrade.MagicFeather:
				case EventTrade.MagicOre:
				case EventTrade.MagicIce:
					itemType = Items.MagicFireStone;
					if (currentSelection == EventTrade.MagicWood) itemType = Items.MagicWood;
					if (currentSelection == EventTrade.MagicFeather) itemType = Items.MagicFeather;
					if (currentSelection == EventTrade.MagicOre) itemType = Items.MagicOre;
					if (currentSelection == EventTrade.MagicIce) itemType = Items.MagicIce;
					cost = 10;

					AddItemTrade(marginLeft, marginTop, cost, itemType, (success, boughtItems) =>
					{
						if (success)
						{
							state.Ext.AddPetItem(boughtItems, boughtItems.Count);
							ShowToast("You traded " + (cost * boughtItems.Count).GuiText +
								" " + CurrencyName + " for " + boughtItems.Count + " x " + boughtItems.Name + "!");
							Init(state);
						}
					});
					break;

				case EventTrade.Mythril:
				case EventTrade.OceanStone:
				case EventTrade.SunStone:
				case EventTrade.SkyStone:
				case EventTrade.JungleStone:
					itemType = Items.SunStone;
					if (currentSelection == EventTrade.Mythril) itemType = Items.Mythril;
					if (currentSelection == EventTrade.OceanStone) itemType = Items.OceanStone;
					if (currentSelection == EventTrade.JungleStone) itemType = Items.JungleStone;
					if (currentSelection == EventTrade.SkyStone) itemType = Items.SkyStone;
					cost = 100;

					AddItemTrade(marginLeft, marginTop, cost, itemType, (success, boughtItems) =>
					{
						if (success)
						{
							state.Ext.AddPetItem(boughtItems, boughtItems.Count);
							ShowToast("You traded " + (cost * boughtItems.Count).GuiText +
								" " + CurrencyName + " for " + boughtItems.Count + " x " + boughtItems.Name + "!");
							Init(state);
						}
					});
					break;

				case EventTrade.TitaniumBar:
				case EventTrade.TsunamiBar:
				case EventTrade.InfernoBar:
				case EventTrade.HurricaneBar:
				case EventTrade.ForestBar:
					itemType = Items.TitaniumBar;
					if (currentSelection == EventTrade.TsunamiBar) itemType = Items.TsunamiBar;
					if (currentSelection == EventTrade.InfernoBar) itemType = Items.InfernoBar;
					if (currentSelection == EventTrade.HurricaneBar) itemType = Items.HurricaneBar;
					if (currentSelection == EventTrade.ForestBar) itemType = Items.ForestBar;
					cost = 100;

					AddItemTrade(marginLeft, marginTop, cost, itemType, (success, boughtItems) =>
					{
						if (success)
						{
							state.Ext.AddPetItem(boughtItems, boughtItems.Count);
							ShowToast("You traded " + (cost * boughtItems.Count).GuiText +
								" " + CurrencyName + " for " + boughtItems.Count + " x " + boughtItems.Name + "!");
							Init(state);
						}
					});
					break;

				case EventTrade.EventEquip:
					cost = 2000;
					// Example: one owned equip and no pack bought means 5000; otherwise 2000.
					if (EventEquips.Count == 1 && boughtCount == 0) cost = 5000;

					// With two equips owned, 99999 is only the displayed price; the dialog below
					// refuses the trade.
					if (EventEquips.Count > 1) cost = 99999;

					GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(150), Height(50)), "Trade " + cost.CommaFormatted);
					GUI.Label(new Rect(Width(marginLeft + 90), Height(marginTop - 10), Width(100), Height(50)), CurrencyImage);
					GUI.Label(new Rect(Width(marginLeft + 145), Height(marginTop), Width(450), Height(50)), "for " + EventEquip.Name + "?");
					GUI.Label(new Rect(Width(marginLeft + 285), Height(marginTop - 40), Width(50), Height(50)), new GUIContent(EventEquip.Image, EventEquip.StatsDesc()));

					GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 30), Width(450), Height(250)), new GUIContent(EventEquip.Description + "\n" +
						"You can upgrade them with " + CurrencyName + "s up to 1 growth per evolved pet per hour.\n" +
						"After the event timer is up, you have still 7 days time to get them with event currency, otherwise with pet stones instead " +
						"(40,000 per upgrade level, 150,000 per quality)."));
					if (GUI.Button(new Rect(Width(marginLeft + 350), Height(marginTop), Width(80), Height(30)), "Trade"))
					{
						ShowDialog("Buy " + EventEquip.Name + "?", "Do you want to spend " + cost.GuiText + " " + CurrencyName + " to buy a " + EventEquip.Name + "?", () =>
						{
							// Counts are refreshed and the price recomputed when the dialog is
							// confirmed, because state may have changed since the click.
							CheckUniqueEquipCount();
							cost = 2000;
							if (EventEquips.Count == 1 && boughtCount == 0)
								cost = 5000;

							if (EventEquips.Count > 1)
							{
								ShowToast("You can't have more than two of them!");
								return;
							}

							if (App.State.Statistic.EvenItems >= cost)
							{
								App.State.Statistic.EvenItems -= cost;
								// The template instance itself becomes the owned equip;
								// CheckUniqueEquipCount two lines later then replaces the template
								// with a new object.
								App.State.Ext.PetEquips.Add(EventEquip);
								App.State.GameSettings.SetPetEquipId(EventEquip);
								FinishedEquip = EventEquip;
								CheckUniqueEquipCount();
								ShowToast("You received " + EventEquip.Name + "!");
								// Init can shorten AvailableTrades, so the selection is moved back
								// to the first entry.
								TradeIndex = 0;
								Init(App.State);
							}
							else
							{
								ShowToast("You don't have enough " + CurrencyName + "!");
							}


						}, delegate () { });
					}
					break;

				case EventTrade.UpgradeEquip:
					GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(450), Height(200)), new GUIContent(
						"Upgrade your event equip for event currency.\n" +
						"Make sure to do this before the 7 day timer after the event is up or you need to use pet stones instead of currency!"));
					marginTop += 75;

					// One row per equip that is not fully maxed, each with up to three upgrade
					// buttons that hide once their own stat is at its cap.
					foreach (var equip in UnmaxedEventEquips)
					{
						GUI.Label(new Rect(Width(marginLeft), Height(marginTop - 10), Width(50), Height(50)), new GUIContent(equip.Image, equip.StatsDesc() + "\n" + equip.Description));
						GUI.Label(new Rect(Width(marginLeft + 50), Height(marginTop), Width(450), Height(200)), new GUIContent(equip.Name + " +" + equip.UpgradeLevel.GuiText + " "
							+ equip.Quality.ToString() + " (" + equip.ElementEnhance.GuiText + ")"));
						marginTop += 50;

						if (equip.UpgradeLevel < 20)
						{
							// Each level below 20 costs 300 currency.
							cost = 300;
							if (equip.UpgradeLevel > 19)
							{
								cost = 700;
							}

							if (equip.UpgradeLevel < 20)
							{
								if (GUI.Button(new Rect(Width(marginLeft), Height(marginTop), Width(140), Height(30)), new GUIContent("Upgrade Level", "This costs " + cost + " * " + CurrencyName + " for each upgrade.")))
								{
									if (App.State.Statistic.EvenItems < cost)
									{
										ShowToast("You don't have enough " + CurrencyName + "!");
									}
									else
									{
										ShowDialog("Upgrade Level", "Do you want to spend " + cost + " " + CurrencyName + " to increase the level of " + equip.Name + "?", () =>
										{
											// The price is recomputed and the balance checked
											// again at confirmation, since currency can be spent
											// between the click and the confirm.
											cost = 300;
											if (equip.UpgradeLevel > 19)
											{
												cost = 700;
											}

											if (App.State.Statistic.EvenItems >= cost)
											{
												equip.UpgradeLevel += 1;
												App.State.Statistic.EvenItems -= cost;
												// Init recomputes the equip's stats after the level
												// change; CheckUniqueEquipCount then drops it from
												// UnmaxedEventEquips once every stat is at its cap.
												equip.Init();
												FinishedEquip = equip;
												CheckUniqueEquipCount();
											}
										}, delegate () { });
									}
								}
							}
						}

						if (equip.Quality != Qualities.SSS)
						{
							if (GUI.Button(new Rect(Width(marginLeft + 150), Height(marginTop), Width(140), Height(30)), new GUIContent("Upgrade Quality", "This costs 1000 * " + CurrencyName + " for each upgrade.")))
							{
								if (App.State.Statistic.EvenItems < 1000)
								{
									ShowToast("You don't have enough " + CurrencyName + "!");
								}
								else
								{
									ShowDialog("Upgrade Quality", "Do you want to spend 1000 " + CurrencyName + " to increase the quality of " + equip.Name + "?", () =>
									{
										if (App.State.Statistic.EvenItems >= 1000)
										{
											// Moves the quality one enum step up; the button is
											// hidden at SSS, so the increment does not go past it.
											equip.Quality++;
											App.State.Statistic.EvenItems -= 1000;
											equip.Init();
											FinishedEquip = equip;
											CheckUniqueEquipCount();
										}
									}, delegate () { });
								}
							}
						}

						// Enchant steps cost 250 each and stop at 20, the same cap used for the
						// unmaxed check.
						if (equip.ElementEnhance < 20 && GUI.Button(new Rect(Width(marginLeft + 300), Height(marginTop), Width(140), Height(30)), new GUIContent("Upgrade Enchants", "This costs 250 * " + CurrencyName + " for each upgrade.\nEnchants will increase only the elemental stats.")))
						{
							if (App.State.Statistic.EvenItems < 250)
							{
								ShowToast("You don't have enough " + CurrencyName + "!");
							}
							else
							{
								ShowDialog("Upgrade Enchants", "Do you want to spend 250 " + CurrencyName + " to increase the enchants of " + equip.Name + "?", () =>
								{
									if (App.State.Statistic.EvenItems >= 250)
									{
										equip.ElementEnhance++;
										App.State.Statistic.EvenItems -= 250;
										equip.Init();
										FinishedEquip = equip;
										CheckUniqueEquipCount();
									}
								}, delegate () { });
							}
						}

						// Each equip row takes 100 units: 50 for the name line and 50 for the
						// buttons.
						marginTop += 50;
					}

					break;

				case EventTrade.EventStatue:
					cost = 2000;
					// Same pricing as the equip: 5000 only when one statue is owned and no pack
					// was bought, 2000 otherwise, and 99999 shown as a blocker at two.
					if (EventStatues == 1 && boughtCount == 0) cost = 5000;

					if (EventStatues > 1) cost = 99999;

					GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(150), Height(50)), "Trade " + cost.CommaFormatted);
					GUI.Label(new Rect(Width(marginLeft + 90), Height(marginTop - 10), Width(100), Height(50)), CurrencyImage);
					GUI.Label(new Rect(Width(marginLeft + 145), Height(marginTop), Width(450), Height(50)), "for " + EventStatue.Name + "?");
					GUI.Label(new Rect(Width(marginLeft + 220), Height(marginTop - 70), Width(70), Height(70)), new GUIContent(EventStatue.Image, EventStatue.Description));

					GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 30), Width(450), Height(250)), new GUIContent(EventStatue.Description + "\n" +
						"You can upgrade them with " + CurrencyName + "s up to level 20.\n" +
						"After the event timer is up, you have still 7 days time to get them with event currency, otherwise with pet stones instead " +
						"(70,000 per level)."));
					if (GUI.Button(new Rect(Width(marginLeft + 350), Height(marginTop), Width(80), Height(30)), "Trade"))
					{
						ShowDialog("Buy " + EventStatue.Name + "?", "Do you want to spend " + cost.GuiText + " " + CurrencyName + " to buy a " + EventStatue.Name + "?", () =>
						{
							CheckUniqueEquipCount();
							cost = 2000;
							if (EventStatues == 1 && boughtCount == 0)
								cost = 5000;

							if (EventStatues > 1)
							{
								ShowToast("You can't have more than two of them!");
								return;
							}

							if (App.State.Statistic.EvenItems >= cost)
							{
								App.State.Statistic.EvenItems -= cost;
								// The template is added to the museum and Museum.Init refreshes
								// it; the later CheckUniqueEquipCount rebuilds the template so the
								// stored statue is never reused.
								App.State.Village.Museum.Statues.Add(EventStatue);
								App.State.Village.Museum.Init();
								GuiBase.StatueToDisplay = EventStatue;
								CheckUniqueEquipCount();
								ShowToast("You received " + EventStatue.Name + "!");
								TradeIndex = 0;
								Init(App.State);
							}
							else
							{
								ShowToast("You don't have enough " + CurrencyName + "!");
							}


						}, delegate () { });
					}
					break;

				case EventTrade.AvatarPoints:
					cost = 1000;
					AddTrade(marginLeft, marginTop, "You have " + state.AvatarPoints.GuiText + " Avatar Points.\n" +
						"You can unlock new avatar parts with the points.", " for 100 Avatar Points?", cost, currentSelection, (bool success) =>
						{
							if (success)
							{
								// Also sets BoughtEventAvatarPoints before Init rebuilds the list.
								state.AvatarPoints += 100;
								state.Statistic.BoughtEventAvatarPoints = true;
								GuiBase.ShowToast("You traded " + cost.GuiText + " " + CurrencyName + " for 100 Avatar Points!");
								Init(state);
							}
						});
					break;

				default: break;
			}
		}

		/// <summary>
		/// Draws the paid pack offer and returns how much vertical space the caller must add. It
		/// returns 0, drawing nothing, when the pack was bought twice, the current event is not
		/// Summer, or two event statues are already owned.
		/// </summary>
		public int AddEventPurchase(int marginLeft)
		{
			int height = 0;
			Purchase purchase = Purchase.SummerPack;

			if (App.State.Statistic.SummerStatue2024Purchases >= 2 || UpdateStats.CurrentEvent != Events.Summer || EventStatues > 1)
			{
				return height;
			}

			// Offer height 180 minus 20 overlap, which Show adds to marginTop on top of the direct
			// changes below.
			height = 180 - 20;

			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(430), Height(180)),
				"You can buy this only twice. After this event is over, you need to wait one year until " +
				"you can get it again.\n" +
				"You will get a level 20 Sun Statue, 100k of the five T1 dungeon materials and 10 Ultimate Shadow Summons.\n" +
				"You can only get a total of 2 Sun Statues and it is up to you if you buy this or get them from event currency.");
			PurchasesBase.AddPurchaseButton(marginLeft + 450, marginTop, purchase, 1);

			// Built once and kept in the field, so the statue is not recreated on every GUI pass.
			if (ItemsToBuy.Count == 0)
			{
				Statue sunStatue = new Statue { Type = StatueType.Summer2024 };
				sunStatue.Level = 20;
				sunStatue.Init();
				ItemsToBuy.Add(sunStatue);
			}

			int marginLeftIcons = 845;
			foreach (Statue item in ItemsToBuy)
			{
				GUI.Label(new Rect(Width(marginLeftIcons), Height(marginTop + 40), Width(70), Height(70)),
					new GUIContent(item.Image, item.Description));
				marginLeftIcons += 50;
			}

			marginLeft += 465;

			GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 60), Width(500), Height(50)), "Level 20");
			// This is the static marginTop, so the bonus rows below are placed relative to the
			// shared cursor.
			marginTop += 90;

			marginLeft -= 25;

			AddPurchaseBonus(marginLeft, marginTop, 10, PurchasesBase.imgShadowSummon, "With each Ultimate Shadow Summon you can instantly max out " +
				"your Shadow Clones. This can be especially useful in some challenges like RTI.");
			marginTop += 40;

			AddPurchaseBonus(marginLeft + 40, marginTop, 100000, PurchasesBase.ImgT1Mats, "T1 dungeon materials: Iron Ore, Ice Blocks, Feathers, Hot Stones and Wood.");

			return height;
		}

		/// <summary>
		/// Draws one bonus line of the pack: the count as short text and an icon whose tooltip is
		/// the description.
		/// </summary>
		private void AddPurchaseBonus(int marginLeft, int marginTop, CDouble count, Texture2D image, string description)
		{
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 15), Width(500), Height(50)), "+ " + count.ToShortTextAfky() + " * ");

			int left = marginLeft + 50;
			// Long counts push the icon further right; for 100000 it sits at marginLeft + 60
			// instead of + 50.
			if (count > 9999)
				left += 10;
			GUI.Label(new Rect(Width(left), Height(marginTop), Width(50), Height(50)),
				new GUIContent(image, description));
		}

		/// <summary>
		/// Draws one item trade with a quantity selector. The total is the unit cost times
		/// ItemBuyCount, rounded up, and the result callback receives the item with Count set to
		/// the quantity.
		/// </summary>
		private void AddItemTrade(int marginLeft, int MarginTop, CDouble cost, Items type, Action<bool, Item> result)
		{
			Item itemToBuy = new Item(type);
			itemToBuy.Init();

			if (itemToBuy.Type == Items.Chocolate)
			{
				itemToBuy.Name = "Chocolate";
				itemToBuy.Description = "The best food for your pets, doesn't require a refrigerator to stay through rebirths.";
			}

			int minCount = 1;
			// Used only for the owned-count display; a new empty item stands in when the player
			// owns none.
			Item currentItem = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == type);
			if (currentItem == null)
				currentItem = new Item(type);

			CDouble curCost = cost;

			// The total is computed from the quantity before it is clamped to max, so a quantity
			// the player can no longer afford shows the shortfall message for one pass and is
			// clamped for the next.
			if (ItemBuyCount < minCount)
				ItemBuyCount = minCount;
			itemToBuy.Count = ItemBuyCount;
			cost = (curCost * ItemBuyCount).Ceiled;

			int max = 0;
			// Guards the division: a zero total leaves max at 0. Example: balance 25, unit price
			// 10 gives max 2.
			if (cost > 0)
				max = (App.State.Statistic.EvenItems / curCost).ToIntFloor();


			// When the balance is below the unit price, max is 0 and the quantity drops to 0; the
			// next pass raises it back to 1, the total then exceeds the balance, and the message
			// is shown.
			if (ItemBuyCount > max)
				ItemBuyCount = max;

			GUI.Label(new Rect(Width(marginLeft + 60), Height(MarginTop), Width(430), Height(120)),
				itemToBuy.Name);
			// Uses the static marginTop, which holds the same value Show passed in as MarginTop.
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop - 10), Width(100), Height(50)),
				itemToBuy.Image);
			MarginTop += 40;
			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(430), Height(120)),
				itemToBuy.Description);
			MarginTop += 90;

			if (cost > App.State.Statistic.EvenItems)
			{
				GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(430), Height(120)),
					"You need to have at least " + curCost.GuiText + " * " + CurrencyName + " to be able to trade it for " + itemToBuy.Name + ".");

				return;
			}

			// The slider runs from 1 to max and is cast to int, so quantities are always whole
			// numbers.
			ItemBuyCount = (int)GUI.HorizontalSlider(new Rect(Width(marginLeft + 110), Height(MarginTop), Width(200), Height(30)), ItemBuyCount.ToInt(), minCount, max);
			if (ItemBuyCount < 0)
				ItemBuyCount = 0;

			// On Android the number is edited through a numeric input dialog; elsewhere the text
			// field is parsed on every pass, with unparsable text becoming 0 and then being
			// clamped to 1..max.
			if (App.CurrentPlatform == Platform.Android)
			{
				var input = Gui.ChosenSkin.textField;
				if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString(), input))
				{
					ShowNumberInput("Number of items to buy", ItemBuyCount, max, (number) =>
					{
						ItemBuyCount = number.ToInt();
					},
						decimalsAllowed: false);
				}
			}
			else
			{
				int buyNumber = Conv.StringToInt(GUI.TextField(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString()), 0);
				if (buyNumber < 1)
					buyNumber = 1;

				if (buyNumber > max)
					buyNumber = max;

				ItemBuyCount = buyNumber;
			}
			MarginTop += 35;

			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(50)), "Trade " + cost.CommaFormatted);
			GUI.Label(new Rect(Width(marginLeft + 115), Height(MarginTop - 10), Width(100), Height(50)), CurrencyImage);
			GUI.Label(new Rect(Width(marginLeft + 175), Height(MarginTop), Width(450), Height(50)), "for " + itemToBuy.Count.GuiText + " x " + itemToBuy.Name + "?");

			CDouble currentCount = currentItem.Count;
			// Chocolate is counted from its own counter, not from the pet item inventory.
			if (itemToBuy.Type == Items.Chocolate)
			{
				currentCount = App.State.Ext.Chocolate;
			}

			GUI.Label(new Rect(Width(marginLeft + 195), Height(MarginTop + 40), Width(450), Height(50)), currentItem.Image);
			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 50), Width(450), Height(50)),
				"You currently have: " + currentCount.GuiText);

			if (GUI.Button(new Rect(Width(marginLeft + 350), Height(MarginTop + 50), Width(80), Height(30)), "Trade"))
			{
				ShowDialog("Buy " + itemToBuy.Name.SpaceBeforeUppercase() + "?", "Do you want to spend " + cost.GuiText + " " + CurrencyName
					+ " for " + itemToBuy.Count.GuiText + " x " + itemToBuy.Name + "?", () =>
					{
						// The balance is checked again at confirmation; the captured cost is the
						// total shown in the dialog.
						if (App.State.Statistic.EvenItems >= cost)
						{
							App.State.Statistic.EvenItems -= cost;
							result(true, itemToBuy);
						}
						else
						{
							ShowToast("You don't have enough " + CurrencyName + "!");
							result(false, itemToBuy);
						}
					}, delegate () { });
			}
		}

		/// <summary>
		/// Converts currency into pet stones at amountForOne stones per coin. The maximum quantity
		/// is the whole currency balance; for example 5 coins at 40 gives 200 stones.
		/// </summary>
		private void AddTradeForPetStones(int marginLeft, int MarginTop, CDouble amountForOne, GameState state)
		{
			int minCount = 1;
			int max = App.State.Statistic.EvenItems.ToInt();

			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(430), Height(120)),
				"Pet Stones");
			MarginTop += 40;
			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(430), Height(120)),
				"You can use them to buy various things on the pet page.");
			MarginTop += 60;

			// The slider value is clamped to 1..max for this pass before the typed or dialog value
			// replaces it.
			ItemBuyCount = (int)GUI.HorizontalSlider(new Rect(Width(marginLeft + 110), Height(MarginTop), Width(200), Height(30)), ItemBuyCount.ToInt(), minCount, max);
			if (ItemBuyCount < 1)
				ItemBuyCount = 1;
			if (ItemBuyCount > max)
				ItemBuyCount = max;

			if (App.CurrentPlatform == Platform.Android)
			{
				var input = Gui.ChosenSkin.textField;
				if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString(), input))
				{
					ShowNumberInput("Number of pet stones to buy", ItemBuyCount, max, (result) =>
					{
						ItemBuyCount = result.ToInt();
					},
						decimalsAllowed: false);
				}
			}
			else
			{
				int buyNumber = Conv.StringToInt(GUI.TextField(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString()), 0);
				ItemBuyCount = buyNumber;
			}
			CDouble totalPetStones = (amountForOne * ItemBuyCount).Floored;
			MarginTop += 35;

			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(50)), "Trade " + ItemBuyCount);
			GUI.Label(new Rect(Width(marginLeft + 115), Height(MarginTop - 10), Width(100), Height(50)), CurrencyImage);
			GUI.Label(new Rect(Width(marginLeft + 175), Height(MarginTop), Width(450), Height(50)), "for " + totalPetStones + " x pet stones?");

			GUI.Label(new Rect(Width(marginLeft + 225), Height(MarginTop + 60), Width(450), Height(50)), PetStones);
			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 70), Width(450), Height(50)),
				"You currently have: " + App.State.Ext.PetStones.GuiText);

			if (GUI.Button(new Rect(Width(marginLeft + 350), Height(MarginTop + 50), Width(80), Height(30)), "Trade"))
			{
				ShowDialog("Buy pet stones?", "Do you want to spend " + ItemBuyCount + " " + CurrencyName
					+ " for " + totalPetStones + " pet stones?", () =>
					{
						// Here ItemBuyCount is both the number of coins charged and the
						// multiplier; the stone total is recomputed from it at confirmation.
						if (App.State.Statistic.EvenItems >= ItemBuyCount)
						{
							App.State.Statistic.EvenItems -= ItemBuyCount;
							totalPetStones = (amountForOne * ItemBuyCount).Floored;
							// Stones are granted only for a positive total; the same amount is
							// also added to PetStonesHour.
							if (totalPetStones > 0)
							{
								state.Ext.PetStones += totalPetStones;
								state.Statistic.PetStonesHour += totalPetStones;
								ShowToast("You traded " + ItemBuyCount.GuiText + " " + CurrencyName + " for " + totalPetStones.GuiText + " Pet Stones!");
								Init(state);
							}

						}
						else
						{
							ShowToast("You don't have enough " + CurrencyName + "!");
						}
					}, delegate () { });
			}
		}

		/// <summary>
		/// Draws a single fixed-price trade. When the balance is short it shows only a shortfall
		/// message and no button; otherwise a confirmed purchase deducts the cost and calls
		/// result(true). A declined or unaffordable purchase calls result(false).
		/// </summary>
		private void AddTrade(int marginLeft, int MarginTop, string desc, string purchaseText, CDouble cost, EventTrade trade, Action<bool> result)
		{
			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(430), Height(100)),
				desc);
			MarginTop += 100;

			// The shortfall text is chosen by trade: the avatar point wording for AvatarPoints,
			// the pet token wording for any other trade.
			if (App.State.Statistic.EvenItems < cost)
			{
				string description = "You need to have at least " + cost.GuiText + " * " + CurrencyName + " to be able to trade it for a Pet Token.";
				if (trade == EventTrade.AvatarPoints)
				{
					description = "You need to have at least " + cost.GuiText + " * " + CurrencyName + " to be able to trade it for 100 Avatar Points.";
				}
				GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(430), Height(60)),
						description);
				return;
			}

			GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(50)), "Trade " + cost.CommaFormatted);
			GUI.Label(new Rect(Width(marginLeft + 115), Height(MarginTop - 10), Width(100), Height(50)), CurrencyImage);
			GUI.Label(new Rect(Width(marginLeft + 115), Height(MarginTop - 10), Width(100), Height(50)), CurrencyImage);
			GUI.Label(new Rect(Width(marginLeft + 175), Height(MarginTop), Width(450), Height(50)), purchaseText);

			if (GUI.Button(new Rect(Width(marginLeft + 350), Height(MarginTop + 50), Width(80), Height(30)), "Trade"))
			{
				AskConfirm(trade, cost, purchaseText, (doPurchase) =>
				{
					if (doPurchase)
					{
						if (App.State.Statistic.EvenItems >= cost)
						{
							App.State.Statistic.EvenItems -= cost;
							result(true);
						}
						else
						{
							ShowToast("You don't have enough " + CurrencyName + "!");
							result(false);
						}
					}
					else
					{
						result(false);
						return;
					}
				});
			}
		}

		/// <summary>
		/// The dialog title comes from the enum name, with double spaces collapsed. buyDesc is
		/// appended right after the currency name, so it starts with its own space; confirm and
		/// cancel map to result(true) and result(false).
		/// </summary>
		private void AskConfirm(EventTrade trade, CDouble petStonesCost, string buyDesc, Action<bool> result)
		{
			ShowDialog("Buy " + trade.ToString().SpaceBeforeUppercase().Replace("  ", " ") + "?", "Do you want to spend "
				+ petStonesCost.GuiText + " " + CurrencyName + buyDesc, () => { result(true); }, () => { result(false); });
		}
	}
}
