/*
 * Covers the seasonal event features: the event trade shop, the countdown texts on the event page,
 * the summer beach generators and three Halloween mini-games (bat shooting, ghost defender and
 * defend the vampire). Event picks the active event through GAME_EVENT and GAME_EVENT_SECONDS,
 * reloads it, and replaces the static page and game instances. Dispose clears both variables and
 * reloads again. Most checks play PlayerRun scripts and find controls in Host.Controls by kind,
 * text, image, tooltip or position. The last two checks call EventGame.UpdateDuration and the
 * games' EndGame directly to test generator output and payouts.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so Dispose resets the
    /// event after every test.
    /// </summary>
    public class EventsAndMiniGamesTests : IDisposable
    {
        /// <summary>Sets the event the event server stand-in announces and gives the event page and games fresh state.</summary>
        private static void Event(string name, long seconds = 0)
        {
            Environment.SetEnvironmentVariable("GAME_EVENT", name);
            // A seconds value of 0 removes the variable instead of setting it to "0".
            Environment.SetEnvironmentVariable("GAME_EVENT_SECONDS", seconds == 0 ? null : seconds.ToString());
            // LoadEvent is called after both variables are set, so it sees the new values.
            UpdateStats.LoadEvent();
            MainUi.CurrentPage = MainUi.Pages.None;
            EventPage.Instance = new EventPage();
            EventUi.Instance = new EventUi();
            EventGameUi.Instance = new EventGameUi();
            AreaBatShooting.Instance = new AreaBatShooting();
            AreaGhostDefender.Instance = new AreaGhostDefender();
            AreaDefendVampire.Instance = new AreaDefendVampire();
            // The three IsShown flags are static as well and are cleared in one chained
            // assignment.
            AreaBatShooting.IsShown = AreaGhostDefender.IsShown = AreaDefendVampire.IsShown = false;
        }

        public void Dispose()
        {
            // Clearing both variables and reloading leaves later tests with no active event.
            Environment.SetEnvironmentVariable("GAME_EVENT", null);
            Environment.SetEnvironmentVariable("GAME_EVENT_SECONDS", null);
            UpdateStats.LoadEvent();
        }

        private static int Index(string kind, Func<RecordedControl, bool> match = null)
        {
            // Returns the recorded index of the first control of that kind that passes match.
            // First throws when nothing matches, which fails the test at that point.
            return Host.Controls.First(c => c.Kind == kind && (match == null || match(c))).Index;
        }

        [Fact]
        public void ShopTradesTakeTheCurrencyAndGiveTheGoodsAndRefuseWithoutEnough()
        {
            Event("Summer");
            // EvenItems starts at 3000, and the trades below draw from it.
            TestSaves.Make(0, state => state.Statistic.EvenItems = 3000);

            string output = PlayerRun.Run("click Play\nclick Event\nclick Trade\nclick Yes\nclick Pet Stones\n", player =>
            {
                // Slider value 25 is set before the pet stone trade; 1000 pet stones are received.
                player.Execute("slide " + Index("HorizontalSlider") + " 25");
                player.Execute("click Trade");
                player.Execute("click Yes");
                player.Execute("click Iron Ore");
                // Types the amount 15 into the first text field for the iron ore trade.
                player.Execute("type " + Index("TextField") + " 15");
                player.Execute("click Trade");
                player.Execute("click Yes");
                // The statue trade fails: the warning names the missing Green Coral and no
                // Summer2024 statue is added.
                player.Execute("click Event Statue");
                player.Execute("click Trade");
                player.Execute("click Yes");
                player.Execute("screen");
            });

            GameState state = App.State;
            Assert.Equal(1, state.PremiumBoni.PetToken.ToInt());
            Assert.Equal(1000, state.Ext.PetStones.ToInt());
            Assert.Equal(15, state.Ext.PetItems.First(x => x.Type == Items.IronOre).Count.ToInt());
            // The balance drops by one amount for each of the three trades that went through.
            Assert.Equal(3000 - 2000 - 25 - 2, state.Statistic.EvenItems.ToInt());
            Assert.Empty(state.Village.Museum.Statues.Where(x => x.Type == Assets.Scripts.PetVillage.StatueType.Summer2024));
            Assert.Contains("Box \"You don't have enough Green Coral!\"", output);
        }

        /// <summary>
        /// The expected texts stop before the last digit of the seconds, which can change while the
        /// page is open.
        /// </summary>
        [Theory]
        [InlineData(15 * 24 * 3600, "The event will start in: 23:59:5")]
        [InlineData(1, "The event already ended. You can't earn any more event currency but still have time until 6d 23:59:5")]
        public void EventPageTellsTheTimeBeforeTheStartAndAfterTheEnd(long seconds, string text)
        {
            Event("Summer", seconds);
            TestSaves.Make(0, state => state.Statistic.EvenItems = 100);

            string output = PlayerRun.Run("click Play\n", player =>
            {
                // Only the second case sleeps, for 2100 ms, before the page is opened.
                Thread.Sleep(seconds == 1 ? 2100 : 0);
                player.Execute("click Event");
                player.Execute("screen");
            });

            // The quote only opens the label, so the expected text is matched as a prefix.
            Assert.Contains("Label \"" + text, output);
        }

        [Fact]
        public void EventPageClosesWithoutAnEventAndWithoutCurrency()
        {
            // No event name is set and the save is a default one.
            Event(null);
            TestSaves.Make();

            string output = PlayerRun.Run("click Play\n", player =>
            {
                Thread.Sleep(1100);
                player.Execute("click Event");
                player.Execute("screen");
            });

            // Clicking Event leaves the current page at None.
            Assert.Equal(MainUi.Pages.None, MainUi.CurrentPage);
            // Only the text after the last "> screen" marker is searched, so the Beach button must
            // be missing from the final dump, not from earlier ones.
            Assert.DoesNotContain("Button \"Beach\"", output.Substring(output.LastIndexOf("> screen")));
        }

        [Fact]
        public void BeachGeneratorsProduceOverTimeAndUpgradeWithWhatTheyMade()
        {
            Event("Summer");
            TestSaves.Make();

            string output = PlayerRun.Run("click Play\nclick Event\nclick Beach\nwait 3600\n", player =>
            {
                // The seaweed generator is picked by the start of its tooltip, because its button
                // is found by tooltip rather than by text.
                player.Execute("click " + Index("Button", c => c.Tooltip != null && c.Tooltip.StartsWith("A nicely colored seaweed")));
                player.Execute("click Upgrade Level");
                player.Execute("click Upgrade Speed");
                player.Execute("screen");
                player.Execute("click Back");
                player.Execute("screen");
            });

            GameElement seaweed = App.State.EventGame.GetElement(ElementType.GreenSeaweed);
            // The level ends at 6. One upgrade goes through with the generator-made message, and
            // the other is refused with the prerequisites box.
            Assert.Equal(6, seaweed.GeneratorLevel.ToInt());
            // Only a range is checked, because the exact count depends on the elapsed time and on
            // what the upgrade spent.
            Assert.InRange(seaweed.Count.ToInt(), 1, 4000);
            // Pet stones made on the beach go to state.Ext.PetStones, which holds 45 afterwards.
            Assert.Equal(9 * 5, App.State.Ext.PetStones.ToInt());
            Assert.Contains("Label \" * 82,400 (", output);
            Assert.Contains("Box \"Your generator produces now 1 Green Seaweed more per cycle!\"", output);
            Assert.Contains("Box \"You don't have enough prerequisites!\"", output);
            // After Back the event page's beach text is drawn again.
            Assert.Contains("Label \"You can gather items on the beach", output);
        }

        [Fact]
        public void BatShootingScoresShotBatsEndsWhenABatHitsTheWitchAndBanksOnTheNextStart()
        {
            Event("Halloween");
            TestSaves.Make();
            int afterBack = -1;

            string output = PlayerRun.Run("click Play\nclick Event\nclick Bat Shooting\nclick Start Game\nframes 5\n", player =>
            {
                // The loop runs for at most 400 rounds. It clicks a drawn bat while fewer than 3
                // points are scored, and otherwise lets 30 frames pass. It ends once Start Game is
                // drawn again, which means the game is over.
                for (int i = 0; i < 400 && !Host.Controls.Any(c => c.Text == "Start Game"); i++)
                {
                    RecordedControl bat = Host.Controls.FirstOrDefault(c => c.Image == "Gui/pets/bat");
                    player.Execute(AreaBatShooting.Instance.Points < 3 && bat != null ? "click " + bat.Index : "frames 30");
                }

                player.Execute("screen");
                player.Execute("click Back");
                // Read right after Back: the balance is still 0 at this point.
                afterBack = App.State.Statistic.EvenItems.ToInt();
                player.Execute("screen");
                // Starting the next game banks the earlier reward, so the balance then equals the
                // received value shown.
                player.Execute("click Bat Shooting");
                player.Execute("click Start Game");
            });

            // The reward is taken from the "You received" label on the end screen.
            int received = int.Parse(Regex.Match(output, "Label \"You received: (\\d+)\"").Groups[1].Value);
            Assert.True(received > 0);
            Assert.Contains("Label \"Highscore: " + App.State.Statistic.BatShooterScore.ToInt() + "\"", output);
            Assert.Equal(0, afterBack);
            Assert.Equal(received, App.State.Statistic.EvenItems.ToInt());
            // The last dump, taken before the restart, shows the Bat Shooting button on the event
            // page.
            Assert.Contains("Button \"Bat Shooting\"", output.Substring(output.LastIndexOf("> screen")));
        }

        [Fact]
        public void GhostDefenderMovesUpgradesAndEndsWithScoreAndReward()
        {
            Event("Halloween");
            TestSaves.Make(0, state => state.Statistic.EvenItems = 100);

            // The number after a key name is how many frames that key is held. Upgrade (50) is
            // tried without enough exp, and the rest of the script plays until the game ends.
            string output = PlayerRun.Run("click Play\nclick Event\nclick Ghost Defender\nclick Start Game\n" +
                "key DownArrow 17\nframes 400\nkey C\nclick Upgrade (50)\nscreen\nkey Space\n" +
                "key UpArrow 33\nframes 400\nkey DownArrow 16\nframes 300\nkey DownArrow 16\nframes 300\nscreen\n" +
                "key Space\nframes 40\nclick Upgrade (c)\nscreen\nclick Continue (space)\nframes 30\nscreen\nclick Back\n");

            MatchCollection witch = Regex.Matches(output, "witch_evo> (@\\S+)");
            // No arrow key is held between the last two dumps, so the last two recorded positions
            // of the witch must be the same.
            Assert.Equal(witch[witch.Count - 2].Groups[1].Value, witch[witch.Count - 1].Groups[1].Value);
            Assert.Contains("Box \"Not enough exp!\"", output);
            Assert.Contains("Label \"You received: 1\"", output);
            Assert.Contains("Label \"Highscore: 21\"", output);
            Assert.Equal(21, Leaderboards.Submitted[LeaderBoardType.ScoreGhostDefender]);
            // The reward of 1 for score 21 is added to the starting 100 and is also counted in
            // CurrencyFromMinigame.
            Assert.Equal(101, App.State.Statistic.EvenItems.ToInt());
            Assert.Equal(1, App.State.Statistic.CurrencyFromMinigame.ToInt());

            // A held number key buys at most once a second: 75 frames (2.5 s) make two tries.
            output = PlayerRun.Run("click Play\nclick Event\nclick Ghost Defender\nclick Start Game\nkey Alpha1 75\nscreen\nclick Back\n");
            Assert.Equal(2, Regex.Matches(output, "Box \"Not enough exp!\"").Count);
        }

        [Fact]
        public void DefendTheVampirePlacesUpgradesAndRemovesAndBacksOutWithScoreAndReward()
        {
            Event("Halloween");
            TestSaves.Make();

            string output = PlayerRun.Run("click Play\nclick Event\nclick Defend Vampire\nclick Start Game\nframes 300\n", player =>
            {
                // Room finds the button with the empty image at the given x in the row at y 60.
                int Room(int x) => Index("Button", c => c.Image == "Gui/empty" && c.Rect.x == x && c.Rect.y == 60);
                player.Execute("click " + Room(345));
                // Picks the first button with empty text and no image.
                player.Execute("click " + Index("Button", c => c.Text == "" && c.Image == null));
                player.Execute("click Set");
                player.Execute("frames 300");
                player.Execute("click " + Room(345));
                player.Execute("click Upgrade (costs");
                player.Execute("frames 900");
                player.Execute("click " + Room(450));
                player.Execute("click Traps / Boosts");
                player.Execute("click " + Index("Button", c => c.Text == "" && c.Image == null));
                player.Execute("click Set");
                player.Execute("screen");
                player.Execute("click " + Room(345));
                player.Execute("screen");
                player.Execute("click Remove");
                // Picks toolbar entry 3, which the "Speed Multi: 3" label then reflects.
                player.Execute("click " + Index("Toolbar", c => c.Text == "3"));
                player.Execute("click Pause");
                player.Execute("screen");
                player.Execute("click Continue");
                player.Execute("frames 300");
                player.Execute("click Back");
            });

            CDouble score = App.State.Statistic.DefendVampireScore;
            Assert.Contains("Label \"Bat level 2\"", output);
            Assert.Contains("DrawTexture \"\" <Gui/trap_", output);
            Assert.Contains("Button \"Continue\"", output);
            Assert.Contains("Label \"Speed Multi: 3\"", output);
            Assert.True(score > 0);
            Assert.Equal(score.ToInt(), Leaderboards.Submitted[LeaderBoardType.ScoreDefendVampire]);
            // The reward is the score divided by 10 and rounded: a score of 123 would pay 12.
            Assert.Equal(Math.Round(score.Double / 10), App.State.Statistic.EvenItems.Double);
        }

        [Fact]
        public void GeneratorsProduceWholeCyclesTimesLevelInSummerUpToTheirCapsAndAreSaved()
        {
            Event("Summer");
            App.Init(false);
            GameState state = App.State;
            EventGame game = state.EventGame;
            GameElement currency = game.GetElement(ElementType.EventCurrency);
            // The currency sits 2 below 10000, with its cycle 1000 short of finishing.
            currency.Count = 9998;
            currency.CurrentDuration = currency.TotalDuration - 1000;

            game.UpdateDuration(1000, state);
            // Two days are passed, but only one counts: TotalEventTimeAdded ends at one day plus
            // the earlier 1000.
            game.UpdateDuration(2 * 24 * 3600 * 1000L, state);

            Assert.Equal(24 * 3600 * 1000L + 1000, game.TotalEventTimeAdded.Double);
            // The currency stops at 10000, and EvenItems gains only the 2 that fit below that cap.
            Assert.Equal(10000, currency.Count.ToInt());
            Assert.Equal(2, state.Statistic.EvenItems.ToInt());
            // The pet stone element mirrors state.Ext.PetStones.
            Assert.Equal(state.Ext.PetStones.ToInt(), game.GetElement(ElementType.PetStones).Count.ToInt());
            // Each cycle lasts 1000 * 0.8^5 = 327.68, so 86,401,000 gives 263,674 whole cycles,
            // times 5.
            Assert.Equal(5 * Math.Floor((24 * 3600 * 1000.0 + 1000) / (1000 * Math.Pow(0.8, 5))), game.GetElement(ElementType.GreenSeaweed).Count.Double);
            GameState loaded = new GameState();
            loaded.Deserialize(state.Serialize());
            Assert.Equal(10000, loaded.EventGame.GetElement(ElementType.EventCurrency).Count.ToInt());

            // Under Halloween an hour of updates leaves the summer seaweed unchanged.
            Event("Halloween");
            double seaweed = game.GetElement(ElementType.GreenSeaweed).Count.Double;
            game.UpdateDuration(3600 * 1000L, state);
            Assert.Equal(seaweed, game.GetElement(ElementType.GreenSeaweed).Count.Double);
        }

        [Fact]
        public void MiniGamesPayAShareOfTheirPointsUpTo2000OnlyInHalloween()
        {
            Event("Halloween");
            App.Init(false);
            Statistic statistic = App.State.Statistic;
            // With 1800 already earned only 200 of the 2000 cap remain, so 500 points pay 200.
            statistic.CurrencyFromMinigame = 1800;
            AreaBatShooting.Instance.Points = 500;
            AreaBatShooting.Instance.EndGame();
            Assert.Equal(200, AreaBatShooting.Instance.CandiesReceived.ToInt());
            // EndGame alone leaves EvenItems at 0 for bat shooting; the bat reward is banked when
            // the next game starts.
            Assert.Equal(0, statistic.EvenItems.ToInt());

            statistic.CurrencyFromMinigame = 0;
            AreaGhostDefender.Instance.Points = 100;
            AreaGhostDefender.Instance.EndGame();
            AreaDefendVampire.Instance.PointsGenerated = 50;
            AreaDefendVampire.Instance.EndGame();
            // Ghost Defender pays 5 for 100 points, and after both games EvenItems holds 5.
            Assert.Equal((5, 5), (AreaGhostDefender.Instance.CandiesReceived.ToInt(), statistic.EvenItems.ToInt()));

            // Once EvenItemsTotal is above 10001's threshold of 10000, the ghost defender pays
            // nothing.
            statistic.EvenItemsTotal = 10001;
            AreaGhostDefender.Instance.EndGame();
            Assert.Equal(0, AreaGhostDefender.Instance.CandiesReceived.ToInt());
            Event("Summer");
            statistic.EvenItemsTotal = 0;
            AreaBatShooting.Instance.Points = 500;
            AreaBatShooting.Instance.EndGame();
            // In Summer, bat shooting pays nothing even with points scored and an empty total.
            Assert.Equal(0, AreaBatShooting.Instance.CandiesReceived.ToInt());
        }
    }
}
