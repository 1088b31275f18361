/*
 * Runs one pet's crafting job: a batch of items, or an upgrade, enhance or reforge of one piece of
 * equipment. It saves and loads the job as a keyed string through Conv, wrapped in Base64 under
 * the tag "Crafting". Init finds the crafting pet, builds ItemsNeeded and the base time from a
 * recipe table or from InitEquipForging, then divides that time by the pet's crafting speed.
 * StartCrafting moves materials and equipment out of the shared GameState inventory into
 * ItemsInUse and EquipInUse, and CancelCrafting gives them back. UpdateDuration advances elapsed
 * time on every tick and pays out finished units, while the AutoStart methods chain follow-up
 * equipment jobs or pull the next job from the pet's queue. Init must run before StartCrafting,
 * because StartCrafting reads the ItemsNeeded, EquipNeeded and Name values that Init fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using Assets.Scripts.Gui;

namespace Assets.Scripts.Dungeons
{
    public partial class Crafting : Serializer
    {
        #region Variables
        /// <summary>
        /// Equipment type being forged. Init overwrites it with Equip.Type whenever Equip is set,
        /// and Deserialize caps AutoUpgrade only while this is not Equips.None.
        /// </summary>
        public Equips CurrentEquipCrafting;
        /// <summary>
        /// Item type being crafted. Items.None means the job is about equipment, and Init then
        /// takes the forging branch instead of the recipe table.
        /// </summary>
        public Items CurrentItemCrafting;
        /// <summary>
        /// Units per batch. Init multiplies the one-unit time by it and StartCrafting multiplies
        /// every recipe amount by it; the repeating payout in UpdateDuration only runs when it is
        /// exactly 1.
        /// </summary>
        public CDouble Count = 0;
        /// <summary>
        /// Chooses which stat of Equip (UpgradeLevel, ElementEnhance or Quality) UpdateDuration and
        /// AutoStartNextUpgradeEnchant compare with AutoUpgrade.
        /// </summary>
        public EquipUpgrades UpgradeType;
        /// <summary>
        /// Every pet lookup in this class matches state.Ext.AllPets on this type, so it must name a
        /// pet that exists for Init to do anything.
        /// </summary>
        public PetType Crafter = PetType.None;
        /// <summary>
        /// Elapsed milliseconds, advanced by UpdateDuration. It may run past TotalCraftingTime, and
        /// the overshoot is handed to the next job as its starting time.
        /// </summary>
        public CDouble CurrentCraftingTime = 0;
        /// <summary>
        /// Equipment being upgraded, reforged or enhanced; its Type stays Equips.None for item
        /// jobs.
        /// </summary>
        public PetEquip Equip = new PetEquip();
        /// <summary>
        /// Materials already taken from the inventory by StartCrafting; CancelCrafting adds each
        /// entry back.
        /// </summary>
        public List<Item> ItemsInUse = new List<Item>();
        /// <summary>
        /// Equipment taken out of the inventory as an ingredient; CancelCrafting returns it and
        /// re-equips it to Owner.
        /// </summary>
        public List<PetEquip> EquipInUse = new List<PetEquip>();
        /// <summary>
        /// Pet the consumed or upgraded equipment was taken from; CancelCrafting re-equips to it
        /// unless it is PetType.None.
        /// </summary>
        public PetType Owner = PetType.None;
        /// <summary>
        /// Gem bound to the job; CancelCrafting returns it to the gem stock when its Level is above
        /// zero.
        /// </summary>
        public Gem GemToAdd = new Gem();
        /// <summary>
        /// Auto target, where 0 turns the feature off. For repeating item jobs it is the inventory
        /// count at which crafting stops. For equipment jobs it is the level, enhance or quality
        /// value to keep upgrading toward.
        /// </summary>
        public int AutoUpgrade = 0;

        /// <summary>
        /// Milliseconds for one unit after the speed divisor; Init recomputes it every time it
        /// runs.
        /// </summary>
        public CDouble CraftingTimeOne = 86400000;
        /// <summary>
        /// Milliseconds for the whole batch. A value of zero means Init has not run yet, and
        /// UpdateDuration calls Init in that case.
        /// </summary>
        public CDouble TotalCraftingTime = 0;
        public string Name = "";
        public string BaseDescription = "";
        /// <summary>
        /// Remaining-time text, rewritten by UpdateDuration on every call.
        /// </summary>
        public string TimeDescription = "";
        /// <summary>
        /// Recipe cost for a single unit, rebuilt by Init; StartCrafting charges Count times each
        /// entry.
        /// </summary>
        public List<Item> ItemsNeeded = new List<Item>();
        public List<PetEquip> EquipNeeded = new List<PetEquip>();
        /// <summary>
        /// Summary of the latest payout in UpdateDuration; it is cleared at the start of each call,
        /// so it only describes the current tick.
        /// </summary>
        public string OfflineDescription = "";
        /// <summary>
        /// Set when the job should leave the work list (materials missing or target reached);
        /// UpdateDuration resets it to false before checking again.
        /// </summary>
        public bool Remove;
        /// <summary>
        /// Extra time still needed to reach the auto target after the current step. Init scales
        /// whatever value it holds by the same speed divisor used for the job time.
        /// </summary>
        public CDouble TotalCraftingTimeAuto = 0;
        #endregion

        #region Functions
        public Crafting() { }

        public Crafting(string base64String) { Deserialize(base64String); }

        /// <summary>
        /// Writes each field under a one-letter key. Enums are stored as ints, nested objects as
        /// their own serialized strings, and lists through AppendList. Deserialize reads these same
        /// keys back and also checks a key "j".
        /// </summary>
        public string Serialize() {
            StringBuilder s = new StringBuilder();

            Conv.AppendValue(s, "a", (int)Crafter);
            Conv.AppendValue(s, "b", Count.ToString());
            Conv.AppendValue(s, "c", CurrentCraftingTime.ToString());

            Conv.AppendValue(s, "d", (int)CurrentEquipCrafting);
            Conv.AppendValue(s, "e", (int)CurrentItemCrafting);

            // Equip and GemToAdd are stored as their own serialized strings and rebuilt by their
            // string constructors in Deserialize.
            Conv.AppendValue(s, "g", Equip.Serialize());
            // Deserialize splits these list values on '&' and rebuilds one Item or PetEquip from
            // each non-empty segment.
            Conv.AppendList<Item>(s, ItemsInUse, "h");
            Conv.AppendList<PetEquip>(s, EquipInUse, "i");

            Conv.AppendValue(s, "k", (int)UpgradeType);
            Conv.AppendValue(s, "l", (int)Owner);
            Conv.AppendValue(s, "m", AutoUpgrade);
            Conv.AppendValue(s, "n", GemToAdd.Serialize());

            // The tag "Crafting" must match the one passed to StringPartsFromBase64 in
            // Deserialize.
            return Conv.ToBase64(s.ToString(), "Crafting");
        }

        /// <summary>
        /// Restores the fields written by Serialize, then adjusts the upgrade settings so the
        /// loaded job has a consistent UpgradeType and AutoUpgrade.
        /// </summary>
        public void Deserialize(string base64String) {
            // Null or empty input is logged and ignored, so every field keeps its initializer
            // value.
            if (string.IsNullOrEmpty(base64String)) {
                Log.Error("Crafting.FromString with empty value!");
                return;
            }

            string[] parts = Conv.StringPartsFromBase64(base64String, "Crafting");

            Crafter = (PetType)Conv.getIntFromParts(parts, "a");
            Count = Conv.getCDoubleFromParts(parts, "b");
            CurrentCraftingTime = Conv.getCDoubleFromParts(parts, "c");

            CurrentEquipCrafting = (Equips)Conv.getIntFromParts(parts, "d");
            CurrentItemCrafting = (Items)Conv.getIntFromParts(parts, "e");

            Equip = new PetEquip(Conv.getStringFromParts(parts, "g"));

            ItemsInUse = new List<Item>();
            // Empty segments are skipped, so an empty stored list gives an empty ItemsInUse rather
            // than one blank item.
            string[] chars = Conv.getStringFromParts(parts, "h").Split('&');
            foreach (string cv in chars) {
                if (!string.IsNullOrEmpty(cv))
                    ItemsInUse.Add(new Item(cv));
            }

            EquipInUse = new List<PetEquip>();
            chars = Conv.getStringFromParts(parts, "i").Split('&');
            foreach (string cv in chars) {
                if (!string.IsNullOrEmpty(cv))
                    EquipInUse.Add(new PetEquip(cv));
            }

            UpgradeType = (EquipUpgrades)Conv.getIntFromParts(parts, "k");
            // A missing "l" key gives the fallback 999 instead of PetType.None.
            Owner = (PetType)Conv.getIntFromParts(parts, "l", 999);
            AutoUpgrade = Conv.getIntFromParts(parts, "m");
            // Caps the saved auto target for equipment jobs: Reforge at 8 and Upgrade at 20. For
            // example, a saved Upgrade target of 25 loads as 20, while Enhance targets are left as
            // stored.
            if (CurrentEquipCrafting != Equips.None) {
                if (AutoUpgrade > 8 && UpgradeType == EquipUpgrades.Reforge)
                    AutoUpgrade = 8;
                if (AutoUpgrade > 20 && UpgradeType == EquipUpgrades.Upgrade)
                    AutoUpgrade = 20;
            }

            // When key "j" holds equipment with a real type, it replaces Equip, and a job with no
            // upgrade type becomes a Reforge.
            PetEquip equip2 = new PetEquip(Conv.getStringFromParts(parts, "j"));
            if (equip2.Type != Equips.None) {
                Equip = equip2;
                if (UpgradeType == EquipUpgrades.None)
                    UpgradeType = EquipUpgrades.Reforge;
            }
            // Runs after the "j" check, so equipment still lacking an upgrade type at this point
            // defaults to Upgrade, and a Reforge set above is kept.
            if (Equip.Type != Equips.None && UpgradeType == EquipUpgrades.None)
                UpgradeType = EquipUpgrades.Upgrade;
            GemToAdd = new Gem(Conv.getStringFromParts(parts, "n"));
        }

        /// <summary>
        /// Joins the recipe text and the time text with a newline for display.
        /// </summary>
        public string Description { get { return BaseDescription + "\n" + TimeDescription; } }

        /// <summary>
        /// Adds ms of progress to the job. It returns -1 while the job is still running and the
        /// elapsed-minus-total difference once it is finished. For single continuable item jobs it
        /// also pays out every whole unit that fit into the elapsed time, charges materials for the
        /// extra units and restarts the job.
        /// </summary>
        public CDouble UpdateDuration(GameState state, CDouble ms) {
            // Steps still left to the auto target beyond the one in progress. For example, an
            // Upgrade with AutoUpgrade 10 and UpgradeLevel 7 gives 10 - 8 = 2.
            int toMax = 0;
            if (UpgradeType == EquipUpgrades.Upgrade)
                toMax = (AutoUpgrade - (Equip.UpgradeLevel.ToInt() + 1));
            if (UpgradeType == EquipUpgrades.Enhance)
                toMax = (AutoUpgrade - (Equip.ElementEnhance.ToInt() + 1));
            if (UpgradeType == EquipUpgrades.Reforge)
                toMax = (AutoUpgrade - ((int)Equip.Quality + 1));

            // Init runs when it has never run, or when auto time is zero while steps remain, so
            // that TotalCraftingTimeAuto is rebuilt before the remaining-time text uses it.
            if (TotalCraftingTime == 0 || ((TotalCraftingTimeAuto == 0) && toMax > 0)) {
                Init(state);
            }

            CurrentCraftingTime += ms;


            OfflineDescription = "";
            Remove = false;
            // From here the job counts as finished for this tick.
            if (CurrentCraftingTime >= TotalCraftingTime)
            {
                TimeDescription = "Time until finished: finished!";

                if (CurrentItemCrafting == Items.AbsolutelyNothing) {
                    // Sets the statistic and UI flag the first time Count plus the stock already
                    // held goes above 9000.
                    if (Count + state.Ext.GetItemCount(Items.AbsolutelyNothing) > 9000 && !state.Statistic.HasCraftedOver9000ANothings) {
                        state.Statistic.HasCraftedOver9000ANothings = true;
                        MainUi.Over9000Anothings = true;
                    }
                }

                // Repeating payout applies only to one-unit jobs of items that Item.IsContinuable
                // accepts.
                if (Count == 1 && Item.IsContinuable(CurrentItemCrafting) && CurrentItemCrafting != Items.None)
                {
                    Pet crafter = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Crafter);
                    // Counts whole units finished and keeps the remainder. For example, a 1-hour
                    // unit with 3.5 hours elapsed gives times 3 and leaves 0.5 hours in
                    // CurrentCraftingTime.
                    CDouble timesCalc = CurrentCraftingTime / TotalCraftingTime;
                    int times = timesCalc.ToIntFloor();
                    CurrentCraftingTime -= TotalCraftingTime * times;
                    // timesCalc is reset to the whole number so the fraction is not paid out.
                    timesCalc = times;

                    Item itemFirst = state.Ext.PetItems.FirstOrDefault(x => x.Type == CurrentItemCrafting);
                    // Materials for the first unit were already charged by StartCrafting, so only
                    // the units after the first are charged here.
                    if (times > 1)
                    {
                        // Stops the payout at the auto target. For example, with a stock of 95,
                        // times 10 and AutoUpgrade 100, times becomes 5; it never drops below 1.
                        if (itemFirst != null && itemFirst.Count + times > AutoUpgrade && AutoUpgrade > 0) {
                            times = (int)AutoUpgrade - itemFirst.Count.ToInt();
                            if (times < 1)
                                times = 1;
                            timesCalc = times;
                        }

                        // Percent discount on the extra units. Bottle gets half its class level
                        // and an AlchCostRed accessory adds (UpgradeLevel / 8) * Quality, capped
                        // at 100. For example, a Bottle at level 40 gets 20.
                        CDouble perfectCrafting = 0;
                        if (crafter.TypeEnum == PetType.Bottle) {
                            perfectCrafting = crafter.Dungeon.Class.Level.ToFloat() * 0.5f;
                        }

                        PetEquip acc = crafter.Dungeon.Accessory;
                        if (acc != null && acc.Special == Specials.AlchCostRed) {
                            perfectCrafting += (acc.UpgradeLevel / 8) * (int)acc.Quality;
                        }

                        if (perfectCrafting > 100)
                            perfectCrafting = 100;

                        bool canContinue = true;
                        foreach (Item item in ItemsNeeded) {
                            // Cost for the extra units, rounded. For example, times 3, 8 per unit
                            // and 20 percent give 2 * 8 * 0.8 = 12.8, which rounds to 13.
                            CDouble cost = ((times - 1) * item.Count * (1 - perfectCrafting * 0.01)).Rounded;
                            Item itemNeeded = state.Ext.PetItems.FirstOrDefault(x => x.Type == item.Type);
                            // The stock must be strictly greater than the cost. On a shortfall
                            // only the first, prepaid unit is delivered, elapsed time resets to
                            // zero and the job is flagged for removal.
                            if (itemNeeded == null || itemNeeded.Count <= cost) {
                                CurrentCraftingTime = 0;
                                timesCalc = 1;
                                Remove = true;
                                canContinue = false;
                                GuiBase.ShowBigMessage(crafter.Name + " failed to continue with crafting on " + Name + " because materials were missing.");
                                break;
                            }
                        }
                        // The second pass deducts only after every material passed the check, so a
                        // shortfall never leaves a partial deduction.
                        if (canContinue) {
                            foreach (Item item in ItemsNeeded) {
                                CDouble cost = ((times - 1) * item.Count * (1 - perfectCrafting * 0.01)).Rounded;
                                state.Ext.PetItems.FirstOrDefault(x => x.Type == item.Type).Count -= cost;
                            }
                        }
                    }

                    // Delivers timesCalc units. Chocolate goes to its own counter and other items
                    // to an existing stack or a new entry; gotcount is the resulting total, which
                    // is compared with the auto target below.
                    Item got = new Item(CurrentItemCrafting);
                    got.Count = timesCalc;
                    int gotcount = 0;
                    if (got.Type != Items.Chocolate)
                    {
                        if (itemFirst != null) {
                            itemFirst.Count += timesCalc;
                            gotcount = itemFirst.Count.ToInt();
                        }
                        else {
                            gotcount = got.Count.ToInt();
                            state.Ext.PetItems.Add(got);
                        }
                        got.Init();
                    }
                    else
                    {
                        got.Description = "Premium food used to feed your pets.";
                        state.Ext.Chocolate += timesCalc;
                        gotcount = state.Ext.Chocolate.ToInt();
                    }

                    // Caterpillar jobs on upgrade materials add to a counter. The first time it
                    // crosses 40000 while the class level is at least 75, the pet switches to
                    // alternative art 2 and finishes unlocking.
                    if (Crafter == PetType.Caterpillar && Item.IsUpgradeMaterial(CurrentItemCrafting)) {
                        CDouble oldCount = state.Statistic.CaterpillarUpgrades;
                        state.Statistic.CaterpillarUpgrades += timesCalc;
                        if (oldCount < 40000 && state.Statistic.CaterpillarUpgrades >= 40000 && crafter.Dungeon.Class.Level >= 75) {
                            crafter.AlternativeArt = 2;
                            crafter.FinishUnlocking();
                        }
                    }
                    crafter.SetCraftingExpPerHour(state);
                    // Experience is the hourly rate times the hours per unit times the units. For
                    // example, 100 per hour, a 7200000 ms unit and 3 units give 600.
                    CDouble addCraftingExp = crafter.CraftingExpPerHour * (TotalCraftingTime / 3600000) * timesCalc;
                    string craftingExpText = crafter.Dungeon.Class.AddExpGained(state, crafter, addCraftingExp, false);

                    OfflineDescription =
                        crafter.Name + " crafted " + timesCalc.GuiText + " " + Name +
                        " and received " + addCraftingExp.GuiText + " class experience.\n" + craftingExpText;

                    bool needToEquip = false;
                    // An Owl whose class is neither Alchemist nor Blacksmith gets its bonus
                    // refreshed and then stops crafting after this payout.
                    if (crafter.TypeEnum == PetType.Owl) {
                        crafter.SetOwlBonus(state);
                        if (crafter.Dungeon.Class.Type != PetClasses.Alchemist && crafter.Dungeon.Class.Type != PetClasses.Blacksmith) {
                            needToEquip = true;
                        }
                    }

                    // Stops at the auto target or on the Owl stop. Otherwise StartCrafting charges
                    // the next unit's materials again, and the remainder left in
                    // CurrentCraftingTime carries into that unit.
                    if ((AutoUpgrade > 0 && gotcount >= AutoUpgrade) || needToEquip) {
                        crafter.IsCrafting = false;
                        this.Remove = true;
                        CurrentCraftingTime = 0;
                        GuiBase.ShowBigMessage(crafter.Name + " stopped with crafting " + Name + " because your inventory reached the set amount.");
                    }
                    else {
                        StartCrafting(state);
                    }
                }

                // On the repeating path CurrentCraftingTime has already been reduced below
                // TotalCraftingTime, so the result there is negative; other finished jobs return a
                // non-negative overshoot.
                return CurrentCraftingTime - TotalCraftingTime;
            }

            // Remaining time for the current step. When auto steps remain, a second line adds them
            // to give the total time to the target.
            CDouble restTime = TotalCraftingTime - CurrentCraftingTime;
            TimeDescription = "Time until finished: " + Conv.MsToGuiText(restTime);
            if (TotalCraftingTimeAuto > 0)
                TimeDescription += "\nTotal time until auto value: " + Conv.MsToGuiText(TotalCraftingTimeAuto + restTime);
            
            return -1;
        }

        /// <summary>
        /// Once an equipment step is finished and the target is still above the next value, it
        /// finishes this step and starts the next. The caps are 20 for level and enhance and a
        /// quality index of 9. For example, Upgrade with AutoUpgrade 12 and UpgradeLevel 10 passes
        /// because 12 &gt; 11 and 10 &lt; 20. Returns false when no follow-up was started.
        /// </summary>
        public bool AutoStartNextUpgradeEnchant(GameState state) {
            if (CurrentCraftingTime >= TotalCraftingTime) {
                if ((UpgradeType == EquipUpgrades.Upgrade && AutoUpgrade > Equip.UpgradeLevel + 1 && Equip.UpgradeLevel < 20)
                 || (UpgradeType == EquipUpgrades.Enhance && AutoUpgrade > Equip.ElementEnhance + 1 && Equip.ElementEnhance < 20)
                 || (UpgradeType == EquipUpgrades.Reforge && AutoUpgrade > (int)Equip.Quality + 1 && (int)Equip.Quality < 9)) {

                    string message = "";
                    GuiBase.CloseDialog();
                    Pet crafterMax = (state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Crafter));
                    PetEquip equip = FinishEquipCrafting(state, crafterMax, ref message, true);
                    // The overshoot comes from this job's times and is read before the next job
                    // starts, so no elapsed time is lost between steps.
                    CDouble time = CurrentCraftingTime - TotalCraftingTime;
                    return AutoStartNewCrafting(state, time, crafterMax, equip, false);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a follow-up job that copies this job's settings, checks its materials unless it
        /// came from the queue, and starts it. On a shortfall it falls back to the first job in the
        /// crafter's equipment queue. Returns true when some job was started.
        /// </summary>
        public bool AutoStartNewCrafting(GameState state, CDouble restTime, Pet crafter, PetEquip equip, bool isQueue) {
            // The object initializer assigns the same GemToAdd and list references. StartCrafting
            // replaces both lists when isQueue is false, so only queued jobs keep them.
            Crafting nextCrafting = new Crafting {
                Crafter = crafter.TypeEnum,
                Equip = equip,
                Count = 1,
                UpgradeType = UpgradeType,
                Owner = Owner,
                GemToAdd = GemToAdd,
                CurrentItemCrafting = CurrentItemCrafting,
                CurrentEquipCrafting = CurrentEquipCrafting,
                EquipInUse = EquipInUse,
                ItemsInUse = ItemsInUse
            };
            // Init fills ItemsNeeded and the times first; the overshoot is set afterwards, because
            // Init does not set CurrentCraftingTime.
            nextCrafting.Init(state);
            nextCrafting.CurrentCraftingTime = restTime;
            nextCrafting.AutoUpgrade = AutoUpgrade;

            bool hasEnoughItems = true;
            // Queued jobs skip this check, because StartCrafting treats isQueue as a perfect craft
            // and charges nothing for them.
            if (!isQueue) {
                foreach (Item cost in nextCrafting.ItemsNeeded) {
                    Item item = state.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                    if (item != null) {
                        // The stock is rounded in place before the comparison. A missing stack
                        // counts as not enough.
                        item.Count.Round();
                        if (item.Count < (nextCrafting.Count * cost.Count).Rounded)
                            hasEnoughItems = false;
                    }
                    else hasEnoughItems = false;
                }
            }

            // The flag mirrors whether the job will actually start.
            equip.IsInCrafting = hasEnoughItems;
            if (hasEnoughItems) {
                // The equipment leaves the inventory before StartCrafting so it cannot be chosen
                // again as an ingredient. The new job is marked as auto-crafting and added to the
                // work list.
                state.Ext.PetEquips.Remove(equip);
                nextCrafting.UpgradeType = UpgradeType;
                nextCrafting.Owner = Owner;
                nextCrafting.StartCrafting(state, null, true, isQueue);
                state.Ext.CraftingsInWork.Add(nextCrafting);

                if (crafter != null) {
                    // While crafting, the pet gives up all its shadow clones and is marked busy;
                    // the crafting UI is then rebuilt.
                    crafter.RemoveCloneCount(crafter.ShadowCloneCount);
                    crafter.IsCrafting = true;
                }
                DungeonCraftingUi.Instance.Init(state);
                return true;
            }
            else {
                // On a shortfall it reports the failure, then starts the head of this crafter's
                // queue with this job's overshoot. It recurses with isQueue true, so the material
                // check is skipped there, and removes the started job from the queue.
                GuiBase.ShowBigMessage(crafter.Name + " failed to continue with his crafting on " + equip.Name + " + " + equip.UpgradeLevel.GuiText + " because materials were missing.");
                List<Crafting> queue = crafter.GetEquipQueue(state);
                if (queue.Count > 0) {
                    Crafting nextFromQueue = queue[0];
                    nextFromQueue.Init(state);
                    nextFromQueue.AutoStartNewCrafting(state, CurrentCraftingTime - TotalCraftingTime, crafter, nextFromQueue.Equip, true);
                    state.Ext.CraftingsInQueue.Remove(nextFromQueue);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Computes ItemsNeeded, EquipNeeded, the per-unit time and the total time for the current
        /// settings. It changes nothing when no pet of type Crafter exists.
        /// </summary>
        public void Init(GameState state) {
            Pet crafter = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Crafter);
            if (crafter == null) return;

            // The one-day default applies when neither the equipment branch nor the item branch
            // below runs.
            TotalCraftingTime = 86400000; // 1 day base

            ItemsNeeded = new List<Item>();
            EquipNeeded = new List<PetEquip>();

            // An equipment job always forges the type of the equipment it holds.
            if (Equip.Type != Equips.None)
                CurrentEquipCrafting = Equip.Type;

            bool isSailor = false;
            double elementBoost = 1.0d;
            // Equipment path: the forging setup uses the crafter's class level. An equipment
            // element matching the dungeon element gives a 1.1 speed factor, and tier 4 equipment
            // sets the isSailor flag passed to CraftingSpeed.
            if (CurrentEquipCrafting != Equips.None) {
                InitEquipForging(crafter.Dungeon.Class.Level, state);
                PetEquip equip = new PetEquip { Type = CurrentEquipCrafting };
                equip.Init();
                if (equip.Element == crafter.Dungeon.Element) {
                    elementBoost = 1.1d;
                }
                isSailor = equip.Tier == 4;
            }
            else if (CurrentItemCrafting != Items.None) {
                Elements elementNeeded = Elements.Neutral;
                // A Body recipe takes its material from the element of the pet with LostBody
                // status, and uses Neutral when there is none.
                if (CurrentItemCrafting == Items.Body) {
                    Pet lostBody = state.Ext.AllPets.FirstOrDefault(X => X.Status == SpecialStatus.LostBody);
                    if (lostBody != null) {
                        elementNeeded = lostBody.Dungeon.Element;
                    }
                }
                Item item = new Item { Type = CurrentItemCrafting };
                if (crafter.Dungeon.Element == item.Element) {
                    elementBoost = 1.1d;
                }
                InitItemCrafting(elementNeeded, crafter);
            }

            // WeirdGlowingRock keeps its base time. Other jobs divide by speed as a percentage
            // times the element boost. For example, 3600000 ms, speed 200 and boost 1.1 give
            // 3600000 * 100 / 220, about 1636364 ms.
            if (CurrentItemCrafting == Items.WeirdGlowingRock)
                CraftingTimeOne = TotalCraftingTime;
            else
                CraftingTimeOne = 100 * TotalCraftingTime / (crafter.Dungeon.CraftingSpeed(state, crafter, isSailor) * elementBoost);
            TotalCraftingTimeAuto = 100 * TotalCraftingTimeAuto / (crafter.Dungeon.CraftingSpeed(state, crafter, isSailor) * elementBoost);
            // The batch time is only multiplied by Count after the per-unit time is known.
            TotalCraftingTime = CraftingTimeOne * Count;

            // Rose shortens only the auto total; Gray multiplies only the batch time by 100.
            if (crafter.TypeEnum == PetType.Rose)
                TotalCraftingTimeAuto *= 0.75d;
            if (crafter.TypeEnum == PetType.Gray)
                TotalCraftingTime *= 100;
        }

        /// <summary>
        /// Sets the name, description, base time and per-unit recipe for CurrentItemCrafting. Init
        /// then applies the speed divisor, so every time set here is a base value.
        /// </summary>
        private void InitItemCrafting(Elements ele, Pet crafter) {
            // The display name is the enum name with spaces inserted before capitals.
            Name = Conv.SpaceBeforeUppercase(CurrentItemCrafting.ToString(), false);

            BaseDescription = "It is crafting " + Count.GuiText + " x " + Name
                + " which can be either used for dungeons, evolutions, or crafting equip. ";

            // Item types with no case below keep this 100000-hour base and no materials.
            TotalCraftingTime = 360000000000; // 100000 hours base

            // An armor with the AlchemyCost special reduces the 100-piece recipes by (UpgradeLevel
            // + ElementEnhance) * (Quality + 1) / 9. For example, level 10, enhance 8 and quality
            // 8 give 18 * 9 / 9 = 18, so 82 pieces are needed.
            CDouble waterBoost = 0;
            if (crafter.Dungeon.Armor != null && crafter.Dungeon.Armor.Special == Specials.AlchemyCost) {
                waterBoost = (crafter.Dungeon.Armor.UpgradeLevel + (CDouble)crafter.Dungeon.Armor.ElementEnhance) * ((int)crafter.Dungeon.Armor.Quality + 1) / 9;
            }

            switch (CurrentItemCrafting) {
                case Items.Nothing:
                    TotalCraftingTime = 86400000;
                    // A Void crafter divides the day by 1 + 0.02 * class level. For example, level
                    // 50 halves it to 12 hours.
                    if (Crafter == PetType.Void) {
                        TotalCraftingTime = 86400000 / (1 + 0.02 * crafter.Dungeon.Class.Level);
                    }
                    break;
                // The first refinement tier turns 8 raw pieces into one in 1 hour.
                case Items.IronBar:
                    TotalCraftingTime = 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.IronOre) { Count = 8 });
                    break;
                case Items.NevermeltingIce:
                    TotalCraftingTime = 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.IceBlock) { Count = 8 });
                    break;
                case Items.SpecialWood:
                    TotalCraftingTime = 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.Wood) { Count = 8 });
                    break;
                case Items.BoundFeathers:
                    TotalCraftingTime = 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.Feather) { Count = 8 });
                    break;
                case Items.FireStone:
                    TotalCraftingTime = 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 8 });
                    break;
                // The second tier turns 8 first-tier pieces into one in 12 hours.
                case Items.MagicOre:
                    TotalCraftingTime = 43200000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 8 });
                    break;
                case Items.MagicIce:
                    TotalCraftingTime = 43200000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 8 });
                    break;
                case Items.MagicWood:
                    TotalCraftingTime = 43200000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 8 });
                    break;
                case Items.MagicFeather:
                    TotalCraftingTime = 43200000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 8 });
                    break;
                case Items.MagicFireStone:
                    TotalCraftingTime = 43200000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.FireStone) { Count = 8 });
                    break;
                // The third tier needs 100 second-tier pieces minus the armor reduction.
                case Items.Mythril:
                    TotalCraftingTime = 216000000; // 60 hours base
                    ItemsNeeded.Add(new Item(Items.MagicOre) { Count = 100 - waterBoost });
                    break;
                case Items.OceanStone:
                    TotalCraftingTime = 216000000; // 60 hours base
                    ItemsNeeded.Add(new Item(Items.MagicIce) { Count = 100 - waterBoost });
                    break;
                case Items.JungleStone:
                    TotalCraftingTime = 216000000; // 60 hours base
                    ItemsNeeded.Add(new Item(Items.MagicWood) { Count = 100 - waterBoost });
                    break;
                case Items.SkyStone:
                    TotalCraftingTime = 216000000; // 60 hours base
                    ItemsNeeded.Add(new Item(Items.MagicFeather) { Count = 100 - waterBoost });
                    break;
                case Items.SunStone:
                    TotalCraftingTime = 216000000; // 60 hours base
                    ItemsNeeded.Add(new Item(Items.MagicFireStone) { Count = 100 - waterBoost });
                    break;
                case Items.SacredStone:
                    TotalCraftingTime = 5400000; // 1.5 hours base
                    ItemsNeeded.Add(new Item(Items.Whetstone) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.IronOre) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.IceBlock) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.Wood) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.Feather) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 1 });
                    break;
                case Items.PhoenixFeather:
                    TotalCraftingTime = 43200000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 6 });
                    ItemsNeeded.Add(new Item(Items.Feather) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.Antidote) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 1 });
                    break;
                case Items.HealthPotion:
                    TotalCraftingTime = 1080000; // 0.3 hours base
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 2 });
                    break;
                case Items.Cure:
                    TotalCraftingTime = 3 * 3600000; // 3 hours base
                    ItemsNeeded.Add(new Item(Items.HealthPotion) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 2 });
                    break;
                case Items.Vaccine:
                    TotalCraftingTime = 12 * 3600000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.Cure) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.HealthPotionX) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 5 });
                    break;
                // Chocolate needs no materials; on delivery it goes to the chocolate counter, not
                // the item list.
                case Items.Chocolate:
                    TotalCraftingTime = 8 * 3600000; // 8 hours base
                    break;
                case Items.HealthPotionX:
                    TotalCraftingTime = 1 * 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.HealthPotion) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 5 });
                    break;
                case Items.HealthPotionS:
                    TotalCraftingTime = 1.5 * 3600000; // 1.5 hours base
                    ItemsNeeded.Add(new Item(Items.HealthPotion) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.HealthPotionX) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 1 });
                    break;
                case Items.Elixir:
                    TotalCraftingTime = 5 * 3600000; // 5 hours base
                    ItemsNeeded.Add(new Item(Items.HealthPotion) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.HealthPotionX) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.HealthPotionS) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 2 });
                    break;
                case Items.Antidote:
                    TotalCraftingTime = 0.3 * 3600000; // 0.3 hours base
                    ItemsNeeded.Add(new Item(Items.HealthPotion) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 1 });
                    break;
                case Items.FlyingBoots:
                    TotalCraftingTime = 0.4 * 3600000; // 0.4 hours base
                    ItemsNeeded.Add(new Item(Items.Wood) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.Feather) { Count = 2 });
                    break;
                case Items.Torch:
                    TotalCraftingTime = 0.3 * 3600000; // 0.3 hours base
                    ItemsNeeded.Add(new Item(Items.Wood) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 1 });
                    break;
                case Items.Ginger:
                    TotalCraftingTime = 0.3 * 3600000; // 0.3 hours base
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 3 });
                    break;
                case Items.HolyWater:
                    TotalCraftingTime = 0.6 * 3600000; // 0.6 hours base
                    ItemsNeeded.Add(new Item(Items.HealthPotion) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.Ginger) { Count = 1 });
                    break;
                case Items.MagicHerb: // 2 hours base
                    TotalCraftingTime = 2 * 3600000;
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 10 });
                    break;
                case Items.MeltingBomb:
                    TotalCraftingTime = 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.FireStone) { Count = 1 });
                    break;
                case Items.WiseTalisman:
                    TotalCraftingTime = 1 * 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 5 });
                    // BunnyGirl crafts talismans and the five bars in 80 percent of the base time.
                    if (Crafter == PetType.BunnyGirl)
                        TotalCraftingTime *= 0.8;
                    break;
                case Items.LuckyTalisman:
                    TotalCraftingTime = 1 * 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 5 });
                    if (Crafter == PetType.BunnyGirl)
                        TotalCraftingTime *= 0.8;
                    break;
                case Items.Nanotrap:
                    TotalCraftingTime = 3 * 3600000; // 3 hours base
                    ItemsNeeded.Add(new Item(Items.MagicOre) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.IronOre) { Count = 5 });
                    break;
                case Items.FreezingBomb:
                    TotalCraftingTime = 3 * 3600000; // 3 hours base
                    ItemsNeeded.Add(new Item(Items.MagicIce) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.IceBlock) { Count = 5 });
                    break;
                case Items.HolyRune:
                    TotalCraftingTime = 8 * 3600000; // 8 hours base
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.HolyWater) { Count = 8 });
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 10 });
                    break;
                case Items.DemonicRune:
                    TotalCraftingTime = 1 * 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.FireStone) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.Torch) { Count = 2 });
                    break;
                case Items.GoldenKey:
                    TotalCraftingTime = 20 * 3600000; // 20 hours base
                    ItemsNeeded.Add(new Item(Items.GoldenStone) { Count = 1 });
                    break;
                case Items.FrostKey:
                    TotalCraftingTime = 20 * 3600000; // 20 hours base
                    ItemsNeeded.Add(new Item(Items.FrozenAlloy) { Count = 1 });
                    break;
                case Items.MagmaKey:
                    TotalCraftingTime = 20 * 3600000; // 20 hours base
                    ItemsNeeded.Add(new Item(Items.MagmaStone) { Count = 1 });
                    break;
                case Items.RainbowKey:
                    TotalCraftingTime = 20 * 3600000; // 20 hours base
                    ItemsNeeded.Add(new Item(Items.RainbowOre) { Count = 1 });
                    break;
                case Items.MysticKey:
                    TotalCraftingTime = 20 * 3600000; // 20 hours base
                    ItemsNeeded.Add(new Item(Items.TransparentStone) { Count = 1 });
                    break;
                case Items.NotNothing:
                    TotalCraftingTime = 60 * 3600000; // 60 hours base
                    ItemsNeeded.Add(new Item(Items.Nothing) { Count = 3 });
                    break;
                // AbsolutelyNothing takes time only and needs no materials.
                case Items.AbsolutelyNothing:
                    TotalCraftingTime = 30 * 3600000; // 30 hours base
                    break;
                case Items.Craziness:
                    TotalCraftingTime = 60 * 3600000; // 60 hours base
                    ItemsNeeded.Add(new Item(Items.AbsolutelyNothing) { Count = 3 });
                    break;
                case Items.RebirthBacon:
                    TotalCraftingTime = 5 * 3600000; // 5 hours base
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.FireStone) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 3 });
                    break;
                case Items.Undine:
                    TotalCraftingTime = 6 * 3600000; // 6 hours base
                    ItemsNeeded.Add(new Item(Items.IceBlock) { Count = 100 });
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 50 });
                    ItemsNeeded.Add(new Item(Items.HolyWater) { Count = 10 });
                    break;
                case Items.Body:
                    TotalCraftingTime = 24 * 3600000; // 24 hours base
                    // Only the five listed elements add a base material; any other element adds
                    // none, and the holy water and phoenix feather below are always required.
                    switch (ele) {
                        case Elements.Neutral:
                            ItemsNeeded.Add(new Item(Items.IronBar) { Count = 50 });
                            break;
                        case Elements.Fire:
                            ItemsNeeded.Add(new Item(Items.FireStone) { Count = 50 });
                            break;
                        case Elements.Water:
                            ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 50 });
                            break;
                        case Elements.Earth:
                            ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 50 });
                            break;
                        case Elements.Wind:
                            ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 50 });
                            break;
                    }
                    ItemsNeeded.Add(new Item(Items.HolyWater) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 1 });
                    break;
                case Items.MechaArm:
                    TotalCraftingTime = 12 * 3600000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 25 });
                    ItemsNeeded.Add(new Item(Items.HolyWater) { Count = 10 });
                    break;
                case Items.WaterSoul:
                    TotalCraftingTime = 24 * 3600000; // 24 hours base
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 30 });
                    ItemsNeeded.Add(new Item(Items.ShadowEssence) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 1 });
                    break;
                case Items.PurifiedWater:
                    TotalCraftingTime = 2 * 3600000; // 2 hours base
                    ItemsNeeded.Add(new Item(Items.IceBlock) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.HolyWater) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 1 });
                    break;
                case Items.ImprovedWaterSoul:
                    TotalCraftingTime = 36 * 3600000; // 36 hours base
                    ItemsNeeded.Add(new Item(Items.WaterSoul) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 100 });
                    ItemsNeeded.Add(new Item(Items.ShadowEssence) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.PurifiedWater) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 3 });
                    break;
                case Items.SoullessSoul:
                    TotalCraftingTime = 48 * 3600000; // 48 hours base
                    ItemsNeeded.Add(new Item(Items.WaterSoul) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.Torch) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.MagicFireStone) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.MeltingBomb) { Count = 25 });
                    break;
                case Items.SoulOfUndine:
                    TotalCraftingTime = 72 * 3600000; // 72 hours base
                    ItemsNeeded.Add(new Item(Items.ImprovedWaterSoul) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.ShadowEssence) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 150 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 15 });
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 50 });
                    ItemsNeeded.Add(new Item(Items.MagicFireStone) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.MagicWood) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.MagicOre) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.MagicFeather) { Count = 5 });
                    break;
                case Items.MagicSoulOfUndine:
                    TotalCraftingTime = 99 * 3600000; // 99 hours base
                    ItemsNeeded.Add(new Item(Items.SoulOfUndine) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.MagicShadowEssence) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 500 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 50 });
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 250 });
                    ItemsNeeded.Add(new Item(Items.MagicFireStone) { Count = 25 });
                    ItemsNeeded.Add(new Item(Items.MagicWood) { Count = 25 });
                    ItemsNeeded.Add(new Item(Items.MagicOre) { Count = 25 });
                    ItemsNeeded.Add(new Item(Items.MagicFeather) { Count = 25 });
                    break;
                case Items.MagicSoil:
                    TotalCraftingTime = 10 * 3600000; // 10 hours base
                    ItemsNeeded.Add(new Item(Items.CoreShardOfGnome) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.MagicWood) { Count = 1 });
                    break;
                case Items.SoulOfGnome:
                    TotalCraftingTime = 100 * 3600000; // 100 hours base
                    ItemsNeeded.Add(new Item(Items.CoreShardOfGnome) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.MagicSoil) { Count = 15 });
                    ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 200 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 50 });
                    ItemsNeeded.Add(new Item(Items.MagicWood) { Count = 10 });
                    break;
                case Items.MagicSoulOfGnome:
                    TotalCraftingTime = 200 * 3600000; // 200 hours base
                    ItemsNeeded.Add(new Item(Items.SoulOfGnome) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.CoreShardOfGnome) { Count = 40 });
                    ItemsNeeded.Add(new Item(Items.MagicSoil) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 750 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 50 });
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 500 });
                    ItemsNeeded.Add(new Item(Items.MagicWood) { Count = 50 });
                    break;
                case Items.GlowingEmbers:
                    TotalCraftingTime = 2.5 * 3600000; // 2.5 hours base
                    break;
                case Items.IgneousBones:
                    TotalCraftingTime = 13 * 3600000; // 13 hours base
                    ItemsNeeded.Add(new Item(Items.GlowingEmbers) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 4 });
                    ItemsNeeded.Add(new Item(Items.FireStone) { Count = 8 });
                    ItemsNeeded.Add(new Item(Items.Torch) { Count = 4 });
                    ItemsNeeded.Add(new Item(Items.IronOre) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 2 });
                    break;
                case Items.PliableMagma:
                    TotalCraftingTime = 22 * 3600000; // 22 hours base
                    ItemsNeeded.Add(new Item(Items.GlowingEmbers) { Count = 11 });
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.FireStone) { Count = 12 });
                    ItemsNeeded.Add(new Item(Items.Torch) { Count = 4 });
                    ItemsNeeded.Add(new Item(Items.IronOre) { Count = 6 });
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 3 });
                    break;
                case Items.LivingFlame:
                    TotalCraftingTime = 60 * 3600000; // 60 hours base
                    ItemsNeeded.Add(new Item(Items.GlowingEmbers) { Count = 27 });
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 26 });
                    ItemsNeeded.Add(new Item(Items.FireStone) { Count = 16 });
                    ItemsNeeded.Add(new Item(Items.MagicFireStone) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 4 });
                    ItemsNeeded.Add(new Item(Items.MagicOre) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 1 });
                    break;
                case Items.ProstheticTail:
                    TotalCraftingTime = 125 * 3600000; // 125 hours base
                    ItemsNeeded.Add(new Item(Items.IgneousBones) { Count = 30 });
                    ItemsNeeded.Add(new Item(Items.PliableMagma) { Count = 5 });
                    break;
                case Items.SalamanderSkin:
                    TotalCraftingTime = 250 * 3600000; // 250 hours base
                    ItemsNeeded.Add(new Item(Items.PliableMagma) { Count = 30 });
                    ItemsNeeded.Add(new Item(Items.LivingFlame) { Count = 5 });
                    break;
                case Items.SalamanderSoul:
                    TotalCraftingTime = 500 * 3600000; // 500 hours base
                    ItemsNeeded.Add(new Item(Items.GlowingEmbers) { Count = 75 });
                    ItemsNeeded.Add(new Item(Items.IgneousBones) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.PliableMagma) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.LivingFlame) { Count = 20 });
                    break;
                case Items.MagicSoulOfSalamander:
                    // The long literal keeps the product from overflowing: 1000 * 3600000 =
                    // 3600000000, which is above the int maximum of 2147483647. The 500-hour case,
                    // 1800000000, still fits in an int.
                    TotalCraftingTime = 1000L * 3600000; // 1000 hours base
                    ItemsNeeded.Add(new Item(Items.SalamanderSoul) { Count = 1 });
                    ItemsNeeded.Add(new Item(Items.GlowingEmbers) { Count = 150 });
                    ItemsNeeded.Add(new Item(Items.IgneousBones) { Count = 40 });
                    ItemsNeeded.Add(new Item(Items.PliableMagma) { Count = 40 });
                    ItemsNeeded.Add(new Item(Items.LivingFlame) { Count = 40 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 20 });
                    break;
                case Items.SecretsOfTheWind:
                    TotalCraftingTime = 2 * 3600000; // 2 hours base
                    ItemsNeeded.Add(new Item(Items.WhispersOfTheWind) { Count = 3 });
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.Feather) { Count = 7 });
                    ItemsNeeded.Add(new Item(Items.FlyingBoots) { Count = 3 });
                    break;
                case Items.MysteriesOfTheWind:
                    TotalCraftingTime = 12 * 3600000; // 12 hours base
                    ItemsNeeded.Add(new Item(Items.SecretsOfTheWind) { Count = 6 });
                    ItemsNeeded.Add(new Item(Items.WhispersOfTheWind) { Count = 11 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 19 });
                    break;
                case Items.SoulOfSylph:
                    TotalCraftingTime = 100 * 3600000; // 100 hours base
                    ItemsNeeded.Add(new Item(Items.MysteriesOfTheWind) { Count = 9 });
                    ItemsNeeded.Add(new Item(Items.SecretsOfTheWind) { Count = 12 });
                    ItemsNeeded.Add(new Item(Items.WhispersOfTheWind) { Count = 25 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 13 });
                    ItemsNeeded.Add(new Item(Items.MagicFeather) { Count = 19 });
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 42 });
                    break;
                case Items.MagicSoulOfSylph:
                    TotalCraftingTime = 200 * 3600000; // 200 hours base
                    ItemsNeeded.Add(new Item(Items.SoulOfSylph) { Count = 2 });
                    ItemsNeeded.Add(new Item(Items.MysteriesOfTheWind) { Count = 12 });
                    ItemsNeeded.Add(new Item(Items.SecretsOfTheWind) { Count = 16 });
                    ItemsNeeded.Add(new Item(Items.WhispersOfTheWind) { Count = 58 });
                    ItemsNeeded.Add(new Item(Items.PhoenixFeather) { Count = 33 });
                    ItemsNeeded.Add(new Item(Items.MagicFeather) { Count = 60 });
                    ItemsNeeded.Add(new Item(Items.HurricaneBar) { Count = 6 });
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 179 });
                    break;
                case Items.InfernoBar:
                    TotalCraftingTime = 110 * 3600000; // 110 hours base
                    ItemsNeeded.Add(new Item(Items.HotStone) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.FireStone) { Count = 18 });
                    ItemsNeeded.Add(new Item(Items.MagicFireStone) { Count = 8 });
                    ItemsNeeded.Add(new Item(Items.Whetstone) { Count = 22 });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 15 });
                    if (Crafter == PetType.BunnyGirl)
                        TotalCraftingTime *= 0.8;
                    break;
                case Items.TitaniumBar:
                    TotalCraftingTime = 110 * 3600000; // 110 hours base
                    ItemsNeeded.Add(new Item(Items.IronOre) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.IronBar) { Count = 18 });
                    ItemsNeeded.Add(new Item(Items.MagicOre) { Count = 8 });
                    ItemsNeeded.Add(new Item(Items.Whetstone) { Count = 22 });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 15 });
                    if (Crafter == PetType.BunnyGirl)
                        TotalCraftingTime *= 0.8;
                    break;
                case Items.TsunamiBar:
                    TotalCraftingTime = 110 * 3600000; // 110 hours base
                    ItemsNeeded.Add(new Item(Items.IceBlock) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.NevermeltingIce) { Count = 18 });
                    ItemsNeeded.Add(new Item(Items.MagicIce) { Count = 8 });
                    ItemsNeeded.Add(new Item(Items.Whetstone) { Count = 22 });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 15 });
                    if (Crafter == PetType.BunnyGirl)
                        TotalCraftingTime *= 0.8;
                    break;
                case Items.ForestBar:
                    TotalCraftingTime = 110 * 3600000; // 110 hours base
                    ItemsNeeded.Add(new Item(Items.Wood) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.SpecialWood) { Count = 18 });
                    ItemsNeeded.Add(new Item(Items.MagicWood) { Count = 8 });
                    ItemsNeeded.Add(new Item(Items.Whetstone) { Count = 22 });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 15 });
                    if (Crafter == PetType.BunnyGirl)
                        TotalCraftingTime *= 0.8;
                    break;
                case Items.HurricaneBar:
                    TotalCraftingTime = 110 * 3600000; // 110 hours base
                    ItemsNeeded.Add(new Item(Items.Feather) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.BoundFeathers) { Count = 18 });
                    ItemsNeeded.Add(new Item(Items.MagicFeather) { Count = 8 });
                    ItemsNeeded.Add(new Item(Items.Whetstone) { Count = 22 });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 15 });
                    if (Crafter == PetType.BunnyGirl)
                        TotalCraftingTime *= 0.8;
                    break;
                case Items.Ale:
                    TotalCraftingTime = 1 * 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.Herb) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.IceBlock) { Count = 5 });
                    break;
                case Items.StrategyBook:
                    TotalCraftingTime = 1 * 3600000; // 1 hours base
                    ItemsNeeded.Add(new Item(Items.Wood) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.Feather) { Count = 5 });
                    break;
                case Items.WeirdGlowingRock:
                    TotalCraftingTime = 69 * 3600000; // 69 hours base
                    // One rock is consumed per rock made, and Init does not apply the speed
                    // divisor to this item.
                    ItemsNeeded.Add(new Item(Items.WeirdGlowingRock) { Count = 1 });
                    break;
                case Items.BloodPotion:
                    TotalCraftingTime = 24 * 3600000; // 24 hours base
                    ItemsNeeded.Add(new Item(Items.MonsterBlood) { Count = 6 });
                    ItemsNeeded.Add(new Item(Items.SunStone) { Count = 1 });
                    break;
                case Items.Honey:
                    TotalCraftingTime = 15 * 3600000; // 15 hours base;
                    break;
            }

            // Caterpillar makes upgrade materials in 80 percent of the time. A crafter with
            // LostArm status takes twice as long, looked up through App.State; when App.State is
            // null that check is skipped.
            if (Crafter == PetType.Caterpillar && Item.IsUpgradeMaterial(CurrentItemCrafting))
                TotalCraftingTime *= 0.8;
            if (App.State != null && App.State.Ext.AllPets.First(x => x.TypeEnum == Crafter).Status == SpecialStatus.LostArm) {
                TotalCraftingTime *= 2;
            }
        }

        /// <summary>
        /// Charges the job's costs from the shared inventory and records them so they can be
        /// returned. A perfect roll or a queued job skips the materials. Equipment costs are taken
        /// from selectedEquip when it is given, otherwise chosen automatically unless the job is
        /// queued. On a material shortfall it flags Remove, frees the crafter and returns early.
        /// </summary>
        public void StartCrafting(GameState state, PetEquip selectedEquip = null, bool isAutoCrafting = false, bool isQueue = false) {
            // Queued jobs keep the lists they already hold; other jobs start with empty ones.
            if (!isQueue) {
                ItemsInUse = new List<Item>();
                EquipInUse = new List<PetEquip>();
            }

            CDouble alchemyPerfect = 0;
            // Queued jobs count as perfect, so none of their materials are charged here.
            bool isPerfect = isQueue;

            if (CurrentItemCrafting != Items.None && Item.IsContinuable(CurrentItemCrafting)) {
                if (Crafter == PetType.Bottle && CurrentItemCrafting != Items.None && isAutoCrafting) {
                    // Only a Bottle that is auto-crafting gets half its class level as a perfect
                    // chance.
                    alchemyPerfect = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Bottle).Dungeon.Class.Level.ToFloat() * 0.5f; // 1% per 2 bottle levels
                }

                PetEquip acc = state.Ext.AllPets.First(x => x.TypeEnum == Crafter).Dungeon.Accessory;
                // An AlchCostRed accessory adds (UpgradeLevel / 8) * Quality to the chance, but
                // only for one-unit batches.
                if (acc != null && acc.Special == Specials.AlchCostRed && Count == 1) {
                    alchemyPerfect += acc.UpgradeLevel / 8 * (int)acc.Quality;
                }

                if (alchemyPerfect > 0) {
                    // The integer overload of Random.Range returns 0 to 99, so a chance of 20
                    // succeeds on rolls 0 to 19, which is 20 percent.
                    if ((CDouble)UnityEngine.Random.Range(0, 100) < alchemyPerfect)
                        isPerfect = true;
                }
            }

            if (!isPerfect) { // not perfect, count items
                // Each material costs Count times its recipe amount. Amounts deducted before a
                // later shortfall stay recorded in ItemsInUse, so CancelCrafting can give them
                // back.
                foreach (Item cost in ItemsNeeded) {
                    CDouble true_cost = Count * cost.Count;

                    Item item = state.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
                    if (item == null || item.Count < true_cost) {
                        Pet crafter = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Crafter);
                        if (crafter != null) {
                            crafter.IsCrafting = false;
                        }
                        GuiBase.ShowToast("Not enough items to craft " + Name + "!");
                        Remove = true;
                        return;
                    }
                    else {
                        item.Count -= true_cost;
                        Item toAdd = new Item(item.Type);
                        toAdd.Count += true_cost;
                        ItemsInUse.Add(toAdd);
                    }
                }
            }

            //item equipment check starts
            PetEquip type = new PetEquip();
            type.Type = CurrentEquipCrafting;
            // A throwaway equipment object is initialized only to read the tier of the type being
            // forged.
            type.Init();

            // Minimum quality and level for an automatically chosen ingredient: B and +5 up to
            // tier 2, S and +10 at tier 3, SSS and +20 above tier 3.
            if (selectedEquip == null && !isQueue) {
                Qualities minQuality = Qualities.B;
                int minUpgrade = 5;
                if (type.Tier > 2) {
                    minQuality = Qualities.S;
                    minUpgrade = 10;
                }
                if (type.Tier > 3) {
                    minQuality = Qualities.SSS;
                    minUpgrade = 20;
                }

                // For each required piece, unequipped inventory items (no PetEquipped and EquipId
                // 0) are tried first. If none qualify, every matching piece is allowed, including
                // equipped ones.
                foreach (PetEquip cost in EquipNeeded) {
                    List<PetEquip> choose = new List<PetEquip>();
                    foreach (PetEquip eq in state.Ext.PetEquips) {
                        if (eq.PetEquipped == null && eq.EquipId == 0 && eq.Type == cost.Type && eq.UpgradeLevel >= minUpgrade && eq.Quality >= minQuality)
                            choose.Add(eq);
                    }

                    bool isEquipped = false;
                    if (choose.Count == 0) { // if no equip found in inventory, look for equipped ones
                        foreach (PetEquip eq in state.Ext.PetEquips) {
                            if (eq.Type == cost.Type && eq.UpgradeLevel >= minUpgrade && eq.Quality >= minQuality)
                                choose.Add(eq);
                        }
                        isEquipped = true;
                    }

                    if (choose.Count > 0) {
                        // LINQ ordering is stable, so the second sort decides first: highest
                        // quality, and among equals the lowest upgrade level.
                        choose = choose.OrderBy(x => x.UpgradeLevel.Double).ToList();
                        choose = choose.OrderByDescending(x => x.Quality).ToList();

                        PetEquip eqchoosen = choose[0];

                        // An equipped piece is taken off its pet first, and that pet becomes
                        // Owner. When no candidate qualifies, the requirement is passed over
                        // without stopping the job.
                        if (isEquipped) {
                            PetType oldOwner = state.Ext.RemoveEquipFromPet(eqchoosen);
                            if (oldOwner != PetType.None)
                                Owner = oldOwner;
                        }
                        state.Ext.PetEquips.Remove(eqchoosen);
                        EquipInUse.Add(eqchoosen);
                    }
                }
            }
            else if (selectedEquip != null) {
                // An explicitly selected piece is always unequipped and taken, with no quality or
                // level check.
                PetType oldOwner = state.Ext.RemoveEquipFromPet(selectedEquip);
                if (oldOwner != PetType.None)
                    Owner = oldOwner;
                state.Ext.PetEquips.Remove(selectedEquip);
                EquipInUse.Add(selectedEquip);
            }
            // Runs after every inventory change above, so the shared state sees the final set of
            // equipment in crafting.
            state.CheckEquipsInCrafting();
        }

        /// <summary>
        /// Returns everything the job holds to the shared state: materials, ingredient equipment,
        /// the equipment being upgraded and the gem. It then empties the lists, so a second call
        /// returns no materials or ingredients.
        /// </summary>
        public void CancelCrafting(GameState state) {
            foreach (Item item in ItemsInUse) {
                Item item2 = state.Ext.PetItems.FirstOrDefault(x => x.Type == item.Type);
                //add items back
                if (item2 != null) {
                    // Materials merge into an existing stack; otherwise the recorded Item object
                    // itself becomes the new inventory entry.
                    item2.Count += item.Count;
                }
                else {
                    state.Ext.PetItems.Add(item);
                }
            }

            foreach (PetEquip eq in EquipInUse) {
                state.Ext.PetEquips.Add(eq);
                // Returned ingredients are re-equipped to Owner when one is recorded.
                if (Owner != PetType.None) {
                    Pet p = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Owner);
                    p.Dungeon.SetEquip(state, p, eq, true, true, 1);
                }
            }

            if (Equip.Type != Equips.None) {// add upgraded/reforfed equip back
                // The upgraded piece is marked as no longer in crafting before it goes back to the
                // inventory and to its owner.
                Equip.IsInCrafting = false;
                state.Ext.PetEquips.Add(Equip);
                if (Owner != PetType.None) {
                    //equip it
                    Pet p = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Owner);
                    p.Dungeon.SetEquip(state, p, Equip, true, true, 1);
                }
            }

            // A gem with level above zero goes back to the gem stock, and Equip is then
            // initialized again.
            if (GemToAdd.Level > 0) {
                state.Ext.AddGems(GemToAdd.Type, 1, GemToAdd.Level);
                Equip.Init();
            }

            ItemsInUse = new List<Item>();
            EquipInUse = new List<PetEquip>();
        }

        /// <summary>
        /// Delivers a finished non-repeating item batch and awards class experience. It returns the
        /// delivered Item and writes a summary into craftingExpText.
        /// </summary>
        public Item FinishItemCrafting(GameState state, Pet alchemist, ref string craftingExpText) {
            Item got = new Item(CurrentItemCrafting);
            got.Count = Count;

            if (got.Type != Items.Chocolate)
            {
                Item itemFirst = state.Ext.PetItems.FirstOrDefault(x => x.Type == CurrentItemCrafting);
                // When a stack already exists, its count grows and the returned Item is a separate
                // object that is not stored in the inventory.
                if (itemFirst != null)
                    itemFirst.Count += Count;
                else
                    state.Ext.PetItems.Add(got);
            }
            else
            {
                got.Description = "Premium food used to feed your pets.";
                state.Ext.Chocolate += Count;
            }

            // Caterpillar upgrade-material batches add Count to the statistic, with no art unlock
            // check here.
            if (Crafter == PetType.Caterpillar && Item.IsUpgradeMaterial(CurrentItemCrafting))
                state.Statistic.CaterpillarUpgrades += Count;

            got.Init();

            alchemist.SetCraftingExpPerHour(state);
            // Experience is the hourly rate times the batch hours, and it is set to zero for Gray.
            CDouble addCraftingExp = alchemist.CraftingExpPerHour * (TotalCraftingTime / 3600000);
            if (alchemist.TypeEnum == PetType.Gray) {
                addCraftingExp = 0;
            }
            string craftingExpText2 = alchemist.Dungeon.Class.AddExpGained(state, alchemist, addCraftingExp, false);

            // The message shows the amount multiplied by ClassExpMultiNoDungeon, while
            // AddExpGained above received the unmultiplied value.
            craftingExpText = alchemist.Name + " received " + (addCraftingExp * alchemist.ClassExpMultiNoDungeon).GuiText + " class experience.\n" + craftingExpText2;

            return got;
        }
        #endregion
    }
}
