/*
 * Draws the current pet dungeon party's equipment rows, picks the best free equip for a slot,
 * switches between parties, finishes a dungeon and shows the starter pack offer. ShowTeamEquip
 * reads CurrentParty, which ChangeParty sets. Its slot buttons set SelectedPet and CurrentView
 * before calling SetEquipToShow, and its Auto button asks GetBestEquip for each empty slot.
 * FinishDungeon passes the run to state.Ext.FinishDungeon and, on success, moves the result into
 * FinishedDungeonResult and the result view; FinishDungeonAsync wraps it. These methods draw with
 * Unity's immediate-mode GUI, so they run every GUI pass and a button's branch runs only on the
 * pass that reports the click.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Draws one row per pet in CurrentParty: portrait, element icon, level text, then the
        /// weapon, armor and accessory slots, plus Auto and Clear buttons while the pet is not in a
        /// dungeon.
        /// </summary>
        private void ShowTeamEquip(int marginLeft, GUIStyle labelStyle)
        {
            // Although named marginTop, this value goes through Width, so it sets the horizontal
            // offset of the portrait, element icon and level text, not a vertical one.
            int marginTop = 20;
            int textTop = 70;
            // The three slots are drawn at +55, +105 and +155 from this shifted margin, Auto at
            // +205 and Clear at +265, each slot 45 units wide.
            marginLeft += 60;
            foreach (Pet pet in CurrentParty.Pets)
            {
                GUI.Label(new Rect(Width(marginTop + 10), Height(textTop), Width(50), Height(50)), new GUIContent(pet.Image, pet.DungeonDescription));
                GUI.Label(new Rect(Width(marginTop + 2), Height(textTop + 40), Width(20), Height(20)), GetElementImage(pet.Dungeon.Element, false));
                labelStyle.fontSize = FontSize(12);
                // Shows dungeon level, class level and class type on three lines beside the
                // portrait.
                GUI.Label(new Rect(Width(marginTop + 62), Height(textTop), Width(60), Height(65)), new GUIContent("Lvl: " + pet.Dungeon.Level + "\nCLvl: " + pet.Dungeon.Class.Level + "\n" + pet.Dungeon.Class.Type));
                // With the +60 at the end of the loop each pet row takes 65 units, so the second
                // pet's text starts at 135 and its slots at 140.
                textTop += 5;

                // An empty slot keeps a null image and empty texts, so its button is drawn blank
                // but can still be clicked to open the chooser.
                Texture2D image = null;
                string bonus = "";
                string enhance = "";
                if (pet.Dungeon.Weapon.Type != Equips.None)
                {
                    bonus = pet.Dungeon.Weapon.StatsDesc(pet);
                    image = pet.Dungeon.Weapon.Image;
                    // The small caption under a slot is quality, a plus sign and the upgrade
                    // level, with the element enhance added in brackets only when it is above 0.
                    enhance = pet.Dungeon.Weapon.Quality + "+" + pet.Dungeon.Weapon.UpgradeLevel.GuiText;
                    if (pet.Dungeon.Weapon.ElementEnhance > 0)
                    {
                        enhance += "  (" + pet.Dungeon.Weapon.ElementEnhance.GuiText + ")";
                    }
                }
                // A pet inside a dungeon gets a plain label instead of a button, so its equip
                // cannot be opened for change mid-run.
                if (pet.IsInDungeon)
                {
                    GUI.Label(new Rect(Width(marginLeft + 55), Height(textTop), Width(45), Height(45)), new GUIContent(image, bonus));
                }
                else if (GUI.Button(new Rect(Width(marginLeft + 55), Height(textTop), Width(45), Height(45)), new GUIContent(image, bonus)))
                {
                    // Clicking the weapon slot selects this pet and switches to the weapon chooser
                    // before SetEquipToShow is called.
                    SelectedPet = pet;
                    CurrentView = ShownView.EquipWeapon;
                    SetEquipToShow();
                }
                // The font size on labelStyle drops to 10 for the caption and goes back to 15
                // afterwards; the same pattern repeats for each slot.
                labelStyle.fontSize = FontSize(10);
                GUI.Label(new Rect(Width(marginLeft + 56), Height(textTop + 29), Width(45), Height(45)), new GUIContent(enhance));
                labelStyle.fontSize = FontSize(15);
                // The gem icon is drawn after the slot at the same position but 20 by 20, so it
                // sits over the slot's top-left corner.
                if (pet.Dungeon.Weapon != null && pet.Dungeon.Weapon.GemLevel > 0)
                {
                    GUI.Label(new Rect(Width(marginLeft + 55), Height(textTop), Width(20), Height(20)), new GUIContent(pet.Dungeon.Weapon.Gem.Image, pet.Dungeon.Weapon.Gem.EquipDescription(pet.Dungeon.Weapon)));
                }
                Texture2D image2 = null;
                string bonus2 = "";
                string enhance2 = "";
                if (pet.Dungeon.Armor.Type != Equips.None)
                {
                    bonus2 = pet.Dungeon.Armor.StatsDesc(pet);
                    image2 = pet.Dungeon.Armor.Image;
                    enhance2 = pet.Dungeon.Armor.Quality + "+" + pet.Dungeon.Armor.UpgradeLevel.GuiText;
                    if (pet.Dungeon.Armor.ElementEnhance > 0)
                    {
                        enhance2 += "  (" + pet.Dungeon.Armor.ElementEnhance.GuiText + ")";
                    }
                }
                if (pet.IsInDungeon)
                {
                    GUI.Label(new Rect(Width(marginLeft + 105), Height(textTop), Width(45), Height(45)), new GUIContent(image2, bonus2));
                }
                else if (GUI.Button(new Rect(Width(marginLeft + 105), Height(textTop), Width(45), Height(45)), new GUIContent(image2, bonus2)))
                {
                    SelectedPet = pet;
                    CurrentView = ShownView.EquipArmor;
                    SetEquipToShow();
                }
                labelStyle.fontSize = FontSize(10);
                GUI.Label(new Rect(Width(marginLeft + 106), Height(textTop + 29), Width(45), Height(45)), new GUIContent(enhance2));
                labelStyle.fontSize = FontSize(15);
                if (pet.Dungeon.Armor != null && pet.Dungeon.Armor.GemLevel > 0)
                {
                    GUI.Label(new Rect(Width(marginLeft + 105), Height(textTop), Width(20), Height(20)), new GUIContent(pet.Dungeon.Armor.Gem.Image, pet.Dungeon.Armor.Gem.EquipDescription(pet.Dungeon.Armor)));
                }
                Texture2D image3 = null;
                string bonus3 = "";
                string enhance3 = "";
                if (pet.Dungeon.Accessory.Type != Equips.None)
                {
                    bonus3 = pet.Dungeon.Accessory.StatsDesc(pet);
                    image3 = pet.Dungeon.Accessory.Image;
                    enhance3 = pet.Dungeon.Accessory.Quality + "+" + pet.Dungeon.Accessory.UpgradeLevel.GuiText;
                    if (pet.Dungeon.Accessory.ElementEnhance > 0)
                    {
                        enhance3 += "  (" + pet.Dungeon.Accessory.ElementEnhance.GuiText + ")";
                    }
                }
                if (pet.IsInDungeon)
                {
                    GUI.Label(new Rect(Width(marginLeft + 155), Height(textTop), Width(45), Height(45)), new GUIContent(image3, bonus3));
                }
                else if (GUI.Button(new Rect(Width(marginLeft + 155), Height(textTop), Width(45), Height(45)), new GUIContent(image3, bonus3)))
                {
                    SelectedPet = pet;
                    CurrentView = ShownView.EquipRing;
                    SetEquipToShow();
                }
                labelStyle.fontSize = FontSize(10);
                GUI.Label(new Rect(Width(marginLeft + 156), Height(textTop + 29), Width(45), Height(45)), new GUIContent(enhance3));
                labelStyle.fontSize = FontSize(15);
                if (pet.Dungeon.Accessory != null && pet.Dungeon.Accessory.GemLevel > 0)
                {
                    GUI.Label(new Rect(Width(marginLeft + 155), Height(textTop), Width(20), Height(20)), new GUIContent(pet.Dungeon.Accessory.Gem.Image, pet.Dungeon.Accessory.Gem.EquipDescription(pet.Dungeon.Accessory)));
                }
                // Auto and Clear exist only for pets that are not in a dungeon.
                if (!pet.IsInDungeon)
                {
                    if (GUI.Button(new Rect(Width(marginLeft + 205), Height(textTop + 8), Width(55), Height(30)), new GUIContent("Auto", "Auto equips the best available equip. Equip of the same element than the pet is priorized.\nThis does not necessarily mean the optimal equip for a pet.")))
                    {
                        // CheckEquipsInCrafting runs before the checks below that read
                        // WeaponInCrafting, ArmorInCrafting and AccInCrafting.
                        App.State.CheckEquipsInCrafting();
                        // Only a slot with id 0 and no item marked as in crafting is filled;
                        // occupied slots keep their equip.
                        if (pet.Dungeon.EquipIdWeapon == 0 && string.IsNullOrEmpty(pet.WeaponInCrafting))
                        {
                            PetEquip equip = GetBestEquip(EquipSlot.Weapon, pet.Dungeon.Element);
                            if (equip != null)
                            {
                                pet.Dungeon.SetEquip(App.State, pet, equip);
                            }
                        }

                        if (pet.Dungeon.EquipIdArmor == 0 && string.IsNullOrEmpty(pet.ArmorInCrafting))
                        {
                            PetEquip armor = GetBestEquip(EquipSlot.Armor, pet.Dungeon.Element);
                            if (armor != null)
                            {
                                pet.Dungeon.SetEquip(App.State, pet, armor);
                            }
                        }

                        if (pet.Dungeon.EquipIdAcc == 0 && string.IsNullOrEmpty(pet.AccInCrafting))
                        {
                            PetEquip accessory = GetBestEquip(EquipSlot.Accessory, pet.Dungeon.Element);
                            if (accessory != null)
                            {
                                pet.Dungeon.SetEquip(App.State, pet, accessory);
                            }
                        }
                        // After any change the pet's dungeon data is re-initialised, the global
                        // equip bonus recomputed and the description rebuilt; Clear does the same
                        // three calls.
                        pet.Dungeon.Init(App.State, pet);
                        App.State.Ext.SetEquipBonus(App.State);
                        pet.SetDungeonDescription();
                    }
                    if (GUI.Button(new Rect(Width(marginLeft + 265), Height(textTop + 8), Width(55), Height(30)), new GUIContent("Clear", "Removes all equip from this pet")))
                    {
                        // Each nonzero slot id is handed to ResetEquipId before the slot's id is
                        // set to 0 and a new PetEquip replaces the item.
                        if (pet.Dungeon.EquipIdWeapon != 0)
                        {
                            App.State.Ext.ResetEquipId(pet.Dungeon.EquipIdWeapon);
                        }
                        pet.Dungeon.EquipIdWeapon = 0;
                        pet.Dungeon.Weapon = new PetEquip();

                        if (pet.Dungeon.EquipIdArmor != 0)
                        {
                            App.State.Ext.ResetEquipId(pet.Dungeon.EquipIdArmor);
                        }
                        pet.Dungeon.EquipIdArmor = 0;
                        pet.Dungeon.Armor = new PetEquip();

                        if (pet.Dungeon.EquipIdAcc != 0)
                        {
                            App.State.Ext.ResetEquipId(pet.Dungeon.EquipIdAcc);
                        }
                        pet.Dungeon.EquipIdAcc = 0;
                        pet.Dungeon.Accessory = new PetEquip();

                        pet.Dungeon.Init(App.State, pet);
                        App.State.Ext.SetEquipBonus(App.State);
                        pet.SetDungeonDescription();
                    }
                }
                textTop += 60;
            }
        }

        /// <summary>
        /// Returns the strongest free equip for a slot, preferring the pet's element. It skips any
        /// equip that has a nonzero EquipId, and the Haposti and ShroudOfEnlightenment types. It
        /// sorts the rest by TotalStats descending and returns the first one of the given element,
        /// or else the overall strongest, or null if none is free. Example: free weapons Flame 500
        /// and Tree 300; a Tree pet gets the 300 one, and a pet of another element gets the 500
        /// one.
        /// </summary>
        internal PetEquip GetBestEquip(EquipSlot slot, Elements element)
        {
            List<PetEquip> listAllElements = new List<PetEquip>();
            foreach (PetEquip equip in App.State.Ext.PetEquips)
            {
                // While scanning, any equip with a nonzero EquipId but no PetEquipped has its
                // EquipId reset to 0, for every slot and not just the requested one, so such equip
                // becomes a candidate again.
                if (equip.EquipId != 0 && equip.PetEquipped == null)
                {
                    equip.EquipId = 0;
                }
                if (equip.EquipId == 0 && equip.Slot == slot && equip.Type != Equips.Haposti && equip.Type != Equips.ShroudOfEnlightenment)
                {
                    listAllElements.Add(equip);
                }
            }
            // OrderByDescending is a stable sort, so equips with equal total stats keep their
            // order from PetEquips.
            listAllElements = listAllElements.OrderByDescending(x => x.TotalStats().Double).ToList();
            List<PetEquip> listElements = new List<PetEquip>();
            foreach (PetEquip equip in listAllElements)
            {
                if (equip.Element == element)
                {
                    listElements.Add(equip);
                }
            }
            if (listElements.Count > 0)
            {
                return listElements[0];
            }
            if (listAllElements.Count > 0)
            {
                return listAllElements[0];
            }
            return null;
        }

        /// <summary>
        /// Adds at most one new party per call while the count is below TotalMaxPetTeams, then
        /// selects a party. A nonzero number is 1-based and selects that party if it exists. With 0
        /// or a number above the count it moves to the next party and wraps to the first. Example:
        /// three parties with CurrentPartyId 2 and number 0 gives Count 3 &gt; 3 false, so it wraps
        /// to 0.
        /// </summary>
        private void ChangeParty(int number = 0)
        {
            if (App.State.Ext.DungeonParties.Count < App.State.PremiumBoni.TotalMaxPetTeams(App.State))
            {
                App.State.Ext.DungeonParties.Add(new DungeonParty());
            }
            if (number != 0 && number <= App.State.Ext.DungeonParties.Count)
            {
                CurrentPartyId = number - 1;
            }
            else if (App.State.Ext.DungeonParties.Count > CurrentPartyId + 1)
            {
                CurrentPartyId++;
            }
            else
            {
                CurrentPartyId = 0;
            }
            // The chosen party becomes CurrentParty and its pets are initialised before anything
            // draws them.
            DungeonParty party = App.State.Ext.DungeonParties[CurrentPartyId];
            CurrentParty = party;
            CurrentParty.InitPets(App.State);
            // An open item selection is closed so it does not stay on screen for the newly
            // selected party.
            if (CurrentView == ShownView.SelectItem)
            {
                CurrentView = ShownView.Normal;
            }
        }

        private async void FinishDungeonAsync(Dungeon dungeon, GameState state, bool simulate = false)
        {
            Log.Info("Start");
            // The work runs on the calling (Unity main) thread, because FinishDungeon touches GUI
            // fields, state, leaderboards and storage; async void means an exception thrown there
            // is not returned to the caller.
            FinishDungeon(dungeon, state, simulate);
            // Task.FromResult is already complete, so the await continues at once on the same
            // thread and "Finish" is logged right after FinishDungeon returns.
            await Task.FromResult(0);
            Log.Info("Finish");
        }

        /// <summary>
        /// Finds the party for the dungeon: first the one whose CurrentDungeon matches the dungeon
        /// type, else the first idle party, else the one at dungeon.PartyIndex. If
        /// state.Ext.FinishDungeon returns true, it shows the result and, unless simulating,
        /// records stats and the log. The gray state, the pet UI refresh and the timing log run in
        /// every case.
        /// </summary>
        private void FinishDungeon(Dungeon dungeon, GameState state, bool simulate = false)
        {
            // DungeonStartTime is reused here as the start of this finishing step, and the elapsed
            // time is logged at the end.
            DungeonStartTime = UpdateStats.CurrentTimeMillis();
            DungeonParty party = state.Ext.DungeonParties.FirstOrDefault(x => x.CurrentDungeon == dungeon.Type);
            if (party == null)
            {
                party = state.Ext.DungeonParties.FirstOrDefault(x => x.CurrentDungeon == DungeonTypes.None);
            }
            if (party == null)
            {
                party = state.Ext.DungeonParties[dungeon.PartyIndex];
            }
            if (state.Ext.FinishDungeon(state, dungeon, party))
            {
                // The result view starts at the first room with both scroll positions reset.
                CurrentView = ShownView.DungeonResult;
                ShownRoomIndex = 0;
                RoomScroll = new Vector2();
                DungeonResultScoll = new Vector2();

                // The dungeon's summary is copied into its Result before that Result becomes
                // FinishedDungeonResult, and the stored result keeps a link back to the dungeon.
                dungeon.Result.Summary = dungeon.TotalSummary;
                FinishedDungeonResult = dungeon.Result;
                dungeon.CurrentDuration = 0L;
                FinishedDungeonResult.VisitedDungeon = dungeon;
                Rooms = null;

                // A simulated finish skips pet stats, leaderboard submissions, the owl puzzle step
                // and log saving.
                if (!simulate)
                {
                    state.Statistic.SetPetStats(state);
                    Leaderboards.SubmitStat(LeaderBoardType.TotalDungeonLevels, state.Statistic.TotalPetDungeonLevels.ToInt());
                    if (state.Statistic.AncientMimicPoints > 0)
                    {
                        Leaderboards.SubmitStat(LeaderBoardType.Amimic, state.Statistic.AncientMimicPoints.ToInt());
                    }
                    // The owl puzzle moves from step 3 to 4 only if the twelve nanotraps are
                    // finished and this run was Mountain depth 1 with at least 6 target rooms. It
                    // also needs a single pet wearing EarMuffs as its accessory.
                    if (App.State.Statistic.OwlPuzzleStep == 3 && App.State.Statistic.TwelveNanotrapsFinished &&
                        dungeon.Type == DungeonTypes.Mountain && dungeon.Depth == 1 && dungeon.TargetRooms(App.State) >= 6 &&
                        party.Pets.Count == 1 && party.Pets[0].Dungeon.Accessory.Type == Equips.EarMuffs)
                    {
                        App.State.Statistic.OwlPuzzleStep = 4;
                        ShowBigMessage(App.State.Statistic.GetOwlMessage());
                    }

                    if (state.GameSettings.AutoSaveDungeonLogs)
                    {
                        // Logs are written only when AutoSaveDungeonLogs is on and the platform is
                        // Steam or Kartridge.
                        if (App.CurrentPlatform == Platform.Steam || App.CurrentPlatform == Platform.Kartridge)
                        {
                            StringBuilder dungeonLog = new StringBuilder("Dungeon result for " + FinishedDungeonResult.Name + ", " + FinishedDungeonResult.RoomLogs.Count + " rooms\n\nSummary\n\n");
                            dungeonLog.Append(FinishedDungeonResult.Summary);
                            // roomCount numbers rooms from 1 in ordinary dungeons; Infinity Tower
                            // headers use each room's Floor instead.
                            int roomCount = 1;
                            foreach (RoomResult room in FinishedDungeonResult.RoomLogs)
                            {
                                if (FinishedDungeonResult.IsInfinityTower)
                                {
                                    dungeonLog.Append("\n\nFloor " + room.Floor + "\n\n");
                                }
                                else
                                {
                                    dungeonLog.Append("\n\nRoom " + roomCount + "\n\n");
                                }
                                dungeonLog.Append(room.StartDesc + "\n" + room.BattleLog + "\n" + room.EndDesc);
                                if (!FinishedDungeonResult.IsInfinityTower || !FinishedDungeonResult.StayOnSameFloor)
                                {
                                    roomCount++;
                                }
                            }
                            string petList = "\nPets used: \n";
                            foreach (Pet pet in party.Pets)
                            {
                                petList += pet.Name + ", " + pet.Dungeon.Class.Type + ": Growth " + pet.GetTotalGrowth(state).GuiText + ", Level " + pet.Dungeon.Level.GuiText + ", Class Level " + pet.Dungeon.Class.Level.GuiText + "\n";
                            }
                            // The pet list goes before the log text, and the dungeon type's name
                            // is passed to SaveDungeonLog with it.
                            Storage.SaveDungeonLog(petList + "\n" + dungeonLog, dungeon.Type.ToString());
                        }
                    }
                }
            }
            // These three steps run even when state.Ext.FinishDungeon returned false.
            state.SetGray();
            PetUi.Instance.Init();
            Log.Info("Dungeon time needed: " + (UpdateStats.CurrentTimeMillis() - DungeonStartTime));
        }

        /// <summary>
        /// Draws the starter pack offer text, a countdown, a grid of the 15 pack items, a purchase
        /// button and a Close button. The flag is set to true on every pass in which this draws.
        /// </summary>
        private void ShowStarterDungeonPack()
        {
            ShouldShowStarterDungeonPack = true;
            GUI.Label(new Rect(Width(30), Height(MarginTop), Width(400), Height(60)), new GUIContent("Do you want to speed up your dungeon progress?\nHere is a limited offer for you!\n"));
            GUI.Label(new Rect(Width(30), Height(MarginTop + 70), Width(400), Height(90)), new GUIContent("This purchase will give you a total of 15 equip pieces, one set of Tree, Storm, Flame, Flood and Steel equip, all in Quality " + Qualities.SSS + " +" + 10 + "!\nAdditionally you will receive 1 million free dungeon exp for a headstart into dungeons."));
            // MarginTop moves down by 180 for the countdown, and the item grid later subtracts 180
            // so it sits beside the offer text.
            MarginTop += 180;
            // Remaining time is 2592000000 minus TimePlayed minus TimeOffline times 1000; a
            // positive TimeLeftForEvent, also times 1000, replaces it. The result is shown through
            // MsToGuiText.
            CDouble millis = 2592000000 - App.State.Statistic.TimePlayed - App.State.Statistic.TimeOffline * 1000;
            if (UpdateStats.TimeLeftForEvent > 0)
            {
                millis = UpdateStats.TimeLeftForEvent * 1000;
            }
            GUI.Label(new Rect(Width(30), Height(MarginTop), Width(400), Height(120)), new GUIContent("Time left for the offer: " + Conv.MsToGuiText(millis.ToLong(), true) + "\nIf you close this now this message won't appear again, but you can still purchase this on the purchase page until the time is up."));

            // EquipToBuy is built only once, when empty, as five element sets of three items;
            // index 0 keeps the initial TreeArmor type. Every item is SSS quality with upgrade
            // level 10 and is initialised before being listed.
            if (EquipToBuy.Count == 0)
            {
                for (int i = 0; i < 15; i++)
                {
                    PetEquip equip = new PetEquip
                    {
                        Type = Equips.TreeArmor
                    };
                    if (i == 1) equip.Type = Equips.TreeAxe;
                    else if (i == 2) equip.Type = Equips.TreeBracelet;
                    else if (i == 3) equip.Type = Equips.StormArmor;
                    else if (i == 4) equip.Type = Equips.StormRing;
                    else if (i == 5) equip.Type = Equips.StormBow;
                    else if (i == 6) equip.Type = Equips.FlameArmor;
                    else if (i == 7) equip.Type = Equips.FlameSword;
                    else if (i == 8) equip.Type = Equips.FlameGloves;
                    else if (i == 9) equip.Type = Equips.FloodArmor;
                    else if (i == 10) equip.Type = Equips.FloodNecklace;
                    else if (i == 11) equip.Type = Equips.FloodSpear;
                    else if (i == 12) equip.Type = Equips.SteelArmor;
                    else if (i == 13) equip.Type = Equips.SteelRing;
                    else if (i == 14) equip.Type = Equips.SteelSword;
                    equip.Quality = Qualities.SSS;
                    equip.UpgradeLevel = new CDouble(10);
                    equip.Init();
                    EquipToBuy.Add(equip);
                }
            }
            int marginLeft = 450;
            int textTop = MarginTop - 180;
            int count = 0;
            // Items are drawn in diagonal groups of three: each item moves 30 right and 12 down,
            // and after every third the left margin resets to 450 with an extra 20 down. Example:
            // start t gives items at (450,t), (480,t+12), (510,t+24) and the fourth at (450,t+56).
            foreach (PetEquip equip in EquipToBuy)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(textTop), Width(50), Height(50)), new GUIContent(equip.Image, equip.StatsDesc(null)));
                textTop += 12;
                marginLeft += 30;
                count++;
                if (count % 3 == 0)
                {
                    textTop += 20;
                    marginLeft = 450;
                }
            }
            // Both the purchase callback and Close mark the offer as shown and clear
            // ShouldShowStarterDungeonPack.
            PurchasesBase.AddPurchaseButton(30, MarginTop + 150, Purchase.StarterDungeonPack, 1, () =>
            {
                App.State.Statistic.HasStarterDungeonPackShown = true;
                ShouldShowStarterDungeonPack = false;
            });
            if (GUI.Button(new Rect(Width(400), Height(MarginTop + 150), Width(80), Height(35)), "Close"))
            {
                App.State.Statistic.HasStarterDungeonPackShown = true;
                ShouldShowStarterDungeonPack = false;
            }
        }
    }
}
