/*
 * Draws the Strategy Room page of the pet village with Unity's immediate-mode GUI, so Show runs on
 * every GUI pass and rebuilds the whole page each time. The flags ShouldShowInfo, IndexToSelect
 * and ShouldShowUpgradeView live on the single static Instance and survive between passes, so a
 * click in one pass decides which view the next pass draws: the help text, the pet picker, the
 * upgrade confirmation or the main view. The main view edits the StrategyRoom's three stat
 * percentages and, from level 4, up to eight pet slots. Slot and upgrade changes write to
 * App.State and then re-run the room's and the dungeon party pets' Init so derived stats follow.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// One instance is shared through Instance, and all view state sits in instance fields so it
    /// lasts from one GUI pass to the next.
    /// </summary>
    public class StrategyRoomUi : GuiBase
    {
        /// <summary>
        /// Callers reach the page only through this instance, so the view flags and cached lists
        /// below act as page-wide state.
        /// </summary>
        public static StrategyRoomUi Instance = new StrategyRoomUi();

        /// <summary>
        /// Shared by ShowInfo and SelectPet, so the two scroll views start from whatever offset the
        /// other one last left.
        /// </summary>
        public static Vector2 PetsScrollPosition = Vector2.zero;

        /// <summary>
        /// Position here is the slot index: it matches StrategyRoom.PetIds[i], the i == 0..7
        /// branches in Show and SelectPet, and the level list in the help text (level 4 gives entry
        /// 0, level 11 gives entry 7).
        /// </summary>
        private List<string> BoostedStats = new List<string> { "Health", "Attack", "Defense", "Speed", "Water", "Fire", "Wind", "Earth" };
        /// <summary>
        /// While true, Show draws only the help text and returns early; the Info button toggles it.
        /// </summary>
        private bool ShouldShowInfo = false;
        /// <summary>
        /// Running vertical cursor for the main view, reset from top on every Show; addTextField
        /// reads it to place its input on the current slider row.
        /// </summary>
        private int MarginTop = 0;
        /// <summary>
        /// Filled once by CheckAvailablePets when a slot is clicked and reused on every pass of the
        /// picker, so it can go stale; that is why a pick is checked again against pet.IsAvailable.
        /// </summary>
        private List<Pet> AvailablePets = new List<Pet>();
        /// <summary>
        /// Content height of the picker scroll view, taken from the previous pass's layout because
        /// the height is only known after the grid has been drawn.
        /// </summary>
        private float PetScrollHeight = 0f;
        /// <summary>
        /// -1 means no slot picker is open; any other value is the slot index being edited and
        /// sends Show straight to SelectPet.
        /// </summary>
        private int IndexToSelect = -1;

        /// <summary>
        /// Cached cost of the next level, fetched only while the list is empty, so clearing it
        /// makes the next Show fetch a fresh cost.
        /// </summary>
        private List<Item> UpgradeCost = new List<Item>();
        private bool ShouldShowUpgradeView = false;

        /// <summary>
        /// Closes any open pet picker so the page opens on the main view.
        /// </summary>
        public void Init(GameState state)
        {
            IndexToSelect = -1;
        }

        /// <summary>
        /// Entry point called every GUI pass; it draws the header and Info button, then hands off
        /// to ShowInfo, SelectPet or ShowUgpradeView when their flags are set, and otherwise draws
        /// the upgrade control, the three multiplier rows and the pet slots.
        /// </summary>
        public void Show(GUIStyle labelStyle, int left, int top)
        {
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.fontSize = GuiBase.FontSize(18);
            // Changes the shared skin's button style, so it affects every button drawn after this
            // call.
            GUI.skin.GetStyle("Button").fontSize = GuiBase.FontSize(16);

            var session = App.State.Ext;

            string sRoomHelp = "A higher level of the Strategy Room will increase the total percent you can give to your pet stats by 10% each and from level 4 onwards it will unlock one more pet slot each. You can use pets to boost your dungeon stats in the slots.\n"
                + "Level 4: Health\n"
                + "Level 5: Attack\n"
                + "Level 6: Defense\n"
                + "Level 7: Speed\n"
                + "Level 8: Water\n"
                + "Level 9: Fire\n"
                + "Level 10: Wind\n"
                + "Level 11: Earth";

            GUI.Label(new Rect(GuiBase.Width(left), GuiBase.Height(top), GuiBase.Width(220), GuiBase.Height(30)),
                new GUIContent("Strategy Room (level " + App.State.Village.StrategyRoom.Level.GuiText + ")", sRoomHelp));
            // The main view's rows start 35 below the header line.
            MarginTop = top;
            MarginTop += 35;

            labelStyle.fontSize = GuiBase.FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;

            // Drawn before the early returns so the Info toggle stays reachable from the help
            // view.
            if (GUI.Button(new Rect(GuiBase.Width(left + 355), GuiBase.Height(top), GuiBase.Width(80), GuiBase.Height(30)), new GUIContent("Info")))
            {
                ShouldShowInfo = !ShouldShowInfo;
            }

            if (ShouldShowInfo)
            {
                ShowInfo(left);
                return;
            }

            // Once a slot has been clicked, later passes redraw the picker with a fixed top of 20
            // instead of the slot row's position.
            if (IndexToSelect != -1)
            {
                SelectPet(IndexToSelect, 20);
                return;
            }

            var building = App.State.Village.StrategyRoom;

            // The cost is fetched on demand here, so an emptied list refills on the next pass.
            if (UpgradeCost.Count == 0)
            {
                UpgradeCost = building.GetUpgradeCost();
            }

            string costText = "";

            // Builds one tooltip line per cost, e.g. 12 owned of 40 needed gives "name: (12 /
            // 40)"; a cost item the player doesn't own shows 0 owned.
            foreach (Item cost in UpgradeCost)
            {
                string name = cost.Name;
                CDouble count = 0;

                Item item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                if (item != null)
                {
                    // Counts are rounded in place on the stored item before being shown.
                    item.Count.Round();
                    count = item.Count;
                }

                costText += name + ": (" + count.GuiText + " / " + cost.Count.GuiText + ")\n";
            }

            // Once the upgrade is paid a progress bar replaces the button; e.g. 30 minutes done
            // out of 2 hours fills it to 0.25, and the tooltip shows the remaining TotalDuration -
            // CurrentDuration through MsToGuiText.
            if (building.UpgradeIsPaid)
            {
                GuiBase.CreateProgressBar(left + 200, top,
                       150, 31,
                       building.CurrentDuration.Double / building.TotalDuration.Double,
                       "upgrading to level " + (building.Level + 1).GuiText,
                       "Your Strategy Room is upgraded in " + (building.TotalDuration - building.CurrentDuration).MsToGuiText(true),
                       GuiBase.progressBg, GuiBase.progressFgBlue);
            }
            else if (building.Level < 11 && GUI.Button(new Rect(GuiBase.Width(left + 220), GuiBase.Height(top), GuiBase.Width(100), GuiBase.Height(30)), new GUIContent("Upgrade", "Upgrade your Strategy Room from level " + building.Level.GuiText + " to " + (building.Level + 1).GuiText + ".\nUpgrade cost (available / needed):\n" + costText)))
            {
                // Clearing the cache makes the next pass fetch the cost again; the view itself
                // opens through the flag set inside ShowUgpradeView.
                UpgradeCost = new List<Item>();

                ShowUgpradeView(labelStyle, left);
            }

            // While the confirmation is open it replaces the sliders and slots, so the main view
            // stops here.
            if (ShouldShowUpgradeView)
            {
                ShowUgpradeView(labelStyle, left);
                return;
            }

            GUI.Label(new Rect(GuiBase.Width(20), GuiBase.Height(MarginTop), GuiBase.Width(600), GuiBase.Height(30)),
                new GUIContent("You can adjust the multiplier to the (god-) stats growth from pets give.", "The base multi is 100%. You can give a combined multiplier of 300% + (10% * building level). The minimum of one stat is 50%."));
            MarginTop += 30;

            GUI.Label(new Rect(GuiBase.Width(20), GuiBase.Height(MarginTop), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent("Physical Multi: "));
            GUI.Label(new Rect(GuiBase.Width(225), GuiBase.Height(MarginTop), GuiBase.Width(290), GuiBase.Height(30)), new GUIContent("%"));
            // The slider ranges from 50 to the room's MaxPercPhysical; addTextField on the next
            // line runs after it and can overwrite the same field in the same pass, so a typed
            // value wins over the slider.
            building.PetPhysicalPerc = (CDouble)GUI.HorizontalSlider(new Rect(GuiBase.Width(300), GuiBase.Height(MarginTop + 10), GuiBase.Width(150), GuiBase.Height(30)), (float)building.PetPhysicalPerc.ToInt(), (float)50f, (float)building.MaxPercPhysical.ToInt());
            addTextField(ref building.PetPhysicalPerc, GPBonusType.Physical);

            MarginTop += 30;

            GUI.Label(new Rect(GuiBase.Width(20), GuiBase.Height(MarginTop), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent("Mystic Multi: "));
            GUI.Label(new Rect(GuiBase.Width(225), GuiBase.Height(MarginTop), GuiBase.Width(290), GuiBase.Height(30)), new GUIContent("%"));
            // Same pattern for Mystic: slider from 50 to MaxPercMystic, then the text field may
            // override it.
            building.PetMysticPerc = (CDouble)GUI.HorizontalSlider(new Rect(GuiBase.Width(300), GuiBase.Height(MarginTop + 10), GuiBase.Width(150), GuiBase.Height(30)), (float)building.PetMysticPerc.ToInt(), (float)50f, (float)building.MaxPercMystic.ToInt());
            addTextField(ref building.PetMysticPerc, GPBonusType.Mystic);

            MarginTop += 30;

            GUI.Label(new Rect(GuiBase.Width(20), GuiBase.Height(MarginTop), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent("Battle Multi: "));
            GUI.Label(new Rect(GuiBase.Width(225), GuiBase.Height(MarginTop), GuiBase.Width(290), GuiBase.Height(30)), new GUIContent("%"));
            // Same pattern for Battle: slider from 50 to MaxPercBattle, then the text field may
            // override it.
            building.PetBattlePerc = (CDouble)GUI.HorizontalSlider(new Rect(GuiBase.Width(300), GuiBase.Height(MarginTop + 10), GuiBase.Width(150), GuiBase.Height(30)), (float)building.PetBattlePerc.ToInt(), (float)50f, (float)building.MaxPercBattle.ToInt());
            addTextField(ref building.PetBattlePerc, GPBonusType.Battle);

            MarginTop += 50;

            GUI.Label(new Rect(GuiBase.Width(20), GuiBase.Height(MarginTop), GuiBase.Width(300), GuiBase.Height(30)),
                new GUIContent("Dungeon stat boosts: ",
                    "Unlock up to 8 slots for pets with upgrading your Strategy Room.\n" +
                    "Each slot can boost one stat of all your pets set in dungeon teams. \n" +
                    "Pets used here can't be used elsewhere. Each class can only be slotted once.\n" +
                    "Pets in a slot will gain dungeon experience every 5 seconds.\n" +
                    "Main stats get added to the dungeon stats of pets, but modified with the class stat modifier.\n" +
                    "Elemental stats get a multiplier to their element instead.\n" +
                    "Calculation for each main stats is: Stat of the selected pet * (0.1 + sqrt(growth of 4th lowest growth pet) / 5000)\n" +
                    "Calculation for each element is: 1 + Sqrt(element of the selected pet) / 30 * (0.1 + sqrt(growth of 4th lowest growth pet) / 5000)"));

            // The growth pet, book count and stat bonus only apply once at least one slot exists,
            // which starts at level 4.
            if (building.Level >= 4)
            {
                GUI.Label(new Rect(GuiBase.Width(380), GuiBase.Height(MarginTop + 30), GuiBase.Width(300), GuiBase.Height(30)),
                    new GUIContent("4th lowest growth pet: ",
                        "The growth of the 4th lowest growth pet of all your unlocked pets will be used for the calculation of the dungeon stat boosts.\nIf you wonder why the 4th lowest growth: It is supposed to be the growth of the your lowest growth pet, but I gave room for up to 3 new pets so you have some room to grow new pets without penalty."));

                Pet pet = building.LowestGrowthPet;

                // LowestGrowthPet can be null, and then only its heading is drawn.
                if (pet != null)
                {
                    CDouble growth = pet.GetTotalGrowth(App.State);
                    GUI.Label(new Rect(GuiBase.Width(380), GuiBase.Height(MarginTop + 65), GuiBase.Width(60), GuiBase.Height(60)), new GUIContent(pet.Image));
                    GUI.Label(new Rect(GuiBase.Width(380), GuiBase.Height(MarginTop + 125), GuiBase.Width(200), GuiBase.Height(30)), growth.GuiText + " growth");
                }

                var book = App.State.Ext.GetItem(Items.StrategyBook);
                // GetItem can return null when the player has no strategy books, and then the book
                // column is skipped.
                if (book != null)
                {
                    GUI.Label(new Rect(GuiBase.Width(530), GuiBase.Height(MarginTop + 65), GuiBase.Width(60), GuiBase.Height(60)), new GUIContent(book.Image));
                    GUI.Label(new Rect(GuiBase.Width(530), GuiBase.Height(MarginTop + 125), GuiBase.Width(200), GuiBase.Height(30)), book.Count.GuiText + " books");
                }

                // The tooltip splits the total into its two factors, PercentStatBoost from pet
                // growth and StratBookMulti from books.
                GUI.Label(new Rect(GuiBase.Width(380), GuiBase.Height(MarginTop + 160), GuiBase.Width(250), GuiBase.Height(30)),
                    new GUIContent("Stat bonus: " + building.PercentStatBoostTotal.ToGuiText() + "%", "That is the modifier which is used for the calculation of the bonuses, the minimum is 10%, the growth of your 4th lowest growth pet increases this by sqrt(growth)/50%.\nThe amount of strategy books you have also multiply that with 1 + (books ^0.4) / 800\nExample, if your bonus is 15% and you slot to the Health slot a pet with 100,000 Health, all pets would get 15,000 (modified with class modifier, see class change page) Health added to their dungeon stats.\n" + building.PercentStatBoost.ToGuiText() + " (pet) % * " + building.StratBookMulti.ToGuiText() + " (books)"));
            }
            else
            {
                GUI.Label(new Rect(GuiBase.Width(20), GuiBase.Height(MarginTop + 30), GuiBase.Width(600), GuiBase.Height(30)),
                new GUIContent("Upgrade your Strategy Room to level 4 or higher to boost your pets."));
            }
            MarginTop += 55;

            // Slot count is level minus 3: level 4 gives 1 slot, level 11 gives 8, and below level
            // 4 the count is zero or negative so the loop draws nothing.
            int max = building.Level.ToInt() - 3;
            int marginLeft = 20;
            for (int i = 0; i < max; i++)
            {
                int left_ = marginLeft;

                GUI.Label(new Rect(GuiBase.Width(left_), GuiBase.Height(MarginTop - 25), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent(BoostedStats[i]));
                // Finds the pet stored in this slot; an empty slot (PetType.None) matches no pet
                // and keeps the "Select Pet" caption.
                var pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == building.PetIds[i]);

                string temp = "";
                GUIContent guiContent = new GUIContent("Select\nPet");

                if (pet != null)
                {
                    // The tooltip text is built lazily the first time a slotted pet is drawn.
                    if (string.IsNullOrEmpty(pet.DungeonDescription))
                    {
                        pet.SetDungeonDescription();
                    }
                    guiContent = new GUIContent(pet.Image, pet.DungeonDescription + "\n" + pet.StrategyRoomExp);
                    // Main stats show the flat boost; elemental slots show the multiplier as a
                    // percent gain, e.g. WaterMulti 1.25 becomes 1.25 * 100 - 100 = 25%.
                    if (i == 0) temp = building.HealthBoost.GuiText;
                    if (i == 1) temp = building.AttackBoost.GuiText;
                    if (i == 2) temp = building.DefenseBoost.GuiText;
                    if (i == 3) temp = building.SpeedBoost.GuiText;
                    if (i == 4) temp = (building.WaterMulti * 100 - 100).ToGuiText() + "%";
                    if (i == 5) temp = (building.FireMulti * 100 - 100).ToGuiText() + "%";
                    if (i == 6) temp = (building.WindMulti * 100 - 100).ToGuiText() + "%";
                    if (i == 7) temp = (building.EarthMulti * 100 - 100).ToGuiText() + "%";
                }
                if (GUI.Button(new Rect(GuiBase.Width(left_), GuiBase.Height(MarginTop), GuiBase.Width(75), GuiBase.Height(75)), guiContent))
                {
                    // Right-clicking a filled slot opens that pet's visit page on the stats tab
                    // instead of the picker.
                    if (Event.current.button == 1 && pet != null)
                    {
                        MainUi.ShowPage(MainUi.Pages.PetsVisit);
                        PetUi.Instance.SetVisitedPet(pet);
                        PetUi.Instance.ToolbarStatsType = 1;
                    }
                    else
                    {
                        // The candidate list is built once here, passing the current pet so a pet
                        // of the same class can replace it.
                        CheckAvailablePets(pet);
                        // Draws the picker in this pass too; IndexToSelect is set inside, so later
                        // passes go to SelectPet from Show.
                        SelectPet(i, MarginTop);
                    }
                }

                labelStyle.fontSize = GuiBase.FontSize(12);

                GUI.Label(new Rect(GuiBase.Width(left_ + 5), GuiBase.Height(MarginTop + 58), GuiBase.Width(75), GuiBase.Height(30)), temp);
                labelStyle.fontSize = GuiBase.FontSize(16);

                // Slots are 80 apart, and after the fourth one the row wraps to x = 20 and 110
                // lower, giving at most two rows of four.
                marginLeft += 80;
                if (i == 3)
                {
                    marginLeft = 20;
                    MarginTop += 110;
                }
            }
        }

        /// <summary>
        /// Draws the long help text in a fixed 600-high scroll area; it shares PetsScrollPosition
        /// with the picker.
        /// </summary>
        private void ShowInfo(int left)
        {
            // Keeps the help view selected on the following passes; the Info button in Show is the
            // way back out.
            ShouldShowInfo = true;

            int marginTop = 60;
            PetsScrollPosition = GuiBase.TouchScrollView(new Rect(GuiBase.Width(left), GuiBase.Height(marginTop), GuiBase.Width(580), GuiBase.Height(365)), PetsScrollPosition,
            new Rect(0, GuiBase.Height(0), GuiBase.Width(560), GuiBase.Height(600)));

            GUI.Label(new Rect(GuiBase.Width(0), GuiBase.Height(0), GuiBase.Width(550), GuiBase.Height(600)),
                "In the Strategy Room you can adjust how the pet growth will balance the three different pet stats. At base all are 100%, but you can lower some of them to a minimum of 50% and the combined multi of all stats can be as high as 300% + Strategy Room level * 10%. Changing the stats here can also influence your god stats, so you can for example make your mystic higher for faster hp regen.\n\nAfter you level up your Strategy Room to at least level 4, you will unlock a slot for a pets. Adding a pet here will boost the dungeon health of all pets in a dungeon team. If you level it up more, you can gain up to 8 slots for pets, and use one pet each different stat.\nThe stats you gain depends on the slotted pet for the stat it boosts.\nPets used here can't be used elsewhere. Each class can only be slotted once.\n\nMain stats get added to the dungeon stats of pets, but are modified with the class stat modifier and are not multiplied with other bonuses.\nElemental stats get a multiplier to their element instead.\n\nCalculation for each main stats is: Stat of the selected pet * (0.1 + sqrt(growth of 4th lowest growth pet) / 5000)\nCalculation for each element is: 1 + Sqrt(element of the selected pet) / 30 * (0.1 + sqrt(growth of 4th lowest growth pet) / 5000)\nPet with special boosts like Leviathan or Balrog have reduced stats for their boosted stat.\nPets in a slot will gain dungeon experience every 5 seconds (sqrt(growth, capped at 1 million) * class level * sqrt(Strategy Room level) / 3600)");

            GUI.EndScrollView();
        }

        /// <summary>
        /// Draws the numeric input for one multiplier on the current MarginTop row; max is the
        /// room's current limit for that type, and the default of 100 stays in use only for any
        /// other type.
        /// </summary>
        private void addTextField(ref CDouble value, GPBonusType type)
        {
            CDouble max = 100;
            switch (type)
            {
                case GPBonusType.Physical:
                    max = App.State.Village.StrategyRoom.MaxPercPhysical;
                    break;
                case GPBonusType.Mystic:
                    max = App.State.Village.StrategyRoom.MaxPercMystic;
                    break;
                case GPBonusType.Battle:
                    max = App.State.Village.StrategyRoom.MaxPercBattle;
                    break;
            }

            // On Android a button styled as a text field opens a number dialog, and the value is
            // written later in its callback, not through ref value.
            if (App.CurrentPlatform == Platform.Android)
            {
                var style = Gui.Gui.ChosenSkin.textField;
                if (GUI.Button(new Rect(GuiBase.Width(155), GuiBase.Height(MarginTop), GuiBase.Width(60), GuiBase.Height(25)), value.ToString(), style))
                {
                    // A limit of 0 means the other two stats already use the whole combined
                    // budget, so the dialog is not opened.
                    if (max == 0)
                    {
                        GuiBase.ShowToast("You already have the maximum value, reduce other values.");
                        return;
                    }

                    GuiBase.ShowNumberInput("Input percent of pet stats for " + type.ToString(), value,
                        max, delegate (BigDouble x)
                        {
                            // Inside the callback a failed parse leaves 0, which is raised to the
                            // floor of 50; the value is stored only when it is at most max,
                            // captured when the button was clicked, and the GP bonus values are
                            // then checked again.
                            double number = 0;
                            double.TryParse(x.ToString(), out number);
                            if (number < 50) number = 50;
                            if (number >= 0 && (CDouble)number <= max)
                            {
                                switch (type)
                                {
                                    case GPBonusType.Physical:
                                        App.State.Village.StrategyRoom.PetPhysicalPerc = number;
                                        break;
                                    case GPBonusType.Mystic:
                                        App.State.Village.StrategyRoom.PetMysticPerc = number;
                                        break;
                                    case GPBonusType.Battle:
                                        App.State.Village.StrategyRoom.PetBattlePerc = number;
                                        break;
                                }
                                App.State.PremiumBoni.CheckGPBoniValues();
                            }
                        }, false);
                }
            }
            else
            {
                // On other platforms the field is redrawn from value every pass, and an edit takes
                // effect in that same pass.
                string text = GUI.TextField(new Rect(GuiBase.Width(155), GuiBase.Height(MarginTop), GuiBase.Width(60), GuiBase.Height(25)), value.ToString());
                double number = 0;
                double.TryParse(text, out number);

                // Values over the limit are cut to it, e.g. 200 with max 150 becomes 150.
                if ((CDouble)number > max) number = max.Double;

                // Anything under 50, including text that fails to parse and leaves 0, is ignored
                // and the field shows the old value again on the next pass.
                if (number >= 50)
                {
                    value = number;
                }
            }
        }

        /// <summary>
        /// Rebuilds AvailablePets from the pets the state reports as available, keeping each one
        /// whose dungeon class isn't slotted yet, or whose class matches the pet being replaced, so
        /// each class is slotted only once.
        /// </summary>
        private void CheckAvailablePets(Pet currentPet)
        {
            AvailablePets = new List<Pet>();

            var pets = App.State.Ext.GetAvailablePets(currentPet);

            foreach (var pet in pets)
            {
                if (!App.State.Village.StrategyRoom.HasClassAdded(App.State, pet.Dungeon.Class.Type) ||
                    (currentPet != null && pet.Dungeon.Class.Type == currentPet.Dungeon.Class.Type))
                {
                    AvailablePets.Add(pet);
                }
            }
        }

        /// <summary>
        /// Draws the pet picker for one slot and applies Back, Remove and a chosen pet; it sets
        /// IndexToSelect so Show keeps routing here until a choice or Back sets it to -1.
        /// </summary>
        private void SelectPet(int buttonIndex, int marginTop)
        {
            IndexToSelect = buttonIndex;

            int marginLeft = 15;

            // The heading reads the MarginTop field, not the marginTop parameter.
            GUI.Label(new Rect(GuiBase.Width(250), GuiBase.Height(MarginTop - 30), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent(BoostedStats[IndexToSelect]));
            marginTop += 30;

            if (GUI.Button(new Rect(GuiBase.Width(525), GuiBase.Height(marginTop), GuiBase.Width(80), GuiBase.Height(30)), "Back"))
            {
                IndexToSelect = -1;
            }
            if (GUI.Button(new Rect(GuiBase.Width(525), GuiBase.Height(marginTop + 40), GuiBase.Width(80), GuiBase.Height(30)), "Remove"))
            {
                // Remove clears the pet's village slot and the room's entry, then re-runs the
                // room's Init; on an empty slot only the party refresh below runs.
                Pet pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == App.State.Village.StrategyRoom.PetIds[IndexToSelect]);

                if (pet != null)
                {
                    pet.VillageSlot = PetVillageSlot.None;

                    App.State.Village.StrategyRoom.PetIds[IndexToSelect] = PetType.None;

                    App.State.Village.StrategyRoom.Init(App.State);
                }

                // Each pet in a dungeon party (DungeonPartySlot > 0) gets its dungeon stats
                // rebuilt so the changed boost shows at once.
                foreach (var p in App.State.Ext.AllPets)
                {
                    if (p.DungeonPartySlot > 0)
                        p.Dungeon.Init(App.State, p);
                }
                IndexToSelect = -1;
            }

            var availablePets = AvailablePets;

            // With no candidates only the message is drawn, and the return happens before any
            // scroll view is begun, so no EndScrollView is needed.
            if (availablePets.Count == 0)
            {
                GUI.Label(new Rect(GuiBase.Width(marginLeft), GuiBase.Height(marginTop + 10), GuiBase.Width(500), GuiBase.Height(90)), new GUIContent("No available pets. Pets need to be available (not in campaigns, dungeon teams, RTI, other pet village activities or crafting).", ""));
                return;
            }

            // Candidates are sorted by the stat this slot boosts, highest first, so the strongest
            // pick is top left.
            if (IndexToSelect == 0)
            {
                availablePets = availablePets.OrderByDescending(x => x.Dungeon.MaxHP.Double).ToList();
            }
            if (IndexToSelect == 1)
            {
                availablePets = availablePets.OrderByDescending(x => x.Dungeon.Attack.Double).ToList();
            }
            if (IndexToSelect == 2)
            {
                availablePets = availablePets.OrderByDescending(x => x.Dungeon.Defense.Double).ToList();
            }
            if (IndexToSelect == 3)
            {
                availablePets = availablePets.OrderByDescending(x => x.Dungeon.Speed.Double).ToList();
            }
            if (IndexToSelect == 4)
            {
                availablePets = availablePets.OrderByDescending(x => x.Dungeon.Water.Double).ToList();
            }
            if (IndexToSelect == 5)
            {
                availablePets = availablePets.OrderByDescending(x => x.Dungeon.Fire.Double).ToList();
            }
            if (IndexToSelect == 6)
            {
                availablePets = availablePets.OrderByDescending(x => x.Dungeon.Wind.Double).ToList();
            }
            if (IndexToSelect == 7)
            {
                availablePets = availablePets.OrderByDescending(x => x.Dungeon.Earth.Double).ToList();
            }

            // The content height comes from PetScrollHeight computed at the end of the previous
            // pass.
            PetsScrollPosition = GuiBase.TouchScrollView(new Rect(GuiBase.Width(0), GuiBase.Height(marginTop), GuiBase.Width(510), GuiBase.Height(420)), PetsScrollPosition,
            new Rect(0, GuiBase.Height(marginTop), GuiBase.Width(470), GuiBase.Height(PetScrollHeight)));

            // Grid of six per row, 75 apart across and 70 down.
            for (int i = 0; i < availablePets.Count; i += 6)
            {
                for (int j = 0; j < 6; j++)
                {
                    int index = i + j;
                    if (index >= availablePets.Count) { break; }
                    // A pick or Remove earlier in this pass sets IndexToSelect to -1; the scroll
                    // view has to be closed before leaving, and the lookups below would otherwise
                    // index PetIds with -1.
                    if (IndexToSelect == -1) { GUI.EndScrollView(); return; }

                    Pet pet = availablePets[index];

                    // The pet currently in this slot, if any, has its village slot released when
                    // it is replaced.
                    Pet setPet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == App.State.Village.StrategyRoom.PetIds[IndexToSelect]);

                    string temp = "";
                    if (IndexToSelect == 0) { temp = pet.Dungeon.MaxHP.GuiText; }
                    if (IndexToSelect == 1) { temp = pet.Dungeon.Attack.GuiText; }
                    if (IndexToSelect == 2) { temp = pet.Dungeon.Defense.GuiText; }
                    if (IndexToSelect == 3) { temp = pet.Dungeon.Speed.GuiText; }
                    if (IndexToSelect == 4) { temp = pet.Dungeon.Water.GuiText; }
                    if (IndexToSelect == 5) { temp = pet.Dungeon.Fire.GuiText; }
                    if (IndexToSelect == 6) { temp = pet.Dungeon.Wind.GuiText; }
                    if (IndexToSelect == 7) { temp = pet.Dungeon.Earth.GuiText; }


                    if (GUI.Button(new Rect(GuiBase.Width(marginLeft + j * 75), GuiBase.Height(marginTop), GuiBase.Width(65), GuiBase.Height(65)), new GUIContent("", pet.Name + "\n")))
                    {
                        // The list was built when the slot was clicked, so availability and
                        // running dungeons are checked again at pick time.
                        if (!pet.IsAvailable)
                        {
                            GuiBase.ShowToast(pet.Name + " is not available anymore. Please select a different pet.");
                        }
                        else if (App.State.Ext.StartedDungeons.Count > 0)
                        {
                            GuiBase.ShowToast("You can't add new pets if dungeons are running. Please finish your dungeons first.");
                        }
                        else
                        {
                            if (setPet != null)
                            {
                                App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == setPet.TypeEnum).VillageSlot = PetVillageSlot.None;
                            }

                            // The new pet's id is written before the room's Init runs, and then
                            // the pet lists and party dungeon stats are rebuilt in that order.
                            App.State.Village.StrategyRoom.PetIds[IndexToSelect] = pet.TypeEnum;
                            App.State.Village.StrategyRoom.Init(App.State);

                            PetUi.Instance.InitPetLists();
                            IndexToSelect = -1;

                            foreach (var p in App.State.Ext.AllPets)
                            {
                                if (p.DungeonPartySlot > 0)
                                    p.Dungeon.Init(App.State, p);
                            }
                        }
                    }
                    GUI.Label(new Rect(GuiBase.Width(marginLeft + 7 + j * 75), GuiBase.Height(marginTop + 2), GuiBase.Width(60), GuiBase.Height(60)), new GUIContent(pet.Image));
                    GUI.Label(new Rect(GuiBase.Width(marginLeft + 2 + j * 75), GuiBase.Height(marginTop + 2), GuiBase.Width(20), GuiBase.Height(20)), GetElementImage(pet.Dungeon.Element));
                    GUI.Label(new Rect(GuiBase.Width(marginLeft + 2 + j * 75), GuiBase.Height(marginTop + 42), GuiBase.Width(75), GuiBase.Height(30)), temp);
                }
                marginTop += 70;
            }

            // Stored for the next pass; e.g. 13 pets give 3 rows, so from a start of 50 the cursor
            // ends at 260 and the height becomes 250.
            PetScrollHeight = marginTop - 10;

            GUI.EndScrollView();
        }

        /// <summary>
        /// Draws the upgrade confirmation with its cost table; it sets ShouldShowUpgradeView so
        /// Show keeps returning here until Cancel or a paid upgrade clears it.
        /// </summary>
        private void ShowUgpradeView(GUIStyle labelStyle, int left)
        {
            int marginTop = 60;

            ShouldShowUpgradeView = true;

            if (GUI.Button(new Rect(GuiBase.Width(left + 345), GuiBase.Height(marginTop), GuiBase.Width(90), GuiBase.Height(30)), new GUIContent("Cancel"))) ShouldShowUpgradeView = false;

            if (GUI.Button(new Rect(GuiBase.Width(465), GuiBase.Height(marginTop), GuiBase.Width(140), GuiBase.Height(30)), new GUIContent("Start Upgrade")))
            {
                // Every cost is checked first, and items are taken only when all of them are
                // covered, so a short item takes nothing.
                bool enoughItems = true;

                foreach (Item cost in UpgradeCost)
                {
                    CDouble count = 0;

                    Item item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                    if (item != null)
                    {
                        item.Count.Round();
                        count = item.Count;
                    }

                    // A cost item missing from PetItems counts as 0 owned, so it passes only with
                    // a needed count of 0.
                    if (count < cost.Count)
                    {
                        enoughItems = false;
                    }
                }

                if (!enoughItems)
                {
                    GuiBase.ShowToast("You don't have enough items!");
                }
                else
                {
                    foreach (Item cost in UpgradeCost)
                    {
                        // An item missing from PetItems passed the check only with a cost of 0, so
                        // there is nothing to take.
                        App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type)?.Count -= cost.Count;
                    }
                    // Marks the upgrade as paid, which switches Show to the progress bar; the cost
                    // cache is kept.
                    App.State.Village.StrategyRoom.UpgradeIsPaid = true;
                    ShouldShowUpgradeView = false;
                }
            }

            GUI.Label(new Rect(GuiBase.Width(left), GuiBase.Height(marginTop), GuiBase.Width(330), GuiBase.Height(40)), "Upgrade your Strategy Room from level " + App.State.Village.StrategyRoom.Level.GuiText + " to " + (App.State.Village.StrategyRoom.Level + 1).GuiText);
            marginTop += 35;
            GUI.Label(new Rect(GuiBase.Width(left), GuiBase.Height(marginTop), GuiBase.Width(500), GuiBase.Height(30)), "Upgrade duration: " + App.State.Village.StrategyRoom.TotalDuration.MsToGuiText(true));
            marginTop += 35;

            GUI.Label(new Rect(GuiBase.Width(left), GuiBase.Height(marginTop), GuiBase.Width(250), GuiBase.Height(30)), "Item needed");
            GUI.Label(new Rect(GuiBase.Width(left + 200), GuiBase.Height(marginTop), GuiBase.Width(250), GuiBase.Height(30)), "Count needed");
            GUI.Label(new Rect(GuiBase.Width(left + 350), GuiBase.Height(marginTop), GuiBase.Width(250), GuiBase.Height(30)), "Count available");
            marginTop += 35;

            // Draws one row per cost with icon, name (tooltip is the description), needed count
            // and owned count; owned counts are rounded in place as in Show.
            foreach (Item cost in UpgradeCost)
            {
                string name = cost.Name;
                CDouble count = 0;

                Item item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                if (item != null)
                {
                    item.Count.Round();
                    count = item.Count;
                }

                GUI.Label(new Rect(GuiBase.Width(left), GuiBase.Height(marginTop - 5), GuiBase.Width(40), GuiBase.Height(40)), new GUIContent(cost.Image));
                GUI.Label(new Rect(GuiBase.Width(left + 40), GuiBase.Height(marginTop), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent(name, cost.Description));
                GUI.Label(new Rect(GuiBase.Width(left + 200), GuiBase.Height(marginTop), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent(cost.Count.GuiText));
                GUI.Label(new Rect(GuiBase.Width(left + 350), GuiBase.Height(marginTop), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent(count.GuiText));
                marginTop += 35;
            }
        }
    }
}
