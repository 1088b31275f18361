/*
 * Draws the challenges page with Unity's immediate-mode GUI and lets the player pick and start a
 * challenge. ShowPage draws the running challenge and calls Show, which keeps a filtered list of
 * challenges for the selected tab and draws it with a detail pane for the chosen entry. The list
 * is rebuilt only when LastChallengeType no longer matches the tab, which happens on a tab change,
 * on a change of the hide settings, or after Init. StartChallenge checks the preconditions and
 * hands the challenge to MainUi's rebirth dialog instead of starting it. The static
 * Start…Challenge methods change App.State for a few challenge types, then save and reload the
 * game state.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    class ChallengesArea : GuiBase
    {

        /// <summary>
        /// Shared single instance; Init resets its cached list on this object, so every caller
        /// works on the same cache.
        /// </summary>
        public static ChallengesArea Instance = new ChallengesArea();
        /// <summary>
        /// Set to true at the start of each ShowPage call and set to false by the "X" button in
        /// Show; ShowPage reads it after Show returns to decide whether to close the page.
        /// </summary>
        public bool isOpen = false;
        /// <summary>
        /// Toolbar position, mapped to a rebirth type by the switch in Show; the order of
        /// ChallengeTypeStrings must match that switch, and position 0 also selects the
        /// recommended-tab layout.
        /// </summary>
        private int ChallengeTypeIndex = 0;
        /// <summary>
        /// Index into both Challenges and ChallengeStrings; Show resets it to 0 when a rebuilt list
        /// is shorter than the index.
        /// </summary>
        private int ChallengeSelection = 0;
        private string[] ChallengeTypeStrings = new string[] { "Rec", "Normal", "Reset Multi", "Reset GP", "Unlimited", "Day", "All" };
        /// <summary>
        /// Parallel to Challenges, so the same index gives the label and the challenge; locked
        /// entries get a placeholder label instead of their name.
        /// </summary>
        private string[] ChallengeStrings;
        /// <summary>
        /// Tab index the cached list was built for; -1 never equals a toolbar index (0 to 6), so
        /// setting it forces a rebuild on the next Show.
        /// </summary>
        private int LastChallengeType = -1;
        private List<Challenge> Challenges = new List<Challenge>();
        private Vector2 scrollPositionDesc = Vector2.zero;
        private Vector2 scrollPosition = Vector2.zero;
        /// <summary>
        /// Last seen value of the setting, compared on each Show call so that a change to the
        /// setting triggers a rebuild.
        /// </summary>
        private bool HideMaxed;
        private bool HideLocked;
        /// <summary>
        /// While true, Show draws the perk list in place of the challenge list; ShowPGCInfo sets it
        /// and its "Back" button clears it.
        /// </summary>
        private bool ShouldShowPGCInfo = false;

        /// <summary>
        /// Drops the cached list and forces Show to rebuild it, so a cancelled challenge or a
        /// hard-mode switch is reflected in the filter and the labels.
        /// </summary>
        public static void Init()
        {
            Instance.Challenges = new List<Challenge>();
            Instance.LastChallengeType = -1;
        }

        /// <summary>
        /// The challenges page of the menu: the running challenge (or UCC) with the time since it
        /// started and a button to cancel it, then the challenges. "X" closes the page.
        /// </summary>
        public void ShowPage()
        {
            // Reset on each call so the page stays open unless the "X" button in Show clears the
            // flag during this pass.
            isOpen = true;
            Statistic stats = App.State.Statistic;
            if (stats.HasStartedUCC)
            {
                GUI.Label(new Rect(Width(10), Height(45), Width(270), Height(50)),
                    "Ultimate Challenge Challenge since " + stats.TimeAfterUCCChallengeStartedNew.MsToGuiText());
            }

            if (stats.Challenge != ChallengeType.None)
            {
                string hardMode = stats.HardMode != HardModeType.None ? "HM " : "";
                // A throwaway Challenge is built from the running type only to get its display
                // name.
                GUI.Label(new Rect(Width(10), Height(95), Width(270), Height(75)), "Running: " + hardMode +
                    new Challenge(stats.Challenge, App.State).Name + "\nSince: " + stats.TimeAfterChallengeStarted.MsToGuiText());
                if (GUI.Button(new Rect(Width(10), Height(175), Width(200), Height(30)), "Cancel Challenge"))
                {
                    ShowDialog("Cancel challenge", "Do you really want to cancel your challenge? You won't get its reward.",
                        () =>
                        {
                            // After cancelling, Init forces a rebuild so the list reflects the new
                            // state.
                            App.State.Statistic.CancelChallenge(true);
                            Init();
                        });
                }
            }

            // A copy of the skin's label style is passed, so the font, colour and alignment
            // changes in Show do not alter GUI.skin.label; buttonStyle below is the skin's own
            // style, so its font change affects every button.
            Show(new GUIStyle(GUI.skin.label));
            if (!isOpen)
            {
                MainUi.CurrentPage = MainUi.Pages.None;
            }
        }

        /// <summary>
        /// Set to 0 in Show before the selection grid uses it.
        /// </summary>
        private int marginTop = 35;

        public void Show(GUIStyle labelStyle)
        {
            labelStyle.fontSize = FontSize(20);
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.alignment = TextAnchor.UpperCenter;
            GUIStyle buttonStyle = GUI.skin.GetStyle("Button");
            buttonStyle.fontSize = FontSize(15);

            // The toggles further down write straight into the settings, so a click is only
            // detected here on a later call; that detection clears LastChallengeType to force a
            // rebuild.
            if (HideMaxed != App.State.GameSettings.HideMaxedChallenges)
            {
                HideMaxed = App.State.GameSettings.HideMaxedChallenges;
                LastChallengeType = -1;
            }

            if (HideLocked != App.State.GameSettings.HideLockedChallenges)
            {
                HideLocked = App.State.GameSettings.HideLockedChallenges;
                LastChallengeType = -1;
            }


            // The list is queried and filtered only on a change, not on every GUI call.
            if (ChallengeTypeIndex != LastChallengeType)
            {
                LastChallengeType = ChallengeTypeIndex;
                Challenges = new List<Challenge>();
                switch (ChallengeTypeIndex)
                {
                    case 0:
                        Challenges = Challenge.GetChallenges(ChallengeRebirthType.Rec, App.State);
                        break;
                    case 1:
                        Challenges = Challenge.GetChallenges(ChallengeRebirthType.Normal, App.State);
                        break;
                    case 2:
                        Challenges = Challenge.GetChallenges(ChallengeRebirthType.DRC, App.State);
                        break;
                    case 3:
                        Challenges = Challenge.GetChallenges(ChallengeRebirthType.GPReset, App.State);
                        break;
                    case 4:
                        Challenges = Challenge.GetChallenges(ChallengeRebirthType.Unlimited, App.State);
                        break;
                    case 5:
                        Challenges = Challenge.GetChallenges(ChallengeRebirthType.Day, App.State);
                        break;
                    case 6:
                        Challenges = Challenge.GetChallenges(ChallengeRebirthType.All, App.State);
                        break;
                }

                // Counts how often each type appears in ChallengesFinishedInUCC, e.g. [A, A, B]
                // gives A→2 and B→1. TryGetValue leaves count at 0 for a missing key, which sends
                // first occurrences to the Add branch.
                Dictionary<ChallengeType, int> counterDictionary = new Dictionary<ChallengeType, int>();

                foreach (var item in App.State.Statistic.ChallengesFinishedInUCC)
                {
                    int count = 0;
                    counterDictionary.TryGetValue(item, out count);
                    if (count > 0)
                    {
                        counterDictionary[item] = count + 1;
                    }
                    else
                    {
                        counterDictionary.Add(item, 1);
                    }
                }


                List<Challenge> unmaxedChallenges = new List<Challenge>();
                foreach (var item in Challenges)
                {

                    bool isMaxed = item.IsMaxed;

                    // Inside an UCC, "maxed" means finished 5 times within UCCs and replaces
                    // item.IsMaxed, e.g. a count of 5 hides the entry when HideMaxed is on. The
                    // count is also stored on the challenge for the detail pane.
                    if (App.State.Statistic.HasStartedUCC)
                    {

                        int count = 0;
                        counterDictionary.TryGetValue(item.Type, out count);

                        isMaxed = count >= 5;

                        item.UUCCount = count;
                    }

                    // A challenge is hidden when it is maxed and maxed entries are hidden, or when
                    // it is locked and locked entries are hidden.
                    bool hideChallenge = (isMaxed && HideMaxed) || (!item.IsUnlocked && HideLocked);

                    // In hard mode this replaces the result above: an entry is hidden exactly when
                    // it has no hard mode, or when HideLocked is on and its hard mode is still
                    // locked; HideMaxed has no effect here.
                    if (App.State.GameSettings.HardModeChallenges)
                    {
                        //we don't want to show challenges that can't be done in hmc
                        hideChallenge = !item.HasHardMode;

                        if (!item.IsHardUnlocked && HideLocked)
                        {
                            //hide locked hard mode challenges that aren't unlocked yet
                            hideChallenge = true;
                        }
                    }

                    if (!hideChallenge)
                    {
                        unmaxedChallenges.Add(item);
                    }


                }

                // The filtered list replaces Challenges so that its indices line up with
                // ChallengeStrings built just below.
                Challenges = unmaxedChallenges;
                ChallengeStrings = new string[Challenges.Count];
                var counter = 0;
                foreach (Challenge item in Challenges)
                {
                    ChallengeStrings[counter] = item.Name;
                    if (!item.IsUnlocked)
                    {
                        ChallengeStrings[counter] = "*Locked*";
                    }
                    counter++;
                }
            }


            // Clicking only clears isOpen; ShowPage then resets the current page after Show
            // returns.
            if (GUI.Button(new Rect(Width(910f), Height(20f), Width(30f), Height(30f)),
                new GUIContent("X", "")))
            {
                isOpen = false;
            }

            if (App.State.GameSettings.HardModeChallenges)
            {
                labelStyle.normal.textColor = Color.red;
                GUI.Label(new Rect(Width(290f), Height(60f), Width(660f), Height(50f)),
                    new GUIContent("Hard mode Challenges"));
            }
            else
            {
                GUI.Label(new Rect(Width(290f), Height(60f), Width(660f), Height(50f)), new GUIContent("Challenges"));
            }

            // Restores the normal colour after the red hard-mode title so later labels drawn with
            // this style are not red.
            labelStyle.normal.textColor = Gui.MainColor;

            // The toggle's return value is written back every call; a change is picked up by the
            // comparison near the top of Show on the next call.
            App.State.GameSettings.HideLockedChallenges =
                GUI.Toggle(new Rect(Width(310f), Height(30f), Width(150f), Height(25f)),
                    App.State.GameSettings.HideLockedChallenges,
                    new GUIContent("Hide locked", "If this is on, locked challenges will be hidden."));

            App.State.GameSettings.HideMaxedChallenges =
                GUI.Toggle(new Rect(Width(310f), Height(60f), Width(150f), Height(25f)),
                    App.State.GameSettings.HideMaxedChallenges,
                    new GUIContent("Hide maxed",
                        "If this is on, maxed challenges will be hidden. Within UCCs it will hide challenges you did 5 times within UCCs."));

            // Value before this pass, used below to detect a flip of hard mode.
            var boolEnabled = App.State.GameSettings.HardModeChallenges;
            // The hard mode toggle is offered only at 10000 or more challenge points; below that
            // hard mode is forced off on every call.
            if (App.State.Statistic.ChallengePoints >= 10000)
            {
                App.State.GameSettings.HardModeChallenges =
                    GUI.Toggle(new Rect(Width(770f), Height(70f), Width(150f), Height(25f)),
                        App.State.GameSettings.HardModeChallenges,
                    new GUIContent("Hard mode", "If this is on, challenges with a hard mode will be shown.\nHard mode challenges will all only give 1 hard mode challenge points as a reward and are in general unlimited, but in increasing difficulty and harder as the normal version. You can see what the hard mode challenge points give you on the god power page."));
            }
            else
            {
                App.State.GameSettings.HardModeChallenges = false;
            }

            // A flip calls Init, so the list is rebuilt with the new filter on the next call; this
            // pass still draws the old list.
            if (boolEnabled != App.State.GameSettings.HardModeChallenges)
            {
                Init();
            }


            GUI.Box(new Rect(Width(290f), Height(110f), Width(660f), Height(480f)), "");
            // Coordinates inside this group are relative to its corner, and each return below must
            // call GUI.EndGroup first.
            GUI.BeginGroup(new Rect(Width(310f), Height(125f), Width(625f), Height(460f)));
            labelStyle.alignment = TextAnchor.UpperLeft;

            // The perk view replaces the whole list and detail area until its "Back" button is
            // pressed.
            if (ShouldShowPGCInfo)
            {
                ShowPGCInfo(labelStyle);
                GUI.EndGroup();
                return;
            }
            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;

            // A new tab selection is applied by the rebuild check on the next Show call.
            ChallengeTypeIndex = GUI.Toolbar(new Rect(Width(0), Height(0), Width(620), Height(30f)), ChallengeTypeIndex,
                ChallengeTypeStrings);

            // Returning here also protects the Challenges[ChallengeSelection] lookup below from an
            // empty list.
            if (Challenges.Count == 0)
            {
                if (App.State.GameSettings.HardModeChallenges)
                {

                    GUI.Label(new Rect(Width(0), Height(50), Width(500), Height(100)), new GUIContent("No hard mode challenges available in this tab. Please turn hard mode off if you want to see normal challenges instead.\nFor hard mode, there are no recommendations. You can check the All-tab to see more."));

                }
                else
                {
                    GUI.Label(new Rect(Width(0), Height(50), Width(500), Height(75)), new GUIContent("No challenges available. Please select a different tab or see the unlock requirements of challenges on the All tab."));

                }
                GUI.EndGroup();
                return;
            }
            else if (ChallengeTypeIndex == 0 && App.State.GameSettings.HardModeChallenges)
            {
                GUI.Label(new Rect(Width(0), Height(50), Width(500), Height(100)), new GUIContent("No hard mode challenges available in this tab. Please turn hard mode off if you want to see normal challenges instead.\nFor hard mode, there are no recommendations. You can check the All-tab to see more."));
                GUI.EndGroup();
                return;
            }


            // 35 height units per row, the same row height the selection grid uses, e.g. 8
            // challenges give 280.
            var scrollViewHeigth = 35 * Challenges.Count;
            Rect scrollView =
                new Rect(Width(0f), Height(45f), Width(245f), Height(390f));
            // On the recommended tab the list moves down 50 and gets 50 shorter to make room for
            // the explanatory label.
            if (ChallengeTypeIndex == 0)
            {
                scrollView =
                new Rect(Width(0f), Height(95f), Width(245f), Height(340f));
                GUI.Label(new Rect(Width(0), Height(35), Width(500), Height(75)), new GUIContent("Recommended challenges depending on your game progress.\nThe order is merely a suggestion and not perfect for every playstyle.", "If you feel like the order or suggestions are bad, feel free to write me what you think could be improved in discord or to support@game.example"));

            }


            // Opens the list's scroll view, which is closed by GUI.EndScrollView after the
            // selection grid.
            scrollPosition = TouchScrollView(
               scrollView,
                scrollPosition, new Rect(0, Height(0), Width(225), Height(scrollViewHeigth)));

            marginTop = 0;

            buttonStyle.fontSize = FontSize(14);
            // One column, so each challenge label is one full-width row.
            ChallengeSelection = GUI.SelectionGrid(new Rect(Width(0f), Height(marginTop), Width(235f),
                Height(ChallengeStrings.Length*35)), ChallengeSelection,
                ChallengeStrings, 1);

            // The rebuilt list may be shorter than the old selection, e.g. selection 10 with 4
            // entries falls back to 0; without this the lookup below would be out of range.
            if (ChallengeSelection > (Challenges.Count - 1))
            {
                ChallengeSelection = 0;
            }

            GUI.EndScrollView();
            Challenge challenge = Challenges[ChallengeSelection];

            labelStyle.fontStyle = FontStyle.Bold;

            string completedCount = challenge.CompletedCount.GuiText;
            string maxCount = challenge.MaxCount.GuiText;
            string uucPointsDesc = challenge.StatisticMultiDescription;
            // Inside an UCC each earlier UCC completion removes a fifth of the statistics multi:
            // StatisticMulti × (5 − count) × 0.2, e.g. count 2 gives 0.6 × the multi and count 5
            // gives 0. Day challenges are left out of this.
            if (App.State.Statistic.HasStartedUCC && challenge.UUCCount > 0 && challenge.RebirthType != ChallengeRebirthType.Day)
            {
                uucPointsDesc = "\nStatistics Multi: " + (challenge.StatisticMulti * (5 - challenge.UUCCount) * 0.2).GuiText;
            }

            // This also covers a count of 0 (full multi) and replaces the counter with UCC
            // completions out of 5.
            if (App.State.Statistic.HasStartedUCC && challenge.RebirthType != ChallengeRebirthType.Day)
            {
                uucPointsDesc = "\nStatistics Multi: " + (challenge.StatisticMulti * (5 - challenge.UUCCount) * 0.2).GuiText;
                completedCount = challenge.UUCCount.ToString();
                maxCount = "5";
            }

            string hasBeenDone = " (" + completedCount + "/" + maxCount + ")";
            // A MaxCount of 0 shows no completion counter.
            if (challenge.MaxCount == 0)
            {
                hasBeenDone = "";
            }

            var startHeight = 50;
            var labelHeight = 100;

            // Moves the title and description down 45 so they sit below the recommendation label.
            if (ChallengeTypeIndex == 0)
            {
                labelHeight = labelHeight + 45;
                startHeight = startHeight + 45;
            }

            string blablabla = challenge.Name + hasBeenDone;

            // Hard-mode completions have no cap, so the counter is shown against ∞.
            if (App.State.GameSettings.HardModeChallenges)
            {
                blablabla = "HM " + challenge.Name + " (" + challenge.HardModeCompletions.GuiText + " / ∞)";
            }

            GUI.Label(new Rect(Width(255f), Height(startHeight), Width(345f), Height(50f)),
                new GUIContent(blablabla));

            labelStyle.fontStyle = FontStyle.Normal;

            var description = challenge.RebirthTypeDescription + challenge.Description + "\nGoal to finish: \n" +
                              challenge.GoalToFinishDescription + "\n\nReward: \n" + challenge.RewardDescription +
                              "\n\nChallenge Points: " + challenge.ChallengePointsDesc + challenge.GPDescription + uucPointsDesc;
            // The hard-mode text leaves out the description, challenge points and statistics multi
            // and uses the hard goal and reward.
            if (App.State.GameSettings.HardModeChallenges)
            {
                description = challenge.RebirthTypeDescription + "\nGoal to finish: \n" +
                  challenge.GoalToFinishDescriptionHard + "\n\nReward: \n" + challenge.RewardDescriptionHard;
            }

            // The text's height at the label width sets the scroll content height, so long
            // descriptions scroll instead of being clipped.
            var heightDescText = (int) labelStyle.CalcHeight(new GUIContent(description), Width(345));
            scrollPositionDesc = TouchScrollView(
                new Rect(Width(255), Height(labelHeight), Width(370), Height(380 - labelHeight)),
                scrollPositionDesc, new Rect(0, Height(0), Width(345), heightDescText));

            GUI.Label(new Rect(Width(0), Height(0), Width(345), heightDescText),
                new GUIContent(description));
            GUI.EndScrollView();

            // UCC skips StartChallenge: its button sets the UCC state directly and no rebirth
            // dialog is shown.
            if (challenge.Type == ChallengeType.UCC)
            {
                if (App.State.GameSettings.HardModeChallenges)
                {
                    labelStyle.fontSize = FontSize(14);
                    GUI.Label(new Rect(Width(255f), Height(400f), Width(345f), Height(70f)),
                        new GUIContent("Hard mode for UCC is not available"));
                }
                else if (challenge.IsUnlocked)
                {

                    if (GUI.Button(new Rect(Width(320), Height(400f), Width(225), Height(30f)),
                        new GUIContent("Start Challenge", "This challenge won't start a challenge itself but you need to start other challenges after that which will only give you statistics multi for this challenge.")))
                    {
                        if (App.State.Statistic.HasStartedUCC)
                        {
                            GuiBase.ShowToast("You are already in an UCC!");
                        }
                        else if (App.State.Statistic.UltimateChallengeChallengesFinished >= App.State.Statistic.HighestGodDefeated - 28)
                        {
                            GuiBase.ShowToast(
                                "This challenge is limited to the strongest P.Baal you have defeated. Please defeat a stronger P.Baal before you do another one.");

                        }
                        else if (App.State.Statistic.Challenge != ChallengeType.None)
                        {
                            GuiBase.ShowToast("You can't start an UCC while you are in another challenge!");

                        }
                        else
                        {
                            // Confirming marks the UCC as started and resets its timer and its
                            // per-UCC lists, so completions and points are counted from zero for
                            // this UCC.
                            GuiBase.ShowDialog("Are you really sure?", "You can't cancel this one and you need to gain enough statistics multi from other challenges to finish it.",
                                () =>
                                {
                                    App.State.Statistic.TimeAfterUCCChallengeStartedNew = 1;
                                    App.State.Statistic.HasStartedUCC = true;
                                    App.State.Statistic.ChallengesFinishedInUCC = new List<ChallengeType>();
                                    App.State.Statistic.LastUSCPointsForUCC = new List<CDouble>();
                                    GuiBase.ShowToast("You have started your Ultimate Challenge Challenge. Please start another challenge now.");
                                },
                                () => { return; }, "Yes", "No", false);
                        }
                    }
                }
                else
                {
                    labelStyle.fontSize = FontSize(14);
                    GUI.Label(new Rect(Width(255f), Height(400f), Width(345f), Height(70f)),
                        new GUIContent(challenge.UnlockInfo));
                }
            }
            else
            {
                // Every type other than UCC goes through the shared checks and the rebirth-dialog
                // handoff.
                StartChallenge(challenge, labelStyle);
            }


            GUI.EndGroup();
        }

        /// <summary>
        /// Draws the perks inside the group opened by Show. Setting the flag here makes the
        /// following Show calls route to this view, also when it is first reached from the "Info"
        /// button in StartChallenge. Each entry needs one more finished challenge than the one
        /// before it, so the list is cumulative, e.g. 3 finished shows the first three entries.
        /// </summary>
        private void ShowPGCInfo(GUIStyle labelStyle)
        {
            ShouldShowPGCInfo = true;
            if (GUI.Button(new Rect(Width(500), Height(0), Width(120), Height(30f)), new GUIContent("Back")))
            {
                ShouldShowPGCInfo = false;
            }

            GUI.Label(new Rect(Width(0), Height(0), Width(560), Height(30f)),
new GUIContent("PGC Challenge Perks"));

            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;

            // Built again on each call from the current finished count.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (App.State.Statistic.PatreonGodChallengesFinished > 0)
            {
                sb.Append("Velmora\n1000% Mystic, 10.000% Creating, 0% Physical, 0% Battle.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 1)
            {
                sb.Append("True Chicken God\nAll pets are chickens and monuments are renamed.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 2)
            {
                sb.Append("Turkey\nNo special perk.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 3)
            {
                sb.Append("Brantik\nBuilding Speed and Creating Speed are doubled.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 4)
            {
                sb.Append("Quillan?\n100% penalty to normal divinity, 1000% divinity from special fights.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 5)
            {
                sb.Append("Tamsen Arc\nPets with a bow equipped give twice as much god power from campaigns or dungeons, pets without a bow equipped give no gp at all.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 6)
            {
                sb.Append("Unknown\nDivinity income, creation speed, building speed has a 25% penalty but you start with 10 god power and gain twice as much god power for every God you defeat.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 7)
            {
                sb.Append("lorvani\nYou gain double god power from gods. If you spend more than 100 god power, your power stats are multiplied with 10000/(GP Spent)^2.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 8)
            {
                sb.Append("Parvick\nYou start with 2 Creation Count and the divinity generator is automatically unlocked after defeating Cybele.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 9)
            {
                sb.Append("Zentrix\nYou start with 2500 god power, every god drops gp, UBV2s are much easier and give much more god power. You can't earn any god power after 1 hour rebirth time, rebirths are forced after 1 hour with a random chance, no god power from pets, god crystal, ubs or bhs.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 10)
            {
                sb.Append("Nooby\nYou play the waiting game while watching the gods getting defeated.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 11)
            {
                sb.Append("One Man Army\nClones are instantly maxed but die permanently if they get killed. You can only purchase Clones with God Power but they get cheaper every time you buy them.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 12)
            {
                sb.Append("Olvard\nUltimate Beings spawn twice as fast and give you five times as much God Power.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 13)
            {
                sb.Append("skydrifter\nEvery time an earthlike planet is created, all creations, monuments, upgrades and div gen upgrades are destroyed. You receive 1 gp for every 3 div gen levels destroyed, up to 25 per rebirth.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 14)
            {
                sb.Append("Morwen\nPlanet level is 9001. Ub multis can't go below 50% of base, defender clones are 5 times as strong, planet gives (50% + (50%/2 * hours)) of its multi as RB monument multi. The RB multi is removed if the challenge takes longer than 5 days.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 15)
            {
                sb.Append("Dravolin\nGod and pet campaigns gives no gp, but instead one of 16% CS, 16% BS, 1600 max clones, or 1 CC.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 16)
            {
                sb.Append("Robin the Infinite God\n350k starting max clones, only 50% div income.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 17)
            {
                sb.Append("Quietfern\nEvery 50 pet feedings you will receive 1 CC, 150% BS and 75% CS.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 18)
            {
                sb.Append("Seeress Salina\nCrystal Power within this challenge is 10 times as powerful.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 19)
            {
                sb.Append("Mew\nUBs give 1% more multi for every million monsters defeated. Have at least 151 levels of powersurge to defeat Mew.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 20)
            {
                sb.Append("El Dios Inactivo\nThe might leveling speed is doubled. You need to have combined levels of 1825 might or higher in the rebirth you fight ElChorizo.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 21)
            {
                sb.Append("Betarune\nNo gp from pets, get reward if input code: Betarune or Enurateb in the settings after might unlock.\n\n");
            }
            if (App.State.Statistic.PatreonGodChallengesFinished > 22)
            {
                sb.Append("GrumpyGardener\nNo rebirth, start with 99999 clones, stat/rebirth multi of 23^time in hours, no gp from pets, gp from might instead, 1:1 based on total might per hour, if 1 gp clones are bought, give 100k free clones\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 23)
            {
                sb.Append("Falcrest\nYou can find a dead/alive cat in GP camps, 70% chance to ignore it but 100% more gp, 15% it is dead for half gp and 15% it is alive for 400% gp.\n\n");
            }

            if (App.State.Statistic.PatreonGodChallengesFinished > 24)
            {
                sb.Append("Tamsen Arc\nTamsen Arc is not defeateable in the beginning. You need to do a quest with his Archer pet to make him defeateable. If you have no archer pet, the quest is much harder.\n\n");
            }




            // Measured with GUI.skin.label, the same style the label below is drawn with, so the
            // scroll content fits the text.
            var height = GUI.skin.label.CalcHeight(new GUIContent(sb.ToString()), Width(560));

            // Shares scrollPosition with the challenge list, so the offset carries over when
            // switching between the two views.
            scrollPosition = TouchScrollView(
                new Rect(Width(0f), Height(45f), Width(620f), Height(390f)),
                scrollPosition, new Rect(0, Height(0), Width(600f), height));

            GUI.Label(new Rect(Width(0), Height(0), Width(560), height),
                new GUIContent(sb.ToString()));
            GUI.EndScrollView();
        }

        /// <summary>
        /// Chooses the normal or hard-mode unlock state and text. If the challenge is unlocked,
        /// draws a start button whose tooltip describes how much it resets, and on a click checks
        /// the preconditions in order and queues the challenge on MainUi for the rebirth dialog. If
        /// it is locked, shows the unlock requirements instead.
        /// </summary>
        public void StartChallenge(Challenge challenge, GUIStyle labelStyle)
        {
            string unlockInfo = challenge.UnlockInfo;
            var challengeUnlocked = challenge.IsUnlocked;
            if (App.State.GameSettings.HardModeChallenges)
            {
                unlockInfo = challenge.UnlockInfoHard;
                challengeUnlocked = challenge.IsHardUnlocked;
            }

            if (challengeUnlocked)
            {
                var buttonText = "This is like a normal rebirth. You will lose nothing additional.";
                if (challenge.RebirthType == ChallengeRebirthType.DRC)
                {
                    buttonText =
                        "This is an extra challenge that works like doing two rebirths in a row, resetting your multipliers to their starting values.\nYou won't get your multipliers back after you finish this challenge.";
                }

                if (challenge.RebirthType == ChallengeRebirthType.GPReset)
                {
                    buttonText =
                        "This is an extra challenge that works like doing two rebirths in a row, resetting your multipliers to their starting values. It will also reset your GP stats\nYou won't get your multipliers back after you finish this challenge, but you will get your GP stats back.";
                }

                // Stays true only if every Light-type creation's god is defeated; with no Light
                // creations it also stays true.
                bool won = true;
                foreach (var creation in App.State.AllCreations)
                {
                    if (creation.TypeEnum == Creation.CreationType.Light && !creation.GodToDefeat.IsDefeated)
                    {
                        won = false;
                    }
                }

                var buttonRect =
                    new Rect(Width(320), Height(400f), Width(225), Height(30f));

                // PGC moves the start button right to make room for the "Info" button.
                if (challenge.Type == ChallengeType.PGC)
                {
                    buttonRect = new Rect(Width(360), Height(400f), Width(225), Height(30f));
                    if (GUI.Button(new Rect(Width(255), Height(400f), Width(80), Height(30f)),
                        new GUIContent("Info", "Shows infos about the perks of completed PGCs.")))
                    {
                        ShowPGCInfo(labelStyle);
                    }
                }

                if (GUI.Button(buttonRect,
                    new GUIContent("Start Challenge", buttonText)))
                {
                    // The checks run in order and the first one that fails shows its toast and
                    // returns: a day challenge during an UCC, then an already running challenge,
                    // then the undefeated god.
                    if (App.State.Statistic.HasStartedUCC && Challenge.IsDayChallenge(challenge.Type))
                    {
                        GuiBase.ShowToast("You can't start day challenges while you are in an UCC.");
                        return;
                    }

                    if (App.State.Statistic.Challenge != ChallengeType.None)
                    {
                        GuiBase.ShowToast(
                            "You are already in a challenge! You need to finish or cancel it first before you can start a different one.");
                        return;
                    }

                    if (!won)
                    {
                        GuiBase.ShowToast(
                            "You need to defeat Hyperion first to be able to start a challenge!");
                        return;
                    }

                    // GGC steals are set up before the handoff to the rebirth dialog.
                    if (challenge.Type == ChallengeType.GGC)
                    {
                        App.State.InitGGCSteals();
                    }

                    // Fresh list for the challenge about to start.
                    App.State.Statistic.LastMultiverseLevels = new List<int>();

                    // Starting is left to MainUi: these fields tell it which challenge to use and
                    // whether to show the rebirth dialog.
                    MainUi.Instance.HigherCrystalPossible = App.State.CheckIfCrystalsCanBeImproved();
                    MainUi.Instance.ChallengeToStart = challenge;
                    MainUi.Instance.ShouldShowRebirthDialog = true;
                    // Static counter shared by all challenges, reset together with the growth
                    // counter for the new run.
                    Challenge.OverFlowPoints = 0;
                    App.State.Statistic.GrowthSinceTGC = 0;

                }
            }
            else
            {
                labelStyle.fontSize = FontSize(14);
                GUI.Label(new Rect(Width(255f), Height(400f), Width(345f), Height(70f)),
                    new GUIContent(unlockInfo));
            }
        }

        /// <summary>
        /// Ends any running challenge without its reward, does two rebirths and only then sets the
        /// type, so the rebirths do not run under CBC. The current premium bonuses are serialized
        /// into Statistic and replaced by a fresh Premium built from the old one, the clone limits
        /// are stored and then raised, the first-defeat flags are cleared, and the state is saved
        /// and loaded again.
        /// </summary>
        public static void StartCloneBuildupChallenge()
        {
            App.State.Statistic.CancelChallenge(false);
            App.Rebirth(true);
            App.Rebirth(true);
            App.State.Statistic.Challenge = ChallengeType.CBC;
            // Serialized before the replacement below, which drops the only reference kept in
            // App.State.
            App.State.Statistic.PremiumStatsBeforeUBCChallenge = App.State.PremiumBoni.Serialize();
            var temp = App.State.PremiumBoni;
            App.State.PremiumBoni = new Premium();
            App.State.PremiumBoni.AddPremiumWhenStartChallenge(temp);
            // The old limits must be stored before the two assignments below overwrite them.
            App.State.Statistic.AbsoluteMaxClonesBeforeUBCChallenge = App.State.Clones.AbsoluteMaximum;
            App.State.Statistic.MaxClonesBeforeUBCChallenge = App.State.Clones.MaxShadowClones;
            App.State.Clones.AbsoluteMaximum = 99999;
            App.State.Clones.MaxShadowClones = 1000;
            foreach (var creation in App.State.AllCreations)
            {
                creation.GodToDefeat.IsDefeatedForFirstTime = false;
            }

            // The modified state is written and immediately read back.
            App.SaveGameState();
            App.LoadGameState();
        }

        /// <summary>
        /// Same sequence as the clone buildup start, plus SetEquipBonus after the type is set and
        /// RebirthsAfterChallenge starting at 1.
        /// </summary>
        public static void StartUltimateBaalChallenge()
        {
            App.State.Statistic.CancelChallenge(false);
            App.Rebirth(true);
            App.Rebirth(true);


            App.State.Statistic.Challenge = ChallengeType.UBC;
            App.State.Ext.SetEquipBonus(App.State);
            App.State.Statistic.PremiumStatsBeforeUBCChallenge = App.State.PremiumBoni.Serialize();
            var temp = App.State.PremiumBoni;
            App.State.PremiumBoni = new Premium();
            App.State.PremiumBoni.AddPremiumWhenStartChallenge(temp);
            App.State.Statistic.AbsoluteMaxClonesBeforeUBCChallenge = App.State.Clones.AbsoluteMaximum;
            App.State.Statistic.MaxClonesBeforeUBCChallenge = App.State.Clones.MaxShadowClones;
            App.State.Clones.AbsoluteMaximum = 99999;
            App.State.Clones.MaxShadowClones = 1000;
            App.State.Statistic.RebirthsAfterChallenge = 1;
            foreach (var creation in App.State.AllCreations)
            {
                creation.GodToDefeat.IsDefeatedForFirstTime = false;
            }

            App.SaveGameState();
            App.LoadGameState();
        }

        /// <summary>
        /// Same steps as the Ultimate Baal start, only with the PGC type.
        /// </summary>
        public static void StartPatreonGodChallenge()
        {
            App.State.Statistic.CancelChallenge(false);
            App.Rebirth(true);
            App.Rebirth(true);
            App.State.Statistic.Challenge = ChallengeType.PGC;
            App.State.Ext.SetEquipBonus(App.State);
            App.State.Statistic.PremiumStatsBeforeUBCChallenge = App.State.PremiumBoni.Serialize();
            var temp = App.State.PremiumBoni;
            App.State.PremiumBoni = new Premium();
            App.State.PremiumBoni.AddPremiumWhenStartChallenge(temp);
            App.State.Statistic.AbsoluteMaxClonesBeforeUBCChallenge = App.State.Clones.AbsoluteMaximum;
            App.State.Statistic.MaxClonesBeforeUBCChallenge = App.State.Clones.MaxShadowClones;
            App.State.Clones.AbsoluteMaximum = 99999;
            App.State.Clones.MaxShadowClones = 1000;
            App.State.Statistic.RebirthsAfterChallenge = 1;
            foreach (var creation in App.State.AllCreations)
            {
                creation.GodToDefeat.IsDefeatedForFirstTime = false;
            }

            App.SaveGameState();
            App.LoadGameState();
        }

        /// <summary>
        /// Same base sequence as the Ultimate Baal start, then UAC-specific resets: planet upgrade
        /// level, crits, ultimate beings, the created-planet flag, skill usage counts and the
        /// BSMultiUfCC value.
        /// </summary>
        public static void StartArtyChallenge()
        {
            App.State.Statistic.CancelChallenge(false);
            App.Rebirth(true);
            App.Rebirth(true);
            App.State.Statistic.Challenge = ChallengeType.UAC;
            App.State.Ext.SetEquipBonus(App.State);
            App.State.Statistic.HighestGodInUAC = 0;
            App.State.Statistic.PremiumStatsBeforeUBCChallenge = App.State.PremiumBoni.Serialize();
            var temp = App.State.PremiumBoni;
            App.State.PremiumBoni = new Premium();
            App.State.PremiumBoni.AddPremiumWhenStartChallenge(temp);
            App.State.Statistic.AbsoluteMaxClonesBeforeUBCChallenge = App.State.Clones.AbsoluteMaximum;
            App.State.Statistic.MaxClonesBeforeUBCChallenge = App.State.Clones.MaxShadowClones;
            App.State.Clones.AbsoluteMaximum = 99999;
            App.State.Clones.MaxShadowClones = 1000;
            App.State.Statistic.RebirthsAfterUAC = 1;
            // The upgrade level is copied before it is zeroed; in the reverse order the copy would
            // hold 0.
            App.State.HomePlanet.UpgradeLevelArtyChallenge = App.State.HomePlanet.UpgradeLevel;
            App.State.HomePlanet.UpgradeLevel = 0;
            App.State.Crits = new Critical();
            foreach (var ub in App.State.HomePlanet.UltimateBeings)
            {
                ub.IsAvailable = false;
            }

            foreach (var type in App.State.AllCreations)
            {
                type.GodToDefeat.IsDefeatedForFirstTime = false;
            }

            // Usage counts are joined in AllSkills order with a trailing comma, e.g. 3, 0 and 7
            // give "3,0,7,", and each count is zeroed right after it is recorded.
            string uses = "";
            foreach (var skill in App.State.AllSkills)
            {
                uses += skill.Extension.UsageCount.ToString() + ",";
                skill.Extension.UsageCount = 0;
            }

            App.State.Statistic.SkillUsageCountBeforeUAC = uses;

            App.State.HomePlanet.IsCreated = false;
            App.State.Statistic.BSMultiUfCC = 1;

            // Saved and reloaded as in the other start methods.
            App.SaveGameState();
            App.LoadGameState();
        }
    }
}
