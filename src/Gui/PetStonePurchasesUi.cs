/*
 * Builds and draws a pet stone shop in Unity's immediate-mode GUI, where pet stones buy permanent
 * upgrades, consumable pet items and pet food. Init checks every value of PetStoneTrades against
 * the game state to fill AvailableTrades and the parallel label array Trades, and it must run
 * before Show. Show runs on each GUI pass: it draws the selectable list, then a panel for the
 * selected trade, which in most cases comes from one of four helpers for fixed-price upgrades,
 * counted items, food conversion and mighty food. The helpers share the MarginTop layout cursor
 * and the ItemBuyCount quantity. Each purchase goes through a confirmation dialog whose callback
 * rechecks the balance before spending stones, and most upgrade and item callbacks call Init again
 * so that maxed trades leave the list.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// Holds all shop state between GUI passes: the filtered trade list, the selected index, the
    /// scroll offset and the shared buy quantity. Nothing here is rebuilt on its own; the list only
    /// changes when Init is called.
    /// </summary>
    public class PetStonePurchasesUi : GuiBase
    {
        /// <summary>
        /// Created together with the type, so no constructor work runs before Init. Init still has
        /// to be called before the first Show, because Trades stays null until then and Show reads
        /// Trades.Length.
        /// </summary>
        public static PetStonePurchasesUi Instance = new PetStonePurchasesUi();

        /// <summary>
        /// Vertical layout cursor for the right-hand panel. Show resets it to 95 on every pass, and
        /// the panel code and helpers move it down as they draw rows, so the order of the drawing
        /// calls sets where each row lands.
        /// </summary>
        private int MarginTop = 10;
        /// <summary>
        /// Scroll offset of the trade list, kept between passes so the list does not jump back to
        /// the top on every repaint.
        /// </summary>
        private Vector2 ScrollPosition;
        /// <summary>
        /// Trades that pass Init's filters, in enum order. TradeIndex and the labels in Trades
        /// refer to this list by position.
        /// </summary>
        private List<PetStoneTrades> AvailableTrades = new List<PetStoneTrades>();
        /// <summary>
        /// Quantity used by the item, food and mighty food panels. It is one field for all of them,
        /// so a count picked on one trade carries over when another trade is selected, and each
        /// helper clamps it to its own range.
        /// </summary>
        private CDouble ItemBuyCount = 1;

        /// <summary>
        /// Food and token textures are loaded in Init. Until Init has run they are null and the
        /// panels draw nothing in their place.
        /// </summary>
        private Texture2D PunyFood;
        private Texture2D StrongFood;
        private Texture2D MightyFood;
        private Texture2D PetToken;
        private Texture2D ClassChangeToken;

        /// <summary>
        /// Selected row of the SelectionGrid. It is an index into both AvailableTrades and Trades,
        /// so it is only valid while those two lists match.
        /// </summary>
        private int TradeIndex;
        /// <summary>
        /// Display labels parallel to AvailableTrades, built at the end of Init and handed straight
        /// to GUI.SelectionGrid.
        /// </summary>
        private string[] Trades;

        /// <summary>
        /// Loads the textures and rebuilds the list of offered trades from the given state. The
        /// purchase callbacks call it again after a purchase changes the state, so any trade that
        /// has reached its cap drops out of the list.
        /// </summary>
        public void Init(GameState state)
        {
            PunyFood = Resources.Load<Texture2D>("Gui/pets/food_puny");
            StrongFood = Resources.Load<Texture2D>("Gui/pets/food_strong");
            MightyFood = Resources.Load<Texture2D>("Gui/pets/food_mighty");

            PetToken = Resources.Load<Texture2D>("Gui/pet_token");
            ClassChangeToken = Resources.Load<Texture2D>("Gui/cc_token");

            // Replaced on every call rather than cleared, so the list built here never depends on
            // the previous one.
            AvailableTrades = new List<PetStoneTrades>();

            // Enum.GetValues returns the values in ascending order of their underlying numbers,
            // and that order becomes the display order of the list.
            foreach (PetStoneTrades trade in (PetStoneTrades[])Enum.GetValues(typeof(PetStoneTrades)))
            {
                // Each trade starts as offered. The checks below can only turn it off, so any one
                // failing condition removes the trade.
                bool addTrade = true;

                // The crystal upgrade needs the crystal factory and is hidden once owned. The
                // continue skips the remaining checks, which would not apply to this trade anyway.
                if (trade == PetStoneTrades.CrystalImprove)
                {
                    if (!state.IsCrystalFactoryAvailable || state.PremiumBoni.HasCrystalImprovement)
                    {
                        addTrade = false;
                        continue;
                    }
                }

                // MaxCrystal is hidden once 6 slots are reached, matching the guard in Show that
                // allows purchases only below 6.
                if(trade == PetStoneTrades.MaxCrystal && state.PremiumBoni.MaxCrystals >= 6)
                {
                    addTrade = false;
                }
                else if (trade == PetStoneTrades.Refrigerator && state.PremiumBoni.PetFoodAfterRebirth)
                {
                    addTrade = false;
                }
                else if(trade == PetStoneTrades.DungeonSlot)
                {
                    // The extra dungeon team needs fewer than 2 teams and at least 12 unlocked
                    // pets. For example, 1 team with 12 pets is listed, 1 team with 11 pets is
                    // hidden, and 2 teams is hidden whatever the pet count.
                    if(state.PremiumBoni.MaxPetTeams >= 2 || state.Ext.UnlockedPetCount() < 12)
                    {
                        addTrade = false;
                        continue;
                    }
                }
                else if(trade == PetStoneTrades.INAFC && state.PremiumBoni.ChallengeImprovedNextAt)
                {
                    addTrade = false;
                }

                // The caps in these checks line up with the increments in Show. For example,
                // DungeonLoot rises by 25 per purchase, so two purchases from 0 reach 50 and hide
                // it.
                if (trade == PetStoneTrades.DungeonLoot && state.PremiumBoni.PetDungeonDropBonus >= 50)
                {
                    addTrade = false;
                }

                if(trade == PetStoneTrades.DungeonExp && state.PremiumBoni.PetDungeonExpBonus >= 50)
                {
                    addTrade = false;
                }

                // The campaign boost rises by 25 per purchase, so it takes four purchases from 0
                // to reach the 100 cap.
                if(trade == PetStoneTrades.CampExpBoost && state.PremiumBoni.CampaignExpBoost >= 100)
                {
                    addTrade = false;
                }

                if(trade == PetStoneTrades.CraftingBoost && state.PremiumBoni.PetDungeonCraftingBonus >= 25)
                {
                    addTrade = false;
                }

                // Item slots rise by one per purchase and stop being offered at 8.
                if(trade == PetStoneTrades.ItemSlot && state.PremiumBoni.PetDungeonItemSlots >= 8)
                {
                    addTrade = false;
                }

                // Mighty food can be bought only after the refrigerator, the opposite condition to
                // the Refrigerator check above.
                if(trade == PetStoneTrades.MightyFoodBuy && !state.PremiumBoni.PetFoodAfterRebirth)
                {
                    addTrade = false;
                }

                if(trade == PetStoneTrades.InfinityRepeat && state.PremiumBoni.HasInfinityRepeat)
                {
                    addTrade = false;
                }

                // Only one quest slot purchase is allowed. The panel in Show is also drawn only
                // while QuestSlotsBought is 0.
                if(trade == PetStoneTrades.QuestSlots)
                {
                    if(state.Village.Tavern.QuestSlotsBought >= 1)
                    {
                        addTrade = false;
                    }
                }

                // The crafting queue slot is a one-time purchase, hidden as soon as any slot
                // exists.
                if(trade == PetStoneTrades.CraftingQueueSlot)
                {
                    if(state.Ext.CraftingQueueSlots > 0)
                    {
                        addTrade = false;
                    }
                }
                
                // Up to 5 daily quest purchases. The callback moves the selection to the first
                // entry when the fifth is bought.
                if(trade == PetStoneTrades.DailyQuestNumber)
                {
                    if(state.Village.Tavern.DailyQuestsBought >= 5)
                    {
                        addTrade = false;
                    }
                }

                // Up to 3 quest queue slots, one per purchase.
                if(trade == PetStoneTrades.QuestQueue)
                {
                    if(state.Village.Tavern.QuestQueue >= 3)
                    {
                        addTrade = false;
                    }
                }

                // These checks read App.State rather than the state argument. Traps and keys stay
                // hidden until the total number of pet dungeon levels reaches 5000.
                if (App.State.Statistic.TotalPetDungeonLevels < 5000)
                {
                    if (trade == PetStoneTrades.Nanotrap ||
                        trade == PetStoneTrades.FreezingBomb ||
                        trade == PetStoneTrades.GoldenKey ||
                        trade == PetStoneTrades.FrostKey ||
                        trade == PetStoneTrades.MagmaKey ||
                        trade == PetStoneTrades.MysticKey ||
                        trade == PetStoneTrades.RainbowKey)
                    {
                        addTrade = false;
                    }
                }

                // Both runes stay hidden until HasBeatenD4_2Boss is set.
                if (!App.State.Statistic.HasBeatenD4_2Boss)
                    {
                        if (trade == PetStoneTrades.HolyRune ||
                        trade == PetStoneTrades.DemonicRune)
                        {
                            addTrade = false;
                        }
                    }

                // A trade is added only if no check above cleared the flag.
                if(addTrade)
                    AvailableTrades.Add(trade);
            }

            // Keeps the selection in range after the list shrinks. For example, if the list drops
            // from 10 entries to 8 while TradeIndex is 9, it becomes 7. Math.Max holds it at 0 for
            // an empty list.
            if (TradeIndex >= AvailableTrades.Count)
                TradeIndex = Math.Max(0, AvailableTrades.Count - 1);
            // Labels are built in the same order as AvailableTrades, so a SelectionGrid index
            // chooses the matching trade.
            Trades = new string[AvailableTrades.Count];
            var index = 0;
            foreach(var trade in AvailableTrades)
            {
                Trades[index] = trade.ToString().SpaceBeforeUppercase();
                index++;
            }
        }

        /// <summary>
        /// Returns the fixed price in pet stones for a trade. Item trades are priced per unit, and
        /// AddPetStoneItemTrade multiplies by the count. StrongFood, MightyFood and MightyFoodBuy
        /// have no case here, because their helpers compute their own prices and never call
        /// GetCost.
        /// </summary>
        public CDouble GetCost(PetStoneTrades trade)
        {
            // Any trade without a case keeps int.MaxValue. A balance check against that value
            // fails for any balance below it, so such a trade cannot be paid for.
            CDouble cost = int.MaxValue;

            switch(trade)
            {
                case PetStoneTrades.PetToken:
                    cost = 300000;
                    break;
                case PetStoneTrades.CCToken:
                    cost = 250000;
                    break;
                case PetStoneTrades.Refrigerator:
                    cost = 250000;
                    break;
                case PetStoneTrades.INAFC:
                    cost = 350000;
                    break;
                case PetStoneTrades.CrystalImprove:
                    cost = 300000;
                    break;
                case PetStoneTrades.MaxCrystal:
                    cost = 250000;
                    break;
                case PetStoneTrades.ConfigHalfStats:
                    cost = 250000;
                    break;
                case PetStoneTrades.DungeonLoot:
                    cost = 275000;
                    break;
                case PetStoneTrades.DungeonExp:
                    cost = 200000;
                    break;
                case PetStoneTrades.CampExpBoost:
                    cost = 200000;
                    break;
                case PetStoneTrades.CraftingBoost:
                    cost = 300000;
                    break;
                case PetStoneTrades.DungeonSlot:
                    cost = 300000;
                    break;
                case PetStoneTrades.InventorySpace:
                    cost = 100000;
                    break;
                case PetStoneTrades.ItemSlot:
                    cost = 120000;
                    break;
                case PetStoneTrades.Elixir:
                    cost = 600;
                    break;
                case PetStoneTrades.PhoenixFeather:
                    cost = 300;
                    break;
                case PetStoneTrades.FlyingBoots:
                    cost = 50;
                    break;
                case PetStoneTrades.Torches:
                    cost = 50;
                    break;
                case PetStoneTrades.MeltingBomb:
                    cost = 50;
                    break;
                case PetStoneTrades.Ale:
                    cost = 65;
                    break;
                case PetStoneTrades.StrategyBook:
                    cost = 65;
                    break;
                case PetStoneTrades.LuckyTalisman:
                    cost = 100;
                    break;
                case PetStoneTrades.RebirthBacon:
                    cost = 500;
                    break;
                case PetStoneTrades.WiseTalisman:
                    cost = 100;
                    break;
                case PetStoneTrades.InfinityRepeat:
                    cost = 300000;
                    break;
                case PetStoneTrades.QuestSlots:
                    cost = 500000;
                    break;
                case PetStoneTrades.CraftingQueueSlot:
                    cost = 500000;
                    break;
                case PetStoneTrades.DailyQuestNumber:
                    cost = 100000;
                    break;
                case PetStoneTrades.QuestQueue:
                    cost = 100000;
                    break;
                case PetStoneTrades.Nanotrap:
                    cost = 100;
                    break;
                case PetStoneTrades.FreezingBomb:
                    cost = 100;
                    break;
                case PetStoneTrades.GoldenKey:
                    cost = 350;
                    break;
                case PetStoneTrades.FrostKey:
                    cost = 350;
                    break;
                case PetStoneTrades.MagmaKey:
                    cost = 350;
                    break;
                case PetStoneTrades.RainbowKey:
                    cost = 350;
                    break;
                case PetStoneTrades.MysticKey:
                    cost = 350;
                    break;
                case PetStoneTrades.HolyRune:
                    cost = 600;
                    break;
                case PetStoneTrades.DemonicRune:
                    cost = 150;
                    break;
            }

            return cost;
        }

        /// <summary>
        /// Draws one GUI pass of the shop: the header and balance, the scrollable trade list, then
        /// the panel for the selected trade. It depends on Init having filled Trades and
        /// AvailableTrades and clamped TradeIndex.
        /// </summary>
        public void Show(GUIStyle labelStyle)
        {
            var marginLeft = 30;

            // Back sets PetUi's ShowTrades flag to false. This method keeps no state of its own
            // about being open.
            if (GUI.Button(new Rect(Width(545), Height(45), Width(100), Height(30)), "Back"))
            {
                PetUi.Instance.ShowTrades = false;
            }

            // The upgrade callbacks below capture this reference. They run later, when the dialog
            // is answered, and change this state object.
            var state = App.State;

            GUI.Label(new Rect(Width(marginLeft), Height(20), Width(550), Height(50)), "What do you want to trade?");

            // The balance row is drawn as the text, the PetStones icon, then the amount, each at
            // its own horizontal offset.
            GUI.Label(new Rect(Width(marginLeft), Height(55), Width(100), Height(50)), "You have ");

            GUI.Label(new Rect(Width(marginLeft + 100), Height(45), Width(50), Height(50)), PetStones);
            GUI.Label(new Rect(Width(marginLeft + 170), Height(55), Width(200), Height(50)), state.Ext.PetStones.ToGuiText());

            // The content rect is 30 units tall per trade. For example, 20 trades give a content
            // height of Height(600) inside a Height(350) view, so the list scrolls.
            ScrollPosition = TouchScrollView(new Rect(Width(marginLeft), Height(100), Width(170), Height(350)), ScrollPosition, new Rect(0, Height(0), Width(130), Height(Trades.Length * 30)));

            // Drawn before GUI.EndScrollView, so it sits inside the scrolling area, and its
            // coordinates start at 0. The returned index becomes the new selection on this same
            // pass.
            TradeIndex = GUI.SelectionGrid(new Rect(Width(0), Height(0), Width(150), Height(Trades.Length * 30)), TradeIndex, Trades, 1);

            GUI.EndScrollView();

            // Indexes the list directly. This relies on Init having clamped TradeIndex and on the
            // list having at least one entry.
            var trade = AvailableTrades[TradeIndex];

            // The right-hand panel starts at a fixed 95 and x 210 on every pass, whatever
            // MarginTop was left at by the previous pass.
            MarginTop = 95;
            marginLeft = 210;

            // The default header is built from the enum name. The chain below replaces it for
            // trades whose name does not read well, and for ConfigHalfStats once it is owned,
            // where it shows setup advice instead.
            var header = "Get " + trade.ToString().SpaceBeforeUppercase();

            if (trade == PetStoneTrades.StrongFood)
                header = "Convert puny food into strong food.";
            else if (trade == PetStoneTrades.MightyFood)
                header = "Convert strong food into mighty food.";
            else if (trade == PetStoneTrades.ConfigHalfStats && App.State.PremiumBoni.HasCustomHalfStats)
                header = "Set the stats your clones should have compared to your pet stats. For a fast leveling speed without your pets dying, set it to: 1, 556, 550.";
            else if (trade == PetStoneTrades.INAFC)
                header = "Get Improved Next At For Challenges";
            else if (trade == PetStoneTrades.CCToken)
                header = "Get Class Change Token";

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(90)), header);
            MarginTop += 30;
            // This price is passed into AddPetStoneTrade for display. In the item cases it is the
            // per-unit price that the toasts multiply by the bought count.
            var cost = GetCost(trade);

            // Each upgrade case repeats the matching Init filter as its own guard. Some also draw
            // an "Already maxed" label for states that Init keeps out of the list.
            switch (trade)
            {
                case PetStoneTrades.PetToken:
                    GUI.Label(new Rect(Width(marginLeft + 205), Height(MarginTop - 20), Width(100), Height(50)), PetToken);
                    // Pet tokens have no cap. After a purchase the list stays the same, and Init
                    // only refreshes it.
                    AddPetStoneTrade(marginLeft, "You have " + state.PremiumBoni.PetToken.GuiText + " x Pet Token.\nPet Tokens can be used to unlock new pets, to decrease the evolving cost, or to add extra growth to pets.", " for one Pet Token?", cost, trade, success =>
                    {
                        if (success)
                        {
                            GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for one Pet Token!");
                            state.PremiumBoni.PetToken++;
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.CCToken:
                    GUI.Label(new Rect(Width(marginLeft + 255), Height(MarginTop - 20), Width(100), Height(50)), ClassChangeToken);
                    AddPetStoneTrade(marginLeft, "You have " + state.PremiumBoni.ClassChangeToken.GuiText + " x Class Change Token.\nWith a class change token, you can change classes of evolved pets without additional cost or loss.", " for one Class Change Token?", cost, trade, success =>
                    {
                        if (success)
                        {
                            GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for one Class Change Token!");
                            state.PremiumBoni.ClassChangeToken++;
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.Refrigerator:
                    // The refrigerator is drawn inline instead of through AddPetStoneTrade,
                    // because it needs 1000 NevermeltingIce from the pet items in addition to the
                    // stones.
                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(70)), "If you have it, you won't lose pet food after rebirthing anymore.");
                    MarginTop += 80;

                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(50)), "Trade " + cost.CommaFormatted);
                    GUI.Label(new Rect(Width(marginLeft + 115), Height(MarginTop - 10), Width(100), Height(50)), PetStones);
                    GUI.Label(new Rect(Width(marginLeft + 175), Height(MarginTop), Width(450), Height(50)), " for a refrigerator?");

                    // A fresh Item is built only to supply the ice's name and image for the
                    // labels. The owned count comes from PetItems below.
                    var availableIceItem = new Item(Items.NevermeltingIce);
                    availableIceItem.Init();

                    CDouble countAvailable = 0;

                    // When the player owns no ice, availableIce stays null and countAvailable
                    // stays 0.
                    var availableIce = state.Ext.PetItems.FirstOrDefault(X => X.Type == Items.NevermeltingIce);
                    if(availableIce != null)
                    {
                        countAvailable = availableIce.Count;
                    }

                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 40), Width(450), Height(50)), "You also need 1,000 x " + availableIceItem.Name + ".");
                    GUI.Label(new Rect(Width(marginLeft + 185), Height(MarginTop + 60), Width(450), Height(50)), availableIceItem.Image);

                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 70), Width(450), Height(50)), "You currently have: " + countAvailable.GuiText + ".");


                    // Clicking only opens the dialog. Stones and ice are checked and spent in the
                    // callback once the player answers yes.
                    if (GUI.Button(new Rect(Width(565), Height(MarginTop + 50), Width(80), Height(30)), "Trade"))
                    {
                        AskConfirm(trade, cost, " for a refrigerator?", doPurchase =>
                        {
                            if (doPurchase)
                            {
                                // The check runs again when the dialog is answered, because the
                                // balance can change while it is open. countAvailable is the value
                                // read when the button was drawn. When availableIce is null,
                                // countAvailable is 0, so the && stops before availableIce is
                                // used.
                                cost = GetCost(trade);
                                //recheck costs, if bought twice in ui
                                if (App.State.Ext.PetStones >= cost && countAvailable >= 1000)
                                {
                                    availableIce.Count -= 1000;
                                    state.Ext.PetStonesSpent += cost;
                                    state.Ext.PetStones -= cost;
                                    state.PremiumBoni.PetFoodAfterRebirth = true;
                                    GuiBase.ShowToast("You won't lose food after rebirthing anymore!");
                                    // Rebuilding the list removes Refrigerator and adds
                                    // MightyFoodBuy, since both depend on PetFoodAfterRebirth.
                                    Init(App.State);
                                }
                                else
                                {
                                    GuiBase.ShowToast("You don't have enough pet stones or nevermelting ice!");
                                }
                            }
                        });
                    }
                    break;
                case PetStoneTrades.INAFC:
                    if (!state.PremiumBoni.ChallengeImprovedNextAt)
                    {
                        AddPetStoneTrade(marginLeft, "If you buy this, improved next at will also work in reset GP challenges where it is disabled. ", " for improved next at for challenges?", cost, trade, success =>
                        {
                            if (success)
                            {
                                // The purchase also sets ImprovedNextAt, so the challenge version
                                // includes the ordinary one.
                                state.PremiumBoni.ChallengeImprovedNextAt = true;
                                state.PremiumBoni.ImprovedNextAt = true;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for 'Improved Next At for challenges'!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.QuestSlots:
                    if(state.Village.Tavern.QuestSlotsBought == 0)
                    {
                        AddPetStoneTrade(marginLeft, "Buying this will increase the concurrent quests you can do in the pet village tavern by 1. ", " for more quest slots?", cost, trade, success =>
                        {
                            if(success)
                            {
                                // This trade leaves the list after the purchase. Resetting the
                                // index moves the selection to the first entry, instead of leaving
                                // it on whatever trade moves into this position.
                                TradeIndex = 0;
                                state.Village.Tavern.QuestSlotsBought += 1;
                                state.Village.Tavern.MaxQuestsConcurrently += 1;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for for more concurrent quests in the pet village!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.CraftingQueueSlot:
                    if(state.Ext.CraftingQueueSlots == 0)
                    {
                        AddPetStoneTrade(marginLeft, "Buying this will add a queue slot for all blacksmiths. You can add a new crafting to that queue and they will automatically craft that after their current equip is finished.\nEquip which is currently being worked at can't be added to the queue.", " for a crafting queue slot?", cost, trade, success =>
                        {
                            if (success)
                            {
                                TradeIndex = 0;
                                state.Ext.CraftingQueueSlots += 1;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for for a blacksmith queue slot!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.DailyQuestNumber:
                    // Init already hides this trade once 5 purchases are made, so the panel is
                    // only reached with fewer than 5.
                    if(state.Village.Tavern.DailyQuestsBought <= 5)
                    {
                        AddPetStoneTrade(marginLeft, "Buying this will increase the number of new quests you get in the pet village tavern every day by 1. ", " for more daily available quests?", cost, trade, success =>
                        {
                            if(success)
                            {
                                state.Village.Tavern.DailyQuestsBought += 1;
                                state.Village.Tavern.MaxQuestsPerDay += 1;
                                // For example, with 4 bought, one more purchase makes 5. The index
                                // is reset before Init removes the entry, so the selection does
                                // not land on the next trade.
                                if (state.Village.Tavern.DailyQuestsBought >= 5)
                                {
                                    TradeIndex = 0;
                                }
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for for more daily new quests in the pet village!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.QuestQueue:
                    // Each purchase adds one queue slot. At 3 the selection is reset and Init
                    // removes the trade.
                    if(state.Village.Tavern.QuestQueue < 3)
                    {
                        AddPetStoneTrade(marginLeft, "Buying this will add one slot for a quest queue for tavern quests in the pet village. With that you can preset idle pets to auto start a quest after a previous one was finished.\nCurrently you have " + state.Village.Tavern.QuestQueue.GuiText + " queue slots", " for more quest queue slots?", cost, trade, success =>
                        {
                            if(success)
                            {
                                state.Village.Tavern.QuestQueue += 1;
                                if(state.Village.Tavern.QuestQueue >= 3)
                                {
                                    TradeIndex = 0;
                                }
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for one queue slot in the pet village!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.CrystalImprove:

                    // Same condition as the Init filter. If the factory or improvement state
                    // changes while the panel is open, the purchase panel disappears on the next
                    // pass.
                    if (state.IsCrystalFactoryAvailable && !state.PremiumBoni.HasCrystalImprovement)
                    {
                        AddPetStoneTrade(marginLeft, "Increases the rate for upgrading crystals by 25%. This is the same as the one you can purchase. You can't get both. ", " for improved crystal upgrade?", cost, trade, success =>
                        {
                            if (success)
                            {
                                state.PremiumBoni.HasCrystalImprovement = true;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for 'Improved Crystal Upgrade'!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.MaxCrystal:
                    // The description shows the current slot count. Each purchase adds one, and
                    // Init removes the trade at 6.
                    if (state.PremiumBoni.MaxCrystals < 6)
                    {
                        AddPetStoneTrade(marginLeft, "Increases the number of crystals you can equip at once. The maximum is 6.\nCurrently you can equip " + state.PremiumBoni.MaxCrystals.GuiText + " at once.", " for one crystal slot?", cost, trade, success =>
                        {
                            if (success)
                            {
                                state.PremiumBoni.MaxCrystals += 1;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for one more crystal slot!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.ConfigHalfStats:
                    // Three states: without HasPetHalfStats only a notice is shown, without
                    // HasCustomHalfStats it can be bought, and once owned the panel becomes an
                    // editor for the three clone values.
                    if (!state.PremiumBoni.HasPetHalfStats)
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(400), Height(50)), "You need to have the half stats option from god power upgrades first.");
                    }
                    else if (!state.PremiumBoni.HasCustomHalfStats)
                    {
                        AddPetStoneTrade(marginLeft, "If you have it, you can set the per mill of stats your clones fight against for optimized pet leveling.", " for configurable half stats?", cost, trade, success =>
                        {
                            if (success)
                            {
                                state.PremiumBoni.HasCustomHalfStats = true;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for configurable clone stats!");
                                Init(state);
                            }
                        });
                    }
                    else
                    {
                        // The editor moves down past the header, which in this state is the longer
                        // setup text set above.
                        MarginTop += 60;
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(250), Height(50)), "Clones Physical ‰ of Pet Battle: ");
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 30), Width(250), Height(50)), "Clones Mystic ‰ of Pet Battle: ");
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 60), Width(250), Height(50)), "Clones Battle ‰ of Pet Mystic: ");

                        // On Android each value is a button that opens a number input limited to
                        // 1000. On other platforms the values are typed into text fields directly.
                        if (App.CurrentPlatform == Platform.Android)
                        {
                            var nStyle = Gui.ChosenSkin.textField;

                            if (GUI.Button(new Rect(Width(marginLeft + 300), Height(MarginTop + 2), Width(55), Height(25)), state.GameSettings.PetClonesPhysical.ToString(), nStyle))
                            {
                                GuiBase.ShowNumberInput("Clones Physical ‰ of Pet Battle", state.GameSettings.PetClonesPhysical, 1000, x =>
                                {
                                    state.GameSettings.PetClonesPhysical = x.ToInt();
                                });
                            }

                            if (GUI.Button(new Rect(Width(marginLeft + 300), Height(MarginTop + 32), Width(55), Height(25)), state.GameSettings.PetClonesMystic.ToString(), nStyle))
                            {
                                GuiBase.ShowNumberInput("Clones Mystic ‰ of Pet Battle", state.GameSettings.PetClonesMystic, 1000, x =>
                                {
                                    state.GameSettings.PetClonesMystic = x.ToInt();
                                });
                            }

                            if (GUI.Button(new Rect(Width(marginLeft + 300), Height(MarginTop + 62), Width(55), Height(25)), state.GameSettings.PetClonesBattle.ToString(), nStyle))
                            {
                                GuiBase.ShowNumberInput("Clones Battle ‰ of Pet Mystic", state.GameSettings.PetClonesBattle, 1000, x =>
                                {
                                    state.GameSettings.PetClonesBattle = x.ToInt();
                                });
                            }
                        }
                        else
                        {
                            // TryParse writes into the settings fields directly. When the text
                            // does not parse it writes 0, which the clamp below raises to 1.
                            int.TryParse(GUI.TextField(new Rect(Width(marginLeft + 300), Height(MarginTop + 2), Width(55), Height(25)), state.GameSettings.PetClonesPhysical.ToString()), out state.GameSettings.PetClonesPhysical);
                            int.TryParse(GUI.TextField(new Rect(Width(marginLeft + 300), Height(MarginTop + 32), Width(55), Height(25)), state.GameSettings.PetClonesMystic.ToString()), out state.GameSettings.PetClonesMystic);
                            int.TryParse(GUI.TextField(new Rect(Width(marginLeft + 300), Height(MarginTop + 62), Width(55), Height(25)), state.GameSettings.PetClonesBattle.ToString()), out state.GameSettings.PetClonesBattle);
                        }

                        // The clamps run on every pass after input and keep each per-mill value
                        // within 1..1000. For example, typing 0 or letters gives 1, and typing
                        // 1500 gives 1000.
                        if (state.GameSettings.PetClonesPhysical <= 0)
                            state.GameSettings.PetClonesPhysical = 1;

                        if (state.GameSettings.PetClonesMystic <= 0)
                            state.GameSettings.PetClonesMystic = 1;

                        if (state.GameSettings.PetClonesBattle <= 0) 
                            state.GameSettings.PetClonesBattle = 1;

                        if (state.GameSettings.PetClonesPhysical > 1000)
                            state.GameSettings.PetClonesPhysical = 1000;

                        if (state.GameSettings.PetClonesMystic > 1000)
                            state.GameSettings.PetClonesMystic = 1000;

                        if (state.GameSettings.PetClonesBattle > 1000)
                            state.GameSettings.PetClonesBattle = 1000;
                    }
                    break;
                case PetStoneTrades.DungeonLoot:

                    // Each purchase adds 25. The current bonus is mentioned only once it is above
                    // 0, so with 25 owned the text reads that 25% more loot can be found.
                    if (state.PremiumBoni.PetDungeonDropBonus >= 50)
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(70)), "Already maxed. You will receive 50% more loot in dungeons.");
                    }
                    else
                    {
                        var desc = "";
                        if (state.PremiumBoni.PetDungeonDropBonus > 0)
                        {
                            desc = " Currently, you can find " + state.PremiumBoni.PetDungeonDropBonus.GuiText + "% more loot.";
                        }
                        AddPetStoneTrade(marginLeft, "Increases the loot you can find in pet dungeons by 25%." + desc + "\nMaxed at 50%.", " for more loot in pet dungeons?", cost, trade, success =>
                        {
                            if (success)
                            {
                                state.PremiumBoni.PetDungeonDropBonus += 25;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for 25% more loot in pet dungeons!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.DungeonExp:

                    // Same pattern as the loot bonus: 25 per purchase, a 50 cap, and a
                    // current-value line only when above 0.
                    if (state.PremiumBoni.PetDungeonExpBonus >= 50)
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(70)), "Already maxed. Your pets will receive 50% more experience in dungeons.");
                    }
                    else
                    {
                        var desc = "";
                        if (state.PremiumBoni.PetDungeonExpBonus > 0)
                        {
                            desc = " Currently, you gain  " + state.PremiumBoni.PetDungeonExpBonus.GuiText + "% more experience.";
                        }
                        AddPetStoneTrade(marginLeft, "Increases the experience your pets will receive in dungeon and for classes by 25%." + desc + "\nMaxed at 50%.", " for more pet experience?", cost, trade, success =>
                        {
                            if (success)
                            {
                                state.PremiumBoni.PetDungeonExpBonus += 25;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for 25% more (class)-experience in pet dungeons!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.CampExpBoost:
                    // Campaign experience has a cap of 100, reached after four purchases of 25.
                    if (state.PremiumBoni.CampaignExpBoost >= 100)
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(70)), "Already maxed. Your pets will receive 100% more class experience in campaigns.");
                    }
                    else
                    {
                        var desc = "";
                        if (state.PremiumBoni.CampaignExpBoost > 0)
                        {
                            desc = " Currently, you gain  " + state.PremiumBoni.CampaignExpBoost.GuiText + "% more experience.";
                        }
                        AddPetStoneTrade(marginLeft, "Increases the class experience your adventurer pets will receive in campaigns by 25%." + desc + "\nMaxed at 100%.", " for more campaign experience?", cost, trade, success =>
                        {
                            if (success)
                            {
                                state.PremiumBoni.CampaignExpBoost += 25;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for 25% more class experience in pet campaigns!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.CraftingBoost:

                    // A single purchase adds 25, the full amount. Any bonus above 0 shows the
                    // maxed text.
                    if (state.PremiumBoni.PetDungeonCraftingBonus > 0)
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(70)), "Already maxed. You have a 25% higher crafting speed and 25% higher chance for better equip.");
                    }
                    else
                    {
                        AddPetStoneTrade(marginLeft, "Increases the chance for better equip for blacksmiths in crafting, and the crafting speed for blacksmiths and alchemists by 25%.\nMaxed at 25%.", " for more crafting chance and speed?", cost, trade, success =>
                        {
                            if (success)
                            {
                                state.PremiumBoni.PetDungeonCraftingBonus += 25;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for a 25% higher crafting speed and 25% higher chance for better equip!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.DungeonSlot:
                    // There is no guard in the panel. Init hides this trade once MaxPetTeams
                    // reaches 2 or fewer than 12 pets are unlocked.
                    AddPetStoneTrade(marginLeft, "Get one more pet party slot so you can send more pet teams to dungeons at the same time.", " for one more pet team?", cost, trade, success =>
                    {
                        if (success)
                        {
                            state.PremiumBoni.MaxPetTeams += 1;
                            GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for one more dungeon teams slot!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.InfinityRepeat:
                    // One-time unlock. Init hides the trade once HasInfinityRepeat is set.
                    AddPetStoneTrade(marginLeft, "Lets you repeat the same floor on infinity towers for the full duration so you don't climb up automatically.", " for infinity tower repeat?", cost, trade, success =>
                    {
                        if (success)
                        {
                            state.PremiumBoni.HasInfinityRepeat = true;
                            GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones to repeat infinity tower floors!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.InventorySpace:

                    // Inventory space has no cap. Each purchase adds 50 slots and the trade stays
                    // in the list.
                    var equipDesc = "";
                    if (state.PremiumBoni.MaxEquipSlots > 0)
                    {
                        equipDesc = " Currently, you can have at most  " + state.PremiumBoni.MaxEquipSlots.GuiText + " equipments.";
                    }
                    AddPetStoneTrade(marginLeft, "Adds 50 more equipment slots for your pet equipment." + equipDesc, " for more pet equip slots?", cost, trade, success =>
                    {
                        if (success)
                        {
                            state.PremiumBoni.MaxEquipSlots += 50;
                            GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for 50 more pet equip slots!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.ItemSlot:

                    // One slot per purchase up to 8. The maxed label covers the case Init already
                    // filters out.
                    if (state.PremiumBoni.PetDungeonItemSlots >= 8)
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(70)), "Already maxed. You can take up to 8 different items into dungeons.");
                    }
                    else
                    {
                        AddPetStoneTrade(marginLeft, "Take more different items into dungeons. Currently, you can take at most  " + state.PremiumBoni.PetDungeonItemSlots.GuiText + " different items into dungeons.\nMaxed at 8.", " for more dungeon items slots?", cost, trade, success =>
                        {
                            if (success)
                            {
                                state.PremiumBoni.PetDungeonItemSlots += 1;
                                GuiBase.ShowToast("You traded " + cost.GuiText + " pet stones for one more pet dungeon item slot!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.Elixir:
                    // The item panel reports the chosen quantity through boughtItems. The callback
                    // adds that many items and multiplies the per-unit cost by the same count for
                    // the toast. For example, 5 Elixirs at 600 each show 3,000 stones.
                    AddPetStoneItemTrade(marginLeft, trade, Items.Elixir, (success, boughtItems) =>
                    {
                        if(success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.PhoenixFeather:
                    AddPetStoneItemTrade(marginLeft, trade, Items.PhoenixFeather, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.FlyingBoots:
                    AddPetStoneItemTrade(marginLeft, trade, Items.FlyingBoots, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.Torches:
                    AddPetStoneItemTrade(marginLeft, trade, Items.Torch, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.Ale:
                    AddPetStoneItemTrade(marginLeft, trade, Items.Ale, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.StrategyBook:
                    AddPetStoneItemTrade(marginLeft, trade, Items.StrategyBook, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.MeltingBomb:
                    AddPetStoneItemTrade(marginLeft, trade, Items.MeltingBomb, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.LuckyTalisman:
                    AddPetStoneItemTrade(marginLeft, trade, Items.LuckyTalisman, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.RebirthBacon:
                    AddPetStoneItemTrade(marginLeft, trade, Items.RebirthBacon, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.WiseTalisman:
                    AddPetStoneItemTrade(marginLeft, trade, Items.WiseTalisman, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.Nanotrap:
                    // Each trap and key panel is drawn only when TotalPetDungeonLevels is above
                    // 5000. This is an extra check on top of the Init filter.
                    if (App.State.Statistic.TotalPetDungeonLevels > 5000)
                    {
                        AddPetStoneItemTrade(marginLeft, trade, Items.Nanotrap, (success, boughtItems) =>
                        {
                            if (success)
                            {
                                state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                                GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.FreezingBomb:
                    if (App.State.Statistic.TotalPetDungeonLevels > 5000)
                    {
                        AddPetStoneItemTrade(marginLeft, trade, Items.FreezingBomb, (success, boughtItems) =>
                        {
                            if (success)
                            {
                                state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                                GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.GoldenKey:
                    if (App.State.Statistic.TotalPetDungeonLevels > 5000)
                    {
                        AddPetStoneItemTrade(marginLeft, trade, Items.GoldenKey, (success, boughtItems) =>
                        {
                            if (success)
                            {
                                state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                                GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.FrostKey:
                    if (App.State.Statistic.TotalPetDungeonLevels > 5000)
                    {
                        AddPetStoneItemTrade(marginLeft, trade, Items.FrostKey, (success, boughtItems) =>
                        {
                            if (success)
                            {
                                state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                                GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.MagmaKey:
                    if (App.State.Statistic.TotalPetDungeonLevels > 5000)
                    {
                        AddPetStoneItemTrade(marginLeft, trade, Items.MagmaKey, (success, boughtItems) =>
                        {
                            if (success)
                            {
                                state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                                GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.RainbowKey:
                    if (App.State.Statistic.TotalPetDungeonLevels > 5000)
                    {
                        AddPetStoneItemTrade(marginLeft, trade, Items.RainbowKey, (success, boughtItems) =>
                        {
                            if (success)
                            {
                                state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                                GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.MysticKey:
                    if (App.State.Statistic.TotalPetDungeonLevels > 5000)
                    {
                        AddPetStoneItemTrade(marginLeft, trade, Items.MysticKey, (success, boughtItems) =>
                        {
                            if (success)
                            {
                                state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                                GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                                Init(state);
                            }
                        });
                    }
                    break;
                case PetStoneTrades.DemonicRune:
                    AddPetStoneItemTrade(marginLeft, trade, Items.DemonicRune, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                case PetStoneTrades.HolyRune:
                    AddPetStoneItemTrade(marginLeft, trade, Items.HolyRune, (success, boughtItems) =>
                    {
                        if (success)
                        {
                            state.Ext.AddPetItem(boughtItems, boughtItems.Count);
                            GuiBase.ShowToast("You traded " + (cost * boughtItems.Count).GuiText + " pet stones for " + boughtItems.Count + " x " + boughtItems.Name + "!");
                            Init(state);
                        }
                    });
                    break;
                // The food panels spend stones and food directly in their own dialog callback,
                // with no result callback and no Init call, because food conversion never changes
                // which trades are offered.
                case PetStoneTrades.StrongFood:
                    AddPetStoneFoodTrade(marginLeft, Items.StrongFood);
                    break;
                case PetStoneTrades.MightyFood:
                    AddPetStoneFoodTrade(marginLeft, Items.MightyFood);
                    break;
                // Offered only after the refrigerator purchase. It buys mighty food outright with
                // stones.
                case PetStoneTrades.MightyFoodBuy:
                    AddPetStoneMightyFood(marginLeft);
                    break;
            }
            MarginTop += 30;
        }

        /// <summary>
        /// Draws the panel for buying mighty food with pet stones. It reads the Doughnut pet for a
        /// discount, chooses a quantity within what the balance allows, and spends the stones in a
        /// confirmation callback.
        /// </summary>
        void AddPetStoneMightyFood(int marginLeft)
        {
            CDouble countTrade = App.State.Ext.MightyFood;
            var foodName = "Mighty Food";
            var texCost = MightyFood;

            // The base price is 10 stones per mighty food. An upgraded Doughnut pet lowers it to
            // 10 * 9 / 10 = 9.
            CDouble singleCost = 10;
            // First throws if no Doughnut pet is in AllPets, so this panel needs that pet to be
            // present.
            var doughnut = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Doughnut);
            if (doughnut.IsUpgraded)
                singleCost = singleCost * 9 / 10;

            singleCost = singleCost.Floored;
            // Computed from ItemBuyCount as it stands before this pass's slider and text input, so
            // the label below can trail the current count by one pass.
            CDouble cost = ItemBuyCount * singleCost;
            // The most that can be afforded, using the integer balance. For example, 95 stones at
            // 9 each gives 10.55, floored to 10.
            var max = (App.State.Ext.PetStones.ToInt() / singleCost).Floored;

            MarginTop += 10;

            // The slider covers 1..max and the result is clamped again to 0..max, so a count
            // carried over from another trade is brought into range.
            ItemBuyCount = Math.Round(GUI.HorizontalSlider(new Rect(Width(marginLeft + 110), Height(MarginTop), Width(200), Height(30)), ItemBuyCount.ToInt(), 1, max.ToInt()));
            ItemBuyCount = ItemBuyCount.MinMax(0, max);
            // On Android the count opens a number input limited to max. Otherwise a text field is
            // parsed and clamped to 0..max on the same pass.
            if (App.CurrentPlatform == Platform.Android)
            {
                var nStyle = Gui.ChosenSkin.textField;
                if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString(), nStyle))
                {
                    GuiBase.ShowNumberInput("Number of " + foodName + " to buy", ItemBuyCount, max, x =>
                    {
                        ItemBuyCount = (CDouble)x.ToInt();
                    });
                }
            }
            else
            {
                CDouble x = GUI.TextField(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString()).StringToInt(0);
                if (x < 0) x = 0;
                if (x > max) x = max;
                ItemBuyCount = x;
            }

            MarginTop += 35;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(60)), "Trade " + cost.CommaFormatted + " Pet Stones for " + ItemBuyCount.GuiText + " x " + foodName + "?");
            MarginTop += 10;
            GUI.Label(new Rect(Width(marginLeft + 165), Height(MarginTop + 30), Width(100), Height(50)), texCost);

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 100), Width(450), Height(50)), "You currently have: ");
            GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop + 100), Width(450), Height(50)), countTrade.GuiText + " " + foodName);

            // Clicking does nothing while the count is 0, for example when the balance is below
            // one unit's price.
            if (GUI.Button(new Rect(Width(565), Height(MarginTop + 50), Width(80), Height(30)), "Trade"))
            {
                if (ItemBuyCount > 0)
                {
                    GuiBase.ShowDialog("Buy " + foodName + "?", "Do you want to spend " + cost.GuiText + " Pet Stones to buy " + ItemBuyCount + " x " + foodName + "?",
                    () =>
                    {
                        // recheck
                        ItemBuyCount = ItemBuyCount.MinMax(0, max);
                        // The price is computed again without flooring, so with the Doughnut
                        // discount it matches singleCost only because 10 * 9 / 10 is a whole number.
                        cost = ItemBuyCount * 10;
                        if (doughnut.IsUpgraded)
                            cost = cost * 9 / 10;

                        // Checked again when the dialog is answered, using the max captured when
                        // the button was drawn. This panel does not call Init, because buying food
                        // does not change the list.
                        if (App.State.Ext.PetStones >= cost)
                        {
                            App.State.Ext.PetStonesSpent += cost;
                            App.State.Ext.PetStones -= cost;
                            App.State.Ext.MightyFood += ItemBuyCount;
                            GuiBase.ShowToast("You traded " + cost.GuiText + " Pet Stones to buy " + ItemBuyCount + " x " + foodName + "!");
                        }
                        else
                        {
                            GuiBase.ShowToast("You don't have enough pet stones!");
                        }
                    },
                    () => { }, "Yes", "No", false, false);
                }
            }
        }

        /// <summary>
        /// Converts food one tier up. Each unit of the higher tier costs 2 pet stones and 2 units
        /// of the tier below. For example, 10 strong food use 20 stones and 20 puny food. The type
        /// argument picks the tier pair, and the stores change only in the confirmation callback.
        /// </summary>
        void AddPetStoneFoodTrade(int marginLeft, Items type)
        {
            App.State.Ext.PunyFood.Round();
            App.State.Ext.StrongFood.Round();
            CDouble countTrade = App.State.Ext.PunyFood;
            CDouble countToTrade = App.State.Ext.StrongFood;
            var foodCostName = "Puny Food";
            var foodName = "Strong Food";

            // Both costs are 2 per unit and use ItemBuyCount from before this pass's input, as in
            // the mighty food panel.
            CDouble cost = ItemBuyCount * 2;
            CDouble costFood = ItemBuyCount * 2;

            Texture2D texCost = PunyFood;
            Texture2D texTrade = StrongFood;


            // For mighty food the panel shifts up one tier: strong food is spent and mighty food
            // is gained, with the textures and names changed to match.
            if (type == Items.MightyFood)
            {
                countTrade = App.State.Ext.StrongFood;
                countToTrade = App.State.Ext.MightyFood;
                foodCostName = "Strong Food";
                foodName = "Mighty Food";

                texCost = StrongFood;
                texTrade = MightyFood;
            }

            // The quantity is capped by the smaller of a third of the stones (integer division)
            // and half the source food. For example, 100 stones and 50 puny food give 33 against
            // 25, so max is 25.
            var maxPetStones = App.State.Ext.PetStones.ToInt() / 3;

            var max = (CDouble)maxPetStones;
            if (countTrade / 2 < max)
                max = (CDouble)(countTrade.ToInt() / 2);

            max.Floor();

            // Raises a zero count carried over from another panel to 1 when at least one unit is
            // affordable, so the slider does not start empty.
            if (max > 0 && ItemBuyCount <= 0)
                ItemBuyCount = 1;

            MarginTop += 10;

            // As in the mighty food panel, the slider covers 1..max and the text or number input
            // can override it.
            ItemBuyCount = Math.Round(GUI.HorizontalSlider(new Rect(Width(marginLeft + 110), Height(MarginTop), Width(200), Height(30)), ItemBuyCount.ToInt(), 1, max.ToInt()));

            if (App.CurrentPlatform == Platform.Android)
            {
                var nStyle = Gui.ChosenSkin.textField;
                if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString(), nStyle))
                {
                    GuiBase.ShowNumberInput("Number of food to convert", ItemBuyCount, max, x =>
                    {
                        ItemBuyCount = (CDouble)x.ToInt();
                    });
                }
            }
            else
            {
                CDouble x = GUI.TextField(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString()).StringToInt(0);
                if (x < 0) x = 0;
                if (x > max) x = max;
                ItemBuyCount = x;
            }

            // One final clamp after either input path, so the count used by the dialog callback
            // stays within 0..max.
            ItemBuyCount = ItemBuyCount.MinMax(0, max);

            MarginTop += 35;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(60)), "Trade " + cost.CommaFormatted + " Pet Stones and " + costFood.CommaFormatted + " " + foodCostName + " for " + ItemBuyCount + " x " + foodName + "?");

            MarginTop += 10;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 35), Width(100), Height(50)), PetStones);
            GUI.Label(new Rect(Width(marginLeft + 60), Height(MarginTop + 45), Width(150), Height(50)), "+");

            GUI.Label(new Rect(Width(marginLeft + 70), Height(MarginTop + 30), Width(100), Height(50)), texCost);

            GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop + 45), Width(150), Height(50)), "=");

            GUI.Label(new Rect(Width(marginLeft + 165), Height(MarginTop + 30), Width(100), Height(50)), texTrade);

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 100), Width(450), Height(50)), "You currently have: ");

            GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop + 100), Width(450), Height(50)), countTrade.GuiText + " " + foodCostName);
            GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop + 130), Width(450), Height(50)), countToTrade.GuiText + " " + foodName);

            // The Trade button opens the dialog only for a count above 0.
            if (GUI.Button(new Rect(Width(565), Height(MarginTop + 50), Width(80), Height(30)), "Trade"))
            {
                if (ItemBuyCount > 0)
                {
                    GuiBase.ShowDialog("Buy " + foodName + "?", "Do you want to spend " + cost.GuiText + " Pet Stones and " + costFood.CommaFormatted + " " + foodCostName + " to buy " + ItemBuyCount + " x " + foodName + "?",
                    () =>
                    {
                        //recheck
                        ItemBuyCount = ItemBuyCount.MinMax(0, max);
                        // The charge is just the count times 2, as the dialog showed.
                        cost = ItemBuyCount * 2;

                        // countTrade is the source food read when the panel was drawn, and it is
                        // compared with the food cost computed before this pass's input.
                        if (App.State.Ext.PetStones >= cost && countTrade >= costFood)
                        {
                            App.State.Ext.PetStonesSpent += cost;
                            App.State.Ext.PetStones -= cost;
                            // The type decides which stores change. Every type other than
                            // StrongFood is treated as the mighty food conversion.
                            if (type == Items.StrongFood)
                            {
                                App.State.Ext.PunyFood -= costFood;
                                App.State.Ext.StrongFood += ItemBuyCount;
                            }
                            else
                            {
                                App.State.Ext.StrongFood -= costFood;
                                App.State.Ext.MightyFood += ItemBuyCount;
                            }
                            GuiBase.ShowToast("You traded " + cost.GuiText + " Pet Stones and " + costFood.CommaFormatted + " " + foodCostName + " to buy " + ItemBuyCount + " x " + foodName + "!");
                        }
                        else
                        {
                            GuiBase.ShowToast("You don't have enough pet stones or food!");
                        }
                    },
                    () => { }, "Yes", "No", false, false);
                }
            }
        }

        /// <summary>
        /// Draws the panel for buying a counted amount of one pet item at GetCost's unit price. On
        /// a confirmed, affordable purchase it spends the stones and passes the item, with Count
        /// set to the quantity, to result. On a shortage it calls result with false. The caller
        /// adds the items to the inventory.
        /// </summary>
        void AddPetStoneItemTrade(int marginLeft, PetStoneTrades trade, Items type, Action<bool, Item> result)
        {
            // The initialised item supplies the description and name. The owned copy from PetItems
            // supplies the current count and image. A new Item stands in when none is owned.
            var itemToBuy = new Item(type); itemToBuy.Init();
            var availableItem = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == type);
            if (availableItem == null)
            {
                availableItem = new Item(type);
            }

            // The count and the cost are taken from ItemBuyCount before this pass's slider and
            // input change it. The dialog captures these values, so it quotes and charges what the
            // labels showed.
            itemToBuy.Count = ItemBuyCount;

            // Unit price times quantity. For example, 20 Torches at 50 each cost 1,000 stones.
            var cost = GetCost(trade);
            cost *= ItemBuyCount;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(120)), itemToBuy.Description);
            MarginTop += 100;
            // Rebirth bacon gets 50 more units of vertical space before the slider row, on top of
            // the 100 used for the description.
            if (type == Items.RebirthBacon)
            {
                MarginTop += 50;
            }
            // The slider covers 1..10000, and MinMax clamps the count to 0..10000.
            ItemBuyCount = Math.Round(GUI.HorizontalSlider(new Rect(Width(marginLeft + 110), Height(MarginTop), Width(200), Height(30)), ItemBuyCount.ToInt(), 1, 10000));
            ItemBuyCount = ItemBuyCount.MinMax(0, 10000);
            if (App.CurrentPlatform == Platform.Android)
            {
                var nStyle = Gui.ChosenSkin.textField;
                if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString(), nStyle))
                {
                    // The Android number input is limited to 1000, while the slider and the
                    // desktop field allow up to 10000.
                    GuiBase.ShowNumberInput("Number of items to buy", ItemBuyCount, 1000, x =>
                    {
                        ItemBuyCount = (CDouble)x.ToInt();
                    });
                }
            }
            else
            {
                // The desktop field clamps to 1..10000, so an empty or zero entry becomes 1.
                var x = GUI.TextField(new Rect(Width(marginLeft), Height(MarginTop - 8), Width(95), Height(25)), ItemBuyCount.ToString()).StringToInt(0);
                if (x < 1) x = 1;
                if (x > 10000) x = 10000;
                ItemBuyCount = (CDouble)x;
            }
            MarginTop += 35;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(50)), "Trade " + cost.CommaFormatted);
            GUI.Label(new Rect(Width(marginLeft + 115), Height(MarginTop - 10), Width(100), Height(50)), PetStones);
            GUI.Label(new Rect(Width(marginLeft + 175), Height(MarginTop), Width(450), Height(50)), "for " + itemToBuy.Count.GuiText + " x " + itemToBuy.Name + "?");
            GUI.Label(new Rect(Width(marginLeft + 205), Height(MarginTop + 60), Width(450), Height(50)), availableItem.Image);

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 70), Width(450), Height(50)), "You currently have: " + availableItem.Count.GuiText);

            // There is no count check before the dialog here. The desktop clamp and the slider's
            // lower bound keep the count at 1 or more on those paths.
            if (GUI.Button(new Rect(Width(565), Height(MarginTop + 50), Width(80), Height(30)), "Trade"))
            {
                GuiBase.ShowDialog("Buy " + itemToBuy.Name.SpaceBeforeUppercase() + "?", "Do you want to spend " + cost.GuiText + " Pet Stones for " + itemToBuy.Count.GuiText + " x " + itemToBuy.Name + "?",
                () =>
                {
                    // The balance is checked again when the dialog is answered, because stones may
                    // have been spent while it was open.
                    if (App.State.Ext.PetStones >= cost)
                    {
                        App.State.Ext.PetStonesSpent += cost;
                        App.State.Ext.PetStones -= cost;
                        result(true, itemToBuy);
                        
                    }
                    else
                    {
                        GuiBase.ShowToast("You don't have enough pet stones!");
                        result(false, itemToBuy);
                    }
                },
                () => { }, "Yes", "No", false, false);
            }
        }

        /// <summary>
        /// Draws the common layout for a fixed-price upgrade: a description block, a price row with
        /// the PetStones icon and a Trade button. After the confirmation it spends the price and
        /// reports the outcome through result. result receives false on a shortage or when the
        /// player answers no.
        /// </summary>
        void AddPetStoneTrade(int marginLeft, string desc, string purchaseText, CDouble cost, PetStoneTrades trade, Action<bool> result)
        {
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(450), Height(105)), desc);
            // The description block is 105 tall, and the price row starts 110 below it, so long
            // descriptions have to fit within that height.
            MarginTop += 110;

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(50)), "Trade " + cost.CommaFormatted);
            GUI.Label(new Rect(Width(marginLeft + 115), Height(MarginTop - 10), Width(100), Height(50)), PetStones);
            GUI.Label(new Rect(Width(marginLeft + 175), Height(MarginTop), Width(450), Height(50)), purchaseText);

            if (GUI.Button(new Rect(Width(565), Height(MarginTop + 50), Width(80), Height(30)), "Trade"))
            {
                AskConfirm(trade, cost, purchaseText, doPurchase =>
                {
                    if (doPurchase)
                    {
                        // The price charged is fetched again from GetCost instead of using the
                        // cost argument, which is used only for display. Both come from the same
                        // constant table, so they agree.
                        var chosenCost = GetCost(trade);
                        if (App.State.Ext.PetStones >= chosenCost)
                        {
                            // PetStonesSpent goes up by the same amount PetStones goes down, so
                            // the two move together on every purchase in this class.
                            App.State.Ext.PetStonesSpent += chosenCost;
                            App.State.Ext.PetStones -= chosenCost;
                            result(true);
                        }
                        else
                        {
                            GuiBase.ShowToast("You don't have enough pet stones!");
                            result(false);
                        }
                    }
                    else
                    {
                        result(false);
                    }
                });
            }
        }

        /// <summary>
        /// Wraps GuiBase.ShowDialog as a yes/no question and maps the buttons to result(true) or
        /// result(false). The body is built from the cost text followed by buyDesc, so buyDesc
        /// should begin with a space and a phrase such as " for one Pet Token?".
        /// </summary>
        void AskConfirm(PetStoneTrades trade, CDouble petStonesCost, string buyDesc, Action<bool> result)
        {
            GuiBase.ShowDialog(
                "Buy " + trade.ToString().SpaceBeforeUppercase() + "?",
                "Do you want to spend " + petStonesCost.GuiText + " Pet Stones" + buyDesc,
                () =>
                {
                    result(true);
                },
                () =>
                {
                    result(false);
                },
                "Yes",
                "No",
                false,
                false);
        }
    }
}
