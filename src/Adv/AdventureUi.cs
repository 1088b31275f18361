/*
 * Draws the adventure mode screen with Unity's immediate-mode GUI, so the whole layout is rebuilt
 * on every GUI pass through the static Show, which forwards to the single Instance. Until Baal is
 * beaten (HighestGodDefeated of at least 26), and outside the Summer event, only a locked notice
 * is drawn. Otherwise a toolbar picks a tab: the Adventure and Inventory tabs are drawn by
 * BattleUi and InventoryUi, and the Stats tab is drawn here. The Stats tab remembers its view
 * between passes in two fields. ShouldShowClassChange selects the class picker, a non-empty
 * SkillsToSelect selects the skill picker, and when neither is set the stat sheet is shown. Init
 * must run before use so both sub-screens are prepared.
 */
using Assets.Scripts.Adv;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Adv
{
    public class AdventureUi : GuiBase
    {
        /// <summary>
        /// Holds the candidate skills while the skill picker is open. When it is non-empty,
        /// ShowStats draws the picker instead of the stat sheet on every pass. It is replaced with
        /// an empty list once a skill is chosen.
        /// </summary>
        private List<AdvBattleSkill> SkillsToSelect = new List<AdvBattleSkill>();
        bool ShowInfo = false;
        /// <summary>
        /// Reset to 10 and then moved down by 85 on each pass in show. ShowStats therefore always
        /// reads 95, which is 10 units inside the lower content box.
        /// </summary>
        int MarginTop = 5;

        /// <summary>
        /// Stays set across passes so that the class picker keeps replacing the stat sheet. It is
        /// set by ShowClassChange itself and cleared by Back or by a successful Select.
        /// </summary>
        bool ShouldShowClassChange = false;

        /// <summary>
        /// The single shared instance. The static Show and all per-screen state go through it.
        /// </summary>
        public static AdventureUi Instance = new AdventureUi();

        public static void Show()
        {
            Instance.show();
        }

        /// <summary>
        /// The slot (0 or 1) being changed in the active or passive list. Whether the slot is
        /// active or passive is read later from the first entry of SkillsToSelect.
        /// </summary>
        int SkillToSelectIndex = 0;

        /// <summary>
        /// The four labels give the tier grid four cells, so the index it returns is always 0 to 3.
        /// </summary>
        private string[] Tiers = new[] { "0", "1", "2", "3" };

        /// <summary>
        /// Display names of the classes for each tier, built once on first use and then reused on
        /// every pass.
        /// </summary>
        string[] ClassesT0 = null;
        string[] ClassesT1 = null;
        string[] ClassesT2 = null;
        string[] ClassesT3 = null;
        string[] ClassesT4 = null;

        /// <summary>
        /// The selected row in the current tier's class list. It is reset to 0 when a shorter tier
        /// is shown.
        /// </summary>
        private int ClassId = 0;
        private int CurrentTier = 0;

        /// <summary>
        /// Static, so the chosen tab survives between passes. The toolbar returns the index of a
        /// label, which is cast to AdvTab, so the label order must match the enum values used in
        /// the switch below.
        /// </summary>
        public static AdvTab CurrentTab = AdvTab.Adventure;
        public static string[] ToolbarStringsMultiverse = new string[]
            {
                "Adventure",
                "Stats",
                "Inventory",
            };

        private void show()
        {
            // Every rect inside is relative to this group's corner. Each exit path must call
            // GUI.EndGroup so that Begin and End stay balanced.
            GUI.BeginGroup(new Rect(Width(290), Height(110), Width(660), Height(480)));

            // The screen is gated on progress unless the Summer event is active. During that event
            // it is open even before Baal is beaten.
            if (App.State.Statistic.HighestGodDefeated < 26 && UpdateStats.CurrentEvent != Events.Summer)
            {
                GUI.Box(new Rect(Width(0), Height(0), Width(660), Height(480)), "");

                // GetStyle returns the skin's shared Label style. The font size and centering set
                // here stay on that style for later labels that use it.
                GUIStyle style = GUI.skin.GetStyle("Label");
                style.fontSize = FontSize(16);
                style.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(Width(20), Height(150), Width(640), Height(60)), "You can unlock the adventure mode after defeating Tyrant Overlord Baal.", style);

                // Closes the group before the early return; leaving it open would unbalance the
                // GUI group stack.
                GUI.EndGroup();
                return;
            }

            GUI.Box(new Rect(Width(0), Height(0), Width(660), Height(80)), "");
            GUI.Box(new Rect(Width(0), Height(85), Width(660), Height(395)), "");

            MarginTop = 10;
            int MarginLeft = 10;
            CurrentTab = (AdvTab)GUI.Toolbar(new Rect(Width(MarginLeft), Height(MarginTop), Width(400), Height(25)), (int)CurrentTab, ToolbarStringsMultiverse);
            // Moves the content below the 80-high header box and into the box that starts at 85,
            // giving 10 + 85 = 95.
            MarginTop += 85;
            switch (CurrentTab)
            {
                case AdvTab.Adventure:
                    BattleUi.Instance.Show(MarginTop);
                    break;
                case AdvTab.Stats:
                    ShowStats(MarginLeft);
                    break;
                case AdvTab.Inventory:
                    InventoryUi.Instance.Show(MarginTop);
                    break;
            }

            GUI.EndGroup();
        }

        /// <summary>
        /// Prepares both delegated sub-screens. It has to run before their Show methods are used.
        /// </summary>
        public void Init()
        {
            InventoryUi.Instance.Init();
            BattleUi.Instance.Init();
        }


        /// <summary>
        /// The order of checks decides precedence. An open class picker wins over an open skill
        /// picker, and the stat sheet is drawn only when neither is open. Each picker returns
        /// early, so the sheet is not drawn under it.
        /// </summary>
        private void ShowStats(int marginLeft)
        {
            int marginTop = MarginTop;            
            if (ShouldShowClassChange)
            {
                ShowClassChange(marginLeft, marginTop);
                return;
            }
            if (SkillsToSelect.Count > 0)
            {
                ShowSelectPlayerSkill(marginLeft, marginTop);
                return;
            }
            AdvBattleCharacter player = App.State.Adventure.Player;
            LabelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(220), Height(30)), "Class");
            LabelStyle.fontStyle = FontStyle.Normal;
            // The class name is spaced out from its type name. Hovering shows the class's full
            // description as a tooltip.
            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop), Width(220), Height(30)), new GUIContent(Conv.SpaceBeforeUppercase(player.CurrentClassType.ToString()), player.CurrentClass.DescriptionTotal));
            // A click draws the class picker in the same pass. Because ShowClassChange also sets
            // ShouldShowClassChange, later passes go to it from the top of ShowStats.
            if (GUI.Button(new Rect(Width(marginLeft + 220), Height(marginTop), Width(80), Height(25)), new GUIContent("Change", "Click to change your class. Each class has some requirements, skills and stat bonuses. You can freely change classes and keep your progress with previous classes if you switch back.")))
            {
                ShowClassChange(marginLeft, marginTop);
                return;
            }
            marginTop += 25;
            // The percentage is Experience divided by ExpToNextLevel, times 100. The same figure
            // appears in the tooltip together with the raw experience counts.
            AddStatLine(ref marginTop, "Class Level", player.CurrentClass.Level.GuiText + " (" + (player.CurrentClass.Experience / player.CurrentClass.ExpToNextLevel * 100).GuiText + "%)", player.CurrentClass.Experience.GuiText + " / " + player.CurrentClass.ExpToNextLevel.GuiText + " experience.\n" +(player.CurrentClass.Experience / player.CurrentClass.ExpToNextLevel * 100).GuiText + " % reached to next level.\n");
            marginTop += 15;
            LabelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(220), Height(30)), "Active Skills");
            // Each skill slot has its own unlock level: active slots at levels 1 and 10, passive
            // slots at levels 20 and 30. The same x offsets, 120 and 250, are used in both rows.
            AddSkillButton(marginLeft + 120, marginTop, 0, true, player, 1);
            AddSkillButton(marginLeft + 250, marginTop, 1, true, player, 10);
            marginTop += 30;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(220), Height(30)), "Passive Skills");
            AddSkillButton(marginLeft + 120, marginTop, 0, false, player, 20);
            AddSkillButton(marginLeft + 250, marginTop, 1, false, player, 30);
            marginTop += 40;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(220), Height(30)), "Stats");
            GUI.Label(new Rect(Width(marginLeft + 210), Height(marginTop), Width(220), Height(30)), "Elements");
            GUI.Label(new Rect(Width(marginLeft + 305), Height(marginTop), Width(220), Height(30)), "Resistances");
            LabelStyle.fontStyle = FontStyle.Normal;
            marginTop += 25;
            // The three columns start at the same height. Each Add*Line call moves marginTop down
            // by 25, so the value is reset to this start before the next column.
            int initialMarginTop = marginTop;
            AddStatLine(ref marginTop, "Level", player.Level.GuiText + " (" + (player.Experience / player.ExpToNextLevel * 100).GuiText + "%)", player.Experience.GuiText + " / " + player.ExpToNextLevel.GuiText + " experience.\n" + (player.Experience / player.ExpToNextLevel * 100).GuiText + " % reached to next level.\nFor each level you will receive 30 Max HP and 4 of each of the main stats. This is modified by your class.");
            AddStatLine(ref marginTop, "Max HP", player.MaxHp(false), "How much damage your character can take before they retreat. If it reaches 0, they need to recover for 1 minute before fighting again.");
            AddStatLine(ref marginTop, "Attack", player.Attack(false), "The base damage you do to your enemies. This is still multiplied with skills, resistances and reduced by enemy defense.");
            AddStatLine(ref marginTop, "Defense", player.Defense(false), "The final damage an enemy does to you with physical skills is reduced by the defense value.");
            AddStatLine(ref marginTop, "Intelligence", player.MagicAttack(false), "The base magic damage you do to your enemies. This is still multiplied with skills, magic resistances and reduced by enemy magic defense.");
            AddStatLine(ref marginTop, "Resistance", player.MagicDefense(false), "Decreases the damage you receive from magic and increases the chance to resist status attacks.");
            AddStatLine(ref marginTop, "Hit", player.Hit(false), "Hit influences your chance to hit enemies. It is compared to the enemy speed.");
            AddStatLine(ref marginTop, "Speed", player.Speed(false), "Speed influences your attack speed and dodge chance. It is compared to the enemy hit and speed.");

            marginTop = initialMarginTop;
            AddElementLine(ref marginTop, "Water", player.WaterAttack(false), "This value is added to your attack and magic attack if the skill you use is water.");
            AddElementLine(ref marginTop, "Fire", player.FireAttack(false), "This value is added to your attack and magic attack if the skill you use is fire.");
            AddElementLine(ref marginTop, "Wind", player.WindAttack(false), "This value is added to your attack and magic attack if the skill you use is wind.");
            AddElementLine(ref marginTop, "Earth", player.EarthAttack(false), "This value is added to your attack and magic attack if the skill you use is earth.");
            AddElementLine(ref marginTop, "Light", player.LightAttack(false), "This value is added to your attack and magic attack if the skill you use is light.");
            AddElementLine(ref marginTop, "Dark", player.DarkAttack(false), "This value is added to your attack and magic attack if the skill you use is dark.");

            marginTop = initialMarginTop;
            AddResistanceLine(ref marginTop, "Physical", player.PhysicalResistance(false), "The attack power for physical skills from enemies is multiplied with 100% - Physical resistance %.");
            AddResistanceLine(ref marginTop, "Magic", player.MagicResistance(false), "The attack power for magic skills from the enemies is multiplied with 100% - Magic resistance %.");
            AddResistanceLine(ref marginTop, "Water", player.WaterResistance(false), "The damage you take from Water attacks is multiplied with 100% - Water resistance % before it is reduced by defense / magic defense.");
            AddResistanceLine(ref marginTop, "Fire", player.FireResistance(false), "The damage you take from Fire attacks is multiplied with 100% - Fire resistance % before it is reduced by defense / magic defense.");
            AddResistanceLine(ref marginTop, "Wind", player.WindResistance(false), "The damage you take from Wind attacks is multiplied with 100% - Wind resistance % before it is reduced by defense / magic defense.");
            AddResistanceLine(ref marginTop, "Earth", player.EarthResistance(false), "The damage you take from Earth attacks is multiplied with 100% - Earth resistance % before it is reduced by defense / magic defense.");
            AddResistanceLine(ref marginTop, "Light", player.LightResistance(false), "The damage you take from Light attacks is multiplied with 100% - Light resistance % before it is reduced by defense / magic defense.");
            AddResistanceLine(ref marginTop, "Dark", player.DarkResistance(false), "The damage you take from Dark attacks is multiplied with 100% - Dark resistance % before it is reduced by defense / magic defense.");
        }

        /// <summary>
        /// Draws one skill slot. Below the unlock level it draws a Locked button. Otherwise it
        /// shows the equipped skill, or "None" when the list has no entry at this index. A click
        /// collects the candidates and opens the picker.
        /// </summary>
        private void AddSkillButton(int marginLeft, int marginTop, int index, bool isActive, AdvBattleCharacter player, int unlockLvRequirement)
        {
            if (player.Level >= unlockLvRequirement)
            {
                AdvBattleSkill playerSkill = null;
                // A slot index past the end of the list counts as empty. For example, index 1 with
                // only one active skill equipped shows "None".
                if (isActive && player.ActiveSkills.Count > index)
                {
                    playerSkill = player.ActiveSkills[index];
                }
                else if (!isActive && player.PassiveSkills.Count > index)
                {
                    playerSkill = player.PassiveSkills[index];
                }
                string playerSkillName = "None";
                if (playerSkill != null)
                {
                    playerSkillName = playerSkill.Name;
                }
                string playerSkillDesc = "";
                if (playerSkill != null)
                {
                    playerSkillDesc = playerSkill.Description;
                }
                if (GUI.Button(new Rect(Width(marginLeft), Height(marginTop), Width(120), Height(25)), new GUIContent(playerSkillName, playerSkillDesc + "\nClick to change skill")))
                {
                    SkillsToSelect = new List<AdvBattleSkill>();
                    SkillToSelectIndex = index;
                    // Candidates come from the class's available skills. The skill equipped in
                    // this slot is left out by comparing Type, and only skills of the same kind
                    // (active or passive) are kept. Because of this, every entry in the list has
                    // the same IsActiveSkill value.
                    foreach (var skill in player.CurrentClass.AvailableSkills(player))
                    {
                        if ((playerSkill == null || skill.Type != playerSkill.Type))
                        {
                            if (!isActive && !skill.IsActiveSkill)
                            {
                                SkillsToSelect.Add(skill);
                            }
                            else if (isActive && skill.IsActiveSkill)
                            {
                                SkillsToSelect.Add(skill);
                            }
                        }
                    }
                    // With no candidates the list stays empty, so the stat sheet keeps showing and
                    // only a toast explains why.
                    if (SkillsToSelect.Count == 0)
                    {
                        ShowToast("No skills available! Please level up a class to get more skills.");
                        return;
                    }
                    // Draws the picker at once at the button's position. From the next pass on,
                    // ShowStats draws it at the top, because SkillsToSelect is now non-empty.
                    ShowSelectPlayerSkill(marginLeft, marginTop);
                }
            }
            else
            {
                // The click result is ignored. The button exists only to show the unlock level in
                // its tooltip.
                GUI.Button(new Rect(Width(marginLeft), Height(marginTop), Width(120), Height(25)), 
                    new GUIContent("Locked", "Locked.\nYou can unlock it at level " + unlockLvRequirement.ToString() + "."));
            }
        }

        /// <summary>
        /// Must be called only with a non-empty SkillsToSelect, because First() is read to decide
        /// which list the chosen skill goes into.
        /// </summary>
        private void ShowSelectPlayerSkill(int marginLeft, int marginTop)
        {           
            LabelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(220), Height(30)), "Select Skill");
            LabelStyle.fontStyle = FontStyle.Normal;            
            bool isActive = SkillsToSelect.First().IsActiveSkill;
            marginTop += 40;
            foreach (var skill in SkillsToSelect)
            {               
                if (GUI.Button(new Rect(Width(marginLeft), Height(marginTop), Width(120), Height(25)),
                        new GUIContent(skill.Name, skill.Description)))
                {
                    if (isActive)
                    {
                        // A slot index past the end appends instead of replacing. For example,
                        // with no active skills and slot 0, 0 > -1 is true, so the skill is added.
                        // With one skill and slot 1, 1 > 0 is true, so it becomes element 1.
                        if (SkillToSelectIndex > App.State.Adventure.Player.ActiveSkills.Count - 1)
                        {
                            App.State.Adventure.Player.ActiveSkills.Add(skill);
                        }
                        else
                        {
                            App.State.Adventure.Player.ActiveSkills[SkillToSelectIndex] = skill;
                        }
                    }
                    else
                    {
                        if (SkillToSelectIndex > App.State.Adventure.Player.PassiveSkills.Count - 1)
                        {
                            App.State.Adventure.Player.PassiveSkills.Add(skill);
                        }
                        else
                        {
                            App.State.Adventure.Player.PassiveSkills[SkillToSelectIndex] = skill;
                        }
                    }
                    // A new list is assigned instead of clearing the old one. The foreach is still
                    // walking the old list, and changing that list would make its enumerator throw
                    // on the next step. The empty list sends ShowStats back to the stat sheet on
                    // the next pass.
                    SkillsToSelect = new List<AdvBattleSkill>();
                }
                marginTop += 30;
            }
        }

        /// <summary>
        /// The stat-line helpers differ only in their fixed left column (10, 220 or 415) and in how
        /// the value is formatted. Each draws the name and the value 120 apart with the same
        /// tooltip and moves down 25.
        /// </summary>
        private void AddStatLine(ref int marginTop, string text, string value, string tooltip)
        {
            var marginLeft = 10;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(150), Height(30)), new GUIContent(text, tooltip));
            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop), Width(150), Height(30)), new GUIContent(value, tooltip));
            marginTop += 25;
        }
        /// <summary>
        /// Overload for numeric stats. It formats the value with GuiText, while the string overload
        /// above takes text that is already built.
        /// </summary>
        private void AddStatLine(ref int marginTop, string text, CDouble value, string tooltip)
        {
            var marginLeft = 10;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(150), Height(30)), new GUIContent(text, tooltip));
            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop), Width(150), Height(30)), new GUIContent(value.GuiText, tooltip));
            marginTop += 25;
        }
        private void AddElementLine(ref int marginTop, string text, CDouble value, string tooltip)
        {
            var marginLeft = 220;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(150), Height(30)), new GUIContent(text, tooltip));
            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop), Width(150), Height(30)), new GUIContent(value.GuiText, tooltip));
            marginTop += 25;
        }
        private void AddResistanceLine(ref int marginTop, string text, CDouble value, string tooltip)
        {
            var marginLeft = 415;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(150), Height(30)), new GUIContent(text, tooltip));
            // Resistances get a percent sign appended, matching the "100% - resistance %" rule
            // described in their tooltips.
            GUI.Label(new Rect(Width(marginLeft + 120), Height(marginTop), Width(150), Height(30)), new GUIContent(value.ToGuiText(false, 2, false) + "%", tooltip));
            marginTop += 25;
        }

        /// <summary>
        /// Static, so the scroll offset of the stat-modifier text survives between passes and class
        /// changes.
        /// </summary>
        public static Vector2 ScrollPositionClassDesc = Vector2.zero;
        private void ShowClassChange(int marginLeft, int marginTop)
        {
            // Set on every pass so that a call from the Change button turns the picker on for
            // later passes as well.
            ShouldShowClassChange = true;
            if (GUI.Button(new Rect(Width(550), Height(marginTop), Width(80), Height(30)), new GUIContent("Back")))
            {
                ShouldShowClassChange = false;
                return;
            }
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(60), Height(30)),
                new GUIContent("Tier", "A higher tier usually has a higher requirement and better skills and stats.\nIf you select a class with a higher tier, they also have the skills from the required lower tier classes available."));
            // One row with four cells, so CurrentTier stays between 0 and 3.
            CurrentTier = GUI.SelectionGrid(new Rect(Width(marginLeft+60), Height(marginTop),Width(200),Height(30)), CurrentTier, Tiers, Tiers.Length);
            marginTop += 35;

            AdvBattleCharacter player = App.State.Adventure.Player;
            // Fills the class registry when it is still empty, before the tier lists are built
            // from it.
            if (AdvBattleClass.AllClasses.Count == 0)
            {
                AdvBattleClass.InitAllClasses();
            }
            // Only ClassesT1 is checked, but all five arrays are assigned together below, so one
            // null check covers them all.
            if (ClassesT1 == null)
            {
                var classesT0 = new List<string>();
                var classesT1 = new List<string>();
                var classesT2 = new List<string>();
                var classesT3 = new List<string>();
                var classesT4 = new List<string>();
                foreach (var item in AdvBattleClass.AllClasses)
                {
                    // Tiers fall into half-open ranges [n, n+1). A class whose tier is 5 or more
                    // lands in no list.
                    if (item.Tier < 1)
                    {
                        classesT0.Add(item.Type.ToString().SpaceBeforeUppercase());
                    }
                    if (item.Tier >= 1 && item.Tier < 2)
                    {
                        classesT1.Add(item.Type.ToString().SpaceBeforeUppercase());
                    }
                    if (item.Tier >= 2 && item.Tier < 3)
                    {
                        classesT2.Add(item.Type.ToString().SpaceBeforeUppercase());
                    }
                    if (item.Tier >= 3 && item.Tier < 4)
                    {
                        classesT3.Add(item.Type.ToString().SpaceBeforeUppercase());
                    }
                    if (item.Tier >= 4 && item.Tier < 5)
                    {
                        classesT4.Add(item.Type.ToString().SpaceBeforeUppercase());
                    }
                }
                ClassesT0 = classesT0.ToArray();
                ClassesT1 = classesT1.ToArray();
                ClassesT2 = classesT2.ToArray();
                ClassesT3 = classesT3.ToArray();
                ClassesT4 = classesT4.ToArray();
            }
            string[] Classes = ClassesT0;
            if (CurrentTier == 1)
            {
                Classes = ClassesT1;
            }
            if (CurrentTier == 2)
            {
                Classes = ClassesT2;
            }
            if (CurrentTier == 3)
            {
                Classes = ClassesT3;
            }
            if (CurrentTier == 4)
            {
                Classes = ClassesT4;
            }
            // Moving to a tier with fewer classes would leave the old row out of range. For
            // example, row 3 on a tier with two classes drops back to 0.
            if (ClassId >= Classes.Length)
            {
                ClassId = 0;
            }
            // One column, 30 units per class, so the grid grows with the tier's class count.
            ClassId = GUI.SelectionGrid(new Rect(Width(marginLeft), Height(marginTop), Width(120), Height(Classes.Length * 30)), ClassId, Classes, 1);
            marginLeft += 130;
            // The class is looked up by comparing Name with the spaced display string built from
            // Type. The two must match for the selected row to resolve to a class.
            var raceToShow = AdvBattleClass.AllClasses.FirstOrDefault(x => x.Name.Equals(Classes[ClassId]));
            if (GUI.Button(new Rect(Width(marginLeft + 200), Height(marginTop), Width(80), Height(30)), new GUIContent("Select", "")))
            {
                // SetCurrentClass returns false when requirements are not met. The picker then
                // stays open and a toast is shown.
                var result = player.SetCurrentClass(raceToShow);
                if (!result)
                {
                    ShowToast("You don't meet the requirements yet!");
                    return;
                }
                ShowToast("Class changed to " + raceToShow.Name + ".");
                // A successful change closes the picker, so the next pass shows the stat sheet for
                // the new class.
                ShouldShowClassChange = false;
                return;
            }
            // The description label is 90 high, but the layout moves down only 70, so the two can
            // overlap slightly on long text.
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(500), Height(90)), new GUIContent(raceToShow.DescriptionBase));
            marginTop += 70;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(500), Height(30)), new GUIContent("Unlockable Skills:"));
            marginTop += 25;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(500), Height(30)), new GUIContent("Active:"));
            // Unlockable skills are laid out side by side, 130 apart: active skills in one row and
            // passive skills in the next. Each tooltip names the class level that unlocks the
            // skill.
            int marginLeftSkills = marginLeft + 100;
            foreach (var skill in raceToShow.UnlockableSkills)
            {
                if (skill.IsActiveSkill)
                {
                    GUI.Label(new Rect(Width(marginLeftSkills), Height(marginTop), Width(500), Height(30)), new GUIContent(skill.Name, skill.Description + "\nUnlocked at " + raceToShow.Name + " level " + skill.UnlockRequirementLevel.ToString() + "."));
                    marginLeftSkills += 130;
                }
            }
            marginTop += 25;
            GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(500), Height(30)), new GUIContent("Passive:"));
            marginLeftSkills = marginLeft + 100;
            foreach (var skill in raceToShow.UnlockableSkills)
            {
                if (!skill.IsActiveSkill)
                {
                    GUI.Label(new Rect(Width(marginLeftSkills), Height(marginTop), Width(500), Height(30)), new GUIContent(skill.Name, skill.Description + "\nUnlocked at " + raceToShow.Name + " level " + skill.UnlockRequirementLevel.ToString() + "."));
                    marginLeftSkills += 130;
                }
            }
            marginTop += 30;
            // The label height is measured at the same 500 width that is used for drawing. That
            // height sets the size of the scroll content inside a 190-high viewport.
            int descHeight = (int)LabelStyle.CalcHeight(new GUIContent(raceToShow.DescriptionStatMods), Width(500));
            ScrollPositionClassDesc = TouchScrollView(new Rect(Width(marginLeft), Height(marginTop), Width(500), Height(190)), ScrollPositionClassDesc, new Rect(0, Height(0), Width(470), descHeight - 30));
            // Drawn inside the scroll view opened by TouchScrollView, so (0, 0) is the content's
            // corner and not the group's. GUI.EndScrollView must follow to close it.
            GUI.Label(new Rect(Width(0), Height(0), Width(500), descHeight), new GUIContent(raceToShow.DescriptionStatMods));
            GUI.EndScrollView();      
        }
    }
}
