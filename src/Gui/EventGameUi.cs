/*
 * Draws the beach event screen with Unity's immediate-mode GUI, and Show is called again for every
 * GUI pass. Show either lays out a grid of event elements through AddElement or, once an element
 * has been clicked, gives the whole pass to ShowElementToUpgrade. The selected element and its two
 * cost lists live in fields between passes. AddElement fills them on a click, the upgrade buttons
 * rebuild them after each upgrade, and Back clears the selection. Init must run before Show,
 * because it builds the panel texture and loads the beach background.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
	public class EventGameUi : GuiBase
	{
		public static EventGameUi Instance = new EventGameUi();
		/// <summary>
		/// Dark tint with alpha 150 of 255, used for the panel behind each element's level, speed
		/// and count.
		/// </summary>
		public static Color ElementBackgroundColor = new Color32(38, 37, 35, 150);
		private Texture2D Background;

		private GUIStyle LabelStyle;
		private Texture2D ElementBackground;

		/// <summary>
		/// When this is non-null, Show draws only the upgrade view for this element instead of the
		/// grid.
		/// </summary>
		private GameElement ElementToUpgrade;
		/// <summary>
		/// Cost lists for the next level and speed upgrade. They are rebuilt only on a click or
		/// after an upgrade, not on every pass, and each entry is Init-ed before it is drawn.
		/// </summary>
		private List<GameElement> UpgradeCostLevel;
		private List<GameElement> UpgradeCostSpeed;

		public void Init()
		{
			// The size passes through Width/Height scaling at the moment Init runs, so the panel
			// matches the scale in effect then.
			ElementBackground = MakeTex((int)Width(500f), (int)Height(34f), ElementBackgroundColor);
			Background = (Texture2D)Resources.Load("Gui/mv/bgs/beach", typeof(Texture2D));
            // Clearing the selection makes the screen reopen on the grid.
            ElementToUpgrade = null;
		}

		public void Show(int marginLeft, int marginTop)
		{
            // The style is fetched lazily because GUI.skin can only be used inside a GUI call.
            // GetStyle returns the skin's own Label style, so the size and weight changes below
            // affect every label drawn with it.
            if (LabelStyle == null)
            {
				LabelStyle = GUI.skin.GetStyle("Label");
            }

            // An open upgrade view replaces the grid for this pass and always uses a left margin
            // of 30, ignoring marginLeft.
            if (ElementToUpgrade != null)
            {
				ShowElementToUpgrade(30, marginTop);
                return;
            }

			// TimeLeftForEvent is in seconds and is scaled to milliseconds for MsToGuiText. For
			// example, 90 becomes 90000.
			string endInText = "The event will end in " + Conv.MsToGuiText(UpdateStats.TimeLeftForEvent * 1000);
            // Only a negative value swaps in the ended message, so at exactly zero the countdown
            // text is still shown.
            if (UpdateStats.TimeLeftForEvent < 0)
            {
				endInText = "The event ended now. You can't find anything anymore, but still see the stats for a while.";
            }

			GUI.Label(new Rect(Width(20), Height(marginTop), Width(700), Height(90)), "You can gather items on the beach (click on an item to upgrade).\n"+endInText);
			LabelStyle.fontStyle = FontStyle.Bold;

			EventGame gameEvent = App.State.EventGame;

			// The grid starts 50 below the intro text. The background is drawn first, then the
			// cells are shifted 5 right and 5 up.
			marginTop += 50;
			LabelStyle.fontSize = FontSize(12);
			GUI.DrawTexture(new Rect(Width(15), Height(marginTop), Width(650), Height(330)), Background);

			marginLeft += 5;
			marginTop -= 5;

            // Cells are 200 apart across and 75 apart down. The rows hold 3, 2, 3 and 2 elements,
            // with an extra 10 before the third row.
            int widthStep = 200;
            int heightStep = 75;
			// row 1
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.GreenSeaweed));
			marginLeft += widthStep;
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.BrownShell));
			marginLeft += widthStep;
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.PetStones));

			// greenstarfish
			marginTop += heightStep;
			// Steps back two columns, so the two-cell row starts at the left edge.
			marginLeft -= widthStep * 2;
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.GreenStarfish));
            marginLeft += widthStep;
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.EventCurrency));

			// row2
            marginLeft -= widthStep;
			marginTop += heightStep + 10;
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.BlueSeaweed));
            marginLeft += widthStep;
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.PurpleStarfish));
			marginLeft += widthStep;
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.Growth));

			marginTop += heightStep;
            marginLeft -= widthStep * 2;
			AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.BlueShell));
			marginLeft += widthStep;
            AddElement(marginLeft, marginTop, gameEvent.GetElement(ElementType.FreeExp));

			// Restores size 14 and normal weight on the shared Label style, so later labels are
			// not left bold at size 12.
			LabelStyle.fontSize = FontSize(14);
			LabelStyle.fontStyle = FontStyle.Normal;
		}

		/// <summary>
		/// Draws one grid cell: an icon with a hover tooltip, a progress bar, and a stats panel. A
		/// click stores the selection and its costs.
		/// </summary>
		void AddElement(int marginLeft, int marginTop, GameElement element)
		{
			string description = element.Description;
			            
			// The button is drawn with an empty GUIStyle, so it is invisible. It acts as a 65x65
			// click area over the icon and carries the tooltip with the per-hour and until-end
			// figures.
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 20), Width(65), Height(65)), new GUIContent(element.Image, description));
			if (GUI.Button(new Rect(Width(marginLeft), Height(marginTop), Width(65), Height(65)), new GUIContent("", description + "\n" + 
			element.Name + " per hour: " + element.EPH.ToGuiText(false)+"\n"+
			element.Name + " until event end: " + element.EPE.ToGuiText(false)+"\n" +
			"\nClick to upgrade"),
			new GUIStyle()))
			{
                // The flag selects which cost is built: true gives the speed cost and false the
                // level cost, each for the element's current value.
                UpgradeCostSpeed = element.GetUpgradeCost(element.GeneratorSpeed, true);
                UpgradeCostLevel = element.GetUpgradeCost(element.GeneratorLevel, false);

                foreach (GameElement upgradeCostSpeed in UpgradeCostSpeed)
                {
					upgradeCostSpeed.Init();
                }
                foreach (GameElement upgradeCostLevel in UpgradeCostLevel)
                {
                    upgradeCostLevel.Init();
                }

                // The rest of the grid still draws in this pass. The upgrade view appears from the
                // next Show call.
                ElementToUpgrade = element;
			}

			marginLeft += 60;

            // Growth, PetStones and FreeExp get a 72-high panel instead of 54, because their
            // longer total line wraps inside a narrow box.
            int height = 54;
			if (element.Type == ElementType.Growth || element.Type == ElementType.PetStones || element.Type == ElementType.FreeExp)
			{
				height = 72;
			}
			marginTop += 10;
            // The bar fill is CurrentDuration / TotalDuration. For example, 3000 of 4000 gives
            // 0.75.
            CreateProgressBar((marginLeft-5), marginTop, 120f, 20f, (element.CurrentDuration / element.TotalDuration).Double, element.Name, element.ProgressText, progressBg, progressFgGreen);
			marginTop += 7;

			GUI.DrawTexture(new Rect(Width(marginLeft - 5), Height(marginTop+7), Width(120), Height(height)), ElementBackground);
			marginTop += 5;


			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(100), Height(75)), new GUIContent("Level:", ""));
			GUI.Label(new Rect(Width(marginLeft + 45), Height(marginTop), Width(120), Height(75)), new GUIContent(element.GeneratorLevel.GuiText, ""));
			marginTop += 18;

			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(100), Height(75)), new GUIContent("Speed:", ""));
			GUI.Label(new Rect(Width(marginLeft + 45), Height(marginTop), Width(120), Height(40)), new GUIContent(element.GeneratorSpeed.GuiText, ""));
			marginTop += 18;

			// The three resource types show a running total line, and every other type shows a
			// Count label beside its value.
			if (element.Type == ElementType.Growth)
			{
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(100), Height(60)), new GUIContent("Total growth gained: " + element.Count.GuiText, ""));
			}
			else if (element.Type == ElementType.PetStones)
			{
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(110), Height(60)), new GUIContent("Total pet stones gained: " + element.Count.GuiText, ""));
			}
			else if (element.Type == ElementType.FreeExp)
			{
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(110), Height(60)), new GUIContent("Total free exp gained: " + element.Count.GuiText, ""));
			}
			else
			{
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(100), Height(75)), new GUIContent("Count:", ""));
				GUI.Label(new Rect(Width(marginLeft + 45), Height(marginTop), Width(100), Height(75)), new GUIContent(element.Count.GuiText, ""));
			}
		}

		/// <summary>
		/// Shows details for the selected element. The level upgrade button is always shown, and
		/// the speed upgrade button only while speed is below 10.
		/// </summary>
		private void ShowElementToUpgrade(int marginLeft, int marginTop)
		{
			// Back clears the selection and returns at once, so nothing else is drawn this pass
			// and the grid comes back on the next call.
			if (GUI.Button(new Rect(Width(marginLeft+550), Height(marginTop), Width(60), Height(30)), new GUIContent("Back")))
            {
				ElementToUpgrade = null;
                return;
            }
            
			GameElement element = ElementToUpgrade;

			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(180), Height(30)), new GUIContent("Upgrade "+element.Name, ""));
			marginTop += 25;
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(120), Height(120)), new GUIContent(element.Image));
            
			marginLeft += 150;
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(450), Height(100)), new GUIContent(element.Description, ""));

			marginTop += 60;
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 5), Width(250), Height(75)), new GUIContent("Level (= count per production): " + element.GeneratorLevel.GuiText, ""));
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop+25), Width(100), Height(75)), new GUIContent("Speed: " + element.GeneratorSpeed.GuiText, ""));
			// Speed 10 is the cap. At 10 or more, "(maxed)" is shown and the speed button and its
			// costs are skipped.
			if (element.GeneratorSpeed >= 10)
			{
				GUI.Label(new Rect(Width(marginLeft + 60), Height(marginTop + 25), Width(100), Height(75)), new GUIContent(" (maxed)", ""));
			}
			GUI.Label(new Rect(Width(marginLeft + 200), Height(marginTop + 25), Width(250), Height(30)), new GUIContent("Time per production: " + Conv.MsToGuiText(element.TotalDuration, includeMs:true), ""));

			if (element.Type == ElementType.Growth)
			{
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 45), Width(200), Height(60)), new GUIContent("Total growth gained: " + element.Count.GuiText, ""));
			}
			else if (element.Type == ElementType.PetStones)
			{
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 45), Width(200), Height(60)), new GUIContent("Total pet stones gained: " + element.Count.GuiText, ""));
			}
			else if (element.Type == ElementType.FreeExp)
			{
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 45), Width(200), Height(60)), new GUIContent("Total free exp gained: " + element.Count.GuiText, ""));
			}
			else
			{
				GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 45), Width(200), Height(75)), new GUIContent("Count: " + element.Count.GuiText, ""));
			}

            marginTop += 85;
            // The level cost list is rebuilt and Init-ed right after the upgrade, so the costs
            // drawn below already show the next upgrade in this same pass.
            if (GUI.Button(new Rect(Width(marginLeft), Height(marginTop), Width(120), Height(25)), new GUIContent("Upgrade Level", "Increases the count per cycle by 1.")))
            {
                element.UpgradeLevel(App.State.EventGame, App.State);
                UpgradeCostLevel = element.GetUpgradeCost(element.GeneratorLevel, false);
                foreach (GameElement upgradeCost in UpgradeCostLevel)
                {
                    upgradeCost.Init();
                }
            }
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 35), Width(40), Height(40)), new GUIContent("Cost:", ""));

            // Remembered so the speed column starts at the same height as the level column.
            int startTop = marginTop;
            marginTop += 20;
            foreach (GameElement upgradeCost in UpgradeCostLevel)
            {
                // Each cost row shows the required amount, then the amount of that element the
                // player holds now, in parentheses.
                CDouble elementCountForCurrency = (CDouble)App.State.EventGame.GetElementCount(upgradeCost.Type, App.State);
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 40), Width(40), Height(40)), new GUIContent(upgradeCost.Image, ""));
                GUI.Label(new Rect(Width(marginLeft + 40), Height(marginTop + 45), Width(250), Height(75)), new GUIContent(" * " + upgradeCost.Count.GuiText + " (" + elementCountForCurrency.GuiText + ")", ""));
                marginTop += 30;
            }

            if (element.GeneratorSpeed < 10)
            {
				// The speed column sits 200 to the right of the level column.
				int wLeft = marginLeft + 200;
				marginTop = startTop;
				if (GUI.Button(new Rect(Width(wLeft), Height(marginTop), Width(120), Height(25)), new GUIContent("Upgrade Speed", "Increases the production speed by 20%.")))
				{
					element.UpgradeSpeed(App.State.EventGame, App.State);
					// Rebuilt right away for the new speed, in the same way as the level cost
					// above.
					UpgradeCostSpeed = element.GetUpgradeCost(element.GeneratorSpeed, true);
					foreach (GameElement upgradeCost in UpgradeCostSpeed)
					{
						upgradeCost.Init();
					}
				}
				GUI.Label(new Rect(Width(wLeft), Height(marginTop + 35), Width(40), Height(40)), new GUIContent("Cost:", ""));

				marginTop += 20;
				foreach (GameElement upgradeCost in UpgradeCostSpeed)
				{
					CDouble elementCountForCurrency = (CDouble)App.State.EventGame.GetElementCount(upgradeCost.Type, App.State);
					GUI.Label(new Rect(Width(wLeft), Height(marginTop + 40), Width(40), Height(40)), new GUIContent(upgradeCost.Image, ""));
					GUI.Label(new Rect(Width(wLeft+40), Height(marginTop + 45), Width(250), Height(75)), new GUIContent(" * " + upgradeCost.Count.GuiText + " (" + elementCountForCurrency.GuiText + ")", ""));
					marginTop += 30;
				}
            }
        }
	}
}
