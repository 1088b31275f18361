/*
 * Draws the Dojo page of the pet village with Unity's immediate-mode GUI, so Show runs again on
 * every GUI pass, and each GUI.Button call both draws a button and reports a click. Show picks one
 * of three views from instance state: the pet picker from SelectPet while IndexToSelect is not -1,
 * the upgrade view from ShowUgpradeView while ShouldShowUpgradeView is set, or the main page with
 * the master and pupil slots and the boost rows from AddDojoItem. Game data is read from and
 * written to App.State.Village.Dojo, and each slot change is followed by Dojo.Init.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// Holds view state between GUI passes: the open picker, its slot kind, the cached upgrade cost
    /// and the scroll positions and heights measured on the previous pass.
    /// </summary>
    public class DojoUi : GuiBase
    {
        /// <summary>
        /// Shared instance; the fields below keep their values across frames through it.
        /// </summary>
        public static DojoUi Instance = new DojoUi();

        /// <summary>
        /// Filled by CheckAvailablePets when a slot is clicked and read by SelectPet on every later
        /// frame while the picker is open.
        /// </summary>
        private List<Pet> AvailablePets = new List<Pet>();
        /// <summary>
        /// Scroll offset of the boost list; it is static, so it is kept even if another instance is
        /// created.
        /// </summary>
        private static Vector2 scrollPosition = Vector2.zero;
        public static Vector2 PetsScrollPosition = Vector2.zero;
        /// <summary>
        /// Slot index (0 or 1) whose picker is open, or -1 when no picker is shown; Show checks it
        /// first on every pass.
        /// </summary>
        private int IndexToSelect = -1;
        /// <summary>
        /// Cached cost of the next Dojo level; an empty list means Show fetches it again from
        /// Dojo.GetUpgradeCost.
        /// </summary>
        private List<Item> UpgradeCost = new List<Item>();

        /// <summary>
        /// Closes the upgrade view so the page opens on the main view; the picker index and cached
        /// cost are kept as they are.
        /// </summary>
        public void Init(GameState state)
        {
            ShouldShowUpgradeView = false;
        }

        /// <summary>
        /// Draws the whole page for one GUI pass; left and top are in the unscaled units that Width
        /// and Height convert, and both are moved forward as the rows and slots are laid out.
        /// </summary>
        public void Show(GUIStyle labelStyle, int left, int top)
        {
            // Bold 18-point title style; it is set back to normal 16 just after the title so the
            // labels below use the plain style.
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.fontSize = FontSize(18);
            GUI.skin.GetStyle("Button").fontSize = FontSize(16);
            var ext = App.State.Ext;

            // Tooltip text reused by the title and the experience labels below, so the level list
            // appears wherever the player hovers.
            var desc =
                "A higher level of the Dojo unlocks more buffs for your pets. You still need to gain Dojo experience from your Class Level 50+ pets to be able to level up the buffs.\n" +
                "The following buffs are unlocked depending on your Dojo level:\n" +
                "- Level 0: Starts with a Dojo Master slot\n" +
                "- Level 1: Exp gained in Dungeons\n" +
                "- Level 2: Exp gained from other jobs\n" +
                "- Level 3: Dungeon Attack of pets\n" +
                "- Level 4: Dungeon HP of pets\n" +
                "- Level 5: Dungeon Speed of pets\n" +
                "- Level 6: Speed damage of your pets\n" +
                "- Level 7: Water/Fire Elements of pets\n" +
                "- Level 8: Earth/Wind Elements of pets\n" +
                "- Level 9: Physical, Mystic and Battle stat of pets\n" +
                "- Level 10: Rebirth multiplier cap from pets\n" +
                "- Level 11: Second Dojo Master slot";
            GUI.Label(
                new Rect(Width(left), Height(top), Width(180), Height(30)),
                new GUIContent("Dojo (level " + App.State.Village.Dojo.Level.GuiText + ")", desc)
            );
            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;

            // While a picker is open, nothing else on the page is drawn; SelectPet gets a fixed
            // top of 20 and the slot kind stored in IsPupil from the click that opened it.
            if (IndexToSelect != -1)
            {
                SelectPet(IndexToSelect, 20, IsPupil);
            }
            else
            {
                var dojo = App.State.Village.Dojo;
                // Fetches the cost once and reuses it on later frames; clearing the list after an
                // Upgrade click forces a fresh fetch on the next pass.
                if (UpgradeCost.Count == 0)
                {
                    UpgradeCost = App.State.Village.Dojo.GetUpgradeCost();
                }

                var text = "";
                // Builds the tooltip lines as "name: (available / needed)"; an item type the
                // player does not own counts as 0 available.
                foreach (var cost in UpgradeCost)
                {
                    var name = cost.Name;
                    var available = (CDouble)0;
                    var item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                    if (item != null)
                    {
                        item.Count.Round();
                        available = item.Count;
                    }

                    text += name + ": (" + available.GuiText + " / " + cost.Count.GuiText + ")\n";
                }

                // Once the upgrade is paid, a progress bar replaces the Upgrade button; the
                // fraction is CurrentDuration / TotalDuration, so 30 of 120 minutes fills a
                // quarter, and the tooltip shows the remaining time in milliseconds as text.
                if (App.State.Village.Dojo.UpgradeIsPaid)
                {
                    CreateProgressBar(
                        left + 140,
                        top,
                        150,
                        31f,
                        App.State.Village.Dojo.CurrentDuration.Double / App.State.Village.Dojo.TotalDuration.Double,
                        "upgrading to level " + (App.State.Village.Dojo.Level + 1).GuiText,
                        "Your Dojo is upgraded in " + Conv.MsToGuiText(App.State.Village.Dojo.TotalDuration - App.State.Village.Dojo.CurrentDuration),
                        progressBg,
                        progressFgBlue
                    );
                }
                else if (App.State.Village.Dojo.Level < 11 && GUI.Button(
                            new Rect(Width(left + 160), Height(top), Width(100), Height(30)),
                            new GUIContent("Upgrade", "Upgrade your Dojo from level "
                                                      + App.State.Village.Dojo.Level.GuiText + " to "
                                                      + (App.State.Village.Dojo.Level + 1).GuiText + ".\n"
                                                      + "Upgrade cost (available / needed):\n"
                                                      + text)
                        ))
                {
                    // The cost is cleared before the upgrade view is entered; on this pass that
                    // view draws an empty cost table, and from the next pass on it uses the list
                    // that Show fetches again.
                    UpgradeCost = new List<Item>();
                    ShowUgpradeView(labelStyle, left);
                }

                // Keeps the upgrade view open on later frames and skips the slots and boosts below
                // it.
                if (ShouldShowUpgradeView)
                {
                    ShowUgpradeView(labelStyle, left);
                    return;
                }

                // Moves the slot row below the title and Upgrade button.
                top += 35;
                // Master pets
                for (var i = 0; i < 2; i++)
                {
                    // The second master slot exists only from Dojo level 11, so at lower levels
                    // the loop draws just Master1.
                    if (i == 1 && App.State.Village.Dojo.Level < 11)
                    {
                        break;
                    }

                    Pet pet = null;
                    var additionalText = "";
                    var description = "";
                    pet = App.State.Village.Dojo.Master1;
                    if (i == 1)
                    {
                        pet = App.State.Village.Dojo.Master2;
                    }

                    description =
                        "Adding a pet here will multiply the experience your dojo receives by 1 + (class level - 50) * 0.01.\n" +
                        "The pet needs to be at least class level 51.";
                    if (pet != null)
                    {
                        // The master's exp multiplier is 50 + class level, or 50 + class level *
                        // 1.25 for the Monk; a class level 80 pet shows 130%, and a Monk at 80
                        // shows 150%.
                        var dojoMasterExp = (CDouble)50 + pet.Dungeon.Class.Level;
                        if (pet.TypeEnum == PetType.Monk)
                        {
                            dojoMasterExp = (CDouble)50 + (pet.Dungeon.Class.Level * 1.25);
                        }

                        description =
                            "Multiplies the dojo exp gained with (" +
                            dojoMasterExp.ToGuiText() + " + multi of other dojo master).\n" +
                            pet.DojoMasterExp;
                        additionalText = "Exp: " + dojoMasterExp.ToGuiText() + "%";
                        // A pet with shadow clones out shows "fighting..." instead of its exp
                        // figure.
                        if (pet.ShadowCloneCount > 0)
                        {
                            additionalText = "fighting...";
                        }
                    }

                    var guiContent = new GUIContent("Select\nMaster", description);
                    if (pet != null)
                    {
                        guiContent = new GUIContent(pet.Image, description);
                    }

                    if (GUI.Button(
                        new Rect(Width(left), Height(top), Width(75), Height(75)),
                        guiContent
                    ))
                    {
                        // A right click (mouse button 1) on a filled slot opens that pet's visit
                        // page on its stats tab instead of the picker.
                        if (Event.current.button == 1 && pet != null)
                        {
                            MainUi.ShowPage(MainUi.Pages.PetsVisit);
                            PetUi.Instance.SetVisitedPet(pet);
                            PetUi.Instance.ToolbarStatsType = 1;
                        }
                        else
                        {
                            // IsPupil must be set before CheckAvailablePets, which reads it to
                            // choose the level filter and whether to add the Monk.
                            IsPupil = false;
                            CheckAvailablePets(pet);
                            // Draws the picker on this same pass; SelectPet stores the index, so
                            // the branch at the top of Show keeps it open on later frames.
                            SelectPet(i, top, false);
                        }
                    }

                    // additional info text
                    labelStyle.fontSize = FontSize(12);
                    GUI.Label(
                        new Rect(Width(left), Height(top + 58), Width(75), Height(30)),
                        additionalText
                    );
                    labelStyle.fontSize = FontSize(16);

                    // equipments
                    if (pet != null) // equip
                    {
                        GUI.Label(
                            new Rect(Width(left + 2), Height(top + 2), Width(15), Height(15)),
                            new GUIContent(
                                pet.Dungeon.Weapon.Image,
                                pet.Dungeon.Weapon.NameWithSpecialDesc(true)
                            )
                        );
                        GUI.Label(
                            new Rect(Width(left + 2), Height(top + 14), Width(15), Height(15)),
                            new GUIContent(
                                pet.Dungeon.Armor.Image,
                                pet.Dungeon.Armor.NameWithSpecialDesc(true)
                            )
                        );
                        GUI.Label(
                            new Rect(Width(left + 2), Height(top + 26), Width(15), Height(15)),
                            new GUIContent(
                                pet.Dungeon.Accessory.Image,
                                pet.Dungeon.Accessory.NameWithSpecialDesc(true)
                            )
                        );
                    }

                    // Each slot takes 80 units of width: a 75-unit button plus a 5-unit gap.
                    left += 80;
                } // end master pets

                left += 10;

                // pupil gains
                if (App.State.Village.Dojo.Experience >= 50000000 || App.State.Village.Dojo.ExperienceSpent > 0)
                {
                    // Used as the height of the boost scroll view below; it shrinks by 25 when the
                    // pupil row is shown, since that row moves top down by 25.
                    var availableWidth = 330;
                    // With pupil slots, the experience labels go above and below the slot row and
                    // the pupil buttons are drawn next to the masters; without them, three labels
                    // are stacked in this space.
                    if (dojo.Pupilslots > 0)
                    {
                        GUI.Label(
                            new Rect(Width(left), Height(top - 32), Width(350), Height(30)),
                            new GUIContent(
                                "Current Dojo experience: " + App.State.Village.Dojo.Experience.GuiText,
                                desc
                            )
                        );
                        GUI.Label(
                            new Rect(Width(20), Height(top + 80), Width(320), Height(30)),
                            new GUIContent(
                                "Dojo exp gain: " + (App.State.Village.Dojo.DojoExpMulti * 100).GuiText + "%",
                                "The base experience gain is 100% of the experience your class level 100 or class level 50 which give experience to the Dojo " +
                                "gain from any source.\nThis can be increased with Dojo masters."
                            )
                        );

                        GUI.Label(
                            new Rect(Width(left + 15), Height(top + 15), Width(320), Height(30)),
                            new GUIContent("< Masters")
                        );
                        GUI.Label(
                            new Rect(Width(left + 30), Height(top + 45), Width(320), Height(30)),
                            new GUIContent("Pupils >")
                        );
                        // Moves past the "< Masters" and "Pupils >" labels to where the first
                        // pupil slot is drawn.
                        left += 120;
                        GUI.Label(
                            new Rect(Width(left), Height(top + 80), Width(320), Height(30)),
                            new GUIContent("Base growth gain / h: " + App.State.Village.Dojo.PupilGrowthGain.ToGuiText(),
                                "The growth gain per hour is Current Dojo experience ^ 0.2 * (Master 1 cl + Master 2 cl - 100) / 100.")
                        );

                        // Pupils
                        for (var i = 0; i < 2; i++)
                        {
                            // Pupil2 is shown only after a second pupil slot has been bought, so
                            // the number of pupil buttons follows dojo.Pupilslots.
                            if (i == 1 && dojo.Pupilslots < 2)
                            {
                                break;
                            }

                            Pet pet = null;
                            var additionalText = "";
                            var description = "";
                            pet = App.State.Village.Dojo.Pupil1;
                            if (i == 1)
                            {
                                pet = App.State.Village.Dojo.Pupil2;
                            }

                            // An empty pupil slot's tooltip shows the hourly growth a pupil would
                            // get; a filled slot shows the pet's DojoMasterExp text instead.
                            description = "Adding a pet here give it " + App.State.Village.Dojo.PupilGrowthGain.ToGuiText() + " growth per hour.";
                            if (pet != null)
                            {
                                description = pet.DojoMasterExp;
                                if (pet.ShadowCloneCount > 0)
                                {
                                    additionalText = "fighting...";
                                }
                            }

                            var guiContent = new GUIContent("Select\nPupil", description);
                            if (pet != null)
                            {
                                guiContent = new GUIContent(pet.Image, description);
                            }

                            if (GUI.Button(
                                new Rect(Width(left), Height(top), Width(75), Height(75)),
                                guiContent
                            ))
                            {
                                if (Event.current.button == 1 && pet != null)
                                {
                                    MainUi.ShowPage(MainUi.Pages.PetsVisit);
                                    PetUi.Instance.SetVisitedPet(pet);
                                    PetUi.Instance.ToolbarStatsType = 1;
                                }
                                else
                                {
                                    // Marks the picker as a pupil picker so CheckAvailablePets
                                    // uses no class-level limit and never adds the Monk.
                                    IsPupil = true;
                                    CheckAvailablePets(pet);
                                    SelectPet(i, top, true);
                                }
                            }

                            // additional info text
                            labelStyle.fontSize = FontSize(12);
                            GUI.Label(
                                new Rect(Width(left), Height(top + 58), Width(75), Height(30)),
                                additionalText
                            );
                            labelStyle.fontSize = FontSize(16);

                            // equipments
                            if (pet != null) // equip
                            {
                                GUI.Label(
                                    new Rect(Width(left + 2), Height(top + 2), Width(15), Height(15)),
                                    new GUIContent(
                                        pet.Dungeon.Weapon.Image,
                                        pet.Dungeon.Weapon.NameWithSpecialDesc(true)
                                    )
                                );
                                GUI.Label(
                                    new Rect(Width(left + 2), Height(top + 14), Width(15), Height(15)),
                                    new GUIContent(
                                        pet.Dungeon.Armor.Image,
                                        pet.Dungeon.Armor.NameWithSpecialDesc(true)
                                    )
                                );
                                GUI.Label(
                                    new Rect(Width(left + 2), Height(top + 26), Width(15), Height(15)),
                                    new GUIContent(
                                        pet.Dungeon.Accessory.Image,
                                        pet.Dungeon.Accessory.NameWithSpecialDesc(true)
                                    )
                                );
                            }

                            left += 80;
                        } // end pupils loop
                        // Pushes the Reset button and boost list down to make room for the growth
                        // label drawn under the slot row.
                        top += 25;
                        availableWidth -= 25;
                    }
                    else
                    {
                        GUI.Label(
                            new Rect(Width(left), Height(top), Width(320), Height(30)),
                            new GUIContent("Spend your Dojo experience to boost pets.", desc)
                        );
                        GUI.Label(
                            new Rect(Width(left), Height(top + 25), Width(350), Height(30)),
                            new GUIContent(
                                "Current Dojo experience: " + App.State.Village.Dojo.Experience.GuiText,
                                desc
                            )
                        );
                        GUI.Label(
                            new Rect(Width(left), Height(top + 50), Width(320), Height(30)),
                            new GUIContent(
                                "Dojo exp gain: " + (App.State.Village.Dojo.DojoExpMulti * 100).GuiText + "%",
                                "The base experience gain is 100% of the experience your class level 100 or class level 50 which give experience to the Dojo " +
                                "gain from any source.\nThis can be increased with Dojo masters."
                            )
                        );
                    }

                    // Reset appears only after experience has been spent; clicking it opens a
                    // confirmation dialog and the Dojo is rebuilt only in the Yes callback.
                    if (App.State.Village.Dojo.ExperienceSpent > 0 && GUI.Button(
                            new Rect(Width(530), Height(top + 25), Width(75), Height(30)),
                            new GUIContent(
                                "Reset",
                                "Resets the Dojo to base stats and gives you back 90% of the spent exp."
                            )
                        ))
                    {
                        ShowDialog(
                            "Reset Dojo boosts?",
                            "Doing that will reset all Dojo skills to 0% and enables the exp bonus from ego swords again. " +
                            "\nYou will receive 90% of the spent Dojo exp back: " +
                            (App.State.Village.Dojo.ExperienceSpent * 0.9).GuiText,
                            () =>
                            {
                                // Refund is 90% of the spent experience added to the current
                                // balance: 1,000,000 spent with 200,000 left gives 1,100,000.
                                var exp = (App.State.Village.Dojo.ExperienceSpent * 0.9 + App.State.Village.Dojo.Experience);
                                var master1Id = App.State.Village.Dojo.Master1Id;
                                var master2Id = App.State.Village.Dojo.Master2Id;
                                var level = App.State.Village.Dojo.Level;
                                var duration = App.State.Village.Dojo.CurrentDuration;
                                var isPaid = App.State.Village.Dojo.UpgradeIsPaid;
                                // A fresh Dojo clears every boost; only the master IDs,
                                // experience, level, upgrade timer and paid flag are copied over,
                                // and the master IDs are set before Init so it runs with them in
                                // place.
                                App.State.Village.Dojo = new Dojo();
                                App.State.Village.Dojo.Master1Id = master1Id;
                                App.State.Village.Dojo.Master2Id = master2Id;
                                App.State.Village.Dojo.Init(App.State);
                                // Experience, level and upgrade state are written after Init, so
                                // any values Init sets for them are replaced by the saved ones.
                                App.State.Village.Dojo.Experience = exp;
                                App.State.Village.Dojo.Level = level;
                                App.State.Village.Dojo.CurrentDuration = duration;
                                App.State.Village.Dojo.UpgradeIsPaid = isPaid;
                            },
                            () => { },
                            "Yes",
                            "No"
                        );
                    }


                    // The content height is the MarginTop built on the previous pass, because it
                    // is reset to 0 just below and then grows again as rows are added, so the
                    // scroll area's height lags one frame behind the rows.
                    scrollPosition = TouchScrollView(new Rect(Width(0), Height(top + 90), Width(580),
                            Height(availableWidth)), scrollPosition
                        , new Rect(0, Height(0), Width(550), Height(MarginTop)));
                    MarginTop = 0;

                    // At level 0 no boost rows unlock, so a hint is drawn instead.
                    if (App.State.Village.Dojo.Level == 0)
                    {
                        GUI.Label(
                            new Rect(Width(left), Height(MarginTop + 20), Width(580), Height(200)),
                            new GUIContent("Upgrade your Dojo to be able to upgrade Dojo buffs.")
                        );
                    }

                    // The pupil slot row is offered only once the six basic boosts are all at 100
                    // or more, and only until two pupil slots are owned.
                    if (dojo.DungeonExpGain >= 100 && dojo.OtherExpGain >= 100 &&
                        dojo.Attack >= 100 && dojo.Health >= 100 && dojo.Speed >= 100 &&
                        dojo.SpeedDamage >= 100 && dojo.Pupilslots < 2)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.PupilSlot);
                    }

                    // Each level n unlocks the boosts listed for level n in the page description:
                    // one row each at levels 1 to 6, two at 7 and 8, three at 9 and the rebirth
                    // cap at 10.
                    if (dojo.Level > 0)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.DungeonExpGain);
                    }

                    if (dojo.Level > 1)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.OtherExpGain);
                    }

                    if (dojo.Level > 2)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Attack);
                    }

                    if (dojo.Level > 3)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.HP);
                    }

                    if (dojo.Level > 4)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Speed);
                    }

                    if (dojo.Level > 5)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.SpeedDamage);
                    }

                    if (dojo.Level > 6)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Water);
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Fire);
                    }

                    if (dojo.Level > 7)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Earth);
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Wind);
                    }

                    if (dojo.Level > 8)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Physical);
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Mystic);
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.Battle);
                    }

                    if (dojo.Level > 9)
                    {
                        MarginTop = AddDojoItem(MarginTop, DojoBoosts.RebirthMultiCap);
                    }

                    // Closes the scroll view opened above; every path that reaches the boost rows
                    // goes through this call.
                    GUI.EndScrollView();
                }
                else
                {
                    GUI.Label(
                        new Rect(Width(left), Height(top + 50), Width(450), Height(200)),
                        new GUIContent("You need to have at least 50 million experience for your Dojo to be able to use it.\n" +
                                       "You can gain dojo experience from turning the dojo toggle on a pet page on after it reaches class level 50.\n" +
                                       "After a pet reaches class level 100, the gained class exp after that will automatically be added to the Dojo.\n\n" +
                                       "Current Dojo experience: " + App.State.Village.Dojo.Experience.GuiText)
                    );
                }

                // end pupil gains
            }
        }

        /// <summary>
        /// True while the upgrade view replaces the main page; set by ShowUgpradeView and cleared
        /// by Cancel, a paid upgrade or Init.
        /// </summary>
        private bool ShouldShowUpgradeView = false;
        /// <summary>
        /// Running y offset of the boost rows inside their scroll view; the value left after the
        /// last row is the content height for the next pass.
        /// </summary>
        private int MarginTop = 0;
        /// <summary>
        /// Slot kind of the open picker, kept so that Show can reopen SelectPet for the right kind
        /// on later frames.
        /// </summary>
        private bool IsPupil = false;
        /// <summary>
        /// Height of the picker's grid as measured on the previous pass, used as the scroll content
        /// height.
        /// </summary>
        private float PetScrollHeight = 0;
        /// <summary>
        /// Rebuilds AvailablePets for the clicked slot: masters pass 51 to GetAvailablePets and
        /// pupils pass 0, and for masters the Monk is added even at class level 50 or below, unless
        /// it already fills this slot or is unavailable.
        /// </summary>
        private void CheckAvailablePets(Pet currentPet)
        {
            AvailablePets = App.State.Ext.GetAvailablePets(
                currentPet,
                Elements.All,
                IsPupil ? 0 : (CDouble) 51
            );
            // First throws if AllPets has no Monk, so this method needs a Monk entry in that list.
            var monk = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Monk);
            if (monk.IsAvailable && monk.Dungeon.Class.Level <= 50 && !IsPupil)
            {
                if (currentPet == null || currentPet.TypeEnum != PetType.Monk)
                {
                    AvailablePets.Add(monk);
                }
            }
        }

        /// <summary>
        /// Draws the picker for one slot: Back and Remove buttons on the right and a six-column
        /// grid of AvailablePets; choosing a pet frees the slot's previous pet, stores the new ID,
        /// runs Dojo.Init and closes the picker.
        /// </summary>
        private void SelectPet(int buttonIndex, int marginTop, bool isPupil)
        {
            // Storing the index here keeps the picker open on the next pass, where Show calls this
            // method again.
            IndexToSelect = buttonIndex;
            var width = 15;
            // Places Back, Remove and the grid 30 units below the given top.
            marginTop += 30;
            IsPupil = isPupil;
            if (GUI.Button(
                new Rect(Width(525), Height(marginTop), Width(80), Height(30)),
                new GUIContent("Back")
            ))
            {
                // Closes the picker from the next pass; the rest of this pass still draws the
                // grid.
                IndexToSelect = -1;
            }

            if (GUI.Button(
                new Rect(Width(525), Height(marginTop + 40), Width(80), Height(30)),
                new GUIContent("Remove")
            ))
            {
                // Clears the ID of the slot being edited and runs Init again so the Dojo picks up
                // the empty slot.
                if (isPupil)
                {
                    if (IndexToSelect == 0)
                    {
                        App.State.Village.Dojo.Pupil1Id = PetType.None;
                    }

                    if (IndexToSelect == 1)
                    {
                        App.State.Village.Dojo.Pupil2Id = PetType.None;
                    }
                }
                else
                {
                    if (IndexToSelect == 0)
                    {
                        App.State.Village.Dojo.Master1Id = PetType.None;
                    }

                    if (IndexToSelect == 1)
                    {
                        App.State.Village.Dojo.Master2Id = PetType.None;
                    }
                }

                App.State.Village.Dojo.Init(App.State);
                IndexToSelect = -1;
            }

            var petsList = AvailablePets;
            // With no candidates only the notice is drawn and the method returns before the scroll
            // view begins, so no EndScrollView is needed.
            if (petsList.Count == 0)
            {
                GUI.Label(
                    new Rect(Width(width), Height(marginTop + 10), Width(500), Height(90)),
                    new GUIContent("No available pets. Pets need to be over class level 50 and available (not in campaigns, dungeon teams, other " +
                                   "pet village activities or crafting).", "")
                );    
                return;
            }

            // The scroll view is 420 units high; its content height is the PetScrollHeight
            // measured on the previous pass.
            PetsScrollPosition = TouchScrollView(new Rect(Width(0), Height(marginTop), Width(510), Height(420)), PetsScrollPosition, new Rect(0, Height(marginTop), Width(470), Height(PetScrollHeight)));
            // Lays pets out six per row: eight pets give one full row and a row of two, with
            // marginTop rising by 70 for each row.
            for (var i = 0; i < petsList.Count; i += 6)
            {
                for (var j = 0; j < 6; j++)
                {
                    var petIndex = i + j;
                    if (petIndex >= petsList.Count)
                    {
                        break;
                    }

                    var pet = petsList[petIndex];
                    Pet setPet = null;
                    var desc = "";
                    var additionalText = "";
                    // setPet is the pet now in the edited slot; it is read before the new pet is
                    // stored so that it can be freed.
                    if (isPupil)
                    {
                        if (IndexToSelect == 0)
                        {
                            setPet = App.State.Village.Dojo.Pupil1;
                        }

                        if (IndexToSelect == 1)
                        {
                            setPet = App.State.Village.Dojo.Pupil2;
                        }

                        additionalText = "";
                        desc = pet.Name + " will receive " + App.State.Village.Dojo.PupilGrowthGain.ToGuiText() + " growth / h " + "as pupil.";
                    }
                    else
                    {
                        // 1+(cl-50)*0.01
                        CDouble dojoExpBonus = pet.Dungeon.Class.Level - 50;
                        if (pet.TypeEnum == PetType.Monk)
                        {
                            dojoExpBonus = (pet.Dungeon.Class.Level * 1.25) - 50;
                        }

                        if (IndexToSelect == 0)
                        {
                            additionalText = dojoExpBonus.GuiText + "%.";
                            setPet = App.State.Village.Dojo.Master1;
                            desc = "Increases the experience your Dojo gains by " + dojoExpBonus.GuiText + "%.\n" +
                                   pet.DojoMasterExp;
                        }

                        if (IndexToSelect == 1)
                        {
                            additionalText = dojoExpBonus.GuiText + "%.";
                            setPet = App.State.Village.Dojo.Master2;
                            desc = "Increases the experience your Dojo gains by " + dojoExpBonus.GuiText + "%.\n" +
                                   pet.DojoMasterExp;
                        }
                    }

                    if (GUI.Button(
                        new Rect(Width(width + j * 75), Height(marginTop), Width(65), Height(65)),
                        new GUIContent("", pet.Name + "\n" + desc)
                    ))
                    {
                        // Availability is checked again on click, because the list was built when
                        // the picker opened and the pet may have been taken since then.
                        if (!pet.IsAvailable)
                        {
                            ShowToast(pet.Name + " is not available anymore. Please select a different pet.");
                        }
                        else
                        {
                            // Frees the pet being replaced by setting its village slot to None
                            // before the new ID is written.
                            if (setPet != null)
                            {
                                App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == setPet.TypeEnum)
                                    .VillageSlot = PetVillageSlot.None;
                            }

                            if (isPupil)
                            {
                                if (IndexToSelect == 0)
                                {
                                    App.State.Village.Dojo.Pupil1Id = pet.TypeEnum;
                                }

                                if (IndexToSelect == 1)
                                {
                                    App.State.Village.Dojo.Pupil2Id = pet.TypeEnum;
                                }
                            }
                            else
                            {
                                if (IndexToSelect == 0)
                                {
                                    App.State.Village.Dojo.Master1Id = pet.TypeEnum;
                                }

                                if (IndexToSelect == 1)
                                {
                                    App.State.Village.Dojo.Master2Id = pet.TypeEnum;
                                }
                            }

                            // Init runs after the ID is set, and the pet lists are rebuilt so
                            // other pages see the change in the pet's use.
                            App.State.Village.Dojo.Init(App.State);
                            PetUi.Instance.InitPetLists();
                            IndexToSelect = -1;
                        }
                    }

                    // The pet image, element icon and bonus text are labels drawn over the blank
                    // button, which only carries the tooltip and the click.
                    GUI.Label(
                        new Rect(Width(width + 7 + j * 75), Height(marginTop + 2), Width(60), Height(60)),
                        new GUIContent(pet.Image, "")
                    );

                    GUI.Label(
                        new Rect(Width(width + 2 + j * 75), Height(marginTop + 46), Width(20), Height(20)),
                        GetElementImage(pet.Dungeon.Element)
                    );

                    GUI.Label(
                        new Rect(Width(width + 25 + j * 75), Height(marginTop + 42), Width(40), Height(30)),
                        additionalText
                    );
                }

                marginTop += 70;
            }

            // Stores the grid height for the next pass's scroll view; two rows from a start of 50
            // leave marginTop at 190, so the height becomes 180.
            PetScrollHeight = marginTop - 10;

            GUI.EndScrollView();
        }

        /// <summary>
        /// Draws the upgrade view with Cancel and Start Upgrade and a table of needed and available
        /// items; while ShouldShowUpgradeView is set, Show calls it again on each pass.
        /// </summary>
        private void ShowUgpradeView(GUIStyle labelStyle, int left)
        {
            var marginTop = 60;
            ShouldShowUpgradeView = true;
            if (GUI.Button(
                new Rect(Width(left + 350), Height(marginTop), Width(100), Height(30)),
                new GUIContent("Cancel")
            ))
            {
                ShouldShowUpgradeView = false;
            }

            if (GUI.Button(
                new Rect(Width(465), Height(marginTop), Width(140), Height(30)),
                new GUIContent("Start Upgrade")
            ))
            {
                // Every cost is checked before anything is taken, so items are removed only when
                // all of them are covered; an empty cost list counts as enough.
                var enoughItems = true;
                foreach (var cost in UpgradeCost)
                {
                    var available = (CDouble)0;
                    var item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                    if (item != null)
                    {
                        item.Count.Round();
                        available = item.Count;
                    }

                    if (available < cost.Count)
                    {
                        enoughItems = false;
                    }
                }

                if (!enoughItems)
                {
                    ShowToast("You don't have enough items!");
                }
                else
                {
                    foreach (var cost in UpgradeCost)
                    {
                        // Subtracts each cost from the matching item stack; the check above has
                        // already found a stack for every type with a nonzero cost.
                        App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type).Count -= cost.Count;
                    }

                    // Marks the upgrade as paid; Show then draws the progress bar instead of the
                    // Upgrade button.
                    App.State.Village.Dojo.UpgradeIsPaid = true;
                    ShouldShowUpgradeView = false;
                }
            }

            GUI.Label(
                new Rect(Width(left), Height(marginTop), Width(300), Height(30)),
                new GUIContent("Upgrade your Dojo from level "
                               + App.State.Village.Dojo.Level.GuiText + " to "
                               + (App.State.Village.Dojo.Level + 1).GuiText)
            );
            marginTop += 35;

            GUI.Label(
                new Rect(Width(left), Height(marginTop), Width(500), Height(30)),
                new GUIContent("Upgrade duration: " + Conv.MsToGuiText(App.State.Village.Dojo.TotalDuration))
            );
            marginTop += 35;

            GUI.Label(
                new Rect(Width(left), Height(marginTop), Width(250), Height(30)),
                new GUIContent("Item needed")
            );
            GUI.Label(
                new Rect(Width(left + 200), Height(marginTop), Width(250), Height(30)),
                new GUIContent("Count needed")
            );
            GUI.Label(
                new Rect(Width(left + 350), Height(marginTop), Width(250), Height(30)),
                new GUIContent("Count available")
            );
            marginTop += 35;

            // One 35-unit row per cost item, with an icon, a name with a description tooltip, the
            // needed count and the owned count, which is 0 if the item is not owned.
            foreach (var cost in UpgradeCost)
            {
                var name = cost.Name;
                var available = (CDouble)0;
                var item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                if (item != null)
                {
                    item.Count.Round();
                    available = item.Count;
                }

                // icon
                GUI.Label(
                    new Rect(Width(left), Height(marginTop - 5), Width(40), Height(40)),
                    new GUIContent(cost.Image)
                );

                GUI.Label(
                    new Rect(Width(left + 40), Height(marginTop), Width(300), Height(30)),
                    new GUIContent(name, cost.Description)
                );

                GUI.Label(
                    new Rect(Width(left + 200), Height(marginTop), Width(300), Height(30)),
                    new GUIContent(cost.Count.GuiText)
                );

                GUI.Label(
                    new Rect(Width(left + 350), Height(marginTop), Width(300), Height(30)),
                    new GUIContent(available.GuiText)
                );
                marginTop += 35;
            }
        }

        /// <summary>
        /// Draws one boost row, with its name and value and either "Maxed" or an Upgrade button,
        /// and returns marginTop plus 30 so that calls can be chained; DojoBoosts.None draws
        /// nothing and returns the offset unchanged.
        /// </summary>
        private int AddDojoItem(int marginTop, DojoBoosts type, int labelWidth = 390)
        {
            if (type == DojoBoosts.None)
            {
                return marginTop;
            }
            
            var cost = (CDouble) App.State.Village.Dojo.GetCost(type).Rounded;
            // The enum name is split at its capital letters for display, so SpeedDamage shows as
            // "Speed Damage".
            var name = type.ToString().SpaceBeforeUppercase();
            var desc = App.State.Village.Dojo.GetDescription(type);
            GUI.Label(
                new Rect(Width(20), Height(marginTop), Width(labelWidth), Height(30)),
                new GUIContent(name + " (" + App.State.Village.Dojo.GetValueText(type) + ")", desc.FirstLetterToUpperCase())
            );
            // A cost at or above 9999999999999999 is shown as "Maxed" with no button.
            if (cost >= 9999999999999999L)
            {
                GUI.Label(
                    new Rect(Width(260), Height(marginTop), Width(240), Height(30)),
                    new GUIContent("Maxed")
                );
                return marginTop + 30;
            }

            if (GUI.Button(
                new Rect(Width(260), Height(marginTop), Width(240), Height(28)),
                new GUIContent("Upgrade for " + cost.GuiText + " exp")
            ))
            {
                // Not enough experience only shows a toast; the purchase itself always goes
                // through BuyBoost.
                if (App.State.Village.Dojo.Experience < cost)
                {
                    ShowToast("You don't have enough Dojo experience left!");
                }
                else if (App.State.Village.Dojo.ExperienceSpent == 0)
                {
                    ShowDialog(
                        "Are you sure?",
                        "If you use Dojo upgrades, your leeching weapons will stop giving bonus exp." +
                        "\nYou can still use leeching weapons to leech experience in dungeons, but they won't provide any bonus or outside dungeon experience anymore." +
                        "\nIt is possible to revert this if you reset all Dojo upgrades, but doing that will lose 10% of the used Dojo experience.",
                        () => { App.State.Village.Dojo.BuyBoost(type, App.State); },
                        () => { },
                        "Yes",
                        "No"
                    );
                }
                else if (!App.State.GameSettings.DontConfirmGPBuys)
                {
                    ShowDialog(
                        "Are you sure?",
                        "This will use up " + cost.GuiText + " Dojo Experience and " + desc,
                        () => { App.State.Village.Dojo.BuyBoost(type, App.State); },
                        () => { },
                        "Yes",
                        "No"
                    );
                }
                else
                {
                    App.State.Village.Dojo.BuyBoost(type, App.State);
                }
            }

            return marginTop + 30;
        }
    }
}
