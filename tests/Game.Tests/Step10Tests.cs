using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class Step10Tests
    {
        /// <summary>A save with eight pets and the trading points given, the card page fresh.</summary>
        private static void Save(int points = 0)
        {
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
            return new PetCard { IsPlayerCard = player, Left = left, Top = top, Right = right, Bottom = bottom, Element = element };
        }

        [Fact]
        public void FirstOpenGivesTheStarterDeckAndShowsTheStatisticsAndInfo()
        {
            Save(40);

            string output = PlayerRun.Run("click Play\nclick Pet Cards\nscreen\nclick Info\nscreen\nclick Back\n");

            Assert.Equal(new[] { PetType.Mouse, PetType.Frog, PetType.Bee, PetType.Cupid, PetType.Egg }, App.State.Ext.PetCards.Select(x => x.Type));
            Assert.Contains("Label \"Games Played:\"", output);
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
                Click(player, c => c.Kind == "Toggle");
                player.Execute("click Back");
                player.Execute("screen");
                Click(player, c => c.Kind == "Toggle" && c.Value == "off");
                player.Execute("click Back");
                player.Execute("screen");
            });

            Assert.Contains("Toggle \"\" [off] <Gui/card_notInDeck>", output);
            Assert.Contains("Box \"Your deck needs to contain at least 10 cards, or all your cards if you have less.\"", output);
            Assert.Contains("Button \"Edit Deck\"", output.Substring(output.LastIndexOf("> screen")));
            Assert.True(App.State.Ext.PetCards.All(x => x.IsInDeck));
        }

        [Fact]
        public void BattleAgainstAGodEndsWithAScorePlaysAgainAndCountsBothGames()
        {
            Save();

            string output = PlayerRun.Run("click Play\nclick Pet Cards\nclick Select opponent\nclick Hyperion\n", player =>
            {
                for (int game = 0; game < 2; game++)
                {
                    for (int turn = 0; turn < 12 && !Host.Controls.Any(c => c.Text == "Play again"); turn++)
                    {
                        if (Host.Controls.Any(c => c.Kind == "Toggle" && c.Image == "Gui/card_player"))
                        {
                            Click(player, c => c.Kind == "Toggle" && c.Image == "Gui/card_player");
                            Click(player, c => c.Kind == "Button" && c.Image == "Gui/empty");
                        }

                        player.Execute("frames 70");
                    }

                    player.Execute("screen");
                    player.Execute(game == 0 ? "click Play again" : "click Back");
                }

                player.Execute("screen");
            });

            Statistic statistic = App.State.Statistic;
            Assert.Contains("DrawTexture \"\" <Gui/card_opponent>", output);
            Assert.Matches("Label \"You (won|lost)!\"", output);
            Assert.Equal(2, (statistic.TotalCardBattlesWon + statistic.TotalCardBattlesLost).ToInt());
            Assert.True(App.State.Ext.PetCards.Count - 5 == statistic.TotalCardBattlesWon.ToInt() || statistic.CardTradingPoints > 0);
            Assert.Contains("Label \"2\" @370,280", output);
        }

        [Fact]
        public void TradePointsBuyFoodUpToTheDailyCap()
        {
            Save(1000);

            string output = PlayerRun.Run("click Play\nclick Pet Cards\nclick Trade Points\n", player =>
            {
                player.Execute("slide " + Host.Controls.First(c => c.Kind == "HorizontalSlider").Index + " 2");
                player.Execute("click Trade");
                player.Execute("click Yes");
                player.Execute("click Trade All");
                player.Execute("click Yes");
                player.Execute("click Strong Food");
                player.Execute("click Trade All");
                player.Execute("screen");
            });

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
            battle.SetCard(2, corner);
            battle.SetCard(1, right);
            battle.SetCard(3, below);

            battle.SetCard(0, Card(true, 1, 1, 2, 4, Elements.Fire));

            Assert.True(right.IsPlayerCard);
            Assert.False(below.IsPlayerCard);
            Assert.False(corner.IsPlayerCard);
            battle.CheckCombo();
            Assert.True(corner.IsPlayerCard);
        }

        [Fact]
        public void AFullBattleEndsWithAWinnerAndTheStatistics()
        {
            App.Init(false);
            GameState state = App.State;
            state.Ext.PetCards = PetCard.Initial();
            PetCardBattle battle = new PetCardBattle();
            battle.Start(state, God.GodType.Odin);

            while (!battle.IsFinished)
            {
                battle.SetCard(Array.IndexOf(battle.CardsInField, null), battle.PlayerCards[0]);
                battle.CheckCombo();
                battle.OpponentTurn();
                battle.CheckCombo();
            }

            Assert.Equal(battle.PlayerWon ? 1 : 0, state.Statistic.TotalCardBattlesWon.ToInt());
            Assert.Equal(battle.PlayerWon ? 0 : 1, state.Statistic.TotalCardBattlesLost.ToInt());
            Assert.Equal(battle.PlayerWon ? battle.Score.Double : Math.Min(0, battle.Score.Double), state.Statistic.TotalCardBattleScore.Double);
            Assert.Equal(5 + (battle.PlayerWon ? 1 : 0), state.Ext.PetCards.Count);
        }

        [Fact]
        public void GodsPlayTwelveCardsFromTheWeakestToTheStrongestAndLoadedCardsGetTheirStats()
        {
            App.Init(false);
            App.State.Ext.PetCards = PetCard.Initial();
            Func<PetCard, int> sum = x => x.Left + x.Top + x.Right + x.Bottom;
            var hyperion = PetCard.GetOpponentCards(God.GodType.Hyperion);
            var baal = PetCard.GetOpponentCards(God.GodType.Tyrant_Overlord_Baal);

            Assert.Equal(Enum.GetValues(typeof(PetType)).Length - 1, PetCard.AllCards.Count);
            Assert.Equal(12, hyperion.Count);
            Assert.Equal(PetCard.AllCards.Select(sum).OrderBy(x => x).Take(12), hyperion.Select(sum).OrderBy(x => x));
            Assert.Equal(PetCard.AllCards.Select(sum).OrderByDescending(x => x).Take(12).OrderBy(x => x), baal.Select(sum).OrderBy(x => x));
            Assert.All(baal, x => Assert.False(x.IsPlayerCard));

            God god = new God(God.GodType.Hyperion);
            god.UpdateCardsText();
            Assert.Equal(12 - hyperion.Count(x => App.State.Ext.PetCards.Any(y => y.Type == x.Type)), god.MissingCards);
            Assert.Contains("Rabbit (missing)", god.CardsText);

            PetCard loaded = new PetCard(new PetCard(PetType.Dragon) { IsInDeck = true }.Serialize());
            PetCard table = PetCard.AllCards.First(x => x.Type == PetType.Dragon);
            Assert.True(loaded.IsInDeck);
            Assert.Equal((table.Left, table.Top, table.Right, table.Bottom, table.Element), (loaded.Left, loaded.Top, loaded.Right, loaded.Bottom, loaded.Element));
        }
    }
}
