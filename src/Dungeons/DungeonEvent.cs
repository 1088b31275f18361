/*
 * Resolves one dungeon event for a pet party and reports what happened. InitAllEvents reads a
 * tab-separated text resource into the static AllEvents list. Init then copies the requirements
 * and texts of the matching entry onto an event of the same Type. CalculateEvent checks the party
 * against those requirements: pet class, element and item, or a holy rune that skips all three. It
 * uses up items and applies the branch's rewards directly to the pets and the game state. It
 * returns an EventResult holding the result type, the gains and two texts. InitAllEvents has to
 * run before Init, and an event built with only its Type keeps default requirements until Init has
 * run.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    /// <summary>
    /// This is a dungeon event gathered from excel to make this easier to change
    /// </summary>
    public class DungeonEvent
    {
        /// <summary>
        /// Selects the branch of the switch in CalculateEvent and decides whether a holy rune may
        /// auto solve the event. It is also the key Init uses to find the loaded entry in
        /// AllEvents.
        /// </summary>
        public Events Type;
        /// <summary>
        /// With Items.None the item check is skipped. PetFood and HealthPotion are not looked up
        /// literally. PetFood accepts 30 of one food kind, and HealthPotion falls back to stronger
        /// potions when none is carried.
        /// </summary>
        public Items ItemNeeded;
        /// <summary>
        /// Checked only when it is not PetClasses.None and ClassNeededCount is above zero. A pet
        /// whose evolution bonus is AllClasses counts for any class, as long as it has a class at
        /// all.
        /// </summary>
        public PetClasses ClassNeeded;
        /// <summary>
        /// Minimum number of matching pets. Zero switches the class check off even when ClassNeeded
        /// is set.
        /// </summary>
        public CDouble ClassNeededCount = 0;
        /// <summary>
        /// Has no effect while ElementNeededCount is zero. The Earth default only matters for a row
        /// that gives a count but leaves the element cell empty.
        /// </summary>
        public Elements ElementNeeded = Elements.Earth;
        /// <summary>
        /// Minimum number of pets matching ElementNeeded. Zero switches the element check off.
        /// </summary>
        public CDouble ElementNeededCount = 0;
        /// <summary>
        /// Used as the prefix of DescResult. InitAllEvents fills it from the parsed Type through
        /// Conv.SpaceBeforeUppercase.
        /// </summary>
        public string Name = "";
        /// <summary>
        /// This is a description of the event to explain what happens if this event maches
        /// </summary>
        public string DescPositive = "";
        /// <summary>
        /// This is a description of the event to explain what happens if this event doesn't match
        /// </summary>
        public string DescNegative = "";
        /// <summary>
        /// This is a description of what the party needs to succeed in this event
        /// </summary>
        public string DescRequirement = "";

        /// <summary>
        /// Determines the outcome of this event
        /// </summary>
        public EventResult CalculateEvent(GameState state, DungeonParty party, double eventMulti, CDouble difficulty, double timeMulti)
        {
            // The time multiplier is capped at 2 before anything uses it, so a timeMulti of 3
            // scales durations, counts and god power the same as 2. Values of 2 or less, including
            // zero, pass through unchanged.
            if(timeMulti > 2)
            {
                timeMulti = 2;
            }
            // result collects the gains and both texts. Its GainedItems list is filled only by
            // branches that hand out items.
            EventResult result = new EventResult();
            // sb builds the detailed InfoText with line breaks. The local description built in the
            // switch becomes the shorter DescResult.
            StringBuilder sb = new StringBuilder();
            sb.Append("Event " + Conv.SpaceBeforeUppercase(Type.ToString(), false) + ":\n");
            // growthMulti only scales the GrowthGained figure reported in the result. The amount
            // handed to each pet's AddDungeonEventGrowth is the unscaled value.
            CDouble growthMulti = state.Statistic.PGCGrowthMulti(state);
            // All three checks start as passed, so an event whose row sets no class, element or
            // item always succeeds. Each later check runs only if the earlier ones passed.
            bool success1 = true;
            bool success2 = true;
            bool success3 = true;
            // Base growth amount for the successful events that use it. With eventMulti 1.5 and
            // timeMulti 2 it is 2 * 1.5 * 2 = 6. A holy rune, or food found for a PetFood
            // requirement, replaces it below, and any other found item scales it again.
            CDouble eventDuration = (CDouble)(2 * eventMulti * timeMulti);
            CDouble potionMulti = (CDouble)(1.1 * eventMulti); //10% more damage when using a potion
            // Number of units of the required item used up on success. Only the PetFood case
            // raises it, to 30.
            CDouble itemCountNeeded = 1;
            CDouble totalVolcanoGrowth = 0;
            // Only the first pet of type Volcano is used. Without one, volcano stays null, and the
            // growth branches still pass that null on to AddVolcanoEventGrowth.
            Pet volcano = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Volcano);
            if (volcano != null)
            {
                state.GetPetWithLowestGrowth();
                // Before Check.MinMax with bounds 0.5 and 2 is applied, a volcano pet at class
                // level 10 gives 0.5 + 10 * 0.02 = 0.7. The result is then multiplied by the
                // capped timeMulti.
                totalVolcanoGrowth = Check.MinMax(0.5 + volcano.Dungeon.Class.Level * 0.02, 0.5, 2) * timeMulti;
            }
            // True when a holy rune solved the event. It bypasses every requirement check and
            // forces success.
            bool holyRune = false;
            // Only these fourteen event types accept a holy rune. A rune cannot skip the
            // requirements of the path events or of DwarfenRelict, Atlantis, Geyser, SkyTower and
            // BigBoulder.
            if (Type == Events.WildAnimals || Type == Events.LavaFilledCorridor || Type == Events.UnattendedWeapons
                || Type == Events.WoundedPet || Type == Events.CursedChest || Type == Events.PortalFromBeyond || Type == Events.Treasure
                || Type == Events.DeepSeaTreasure || Type == Events.Fog || Type == Events.BurningWeapons || Type == Events.MonsterProdigy
                || Type == Events.HiddenLibrary || Type == Events.FloatingShrine || Type == Events.CrushingLandslide)
            {
                // Only the first HolyRune entry in ItemsToUse is looked at, so if that entry has a
                // count of zero no rune is used. A used rune is counted down by one and sets the
                // duration to 5 * eventMulti * timeMulti, which is 10 when eventMulti is 2 and
                // timeMulti is 1.
                Item firstHolyRune = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.HolyRune);
                if (firstHolyRune != null && firstHolyRune.Count > 0)
                {
                    holyRune = true;
                    eventDuration = (CDouble)(5 * eventMulti * timeMulti);
                    firstHolyRune.Count--;
                    sb.Append("\nYou used " + firstHolyRune.Name + " to auto solve this event!\n");
                }
            }
            // The requirement checks run in order: class, then element, then item. A failed check
            // leaves the later ones unrun, so only the first missing requirement appears in the
            // text.
            if (!holyRune)
            {
                //Is the pet missing?
                if (ClassNeeded != PetClasses.None && ClassNeededCount > 0)
                {
                    CDouble countClassNeeded = 0;
                    foreach (Pet pet in party.Pets)
                    {
                        // A pet counts toward the class if its class equals ClassNeeded. It also
                        // counts if it has any class other than None and its evolution bonus is
                        // AllClasses.
                        if (pet.Dungeon.Class.Type == ClassNeeded || (pet.Dungeon.Class.Type != PetClasses.None && pet.Dungeon.Class.EvoBoni == EvoBonus.AllClasses))
                        {
                            countClassNeeded++;
                        }
                    }
                    // With a required count of one the text reads "one pet". For larger counts it
                    // is the GuiText of ClassNeededCount followed by " pets".
                    string countClassText = "one pet";
                    if (ClassNeededCount > 1)
                    {
                        countClassText = ClassNeededCount.GuiText + " pets";
                    }
                    // Having more matching pets than needed also passes. For example, 3 matching
                    // pets against a required count of 2 succeeds.
                    if (countClassNeeded >= ClassNeededCount)
                    {
                        sb.Append("Success! Your party had " + countClassText + " with class " + ClassNeeded.ToString() + ".\n");
                    }
                    else
                    {
                        success1 = false;
                        sb.Append("You didn't have " + countClassText + " with class " + ClassNeeded.ToString() + " in your party and failed this event...\n");
                    }
                }
                //Missing element
                if (success1 && ElementNeededCount > 0)
                {
                    // Reached only when the class check passed. Unlike the class check,
                    // ElementNeeded is not compared against a None value: a count above zero is
                    // enough to run this check.
                    CDouble countElemNeeded = 0;
                    foreach (Pet pet in party.Pets)
                    {
                        // A pet counts in three ways: its element equals ElementNeeded and it is
                        // not a Spoon; or its evolution bonus is AllElement and it is evolved; or
                        // it is a Spoon and the needed element is anything but Neutral. A Spoon
                        // therefore only counts toward Neutral through the AllElement clause.
                        if ((pet.Dungeon.Element == ElementNeeded && pet.TypeEnum != PetType.Spoon) || (pet.Dungeon.Class.EvoBoni == EvoBonus.AllElement && pet.IsEvolved)
                            || (pet.TypeEnum == PetType.Spoon && ElementNeeded != Elements.Neutral))
                        {
                            countElemNeeded++;
                        }
                    }
                    string countElemText = "one pet";
                    if (ElementNeededCount > 1)
                    {
                        countElemText = ElementNeededCount.GuiText + " pets";
                    }
                    if (countElemNeeded >= ElementNeededCount)
                    {
                        sb.Append("Success! Your party had " + countElemText + " with element " + ElementNeeded.ToString() + ".\n");
                    }
                    else
                    {
                        success2 = false;
                        sb.Append("You didn't have " + countElemText + " with element " + ElementNeeded.ToString() + " in your party and failed this event...\n");
                    }
                }
                //is the item missing
                if (success1 && success2 && ItemNeeded != Items.None)
                {
                    // Only the first entry of the needed type is taken. The PetFood block replaces
                    // this lookup, and the HealthPotion block replaces it only when nothing was
                    // found.
                    Item firstItem = party.ItemsToUse.FirstOrDefault(x => x.Type == ItemNeeded);
                    //special food exception
                    if (ItemNeeded == Items.PetFood)
                    {
                        // Food needs 30 of one kind. The kinds are tried from PunyFood through
                        // StrongFood and MightyFood to Chocolate, and the first with at least 30
                        // wins. Each sets a base duration of 2, 3, 4 or 10. For example, 20
                        // PunyFood and 40 StrongFood uses 30 StrongFood with base 3.
                        itemCountNeeded = 30;
                        eventDuration = 2;
                        firstItem = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.PunyFood);
                        if (firstItem == null || firstItem.Count < itemCountNeeded)
                        {
                            eventDuration = 3;
                            firstItem = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.StrongFood);
                        }
                        if (firstItem == null || firstItem.Count < itemCountNeeded)
                        {
                            eventDuration = 4;
                            firstItem = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.MightyFood);
                        }
                        if (firstItem == null || firstItem.Count < itemCountNeeded)
                        {
                            eventDuration = 10;
                            firstItem = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.Chocolate);
                            // Chocolate is the last option. An entry with fewer than 30 is dropped
                            // here, so the item check fails instead of taking a short stack.
                            if (firstItem != null && firstItem.Count < itemCountNeeded)
                            {
                                firstItem = null;
                            }
                        }
                    }
                    //special health potion exception
                    if (firstItem == null && ItemNeeded == Items.HealthPotion)
                    {
                        // This fallback chain runs when no plain HealthPotion is carried:
                        // HealthPotionX, then HealthPotionS, then Elixir. Each step runs only
                        // while nothing has been found yet. Each sets a fixed damage multiplier of
                        // 1.2, 1.3 or 1.5, which ignores eventMulti, unlike the 1.1 * eventMulti
                        // default.
                        potionMulti = 1.2;
                        firstItem = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.HealthPotionX);
                    }
                    if (firstItem == null && ItemNeeded == Items.HealthPotion)
                    {
                        potionMulti = 1.3;
                        firstItem = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.HealthPotionS);
                    }
                    if (firstItem == null && ItemNeeded == Items.HealthPotion)
                    {
                        potionMulti = 1.5;
                        firstItem = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.Elixir);
                    }
                    //item needed was found in the party
                    if (firstItem != null)
                    {
                        // Food starts from its own base here; any other item from the base that
                        // is already scaled, so that one is scaled a second time. For example,
                        // PunyFood with eventMulti 1.5 and timeMulti 2 gives 2 * 3 = 6.
                        eventDuration *= (CDouble)(eventMulti * timeMulti);
                        success3 = true;
                        // itemCountNeeded is subtracted from the entry. An entry left at zero or
                        // below is removed from ItemsToUse, so later events in the same run do not
                        // find it.
                        firstItem.Count -= itemCountNeeded;
                        if (firstItem.Count <= 0)
                        {
                            party.ItemsToUse.Remove(firstItem);
                        }
                        sb.Append("You used up " + itemCountNeeded?.ToString() + " " + firstItem.Name + ".\n");
                    }
                    else
                    {
                        success3 = false;
                        eventDuration = 0; //0 event is like if nothing happens
                        potionMulti = (CDouble)0.5; //minimize success bonus to a minimal gain
                        sb.Append("You didn't have " + itemCountNeeded?.ToString() + " " + Conv.SpaceBeforeUppercase(ItemNeeded.ToString(), false) + " with your party and failed this event...\n");
                    }
                }
            }
            //event is successful bc holyRune or all success checks were true
            bool success = (success1 && success2 && success3) || holyRune;

            //One time calculations + bonus calculation
            CDouble gp = 0;
            //rykker chal bonus
            double rykkerMulti = 1;
            // God power multiplier. In the Rykker challenge it is 2 when any party pet carries a
            // bow and 0 otherwise. Outside that challenge it stays 1.
            if (state.Statistic.IsRykkerChallenge)
            {
                bool hasBow = false;
                foreach(Pet petRykker in party.Pets)
                {
                    // A single bow anywhere in the party is enough. The loop only ever sets the
                    // flag to true.
                    if (petRykker.Dungeon.Weapon.IsBow)
                    {
                        hasBow = true;
                    }
                }
                if (hasBow)
                {
                    rykkerMulti = 2;
                }
                else
                {
                    rykkerMulti = 0;
                }
            }
            // Checked after the bow test, so it overrides a bow's doubling as well as the default
            // of 1.
            if (state.Statistic.IsChallengeWithNoPetGP)
            {
                rykkerMulti = 0;
            }
            // Because the capped timeMulti is folded in here, the god power formulas below
            // multiply by rykkerMulti instead of timeMulti. A bow party with timeMulti 1.5 ends at
            // 3. A multiplier of 0 makes every god power roll 0 before AddGpFromPets.
            rykkerMulti *= timeMulti;

            string description = "";
            // EventType is always set, while result.Type is set only by some branches. The
            // successes of WildAnimals, CursedChest, PortalFromBeyond, Treasure and
            // DeepSeaTreasure, both WoundedPet outcomes, and every failure of the path and
            // stone-style events leave it as EventResult sets it.
            result.EventType = Type;
            // An event type with no case here gets only the heading, the requirement lines and
            // DescResult, with no reward or penalty.
            switch (Type)
            {
                case Events.WildAnimals:
                    if (success)
                    {
                        // Triples the duration worked out above. With no item, eventMulti 1 and
                        // timeMulti 1, that is 2 * 3 = 6 per pet. Thirty PunyFood gives the same
                        // 6, Chocolate gives 30, and a holy rune gives 15.
                        eventDuration *= 3;
                        string growthText = "";
                        foreach (Pet pet in party.Pets)
                        {
                            // Each pet adds the growth itself and returns a text piece. The pieces
                            // are appended to both sb and description.
                            growthText += pet.AddDungeonEventGrowth(eventDuration, state);
                        }
                        // The reported total is the per-pet amount times growthMulti, for example
                        // 6 * growthMulti. The growth a pet actually receives comes from
                        // AddDungeonEventGrowth.
                        result.GrowthGained = eventDuration * growthMulti;
                        sb.Append("All pets in the party received " + result.GrowthGained.ToGuiText(false) + " total growth.\n" + growthText);
                        description = "All pets in the party received " + result.GrowthGained.ToGuiText(false) + " total growth. " + growthText;
                        // The volcano's share is added through the game state, using this amount
                        // and the volcano total worked out earlier. Its returned text goes only
                        // into description, not into sb.
                        description += state.AddVolcanoEventGrowth(eventDuration, totalVolcanoGrowth, volcano);
                    }
                    else
                    {
                        result.Type = EventResults.ExtraMonsters;
                        sb.Append("More monsters appeared.\n");
                    }
                    break;
                case Events.LavaFilledCorridor:
                    if (success)
                    {
                        // Success is passed on only as ExtraRoom. Nothing in this method changes
                        // the number of rooms.
                        result.Type = EventResults.ExtraRoom;
                        sb.Append("You found a shortcut and saved a lot of time " +
                            "so the total number of rooms you could explore increased by one.\n");
                        description = "Your total rooms increased by one.";
                    }
                    else
                    {
                        // The 20% hp loss named in the text is carried only by PetsLose20. No pet
                        // is changed here.
                        result.Type = EventResults.PetsLose20;
                        sb.Append("All pets in the party suffered 20% max hp.\n");
                    }
                    break;
                case Events.UnattendedWeapons:
                    if (success)
                    {
                        // The material count is a roll of 2 to 10, since UnityEngine.Random.Range
                        // excludes its int upper bound, times both multipliers, truncated. A roll
                        // of 7 with eventMulti 1.5 and timeMulti 2 gives 21. Small multipliers can
                        // truncate the count to 0 or 1.
                        int count = (int)(UnityEngine.Random.Range(2, 11) * eventMulti * timeMulti);
                        Item reward = new Item();
                        reward.Count = count;
                        // The roll runs from 0 to 109. Each of the first five materials covers 15
                        // values, about 14% each. Each of the last six covers 5 values, about 4.5%
                        // each. For example, 77 falls in 75 to 79 and gives IronBar.
                        int rand = UnityEngine.Random.Range(0, 110);
                        if (rand < 15)
                        {
                            reward.Type = Items.IronOre;
                        }
                        else if (rand < 30)
                        {
                            reward.Type = Items.IceBlock;
                        }
                        else if (rand < 45)
                        {
                            reward.Type = Items.Wood;
                        }
                        else if (rand < 60)
                        {
                            reward.Type = Items.Feather;
                        }
                        else if (rand < 75)
                        {
                            reward.Type = Items.HotStone;
                        }
                        else if (rand < 80)
                        {
                            reward.Type = Items.IronBar;
                        }
                        else if (rand < 85)
                        {
                            reward.Type = Items.NevermeltingIce;
                        }
                        else if (rand < 90)
                        {
                            reward.Type = Items.SpecialWood;
                        }
                        else if (rand < 95)
                        {
                            reward.Type = Items.BoundFeathers;
                        }
                        else if (rand < 100)
                        {
                            reward.Type = Items.FireStone;
                        }
                        else if (rand < 105)
                        {
                            reward.Type = Items.Whetstone;
                        }
                        else if (rand < 110)
                        {
                            reward.Type = Items.SacredStone;
                        }
                        // Each reward item in this method gets its Type and Count before Init
                        // runs, and its Name is read only after Init.
                        reward.Init();
                        result.GainedItems.Add(reward);
                        // The plural is formed by appending "s". In the long text only "Featherss"
                        // is folded back. In the short text every "ss" in the whole string is
                        // folded to a single "s".
                        sb.Append("You were able to extract materials from the weapons and gained " + reward.Count?.ToString() + " " + (reward.Name + "s!\n").Replace("Featherss", "Feathers"));
                        description = "You gained " + reward.Count?.ToString() + " " + reward.Name + "s.";
                        description = description.Replace("ss", "s");
                    }
                    else
                    {
                        result.Type = EventResults.MonsterExtraDamage;
                        sb.Append("Monsters took the weapons and do 20% more damage!\n");
                    }
                    break;
                case Events.WoundedPet:
                    // The wounded pet is chosen on success and on failure alike, and either effect
                    // lasts 3 rooms through BoostDuration. Success sets its damage multiplier to
                    // potionMulti: 1.1 with eventMulti 1, shown as (1.1 - 1) * 100 = 10 % extra,
                    // or 50 % with an Elixir. Failure sets a fixed 0.5.
                    int aff = UnityEngine.Random.Range(0, party.Pets.Count);
                    Pet affected = party.Pets[aff];
                    affected.Dungeon.BoostDuration = 3;
                    if (success)
                    {
                        affected.Dungeon.DamageMulti = potionMulti;
                        sb.Append(affected.Name + " was wounded but it used a potion and does " + ((potionMulti - 1) * 100).GuiText + " % extra damage for 3 rooms.\n");
                        description = "";
                    }
                    else
                    {
                        affected.Dungeon.DamageMulti = 0.5;
                        sb.Append(affected.Name + " was wounded and will only do half damage for 3 rooms.\n");
                    }
                    break;
                case Events.CursedChest:
                    if (success)
                    {
                        // God power is a roll of 5 to 10 times eventMulti and rykkerMulti, passed
                        // through AddGpFromPets and cut to an integer. Pet stones are a roll of
                        // 250 to 500 times eventMulti and timeMulti. With both multipliers at 1
                        // and no challenge, rolls of 8 and 300 give 8 god power before
                        // AddGpFromPets and 300 stones.
                        gp = (CDouble)(UnityEngine.Random.Range(5, 11) * eventMulti * rykkerMulti);
                        int petStones = (int)(UnityEngine.Random.Range(250, 501) * eventMulti * timeMulti);
                        gp = state.PremiumBoni.AddGpFromPets(gp, null).ToInt();
                        // Stones go both into the player's total and into the hourly statistic.
                        // The treasure branches below update the same two counters.
                        state.Ext.PetStones += petStones;
                        result.GPgained = gp;
                        result.PetStonesGained = petStones;
                        state.Statistic.PetStonesHour += petStones;
                        sb.Append("You opened a cursed chest and found " + gp?.ToString() + " God Power and " + petStones + " pet stones!\n");
                        description = "You found " + gp?.ToString() + " God Power and " + petStones + " pet stones!";
                    }
                    else
                    {
                        result.Type = EventResults.NoLoot;
                        sb.Append("You failed to open a cursed chest and it took away all the loot from the monsters in this room!\n");
                    }
                    break;
                case Events.PortalFromBeyond:
                    if (success)
                    {
                        // God power rolls 2 to 25. Growth is a fixed 15 * eventMulti * timeMulti
                        // per pet, not the event duration, so a holy rune or an item does not
                        // raise it.
                        gp = (CDouble)(UnityEngine.Random.Range(2, 26) * eventMulti * rykkerMulti);
                        CDouble growthCount = (CDouble)(15 * eventMulti * timeMulti);
                        gp = state.PremiumBoni.AddGpFromPets(gp, null).ToInt();
                        result.GPgained = gp;
                        string growthText = "";
                        foreach (Pet pet in party.Pets)
                        {
                            growthText += pet.AddDungeonEventGrowth(growthCount, state);
                        }
                        // The volcano share is added to description first, and the growth sentence
                        // is appended after it.
                        description += state.AddVolcanoEventGrowth(growthCount, totalVolcanoGrowth, volcano);
                        result.GrowthGained = growthCount * growthMulti;
                        sb.Append("A portal opened up, your mage and neutral pets managed to draw in " + gp?.ToString() + " God Power instead of a boss! Your pets also received " + result.GrowthGained.ToGuiText(false) + " total growth.\n" + growthText);
                        description += "All your pets in the party received " + result.GrowthGained.ToGuiText(false) + " growth and you received " + gp?.ToString() + " god power. " + growthText;
                    }
                    else
                    {
                        result.Type = EventResults.BossAttackNoLoot;
                        sb.Append("A boss without loot and experience appeared!\n");
                    }
                    break;
                case Events.Treasure:
                    if (success)
                    {
                        // The roll runs from 10 to 109. A roll of 60 or more, 50 of 100 values,
                        // gives a lucky draw. Otherwise the roll itself becomes the pet stones, 10
                        // to 59. Neither outcome is scaled by eventMulti or timeMulti.
                        int rand = UnityEngine.Random.Range(10, 110);
                        if (rand >= 60)
                        {
                            //lucky draws are with premium
                            state.PremiumBoni.LuckyDraws++;
                            result.LuckyDrawGained = true;
                            sb.Append("You opened a treasure chest and received a lucky draw!\n");
                            description = "You received a lucky draw.";
                        }
                        else
                        {
                            result.PetStonesGained = rand;
                            state.Ext.PetStones += rand;
                            state.Statistic.PetStonesHour += rand;
                            sb.Append("You opened a treasure chest and received " + rand.ToString() + " pet stones!\n");
                            description = "You received " + rand.ToString() + " pet stones.";
                        }
                    }
                    else
                    {
                        result.Type = EventResults.PetsLoseSpeed;
                        sb.Append("You failed to open a treasure chest and the pets in your party lost 20% speed for this room.\n");
                    }
                    break;
                case Events.DeepSeaTreasure:
                    if (success)
                    {
                        // Three rolls: god power 2 to 5, pet stones 5 to 50 and materials 2 to 5.
                        // The stones and materials are scaled by eventMulti and timeMulti and
                        // truncated, while god power uses rykkerMulti like the other branches.
                        gp = (CDouble)(UnityEngine.Random.Range(2, 6) * eventMulti * rykkerMulti);
                        int petStonesAdd = (int)(UnityEngine.Random.Range(5, 51) * eventMulti * timeMulti);
                        int bonusItem = (int)(UnityEngine.Random.Range(2, 6) * eventMulti * timeMulti);
                        gp = state.PremiumBoni.AddGpFromPets(gp, null).ToInt();
                        state.Statistic.PetStonesHour += petStonesAdd;
                        state.Ext.PetStones += petStonesAdd;
                        result.GPgained = gp;
                        result.PetStonesGained = petStonesAdd;
                        Item badge = new Item();
                        badge.Count = bonusItem;
                        //reward
                        int rand = UnityEngine.Random.Range(0, 110);
                        if (rand < 15)
                        {
                            badge.Type = Items.IronOre;
                        }
                        else if (rand < 30)
                        {
                            badge.Type = Items.IceBlock;
                        }
                        else if (rand < 45)
                        {
                            badge.Type = Items.Wood;
                        }
                        else if (rand < 60)
                        {
                            badge.Type = Items.Feather;
                        }
                        else if (rand < 75)
                        {
                            badge.Type = Items.HotStone;
                        }
                        else if (rand < 80)
                        {
                            badge.Type = Items.IronBar;
                        }
                        else if (rand < 85)
                        {
                            badge.Type = Items.NevermeltingIce;
                        }
                        else if (rand < 90)
                        {
                            badge.Type = Items.SpecialWood;
                        }
                        else if (rand < 95)
                        {
                            badge.Type = Items.BoundFeathers;
                        }
                        else if (rand < 100)
                        {
                            badge.Type = Items.FireStone;
                        }
                        else if (rand < 105)
                        {
                            badge.Type = Items.Whetstone;
                        }
                        else if (rand < 110)
                        {
                            badge.Type = Items.SacredStone;
                        }
                        badge.Init();
                        result.GainedItems.Add(badge);

                        sb.Append("You opened a treasure in deep sea and received " + gp?.ToString() + " God Power, " + petStonesAdd.ToString() + " pet stones, and " + bonusItem.ToString() + " " + badge.Name + "s.\n");
                        description = "You received " + gp?.ToString() + " God Power, " + petStonesAdd.ToString() + " pet stones, and " + bonusItem.ToString() + " " + badge.Name + "s.";
                        // The "ss" fold applies to the whole short text, item name included.
                        description = description.Replace("ss", "s");
                    }
                    else
                    {
                        // Two pets are drawn at random and can deal no damage in this room. When
                        // both draws share a TypeEnum, the second pet is drawn once more. The pet
                        // from that first second draw keeps its mark, and the new draw can hit the
                        // same pet again.
                        Pet pet1 = party.Pets[UnityEngine.Random.Range(0, party.Pets.Count)];
                        pet1.Dungeon.NoDamageThisRoom = true;
                        Pet pet2 = party.Pets[UnityEngine.Random.Range(0, party.Pets.Count)];
                        pet2.Dungeon.NoDamageThisRoom = true;
                        if(pet2.TypeEnum == pet1.TypeEnum)
                        {
                            pet2 = party.Pets[UnityEngine.Random.Range(0, party.Pets.Count)];
                            pet2.Dungeon.NoDamageThisRoom = true;
                        }
                        // Even this failed branch pays 2 to 20 pet stones, with no scaling.
                        int petStonesAdd = UnityEngine.Random.Range(2, 21);
                        state.Ext.PetStones += petStonesAdd;
                        state.Statistic.PetStonesHour += petStonesAdd;
                        result.PetStonesGained = petStonesAdd;
                        sb.Append("You opened a treasure in Water Temple, but it froze the hands of " + pet1.Name + " and " + pet2.Name + ". They are unable to deal any damage in this room. You still received " + petStonesAdd.ToString() + " pet stones.\n");
                    }
                    break;
                case Events.Fog:
                    if (success)
                    {
                        // The percentage is 100 * eventMulti, for example 150 for eventMulti 1.5.
                        // It appears only in the texts, and the caller receives the effect only as
                        // result.Type.
                        CDouble xpMulti = (CDouble)(100 * eventMulti);
                        result.Type = EventResults.MonstersLoseSpeedExp;
                        sb.Append("The room was full of fog. Because of your torch you could see, but the enemies lost 20% of their speed. " +
                            "Your pets will receive an extra " + xpMulti.GuiText + "% experience.\n");
                        description = "Your experience is increased by " + xpMulti.GuiText + "%";
                    }
                    else
                    {
                        result.Type = EventResults.MonstersGainSpeed;
                        sb.Append("The room was full of fog which made it hard for you to notice the monsters. They gained 25% extra speed!\n");
                    }
                    break;
                case Events.BurningWeapons:
                    if (success)
                    {
                        // Same 100 * eventMulti display value as Fog. The 30% damage and the
                        // failure's 5% hp loss per turn are named only by the result types.
                        CDouble xpMulti = (CDouble)(100 * eventMulti);
                        result.Type = EventResults.PetsDamageExpBoost;
                        sb.Append("You found burning weapons. Your blacksmith and fire pet managed to enhance your weapons for 30% extra damage and your pets will receive an extra " + xpMulti.GuiText + "% experience in this room.\n");
                        description = "Your experience is increased by " + xpMulti.GuiText + "%";
                    }
                    else
                    {
                        result.Type = EventResults.PetsDamageBoostHpLoss;
                        sb.Append("You found burning weapons. You tried to enhance your weapons. Your party does 10% extra damage but with a huge drawback. They lose 5% of max hp each turn.\n");
                    }
                    break;
                case Events.MonsterProdigy:
                    if (success)
                    {
                        // Same display value again. Killing the monster and strengthening it on
                        // failure are carried only by the result types.
                        CDouble xpMulti = (CDouble)(100 * eventMulti);
                        result.Type = EventResults.RandomMonsterDiesExpBoost;
                        sb.Append("One of the monsters was especially strong, but your assassins managed to kill it before it realized them. Your pets will receive an extra " + xpMulti.GuiText + "% exp in this room.\n");
                        description = "Your experience is increased by " + xpMulti.GuiText + "%";
                    }
                    else
                    {
                        result.Type = EventResults.RandomMonsterMoreStats;
                        sb.Append("One of the monsters is especially strong and has extra hp and damage.\n");
                    }
                    break;
                case Events.HiddenLibrary:
                    if (success)
                    {
                        // No numbers are computed here. The tripled experience and, on failure,
                        // the lost room and extra class experience are named only by the result
                        // type.
                        result.Type = EventResults.TripleExp;
                        sb.Append("You found a hidden library and learned all about the monsters in this room. They will give you three times as much experience.\n");
                        description = "Your experience is tripled.";
                    }
                    else
                    {
                        result.Type = EventResults.LowClassExpLoseTime;
                        sb.Append("You found a hidden library and learned something about the monsters in this room, but because nobody in the party was able to read it, it took a long time. " +
                            "The monsters give 20% extra class experience but because of the time lost the total number of rooms you could explore decreased by 1.\n");
                    }
                    break;
                case Events.FloatingShrine:
                    if (success)
                    {
                        // Growth per pet is 12 * eventMulti * timeMulti, for example 24 with
                        // eventMulti 1 and timeMulti 2.
                        CDouble bonusFactor = (CDouble)(12 * eventMulti * timeMulti);
                        string growthText = "";
                        foreach (Pet pet in party.Pets)
                        {
                            growthText += pet.AddDungeonEventGrowth(bonusFactor, state);
                        }
                        description += state.AddVolcanoEventGrowth(bonusFactor, totalVolcanoGrowth, volcano);
                        result.GrowthGained = bonusFactor * growthMulti;
                        sb.Append("You found a floating shrine and the enemies tried to attack from there. Luckily your wind pets threw them off so they lost their advantage. " +
                            "Your pets also received " + result.GrowthGained.ToGuiText(false) + " total growth for battle, physical and mystic.\n" + growthText);
                        description += "All your pets in the party received " + result.GrowthGained.ToGuiText(false) + " total growth. " + growthText;
                    }
                    else
                    {
                        result.Type = EventResults.MonsterExtraDamage;
                        sb.Append("Monsters will attack from above and do 20% extra damage in this room.\n");
                    }
                    break;
                case Events.CrushingLandslide:
                    if (success)
                    {
                        // The display value is twice that of the other experience events: 200 *
                        // eventMulti.
                        CDouble xpMulti = (CDouble)(200 * eventMulti);
                        result.Type = EventResults.MonsterHalfHealthDefenderExp;
                        sb.Append("A heavy landslide caused a lot of damage. Luckily your defenders managed to direct all the damage to the enemies. " +
                            "The enemies lost 50% of their max hp and your team gained " + xpMulti.GuiText + "% extra exp.\n");
                        description = "Your experience is increased by " + xpMulti.GuiText + "%";
                    }
                    else
                    {
                        result.Type = EventResults.MonsterLose25Pets50;
                        sb.Append("A heavy landslide caused a lot of damage. Your party took most of the damage of it and lost half of their max hp. The enemies lost 25%.\n");
                    }
                    break;
                // The five path events share one pattern: one bar, 30 * rykkerMulti god power
                // through AddGpFromPets, and a 15 * eventMulti experience figure used only in the
                // texts. In a Rykker challenge with a bow and timeMulti 1, the god power is 60
                // before AddGpFromPets. They are not in the holy rune list, and failure sets no
                // result type.
                case Events.IronPath:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.TitaniumBar;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        gp = (CDouble)(30 * rykkerMulti);
                        gp = state.PremiumBoni.AddGpFromPets(gp, null);
                        result.GPgained = gp;

                        CDouble exp = (CDouble)(15 * eventMulti);

                        sb.Append("Your pets found an iron door with a golden keyhole. You used a golden key to open it and followed the way inside.\n" +
                            "The enemies inside were much stronger than outside, but you found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.\n");

                        description = "You found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.";
                        result.Type = EventResults.GP30EnemyHPPower50Exp15;
                    }
                    else
                    {
                        sb.Append("Your pets found an iron door with a golden keyhole. It was closed and you didn't manage to open it.\n");
                    }
                    break;
                case Events.OceanPath:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.TsunamiBar;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        // Same god power formula as IronPath, written as a single call.
                        gp = state.PremiumBoni.AddGpFromPets((CDouble)(30 * rykkerMulti), null);
                        result.GPgained = gp;

                        CDouble exp = (CDouble)(15 * eventMulti);

                        sb.Append("Your pets found an iron door with a blue keyhole. You used a frost key to open it and followed the way inside.\n" +
                            "The enemies inside were much stronger than outside, but you found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.\n");

                        description = "You found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.";
                        result.Type = EventResults.GP30EnemyHPPower50Exp15;
                    }
                    else
                    {
                        sb.Append("Your pets found a door with a blue keyhole. It was closed and you didn't manage to open it.\n");
                    }
                    break;
                case Events.VolcanoPath:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.InfernoBar;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        gp = state.PremiumBoni.AddGpFromPets((CDouble)(30 * rykkerMulti), null);
                        result.GPgained = gp;

                        CDouble exp = (CDouble)(15 * eventMulti);

                        sb.Append("Your pets found an iron door with a burning keyhole. You used a magma key to open it and followed the way inside.\n" +
                            "The enemies inside were much stronger than outside, but you found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.\n");

                        description = "You found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.";
                        result.Type = EventResults.GP30EnemyHPPower50Exp15;
                    }
                    else
                    {
                        sb.Append("Your pets found a door with a burning keyhole. It was closed and you didn't manage to open it.\n");
                    }
                    break;
                case Events.HiddenPath:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.HurricaneBar;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        gp = state.PremiumBoni.AddGpFromPets((CDouble)(30 * rykkerMulti), null);
                        result.GPgained = gp;

                        CDouble exp = (CDouble)(15 * eventMulti);

                        sb.Append("Your pets found a hidden path behind a rainbow and reached a closed door. You used a rainbow key to open it and followed the way inside.\n" +
                            "The enemies inside were much stronger than outside, but you found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.\n");

                        description = "You found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.";
                        result.Type = EventResults.GP30EnemyHPPower50Exp15;
                    }
                    else
                    {
                        sb.Append("Your pets found a hidden path behind a rainbow and reached a closed door. It was closed and you didn't manage to open it.\n");
                    }
                    break;
                case Events.JunglePath:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.ForestBar;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        gp = state.PremiumBoni.AddGpFromPets((CDouble)(30 * rykkerMulti), null);
                        result.GPgained = gp;

                        CDouble exp = (CDouble)(15 * eventMulti);

                        sb.Append("Your pets found a strange door on a tree with a transparent keyhole. You used a mystic key to open it and followed the way inside.\n" +
                            "The enemies inside were much stronger than outside, but you found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.\n");

                        description = "You found a " + reward.Name + ", gained " + exp.GuiText + "% more experience and " + gp?.ToString() + " god power.";
                        result.Type = EventResults.GP30EnemyHPPower50Exp15;
                    }
                    else
                    {
                        sb.Append("Your pets found a strange door on a tree with a transparent keyhole. It was closed and you didn't manage to open it.\n");
                    }
                    break;
                // DwarfenRelict and the four events after it share one pattern: one reward item,
                // growth scaled by difficulty, and a 25 * eventMulti experience figure used only
                // in the texts. They cannot use a holy rune, and failure changes nothing.
                case Events.DwarfenRelict:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.Mythril;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        // Growth rises by a tenth per difficulty point. Difficulty 5 with
                        // eventMulti 1 and timeMulti 1 gives 15 * 1.5 = 22.5 per pet, and
                        // difficulty 0 gives 15.
                        CDouble growthCount = (CDouble)(15 * eventMulti) * (1 + difficulty / 10) * timeMulti;
                        string growthText = "";
                        foreach (Pet pet in party.Pets)
                        {
                            growthText += pet.AddDungeonEventGrowth(growthCount, state);
                        }
                        description += state.AddVolcanoEventGrowth(growthCount, totalVolcanoGrowth, volcano);
                        result.GrowthGained = growthCount * growthMulti;

                        CDouble xpMulti = (CDouble)(25 * eventMulti);

                        sb.Append("Your pets found a weird relict. On the backside you see a text written: 'made in dwarfen land'\n" +
                            "After you touched it, the enemies suddenly became stronger, but you found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and the enemies give " + xpMulti.GuiText + "% more experience.\n" + growthText);

                        description = "You found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and " + xpMulti.GuiText + "% more experience. " + growthText;
                        result.Type = EventResults.EXP25EnemyHPPower50;
                    }
                    else
                    {
                        sb.Append("Your pets found a weird relict. It radiaded an ominous presense and your pets didn't want to risk to touch it.\n");
                    }
                    break;
                case Events.Atlantis:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.OceanStone;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        CDouble growthCount = (CDouble)(15 * eventMulti) * (1 + difficulty / 10) * timeMulti;
                        string growthText = "";
                        foreach (Pet pet in party.Pets)
                        {
                            growthText += pet.AddDungeonEventGrowth(growthCount, state);
                        }
                        description += state.AddVolcanoEventGrowth(growthCount, totalVolcanoGrowth, volcano);
                        result.GrowthGained = growthCount * growthMulti;

                        CDouble xpMulti = (CDouble)(25 * eventMulti);

                        sb.Append("Your pets found a beautiful city underwater.\n" +
                            "Inside, the enemies suddenly became stronger, but you found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and the enemies give " + xpMulti.GuiText + "% more experience.\n" + growthText);

                        description = "You found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and " + xpMulti.GuiText + "% more experience. " + growthText;
                        result.Type = EventResults.EXP25EnemyHPPower50;
                    }
                    else
                    {
                        sb.Append("Your pets found a beautiful city underwater but decided to go a different way because not every pet in the team could breathe underwater.\n");
                    }
                    break;
                case Events.Geyser:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.SunStone;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        CDouble growthCount = (CDouble)(15 * eventMulti) * (1 + difficulty / 10) * timeMulti;
                        string growthText = "";
                        foreach (Pet pet in party.Pets)
                        {
                            growthText += pet.AddDungeonEventGrowth(growthCount, state);
                        }
                        description += state.AddVolcanoEventGrowth(growthCount, totalVolcanoGrowth, volcano);
                        result.GrowthGained = growthCount * growthMulti;

                        CDouble xpMulti = (CDouble)(25 * eventMulti);

                        sb.Append("Your pets found fiery geyser. There was a big path inside and all your pets went inside.\n" +
                            "Inside, the enemies suddenly became stronger, but you found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and the enemies give " + xpMulti.GuiText + "% more experience.\n" + growthText);

                        description = "You found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and " + xpMulti.GuiText + "% more experience. " + growthText;
                        result.Type = EventResults.EXP25EnemyHPPower50;
                    }
                    else
                    {
                        sb.Append("Your pets found fiery geyser. There was a big path inside, but too hot for some of your pets so they went a different way.\n");
                    }
                    break;
                case Events.SkyTower:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.SkyStone;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        CDouble growthCount = (CDouble)(15 * eventMulti) * (1 + difficulty / 10) * timeMulti;
                        string growthText = "";
                        foreach (Pet pet in party.Pets)
                        {
                            growthText += pet.AddDungeonEventGrowth(growthCount, state);
                        }
                        description += state.AddVolcanoEventGrowth(growthCount, totalVolcanoGrowth, volcano);
                        result.GrowthGained = growthCount * growthMulti;

                        CDouble xpMulti = (CDouble)(25 * eventMulti);

                        sb.Append("Your pets found a big tower in the sky.\n" +
                            "Inside, the enemies suddenly became stronger, but you found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and the enemies give " + xpMulti.GuiText + "% more experience.\n" + growthText);

                        description = "You found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and " + xpMulti.GuiText + "% more experience. " + growthText;
                        result.Type = EventResults.EXP25EnemyHPPower50;
                    }
                    else
                    {
                        sb.Append("Your pets found a big tower in the sky but it was unreachable for some of the pets so they went a different way.\n");
                    }
                    break;
                case Events.BigBoulder:
                    if (success)
                    {
                        Item reward = new Item();
                        reward.Type = Items.JungleStone;
                        reward.Count = 1;
                        reward.Init();
                        result.GainedItems.Add(reward);

                        CDouble growthCount = (CDouble)(15 * eventMulti) * (1 + difficulty / 10) * timeMulti;
                        string growthText = "";
                        foreach (Pet pet in party.Pets)
                        {
                            growthText += pet.AddDungeonEventGrowth(growthCount, state);
                        }
                        description += state.AddVolcanoEventGrowth(growthCount, totalVolcanoGrowth, volcano);
                        result.GrowthGained = growthCount * growthMulti;

                        CDouble xpMulti = (CDouble)(25 * eventMulti);

                        sb.Append("Your pets found a big boulder which blocked a path and moved it away.\n" +
                            "Suddenly, the enemies suddenly became stronger, but you found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and the enemies give " + xpMulti.GuiText + "% more experience.\n" + growthText);

                        description = "You found a " + reward.Name + ", your pets gained " + result.GrowthGained.ToGuiText(false) + " total growth and " + xpMulti.GuiText + "% more experience. " + growthText;
                        result.Type = EventResults.EXP25EnemyHPPower50;
                    }
                    else
                    {
                        sb.Append("Your pets found a big boulder which blocked a path. Your pets didn't manage to remove it so they ignored it.\n");
                    }
                    break;
            }
            // Only challenge runs that earned god power get a note. A rykkerMulti above 1 picks
            // the doubling text, and anything else picks the stolen text.
            if(state.Statistic.IsRykkerChallenge && gp > 0)
            {
                if (rykkerMulti > 1)
                {
                    sb.Append("Rykker Bow liked the bow in your party and doubled the god power you found.\n");
                    description += "Rykker Bow liked the bow in your party and doubled the god power you found.\n";
                }
                else
                {
                    sb.Append("Rykker Bow did not approve of their choice of weapon and stole the god power.\n");
                    description += "Rykker Bow did not approve of their choice of weapon and stole the god power.\n";
                }
            }
            // On failure the branch's description is dropped, so only the success text of a branch
            // reaches DescResult.
            if (success)
            {
                result.DescResult = Name + ": cleared with success. " + description + "\n";
            }
            else
            {
                result.DescResult = Name + ": failed to clear.\n";
            }
            // The full log goes into InfoText: the rune line, the requirement lines and the branch
            // text.
            result.InfoText = sb.ToString();
            return result;
        }

        /// <summary>
        /// InitAllEvents fills this list by replacing it whole. Init reads from it, so until
        /// InitAllEvents has run the list is empty and Init changes nothing.
        /// </summary>
        public static List<DungeonEvent> AllEvents = new List<DungeonEvent>();

        /// <summary>
        /// Copies ItemNeeded, ClassNeeded, ElementNeeded and the texts from the loaded event of the same type
        /// </summary>
        public void Init()
        {
            // If several entries share a Type, the first one wins. With no match, every field,
            // DescRequirement included, keeps its current value.
            DungeonEvent prepared = AllEvents.FirstOrDefault(x => x.Type == Type);
            if (prepared != null)
            {
                ItemNeeded = prepared.ItemNeeded;
                ClassNeeded = prepared.ClassNeeded;
                ClassNeededCount = prepared.ClassNeededCount;
                ElementNeeded = prepared.ElementNeeded;
                ElementNeededCount = prepared.ElementNeededCount;
                Name = prepared.Name;
                DescPositive = prepared.DescPositive;
                DescNegative = prepared.DescNegative;

                // Each line is added only when its count is above zero, or for the item, when it
                // is not None. With all three absent, the text ends right after "To succeed you
                // need: ".
                string requireClass = "";
                if(ClassNeededCount > 0)
                {
                    requireClass = "\n- " + ClassNeededCount.GuiText + " * " + ClassNeeded.ToString() + " pet";
                }
                string requireElem = "";
                if (ElementNeededCount > 0)
                {
                    requireElem = "\n- " + ElementNeededCount.GuiText + " * " + ElementNeeded.ToString() + " elemental pet";
                }
                string requireItem = "";
                if (ItemNeeded != Items.None)
                {
                    requireItem = "\n- " + Conv.SpaceBeforeUppercase(ItemNeeded.ToString(), false);
                }

                DescRequirement = "\n\nTo succeed you need: " + requireClass + requireElem + requireItem;
            }
        }

        public static List<DungeonEvent> InitAllEvents()
        {
            List<DungeonEvent> result = new List<DungeonEvent>();
            // The data is a text asset loaded through Resources under that name, and each line is
            // one event. Carriage returns are removed so that Windows and Unix line endings split
            // the same way. If the asset is missing, the as cast yields null and reading text
            // throws.
            string[] events = (Resources.Load("ITRTG Pet Evolutions - Event") as TextAsset).text.Replace("\r", "").Split('\n');
            int line = 0;
            foreach (string prepareEvent in events)
            {
                line++;
                // The first row is a header and is skipped. Every other row becomes an event, so a
                // blank row, such as one after a final newline, adds an event with default values.
                if (line >= 2)
                {
                    // Columns are split by tab: 0 event type, 1 positive text, 2 negative text, 3
                    // item, 4 class, 5 class count, 6 element, 7 element count. Any further
                    // columns are ignored.
                    string[] arr2 = prepareEvent.Split('\t');
                    DungeonEvent actEvent = new DungeonEvent();
                    for (int i = 0; i < arr2.Length; i++)
                    {
                        string part = arr2[i];
                        // "-" marks an empty cell. An empty cell leaves its field at the default:
                        // Earth for the element, zero for the counts, empty texts, and the enum
                        // defaults for type, item and class.
                        if(part.Equals("-"))
                        {
                            part = "";
                        }
                        if (!string.IsNullOrEmpty(part))
                        {
                            //Get name of event
                            if (i == 0)
                            {
                                // Enum names are parsed ignoring case. A name that matches no
                                // member makes Enum.Parse throw, which stops the whole load. The
                                // display Name is derived from the parsed Type, not from the raw
                                // cell.
                                actEvent.Type = (Events)Enum.Parse(typeof(Events), part, true);
                                actEvent.Name = Conv.SpaceBeforeUppercase(actEvent.Type.ToString(), false);
                            }
                            else if(i == 1)
                            {
                                actEvent.DescPositive = part;
                            }
                            else if (i == 2)
                            {
                                actEvent.DescNegative = part;
                            }
                            else if (i == 3)
                            {
                                actEvent.ItemNeeded = (Items)Enum.Parse(typeof(Items), part, true);
                            }
                            else if (i == 4)
                            {
                                actEvent.ClassNeeded = (PetClasses)Enum.Parse(typeof(PetClasses), part, true);
                            }
                            else if (i == 5)
                            {
                                // Counts go through Conv.StringToDouble and are stored as CDouble,
                                // so they compare against the pet counts in CalculateEvent.
                                actEvent.ClassNeededCount = (CDouble)Conv.StringToDouble(part);
                            }
                            else if (i == 6)
                            {
                                actEvent.ElementNeeded = (Elements)Enum.Parse(typeof(Elements), part, true);
                            }
                            else if (i == 7)
                            {
                                actEvent.ElementNeededCount = (CDouble)Conv.StringToDouble(part);
                            }
                        }
                    }
                    result.Add(actEvent);
                }
            }
            // The new list replaces AllEvents and is also returned, so both refer to the same
            // list.
            AllEvents = result;
            return result;
        }
    }
}
