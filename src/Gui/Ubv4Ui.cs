/*
 * Draws the Ultimate Beings V4 screen with Unity's immediate-mode GUI, so Show runs again on every
 * GUI pass and rebuilds the whole panel from the shared battle object and the game state. Init
 * copies the battle from the state and sorts the qualifying pets into class lists; Show and
 * SelectPet read those lists to decide whether the fight is unlocked. Show then either draws the
 * requirements list, the fight controls, or the pet picker, depending on the fields IndexToSelect,
 * showInfo, showLog and showStats, which persist between passes. AddSelectButton draws the 18 pet
 * slots and, when one is clicked, SelectPet writes the chosen pet into Battle.SelectedPets under
 * that slot index and calls Init again.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public class Ubv4Ui : GuiBase
    {
        /// <summary>
        /// Rebuilds the per-class pet lists from scratch and must run before Show relies on them;
        /// SelectPet calls it again after every add or remove so the counts stay current.
        /// </summary>
        public void Init(GameState state)
        {
            // New lists are made rather than cleared, so any earlier reference to an old list
            // keeps its stale contents.
            Defenders = new List<Pet>();
            Assassins = new List<Pet>();
            Supporter = new List<Pet>();
            Mages = new List<Pet>();
            Others = new List<Pet>();


            // The battle is taken from the state, so any clone or pet change made through this
            // screen lands on the state's battle object.
            Battle = state.UBV4Battle;
            foreach (var pet in state.Ext.AllPets)
            {
                // Every pet's flag is reset before sorting, whether or not it qualifies; SelectPet
                // offers only pets whose flag is false.
                pet.SelectedForUBV4 = false;
                // Only unlocked pets with dungeon level 50 or more count. For example, a level 49
                // mage is left out of Mages and so cannot help reach the two mages that Show
                // demands.
                if (pet.IsUnlocked && pet.Dungeon.Level >= 50)
                {
                    if (pet.Dungeon.Class.Type == PetClasses.Defender)
                    {
                        Defenders.Add(pet);
                    }
                    else if (pet.Dungeon.Class.Type == PetClasses.Assassin)
                    {
                        Assassins.Add(pet);
                    }
                    else if (pet.Dungeon.Class.Type == PetClasses.Supporter)
                    {
                        Supporter.Add(pet);
                    }
                    else if (pet.Dungeon.Class.Type == PetClasses.Mage)
                    {
                        Mages.Add(pet);
                    }
                    else
                    {
                        // Any class not matched above goes here; Show's unlock test never reads
                        // this list.
                        Others.Add(pet);
                    }

                }

            }

            // Battle.Init runs after the flags were reset, so it sees every pet with
            // SelectedForUBV4 false at that moment.
            Battle.Init(state);

        }


        /// <summary>
        /// Single shared instance that the rest of the GUI uses to draw this screen.
        /// </summary>
        public static Ubv4Ui Instance = new Ubv4Ui();

        private BattleUBV4 Battle = new BattleUBV4();
        private List<Pet> Defenders = new List<Pet>();
        private List<Pet> Assassins = new List<Pet>();
        private List<Pet> Supporter = new List<Pet>();
        private List<Pet> Mages = new List<Pet>();
        private List<Pet> Others = new List<Pet>();
        /// <summary>
        /// These three flags choose the alternate pages; while any is true, Show hands drawing to
        /// ShowInfo and skips the fight panel.
        /// </summary>
        private bool showInfo = false;
        private bool showLog = false;
        private bool showStats = false;


        /// <summary>
        /// Static, so the scroll offset is shared by the log, stats and info pages and is kept when
        /// switching between them.
        /// </summary>
        private static Vector2 ScrollPosition = Vector2.zero;
        /// <summary>
        /// Static running y position; Show sets it as it lays out rows, and ShowInfo and
        /// AddSelectButton read the value current at their call.
        /// </summary>
        private static int MarginTop;
        /// <summary>
        /// Slot index (0 to 17) whose picker is open, or -1 when no picker is shown; it outlives a
        /// single GUI pass so the picker stays open.
        /// </summary>
        private int IndexToSelect = -1;
        private PetClasses ClassToSelect;
        /// <summary>
        /// Position in Battle.Results of the log entry shown; ShowInfo clamps it to the list range
        /// on every pass.
        /// </summary>
        private int ResultIndex = 0;
        /// <summary>
        /// Scroll content height worked out at the end of SelectPet and used when the picker is
        /// drawn on the following pass.
        /// </summary>
        private int SvHeight = 0;
        private Vector2 PetsScrollPosition;

        /// <summary>
        /// Lays out the screen from top to bottom on every GUI pass; each early return first calls
        /// GUI.EndGroup to close the BeginGroup opened at its start.
        /// </summary>
        public void Show()
        {
            

            // Coordinates inside the group are relative to its top left corner, and Width and
            // Height scale them.
            GUI.BeginGroup(new Rect(Width(280), Height(110), Width(670), Height(480)));
            GUI.Box(new Rect(Width(10), Height(0), Width(660), Height(80)), "");


            // While clone editing is active, only the clone buttons are drawn inside the top box.
            if (MainUi.Instance.ShouldShowCloneEdit)
            {
                AreaCloneButtons.Show(false);
                GUI.EndGroup();
                return;
            }
            GUI.Box(new Rect(Width(10), Height(85), Width(660), Height(395)), "");
            // These are the skin's shared styles, so the font, alignment and colour set below also
            // apply to every later label and button drawn with them.
            GUIStyle labelStyle = GUI.skin.GetStyle("Label");
            GUIStyle buttonStyle = GUI.skin.GetStyle("Button");
            
            // MarginTop goes 5, then 45 for the title row, then 95 for the button row, which is
            // the y that ShowInfo uses for its own header.
            MarginTop = 5;
            int marginLeft = 25;

            labelStyle.alignment = TextAnchor.MiddleLeft;
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.fontSize = FontSize(18);
            PlanetUi.ToolbarIntPlanet = GUI.Toolbar(new Rect(Width(320), Height(45), Width(330), Height(25)), PlanetUi.ToolbarIntPlanet, PlanetUi.ToolbarStringsPlanet);

            MarginTop += 40;
            GUI.Label(new Rect(Width(30), Height(MarginTop), Width(200), Height(30)), "Ultimate Beings V4");
            MarginTop += 50;
            labelStyle.alignment = TextAnchor.UpperLeft;
            labelStyle.fontSize = FontSize(16);
            buttonStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;
            string buttonText = "V4 Info";
            // On any alternate page the same button reads Back.
            if (showInfo || showLog || showStats)
            {
                buttonText = "Back";
            }
            // The info button is hidden while a pet picker is open.
            if (IndexToSelect == -1)
            {
                if (GUI.Button(new Rect(Width(560), Height(MarginTop), Width(80), Height(30)), buttonText))
                {
                    // Back leaves the log first, then the stats page, and only otherwise toggles
                    // the info page, so each press steps back one page.
                    if (showLog == true)
                    {
                        showLog = false;
                    }
                    else if (showStats == true)
                    {
                        showStats = false;
                    }
                    else
                    {
                        showInfo = !showInfo;
                    }
                    
                }
            }
            if (showInfo || showLog || showStats)
            {
                ShowInfo();
                GUI.EndGroup();
                return;
            }
            // The fight counts as unlocked only if the battle allows it and there are at least two
            // qualifying defenders, assassins, supporters and mages; Others is not tested.
            bool isUnlocked = Battle.IsUnlocked(App.State);
            if (Defenders.Count < 2 || Assassins.Count < 2 || Supporter.Count < 2 || Mages.Count < 2)
            {
                isUnlocked = false;
            }
            if (!isUnlocked)
            {
                if(IndexToSelect == -1)
                {
                    // While the fight is locked, any shadow clones assigned to the battle are
                    // handed back on every pass by subtracting the full count.
                    if(Battle.Clones > 0)
                    {
                        Battle.ChangeClones(Battle.Clones * -1);
                    }
                  

                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(600), Height(30)), "To fight against Ultimate Beings V4 you need:");
                    MarginTop += 22;

                    // Each requirement line is coloured red or green by checking the state just
                    // before the label is drawn, so the list updates as the player progresses.
                    if (App.State.SpaceDim.Elements[9].TotalLevel < 50)
                    {
                        labelStyle.normal.textColor = Color.red;
                    }
                    else
                    {
                        labelStyle.normal.textColor = Color.green;
                    }

                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(600), Height(30)), "- Dimension Beamer level 50 or more.");
                    MarginTop += 22;

                    // FirstOrDefault can return null, and the null case is shown as unmet instead
                    // of being dereferenced.
                    Might blackHole = App.State.AllMights.FirstOrDefault(x => x.TypeEnum == Might.MightType.black_hole);

                    if (blackHole == null || blackHole.TotalLevel(App.State) < 100)
                    {
                        labelStyle.normal.textColor = Color.red;
                    }
                    else
                    {
                        labelStyle.normal.textColor = Color.green;
                    }

                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(600), Height(30)), "- Black Hole + Might level 100 or more.");
                    MarginTop += 22;

                    if (App.State.SpaceDim.LightClones < 20000)
                    {
                        labelStyle.normal.textColor = Color.red;
                    }
                    else
                    {
                        labelStyle.normal.textColor = Color.green;
                    }

                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(600), Height(30)), "- 20.000 Light Clones or more.");
                    MarginTop += 22;

                    if (App.State.Clones.MaxShadowClones < 10000000)
                    {
                        labelStyle.normal.textColor = Color.red;
                    }
                    else
                    {
                        labelStyle.normal.textColor = Color.green;
                    }

                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(600), Height(30)), "- 10 million Clones or more.");
                    MarginTop += 22;

                    if (Defenders.Count < 2 || Assassins.Count < 2 || Supporter.Count < 2 || Mages.Count < 2)
                    {
                        labelStyle.normal.textColor = Color.red;
                    }
                    else
                    {
                        labelStyle.normal.textColor = Color.green;
                    }

                    // This label is 50 high and the next step is 44 rather than 22, leaving room
                    // for the text to wrap onto a second line.
                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(600), Height(50)), "- At least 2 defender, 2 assassins, 2 mages and 2 supporter pets with each dungeon level 50+.");
                    MarginTop += 44;

                    // Only the last entry of the V2 list is checked to decide that all V2 beings
                    // are beaten.
                    if (App.State.HomePlanet.UltimateBeingsV2.Last().IsDefeated == false)
                    {
                        labelStyle.normal.textColor = Color.red;
                    }
                    else
                    {
                        labelStyle.normal.textColor = Color.green;
                    }
                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(600), Height(30)), "- All Ultimate Beings V2 have to be defeated.");
                    // The colour is put back because the label style is shared, so red or green
                    // would otherwise carry over to later labels.
                    labelStyle.normal.textColor = Gui.MainColor;
                }

            }

            AreaCloneButtons.Show(false);

            // The body of the panel always starts at y 100, whatever the requirements block added.
            MarginTop = 100;

            // When a slot picker is open it takes the place of the fight controls; the +130 pushes
            // the slot rows below it.
            if (IndexToSelect != -1)
            {
                SelectPet(ClassToSelect, IndexToSelect, MarginTop);
                MarginTop += 130;
            }
            else
            {
                if (isUnlocked)
                {

                    if (!Battle.AllBeaten)
                    {
                        // The bar shows the HP percentage the current being has left, with its
                        // name and description as text.
                        CreateProgressBar(marginLeft, MarginTop, 200, 32, Battle.UBHPPercentLeft.Double, Battle.UBName, Battle.Description(), progressBg, progressFgRed);
                    }
                    else
                    {
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(250), Height(60)), new GUIContent("Congratulations!\nAll Ultimate Beings V4 are beaten.", ""));
                    }
                    

                    // The log button is drawn only when there is at least one result, so the log
                    // page is never opened on an empty list from here.
                    if (Battle.Results.Count > 0 && GUI.Button(new Rect(Width(marginLeft + 210), Height(MarginTop), Width(120), Height(30)),new GUIContent( "Battle Log","Shows the log of the last battles.")))
                    {
                        showLog = true;
                    }
                }

                MarginTop += 35;
                if (!Battle.AllBeaten)
                {
                    // The stats are computed once on click and then shown as text by ShowInfo;
                    // they are not recomputed on each pass.
                    if (GUI.Button(new Rect(Width(marginLeft + 520), Height(MarginTop), Width(110), Height(30)), new GUIContent("Show Stats", "This will calculate the stats of your current set light clones and pet compared to " + Battle.UBName + ".")))
                    {
                        Battle.CalculateStats(App.State);
                        showStats = true;
                    }

                    // TotalDuration is in milliseconds; for example 900000 ms / 1000 / 60 gives 15
                    // minutes in the tooltips.
                    long fightMins = App.State.UBV4Battle.TotalDuration / 1000 / 60;
                    if (Battle.IsFighting)
                    {
                        if (GUI.Button(new Rect(Width(marginLeft + 210), Height(MarginTop), Width(120), Height(30)), new GUIContent("Cancel Fight", "Canceling the fight will give no reward and if you want to start the fight again, the timer will count down from " + fightMins.ToString() + " minutes again.")))
                        {
                            // The first callback cancels and marks every SpaceDim element to
                            // refresh its text, since the battle's clones affect what those
                            // elements show; the second does nothing.
                            GuiBase.ShowDialog("Cancel fight", "Do you want to cancel the fight? If you start it again, you will need to wait for the full " + fightMins.ToString() + " minutes again.",
                            () =>
                            {
                                Battle.CancelFighting();
                                foreach (SpaceDimElement element in App.State.SpaceDim.Elements)
                                {
                                    element.ShouldUpdateText = true;
                                }
                            },
                            () =>
                            {
                                return;
                            },
                            "Yes",
                            "No",
                            false,
                            false);
                        }
                        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(200), Height(50)), new GUIContent("Time until result: " + Conv.MsToGuiText(Battle.TimeUntilFight, true)));
                    }
                    else if (isUnlocked)
                    {

                        // Start Fight appears only when unlocked and idle; a running fight shows
                        // Cancel Fight in the same spot instead.
                        if (GUI.Button(new Rect(Width(marginLeft + 210), Height(MarginTop), Width(120), Height(30)), new GUIContent("Start Fight", "Each fight will take " + fightMins.ToString() + " minutes and you can't remove or add any clones until the fight is finished.")))
                        {
                            List<Pet> defenders = new List<Pet>();
                            List<Pet> assassins = new List<Pet>();
                            List<Pet> supporters = new List<Pet>();
                            List<Pet> mages = new List<Pet>();
                            List<Pet> others = new List<Pet>();
                            // Slot indices follow the two rows of buttons drawn below: 0 to 2
                            // defenders, 3 to 5 assassins, 9 to 11 supporters, 12 to 14 mages, and
                            // 6 to 8 and 15 to 17 others.
                            foreach (UBV4Pet ubPet in Battle.SelectedPets)
                            {
                                if (ubPet.Index < 3)
                                {
                                    defenders.Add(ubPet.Pet);
                                }
                                else if (ubPet.Index < 6)
                                {
                                    assassins.Add(ubPet.Pet);
                                }
                                else if (ubPet.Index >= 9 && ubPet.Index < 12)
                                {
                                    supporters.Add(ubPet.Pet);
                                }
                                else if (ubPet.Index >= 12 && ubPet.Index < 15)
                                {
                                    mages.Add(ubPet.Pet);
                                }
                                else
                                {
                                    others.Add(ubPet.Pet);
                                }
                            }

 

                            // Starting needs 10 million shadow clones in the battle and at least
                            // two pets in each of the five groups, including others; otherwise
                            // only a toast is shown and nothing starts.
                            if (Battle.Clones < 10000000 || assassins.Count < 2 || defenders.Count < 2 || supporters.Count < 2 || mages.Count < 2 || others.Count < 2)
                            {
                                GuiBase.ShowToast("You need to use at least 10 million shadow clones, 20k light clones and 2 pets in every category before you can start a fight!");
                            }
                            else
                            {
                                // The current clone count is saved as the target before the fight
                                // starts.
                                Battle.ClonesTarget = Battle.Clones;
                                Battle.StartFighting();
                            }
                            
                            // The elements are told to refresh on every click, whether or not the
                            // fight started.
                            foreach(SpaceDimElement element in App.State.SpaceDim.Elements)
                            {
                                element.ShouldUpdateText = true;
                            }
                        }
                    }
                }
                if (isUnlocked)
                {
                    // Drawn at MarginTop - 35, on the row of the progress bar and log button.
                    GUI.Label(new Rect(Width(marginLeft + 350), Height(MarginTop - 35), Width(80), Height(25)), new GUIContent("Stop at", "Until which UBV4 the auto progress should fight until it stops. 5 or higher means it tries to fight all."));
                    if (App.CurrentPlatform == Platform.Android)
                    {
                        GUIStyle tFieldStyl = Gui.ChosenSkin.textField;

                        if (GUI.Button(new Rect(Width(marginLeft + 430), Height(MarginTop - 35), Width(50), Height(25)), App.State.GameSettings.UBV4AutoStop.ToString(), tFieldStyl))
                        {
                            // On Android a number dialog is used; values below 1 are raised to 1
                            // but not capped here, unlike the desktop path.
                            ShowNumberInput("Until which UBV4 the auto progress should fight. 5 means it tries to fight all.", App.State.GameSettings.UBV4AutoStop, 5, x =>
                            {
                                App.State.GameSettings.UBV4AutoStop = x.ToInt();
                                if (App.State.GameSettings.UBV4AutoStop < 1)
                                {
                                    App.State.GameSettings.UBV4AutoStop = 1;
                                }
                            });
                        }
                    }
                    else
                    {
                        // The text field is parsed on every pass with 0 as the fallback;
                        // non-positive results are ignored, so typing letters or clearing the
                        // field keeps the old value, and anything above 5 is capped to 5.
                        int result = Conv.StringToInt(GUI.TextField(new Rect(Width(marginLeft + 430), Height(MarginTop - 35), Width(50), Height(25)), App.State.GameSettings.UBV4AutoStop.ToString()), 0);
                        if (result > 0)
                        {
                            App.State.GameSettings.UBV4AutoStop = result;
                        }
                        if (App.State.GameSettings.UBV4AutoStop > 5)
                        {
                            App.State.GameSettings.UBV4AutoStop = 5;
                        }
                    }
                    // A stored 0 is treated as unset and turned into 5, meaning fight through all
                    // of them.
                    if (App.State.GameSettings.UBV4AutoStop == 0)
                    {
                        App.State.GameSettings.UBV4AutoStop = 5;
                    }
                    App.State.GameSettings.UBV4AutoProgress = GUI.Toggle(new Rect(Width(marginLeft + 350), Height(MarginTop + 5), Width(150), Height(25)), App.State.GameSettings.UBV4AutoProgress, new GUIContent("Auto Progress", "If this is on, you will automatically retry a UBV4 fight if you lose or fight the next one if you win."));

                    MarginTop += 55;
                    // The tooltip adds the current light clone multiplier, so it is computed on
                    // every pass.
                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(30)), new GUIContent("Light Clones", "Light clones will take the stats of all your selected pets. Each 1/5 of the used Light Clones will take the combined stats of one pet group, then fight the UBV4s as a replacement for your pets.\nLight Clone multiplier: " + Battle.GetLightClonePower(App.State).GuiText));
                    GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop), Width(150), Height(30)), new GUIContent(Battle.GetLightClones(App.State).GuiText, "You will always use all your Light Clones from the SpaceDim tab but SpaceDim won't progress if the fight is started."));

                    if (App.State.GameSettings.UBV4ManualLightClones)
                    {
                        // Clone counts may be changed only while no fight runs, or once every
                        // being is beaten.
                        if (!Battle.IsFighting || Battle.AllBeaten)
                        {
                            if (GUI.Button(new Rect(Width(marginLeft + 330), Height(MarginTop - 2), Width(30), Height(30)), "+"))
                            {
                                Battle.ChangeLightClones(App.State.GameSettings.ClonesToAddCount);
                            }

                            if (GUI.Button(new Rect(Width(marginLeft + 370), Height(MarginTop - 2), Width(30), Height(30)), "-"))
                            {
                                Battle.ChangeLightClones(App.State.GameSettings.ClonesToAddCount * -1);
                            }
                        }
                    }
                    if (!Battle.IsFighting || Battle.AllBeaten)
                    {
                        bool oldManual = App.State.GameSettings.UBV4ManualLightClones;
                        App.State.GameSettings.UBV4ManualLightClones = GUI.Toggle(new Rect(Width(marginLeft + 420), Height(MarginTop + 5), Width(150), Height(25)), App.State.GameSettings.UBV4ManualLightClones, new GUIContent("Manual Usage", "If this is on, you can manually set the light clones you use instead of automatically using all of them. In this case you can also level up space dim at the same time with leftover light clones."));

                        // When manual use is switched from on to off, every light clone given to
                        // the battle is taken back; the non-short-circuit & makes no difference
                        // here as both sides are plain bools.
                        if (!App.State.GameSettings.UBV4ManualLightClones & oldManual)
                        {
                            Battle.ChangeLightClones(Battle.LightClones * -1);
                        }
                    }

                    MarginTop += 40;
                    GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(30)), new GUIContent("Shadow Clones", "Shadow Clones will act as your hp. The more you have, the longer you will last. Light Clones will flee and the battle is lost if all Shadow Clones are dead."));
                    GUI.Label(new Rect(Width(marginLeft + 150), Height(MarginTop), Width(150), Height(30)), new GUIContent(Battle.Clones.GuiText));


                    if (!Battle.IsFighting || Battle.AllBeaten)
                    {

                        if (GUI.Button(new Rect(Width(marginLeft + 330), Height(MarginTop - 2), Width(30), Height(30)), "+"))
                        {
                            // After each change the target is reset to the new count so the two
                            // stay equal between fights.
                            Battle.ChangeClones(App.State.GameSettings.ClonesToAddCount);
                            Battle.ClonesTarget = Battle.Clones;
                        }

                        if (GUI.Button(new Rect(Width(marginLeft + 370), Height(MarginTop - 2), Width(30), Height(30)), "-"))
                        {
                            Battle.ChangeClones(App.State.GameSettings.ClonesToAddCount * -1);
                            Battle.ClonesTarget = Battle.Clones;
                        }


                    }



                }
                else
                {
                    // The locked layout skips the clone rows but still moves down so the slot rows
                    // land at the same height.
                    MarginTop += 95;
                }

                
            }
            // Two rows of three groups with three slots each; buttonIndex counts 0 to 17 across
            // them in drawing order, which is the numbering that Start Fight decodes.
            MarginTop += 45;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(30)), "Defenders");
            GUI.Label(new Rect(Width(marginLeft + 220), Height(MarginTop), Width(150), Height(30)), "Assassins");
            GUI.Label(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(150), Height(30)), "Others");

            MarginTop += 33;
            int buttonIndex = 0;
            for (int i = 0; i < 3; i++)
            {
                // Slots are 65 apart and groups 220 apart; for example the third assassin slot
                // sits at 25 + 220 + 2 * 65 = 375.
                AddSelectButton(marginLeft + i * 65, PetClasses.Defender, buttonIndex);
                buttonIndex++;
            }
            marginLeft += 220;
            for (int i = 0; i < 3; i++)
            {
                AddSelectButton(marginLeft + i * 65, PetClasses.Assassin, buttonIndex);
                buttonIndex++;
            }
            marginLeft += 220;
            for (int i = 0; i < 3; i++)
            {
                // None marks an others slot, where SelectPet lets any class be picked.
                AddSelectButton(marginLeft + i * 65, PetClasses.None, buttonIndex);
                buttonIndex++;
            }

            // Going back by two group widths returns to the left edge for the second row.
            marginLeft -= 220 * 2;
            MarginTop += 65;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(150), Height(30)), "Supporters");
            GUI.Label(new Rect(Width(marginLeft + 220), Height(MarginTop), Width(150), Height(30)), "Mages");
            GUI.Label(new Rect(Width(marginLeft + 440), Height(MarginTop), Width(150), Height(30)), "Others");
            MarginTop += 33;
            for (int i = 0; i < 3; i++)
            {
                AddSelectButton(marginLeft + i * 65, PetClasses.Supporter, buttonIndex);
                buttonIndex++;
            }
            marginLeft += 220;
            for (int i = 0; i < 3; i++)
            {
                AddSelectButton(marginLeft + i * 65, PetClasses.Mage, buttonIndex);
                buttonIndex++;
            }
            marginLeft += 220;
            for (int i = 0; i < 3; i++)
            {
                AddSelectButton(marginLeft + i * 65, PetClasses.None, buttonIndex);
                buttonIndex++;
            }
            // A scroll view is opened at the last group position and closed by GUI.EndScrollView
            // right after, with nothing drawn inside it.
            ScrollPosition = GuiBase.TouchScrollView(new Rect(Width(marginLeft), Height(MarginTop), Width(170), Height(350)), ScrollPosition, new Rect(0, Height(0), Width(130), Height(300)));
            GUI.EndScrollView();
            // Closes the group opened at the start of Show.
            GUI.EndGroup();
        }





        /// <summary>
        /// Draws one of the three alternate pages; the log wins over stats, and stats win over
        /// info, when more than one flag is set.
        /// </summary>
        private void ShowInfo()
        {
            if (showLog && Battle.Results.Count > 0)
            {
                // Delete replaces the result list with an empty one and returns at once, so the
                // indexing below never runs on the emptied list this pass.
                if (Battle.Results.Count > 0 && GUI.Button(new Rect(Width(200), Height(MarginTop), Width(100), Height(30)), new GUIContent("Delete", "Deletes all log entries.")))
                {
                    showStats = false;
                    ResultIndex = 0;
                    Battle.Results = new List<StringBuilder>();
                    return;
                }


                // Prev and Next are shown only when there is an entry in that direction.
                if (ResultIndex > 0 && Battle.Results.Count > 1 && GUI.Button(new Rect(Width(350), Height(MarginTop), Width(80), Height(30)), "Prev"))
                {
                    ResultIndex--;
                }
                if (ResultIndex < Battle.Results.Count - 1 && GUI.Button(new Rect(Width(450), Height(MarginTop), Width(80), Height(30)), "Next"))
                {
                    ResultIndex++;
                }
                // The index is clamped after the buttons so it stays valid even if Results got
                // shorter since the last pass; for example with 3 results and ResultIndex 5 it
                // becomes 2.
                if (ResultIndex > Battle.Results.Count - 1)
                {
                    ResultIndex = Battle.Results.Count - 1;
                }
                if (ResultIndex < 0)
                {
                    ResultIndex = 0;
                }


                GUI.Label(new Rect(Width(25), Height(MarginTop), Width(150), Height(30)), "Battle Log");

                

                string shownText = Battle.Results[ResultIndex].ToString();
                // The label is measured at the content width of 600 so the scroll area is exactly
                // as tall as the wrapped text.
                int height = (int)GUI.skin.label.CalcHeight(new GUIContent(shownText), Width(600));
                ScrollPosition = GuiBase.TouchScrollView(new Rect(Width(25), Height(MarginTop + 40), Width(630), Height(335)), ScrollPosition, new Rect(0, Height(0), Width(600), height));
                GUI.Label(new Rect(Width(0), Height(0), Width(600), height), new GUIContent(shownText));
                GUI.EndScrollView();
                return;
            }
            if (showStats)
            {

                // The header shows the being's current power percentage with two decimals.
                GUI.Label(new Rect(Width(25), Height(MarginTop), Width(600), Height(30)), "Calculated Stats against " + Battle.UBName + " with " + Battle.CurrentPowerPercent.ToGuiText(false, 2) + "% power.");
                

                // StatsText is the text stored by CalculateStats when Show Stats was clicked.
                string shownText = Battle.StatsText;
                int height = (int)GUI.skin.label.CalcHeight(new GUIContent(shownText), Width(600));
                ScrollPosition = GuiBase.TouchScrollView(new Rect(Width(25), Height(MarginTop + 40), Width(630), Height(335)), ScrollPosition, new Rect(0, Height(0), Width(600), height));
                GUI.Label(new Rect(Width(0), Height(0), Width(600), height), new GUIContent(shownText));
                GUI.EndScrollView();
                return;
            }
            if (showInfo)
            {
                GUI.Label(new Rect(Width(25), Height(MarginTop), Width(250), Height(30)), "Info about Ultimate Beings V4");
                

                string text = "After you had defeated all of the UBv2s, their little brothers, the UBv3s, wanted to attack you in revenge.  However, they were too weak and their step-brothers, the UBv4's overheard them and laughed: " +
                    "\r\n'Wahahah, finally these pesky Ultimate Beings V2 are gone, now nobody can protect you anymore. Finally we can start our sacrifice ritual to gain unlimited power! " +
                    "\r\nDon't worry, we will take revenge for our stepbrothers after the ritual is over.' " +
                    "\r\n\r\nAnd so the Ultimate Beings V4 sacrificed the Ultimate Beings V3 before they had any chance to do anything and obtained an almost unlimited power. Are you sure you want to fight them? If yes, so continue reading and do your best." +
                    "\r\n\r\nIn this fight, you will need Light Clones, Shadow Clones and pets. Don't worry, the pets you use here can also be used in dungeons or campaigns at the same time. Your Light Clones and Shadow Clones, however, are bound here until you cancel or win the fights." +
                    "\r\nWhile the Ultimate Beings V4 are indeed very strong, their power won't last forever and they grow weaker the more Ultimate Beings you defeat. So in general, the later you start the fight, the easier it will be." +
                    "\r\nUnlike other Ultimate Beings, they also won't recover their HP. So even if you only do little damage, you can defeat them if you keep it up." +
                    "\r\n\r\nIf you beat an UB V4 for the first time, you will be rewarded with the Pet: Black Hole Chan. It is good in everything and grows stronger the more UBs V4 you defeat. Additionally you will receive 20 God Power * Tier. This means a total of 300 God Power if you defeat all 5 of them. You can only defeat them once per rebirth." +
                    "\r\n\r\nThe fight goes like this:" +
                    "\r\nFirst you need to select at least 2 defenders, 2 assassins, 2 supporters, 2 mages, and 2 other pets with more than level 50 in dungeon levels each. It is best if you fill out all 18 slots with your best dungeon pets, though." +
                    "\r\nThen the Light Clones will copy the stats of your pets and multiply them. The more Light Clones you have, the higher the multiplier. The first 50k will give 1 multiplier each, after that they give 0.2 multiplier up to 300k, after that 0.1 up to 800k and after that 0.04 multiplier." +
                    "\r\nExample: Light Clone multi with 50k Light clones = 50k, with 200k Light Clones = 80k, with 1m Light Clones = 158k." +
                    "\r\n\r\nThey take the defense of your defenders, the attack of your assassins (melee attack), supporters (heal power) and mages (magic attack). " +
                    "\r\nThe pets in the other slots will give 10% of their stats to the other categories and also increase the defense penetration of your attacks by 1/12 % of their combined class level. If you have Bursting Knives, or Thundering Knives, their special bonus will add to the defense penetration. " +
                    "\r\n\r\nExample: You have 6 pets in others, average class level is 20 and you have one maxed Bursting Knife.\r\nThis would result in a defense penetration of 11%, which basically means Assassins do 11% of their attack as damage to the UBs V4 without it being reduced by their defense. " +
                    "\r\nMages can't penetrate their defense but they can destroy their shield. Each UBV4 will deploy a shield before the battle begins and only your mages can damage it." +
                    "\r\n\r\nYour Shadow Clones will act as HP. Your Physical HP+ Might will affect how much. Mystic Regen+ Might will increase the amount your supporters can heal. If they all die, the battle is lost. They substitute for the Light Clones, so Light Clones will never be damaged and flee once the Shadow Clones are dead." +
                    "\r\nA battle is also over if it lasts 50 turns, or if you defeat an UB V4.";

                    text += "\r\n\r\nWhen you click 'Start Fight', then you can't change anything anymore and it will always take 15 minutes for one fight. After 15 minutes you will see if you won or lost the fight. If the Auto Progress is toggled on, you will automatically try again until all of the UBs V4 are beaten. After a fight is lost, your defeated Shadow Clones will be created first, before the next fight timer begins. You never lose Light Clones, so they are always maxed.\r\n";


                // The same measuring as for the log: wrapped height at width 600 sizes the scroll
                // content.
                int height = (int)GUI.skin.label.CalcHeight(new GUIContent(text), Width(600));

                ScrollPosition = GuiBase.TouchScrollView(new Rect(Width(25), Height(MarginTop + 40), Width(630), Height(335)), ScrollPosition, new Rect(0, Height(0), Width(600), height));
                GUI.Label(new Rect(Width(0), Height(0), Width(600), height), new GUIContent(text));
                GUI.EndScrollView();
            }
        }



        /// <summary>
        /// Draws one slot button at the current MarginTop with the pet in it, if any; clicking it
        /// opens the picker for this slot unless a fight is running.
        /// </summary>
        private void AddSelectButton(int marginLeft, PetClasses petClass, int buttonIndex)
        {
            if (GUI.Button(new Rect(Width(marginLeft), Height(MarginTop), Width(60), Height(60)), ""))
            {
                // A positive CurrentDuration is treated as a fight in progress; once every being
                // is beaten, pets may be changed again.
                if (Battle.CurrentDuration > 0 && !Battle.AllBeaten)
                {
                    GuiBase.ShowToast("You can't change your pets once a fight is started. Please wait until it is finished or cancel the fight first.");
                }
                else
                {
                    // Opening the picker here sets IndexToSelect, so from the next pass Show draws
                    // the picker at y 100 instead of the fight controls.
                    SelectPet(petClass, buttonIndex, MarginTop);
                }
                
            }

            // The pet shown is the selected entry whose Index matches this slot; an empty slot
            // draws only the blank button.
            UBV4Pet ubv4Pet = Battle.SelectedPets.FirstOrDefault(x => x.Index == buttonIndex);
            if (ubv4Pet != null)
            {
                Pet pet = ubv4Pet.Pet;

                string tooltip = pet.Name + "\nHP: " + pet.Dungeon.MaxHP.GuiText;
                
                // Defender slots show defense, the rest show attack; others slots show both, and
                // only others and supporter slots add the class level.
                if(petClass == PetClasses.Defender)
                {
                    tooltip += "\nDefense: " + pet.Dungeon.Defense.GuiText;
                }
                else
                {
                    tooltip += "\nAttack: " + pet.Dungeon.Attack.GuiText;
                }

                if (petClass == PetClasses.None)
                {
                    tooltip += "\nDefense: " + pet.Dungeon.Defense.GuiText;
                }

                

                tooltip += "\nSpeed: " + pet.Dungeon.Speed.GuiText;
                // The four element stats are added together into one shown value.
                tooltip += "\nElement Stats: " + (pet.Dungeon.Fire + pet.Dungeon.Water + pet.Dungeon.Earth + pet.Dungeon.Wind).GuiText;

                if (petClass == PetClasses.None || petClass == PetClasses.Supporter)
                {
                    tooltip += "\nClass Level: " + pet.Dungeon.Class.Level.GuiText;
                }


                // The image and tooltip are drawn as a label over the blank button, slightly
                // inset.
                GUI.Label(new Rect(Width(marginLeft + 7), Height(MarginTop + 2), Width(60), Height(60)), new GUIContent(pet.Image, tooltip));
                GUI.Label(new Rect(Width(marginLeft + 2), Height(MarginTop + 46), Width(20), Height(20)), GetElementImage(pet.Dungeon.Element));

            }
        }

        /// <summary>
        /// Draws the picker for one slot and handles its Back, Remove and pick buttons; it stores
        /// the slot and class so Show can keep drawing it on later passes.
        /// </summary>
        private void SelectPet(PetClasses type, int buttonIndex, int marginTop)
        {
            IndexToSelect = buttonIndex;
            ClassToSelect = type;

            int marginLeft = 25;
            // Back only closes the picker and leaves the slot as it was.
            if (GUI.Button(new Rect(Width(570), Height(marginTop), Width(80), Height(30)), "Back"))
            {
                IndexToSelect = -1;
            }
            // Remove clears this slot if it holds a pet and then reruns Init so the class lists
            // and flags are rebuilt.
            if (GUI.Button(new Rect(Width(570), Height(marginTop + 40), Width(80), Height(30)), "Remove"))
            {
                UBV4Pet ubv4Pet = Battle.SelectedPets.FirstOrDefault(x => x.Index == buttonIndex);
                if (ubv4Pet != null)
                {
                    Battle.SelectedPets.Remove(ubv4Pet);
                }   
                Init(App.State);
                IndexToSelect = -1;
            }

            // The candidates are pets with dungeon level 50 or more, of the slot's class (any
            // class for an others slot), whose flag is still false.
            List<Pet> petsToSelect = new List<Pet>();
            foreach(Pet pet in App.State.Ext.AllPets)
            {
                if(pet.Dungeon.Level >= 50)
                {
                    if(pet.Dungeon.Class.Type == ClassToSelect || ClassToSelect == PetClasses.None)
                    {
                        if (pet.SelectedForUBV4 == false)
                        {
                            petsToSelect.Add(pet);
                        }
                    }
                }
            }

            // When nothing qualifies, a message is shown and no scroll view is opened, so there is
            // no EndScrollView to match.
            if(petsToSelect.Count < 1) 
            {
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 10), Width(540), Height(90)), new GUIContent("No available pets. Pets need to have at least 50 dungeon levels.", ""));
                return;
            }

            // The content height is SvHeight from the previous pass, because the grid's real
            // height is known only after the loop below.
            PetsScrollPosition = GuiBase.TouchScrollView(new Rect(Width(0), Height(marginTop), Width(560), Height(145)), PetsScrollPosition, new Rect(0, Height(marginTop), Width(520), Height(SvHeight)));

            // Pets are laid out seven per row, 75 apart; for example the ninth candidate (index 8)
            // is in row 2, column 1.
            for (int i = 0; i < petsToSelect.Count; i += 7)
            {
                for (int j = 0; j < 7; j++)
                {
                    int petIndex = i + j;
                    if (petIndex >= petsToSelect.Count)
                    {
                        break;
                    }
                    Pet pet = petsToSelect[petIndex];
                    // Locked pets are skipped but keep their grid position, so their cell stays
                    // blank.
                    if (pet.IsUnlocked)
                    {

                        if (GUI.Button(new Rect(Width(marginLeft + j * 75), Height(marginTop), Width(65), Height(65)), ""))
                        {
                            // Picking closes the picker, drops any pet already in this slot so
                            // each slot holds at most one, adds the new one and reruns Init to
                            // refresh the lists and flags.
                            IndexToSelect = -1;
                            UBV4Pet oldSelected = Battle.SelectedPets.FirstOrDefault(x => x.Index == buttonIndex);
                            if (oldSelected != null)
                            {
                                Battle.SelectedPets.Remove(oldSelected);
                            }
                            Battle.SelectedPets.Add(new UBV4Pet()
                            {
                                Index = buttonIndex,
                                Type = pet.TypeEnum,
                                Pet = pet
                            });
                            Init(App.State);
                        }

                        string tooltip = pet.Name + "\nHP: " + pet.Dungeon.MaxHP.GuiText;

                        if (type == PetClasses.Defender)
                        {
                            tooltip += "\nDefense: " + pet.Dungeon.Defense.GuiText;
                        }
                        else
                        {
                            tooltip += "\nAttack: " + pet.Dungeon.Attack.GuiText;
                        }
                        
                        if (type == PetClasses.None)
                        {
                            tooltip += "\nDefense: " + pet.Dungeon.Defense.GuiText;
                        }



                        tooltip += "\nSpeed: " + pet.Dungeon.Speed.GuiText;
                        tooltip += "\nElement Stats: " + (pet.Dungeon.Fire + pet.Dungeon.Water + pet.Dungeon.Earth + pet.Dungeon.Wind).GuiText;

                        if (type == PetClasses.None || type == PetClasses.Supporter)
                        {
                            tooltip += "\nClass Level: " + pet.Dungeon.Class.Level.GuiText;
                        }

                        GUI.Label(new Rect(Width(marginLeft + 7 + j * 75), Height(marginTop + 2), Width(60), Height(60)), new GUIContent(pet.Image, tooltip));
                        GUI.Label(new Rect(Width(marginLeft + 2 + j * 75), Height(marginTop + 46), Width(20), Height(20)), GetElementImage(pet.Dungeon.Element));
                    }
                }
                // Each row moves marginTop down by 70.
                marginTop += 70;
            }
            // With a start of 100 and 10 candidates there are two rows, so marginTop ends at 240
            // and SvHeight becomes 140 for the next pass.
            SvHeight = marginTop - 100;

            GUI.EndScrollView();
        }
    }
}
