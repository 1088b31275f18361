/*
 * Tests the pet card game: the card page opened through the Player, deck editing, battles against
 * a god, trading points for food, and the capture and opponent-deck rules called on PetCardBattle
 * and PetCard directly. Save resets the page state and writes the save that each UI test then
 * starts with PlayerRun. Click and OpponentHand read the controls of the last drawn frame. The
 * battle test uses them to play each turn and to see which card the opponent takes from its hand.
 */
using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class PetCardsTests
    {
        /// <summary>A save with eight pets and the trading points given, the card page fresh.</summary>
        private static void Save(int points = 0)
        {
            // Reset so the first click opens the card page from its start, not a page a previous
            // test left open.
            MainUi.CurrentPage = MainUi.Pages.None;
            PetCardUi.Instance = new PetCardUi();
            TestSaves.Make(8, state => state.Statistic.CardTradingPoints = points);
        }

        private static void Click(Player.Player player, Func<RecordedControl, bool> match)
        {
            player.Execute("click " + Host.Controls.First(match).Index);
        }

        private static PetCard Card(bool player, int left, int top, int right, int bottom, Elements element = Elements.Neutral)
        {
            // The four values are the card's side strengths; every other field keeps its default.
            return new PetCard { IsPlayerCard = player, Left = left, Top = top, Right = right, Bottom = bottom, Element = element };
        }

        [Fact]
        public void FirstOpenGivesTheStarterDeckAndShowsTheStatisticsAndInfo()
        {
            Save(40);

            string output = PlayerRun.Run("click Play\nclick Pet Cards\nscreen\nclick Info\nscreen\nclick Back\n");

            // The five starter cards are given on first opening, in this order.
            Assert.Equal(new[] { PetType.Mouse, PetType.Frog, PetType.Bee, PetType.Cupid, PetType.Egg }, App.State.Ext.PetCards.Select(x => x.Type));
            Assert.Contains("Label \"Games Played:\"", output);
            // A label reading 40 is drawn, the number given to Save.
            Assert.Contains("Label \"40\"", output);
            Assert.Contains("Button \"Select opponent\"", output);
            Assert.Contains("\\nHow to play\\nThe player and the opponent each uses 5 cards.", output);
        }

        [Fact]
        public void EditDeckTogglesCardsAndRefusesBackWithTooFew()
        {
            Save();

            string output = PlayerRun.Run("click Play\nclick Pet Cards\nclick Edit Deck\n", player =>
            {
                // Takes one card out of the five-card starter deck; Back is then refused, since
                // the deck must hold all cards when there are fewer than 10.
                Click(player, c => c.Kind == "Toggle");
                player.Execute("click Back");
                player.Execute("screen");
                // Putting the same card back lets Back through, so the last screen is the main
                // card page with its Edit Deck button.
                Click(player, c => c.Kind == "Toggle" && c.Value == "off");
                player.Execute("click Back");
                player.Execute("screen");
            });

            Assert.Contains("Toggle \"\" [off] <Gui/card_notInDeck>", output);
            Assert.Contains("Box \"Your deck needs to contain at least 10 cards, or all your cards if you have less.\"", output);
            Assert.Contains("Button \"Edit Deck\"", output.Substring(output.LastIndexOf("> screen")));
            Assert.True(App.State.Ext.PetCards.All(x => x.IsInDeck));
        }

        /// <summary>The opponent's hand as drawn, by the card images.</summary>
        private static string[] OpponentHand()
        {
            // The opponent's hand is told apart by 80-pixel-wide images right of x = 700, returned
            // in drawn order.
            return Host.Controls.Where(c => c.Kind == "DrawTexture" && c.Rect.width == 80 && c.Rect.x > 700).Select(c => c.Image).ToArray();
        }

        [Fact]
        public void BattlesAgainstAGodEndAsTheFieldSaysPlayAgainAndTheOpponentPlaysFromItsWholeHand()
        {
            Save();
            int games = 0, won = 0, cardsWon = 0, cardsBefore = 0;
            bool lastOfSeveralPlayed = false;

            string output = PlayerRun.Run("click Play\nclick Pet Cards\nclick Select opponent\nclick Hyperion\n", player =>
            {
                cardsBefore = App.State.Ext.PetCards.Count;
                // A game's opponent plays its last card while it holds others four times in five.
                for (; games < 2 || !lastOfSeveralPlayed && games < 10; games++)
                {
                    // The first game needs only one frame to be drawn; later games start from the
                    // result screen's button.
                    player.Execute(games > 0 ? "click Play again" : "frames 1");
                    // Twelve turns is an upper bound; the loop stops as soon as the result shows.
                    for (int turn = 0; turn < 12 && !Host.Controls.Any(c => c.Text == "Play again"); turn++)
                    {
                        string[] hand = OpponentHand();
                        // Picks the first player card in hand and drops it on the first empty
                        // field slot.
                        if (Host.Controls.Any(c => c.Kind == "Toggle" && c.Image == "Gui/card_player"))
                        {
                            Click(player, c => c.Kind == "Toggle" && c.Image == "Gui/card_player");
                            Click(player, c => c.Kind == "Button" && c.Image == "Gui/empty");
                        }

                        // Seventy frames give the opponent time for its move.
                        player.Execute("frames 70");
                        string[] left = OpponentHand();
                        // The hand left is a prefix of the old one only when the removed card was
                        // its last: [A, B, C] to [A, B] counts, [B, C] does not.
                        lastOfSeveralPlayed |= hand.Length > 1 && left.Length < hand.Length && left.SequenceEqual(hand.Take(left.Length));
                    }

                    // Player-coloured cards left of x = 700 are on the field, and more than 4 of
                    // them is a win.
                    bool win = Host.Controls.Count(c => c.Kind == "DrawTexture" && c.Image == "Gui/card_player" && c.Rect.x < 700) > 4;
                    Assert.Contains(Host.Controls, c => c.Text == (win ? "You won!" : "You lost!"));
                    won += win ? 1 : 0;
                    // A won card is added to the collection unless the game reports it is already
                    // owned.
                    cardsWon += win && !Host.Controls.Any(c => c.Text.StartsWith("Because you have this card already")) ? 1 : 0;
                }

                player.Execute("click Back");
                player.Execute("screen");
            });

            Statistic statistic = App.State.Statistic;
            Assert.True(lastOfSeveralPlayed);
            // Every game played here must be counted once, as either won or lost.
            Assert.Equal((won, games - won), (statistic.TotalCardBattlesWon.ToInt(), statistic.TotalCardBattlesLost.ToInt()));
            Assert.Equal(cardsBefore + cardsWon, App.State.Ext.PetCards.Count);
            // The games count is drawn at that position on the page shown after Back.
            Assert.Contains("Label \"" + games + "\" @370,280", output);
        }

        [Fact]
        public void TradePointsBuyFoodUpToTheDailyCap()
        {
            Save(1000);

            string output = PlayerRun.Run("click Play\nclick Pet Cards\nclick Trade Points\n", player =>
            {
                // Sets the slider to 2 before the first trade; Trade All then spends what the day
                // still allows.
                player.Execute("slide " + Host.Controls.First(c => c.Kind == "HorizontalSlider").Index + " 2");
                player.Execute("click Trade");
                player.Execute("click Yes");
                player.Execute("click Trade All");
                player.Execute("click Yes");
                player.Execute("click Strong Food");
                player.Execute("click Trade All");
                player.Execute("screen");
            });

            // 1000 - 760 = 240 points bought 80 puny food, 3 points each; Strong Food then gets
            // nothing because the 240 cap is reached, and the slider's range shrinks to 0.
            Assert.Equal(80, App.State.Ext.PunyFood.ToInt());
            Assert.Equal(0, App.State.Ext.StrongFood.ToInt());
            Assert.Equal(760, App.State.Statistic.CardTradingPoints.ToInt());
            Assert.Contains("Label \"Trading points spent today: 240 / 240\"", output);
            Assert.Contains("HorizontalSlider \"\" [0 of 0..0]", output);
        }

        [Fact]
        public void ACardCapturesAWeakerNeighbourWithTheElementBonusAndTheCapturedCardChainsOnce()
        {
            PetCardBattle battle = new PetCardBattle();
            PetCard corner = Card(false, 0, 1, 1, 1);
            PetCard right = Card(false, 3, 1, 1, 4, Elements.Wind);
            PetCard below = Card(false, 1, 4, 1, 1);
            // The neighbours are placed first as opponent cards, so only the played card's
            // captures can change their side.
            battle.SetCard(2, corner);
            battle.SetCard(1, right);
            battle.SetCard(3, below);

            // The played card's 2 against the right card's 3 captures only with Fire's bonus over
            // Wind; against the card below, 4 meets 4 and nothing is taken.
            battle.SetCard(0, Card(true, 1, 1, 2, 4, Elements.Fire));

            Assert.True(right.IsPlayerCard);
            Assert.False(below.IsPlayerCard);
            Assert.False(corner.IsPlayerCard);
            // The corner card, untouched by the placement itself, is taken only in the combo pass,
            // by the right card that was just captured.
            battle.CheckCombo();
            Assert.True(corner.IsPlayerCard);
        }

        [Fact]
        public void GodsPlayTwelveCardsFromTheWeakestToTheStrongestAndLoadedCardsGetTheirStats()
        {
            App.Init(false);
            // Uses the starter cards as the owned set, so God's missing count is measured against
            // them.
            App.State.Ext.PetCards = PetCard.Initial();
            Func<PetCard, int> sum = x => x.Left + x.Top + x.Right + x.Bottom;
            var hyperion = PetCard.GetOpponentCards(God.GodType.Hyperion);
            var baal = PetCard.GetOpponentCards(God.GodType.Tyrant_Overlord_Baal);

            // One card per pet type, less one.
            Assert.Equal(Enum.GetValues(typeof(PetType)).Length - 1, PetCard.AllCards.Count);
            Assert.Equal(12, hyperion.Count);
            // Compared by side sums, Hyperion gets the 12 lowest of the whole table and Baal the
            // 12 highest.
            Assert.Equal(PetCard.AllCards.Select(sum).OrderBy(x => x).Take(12), hyperion.Select(sum).OrderBy(x => x));
            Assert.Equal(PetCard.AllCards.Select(sum).OrderByDescending(x => x).Take(12).OrderBy(x => x), baal.Select(sum).OrderBy(x => x));
            Assert.All(baal, x => Assert.False(x.IsPlayerCard));

            God god = new God(God.GodType.Hyperion);
            god.UpdateCardsText();
            // MissingCards counts the god's cards whose type the player does not own; Rabbit is
            // one of them.
            Assert.Equal(12 - hyperion.Count(x => App.State.Ext.PetCards.Any(y => y.Type == x.Type)), god.MissingCards);
            Assert.Contains("Rabbit (missing)", god.CardsText);

            // A round trip through Serialize keeps IsInDeck, while the sides and element come from
            // the table card of that type.
            PetCard loaded = new PetCard(new PetCard(PetType.Dragon) { IsInDeck = true }.Serialize());
            PetCard table = PetCard.AllCards.First(x => x.Type == PetType.Dragon);
            Assert.True(loaded.IsInDeck);
            Assert.Equal((table.Left, table.Top, table.Right, table.Bottom, table.Element), (loaded.Left, loaded.Top, loaded.Right, loaded.Bottom, loaded.Element));
        }
    }
}
