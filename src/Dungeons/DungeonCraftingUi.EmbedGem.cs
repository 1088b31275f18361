/*
 * Draws the embed-gem dialog for EquipToModify and turns a confirmed choice into a crafting job.
 * Each call redraws the whole dialog and positions everything with the shared MarginTop cursor. It
 * shows a before/after comparison against EquipAfterImprove, then a scrollable grid of owned gems
 * with a count above zero. Clicking a gem stores it in SelectedGem, CurrentCrafting.GemToAdd and
 * the preview's gem fields. The Embed Gem button either only removes the current gem or, after an
 * optional confirmation, calls StartEmbedGem, which consumes the gem, detaches the equipment,
 * schedules the crafting and resets the view to Main.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    public partial class DungeonCraftingUi : GuiBase
    {
        /// <summary>
        /// Shared instance, created when the class is first used.
        /// </summary>
        public static DungeonCraftingUi Instance = new DungeonCraftingUi();

        public DungeonCraftingUi() { }
        public static int ElementInt;

        private List<Pet> Blacksmiths = new List<Pet>();
        private List<Pet> Alchemists = new List<Pet>();

        private List<Item> PossibleItems = new List<Item>();

        public string CraftingExpText = "";

        /// <summary>
        /// Seven tab labels: index 0 is "All", indexes 1 to 5 are the five colored elements, and
        /// the last is a two-line "Un-\nused" label.
        /// </summary>
        private string[] ElementStrings = { "All", "<color=" + Colors.NeutralString + ">Neutral</color>", "<color=" + Colors.WaterString + ">Water</color>", "<color="+Colors.FireString+">Fire</color>", "<color=" + Colors.WindString + ">Wind</color>", "<color=" + Colors.EarthString + ">Earth</color>", "Un-\nused" };
        /// <summary>
        /// Same labels as ElementStrings without the final unused entry, giving six.
        /// </summary>
        private string[] ElementStringsForge = { "All", "<color=" + Colors.NeutralString + ">Neutral</color>", "<color=" + Colors.WaterString + ">Water</color>", "<color=" + Colors.FireString + ">Fire</color>", "<color=" + Colors.WindString + ">Wind</color>", "<color=" + Colors.EarthString + ">Earth</color>" };

        private List<PetEquip> EquipToShow = new List<PetEquip>();
        private List<PetEquip> AllEquip = new List<PetEquip>();

        private List<PetEquip> NeutralEquip = new List<PetEquip>();
        private List<PetEquip> FireEquip = new List<PetEquip>();
        private List<PetEquip> WaterEquip = new List<PetEquip>();
        private List<PetEquip> WindEquip = new List<PetEquip>();
        private List<PetEquip> EarthEquip = new List<PetEquip>();
        private List<PetEquip> UnusedEquip = new List<PetEquip>();


        private List<PetEquip> ForgeableEquip = new List<PetEquip>();
        private List<PetEquip> ForgeableNeutralEquip = new List<PetEquip>();
        private List<PetEquip> ForgeableFireEquip = new List<PetEquip>();
        private List<PetEquip> ForgeableWaterEquip = new List<PetEquip>();
        private List<PetEquip> ForgeableWindEquip = new List<PetEquip>();
        private List<PetEquip> ForgeableEarthEquip = new List<PetEquip>();

        private List<Item> ForgeableItems = new List<Item>();

        private string[] EquipTypes = { "All", "Weapon", "Armor", "Acc" };
        private string[] EquipViews = { "Normal", "Elements" };

        /// <summary>
        /// Nine grades from F to SSS; QualityStringsT2 starts at B with five grades and
        /// QualityStringsT3 starts at S with three.
        /// </summary>
        private string[] QualityStrings = { "F", "E", "D", "C", "B", "A", "S", "SS", "SSS" };
        private string[] QualityStringsT2 = { "B", "A", "S", "SS", "SSS" };
        private string[] QualityStringsT3 = { "S", "SS", "SSS" };



        private List<CDouble> ChancesList = new List<CDouble>();

        private CDouble HoursToCraft = 0;
        private CDouble CountToCraft = 1;

        private bool HasAllItems = true;

        /// <summary>
        /// Upper limit of 100, kept as a field.
        /// </summary>
        private int MaxCreate = 100;

        private void ShowEmbedGem(int marginLeft, GUIStyle labelStyle)
        {
            // The layout cursor restarts at 30 on every call because the whole dialog is drawn
            // again each time.
            MarginTop = 30;
            PetEquip equip = EquipToModify;
            // Cancel returns at once, so nothing else is drawn in the frame where it is clicked.
            if (GUI.Button(new Rect(Width(marginLeft + 540), Height(MarginTop), Width(80), Height(30)), "Cancel"))
            {
                LeftDialogIsShowing = false;
                DetailsView = false;
                return;
            }
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(350), Height(30)), "Embed gem");
            MarginTop += 35;
            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(60), Height(60)), new GUIContent(equip.Image));
            // The small gem icon is overlaid on the equipment image only when a gem is embedded,
            // meaning its level is above zero. Its tooltip comes from the gem's EquipDescription
            // for this equipment.
            if (equip.GemLevel.ToDouble() > 0)
            {
                GUI.Label(new Rect(Width(marginLeft+35), Height(MarginTop+35), Width(20), Height(20)), new GUIContent(equip.Gem.Image, equip.Gem.EquipDescription(equip)));
            }
            // In the Enchant view the label shows element enhance; in every other view it shows
            // the upgrade level. The "after" label below uses the same rule.
            if (CurrentView == CraftingView.Enchant)
                GUI.Label(new Rect(Width(marginLeft + 80), Height(MarginTop), Width(300), Height(30)), new GUIContent(equip.Name + ", E " + equip.ElementEnhance + " (" + equip.Quality + ")"));
            else
                GUI.Label(new Rect(Width(marginLeft + 80), Height(MarginTop), Width(300), Height(30)), new GUIContent(equip.Name + " + " + equip.UpgradeLevel + " (" + equip.Quality + ")"));
            GUI.Label(new Rect(Width(marginLeft + 310), Height(MarginTop), Width(300), Height(30)), new GUIContent(" > "));

            if (CurrentView == CraftingView.Enchant)
                GUI.Label(new Rect(Width(marginLeft + 350), Height(MarginTop), Width(300), Height(30)), new GUIContent(EquipAfterImprove.Name + ", E " + EquipAfterImprove.ElementEnhance + " (" + EquipAfterImprove.Quality + ")"));
            else
                GUI.Label(new Rect(Width(marginLeft + 350), Height(MarginTop), Width(300), Height(30)), new GUIContent(EquipAfterImprove.Name + " + " + EquipAfterImprove.UpgradeLevel + " (" + EquipAfterImprove.Quality + ")"));

            // The long party clause is collapsed to " ... ", and the text is then cut to 100
            // characters. For example, a 130-character result becomes its first 100 characters
            // plus "...", which is 103 in total.
            string descriptionBefore = equip.Description.Replace("if the equipped pet isn't in a party. If it is in a party, in addition to its base", " ... ");
            if (descriptionBefore.Length > 100)
                descriptionBefore = descriptionBefore.Substring(0, 100) + "...";
            string descriptionAfter = EquipAfterImprove.Description.Replace("if the equipped pet isn't in a party. If it is in a party, in addition to its base", " ... ");
            if (descriptionAfter.Length > 100)
                descriptionAfter = descriptionAfter.Substring(0, 100) + "...";

            MarginTop += 30;
            GUI.Label(new Rect(Width(marginLeft + 80), Height(MarginTop), Width(220), Height(100)), new GUIContent(descriptionBefore, ""));
            GUI.Label(new Rect(Width(marginLeft + 310), Height(MarginTop), Width(300), Height(30)), new GUIContent(" > "));
            GUI.Label(new Rect(Width(marginLeft + 350), Height(MarginTop), Width(220), Height(100)), new GUIContent(descriptionAfter, ""));
            // The stat comparison starts 100 units below the descriptions, under their
            // 100-unit-high labels.
            AddCompareEquipStats(labelStyle, marginLeft + 80, MarginTop + 100, equip, EquipAfterImprove);

            // The gem area starts at a fixed position and does not depend on how tall the texts
            // above were.
            MarginTop = 200;
            if (App.State.Ext.Gems.Count == 0)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(300), Height(30)), new GUIContent("You don't have any gems.", ""));
            }
            else
            {
                // The content height is the SvHeight stored by the previous call, so the
                // scrollable area adapts one frame late when the number of gems changes.
                ScrollPosition = GuiBase.TouchScrollView(new Rect(Width(280), Height(MarginTop), Width(370), Height(180)), ScrollPosition, new Rect(0, Height(0), Width(350), Height(SvHeight)));
                // Inside the scroll view, coordinates are relative to its content, so the cursor
                // restarts at 0.
                MarginTop = 0;

                // Only gems with a count above zero are listed, so a gem used up by StartEmbedGem
                // disappears from the grid.
                List<Gem> equips = new List<Gem>();
                foreach (Gem e in App.State.Ext.Gems)
                {
                    if (e.Count > 0)
                    {
                        equips.Add(e);
                    }
                }
                // Gems are laid out four per row. With 6 gems, row j=0 shows indexes 0 to 3, and
                // row j=4 shows 4 and 5 before the index check breaks at 6.
                for (int j = 0; j < equips.Count; j += 4)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        int equipIndex = j + i;
                        if (equipIndex >= equips.Count)
                        {
                            break;
                        }
                        Gem gem = equips[equipIndex];
                        if (gem.Count < 1)
                        {
                            continue;
                        }

                        if (GUI.Button(new Rect(Width(marginLeft + i * 75), Height(MarginTop), Width(65), Height(65)), ""))
                        {
                            if (gem.Count > 0)
                            {
                                // GemToAdd is set before CurrentCrafting.Init runs. The preview
                                // copy receives the gem's type and level before its own Init, so
                                // the "after" labels read the new gem on the next draw.
                                CurrentCrafting.GemToAdd = gem;
                                CurrentCrafting.Init(App.State);
                                SelectedGem = gem;
                                EquipAfterImprove.GemElement = gem.Type;
                                EquipAfterImprove.GemLevel = gem.Level;
                                EquipAfterImprove.Init();
                            }
                        }
                        // The selected gem's text is drawn green. The color is reset to MainColor
                        // after the scroll view, so later labels are not tinted.
                        if (SelectedGem == gem)
                            labelStyle.normal.textColor = Color.green;
                        else
                            labelStyle.normal.textColor = Gui.Gui.MainColor;
                        GUI.Label(new Rect(Width(marginLeft + 17 + (i * 75)), Height(MarginTop + 5), Width(40), Height(40)), new GUIContent(gem.Image, gem.Type + " gem lv " + gem.Level.GuiText + "\n" + gem.Description + "\nClick to select"));
                        // Level and count use a smaller right-aligned font. The two lines after
                        // the count restore upper-left alignment and size 14 for the next gem.
                        labelStyle.alignment = TextAnchor.UpperRight;
                        labelStyle.fontSize = FontSize(13);
                        GUI.Label(new Rect(Width(marginLeft + 6 + (i * 75)), Height(MarginTop-2), Width(55), Height(40)), new GUIContent("(" + gem.Level.GuiText + ")"));
                        GUI.Label(new Rect(Width(marginLeft + 4 + (i * 75)), Height(MarginTop+42), Width(55), Height(40)), new GUIContent(gem.Count.GuiText));
                        labelStyle.alignment = TextAnchor.UpperLeft;
                        labelStyle.fontSize = FontSize(14);
                    }
                    // Each row is 70 units tall, so SvHeight ends up as 70 times the number of
                    // rows, for example 140 for 6 gems.
                    MarginTop += 70;
                }
                SvHeight = MarginTop;
                GUI.EndScrollView();
            }
            labelStyle.normal.textColor = Gui.Gui.MainColor;
            
            MarginTop = 415;
            // The time shown is CurrentCrafting.TotalCraftingTime formatted from milliseconds.
            GUI.Label(new Rect(Width(marginLeft + 280), Height(MarginTop), Width(300), Height(30)), new GUIContent("Time needed: " + Conv.MsToGuiText(CurrentCrafting.TotalCraftingTime, true), ""));
            if (Blacksmith != null)
            {
                CDouble bonus = Blacksmith.Dungeon.CraftingSpeed(App.State, Blacksmith);
                string blacksmithText = "Current crafting speed: " + bonus.GuiText + "%";
                GUI.Label(new Rect(Width(marginLeft + 480), Height(MarginTop), Width(40), Height(40)), new GUIContent(Blacksmith.Image, blacksmithText));
            }

            // There are four cases. With no gem selected, an embedded gem can only be removed, and
            // otherwise a toast asks for a selection. With a gem selected, an embedded gem must be
            // confirmed away first, and otherwise the embedding starts directly. The warning about
            // losing one level is left out when ChpGemKeepLv is set.
            if (GUI.Button(new Rect(Width(marginLeft + 520), Height(MarginTop), Width(100), Height(30)), "Embed Gem"))
            {
                if (SelectedGem == null)
                {
                    if (equip.GemLevel.ToDouble() > 0)
                    {
                        string text = " and loses 1 level";
                        if (App.State.Ext.ChpGemKeepLv)
                            text = "";
                        GuiBase.ShowDialog("Remove Gem?", "This equipment has a " + equip.GemElement + " gem lv " + equip.GemLevel + " embedded. If you continue, the current gem will be removed" + text + ".\nAre you sure?", delegate
                        {
                            // The removal-only path starts no crafting: it drops CurrentCrafting,
                            // returns to the Main view and reinitialises.
                            equip.RemoveGem(App.State);
                            CurrentCrafting = null;
                            DetailsView = false;
                            CurrentView = CraftingView.Main;
                            Init(App.State);
                        }, delegate { });
                    }
                    else
                        GuiBase.ShowToast("Please select a gem!");
                }
                else
                {
                    if (equip.GemLevel.ToDouble() > 0)
                    {
                        string text = " and loses 1 level";
                        if (App.State.Ext.ChpGemKeepLv)
                            text = "";
                        GuiBase.ShowDialog("Embed Gem?", "This equipment already has a " + equip.GemElement + " gem lv " + equip.GemLevel + " embedded. If you continue, the current gem will be removed" + text + ".\nAre you sure?", delegate
                        {
                            // The old gem is removed inside the confirm callback, before
                            // StartEmbedGem runs, so declining the dialog leaves the equipment
                            // unchanged.
                            equip.RemoveGem(App.State);
                            StartEmbedGem(equip);
                        }, delegate { });
                    }
                    else
                        StartEmbedGem(equip);
                }
            }
        }

        /// <summary>
        /// Requires SelectedGem and CurrentCrafting to be set, which the caller guarantees. It
        /// takes the equipment out of the player's pets and equipment list and hands it to a
        /// crafting job, then leaves the dialog.
        /// </summary>
        private void StartEmbedGem(PetEquip equip)
        {
            // The gem is consumed up front. It is not returned anywhere in this method.
            SelectedGem.Count--;
            // The pet that wore the equipment is kept as the crafting's Owner. The equipment is
            // also removed from PetEquips, so while crafting it exists only inside the job.
            PetType owner = App.State.Ext.RemoveEquipFromPet(equip);
            PetUi.Instance.CancelCampaign();
            App.State.Ext.PetEquips.Remove(equip);

            CurrentCrafting.Owner = owner;

            // Without a blacksmith the in-crafting count stays 0, so the job always goes to
            // CraftingsInWork. It is queued only when the blacksmith already has crafting work and
            // at least one queue slot exists.
            int myCrafting = 0;
            if (Blacksmith != null)
                myCrafting = Blacksmith.GetEquipsInCrafting(App.State).Count;
            bool addToQueue = myCrafting > 0 && App.State.Ext.CraftingQueueSlots > 0;
            // The crafting is started before it is added to the queue or work list.
            CurrentCrafting.StartCrafting(App.State, null);
            if (addToQueue)
                App.State.Ext.CraftingsInQueue.Add(CurrentCrafting);
            else
                App.State.Ext.CraftingsInWork.Add(CurrentCrafting);

            if (Blacksmith != null)
            {
                // The blacksmith's entire current shadow clone count is passed to
                // RemoveCloneCount, and the blacksmith is then flagged as crafting.
                Blacksmith.RemoveCloneCount(Blacksmith.ShadowCloneCount);
                Blacksmith.IsCrafting = true;
            }

            // The job is now owned by the queue or work list, so the dialog's reference is dropped
            // and the UI returns to the Main view.
            CurrentCrafting = null;
            DetailsView = false;
            CurrentView = CraftingView.Main;
            Init(App.State);
        }
    }
}
