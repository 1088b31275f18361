/*
 * Draws the Road to Infinity screen with Unity's immediate-mode GUI, so Show runs every frame and
 * rebuilds every control from game state in App.State. Show hides the screen until one challenge
 * is finished. It then sends control to the pets tab or the boosts tab. The pets tab shows a row
 * of slots, then either a pet picker or the stats table. The boosts tab shows the levels, clone
 * counts and targets of each element. Fields keep what must last between frames: the tab, the slot
 * being filled, scroll positions and scroll content heights measured on the previous frame. After
 * RTI pets or permanent levels change, SetPetMultis and/or SetMultis run so the displayed
 * multipliers are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui {
    /// <summary>
    /// Screen controller reached through the static Instance; it keeps per-frame layout state in
    /// fields, so only one set of values exists per instance.
    /// </summary>
    public class RtiUi : GuiBase {
        public static RtiUi Instance = new();

        /// <summary>
        /// Values line up by position with ToolbarStrings, because the toolbar index is cast
        /// straight to this enum: index 0 "Pets/Stats" is Pets and index 1 "Levels" is Boosts.
        /// </summary>
        public enum RTITab
        {
            Pets,
            Boosts
        }

        public RTITab CurrentTab;
        /// <summary>
        /// Slot index whose pet picker is open, or -1 when none is; it must outlive a frame because
        /// the picker is redrawn on every later frame until a pet is chosen, removed or Back is
        /// pressed.
        /// </summary>
        private int IndexToSelect = -1;
        public static Vector2 ScrollPosition = Vector2.zero;
        /// <summary>
        /// Running vertical position shared by the draw methods; Show resets it to 95 each frame
        /// and each method pushes it down as rows are drawn.
        /// </summary>
        private int MarginTop = 0;
        /// <summary>
        /// Content heights for the two scroll views; each is measured after its rows are drawn and
        /// used when the view is opened on the next frame, so a new size shows one frame late.
        /// </summary>
        private int PetScrollHeight = 0;
        private int BoostScrollHeight = 0;
        /// <summary>
        /// Filled by CheckAvailablePets when a slot is clicked and read by SelectPet on the
        /// following frames.
        /// </summary>
        private List<Pet> AvailablePets = new();
        private List<PetClasses> UsedClasses = new();
        public static string[] ToolbarStrings = {"Pets/Stats", "Levels"};
        public static Vector2 PetsScrollPosition = Vector2.zero;

        /// <summary>
        /// Closes any open pet picker, so the pets tab reopens on the stats table.
        /// </summary>
        public void Init() {
            IndexToSelect = -1;
        }

        /// <summary>
        /// Per-frame entry point. The Label style comes from the shared skin and is changed in
        /// place (size, alignment, weight), so every later label drawn with the skin sees those
        /// changes; this is why the helpers set the size back to 16 after using a larger one.
        /// </summary>
        public void Show() {
            GUIStyle labelStyle = GUI.skin.GetStyle("Label");

            labelStyle.fontSize = FontSize(16);

            // Until at least one Road to Infinity challenge is finished, only a locked message is
            // drawn and nothing else runs.
            if (App.State.Statistic.RTIChallengesFinished < 1) {
                GUI.Box(new Rect(Width(290), Height(110), Width(660), Height(480)), "");
                labelStyle.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(Width(310), Height(150), Width(640), Height(30)), "You need to finish one Road to Infinity Challenge to unlock this.", labelStyle);
                return;
            }
            
            // Child controls are placed relative to this group, so every exit path below must call
            // EndGroup to keep Begin/End paired.
            GUI.BeginGroup(new Rect(Width(280), Height(110), Width(670), Height(480)));
            GUI.Box(new Rect(Width(10), Height(0), Width(660), Height(80)), "");
            // In clone-edit mode only the clone buttons are drawn; the group is closed before
            // returning early.
            if (MainUi.Instance.ShouldShowCloneEdit) {
                AreaCloneButtons.Show(false);
                GUI.EndGroup();
                return;
            }

            // The toolbar returns the selected index each frame, and that index is cast directly
            // to RTITab.
            CurrentTab = (RTITab)GUI.Toolbar(new Rect(Width(440), Height(45), Width(200), Height(25)), (int)CurrentTab, ToolbarStrings);
            GUI.Box(new Rect(Width(10), Height(85), Width(660), Height(395)), "");
            labelStyle.alignment = TextAnchor.UpperLeft;
            MarginTop = 95;

            switch (CurrentTab) {
                case RTITab.Pets:
                    ShowPets(labelStyle);
                    break;
                case RTITab.Boosts:
                    ShowBoosts(labelStyle);
                    break;
            }
            GUI.EndGroup();
        }

        /// <summary>
        /// Draws the header and one 75-unit button per pet slot, spaced 80 apart. Below them it
        /// draws either the picker for the slot in IndexToSelect or the stats table.
        /// </summary>
        private void ShowPets(GUIStyle labelStyle)
        {
            GUI.Label(new Rect(Width(25), Height(10), Width(640), Height(30)), "The road to infinity. Get some boosts!", labelStyle);
            labelStyle.fontSize = FontSize(40);
            GUI.Label(new Rect(Width(40), Height(20), Width(640), Height(50)), "∞", labelStyle);
            labelStyle.fontSize = FontSize(16);
            GUI.Label(new Rect(Width(120), Height(40), Width(640), Height(30)), "Will you ever reach the end?", labelStyle);
            GUI.Label(new Rect(Width(25), Height(MarginTop), Width(640), Height(30)), new GUIContent("Select pets to increase the effect of the boosts. It depends on class and class level.", "Calculation: (Pet class level + base evo bonus^0.8)%. The evo bonus is capped at 0.9% for blacksmiths and alchemists and at 1.5% per class level for other classes.\nSpecial evo bonus improvements for some pets don't increase this."), labelStyle);
            int left = 25;
            MarginTop += 35;
            // Slot count comes from RTIPetSlots; slot i shows the pet whose type matches
            // PetIds[i], or a "Select Pet" button when no pet matches.
            for (int i = 0; i < App.State.Ext.RTIPetSlots.ToInt(); i++) {
                int tempLeft = left;
                Pet petId = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == App.State.RTI.PetIds[i]);
                string classText = "";
                GUIContent content = new ("Select\nPet");

                if (petId != null) {
                    content = new GUIContent(petId.Image, petId.RTIBonusDesc);
                    // Caption is the first two letters of the class type name plus the class
                    // level; for example, an Assassin class at level 3 shows "As, 3".
                    classText = petId.Dungeon.Class.Type.ToString().Substring(0, 2) + ", " + petId.Dungeon.Class.Level;
                }

                if (GUI.Button(new Rect(Width(tempLeft), Height(MarginTop), Width(75), Height(75)), content)) {
                    // Event.current.button 1 is the right mouse button. A right click on a filled
                    // slot opens that pet's visit page on the stats toolbar. Any other click
                    // builds the candidate list, and SelectPet then sets IndexToSelect, so the
                    // picker stays open on later frames.
                    if (Event.current.button == 1 && petId != null) {
                        MainUi.ShowPage(MainUi.Pages.PetsVisit);
                        PetUi.Instance.SetVisitedPet(petId);
                        PetUi.Instance.ToolbarStatsType = 1;
                    }
                    else {
                        CheckAvailablePets(petId);
                        SelectPet(i, MarginTop);
                    }
                }
                labelStyle.fontSize = FontSize(12);
                GUI.Label(new Rect(Width(tempLeft + 5), Height(MarginTop + 58), Width(75), Height(30)), classText);
                labelStyle.fontSize = FontSize(16);
                left += 80;
            }
            // Because && short-circuits, the "More" button is drawn at all only while fewer than 8
            // slots exist.
            if (App.State.Ext.RTIPetSlots < 8 &&  GUI.Button(new Rect(Width(left), Height(MarginTop), Width(75), Height(30)), new GUIContent("More", "The maximum pet slots are 8. Getting one more slots costs 500,000 pet stones and you will lose 25,000 permanent levels from each boost."))) {
                // Every element needs at least 25,000 permanent levels; one element below that
                // blocks the purchase, checked before the pet stone cost.
                bool hasEnoughLvlPerm = true;
                foreach (RtiElement rtiElement in App.State.RTI.Elements) {
                    if (rtiElement.LevelPerm < 25000) {
                        hasEnoughLvlPerm = false;
                    }
                }

                if (!hasEnoughLvlPerm) {
                    ShowToast("Your permanent levels are not high enough!");
                }
                else if (App.State.Ext.PetStones < 500000) {
                    ShowToast("You don't have enough pet stones!");
                }
                else {
                    // Nothing is spent until the dialog is confirmed. Then each element loses
                    // 25,000 permanent levels, and SetMultis recomputes the multipliers from the
                    // lowered levels before stones and slots change.
                    ShowDialog("Increase pet slot", "Do you want to increase your pet slots by 1? It will reduce the permanent levels of each RTI element by 25,000 and costs 500,000 pet stones.", () => {
                        foreach (RtiElement rtiElement in App.State.RTI.Elements) {
                            rtiElement.LevelPerm -= 25000;
                        }
                        App.State.RTI.SetMultis(App.State);
                        App.State.Ext.PetStones -= 500000;
                        App.State.Ext.RTIPetSlots += 1;
                        ShowToast("Your pet slots for RTI increased by 1.");
                    }, () => {});
                }
            }

            // Skips past the 75-unit slot buttons plus spacing, so the picker or stats table
            // starts below the slot row.
            MarginTop += 90;

            if (IndexToSelect >= 0) {
                SelectPet(IndexToSelect, MarginTop);
            }
            else {
                //stats
                ShowStats(labelStyle);
            }
        }

        /// <summary>
        /// Draws one row per boosted stat. The "+" mark at left+305 is drawn before AddStatsLine
        /// moves MarginTop, so it lands on the same row and marks stats whose pet multiplier is
        /// above 1.
        /// </summary>
        private void ShowStats(GUIStyle labelStyle) {
            labelStyle.alignment = TextAnchor.UpperLeft;

            // During a GP reset challenge only a notice is shown and no stats are listed.
            if (App.State.Statistic.HasStartedGPResetChallenge) {
                GUI.Label(new Rect(Width(25), Height(MarginTop - 10), Width(500), Height(30)), new GUIContent("RTI bonuses are not available in GP reset challenges."));
                return;
            }

            GUI.Label(new Rect(Width(25), Height(MarginTop - 10), Width(275), Height(30)), new GUIContent("Boosts from all RTI components", "The multiplier usually is 1 as the base, which means 100% is added to the shown value. For creation stat for pets, the base multiplier is 0 because pets have no creation stats before RTI."));
            GUI.Label(new Rect(Width(340), Height(MarginTop - 10), Width(250), Height(30)), new GUIContent("Base Multiplier: " + App.State.RTI.BaseMulti.TwoDezi, "Base multiplier for all elements (0.01 per minute after rebirth, maxed at 1.\nFor each P.Baal above V100 you defeat within RTI, 2% is added to the base multiplier.\nIf your rebirth is longer than 7 days, it will go to at most 2x and then slowly decreases for the god crystal and spacedim speed until it hits 0."));
            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;

            MarginTop += 20;
            
            RTIBonuses rtiBonuses = App.State.RTI;
            int left = 25;
            if (rtiBonuses.PhysMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "Physical", (rtiBonuses.PhysMulti * 100 - 100).TwoDezi + "% (assassin)", rtiBonuses.PhysMultiTemp.ThreeDezi + " temp * " + rtiBonuses.PhysMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.PhysMultiPet.TwoDezi + " pet (assassin)", "Multiplies your physical stat with " + rtiBonuses.PhysMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.MysticMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "Mystic", (rtiBonuses.MysticMulti * 100 - 100).TwoDezi + "% (defender)", rtiBonuses.MysticMultiTemp.ThreeDezi + " temp * " + rtiBonuses.MysticMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.MysticMultiPet.TwoDezi + " pet (defender)", "Multiplies your mystic stat with " + rtiBonuses.MysticMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.BattleMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "Battle", (rtiBonuses.BattleMulti * 100 - 100).TwoDezi + "% (assassin)", rtiBonuses.BattleMultiTemp.ThreeDezi + " temp * " + rtiBonuses.BattleMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.BattleMultiPet.TwoDezi + " pet (assassin)", "Multiplies your battle stat with " + rtiBonuses.BattleMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.CreatingMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            // Creating is the one stat shown without subtracting 100, matching its tooltip: the
            // base is 0 because pets have no creation stat before RTI.
            AddStatsLine(ref MarginTop, left, "Creating", (rtiBonuses.CreatingMulti * 100).TwoDezi + "% (defender)", rtiBonuses.CreatingMultiTemp.ThreeDezi + " temp * " + rtiBonuses.CreatingMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.CreatingMultiPet.TwoDezi + " pet (defender)", "Adds Creating as a stat you gain from pets and multiplies it with " + rtiBonuses.CreatingMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.TBSMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "TBS", (rtiBonuses.TBSMulti * 100 - 100).TwoDezi + "% (adventurer)", rtiBonuses.TBSMultiTemp.ThreeDezi + " temp * " + rtiBonuses.TBSMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.TBSMultiPet.TwoDezi + " pet (adventurer)", "Multiplies the damage you do against Gods from TBS criticals with " + rtiBonuses.TBSMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.GodCrystalMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "God Crystal", (rtiBonuses.GodCrystalMulti * 100 - 100).TwoDezi + "% (alchemist)", rtiBonuses.GodCrystalMultiTemp.ThreeDezi + " temp * " + rtiBonuses.GodCrystalMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.GodCrystalMultiPet.TwoDezi + " pet (alchemist)", "Multiplies the god power you gain from the God Crystal with " + rtiBonuses.GodCrystalMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.SpaceDimMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "SpaceDim Speed", (rtiBonuses.SpaceDimMulti * 100 - 100).TwoDezi + "% (blacksmith)", rtiBonuses.SpaceDimMultiTemp.ThreeDezi + " temp * " + rtiBonuses.SpaceDimMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.SpaceDimMultiPet.TwoDezi + " pet (blacksmith)", "Multiplies the leveling speed of all spacedim elements with " + rtiBonuses.SpaceDimMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.DivinityMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "Divinity", (rtiBonuses.DivinityMulti * 100 - 100).TwoDezi + "% (rogue)", rtiBonuses.DivinityMultiTemp.ThreeDezi + " temp * " + rtiBonuses.DivinityMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.DivinityMultiPet.TwoDezi + " pet (rogue)", "Multiplies your divinity gain from the divinity generator with " + rtiBonuses.DivinityMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.BSMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "Building Speed", (rtiBonuses.BSMulti * 100 - 100).TwoDezi + "% (supporter)", rtiBonuses.BSMultiTemp.ThreeDezi + " temp * " + rtiBonuses.BSMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.BSMultiPet.TwoDezi + " pet (supporter)", "Multiplies your building speed with " + rtiBonuses.BSMulti.ThreeDezi + ".", labelStyle);
            if (rtiBonuses.CSMultiPet > 1) {
                GUI.Label(new Rect(Width(left+305), Height(MarginTop), Width(120), Height(30)), "+");
            }
            AddStatsLine(ref MarginTop, left, "Creating Speed", (rtiBonuses.CSMulti * 100 - 100).TwoDezi + "% (mage)", rtiBonuses.CSMultiTemp.ThreeDezi + " temp * " + rtiBonuses.CSMultiPerm.ThreeDezi + " perm - 1) * " + rtiBonuses.CSMultiPet.TwoDezi + " pet (mage)", "Multiplies your creating speed with " + rtiBonuses.CSMulti.ThreeDezi + ".", labelStyle);
        }

        /// <summary>
        /// Draws one row and moves marginTop down by 23 through the ref parameter; it also returns
        /// that same new value. Score must be "&lt;value&gt; &lt;class&gt;", because it is split on
        /// spaces: for "12.50% (assassin)", bonus[0] "12.50%" goes in the right-aligned column and
        /// bonus[1] "(assassin)" in the class column.
        /// </summary>
        private int AddStatsLine(ref int marginTop, int marginLeft, string name, string score, string scoreInfo, string info, GUIStyle labelStyle) {
            CDouble baseMulti = App.State.RTI.BaseMulti;

            // 604800000 is 7 × 86400000, and dividing by 86400000 counts whole days, which matches
            // the tooltip's "longer than 7 days". Only the Crystal and SpaceDim rows are affected:
            // at 10 days, daysMinus is 4, so the base is scaled by (100 - 8) / 100 = 0.92 and
            // passed to Check.MinMax with bounds 0 and 2.
            if (App.State.Statistic.TimePlayedSinceRebirth > 604800000) {
                if (name.Contains("Crystal") || name.Contains("SpaceDim")) {
                    int daysMinus = (int) (App.State.Statistic.TimePlayedSinceRebirth / 86400000) - 6;
                    baseMulti = Check.MinMax(baseMulti * (100-daysMinus*2) / 100, 0, 2);
                }
            }
            int height = 30;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(170), Height(height)), new GUIContent(name, info + "\n1 + (" + scoreInfo + " * " + baseMulti.TwoDezi + " (base multiplier)."));
            string[] bonus = score.Split(' ');
            // Alignment is switched only for the value column and set back to UpperLeft, because
            // labelStyle is the shared skin style.
            labelStyle.alignment = TextAnchor.UpperRight;
            GUI.Label(new Rect(Width(marginLeft + 170), Height(marginTop), Width(120), Height(height)), new GUIContent(bonus[0], info + "\n1 + (" + scoreInfo + " * " + baseMulti.TwoDezi + " (base multiplier)."));
            labelStyle.alignment = TextAnchor.UpperLeft;
            GUI.Label(new Rect(Width(marginLeft + 320), Height(marginTop), Width(120), Height(height)), new GUIContent(bonus[1]));
            labelStyle.alignment = TextAnchor.UpperLeft;
            marginTop += 23;
            return marginTop;
        }

        /// <summary>
        /// Rebuilds both lists from scratch. UsedClasses gets the class of each pet already in RTI,
        /// except the class of the pet in the clicked slot, so that pet can be replaced by one of
        /// its own class. A pet is a candidate when it is available, has DungeonPartySlot 0, has
        /// class level above 0, has a class not already used, and is not Gray or Owl. Duplicate
        /// classes in UsedClasses do no harm, because the list is only used with Contains.
        /// </summary>
        private void CheckAvailablePets(Pet currentPet)
        {
            AvailablePets = new();
            UsedClasses = new();
            PetClasses currentPetClass = PetClasses.None;
            if (currentPet != null)
                currentPetClass = currentPet.Dungeon.Class.Type;
            foreach (Pet petId in App.State.Ext.AllPets)
            {
                if (petId.IsInRTI && petId.TypeEnum != PetType.None && petId.Dungeon.Class.Type != currentPetClass)
                    UsedClasses.Add(App.State.Ext.AllPets.First(x => x.TypeEnum == petId.TypeEnum).Dungeon.Class.Type);
            }
            foreach (Pet pet in App.State.Ext.AllPets)
            {
                if (pet.IsAvailable && pet.DungeonPartySlot == 0 && pet.Dungeon.Class.Level > 0 && !UsedClasses.Contains(pet.Dungeon.Class.Type) && pet.TypeEnum != PetType.Gray && pet.TypeEnum != PetType.Owl)
                    AvailablePets.Add(pet);
            }
        }

        /// <summary>
        /// Draws the picker for slot buttonIndex. Writing IndexToSelect here keeps the picker open
        /// on the frames that follow. Back and Remove both clear it, and so does choosing a pet.
        /// </summary>
        private void SelectPet(int buttonIndex, int marginTop)
        {
            IndexToSelect = buttonIndex;
            int left = 25;
            if (GUI.Button(new Rect(Width(570), Height(marginTop), Width(80), Height(30)), "Back"))
            {
                IndexToSelect = -1;
            }
            // Remove clears the slot and the pet's IsInRTI flag. It then recomputes pet
            // multipliers before the overall ones, the same order used when a pet is chosen, and
            // refreshes the pet lists.
            if (GUI.Button(new Rect(Width(570), Height(marginTop+40), Width(80), Height(30)), "Remove"))
            {
                PetType petId = App.State.RTI.PetIds[buttonIndex];
                if (petId != PetType.None)
                {
                    App.State.RTI.PetIds[buttonIndex] = PetType.None;
                    App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == petId).IsInRTI = false;
                    App.State.RTI.SetPetMultis(App.State);
                    App.State.RTI.SetMultis(App.State);
                    PetUi.Instance.InitPetLists();
                }
                IndexToSelect = -1;
            }
            // With no candidates the method returns before TouchScrollView is called. No scroll
            // view is open at that point, so the EndScrollView at the end is not needed.
            if (AvailablePets.Count == 0)
            {
                GUI.Label(new Rect(Width(left), Height(marginTop+10), Width(540), Height(90)), new GUIContent("No available pets. Pets need to be available (not in campaigns, dungeon teams or crafting) and have a class level above 0.\nEach class can only be selected once.", ""));
                return;
            }
            // TouchScrollView opens the scroll view that the EndScrollView below closes; its
            // content height is PetScrollHeight from the last frame.
            PetsScrollPosition = TouchScrollView(new Rect(Width(0), Height(marginTop), Width(560), Height(240)), PetsScrollPosition, new Rect(0, Height(marginTop), Width(520), Height(PetScrollHeight)));

            // Lays candidates out seven per row, 75 units apart, with rows 70 units apart. For
            // example, 10 candidates give a full row of 7 and a second row of 3. A locked
            // candidate is skipped but keeps its column, which leaves a gap.
            for (int index = 0; index < AvailablePets.Count; index += 7) {
                for (int i = 0; i < 7; i++) {
                    int currentIndex = index + i;
                    if (currentIndex >= AvailablePets.Count) break;
                    Pet pet = AvailablePets[currentIndex];
                    if (pet.IsUnlocked) {
                        // Choosing a pet clears the flag on the slot's previous pet, if any. It
                        // removes all of the new pet's shadow clones, writes its type into the
                        // slot and marks it IsInRTI. Last it recomputes the multipliers and
                        // refreshes the pet lists.
                        if (GUI.Button(new Rect(Width(left + i * 75), Height(marginTop), Width(65), Height(65)), new GUIContent("", pet.RTIBonusDesc))) {
                            PetType petId = App.State.RTI.PetIds[buttonIndex];
                            if (petId != PetType.None) {
                                App.State.RTI.PetIds[buttonIndex] = PetType.None;
                                App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == petId).IsInRTI = false;
                            }
                            IndexToSelect = -1;
                            pet.RemoveCloneCount(pet.ShadowCloneCount);
                            App.State.RTI.PetIds[buttonIndex] = pet.TypeEnum;
                            pet.IsInRTI = true;
                            App.State.RTI.SetPetMultis(App.State);
                            App.State.RTI.SetMultis(App.State);
                            PetUi.Instance.InitPetLists();
                        }
                        // Image and element icon are drawn as labels over the empty-text button,
                        // so the button carries only the tooltip and the click.
                        GUI.Label(new Rect(Width(left+7+i*75), Height(marginTop+2), Width(60), Height(60)), new GUIContent(pet.Image, ""));
                        GUI.Label(new Rect(Width(left+2+i*75), Height(marginTop+46), Width(20), Height(20)), GetElementImage(pet.Dungeon.Element));
                    }
                }
                marginTop += 70;
            }
            // Content height for the next frame: the final row position less 220. MarginTop after
            // all rows, and the scroll view's 240-unit visible height, set how far it can scroll.
            PetScrollHeight = marginTop-220;
            GUI.EndScrollView();
        }

        /// <summary>
        /// Draws the column headers, the Spread and Remove-all buttons, and a scroll view with one
        /// 60-unit block per element. Each block has temp level, clones, Next At, spread ratio and
        /// +/- on the first line and the permanent level 25 units below.
        /// </summary>
        private void ShowBoosts(GUIStyle labelStyle) {
            AreaCloneButtons.Show(false);
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.alignment = TextAnchor.UpperCenter;
            labelStyle.fontSize = FontSize(18);
            // Tooltip example: leveling time is 1,000,000,000,000 ms divided by RTIDivider and by
            // the clone count, so 100,000 clones give 10,000,000 ms divided by RTIDivider.
            GUI.Label(new Rect(Width(15), Height(MarginTop), Width(220), Height(30)), new GUIContent("Boost", "Base leveling time: " + Conv.MsToGuiText(1000000000000) + " / " + App.State.RTI.RTIDivider.GuiText + " (highest p.baal defeated in RTI. P.Baals above V100 count twice) / Shadow Clones.\nWith 100,000 Clones: " + Conv.MsToGuiText(10000000 / App.State.RTI.RTIDivider)));
            GUI.Label(new Rect(Width(200), Height(MarginTop), Width(100), Height(60)), new GUIContent("Lvl (temp)\nLvl (perm)", "The upper value is valid for the current rebirth and you can level it up. After rebirthing, 0.25% x minutes in current rebirth of the temporary levels, (up to 100%, then it will grow by 0.1% per minute, maxed at 300%) will move down and act as a permanent boost. Temporary levels will always reset to 0 after rebirthing, permanent levels will persist through rebirthing.lowerTextRebirthing now would increase your permanent levels by " + App.State.RTI.RebirthLevelPercent.ToGuiText() + "% of temporary levels."), labelStyle);
            GUI.Label(new Rect(Width(295), Height(MarginTop), Width(100), Height(30)), new GUIContent("Next At", "If the level of the element is at least as much as the count in the input-field, the clones will move to the next one. '0' is not limited, elements with -1 will be ignored."), labelStyle);
            GUI.Label(new Rect(Width(380), Height(MarginTop), Width(100), Height(30)), "Clones", labelStyle);
            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;
            if (GUI.Button(new Rect(Width(480), Height(MarginTop), Width(80), Height(30)), new GUIContent("Spread", "Spreads all your idle clones (or the clones to use, if lower than idle clones) evenly among all RTI elements where the next at is not reached."))) {
                // Spread receives the count from GetAvailableClones, which the tooltip describes
                // as idle clones, or the clones-to-use setting when lower.
                App.State.SpreadClonesRTI(App.State.GetAvailableClones());
            }
            if (GUI.Button(new Rect(Width(570), Height(MarginTop), Width(80), Height(30)), new GUIContent("Remove", "Removes all clones you have in your RTI elements."))) {
                foreach (RtiElement rtiElement in App.State.RTI.Elements) {
                    rtiElement.RemoveCloneCount(rtiElement.ShadowCloneCount);
                }
            }

            MarginTop += 60;

            ScrollPosition = TouchScrollView(new Rect(Width(0), Height(MarginTop), Width(650), Height(310)), ScrollPosition, new Rect(0, Height(0), Width(620), Height(BoostScrollHeight)));

            // Inside the scroll view, positions are relative to its content, so the row cursor
            // starts again at 0.
            MarginTop = 0;
            foreach (RtiElement rtiElement in App.State.RTI.Elements) {
                labelStyle.fontSize = FontSize(16);
                string guiText = rtiElement.Description;
                string name = rtiElement.Name;

                CreateProgressBar(30, MarginTop, 160, 30, rtiElement.getPercent(), name, guiText);

                labelStyle.fontSize = FontSize(18);
                GUI.Label(new Rect(Width(200), Height(MarginTop), Width(100), Height(30)), rtiElement.LevelTemp.CommaFormatted, labelStyle);
                GUI.Label(new Rect(Width(370), Height(MarginTop), Width(120), Height(30)), rtiElement.ShadowCloneCount.CommaFormatted, labelStyle);
                // On Android each value is shown as a button that opens a number dialog. The loop
                // variable is copied to ele so each dialog's callback writes to its own element.
                if (App.CurrentPlatform == Platform.Android) {
                    RtiElement ele = rtiElement;
                    GUIStyle fieldStyle = Gui.ChosenSkin.textField;
                    if (GUI.Button(new Rect(Width(315), Height(MarginTop), Width(55), Height(25)), ele.NextAt.ToString(), fieldStyle)) {
                        ShowNumberInput("Next at for " + ele.Name, ele.NextAt, int.MaxValue, x => ele.NextAt = x.ToInt());
                    }
                    if (GUI.Button(new Rect(Width(485), Height(MarginTop), Width(45), Height(25)), ele.SpreadRatio.ToString(), fieldStyle)) {
                        ShowNumberInput("Spread ratio for " + ele.Name, ele.SpreadRatio, int.MaxValue, x => ele.SpreadRatio = x.ToInt());
                    }
                } else {
                    var nextAt = GUI.TextField(new Rect(Width(315), Height(MarginTop), Width(55), Height(25)), rtiElement.NextAt.ToString());
                    // Any "-" in the text sets -1, which the tooltip says makes the element
                    // ignored. Otherwise TryParse writes straight into the field and leaves 0 when
                    // parsing fails, so clearing the box gives 0, which means "not limited".
                    if (nextAt.Contains("-")) {
                        rtiElement.NextAt = -1;
                    }
                    else {
                        Int32.TryParse(nextAt, out rtiElement.NextAt);
                    }
                    var ratio = GUI.TextField(new Rect(Width(485), Height(MarginTop), Width(45), Height(25)), rtiElement.SpreadRatio.ToString());
                    if (ratio.Contains("-")) {
                        rtiElement.SpreadRatio = -1;
                    }
                    else {
                        Int32.TryParse(ratio, out rtiElement.SpreadRatio);
                    }
                }
                
                // Spread ratio may not be negative: a "-" typed above first gives -1 and is then
                // raised to 0 in the same frame.
                if (rtiElement.SpreadRatio < 0) {
                    rtiElement.SpreadRatio = 0;
                }

                // + and - move GameSettings.ClonesToAddCount clones into or out of this element.
                if (GUI.Button(new Rect(Width(540), Height(MarginTop), Width(40), Height(30)), "+")) {
                    rtiElement.AddCloneCount(App.State.GameSettings.ClonesToAddCount);
                }
                
                if (GUI.Button(new Rect(Width(590), Height(MarginTop), Width(40), Height(30)), "-")) {
                    rtiElement.RemoveCloneCount(App.State.GameSettings.ClonesToAddCount);
                }
                MarginTop+=25;
                GUI.Label(new Rect(Width(200), Height(MarginTop), Width(100), Height(30)), rtiElement.LevelPerm.CommaFormatted, labelStyle);
                MarginTop += 35;
            }

            // Each element adds 25 + 35 = 60, so with 10 elements the next frame's content height
            // is 600.
            BoostScrollHeight = MarginTop;
            GUI.EndScrollView();
        }
    }
}
