/*
 * Draws the Multiverse tab on each IMGUI pass and reads and writes App.State directly, so button
 * clicks and text edits change game state within the same call. The tab stays locked until a UMC
 * is finished or the UMC challenge is running. After that, ShowLabels hands off to ShowMultiverse,
 * which draws either the info text or a table of rows. The table holds the Multiverse, a Boost row
 * after a Day Multiverse Challenge, and the elements after a UOC. Totals follow at a fixed height.
 * The single static Instance keeps the ShowInfo toggle between frames.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using UnityEngine;
using Assets.Scripts.Helper;
using UnityEngine.SocialPlatforms;
using FontStyle = UnityEngine.FontStyle;

namespace Assets.Scripts.MV
{
    public class MultiverseUi : AreaRightUi
    {
        /// <summary>
        /// This is the one shared instance. The static Show forwards to its Show(bool) overload
        /// with true.
        /// </summary>
        public static MultiverseUi Instance = new MultiverseUi();
        /// <summary>
        /// Switches the tab between the table and the info text. It lives on the shared instance,
        /// so it survives from frame to frame.
        /// </summary>
        private bool ShowInfo = false;

        public static void Show()
        {
            Instance.Show(true);
        }

        public void Init()
        {
        }

        protected override void ShowLabels(int marginTop, GUIStyle labelStyle)
        {
            SyncScrollbars = false;
            // ShowMultiverse changes the size, weight and alignment of the passed style, so
            // alignment is set here before the hand-off. The rows also start 5 units lower.
            labelStyle.alignment = TextAnchor.UpperLeft;
            marginTop += 5;
            ShowMultiverse(marginTop, labelStyle);
        }

        private void ShowMultiverse(int marginTop, GUIStyle labelStyle)
        {
            // Unlocks after one finished UMC, or while the UMC challenge is active. The early
            // return also skips the totals block at the bottom.
            if (App.State.Statistic.UMCsFinished == 0 && App.State.Statistic.Challenge != ChallengeType.UMC)
            {
                labelStyle.fontSize = GuiBase.FontSize(16);
                GUI.Label(new Rect(GuiBase.Width(30), GuiBase.Height(100), GuiBase.Width(640), GuiBase.Height(30)), "You can unlock this tab with finishing at least one Multiverse challenge.", labelStyle);
                return;
            }

            var btnText = "Info";
            if (ShowInfo)
                btnText = "Back";
            // GUI.Button is true only in the frame of the click, so each click flips ShowInfo
            // exactly once.
            if (GUI.Button(new Rect(GuiBase.Width(30), GuiBase.Height(marginTop), GuiBase.Width(60), GuiBase.Height(30)), btnText))
            {
                ShowInfo = !ShowInfo;
            }
            
            // This branch returns before the totals at height 400, so the totals appear only in
            // table view.
            if (ShowInfo)
            {
                labelStyle.fontStyle = FontStyle.Normal;
                labelStyle.alignment = TextAnchor.UpperLeft;
                ShowInfoText();
                return;
            }
            else
            {
                labelStyle.fontSize = GuiBase.FontSize(18);
                labelStyle.fontStyle = FontStyle.Bold;
                labelStyle.alignment = TextAnchor.UpperCenter;
                GUI.Label(new Rect(GuiBase.Width(30), GuiBase.Height(marginTop), GuiBase.Width(220), GuiBase.Height(30)), "Name", labelStyle);
                GUI.Label(new Rect(GuiBase.Width(210), GuiBase.Height(marginTop), GuiBase.Width(100), GuiBase.Height(30)), "Level", labelStyle);
                GUI.Label(new Rect(GuiBase.Width(280), GuiBase.Height(marginTop), GuiBase.Width(100), GuiBase.Height(30)), new GUIContent("Next At", "If your level is at least as much as the count in the input-field, the clones will be moved to the next element if the next element has neither 0 as an input nor the level has reached that number. '0' is not limited, elements with -1 will be ignored."), labelStyle);
                GUI.Label(new Rect(GuiBase.Width(370), GuiBase.Height(marginTop), GuiBase.Width(100), GuiBase.Height(30)), "Clones", labelStyle);

                labelStyle.fontSize = GuiBase.FontSize(16);
                // Spread passes the clone count that GetAvailableClones returns, and
                // SpreadClonesMultiverse does the distributing.
                if (GUI.Button(new Rect(GuiBase.Width(480), GuiBase.Height(marginTop), GuiBase.Width(80), GuiBase.Height(30)), new GUIContent("Spread", "Spreads all your idle clones (or the clones to use, if lower than idle clones) evenly among all Multiverse elements, except Boost, where the next at is not reached.")))
                {
                    App.State.SpreadClonesMultiverse(App.State.GetAvailableClones());
                }

                if (GUI.Button(new Rect(GuiBase.Width(570), GuiBase.Height(marginTop), GuiBase.Width(80), GuiBase.Height(30)), new GUIContent("Remove", "Removes all clones you have in your Multiverse elements.")))
                {
                    // Passing each holder's own ShadowCloneCount empties the Multiverse row and
                    // then every entry in Elements. The ms argument is null in every clone call in
                    // this file.
                    App.State.Multiverse.RemoveCloneCount(App.State.Multiverse.ShadowCloneCount, ms: null);
                    foreach (var element in App.State.Multiverse.Elements)
                    {
                        element.RemoveCloneCount(element.ShadowCloneCount, ms: null);
                    }
                }

                labelStyle.fontStyle = FontStyle.Normal;
                labelStyle.fontSize = GuiBase.FontSize(18);
                labelStyle.alignment = TextAnchor.UpperCenter;

                // The header takes 40 units, and each later table row adds 35.
                marginTop += 40;

                var e = App.State.Multiverse;
                // The bar's inner text adds MissingItems after the description; other rows show
                // only their description.
                var innerText = e.Description + e.MissingItems;
                GuiBase.CreateProgressBar(marginTop, e.getPercent(), e.Name, innerText, GuiBase.progressBg, GuiBase.progressFgBlue);
                
                GUI.Label(new Rect(GuiBase.Width(210), GuiBase.Height(marginTop), GuiBase.Width(110), GuiBase.Height(30)), e.Level.CommaFormatted);
                GUI.Label(new Rect(GuiBase.Width(370), GuiBase.Height(marginTop), GuiBase.Width(120), GuiBase.Height(30)), e.ShadowCloneCount.CommaFormatted);
                
                // Inputs and +/- buttons sit 2 units below their row's labels.
                int offsetDueToAndroid = 2;

                // Android gets a button drawn in the text-field style. Pressing it opens a number
                // dialog capped at int.MaxValue. The lambda writes the chosen value into NextAt or
                // SpreadRatio when the dialog returns.
                if (App.CurrentPlatform == Platform.Android)
                {
                    var mv = e;
                    var field = Gui.Gui.ChosenSkin.textField;
                        
                    if (GUI.Button(new Rect(GuiBase.Width(305), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(55), GuiBase.Height(25)), mv.NextAt.ToString(), field))
                    {
                        GuiBase.ShowNumberInput("Stop at Multiverse level", mv.NextAt, int.MaxValue, x => { mv.NextAt = x.ToInt(); });
                    }
                        
                    if (GUI.Button(new Rect(GuiBase.Width(485), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(45), GuiBase.Height(25)), mv.SpreadRatio.ToString(), field))
                    {
                        GuiBase.ShowNumberInput("Spread ratio for Multiverse", mv.SpreadRatio, int.MaxValue, x => {mv.SpreadRatio = x.ToInt();});
                    }
                }
                else
                {
                    // TextField returns the current text every frame, and it is written back at
                    // once. Any "-" sets -1, which the header tooltip calls ignored. Otherwise
                    // TryParse writes straight into NextAt, and a failed parse stores 0, meaning
                    // not limited. So "12" gives 12, while "" or "x" gives 0 and "5-" gives -1.
                    var nextAt = GUI.TextField(new Rect(GuiBase.Width(305), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(55), GuiBase.Height(25)), e.NextAt.ToString());
                    if (nextAt.Contains("-"))
                        e.NextAt = -1;
                    else
                        int.TryParse(nextAt, out e.NextAt);
                    // Parsed the same way as NextAt. A "-" still gives -1 here, but the check
                    // below turns it into 0 in the same frame.
                    var ratio = GUI.TextField(new Rect(GuiBase.Width(485), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(45), GuiBase.Height(25)), e.SpreadRatio.ToString());
                    if (ratio.Contains("-"))
                        e.SpreadRatio = -1;
                    else
                        int.TryParse(ratio, out e.SpreadRatio);
                }
                
                // A negative SpreadRatio never outlives the frame. NextAt keeps its -1.
                if (e.SpreadRatio < 0)
                    e.SpreadRatio = 0;
                // ShouldUpdateText is only ever set to true here, and only while the row holds
                // clones.
                if (e.ShadowCloneCount > 0)
                    e.ShouldUpdateText = true;
                if (GUI.Button(new Rect(GuiBase.Width(540), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(40), GuiBase.Height(30)), "+"))
                {
                    // The + and - buttons move ClonesToAddCount clones, taken from the game
                    // settings.
                    e.AddCloneCount(App.State.GameSettings.ClonesToAddCount, ms: null);
                }
                if (GUI.Button(new Rect(GuiBase.Width(590), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(40), GuiBase.Height(30)), "-"))
                {
                    e.RemoveCloneCount(App.State.GameSettings.ClonesToAddCount, ms: null);
                }
                
                // Boost shows only after a Day Multiverse Challenge. It has a Next At input but no
                // spread ratio, which matches the Spread tooltip leaving Boost out.
                if (App.State.Statistic.DayMultiverseChallengesFinished > 0)
                {
                    marginTop += 35;

                    var boost = App.State.Multiverse.Boost;
                    var innerText2 = boost.Description;
                    GuiBase.CreateProgressBar(marginTop, boost.getPercent(), boost.Name, innerText2, GuiBase.progressBg, GuiBase.progressFgBlue);
                
                    GUI.Label(new Rect(GuiBase.Width(210), GuiBase.Height(marginTop), GuiBase.Width(110), GuiBase.Height(30)), boost.Level.CommaFormatted);
                    GUI.Label(new Rect(GuiBase.Width(370), GuiBase.Height(marginTop), GuiBase.Width(120), GuiBase.Height(30)), boost.ShadowCloneCount.CommaFormatted);

                    if (App.CurrentPlatform == Platform.Android)
                    {
                        var boost2 = boost;
                        var field = Gui.Gui.ChosenSkin.textField;
                        if (GUI.Button(new Rect(GuiBase.Width(305), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(55), GuiBase.Height(25)), boost2.NextAt.ToString(), field))
                        {
                            GuiBase.ShowNumberInput("Stop at Multiverse level", boost2.NextAt, int.MaxValue, x => { boost2.NextAt = x.ToInt(); });
                        }
                    }
                    else
                    {
                        var nextAt = GUI.TextField(new Rect(GuiBase.Width(305), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(55), GuiBase.Height(25)), boost.NextAt.ToString());
                        if (nextAt.Contains("-"))
                            boost.NextAt = -1;
                        else
                            int.TryParse(nextAt, out boost.NextAt);
                    }
                    if (boost.ShadowCloneCount > 0)
                        boost.ShouldUpdateText = true;
                    if (GUI.Button(new Rect(GuiBase.Width(540), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(40), GuiBase.Height(30)), "+"))
                    {
                        boost.AddCloneCount(App.State.GameSettings.ClonesToAddCount, ms: null);
                        // SetDivCost runs after the clone count changes, on both + and -. No other
                        // row in this tab calls it.
                        boost.SetDivCost();
                    }
                    if (GUI.Button(new Rect(GuiBase.Width(590), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(40), GuiBase.Height(30)), "-"))
                    {
                        boost.RemoveCloneCount(App.State.GameSettings.ClonesToAddCount, ms: null);
                        boost.SetDivCost();
                    }

                    if (GUI.Button(new Rect(GuiBase.Width(480), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(45), GuiBase.Height(30)), new GUIContent("CAP", "Uses as many clones as your divinity generator can afford or the maximum you have available.")))
                    {
                        // CAP passes the whole state to SetCapClones, and that method picks the
                        // count the tooltip describes.
                        boost.SetCapClones(App.State);
                    }
                }
                
                if (App.State.Statistic.UOCsFinished > 0)
                {
                    marginTop += 45;
                    
                    labelStyle.alignment = TextAnchor.UpperLeft;
                    // MVTimeMultiplier is scaled by 100 for display, so 0.5 shows as "50%". The
                    // tooltip describes how it rises and falls since rebirth.
                    GUI.Label(new Rect(GuiBase.Width(30), GuiBase.Height(marginTop), GuiBase.Width(450), GuiBase.Height(30)), new GUIContent("Time multiplier: " + ( App.State.MVTimeMultiplier() * 100).ToGuiText(false, 2) + "%", "The bonus you get from the elements below have a time multiplier. It starts at 0, and lineary increases until it reaches 100% at 24 hours since rebirth. After that it goes down lineary until it hits 0 at 48 hours or longer."));
                    labelStyle.alignment = TextAnchor.UpperCenter;
                    
                    marginTop += 5;
                    // The element rows continue below the Boost row, or below the Multiverse row
                    // when Boost is hidden. Each adds 35 units.
                    foreach (var element in App.State.Multiverse.Elements)
                    {
                        marginTop += 35;

                        var innerText2 = element.Description;
                        GuiBase.CreateProgressBar(marginTop, element.getPercent(), element.Name, innerText2, GuiBase.progressBg, GuiBase.progressFgBlue);
                
                        GUI.Label(new Rect(GuiBase.Width(210), GuiBase.Height(marginTop), GuiBase.Width(110), GuiBase.Height(30)), element.Level.CommaFormatted);
                        GUI.Label(new Rect(GuiBase.Width(370), GuiBase.Height(marginTop), GuiBase.Width(120), GuiBase.Height(30)), element.ShadowCloneCount.CommaFormatted);

                        if (App.CurrentPlatform == Platform.Android)
                        {
                            // The local copy gives each dialog callback its own element. The
                            // lambda therefore never depends on how a compiler scopes the foreach
                            // variable.
                            var element2 = element;
                            var field = Gui.Gui.ChosenSkin.textField;
                            if (GUI.Button(new Rect(GuiBase.Width(305), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(55), GuiBase.Height(25)), element2.NextAt.ToString(), field))
                            {
                                // The dialog title includes the element name, so each row's prompt
                                // can be told apart.
                                GuiBase.ShowNumberInput("Stop at Multiverse " + element2.Name, element2.NextAt, int.MaxValue, x => { element2.NextAt = x.ToInt(); });
                            }
                            
                            if (GUI.Button(new Rect(GuiBase.Width(485), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(45), GuiBase.Height(25)), element2.SpreadRatio.ToString(), field))
                            {
                                GuiBase.ShowNumberInput("Spread ratio for " + element2.Name, element2.SpreadRatio, int.MaxValue, x => {element2.SpreadRatio = x.ToInt();});
                            }
                        }
                        else
                        {
                            var nextAt = GUI.TextField(new Rect(GuiBase.Width(305), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(55), GuiBase.Height(25)), element.NextAt.ToString());
                            if (nextAt.Contains("-"))
                                element.NextAt = -1;
                            else
                                int.TryParse(nextAt, out element.NextAt);
                            var ratio = GUI.TextField(new Rect(GuiBase.Width(485), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(45), GuiBase.Height(25)), element.SpreadRatio.ToString());
                            if (ratio.Contains("-"))
                                element.SpreadRatio = -1;
                            else
                                int.TryParse(ratio, out element.SpreadRatio);
                        }
                        
                        // Elements follow the same rules as the Multiverse row: a "-" leaves
                        // NextAt at -1 but turns SpreadRatio into 0.
                        if (element.SpreadRatio < 0)
                            element.SpreadRatio = 0;
                        if (element.ShadowCloneCount > 0)
                            element.ShouldUpdateText = true;
                        if (GUI.Button(new Rect(GuiBase.Width(540), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(40), GuiBase.Height(30)), "+"))
                        {
                            element.AddCloneCount(App.State.GameSettings.ClonesToAddCount, ms: null);
                        }
                        if (GUI.Button(new Rect(GuiBase.Width(590), GuiBase.Height(marginTop + offsetDueToAndroid), GuiBase.Width(40), GuiBase.Height(30)), "-"))
                        {
                            element.RemoveCloneCount(App.State.GameSettings.ClonesToAddCount, ms: null);
                        }
                    }
                }
            }
            
            labelStyle.fontSize = GuiBase.FontSize(16);
            // The totals go at a fixed height of 400, however many rows were drawn above.
            marginTop = 400;
            labelStyle.alignment = TextAnchor.UpperLeft;
            if (App.State.Statistic.UOCsFinished > 0)
            {
                // The first value is TotalMultiplier times 100. After " / " comes the rebirth
                // bonus percent, which is already a percentage.
                GUI.Label(new Rect(GuiBase.Width(220), GuiBase.Height(marginTop + 3), GuiBase.Width(200), GuiBase.Height(30)), (App.State.Multiverse.TotalMultiplier * 100).ToGuiText(true, 2) + " % / " + App.State.Multiverse.RebirthBonusPercent(App.State).GuiText + " %", labelStyle);
            
                // Values are drawn here and their bold captions afterwards. Label positions line
                // up with the caption rows at 400 and 430.
                GUI.Label(new Rect(GuiBase.Width(220), GuiBase.Height(marginTop + 33), GuiBase.Width(200), GuiBase.Height(30)), App.State.Multiverse.GPHGain(App.State).ToGuiText(false, 2), labelStyle);
                GUI.Label(new Rect(GuiBase.Width(520), GuiBase.Height(marginTop + 33), GuiBase.Width(200), GuiBase.Height(30)), App.State.Multiverse.GrowthHGain(App.State).ToGuiText(false, 2), labelStyle);
            }
            else
            {
                GUI.Label(new Rect(GuiBase.Width(240), GuiBase.Height(marginTop), GuiBase.Width(200), GuiBase.Height(30)), (App.State.Multiverse.TotalMultiplier * 100).ToGuiText(true, 2) + " %", labelStyle);
            }
            
                                                
            // Captions use bold 18-point text. The value lines above them used 16.
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.fontSize = GuiBase.FontSize(18);
            if (App.State.Statistic.UOCsFinished > 0)
            {
                GUI.Label(new Rect(GuiBase.Width(30), GuiBase.Height(marginTop), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent("Total Multiplier", "This multiplier multiplies directly Physical, Mystic, Battle and Creating. 100% is the base value.\n(100 + Multiverse level * 100) * (1 + Boost level)%. The second value is the rebirth multiplier."), labelStyle);
                
                // 3,600,000 ms is one hour. With BlackHoleGPTimer at 600,000, the tooltip shows
                // 3,000,000 ms, which is 50 minutes until the next GP chance. The growth caption
                // below uses the same timer.
                GUI.Label(new Rect(GuiBase.Width(30), GuiBase.Height(marginTop + 30), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent("GP/h", "The god power per hour you gain from the god power element.\nNext GP chance: " + ((3600000 - App.State.Statistic.BlackHoleGPTimer).MsToGuiText(true) + "\nGP gained since rebirth: " + App.State.Multiverse.GPSinceRebirth.GuiText)), labelStyle);
                GUI.Label(new Rect(GuiBase.Width(300), GuiBase.Height(marginTop + 30), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent("Combined Base Growth/h", "The combined growth your pets gain per hour.\nNext growth gain: " + ((3600000 - App.State.Statistic.BlackHoleGPTimer).MsToGuiText(true) + "\nGrowth gained since rebirth: " + App.State.Multiverse.GrowthSinceRebirth.GuiText)), labelStyle);
            }
            else
            {
                GUI.Label(new Rect(GuiBase.Width(30), GuiBase.Height(marginTop), GuiBase.Width(300), GuiBase.Height(30)), new GUIContent("Total Multiplier", "This multiplier multiplies directly Physical, Mystic, Battle and Creating. 100% is the base value.\n(100 + Multiverse level * 100) * (1 + Boost level)%"), labelStyle);
            }

            // Only the font weight is restored at the end; size and alignment stay as last set.
            labelStyle.fontStyle = FontStyle.Normal;
        }

        public void ShowInfoText()
        {
            // The info text is drawn at a fixed 130 with the skin's default label style, not
            // labelStyle.
            GUI.Label(new Rect(GuiBase.Width(30), GuiBase.Height(130), GuiBase.Width(500), GuiBase.Height(250)), new GUIContent("You can level up your Multiverse to boost all your god stats.\nIt is rather slow and expensive and resets after rebirthing but can increase your stats by a high amount.\nYou can do a Day Multiverse Challenge to unlock a way to boost your Multiverse for a much higher boost.\nAfter you do a Ultimate Overflow Challenge, you will unlock elements to improve your rebirth multiplier, add a passive gp income and growth increase for your pets. You can increase that further with points you get from Ultimate Overflow challenges."));
        }
    }
}
