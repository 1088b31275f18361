/*
 * Draws the pet village tavern panel with Unity's immediate-mode GUI: a header with the tavern
 * level, upgrade state and Info toggle, then either one sub-view or the list of started and
 * available quests. Show is the entry point and is redrawn on every GUI pass, because each
 * GUI.Button only reports a click in the pass that draws it. Sub-views persist across passes
 * through the Should* flags and SelectedQuest: each sub-view method sets its own flag when drawn,
 * Show checks them in a fixed order and returns after the first hit, and Back or Cancel buttons
 * clear them. Init must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;

namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// Game data is read from and written to App.State, mainly Village.Tavern and Ext; the fields
    /// here only remember what the panel shows and what was measured or computed in the previous
    /// GUI pass.
    /// </summary>
    public class TavernUi : GuiBase
    {
        /// <summary>
        /// Single shared instance created by the static initializer; every caller that goes through
        /// Instance sees and changes the same view flags, selections and scroll positions.
        /// </summary>
        public static TavernUi Instance = new TavernUi();

        /// <summary>
        /// Ale given per pet and the matching multiplier factor. Both are overwritten at the top of
        /// every Show from GameSettings.TavernAleSetting, so SelectPet and the labels read whatever
        /// the latest Show left here.
        /// </summary>
        int AleCount = 1;
        CDouble AleMulti = 3;

        /// <summary>
        /// Toolbar labels in SelectPet. The toolbar writes the picked index (0, 1 or 2) into
        /// TavernAleSetting, and Show maps that index to 1/3, 10/6 and 100/10, so the order of
        /// these strings must stay in step with that mapping.
        /// </summary>
        string[] AleStrings = {"1", "10", "100"};

        /// <summary>
        /// Cached upgrade price for the next tavern level. Show refills it from
        /// Tavern.GetUpgradeCost only while it is empty, so assigning a new empty list, as Init and
        /// the Upgrade button do, is how the cache is made to reload.
        /// </summary>
        List<Item> UpgradeCost = new List<Item>();

        /// <summary>
        /// Set by ShowSelectPets on every pass it draws; only its Cancel button or a successful
        /// quest start clears it.
        /// </summary>
        bool ShouldShowSelectPets;
        /// <summary>
        /// Pets named in the current quest's PetNeeded, resolved by InitReqPets; ShowQuestInfo and
        /// ShowSelectPets only list their names.
        /// </summary>
        List<Pet> RequiredPet = new List<Pet>();
        /// <summary>
        /// Candidates for whichever picker ran last: CheckAvailablePets fills it for the keeper
        /// grid, InitReqPets for a quest. The two pickers share this list, so opening one replaces
        /// the other's candidates.
        /// </summary>
        private List<Pet> AvailablePets = new List<Pet>();

        /// <summary>
        /// Alternating row colours for the available-quests list; Init bakes them into TextureLine1
        /// and TextureLine2.
        /// </summary>
        public static Color Color1 = new Color32(75, 75, 75, 255);
        public static Color Color2 = new Color32(90, 90, 90, 255);

        /// <summary>
        /// Quest whose details or pet picker is open. A non-null value makes Show route to
        /// ShowQuestInfo when no higher-priority flag is set, and ShowSelectPets dereferences it
        /// without a check, so it must be assigned before that view is shown.
        /// </summary>
        private Quest SelectedQuest;
        private bool ShouldShowInfo;

        /// <summary>
        /// Built in Init at the 500 x 34 row size passed through Width and Height; they stay null
        /// until Init runs.
        /// </summary>
        Texture2D TextureLine1;
        Texture2D TextureLine2;

        /// <summary>
        /// Frames drawn over pets in ShowSelectPets: green for a pet that meets a requirement,
        /// yellow for one that only meets a bonus.
        /// </summary>
        Texture2D BorderGreen;
        Texture2D BorderYellow;

        /// <summary>
        /// ScrollHeight is the content height measured while drawing the quest list in the previous
        /// pass; the scroll view is opened with it before the current height is known.
        /// </summary>
        private Vector2 ScrollPosQuests;
        private int ScrollHeight;
        /// <summary>
        /// Index into BaseQuestsAvailable for Prev/Next in ShowQuestInfo; set only when Info is
        /// pressed on an available quest or by Prev/Next themselves.
        /// </summary>
        private int SelectedQuestIndex;
        private bool ShouldSelectKeeper;
        private bool ShouldShowUpgradeView;
        /// <summary>
        /// True while the quest in ShowQuestInfo is already running, which hides the Select Pets
        /// button there.
        /// </summary>
        private bool QuestStarted;
        /// <summary>
        /// Content height of the keeper grid or quest pet grid from the previous pass, used to size
        /// the scroll view before the grid is drawn again.
        /// </summary>
        private float PetScrollHeight;
        /// <summary>
        /// Number of toggled pets, counted afresh each time ShowSelectPets draws; the Start button
        /// checks it against the 1 to 6 range.
        /// </summary>
        private int SelectedCount;

        /// <summary>
        /// One scroll position shared by the keeper grid, the info text, the quest description and
        /// the quest pet grid, so switching between these views keeps the previous offset.
        /// </summary>
        public Vector2 PetsScrollPosition = Vector2.zero;

        /// <summary>
        /// The new modifier hides an inherited Init, so this runs only when called on a
        /// TavernUi-typed reference. Rebuilds the row textures, loads the two border images, clears
        /// the cached cost and candidate list, closes the info, upgrade and quest pet-picker views
        /// and drops SelectedQuest, then runs the tavern's quest setup in a fixed order ending with
        /// SetPetsInUse.
        /// </summary>
        public new void Init(GameState state)
        {
            TextureLine1 = MakeTex((int) Width(500), (int) Height(34), Color1);
            TextureLine2 = MakeTex((int) Width(500), (int) Height(34), Color2);

            BorderGreen = (Texture2D) Resources.Load("Gui/border_green", typeof(Texture2D));
            BorderYellow = (Texture2D) Resources.Load("Gui/border_yellow", typeof(Texture2D));

            AvailablePets = new List<Pet>();
            UpgradeCost = new List<Item>();
            ShouldShowInfo = false;
            ShouldShowUpgradeView = false;
            ShouldShowSelectPets = false;
            SelectedQuest = null;
            state.Village.Tavern.InitBaseQuests();
            state.Village.Tavern.InitSpecialQuests(state);
            state.Village.Tavern.Init();
            state.Village.Tavern.SetPetsInUse(state);
            
        }

        /// <summary>
        /// Draws the whole tavern panel for one GUI pass at the given unscaled position. It
        /// prepares header data (ale setting, keeper tooltip, upgrade cost), draws the upgrade or
        /// level controls, then hands over to the first open sub-view and returns; only when none
        /// is open does it draw the keeper button, rank and quest-limit labels, and the scrollable
        /// list of started and available quests. The passed labelStyle is changed in place.
        /// </summary>
        public void Show(GUIStyle labelStyle, int left, int top)
        {
            // labelStyle is the caller's object, so the bold 18-point header setting would carry
            // into every later label; the lines after the header set it back to normal 16-point.
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.fontSize = FontSize(18);
            

            GUI.Label(new Rect(Width(left), Height(top), Width(180), Height(30)),
                new GUIContent("Tavern (level " + App.State.Village.Tavern.Level.GuiText + ")",
                    "A higher level of the tavern means that higher ranked quests can appear. Your quest rank still needs to be high enough or they won't appear and unique quests you didn't do yet will still appear even if they are lower than the minimum rank of the level." +
                    "\nThe following ranks of quests can appear depending on your tavern level:" +
                    "\n- Level 0: No quests" +
                    "\n- Level 1: Rank F quests" +
                    "\n- Level 2: Rank F and Rank E quests" +
                    "\n- Level 3: Rank F, E and D quests" +
                    "\n- Level 4: Rank E, D and C quests" +
                    "\n- Level 5: Rank D, C and B quests" +
                    "\n- Level 6: Rank C, B and A quests" +
                    "\n- Level 7: Rank B, A and S quests" +
                    "\n- Level 8: Rank A, S and SS quests" +
                    "\n- Level 9: Rank S, SS and SSS quests" +
                    "\n- Level 10: Rank SS and SSS quests"));

            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;

            Pet pet = null;

            string busy = "";
            var tooltipExtra = "";

            pet = App.State.Village.Tavern.Keeper;


            // Maps TavernAleSetting to ale given and multiplier: 0 or any other value gives 1 Ale
            // and 3, 1 gives 10 Ale and 6, 2 gives 100 Ale and 10.
            AleCount = 1;
            AleMulti = 3;
            if (App.State.GameSettings.TavernAleSetting == 1)
            {
                AleCount = 10;
                AleMulti = 6;
            }
            else if (App.State.GameSettings.TavernAleSetting == 2)
            {
                AleCount = 100;
                AleMulti = 10;
            }



            // Generic tooltip used when no keeper is set; with a keeper it is replaced below by
            // one that shows the actual multiplier.
            tooltipExtra =
                "Adding a pet here will increase the experience the pets gain from quests if you have enough Ale.\n" +
                "You can set to give each pet 1, 10 or 100 Ale. The exp of the quester gets multiplied by 1 + keeper class level * 0.001 * x, where x = 3 for 1 Ale, 6 for 10 Ale and 10 for 100 Ale.\nThe tavern keeper will get 300 class exp per Ale given out (exception Gray, she gets no exp).";

            // Keeper bonus factor is 0.001 × AleMulti × keeper class level. Example: class level
            // 50 with the 10 Ale setting (multiplier 6) gives 0.001 × 6 × 50 = 0.3, which the Exp
            // multi label later shows as 100 + 50 × 0.1 × 6 = 130%.
            if (pet != null)
            {
                var ale = (CDouble)App.State.Ext.GetItemCount(Items.Ale);

                tooltipExtra = "Multiplies the quest exp gained with " +
                               (0.001 * AleMulti * pet.Dungeon.Class.Level).ToGuiText() +
                               " (0.001 * ale multiplier * keeper class level).\n" +
                               "You will give your questers " + AleCount +
                               " x Ale after each quest is finished.\nYou currently have " + ale.GuiText + " x Ale.";

                // A keeper with shadow clones is labelled as fighting under its button.
                if (pet.ShadowCloneCount > 0)
                {
                    busy = "fighting...";
                }
            }

            // Fetch the upgrade price only when the cache is empty, so GetUpgradeCost is not
            // called on every pass.
            if (UpgradeCost.Count == 0)
            {
                UpgradeCost = App.State.Village.Tavern.GetUpgradeCost();
            }

            string upgradeTooltip = "";

            // Builds one tooltip line per cost item as name: (owned / needed). Mighty Food is held
            // as a separate counter on Ext, other items are looked up in PetItems by type, and an
            // item the player has no entry for shows 0.
            foreach (var cost in UpgradeCost)
            {
                string name = cost.Name;
                CDouble current = 0;
                if (cost.Type == Items.MightyFood)
                {
                    name = "Mighty Food";
                    current = App.State.Ext.MightyFood;
                }
                else
                {
                    var item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                    if (item != null)
                    {
                        item.Count.Round();
                        current = item.Count;
                    }
                }

                upgradeTooltip += name + ": (" + current.GuiText + " / " + cost.Count.GuiText + ")\n";
            }

            // While a paid upgrade runs, the level and upgrade buttons are replaced by a progress
            // bar. Its fill is CurrentDuration / TotalDuration, e.g. 30 minutes of a 2 hour
            // upgrade gives 0.25; the label names MaxLevel + 1 as the target, so MaxLevel still
            // holds the level being upgraded from.
            if (App.State.Village.Tavern.UpgradeIsPaid)
            {
                CreateProgressBar((int) left + 140, top, 150f, 31f,
                    App.State.Village.Tavern.CurrentDuration.Double /
                    App.State.Village.Tavern.TotalDuration.Double,
                    "upgrading to level " + (App.State.Village.Tavern.MaxLevel + 1).GuiText,
                    "Your tavern is upgraded in " +
                    Conv.MsToGuiText(
                        App.State.Village.Tavern.TotalDuration -
                        App.State.Village.Tavern.CurrentDuration), progressBg, progressFgBlue);
            }
            else
            {
                // Upgrades stop at MaxLevel 10, the highest level listed in the header tooltip.
                if (App.State.Village.Tavern.MaxLevel < 10)
                {
                    if (GUI.Button(
                        new Rect(Width(left + 215), Height(top), Width(100), Height(30)),
                        new GUIContent("Upgrade",
                            "Upgrade your tavern from level " + App.State.Village.Tavern.MaxLevel.GuiText + " to " +
                            (App.State.Village.Tavern.MaxLevel + 1).GuiText +
                            ".\nUpgrade cost (available / needed):\n" + upgradeTooltip)))
                    {
                        // Minimum quest rank to upgrade: F for MaxLevel 0 to 2, otherwise the
                        // Qualities value numbered MaxLevel − 2, so MaxLevel 5 needs value 3. The
                        // check relies on QuestRank comparing in Qualities order.
                        var needRank = Qualities.F;
                        if (App.State.Village.Tavern.MaxLevel.ToInt() > 2)
                        {
                            needRank = (Qualities) (App.State.Village.Tavern.MaxLevel - 2).ToInt();
                        }

                        if (App.State.Village.Tavern.QuestRank < needRank)
                        {
                            ShowToast("Your quest rank needs to be at least " + needRank +
                                      " to be able to upgrade the tavern.");
                        }
                        else
                        {
                            // Clearing the cost makes the next Show reload it for the current
                            // MaxLevel; the upgrade view drawn in this same pass still gets the
                            // empty list, and ShowUgpradeView sets its flag so later passes keep
                            // showing it.
                            UpgradeCost = new List<Item>();
                            ShowUgpradeView(labelStyle, left);
                        }
                    }
                }

                // Level is the level used for new quests and can be moved between 1 and MaxLevel;
                // at Level 0 there is nothing to adjust. The − button only appears above 1 and +
                // only below MaxLevel, and each click repeats its own bound check before changing
                // Level.
                if (App.State.Village.Tavern.Level > 0)
                {
                    if (App.State.Village.Tavern.Level > 1)
                    {
                        if (GUI.Button(new Rect(Width(left + 140), Height(top), Width(30), Height(30)),
                            new GUIContent("-", "Reduces the tavern level by 1. This influences the quests you get the next time.")))
                        {
                            if (App.State.Village.Tavern.Level > 1)
                            {
                                App.State.Village.Tavern.Level--;
                            }
                        }
                    }

                    if (App.State.Village.Tavern.Level < App.State.Village.Tavern.MaxLevel)
                    {
                        if (GUI.Button(new Rect(Width(left + 175), Height(top), Width(30), Height(30)),
                            new GUIContent("+",
                                "Increases the tavern level by 1 if your level is lower than the max level. This influences the quests you get the next time.\nCurrent max level: " +
                                App.State.Village.Tavern.MaxLevel.GuiText)))
                        {
                            if (App.State.Village.Tavern.Level < App.State.Village.Tavern.MaxLevel)
                            {
                                App.State.Village.Tavern.Level++;
                            }
                        }
                    }
                }
            }

            // Toggles the info text; because ShowInfo also sets ShouldShowInfo, this button is the
            // way back out of that view.
            if (GUI.Button(new Rect(Width(left + 355), Height(top), Width(80), Height(30)),
                new GUIContent("Info")))
            {
                ShouldShowInfo = !ShouldShowInfo;
            }

            // Everything below the header row starts 35 units lower.
            top += 35;

            // Only one sub-view is drawn per pass, in this priority: info, upgrade, quest pet
            // picker, keeper picker, quest details. The pet picker is checked before
            // SelectedQuest, so its Cancel, which clears only ShouldShowSelectPets, falls back to
            // the details of the same quest on the next pass.
            if (ShouldShowInfo)
            {
                ShowInfo(left);
                return;
            }

            if (ShouldShowUpgradeView)
            {
                ShowUgpradeView(labelStyle, left);
                return;
            }

            if (ShouldShowSelectPets)
            {
                ShowSelectPets(labelStyle, left);
                return;
            }

            if (ShouldSelectKeeper)
            {
                SelectPet(top);
                return;
            }

            if (SelectedQuest != null)
            {
                ShowQuestInfo(labelStyle, left, SelectedQuest);
                return;
            }

            // The keeper button shows the keeper's image or a Select Keeper caption. A right click
            // on an existing keeper opens that pet's page instead; any other click refreshes the
            // keeper candidates and draws the keeper picker, which sets ShouldSelectKeeper so the
            // next passes stay there.
            var keeperContent = new GUIContent("Select\nKeeper", tooltipExtra);
            if (pet != null)
            {
                keeperContent = new GUIContent(pet.Image, tooltipExtra);
            }

            if (!ShouldSelectKeeper)
            {
                if (GUI.Button(new Rect(Width(left), Height(top + 5), Width(75), Height(75)),
                    keeperContent))
                {
                    Event e = Event.current;
                    if (e.button == 1 && pet != null)
                    {
                        MainUi.ShowPage(MainUi.Pages.PetsVisit);
                        PetUi.Instance.SetVisitedPet(pet);
                        PetUi.Instance.ToolbarStatsType = 1;
                    }
                    else
                    {
                        CheckAvailablePets(pet);
                        SelectPet(top);
                    }
                }

                // Small weapon, armour and accessory icons stacked at the keeper button's left
                // edge, 12 units apart.
                if (pet != null)
                {
                    GUI.Label(new Rect(Width(left + 2), Height(top + 5), Width(15), Height(15)),
                        new GUIContent(pet.Dungeon.Weapon.Image,
                            pet.Dungeon.Weapon.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                    GUI.Label(new Rect(Width(left + 2), Height(top + 17), Width(15), Height(15)),
                        new GUIContent(pet.Dungeon.Armor.Image,
                            pet.Dungeon.Armor.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                    GUI.Label(new Rect(Width(left + 2), Height(top + 29), Width(15), Height(15)),
                        new GUIContent(pet.Dungeon.Accessory.Image,
                            pet.Dungeon.Accessory.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                }

                GUI.Label(new Rect(Width(left), Height(top + 63), Width(75), Height(30)), busy);

                // Below QuestLevel 8 the label shows points against the threshold for that level
                // and the tooltip the points still needed; at 8 or more it shows (max rank)
                // instead.
                var questQueueMaxText = " (max rank)";
                var questRankNext = "";
                if (Assets.Scripts.Data.App.State.Village.Tavern.QuestLevel < 8)
                {
                    questQueueMaxText = " / " + Assets.Scripts.Data.App.State.Village.Tavern.PointsNeeded(Assets.Scripts.Data.App.State.Village.Tavern.QuestLevel).GuiText;
                    questRankNext = "Quest points needed for the next rank: " +
                                            Assets.Scripts.Data.App.State.Village.Tavern.PointsNeededForNextLv().GuiText;
                }

                GUI.Label(new Rect(Width(left + 85), Height(top), Width(280), Height(30)),
                    new GUIContent("Quest Points: " +
                                   Assets.Scripts.Data.App.State.Village.Tavern.QuestPoints.GuiText + questQueueMaxText,
                        "The more quest points you have, the higher your rank. " + questRankNext));

                var ddtt = new Rect(Width(left + 360), Height(top), Width(130), Height(30));

                var rank = "Quest Rank: ";
                var questRank = Assets.Scripts.Data.App.State.Village.Tavern.QuestRank;

                GUI.Label(ddtt, new GUIContent(rank + questRank,
                    "A higher quest rank means that higher ranked quests will appear. Minimum is rank F, maximum is rank SSS."));

                top += 25;


                // Level 0 stops drawing here, before the quest scroll view is begun, so no
                // EndScrollView is owed for this pass.
                if (Assets.Scripts.Data.App.State.Village.Tavern.Level == 0)
                {
                    GUI.Label(new Rect(Width(left), Height(top + 50), Width(500), Height(60)),
                        new GUIContent("Please upgrade your tavern to be able to get quests."));
                    return;
                }

                GUI.Label(new Rect(Width(left + 85), Height(top), Width(220), Height(30)),
                    new GUIContent("New quests per day: " +
                                   Assets.Scripts.Data.App.State.Village.Tavern.MaxQuestsPerDay.GuiText,
                        "Every day when you claim your free draw, your available quests will refesh and you will receive " +
                        Assets.Scripts.Data.App.State.Village.Tavern.MaxQuestsPerDay.GuiText + " new quests."));

                GUI.Label(new Rect(Width(left + 360), Height(top), Width(250), Height(30)),
                    new GUIContent("Max quests concurrently: " +
                                   Assets.Scripts.Data.App.State.Village.Tavern.MaxQuestsConcurrently.GuiText + " + " +
                                   Assets.Scripts.Data.App.State.Village.Tavern.QuestQueue.GuiText,
                        "You can do at most " + Assets.Scripts.Data.App.State.Village.Tavern.MaxQuestsConcurrently
                            .GuiText +
                        " quests at the same time."));

                top += 25;

                // Ale and exp rows appear only with a keeper; the exp label uses pet, which was
                // read from Keeper at the start of Show.
                if (Assets.Scripts.Data.App.State.Village.Tavern.Keeper != null)
                {
                    GUI.Label(new Rect(Width(left + 85), Height(top), Width(220), Height(30)),
                        new GUIContent("Ale used per quest: " + AleCount));

                    GUI.Label(new Rect(Width(left + 360), Height(top), Width(220), Height(30)),
                        new GUIContent("Exp multi: " + (100 + (pet.Dungeon.Class.Level * 0.1 * AleMulti)).ToGuiText() + "%"));
                }
                

                top += 30;

                // Content height comes from the previous pass. After opening the view, top and
                // left are reset because positions inside a scroll view are relative to its
                // content, and ScrollHeight is rebuilt while the rows below are drawn.
                ScrollPosQuests = GuiBase.TouchScrollView(new Rect(Width(left), Height(top), Width(560), Height(340)),
                    ScrollPosQuests,
                    new Rect(0, Height(0), Width(540), Height(ScrollHeight)));

                ScrollHeight = 0;
                top = 0;
                left = 0;

                if (App.State.Village.Tavern.StartedQuests.Count > 0)
                {
                    GUI.Label(new Rect(Width(left), Height(top), Width(600), Height(60)),
                    "Started Quests");
                    top += 55;
                }
                // Finished quests no longer take a running slot, so each one raises the cut-off by
                // one. Example: 2 concurrent slots and 4 started quests of which the first is
                // finished give maxQuests 3, so rows 0 to 2 draw as progress bars and row 3 as
                // queued (q).
                var maxQuests = App.State.Village.Tavern.MaxQuestsConcurrently.ToInt();
                for (var i = 0; i < App.State.Village.Tavern.StartedQuests.Count; i++)
                {
                    var quest = App.State.Village.Tavern.StartedQuests[i];
                    if (quest.CurrentDuration >= quest.TotalDuration) 
                    {
                        maxQuests++;
                    }
                }
                var startedQuestNr = 0;
                foreach (var quest in App.State.Village.Tavern.StartedQuests)
                {
                    var textureBarStarted = progressFgBlue;
                    var extraText = "";

                    // Whole hours run so far, floored from milliseconds (3,600,000 per hour). For
                    // CancelableWithReward quests hours past 24 count at 80%, truncated: 34 hours
                    // become 24 + (int)(10 × 0.8) = 32, shown as (32 / 34 hours). Under 6 hours a
                    // note warns that the keeper gets no ale exp on cancel.
                    int hoursLong = (quest.CurrentDuration / 3600000f).ToIntFloor();
                    int hoursReal;
                    if (quest.Special == QuestSpecial.CancelableWithReward)
                    {
                        hoursReal = hoursLong;
                        extraText = "\nFinishing this quest will give you rewards for " + hoursLong + " hours." + extraText;
                        if (hoursLong < 6)
                        {
                            extraText += " If your tavern keeper uses ale, it won't gain experience from Ale if you cancel it in less than 6 hours.";
                        }
                        if (hoursLong > 24)
                        {
                            hoursLong = 24 + (int)((hoursLong - 24) * 0.8);
                            extraText += " Because the quest was running for longer than 24 hours, the extra time counts for less hours. (" + hoursLong + " / " + hoursReal + " hours)";
                        }
                    }
                    // A finished quest gets a green bar and a Result button. The loop is left
                    // right after FinishQuest, so no more started-quest rows are drawn in that
                    // pass, while the available list and the closing EndScrollView still run.
                    if (quest.CurrentDuration >= quest.TotalDuration)
                    {
                        textureBarStarted = progressFgGreen;
                        if (GUI.Button(new Rect(Width(left + 438), Height(top + 1), Width(60), Height(30)),
                            new GUIContent("Result")))
                        {
                            ShowBigMessage(App.State.Village.Tavern.FinishQuest(App.State, quest));
                            break;
                        }
                    }
                    else
                    {
                        // Before the end the button cancels. Eggs quests running over 1 hour are
                        // labelled Finish, and CancelableWithReward quests over 1 hour ask to
                        // finish with the reward text; both lead to the same CancelQuest call once
                        // the dialog is confirmed, and its returned text is shown only when not
                        // null or empty.
                        var btnText = "Cancel";
                        if (quest.Type == QuestType.Eggs && quest.CurrentDuration > 3600000)
                        {
                            btnText = "Finish";
                        }
                        if (GUI.Button(new Rect(Width(left + 438), Height(top + 1), Width(60), Height(30)),
                            new GUIContent(btnText)))
                        {
                            var cancelText = "Do you want to cancel the quest? This means you won't get any rewards.";
                            if (quest.Special == QuestSpecial.CancelableWithReward && quest.CurrentDuration > 3600000)
                            {
                                cancelText = "Do you want to finish the quest?" + extraText;
                            }
                            ShowDialog("Cancel Quest", cancelText, () =>
                            {
                                string ret = App.State.Village.Tavern.CancelQuest(App.State, quest);
                                if (!string.IsNullOrEmpty(ret))
                                {
                                    ShowBigMessage(ret);
                                }
                            }, () =>
                            {
                            });
                        }
                    }

                    // Unique-style quests (UniquePerRank, Unique, Count99, Count25) are drawn in
                    // green, matching the info text; the colour is reset after the row.
                    if (quest.Special == QuestSpecial.UniquePerRank || quest.Special == QuestSpecial.Unique || quest.Special == QuestSpecial.Count99 || quest.Special == QuestSpecial.Count25)
                    {
                        labelStyle.normal.textColor = Color.green;
                    }
                    else
                    {
                        labelStyle.normal.textColor = Gui.Gui.MainColor;
                    }

                    // Rows within maxQuests get a progress bar with time left, or time since
                    // finishing once CurrentDuration has passed TotalDuration; later rows are
                    // labelled as queued.
                    if (maxQuests > startedQuestNr)
                    {
                        var questFinished = "\nThis quest is finished in " +
                                            Conv.MsToGuiText(quest.TotalDuration - quest.CurrentDuration);
                        if (quest.TotalDuration < quest.CurrentDuration)
                        {
                            questFinished = "\nThe quest was finished " +
                                            Conv.MsToGuiText((quest.CurrentDuration - quest.TotalDuration).ToLong()) +
                                            " ago.";
                        }
                        CreateProgressBar(
                            (int) left, top + 10, 185f, 31f,
                            (quest.CurrentDuration.Double / quest.TotalDuration.Double),
                            quest.Name,
                            quest.Description + questFinished + extraText,
                            progressBg,
                            textureBarStarted);
                    }
                    else
                    {
                        GUI.Label(new Rect(Width(left), Height(top + 10), Width(600), Height(60)),
                        new GUIContent(quest.Name + " (q)" ,
                            quest.Description + "\nThis quest is in queue and will start after previous quests are finished and there is a quest slot free."));
                    }
                    startedQuestNr++;

                    labelStyle.normal.textColor = Gui.Gui.MainColor;
                    // Pet portraits sit 28 units above the row, 35 apart, each covered by an
                    // invisible button drawn with an empty GUIStyle that opens that pet's page.
                    // Equipment icons are drawn only for slots that are set, offset 0, 10 and 20
                    // along the row line.
                    for (var i = 0; i < quest.PetsUsed.Count; i++)
                    {
                        var pet2 = quest.PetsUsed[i];
                        GUI.Label(
                            new Rect(Width((int) left + i*35), Height(top - 28), Width(35), Height(35)),
                            new GUIContent(pet2.Image, pet2.GetCampaignDescription()));

                        if (GUI.Button(
                            new Rect(Width((int)left + i * 30), Height(top - 28), Width(40), Height(40)),
                            "",
                            new GUIStyle()))
                        {
                            MainUi.ShowPage(MainUi.Pages.PetsVisit);
                            PetUi.Instance.SetVisitedPet(pet2);
                        }

                        if (pet2.Dungeon.Weapon != null)
                        {
                            GUI.Label(new Rect(Width((int)left + i * 35), Height(top), Width(15), Height(15)),
                                new GUIContent(pet2.Dungeon.Weapon.Image,
                                    pet2.Dungeon.Weapon.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                        }

                        if (pet2.Dungeon.Armor != null)
                        {
                            GUI.Label(new Rect(Width((int)left + 10 + i * 35), Height(top), Width(15), Height(15)),
                                new GUIContent(pet2.Dungeon.Armor.Image,
                                    pet2.Dungeon.Armor.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                        }

                        if (pet2.Dungeon.Accessory != null)
                        {
                            GUI.Label(new Rect(Width((int)left + 20 + i * 35), Height(top), Width(15), Height(15)),
                                new GUIContent(pet2.Dungeon.Accessory.Image,
                                    pet2.Dungeon.Accessory.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                        }
                    }

                    // Info on a running quest opens its details with QuestStarted set, which hides
                    // Select Pets there; ShowQuestInfo stores the quest in SelectedQuest so later
                    // passes stay on it. SelectedQuestIndex is not changed, so Prev/Next continue
                    // from the last available quest picked.
                    if (GUI.Button(new Rect(Width(left + 368), Height(top + 1), Width(60), Height(30)),
                        new GUIContent("Info")))
                    {
                        QuestStarted = true;
                        InitReqPets(quest);
                        
                        ShowQuestInfo(labelStyle, left, quest);
                    }

                    labelStyle.normal.textColor = Gui.Gui.MainColor;
                    top += 70;
                }

                // Available quests follow the started ones in the same scroll content, with rows
                // 34 units high.
                GUI.Label(new Rect(Width(left), Height(top), Width(600), Height(60)), "Available Quests");
                top += 40;

                var listNr = 0;
                foreach (var quest in App.State.Village.Tavern.BaseQuestsAvailable)
                {
                    GUI.Box(new Rect(Width(left), Height(top), Width(500), Height(34)), "");

                    // Even rows use TextureLine1 and odd rows TextureLine2, giving alternating
                    // stripes.
                    var texture = TextureLine1;
                    if (listNr%2 == 1)
                    {
                        texture = TextureLine2;
                    }
                    GUI.DrawTexture(new Rect(Width(left), Height(top), Width(500), Height(34)),
                        texture);

                    if (quest.Special == QuestSpecial.UniquePerRank || quest.Special == QuestSpecial.Unique || quest.Special == QuestSpecial.Count99 || quest.Special == QuestSpecial.Count25)
                    {
                        labelStyle.normal.textColor = Color.green;
                    }
                    else
                    {
                        labelStyle.normal.textColor = Gui.Gui.MainColor;
                    }

                    GUI.Label(new Rect(Width(left + 5), Height(top), Width(500), Height(30)),
                        new GUIContent(
                            quest.Name + " (" + quest.Rank + "," + Conv.MsToGuiText(quest.TotalDuration) + ")",
                            quest.Description));

                    labelStyle.normal.textColor = Gui.Gui.MainColor;
                    // Info remembers the row index for Prev/Next and opens the details of a quest
                    // that has not started.
                    if (GUI.Button(new Rect(Width(left + 300), Height(top + 1), Width(60), Height(30)),
                        new GUIContent("Info")))
                    {
                        SelectedQuestIndex = listNr;
                        SelectedQuest = quest;
                        QuestStarted = false;
                        InitReqPets(quest);
                        ShowQuestInfo(labelStyle, left, quest);
                    }

                    // Start refuses once started plus queued quests reach MaxQuestsConcurrently +
                    // QuestQueue; with 1 slot and a queue of 2, a fourth quest is refused.
                    // Otherwise the quest is selected, InitReqPets rebuilds the candidates and
                    // clears earlier selections, and the pet picker is drawn and stays open
                    // through its flag.
                    if (GUI.Button(new Rect(Width(left + 438), Height(top + 1), Width(60), Height(30)),
                        new GUIContent("Start")))
                    {
                        var numConcurrently =
                            (Assets.Scripts.Data.App.State.Village.Tavern.MaxQuestsConcurrently +
                             Assets.Scripts.Data.App.State.Village.Tavern.QuestQueue).ToInt();

                        if (Assets.Scripts.Data.App.State.Village.Tavern.StartedQuests.Count >= numConcurrently)
                        {
                            ShowToast("You can start or queue only a total of " +
                                      (Assets.Scripts.Data.App.State.Village.Tavern.MaxQuestsConcurrently +
                                       Assets.Scripts.Data.App.State.Village.Tavern.QuestQueue).GuiText + " quests at once.");
                        }
                        else
                        {
                            CheckAvailablePets(pet);
                            SelectedQuest = quest;
                            InitReqPets(quest);
                            ShowSelectPets(labelStyle, left);
                        }
                    }

                    top += 34;
                    listNr++;
                }

                // The final top is the content height used to size this scroll view on the next
                // pass.
                ScrollHeight = top;

                GUI.EndScrollView();
            }
        }

        /// <summary>
        /// Fills AvailablePets with candidates for the keeper slot, passing the current keeper to
        /// GetAvailablePets.
        /// </summary>
        private void CheckAvailablePets(Pet currentPet)
        {
            AvailablePets = App.State.Ext.GetAvailablePets(currentPet, Elements.All, 1, true);

        }
        

        /// <summary>
        /// Keeper picker. Sets ShouldSelectKeeper so Show returns here on later passes until Back,
        /// Remove or a successful pick clears it. Draws the ale toolbar and a grid of seven pets
        /// per row, each with its element and the exp percentage it would give; picking a pet
        /// releases the old keeper's village slot, stores the new KeeperId, and refreshes pets in
        /// use and the pet lists in PetUi.
        /// </summary>
        private void SelectPet(int marginTop)
        {
            ShouldSelectKeeper = true;
            var marginLeft = 15;

            marginTop = marginTop + 30;

            // Back and Remove clear the flag but the rest of the picker is still drawn in this
            // pass; Remove sets KeeperId to None and recalculates the pets in use.
            if (GUI.Button(new Rect(Width(400), Height(marginTop), Width(80), Height(30)),
                "Back"))
            {
                ShouldSelectKeeper = false;
            }
            if (GUI.Button(new Rect(Width(490), Height(marginTop), Width(80), Height(30)),
                "Remove"))
            {
                App.State.Village.Tavern.KeeperId = PetType.None;
                App.State.Village.Tavern.SetPetsInUse(App.State);
                ShouldSelectKeeper = false;
            }

            var petsToUse = AvailablePets; 


            // With no candidates it shows the reason and returns before any scroll view is begun.
            if (petsToUse.Count == 0)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 30), Width(540), Height(90)),
                    new GUIContent(
                        "No available pets. Pets need to be evolved and available (not in campaigns, dungeon teams, other pet village activities or crafting).",
                        ""));

                return;
            }

            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(350), Height(90)),
                new GUIContent("Ale to give", "How much Ale you want to give each pet after a quest is finished.\n1 Ale = 3 multiplier, 10 Ale = 6 and 100 Ale = 10."));

            // The toolbar writes straight into the saved setting; the next Show converts it to
            // AleCount and AleMulti.
            App.State.GameSettings.TavernAleSetting = GUI.Toolbar(new Rect(Width(150), Height(marginTop), Width(200), Height(30)),
                App.State.GameSettings.TavernAleSetting, AleStrings);
                   

                         marginTop += 40;


                         PetsScrollPosition = GuiBase.TouchScrollView(new Rect(Width(0), Height(marginTop), Width(560), Height(340)),
                    PetsScrollPosition,
                    new Rect(0, Height(marginTop), Width(520), Height(PetScrollHeight)));

            // The outer loop steps by seven per row and the inner loop places up to seven pets 75
            // units apart, stopping at the end of the list. Example: 10 pets give a row of 7 and a
            // row of 3, each row 70 units high.
            var maxCnt = 7;
            for (var i = 0; i < petsToUse.Count; i += maxCnt)
            {
                for (var e = 0; e < maxCnt; e++)
                {
                    var curr = i + e;
                    if (curr >= petsToUse.Count)
                    {
                        break;
                    }
                    var pet = petsToUse[curr];
                    // The percentage shown per pet is class level × 0.1 × AleMulti; level 50 with
                    // the 1 Ale setting gives 50 × 0.1 × 3 = 15%.
                    string multiSingle = (pet.Dungeon.Class.Level * 0.1 * AleMulti).ToGuiText() + "%";
                    var setPet = App.State.Village.Tavern.Keeper;
                    var tooltipExtra = "Increases the experience your quest gain by " + (pet.Dungeon.Class.Level * 0.1 * AleMulti).ToGuiText() + "%.\nThe keeper will give " + AleCount + " x Ale to each pet when a quest is finished.";

                    if (GUI.Button(new Rect(Width(marginLeft + e * 75), Height(marginTop), Width(65), Height(65)),
                        new GUIContent(
                            "",
                            pet.Name + "\n" + tooltipExtra)))
                    {
                        // Availability is checked again at click time, since the candidate list
                        // was built in an earlier pass.
                        if (!pet.IsAvailable)
                        {
                            GuiBase.ShowToast(pet.Name + " is not available anymore. Please select a different pet.");
                        }
                        else
                        {
                            // The replaced keeper's VillageSlot is set to None first; then the new
                            // KeeperId is stored and SetPetsInUse and PetUi.InitPetLists refresh
                            // the in-use state and pet lists.
                            if (setPet != null)
                            {
                                App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == setPet.TypeEnum).VillageSlot =
                                    PetVillageSlot.None;
                            }
                            App.State.Village.Tavern.KeeperId = pet.TypeEnum;
                            App.State.Village.Tavern.SetPetsInUse(App.State);
                            PetUi.Instance.InitPetLists();
                            ShouldSelectKeeper = false;
                        }
                    }
                    GUI.Label(new Rect(Width(marginLeft + 7 + e * 75), Height(marginTop + 2), Width(60), Height(60)),
                        new GUIContent(pet.Image,
                            ""));


                    GUI.Label(new Rect(Width(marginLeft + 2 + e * 75), Height(marginTop + 46), Width(20), Height(20)),
                        GetElementImage(pet.Dungeon.Element));
                    GUI.Label(new Rect(Width(marginLeft + 25 + e * 75), Height(marginTop + 42), Width(50), Height(30)),
                        multiSingle);
                }
                marginTop += 70;
            }

            // Grid height for the next pass's scroll view: the final row offset minus 10.
            PetScrollHeight = marginTop - 10;

            GUI.EndScrollView();
        }

        /// <summary>
        /// Help text view. Sets ShouldShowInfo so later passes return here; the header's Info
        /// button toggles it off. The content height is fixed at 800 units regardless of text
        /// length.
        /// </summary>
        private void ShowInfo(int left)
        {
            ShouldShowInfo = true;
            var marginTop = 60;


            PetsScrollPosition = GuiBase.TouchScrollView(new Rect(Width(left), Height(marginTop), Width(610), Height(365)), PetsScrollPosition,
                new Rect(0, Height(0), Width(590), Height(800)));

            GUI.Label(new Rect(Width(0), Height(0), Width(580), Height(800)), "Here in the tavern you can get quests. First you need to upgrade your tavern. You can find all the required materials either in dungeons or craft them with alchemists." +
                                                                              "\n\nAfter your tavern is at least level 1, you will get new quests every day after you get the free draw. The new quests will replace all old quests you didn't finish." +
                                                                              "\n\nQuests exist in ranks between F and SSS. Higher ranked quests give better rewards. To be able to do higher ranked quests, you need to upgrade the tavern level (look at the tooltip) and improve your quest rank. If your quest rank is lower than what the tavern level can offer, it will only offer quests up to your rank. You get quest points from every quest and they will improve your rank if you have enough. Some quests also give extra rewards and while the exp and quest point rewards are independent on the number of pets you use, for extra rewards you get more, the more pets you use for a quest.\n\nSome quests are unique and you can only do them a specific amount of times. They are shown in a green text and you usually get a unique reward if you finished all of them.\n\nThe pets you use for quests can't be used for other things, but you can feed them.\n\nIf a quest has required pets or classes, you need to use pets which fit the condition or it will fail and you get no reward. A required pet can count for both, pet and class at once.\nIf a quest has bonus pets, you will receive 20% more reward if the pets in the quest fit all the bonus conditions.\nFor everything listed multiple times, different pets are needed. E.g. if in required classes and bonus are each a blacksmith listed, you will need 2 different ones." +
                                                                              "\nAll but the Eggs quest will give no reward if you cancel them." +
                                                                              "\n\nAt base you can only get 4 different quests + the eggs quest per day and can only do one quest at once. You can increase that with pet stones in the pet trade view.");
            GUI.EndScrollView();
        }

        /// <summary>
        /// Upgrade confirmation. Sets ShouldShowUpgradeView while open; Cancel clears it. Start
        /// Upgrade first checks every cost item against what is owned, then subtracts each item,
        /// marks UpgradeIsPaid so Show switches to the progress bar, and closes the view. Below the
        /// buttons it lists each item with needed and available counts.
        /// </summary>
        private void ShowUgpradeView(GUIStyle labelStyle, int left)
        {
            var marginTop = 60;
            ShouldShowUpgradeView = true;

            if (GUI.Button(new Rect(Width(left + 320), Height(marginTop), Width(100), Height(30)),
                new GUIContent("Cancel")))
            {
                ShouldShowUpgradeView = false;
            }
            if (GUI.Button(new Rect(Width(450), Height(marginTop), Width(150), Height(30)),
                new GUIContent("Start Upgrade")))
            {
                // First loop: any item with fewer owned than needed sets CanBuy false; the loop
                // keeps going but the result stays false.
                bool CanBuy = true;
                foreach (var cost in UpgradeCost)
                {
                    CDouble current = 0;
                    if (cost.Type == Items.MightyFood)
                    {
                        current = App.State.Ext.MightyFood;
                    }
                    else
                    {
                        var item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                        if (item != null)
                        {
                            item.Count.Round();
                            current = item.Count;
                        }
                    }
                    if (current < cost.Count)
                    {
                        CanBuy = false;
                    }
                }
                if (!CanBuy)
                {
                    ShowToast("You don't have enough items!");
                }
                else
                {
                    // Second loop: deduct. It runs only after the first loop found every amount
                    // covered, so items are removed only when all of them were sufficient.
                    foreach (var cost in UpgradeCost)
                    {
                        if (cost.Type == Items.MightyFood)
                        {
                            App.State.Ext.MightyFood -= cost.Count;
                        }
                        else
                        {
                            App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type).Count -= cost.Count;
                        }
                    }
                    // Setting UpgradeIsPaid is what makes the header show the upgrade progress bar
                    // instead of the upgrade and level buttons.
                    App.State.Village.Tavern.UpgradeIsPaid = true;
                    ShouldShowUpgradeView = false;
                }
            }

            GUI.Label(new Rect(Width(left), Height(marginTop), Width(300), Height(30)),
                "Upgrade your tavern from level " + App.State.Village.Tavern.MaxLevel.GuiText + " to " +
                (App.State.Village.Tavern.MaxLevel + 1).GuiText);
            marginTop += 35;

            GUI.Label(new Rect(Width(left), Height(marginTop), Width(500), Height(30)),
                "Upgrade duration: " + Conv.MsToGuiText(App.State.Village.Tavern.TotalDuration));
            marginTop += 35;

            GUI.Label(new Rect(Width(left), Height(marginTop), Width(250), Height(30)), "Item needed");
            GUI.Label(new Rect(Width(left + 200), Height(marginTop), Width(250), Height(30)), "Count needed");
            GUI.Label(new Rect(Width(left + 350), Height(marginTop), Width(250), Height(30)), "Count available");
            marginTop += 35;
            // Each row shows icon, name with description tooltip, needed count and owned count,
            // using the same Mighty Food and PetItems lookup as the header tooltip.
            foreach (var cost in UpgradeCost)
            {
                string name = cost.Name;
                CDouble current = 0;
                if (cost.Type == Items.MightyFood)
                {
                    name = "Mighty Food";
                    current = App.State.Ext.MightyFood;
                }
                else
                {
                    var item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                    if (item != null)
                    {
                        item.Count.Round();
                        current = item.Count;
                    }
                }
                GUI.Label(new Rect(Width(left), Height(marginTop - 5), Width(40), Height(40)),
                    new GUIContent(cost.Image));
                GUI.Label(new Rect(Width(left + 40), Height(marginTop), Width(300), Height(30)),
                    new GUIContent(name, cost.Description));
                GUI.Label(new Rect(Width(left + 200), Height(marginTop), Width(300), Height(30)),
                    new GUIContent(cost.Count.GuiText));
                GUI.Label(new Rect(Width(left + 350), Height(marginTop), Width(300), Height(30)),
                    new GUIContent(current.GuiText));
                marginTop += 35;
            }
        }

        /// <summary>
        /// Prepares the pet picker for a quest. RequiredPet gets one entry per PetNeeded type,
        /// found with First, so every such type must exist in AllPets or First throws. Each
        /// PetBonus entry gets its Pet resolved, or null when none matches. AvailablePets is then
        /// rebuilt from GetAvailablePets with extra pets added, and every candidate is unselected
        /// so each quest starts with an empty selection.
        /// </summary>
        private void InitReqPets(Quest quest)
        {
            // RequiredPet is emptied even when quest is null, so names from an earlier quest are
            // not shown.
            RequiredPet = new List<Pet>();

            if (quest == null)
            {
                return;
            }

            foreach (var pet in quest.PetNeeded)
            {
                RequiredPet.Add(App.State.Ext.AllPets.First(x => x.TypeEnum == pet));
            }

            foreach (var pet in quest.PetBonus)
            {
                pet.Pet = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == pet.PetType);
            }

            AvailablePets = App.State.Ext.GetAvailablePets(null, Elements.All, 0, false);

            // Haposti quests may also use the owl when it is available and evolved.
            if (quest.Type == QuestType.Haposti)
            {
                var owl = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Owl);
                if (owl.IsAvailable && owl.IsEvolved)
                {
                    AvailablePets.Add(owl);
                }
            }

            // The pack mule is added when available and not in a dungeon party slot; Contains
            // keeps it from appearing twice.
            var mule = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.PackMule);

            if (mule.IsAvailable && mule.DungeonPartySlot == 0)
            {
                if (!AvailablePets.Contains(mule))
                {
                    AvailablePets.Add(mule);
                }
            }

            foreach (var pet in AvailablePets)
            {
                pet.IsSelected = false;
            }
        }

        /// <summary>
        /// Quest detail view. Stores quest in SelectedQuest so Show returns here each pass until
        /// Back clears it. Prev/Next step through BaseQuestsAvailable, the description scrolls in a
        /// 110-unit box, and requirement, bonus, special and reward lines follow with marginTop
        /// advanced per line. Select Pets appears only for a quest not yet started while started
        /// quests are below MaxQuestsConcurrently + QuestQueue.
        /// </summary>
        private void ShowQuestInfo(GUIStyle labelStyle, int left, Quest quest)
        {
            SelectedQuest = quest;
            var marginTop = 60;

            if (GUI.Button(new Rect(Width(545), Height(marginTop), Width(60), Height(30)),
                new GUIContent("Back")))
            {
                SelectedQuest = null;
            }

            labelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(30)),
                    quest.Name + ", Rank " + quest.Rank);

            labelStyle.fontStyle = FontStyle.Normal;

            // Prev/Next wrap: with 4 quests, Prev from index 0 goes to 3 and Next from 3 goes to
            // 0. They load from the available list and reset QuestStarted, even when a started
            // quest was being viewed.
            if (App.State.Village.Tavern.BaseQuestsAvailable.Count > 1)
            {
                if (GUI.Button(new Rect(Width(360), Height(marginTop), Width(70), Height(30)),
                    new GUIContent("Prev")))
                {
                    if (SelectedQuestIndex > 0)
                    {
                        SelectedQuestIndex--;
                    }
                    else
                    {
                        SelectedQuestIndex = App.State.Village.Tavern.BaseQuestsAvailable.Count - 1;
                    }

                    SelectedQuest = App.State.Village.Tavern.BaseQuestsAvailable[SelectedQuestIndex];
                    QuestStarted = false;
                    InitReqPets(SelectedQuest);
                    ShowQuestInfo(labelStyle, left, SelectedQuest);
                }

                if (GUI.Button(new Rect(Width(440), Height(marginTop), Width(70), Height(30)),
                    new GUIContent("Next")))
                {
                    if (SelectedQuestIndex < App.State.Village.Tavern.BaseQuestsAvailable.Count - 1)
                    {
                        SelectedQuestIndex++;
                    }
                    else
                    {
                        SelectedQuestIndex = 0;
                    }

                    SelectedQuest = App.State.Village.Tavern.BaseQuestsAvailable[SelectedQuestIndex];
                    QuestStarted = false;

                    InitReqPets(SelectedQuest);
                    ShowQuestInfo(labelStyle, left, SelectedQuest);
                }
            }

            marginTop += 40;

            // The description's height is measured with labelStyle at 600 units so the scroll
            // content fits the text.
            var descHeight = labelStyle.CalcHeight(new GUIContent(quest.Description), Width(600));

            PetsScrollPosition = GuiBase.TouchScrollView(new Rect(Width(left), Height(marginTop), Width(625), Height(110)), PetsScrollPosition,
                new Rect(0, Height(0), Width(600), descHeight));

            GUI.Label(new Rect(Width(0), Height(0), Width(600), descHeight), quest.Description);

            GUI.EndScrollView();

            marginTop += 110;

            GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                "Duration: " + Conv.MsToGuiText(quest.TotalDuration));

            marginTop += 25;

            var reqPets = "";
            if (RequiredPet.Count > 0)
            {
                foreach (var p in RequiredPet)
                {
                    reqPets += p.Name + ", ";
                }

                // Strips the trailing comma and space, so 'A, B, ' becomes 'A, B'.
                if (reqPets.Length > 3)
                {
                    reqPets = reqPets.Substring(0, reqPets.Length - 2);
                }
                GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                "Required pets: " + reqPets);
                marginTop += 25;
            }

            reqPets = "";
            if (quest.PetRequirements.Count > 0)
            {
                // Entries with an Extra bonus type show that type's enum name with spaces inserted
                // before capitals; others show the class. Both include the required class level.
                foreach (var p in quest.PetRequirements)
                {
                    if (p.Extra != PetBonusType.None)
                    {
                        reqPets += Conv.SpaceBeforeUppercase(p.Extra.ToString(), false) + " (cl " + p.Level.GuiText + "), ";
                    }
                    else
                    {
                        reqPets += p.Class + " (cl " + p.Level.GuiText + "), ";
                    }
                }

                if (reqPets.Length > 3)
                {
                    reqPets = reqPets.Substring(0, reqPets.Length - 2);
                }
                GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                "Required classes: " + reqPets);
                marginTop += 40;
            }

            reqPets = "";
            // Bonus entries prefer, in order, the Extra type, then a resolved specific pet, then
            // the class. Text over 75 characters gets an extra 25 units, leaving room for a
            // wrapped second line.
            if (quest.PetBonus.Count > 0)
            {
                foreach (var p in quest.PetBonus)
                {
                    if (p.Extra != PetBonusType.None)
                    {
                        reqPets += Conv.SpaceBeforeUppercase(p.Extra.ToString(), false) + " (cl " + p.Level.GuiText + "), ";
                    }
                    else if (p.Pet != null && p.Pet.TypeEnum != PetType.None)
                    {
                        reqPets += p.Pet.Name + " (cl " + p.Level.GuiText + "), ";
                    }
                    else
                    {
                        reqPets += p.Class + " (cl " + p.Level.GuiText + "), ";
                    }
                }

                if (reqPets.Length > 3)
                {
                    reqPets = reqPets.Substring(0, reqPets.Length - 2);
                }
                GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                    "Bonus pets: " + reqPets);
                marginTop += 25;
                if (reqPets.Length > 75)
                {
                    marginTop += 25;
                }
            }

            if (quest.Special != QuestSpecial.None)
            {
                GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                "Special: " + quest.GetSpecialDesc());
                marginTop += 50;
            }

            var points = quest.QuestPoints.GuiText; 
            // CancelableWithReward quests pay per finished hour, so the points and exp lines say
            // so.
            if (quest.Special == QuestSpecial.CancelableWithReward)
            {
                points += " per finished hour.";
            }

            GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                "Quest points: " + points);
            marginTop += 25;

            var exp = quest.TotalExpReward(App.State).GuiText;
            if (quest.Special == QuestSpecial.CancelableWithReward)
            {
                exp += " per finished hour.";
            }

            GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                "Class exp: " + exp);
            marginTop += 25;

            if (quest.GPReward > 0)
            {
                GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                    "Gp reward: " + quest.GPReward);
                marginTop += 25;
            }

            if (quest.ExtraReward != QuestReward.None)
            {
                GUI.Label(new Rect(Width(left), Height(marginTop), Width(600), Height(60)),
                    "Extra reward: " + quest.GetExtraRewardDes());
                marginTop += 25;
            }

            marginTop += 30;


            // Select Pets is offered only while started quests number below MaxQuestsConcurrently
            // + QuestQueue and the quest shown is not running; it re-runs InitReqPets before
            // opening the picker, which clears any earlier selection.
            var numConc = (App.State.Village.Tavern.MaxQuestsConcurrently + App.State.Village.Tavern.QuestQueue).ToInt();
            if (App.State.Village.Tavern.StartedQuests.Count < numConc)
            {
                if (!QuestStarted)
                {
                    if (GUI.Button(
                        new Rect(Width(530), Height(430), Width(120), Height(30)),
                        new GUIContent("Select Pets")))
                    {
                        InitReqPets(SelectedQuest);
                        ShowSelectPets(labelStyle, left);
                    }
                }
            }
        }

        /// <summary>
        /// Pet picker for SelectedQuest, which must not be null. Sets ShouldShowSelectPets so later
        /// passes return here. Draws evolved candidates plus the pack mule as toggles in rows of
        /// five, framed green when they meet a requirement and yellow when they only meet a bonus,
        /// counts the selection, and on Start sends 1 to 6 available pets on the quest. A side
        /// panel lists required pets, required classes and bonus pets.
        /// </summary>
        private void ShowSelectPets(GUIStyle labelStyle, int marginLeft)
        {
            ShouldShowSelectPets = true;
            var marginTop = 50;

            if (GUI.Button(new Rect(Width(500), Height(marginTop + 30), Width(80), Height(30)),
                new GUIContent("Cancel")))
            {
                ShouldShowSelectPets = false;
            }

            // SelectedCount is recounted from the toggles each pass; count numbers the drawn pets
            // for the column and count2 advances the row.
            SelectedCount = 0;
            int count = 0;
            double count2 = 0;


            var textStyleX = GUI.skin.GetStyle("Button");
            textStyleX.alignment = TextAnchor.MiddleCenter;
            var maxY = 0;

            GUI.Label(new Rect(Width(marginLeft), Height(50), Width(600), Height(60)),
                    "Select Pets for quest " + SelectedQuest.Name + ", Rank " + SelectedQuest.Rank);

            PetsScrollPosition = GuiBase.TouchScrollView(new Rect(Width(marginLeft), Height(85), Width(420), Height(365)), PetsScrollPosition,
                new Rect(0, Height(0), Width(400), Height(PetScrollHeight)));

            foreach (var pet in AvailablePets)
            {
                // Unevolved pets are skipped, except the pack mule; skipped pets do not advance
                // count, so the grid has no gaps.
                if (!pet.IsEvolved && pet.TypeEnum != PetType.PackMule)
                {
                    continue;
                }

                // Column is count % 5, giving x = marginLeft − 20 + column × 74. Row is the
                // truncated count2, which grows by 0.2001 per pet: five pets give 1.0005, so the
                // sixth pet starts row 1 at y = 85. The extra 0.0001 per step keeps every fifth
                // sum just above its whole number, and the row changes after exactly five pets
                // while the excess stays under 0.2, i.e. for under 2000 pets.
                var y = (int)count2;
                var newPetX = count % 5;
                var newX = 0;
                switch (newPetX)
                {
                    default:
                        newX = marginLeft - 20 + newPetX * 74;
                        break;
                }

                var newY = 85 * y;
                maxY = newY;
                var isNeeded = false;
                var isBonus = false;
                // A pet counts as needed if its type is in PetNeeded, or if its class level
                // reaches a requirement's level and it matches the class, fits the Extra type
                // through IsRightElement, or, for a requirement without Extra, has the AllClasses
                // evolution bonus and is upgraded.
                foreach (var petType in SelectedQuest.PetNeeded)
                {
                    if (petType == pet.TypeEnum)
                    {
                        isNeeded = true;
                    }
                }
                foreach (var petReq in SelectedQuest.PetRequirements)
                {
                    if (pet.Dungeon.Class.Level >= petReq.Level)
                    {
                        if (petReq.Class == pet.Dungeon.Class.Type)
                        {
                            isNeeded = true;
                        }
                        else if (pet.Dungeon.IsRightElement(petReq.Extra))
                        {
                            isNeeded = true;
                        }
                        else if (petReq.Extra == PetBonusType.None && pet.Dungeon.Class.EvoBoni == EvoBonus.AllClasses && pet.IsUpgraded)
                        {
                            isNeeded = true;
                        }
                    }
                }
                // Bonus uses the same level-gated tests against PetBonus, plus a match on the
                // entry's resolved specific pet. A pet that is both needed and bonus gets only the
                // green frame.
                foreach (var petReq in SelectedQuest.PetBonus)
                {
                    if (pet.Dungeon.Class.Level >= petReq.Level)
                    {
                        if (petReq.Class == pet.Dungeon.Class.Type)
                        {
                            isBonus = true;
                        }
                        else if (pet.Dungeon.IsRightElement(petReq.Extra))
                        {
                            isBonus = true;
                        }
                        else if (petReq.Extra == PetBonusType.None && pet.Dungeon.Class.EvoBoni == EvoBonus.AllClasses && pet.IsUpgraded)
                        {
                            isBonus = true;
                        }
                        else if (petReq.Pet != null && pet.TypeEnum == petReq.Pet.TypeEnum)
                        {
                            isBonus = true;
                        }
                    }
                }

                // The toggle writes its state straight into pet.IsSelected, which InitReqPets
                // reset when the quest was chosen.
                pet.IsSelected =
                    GUI.Toggle(new Rect(Width(newX), Height(newY), Width(65), Height(80)), pet.IsSelected,
                        new GUIContent(""), textStyleX);

                GUI.Label(new Rect(Width(newX + 10), Height(newY - 5), Width(60), Height(60)),
                    new GUIContent(pet.Image, pet.Name + "\n" + pet.Description));

                GUI.Label(new Rect(Width(newX + 2), Height(newY), Width(15), Height(15)),
                    new GUIContent(GetElementImage(pet.Dungeon.Element, false)));

                if (pet.IsSelected)
                {
                    labelStyle.normal.textColor = Color.green;
                }
                else
                {
                    labelStyle.normal.textColor = FontColorProgressbar;
                }

                 // First three letters of the class type name plus the class level, so a class
                 // named Abcdef at level 12 shows Abc, 12; Substring needs class names of at least
                 // three characters.
                 var reqClass = pet.Dungeon.Class.Type.ToString().Substring(0, 3) + ", " + pet.Dungeon.Class.Level.ToString();

                 GUI.Label(new Rect(Width(newX + 3), Height(newY + 57), Width(70), Height(25)),
                     new GUIContent(reqClass, pet.Name));


                if (isNeeded)
                {
                    GUI.Label(new Rect(Width(newX + 2), Height(newY), Width(65), Height(65)),
                            new GUIContent(BorderGreen));
                }
                else if (isBonus)
                {
                    GUI.Label(new Rect(Width(newX + 2), Height(newY), Width(65), Height(65)),
                        new GUIContent(BorderYellow));
                }

                if (pet.IsSelected)
                {
                    SelectedCount++;
                }
                count2 += 0.2001;
                count++;
            }

            labelStyle.normal.textColor = FontColorProgressbar;

            // Next pass's grid height: the last row's y plus one row of 85.
            PetScrollHeight = maxY + 85;
            GUI.EndScrollView();

            // With no candidates a message replaces the Start button. Start checks SelectedCount
            // between 1 and 6 before touching any pet.
            if (AvailablePets.Count == 0)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(maxY + 100), Width(400), Height(60)),
                    "No free pets available. Please free up some pets from campaigns, dungeons or RTI.");
            }
            else if (GUI.Button(new Rect(Width(500), Height(marginTop + 70), Width(80), Height(30)),
                new GUIContent("Start")))
            {
                if (SelectedCount > 6)
                {
                    ShowToast("You can send at most 6 pets at once to quests.");
                }
                else if (SelectedCount < 1)
                {
                    ShowToast("You need to select at least one pet!");
                }
                else
                {
                    var available = true;
                    var selectedPets = new List<Pet>();
                    foreach (var pet in AvailablePets)
                    {
                        if (pet.IsSelected)
                        {
                            // If a pet turns out to be unavailable the loop stops; pets are only
                            // collected here and changed once all of them are available.
                            if (pet.IsAvailable)
                            {
                                selectedPets.Add(pet);
                            }
                            else
                            {
                                available = false;
                                break;
                            }
                        }
                    }

                    if (available)
                    {
                        // Each selected pet loses all its shadow clones and is marked Questing
                        // before StartQuest receives the list; clearing the flag and SelectedQuest
                        // then returns Show to the quest list.
                        foreach (var questPet in selectedPets)
                        {
                            questPet.RemoveCloneCount(questPet.ShadowCloneCount);
                            questPet.VillageSlot = PetVillageSlot.Questing;
                        }
                        App.State.Village.Tavern.StartQuest(SelectedQuest, selectedPets);
                        ShouldShowSelectPets = false;
                        SelectedQuest = null;
                        return;
                    }
                    else
                    {
                        ShowToast("At least one pet is not available!");
                        return;
                    }
                }
            }

            // The side panel starts at x 450 and 100 units below the view's top, beside the pet
            // grid.
            marginTop += 100;
            marginLeft = 450;


            // Builds the requirement text the same way as ShowQuestInfo, with a header before each
            // non-empty section and the trailing comma and space removed after each.
            string reqPets = "";
            if (RequiredPet.Count > 0)
            {
                reqPets += "Required pets:\n";
                foreach (var p in RequiredPet)
                {
                    reqPets += p.Name + ", ";
                }

                if (reqPets.Length > 3)
                {
                    reqPets = reqPets.Substring(0, reqPets.Length - 2);
                }
            }

            if (SelectedQuest.PetRequirements.Count > 0)
            {
                reqPets += "\n\nRequired classes:\n";
                foreach (var p in SelectedQuest.PetRequirements)
                {
                    if (p.Extra != PetBonusType.None)
                    {
                        reqPets += Conv.SpaceBeforeUppercase(p.Extra.ToString(), false) + " (cl " + p.Level.GuiText + "), ";
                    }
                    else
                    {
                        reqPets += p.Class + " (cl " + p.Level.GuiText + "), ";
                    }
                }

                if (reqPets.Length > 3)
                {
                    reqPets = reqPets.Substring(0, reqPets.Length - 2);
                }
            }

            if (SelectedQuest.PetBonus.Count > 0)
            {
                reqPets += "\n\nBonus pets:\n";
                foreach (var p in SelectedQuest.PetBonus)
                {
                    if (p.Extra != PetBonusType.None)
                    {
                        reqPets += Conv.SpaceBeforeUppercase(p.Extra.ToString(), false) + " (cl " + p.Level.GuiText + "), ";
                    }
                    else if (p.Pet != null && p.Pet.TypeEnum != PetType.None)
                    {
                        reqPets += p.Pet.Name + " (cl " + p.Level.GuiText + "), ";
                    }
                    else
                    {
                        reqPets += p.Class + " (cl " + p.Level.GuiText + "), ";
                    }
                }

                if (reqPets.Length > 3)
                {
                    reqPets = reqPets.Substring(0, reqPets.Length - 2);
                }
            }

            GUI.Label(new Rect(Width(marginLeft - 10), Height(marginTop), Width(220), Height(400)),
                reqPets);
        }
    }
}
