/*
 * Draws one row of controls that sets how many clones, or how many creations for divinity
 * generation, the + and - actions use. Show runs on every GUI pass and records the mode and the
 * cap in static fields, which SetValue and SetCountAfterButton read when a control changes the
 * count. The typed field, the preset buttons and MAX all store their result in GameSettings. The
 * presets come from the seven configured CloneButtons, or from a fixed row when that list has any
 * other length.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Gui;

namespace Assets.Scripts.Gui
{
	public class AreaCloneButtons : GuiBase
	{
		/// <summary>
		/// Show sets this before drawing any control, so both setters write to the setting for the
		/// current mode.
		/// </summary>
		static bool IsForDivGenCreations = false;
		/// <summary>
		/// Both setters clamp to this value. Show resets it each pass: to long.MaxValue for
		/// creations, otherwise to the current shadow clone maximum.
		/// </summary>
		static CDouble MaxValue = double.MaxValue;
		public static void Show(bool isForDivGenCreations = false)
		{
			IsForDivGenCreations = isForDivGenCreations;
			var labelStyle = UnityEngine.GUI.skin.GetStyle("Label");
			labelStyle.alignment = UnityEngine.TextAnchor.UpperLeft;
			labelStyle.fontSize = FontSize(16);
			var fieldStyle = UnityEngine.GUI.skin.GetStyle("TextField");
			fieldStyle.fontSize = FontSize(14);
			fieldStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;

			// This is read fresh each pass so the field shows the stored value. In creation mode,
			// DivGenCreatiosToAdd replaces it.
			var countToAdd = App.State.GameSettings.ClonesToAddCount.ToLong();
			var toolTip = new UnityEngine.GUIContent(
				"Clones to use",
				"Click on the buttons to the right or in the input field to change how many clones should be used when clicking on + or -.\nClicking this button shows a page to customize the clones each button to the right should use when you click it.");
			if (isForDivGenCreations)
			{
				MaxValue = long.MaxValue;
				countToAdd = App.State.GameSettings.DivGenCreatiosToAdd;
				toolTip = new UnityEngine.GUIContent(
					"Amount to add",
					"The number of creations you want to sacrifice and generate divinity out of it.\nClicking this button shows a page to customize the creations each button to the right should use when you click it.");
			}
			else
			{
				MaxValue = App.State.Clones.MaxShadowClones;
			}

			if (UnityEngine.GUI.Button(new UnityEngine.Rect(
				Width(25), Height(10), Width(120), Height(25)),
				toolTip))
			{
				MainUi.Instance.ShouldShowCloneEdit = !MainUi.Instance.ShouldShowCloneEdit;
			}

			int fieldX = 155;
			int fieldW = 100;
			// On Android the field is a button with text-field styling. Clicking it opens a number
			// input capped at MaxValue, and its result goes through SetValue.
			if (App.CurrentPlatform == Platform.Android)
			{
				var style = Gui.ChosenSkin.textField;
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(fieldX), Height(10), Width(fieldW), Height(25)),
					countToAdd.ToString(), style))
				{
					GuiBase.ShowNumberInput("Clones to add / remove", countToAdd, MaxValue,
						x =>
						{
							SetValue(x.ToDouble());
						},
						false);
				}
			}
			else
			{
				var countStr = UnityEngine.GUI.TextField(new UnityEngine.Rect(
					Width(fieldX), Height(10), Width(fieldW), Height(25)),
					countToAdd.ToString(), fieldStyle);
				long tmp = 0;
				// Text that does not parse leaves tmp at 0, so an emptied field stores 0. The
				// parsed value is written back on every pass.
				long.TryParse(countStr, out tmp);
				SetValue(tmp);
			}

			if (App.State.GameSettings.CloneButtons.Count == 0)
			{
				App.State.GameSettings.SetDefaultCloneButtons();
			}

			labelStyle.fontSize = FontSize(14);
			// Any other count falls back to the fixed row. With seven buttons, x runs 270, 319 …
			// 564, so the last button ends at 609, before MAX at 613.
			if (App.State.GameSettings.CloneButtons.Count == 7)
			{
				int x = 270;
				for (int i = 0; i < 7; i++)
				{
					var button = App.State.GameSettings.CloneButtons[i];
					if (UnityEngine.GUI.Button(new UnityEngine.Rect(
						Width(x), Height(10), Width(45), Height(25)),
						button.ButtonText))
					{
						SetCountAfterButton(button.Clones);
					}

					x += 49;
				}

				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(613), Height(10), Width(50), Height(25)),
					"MAX"))
				{
					SetValue(MaxValue);
				}
			}
			else
			{
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(270), Height(10), Width(45), Height(25)),
					"1"))
				{
					SetCountAfterButton(1);
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(319), Height(10), Width(45), Height(25)),
					"10"))
				{
					SetCountAfterButton(10);
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(368), Height(10), Width(45), Height(25)),
					"100"))
				{
					SetCountAfterButton(100);
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(417), Height(10), Width(45), Height(25)),
					"1K"))
				{
					SetCountAfterButton(1000);
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(466), Height(10), Width(45), Height(25)),
					"10K"))
				{
					SetCountAfterButton(10000);
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(515), Height(10), Width(45), Height(25)),
					"100K"))
				{
					SetCountAfterButton(100000);
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(564), Height(10), Width(45), Height(25)),
					"1M"))
				{
					SetCountAfterButton(1000000);
				}
				if (UnityEngine.GUI.Button(new UnityEngine.Rect(
					Width(613), Height(10), Width(50), Height(25)),
					"MAX"))
				{
					SetValue(MaxValue);
				}
			}

			// The skin's shared Label style was changed earlier, so its size is restored here.
			labelStyle.fontSize = FontSize(16);
		}

		/// <summary>
		/// Clamps the value to between 0 and MaxValue, then stores it for the current mode. Only
		/// the clone path sets UpdateTimeOneClone.
		/// </summary>
		static void SetValue(CDouble value)
		{
			if (value > MaxValue)
			{
				value = MaxValue;
			}
			if (value < 0) {
				value = 0;
			}
			if (IsForDivGenCreations)
			{
				App.State.GameSettings.DivGenCreatiosToAdd = value.ToLong();
			}
			else
			{
				App.State.GameSettings.ClonesToAddCount = value;
				MainUi.Instance.UpdateTimeOneClone = true;
			}
		}

		/// <summary>
		/// A left click sets the count to the button's amount, and a right click (button 1)
		/// subtracts that amount. The result is then kept between 1 and MaxValue. For example, a
		/// right click on 100 with 50 stored gives -50, which becomes 1.
		/// </summary>
		static void SetCountAfterButton(CDouble count)
		{
			CDouble newVal = 1;

			if (UnityEngine.Event.current.button == 1)
			{
				if (IsForDivGenCreations)
				{
					newVal = (CDouble)App.State.GameSettings.DivGenCreatiosToAdd - count;
				}
				else
				{
					newVal = App.State.GameSettings.ClonesToAddCount - count;
				}
			}
			else
			{
				newVal = count;
			}
			if (newVal <= 0)
			{
				newVal = 1;
			}
			else if (newVal > MaxValue)
			{
				newVal = MaxValue;
			}
			if (IsForDivGenCreations)
			{
				App.State.GameSettings.DivGenCreatiosToAdd = newVal.ToLong();
			}
			else
			{
				App.State.GameSettings.ClonesToAddCount = newVal;
			}
		}
	}
}
