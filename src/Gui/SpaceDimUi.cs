/*
 * Draws the Space Dimension screen on every immediate-mode GUI pass and applies the player's
 * clicks straight to App.State. Show is the entry point. It draws a locked message until enough
 * gods are defeated; otherwise it draws a shared header, then one of three bodies: the element
 * table, the buy panel (ShowBuyLightClones) or the stats panel (ShowStats). The ShouldShowBuy and
 * ShouldShowStats flags choose the body, and no more than one of them is set at a time.
 * App.State.GameSettings.LightClonesToUse is the shared amount: the header sets it, and each
 * element's + and - buttons spend it. ScrollViewHeight carries the table height from one pass to
 * the next.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public class SpaceDimUi : GuiBase
    {
        /// <summary>
        /// Shared single instance, so the flags and ScrollViewHeight keep their values between GUI
        /// passes.
        /// </summary>
        public static SpaceDimUi Instance = new SpaceDimUi();

        /// <summary>
        /// Static, so every SpaceDimUi shares one scroll offset. Init sets it back to the top.
        /// </summary>
        public static Vector2 ScrollPosition = Vector2.zero;
        /// <summary>
        /// Height of the scroll content, measured after the element loop in Show. The next pass
        /// then sizes the view with it. It is 0 on the first pass.
        /// </summary>
        protected int ScrollViewHeight = 0;
        public bool ShouldShowBuy = false;
        public bool ShouldShowStats = false;

        public void Init()
        {
            ScrollPosition = Vector2.zero;
        }

        /// <summary>
        /// Handles a quick-amount button. A right click subtracts count from the current amount;
        /// any other mouse button sets the amount to count. A result of zero or below becomes 1.
        /// Example: with 150 clones to use, a right click on 100 gives 50, and a right click on
        /// 1000 gives -850, which becomes 1. Show then limits the amount to the owned light clones
        /// on the next pass.
        /// </summary>
        private void SetCountAfterButton(CDouble count)
        {
            long clicksToUse = 1;
            if (Event.current.button == 1) // Right Click
            {
                clicksToUse = App.State.GameSettings.LightClonesToUse - count.ToLong();
            }
            else // Everything else
            {
                clicksToUse = count.ToLong();
            }

            if (clicksToUse <= 0)
            {
                clicksToUse = 1;
            }

            App.State.GameSettings.LightClonesToUse = clicksToUse;
        }

        public void Show()
        {
            // GetStyle returns the skin's shared Label style, so these edits carry over to other
            // labels drawn with this skin. Each section of this file therefore sets size, style
            // and alignment again before it uses the style.
            GUIStyle labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.fontSize = FontSize(16);
            // Below 33, only a box and a locked message are drawn. The method returns before
            // BeginGroup, so there is no group to close on this path.
            if (App.State.Statistic.HighestGodDefeated < 33)
            {
                GUI.Box(new Rect(Width(290f), Height(110f), Width(660f), Height(480f)), "");

                labelStyle.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(Width(310f), Height(150f), Width(640f), Height(30f)), "You need to defeat P.Baal V 5 to unlock the Space Dim.", labelStyle);
                return;
            }

            // Every later position is relative to this group. Each return after this point must
            // call GUI.EndGroup first, or the GUI group stack is left unbalanced.
            GUI.BeginGroup(new Rect(Width(280f), Height(110f), Width(670f), Height(480f)));

            GUI.Box(new Rect(Width(10f), Height(0f), Width(660f), Height(80f)), "");

            labelStyle.alignment = TextAnchor.UpperLeft;

            // Same as the label style: this edits the skin's shared TextField style in place.
            var style = GUI.skin.GetStyle("TextField");
            style.fontSize = FontSize(14);
            style.alignment = TextAnchor.MiddleCenter;
            var marginLeft = 160;
            var spacing = 100;
            GUIContent cloneLabel = new GUIContent("L. Clones to use", "Click on the buttons for standard values or in the input field, then input the number of clones each click on + / - should add / remove.");
            GUI.Label(new Rect(Width(30f), Height(11f), Width(285f), Height(30f)), cloneLabel);

            var skin = Gui.ChosenSkin;
            // Android draws a button in text-field style that opens a number-input popup, and the
            // popup writes the value back later through the callback. Other platforms edit the
            // amount inline in a TextField.
            if (App.CurrentPlatform == Platform.Android)
            {
                var inputStyleLc = skin.textField;

                if (GUI.Button(new Rect(Width(marginLeft), Height(10f), Width(spacing), Height(25f)),  App.State.GameSettings.LightClonesToUse.ToString(), inputStyleLc))
                {
                    ShowNumberInput("Clones to add / remove", App.State.GameSettings.LightClonesToUse, long.MaxValue,
                        x =>
                        {
                            App.State.GameSettings.LightClonesToUse = x.ToLong();
                        });

                }
            }
            else
            {
                // TryParse writes straight into the settings field and sets it to 0 when the text
                // does not parse, for example when the field is empty. The clamp below then keeps
                // the 0.
                long.TryParse(GUI.TextField(new Rect(Width(marginLeft), Height(10f), Width(spacing), Height(25f)),  App.State.GameSettings.LightClonesToUse.ToString()), out App.State.GameSettings.LightClonesToUse);
            }

            // Runs on every pass, after either input path, so the amount always ends between 0 and
            // the owned light clones. Example: with 500 light clones, an entry of 800 becomes 500.
            App.State.GameSettings.LightClonesToUse = Check.MinMax(App.State.GameSettings.LightClonesToUse, 0, App.State.SpaceDim.LightClones).ToLong();

            // An empty custom list is filled with defaults, so the seven-button layout is used
            // from then on.
            if (App.State.GameSettings.CloneButtons.Count == 0) App.State.GameSettings.SetDefaultCloneButtons();

            labelStyle.fontSize = FontSize(14);
            // Player-defined buttons are drawn only when there are exactly seven. Any other count
            // falls back to the fixed 1 to 1M set. Both layouts start at 270 and step 49, so the
            // seventh button sits at 270 + 6 × 49 = 564.
            if (App.State.GameSettings.CloneButtons.Count == 7)
            {
                int currentMargin = 270;
                for (int i = 0; i < 7; i++)
                {
                    var cloneButtonStuff = App.State.GameSettings.CloneButtons[i];
                    if (GUI.Button(new Rect(Width(currentMargin), Height(10f), Width(45f), Height(25f)), cloneButtonStuff.ButtonText))
                    {
                        SetCountAfterButton(cloneButtonStuff.Clones);
                    }

                    currentMargin += 49;
                }
            }
            else
            {
                if (GUI.Button(new Rect(Width(270f), Height(10f), Width(45f), Height(25f)), "1"))
                {
                    SetCountAfterButton(1);
                }
                if (GUI.Button(new Rect(Width(319f), Height(10f), Width(45f), Height(25f)), "10"))
                {
                    SetCountAfterButton(10);
                }
                if (GUI.Button(new Rect(Width(368), Height(10f), Width(45f), Height(25f)), "100"))
                {
                    SetCountAfterButton(100);
                }
                if (GUI.Button(new Rect(Width(417), Height(10f), Width(45f), Height(25f)), "1K"))
                {
                    SetCountAfterButton(1000);
                }
                if (GUI.Button(new Rect(Width(466), Height(10f), Width(45f), Height(25f)), "10K"))
                {
                    SetCountAfterButton(10000);
                }
                if (GUI.Button(new Rect(Width(515), Height(10f), Width(45f), Height(25f)), "100K"))
                {
                    SetCountAfterButton(100000);
                }
                if (GUI.Button(new Rect(Width(564), Height(10f), Width(45f), Height(25f)), "1M"))
                {
                    SetCountAfterButton(1000000);
                }
            }

            // Sets the amount to all owned light clones, not only the idle ones.
            if (GUI.Button(new Rect(Width(613), Height(10f), Width(50f), Height(25f)), "MAX"))
            {
                App.State.GameSettings.LightClonesToUse = App.State.SpaceDim.LightClones.ToLong();
            }

            GUI.Box(new Rect(Width(10f), Height(85f), Width(660f), Height(395f)), "");

            labelStyle.fontSize = FontSize(16);
            GUI.Label(new Rect(Width(30f), Height(42f), Width(150f), Height(30f)), new GUIContent("Light Clones:", "Your idle / max amount of light clones. Your max count won't reset on rebirthing, other Space Dim stats will reset."));
            GUI.Label(new Rect(Width(200f), Height(42f), Width(200f), Height(30f)), new GUIContent(App.State.SpaceDim.IdleClones.GuiText + " / " + App.State.SpaceDim.LightClones.GuiText ));

            // Both toggles clear the other flag first, so the buy and stats views never show
            // together. A second click on the same button returns to the table.
            if (GUI.Button(new Rect(Width(410f), Height(42f), Width(100f), Height(30f)), "Buy more"))
            {
                ShouldShowStats = false;
                ShouldShowBuy = !ShouldShowBuy;
            }
            if (GUI.Button(new Rect(Width(520f), Height(42f), Width(100f), Height(30f)), "Stats"))
            {
                ShouldShowBuy = false;
                ShouldShowStats = !ShouldShowStats;
            }

            int currentMarginTop = 90;

            // Remove and Spread are drawn only on the element table view.
            if (!ShouldShowStats && !ShouldShowBuy)
            {
                if (GUI.Button(new Rect(Width(560f), Height(currentMarginTop + 45),
                        Width(90f), Height(30f)), new GUIContent("Remove", "Removes all light clones you have in your elements.")))
                {
                    // Triggered from the per-pass draw. The click fires once, in the pass that
                    // handles the mouse-up event.
                    App.State.SpaceDim.RemoveLCs(App.State);
                }

                if (GUI.Button(new Rect(Width(470f), Height(currentMarginTop + 45),
                   Width(80f), Height(30f)), new GUIContent("Spread", "Spreads all your idle light clones (or the clones to use, if lower than idle clones) among all SpaceDim elements where the next at is not reached depending on the ratio below. A higher number means a higher share of clones.")))
                {
                    App.State.SpaceDim.SpreadLCs(App.State, false);
                }
            }

            // The Rebirth Spread toggle writes its value straight back to the setting on every
            // pass of the table view.
            if (!ShouldShowStats && !ShouldShowBuy)
                App.State.GameSettings.SpaceDimSpread = GUI.Toggle(new Rect(Width(30f), Height(currentMarginTop + 5), Width(260f), Height(25f)),  App.State.GameSettings.SpaceDimSpread, new GUIContent("Rebirth Spread", "Auto removes all light clones and spreads them when you rebirth."));

            labelStyle.fontSize = FontSize(18);
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.alignment = TextAnchor.MiddleCenter;

            // The buy and stats views replace the table, so each one closes the group and returns
            // early.
            if (ShouldShowBuy)
            {
                ShowBuyLightClones(currentMarginTop + 10, labelStyle);

                GUI.EndGroup();
                return;
            }

            if (ShouldShowStats)
            {
                ShowStats(currentMarginTop + 10, labelStyle);

                GUI.EndGroup();
                return;
            }


            // Header row of the table. The next two steps of 45 leave currentMarginTop at 180,
            // where the first element row starts.
            GUI.Label(new Rect(Width(15f), Height(currentMarginTop), Width(650f), Height(30f)), new GUIContent("Space Dimension Device", ""));

            currentMarginTop += 45;

            GUI.Label(new Rect(Width(15f), Height(currentMarginTop), Width(220f), Height(30f)), "Element");
            GUI.Label(new Rect(Width(210f), Height(currentMarginTop), Width(100f), Height(30f)), "Level", labelStyle);
            GUI.Label(new Rect(Width(280f), Height(currentMarginTop), Width(100f), Height(30f)), "Next At", labelStyle);
            GUI.Label(new Rect(Width(370f), Height(currentMarginTop), Width(100f), Height(30f)), "L. Clones", labelStyle);

            currentMarginTop += 45;

            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;
            labelStyle.alignment = TextAnchor.UpperCenter;
            labelStyle.fontStyle = FontStyle.Normal;

            // The content rect starts at the same top as the rows, because the rows below keep
            // using currentMarginTop. Its height is the ScrollViewHeight measured on the previous
            // pass.
            ScrollPosition = GuiBase.TouchScrollView(new Rect(Width(0), Height(currentMarginTop), Width(650f), Height(260f)), ScrollPosition,
                new Rect(0, Height(currentMarginTop), Width(620), Height(ScrollViewHeight)));

            // Two per finished ASC, limited to 0 to 50. Example: 30 finished gives 60, which is
            // shown as 50. Zero hides the suffix on the level.
            CDouble extraALc = Check.MinMax(App.State.Statistic.ASCsFinished * 2, 0, 50);

            labelStyle.fontStyle = FontStyle.Normal;
            foreach (var spaceDimElement in App.State.SpaceDim.Elements)
            {
                labelStyle.fontSize = FontSize(16);

                var info = spaceDimElement.Description;
                var name = spaceDimElement.Name;
                // The colour is saved so that the red used for a locked element can be restored
                // after its bar is drawn. Without this, the red would carry over to the next
                // element and to other screens.
                var oldColor = GuiBase.FontColorProgressbar;
                if (!spaceDimElement.IsUnlocked(App.State))
                {
                    GuiBase.FontColorProgressbar = Color.red;
                    // The unlock level is the element's enum value times 5. Example: a type with
                    // value 3 reads "Unlocks at P.Baal V 15".
                    info = "Unlocks at P.Baal V " + (((int) spaceDimElement.Type) * 5) +
                           "\n" + info;

                    name = "(l) " + name;
                }

                if (spaceDimElement.Type == SpaceDimTypes.SelfReplicatingAI)
                {
                    // Fills the NEXTBP placeholder in the description with the time left until the
                    // next generation. This is 3,600,000 ms (one hour) minus the elapsed timer.
                    info = info.Replace("NEXTBP",
                        "\nNext Baal Power generation: " +
                        (3600000 - App.State.Statistic.BlackHoleGPTimer)
                        .MsToGuiText());
                }

                CreateProgressBar(currentMarginTop, spaceDimElement.getPercent().Double,
                    name,
                    info, GuiBase.progressBg, GuiBase.progressFgGreen);

                GuiBase.FontColorProgressbar = oldColor;

                labelStyle.fontSize = FontSize(18);

                // The parenthesised extra count is appended to the level text for display only.
                string level = spaceDimElement.Level.CommaFormatted;

                if (extraALc > 0)
                {
                    level += " (" + extraALc.GuiText + ")";
                }
                GUI.Label(new Rect(Width(210f), Height(currentMarginTop), Width(100f), Height(30f)), level,
                    labelStyle);
                GUI.Label(new Rect(Width(370f), Height(currentMarginTop), Width(100f), Height(30f)),
                    spaceDimElement.LightClones.CommaFormatted, labelStyle);
                
                if (App.CurrentPlatform == Platform.Android)
                {
                    // The element is copied into a local so that each popup callback, which runs
                    // later, writes to the element whose button was pressed.
                    var ele = spaceDimElement;
                    var inputStyleNa = skin.textField;
                    var inputStyle = skin.textField;

                    if (GUI.Button(new Rect(Width(305), Height(currentMarginTop), Width(55), Height(25)), ele.NextAt.ToString(), inputStyleNa))
                    {
                        // On this path the values are written only when the popup is confirmed.
                        // The value is converted with ToInt and is limited to int.MaxValue in the
                        // popup.
                        ShowNumberInput("Next at for " + ele.Name, ele.NextAt, int.MaxValue,
                            x =>
                            {
                                ele.NextAt = x.ToInt();
                            }, true);

                    }


                    if (GUI.Button(new Rect(Width(485), Height(currentMarginTop), Width(45), Height(25)), ele.SpreadRatio.ToString(), inputStyle))
                    {
                        ShowNumberInput("Spread ratio for " + ele.Name, ele.SpreadRatio, int.MaxValue,
                            x =>
                            {
                                ele.SpreadRatio = x.ToInt();
                            }, true);

                    }
                }
                else
                {
                    // Any minus sign anywhere in the text turns NextAt into -1. Otherwise TryParse
                    // writes the number, or 0 when the text does not parse, such as an empty
                    // field.
                    string nextAt = GUI.TextField(new Rect(Width(305f), Height(currentMarginTop), Width(55f), Height(25f)), spaceDimElement.NextAt.ToString());
                    if (nextAt.Contains("-"))
                    {
                        spaceDimElement.NextAt = -1;
                    }
                    else
                    {
                        int.TryParse(nextAt, out spaceDimElement.NextAt);
                    }

                    // Parsed the same way as NextAt. The -1 this produces is then raised to 0 by
                    // the check below.
                    string spreadRatio = GUI.TextField(new Rect(Width(485), Height(currentMarginTop), Width(45), Height(25)), spaceDimElement.SpreadRatio.ToString());
                    if (spreadRatio.Contains("-"))
                    {
                        spaceDimElement.SpreadRatio = -1;
                    }
                    else
                    {
                        int.TryParse(spreadRatio, out spaceDimElement.SpreadRatio);
                    }
                }

                // Keeps the spread ratio at zero or above on both platforms. NextAt has no such
                // floor, so a value of -1 stays.
                if (spaceDimElement.SpreadRatio < 0) spaceDimElement.SpreadRatio = 0;
                // The + and - buttons move LightClonesToUse clones into or out of this element.
                // The amount comes from the header, after the clamp above.
                if (GUI.Button(new Rect(Width(540f), Height(currentMarginTop), Width(40f), Height(30f)), "+"))
                {
                    spaceDimElement.AddClones(App.State, App.State.GameSettings.LightClonesToUse);
                }
                if (GUI.Button(new Rect(Width(590f), Height(currentMarginTop), Width(40f), Height(30f)), "-"))
                {
                    spaceDimElement.RemoveClones(App.State, App.State.GameSettings.LightClonesToUse);
                }

                // Each element row is 35 units high. Rows are placed by this running offset, not
                // by an index.
                currentMarginTop += 35;
            }

            // Rows start at 180, so n elements end at 180 + 35n. Subtracting 185 gives a content
            // height of 35n − 5. Example: 20 elements give 695.
            ScrollViewHeight = currentMarginTop - 185;

            // Closes the scroll view before the group, in the reverse order of opening.
            GUI.EndScrollView();

            GUI.EndGroup();
        }

        /// <summary>
        /// Lists every bonus in two columns with tooltips. The left column runs down from
        /// marginTop. Then marginTop is reset to the saved start, and the right column is drawn at
        /// x 350.
        /// </summary>
        private void ShowStats(int marginTop, GUIStyle labelStyle)
        {
            if (GUI.Button(new Rect(Width(575f), Height(marginTop), Width(80f), Height(30f)), "Back"))
            {
                ShouldShowStats = false;
            }

            labelStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(Width(30f), Height(marginTop), Width(500f), Height(30f)), new GUIContent("Stats from all SpaceDim elements", ""));
            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;

            marginTop += 50;

            var elements = App.State.SpaceDim;
            // Keeps the top of the first row so the second column can start level with the first.
            var currentMarginTop = marginTop;
            var marginLeft = 30;
            // BonusTBS is shown as stored. Most rows below show a multiplier as its gain in
            // percent: (m × 100 − 100). Example: 1.25 reads 25%.
            AddStatsLine(ref marginTop, marginLeft, "Bonus % TBS", elements.BonusTBS.ToGuiText(false, 2) + "%",
                "Increases the Critical Damage from TBS (Controlled Entropy).", labelStyle);

            AddStatsLine(ref marginTop, marginLeft, "Creating Speed", (elements.MultiCreationSpeed * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases your creating speed (Quantum Genesis).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Div Gen Worker", (elements.MultiDivGenWorker * 100 - 100).ToGuiText(false, 2) + "%",
                "A worker clone adds more stones to the divinity generator in the same time. This means you need less of them to reach the cap and max cap (Fusion Torch).", labelStyle);
            // Shown as DivGenMaxPercent minus 400. Example: 450 reads 50%.
            AddStatsLine(ref marginTop, marginLeft, "Max % for Div Gen", (elements.DivGenMaxPercent - 400).ToGuiText(false, 2) + "%",
                "Increase of the maximum the divinity generator can output with worker clones (Fusion Retrofitting).", labelStyle);
            // ExtraGodPowerUBs and BaalPowerPerHour are shown unconverted, without the multiplier
            // subtraction.
            AddStatsLine(ref marginTop, marginLeft, "God Power from UBs", (elements.ExtraGodPowerUBs).ToGuiText(false, 2) + "%",
                "Increases the god power Ultimate Beings V1 will drop when you defeat them. If it is less than 100%, it has a X% chance to drop one more god power (Dyson Harvester).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Pet Dungeon Exp", (elements.MultiPetDungeonExp * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the experience your pets gain in dungeons (Hive Mind).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Dungeon Drop rate", (elements.MultiDungeonDropRate * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the drop rate of what you find in dungeons (Timeline Manipulation).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Building Speed", (elements.MultiBuildSpeed * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases your building speed (Assembly Matrix).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Black Holes God Power", (elements.MultiBlackHoles * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the passive GP generation from black holes (Wormhole Network).", labelStyle);

            AddStatsLine(ref marginTop, marginLeft, "Damage vs UBV4s", (elements.MultiUBV4Damage * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the damage you do against Ultimate Beings V4 (Dimension Beamer).", labelStyle);

            // Start the right column at the same height as the left one.
            marginTop = currentMarginTop;
            marginLeft = 350;
            AddStatsLine(ref marginTop, marginLeft, "Crystal Power", (elements.MultiCrystalPower * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the effect of your Crystal Power (Focusing Amplifier).", labelStyle);

            AddStatsLine(ref marginTop, marginLeft, "Baal Power drop", (elements.MultiBaalPower * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the Baal Power you get from P.Baals (Expanded Awareness).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Might Speed", (elements.MultiMightSpeed * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the Might leveling speed (Recursive Memory).", labelStyle);

            AddStatsLine(ref marginTop, marginLeft, "Pet Feeding", (elements.MultiPetFeeding * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the growth your pets get from feeding (Gene Splicing).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Time Multiplier", (elements.MultiTimeMultiplier * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the passive multiplier increase you get every 30 minutes (Hyperlane Engine).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Pet Stones Campaigns", (elements.MultiPetStones * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the pet stones you get from item campaigns (Substrate Analysis).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Equipped Crystals", (elements.MultiEquippedCrystals * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the stats you get from equipped crystals (Sentient Lattice).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Creation Count", (elements.MultiCreationCount * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases your creation count (Matter Compiler).", labelStyle);
            AddStatsLine(ref marginTop, marginLeft, "Pet Stats", (elements.MultiPetStats * 100 - 100).ToGuiText(false, 2) + "%",
                "Increases the stats your pet gain from growth (Symbiotic Link).", labelStyle);
            // This is the only row without a percent sign.
            AddStatsLine(ref marginTop, marginLeft, "Baal Power per hour", (elements.BaalPowerPerHour).ToGuiText(false, 2),
                "Generates baal power every hour. If it is less than 1, then in multiple hours (Self Replicating AI).", labelStyle);
        }

        /// <summary>
        /// Draws a name and value pair, each with the same tooltip, then moves marginTop down 23
        /// through the ref parameter. It also returns the new top, but the callers here use only
        /// the ref update.
        /// </summary>
        private int AddStatsLine(ref int marginTop, int marginLeft, string name, string score, string info,
            GUIStyle labelStyle)
        {
            int currentHeight = 30;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(170f), Height(currentHeight)), new GUIContent(name, info));
            labelStyle.alignment = TextAnchor.UpperRight;
            GUI.Label(new Rect(Width(marginLeft + 170), Height(marginTop), Width(100f), Height(currentHeight)), new GUIContent(score, info));
            labelStyle.alignment = TextAnchor.UpperLeft;

            marginTop = marginTop + 23;

            return marginTop;
        }

        /// <summary>
        /// Draws the light clone shop. In the SDRC challenge it offers one trade for all Baal Power
        /// at a 1:1 rate and returns early. Otherwise it shows up to three offers, priced by the
        /// SpaceDim cost methods, along with the cost-reset control.
        /// </summary>
        private void ShowBuyLightClones(int marginTop, GUIStyle labelStyle)
        {
            if (GUI.Button(new Rect(Width(575f), Height(marginTop), Width(80f), Height(30f)), "Back"))
            {
                ShouldShowBuy = false;
            }

            GUI.Label(new Rect(Width(25f), Height(marginTop), Width(650f), Height(30f)), new GUIContent("Buy Light Clones", ""));
            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;
            labelStyle.alignment = TextAnchor.UpperLeft;

            marginTop += 50;

            // Only with at least 1 Baal Power is the whole amount offered. The bonus line appears
            // only once LCCFinished is above 0. GetExtraLightClones is called either way.
            if (App.State.Statistic.Challenge == ChallengeType.SDRC)
            {
                if (App.State.HomePlanet.BaalPower >= 1)
                {
                    marginTop += 40;
                    string extraLc = "";
                    CDouble possibleExtra = App.State.SpaceDim.GetExtraLightClones(App.State, App.State.HomePlanet.BaalPower);
                    if (App.State.Statistic.LCCFinished > 0)
                    {
                        extraLc = "\n+ " + possibleExtra.ToGuiText(false, 2) + " Bonus LC.";
                    }
                    GUI.Label(new Rect(Width(25f), Height(marginTop), Width(400f), Height(50f)), "You can buy " + App.State.HomePlanet.BaalPower + " Light Clones for " + App.State.HomePlanet.BaalPower + " Baal Power" + extraLc, labelStyle);

                    if (GUI.Button(new Rect(Width(450f), Height(marginTop), Width(70f), Height(30f)), "Buy"))
                    {
                        App.State.SpaceDim.BuyLightClones(App.State, App.State.HomePlanet.BaalPower);
                    }
                }

                marginTop += 50;

                GUI.Label(new Rect(Width(25f), Height(marginTop), Width(630f), Height(80f)), "You have " + App.State.HomePlanet.BaalPower + " Baal Power." , labelStyle);
                return;
            }

            GUI.Label(new Rect(Width(25f), Height(marginTop), Width(630f), Height(100f)), new GUIContent("The first 500 you buy cost 1 Baal Power each, the second 500 cost 2 Baal Power and so on. You can reset the cost to 1 with the reset button. You get one reset from your daily free draw and can save them up until you use them.", ""));

            marginTop += 50;

            // The current price of one clone. It decides whether the single purchase is offered
            // and whether the Reset button is shown. It is also used to price the fallback bulk
            // offer below.
            var oneLcCost = (CDouble)App.State.SpaceDim.CostForOneLightClone();
            if (App.State.HomePlanet.BaalPower >= oneLcCost)
            {
                marginTop += 35;
                GUI.Label(new Rect(Width(25f), Height(marginTop), Width(400f), Height(30f)), "You can buy 1 Light Clone for " + oneLcCost + " Baal Power", labelStyle);

                if (GUI.Button(new Rect(Width(450f), Height(marginTop), Width(70f), Height(30f)), "Buy"))
                {
                    App.State.SpaceDim.BuyLightClones(App.State, 1);
                }
            }
            else
            {
                marginTop += 35;
                GUI.Label(new Rect(Width(25f), Height(marginTop), Width(400f), Height(30f)), "You don't have enough Baal Power.", labelStyle);
            }

            // The number of clones that brings the owned count up to the next multiple of 100.
            // Example: 1234 owned gives 1234 % 100 = 34, and 100 − 34 = 66, which makes 1300. An
            // exact multiple such as 1200 gives a full 100.
            CDouble increaseAmount = (CDouble)(100 - App.State.SpaceDim.LightClones.ToInt() % 100);
            CDouble increasePrice = (CDouble)App.State.SpaceDim.CostForX(increaseAmount);
            if (App.State.HomePlanet.BaalPower >= increasePrice)
            {
                marginTop += 35;
                string extraLc = "";
                CDouble possibleExtra = App.State.SpaceDim.GetExtraLightClones(App.State, increaseAmount);
                if (App.State.Statistic.LCCFinished > 0)
                {
                    extraLc = "\n+ " + possibleExtra.ToGuiText(false, 2) + " Bonus LC.";
                }
                GUI.Label(new Rect(Width(25f), Height(marginTop), Width(400f), Height(50f)), "You can buy " + increaseAmount + " Light Clones for " + increasePrice.GuiText + " Baal Power" + extraLc, labelStyle);

                if (GUI.Button(new Rect(Width(450f), Height(marginTop), Width(70f), Height(30f)), "Buy"))
                {
                    App.State.SpaceDim.BuyLightClones(App.State, increaseAmount);
                }
            }

            // The pair holds a clone count as Key and its Baal Power cost as Value. It is offered
            // when affordable.
            var nextIncrease = App.State.SpaceDim.CountUntilNextIncrease();
            if (App.State.HomePlanet.BaalPower >= nextIncrease.Value)
            {
                string extraLc = "";
                CDouble possibleExtra = App.State.SpaceDim.GetExtraLightClones(App.State, nextIncrease.Key);
                if (App.State.Statistic.LCCFinished > 0)
                {
                    extraLc = "\n+ " + possibleExtra.ToGuiText(false, 2) + " Bonus LC.";
                }
                marginTop += 40;
                GUI.Label(new Rect(Width(25f), Height(marginTop), Width(400f), Height(50f)), "You can buy " + nextIncrease.Key + " Light Clones for " + nextIncrease.Value + " Baal Power" + extraLc, labelStyle);

                if (GUI.Button(new Rect(Width(450f), Height(marginTop), Width(70f), Height(30f)), "Buy"))
                {
                    App.State.SpaceDim.BuyLightClones(App.State, nextIncrease.Key);
                }
            }
            else if (App.State.HomePlanet.BaalPower >= (oneLcCost * 2))
            {
                CDouble possibleClones = App.State.SpaceDim.GetPossibleClones(App.State.HomePlanet.BaalPower);
                string extraLc = "";
                CDouble possibleExtra = App.State.SpaceDim.GetExtraLightClones(App.State, possibleClones);
                if (App.State.Statistic.LCCFinished > 0)
                {
                    extraLc = "\n+ " + possibleExtra.ToGuiText(false, 2) + " Bonus LC.";
                }
                marginTop += 40;
                GUI.Label(new Rect(Width(25f), Height(marginTop), Width(400f), Height(50f)), "You can buy " + possibleClones.GuiText + " Light Clones for " + (possibleClones * oneLcCost).GuiText + " Baal Power" + extraLc, labelStyle);

                if (GUI.Button(new Rect(Width(450f), Height(marginTop), Width(70f), Height(30f)), "Buy"))
                {
                    App.State.SpaceDim.BuyLightClones(App.State, possibleClones);
                }
            }

            marginTop += 50;
            GUI.Label(new Rect(Width(25f), Height(marginTop), Width(630f), Height(80f)), "You bought " + App.State.SpaceDim.LightClonesBoughtSinceReset.GuiText + " Light Clones since the last reset. One Light Clone costs " + oneLcCost.GuiText + " Baal Power.\nYou have " + App.State.HomePlanet.BaalPower + " Baal Power.", labelStyle);
            marginTop += 65;

            GUI.Label(new Rect(Width(25f), Height(marginTop), Width(400f), Height(30f)), "Resets available: " + App.State.SpaceDim.LightCloneResets.GuiText, labelStyle);
            // The Reset button shows only while one clone costs more than 1. At a cost of 1 there
            // is nothing to reset.
            if (oneLcCost > 1)
            {
                if (GUI.Button(new Rect(Width(250f), Height(marginTop), Width(70f), Height(30f)), new GUIContent("Reset", "Resets the cost to 1 Baal Power for 1 Light Clone. You can get more resets from the daily free draw.")))
                {
                    // Checked before the dialog opens, so the player gets a toast instead of a
                    // dialog when no resets are left.
                    if (App.State.SpaceDim.LightCloneResets <= 0)
                    {
                        ShowToast("You don't have any resets!");
                        return;
                    }

                    // The confirm callback runs later, when the dialog is answered. It therefore
                    // checks the reset count again at that moment before spending one. The cancel
                    // action does nothing.
                    ShowDialog("Reset cost", "Do you want to reset the cost to 1? You still have " + App.State.SpaceDim.LightCloneResets.GuiText + " resets.",
                        () =>
                        {
                            if (App.State.SpaceDim.LightCloneResets <= 0)
                            {
                                ShowToast("You don't have any resets!");
                                return;
                            }

                            App.State.SpaceDim.LightCloneResets--;
                            // Clearing the purchase count since the last reset is what the dialog
                            // presents as setting the cost back to 1.
                            App.State.SpaceDim.LightClonesBoughtSinceReset = 0;
                        }, () => { });
                }
            }
        }
    }

}
