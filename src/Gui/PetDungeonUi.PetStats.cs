/*
 * Draws the dungeon stats page for one pet with Unity's immediate-mode GUI. The whole method runs
 * on every GUI pass, and its buttons only change state that a later pass reads. If CurrentView
 * names the equip, evolution or element screen, the call goes to that screen before anything here
 * is drawn. Otherwise it lays out three columns of labels (core stats, class and elements,
 * evolution), then an equipment row, then experience controls that move experience between this
 * pet and the shared free pool. The fields ToolbarExpType, ExpToDistribute and LevelToSetExp keep
 * their values between passes and tie the drain, set, give and input controls together.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Reads and writes this class's view state and the global App.State. The caller's
        /// labelStyle has its fontSize changed several times, and after the stats page is drawn it
        /// is left at FontSize(15). An early return leaves it untouched.
        /// </summary>
        internal void ShowPetStats(GUIStyle labelStyle, Pet visitedPet)
        {
            // A button further down sets each of these views on an earlier pass. Returning here
            // keeps the stats page from being drawn under the chosen screen. The true argument
            // goes to ShowEquipView as given.
            if (CurrentView == ShownView.EquipWeapon || CurrentView == ShownView.EquipArmor || CurrentView == ShownView.EquipRing)
            {
                ShowEquipView(labelStyle, visitedPet, true);
                return;
            }
            // The Evolve and Change Class buttons below both lead to this view, so it serves
            // unevolved and evolved pets.
            if (CurrentView == ShownView.EvoInfo)
            {
                ShowEvoDialog(labelStyle, visitedPet);
                return;
            }

            // The Change Element buttons set this view, and they appear only for chameleons.
            if (CurrentView == ShownView.ChangeElement)
            {
                ChangeElement(visitedPet);
                return;
            }

            // All stats come from the pet's Dungeon object; the pet itself is passed along
            // wherever a calculation needs pet-specific data.
            var dungeon = visitedPet.Dungeon;

            // i is the vertical cursor for the current column and rowOffset is that column's left
            // edge. Each of the three columns resets both, and the layout numbers pass through
            // Width and Height before use.
            var i = 145;
            var rowOffset = 40;

            // The portrait sits above the first column. The element label puts the element name
            // and its explanation into the GUIContent tooltip slot, and the element icon is drawn
            // to its right.
            GUI.Label(new Rect(Width(210), Height(65), Width(75), Height(75)), visitedPet.Image);
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(150), Height(30)),
          new GUIContent("Element: ", dungeon.Element.ToString() + "\nA pet starts with 50 of its own element and -50 of the opposite element. Its own element will increase every level, the opposite element will stay the same.\nAll elements can be modified with equip.\nThe elements a pet has can heavily influence the damage a pet does and takes depending on the elemental stats of enemies."));
            GUI.Label(new Rect(Width(rowOffset + 130), Height(i), Width(30), Height(30)),
                      GetElementImage(dungeon.Element));

            i += 25;
            // A zero ExpToNextLevel would make the percentage below divide by zero, so the
            // requirement is computed first. For example, 250 of 1000 experience then shows 25%.
            if (dungeon.ExpToNextLevel == 0)
            {
                dungeon.SetExpNeeded();
            }

            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(30)),
          new GUIContent("Level: "));
            GUI.Label(new Rect(Width(rowOffset + 140), Height(i), Width(150), Height(30)),
                      new GUIContent(dungeon.Level.GuiText + " (" + (dungeon.Experience / dungeon.ExpToNextLevel * 100).GuiText + "%)", dungeon.Experience.GuiText + " / " + dungeon.ExpToNextLevel.GuiText + " experience.\n" + (dungeon.Experience / dungeon.ExpToNextLevel * 100).GuiText + " % reached."));

            // A 35-unit step instead of 25 leaves a gap between the level row and the stat block.
            i += 35;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(30)),
          new GUIContent("Health: "));
            GUI.Label(new Rect(Width(rowOffset + 140), Height(i), Width(100), Height(30)),
          new GUIContent(dungeon.MaxHP.GuiText));
            i += 25;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(30)),
          new GUIContent("Attack: "));
            GUI.Label(new Rect(Width(rowOffset + 140), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Attack.GuiText, "The base damage it does in dungeons. The damage is adjusted with the attack element and the opponents element and defense."));
            i += 25;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(30)),
          new GUIContent("Defense: "));
            GUI.Label(new Rect(Width(rowOffset + 140), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Defense.GuiText, "Reduces the damage this pet takes on hits."));
            i += 25;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(30)),
          new GUIContent("Speed: "));
            // The speed tooltip shows NumberOfActions, the same count the heal row multiplies by
            // below.
            GUI.Label(new Rect(Width(rowOffset + 140), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Speed.GuiText, "A higher speed means this pet will attack sooner in a turn and it has a chance for a second or third action.\nCurrent number of actions: " + dungeon.NumberOfActions().ToGuiText(false)));

            i += 35;

            // Pets that are neither ghosts nor supporters show damage potential. A supporter gets
            // the heal row instead, and a ghost that is not a supporter gets neither row.
            if (visitedPet.TypeEnum != PetType.Ghost && visitedPet.Dungeon.Class.Type != PetClasses.Supporter)
            {
                GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(50)),
          new GUIContent("Damage Potential: "));
                GUI.Label(new Rect(Width(rowOffset + 140), Height(i), Width(100), Height(50)),
                          new GUIContent(dungeon.DamagePotential(visitedPet).GuiText, "The damage potential is vs an enemy with 0 defense and 0 elements per turn. The higher the defense and the elements of the enemy, the lower the damage. Some pets have a special damage boost which might only be a few turns or vs specific enemies, for them the damage potential might be lower in longer fights.\nAttack * (1 + attack element / 100) * class damage multi * hits * pet specials + speed damage. Some special effects like counter or burn are not included."));
            }
            else if (visitedPet.Dungeon.Class.Type == PetClasses.Supporter)
            {
                GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(50)),
          new GUIContent("Heal Potential: "));
                // The action count scales both the flat heal and the percentage heal. For example,
                // 2 actions with a HealPercent of 0.05 read as "10% target hp".
                var actions = dungeon.NumberOfActions();
                GUI.Label(new Rect(Width(rowOffset + 140), Height(i), Width(120), Height(50)),
                          new GUIContent((actions * dungeon.HealPower()).GuiText + " + \n" + (actions * dungeon.HealPercent() * 100).ToGuiText(false) + "% target hp", "How much this pet can heal at most per turn."));

            }

            // The middle column starts at the same height as the first, 250 units further right.
            i = 145;
            rowOffset = 290;

            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(30)),
          new GUIContent("Class: "));
            GUI.Label(new Rect(Width(rowOffset + 120), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Class.Type.ToString(), EnumName.Description(dungeon.Class.Type)));

            i += 25;
            // The percentage suffix is added only below class level 100. At level 100 and above,
            // the experience tooltip built next is replaced by the Dojo message, so the class
            // ratio is not shown there.
            var levelText = "";
            if (dungeon.Class.Level < 100)
                levelText = " (" + (dungeon.Class.Experience / dungeon.Class.ExpToNextLevel * 100).GuiText + "%)";
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(30)),
          new GUIContent("Class Level: "));

            string classExpText = dungeon.Class.Experience.GuiText + " / " + dungeon.Class.ExpToNextLevel.GuiText + " class experience.\n" + (dungeon.Class.Experience / dungeon.Class.ExpToNextLevel * 100).GuiText + " % reached.\n";
            if (dungeon.Class.Level >= 100)
                classExpText = "Class level is maxed, gained class experience goes towards the dojo now.\n";

            GUI.Label(new Rect(Width(rowOffset + 120), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Class.Level.GuiText + levelText,
                                     classExpText + "An adventurer receives class experience from campaigns, a blacksmith or alchemist from crafting and other classes from dungeons."));

            var waterText = "";
            var fireText = "";
            var windText = "";
            var earthText = "";


            // Only the first matching branch runs, so at most one of the four texts is filled, and
            // Unknown matches the first test. Each text is placed in front of the tooltip for the
            // pet's own element row. fireText, set for a Water pet, goes on the Water row, and
            // waterText, set for a Fire pet or an Unknown one, goes on the Fire row.
            if (dungeon.Element == Elements.Fire || dungeon.Element == Elements.Unknown)
                waterText = "Affects damage dealt.\n";
            else if (dungeon.Element == Elements.Water || dungeon.Element == Elements.Unknown)
                fireText = "Affects damage dealt.\n";
            else if (dungeon.Element == Elements.Wind || dungeon.Element == Elements.Unknown)
                windText = "Affects damage dealt.\n";
            else if (dungeon.Element == Elements.Earth || dungeon.Element == Elements.Unknown)
                earthText = "Affects damage dealt.\n";

            // Each element row is an icon, a name and the value, and each tooltip adds
            // Survivability against a 100 attack of that element.
            i += 35;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(30), Height(30)), ImgWater);
            GUI.Label(new Rect(Width(rowOffset + 35), Height(i), Width(50), Height(30)),
          "Water:");
            GUI.Label(new Rect(Width(rowOffset + 120), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Water.GuiText, fireText + "Affects water damage taken. Also affects the chance of being hit with status attacks from water monsters.\nSurvivability against a 100 water attack: " + dungeon.Survivability(visitedPet, Elements.Water).GuiText));
            i += 25;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(30), Height(30)), ImgFire);
            GUI.Label(new Rect(Width(rowOffset + 35), Height(i), Width(50), Height(30)),
          "Fire:");
            GUI.Label(new Rect(Width(rowOffset + 120), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Fire.GuiText, waterText + "Affects fire damage taken. Also affects the chance of being hit with status attacks from fire monsters.\nSurvivability against a 100 fire attack: " + dungeon.Survivability(visitedPet, Elements.Fire).GuiText));
            i += 25;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(30), Height(30)), ImgWind);
            GUI.Label(new Rect(Width(rowOffset + 35), Height(i), Width(50), Height(30)),
          "Wind:");
            GUI.Label(new Rect(Width(rowOffset + 120), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Wind.GuiText, windText + "Affects wind damage taken. Also affects the chance of being hit with status attacks from wind monsters.\nSurvivability against a 100 wind attack: " + dungeon.Survivability(visitedPet, Elements.Wind).GuiText));
            i += 25;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(30), Height(30)), ImgEarth);
            GUI.Label(new Rect(Width(rowOffset + 35), Height(i), Width(50), Height(30)),
          "Earth:");
            GUI.Label(new Rect(Width(rowOffset + 120), Height(i), Width(100), Height(30)),
                      new GUIContent(dungeon.Earth.GuiText, earthText + "Affects earth damage taken. Also affects the chance of being hit with status attacks from earth monsters.\nSurvivability against a 100 earth attack: " + dungeon.Survivability(visitedPet, Elements.Earth).GuiText));
            i += 35;
            GUI.Label(new Rect(Width(rowOffset), Height(i), Width(300), Height(50)),
          new GUIContent("Survivability: "));
            // This uses the same Survivability call as the element rows, with Elements.All for the
            // combined figure.
            GUI.Label(new Rect(Width(rowOffset + 120), Height(i), Width(120), Height(50)),
                      new GUIContent(dungeon.Survivability(visitedPet, Elements.All).GuiText, "The potential survivability against an attack from an enemy with 100 element vs the lowest element of this pet.\nHealth /  def multiplier* (1 + lowest element / 100)"));

            // The right column starts at i = 145 again, with iconOffset at 500 (290 + 210).
            i = 145;
            var iconOffset = rowOffset + 210;

            // An unevolved pet that is not an owl gets an Evolve button, which opens the EvoInfo
            // view. A chameleon also gets Change Element 40 units lower. The cursor then skips
            // that extra row so the requirements text goes below it.
            if (!visitedPet.IsEvolved)
            {
                if (visitedPet.TypeEnum != PetType.Owl && GUI.Button(
                    new Rect(Width(iconOffset), Height(i), Width(80), Height(30)),
                    new GUIContent("Evolve", "Opens a page which shows the bonus " + visitedPet.Name + " will receive from evolving and if you meet the requirements you can evolve it.")))
                {
                    CurrentView = ShownView.EvoInfo;
                }
                if (visitedPet.TypeEnum == PetType.Chameleon)
                {
                    if (GUI.Button(
                        new Rect(Width(iconOffset), Height(i + 40), Width(140), Height(30)),
                        new GUIContent("Change Element")))
                    {
                        CurrentView = ShownView.ChangeElement;
                    }

                    i += 40;
                }
                i += 35;
                // The requirements text is drawn at size 14, and the size goes back to 16
                // afterwards. Later sections set their own sizes again.
                labelStyle.fontSize = FontSize(14);
                GUI.Label(new Rect(Width(iconOffset), Height(i), Width(150), Height(300)),
                          new GUIContent("Requirements:\n" + visitedPet.Dungeon.Class.EvoConditionDesc, ""));
                labelStyle.fontSize = FontSize(16);
            }
            else
            {
                // For an evolved pet, the Change Class tooltip names the class's item cost, except
                // for books, whose text says the change is free. The button opens the same EvoInfo
                // view used for evolving, and owls and basilisks do not get it.
                var itemNeeded = visitedPet.Dungeon.Class.NeededItemsForClassChange;
                string desc;
                if (visitedPet.TypeEnum == PetType.Book)
                {
                    desc = visitedPet.Name + " can freely change classes without cost.";
                }
                else
                {
                    desc = "You can change the class for a cost of " + itemNeeded.Count.GuiText + " " + itemNeeded.Name +
                           ".\nAfter changing the class, you will lose half of your class experience.";
                }

                if (visitedPet.TypeEnum != PetType.Owl && visitedPet.TypeEnum != PetType.Basilisk && GUI.Button(
                    new Rect(Width(iconOffset + 20), Height(i), Width(120), Height(30)),
                    new GUIContent("Change Class", desc)))
                {
                    CurrentView = ShownView.EvoInfo;
                }

                // The Exp to Dojo toggle appears only from class level 50 through 99, and never
                // for a GrayChild pet. Its state is written back to the pet on every pass. At
                // level 100 and above, the Give Exp logic further down sends class experience to
                // the Dojo whether or not the toggle is on.
                if (dungeon.Class.Level >= 50 && dungeon.Class.Level < 100 && visitedPet.Status != SpecialStatus.GrayChild)
                {
                    visitedPet.ShouldGiveExpToDojo = GUI.Toggle(new Rect(Width(iconOffset + 20), Height(i + 140), Width(60), Height(30)),
                    visitedPet.ShouldGiveExpToDojo,
                    new GUIContent("Exp to Dojo", "If on, this pet will give all its earned class experience to the Dojo.\nKeep in mind that while this is on, this pet won't increase its class level anymore.\nThe maximum class level is 100. After class level 100, a pet will automatically contribute the class exp to the Dojo."));
                }

                if (visitedPet.TypeEnum == PetType.Chameleon)
                {
                    if (GUI.Button(
                        new Rect(Width(iconOffset + 20), Height(i + 40), Width(140), Height(30)),
                        new GUIContent("Change Element")))
                    {
                        CurrentView = ShownView.ChangeElement;
                    }

                    i += 40;
                }

                // Moves the cursor below the class-change button (and the chameleon's extra row)
                // to place the evolution bonus label.
                i += 40;

                // An empty bonus description is treated as a class that has not been set up, so
                // Init runs before the label reads EvoBoni and EvoBonusDesc.
                if (string.IsNullOrEmpty(visitedPet.Dungeon.Class.EvoBonusDesc))
                {
                    visitedPet.Dungeon.Class.Init(visitedPet.TypeEnum, visitedPet);
                }
                GUI.Label(new Rect(Width(iconOffset + 20), Height(i), Width(120), Height(60)),
                          new GUIContent("Evo Bonus:\n" + visitedPet.Dungeon.Class.EvoBoni,
                                         visitedPet.Dungeon.Class.EvoBonusDesc));

                if (visitedPet.IsEvolved)
                {
                    // The growth label sits 40 units further down for chameleons. A
                    // non-chameleon's label lands at i = 145 + 40 + 45 = 230, and a chameleon's at
                    // 145 + 40 + 40 + 85 = 310.
                    if (visitedPet.TypeEnum == PetType.Chameleon)
                    {
                        i += 85;
                    }
                    else
                    {
                        i += 45;
                    }

                    // The multiplier follows the formula in its tooltip. A total growth of 20000
                    // adds 10 to the base of 100 before the division by 100.
                    var growthMulti = (100 + visitedPet.GetTotalGrowth(App.State) / 2000) / 100;
                    GUI.Label(new Rect(Width(iconOffset + 20), Height(i), Width(150), Height(60)),
                        new GUIContent("Growth Multi: " + growthMulti.ToGuiText(false), "Growth gives a multiplier to the base dungeon stats of (100 + totalGrowth / 2000) / 100"));

                }
            }



            // The equipment row runs along the first column at height 380. Each slot shows a plain
            // "Equip" caption while the item name is empty; otherwise it shows the item image,
            // with its stats and description as the tooltip.
            rowOffset = 40;

            i = 380;
            GUIContent equipPic2 = new GUIContent("Equip\nWeapon");
            if (!string.IsNullOrEmpty(visitedPet.Dungeon.Weapon.Name))
            {
                var desc = visitedPet.Dungeon.Weapon.StatsDesc(visitedPet) + visitedPet.Dungeon.Weapon.Description;
                // The octopus crafting bonus line is added only for an upgraded octopus when at
                // least one octopus hammer has been counted.
                if (visitedPet.TypeEnum == PetType.Octopus && visitedPet.IsUpgraded && App.State.Statistic.OctopusHammers > 0)
                {
                    desc += "\nAdditional crafting speed bonus: " + App.State.Statistic.OctoCraftingBonus + "%";
                }
                equipPic2 = new GUIContent(visitedPet.Dungeon.Weapon.Image,
                desc);
            }

            GUIContent equipPic = new GUIContent("Equip\nArmor");
            if (!string.IsNullOrEmpty(visitedPet.Dungeon.Armor.Name))
                equipPic = new GUIContent(visitedPet.Dungeon.Armor.Image,
                visitedPet.Dungeon.Armor.StatsDesc(visitedPet) + visitedPet.Dungeon.Armor.Description);

            GUIContent equipPic3 = new GUIContent("Equip\nAcc");
            if (!string.IsNullOrEmpty(visitedPet.Dungeon.Accessory.Name))
            {
                var desc = visitedPet.Dungeon.Accessory.StatsDesc(visitedPet) + visitedPet.Dungeon.Accessory.Description;
                if (visitedPet.Dungeon.Accessory.Special == Specials.PassiveGrowth)
                {
                    // Passive growth per hour is the number of evolved pets times the accessory's
                    // boost. The countdown is one hour in milliseconds minus OneHourTimer, so a
                    // timer of 600000 leaves 3000000 ms, which is 50 minutes.
                    var growthGain = App.State.Statistic.EvolvedPets * visitedPet.Dungeon.Accessory.SpecialEffectBoost;
                    desc += "\nNext growth gain: " + Conv.MsToGuiText(3600000 - App.State.Statistic.OneHourTimer, true) + "\nYou gain " + growthGain.ToGuiText(true) + " base growth per hour.";
                }
                equipPic3 = new GUIContent(visitedPet.Dungeon.Accessory.Image,
                desc);
            }


            // For each slot, a click is first blocked if the item is being crafted, then blocked
            // if the pet is in a dungeon. Only otherwise is the equip view set, and SetEquipToShow
            // is called after it.
            var isAlreadyCraftingWeapon = !string.IsNullOrEmpty(visitedPet.WeaponInCrafting);
            if (GUI.Button(
                new Rect(Width(rowOffset), Height(i), Width(70), Height(70)),
                equipPic2))
            {
                if (isAlreadyCraftingWeapon)
                {
                    ShowToast("Your crafter " + visitedPet.WeaponInCrafting + " is currently working on this equip.\nEquipping something else is not possible unless you cancel or finish the crafting.");
                }
                else if (!visitedPet.IsInDungeon)
                {
                    CurrentView = ShownView.EquipWeapon;
                    SetEquipToShow();
                }
                else
                {
                    ShowToast("You can't change equip while " + visitedPet.Name + " is in a dungeon.");
                }
            }

            // A small "x" over a slot marks an item that is being crafted, and its tooltip names
            // the crafter.
            if (isAlreadyCraftingWeapon)
            {
                GUI.Label(new Rect(Width(rowOffset + 5), Height(i - 5), Width(40), Height(40)), new GUIContent("x", "Your crafter " + visitedPet.WeaponInCrafting + " is currently working on this equip."));
            }

            // When the item has a gem level, the gem icon is drawn over the slot's top-left
            // corner, with the gem's description for that item as its tooltip.
            if (visitedPet.Dungeon.Weapon.GemLevel > 0)
                GUI.Label(new Rect(Width(rowOffset), Height(i), Width(20), Height(20)),
                          new GUIContent(visitedPet.Dungeon.Weapon.Gem.Image,
                          visitedPet.Dungeon.Weapon.Gem.EquipDescription(visitedPet.Dungeon.Weapon)));

            var isAlreadyCraftingArmor = !string.IsNullOrEmpty(visitedPet.ArmorInCrafting);

            if (GUI.Button(
                new Rect(Width(rowOffset + 90), Height(i), Width(70), Height(70)),
                equipPic))
            {
                if (isAlreadyCraftingArmor)
                {
                    ShowToast("Your crafter " + visitedPet.ArmorInCrafting + " is currently working on this equip.\nEquipping something else is not possible unless you cancel or finish the crafting.");
                }
                else if (!visitedPet.IsInDungeon)
                {
                    CurrentView = ShownView.EquipArmor;
                    SetEquipToShow();
                }
                else
                {
                    ShowToast("You can't change equip while " + visitedPet.Name + " is in a dungeon.");
                }
            }

            if (isAlreadyCraftingArmor)
            {
                GUI.Label(new Rect(Width(rowOffset + 95), Height(i), Width(40), Height(40)), new GUIContent("x", "Your crafter " + visitedPet.ArmorInCrafting + " is currently working on this equip."));
            }


            if (visitedPet.Dungeon.Armor.GemLevel > 0)
                GUI.Label(new Rect(Width(rowOffset + 90), Height(i), Width(20), Height(20)),
                          new GUIContent(visitedPet.Dungeon.Armor.Gem.Image,
                          visitedPet.Dungeon.Armor.Gem.EquipDescription(visitedPet.Dungeon.Armor)));

            var isAlreadyCraftingItem = !string.IsNullOrEmpty(visitedPet.AccInCrafting);
            if (GUI.Button(
                new Rect(Width(rowOffset + 180), Height(i), Width(70), Height(70)),
                equipPic3))
            {
                if (isAlreadyCraftingItem)
                {
                    ShowToast("Your crafter " + visitedPet.AccInCrafting + " is currently working on this equip.\nEquipping something else is not possible unless you cancel or finish the crafting.");
                }
                else if (!visitedPet.IsInDungeon)
                {
                    CurrentView = ShownView.EquipRing;
                    SetEquipToShow();
                }
                else
                {
                    ShowToast("You can't change equip while " + visitedPet.Name + " is in a dungeon.");
                }
            }

            if (isAlreadyCraftingItem)
            {
                GUI.Label(new Rect(Width(rowOffset + 185), Height(i), Width(40), Height(40)), new GUIContent("x", "Your crafter " + visitedPet.AccInCrafting + " is currently working on this equip."));
            }

            if (visitedPet.Dungeon.Accessory.GemLevel > 0)
                GUI.Label(new Rect(Width(rowOffset + 180), Height(i), Width(20), Height(20)),
                          new GUIContent(visitedPet.Dungeon.Accessory.Gem.Image,
                          visitedPet.Dungeon.Accessory.Gem.EquipDescription(visitedPet.Dungeon.Accessory)));


            // The quality captions under the slots use size 12. Each reads Quality+UpgradeLevel,
            // with ElementEnhance in parentheses when it is above zero. The quality variable is
            // simply overwritten for each slot.
            labelStyle.fontSize = FontSize(12);
            var quality = "";
            if (!string.IsNullOrEmpty(visitedPet.Dungeon.Weapon.Name))
            {
                quality = visitedPet.Dungeon.Weapon.Quality + "+" + visitedPet.Dungeon.Weapon.UpgradeLevel.GuiText;
                if (visitedPet.Dungeon.Weapon.ElementEnhance > 0)
                    quality += "  (" + visitedPet.Dungeon.Weapon.ElementEnhance.GuiText + ")";
                GUI.Label(new Rect(Width(rowOffset + 2), Height(i + 50), Width(70), Height(70)), new GUIContent(quality));
            }

            if (!string.IsNullOrEmpty(visitedPet.Dungeon.Armor.Name))
            {
                quality = visitedPet.Dungeon.Armor.Quality + "+" + visitedPet.Dungeon.Armor.UpgradeLevel.GuiText;
                if (visitedPet.Dungeon.Armor.ElementEnhance > 0)
                    quality += "  (" + visitedPet.Dungeon.Armor.ElementEnhance.GuiText + ")";
                GUI.Label(new Rect(Width(rowOffset + 92), Height(i + 50), Width(70), Height(70)), new GUIContent(quality));
            }

            if (!string.IsNullOrEmpty(visitedPet.Dungeon.Accessory.Name))
            {
                quality = visitedPet.Dungeon.Accessory.Quality + "+" + visitedPet.Dungeon.Accessory.UpgradeLevel.GuiText;
                if (visitedPet.Dungeon.Accessory.ElementEnhance > 0)
                    quality += "  (" + visitedPet.Dungeon.Accessory.ElementEnhance.GuiText + ")";
                GUI.Label(new Rect(Width(rowOffset + 182), Height(i + 50), Width(70), Height(70)), new GUIContent(quality));
            }

            // Size 15 applies to the remaining experience controls and is the size left on the
            // style when the method ends.
            labelStyle.fontSize = FontSize(15);


            // The experience controls sit to the right of the slots, starting 15 units above the
            // equipment row.
            i -= 15;
            // Drain is not offered for owls. The preview amount is half of the experience used in
            // the mode the toolbar currently selects: dungeon mode resets the level to 1, class
            // mode to 0.
            if (visitedPet.TypeEnum != PetType.Owl && GUI.Button(new Rect(Width(rowOffset + 300), Height(i - 10), Width(100), Height(30)), "Drain Exp"))
            {
                CDouble expGained = dungeon.TotalExpUsed / 2;
                string expText = "dungeon experience and reset the levels to 1. ";
                if (ToolbarExpType == 1)
                {
                    expGained = dungeon.Class.TotalsExpUsed / 2;
                    expText = "class experience and reset the levels to 0. ";
                }

                // The mode at the moment the dialog opens is captured here. The confirm action
                // refuses to run if the toolbar changed while the dialog was open, because the
                // dialog text described the earlier mode.
                var toolBarBefore = ToolbarExpType;
                // GrayChild pets and flying eyeballs are refused before any dialog or cost.
                if (visitedPet.Status == SpecialStatus.GrayChild ||
                    visitedPet.TypeEnum == PetType.FlyingEyeball)
                {
                    ShowToast("Sorry this pet can't be drained.");
                }
                else
                {
                    ShowDialog("Drain Exp", "This will cost 25 god power and drain all " + expText + "Half of the used experience (" + expGained.GuiText + ") will be added to the free exp pool. You can freely give exp to any other pet from this pool.",
                    () =>
                    {
                        if (toolBarBefore != ToolbarExpType)
                        {
                            ShowToast("Invalid because you switched dungeon exp and class exp.");
                            return;
                        }

                        // The amount kept at MinGodPower cannot be spent. With 30 god power and a
                        // minimum of 10, only 20 is spendable, so the cost of 25 is refused.
                        if (App.State.PremiumBoni.GodPower - App.State.GameSettings.MinGodPower < 25)
                        {
                            ShowToast("You don't have enough god power!");
                            return;
                        }

                        // The amount is computed again when the player confirms, so the pool
                        // receives half of the experience used at that moment rather than the
                        // preview figure.
                        expGained = dungeon.TotalExpUsed / 2;
                        if (ToolbarExpType == 1)
                            expGained = dungeon.Class.TotalsExpUsed / 2;

                        // The 25 god power is taken from both the balance and the GPHour statistic
                        // before the experience goes into the free pool.
                        App.State.PremiumBoni.GodPower -= 25;
                        App.State.Statistic.GPHour -= 25;
                        App.State.Ext.FreeExpPool += expGained;

                        // A class drain resets to level 0 and a dungeon drain to level 1, with
                        // Init rebuilding the dungeon stats. SetTotalExpUsed runs after the reset,
                        // so a later drain uses the new totals.
                        if (ToolbarExpType == 1)
                        {
                            dungeon.Class.Level = 0;
                            dungeon.Class.Experience = 0;
                            dungeon.Class.SetTotalExpUsed();
                        }
                        else
                        {
                            dungeon.Level = 1;
                            dungeon.Experience = 0;
                            dungeon.Init(App.State, visitedPet);
                            dungeon.SetTotalExpUsed();
                        }
                    }, () =>
                    {
                        //do nothing
                    }, "Yes", "No");
                }
            }
            GUI.Label(new Rect(Width(rowOffset + 420), Height(i - 10), Width(200), Height(60)), new GUIContent("Free exp: " + App.State.Ext.FreeExpPool.GuiText, "You can distribute this exp to any pet for instant gain."));

            // Set Exp fills ExpToDistribute with the experience still needed for the next level in
            // the current mode. With a level target above 1, it uses ExpNeededToLevelX for that
            // level instead.
            if (GUI.Button(new Rect(Width(rowOffset + 530), Height(i + 30), Width(90), Height(30)),
            new GUIContent("Set Exp", "Sets the exp needed to the next dungeon or class level.\nIf the inputfield below has a number different than 0, it will set it to the level in the input field, if possible.")))
            {
                CDouble expTo = visitedPet.Dungeon.Class.ExpToNextLevel - visitedPet.Dungeon.Class.Experience;
                if (ToolbarExpType == 0)
                    expTo = visitedPet.Dungeon.ExpToNextLevel - visitedPet.Dungeon.Experience;

                if (LevelToSetExp > 1)
                {
                    expTo = visitedPet.Dungeon.Class.ExpNeededToLevelX(LevelToSetExp);

                    if (ToolbarExpType == 0)
                        expTo = visitedPet.Dungeon.ExpNeededToLevelX(LevelToSetExp);
                }

                // A negative result is clamped to zero. Ceiled rounds a fractional amount up, so
                // 10.2 becomes 11.
                if (expTo < 0)
                    expTo = 0;

                ExpToDistribute = expTo.Ceiled.Double;
            }
            // Give Exp is not offered for owls, and GrayChild pets are refused with a toast before
            // any dialog opens.
            if (visitedPet.TypeEnum != PetType.Owl && GUI.Button(new Rect(Width(rowOffset + 300), Height(i + 30), Width(100), Height(30)), "Give Exp"))
            {
                if (visitedPet.Status == SpecialStatus.GrayChild)
                {
                    ShowToast("Sorry you can't give her exp. Please give it to her mother instead.");
                }
                else
                {

                    // The amount is first capped at the free pool, so the preview level and the
                    // dialog text use what can actually be given. For example, asking for 5000
                    // with 3000 free gives 3000.
                    if (ExpToDistribute > App.State.Ext.FreeExpPool)
                        ExpToDistribute = App.State.Ext.FreeExpPool.Double;

                    string expText = " dungeon experience";

                    CDouble level = 0;
                    if (ToolbarExpType == 1)
                    {
                        level = dungeon.Class.GetNewLevel(visitedPet, ExpToDistribute);
                        expText = " class experience";
                    }
                    else
                    {
                        level = dungeon.GetNewLevel(App.State, visitedPet, ExpToDistribute);
                    }

                    // Class experience can be given only once the pet has a class, which means it
                    // has evolved.
                    if (ToolbarExpType == 1 && dungeon.Class.Type == PetClasses.None)
                    {
                        ShowToast("Your pet needs to be evolved!");
                    }
                    else
                    {
                        // Because && binds tighter than ||, this reads as (toggle on and level 50
                        // or more) or level 100 or more. So in class mode a level-100 pet sends
                        // experience to the Dojo even with the toggle off, and dungeon mode never
                        // does.
                        if (ToolbarExpType == 1 && (visitedPet.ShouldGiveExpToDojo && dungeon.Class.Level >= 50 || dungeon.Class.Level >= 100))
                        {
                            ShowDialog("Give Exp", "This will give " + ExpToDistribute + " experience to the Dojo.",
                            () =>
                            {
                                // The confirm actions read ExpToDistribute and the pool when the
                                // player confirms, not when the dialog opened. That is why the
                                // pool is checked again here.
                                if (App.State.Ext.FreeExpPool < ExpToDistribute)
                                {
                                    ShowToast("You don't have enough free experience!");
                                    return;
                                }
                                // The Dojo receives the amount times DojoExpMulti, while the pool
                                // is charged only the amount itself.
                                App.State.Village.Dojo.Experience += ExpToDistribute * App.State.Village.Dojo.DojoExpMulti;
                                App.State.Ext.FreeExpPool -= ExpToDistribute;
                                ShowToast("You gave " + ExpToDistribute + " experience to the Dojo.");
                                ExpToDistribute = 0;
                            }, () =>
                            {
                                //do nothing
                            }, "Yes", "No");
                        }
                        else
                        {
                            ShowDialog("Give Exp", "This will give " + visitedPet.Name + " " + ExpToDistribute + expText + ". The new level would be " + level.GuiText + ". The used experience will be removed from your free exp.",
                            () =>
                            {
                                if (App.State.Ext.FreeExpPool < ExpToDistribute)
                                {
                                    ShowToast("You don't have enough free experience!");
                                    return;
                                }
                                if (visitedPet.Status == SpecialStatus.GrayChild)
                                {
                                    ShowToast("Sorry you can't give her exp. Please give it to her mother instead.");
                                    return;
                                }
                                if (ToolbarExpType == 1)
                                {
                                    // In class mode the amount is divided by
                                    // ClassExpMultiNoDungeon before AddExpGained, while the pool
                                    // is still charged the full amount.
                                    CDouble classExpGain = ExpToDistribute / visitedPet.ClassExpMultiNoDungeon;
                                    dungeon.Class.AddExpGained(App.State, visitedPet, classExpGain, true);
                                }
                                else
                                {
                                    dungeon.AddExpGained(App.State, visitedPet, ExpToDistribute);
                                }

                                App.State.Ext.FreeExpPool -= ExpToDistribute;
                                ExpToDistribute = 0;
                            }, () =>
                            {
                                //do nothing
                            }, "Yes", "No");
                        }
                    }
                }
                // When a level target is set, the amount is capped at the pool once more after the
                // branch.
                if (ExpToDistribute > App.State.Ext.FreeExpPool && LevelToSetExp > 1)
                {
                    ExpToDistribute = App.State.Ext.FreeExpPool.Double;
                }
            }

            // The level target is capped at 100 in class mode and 9999 in dungeon mode. Desktop
            // clamps it after parsing, and Android passes the limit as the maximum for its number
            // input.
            double limit = 100;
            if (ToolbarExpType == 0)
            {
                limit = 9999;
            }

            // The free pool is rounded on every pass, before the input controls show it and use it
            // as a bound.
            App.State.Ext.FreeExpPool.Round();
            // On Android, both inputs are buttons drawn with the text-field style that open a
            // number dialog. The experience dialog is bounded by the free pool, and both results
            // are converted with ToInt.
            if (App.CurrentPlatform == Platform.Android)
            {
                var skin = Gui.ChosenSkin.textField;
                if (GUI.Button(new Rect(Width(rowOffset + 410), Height(i + 30), Width(110), Height(25)),
                    ExpToDistribute.ToString(),
                    skin))
                {
                    ShowNumberInput("Experience to use", ExpToDistribute, App.State.Ext.FreeExpPool, x =>
                    {
                        ExpToDistribute = x.ToInt();
                    }, false);
                }

                if (GUI.Button(new Rect(Width(rowOffset + 560), Height(i + 70), Width(60), Height(25)),
                               LevelToSetExp.ToString(),
                               skin))
                {
                    ShowNumberInput("Level to set", LevelToSetExp, limit, x =>
                    {
                        LevelToSetExp = x.ToInt();
                    }, false);
                }
            }
            else
            {
                var tmpVar = GUI.TextField(new Rect(Width(rowOffset + 410), Height(i + 30), Width(110), Height(25)),
                                           ExpToDistribute.ToString());

                // On desktop, any "-" resets the value to 0. Otherwise double.TryParse writes 0
                // when the text is not a number, so clearing the field or typing letters also
                // gives 0.
                if (tmpVar.Contains("-"))
                    ExpToDistribute = 0;
                else
                    double.TryParse(tmpVar, out ExpToDistribute);

                tmpVar = GUI.TextField(new Rect(Width(rowOffset + 560), Height(i + 70), Width(60), Height(25)),
                                        LevelToSetExp.ToString());

                if (tmpVar.Contains("-"))
                    LevelToSetExp = 0;
                else
                    double.TryParse(tmpVar, out LevelToSetExp);

                if (LevelToSetExp > limit)
                {
                    LevelToSetExp = limit;
                }
            }



            // The toolbar is drawn last, so a new selection affects the checks above only from the
            // next pass. Index 1 selects class experience and 0 selects dungeon experience, as the
            // branches above use them.
            ToolbarExpType = GUI.Toolbar(new Rect(Width(rowOffset + 300), Height(i + 70), Width(220), Height(30)),
                         ToolbarExpType, ExpTypes);
        }
    }
}
