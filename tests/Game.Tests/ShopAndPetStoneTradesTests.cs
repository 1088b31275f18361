/*
 * Drives the shop tabs, item uses, daily claims, the ad-point shop and the pet stone trades
 * through the Player, then checks App.State and the printed screens. Before every test, the
 * constructor puts the static page, tab and UI singletons back to their starting values. Dispose
 * clears the page again, so each test starts from the main screen. The last two tests call Premium
 * directly to check the once-a-day reset and the item timers.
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
    public class ShopAndPetStoneTradesTests : IDisposable
    {
        public ShopAndPetStoneTradesTests()
        {
            MainUi.CurrentPage = MainUi.Pages.None;
            PurchasesBase.CurrentTab = PurchasesBase.PurchaseType.Normal;
            ShopUi.Instance = new ShopUi();
            PetStonePurchasesUi.Instance = new PetStonePurchasesUi();
            // The pet page opens on its normal view, not on the trades list.
            PetUi.Instance.ShowTrades = false;
        }

        public void Dispose() => MainUi.CurrentPage = MainUi.Pages.None;

        /// <summary>Clicks the nth control of this kind and text on the last screen.</summary>
        private static void Click(Player.Player player, string kind, string text, int nth = 0)
        {
            // nth picks among controls that share a kind and text, such as the several Use 1
            // buttons.
            player.Execute("click " + Host.Controls.Where(c => c.Kind == kind && c.Text == text).ElementAt(nth).Index);
        }

        [Fact]
        public void ShopTabsShowTheirOffersAndABuyReachesTheUnpaidStore()
        {
            TestSaves.Make();

            // The buy goes to a store that is not available; after it the run visits each tab and
            // prints it.
            string output = PlayerRun.Run("click Play\nclick Shop\nclick Buy 5 for (store not available)\nscreen\nclick Permanent\nscreen\n" +
                                          "click Special\nscreen\nclick Items\nscreen\nclick Ads\nscreen\nclick Daily\nscreen\n");

            // The unpaid purchase grants no god power.
            Assert.Contains("Store: the purchase of GodPower5 was not paid.", output);
            Assert.Equal(0, App.State.PremiumBoni.GodPower);
            foreach (string offer in new[] { "Pet Stones", "Refrigerator", "Daily Packs", "Godly liquid", "Get one Lucky Draw", "Daily Packs left: 0" })
            {
                Assert.Contains("Label \"" + offer + "\"", output);
            }
            // No screen offers to watch an ad.
            Assert.DoesNotContain("Watch Ad", output);
        }

        [Fact]
        public void ItemsAreUsedConvertedAndRefusedWhenNoneAreLeft()
        {
            TestSaves.Make(0, state =>
            {
                state.PremiumBoni.LuckyDraws = 1;
                state.PremiumBoni.GodlyLiquidCount = 11;
                state.PremiumBoni.ChakraPillCount = 1;
                state.PremiumBoni.UltimateShadowSummonCount = 1;
                // Clones reach this cap of 1000 during the run.
                state.Clones.MaxShadowClones = 1000;
            });

            string output = PlayerRun.Run("click Play\nclick Shop\nclick Items\n", player =>
            {
                Premium premium = App.State.PremiumBoni;
                // Together these clicks leave 0 of the 11 liquids and 1 V2, use the one pill,
                // raise clones to the 1000 cap and get one use refused for lack of summons.
                Click(player, "Button", "Use 1", 0);
                Click(player, "Button", "Use 1", 0);
                Click(player, "Button", "Use 1", 1);
                Click(player, "Button", "Convert");
                player.Execute("click Yes");
                Click(player, "Button", "Use 1", 3);
                Click(player, "Toggle", "Auto");
                Assert.Equal(1000, App.State.Clones.Count.ToInt());
                Assert.Equal(new[] { 0, 1, 0 }, new[] { premium.GodlyLiquidCount, premium.GodlyLiquidV2Count, premium.ChakraPillCount });
                Assert.True(premium.GodlyLiquidDuration > 5000000 && premium.ChakraPillDuration > 5000000);
                Assert.True(App.State.GameSettings.AutoUseLiquid);
                // Only one lucky draw is held, so the second Open one is refused.
                player.Execute("click Open one");
                player.Execute("click Open one");
                player.Execute("screen");
            });

            Assert.Equal(0, App.State.PremiumBoni.LuckyDraws.ToInt());
            // The draw counts toward DrawsUsedSinceFreeDraw.
            Assert.Equal(1, App.State.PremiumBoni.DrawsUsedSinceFreeDraw);
            Assert.Contains("Box \"" + App.State.Ext.Lucky.LastDrawText + "\"", output);
            Assert.Contains("Box \"You don't have any ultimate shadow summons!\"", output);
            Assert.Contains("Box \"You don't have any lucky draws!\"", output);
        }

        [Fact]
        public void DailyClaimsAreTakenOnceAndRefusedTheSameDay()
        {
            TestSaves.Make(4, state =>
            {
                // Santa, Pignata and Cupid are unlocked, upgraded and set to class level 16, for
                // the trade, bash and couple claims.
                foreach (PetType type in new[] { PetType.Santa, PetType.Pignata, PetType.Cupid })
                {
                    Pet pet = state.Ext.AllPets.First(x => x.TypeEnum == type);
                    pet.Unlock();
                    pet.Dungeon.Class.Level = 16;
                    pet.IsUpgraded = true;
                }
                // 150 Nothings, of which the Santa trade takes 100.
                state.Ext.AddPetItem(new Item(Items.Nothing), 150);
                state.PremiumBoni.DailyPackDays = 2;
            });

            // Makes one claim of each kind: free draw, pack, Santa trade and bash, then opens the
            // couple page.
            string output = PlayerRun.Run("click Play\nclick Shop\nclick Daily\nclick Get free draw!\nclick Open Pack\nclick Trade\nclick Yes\nclick Bash\nclick Make couple\n", player =>
            {
                // Clicks, by position, two of the unlabelled buttons on the couple page before the
                // couple is made.
                Click(player, "Button", "", 0);
                Click(player, "Button", "", 2);
                player.Execute("click Make them a couple");
                player.Execute("click OK");
                player.Execute("screen");
            });

            GameState state = App.State;
            // Three lucky draws after the free draw and the pack; one of the two pack days is
            // used.
            Assert.Equal(3, state.PremiumBoni.LuckyDraws.ToInt());
            Assert.Equal(1, state.PremiumBoni.DailyPackDays.ToInt());
            Assert.Equal(300, state.Ext.Chocolate.ToInt());
            // 150 - 50 = 100 Nothings went to Santa.
            Assert.Equal(50, state.Ext.PetItems.First(x => x.Type == Items.Nothing).Count.ToInt());
            Assert.Equal(18, state.Ext.PetItems.First(x => x.Type == Items.RebirthBacon).Count.ToInt());
            Assert.Equal(1, state.Statistic.Couples.ToInt());
            string screen = output.Substring(output.LastIndexOf("> screen"));
            foreach (string text in new[] { "Time until your free draw is ready", "Time until the next pack arrives", "You can trade with Santa again",
                         "You can bash Pignata again", "You can make another couple" })
            {
                // Each claim now shows its waiting time instead of its button.
                Assert.Contains("Label \"" + text, screen);
            }
        }

        [Fact]
        public void AdPointsBuyAStatBoostWhileNoAdIsAvailable()
        {
            // 21 points: the first Buy x 20 leaves 1, the second is refused, and Buy for 1 spends
            // the last.
            TestSaves.Make(0, state => state.Ext.AdPoints = 21);

            string output = PlayerRun.Run("click Play\nclick Shop\nclick Ads\nclick Buy x 20\nclick Buy x 20\nclick Buy for 1\nscreen\n");

            Assert.Equal(0, App.State.Ext.AdPoints.ToInt());
            // One purchase's ×1.1 on the physical draw multiplier, compared to 6 decimal places.
            Assert.Equal(6.73 * 1.1, App.State.Multiplier.DrawMultiPhysical.Double, 6);
            Assert.Contains("Label \"You have watched 0 / 20 ads today. You can watch ads on Android.\"", output);
            Assert.Contains("Box \"You don't have enough Ad points!\"", output);
            Assert.DoesNotContain("Watch Ad", output);
        }

        /// <summary>The food conversion charges 2 stones a food, as its dialog says, even above a quarter of the stones.</summary>
        [Fact]
        public void PetStoneTradesTakeTheStonesAndGiveTheGoodsAndRefuseWithoutEnough()
        {
            TestSaves.Make(0, state =>
            {
                state.Ext.PetStones = 301000;
                state.Ext.PunyFood = 1000;
            });

            string output = PlayerRun.Run("click Play\nclick Pets\nclick Trades\nclick Trade\nclick Yes\nclick Trade\nclick Yes\nclick Elixir\n", player =>
            {
                // The slider is set to 5 and the field to 1 before the elixir trade, which ends
                // with one elixir.
                player.Execute("slide " + Host.Controls.First(c => c.Kind == "HorizontalSlider").Index + " 5");
                player.Execute("type " + Host.Controls.First(c => c.Kind == "TextField").Index + " 1");
                player.Execute("click Trade");
                player.Execute("click Yes");
                player.Execute("click Strong Food");
                // 133 strong food at 2 stones and 2 puny food each takes 266 of both, leaving 400
                // - 266 = 134 stones.
                player.Execute("slide " + Host.Controls.First(c => c.Kind == "HorizontalSlider").Index + " 133");
                player.Execute("click Trade");
                player.Execute("click Yes");
                player.Execute("screen");
            });

            GameState state = App.State;
            Assert.Equal(1, state.PremiumBoni.PetToken.ToInt());
            Assert.Equal(1, state.Ext.PetItems.First(x => x.Type == Items.Elixir).Count.ToInt());
            Assert.Equal(133, state.Ext.StrongFood.ToInt());
            Assert.Equal(1000 - 266, state.Ext.PunyFood.ToInt());
            Assert.Equal(400 - 266, state.Ext.PetStones.ToInt());
            // One of the trades on the way is refused for lack of stones.
            Assert.Contains("Box \"You don't have enough pet stones!\"", output);

            // A one-off bought while the last row is chosen leaves that row chosen, one shorter list on.
            TestSaves.Make(0, state => state.Ext.PetStones = 350000);
            output = PlayerRun.Run("click Play\nclick Pets\nclick Trades\nclick INAFC\nclick Trade\nclick Strategy Book\nclick Yes\nscreen\n");
            Assert.True(App.State.PremiumBoni.ChallengeImprovedNextAt);
            Assert.Contains("SelectionGrid \"Strategy Book\" [selected]", output.Substring(output.LastIndexOf("> screen")));
        }

        [Fact]
        public void TheFreeDrawStartsTheDailyLimitsAgainOnceADay()
        {
            TestSaves.Make(0, state =>
            {
                state.Statistic.CanBashPignata = false;
                state.Statistic.HasMadeCouple = state.Statistic.HasSacrificedCrystals = true;
                state.Statistic.NothingsTradedToday = 100;
                state.Statistic.CardTradingPointsSpentToday = 40;
                state.PremiumBoni.DrawsUsedSinceFreeDraw = 100;
                // A negative wait means the free draw is already due.
                state.PremiumBoni.TimeForNextLuckyDraw = -1;
            });
            Premium premium = App.State.PremiumBoni;
            Statistic statistic = App.State.Statistic;

            // The second call right after the first finds the timer restarted and gives nothing.
            premium.GetFreeLuckyDraw();
            premium.GetFreeLuckyDraw();

            Assert.Equal(1, premium.LuckyDraws.ToInt());
            Assert.Equal(0, premium.DrawsUsedSinceFreeDraw);
            // The free draw clears the day's flags and counters.
            Assert.True(statistic.CanBashPignata && !statistic.HasMadeCouple && !statistic.HasSacrificedCrystals);
            Assert.Equal(0, statistic.NothingsTradedToday.ToInt() + statistic.CardTradingPointsSpentToday.ToInt());
        }

        [Fact]
        public void TimersCountDownAndAutoUseTheNextLiquid()
        {
            TestSaves.Make(0, state =>
            {
                state.PremiumBoni.GodlyLiquidCount = 1;
                state.PremiumBoni.GodlyLiquidDuration = 1000;
                state.PremiumBoni.DailyPackDays = 1;
                state.PremiumBoni.TimeForNextDailyPack = 1000;
                state.GameSettings.AutoUseLiquid = true;
            });
            Premium premium = App.State.PremiumBoni;

            // One call before and one after the pack timer runs out; together they spend the
            // single pack day and leave 2 lucky draws.
            premium.GetDailyPack();
            App.State.UpdateDuration(2000);
            premium.GetDailyPack();

            Assert.Equal(0, premium.DailyPackDays.ToInt());
            Assert.Equal(2, premium.LuckyDraws.ToInt());
            Assert.Equal(0, premium.GodlyLiquidCount);
            // The first liquid ends 1000 ms into the 2000; the next one is used at once and has
            // then run for 1000 ms, which leaves ItemDuration - 1000.
            Assert.Equal(Premium.ItemDuration - 1000, premium.GodlyLiquidDuration);
        }
    }
}
