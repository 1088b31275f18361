/*
 * Draws the pet card mini game screen with Unity's immediate-mode GUI, so every method here runs
 * again on every GUI pass and both draws and handles clicks in the same call. Show is the single
 * entry point. It advances two frame-based timers and then draws exactly one of these views: the
 * info text, the trading screen, the deck editor, the opponent list, the statistics menu, or the
 * running or finished battle. The info, trading and deck views keep themselves open by setting
 * their own flag when drawn, and their Back buttons clear that flag. Game rules live in
 * PetCardBattle; this class only places cards, waits between turns, and moves trading points and
 * food in App.State.
 */
using System.Linq;
using UnityEngine;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Gui
{
	public class PetCardUi : GuiBase
	{
		/// <summary>
		/// Shared singleton; the textures, timers and the current battle all live on this instance,
		/// so every caller sees the same screen state.
		/// </summary>
		public static PetCardUi Instance = new PetCardUi();
		/// <summary>
		/// Static and shared by the info view and the deck editor, so the scroll offset of one view
		/// carries over into the other.
		/// </summary>
		private static Vector2 ScrollPosition = Vector2.zero;

		// images

		private Texture2D ButtonOpponent;
		private Texture2D ButtonPlayer;
		private Texture2D ButtonPlayerSelected;

		private Texture2D BgImage;
		private Texture2D HeaderImage;
		private Texture2D ButtonField;
		private Texture2D ButtonFieldSelected;
		private Texture2D ButtonPlayerNot;
		private Texture2D PunyFood;
		private Texture2D StrongFood;
		private Texture2D MightyFood;
		private Texture2D Checked;
		private Texture2D NotChecked;

		private Texture2D Zero;
		private Texture2D One;
		private Texture2D Two;
		private Texture2D Three;
		private Texture2D Four;
		private Texture2D Five;
		private Texture2D Six;
		private Texture2D Seven;
		private Texture2D Eight;
		private Texture2D Nine;
		private Texture2D Ten;
		private Texture2D Plus;

		public void Init(GameState state)
		{
			// Loads every texture from a Resources folder. Show checks BgImage for null to decide
			// whether this method has run yet, so it must stay assigned here.
			BgImage = (Texture2D)Resources.Load("Gui/BgPetCards", typeof(Texture2D));
			HeaderImage = (Texture2D)Resources.Load("Gui/petcards", typeof(Texture2D));
			ButtonOpponent = (Texture2D)Resources.Load("Gui/card_opponent", typeof(Texture2D));
			ButtonPlayer = (Texture2D)Resources.Load("Gui/card_player", typeof(Texture2D));
			ButtonPlayerSelected = (Texture2D)Resources.Load("Gui/card_player_selected", typeof(Texture2D));
			ButtonField = (Texture2D)Resources.Load("Gui/empty", typeof(Texture2D));
			ButtonFieldSelected = (Texture2D)Resources.Load("Gui/card_select", typeof(Texture2D));
			ButtonPlayerNot = (Texture2D)Resources.Load("Gui/card_notInDeck", typeof(Texture2D));
			PunyFood = (Texture2D)Resources.Load("Gui/pets/food_puny", typeof(Texture2D));
			StrongFood = (Texture2D)Resources.Load("Gui/pets/food_strong", typeof(Texture2D));
			MightyFood = (Texture2D)Resources.Load("Gui/pets/food_mighty", typeof(Texture2D));

			Checked = (Texture2D)Resources.Load("Gui/check", typeof(Texture2D));
			NotChecked = (Texture2D)Resources.Load("Gui/check_not", typeof(Texture2D));

			Zero = (Texture2D)Resources.Load("Gui/0", typeof(Texture2D));
			One = (Texture2D)Resources.Load("Gui/1", typeof(Texture2D));
			Two = (Texture2D)Resources.Load("Gui/2", typeof(Texture2D));
			Three = (Texture2D)Resources.Load("Gui/3", typeof(Texture2D));
			Four = (Texture2D)Resources.Load("Gui/4", typeof(Texture2D));
			Five = (Texture2D)Resources.Load("Gui/5", typeof(Texture2D));
			Six = (Texture2D)Resources.Load("Gui/6", typeof(Texture2D));
			Seven = (Texture2D)Resources.Load("Gui/7", typeof(Texture2D));
			Eight = (Texture2D)Resources.Load("Gui/8", typeof(Texture2D));
			Nine = (Texture2D)Resources.Load("Gui/9", typeof(Texture2D));
			Ten = (Texture2D)Resources.Load("Gui/10", typeof(Texture2D));
			Plus = (Texture2D)Resources.Load("Gui/plus", typeof(Texture2D));

			// A player with no cards gets the starting set, so the deck editor and a battle never
			// start from an empty list.
			if (state.Ext.PetCards.Count == 0) // Fill deck with the initial cards
			{
				state.Ext.PetCards = PetCard.Initial();
			}
			
			// Replaces any battle in progress with a fresh, unstarted one.
			Battle = new PetCardBattle();
		}

		/// <summary>
		/// Maps a card value to its digit texture. Values 0 to 9 get their own image; any other
		/// value, including 10, anything above it and any negative number, falls through to the Ten
		/// image.
		/// </summary>
		private Texture2D NumberImage(int number)
		{
			if (number == 0)
				return Zero;

			if (number == 1)
				return One;

			if (number == 2)
				return Two;

			if (number == 3)
				return Three;

			if (number == 4)
				return Four;

			if (number == 5)
				return Five;

			if (number == 6)
				return Six;

			if (number == 7)
				return Seven;

			if (number == 8)
				return Eight;

			if (number == 9)
				return Nine;

			return Ten;
		}

		public void Show()
		{
			// Loads textures on first use, so callers do not need to call Init before the first
			// draw.
			if (BgImage == null)
				Init(App.State);

			// These two are the skin's shared styles. Alignment and text colour changes made below
			// affect every later label and button, so the code sets them back after use.
			GUIStyle label = GUI.skin.GetStyle("Label");
			GUIStyle button = GUI.skin.GetStyle("Button");
			GUIStyle fieldStyle = new GUIStyle();
			fieldStyle.normal.background = ButtonField;
			// The highlighted background of an empty field appears on hover, which shows where the
			// selected card would go.
			fieldStyle.onNormal.background = ButtonFieldSelected;
			fieldStyle.hover.background = ButtonFieldSelected;

			GUIStyle playerStyle = new GUIStyle();
			playerStyle.normal.background = ButtonPlayer;
			playerStyle.onNormal.background = ButtonPlayerSelected;
			playerStyle.hover.background = ButtonPlayerSelected;

			GUIStyle opponentStyle = new GUIStyle();
			opponentStyle.normal.background = ButtonOpponent;
			// All three states use the same texture, so opponent cards do not react to hover or
			// toggling.
			opponentStyle.onNormal.background = ButtonOpponent;
			opponentStyle.hover.background = ButtonOpponent;

			label.alignment = TextAnchor.UpperLeft;
			label.fontSize = FontSize(16);
			playerStyle.fontSize = FontSize(16);


			int x = 50;
			// Every view is laid out from a fixed top offset of 200 and moves MarginTop down as it
			// draws rows.
			MarginTop = 200;

			// The timers advance before the early returns below, so a pending opponent move or
			// combo still finishes while the player has a submenu open.
			if (TurnTimer > 0)
				DelayedOpponentTurn();

			if (ComboTimer > 0)
				CheckCombo();

			// These flags are set by the view methods themselves, so once a menu button has opened
			// a view it stays visible on later frames until its Back button clears the flag.
			if (ShouldShowInfo)
			{
				ShowInfo();
				return;
			}

			if (ShouldShowTrading)
			{
				ShowTrading();
				return;
			}

			if (ShouldEditDeck)
			{
				EditDeck();
				return;
			}

			/// "Select Opponent"
			if (Battle.ShouldSelectOpponent)
			{
				if (GUI.Button(new Rect(Width(750), Height(MarginTop), Width(80), Height(30)), new GUIContent("Back")))
					Battle.ShouldSelectOpponent = false;

				var count = 0;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(200), Height(25)), "Select opponent");

				// Lists one button per non-player creation, using the god that creation is linked
				// to.
				foreach (var item in App.State.AllCreations)
				{
					if (item.TypeEnum == Creation.CreationType.Player)
						continue;

					var god = item.GodToDefeat;
					var text = god.CardsText;

					// Builds the tooltip text lazily when it is still empty. The local text copy
					// is taken before this call, so the tooltip shows it only from the next frame
					// on.
					if (string.IsNullOrEmpty(text))
						god.UpdateCardsText();

					// Green marks gods whose cards the player already owns in full. The colour is
					// reset after each button because the style is shared.
					if (god.MissingCards == 0)
						button.normal.textColor = Color.green;

					if (GUI.Button(new Rect(Width(x + 150), Height(MarginTop), Width(150), Height(30)), new GUIContent(god.Name, "Possible cards: \n" + text)))
					{
						// A new battle object is created for each pick, so nothing from the
						// previous match carries over.
						Battle = new PetCardBattle();
						Battle.Start(App.State, god.TypeEnum);

						// 50% chance to get opponent start
						if (Random.Range(0, 100) >= 50)
							TurnTimer = 100;
					}

					button.normal.textColor = Gui.MainColor;

					MarginTop += 30;
					count++;

					// Buttons are 30 units apart and wrap to a new column 160 units to the right
					// after the 10th and the 20th entry. Every entry from the 21st on stays in the
					// third column.
					if (count == 10)
					{
						MarginTop = 200;
						x += 160;
					}

					if (count == 20)
					{
						MarginTop = 200;
						x += 160;
					}
				}

				return;
			}

			// Before a battle, the screen shows a statistics column on the left and the main menu
			// buttons on the right.
			if (!Battle.IsStarted)
			{
				// Captions go at x 250 and their values at x 370, both starting at MarginTop 280
				// and moving down 30 per row so each value lines up with its caption.
				x = 250;
				MarginTop = 280;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(120), Height(25)), "Games Played:");
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(120), Height(25)), "Games Won:");
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(120), Height(25)), "Games Lost:");
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(120), Height(25)), "Total Score:");
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(120), Height(25)), "Average Score:");
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(120), Height(25)), "Trading Points:");

				x = 370;
				MarginTop = 280;

				label.alignment = TextAnchor.UpperRight;
				var played = App.State.Statistic.TotalCardBattlesLost + App.State.Statistic.TotalCardBattlesWon;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(70), Height(25)), played.GuiText);
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(70), Height(25)), App.State.Statistic.TotalCardBattlesWon.GuiText);
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(70), Height(25)), App.State.Statistic.TotalCardBattlesLost.GuiText);
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(70), Height(25)), App.State.Statistic.TotalCardBattleScore.GuiText);
				MarginTop += 30;

				// Guards the division below. With no games played the average shows total score
				// divided by 1 instead of failing.
				if (played == 0)
					played = 1;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(70), Height(25)), (App.State.Statistic.TotalCardBattleScore / played).GuiText);
				MarginTop += 30;
				GUI.Label(new Rect(Width(x), Height(MarginTop), Width(70), Height(25)), App.State.Statistic.CardTradingPoints.GuiText);
				label.alignment = TextAnchor.UpperLeft;

				// right panel: main menu buttons

				MarginTop = 200;
				x = 500;
				GUI.Label(new Rect(Width(x - 100), Height(MarginTop), Width(146), Height(38)), HeaderImage);
				MarginTop += 80;

				if (GUI.Button(new Rect(Width(x), Height(MarginTop), Width(180), Height(30)), new GUIContent("Info")))
				{
					ShowInfo();
				}

				MarginTop += 40;

				if (GUI.Button(new Rect(Width(x), Height(MarginTop), Width(180), Height(30)), new GUIContent("Edit Deck")))
				{
					// Sorts the whole collection by the sum of its four values, weakest first,
					// each time the editor is opened. The sort is saved back into the game state.
					App.State.Ext.PetCards = App.State.Ext.PetCards.OrderBy(p => p.Bottom + p.Left + p.Right + p.Top).ToList();
					// Draws the editor once in this frame. Its flag keeps it open on later frames.
					EditDeck();
				}
				
				MarginTop += 40;

				if (GUI.Button(new Rect(Width(x), Height(MarginTop), Width(180), Height(30)), new GUIContent("Trade Points")))
				{
					ShowTrading();
				}

				MarginTop += 40;

				if (GUI.Button(new Rect(Width(x), Height(MarginTop), Width(180), Height(30)), new GUIContent("Select opponent")))
				{
					//Update all gods with missing cards
					foreach (var c in App.State.AllCreations)
					{
						c.GodToDefeat.UpdateCardsText();
					}

					Battle.ShouldSelectOpponent = true;
				}
			}
			else
			{
				// A battle is over, and the result panel stays up until the player picks Play
				// again or Back.
				if (Battle.IsFinished)
				{
					MarginTop = 300;

					var text = "You received this card:";
					var text2 = "You won!";
					if (!Battle.PlayerWon)
						text2 = "You lost!";

					GUI.Label(new Rect(Width(x), Height(MarginTop), Width(200), Height(25)), text2);

					if (GUI.Button(new Rect(Width(x), Height(MarginTop + 40), Width(200), Height(30)), new GUIContent("Play again")))
					{
						// Restarts against the same opponent type on the current battle object and
						// uses the same coin toss for who moves first.
						Battle.Start(App.State, Battle.OpponentType);

						// 50% chance to get opponent start
						if (Random.Range(0, 100) >= 50)
							TurnTimer = 100;
					}

					if (GUI.Button(new Rect(Width(x), Height(MarginTop + 80), Width(200), Height(30)), new GUIContent("Back")))
					{
						// Going back to the menu is done only by clearing IsStarted. The finished
						// battle object is kept until a new opponent is chosen.
						Battle.IsStarted = false;

						//Update all gods with missing cards
						foreach (var c in App.State.AllCreations)
						{
							c.GodToDefeat.UpdateCardsText();
						}
					}

					// The prize card is drawn 80 and 40 units above MarginTop with its score and
					// caption, then as a full card at x 740.
					x = 720;

					if (Battle.PlayerWon)
					{
						GUI.Label(new Rect(Width(x), Height(MarginTop - 80), Width(200), Height(25)), "Score: " + Battle.Score.GuiText);
						GUI.Label(new Rect(Width(x), Height(MarginTop - 40), Width(200), Height(25)), text);

						x += 20;

						GUI.DrawTexture(new Rect(Width(x), Height(MarginTop), Width(120), Height(120)), ButtonPlayer);
						GUI.DrawTexture(new Rect(Width(x + 15), Height(MarginTop + 15), Width(100), Height(100)), Battle.CardToWin.Image);

						// The four digits form a diamond in the card's top-left corner. Left and
						// right sit 8 units down, top sits at 0 and bottom at 21, and all of it is
						// offset from the card's left edge.
						GUI.DrawTexture(new Rect(Width(x - 2), Height(MarginTop + 8), Width(25), Height(25)), NumberImage(Battle.CardToWin.Left));
						GUI.DrawTexture(new Rect(Width(x + 10), Height(MarginTop + 0), Width(25), Height(25)), NumberImage(Battle.CardToWin.Top));
						GUI.DrawTexture(new Rect(Width(x + 22), Height(MarginTop + 8), Width(25), Height(25)), NumberImage(Battle.CardToWin.Right));
						GUI.DrawTexture(new Rect(Width(x + 10), Height(MarginTop + 21), Width(25), Height(25)), NumberImage(Battle.CardToWin.Bottom));

						GUI.Label(new Rect(Width(x + 90), Height(MarginTop + 5), Width(30), Height(30)), new GUIContent(GetElementImage(Battle.CardToWin.Element)));
						// Only non-neutral cards show the element they beat plus a +2 marker,
						// matching the bonus described in the info text.
						if (Battle.CardToWin.Element != Dungeons.Elements.Neutral)
						{
							GUI.Label(new Rect(Width(x + 5), Height(MarginTop + 95), Width(20), Height(20)), new GUIContent(GetElementImage(Battle.CardToWin.BonusElement())));
							GUI.DrawTexture(new Rect(Width(x + 12), Height(MarginTop + 95), Width(20), Height(20)), Plus);
							GUI.DrawTexture(new Rect(Width(x + 20), Height(MarginTop + 95), Width(20), Height(20)), NumberImage(2));
						}

						MarginTop += 140;

						// A duplicate prize is turned into trading points by the battle, and this
						// message reports how many.
						if (Battle.PlayerHasWonCardAlready)
						{
							GUI.Label(new Rect(Width(x - 20), Height(MarginTop), Width(200), Height(80)), "Because you have this card already you received " + Battle.PointsWon + " card trading points.");
						}
					}
				}
				else
				{
					// Name, VS and opponent name are centred over the board, and the shared label
					// alignment is reset straight after.
					label.alignment = TextAnchor.UpperCenter;
					GUI.Label(new Rect(Width(242), Height(170), Width(220), Height(30)), App.State.AvatarName);
					GUI.Label(new Rect(Width(470), Height(170), Width(30), Height(30)), "VS");
					GUI.Label(new Rect(Width(512), Height(170), Width(220), Height(30)), Battle.OpponentName);
					label.alignment = TextAnchor.UpperLeft;
				}

				MarginTop = 200;
				GUI.DrawTexture(new Rect(Width(280), Height(MarginTop), Width(410), Height(410)), BgImage);

				var top = MarginTop + 8;
				var left = 300;

				int count = 0;

				// The 3x3 board is stored as a flat array of 9 cells in row order. count holds the
				// column (i % 3), so the left edges are 290, 424 and 558 for columns 0, 1 and 2.
				for (var i = 0; i < 9; i++)
				{
					var card = Battle.CardsInField[i];
					count = 0;

					if (i == 1 || i == 4 || i == 7)
						count = 1;

					if (i == 2 || i == 5 || i == 8)
						count = 2;

					left = 290 + 134 * count;

					if (card != null)
					{
						if (card.IsPlayerCard)
							GUI.DrawTexture(new Rect(Width(left), Height(top), Width(120), Height(120)), ButtonPlayer);
						else
							GUI.DrawTexture(new Rect(Width(left), Height(top), Width(120), Height(120)), ButtonOpponent);

						GUI.DrawTexture(new Rect(Width(left + 15), Height(top + 15), Width(100), Height(100)), card.Image);

						GUI.DrawTexture(new Rect(Width(left - 2), Height(top + 8), Width(25), Height(25)), NumberImage(card.Left));
						GUI.DrawTexture(new Rect(Width(left + 10), Height(top + 0), Width(25), Height(25)), NumberImage(card.Top));
						GUI.DrawTexture(new Rect(Width(left + 22), Height(top + 8), Width(25), Height(25)), NumberImage(card.Right));
						GUI.DrawTexture(new Rect(Width(left + 10), Height(top + 21), Width(25), Height(25)), NumberImage(card.Bottom));

						GUI.Label(new Rect(Width(left + 90), Height(top + 5), Width(30), Height(30)), new GUIContent(GetElementImage(card.Element)));
						if (card.Element != Dungeons.Elements.Neutral)
						{
							GUI.Label(new Rect(Width(left + 5), Height(top + 95), Width(20), Height(20)), new GUIContent(GetElementImage(card.BonusElement())));
							GUI.DrawTexture(new Rect(Width(left + 12), Height(top + 95), Width(20), Height(20)), Plus);
							GUI.DrawTexture(new Rect(Width(left + 20), Height(top + 95), Width(20), Height(20)), NumberImage(2));
						}
					}
					else if (GUI.Button(new Rect(Width(left), Height(top), Width(120), Height(120)), "", fieldStyle))
					{
						// Clicks are refused while either timer is still running, so the player
						// cannot move during the opponent's delay or before combos have resolved.
						if (TurnTimer > 0 || ComboTimer > 0)
						{
							GuiBase.ShowToast("Please wait for the opponent turn!");
						}
						else
						{
							var selectedCard = Battle.PlayerCards.FirstOrDefault(p => p.IsSelected);

							if (selectedCard == null)
							{
								GuiBase.ShowToast("Please select a card!");
							}
							else
							{
								// After the player places a card, a combo check runs after the 500
								// timer and the opponent moves after the 1500 timer. With both
								// counting down at the same speed, combos always resolve first.
								Battle.SetCard(i, selectedCard);

								TurnTimer = 1500;
								ComboTimer = 500;
							}
						}
					}


					// After the last cell of the first and second rows, top moves down 136, so the
					// rows start at 208, 344 and 480.
					if (i == 2 || i == 5)
						top += 136;
				}

				// The hands are drawn only while the battle is running. At most five cards each go
				// into two columns: the first three step down by 105, and the rest move 110 to the
				// right and start half a step lower.
				if (!Battle.IsFinished)
				{
					top = MarginTop + 50;
					count = 0;

					// The player's hand uses x as it was at the start of Show, which is 50,
					// because none of the branches above change it while a battle is running.
					foreach (var card in Battle.PlayerCards)
					{
						if (count == 3)
						{
							top = MarginTop + 105;
							x += 110;
						}

						var select = card.IsSelected;
						card.IsSelected = GUI.Toggle(new Rect(Width(x), Height(top), Width(100), Height(100)), card.IsSelected, new GUIContent(""), playerStyle);

						// Makes the selection exclusive. When a toggle changes state, every other
						// hand card is deselected, so FirstOrDefault on IsSelected finds at most
						// one card.
						if (card.IsSelected != select)
						{
							foreach (var c in Battle.PlayerCards)
							{
								if (card != c)
									c.IsSelected = false;
							}
						}

						GUI.DrawTexture(new Rect(Width(x + 15), Height(top + 15), Width(80), Height(80)), card.Image);

						GUI.DrawTexture(new Rect(Width(x - 2), Height(top + 8), Width(25), Height(25)), NumberImage(card.Left));
						GUI.DrawTexture(new Rect(Width(x + 10), Height(top + 0), Width(25), Height(25)), NumberImage(card.Top));
						GUI.DrawTexture(new Rect(Width(x + 22), Height(top + 8), Width(25), Height(25)), NumberImage(card.Right));
						GUI.DrawTexture(new Rect(Width(x + 10), Height(top + 21), Width(25), Height(25)), NumberImage(card.Bottom));

						GUI.Label(new Rect(Width(x + 75), Height(top), Width(25), Height(25)), new GUIContent(GetElementImage(card.Element)));
						if (card.Element != Dungeons.Elements.Neutral)
						{
							GUI.Label(new Rect(Width(x + 5), Height(top + 75), Width(20), Height(20)), new GUIContent(GetElementImage(card.BonusElement())));
							GUI.DrawTexture(new Rect(Width(x + 12), Height(top + 75), Width(20), Height(20)), Plus);
							GUI.DrawTexture(new Rect(Width(x + 20), Height(top + 75), Width(20), Height(20)), NumberImage(2));

						}

						top += 105;
						count++;
					}

					top = MarginTop + 50;
					x = 710;
					count = 0;

					foreach (var card in Battle.OpponentCards)
					{
						if (count == 3)
						{
							top = MarginTop + 105;
							x += 110;
						}

						// Opponent cards are toggles too, but their style looks the same in every
						// state, and nothing in this screen reads their selection.
						card.IsSelected = GUI.Toggle(new Rect(Width(x), Height(top), Width(100), Height(100)), card.IsSelected, new GUIContent(""), opponentStyle);
						GUI.DrawTexture(new Rect(Width(x + 15), Height(top + 15), Width(80), Height(80)), card.Image);

						GUI.DrawTexture(new Rect(Width(x - 2), Height(top + 8), Width(25), Height(25)), NumberImage(card.Left));
						GUI.DrawTexture(new Rect(Width(x + 10), Height(top + 0), Width(25), Height(25)), NumberImage(card.Top));
						GUI.DrawTexture(new Rect(Width(x + 22), Height(top + 8), Width(25), Height(25)), NumberImage(card.Right));
						GUI.DrawTexture(new Rect(Width(x + 10), Height(top + 21), Width(25), Height(25)), NumberImage(card.Bottom));

						GUI.Label(new Rect(Width(x + 75), Height(top), Width(25), Height(25)), new GUIContent(GetElementImage(card.Element)));
						if (card.Element != Dungeons.Elements.Neutral)
						{
							GUI.Label(new Rect(Width(x + 5), Height(top + 75), Width(20), Height(20)), new GUIContent(GetElementImage(card.BonusElement())));
							GUI.DrawTexture(new Rect(Width(x + 12), Height(top + 75), Width(20), Height(20)), Plus);
							GUI.DrawTexture(new Rect(Width(x + 20), Height(top + 75), Width(20), Height(20)), NumberImage(2));
						}

						top += 105;
						count++;
					}

				}
			}
		}

		/// <summary>
		/// Counts TurnTimer down each frame and makes the opponent's move once it reaches zero. At
		/// a target frame rate of 30 the step is 900 / 30 = 30, so the 1500 delay lasts 50 frames.
		/// With 50 or more cards in the collection the step doubles to 60, which gives 25 frames.
		/// </summary>
		private void DelayedOpponentTurn()
		{
			var speed = 900 / Application.targetFrameRate;
			if (App.State.Ext.PetCards.Count >= 50)
				speed *= 2;
			TurnTimer -= speed;

			if (TurnTimer <= 0)
			{
				Battle.OpponentTurn();
				// Starts a new combo countdown so that cards flipped by the opponent's move are
				// checked for chain flips, just as after a player move.
				ComboTimer = 500;
			}
		}

		/// <summary>
		/// Counts ComboTimer down at the same speed as the turn timer. Show calls this only while
		/// the timer is above zero, so Battle.CheckCombo runs exactly once per countdown, on the
		/// frame the timer reaches zero or less.
		/// </summary>
		private void CheckCombo()
		{
			ComboTimer -= 900 / Application.targetFrameRate;

			if (ComboTimer <= 0)
			{
				Battle.CheckCombo();
			}
		}

		/// <summary>
		/// The order matches CurrentTrade values 1, 2 and 3, which also decide the cost per item
		/// and which food count is raised.
		/// </summary>
		private string[] ToolbarFoodTrade = new string[] { "Puny Food", "Strong Food", "Mighty Food" };
		private PetCardBattle Battle = new PetCardBattle();

		/// <summary>
		/// One-based choice of food type: 1 is puny, 2 is strong, 3 is mighty.
		/// </summary>
		private int CurrentTrade = 1;
		private CDouble ItemBuyCount = 0;
		private int MarginTop;
		private bool ShouldShowInfo = false;
		private bool ShouldShowTrading = false;
		private bool ShouldEditDeck = false;
		protected int ScrollViewHeight;
		/// <summary>
		/// Both timers are in units of 900 per second of target frame rate and are checked only for
		/// being greater than zero.
		/// </summary>
		private int ComboTimer;
		private int TurnTimer;
		/// <summary>
		/// Number of cards marked for the deck, as counted by the last editor draw. The editor's
		/// Back button checks this count before the count is rebuilt.
		/// </summary>
		private int CountInDeck;
		private void ShowInfo()
		{
			// Keeps the view open on following frames until Back is pressed.
			ShouldShowInfo = true;

			if (GUI.Button(new Rect(Width(750), Height(MarginTop), Width(80), Height(30)), new GUIContent("Back")))
			{
				ShouldShowInfo = false;
			}

			GUIStyle label = GUI.skin.GetStyle("Label");

			var x = 50;

			var text = "\r\nThis card game uses cards of your pets with each four numbers. The cards itself have no influence to your pets in the main game and this is just a mini game where you play cards against the gods. The stronger a god is in the game, the stronger the deck in this game.\r\n\r\nHow to play\r\nThe player and the opponent each uses 5 cards. The players will alternately set one card into the 3 x 3 field. The 5 cards are choosen at random from the card deck. A deck has to have at least 10 cards unless the player has less than 10 cards. \r\nPlayer cards are blue, cpu cards are red. In each card there is a number to the left, top, right and bottom. This is the power of the card. If a player sets a card next to a card of a different color, he can turn the color into its own color if the newly set card has a higher power in the direction of the other card.\r\nExample: There is a card in the center with a 4 to the left. The next player sets a card left to it with a 5 to the right. Then the center card will turn into the player card.\r\n\r\nElements\r\nEach card has an element. A card with a lower number can win against a card with a higher number if the element wins. A winning element gets a boost of 2 to their value. Fire > Wind > Earth > Water > Fire.\r\n\r\nCombos\r\nIf a newly set card wins against a card and the color turns around, the newly turned cards will also battle in all 4 directions and can turn other cards around. \r\nExample: In the middle center is a card with a 4 to the right, in the center there is a card with a 5 to the left and a 2 to the right and both are blue. If the red player sets a card with a 3 to the left to the center right, it will win turn the center card into red and the center card will turn the left card also into red.\r\n\r\nWinning\r\nThe player who has the most cards with his color after all 9 cards are places wins. If you win, you will receive a random card of the cards the cpu used. You can have each card only once and if you receive a duplicate, you will receive card trading points instead. The trading points you receive are all 4 numbers of the card combined. You can trade them for pet food. \r\nYou can spent at most 30 * unlocked pets in trading points per day. Getting the daily free draw will reset that counter.\r\n\r\nFor each battle you also get a score. The score is basically only a number for your ego. It is calculated: All numbers of the opponent cards combined - all numbers of your used cards combined + blue cards at the end * 2. The score can only be less than 0 if you lose. This means if you use weaker cards than your opponent you get more points.\r\n\r\nI know players don't like losing stuff, so there is no penalty for losing other than a higher number on the loss statistics. Can you obtain all cards in the game with 0 losses?\r\n";

			// Measures the text at the scroll view's inner width so the scrollable area is exactly
			// as tall as the wrapped text.
			ScrollViewHeight = (int)label.CalcHeight(new GUIContent(text), Width(650));

			ScrollPosition = TouchScrollView(new Rect(Width(x), Height(MarginTop), Width(680), Height(330)), ScrollPosition, new Rect(0, Height(MarginTop), Width(650), ScrollViewHeight));
			GUI.Label(new Rect(Width(0), Height(MarginTop - 15), Width(650), ScrollViewHeight), text, label);
			GUI.EndScrollView();
		}

		/// <summary>
		/// Converts card trading points into pet food. Each trade is limited both by the points the
		/// player owns and by a daily allowance of 30 points per unlocked pet.
		/// </summary>
		private void ShowTrading()
		{
			ShouldShowTrading = true;

			if (GUI.Button(new Rect(Width(750), Height(MarginTop), Width(80), Height(30)), new GUIContent("Back")))
				ShouldShowTrading = false;

			var x = 50;
			CDouble maxPoints = 30 * App.State.Statistic.UnlockedPets;
			GUI.Label(new Rect(Width(x), Height(MarginTop), Width(250), Height(30)), "Your Trading Points: " + App.State.Statistic.CardTradingPoints.GuiText);
			GUI.Label(new Rect(Width(x + 250), Height(MarginTop), Width(400), Height(30)), "Trading points spent today: " + App.State.Statistic.CardTradingPointsSpentToday.GuiText + " / " + maxPoints.GuiText);

			MarginTop += 50;

			// SelectionGrid works with a zero-based index while CurrentTrade is one-based, hence
			// the -1 going in and the +1 coming out.
			CurrentTrade = GUI.SelectionGrid(new Rect(Width(x), Height(MarginTop), Width(300), Height(30)), CurrentTrade - 1, ToolbarFoodTrade, 3) + 1;

			// Cost per item is 3, 6 or 9 points for puny, strong and mighty food. The image,
			// current stock and name start as mighty food and are replaced below for the other two
			// choices.
			CDouble baseCost = CurrentTrade * 3;
			CDouble petFood = App.State.Ext.MightyFood;
			var foodName = "Mighty Food";
			var image = MightyFood;

			if (CurrentTrade == 2)
			{
				image = StrongFood;
				petFood = App.State.Ext.StrongFood;
				foodName = "Strong Food";
			}

			if (CurrentTrade == 1)
			{
				image = PunyFood;
				petFood = App.State.Ext.PunyFood;
				foodName = "Puny Food";
			}
			
			// The amount that can be bought is the smaller of what the daily allowance and the
			// owned points can pay for, rounded down. For example, with 5 pets, 120 spent today,
			// 100 points and strong food: remaining is (150 - 120) / 6 = 5 and owned is 100 / 6 ≈
			// 16.7, so max is 5.
			var remainingPoints = maxPoints - App.State.Statistic.CardTradingPointsSpentToday;
			var remaining = remainingPoints / baseCost;

			var max = (App.State.Statistic.CardTradingPoints / baseCost);

			if (max > remaining)
				max = remaining;

			max = max.ToIntFloor();

			MarginTop += 80;
			
			// The slider returns a float within 0..max. It is rounded to a whole count here and
			// clamped again on the next line so ItemBuyCount stays inside the current limit.
			ItemBuyCount = System.Math.Round(GUI.HorizontalSlider(new Rect(Width(x + 110), Height(MarginTop), Width(200), Height(30)), ItemBuyCount.ToInt(), 0, max.ToInt()));
			ItemBuyCount = Check.MinMax(ItemBuyCount, 0, max);

			var cost = ItemBuyCount * baseCost;

			// On Android the count is a button that opens a number input. The callback writes the
			// chosen value back to ItemBuyCount on a later frame.
			if (App.CurrentPlatform == Platform.Android)
			{
				var style = Gui.ChosenSkin.textField;

				if (GUI.Button(new Rect(Width(x), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString(), style))
					ShowNumberInput("Number of " + foodName + " to buy", ItemBuyCount, max, value => ItemBuyCount = value.ToInt());
			}
			else
			{
				// Text that does not parse becomes 0. The typed value is clamped to 0..max and
				// overrides the slider value from this same frame.
				CDouble typed = Conv.StringToInt(GUI.TextField(new Rect(Width(x), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString()), 0);

				if (typed < 0)
					typed = 0;

				if (typed > max)
					typed = max;

				ItemBuyCount = typed;
			}


			MarginTop += 35;
			GUI.Label(new Rect(Width(x), Height(MarginTop), Width(450), Height(60)), "Trade " + cost.CommaFormatted + " trading points for " + ItemBuyCount + " x " + foodName + "?");

			MarginTop += 10;
			GUI.Label(new Rect(Width(x + 165), Height(MarginTop + 30), Width(100), Height(50)), image);

			GUI.Label(new Rect(Width(x), Height(MarginTop + 100), Width(450), Height(50)), "You currently have: ");
			GUI.Label(new Rect(Width(x + 150), Height(MarginTop + 100), Width(450), Height(50)), petFood.GuiText + " " + foodName);

			// The && runs after GUI.Button, so the click is consumed even when the count is zero,
			// and then nothing happens.
			if (GUI.Button(new Rect(Width(450), Height(MarginTop + 50), Width(80), Height(30)), "Trade") && ItemBuyCount > 0)
			{
				GuiBase.ShowDialog("Buy " + foodName + "?", "Do you want to spend " + cost.GuiText + " trading points to buy " + ItemBuyCount + " x " + foodName + "?",
				() =>
				{
					// load changed values again 
					ItemBuyCount = Check.MinMax(ItemBuyCount, 0, max);
					cost = ItemBuyCount * baseCost;

					if (App.State.Statistic.CardTradingPoints >= cost)
					{
						// Spent points count toward the daily allowance as well as being taken
						// from the balance.
						App.State.Statistic.CardTradingPointsSpentToday += cost;
						App.State.Statistic.CardTradingPoints -= cost;

						if (CurrentTrade == 1)
							App.State.Ext.PunyFood += ItemBuyCount;

						if (CurrentTrade == 2)
							App.State.Ext.StrongFood += ItemBuyCount;

						if (CurrentTrade == 3)
							App.State.Ext.MightyFood += ItemBuyCount;

						ShowToast("You traded " + cost.GuiText + " trading points to buy " + ItemBuyCount + " x " + foodName + "!");
					}
					else
					{
						ShowToast("You don't have enough trading points!");
					}
				}, () => { });
			}

			var maxTooltip = "Trades all your trading points up to your daily limit at once.";

			if (GUI.Button(new Rect(Width(540), Height(MarginTop + 50), Width(80), Height(30)), new GUIContent("Trade All", maxTooltip)))
			{
				// Buys the full max in one go, using the same confirm dialog and the same recheck
				// as the Trade button.
				ItemBuyCount = max;
				cost = ItemBuyCount * baseCost;

				if (ItemBuyCount > 0)
				{
					GuiBase.ShowDialog("Buy " + foodName + "?", "Do you want to spend " + cost.GuiText + " trading points to buy " + ItemBuyCount + " x " + foodName + "?",
					() =>
					{
						// load changed values again 
						ItemBuyCount = Check.MinMax(ItemBuyCount, 0, max);
						cost = ItemBuyCount * baseCost;

						if (App.State.Statistic.CardTradingPoints >= cost)
						{
							App.State.Statistic.CardTradingPointsSpentToday += cost;
							App.State.Statistic.CardTradingPoints -= cost;

							if (CurrentTrade == 1)
								App.State.Ext.PunyFood += ItemBuyCount;

							if (CurrentTrade == 2)
								App.State.Ext.StrongFood += ItemBuyCount;

							if (CurrentTrade == 3)
								App.State.Ext.MightyFood += ItemBuyCount;

							ShowToast("You traded " + cost.GuiText + " trading points to buy " + ItemBuyCount + " x " + foodName + "!");
						}
						else
						{
							ShowToast("You don't have enough trading points!");
						}
					}, () => { });
				}
			}
		}

		/// <summary>
		/// Lets the player mark which owned cards are in the battle deck, eight cards to a row
		/// inside a scroll view.
		/// </summary>
		private void EditDeck()
		{
			ShouldEditDeck = true;

			if (GUI.Button(new Rect(Width(750), Height(MarginTop), Width(80), Height(30)), new GUIContent("Back")))
			{
				// Back is allowed only when the deck holds at least 10 cards, or every card when
				// the player owns fewer than 10. CountInDeck here still comes from the previous
				// frame's loop.
				if (App.State.Ext.PetCards.Count < 10 && CountInDeck < App.State.Ext.PetCards.Count)
					ShowToast("Your deck needs to contain at least 10 cards, or all your cards if you have less.");
				else if (App.State.Ext.PetCards.Count > 9 && CountInDeck < 10)
					ShowToast("Your deck needs to contain at least 10 cards.");
				else
					ShouldEditDeck = false;
			}

			GUIStyle playerStyle = new GUIStyle();
			playerStyle.normal.background = ButtonPlayer;
			playerStyle.onNormal.background = ButtonPlayerSelected;
			playerStyle.hover.background = ButtonPlayerSelected;

			// Cards outside the deck use a separate normal background but the same selected and
			// hover look as deck cards.
			GUIStyle playerNotStyle = new GUIStyle();
			playerNotStyle.normal.background = ButtonPlayerNot;
			playerNotStyle.onNormal.background = ButtonPlayerSelected;
			playerNotStyle.hover.background = ButtonPlayerSelected;

			var count = 0;
			int x = 50;
			GUI.Label(new Rect(Width(x), Height(MarginTop), Width(200), Height(25)), "Cards in Deck: " + CountInDeck);
			GUI.Label(new Rect(Width(x + 200), Height(MarginTop), Width(200), Height(25)), "Total Cards: ");
			GUI.Label(new Rect(Width(x + 350), Height(MarginTop), Width(100), Height(25)), App.State.Ext.PetCards.Count + " / " + PetCard.AllCards.Count);

			// The content height allows one row per 8 cards plus one, 105 units each. For example,
			// 20 cards give (1 + 20 / 8) * 105 = 315 with integer division.
			ScrollPosition = TouchScrollView(new Rect(Width(x), Height(MarginTop + 50), Width(860), Height(320)), ScrollPosition,
				new Rect(0, 0, Width(840), Height((1 + App.State.Ext.PetCards.Count / 8) * 105)));

			// Rebuilt while drawing. Each card is counted by its state before its toggle, so
			// changes made this frame show up in the count on the next frame.
			CountInDeck = 0;

			var top = 0;
			x = 0;
			foreach (var card in App.State.Ext.PetCards)
			{
				// Starts a new row after every 8th card by moving down 105 and back to the left
				// edge.
				if (count > 0 && count % 8 == 0)
				{
					top += 105;
					x = 0;
				}

				if (card.IsInDeck)
				{
					CountInDeck++;
					card.IsInDeck = GUI.Toggle(new Rect(Width(x), Height(top), Width(100), Height(100)), card.IsInDeck, new GUIContent(""), playerStyle);
				}
				else
				{
					card.IsInDeck = GUI.Toggle(new Rect(Width(x), Height(top), Width(100), Height(100)), card.IsInDeck, new GUIContent(""), playerNotStyle);
				}

				GUI.DrawTexture(new Rect(Width(x + 15), Height(top + 15), Width(80), Height(80)), card.Image);

				GUI.DrawTexture(new Rect(Width(x - 2), Height(top + 8), Width(25), Height(25)), NumberImage(card.Left));
				GUI.DrawTexture(new Rect(Width(x + 10), Height(top + 0), Width(25), Height(25)), NumberImage(card.Top));
				GUI.DrawTexture(new Rect(Width(x + 22), Height(top + 8), Width(25), Height(25)), NumberImage(card.Right));
				GUI.DrawTexture(new Rect(Width(x + 10), Height(top + 21), Width(25), Height(25)), NumberImage(card.Bottom));

				GUI.Label(new Rect(Width(x + 75), Height(top), Width(25), Height(25)), new GUIContent(GetElementImage(card.Element)));
				if (card.Element != Dungeons.Elements.Neutral)
				{
					GUI.Label(new Rect(Width(x + 5), Height(top + 75), Width(20), Height(20)), new GUIContent(GetElementImage(card.BonusElement())));
					GUI.DrawTexture(new Rect(Width(x + 12), Height(top + 75), Width(20), Height(20)), Plus);
					GUI.DrawTexture(new Rect(Width(x + 20), Height(top + 75), Width(20), Height(20)), NumberImage(2));
				}

				if (card.IsInDeck)
				{
					GUI.DrawTexture(new Rect(Width(x + 75), Height(top + 75), Width(20), Height(20)), Checked);
				}
				else
				{
					GUI.DrawTexture(new Rect(Width(x + 75), Height(top + 75), Width(20), Height(20)), NotChecked);
				}

				x += 105;
				count++;
			}

			GUI.EndScrollView();
		}

	}
}
