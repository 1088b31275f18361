/*
 * Draws the pet village fishing screen with Unity's immediate-mode GUI, so Show runs every frame
 * and reads and changes App.State.Fishing directly. Show picks its content from instance flags.
 * While IndexToSelect is not -1 it draws only the pet picker. Otherwise it draws the pond header
 * and its rates, plus a right-hand panel that is the bait shop, the rod shop, the fish table, or
 * the level, fish power and pet slot view. A button click only sets the flag that keeps its panel
 * open on later frames, and Back or a finished action clears it. Purchases and pet changes go
 * through confirmation dialogs that check fish power again before spending, then call InitStats so
 * the derived rates follow the change.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.PetVillage {
    public class FishingUi : GuiBase {
        /// <summary>
        /// The single shared instance. The panel flags below live on it, so they persist across
        /// frames and across visits to this page.
        /// </summary>
        public static FishingUi Instance = new FishingUi();

        /// <summary>
        /// Scroll offset of the pet picker. It is static, so it survives between openings of the
        /// picker.
        /// </summary>
        public static Vector2 PetsScrollPosition = Vector2.zero;
        protected int ScrollViewHeight;
        /// <summary>
        /// Rods listed in the rod shop. ShowRods builds the list on first open and Init empties it.
        /// Each entry's Count is 1 when the player owns that rod and 0 otherwise.
        /// </summary>
        private List<FishingTool> Rods = new List<FishingTool>();
        private Texture2D PondImage;

        /// <summary>
        /// Candidate pets for a slot, filled by CheckAvailablePets just before the picker opens.
        /// WaterPets serves the auto fishing slot and AvailablePets serves the other two slots.
        /// </summary>
        private List<Pet> WaterPets = new List<Pet>();
        private List<Pet> AvailablePets = new List<Pet>();
        private bool ShowInfo = false;
        /// <summary>
        /// Slot whose pet is being chosen: 0 is auto fishing, 1 booster, 2 seller, and -1 means the
        /// picker is closed.
        /// </summary>
        private int IndexToSelect = -1;
        /// <summary>
        /// Right panel flags. The bait shop wins over the rod shop, which wins over the fish table.
        /// A non-null BaitToBuy turns the bait shop into the buy view for that bait.
        /// </summary>
        private bool ShouldShowRods = false;
        private FishingTool BaitToBuy = null;
        private bool ShouldShowBaits = false;
        /// <summary>
        /// Content height of the picker's scroll view. It is measured while drawing one frame and
        /// used as the content rect on the next.
        /// </summary>
        float PetScrollHeight = 0;
        /// <summary>
        /// Fish being animated after a catch, the seconds left for that animation, and the vertical
        /// offset that drives both axes of its motion.
        /// </summary>
        private Fish AnimFish = null;
        private double FishAnimTime = 0;
        private float FishMarginTop = 0f;

        /// <summary>
        /// Loads the texture for the current pond by its numeric type and applies the pond again
        /// through SetPond. It also clears the rod cache, the pending slot selection and the bait
        /// being bought, so views built for the old pond are dropped.
        /// </summary>
        public void Init(GameState state) {
            PondImage = (Texture2D)UnityEngine.Resources.Load("Gui/Items/Fishing/pond" + ((int)state.Fishing.Pond.Type).ToString(), typeof(Texture2D));
            state.Fishing.SetPond(state.Fishing.Pond.Type);
            Rods = new List<FishingTool>();
            IndexToSelect = -1;

            BaitToBuy = null;
        }

        public void Show(GUIStyle labelStyle, int left, int top) {
            // While a slot is being chosen, the whole page becomes the picker, drawn from a top of
            // 20. Nothing else here is drawn until Back, Remove or a choice sets IndexToSelect
            // back to -1.
            if (IndexToSelect != -1) {
                SelectPet(IndexToSelect, 20);
                return;
            }
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.fontSize = FontSize(18);
            GUI.Label(new Rect(Width(left), Height(top), Width(600), Height(60)), "Fishing");
            labelStyle.fontSize = FontSize(16);
            labelStyle.fontStyle = FontStyle.Normal;

            Fishing fishing = App.State.Fishing;

            top += 70;
            labelStyle.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(Width(left + 45), Height(top), Width(130), Height(60)), (App.State.Fishing.Pond.Type.ToString()).SpaceBeforeUppercase());
            labelStyle.alignment = TextAnchor.UpperLeft;
            // The left arrow shows only above pond 0 and the right arrow only below 9, which keeps
            // the type within 0 to 9. A change resets the cast progress, applies the new pond and
            // reruns Init to load its image and drop the rod cache.
            if ((int)App.State.Fishing.Pond.Type > 0) {
                if (GUI.Button(new Rect(Width(left), Height(top), Width(40), Height(30)), new GUIContent("<"))) {
                    App.State.Fishing.Pond.Type--;
                    fishing.CurrentCastingTime = 0;
                    fishing.SetPond(App.State.Fishing.Pond.Type);
                    Init(App.State);
                }
            }

            // Every later x position in Show includes this shift of 20.
            left -= 20;
            if ((int)App.State.Fishing.Pond.Type < 9) {
                if (GUI.Button(new Rect(Width(left + 180), Height(top), Width(40), Height(30)), new GUIContent(">"))) {
                    App.State.Fishing.Pond.Type++;
                    fishing.CurrentCastingTime = 0;
                    fishing.SetPond(App.State.Fishing.Pond.Type);
                    Init(App.State);
                }
            }

            ShowInfo = GUI.Toggle(new Rect(Width(left + 230), Height(top), Width(50), Height(30)), ShowInfo, "Fish", GUI.skin.GetStyle("Button"));

            // Start only sets the flag on the state. Casting and catching are driven from the
            // state, not from this method.
            if (GUI.Button(new Rect(Width(left + 290), Height(top), Width(100), Height(30)), new GUIContent("Start"))) {
                fishing.StartedFishing = true;
            }

            // Cast progress as a fraction of the total. For example, a current time of 1500
            // against a total of 6000 fills a quarter of the bar.
            CreateProgressBar(left + 400, top, 180, 35, (fishing.CurrentCastingTime / fishing.TotalCastingTime).Double, "", "", progressBg, progressFgBlue);

            // The caught fish is moved off the state and cleared there, so each catch starts the
            // animation once. The animation then runs for 3 seconds from an offset of 0.
            if (fishing.LastCaughtFish != null) {
                FishMarginTop = 0f;
                AnimFish = fishing.LastCaughtFish;
                fishing.LastCaughtFish = null;
                FishAnimTime = 3;
            }

            top += 40;
            GUI.DrawTexture(new Rect(Width(left), Height(top), Width(300), Height(300)), PondImage);
            labelStyle.fontSize = FontSize(14);
            string prt = "How much experience your fishing and pets will get per hour at average at this pond.\nIf this is 0, it means you either have the wrong bait equipped, or your level is too low.";
            GUI.Label(new Rect(Width(left + 140), Height(top + 290), Width(150), Height(25)), new GUIContent("Exp/h:", prt));
            GUI.Label(new Rect(Width(left + 200), Height(top + 290), Width(150), Height(25)), new GUIContent(fishing.ExpHourFishing.GuiText, prt));

            string prt2 = "The average FP you make per hour. The first number is the total, the number in brackets is the net income after the bait cost was subtracted. The better the seller pet is, the less the impact of the bait cost will be.";
            GUI.Label(new Rect(Width(left + 140), Height(top + 310), Width(150), Height(25)), new GUIContent("FP/h:", prt2));
            GUI.Label(new Rect(Width(left + 200), Height(top + 310), Width(150), Height(25)), new GUIContent(fishing.FPHour.GuiText + " (" + fishing.FPHourExBait.GuiText + ")", prt2));
            CDouble baitsLast = 0;
            // Guards against dividing by zero when no baits are used, such as with the Feather
            // Ball. The hours are turned into ms for MsToGuiText.
            if (fishing.BaitsHour > 0) {
                // For example, 500 baits at 100 per hour last 5 hours, which is stored as
                // 18,000,000 ms for MsToGuiText.
                baitsLast = (fishing.Bait.Count / fishing.BaitsHour) * 3600000;
            }

            string prt3 = "The number of baits you need per hour. The Feather Ball won't be used up, so if you use that, you will use 0, but that only works in the first two ponds.\nYour baits will last for: " + baitsLast.MsToGuiText();
            GUI.Label(new Rect(Width(left + 140), Height(top + 330), Width(150), Height(25)), new GUIContent("Baits/h:", prt3));
            GUI.Label(new Rect(Width(left + 200), Height(top + 330), Width(150), Height(25)), new GUIContent(fishing.BaitsHour.GuiText, prt3));

            labelStyle.fontSize = FontSize(16);

            // The catch animation takes the place of the bait icon while it runs. Otherwise the
            // icon shows only once fishing has started or an auto fishing pet is set.
            if (FishAnimTime > 0 && AnimFish != null) {
                ShowFishCaughtAnim(left + 125, top + 125, fishing);

            } else if (fishing.StartedFishing || fishing.FishingPet != null) {
                GUI.Label(new Rect(Width(left + 150), Height(top + 135), Width(30), Height(30)), fishing.Bait.Image);

            }

            // The right panel starts 300 to the right of the pond image. Its order of checks sets
            // which panel wins when several flags are set.
            left += 300;
            if (ShouldShowBaits) {
                ShowBaits(left, top);
            } else if (ShouldShowRods) {
                ShowRods(left, top);
            } else if (ShowInfo) {
                labelStyle.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(Width(left), Height(top), Width(130), Height(50)), "Fish");
                labelStyle.alignment = TextAnchor.MiddleRight;
                GUI.Label(new Rect(Width(left + 140), Height(top), Width(50), Height(50)), "Exp");
                GUI.Label(new Rect(Width(left + 185), Height(top), Width(50), Height(50)), "FP");
                GUI.Label(new Rect(Width(left + 240), Height(top), Width(60), Height(50)), "Caught");

                top += 35;
                // Each fish in the current pond gets one row. Its icon appears only after it was
                // caught at least once. The name tooltip shows the base catch time converted from
                // ms to seconds, its rarity and its unsold count. The exp column shows TotalExp
                // with false, with the pet class exp variant in the tooltip.
                foreach (Fish fish in fishing.Pond.Fishes) {
                    labelStyle.alignment = TextAnchor.MiddleLeft;
                    if (fish.TotalCaught > 0) {
                        GUI.Label(new Rect(Width(left), Height(top), Width(35), Height(35)), fish.Image);
                    }
                    GUI.Label(new Rect(Width(left + 40), Height(top), Width(130), Height(50)), new GUIContent(fish.Name, "Base catch time: " + (fish.BaseCatchTime / 1000.0).ToGuiText(false, 2, false) + " seconds\nRarity: " + fish.Rarity.GuiText + "\nUnsold count: " + fish.Count.GuiText));
                    labelStyle.alignment = TextAnchor.MiddleRight;
                    GUI.Label(new Rect(Width(left + 140), Height(top), Width(50), Height(50)), new GUIContent(fish.TotalExp(App.State, false).ToGuiText(false, 2, false), "Class exp for pets: " + fish.TotalExp(App.State, true).ToGuiText(false, 2, false)));
                    GUI.Label(new Rect(Width(left + 185), Height(top), Width(50), Height(50)), fish.FishPower.GuiText);
                    GUI.Label(new Rect(Width(left + 240), Height(top), Width(60), Height(60)), fish.TotalCaught.GuiText);

                    top += 30;

                    // Moves the owl puzzle from step 6 to 7 once 1000 fishbones are held. Because
                    // the step moves on, the message appears only once, and only while this table
                    // is being drawn.
                    if (fish.Type == Items.Fishbone && fish.Count >= 1000 && App.State.Statistic.OwlPuzzleStep == 6) {
                        App.State.Statistic.OwlPuzzleStep = 7;
                        GuiBase.ShowBigMessage(App.State.Statistic.GetOwlMessage());
                    }
                }

            } else {
                left += 20;
                top += 10;
                GUI.Label(new Rect(Width(left), Height(top), Width(130), Height(30)), new GUIContent("Fishing Level:", "Each fishing level will increase the fishing speed by 2%.\nYou will unlock a new pond every 3 levels. There are 10 different ponds, so with fishing level 27 you can fish in all ponds.\nThe maximum level you can get is 100."));
                GUI.Label(new Rect(Width(left), Height(top + 30), Width(130), Height(30)), new GUIContent("Experience:", "The experience you get from fishing will also be added as class experience to your up to 3 fishing pets."));

                string autoManual = "manual";
                string baseCalc = "(100% (base)";

                // Builds the speed formula shown in the tooltip. With an auto pet, the base is 50%
                // plus half the pet's class level, times 1.4 for a Swan. For example, level 40
                // gives 20%, or 28% for a Swan. Without an auto pet the base is 100%.
                if (App.State.Fishing.FishingPet != null) {
                    autoManual = "auto";
                    CDouble autoFishExp = App.State.Fishing.FishingPet.Dungeon.Class.Level / 2;
                    if (App.State.Fishing.FishingPet.TypeEnum == PetType.Swan) {
                        autoFishExp = App.State.Fishing.FishingPet.Dungeon.Class.Level / 2 * 1.4;
                    }
                    baseCalc = "(50% (base) + " + autoFishExp.ToGuiText(false, 2, false) + "% (auto pet)";
                }
                // The fishing level factor is 1 + level × 0.02, so level 10 gives 1.2. The rod and
                // bait multipliers follow it in the same product.
                GUI.Label(new Rect(Width(left), Height(top + 60), Width(180), Height(30)), new GUIContent("Fishing Speed (" + autoManual + "):", baseCalc + " + " + fishing.BoosterPetPercent.ToGuiText(false, 2, false) + "% (booster pet)) * " + (1.0 + fishing.Level * 0.02).ToGuiText(false, 2, false) + " (fishing level) * " + fishing.Rod.CatchingSpeedMulti.ToGuiText(false, 2, false) + " (rod) * " + fishing.Bait.CatchingSpeedMulti.ToGuiText(false, 2, false) + " (bait)"));
                top += 95;
                GUI.Label(new Rect(Width(left), Height(top), Width(130), Height(30)), new GUIContent("Fish Power:", "With fish power you can buy a better rod or better baits.\nAdditionally, fish power will boost the growth all your pets gain from food. The boost is fish power ^0.25 and will decrease linearly from 100% of the boost to 0% within 30 hours until you rebirth.\nExample: With 1 million FP, your boost is 31.6% and 12 hours into a rebirth it will still be 18.96%. After rebirthing it would be 31.6% again.\nThe maximum is capped to 200%."));
                GUI.Label(new Rect(Width(left), Height(top + 35), Width(130), Height(30)), new GUIContent("Pet food boost:", "Base boost: " + fishing.BasePetFoodBoost.ToGuiText(false, 2, false) + "%\nAfter 3 hours into a rebirth, the boost will constantly reduce until it reaches 0 at 30 hours. After rebirthing it goes back to the base boost (can't be higher than 200%)"));
                GUI.Label(new Rect(Width(left), Height(top + 70), Width(130), Height(30)), "Rod:");
                GUI.Label(new Rect(Width(left), Height(top + 105), Width(130), Height(30)), "Bait:");
                // top becomes an absolute 130 here rather than an offset from the top passed to
                // Show, so the value column is drawn at a fixed row.
                top = 130;

                labelStyle.alignment = TextAnchor.MiddleRight;
                GUI.Label(new Rect(Width(left + 140), Height(top), Width(130), Height(50)), fishing.Level.GuiText);
                CreateProgressBar(left + 140, top + 30, 130, 35, (fishing.Exp / fishing.ExpNeeded).Double, fishing.Exp.GuiText, "Current Exp: " + fishing.Exp.GuiText + "\nExp to next Level: " + fishing.ExpNeeded.GuiText, progressBg, progressFgGreen);
                GUI.Label(new Rect(Width(left + 140), Height(top + 60), Width(130), Height(50)), fishing.CastingSpeedPercent.ToGuiText(false, 2, false) + " %");
                top += 95;

                // The fish power button sells every held fish. The first sum only feeds the
                // prompt. The confirm delegate sums again because counts can change while the
                // dialog is open. It then zeroes each count and adds that fish's value to
                // FishPower, so 20 fish worth 5 FP each add 100.
                if (GUI.Button(new Rect(Width(left + 140), Height(top), Width(130), Height(30)), new GUIContent(fishing.FishPower.ToGuiText(false, 2, false), "Click here to sell your fish for fish power, if you have any.\nYou only need to do this if you don't set a pet to the third slot."))) {
                    CDouble totalFP = 0;
                    foreach (Fish fish in fishing.Fish) {
                        totalFP += fish.Count * fish.FishPower;
                    }
                    if (totalFP > 0) {
                        GuiBase.ShowDialog("Sell Fish", "Do you want to sell all your fish for " + totalFP.GuiText + " fish power? (having a pet can auto sell newly caught fish for a higher value)", delegate {
                            totalFP = 0;
                            foreach (Fish fish in fishing.Fish) {
                                CDouble fishFP = fish.Count * fish.FishPower;
                                totalFP += fishFP;
                                fish.Count = 0;
                                fishing.FishPower += fishFP;
                            }

                            GuiBase.ShowToast("You sold all your fish for " + totalFP.GuiText + " fish power!");
                        }, delegate {

                        }, "Yes", "No", false);

                    } else {
                        GuiBase.ShowToast("You don't have any fish to sell!");
                    }
                }
                GUI.Label(new Rect(Width(left + 140), Height(top + 35), Width(130), Height(50)), new GUIContent(fishing.PetFoodBoost.ToGuiText(false, 2, false) + " %", "Base boost: " + fishing.BasePetFoodBoost.ToGuiText(false, 2, false)));

                top += 35;
                // A click draws the shop once on this frame. The flag that ShowRods or ShowBaits
                // sets then keeps it open on later frames through the branch above.
                if (GUI.Button(new Rect(Width(left + 70), Height(top + 35), Width(200), Height(30)), new GUIContent(fishing.Rod.Name, fishing.Rod.Description))) {
                    ShowRods(left, top);
                }
                if (GUI.Button(new Rect(Width(left + 70), Height(top + 70), Width(200), Height(30)), new GUIContent(fishing.Bait.Name + " (" + fishing.Bait.Count?.ToString() + ")", fishing.Bait.Description))) {
                    ShowBaits(left, top);
                }
                top += 110;
                // Draws the three pet slots side by side, 80 apart: slot 0 is the auto fishing
                // pet, slot 1 the booster and slot 2 the seller.
                for (int i = 0; i < 3; i++) {
                    Pet pet = null;
                    string desc = "";
                    string beforeName = "";
                    if (i == 0) {
                        pet = App.State.Fishing.FishingPet;
                        desc = "Adding a water pet here will start auto fishing at a speed of (50 + class level / 2) %";
                        if (pet != null) {
                            // Auto speed is 50 + level / 2, and a Swan adds level × 0.2 on top.
                            // For example, level 100 gives 100%, or 120% for a Swan. This matches
                            // the 1.4 factor used in the speed tooltip.
                            CDouble fishingPercent = (50.0 + pet.Dungeon.Class.Level / 2.0);
                            if (pet.TypeEnum == PetType.Swan) {
                                fishingPercent += (pet.Dungeon.Class.Level * 0.2);
                            }

                            desc = "Enables auto fishing with a base fishing speed of " + fishingPercent.GuiText + "% (50 + class level / 2).";
                            beforeName = "Auto: " + fishingPercent.ToGuiText(false, 2, false) + "%";

                            // A pet that has shadow clones out shows "fighting..." in place of its
                            // rate.
                            if (pet.ShadowCloneCount > 0) {
                                beforeName = "fighting...";
                            }
                        }
                    }

                    if (i == 1) {
                        pet = App.State.Fishing.BoosterPet;
                        desc = "Adding a pet here will increase the fishing speed additionally by (class level / 2) %";
                        if (pet != null) {
                            // The booster adds half the pet's class level, so a level 30 pet adds
                            // 15%.
                            CDouble fishingPercent = (pet.Dungeon.Class.Level / 2.0);
                            desc = "Improves the base fishing speed by " + fishingPercent.GuiText + "% additional (class level / 2).";
                            beforeName = "Boost: " + fishingPercent.ToGuiText(false, 2, false) + "%";

                            if (pet.ShadowCloneCount > 0) {
                                beforeName = "fighting...";
                            }
                        }
                    }

                    if (i == 2) {
                        pet = App.State.Fishing.SellerPet;
                        desc = "Adding a pet here will autosell newly caught fish for fish power at a price of (100 + class level) %.";
                        if (pet != null) {
                            // The sell price is 100 + level percent, and a Koi multiplies it by 1
                            // + level × 0.002. For example, level 100 gives 200%, or 240% for a
                            // Koi.
                            CDouble sellPercent = (100.0 + pet.Dungeon.Class.Level);
                            if (pet.TypeEnum == PetType.Koi) {
                                sellPercent *= ((1.0 + pet.Dungeon.Class.Level * 0.002));
                            }
                            desc = "Autosells newly caught fish for " + sellPercent.GuiText + "% of the base fish power (100 + class level).";
                            beforeName = "Sell: " + sellPercent.ToGuiText(false, 2, false) + "%";

                            if (pet.ShadowCloneCount > 0) {
                                beforeName = "fighting...";
                            }
                        }
                    }

                    // Per-pet exp/h starts from the shared pet rate. It is multiplied by the pet's
                    // class exp multiplier only when the pet's armor carries an exp boost.
                    CDouble expHour = fishing.ExpHourPet;
                    if (pet != null && pet.Dungeon.HasExpBoostEquip(EquipSlot.Armor)) {
                        expHour = fishing.ExpHourPet * pet.ClassExpMultiNoDungeon;
                    }

                    string expHourAdd = "";
                    // An evolved pet with a LeechExp or LeechExp2 weapon shows extra average exp
                    // per hour, AvgEgoExp × the weapon's boost. This only appears when ego exp has
                    // been recorded and no experience was spent in the dojo.
                    if (pet != null && pet.IsEvolved && pet.Dungeon.Weapon != null && App.State.Statistic.LastEgoExpHs.Count > 0) {
                        if (pet.Dungeon.Weapon.Special == Specials.LeechExp || pet.Dungeon.Weapon.Special == Specials.LeechExp2) {

                            CDouble expBoost = pet.Dungeon.Weapon.SpecialEffectBoost;
                            CDouble expGainPerHour = App.State.AvgEgoExp * expBoost;
                            if (App.State.Village.Dojo.ExperienceSpent == 0) {
                                expHourAdd = " + " + expGainPerHour.GuiText + " (average exp/h from " + pet.Dungeon.Weapon.Name + ") = " + (expGainPerHour + expHour).GuiText;
                            }
                        }
                    }
                    desc += "\nExp/h: " + expHour.GuiText + expHourAdd;

                    GUIContent btnContent = new GUIContent("Select\nPet", desc);
                    if (pet != null) {
                        btnContent = new GUIContent(pet.Image, desc);
                    }
                    if (GUI.Button(new Rect(Width(left), Height(top), Width(75), Height(75)), btnContent)) {

                        // A right click on a filled slot opens that pet's page on the stats
                        // toolbar. Any other click loads the candidate lists, then SelectPet sets
                        // IndexToSelect so the picker takes over the page from the next frame.
                        if (Event.current.button == 1 && pet != null) {
                            MainUi.ShowPage(MainUi.Pages.PetsVisit);
                            PetUi.Instance.SetVisitedPet(pet);
                            PetUi.Instance.ToolbarStatsType = 1;

                        } else {

                            CheckAvailablePets(pet);
                            SelectPet(i, top);
                        }
                    }

                    if (pet != null) {
                        // Small icons for the pet's weapon, armor and accessory at the slot's left
                        // edge, each with its item description as tooltip.
                        GUI.Label(new Rect(Width(left - 2), Height(top + 2), Width(15), Height(15)), new GUIContent(pet.Dungeon.Weapon.Image, pet.Dungeon.Weapon.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                        GUI.Label(new Rect(Width(left - 2), Height(top + 14), Width(15), Height(15)), new GUIContent(pet.Dungeon.Armor.Image, pet.Dungeon.Armor.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                        GUI.Label(new Rect(Width(left - 2), Height(top + 26), Width(15), Height(15)), new GUIContent(pet.Dungeon.Accessory.Image, pet.Dungeon.Accessory.NameWithSpecialDesc(true, EquipSlot.Accessory)));
                    }
                    // The rate text under the slot is drawn at size 12, then the font size is set
                    // back to 16 for the rest of the page.
                    labelStyle.fontSize = FontSize(12);
                    GUI.Label(new Rect(Width(left), Height(top + 58), Width(75), Height(30)), beforeName);

                    labelStyle.fontSize = FontSize(16);
                    left += 80;
                }
            }
        }

        private void ShowRods(int left, int top) {
            // Setting the flag on every call keeps the rod shop open on later frames, until Back,
            // Equip or a purchase clears it.
            ShouldShowRods = true;
            if (GUI.Button(new Rect(Width(left + 190), Height(top), Width(100), Height(30)), new GUIContent("Back"))) {
                ShouldShowRods = false;
            }
            // Fills the cache with new FishingTool objects for rods 2 to 5. Count marks whether
            // the state's rod list holds that type. The cache is filled once and only emptied by
            // Init.
            if (Rods.Count == 0) {
                var r2 = App.State.Fishing.Rods.FirstOrDefault(x => x.Type == Items.Rod2);
                var r3 = App.State.Fishing.Rods.FirstOrDefault(x => x.Type == Items.Rod3);
                var r4 = App.State.Fishing.Rods.FirstOrDefault(x => x.Type == Items.Rod4);
                var r5 = App.State.Fishing.Rods.FirstOrDefault(x => x.Type == Items.Rod5);
                Rods.Add(new FishingTool(Items.Rod2) { Count = r2 == null ? 0 : 1 });
                Rods.Add(new FishingTool(Items.Rod3) { Count = r3 == null ? 0 : 1 });
                Rods.Add(new FishingTool(Items.Rod4) { Count = r4 == null ? 0 : 1 });
                Rods.Add(new FishingTool(Items.Rod5) { Count = r5 == null ? 0 : 1 });
                foreach (FishingTool rod in Rods) {
                    rod.Init();
                }
            }
            GUI.Label(new Rect(Width(left), Height(top), Width(150), Height(90)), new GUIContent("Fishing Rods"));
            top += 50;
            GUI.Label(new Rect(Width(left), Height(top), Width(150), Height(90)), new GUIContent("Your FP:"));
            GUI.Label(new Rect(Width(left + 150), Height(top), Width(150), Height(90)), new GUIContent(App.State.Fishing.FishPower.Floored.GuiText));
            top += 50;

            left -= 25;
            foreach (FishingTool rod in Rods) {
                GUI.Label(new Rect(Width(left), Height(top), Width(30), Height(30)), new GUIContent(rod.Image, rod.Description));
                GUI.Label(new Rect(Width(left + 30), Height(top), Width(100), Height(30)), new GUIContent(rod.Name, rod.Description));
                // Owned rods get Equip, which sets the rod, recomputes stats and closes the shop.
                // Unowned rods get a Buy button with their cost.
                if (rod.Count > 0) {
                    if (GUI.Button(new Rect(Width(left + 140), Height(top), Width(150), Height(30)), new GUIContent("Equip"))) {
                        App.State.Fishing.SetRod(rod.Type);
                        App.State.Fishing.InitStats(App.State);
                        ShouldShowRods = false;
                    }
                } else {
                    if (GUI.Button(new Rect(Width(left + 140), Height(top), Width(195), Height(30)), new GUIContent("Buy for " + rod.Cost.GuiText + " FP"))) {
                        // FP is checked before the dialog and again when it is confirmed, since it
                        // may change while the dialog is open. On confirmation, the cached rod
                        // object itself is marked owned, added to the state's rods, equipped, and
                        // the stats are recomputed.
                        if (App.State.Fishing.FishPower < rod.Cost) {
                            GuiBase.ShowToast("You don't have enough fish power!");

                        } else {
                            GuiBase.ShowDialog("Buy " + rod.Name, "Do you want to buy " + rod.Name + " for " + rod.Cost.GuiText + " fish power?\n" + rod.Description, delegate {
                                if (App.State.Fishing.FishPower >= rod.Cost) {
                                    App.State.Fishing.FishPower -= rod.Cost;
                                    rod.Count = 1;
                                    App.State.Fishing.Rods.Add(rod);
                                    App.State.Fishing.SetRod(rod.Type);
                                    App.State.Fishing.InitStats(App.State);
                                    GuiBase.ShowToast("You bought " + rod.Name + " for " + rod.Cost.GuiText + " fish power!");
                                    ShouldShowRods = false;
                                }
                            }, delegate {

                            }, "Yes", "No", false);
                        }
                    }
                }
                top += 35;
            }
        }

        private void ShowBaits(int left, int top) {
            // Keeps the bait shop open on later frames. Back also clears BaitToBuy. Once a bait is
            // picked for buying, this method hands over to BuyBaits on every frame until Back.
            ShouldShowBaits = true;
            if (GUI.Button(new Rect(Width(left + 190), Height(top), Width(100), Height(30)), new GUIContent("Back"))) {
                BaitToBuy = null;
                ShouldShowBaits = false;
            }
            if (BaitToBuy != null) {
                BuyBaits(left, top);
                return;
            }
            left += 5;
            GUI.Label(new Rect(Width(left), Height(top), Width(150), Height(90)), new GUIContent("Fishing baits"));
            top += 40;
            GUI.Label(new Rect(Width(left), Height(top), Width(150), Height(90)), new GUIContent("Your FP:"));
            GUI.Label(new Rect(Width(left + 150), Height(top), Width(150), Height(90)), new GUIContent(App.State.Fishing.FishPower.Floored.GuiText));
            top += 40;

            left -= 30;
            // Lists every bait in the state. Equip sets that bait, recomputes stats and closes the
            // shop. Bait1 gets no Buy button, and Buy only records which bait the buy view is for.
            foreach (FishingTool bait in App.State.Fishing.Baits) {
                GUI.Label(new Rect(Width(left), Height(top), Width(30), Height(30)), new GUIContent(bait.Image, bait.Description));
                GUI.Label(new Rect(Width(left + 30), Height(top), Width(130), Height(60)), new GUIContent(bait.Name + " (" + bait.Count.GuiText + ")", bait.Description));
                if (GUI.Button(new Rect(Width(left + 175), Height(top), Width(75), Height(30)), new GUIContent("Equip"))) {
                    App.State.Fishing.SetBait(bait.Type);
                    App.State.Fishing.InitStats(App.State);
                    ShouldShowBaits = false;
                }
                if (bait.Type != Items.Bait1) {
                    if (GUI.Button(new Rect(Width(left + 250), Height(top), Width(75), Height(30)), new GUIContent("Buy"))) {
                        BaitToBuy = bait;
                    }
                }
                top += 35;
            }
        }

        private void BuyBaits(int left, int top) {
            // Buy view for BaitToBuy, which is an entry of the state's Baits list, so changes to
            // its Count land in the state.
            left += 20;
            top += 40;
            GUI.Label(new Rect(Width(left), Height(top), Width(30), Height(30)), new GUIContent(BaitToBuy.Image, BaitToBuy.Description));
            GUI.Label(new Rect(Width(left + 30), Height(top), Width(200), Height(30)), new GUIContent("Buy " + BaitToBuy.Name + " (" + BaitToBuy.Count.GuiText + ")", BaitToBuy.Description));
            top += 40;

            GUI.Label(new Rect(Width(left), Height(top), Width(150), Height(90)), new GUIContent("Your FP:"));
            GUI.Label(new Rect(Width(left + 150), Height(top), Width(150), Height(90)), new GUIContent(App.State.Fishing.FishPower.Floored.GuiText));
            top += 40;

            // Offers four packs. i = 0 gives 100 and i = 1 to 3 give 10^i × 100, so the packs hold
            // 100, 1000, 10,000 and 100,000 baits. Each pack costs count × the bait's unit cost.
            for (int i = 0; i < 4; i++) {
                CDouble count = 100;
                if (i > 0) {
                    count = Math.Pow(10, i) * 100;
                }
                CDouble cost = count * BaitToBuy.Cost;
                if (GUI.Button(new Rect(Width(left), Height(top), Width(250), Height(30)), new GUIContent("Buy " + count.GuiText + " (" + cost.GuiText + " FP)"))) {
                    if (App.State.Fishing.FishPower < cost) {
                        GuiBase.ShowToast("You don't have enough fish power!");

                    } else {
                        // On confirmation, the delegate recomputes the cost and checks FP again
                        // before spending. It then adds the pack size to the bait's count.
                        GuiBase.ShowDialog("Buy " + BaitToBuy.Name, "Do you want to buy " + count.GuiText + " x " + BaitToBuy.Name + " for " + cost.GuiText + " fish power?\n" + BaitToBuy.Description, delegate {
                            CDouble positionCost = count * BaitToBuy.Cost;
                            if (App.State.Fishing.FishPower >= positionCost) {
                                App.State.Fishing.FishPower -= positionCost;
                                BaitToBuy.Count += count;
                                GuiBase.ShowToast("You bought " + count?.ToString() + " x " + BaitToBuy.Name + " for " + positionCost.GuiText + " fish power!");
                            }
                        }, delegate {

                        }, "Yes", "No", false);
                    }
                }
                top += 40;
            }
            // No upgrade is offered for Bait5. The target bait is read from Baits at index type −
            // 520 + 1. The upgrade adds the floored third of the current count to that bait and
            // sets this bait's count to 0, so 10 baits give 3.
            if (BaitToBuy.Type != Items.Bait5) {
                if (GUI.Button(new Rect(Width(left), Height(top + 20), Width(250), Height(30)), new GUIContent("Upgrade all (3:1 ratio)"))) {
                    FishingTool nextBait = App.State.Fishing.Baits[(int)BaitToBuy.Type - 520 + 1];
                    GuiBase.ShowDialog("Buy " + BaitToBuy.Name, "Do you want to upgrade all your " + BaitToBuy.Name + " to " + nextBait.Name + " with a cost of 3 baits for one better bait?\n" + nextBait.Description, delegate {
                        FishingTool upgradedBait = App.State.Fishing.Baits[(int)BaitToBuy.Type - 520 + 1];
                        upgradedBait.Count += (BaitToBuy.Count / 3).Floored;
                        BaitToBuy.Count = 0;
                        GuiBase.ShowToast("You upgraded all your " + BaitToBuy.Name + " to " + upgradedBait.Name + ".");
                    }, delegate {
                    }, "Yes", "No", false);
                }
            }
        }

        /// <summary>
        /// Both lists are fetched with the slot's current pet passed in. The second list is limited
        /// to the water element and is used by slot 0.
        /// </summary>
        private void CheckAvailablePets(Pet currentPet) {
            AvailablePets = App.State.Ext.GetAvailablePets(currentPet, Elements.All);
            WaterPets = App.State.Ext.GetAvailablePets(currentPet, Elements.Water);
        }

        /// <summary>
        /// Draws the picker for slot buttonIndex and keeps IndexToSelect set, so Show returns here
        /// each frame. Back closes the picker without a change. Remove clears the slot's pet id,
        /// recomputes stats and the food boost, then closes.
        /// </summary>
        private void SelectPet(int buttonIndex, int marginTop) {
            var left = 25;
            IndexToSelect = buttonIndex;
            marginTop += 30;

            if (GUI.Button(new Rect(Width(525), Height(marginTop), Width(80), Height(30)), "Back")) {
                IndexToSelect = -1;
            }

            if (GUI.Button(new Rect(Width(525), Height(marginTop + 40), Width(80), Height(30)), "Remove")) {
                if (IndexToSelect == 0) {
                    App.State.Fishing.FishingPetId = PetType.None;
                }
                if (IndexToSelect == 1) {
                    App.State.Fishing.BoosterPetId = PetType.None;
                }
                if (IndexToSelect == 2) {
                    App.State.Fishing.SellerPetId = PetType.None;
                }
                App.State.Fishing.InitStats(App.State);
                App.State.Fishing.SetPetFoodBoost(App.State);
                IndexToSelect = -1;
            }

            // Slot 0 takes only water pets, while the other slots use all available pets. The
            // empty message adds the water requirement only for slot 0.
            var petListToUse = AvailablePets;
            string appendMessage = "";
            if (IndexToSelect == 0) {
                petListToUse = WaterPets;
                appendMessage = " and a have water element";
            }

            if (petListToUse.Count == 0) {
                GUI.Label(new Rect(Width(left), Height(marginTop + 10), Width(500), Height(90)), new GUIContent("No available pets. Pets need to be available (not in campaigns, dungeon teams, other pet village activities or crafting)" + appendMessage + ".", ""));
            } else {
                // The scroll view is begun only when there are pets, which pairs it with the
                // EndScrollView at the end of this branch.
                PetsScrollPosition = TouchScrollView(new Rect(Width(0), Height(marginTop), Width(510), Height(420)), PetsScrollPosition, new Rect(0, Height(marginTop), Width(470), Height(PetScrollHeight)));
                // Lays pets out six per row, 75 apart, with rows 70 apart, so 13 pets make three
                // rows.
                for (int i = 0; i < petListToUse.Count; i += 6) {
                    for (int i2 = 0; i2 < 6; i2++) {
                        int index = i + i2;
                        if (index >= petListToUse.Count) {
                            break;
                        }
                        var pet = petListToUse[index];

                        Pet setPet = null;
                        string desc = "";
                        string appendToName = "";
                        // The rate under each icon uses the same formulas as the slot buttons in
                        // Show. setPet is the pet now in the slot, or null.
                        if (IndexToSelect == 0) {
                            CDouble fishingPercent = (50.0 + pet.Dungeon.Class.Level / 2.0);
                            if (pet.TypeEnum == PetType.Swan) {
                                fishingPercent = (50.0 + pet.Dungeon.Class.Level / 2.0) + (pet.Dungeon.Class.Level * 0.2);
                            }
                            appendToName = fishingPercent.ToGuiText(false, 2, false) + "%";
                            setPet = App.State.Fishing.FishingPet;
                            desc = "Enables auto fishing with a base fishing speed of " + appendToName + " (50 + class level / 2).";
                        }

                        if (IndexToSelect == 1) {
                            appendToName = (pet.Dungeon.Class.Level / 2.0).ToGuiText(false, 2, false) + "%";
                            setPet = App.State.Fishing.BoosterPet;
                            desc = "Improves the base fishing speed by " + appendToName + " additional (class level / 2).";
                        }

                        if (IndexToSelect == 2) {
                            CDouble sellPercent = (100.0 + pet.Dungeon.Class.Level);
                            if (pet.TypeEnum == PetType.Koi) {
                                sellPercent = (100.0 + pet.Dungeon.Class.Level) * (1.0 + pet.Dungeon.Class.Level * 0.002);
                            }
                            appendToName = sellPercent.ToGuiText(false, 2, false) + "%";
                            setPet = App.State.Fishing.SellerPet;
                            desc = "Autosells newly caught fish for " + appendToName + " sell price (100 + class level).";
                        }

                        // A click checks availability again, because the list was built when the
                        // picker opened. The pet now in the slot is looked up in AllPets by type
                        // and released from its village slot, and the new pet is marked as
                        // fishing. Its type is stored in the slot, stats, pet lists and food boost
                        // are refreshed, and the picker closes.
                        if (GUI.Button(new Rect(Width(left + (i2 * 75)), Height(marginTop), Width(65), Height(65)), new GUIContent("", pet.Name + "\n" + desc))) {
                            if (!pet.IsAvailable) {
                                GuiBase.ShowToast(pet.Name + " is not available anymore. Please select a different pet.");
                            } else {
                                if (setPet != null) {
                                    App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == setPet.TypeEnum).VillageSlot = PetVillageSlot.None;
                                }
                                pet.VillageSlot = PetVillageSlot.Fishing;

                                if (IndexToSelect == 0) {
                                    App.State.Fishing.FishingPetId = pet.TypeEnum;
                                }
                                if (IndexToSelect == 1) {
                                    App.State.Fishing.BoosterPetId = pet.TypeEnum;
                                }
                                if (IndexToSelect == 2) {
                                    App.State.Fishing.SellerPetId = pet.TypeEnum;
                                }
                                App.State.Fishing.InitStats(App.State);
                                PetUi.Instance.InitPetLists();
                                App.State.Fishing.SetPetFoodBoost(App.State);
                                IndexToSelect = -1;
                            }
                        }

                        GUI.Label(new Rect(Width(left + 7 + (i2 * 75)), Height(marginTop + 2), Width(60), Height(60)), new GUIContent(pet.Image, ""));
                        GUI.Label(new Rect(Width(left + 2 + (i2 * 75)), Height(marginTop + 46), Width(20), Height(20)), GetElementImage(pet.Dungeon.Element, false));
                        GUI.Label(new Rect(Width(left + 25 + (i2 * 75)), Height(marginTop + 42), Width(40), Height(30)), appendToName);
                    }
                    marginTop += 70;
                }

                // Height of the grid drawn on this frame, used as the scroll content height on the
                // next frame. Three rows starting at marginTop m end at m + 210 and store m + 200.
                PetScrollHeight = (marginTop - 10);

                GUI.EndScrollView();
            }
        }

        /// <summary>
        /// Counts FishAnimTime down by frame time. The offset falls 100 units per second, so the
        /// fish and its bait move up and to the right, gaining 1.8 in x per unit of rise, and stop
        /// being drawn at −100 after about one second. Show keeps calling this until the 3 seconds
        /// are used up, and nothing is drawn at that spot for the rest of that time.
        /// </summary>
        public void ShowFishCaughtAnim(int left, int top, Fishing fishing) {
            FishAnimTime -= Time.deltaTime;
            if (FishMarginTop > -100) {
                GUI.Label(new Rect(Width(left - (FishMarginTop * 1.8f) + 35), Height(top + FishMarginTop - 10), Width(30), Height(30)), fishing.Bait.Image);
                GUI.Label(new Rect(Width(left - (FishMarginTop * 1.8f)), Height(top + FishMarginTop), Width(50), Height(50)), AnimFish.Image);

                FishMarginTop -= Time.deltaTime * 100;
            }
        }
    }
}
