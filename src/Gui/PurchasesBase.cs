/*
 * Draws the in-game shop screen with Unity's immediate-mode GUI: a six-tab toolbar picks which
 * Show* method fills one shared scroll view, and the same screen also holds daily claims, ad-point
 * rewards and a pet-couple picker. Init must run before the first Show, because it loads the
 * textures and builds the sample Item, PetEquip and Statue objects whose images and descriptions
 * the tabs display, and it counts how many of each limited equip the player owns or is crafting.
 * Each frame Show sets the instance field marginTop to zero and every section adds its own height
 * to it, so the scroll content height used on the next frame is the total laid out on this one.
 * Real-money buttons go through AddPurchaseButton to SteamHelper, while pet-stone and ad-point
 * purchases change App.State directly. The flags ShouldShowLuckyDrawInfo, IndexToSelect and
 * ShouldShowCouple switch the screen into sub-views on later frames until a Back or OK button
 * clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using Assets.Scripts.PetVillage;
using UnityEngine;
using Check = Assets.Scripts.Helper.Check;

namespace Assets.Scripts.Gui
{
	/// <summary>
	/// Base class for the shop screen. Its protected Show is the per-frame entry point and Init is
	/// the setup that has to come before it; every tab method reads and writes App.State directly
	/// and lays itself out through the shared marginTop field.
	/// </summary>
	public class PurchasesBase : GuiBase
	{
		/// <summary>
		/// Static sample items that Init creates and the Special tab uses only for their Image and
		/// Description in tooltips. They stay null until Init has run at least once, so any code
		/// that reads them must run after Init.
		/// </summary>
		public static Item Wood = null;
		public static Item Ore = null;
		public static Item Feather = null;
		public static Item SacretS = null;
		public static Item HealthPot = null;
		public static Item StratBook = null;
		/// <summary>
		/// Display copies of the two event statues, created at Level 20 in Init so the tooltip
		/// matches the "Level 20" label drawn next to them in the Easter and Summer packs.
		/// </summary>
		public static Statue EasterStatue2024 = null;
		public static Statue SummerStatue2024 = null;
		public static Item JungleStone  = null;
		public static Item HurricaneBar  = null;
		public static Item ForestBar  = null;
		public static Item SpecialWood  = null;
		public static Item BoundFeathers  = null;
		public static Item SkyStone  = null;
		public static Item Ale  = null;
		protected static Texture2D kreds;
		protected Texture2D imgChakraPill;
		protected Texture2D imgGodlyLiquid;
		protected Texture2D imgChakraPillV2;
		protected Texture2D imgGodlyLiquidV2;
		protected Texture2D imgPetToken;
		public static Texture2D imgShadowSummon;
		protected Texture2D godPower;
		protected Texture2D luckyDraw;
		public static Texture2D imgPetStone;
		public static Texture2D imgChoco;
		public static Texture2D ImgT1Mats;

		/// <summary>
		/// While true, AddPurchaseButton returns before drawing anything, so every real-money
		/// button disappears; on Android the ad section also reports that no ads are available.
		/// </summary>
		protected static bool HasModifyApp = false;

		/// <summary>
		/// The numeric values follow the order of ToolbarStrings, because Show casts the integer
		/// index returned by GUI.Toolbar straight into this enum.
		/// </summary>
		public enum PurchaseType
		{
			Normal = 0,
			Permanent = 1,
			Special = 2,
			Items = 3,
			Ads = 4,
			Daily = 5
		}

		/// <summary>
		/// Static, so the chosen tab is kept between screen instances and between openings of the
		/// shop; the Daily tab's "Buy more" buttons set it to Special to jump there.
		/// </summary>
		public static PurchaseType CurrentTab = (PurchaseType)0;
		/// <summary>
		/// Must keep the same order and count as PurchaseType; adding a tab means adding both a
		/// string here and an enum value, or the cast in Show would name the wrong tab.
		/// </summary>
		public static string[] ToolbarStrings = {"Normal", "Permanent", "Special", "Items", "Ads", "Daily"};
		/// <summary>
		/// Sample equips built in Init purely for their Image, Name and descriptions on the Special
		/// tab. They are never added to the player's equipment; real equips are created fresh when
		/// a pet-stone purchase is confirmed.
		/// </summary>
		private PetEquip LegendaryHammer;
		private PetEquip MasterGloves;
		private PetEquip Specs;
		private PetEquip Cvest;
		private PetEquip GodlyHammer;
		private PetEquip LearningCoat;
		private PetEquip MagicEgg;
		private PetEquip CandyCane;
		private PetEquip MerryMantle;
		private PetEquip GrowingLovePendant;
		private Item IronBar;
		private Item NeverIce;
		private Item FireStone;
		public static Vector2 PetsScrollPosition = Vector2.zero;

		protected bool AdsInited = false;
		public static bool IsAdvertismentShown = false;
		/// <summary>
		/// Scroll offset of the main content area, kept across frames so the view does not jump
		/// back to the top on each repaint.
		/// </summary>
		protected Vector2 scrollPosition = Vector2.zero;
		/// <summary>
		/// Running vertical offset used while laying out the current tab. It starts at 20 so the
		/// very first frame has a small but valid content height before any tab has measured
		/// itself.
		/// </summary>
		protected int marginTop = 20;
		/// <summary>
		/// When set by the Lucky Draws "Info" button, Show draws the drop-chance table instead of
		/// the toolbar and tabs until the table's Back button clears it.
		/// </summary>
		private bool ShouldShowLuckyDrawInfo = false;
		/// <summary>
		/// Cached counts of each limited equip, computed once in Init through CheckCount. They
		/// decide whether the Special tab still offers that equip and do not change until Init runs
		/// again.
		/// </summary>
		private int CandyCaneCount = 0;
		private int SpecsCount;
		private int MasterGlovesCount;
		private int LearningCoatCount;
		private int MagicEggCount;
		private int CreatorsVestCount;
		
		/// <summary>
		/// -1 means the Daily tab shows its normal list; 1 or 2 means the partner picker is open
		/// and the next pet clicked in the grid fills Partner1 or Partner2.
		/// </summary>
		private int IndexToSelect = -1;
		/// <summary>
		/// Candidate pets for the couple picker, rebuilt by CheckAvailablePets only when the picker
		/// is opened or a partner slot button is clicked.
		/// </summary>
		private List<Pet> AvailablePets = new List<Pet>();
		/// <summary>
		/// Set while ShowDailyUi scans all pets; the picker reads it later for Cupid's image.
		/// </summary>
		private Pet Cupid = null;
		private Pet Partner1 = null;
		private Pet Partner2 = null;
		/// <summary>
		/// Height of the pet grid as measured at the end of the previous SelectPet call; it sizes
		/// the scroll content on the next frame.
		/// </summary>
		private int PetScrollHeight = 0;
		private Texture2D Heart;
		/// <summary>
		/// Set by ShowNewCouple; while true the Daily tab keeps showing the couple announcement
		/// until its OK button is pressed.
		/// </summary>
		private bool ShouldShowCouple = false;

		/// <summary>
		/// Prepares the screen before Show is called: loads every texture the tabs draw, creates
		/// and initialises the display items, equips and statues, and recounts the limited equips.
		/// Calling Show first would hit null sample objects on the Special tab.
		/// </summary>
		public void Init()
		{
			imgChakraPill = (Texture2D) Resources.Load("Gui/chakra_pill", typeof(Texture2D));
			imgGodlyLiquid = (Texture2D) Resources.Load("Gui/godly_liquid", typeof(Texture2D));
			imgChakraPillV2 = (Texture2D) Resources.Load("Gui/chakra_pill_v2", typeof(Texture2D));
			imgGodlyLiquidV2 = (Texture2D) Resources.Load("Gui/godly_liquid_v2", typeof(Texture2D));
			imgShadowSummon = (Texture2D) Resources.Load("Gui/shadow_clones", typeof(Texture2D));
			imgPetToken = (Texture2D) Resources.Load("Gui/pet_token", typeof(Texture2D));
			godPower = (Texture2D) Resources.Load("Gui/godpower", typeof(Texture2D));
			luckyDraw = (Texture2D) Resources.Load("Gui/lucky", typeof(Texture2D));
			// DailyPack is the texture drawn next to the "Open Pack" buttons on the Special and
			// Daily tabs.
			DailyPack = (Texture2D) Resources.Load("Gui/daily", typeof(Texture2D));
			imgChoco = (Texture2D) Resources.Load("Gui/pets/food_choco", typeof(Texture2D));
			imgPetStone = (Texture2D) Resources.Load("Gui/pets/pet_stones", typeof(Texture2D));
			ImgT1Mats = (Texture2D) Resources.Load("Gui/items/t1mats", typeof(Texture2D));
			// Only this equip gets its Quality and UpgradeLevel set before Init, because the
			// Valentine pack tooltip uses its StatsDesc; the other equips show BaseDescription
			// followed by hand-written bonus text.
			GrowingLovePendant = new PetEquip
			{
				Type = Equips.GrowingLovePendant,
				Quality = Qualities.SSS,
				UpgradeLevel = 20
			};
			// Init runs after the object initialiser so it sees the Type, Quality and UpgradeLevel
			// that were just assigned.
			GrowingLovePendant.Init();
			MerryMantle = new PetEquip {Type = Equips.MerryMantle};
			MerryMantle.Init();
			GodlyHammer = new PetEquip {Type = Equips.GodlyHammer};
			GodlyHammer.Init();
			MagicEgg = new PetEquip {Type = Equips.MagicEgg};
			MagicEgg.Init();
			LearningCoat = new PetEquip {Type = Equips.LearningCoat};
			LearningCoat.Init();
			LegendaryHammer = new PetEquip {Type = Equips.LegendaryHammer};
			LegendaryHammer.Init();
			CandyCane = new PetEquip {Type = Equips.CandyCane};
			CandyCane.Init();
			MasterGloves = new PetEquip {Type = Equips.MasterGloves};
			MasterGloves.Init();
			Specs = new PetEquip {Type = Equips.Spectrometers};
			Specs.Init();
			Cvest = new PetEquip {Type = Equips.CreatorsVest};
			Cvest.Init();
			Wood = new Item {Type = Items.Wood};
			Wood.Init();
			Ore = new Item {Type = Items.IronOre};
			Ore.Init();
			Feather = new Item {Type = Items.PhoenixFeather};
			Feather.Init();
			IronBar = new Item {Type = Items.IronBar};
			IronBar.Init();
			NeverIce = new Item {Type = Items.NevermeltingIce};
			NeverIce.Init();
			SpecialWood = new Item {Type = Items.SpecialWood};
			SpecialWood.Init();
			BoundFeathers = new Item {Type = Items.BoundFeathers};
			BoundFeathers.Init();
			FireStone = new Item { Type = Items.FireStone };
			FireStone.Init();
			Ale = new Item {Type = Items.Ale};
			Ale.Init();
			SacretS = new Item {Type = Items.SacredStone};
			SacretS.Init();
			HealthPot = new Item {Type = Items.HealthPotion};
			HealthPot.Init();
			StratBook = new Item {Type = Items.StrategyBook};
			StratBook.Init();
			HurricaneBar = new Item { Type = Items.HurricaneBar };
			HurricaneBar.Init();
			ForestBar = new Item { Type = Items.ForestBar };
			ForestBar.Init();
			SkyStone = new Item { Type = Items.SkyStone };
			SkyStone.Init();
			JungleStone = new Item { Type = Items.JungleStone };
			JungleStone.Init();
			// Level is set in the initialiser before Init, matching the level 20 statue the Easter
			// pack describes.
			EasterStatue2024 = new Statue { Type = StatueType.Easter2024, Level = 20};
			EasterStatue2024.Init();
			SummerStatue2024 = new Statue { Type = StatueType.Summer2024, Level = 20 };
			SummerStatue2024.Init();
			// Cleared on every Init so an ad flag left over from an earlier visit does not keep
			// the Watch Ad button hidden.
			IsAdvertismentShown = false;
			// Runs before the counts below; the Special tab's event-pack conditions read
			// EventUi.Instance.EventEquips.
			EventUi.Instance.CheckUniqueEquipCount();
			// These counts include equips still being crafted or waiting in the crafting queue.
			// They are read only here, so after buying one for pet stones the offer stays until
			// Init runs again.
			CandyCaneCount = CheckCount(Equips.CandyCane);
			SpecsCount = CheckCount(Equips.Spectrometers);
			MasterGlovesCount = CheckCount(Equips.MasterGloves);
			LearningCoatCount = CheckCount(Equips.LearningCoat);
			MagicEggCount = CheckCount(Equips.MagicEgg);
			CreatorsVestCount = CheckCount(Equips.CreatorsVest);
			// Reset so reopening the screen starts on the normal Daily view rather than inside the
			// partner picker.
			IndexToSelect = -1;
		}

		/// <summary>
		/// Counts every instance of one equip type across owned pet equips, crafts in progress and
		/// queued crafts. Example: one owned Magic Egg plus one in the queue gives 2, which hides
		/// the Magic Egg offer on the Special tab.
		/// </summary>
		private int CheckCount(Equips type)
		{
			var count = 0;
			foreach (var eq in App.State.Ext.PetEquips)
			{
				if (eq.Type == type)
				{
					count++;
				}
			}

			// Crafts still being made count toward the limit of two, so an item that has not
			// finished crafting already uses up one of the two slots the Special tab allows.
			foreach (var crafting in App.State.Ext.CraftingsInWork)
			{
				if (crafting.Equip.Type == type)
				{
					count++;
				}
			}
			foreach (var crafting in App.State.Ext.CraftingsInQueue)
			{
				if (crafting.Equip.Type == type)
				{
					count++;
				}
			}
			// Returns 0 when the type appears in none of the three lists.
			return count;
		}

		/// <summary>
		/// Draws a centred bold title across the top of the current group and then puts the label
		/// style back to normal. The marginTop parameter hides the field of the same name and is a
		/// y offset inside the group, not the page position.
		/// </summary>
		protected void AddHeader(string text, int marginTop, GUIStyle labelStyle)
		{
			// labelStyle is the skin's shared Label style passed down from Show, so these changes
			// also apply to the GUI.Label call below, which uses the default skin style.
			labelStyle.fontStyle = FontStyle.Bold;
			labelStyle.alignment = TextAnchor.UpperCenter;
			labelStyle.fontSize = FontSize(18);
			GUI.Label(new Rect(0, Height(marginTop), Width(600), Height(30)), text);
			// Restores exactly the values Show set (size 15, upper-left, normal); without this
			// every label after a header would stay bold, centred and large.
			labelStyle.fontSize = FontSize(15);
			labelStyle.alignment = TextAnchor.UpperLeft;
			labelStyle.fontStyle = FontStyle.Normal;
		}

		/// <summary>
		/// Draws one real-money buy button at scaled coordinates. When clicked it runs the optional
		/// callback, closes the hero buy dialog, refuses in the calc challenge, and otherwise
		/// starts the platform purchase through SteamHelper. The count argument only changes the
		/// button caption; what is actually granted depends on purchaseId.
		/// </summary>
		public static void AddPurchaseButton(int left, int top, Purchase purchaseId, int count, Action click = null)
		{
			// With HasModifyApp set nothing is drawn at all, so the space for the button stays
			// empty.
			if(HasModifyApp)
				return;
			
			const int width = 180;
			var countText = count.ToString();
			// Only these exact values get a short form; any other number, for example 250000, is
			// printed as it is.
			if (count == 100000)
				countText = "100k";
			if (count == 300000)
				countText = "300k";
			if (count == 1000000)
				countText = "1 M";

			// For example count 7 with GodPower5 gives "Buy 7 for " followed by the price text;
			// the second argument asks for the Kongregate form of the price when running there.
			var text = "Buy " + countText + " for " + Purchases.GetPriceText(purchaseId, App.CurrentPlatform == Platform.Kongregate);

			if (GUI.Button(new Rect(Width(left), Height(top), Width(width), Height(32)), new GUIContent(text)))
			{
				// The callback runs as soon as the button is clicked, before the challenge check
				// below, so it runs even when the purchase is then refused.
				click?.Invoke();
				HeroImage.ShowDialogBuy = false;
				// During a calc challenge the click only shows a message and no purchase is
				// started.
				if (App.State.Statistic.IsCalcChallenge)
				{
					ShowBigMessage("Calcnerdm A.I. though you might try to cheat and blocked you!");
					return;
				}
				
				if (App.State.SteamIdLong == 76561198045600929)
				{
					ShowBigMessage("Sorry an error happened. Please try again later.");
					return;
				}
				
				// The start time is recorded right before PurchaseItem so it reflects when this
				// purchase began.
				SteamHelper.TimerSinceStarted = UpdateStats.CurrentTimeMillis();
				SteamHelper.PurchaseItem(purchaseId);
			}
		}

		/// <summary>
		/// Per-frame drawing of the whole shop: header text, either the lucky-draw info page or the
		/// toolbar with tooltips, then the selected tab inside a scroll view. Each tab method adds
		/// its section heights to marginTop, which becomes the content height on the next frame.
		/// </summary>
		protected void Show()
		{
			// This is the skin's shared style object; the tab methods and AddHeader change its
			// size, weight and alignment and are expected to put them back.
			var labelStyle = GUI.skin.GetStyle("Label");
			GUI.skin.GetStyle("Button").fontSize = FontSize(16);
			labelStyle.alignment = TextAnchor.UpperLeft;
			labelStyle.fontSize = FontSize(15);


			// The first box frames the description and toolbar, the second the scrolling content
			// below it.
			GUI.Box(new Rect(Width(290), Height(10), Width(660), Height(95)), "");
			GUI.Box(new Rect(Width(290), Height(110), Width(660), Height(480)), "");
			GUI.Label(new Rect(Width(310), Height(12), Width(630), Height(70)),
				"Purchases, (free) items, and ads. Get your daily free draw on the Items tab.\nTry to restart your game if you don't receive a purchase.");

			// The info page replaces the toolbar and tabs. The return comes before the scroll view
			// is begun, so no EndScrollView is needed on this path.
			if (ShouldShowLuckyDrawInfo)
			{
				ShowLuckyDrawInfo();
				return;
			}

			// GUI.Toolbar returns the clicked index or the current one; casting back into the enum
			// relies on ToolbarStrings and PurchaseType sharing the same order.
			CurrentTab = (PurchaseType) GUI.Toolbar(new Rect(Width(300), Height(65), Width(620), Height(30)),
				(int) CurrentTab,
				ToolbarStrings);
			// Each tooltip is an empty-text label placed over one toolbar button, at 105-unit
			// steps from x 300, so hovering a tab shows its explanation without drawing anything
			// visible.
			if (!App.State.GameSettings.HideTabTooltips)
			{


				GUI.Label(new Rect(Width(300), Height(60), Width(100), Height(30)),
					new GUIContent("",
						"Normal purchases\nHere you can get god power, pet stones for faster progress, or pet tokens to unlock pets sooner."));
				GUI.Label(new Rect(Width(405), Height(60), Width(100), Height(30)),
					new GUIContent("",
						"Permanent purchases\nHere you can get everything which is permanent and will last for the full game after purchase."));
				GUI.Label(new Rect(Width(510), Height(60), Width(100), Height(30)),
					new GUIContent("",
						"Special purchases\nHere you can get daily packs and special offers which are limited, but cheaper than other purchases."));
				GUI.Label(new Rect(Width(615), Height(60), Width(100), Height(30)),
					new GUIContent("",
						"Items\nHere you can get everything which is useable to speed up progress, or lucky draws and also your daily free draw."));
				GUI.Label(new Rect(Width(720), Height(60), Width(100), Height(30)),
					new GUIContent("",
						"Ads\nHere you can watch ads and spend ad points. Ads are limited depending on your region and only available on Kongregate or Android."));
				GUI.Label(new Rect(Width(825), Height(60), Width(100), Height(30)),
					new GUIContent("",
						"Daily\nHere you can get all your daily claims if you have any."));
				
			}

			// The content rectangle's height is marginTop as left by the previous frame's layout,
			// so a tab whose height changes shows the new scroll range one frame later.
			scrollPosition = TouchScrollView(new Rect(Width(285), Height(125), Width(655), Height(450)),
				scrollPosition, new Rect(0, Height(20), Width(620), Height(marginTop)));

			// Reset before the tab lays itself out, so each tab measures its own height from zero.
			marginTop = 0;

			switch (CurrentTab)
			{
				case PurchaseType.Normal:
					ShowNormalPurchases(labelStyle);
					break;
				case PurchaseType.Permanent:
					ShowPermanentPurchases(labelStyle);
					break;
				case PurchaseType.Special:
					ShowSpecialPurchases(labelStyle);
					break;
				case PurchaseType.Items:
					ShowUseablePurchases(labelStyle);
					break;
				case PurchaseType.Ads:
					ShowAdUi(labelStyle);
					break;
				case PurchaseType.Daily:
					ShowDailyUi(labelStyle);
					break;
			}

			// Closes the scroll view begun above. Tab methods that return early, such as
			// ShowDailyUi when a sub-view is open, return from their own call only, so this line
			// still runs.
			GUI.EndScrollView();
		}

		/// <summary>
		/// Normal tab: god power, pet stones, pet tokens, avatar points and chocolate, each in its
		/// own group with a header and buy buttons. A section's height is added to marginTop after
		/// its group, so the next group starts below it.
		/// </summary>
		protected void ShowNormalPurchases(GUIStyle labelStyle)
		{
			// The double-amount notice only appears before the first god power purchase and pushes
			// the sections below down by 55.
			if (!App.State.PremiumBoni.HasPurchasedGodPowerOnce)
			{
				marginTop += 15;
				labelStyle.fontStyle = FontStyle.Bold;
				labelStyle.fontSize = FontSize(18);
				GUI.Label(new Rect(Width(25), Height(marginTop), Width(630), Height(70)),
					"For your first 'God Power' purchase you will receive twice the amount!");
				labelStyle.fontSize = FontSize(15);
				labelStyle.fontStyle = FontStyle.Normal;
				marginTop += 40;
			}

			// Shown during a GP reset challenge; adds 75 to the page height for the explanation.
			if (App.State.Statistic.HasStartedGPResetChallenge)
			{
				marginTop += 15;
				GUI.Label(new Rect(Width(25), Height(marginTop), Width(600), Height(100)),
					"While the gp bonus from purchases is reset in reset challenges, if you purchase something, the difference you get within the challenge will be added after it is finished.");
				marginTop += 60;
			}

			var buttonsCount = 0;
			// Coordinates inside BeginGroup are relative to the group, so the fixed y values below
			// are the same whatever marginTop is.
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("God Power", 20, labelStyle);
				var addHeigt = 0;
				// In the DGPC challenge a warning is inserted; addHeigt moves the description and
				// balance rows down by 60, and marginTop grows by the same amount so the next
				// section does not overlap.
				if (App.State.Statistic.Challenge == ChallengeType.DGPC)
				{
					addHeigt = 60;
					GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(120)),
						new GUIContent("If you buy God Power in this challenge, the highscore you get in this challenge won't be submitted to any public highscore."));
					marginTop += 60;
				}
				// Percentage bonus applied to every god power button count below; 0 selects the
				// plain description instead of the bonus tooltip.
				var gpBonus = App.State.PremiumBoni.GodPowerPurchaseBonusPercent();
				if (gpBonus > 0)
				{
					
					// The id and name shown in the tooltip default to the Android account, then
					// Steam or Kongregate/Kartridge values replace them on those platforms.
					var userName = App.State.AndroidName;
					var userId = App.State.AndroidId;
					if (App.CurrentPlatform == Platform.Steam)
					{
						userName = App.State.SteamName;
						userId = App.State.SteamId;
					}

					if (App.CurrentPlatform == Platform.Kongregate || App.CurrentPlatform == Platform.Kartridge)
					{
						userName = App.State.KongUserName;
						userId = App.State.KongUserId;
					}
					
					// The tooltip carries the bonus details plus the player's id and name, so they
					// only show on hover rather than in the visible text.
					GUI.Label(new Rect(Width(20), Height(addHeigt + 60), Width(400), Height(120)),
						new GUIContent("The more you play and the more you purchase, the more God Power you will receive from purchases.\nCurrent bonus: " + gpBonus.ToString() +
						               "%\nYou will receive what is shown on the buttons, even if the purchase dialog afterwards shows less.",
						               App.State.PremiumBoni.GPPercentInfo + "\nId: "+userId +" +\nName: " + userName + "\nIf the % from purchases + gp combined is >= 150%, you can get a title in discord. Just show a screenshot of that to a moderator or the dev (don't show your id in the main channel)"));
				}
				else
				{
					GUI.Label(new Rect(Width(20), Height(addHeigt + 60), Width(400), Height(100)),
						"Gain the power of gods!\nWith god power you can buy various permanent bonuses in the god power page.");
				}
				var gps = App.State.PremiumBoni.GodPower;
				GUI.Label(new Rect(Width(20), Height(addHeigt + 180), Width(200), Height(30)), "You have: " + gps.ToGuiText());

				GUI.Label(new Rect(Width(200), Height(addHeigt + 175), Width(40), Height(40)), godPower);

				// Integer arithmetic: with gpBonus 50, 5 * 150 / 100 gives 7 and 25 * 150 / 100
				// gives 37, the fraction being dropped. The caption shows these numbers.
				buttonsCount = 5 * (gpBonus + 100) / 100;
				AddPurchaseButton(440, 60, Purchase.GodPower5, buttonsCount);

				buttonsCount = 25 * (gpBonus + 100) / 100;
				AddPurchaseButton(440, 100, Purchase.GodPower25, buttonsCount);

				buttonsCount = 50 * (gpBonus + 100) / 100;
				AddPurchaseButton(440, 140, Purchase.GodPower50, buttonsCount);

				buttonsCount = 100 * (gpBonus + 100) / 100;
				AddPurchaseButton(440, 180, Purchase.GodPower100, buttonsCount);
			}
			// Fixed height per section regardless of the extra DGPC row; the DGPC offset was
			// already added to marginTop above.
			marginTop += 225;
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Pet Stones", 20, labelStyle);
				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(100)),
					"Get pet stones you can use for various improvements for pets and pet dungeons.\nYou can also earn them for free in pet campaigns or dungeon events. This is just the faster way to godly pets.");

				GUI.Label(new Rect(Width(20), Height(180), Width(200), Height(30)), "You have: " + App.State.Ext.PetStones.ToGuiText());

				GUI.Label(new Rect(Width(200), Height(175), Width(40), Height(40)), PetStones);

				// These exact counts make AddPurchaseButton print "100k", "300k" and "1 M".
				AddPurchaseButton(440, 60, Purchase.PetStones100k, 100000);

				AddPurchaseButton(440, 100, Purchase.PetStones300k, 300000);

				AddPurchaseButton(440, 140, Purchase.PetStones1M, 1000000);
			}
			marginTop += 225;
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Pet Token", 20, labelStyle);
				var addedHeight = 60;
				// The one-time pet token offer appears only until it has been bought; it moves the
				// rest of the section down by 40 and adds 40 to the page height.
				if (!App.State.PremiumBoni.BoughtLimitedPetToken)
				{
					GUI.Label(new Rect(Width(20), Height(addedHeight), Width(400), Height(100)), "Limited Offer. You can only buy this once!");
					AddPurchaseButton(440, addedHeight, Purchase.PetTokenLimited, 1);
					marginTop += 40;
					addedHeight += 40;
				}

				GUI.Label(new Rect(Width(20), Height(addedHeight), Width(400), Height(100)),
					"Unlock certain Pets!\nIf you already have all pets, you can use it to improve their growth.");

				GUI.Label(new Rect(Width(20), Height(addedHeight + 70), Width(150), Height(30)),
					"You have: " + App.State.PremiumBoni.PetToken.GuiText);

				GUI.Label(new Rect(Width(150), Height(addedHeight + 62), Width(50), Height(50)), imgPetToken);

				// addedHeight is 60 or 100 depending on whether the limited offer row was drawn,
				// so the two regular token buttons follow it.
				AddPurchaseButton(440, addedHeight, Purchase.PetToken, 1);
				addedHeight += 40;
				AddPurchaseButton(440, addedHeight, Purchase.PetToken3, 3);
			}
			marginTop += 180;
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Avatar Points", 20, labelStyle);
				var addedHeight = 60;
				GUI.Label(new Rect(Width(20), Height(addedHeight), Width(400), Height(100)),
					"Unlock more avatar parts. Avatar parts have no ingame benefit but make your avatar look nice!");

				GUI.Label(new Rect(Width(20), Height(addedHeight + 70), Width(250), Height(30)),
					"You have " + App.State.AvatarPoints.GuiText + " avatar points.");

				AddPurchaseButton(440, addedHeight, Purchase.AvatarPoints100, 100);
				addedHeight += 40;
				AddPurchaseButton(440, addedHeight, Purchase.AvatarPoints1000, 1000);
			}
			marginTop += 180;
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Chocolate", 20, labelStyle);
				var addedHeight = 60;
				GUI.Label(new Rect(Width(20), Height(addedHeight), Width(400), Height(100)),
					"Feed your pets with the best food, chocolate! Doesn't disappear after rebirthing even if you don't have the fridge.");

				GUI.Label(new Rect(Width(20), Height(addedHeight + 70), Width(150), Height(30)),
					"You have: " + App.State.Ext.Chocolate.GuiText);

				GUI.Label(new Rect(Width(150), Height(addedHeight + 62), Width(50), Height(50)), imgChoco);

				AddPurchaseButton(440, addedHeight, Purchase.Chocolate200, 500);

				addedHeight += 40;
				AddPurchaseButton(440, addedHeight, Purchase.Chocolate5k, 5000);
			}
			marginTop += 180;
			GUI.EndGroup();
		}

		/// <summary>
		/// Permanent tab: one-off or capped upgrades. Each section shows "You own this already!" or
		/// a maxed message in place of the buy button once the matching PremiumBoni flag or limit
		/// is reached.
		/// </summary>
		protected void ShowPermanentPurchases(GUIStyle labelStyle)
		{
			// Shared y for buy buttons in the first sections; it is set back to 60 before the
			// sections that change it.
			var addHeight = 60;
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Refrigerator", 20, labelStyle);

				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(100)),
					"Keeps your food safe. If you buy this, you won't lose your pet food after rebirthing!\n");

				if (App.State.PremiumBoni.PetFoodAfterRebirth)
				{
					GUI.Label(new Rect(Width(440), Height(60), Width(400), Height(100)), "You own this already!");
				}
				else
				{
					AddPurchaseButton(440, addHeight, Purchase.FoodRebirth, 1);
				}
				// Added inside the group block, but the group's own position was already fixed
				// when BeginGroup ran, so this only moves the next section.
				marginTop += 115;
			}
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Improved Crystal Upgrade", 20, labelStyle);

				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(100)),
					"Adds 25% to the starting upgrade rate for all crystals (can't go higher than 95%)!\nYou can get this only once.");

				if (App.State.PremiumBoni.HasCrystalImprovement)
				{
					GUI.Label(new Rect(Width(440), Height(60), Width(400), Height(100)), "You own this already!");
				}
				else
				{
					AddPurchaseButton(440, addHeight, Purchase.CrystalUpgradeChance, 1);
				}

				marginTop += 115;
			}
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Crystal Equip Slot", 20, labelStyle);

				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(100)),
					"Adds one more equip slot for your crystals!\n");

				GUI.Label(new Rect(Width(20), Height(83), Width(400), Height(100)),
					"Currently you can equip " + App.State.PremiumBoni.MaxCrystals.GuiText + " crystals at once.");

				// Remaining slots against a cap of 6: with MaxCrystals 4 the text says 2 more, and
				// at 6 the button is replaced by the maxed message.
				GUI.Label(new Rect(Width(20), Height(106), Width(400), Height(100)),
					"You can buy up to " + (6 - App.State.PremiumBoni.MaxCrystals).GuiText + " more slots.");
				if (App.State.PremiumBoni.MaxCrystals >= 6)
				{
					GUI.Label(new Rect(Width(440), Height(60), Width(400), Height(100)), "Your slots are maxed!");
				}
				else
				{
					AddPurchaseButton(440, addHeight, Purchase.CrystalSlot, 1);
				}
				marginTop += 135;
			}
			GUI.EndGroup();
			
			// The RTI slot section is only shown once at least one RTI challenge has been
			// finished; the cap is 8 slots.
			if (App.State.Statistic.RTIChallengesFinished > 0)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
				{
					AddHeader("RTI pet slots", 20, labelStyle);

					GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(100)),
						"Adds an additional pet slot on the RTI tab.\nCurrently you have " + App.State.Ext.RTIPetSlots.GuiText + " / 8 slots.\n");
					if (App.State.Ext.RTIPetSlots >= 8)
					{
						GUI.Label(new Rect(Width(440), Height(60), Width(400), Height(100)), "Your slots are maxed!");
					}
					else
					{
						AddPurchaseButton(440, addHeight, Purchase.RTIPetSlot, 1);
					}

					marginTop += 120;
				}
				GUI.EndGroup();
			}

			// Not yet owned: the purchase button is offered only to players who already have the
			// half stats button; otherwise a text explains that requirement.
			if (!App.State.PremiumBoni.HasCustomHalfStats)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
				{
					AddHeader("Custom Pet Clones", 20, labelStyle);
					addHeight = 60;
					GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(100)),
						"Configure the half stats button for pets!\n");
					var additonalText = "This reduces the needed micromanaging for maximum efficiency when leveling pets.";
					if (App.State.PremiumBoni.HasPetHalfStats)
					{
						GUI.Label(new Rect(Width(20), Height(90), Width(600), Height(100)),
							additonalText);
						AddPurchaseButton(440, addHeight, Purchase.CustomPetHalfStats, 1);
					}
					else
					{
						GUI.Label(new Rect(Width(20), Height(90), Width(600), Height(100)),
							additonalText + "\nYou need to have the half stats button before you can purchase this!");
					}

					marginTop += 135;
				}
				GUI.EndGroup();
			}
			else
			{
				// Owned: three text fields edit the per-mille clone settings in GameSettings
				// directly on every frame.
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
				{
					AddHeader("Custom Pet Clones", 20, labelStyle);
					var addedWidth = 20;
					addHeight = 60;
					GUI.Label(new Rect(Width(addedWidth), Height(60), Width(250), Height(50)),
						"Clones Physical ‰ of Pet Battle: ");

					
					GUI.Label(new Rect(Width(addedWidth), Height(addHeight + 30), Width(250), Height(50)),
						"Clones Mystic ‰ of Pet Battle: ");

					
					GUI.Label(new Rect(Width(addedWidth), Height(addHeight + 60), Width(250), Height(50)),
						"Clones Battle ‰ of Pet Mystic: ");

					

					// int.TryParse writes straight into the setting; text that does not parse,
					// such as an empty field, stores 0, which the clamp below then raises to 1.
					int.TryParse(GUI.TextField(new Rect(Width(addedWidth + 300), Height(addHeight + 2), Width(55), Height(25)),
						App.State.GameSettings.PetClonesPhysical.ToString()),
						out App.State.GameSettings.PetClonesPhysical);
					
					int.TryParse(GUI.TextField(new Rect(Width(addedWidth + 300), Height(addHeight + 32), Width(55), Height(25)),
						App.State.GameSettings.PetClonesMystic.ToString()),
						out App.State.GameSettings.PetClonesMystic);
					
					int.TryParse(GUI.TextField(new Rect(Width(addedWidth + 300), Height(addHeight + 62), Width(55), Height(25)),
						App.State.GameSettings.PetClonesBattle.ToString()),
						out App.State.GameSettings.PetClonesBattle);

					// Keeps each value within 1 to 1000 per mille. Example: typing 5000 stores
					// 1000, and clearing the field stores 0 and is turned into 1 on the same
					// frame.
					if (App.State.GameSettings.PetClonesPhysical <= 0)
						App.State.GameSettings.PetClonesPhysical = 1;
					
					if (App.State.GameSettings.PetClonesMystic <= 0)
						App.State.GameSettings.PetClonesMystic = 1;
					
					if (App.State.GameSettings.PetClonesBattle <= 0)
						App.State.GameSettings.PetClonesBattle = 1;
					
					if (App.State.GameSettings.PetClonesPhysical > 1000)
						App.State.GameSettings.PetClonesPhysical = 1000;
					
					if (App.State.GameSettings.PetClonesMystic > 1000)
						App.State.GameSettings.PetClonesMystic = 1000;
					
					if (App.State.GameSettings.PetClonesBattle > 1000)
						App.State.GameSettings.PetClonesBattle = 1000;

					marginTop += 160;
				}
				GUI.EndGroup();
			}
			
			// Reset because the custom clones section set addHeight for its own rows.
			addHeight = 60;
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Improved Next At for challenges", 20, labelStyle);

				GUI.Label(new Rect(Width(20), Height(60), Width(420), Height(100)),
					"If you buy this, improved next at will work in challenges where god power purchases are reset.\nThis does not include the normal next at.");

				if (App.State.PremiumBoni.ChallengeImprovedNextAt)
				{
					GUI.Label(new Rect(Width(440), Height(60), Width(400), Height(100)), "You own this already!");
				}
				else
				{
					AddPurchaseButton(440, addHeight, Purchase.ChallengeNext, 1);
				}
				marginTop += 110;
			}
			GUI.EndGroup();
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("TBS for challenges", 20, labelStyle);

				GUI.Label(new Rect(Width(20), Height(60), Width(420), Height(100)),
					"If you buy this, TBS gp purchases won't reset in challenges where god power purchases are reset.");

				if (App.State.PremiumBoni.HasGPResetTBS)
				{
					GUI.Label(new Rect(Width(440), Height(60), Width(400), Height(100)), "You own this already!");
				}
				else
				{
					AddPurchaseButton(440, addHeight, Purchase.TBSResetChallenges, 1);
				}
				marginTop += 110;
			}
			GUI.EndGroup();
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Improved Campaign Cancel", 20, labelStyle);

				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(100)),
					"This will add rewards from campaigns and dungeons if you cancel them and they were running them for at least 2 hours.\nThe reward will be hours in campaign rounded down -1.");

				if (App.State.PremiumBoni.HasImprovedCampaigns)
				{
					GUI.Label(new Rect(Width(440), Height(60), Width(400), Height(100)), "You own this already!");
				}
				else
				{
					AddPurchaseButton(440, addHeight, Purchase.ImprovedCampaigns, 1);
				}

				marginTop += 140;
			}
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
			{
				AddHeader("Unlimited Gender Change", 20, labelStyle);
				// Owners get change buttons for gender and name; others get a buy button that
				// grants unlimited changes.
				if (App.State.PremiumBoni.HasUnlimitedGenderChange)
				{
					var gender = "male";
					if (App.State.Avatar.IsFemale)
						gender = "female";
					
					GUI.Label(new Rect(Width(20), Height(60), Width(390), Height(100)), "Change your gender. Your current gender is " + gender);
					if (GUI.Button(new Rect(Width(440), Height(60), Width(120), Height(28)), new GUIContent("Change")))
					{
						// Clearing GenderChosen and reinitialising HeroImage hands the gender
						// choice back to the hero image screen.
						App.State.Avatar.GenderChosen = false;
						HeroImage.Init(true);
					}

					// Extra height for the name row drawn under the gender row.
					marginTop += 20;

					GUI.Label(new Rect(Width(20), Height(100), Width(390), Height(100)), "Change your name. Your current name is " + App.State.AvatarName);
					if (GUI.Button(new Rect(Width(440), Height(100), Width(120), Height(28)), new GUIContent("Change")))
					{
						// Only sets a flag; the name change itself is handled outside this screen.
						App.State.ChangeAvatarName = true;
					}
				}
				else
				{
					GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(100)), "If you buy this, you can change your name and gender for free as often as you want and it also gives you 100 avatar points!\n");
					AddPurchaseButton(440, 60, Purchase.GenderChange, 1);
				}
				marginTop += 150;
			}
			GUI.EndGroup();
		}

		/// <summary>
		/// Special tab: time-limited and one-time packs first, then the daily packs, the growing
		/// purchase and the pet-stone alternatives for older event equips. Which sections appear
		/// depends on purchase statistics, the current event and the counts cached in Init;
		/// addHeight and setHeight are shared by all sections.
		/// </summary>
		protected void ShowSpecialPurchases(GUIStyle labelStyle)
		{
			var addHeight = 60;
			var setHeight = 0;
			
			// 2592000000 ms is 30 days. The starter window counts down with play time plus offline
			// time, where TimeOffline is multiplied by 1000 to milliseconds. Example: 10 days
			// played and 5 days offline leaves 15 days.
			var timeLeft = 2592000000L - App.State.Statistic.TimePlayed - (App.State.Statistic.TimeOffline * 1000L);
			if (!App.State.Statistic.PurchasedStarterPack && timeLeft > 0)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Starter Pack", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(100)),
						"One time only for a limited time!\nYou will get one Pet Token, 50,000 Pet Stones, 50 God Power and 100 Chocolate.");

					AddPurchaseButton(440, addHeight + 20, Purchase.StarterPack, 1);

					GUI.Label(new Rect(Width(20), Height(addHeight + 65), Width(500), Height(50)),
						"Time until this purchase is gone: " + Conv.MsToGuiText(timeLeft));
					marginTop += 150;
				}
				GUI.EndGroup();
			}
			
			// The dungeon pack needs more than 20 total pet dungeon levels and is offered while
			// either the starter window or a running event still has time.
			if (!App.State.Statistic.PurchasedStarterDungeonPack && App.State.Statistic.TotalPetDungeonLevels > 20 &&
			    (timeLeft > 0 || UpdateStats.TimeLeftForEvent > 0))
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Starter Dungeon Pack", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(120)),
						"One time only for a limited time!\nYou will get one set of Tree, Storm, Flame, Flood and Steel equip, all in Quality SSS +10!\nAdditionally you will receive 1 million free dungeon exp for a headstart into dungeons.");

					AddPurchaseButton(440, addHeight + 40, Purchase.StarterDungeonPack, 1);
					// During an event the countdown shows the event's remaining time, multiplied
					// by 1000 to milliseconds, instead of the starter window.
					if (UpdateStats.TimeLeftForEvent > 0)
						timeLeft = UpdateStats.TimeLeftForEvent * 1000;
					GUI.Label(new Rect(Width(20), Height(addHeight + 105), Width(500), Height(50)),
						"Time until this purchase is gone: " + Conv.MsToGuiText(timeLeft));

					marginTop += 190;
				}
				GUI.EndGroup();
			}

			// Each event pack is limited both by how often it was bought and by
			// EventUi.Instance.EventEquips.Count, and only shows while its event is the current
			// one, so at most one of the event packs below is drawn in a frame.
			if (App.State.Statistic.GodlyHammerPurchases < 2 && UpdateStats.CurrentEvent == Events.Halloween &&
			    EventUi.Instance.EventEquips.Count < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Halloween Pack", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(150)),
						"You can buy this only twice as long as the halloween event lasts!\nYou will get a SSS +20 Godly Hammer, 30k Sacred Stones, 20k Health Potions and 10k Strategy Books.");

					AddPurchaseButton(440, addHeight + 100, Purchase.HalloweenPack2, 1);
					GUI.Label(new Rect(Width(20), Height(addHeight + 100), Width(500), Height(50)),
						"SSS + 20");
					// The icon's tooltip combines the sample hammer's name and base description
					// with the full SSS +20 bonus text.
					GUI.Label(new Rect(Width(85), Height(addHeight + 85), Width(50), Height(50)),
						new GUIContent(GodlyHammer.Image,
							GodlyHammer.Name + "\n" + GodlyHammer.BaseDescription +
							"\nIncreases the building speed by 25% (additional to other pet equip) and 10% (multiplicative with other pet equip).\nIt does not increase the pet equip cap for gp reset challenges."));
					
					// timeLeft is reused from the starter pack and overwritten with the event's
					// remaining time.
					timeLeft = UpdateStats.TimeLeftForEvent * 1000;
					GUI.Label(new Rect(Width(20), Height(addHeight + 140), Width(500), Height(50)),
						"Time until this purchase is gone: " + Conv.MsToGuiText(timeLeft));

					marginTop += 225;
				}
				GUI.EndGroup();
			}
			
			if (App.State.Statistic.MerryMantlePurchases < 2 && UpdateStats.CurrentEvent == Events.Christmas &&
			    EventUi.Instance.EventEquips.Count < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Christmas Pack", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(150)),
						"You can buy this only twice as long as the christmas event lasts!\nYou will get a SSS +20 Merry Mantle and 100k of all 5 T1 materials and 1k chocolate.");

					AddPurchaseButton(440, addHeight + 100, Purchase.ChristmasPack, 1);
					GUI.Label(new Rect(Width(20), Height(addHeight + 100), Width(500), Height(50)),
						"SSS + 20");
					// Sample Merry Mantle image with its bonus in the tooltip, followed by the
					// materials and chocolate icons that make up the rest of the pack.
					GUI.Label(new Rect(Width(85), Height(addHeight + 85), Width(50), Height(50)),
						new GUIContent(MerryMantle.Image,
							MerryMantle.Name + "\n" + MerryMantle.BaseDescription +
							"\nIncreases the bonus for all campains for the pet who equips bit by 150%."));

					GUI.Label(new Rect(Width(140), Height(addHeight + 100), Width(500), Height(50)),
						"+ 100k");
					GUI.Label(new Rect(Width(205), Height(addHeight + 85), Width(50), Height(50)),
						new GUIContent(ImgT1Mats,
							"T1 dungeon materials:Iron Ore, Ice Blocks, Feathers, Hot Stones and wood."));

					GUI.Label(new Rect(Width(260), Height(addHeight + 100), Width(500), Height(50)),
						"+ 1000");
					GUI.Label(new Rect(Width(310), Height(addHeight + 85), Width(50), Height(50)),
						new GUIContent(imgChoco,
							"Chocolade\nThe best food you can feed your pets.\nUnlike other foods, it doesn't need a fridge to store."));

					timeLeft = UpdateStats.TimeLeftForEvent * 1000;
					GUI.Label(new Rect(Width(20), Height(addHeight + 140), Width(500), Height(50)),
						"Time until this purchase is gone: " + Conv.MsToGuiText(timeLeft));

					marginTop += 225;
				}
				GUI.EndGroup();
			}
			
			if (App.State.Statistic.GrowingLovePurchases < 2 && UpdateStats.CurrentEvent == Events.Valentine &&
			    EventUi.Instance.EventEquips.Count < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(300)));
				{
					AddHeader("Valentine Pack", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(420), Height(180)),
						"You can buy this only twice, as long as the valentine event lasts!\nYou will get a SSS +20 Growing Love Pendant, 40k Special Wood, Bound Feathers and 300 Hurricane Bars, Sky Stones.\nYou can only get a total of 2 Growing Love Pendants and it is up to you if you buy this or get them from event currency.");

					AddPurchaseButton(440, addHeight + 40, Purchase.ValentinePack, 1);
					// addHeight moves down row by row here: 60, then 180 for the pendant row, then
					// 230 for the bar row; subtracting 190 at the end gives 40, so the countdown
					// lands at 270 inside the group.
					addHeight += 120;
					GUI.Label(new Rect(Width(240), Height(addHeight + 40), Width(500), Height(50)),
						"+ SSS + 20");
					GUI.Label(new Rect(Width(310), Height(addHeight + 25), Width(50), Height(50)),
						new GUIContent(GrowingLovePendant.Image,
							GrowingLovePendant.StatsDesc(null) + "\n" + GrowingLovePendant.Description));

					GUI.Label(new Rect(Width(20), Height(addHeight + 15), Width(500), Height(50)),
						"40k * ");
					GUI.Label(new Rect(Width(70), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(SpecialWood.Image, SpecialWood.Description));
					
					GUI.Label(new Rect(Width(125), Height(addHeight + 15), Width(500), Height(50)),
						"+ 40k * ");
					GUI.Label(new Rect(Width(175), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(BoundFeathers.Image, BoundFeathers.Description));
					

					addHeight += 50;
					GUI.Label(new Rect(Width(20), Height(addHeight + 15), Width(500), Height(50)),
						"+ 300 * ");
					GUI.Label(new Rect(Width(70), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(HurricaneBar.Image, HurricaneBar.Description));
					
					GUI.Label(new Rect(Width(125), Height(addHeight + 15), Width(500), Height(50)),
						"+ 300 * ");
					GUI.Label(new Rect(Width(175), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(SkyStone.Image, SkyStone.Description));
					
					timeLeft = UpdateStats.TimeLeftForEvent * 1000;
					addHeight -= 190;
					GUI.Label(new Rect(Width(20), Height(addHeight + 230), Width(500), Height(50)),
						"Time until this purchase is gone: " + Conv.MsToGuiText(timeLeft));

					// The Valentine group is taller than the other event packs, so it adds 320 to
					// the page height.
					marginTop += 320;
				}
				GUI.EndGroup();
			}
			
			// The statue limit also counts statues already in the museum, so statues gained from
			// event currency also count toward the two allowed.
			if (App.State.Statistic.EasterStatue2024Purchases < 2 && UpdateStats.CurrentEvent == Events.Easter &&
			    App.State.Village.Museum.StatueCount(StatueType.Easter2024) < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Easter Pack", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(180)),
						"You can buy this only twice, as long as the current event lasts!\nYou will get a level 20 Bunny Statue, 100k of the five T1 dungeon materials, 300 Forest Bars and 300 Jungle Stones.\nYou can only get a total of 2 Bunny Statues and it is up to you if you buy this or get them from event currency.");

					AddPurchaseButton(440, addHeight + 40, Purchase.EasterPack, 1);
					// Because only one event is current at a time, addHeight here still holds the
					// 60 set at the start rather than a value changed by another event pack.
					addHeight += 110;
					GUI.Label(new Rect(Width(20), Height(addHeight + 35), Width(100), Height(30)),
						"Level 20");
					GUI.Label(new Rect(Width(85), Height(addHeight + 00), Width(100), Height(100)),
						new GUIContent(EasterStatue2024.Image,
							EasterStatue2024.Name + "\n" + EasterStatue2024.Description));

					addHeight += 20;
					GUI.Label(new Rect(Width(150), Height(addHeight + 15), Width(500), Height(50)),
						"+ 100k");
					GUI.Label(new Rect(Width(205), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(ImgT1Mats,
							"T1 dungeon materials:Iron Ore, Ice Blocks, Feathers, Hot Stones and wood."));

					GUI.Label(new Rect(Width(270), Height(addHeight + 15), Width(500), Height(50)),
						"+ 300 * ");
					GUI.Label(new Rect(Width(320), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(ForestBar.Image, ForestBar.Description));

					GUI.Label(new Rect(Width(375), Height(addHeight + 15), Width(500), Height(50)),
						"+ 300 * ");
					GUI.Label(new Rect(Width(425), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(JungleStone.Image, JungleStone.Description));


					timeLeft = UpdateStats.TimeLeftForEvent * 1000;
					GUI.Label(new Rect(Width(20), Height(addHeight + 215), Width(500), Height(50)),
						"Time until this purchase is gone: " + Conv.MsToGuiText(timeLeft));
					marginTop += 260;
				}
				GUI.EndGroup();
			}
			
			if (App.State.Statistic.SummerStatue2024Purchases < 2 && UpdateStats.CurrentEvent == Events.Summer &&
			    App.State.Village.Museum.StatueCount(StatueType.Summer2024) < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Summer Pack", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(180)),
						"You can buy this only twice, as long as the current event lasts!\nYou will get a level 20 Sun Statue, 100k of the five T1 dungeon materials and 10 Ultimate Shadow Summons.\nYou can only get a total of 2 Sun Statues and it is up to you if you buy this or get them from event currency.");

					AddPurchaseButton(440, addHeight + 40, Purchase.SummerPack, 1);
					addHeight += 110;
					GUI.Label(new Rect(Width(20), Height(addHeight + 35), Width(100), Height(30)),
						"Level 20");
					GUI.Label(new Rect(Width(85), Height(addHeight + 00), Width(100), Height(100)),
						new GUIContent(SummerStatue2024.Image,
							SummerStatue2024.Name + "\n" + SummerStatue2024.Description));

					addHeight += 20;
					GUI.Label(new Rect(Width(150), Height(addHeight + 15), Width(500), Height(50)),
						"+ 100k");
					GUI.Label(new Rect(Width(205), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(ImgT1Mats,
							"T1 dungeon materials:Iron Ore, Ice Blocks, Feathers, Hot Stones and Wood."));

					GUI.Label(new Rect(Width(270), Height(addHeight + 15), Width(500), Height(50)),
						"+ 10 * ");
					GUI.Label(new Rect(Width(320), Height(addHeight + 00), Width(50), Height(50)),
						new GUIContent(imgShadowSummon,
							"With each Ultimate Shadow Summon you can instantly max out your Shadow Clones. This can be especially useful in some challenges like RTI."));

					timeLeft = UpdateStats.TimeLeftForEvent * 1000;
					GUI.Label(new Rect(Width(20), Height(addHeight + 215), Width(500), Height(50)),
						"Time until this purchase is gone: " + Conv.MsToGuiText(timeLeft));
					marginTop += 260;
				}
				GUI.EndGroup();
			}
			
			// Offered once, after the dojo's spent plus unspent experience passes 50,000,000.
			if (!App.State.Statistic.HasPurchasedT2Mats && App.State.Village.Dojo.ExperienceSpent + App.State.Village.Dojo.Experience > 50000000)
			{
				// The header of this section sits at 30 instead of 20, so the rows start lower.
				addHeight = 70;
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("T2 Pack", 30, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(120)),
						"You will receive 100k of all 5 T2 materials. This is limited to one purchase.");

					AddPurchaseButton(440, addHeight + 40, Purchase.T2Pack, 1);
					// Moves the material rows up by 40 so the first icon row starts at y 90.
					addHeight -= 40;
					GUI.Label(new Rect(Width(20), Height(addHeight + 75), Width(500), Height(50)), "100k * ");
					GUI.Label(new Rect(Width(70), Height(addHeight + 60), Width(50), Height(50)),
						new GUIContent(IronBar.Image, IronBar.Description));

					GUI.Label(new Rect(Width(125), Height(addHeight + 75), Width(500), Height(50)), "+ 100k * ");
					GUI.Label(new Rect(Width(175), Height(addHeight + 60), Width(50), Height(50)),
						new GUIContent(NeverIce.Image, NeverIce.Description));

					GUI.Label(new Rect(Width(230), Height(addHeight + 75), Width(500), Height(50)), "+ 100k * ");
					GUI.Label(new Rect(Width(280), Height(addHeight + 60), Width(50), Height(50)),
						new GUIContent(SpecialWood.Image, SpecialWood.Description));

					addHeight += 50;
					GUI.Label(new Rect(Width(20), Height(addHeight + 75), Width(500), Height(50)), "+ 100k * ");
					GUI.Label(new Rect(Width(70), Height(addHeight + 60), Width(50), Height(50)),
						new GUIContent(BoundFeathers.Image, BoundFeathers.Description));

					GUI.Label(new Rect(Width(125), Height(addHeight + 75), Width(500), Height(50)), "+ 100k * ");
					GUI.Label(new Rect(Width(175), Height(addHeight + 60), Width(50), Height(50)),
						new GUIContent(FireStone.Image, FireStone.Description));

					marginTop += 200;
				}
				GUI.EndGroup();
			}

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
			{
				AddHeader("Daily Packs", 20, labelStyle);

				// Example with a 50% bonus: 2 * 150 = 300, divided by 100 gives 3 god power per
				// day before the god bonus.
				var purchaseGP = 2 * (100 + App.State.PremiumBoni.GodPowerPurchaseBonusPercent());
				purchaseGP /= 100;
				if (App.State.Statistic.Challenge != ChallengeType.UAC)
				{
					// Outside UAC, one extra god power per ten highest gods defeated is added,
					// converted to an integer.
					purchaseGP += (App.State.Statistic.HighestGodDefeated / 10).ToInt();
				}

				addHeight = 60;
				GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(70)),
					"Get two additional Lucky Draws, 9 growth for each pet you own and " + purchaseGP +
					" God Power once a day for 15 or 30 days!");

				AddPurchaseButton(440, addHeight, Purchase.DailyPack15, 15);
				AddPurchaseButton(440, addHeight + 40, Purchase.DailyPack, 30);

				
				// 110 when the player has no daily packs, 180 when the "Packs Left" row and its
				// timer or Open button are shown.
				setHeight = 110;
				addHeight += 10;
				if (App.State.PremiumBoni.DailyPackDays > 0)
				{
					GUI.Label(new Rect(Width(20), Height(addHeight + 90), Width(400), Height(30)),
						"Packs Left: " + App.State.PremiumBoni.DailyPackDays.GuiText);
					// A negative time means the next pack is ready, so the Open button replaces
					// the countdown.
					if (App.State.PremiumBoni.TimeForNextDailyPack < 0)
					{
						GUI.Label(new Rect(Width(580), Height(addHeight + 90), Width(32), Height(32)), DailyPack);
						if (GUI.Button(new Rect(Width(440), Height(addHeight + 90), Width(120), Height(32)),
							new GUIContent("Open Pack")))
						{
							App.State.PremiumBoni.GetDailyPack();
						}
					}
					else
					{
						GUI.Label(new Rect(Width(20), Height(addHeight + 50), Width(260), Height(50)),
							"Time until the next pack arrives: "
							+ Conv.MsToGuiText(App.State.PremiumBoni.TimeForNextDailyPack));
					}

					setHeight = 180;
				}
				

				marginTop += setHeight;
			}
			GUI.EndGroup();
			
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
			{
				AddHeader("Daily Ad Packs", 20, labelStyle);

				addHeight = 60;
				GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(100)),
					"Get 20 ad points every day without the need to watch ads for 15 or 30 days!\nWhile you still have ad packs left, you can't watch ads. Watching ads is only possible on android or kongregate.");

				AddPurchaseButton(440, addHeight, Purchase.DailyAdPack15, 15);
				AddPurchaseButton(440, addHeight + 40, Purchase.DailyAdPack30, 30);
				
				// Same layout rule as the daily packs: 150 without ad packs, 220 with the
				// remaining-packs row.
				setHeight = 150;
				if (App.State.PremiumBoni.DailyAdPacks > 0)
				{
					GUI.Label(new Rect(Width(20), Height(addHeight + 90), Width(400), Height(30)),
						"Ad Packs Left: " + App.State.PremiumBoni.DailyAdPacks.GuiText);
					if (App.State.PremiumBoni.TimeForNextAdPack < 0)
					{
						GUI.Label(new Rect(Width(580), Height(addHeight + 90), Width(32), Height(32)), DailyPack);
						if (GUI.Button(new Rect(Width(440), Height(addHeight + 90), Width(120), Height(32)),
							new GUIContent("Open Pack")))
						{
							App.State.PremiumBoni.GetDailyAdPack();
						}
					}
					else
					{
						GUI.Label(new Rect(Width(20), Height(addHeight + 115), Width(260), Height(50)),
							"Time until the next pack arrives: "
							+ Conv.MsToGuiText(App.State.PremiumBoni.TimeForNextAdPack.ToLong()));
					}

					setHeight = 220;
				}
				
				marginTop += setHeight;
			}
			GUI.EndGroup();

			// The growing purchase only appears after more than 30 days played. Each frame while
			// it is shown, its four stored rewards are clamped into fixed ranges, so for example a
			// stored god power of 5 is raised to 20.
			if (App.State.Statistic.DaysPlayed() > 30)
			{
				App.State.Statistic.GrowingPurchaseBaalPower = Check.MinMax(App.State.Statistic.GrowingPurchaseBaalPower, 100, 500000);
				App.State.Statistic.GrowingPurchaseGodPower = Check.MinMax(App.State.Statistic.GrowingPurchaseGodPower, 20, 50000);
				App.State.Statistic.GrowingPurchasePetStones = Check.MinMax(App.State.Statistic.GrowingPurchasePetStones, 5000, 500000);
				// The pet dungeon exp ceiling is 500,000,000 once any dojo experience has been
				// spent, otherwise 100,000,000.
				if(App.State.Village.Dojo.ExperienceSpent > 0)
					App.State.Statistic.GrowingPurchasePetFreeExp = Check.MinMax(App.State.Statistic.GrowingPurchasePetFreeExp, 100000, 500000000);
				else
					App.State.Statistic.GrowingPurchasePetFreeExp = Check.MinMax(App.State.Statistic.GrowingPurchasePetFreeExp, 100000, 100000000);

				
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(320)));
				{
					AddHeader("Growing Purchase", 20, labelStyle);
					addHeight = 60;
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(600), Height(220)),
						"Starts out low value, but the reward you get after purchasing grows the more you play and the more often you buy it. You can buy it once a month. " +
						"While it is not purchaseable, it grows by ~5% of most of your earnings in god power (except gp from gods), pet stones, baal power and dungeon exp. After it is purchaseable, it only grows by ~2.5%." +
						"\nCurrently you would receive:\n- " +
						App.State.Statistic.GrowingPurchaseGodPower.GuiText + " God Power\n- " +
						App.State.Statistic.GrowingPurchasePetStones.GuiText + " Pet Stones\n- " +
						App.State.Statistic.GrowingPurchaseBaalPower.GuiText + " Baal Power (lost after rebirth)\n- " +
						App.State.Statistic.GrowingPurchasePetFreeExp.GuiText + " free pet dungeon exp");
					// Blocked in GP reset challenges and DGPC; outside them the button appears
					// once more than 30 days (2592000000 ms) have built up on the timer.
					if (App.State.Statistic.HasStartedGPResetChallenge ||
					    App.State.Statistic.Challenge == ChallengeType.DGPC)
					{
						GUI.Label(new Rect(Width(20), Height(addHeight + 210), Width(400), Height(50)),
							"Not purchaseable in this challenge.");
					}
					else if (App.State.Statistic.GrowingPurchaseTimer > 2592000000L)
					{
						AddPurchaseButton(440, addHeight + 120, Purchase.GrowingPurchase, 1);
					}
					else
					{
						// Shows how much of the 30-day wait remains.
						GUI.Label(new Rect(Width(20), Height(addHeight + 210), Width(400), Height(50)),
							"Time until you can buy it: " +
							Conv.MsToGuiText(2592000000L - App.State.Statistic.GrowingPurchaseTimer.ToLong()));
					}

					setHeight = 290;
					marginTop += setHeight;
				}
				GUI.EndGroup();
			}

			// Older event equip, offered until CheckCount found two in inventory or crafting. Each
			// of these sections gives two ways to get it: a real-money SSS +20 button on the left
			// and a 250k pet stone button for an S+10 copy on the right.
			if (MasterGlovesCount < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Master Gloves", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(600), Height(60)),
						"The Master Gloves was an event item from a previous halloween.\nIn case you missed it, you can purchase it here. You can have at most two of them.");


					// These rows use fixed y values while the buttons use addHeight + 130;
					// addHeight is 60 at this point, so the buttons sit at 190 below the icons at
					// 130.
					GUI.Label(new Rect(Width(40), Height(140), Width(500), Height(50)),
						"SSS + 20");
					GUI.Label(new Rect(Width(110), Height(130), Width(50), Height(50)),
						new GUIContent(MasterGloves.Image,
							MasterGloves.Name + "\n" + MasterGloves.BaseDescription +
							"\nIncreases the Crafting Speed of a blacksmith who equips it by 30%"));

					AddPurchaseButton(20, addHeight + 130, Purchase.MasterGloves, 1);
					
					GUI.Label(new Rect(Width(245), Height(140), Width(600), Height(60)),"or");

					GUI.Label(new Rect(Width(380), Height(140), Width(500), Height(50)),
						"S + 10");
					GUI.Label(new Rect(Width(440), Height(130), Width(50), Height(50)),
						new GUIContent(MasterGloves.Image,
							MasterGloves.Name + "\n" + MasterGloves.BaseDescription +
							"\nIncreases the Crafting Speed of a blacksmith who equips it by 11.25% (upgradeable up to 30%)"));
					
					if (GUI.Button(new Rect(Width(300), Height(addHeight + 130), Width(250), Height(32)),
						new GUIContent("Get it for 250k Pet Stones",
							"If you don't want to spend money for it, you can also get it for pet stones. However, keep in mind that if you get it this way it will start out only as S+10 and you need to upgrade it further with petstones to max out its bonus.")))
					{
						// Checked on click to avoid opening a dialog the player cannot afford; it
						// is checked again in the confirm callback because the balance may have
						// changed before the player confirms.
						if (App.State.Ext.PetStones >= 250000)
						{
							ShowDialog("Get Master Gloves",
								"Do you want to get a S+10 Master Gloves for 250k pet stones?\nYou can have a total of 2 Master Gloves at most.",
								() =>
								{
									if (App.State.Ext.PetStones >= 250000)
									{
										// Stones are deducted before the equip is created; the new
										// equip is S +10 and is initialised before it goes into
										// the player's pet equips.
										App.State.Ext.PetStones -= 250000;
										var eq = new PetEquip {Type = Equips.MasterGloves};
										eq.Quality = Qualities.S;
										eq.UpgradeLevel = 10;
										eq.Init();
										App.State.Ext.PetEquips.Add(eq);
										FinishedEquip = eq;
										MainUi.InitPurchases();
									}
									else
									{
										ShowToast("You don't have enough pet stones!");
									}
								}, () => { });
						}
						else
						{
							ShowToast("You don't have enough pet stones!");
						}
					}

					// Every pet-stone equip section is 220 high.
					marginTop += 220;
				}
				GUI.EndGroup();
			}

			// Same two-way offer as the Master Gloves section, for the Candy Cane.
			if (CandyCaneCount < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Candy Cane", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(600), Height(60)),
						"The Candy Cane was an event item from a previous christmas.\nIn case you missed it, you can purchase it here. You can have at most two of them.");


					GUI.Label(new Rect(Width(40), Height(140), Width(500), Height(50)),
						"SSS + 20");
					GUI.Label(new Rect(Width(110), Height(130), Width(50), Height(50)),
						new GUIContent(CandyCane.Image,
							CandyCane.Name + "\n" + CandyCane.BaseDescription +
							"\nIncreases the campaign boost for all campaigns for the equipped pet by 101% (Can be upgraded to up to 125%)."));

					AddPurchaseButton(20, addHeight + 130, Purchase.CandyCanes, 1);

					GUI.Label(new Rect(Width(245), Height(140), Width(600), Height(60)),"or");
					GUI.Label(new Rect(Width(380), Height(140), Width(500), Height(50)),
						"S + 10");
					GUI.Label(new Rect(Width(440), Height(130), Width(50), Height(50)),
						new GUIContent(CandyCane.Image,
							CandyCane.Name + "\n" + CandyCane.BaseDescription +
							"\nIncreases the campaign boost for all campaigns for the equipped pet by 40.74% (Can be upgraded to up to 125%)."));
					
					if (GUI.Button(new Rect(Width(300), Height(addHeight + 130), Width(250), Height(32)),
						new GUIContent("Get it for 250k Pet Stones",
							"If you don't want to spend money for it, you can also get it for pet stones. However, keep in mind that if you get it this way it will start out only as S+10 and you need to upgrade it further with petstones to max out its bonus.")))
					{
						// Same two-step check: the balance is checked on click and again inside
						// the confirmation callback.
						if (App.State.Ext.PetStones >= 250000)
						{
							ShowDialog("Get Candy Cane",
								"Do you want to get a S+10 Candy Cane for 250k pet stones?\nYou can have a total of 2 candy canes at most.",
								() =>
								{
									if (App.State.Ext.PetStones >= 250000)
									{
										App.State.Ext.PetStones -= 250000;
										var eq = new PetEquip {Type = Equips.CandyCane};
										eq.Quality = Qualities.S;
										eq.UpgradeLevel = 10;
										eq.Init();
										App.State.Ext.PetEquips.Add(eq);
										FinishedEquip = eq;
										MainUi.InitPurchases();
									}
									else
									{
										ShowToast("You don't have enough pet stones!");
									}
								}, () => { });
						}
						else
						{
							ShowToast("You don't have enough pet stones!");
						}
					}

					marginTop += 220;
				}
				GUI.EndGroup();
			}

			// Same two-way offer for the Spectrometers.
			if (SpecsCount < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Spectrometers", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(600), Height(60)),
						"The Spectrometers was a previous event item.\nIn case you missed it, you can purchase it here. You can have at most two of them.");


					GUI.Label(new Rect(Width(40), Height(140), Width(500), Height(50)),
						"SSS + 20");
					GUI.Label(new Rect(Width(110), Height(130), Width(50), Height(50)),
						new GUIContent(Specs.Image,
							Specs.Name + "\n" + Specs.BaseDescription +
							"\nAn alchemist who has it equipped will have a 20% chance to not use up any materials. \nIt also allows the crafting of T3 and T4 materials."));

					AddPurchaseButton(20, addHeight + 130, Purchase.Spectrometers, 1);
					
					GUI.Label(new Rect(Width(245), Height(140), Width(600), Height(60)),"or");

					GUI.Label(new Rect(Width(380), Height(140), Width(500), Height(50)),
						"S + 10");
					GUI.Label(new Rect(Width(440), Height(130), Width(50), Height(50)),
						new GUIContent(Specs.Image,
							Specs.Name + "\n" + Specs.BaseDescription +
							"\nAn alchemist who has it equipped will have a 7.5% chance to not use up any materials (can be upgraded up to 20%). \nIt also allows the crafting of T3 and T4 materials."));
					
					if (GUI.Button(new Rect(Width(300), Height(addHeight + 130), Width(250), Height(32)),
						new GUIContent("Get it for 250k Pet Stones",
							"If you don't want to spend money for it, you can also get it for pet stones. However, keep in mind that if you get it this way it will start out only as S+10 and you need to upgrade it further with petstones to max out its bonus.")))
					{
						if (App.State.Ext.PetStones >= 250000)
						{
							ShowDialog("Get Spectrometers",
								"Do you want to get a S+10 Spectrometers for 250k pet stones?\nYou can have a total of 2 Spectrometers at most.",
								() =>
								{
									if (App.State.Ext.PetStones >= 250000)
									{
										// Deduct and add an S+10 Spectrometers;
										// MasterGlovesCount-style cached counts are not changed
										// here.
										App.State.Ext.PetStones -= 250000;
										var eq = new PetEquip {Type = Equips.Spectrometers};
										eq.Quality = Qualities.S;
										eq.UpgradeLevel = 10;
										eq.Init();
										App.State.Ext.PetEquips.Add(eq);
										FinishedEquip = eq;
										MainUi.InitPurchases();
									}
									else
									{
										ShowToast("You don't have enough pet stones!");
									}
								}, () => { });
						}
						else
						{
							ShowToast("You don't have enough pet stones!");
						}
					}

					marginTop += 220;
				}
				GUI.EndGroup();
			}

			// Same two-way offer for the Creators Vest.
			if (CreatorsVestCount < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Creators Vest", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(600), Height(60)),
						"The Creators Vest was a previous event item.\nIn case you missed it, you can purchase it here. You can have at most two of them.");


					GUI.Label(new Rect(Width(40), Height(140), Width(500), Height(50)),
						"SSS + 20");
					GUI.Label(new Rect(Width(110), Height(130), Width(50), Height(50)),
						new GUIContent(Cvest.Image,
							Cvest.Name + "\n" + Cvest.BaseDescription +
							"\nIncreases the creating speed by 25% (additive to other equip) and 10% (multiplicative)."));


					AddPurchaseButton(20, addHeight + 130, Purchase.CreatorsVest, 1);
					
					GUI.Label(new Rect(Width(245), Height(140), Width(600), Height(60)),"or");

					GUI.Label(new Rect(Width(380), Height(140), Width(500), Height(50)),
						"S + 10");
					GUI.Label(new Rect(Width(440), Height(130), Width(50), Height(50)),
						new GUIContent(Cvest.Image,
							Cvest.Name + "\n" + Cvest.BaseDescription +
							"\nIncreases the creating speed by 10.19% (additive to other equip) and 4.07% (multiplicative)."));
					
					if (GUI.Button(new Rect(Width(300), Height(addHeight + 130), Width(250), Height(32)),
						new GUIContent("Get it for 250k Pet Stones",
							"If you don't want to spend money for it, you can also get it for pet stones. However, keep in mind that if you get it this way it will start out only as S+10 and you need to upgrade it further with petstones to max out its bonus.")))
					{
						if (App.State.Ext.PetStones >= 250000)
						{
							ShowDialog("Get Creators Vest",
								"Do you want to get a S+10 Creators Vest for 250k pet stones?\nYou can have two Creators Vests at most.",
								() =>
								{
									if (App.State.Ext.PetStones >= 250000)
									{
										App.State.Ext.PetStones -= 250000;
										var eq = new PetEquip {Type = Equips.CreatorsVest};
										eq.Quality = Qualities.S;
										eq.UpgradeLevel = 10;
										eq.Init();
										App.State.Ext.PetEquips.Add(eq);
										FinishedEquip = eq;
										MainUi.InitPurchases();
									}
									else
									{
										ShowToast("You don't have enough pet stones!");
									}
								}, () => { });
						}
						else
						{
							ShowToast("You don't have enough pet stones!");
						}
					}

					marginTop += 220;
				}
				GUI.EndGroup();
			}

			// Same two-way offer for the Magic Egg.
			if (MagicEggCount < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Magic Egg", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(600), Height(60)),
						"The Magic Egg was a previous event item.\nIn case you missed it, you can purchase it here. You can have at most two of them.");


					GUI.Label(new Rect(Width(40), Height(140), Width(500), Height(50)),
						"SSS + 20");
					GUI.Label(new Rect(Width(110), Height(130), Width(50), Height(50)),
						new GUIContent(MagicEgg.Image,
							MagicEgg.Name + "\n" + MagicEgg.BaseDescription +
							"\nIncreases the growth and the growth gained from dungeon events for the pet which has it equipped by 30%."));


					AddPurchaseButton(20, addHeight + 130, Purchase.MagicEgg, 1);
					
					GUI.Label(new Rect(Width(245), Height(140), Width(600), Height(60)),"or");

					GUI.Label(new Rect(Width(380), Height(140), Width(500), Height(50)),
						"S + 10");
					GUI.Label(new Rect(Width(440), Height(130), Width(50), Height(50)),
						new GUIContent(MagicEgg.Image,
							MagicEgg.Name + "\n" + MagicEgg.BaseDescription +
							"\nA pet who has it equipped will increase its growth by 11.25% temporarily and the growth gained from dungeon events by 11.25%. Can be upgraded to up to 30% with pet stones."));
					
					if (GUI.Button(new Rect(Width(300), Height(addHeight + 130), Width(250), Height(32)),
						new GUIContent("Get it for 250k Pet Stones",
							"If you don't want to spend money for it, you can also get it for pet stones. However, keep in mind that if you get it this way it will start out only as S+10 and you need to upgrade it further with petstones to max out its bonus.")))
					{
						if (App.State.Ext.PetStones >= 250000)
						{
							ShowDialog("Get Magic Egg",
								"Do you want to get a S+10 Magic Egg for 250k pet stones?\nYou can have a total of 2 Magic Egg at most.",
								() =>
								{
									if (App.State.Ext.PetStones >= 250000)
									{
										App.State.Ext.PetStones -= 250000;
										var eq = new PetEquip {Type = Equips.MagicEgg};
										eq.Quality = Qualities.S;
										eq.UpgradeLevel = 10;
										eq.Init();
										App.State.Ext.PetEquips.Add(eq);
										FinishedEquip = eq;
										MainUi.InitPurchases();
									}
									else
									{
										ShowToast("You don't have enough pet stones!");
									}
								}, () => { });
						}
						else
						{
							ShowToast("You don't have enough pet stones!");
						}
					}

					marginTop += 220;
				}
				GUI.EndGroup();
			}

			// Same two-way offer for the Learning Coat, the last section of the Special tab.
			if (LearningCoatCount < 2)
			{
				GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(280)));
				{
					AddHeader("Learning Coat", 20, labelStyle);
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(600), Height(60)),
						"The Learning Coat was a previous event item.\nIn case you missed it, you can purchase it here. You can have at most two of them.");


					GUI.Label(new Rect(Width(40), Height(140), Width(500), Height(50)),
						"SSS + 20");
					GUI.Label(new Rect(Width(110), Height(130), Width(50), Height(50)),
						new GUIContent(LearningCoat.Image,
							LearningCoat.Name + "\n" + LearningCoat.BaseDescription +
							"\nA pet who has it equipped will receive an extra 50% experience from outside of dungeons."));


					AddPurchaseButton(20, addHeight + 130, Purchase.LearningCoat, 1);
					
					GUI.Label(new Rect(Width(245), Height(140), Width(600), Height(60)),"or");

					GUI.Label(new Rect(Width(380), Height(140), Width(500), Height(50)),
						"S + 10");
					GUI.Label(new Rect(Width(440), Height(130), Width(50), Height(50)),
						new GUIContent(LearningCoat.Image,
							LearningCoat.Name + "\n" + LearningCoat.BaseDescription +
							"\nA pet who has it equipped will receive an extra 18.75% experience from outside of dungeons. Can be upgraded to up to 50% with pet stones."));
					
					if (GUI.Button(new Rect(Width(300), Height(addHeight + 130), Width(250), Height(32)),
						new GUIContent("Get it for 250k Pet Stones",
							"If you don't want to spend money for it, you can also get it for pet stones. However, keep in mind that if you get it this way it will start out only as S+10 and you need to upgrade it further with petstones to max out its bonus.")))
					{
						if (App.State.Ext.PetStones >= 250000)
						{
							ShowDialog("Get Learning Coat",
								"Do you want to get a S+10 Learning Coat for 250k pet stones?\nYou can have a total of 2 Learning Coat at most.",
								() =>
								{
									if (App.State.Ext.PetStones >= 250000)
									{
										App.State.Ext.PetStones -= 250000;
										var eq = new PetEquip {Type = Equips.LearningCoat};
										eq.Quality = Qualities.S;
										eq.UpgradeLevel = 10;
										eq.Init();
										App.State.Ext.PetEquips.Add(eq);
										FinishedEquip = eq;
										MainUi.InitPurchases();
									}
									else
									{
										ShowToast("You don't have enough pet stones!");
									}
								}, () => { });
						}
						else
						{
							ShowToast("You don't have enough pet stones!");
						}
					}

					marginTop += 220;
				}
				GUI.EndGroup();
			}
		}

		/// <summary>
		/// Items tab: lucky draws with the daily free draw, ultimate shadow summons, and the godly
		/// liquid and chakra pill consumables in V1 and V2 forms with buy, use, auto-use and
		/// convert controls.
		/// </summary>
		protected void ShowUseablePurchases(GUIStyle labelStyle)
		{
			var addHeight = 60;
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(350)));
			{
				AddHeader("Lucky Draws", 20, labelStyle);
				// Only sets the flag; the info page replaces the shop on the next time Show runs.
				if (GUI.Button(new Rect(Width(20), Height(20), Width(60), Height(32)), new GUIContent("Info")))
				{
					ShouldShowLuckyDrawInfo = true;
				}

				var setHeight = 0;
				
				GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(55)),
					"Try out your luck!");

				GUI.Label(new Rect(Width(20), Height(addHeight + 155), Width(400), Height(30)),
					"You have: " + App.State.PremiumBoni.LuckyDraws.GuiText);
				// The daily limit of 100 is only stated here; the count shown comes from
				// DrawsUsedSinceFreeDraw.
				GUI.Label(new Rect(Width(20), Height(addHeight + 180), Width(400), Height(35)),
					"You can open up to 100 a day. You already opened " +
					App.State.PremiumBoni.DrawsUsedSinceFreeDraw +
					".");
				// The captions say 2, 20 and 100 draws for the three purchase ids.
				AddPurchaseButton(440, addHeight, Purchase.LuckyDraw, 2);
				AddPurchaseButton(440, addHeight + 40, Purchase.LuckyDraw10, 20);
				AddPurchaseButton(440, addHeight + 80, Purchase.LuckyDraw50, 100);
				GUI.Label(new Rect(Width(580), Height(addHeight + 120), Width(32), Height(32)), luckyDraw);
				if (GUI.Button(new Rect(Width(440), Height(addHeight + 120), Width(120), Height(32)),
					new GUIContent("Open one")))
				{
					// UseLuckyDraw returns the text that is shown as the toast.
					GuiBase.ShowToast(App.State.PremiumBoni.UseLuckyDraw());
				}

				// A negative time means the free draw is ready, so the claim button replaces the
				// countdown.
				if (App.State.PremiumBoni.TimeForNextLuckyDraw < 0)
				{
					GUI.Label(new Rect(Width(20), Height(addHeight + 35), Width(200), Height(25)),
						"Get your free draw now!");
					if (GUI.Button(new Rect(Width(240), Height(addHeight + 40), Width(130), Height(32)),
						new GUIContent("Get free draw!")))
					{
						App.State.PremiumBoni.GetFreeLuckyDraw();
					}
				}
				else
				{
					GUI.Label(new Rect(Width(20), Height(addHeight + 35), Width(200), Height(50)),
						"Time until your free draw is ready: "
						+ Conv.MsToGuiText(App.State.PremiumBoni.TimeForNextLuckyDraw.ToLong()));
				}

				GUI.Label(new Rect(Width(20), Height(addHeight + 80), Width(400), Height(75)),
					App.State.Ext.Lucky.LastDrawText);

				setHeight = 280;
				
				marginTop += setHeight;
			}
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(185)));
			{
				AddHeader("Ultimate shadow summon", 20, labelStyle);
				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(55)),
					"Creating shadow clones is too slow? With this you will max them instantly!");

				GUI.Label(new Rect(Width(20), Height(140), Width(400), Height(30)),
					"You have: " + App.State.PremiumBoni.UltimateShadowSummonCount.ToString());
				AddPurchaseButton(440, 60, Purchase.ShadowSummon, 1);
				AddPurchaseButton(440, 100, Purchase.ShadowSummon10, 10);
				GUI.Label(new Rect(Width(580), Height(140), Width(32), Height(32)), imgShadowSummon);
				if (GUI.Button(new Rect(Width(440), Height(140), Width(120), Height(32)),
					new GUIContent("Use 1")))
				{
					App.State.PremiumBoni.UseUltimateShadowSummon();
				}

				marginTop += 170;
			}
			GUI.EndGroup();

			marginTop += 30;
			addHeight = 60;
			// The bonus is doubled for these consumables. Example: a 50% bonus becomes 100, so one
			// liquid buy shows 200 / 100 = 2 and the ten-pack shows 10 * 200 / 100 = 20; with 40%
			// it becomes 80, giving 1 and 18.
			var godPowerBonus = App.State.PremiumBoni.GodPowerPurchaseBonusPercent() * 2;
			var purchaseGP = (godPowerBonus + 100) / 100;

			var purchaseGP10 = 10 * (godPowerBonus + 100) / 100;
			GUI.Label(new Rect(Width(25), Height(marginTop), Width(600), Height(70)),
				"For the purchases below you might get more than the purchase dialog shows afterwards. The value on the buttons below counts, it depends on your bonus % from the normal page.");
			marginTop += 60;
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(225)));
			{
				AddHeader("Godly liquid", 20, labelStyle);
				GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(55)),
					"Doubles your speed when creating creations (and clones) for 90 minutes. (Multiplies with godly liquid V2)");

				GUI.Label(new Rect(Width(20), Height(addHeight + 50), Width(400), Height(30)),
					"Duration left: " + Conv.MsToGuiText(App.State.PremiumBoni.GodlyLiquidDuration));
				GUI.Label(new Rect(Width(20), Height(addHeight + 80), Width(400), Height(30)),
					"You have: " + App.State.PremiumBoni.GodlyLiquidCount.ToString());

				AddPurchaseButton(440, addHeight, Purchase.GodlyLiquid, purchaseGP);
				AddPurchaseButton(440, addHeight + 40, Purchase.GodlyLiquid10, purchaseGP10);

				// GUI.Toggle returns the new state on each frame and it is written straight back
				// into GameSettings.
				App.State.GameSettings.AutoUseLiquid = GUI.Toggle(new Rect(Width(200), Height(addHeight + 84), Width(80), Height(25)),
					App.State.GameSettings.AutoUseLiquid,
					new GUIContent("Auto", "If this is on, they are used automatically after the duration is up."));

				GUI.Label(new Rect(Width(580), Height(addHeight + 80), Width(32), Height(32)), imgGodlyLiquid);
				if (GUI.Button(new Rect(Width(310), Height(addHeight + 80), Width(120), Height(32)), new GUIContent("Use 8")))
				{
					App.State.PremiumBoni.Use8GodlyLiquid();
				}

				if (GUI.Button(new Rect(Width(440), Height(addHeight + 80), Width(120), Height(32)), new GUIContent("Use 1")))
				{
					App.State.PremiumBoni.UseGodlyLiquid();
				}

				// The convert button appears only with at least 10 liquids and adds 40 to the
				// section height.
				if (App.State.PremiumBoni.GodlyLiquidCount >= 10)
				{
					if (GUI.Button(new Rect(Width(440), Height(addHeight + 120), Width(120), Height(32)),
						new GUIContent("Convert", "This will convert 10 V1 liquids into one V2 liquid.")))
					{
						GuiBase.ShowDialog("Convert Liquids",
							"Do you want to convert 10 Godly Liquids into 1 Godly Liquid V2?",
							() =>
							{
								// Applied when the dialog is confirmed: ten V1 liquids become one
								// V2 liquid.
								App.State.PremiumBoni.GodlyLiquidCount -= 10;
								App.State.PremiumBoni.GodlyLiquidV2Count++;
							}, () => { });
					}

					marginTop += 40;
				}

				marginTop += 170;
			}
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(185)));
			{
				AddHeader("Godly liquid V2", 20, labelStyle);
				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(55)),
					"Doubles your speed when creating creations (and clones) until your next rebirth.");

				GUI.Label(new Rect(Width(20), Height(110), Width(400), Height(30)),
					"Is in use: " + App.State.PremiumBoni.GodlyLiquidV2InUse.ToString());
				GUI.Label(new Rect(Width(20), Height(140), Width(400), Height(30)),
					"You have: " + App.State.PremiumBoni.GodlyLiquidV2Count.ToString());

				// V2 buttons use the same doubled-bonus counts as V1.
				AddPurchaseButton(440, 60, Purchase.GodlyLiquidRebirth, purchaseGP);
				AddPurchaseButton(440, 100, Purchase.GodlyLiquidRebirth10, purchaseGP10);

				App.State.GameSettings.AutoUseLiquidV2 = GUI.Toggle(new Rect(Width(330), Height(140 + 4), Width(80), Height(25)),
					App.State.GameSettings.AutoUseLiquidV2,
					new GUIContent("Auto", "If this is on, they are used automatically after every rebirth."));

				GUI.Label(new Rect(Width(580), Height(140), Width(32), Height(32)), imgGodlyLiquidV2);
				if (GUI.Button(new Rect(Width(440), Height(140), Width(120), Height(32)), new GUIContent("Use 1")))
				{
					App.State.PremiumBoni.UseGodlyLiquidRebirth();
				}

				marginTop += 170;
			}
			GUI.EndGroup();
			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(225)));
			{
				AddHeader("Chakra pill", 20, labelStyle);
				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(65)),
					"Increases your chakra to let your clones build faster.\nDoubles the speed to build monuments and upgrades for 90 minutes. (Multiplies with chakra pill V2)");

				GUI.Label(new Rect(Width(20), Height(120), Width(400), Height(30)),
					"Duration left: " + Conv.MsToGuiText(App.State.PremiumBoni.ChakraPillDuration));
				GUI.Label(new Rect(Width(20), Height(150), Width(400), Height(30)),
					"You have: " + App.State.PremiumBoni.ChakraPillCount.ToString());
				AddPurchaseButton(440, 60, Purchase.ChakraPill, purchaseGP);
				AddPurchaseButton(440, 100, Purchase.ChakraPill10, purchaseGP10);

				App.State.GameSettings.AutoUseChakra = GUI.Toggle(new Rect(Width(200), Height(150 + 4), Width(80), Height(25)),
					App.State.GameSettings.AutoUseChakra,
					new GUIContent("Auto", "If this is on, they are used automatically after the duration is up."));
				
				GUI.Label(new Rect(Width(580), Height(150), Width(32), Height(32)), imgChakraPill);
				if (GUI.Button(new Rect(Width(310), Height(150), Width(120), Height(32)), new GUIContent("Use 8")))
				{
					App.State.PremiumBoni.Use8ChakraPill();
				}

				if (GUI.Button(new Rect(Width(440), Height(150), Width(120), Height(32)), new GUIContent("Use 1")))
				{
					App.State.PremiumBoni.UseChakraPill();
				}

				// Same conversion rule as the liquids: ten pills make one V2 pill, and the button
				// adds 40 to the height.
				if (App.State.PremiumBoni.ChakraPillCount >= 10)
				{
					if (GUI.Button(new Rect(Width(440), Height(190), Width(120), Height(32)),
						new GUIContent("Convert", "This will convert 10 V1 pills into one V2 pill.")))
					{
						GuiBase.ShowDialog("Convert Chakra Pills",
							"Do you want to convert 10 Chakra Pills into 1 Chakra Pill V2?",
							() =>
							{
								App.State.PremiumBoni.ChakraPillCount -= 10;
								App.State.PremiumBoni.ChakraPillV2Count++;
							}, () => { });
					}

					marginTop += 40;
				}

				marginTop += 180;
			}
			GUI.EndGroup();

			GUI.BeginGroup(new Rect(Width(5), Height(marginTop), Width(670), Height(185)));
			{
				AddHeader("Chakra pill V2", 20, labelStyle);
				GUI.Label(new Rect(Width(20), Height(60), Width(400), Height(65)),
					"Increases your chakra to let your clones build faster.\nDoubles the speed to build monuments and upgrades until your next rebirth.");

				GUI.Label(new Rect(Width(20), Height(120), Width(400), Height(30)),
					"Is in use: " + App.State.PremiumBoni.ChakraPillV2InUse.ToString());
				GUI.Label(new Rect(Width(20), Height(150), Width(400), Height(30)),
					"You have: " + App.State.PremiumBoni.ChakraPillV2Count.ToString());

				AddPurchaseButton(440, 60, Purchase.ChakraPillRebirth, purchaseGP);
				AddPurchaseButton(440, 100, Purchase.ChakraPillRebirth10, purchaseGP10);
				
				App.State.GameSettings.AutoUseChakraV2 = GUI.Toggle(new Rect(Width(330), Height(150 + 4), Width(80), Height(25)),
					App.State.GameSettings.AutoUseChakraV2,
					new GUIContent("Auto", "If this is on, they are used automatically after every rebirth."));

				GUI.Label(new Rect(Width(580), Height(150), Width(32), Height(32)), imgChakraPillV2);
				if (GUI.Button(new Rect(Width(440), Height(150), Width(120), Height(32)), new GUIContent("Use 1")))
				{
					App.State.PremiumBoni.UseChakraPillRebirth();
				}

				marginTop += 180;
			}
			GUI.EndGroup();
		}

		/// <summary>
		/// Daily tab: free draw, daily and ad packs, crystal sacrifice and the once-a-day pet
		/// actions. While IndexToSelect is set or a new couple is being shown, the tab draws only
		/// that sub-view and returns.
		/// </summary>
		protected void ShowDailyUi(GUIStyle labelStyle)
		{
			if (IndexToSelect != -1)
			{
				SelectPet();
				return;
			}
			
			if (ShouldShowCouple)
			{
				ShowNewCouple();
				return;
			}
			
			// Rows advance by 40, or by 70 when a countdown row is added under a pack.
			int addHeight = 20;
			if (App.State.PremiumBoni.TimeForNextLuckyDraw < 0)
			{
				GUI.Label(new Rect(Width(20), Height(addHeight), Width(200), Height(25)),
					"Get your free draw now!");
				if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(32)),
					new GUIContent("Get free draw!")))
				{
					App.State.PremiumBoni.GetFreeLuckyDraw();
				}
			}
			else
			{
				GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
					"Time until your free draw is ready: "
					+ Conv.MsToGuiText(App.State.PremiumBoni.TimeForNextLuckyDraw.ToLong()));
			}

			addHeight += 40;
			GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(30)),
				"Ad Packs left: " + App.State.PremiumBoni.DailyAdPacks.GuiText);
			// With no ad packs left, "Buy more" switches the toolbar to the Special tab, where the
			// packs are sold.
			if (App.State.PremiumBoni.DailyAdPacks > 0)
			{
				if (App.State.PremiumBoni.TimeForNextAdPack < 0)
				{
					GUI.Label(new Rect(Width(580), Height(addHeight), Width(32), Height(32)), DailyPack);
					if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(32)),
						new GUIContent("Open Pack")))
					{
						App.State.PremiumBoni.GetDailyAdPack();
					}
				}
				else
				{
					addHeight += 30;
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"Time until the next pack arrives: "
						+ Conv.MsToGuiText(App.State.PremiumBoni.TimeForNextAdPack.ToLong()));
				}
			}
			else
			{
				if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(32)),
					new GUIContent("Buy more")))
				{
					CurrentTab = PurchaseType.Special;
				}
			}


			addHeight += 40;
			GUI.Label(new Rect(Width(20), Height(addHeight), Width(400), Height(30)),
				"Daily Packs left: " + App.State.PremiumBoni.DailyPackDays.GuiText);
			if (App.State.PremiumBoni.DailyPackDays > 0)
			{
				if (App.State.PremiumBoni.TimeForNextDailyPack < 0)
				{
					GUI.Label(new Rect(Width(580), Height(addHeight), Width(32), Height(32)), DailyPack);
					if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(32)),
						new GUIContent("Open Pack")))
					{
						App.State.PremiumBoni.GetDailyPack();
					}
				}
				else
				{
					addHeight += 30;
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"Time until the next pack arrives: "
						+ Conv.MsToGuiText(App.State.PremiumBoni.TimeForNextDailyPack));
				}
			}
			else
			{
				if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(32)),
					new GUIContent("Buy more")))
				{
					CurrentTab = PurchaseType.Special;
				}
			}

			addHeight += 40;
			// The crystal sacrifice row only appears once ChpCrystalSacrifice is set; it is used
			// once until HasSacrificedCrystals is cleared.
			if (App.State.Ext.ChpCrystalSacrifice)
			{
				if (App.State.Statistic.HasSacrificedCrystals)
				{
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"You can sacrifice crystals again after you get your free draw.");
				}
				else
				{
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"Sacrifice crystals for crystal power.");
					if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(30)),
						new GUIContent("Sacrifice", "Sacrifices your grade 1 crystals for crystal power.")))
					{
						SacrificeCrystals();
					}
				}

				addHeight += 40;
			}
			
			// Finds the Santa, Pignata and Cupid pets in one pass; the rows below read santa,
			// pignata and Cupid from this scan.
			Pet santa = null;
			Pet pignata = null;
			foreach (var pet in App.State.Ext.AllPets)
			{
				if (pet.TypeEnum == PetType.Santa)
				{
					santa = pet;
				}
				else if (pet.TypeEnum == PetType.Pignata)
				{
					pignata = pet;
				}else if (pet.TypeEnum == PetType.Cupid)
				{
					Cupid = pet;
				}
			}
			
			

			if (santa.IsUnlocked)
			{
				// Trading stops once 100 nothings have been traded today.
				if (App.State.Statistic.NothingsTradedToday >= 100)
				{
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"You can trade with " + santa.Name + " again after you get your free draw.");
				}
				else
				{
					// Looked up only to show the current count in the tooltip; a missing item
					// shows 0.
					Item nothing = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == Items.Nothing);
					CDouble nothingCount = 0;
					if (nothing != null)
						nothingCount = nothing.Count;
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"Trade nothings for chocolate with " + santa.Name + ".");
					if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(30)),
						new GUIContent("Trade",
							"Trades nothing for chocolate. Each nothing will give 1 + class level / 8 chocolate (maxed at 6). You can only trade 100 nothings per day at most.\nYou currently have " +
							nothingCount.GuiText + " nothings.")))
					{
						CDouble nothingsToTrade;
						CDouble chocoCount;
						CDouble chocomulti;
						Item nothingType = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == Items.Nothing);
						// Trades as many nothings as are left under the daily cap of 100. Example:
						// 250 nothings with 40 already traded today gives 60 to trade.
						if (nothingType != null && nothingType.Count > 0)
						{
							nothingsToTrade = nothingType.Count;
							if (nothingsToTrade > 100 - App.State.Statistic.NothingsTradedToday)
							{
								nothingsToTrade = 100 - App.State.Statistic.NothingsTradedToday;
							}

							if (nothingsToTrade <= 0)
							{
								GuiBase.ShowToast("You can trade 100 nothings per day at most. Please try again tomorrow.");
							}
							else
							{
								// Chocolate per nothing is 1 + class level / 8, clamped to 1..6.
								// Example: class level 16 gives 3, so 60 nothings give 180
								// chocolate.
								chocomulti = 1 + (santa.Dungeon.Class.Level / 8);
								chocomulti = Check.MinMax(chocomulti, 1, 6);
								chocoCount = chocomulti * nothingsToTrade;
								GuiBase.ShowDialog("Trade nothing for choco",
									"Do you want to trade " + nothingsToTrade.GuiText + " nothing for " + chocoCount.GuiText
									+ " chocolate?\nYou currently have " + nothingType.Count.GuiText + " nothings.",
									() =>
									{
										// Runs on confirmation with the values fixed at click
										// time: raises the daily total, adds chocolate and removes
										// the traded nothings.
										App.State.Statistic.NothingsTradedToday += nothingsToTrade;
										chocoCount = chocomulti * nothingsToTrade;
										App.State.Ext.Chocolate += chocoCount;
										nothingType.Count -= nothingsToTrade;
										GuiBase.ShowToast("You received " + chocoCount.GuiText + " chocolate!");
									}, () => { });
							}
						}

						else
						{
							GuiBase.ShowToast("You have nothing, but not the one you need!");
						}
					}

					GUI.Label(new Rect(Width(580), Height(addHeight - 10), Width(50), Height(50)), santa.Image);
				}

				addHeight += 40;
			}

			if (pignata.IsUnlocked)
			{
				// CanBashPignata allows one bash until it is set true again.
				if (!App.State.Statistic.CanBashPignata)
				{
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"You can bash " + pignata.Name + " again after you get your next free draw.");
				}
				else
				{
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"Bash " + pignata.Name + " for rebirth bacon.");
					if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(30)),
						new GUIContent("Bash", "Bashes open " + pignata.Name
						                                      + ". Don't worry it will just reform again to its usual form.\nGives you " +
						                       (10 + (pignata.Dungeon.Class.Level * 0.5)).ToIntFloor() + " rebirth bacon.")))
					{
						// Checked again on click, the flag being cleared before the reward is
						// added.
						if (!App.State.Statistic.CanBashPignata)
						{
							GuiBase.ShowToast("You already bashed it open today. Please try again tomorrow.");
						}
						else
						{
							App.State.Statistic.CanBashPignata = false;
							// 10 plus half the class level, floored; class level 7 gives 13.5, so
							// 13 rebirth bacon.
							var amount = (10 + (pignata.Dungeon.Class.Level * 0.5)).ToIntFloor();
							var newOPMat = new Item(Items.RebirthBacon){Count = amount};
							App.State.Ext.AddPetItem(newOPMat, amount);
							App.State.Statistic.PignataBashes++;
							// Setting ItemToShow shows the new bacon item to the player.
							GuiBase.ItemToShow = newOPMat;
						}
					}

					GUI.Label(new Rect(Width(580), Height(addHeight - 10), Width(50), Height(50)), pignata.Image);
				}

				addHeight += 40;
			}
			
			// The couple row only appears once Cupid is upgraded, and one couple can be made until
			// HasMadeCouple is cleared.
			if (Cupid.IsUpgraded)
			{
				if (App.State.Statistic.HasMadeCouple)
				{
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"You can make another couple after you get your next free draw.\nCurrent couples: " +
						App.State.Statistic.Couples.GuiText);
				}
				else
				{
					GUI.Label(new Rect(Width(20), Height(addHeight), Width(500), Height(50)),
						"Currently there are " + App.State.Statistic.Couples.GuiText + " couples.");
					if (GUI.Button(new Rect(Width(440), Height(addHeight), Width(120), Height(30)),
						new GUIContent("Make couple", "You will be able to select two pets without a couple which will make a couple.")))
					{
						if (App.State.Statistic.HasMadeCouple)
						{
							GuiBase.ShowToast("You already made a couple today. Please try again tomorrow.");	
						}
						else
						{
							// Entering the picker fills Partner1 next; AvailablePets is built
							// before SelectPet is first drawn.
							IndexToSelect = 1;
							CheckAvailablePets();
							SelectPet();
						}
					}
					GUI.Label(new Rect(Width(580), Height(addHeight - 10), Width(50), Height(50)), Cupid.Image);
				}
				addHeight += 40;
			}
		}

		/// <summary>
		/// Rebuilds the picker list with unlocked pets that have no partner and are not already
		/// Partner1 or Partner2. A null partner counts as PetType.None, which a pet without a
		/// partner type never equals here because it is compared to TypeEnum.
		/// </summary>
		private void CheckAvailablePets()
		{
			AvailablePets = new List<Pet>();
			PetType partner1 = PetType.None;
			PetType partner2 = PetType.None;
			if (Partner1 != null)
			{
				partner1 = Partner1.TypeEnum;
			}

			if (Partner2 != null)
			{
				partner2 = Partner2.TypeEnum;
			}
			
			foreach (var pet in App.State.Ext.AllPets)
			{
				if (pet.IsUnlocked && pet.Partner == PetType.None && pet.TypeEnum != partner1 && pet.TypeEnum != partner2)
				{
					AvailablePets.Add(pet);
				}
			}
		}


		/// <summary>
		/// Draws the partner picker: two partner slots, buttons to confirm or pick a random pair,
		/// and a scrollable grid of candidate pets. Clicking a grid pet fills the slot named by
		/// IndexToSelect and switches to the other slot.
		/// </summary>
		private void SelectPet()
		{
			const int left = 25;
			int top = 20;
			var msg = new GUIContent("Select\nPartner 1");
			// Once Partner1 is chosen, its slot shows the pet's image with its RTI bonus as
			// tooltip.
			if (Partner1 != null)
			{
				msg = new GUIContent(Partner1.Image, Partner1.RTIBonusDesc);
			}

			if (GUI.Button(new Rect(Width(left), Height(top), Width(75), Height(75)), msg))
			{
				IndexToSelect = 1;
				CheckAvailablePets();
			}

			// The second slot only appears after Partner1 has been chosen.
			if (Partner1 != null)
			{
				msg = new GUIContent("Select\nPartner 2");
				if (Partner2 != null)
				{
					msg = new GUIContent(Partner2.Image, Partner2.RTIBonusDesc);
				}

				if (GUI.Button(new Rect(Width(left + 100), Height(top), Width(75), Height(75)), msg))
				{
					IndexToSelect = 2;
					CheckAvailablePets();
				}
			}

			if (GUI.Button(new Rect(Width(220), Height(top), Width(160), Height(30)), "Make them a couple"))
			{
				if (Partner1 == null || Partner2 == null)
				{
					ShowToast("Please select both partners!");
				}
				else
				{
					// Confirming stores the daily flag, leaves the picker, links the two pets to
					// each other's type, shows the announcement and then recounts couples.
					App.State.Statistic.HasMadeCouple = true;
					IndexToSelect = -1;
					Partner1.Partner = Partner2.TypeEnum;
					Partner2.Partner = Partner1.TypeEnum;
					ShowNewCouple();
					App.State.Statistic.CheckCouples(App.State);
				}
			}

			if (GUI.Button(new Rect(Width(220), Height(top + 40), Width(160), Height(30)), "Set random Couple"))
			{
				// With exactly two candidates they are used in list order; with more, two
				// different random indexes are drawn, retrying the second until it differs from
				// the first.
				if (AvailablePets.Count == 2)
				{
					Partner1 = AvailablePets[0];
					Partner2 = AvailablePets[1];
				}
				else if (AvailablePets.Count > 2)
				{
					// Random.Range with int arguments excludes the upper bound, so the index stays
					// inside the list.
					var index1 = UnityEngine.Random.Range(0, AvailablePets.Count);
					var index2 = UnityEngine.Random.Range(0, AvailablePets.Count);
					while (index2 == index1)
					{
						index2 = UnityEngine.Random.Range(0, AvailablePets.Count);
					}

					Partner1 = AvailablePets[index1];
					Partner2 = AvailablePets[index2];
				}
				else
				{
					ShowToast("You need at least two possible pets.");
				}
			}
			
			GUI.Label(new Rect(Width(390), Height(top), Width(75), Height(75)), Cupid.Image);
			if (GUI.Button(new Rect(Width(570), Height(top), Width(80), Height(30)), "Back"))
			{
				IndexToSelect = -1;	
			}

			top += 100;
			// With no candidates the grid and its scroll view are skipped entirely, so no
			// EndScrollView is needed on this path.
			if (AvailablePets.Count == 0)
			{
				GUI.Label(new Rect(Width(left), Height(top + 10), Width(540), Height(90)),
					new GUIContent("No available pets. All pets are already couples.",
						""));
				return;
			}
			
			// The scroll content height is PetScrollHeight from the previous frame.
			PetsScrollPosition = TouchScrollView(new Rect(Width(0 ), Height(top), Width(640), Height(330)), PetsScrollPosition,
				new Rect(0, Height(top), Width(600), Height(PetScrollHeight)));
			// Lays the candidates out eight per row, each 75 units wide, moving 70 down after each
			// row.
			for (var i = 0; i < AvailablePets.Count; i += 8)
			{
				for (var multi = 0; multi < 8; multi++)
				{
					var petIndex = i + multi;
					if (petIndex >= AvailablePets.Count)
					{
						break;
					}

					var pet = AvailablePets[petIndex];
					// Locked pets are skipped but keep their grid position, leaving a gap.
					if (!pet.IsUnlocked)
					{
						continue;
					}

					if (GUI.Button(new Rect(Width(left + (multi * 75)), Height(top), Width(65), Height(65)),
						new GUIContent("", pet.RTIBonusDesc)))
					{
						// Picking alternates between the two slots: a click on slot 1 fills
						// Partner1 and moves to slot 2, and the next fills Partner2 and moves
						// back.
						if (IndexToSelect == 1)
						{
							Partner1 = pet;
							IndexToSelect = 2;
						}
						else
						{
							Partner2 = pet;
							IndexToSelect = 1;
						}
					}

					GUI.Label(new Rect(Width(left + 7 + (multi * 75)), Height(top + 2), Width(60), Height(60)),
						new GUIContent(pet.Image, ""));
					GUI.Label(new Rect(Width(left + 2 + (multi * 75)), Height(top + 46), Width(20), Height(20)),
						GetElementImage(pet.Dungeon.Element));
				}

				top += 70;
			}

			// The grid started at 120 inside the scroll area, so subtracting 100 leaves the rows'
			// height plus 20. Example: 10 pets make two rows, top ends at 260 and the height
			// stored is 160.
			PetScrollHeight = top - 100;
			GUI.EndScrollView();
		}

		/// <summary>
		/// Draws the new couple announcement with a heart behind the pet images. It sets
		/// ShouldShowCouple, so the Daily tab keeps showing it until OK clears both partners and
		/// the flag.
		/// </summary>
		private void ShowNewCouple()
		{
			marginTop = 30;
			ShouldShowCouple = true;
			// The heart texture is loaded on the first use and kept for later calls.
			if (Heart == null)
			{
				Heart = (Texture2D)Resources.Load("Gui/heart", typeof(Texture2D));
			}
			
			// When both slots hold the same pet type, the message says that pet became its own
			// partner and only one image is drawn.
			if (Partner1.TypeEnum == Partner2.TypeEnum)
			{
				GUI.Label(new Rect(Width(150), Height(marginTop+10), Width(540), Height(90)),
					new GUIContent(Partner1.Name + " has decided to become its own partner!",
						""));
				GUI.DrawTexture(new Rect(Width(100), Height(marginTop), Width(450), Height(450)), Heart);
				GUI.Label(new Rect(Width(270), Height(marginTop+140), Width(150), Height(150)), Partner1.Image);
			}
			else
			{
				GUI.Label(new Rect(Width(150), Height(marginTop+10), Width(540), Height(90)),
					new GUIContent(Partner1.Name + " and " + Partner2.Name + " has become a new couple!",
						""));
				GUI.DrawTexture(new Rect(Width(100), Height(marginTop), Width(450), Height(450)), Heart);
				GUI.Label(new Rect(Width(170), Height(marginTop+100), Width(150), Height(150)), Partner1.Image);
				GUI.Label(new Rect(Width(370), Height(marginTop+100), Width(150), Height(150)), Partner2.Image);
			}
			
			if (GUI.Button(new Rect(Width(570), Height(marginTop), Width(80), Height(30)), "OK"))
			{
				Partner1 = Partner2 = null;
				ShouldShowCouple = false;
			}
		}

		/// <summary>
		/// Ads tab: shows ad points and today's watch count, the Watch Ad button where ads are
		/// possible, and the list of rewards to buy with ad points. The stat rewards are hidden in
		/// some challenges and shrink as the multipliers approach their cap.
		/// </summary>
		protected void ShowAdUi(GUIStyle labelStyle)
		{
			// Android, Kongregate and R2Web are the platforms where ad watching is offered;
			// elsewhere the text only says points can be spent.
			bool isShowingAdsPossible = (App.CurrentPlatform == Platform.Android || App.CurrentPlatform == Platform.Kongregate || App.CurrentPlatform == Platform.R2Web);
			var top = 15;
			var left = 25;
			var message = "You currently have " + App.State.Ext.AdPoints.GuiText + " Ad points.";
			if (isShowingAdsPossible)
			{
				message += "\nFor every Ad you watch, you will receive 1 Ad point.";
			}
			else
			{
				message += "\nYou can spend them for rewards.";
			}

			GUI.Label(new Rect(Width(left), Height(top),
				Width(400), Height(60)), message);
			top += 35;
			var canWatch = false;
			if (isShowingAdsPossible)
			{
				// The daily limit is 20 ads.
				var limitHit = App.State.Ext.AdsWatched >= 20;
				// Branches are checked in order: remaining ad packs first, then platform
				// availability, then the daily limit, and only then is the Watch Ad button drawn.
				if (App.State.PremiumBoni.DailyAdPacks > 0)
				{
					GUI.Label(new Rect(Width(left), Height(top + 5),
						Width(500), Height(60)),
						"You still have " + App.State.PremiumBoni.DailyAdPacks + " daily ad packs left.");
				}
				else if ((App.CurrentPlatform == Platform.Android && (!canWatch || IsAdvertismentShown || HasModifyApp)) ||
				    (App.CurrentPlatform == Platform.Kongregate && !App.CanShowAds))
				{
					GUI.Label(new Rect(Width(left), Height(top + 5),
						Width(500), Height(60)), "Currently there are no Ads available. Please come back later.");
				}
				else if (limitHit)
				{
					GUI.Label(new Rect(Width(left), Height(top + 5),
							Width(500), Height(60)),
							"Ads are out for today. Getting your daily free draw will enable ads again.");
				}
				else if (!IsAdvertismentShown)
				{
					if (GUI.Button(new Rect(Width(left + 420), Height(top), Width(140), Height(28)),
						new GUIContent("Watch Ad")))
					{
						if (App.CurrentPlatform == Platform.Kongregate)
						{
							Kong.ShowIncentivizedAd();
						}
					}
				}
			}

			// The watched-count line is only shown while no daily ad packs are left.
			if (App.State.PremiumBoni.DailyAdPacks == 0)
			{
				top += 25;
				var addText = "";
				if (!isShowingAdsPossible)
					addText = " You can watch ads on Android.";
				GUI.Label(new Rect(Width(left), Height(top),
					Width(550), Height(60)),
					"You have watched " + App.State.Ext.AdsWatched + " / 20 ads today." + addText);
			}

			top += 35;

			// The stat multiplier rewards are not offered in UBC, PGC, UAC or RTI.
			if (!(App.State.Statistic.Challenge == ChallengeType.UBC ||
			      App.State.Statistic.Challenge == ChallengeType.PGC ||
			      App.State.Statistic.Challenge == ChallengeType.UAC ||
			      App.State.Statistic.Challenge == ChallengeType.RTI))
			{
				// Each single-purchase button stays available while its draw multiplier is below
				// 10,000,000,000.
				CDouble funTest = 10000000000L;
				if (App.State.Multiplier.DrawMultiPhysical < funTest)
					AddSpendPointsButton(ref top, Reward.physical, "Increase your Physical by 10% until you rebirth",
						1, "Maxed at " + funTest.GuiText + " and not useable in UBC / UAC");

				// The x20 button uses a lower limit, the cap divided by 6.11, so it disappears
				// before the single button does. It is drawn 30 above the current top because
				// AddSpendPointsButton already advanced top past the row it belongs to.
				if (App.State.Multiplier.DrawMultiPhysical < funTest / 6.11)
					AddSpend20PointsButton(top - 30, Reward.physical, 1);

				if (App.State.Multiplier.DrawMultiMystic < funTest)
					AddSpendPointsButton(ref top, Reward.mystic, "Increase your Mystic by 10% until you rebirth", 1,
						"Maxed at " + funTest.GuiText + " and not useable in UBC / UAC");

				if (App.State.Multiplier.DrawMultiMystic < funTest / 6.11)
					AddSpend20PointsButton(top - 30, Reward.mystic, 1);

				if (App.State.Multiplier.DrawMultiBattle < funTest)
					AddSpendPointsButton(ref top, Reward.battle, "Increase your Battle by 10% until you rebirth", 1,
						"Maxed at " + funTest.GuiText + " and not useable in UBC / UAC");

				if (App.State.Multiplier.DrawMultiBattle < funTest / 6.11)
					AddSpend20PointsButton(top - 30, Reward.battle, 1);

				// Creating rewards, including the all-stats one, are also left out in CBC.
				if (App.State.Multiplier.DrawMultiCreating < funTest && App.State.Statistic.Challenge != ChallengeType.CBC)
					AddSpendPointsButton(ref top, Reward.creating, "Increase your Creating by 10% until you rebirth", 1,
						"Maxed at " + funTest.GuiText + " and not useable in UBC / UAC");

				if (App.State.Multiplier.DrawMultiCreating < funTest / 6.11 && App.State.Statistic.Challenge != ChallengeType.CBC)
					AddSpend20PointsButton(top - 30, Reward.creating, 1);

				// The all-stats reward costs 3 points and needs all four multipliers below the
				// cap.
				if (App.State.Multiplier.DrawMultiPhysical < funTest
				    && App.State.Multiplier.DrawMultiMystic < funTest
				    && App.State.Multiplier.DrawMultiBattle < funTest
				    && App.State.Multiplier.DrawMultiCreating < funTest && App.State.Statistic.Challenge != ChallengeType.CBC)
					AddSpendPointsButton(ref top, Reward.all, "Increase all 4 stats by 10% until you rebirth", 3,
						"Maxed at " + funTest.GuiText);

				if (App.State.Multiplier.DrawMultiPhysical < funTest / 6.11
				    && App.State.Multiplier.DrawMultiMystic < funTest / 6.11
				    && App.State.Multiplier.DrawMultiBattle < funTest / 6.11
				    && App.State.Multiplier.DrawMultiCreating < funTest / 6.11 && App.State.Statistic.Challenge != ChallengeType.CBC)
					AddSpend20PointsButton(top - 30, Reward.all, 3);
			}

			// Worth 1200 times the value DivinityGainSec(true) returns; the larger option gives
			// 2.5 times that for 2 points. Both are skipped in DUC, OKBHC, UfCC and EMC.
			var div = App.State.DivinityGainSec(true) * 1200;
			if (App.State.Statistic.Challenge != ChallengeType.DUC &&
			    App.State.Statistic.Challenge != ChallengeType.OKBHC && App.State.Statistic.Challenge != ChallengeType.UfCC &&
			    App.State.Statistic.Challenge != ChallengeType.EMC)
			{
				AddSpendPointsButton(ref top, Reward.div1, "Get " + div.GuiText + " Divinity", 1);
				AddSpendPointsButton(ref top, Reward.div2, "Get " + (div * 2.5).GuiText + " Divinity", 2);
			}

			AddSpendPointsButton(ref top, Reward.creatingSpeed, "Adds 10 minutes of your offline 300% creating speed bonus", 2);

			AddSpendPointsButton(ref top, Reward.puny, "Get three Puny Food", 1);
			AddSpendPointsButton(ref top, Reward.strong, "Get three Strong Food", 2);
			AddSpendPointsButton(ref top, Reward.mighty, "Get three Mighty Food", 3);

			AddSpendPointsButton(ref top, Reward.lucky, "Get one Lucky Draw", 10);
		}

		/// <summary>
		/// Draws one ad-point reward row: a label with optional tooltip, then a buy button. If the
		/// player has enough points, the reward is applied and the cost deducted; either way top
		/// advances by 30 through the ref parameter, so the calls stack rows.
		/// </summary>
		protected static void AddSpendPointsButton(ref int marginTop, Reward reward, string text, CDouble pointCost,
			string description = "")
		{
			GUI.Label(new Rect(Width(25), Height(marginTop + 5), Width(400), Height(30)),
				new GUIContent(text, description));
			// Rounding the stored ad points before the comparison avoids a fractional balance just
			// under the cost failing the check.
			App.State.Ext.AdPoints.Round();
			if (GUI.Button(new Rect(Width(415), Height(marginTop), Width(110), Height(28)),
				new GUIContent("Buy for " + pointCost.ToInt())))
			{
				if (App.State.Ext.AdPoints >= pointCost)
				{
					switch (reward)
					{
						case Reward.physical:
							// Each single purchase multiplies the stat's draw multiplier by 1.1;
							// ten purchases give about 2.59 times.
							App.State.Multiplier.DrawMultiPhysical *= 1.1;
							GuiBase.ShowToast("Your Physical was increased by 10%!");
							break;
						case Reward.mystic:
							App.State.Multiplier.DrawMultiMystic *= 1.1;
							GuiBase.ShowToast("Your Mystic was increased by 10%!");
							break;
						case Reward.battle:
							App.State.Multiplier.DrawMultiBattle *= 1.1;
							GuiBase.ShowToast("Your Battle was increased by 10%!");
							break;
						case Reward.creating:
							App.State.Multiplier.DrawMultiCreating *= 1.1;
							GuiBase.ShowToast("Your Creating was increased by 10%!");
							break;
						case Reward.all:
							App.State.Multiplier.DrawMultiPhysical *= 1.1;
							App.State.Multiplier.DrawMultiMystic *= 1.1;
							App.State.Multiplier.DrawMultiCreating *= 1.1;
							App.State.Multiplier.DrawMultiBattle *= 1.1;
							GuiBase.ShowToast("All 4 stats were increased by 10%!");
							break;
						case Reward.div1:
							// Recomputed at purchase time, so the amount granted can differ from
							// the label if the gain rate changed between frames.
							var div = App.State.DivinityGainSec(true) * 1200;
							App.State.Divinity += div;
							App.State.Statistic.DivGainedSinceRebirthBought += div;
							GuiBase.ShowToast("You received " + div.GuiText + " divinity!");
							break;
						case Reward.div2:
							var divP = App.State.DivinityGainSec(true) * 1200 * 2.5;
							App.State.Divinity += divP;
							App.State.Statistic.DivGainedSinceRebirthBought += divP;
							GuiBase.ShowToast("You received " + divP.GuiText + " divinity!");
							break;
						case Reward.creatingSpeed:
							// 600000 ms is 10 minutes added to the creating speed bonus duration.
							App.State.CreatingSpeedBoniDuration += 600000;
							GuiBase.ShowToast("Your creating speed is increased to 300% for another 10 minutes!");
							break;
						case Reward.puny:
							App.State.Ext.PunyFood += 3;
							GuiBase.ShowToast("You received three Puny Food!");
							break;
						case Reward.strong:
							App.State.Ext.StrongFood += 3;
							GuiBase.ShowToast("You received three Strong Food!");
							break;
						case Reward.mighty:
							App.State.Ext.MightyFood += 3;
							GuiBase.ShowToast("You received three Mighty Food!");
							break;
						case Reward.lucky:
							App.State.PremiumBoni.LuckyDraws += 1;
							GuiBase.ShowToast("You received one Lucky Draw!");
							break;
						default:
							break;
					}

					// Points are deducted only after the reward has been applied.
					App.State.Ext.AdPoints -= pointCost;
				}
				else
				{
					ShowToast("You don't have enough Ad points!");
				}
			}

			marginTop += 30;
		}

		/// <summary>
		/// Draws the "Buy x 20" button next to a reward row: twenty times the single cost for one
		/// multiplication by 6.73. Example: a one-point stat costs 20 points and the all-stats
		/// reward costs 60. Twenty single purchases would multiply by 1.1 to the twentieth power,
		/// about 6.7275.
		/// </summary>
		protected static void AddSpend20PointsButton(int marginTop, Reward reward,
			CDouble pointCost)
		{
			pointCost *= 20;
			// Same rounding as in AddSpendPointsButton, so the balance compared is a whole number.
			App.State.Ext.AdPoints.Round();
			if (GUI.Button(new Rect(Width(535), Height(marginTop), Width(110), Height(28)),
				new GUIContent("Buy x 20")))
			{
				if (App.State.Ext.AdPoints >= pointCost)
				{
					switch (reward)
					{
						case Reward.physical:
							App.State.Multiplier.DrawMultiPhysical *= 6.73;
							GuiBase.ShowToast("Your Physical was increased by 673%!");
							break;
						case Reward.mystic:
							App.State.Multiplier.DrawMultiMystic *= 6.73;
							GuiBase.ShowToast("Your Mystic was increased by 673%!");
							break;
						case Reward.battle:
							App.State.Multiplier.DrawMultiBattle *= 6.73;
							GuiBase.ShowToast("Your Battle was increased by 673%!");
							break;
						case Reward.creating:
							App.State.Multiplier.DrawMultiCreating *= 6.73;
							GuiBase.ShowToast("Your Creating was increased by 673%!");
							break;
						case Reward.all:
							App.State.Multiplier.DrawMultiPhysical *= 6.73;
							App.State.Multiplier.DrawMultiMystic *= 6.73;
							App.State.Multiplier.DrawMultiCreating *= 6.73;
							App.State.Multiplier.DrawMultiBattle *= 6.73;
							GuiBase.ShowToast("All 4 stats were increased by 673%!");
							break;
					}

					App.State.Ext.AdPoints -= pointCost;
				}
				else
				{
					ShowToast("You don't have enough Ad points!");
				}
			}

			marginTop += 30;
		}

		/// <summary>
		/// Draws the lucky draw drop chances in two pairs of columns, filling the left pair first
		/// and the rest in the right pair, with a Back button that returns to the shop.
		/// </summary>
		private void ShowLuckyDrawInfo()
		{
			var x = 310;
			var y = 125;
			if (GUI.Button(new Rect(Width(x + 540), Height(y - 5), Width(60), Height(32)),
				new GUIContent("Back")))
			{
				ShouldShowLuckyDrawInfo = false;
			}

			GUI.Label(new Rect(Width(x), Height(y), Width(400), Height(600)),
				"Drop Chance from Lucky Draws");
			y += 35;

			// The info lists are built on demand the first time the page is shown.
			if (LuckyDraw.LuckyDrawInfo.Count == 0)
			{
				LuckyDraw.PossibleDraws(App.State);
				LuckyDraw.PossibleDraws(App.State);
			}

			// The left pair takes half the entries plus one. Example: 9 entries put indexes 0 to 4
			// on the left and 5 to 8 on the right. LuckyDrawInfoRight is read with the same index,
			// so both lists must be the same length.
			var extent = LuckyDraw.LuckyDrawInfo.Count / 2 + 1;
			for (var i = 0; i < extent; i++)
			{
				GUI.Label(new Rect(Width(x), Height(y), Width(400), Height(600)),
					LuckyDraw.LuckyDrawInfo[i]);
				GUI.Label(new Rect(Width(x + 200), Height(y), Width(400), Height(600)),
					LuckyDraw.LuckyDrawInfoRight[i]);
				y += 25;
			}

			// 160 is the starting 125 plus the 35 title offset, so the right column lines up with
			// the first left row.
			y = 160;
			for (var i = extent; i < LuckyDraw.LuckyDrawInfo.Count; i++)
			{
				GUI.Label(new Rect(Width(x + 300), Height(y), Width(400), Height(600)),
					LuckyDraw.LuckyDrawInfo[i]);
				GUI.Label(new Rect(Width(x + 520), Height(y), Width(400), Height(600)),
					LuckyDraw.LuckyDrawInfoRight[i]);
				y += 25;
			}
		}

		/// <summary>
		/// Rewards bought with ad points. AddSpendPointsButton handles every value;
		/// AddSpend20PointsButton only the four stats and all.
		/// </summary>
		protected enum Reward
		{
			physical,
			mystic,
			battle,
			creating,
			all,
			div1,
			div2,
			creatingSpeed,
			puny,
			strong,
			mighty,
			lucky
		}

		/// <summary>
		/// Turns every grade 1 crystal of the crystal factory into one crystal power; then it
		/// waits for the next free draw.
		/// </summary>
		private void SacrificeCrystals()
		{
			// Adds up the counts of all level 1 crystals across every factory module.
			CDouble count = 0;
			foreach (CrystalModule module in App.State.Ext.Factory.AllModules)
			{
				foreach (Crystal crystal in module.Crystals.Where(x => x.Level == 1))
				{
					count += crystal.Count;
					// Each stack is emptied after its count is added, so sacrificing twice in a
					// row gives nothing more the second time.
					crystal.Count = 0;
				}
			}
			// One crystal power per crystal; with 40 level 1 crystals, 40 crystal power is added.
			// The flag set next hides the button on the Daily tab.
			App.State.PremiumBoni.CrystalPower += count;
			App.State.Statistic.HasSacrificedCrystals = true;
			ShowToast("You sacrificed " + count.GuiText + " crystals for " + count.GuiText + " crystal power.");
		}
	}
}
