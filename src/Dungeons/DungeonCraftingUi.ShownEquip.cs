/*
 * Builds and sorts the equipment lists that the dungeon crafting screen shows, and draws the
 * auto-continue input for a running craft. SetupEquipForQueue is the entry for the queue: it can
 * refuse with a toast, or else set Blacksmith and CurrentView and then call InitShownEquip, which
 * reads both. InitShownEquip fills the shared list fields from game state, either the owned
 * equipment plus pieces in crafting or a catalog of base equipment. It then sorts by Order and
 * Descending and splits the pieces by element and by whether the current blacksmith can forge
 * them. AddAutoSettings edits one Crafting's AutoUpgrade and re-inits that craft whenever the
 * value changes.
 */
using System;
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
        /// Only the first entry from GetEquipsInCrafting is checked. If its CurrentCraftingTime has
        /// reached TotalCraftingTime, the craft is done but still held, so the queue is refused
        /// until it is finished.
        /// </summary>
        private void SetupEquipForQueue(bool isItemCrafting, Pet pet, CraftingView view)
        {
            var hasCraftingItem = false;
            var crafting = pet.GetEquipsInCrafting(App.State);
            if (crafting.Count > 0 && crafting[0].CurrentCraftingTime >= crafting[0].TotalCraftingTime)
            {
                hasCraftingItem = true;
            }
            if (hasCraftingItem)
            {
                // This check comes before the item-crafting check, so a finished craft is reported
                // even when isItemCrafting is true.
                ShowToast("Please finish " + pet.Name + "s current crafting first.");
                return;
            }
            else if (isItemCrafting)
            {
                ShowToast("The queue only works if you currently craft equip.");
                return;
            }
            else
            {
                // Blacksmith and CurrentView must be assigned before InitShownEquip. It reads
                // CurrentView to choose which list to build and Blacksmith to judge forgeability
                // and the owl case.
                Reset();
                Blacksmith = pet;
                CurrentView = view;
                InitShownEquip();
            }
        }
        /// <summary>
        /// Draws a label and an input at marginLeft + 465 and + 510. The label, tooltip and upper
        /// limit depend on the craft: 20 for normal upgrades, 8 for reforge, and Int32.MaxValue
        /// when an item is being crafted.
        /// </summary>
        private void AddAutoSettings(Crafting crafting, int marginLeft)
        {
            var autoInfo =
                "If the number is higher than the upgrades after it is finished, and you have enough materials, your blacksmith will automatically start a new upgrade.";
            if (crafting.UpgradeType == EquipUpgrades.Reforge)
            {
                autoInfo =
                    "Input a number between 2 and 8, then the blacksmith will auto continue up to the grade you want and there are enough materials.\n2 = D, 3 = C, 4 = B, 5 = A, 6 = S, 7 = SS, 8 = SSS";
            }
            var max = 20;
            if (crafting.UpgradeType == EquipUpgrades.Reforge)
            {
                max = 8;
            }
            var text = "Auto";
            // Item crafting is checked last, so it overrides both the reforge text and the reforge
            // limit set above.
            if (crafting.CurrentItemCrafting != Items.None)
            {
                text = "Stop";
                max = Int32.MaxValue;
                autoInfo = "Stops crafting when the item you are crafting reaches the input amount. 0 means it won't stop unless you are out of materials.";
            }
            // Kept so that a change made by either input path below can be detected after drawing.
            var oldAutoUp = crafting.AutoUpgrade;

            // The explanation is passed as the GUIContent tooltip, not as visible text.
            GUI.Label(new Rect(Width(marginLeft + 465), Height(MarginTop), Width(40), Height(30)),
                new GUIContent(text, autoInfo));

            // On Android the current value shows as a button styled like a text field, and tapping
            // it opens a number dialog limited to max. Other platforms edit the value inline.
            if (App.CurrentPlatform == Platform.Android)
            {
                var skin = Gui.Gui.ChosenSkin.textField;
                if (GUI.Button(
                        new Rect(Width(marginLeft + 510), Height(MarginTop), Width(55), Height(25)),
                        crafting.AutoUpgrade + "", skin))
                {
                    ShowNumberInput("Auto stop at " + crafting.Name, crafting.AutoUpgrade, max, x => {
                        // The dialog is trusted to respect max, since no clamp follows on this
                        // path.
                        crafting.AutoUpgrade = x.ToInt();
                    }, true);
                }
            }
            else
            {
                var crafttext = GUI.TextField(
                    new Rect(Width(marginLeft + 510), Height(MarginTop), Width(55), Height(25)),
                    crafting.AutoUpgrade + "");
                // Any minus sign in the typed text resets the value to 0, so negative values
                // cannot be entered.
                if (crafttext.Contains("-"))
                {
                    crafting.AutoUpgrade = 0;
                }
                else
                {
                    // The parse writes straight into the field. A failed parse, for example of
                    // empty text, leaves AutoUpgrade at 0.
                    int.TryParse(crafttext, out crafting.AutoUpgrade);
                }
                // Only an upper clamp is applied here. For example, typing 25 for a reforge craft
                // stores 8.
                if (crafting.AutoUpgrade > max)
                {
                    crafting.AutoUpgrade = max;
                }
            }
            // This runs every GUI pass, but only an actual change resets TotalCraftingTimeAuto and
            // re-inits the craft from App.State.
            if (oldAutoUp != crafting.AutoUpgrade)
            {
                crafting.TotalCraftingTimeAuto = 0;
                crafting.Init(App.State);
            }
        }
        /// <summary>
        /// Rebuilds every list from scratch on each call, so entries from an earlier view or
        /// blacksmith never remain.
        /// </summary>
        private void InitShownEquip()
        {
            AllEquip = new List<PetEquip>();
            NeutralEquip = new List<PetEquip>();
            FireEquip = new List<PetEquip>();
            WaterEquip = new List<PetEquip>();
            WindEquip = new List<PetEquip>();
            EarthEquip = new List<PetEquip>();
            UnusedEquip = new List<PetEquip>();
            ForgeableEquip = new List<PetEquip>();
            ForgeableNeutralEquip = new List<PetEquip>();
            ForgeableFireEquip = new List<PetEquip>();
            ForgeableWaterEquip = new List<PetEquip>();
            ForgeableWindEquip = new List<PetEquip>();
            ForgeableEarthEquip = new List<PetEquip>();
            // Counted in both branches below and later added to the owned count when checking free
            // equipment slots.
            EquipsInCrafting = 0;
            var includePreview = false;
            // These views work on owned equipment. Any other view shows the craftable catalog
            // instead.
            if (CurrentView == CraftingView.Upgrade || CurrentView == CraftingView.Reforge ||
                CurrentView == CraftingView.Enchant || CurrentView == CraftingView.Inventory || CurrentView == CraftingView.Gem)
            {
                // The sort key is one concatenated string of name, quality and integer level,
                // compared as text.
                EquipToShow = App.State.Ext.PetEquips.OrderBy(x => x.Name + x.Quality + x.UpgradeLevel.ToInt()).ToList();
                // Pieces still being crafted are added to the owned list and marked IsInCrafting,
                // so they appear next to finished equipment.
                foreach (var crafting in App.State.Ext.CraftingsInWork)
                {
                    if (crafting.CurrentEquipCrafting != Equips.None)
                    {
                        crafting.Equip.IsInCrafting = true;
                        // A piece in crafting with no Type set gets a display name from its
                        // CurrentEquipCrafting enum name. Its element is taken from keywords in
                        // that name, checked in the order Fire, Water, Earth, Wind, with the first
                        // match winning. With no match, the element is left as it was.
                        if (crafting.Equip.Type == Equips.None)
                        {
                            crafting.Equip.Name = Conv.SpaceBeforeUppercase(crafting.CurrentEquipCrafting.ToString(),false);
                            if (crafting.Equip.Name.Contains("Fire") || crafting.Equip.Name.Contains("Flame") ||
                                crafting.Equip.Name.Contains("Inferno") || crafting.Equip.Name.Contains("Hammer"))
                            {
                                crafting.Equip.Element = Elements.Fire;
                            }
                            else if (crafting.Equip.Name.Contains("Water") || crafting.Equip.Name.Contains("Flood") ||
                                crafting.Equip.Name.Contains("Tsunami") || crafting.Equip.Name.Contains("Training") ||
                                crafting.Equip.Name.Contains("Leeching") || crafting.Equip.Name.Contains("Ego"))
                            {
                                crafting.Equip.Element = Elements.Water;
                            }
                            else if (crafting.Equip.Name.Contains("Wooden") || crafting.Equip.Name.Contains("Tree") ||
                                crafting.Equip.Name.Contains("Forest") || crafting.Equip.Name.Contains("Stick"))
                            {
                                crafting.Equip.Element = Elements.Earth;
                            }
                            else if (crafting.Equip.Name.Contains("Feather") || crafting.Equip.Name.Contains("Storm") ||
                                crafting.Equip.Name.Contains("Hurricane") || crafting.Equip.Name.Contains("Knives"))
                            {
                                crafting.Equip.Element = Elements.Wind;
                            }
                        }
                        EquipToShow.Add(crafting.Equip);
                        EquipsInCrafting++;
                    }
                }
                // Sorted again so the added in-crafting pieces fall into place among the owned
                // ones.
                EquipToShow = EquipToShow.OrderBy(x => x.Name + x.Quality + x.UpgradeLevel.ToInt()).ToList();
            }
            else
            {
                // Marks catalog mode. In this mode AlchemistCape is kept out of the All, Neutral
                // and Unused lists below.
                includePreview = true;
                foreach (var crafting in App.State.Ext.CraftingsInWork)
                {
                    if (crafting.CurrentEquipCrafting != Equips.None)
                    {
                        EquipsInCrafting++;
                    }
                }
                EquipToShow = PetEquip.BaseEquips;
                // The celestial bow is added only when both statistics flags are set. The
                // FirstOrDefault lookup keeps repeated calls from adding it twice.
                if (App.State.Statistic.CanCraftCelestialBow && App.State.Statistic.IsRykker2Challenge)
                {
                    if (EquipToShow.FirstOrDefault(x => x.Type == Equips.CelestialBow) == null)
                    {
                        var celestialBow = new PetEquip();

                        celestialBow.Type = Equips.CelestialBow;
                        celestialBow.Init();
                        EquipToShow.Add(celestialBow);
                    }
                }
                // For an owl blacksmith with the spark condition met and no shroud yet, the whole
                // catalog is replaced by a single ShroudOfEnlightenment entry.
                if (Blacksmith != null && Blacksmith.TypeEnum == PetType.Owl && Blacksmith.TypeEnum == PetType.Owl &&
                    Pet.Has3OWlSparks && !Pet.HasShroud)
                {
                    EquipToShow = new List<PetEquip>();
                    var shroud = new PetEquip();

                    shroud.Type = Equips.ShroudOfEnlightenment;
                    shroud.Init();
                    EquipToShow.Add(shroud);
                }
            }
            // Each case sorts on one key in the direction set by Descending. LINQ ordering is
            // stable, so ties keep the order they came in. An Order value not listed here leaves
            // the list as built above.
            switch (Order)
            {
                case SortOrder.Name:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Name).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Name).ToList();
                    }
                    break;
                case SortOrder.DefaultOrder:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Tier.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Tier.Double).ToList();
                    }
                    break;
                case SortOrder.HP:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.HP.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.HP.Double).ToList();
                    }
                    break;
                case SortOrder.Attack:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Attack.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Attack.Double).ToList();
                    }
                    break;
                case SortOrder.Defense:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Defense.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Defense.Double).ToList();
                    }
                    break;
                case SortOrder.Speed:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Speed.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Speed.Double).ToList();
                    }
                    break;
                case SortOrder.Quality:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Quality).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Quality).ToList();
                    }
                    break;
                case SortOrder.Level:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.UpgradeLevel.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.UpgradeLevel.Double).ToList();
                    }
                    break;
                case SortOrder.Wind:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Wind.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Wind.Double).ToList();
                    }
                    break;
                case SortOrder.Water:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Water.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Water.Double).ToList();
                    }
                    break;
                case SortOrder.Earth:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Earth.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Earth.Double).ToList();
                    }
                    break;
                case SortOrder.Fire:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Fire.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Fire.Double).ToList();
                    }
                    break;
                case SortOrder.Enchants:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.ElementEnhance.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.ElementEnhance.Double).ToList();
                    }
                    break;
                case SortOrder.Gem:
                    if (Descending)
                    {
                        EquipToShow = EquipToShow.OrderByDescending(y => y.Gem.Level.Double).ToList();
                    }
                    else
                    {
                        EquipToShow = EquipToShow.OrderBy(y => y.Gem.Level.Double).ToList();
                    }
                    break;
            }
            SetForgeableItems();
            foreach (var equip in EquipToShow)
            {
                // Forgeability starts true and any failed check below clears it. Without a
                // blacksmith nothing counts as forgeable.
                var forge = true;
                if (Blacksmith != null)
                {
                    // A throwaway Crafting for this blacksmith and equipment type. After Init, its
                    // ItemsNeeded and EquipNeeded are read as the recipe.
                    var eq = new Crafting
                    {
                        Crafter = Blacksmith.TypeEnum,
                        CurrentEquipCrafting = equip.Type
                    };

                    eq.Init(App.State);

                    foreach (var cost in eq.ItemsNeeded)
                    {

                        // A required item that is missing from PetItems, or whose rounded count is
                        // below the needed amount, makes the piece unforgeable.
                        var item = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);

                        if (item != null)
                        {
                            if (item.Count.Rounded < cost.Count)
                            {
                                forge = false;
                            }
                        }
                        else
                        {
                            forge = false;
                        }
                    }
                    // The quality and level a required piece must reach depend on the target's
                    // tier. Tier 2 or lower needs B and level 5, tier 3 needs S and 10, and tier 4
                    // or higher needs SSS and 20. For tier 4 both conditions match, so the second
                    // one leaves SSS and 20.
                    foreach (var upgrade in eq.EquipNeeded)
                    {

                        var quali = Qualities.B;
                        var flood = 5;
                        if (equip.Tier > 2)
                        {
                            quali = Qualities.S;
                            flood = 10;
                        }
                        if (equip.Tier > 3)
                        {
                            quali = Qualities.SSS;
                            flood = 20;
                        }
                        var found = false;
                        foreach (var petEquip in App.State.Ext.PetEquips)
                        {
                            // Any owned piece of the required type that meets both limits is
                            // enough, whether or not a pet has it equipped.
                            if (petEquip.Type == upgrade.Type && petEquip.Quality >= quali &&
                                petEquip.UpgradeLevel >= flood)
                            {
                                found = true;
                            }
                        }
                        if (!found)
                        {
                            forge = false;
                        }
                    }
                    // Tier 1 pieces and RobeOfEconomy are blocked when owned plus in-crafting
                    // equipment fills the slot limit. For example, 48 owned plus 2 in crafting
                    // with 50 slots blocks them.
                    if ((equip.Tier == 1 || equip.Type == Equips.RobeOfEconomy) &&
                        App.State.Ext.PetEquips.Count + EquipsInCrafting >= App.State.PremiumBoni.MaxEquipSlots)
                    {
                        forge = false;
                    }
                }
                else
                {
                    forge = false;
                }
                // The AlchemistCape exclusion applies only in catalog mode, and only to the All,
                // Neutral and Unused lists.
                if (equip.Type != Equips.AlchemistCape || !includePreview)
                {
                    AllEquip.Add(equip);
                    if (forge)
                    {
                        ForgeableEquip.Add(equip);
                    }
                }
                // Each piece goes into at most one element list. A neutral AlchemistCape in
                // catalog mode fails this test and matches none of the later element tests.
                if (equip.Element == Elements.Neutral && (equip.Type != Equips.AlchemistCape || !includePreview))
                {
                    NeutralEquip.Add(equip);
                    if (forge)
                    {
                        ForgeableNeutralEquip.Add(equip);
                    }
                }
                else if (equip.Element == Elements.Fire)
                {
                    FireEquip.Add(equip);
                    if (forge)
                    {
                        ForgeableFireEquip.Add(equip);
                    }
                }
                else if (equip.Element == Elements.Water)
                {
                    WaterEquip.Add(equip);
                    if (forge)
                    {
                        ForgeableWaterEquip.Add(equip);
                    }
                }
                else if (equip.Element == Elements.Wind)
                {
                    WindEquip.Add(equip);
                    if (forge)
                    {
                        ForgeableWindEquip.Add(equip);
                    }
                }
                else if (equip.Element == Elements.Earth)
                {
                    EarthEquip.Add(equip);
                    if (forge)
                    {
                        ForgeableEarthEquip.Add(equip);
                    }
                }
                // Pieces no pet has equipped count as unused, including in-crafting entries whose
                // PetEquipped is null.
                if (equip.PetEquipped == null && (equip.Type != Equips.AlchemistCape || !includePreview))
                {
                    UnusedEquip.Add(equip);
                }
            }
        }
    }
}
