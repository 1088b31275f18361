/*
 * Draws the pet dungeon team panel and the pet picker for PetDungeonUi with Unity's immediate-mode
 * GUI, so every control is rebuilt and checked for clicks each frame. ShowPetTeam draws the
 * current dungeon party or, when ShowChallengeTeam is set, the challenge party: the team name and
 * team-switch controls, six pet slots in two rows of three, and the party item slots. Clicking a
 * slot stores SelectedPartySlot and sets CurrentView to SelectPet. ShowPetSelectDialog then lists
 * eligible pets in a scrolled grid of four columns and adds, removes or clears pets at that stored
 * slot. Both methods lay out controls by moving the shared MarginTop field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        private void ShowPetTeam(int marginLeft, GUIStyle labelStyle)
        {
            // Everything in the team panel sits 410 units right of marginLeft, and tmpLeft moves
            // 65 units per pet slot in the loop below.
            var left = marginLeft + 410;
            MarginTop -= 30;
            var tmpLeft = left;
            // The dungeon party is the default, and the challenge party replaces it when
            // ShowChallengeTeam is set.
            var party = CurrentParty;
            if (ShowChallengeTeam)
            {
                party = App.State.Ext.ChallengeParty;
                MarginTop += 40;
                // The challenge team only gets a caption, with no rename or team-switch controls.
                GUI.Label(new Rect(Width(left), Height(MarginTop - 10), Width(120), Height(30)), new GUIContent("Challenge team ", "This team is used for challenge dungeons only and doesn't affect dungeons.\n\nThe upper row is frontline, the bottom row is backline. Pets on the frontline have a 20% boost to their speed, pets on the back have a damage penalty of 20%.\nMages have no damage penalty.\nEnemies will attack pets on the front with a 65% chance."));
            }
            else
            {
                // Shown only while the party is in a dungeon, and the name is spaced from the enum
                // name by SpaceBeforeUppercase.
                if (party.CurrentDungeon != DungeonTypes.None)
                {
                    GUI.Label(new Rect(Width(left), Height(MarginTop + 5), Width(200), Height(30)), new GUIContent("Visits " + party.CurrentDungeon.ToString().SpaceBeforeUppercase(), "You can't make any changes to this team while it is in a dungeon."));
                }
                MarginTop += 45;
                if (RenameTeam)
                {
                    party.Name = GUI.TextField(new Rect(Width(left), Height(MarginTop - 10), Width(130), Height(30)), party.Name);
                    // The name is written back every frame while typing, so it is cut to 11
                    // characters here.
                    if (party.Name.Length > 11)
                        party.Name = party.Name.Substring(0, 11);
                    // Semicolons, colons and ampersands are turned into commas, so the stored name
                    // never holds those three characters.
                    party.Name = party.Name.Replace(";", ",").Replace(":", ",").Replace("&",",");
                    // Save only leaves rename mode, because the text field above has already
                    // written the name into the party.
                    if (GUI.Button(new Rect(Width(left - 70), Height(MarginTop - 10), Width(60), Height(30)), "Save"))
                    {
                        RenameTeam = !RenameTeam;
                    }
                }
                else
                {
                    var name = party.Name;
                    if (string.IsNullOrEmpty(name))
                        name = "Pet team";
                    // The caption shows a 1-based team number, for example "Pet team 1 / 3" when
                    // CurrentPartyId is 0 and the maximum is 3.
                    if (GUI.Button(new Rect(Width(left), Height(MarginTop - 10), Width(130), Height(30)), new GUIContent(name + " " + (CurrentPartyId + 1) + " / " + App.State.PremiumBoni.TotalMaxPetTeams(App.State).GuiText, "Each team can consist of up to 6 pets to send into dungeons.\n\nThe upper row is frontline, the bottom row is backline. Pets on the frontline have a 20% boost to their action speed and actions, pets on the back have a damage penalty of 20%.\nMages have no damage penalty.\nEnemies will attack pets on the front with a 65% chance.\nClick to rename.")))
                    {
                        RenameTeam = !RenameTeam;
                    }
                }
                var maxPetTeams = App.State.PremiumBoni.TotalMaxPetTeams(App.State).ToInt();
                if (maxPetTeams > 1 && CurrentView != ShownView.SelectPet)
                {
                    // Next calls ChangeParty with 0, and the numbered buttons call it with their
                    // own label. They are stacked 30 units apart, and button n only appears when
                    // maxPetTeams exceeds n-1, so four teams give buttons 1 to 4.
                    if (GUI.Button(new Rect(Width(left + 140), Height(MarginTop - 10), Width(50), Height(30)), "Next"))
                    {
                        ChangeParty(0);
                    }
                    if (maxPetTeams > 1 && GUI.Button(new Rect(Width(left + 195), Height(MarginTop - 10), Width(30), Height(25)), "1"))
                    {
                        ChangeParty(1);
                    }
                    if (maxPetTeams > 1 && GUI.Button(new Rect(Width(left + 195), Height(MarginTop + 20), Width(30), Height(25)), "2"))
                    {
                        ChangeParty(2);
                    }
                    if (maxPetTeams > 2 && GUI.Button(new Rect(Width(left + 195), Height(MarginTop + 50), Width(30), Height(25)), "3"))
                    {
                        ChangeParty(3);
                    }
                    if (maxPetTeams > 3 && GUI.Button(new Rect(Width(left + 195), Height(MarginTop + 80), Width(30), Height(25)), "4"))
                    {
                        ChangeParty(4);
                    }
                    if (maxPetTeams > 4 && GUI.Button(new Rect(Width(left + 195), Height(MarginTop + 110), Width(30), Height(25)), "5"))
                    {
                        ChangeParty(5);
                    }
                    if (maxPetTeams > 5 && GUI.Button(new Rect(Width(left + 195), Height(MarginTop + 140), Width(30), Height(25)), "6"))
                    {
                        ChangeParty(6);
                    }
                    if (maxPetTeams > 6 && GUI.Button(new Rect(Width(left + 195), Height(MarginTop + 170), Width(30), Height(25)), "7"))
                    {
                        ChangeParty(7);
                    }
                }
                else
                {
                    // With a single team, Next opens no other team and only shows a toast
                    // explaining how to get more.
                    if (CurrentView != ShownView.SelectPet && GUI.Button(new Rect(Width(left + 140), Height(MarginTop - 10), Width(50), Height(30)), "Next"))
                    {
                        ShowToast("Currently you can only have one pet team. If you have more teams, you can go to the next team here.\nYou can increase your dungeon teams with gems, challenge points, a pet stone purchase and with infinity points for a maximum of 6 teams.");
                    }
                }
            }
            
            // Slots 0 to 2 form the top row at MarginTop+25 and slots 3 to 5 the bottom row at
            // MarginTop+90. Since tmpLeft grows 65 per slot and the bottom row subtracts 195, slot
            // 3 lines up under slot 0 at left and slot 4 at left+65.
            for (int i = 0; i < 6; i++)
            {
                var top = MarginTop + 25;
                var l = tmpLeft;
                if (i > 2)
                {
                    l = tmpLeft - 195;
                    top = MarginTop + 90;
                }
                Pet pet = null;
                if (ShowChallengeTeam)
                {
                    // The challenge party looks pets up by index, while the dungeon party matches
                    // DungeonPartySlot, which is 1-based, hence i + 1.
                    pet = party.GetChallengePetFromIndex(i);
                }
                else
                {
                    pet = party.Pets.FirstOrDefault(x => x.DungeonPartySlot == i + 1);
                }

                // Slots can only be edited while the party is not in a dungeon.
                if (party.CurrentDungeon == DungeonTypes.None)
                {
                    if (GUI.Button(
                        new Rect(Width(l), Height(top), Width(60),
                            Height(60)), ""))
                    {
                        // Button 1 is the right mouse button: a right click on a filled slot opens
                        // that pet's visit page with stats tab 1. Any other click stores the slot
                        // and opens the pet picker.
                        if (Event.current.button == 1 && pet != null)
                        {
                            MainUi.ShowPage(MainUi.Pages.PetsVisit);
                            PetUi.Instance.SetVisitedPet(pet);
                            PetUi.Instance.ToolbarStatsType = 1;
                        }
                        else
                        {

                            SelectedPartySlot = i;
                            CurrentView = ShownView.SelectPet;
                        }
                    }
                }
                else
                {
                    // The empty GUIStyle draws no button, but the area still takes clicks, so a
                    // right click can still open the pet's page during a dungeon.
                    if (GUI.Button(
                        new Rect(Width(l), Height(top), Width(60),
                            Height(60)), "", new GUIStyle()))
                    {
                        if (Event.current.button == 1 && pet != null)
                        {
                            MainUi.ShowPage(MainUi.Pages.PetsVisit);
                            PetUi.Instance.SetVisitedPet(pet);
                            PetUi.Instance.ToolbarStatsType = 1;
                        }
                    }
                }
                // Draws the pet image and element icon, then any weapon, armor and accessory
                // icons, each 15 units to the right of the previous one.
                if (party.Pets.Count > 0 && pet != null)
                {
                    //image
                    GUI.Label(new Rect(Width(l + 10), Height(top), Width(50), Height(50)), new GUIContent(pet.Image, pet.DungeonDescription));
                    //attribute
                    GUI.Label(new Rect(Width(l + 2), Height(top + 40), Width(20), Height(20)), GetElementImage(pet.Dungeon.Element));

                    if (pet.Dungeon.Weapon != null)
                        GUI.Label(new Rect(Width(l + 15), Height(top + 40), Width(20), Height(20)), new GUIContent(pet.Dungeon.Weapon.Image));
                    if (pet.Dungeon.Armor != null)
                        GUI.Label(new Rect(Width(l + 15 + 15), Height(top + 40), Width(20), Height(20)), new GUIContent(pet.Dungeon.Armor.Image));
                    if (pet.Dungeon.Accessory != null)
                        GUI.Label(new Rect(Width(l + 15 + 15 + 15), Height(top + 40), Width(20), Height(20)), new GUIContent(pet.Dungeon.Accessory.Image));
                }

                tmpLeft = tmpLeft + 65;
            }

            GUI.Label(new Rect(Width(left), Height(MarginTop + 160), Width(120), Height(60)), new GUIContent("Party items", "The items your pets will take into the dungeon. They can help you to avoid traps and improve your chances to be successful."));
            // Moves below the two pet rows and the "Party items" caption to the first row of item
            // slots.
            MarginTop += 200;
            labelStyle.fontSize = FontSize(13);
            
            var show = true;
            // Item slots are 55 units apart. At slot 4 a second row starts 65 units lower, and
            // left moves back by 220, so slot 4 is drawn at the original left again.
            for (int i = 0; i < App.State.PremiumBoni.PetDungeonItemSlots; i++)
            {
                if (i == 4)
                {
                    MarginTop += 65;
                    left -= 55 * 4;
                }
                if (i > 2 && show == false)
                    break;

                Item item = null;
                // Slots below ItemsToUse.Count show their item, and the rest show an "Add item"
                // button. Both only open the item picker for slot i while the party is not in a
                // dungeon.
                if (party.ItemsToUse.Count > i)
                {
                    item = party.ItemsToUse[i];
                    if (party.CurrentDungeon == DungeonTypes.None &&
                        GUI.Button(new Rect(Width(left + (i * 55)), Height(MarginTop), Width(50), Height(60)), ""))
                    {
                        ItemIndex = i;
                        CurrentView = ShownView.SelectItem;
                    }
                    // An item without a description gets one from SetFoodDescription just before
                    // its tooltip is built.
                    if (string.IsNullOrEmpty(item.Description))
                        item.SetFoodDescription();
                    GUI.Label(new Rect(Width(left + 8 + (i * 55)), Height(MarginTop + 5), Width(40), Height(40)),
                        new GUIContent(item.Image, item.Name + "\n" + item.Description));

                    // The alignment goes back to UpperLeft right after the count label, so later
                    // labels using labelStyle are not right-aligned.
                    labelStyle.alignment = TextAnchor.UpperRight;
                    GUI.Label(new Rect(Width(left - 3 + (i * 55)), Height(MarginTop + 38), Width(50), Height(40)), new GUIContent(item.Count.GuiText));
                    labelStyle.alignment = TextAnchor.UpperLeft;

                }
                else
                {
                    if (party.CurrentDungeon == DungeonTypes.None &&
                        GUI.Button(new Rect(Width(left + (i * 55)), Height(MarginTop), Width(50), Height(60)), "Add\nitem"))
                    {
                        ItemIndex = i;
                        CurrentView = ShownView.SelectItem;
                    }
                }
            }

            // Undoes most of the layout shift: -30, then +40 for the challenge team or +45
            // otherwise, +200 after the pets, and -195 here. MarginTop therefore ends 15 or 20
            // higher than on entry, and the extra item row's 65 is removed below.
            MarginTop -= 195;
            if (App.State.PremiumBoni.PetDungeonItemSlots > 4)
                MarginTop -= 65;
            // The font size is set to 16 whatever it was on entry.
            labelStyle.fontSize = FontSize(16);
        }

        /// <summary>
        /// Works on the slot that ShowPetTeam stored in SelectedPartySlot, and every button that
        /// changes a party sets CurrentView back to Normal.
        /// </summary>
        private void ShowPetSelectDialog(int marginLeft)
        {
            MarginTop -= 10;
            if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop), Width(70), Height(30)), "Back"))
            {
                CurrentView = ShownView.Normal;
            }

            if (GUI.Button(
                new Rect(Width(marginLeft + 320), Height(MarginTop + 35), Width(70),
                    Height(30)), new GUIContent("Remove", "Removes the current pet from the party.")))
            {
                if (ShowChallengeTeam)
                {
                    // The challenge party uses its own remove and clear methods, and the dungeon
                    // party the regular ones. Both are followed by InitPetLists so the pet lists
                    // are rebuilt.
                    App.State.Ext.ChallengeParty.RemovePetChallengeDungeon(App.State, SelectedPartySlot);
                }
                else
                {
                    CurrentParty.RemovePet(App.State, SelectedPartySlot);
                }
                CurrentView = ShownView.Normal;
                PetUi.Instance.InitPetLists();
            }

            if (GUI.Button(
                new Rect(Width(marginLeft + 320), Height(MarginTop + 70), Width(70),
                    Height(30)), new GUIContent("Clear", "Removes all pets from the party.")))
            {
                if (ShowChallengeTeam)
                {
                    App.State.Ext.ChallengeParty.ClearChallengeDungeon(App.State);
                }
                else
                {
                    CurrentParty.Clear(App.State);
                }
                CurrentView = ShownView.Normal;
                PetUi.Instance.InitPetLists();
            }

            // Auto fill is only offered for dungeon teams, not the challenge team.
            if(!ShowChallengeTeam && 
                GUI.Button(
                new Rect(Width(marginLeft + 320), Height(MarginTop + 105), Width(70),
                    Height(30)), new GUIContent("Auto", "Automatically fills the party with your 6 strongest pets.")))
            {
                CurrentParty.AutoFill(App.State);
                CurrentView = ShownView.Normal;
                PetUi.Instance.InitPetLists();
            }

            if (GUI.Button(new Rect(Width(marginLeft + 320), Height(MarginTop + 140), Width(70), Height(30)), "Sort"))
            {
                // Sorting is only requested through PetUi's flag here, and this dialog does not
                // sort.
                PetUi.Instance.ShouldShowSortDialog = true;
            }

            GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(120), Height(30)), new GUIContent("Select Pet", "The pet will be in the dungeon party and is not useable for campaigns."));
            hideAdventurers = GUI.Toggle(new Rect(Width(marginLeft + 120), Height(MarginTop + 4), Width(60), Height(30)), 
                hideAdventurers, "Hide adventurers");

            MarginTop += 40;
            List<Pet> petsToSelect = new List<Pet>();
            List<PetType> petIdsOfOtherParties = new List<PetType>();
            // Collects the pet types used by every other dungeon party so that no pet can join two
            // dungeon teams. This is skipped for the challenge team.
            if (App.State.Ext.DungeonParties.Count > 1 && !ShowChallengeTeam)
            {
                foreach (var party in App.State.Ext.DungeonParties)
                {
                    if (party == CurrentParty)
                        continue;
                    foreach (var id in party.PetIds)
                    {
                        petIdsOfOtherParties.Add(id);
                    }
                }
            }
            foreach (var pet in App.State.Ext.AllPets.ToList())
            {
                // Unavailable pets are skipped, except unlocked pets while picking for the
                // challenge team.
                if (!pet.IsAvailable && (!ShowChallengeTeam || !pet.IsUnlocked))
                    continue;
                bool enabled = true;
                foreach (var id in petIdsOfOtherParties)
                {
                    if (pet.TypeEnum == id)
                        enabled = false;
                }
                // For the challenge team, pets already in the challenge party are disabled
                // instead.
                if (ShowChallengeTeam)
                {
                    foreach (var id in App.State.Ext.ChallengeParty.PetIds)
                    {
                        if (pet.TypeEnum == id)
                            enabled = false;
                    }
                }
                // Gray and Owl can never be selected.
                if (pet.TypeEnum == PetType.Gray || pet.TypeEnum == PetType.Owl)
                    enabled = false;

                // Enabled pets are listed, and with "Hide adventurers" ticked only those whose
                // class is not Adventurer.
                if ((enabled && !hideAdventurers) || (enabled && pet.Dungeon.Class.Type != PetClasses.Adventurer))
                    petsToSelect.Add(pet);
            }

            // Returns before the scroll view is opened, so EndScrollView is not needed on this
            // path.
            if (petsToSelect.Count == 0)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop + 10), Width(300), Height(90)), new GUIContent("No available pets. Pets in campaigns can't be added to your party.", ""));
                return;
            }

            // The content height comes from SvHeight, which was measured on the previous frame.
            scrollPosition = TouchScrollView(new Rect(Width(0), Height(MarginTop), Width(340), Height(360)),
                scrollPosition, new Rect(0, Height(MarginTop), Width(315), Height(SvHeight)));

            // Pets are laid out four per row, 75 units apart, and each row moves MarginTop down by
            // 70.
            for (int row = 0; row < petsToSelect.Count; row += 4)
            {
                for (int column = 0; column < 4; column++)
                {
                    var index = row + column;
                    if (index >= petsToSelect.Count)
                        break;
                    var pet = petsToSelect[index];
                    // A locked pet still takes its index, so its cell is left empty instead of
                    // closing the gap.
                    if (!pet.IsUnlocked)
                        continue;

                    if (GUI.Button(new Rect(Width(marginLeft + column * 75), Height(MarginTop), Width(65), Height(65)), ""))
                    {
                        // A chosen pet joins at full health before being added to the stored slot.
                        pet.Dungeon.CurrentHP = pet.Dungeon.MaxHP;
                        CurrentView = ShownView.Normal;
                        if (ShowChallengeTeam)
                        {
                            App.State.Ext.ChallengeParty.AddPetChallengeDungeon(App.State, pet, SelectedPartySlot);
                        }
                        else
                        {
                            CurrentParty.AddPet(App.State, pet, SelectedPartySlot);
                            PetUi.Instance.InitPetLists();
                        }
                    }
                    GUI.Label(new Rect(Width(marginLeft + 7 + column * 75), Height(MarginTop + 2), Width(60), Height(60)), new GUIContent(pet.Image, pet.DungeonDescription));
                    GUI.Label(new Rect(Width(marginLeft + 2 + column * 75), Height(MarginTop + 46), Width(20), Height(20)), GetElementImage(pet.Dungeon.Element));
                }
                MarginTop += 70;
            }

            // Stores the height reached, minus 100, for sizing the scroll content on the next
            // frame.
            SvHeight = MarginTop - 100;
            GUI.EndScrollView();
        }
    }
}
