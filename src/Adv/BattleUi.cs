/*
 * Draws the adventure screen with Unity's immediate-mode GUI through the shared Instance. Show
 * resets the shared label style and loads the background on first use. It then draws an area
 * notice when no area is set, and the battle otherwise. The battle view reads the player, enemies
 * and damage texts from App.State.Adventure. Its Flee and Ok buttons change that state, which
 * decides what the next call draws.
 */
using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;

namespace Assets.Scripts.Adv {
	public class BattleUi : Gui.GuiBase {
		public static BattleUi Instance = new BattleUi();
		Texture2D Background;
		public AdvEquip EquipToShow;

		public void Show(int marginTop){
			LabelStyle.fontStyle = FontStyle.Normal;
			LabelStyle.alignment = TextAnchor.UpperLeft;
			LabelStyle.fontSize = FontSize(16);
			int marginLeft = 10;
			// SetBackground runs again on later calls only while the field is still null.
			if(Background == null){
				SetBackground();
			}

			if(App.State.Adventure.CurrentArea == null) {
				ShowSelectAreas(marginLeft, marginTop);
			}
			else {
				ShowBattle(marginLeft, marginTop);
			}
		}

		public void Init() {
		}

		void SetBackground(){
			this.Background = (Texture2D)Resources.Load("Gui/mv/bgs/beach", typeof(Texture2D));
		}

		void ShowSelectAreas(int marginLeft, int marginTop) {
			GUI.Label(new Rect(Width(30), Height(marginTop), Width(500), Height(100)), "The adventure mode is not implemented yet, will be out soon!(™)");
		}

		void ShowBattle(int marginLeft, int marginTop) {
			marginLeft = 80;
			Adventure adv = App.State.Adventure;
			AdvBattleCharacter Player = App.State.Adventure.Player;
			// While the first-loss message is pending, it replaces the whole battle view, Flee
			// button included.
			if(adv.ShouldShowFirstLossMsg){
				ShowFirstLoss(marginLeft, marginTop);
				return;
			}

			//Battle stuff
			GUI.DrawTexture(new Rect(Width(15), Height(88), Width(650), Height(388)), Background);

			if(GUI.Button(new Rect(Width(550), Height(marginTop), Width(80), Height(30)), new GUIContent("Flee"))) {
				// Clearing the area makes the next Show draw the area notice. Returning here skips
				// drawing the rest of a battle that has been left.
				App.State.Adventure.CurrentArea = null;
				return;
			}
			marginTop += 60;

			// The hero image follows the player's animation offset, shifted 110 right. w is reused
			// below for enemy images and the searching label.
			int w = (int) Player.CurrentAnim.PosLeft + 110;



			bool isRegening = Player.CurrentSkillName.Contains("Recovering");

			CreateProgressBar(marginLeft, marginTop, 100, 25, Player.GetHPPercent(), Player.HP.GuiText + " / " + Player.MaxHp().GuiText, "", progressBg, progressFgRed);

			HeroImage.ShowImage(w, marginTop + 15, 120);

			if(isRegening){
				CreateProgressBar(marginLeft, marginTop + 200, 120, 40, Player.GetAttacktimePercent(), Player.CurrentSkillName, Player.CurrentSkillDescription, progressBg, progressFgBlue);
			}
			else {
				CreateProgressBar(marginLeft, marginTop + 200, 120, 25, Player.GetAttacktimePercent(), Player.CurrentSkillName, Player.CurrentSkillDescription, progressBg, progressFgBlue);
			}

			marginTop = 360;


				// Each enemy gets an HP bar 20 above its TopPos, its image offset left by its
				// animation position, and a skill bar 110 below TopPos.
				foreach(AdvBattleCharacter enemy in adv.CurrentEnemies) {
					CreateProgressBar(enemy.LeftPos, enemy.TopPos - 20, 100, 25, enemy.GetHPPercent(), enemy.HP.GuiText + " / " + enemy.MaxHp().GuiText, "", progressBg, progressFgRed);

					w = enemy.LeftPos - (int) enemy.CurrentAnim.PosLeft;
					GUI.Label(new Rect(Width(w), Height(enemy.TopPos), Width(120), Height(120)), enemy.Image);

					CreateProgressBar(enemy.LeftPos, enemy.TopPos + 110, 120, 25, enemy.GetAttacktimePercent(), enemy.CurrentSkillName, enemy.CurrentSkillDescription, progressBg, progressFgBlue);
				}

			// With no enemies the loop never ran, so w still holds the player's image position.
			// The label sits 300 to its right at height 360 + 150 = 510.
			if(adv.CurrentEnemies.Count == 0 && !isRegening) {
				GUI.Label(new Rect(Width(w + 300), Height(marginTop + 150), Width(120), Height(120)), "Searching for enemy...");
			}

			//Damage text:
			LabelStyle.fontSize = FontSize(30);
			// The label style is shared, so size, weight and colour are put back after the loop.
			// Show resets size and weight at its start but not colour.
			LabelStyle.fontStyle = FontStyle.Bold;
			LabelStyle.normal.textColor = Color.red;
			foreach(BattleAnim damageText in adv.DamageTexts) {
					GUI.Label(new Rect(Width(damageText.PosLeft - 20), Height(damageText.PosTop + 50), Width(200), Height(120)), damageText.Text);
			}
			LabelStyle.normal.textColor = Gui.Gui.MainColor;
			LabelStyle.fontSize = FontSize(16);
			LabelStyle.fontStyle = FontStyle.Normal;
		}

		/// <summary>
		/// EquipToShow must be set before ShouldShowFirstLossMsg is raised, since its Image and
		/// Name are read here.
		/// </summary>
		void ShowFirstLoss(int marginLeft, int marginTop) {
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 20), Width(500), Height(120)), "Your adventuring clone actually lost against a slime, the weakest enemy in the multiverse!\n" +
			"Is it unbeatable?\nYes maybe at level 1 and bare-handed. " +
			"But don't worry, here is some help for you, an extra special overpowered weapon to easily kill slimes!");
			marginTop += 100;

			//Show item:
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(120), Height(120)), EquipToShow.Image);
			marginTop += 100;
			GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(500), Height(120)), "You obtained " + EquipToShow.Name + "!\n" + "You can equip it in the inventory page.");
			marginTop += 60;

			if(GUI.Button(new Rect(Width(marginLeft + 220), Height(marginTop), Width(80), Height(25)), new GUIContent("Ok"))){
				// Clearing the flag ends this screen from the next call on, so the reward is added
				// once. The player is then sent to the inventory tab to equip it.
				App.State.Adventure.ShouldShowFirstLossMsg = false;
				AdventureUi.CurrentTab = AdvTab.Inventory;
				App.State.Adventure.OwnedEquips.Add(EquipToShow);
			}
		}
	}
}
