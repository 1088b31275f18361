/*
 * Holds the pet side of the state and the rules that keep its linked parts consistent. Pets,
 * parties and started runs are tied by pet types, party slots and each party's CurrentDungeon.
 * Equip is tied to pet slots by numeric link ids: SetEquipId hands them out, and
 * RemoveEquipFromPet and ResetEquipId clear them. Init must run after Deserialize, once the whole
 * GameState exists, because it derives crafting and dungeon flags, party pet lists, merged gems
 * and the equip bonus from the loaded data. Serialize writes every list and counter under a short
 * key that Deserialize reads back, with the crystal factory nested under its own key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The pet side of the game state: the pets, dungeon parties and runs, pet items, equip, gems,
    /// crafting jobs, pet cards and the pet currencies.
    /// </summary>
    public class Ext : Serializer
    {
        /// <summary>
        /// After the constructor this holds one pet per PetType except None, and Deserialize
        /// replaces pets of matching types in place, so the list keeps that shape.
        /// </summary>
        public List<Pet> AllPets = new List<Pet>();
        /// <summary>
        /// Each party's CurrentDungeon names the dungeon type it runs. CancelDungeon matches
        /// parties by it, and CheckPetParties reads each party's PetIds.
        /// </summary>
        public List<DungeonParty> DungeonParties = new List<DungeonParty>();
        /// <summary>
        /// Runs in progress: UpdateDuration advances them, and FinishDungeon and CancelDungeon take
        /// them out.
        /// </summary>
        public List<Dungeon> StartedDungeons = new List<Dungeon>();
        /// <summary>
        /// One stack per item type, created on the first AddPetItem. The four food and chocolate
        /// types go to their own counters and never get a stack here.
        /// </summary>
        public List<Item> PetItems = new List<Item>();
        /// <summary>
        /// Owned pet equip. Throughout this class an EquipId of 0 is treated as not linked to any
        /// pet slot.
        /// </summary>
        public List<PetEquip> PetEquips = new List<PetEquip>();
        /// <summary>
        /// Stacks keyed by element and level. AddGems adds to a matching stack, and InitGems merges
        /// duplicates left by loading.
        /// </summary>
        public List<Gem> Gems = new List<Gem>();
        /// <summary>
        /// The Crafter of each job in work marks that pet as crafting in Init; queued jobs do not.
        /// </summary>
        public List<Crafting> CraftingsInWork = new List<Crafting>();
        public List<Crafting> CraftingsInQueue = new List<Crafting>();
        /// <summary>
        /// Kept apart from DungeonParties, so CancelDungeon and CheckPetParties never touch it; in
        /// this class only FinishChallengeDungeon runs it.
        /// </summary>
        public DungeonParty ChallengeParty = new DungeonParty();
        public List<PetCard> PetCards = new List<PetCard>();
        /// <summary>
        /// Not saved on its own: its string is nested inside this object's string under key am.
        /// </summary>
        public CrystalFactory Factory = new CrystalFactory();
        public AfkGame AfkGame = new AfkGame();
        public Lucky Lucky = new Lucky();
        public Milestones MileStones = new Milestones();

        public CDouble PetStones = 0;
        public CDouble PetStonesSpent = 0;
        public CDouble FreeExpPool = 0;
        public CDouble PunyFood = 0;
        public CDouble StrongFood = 0;
        public CDouble MightyFood = 0;
        public CDouble Chocolate = 0;
        public CDouble AdPoints = 0;
        public int AdsWatched;
        /// <summary>
        /// Starts at 1 for a new game; a load overwrites it with the saved value.
        /// </summary>
        public CDouble RTIPetSlots = 1;
        public int CraftingQueueSlots;
        public CDouble ChallengeTriesUsed = 0;
        public bool GemExtraSlot;
        public bool InfinityPartsSlot;

        /// <summary>
        /// Multiplies the pet power in campaigns; raised by boss kills in the no room death
        /// challenge.
        /// </summary>
        public CDouble PetPowerMultiCampaigns = 1;

        /// <summary>
        /// Like every counter below, it is written by Serialize and read back by Deserialize under
        /// its own key.
        /// </summary>
        public CDouble SpaceDimBoost = 0;
        public CDouble UBV4FightTimeReduction = 0;

        // Challenge point perks.
        public bool EarlySpaceDim;
        public bool ChpCrystalSacrifice;
        public bool ChpGemKeepLv;
        public bool ChpQuestOvertime;
        public CDouble ChpD4BossRoom = 0;
        public CDouble ChpDungeonCraftingBoost = 0;
        public CDouble ChpDungeonDropBoost = 0;
        public CDouble ChpDungeonExpBoost = 0;
        public CDouble ChpDungeonTime = 0;
        public CDouble ChpMaxChallengetries = 0;

        // Summed specials of the equip on all pets, in percent (SetEquipBonus).
        public CDouble EquipPlayerHP = 0;
        public CDouble EquipPlayerAttack = 0;
        public CDouble EquipPlayerMystic = 0;
        public CDouble EquipBuildingSpeed = 0;
        public CDouble EquipCreatingSpeed = 0;
        /// <summary>
        /// The two multis start at 1 and are multiplied per event equip, while the other bonuses
        /// are summed from 0.
        /// </summary>
        public CDouble EquipBuildingSpeedMulti = 1;
        public CDouble EquipCreatingSpeedMulti = 1;

        /// <summary>
        /// A new game: one locked pet of every type.
        /// </summary>
        public Ext()
        {
            // PetType.None is skipped, and the All check keeps one pet per type even if GetValues
            // yields a value twice.
            foreach (PetType type in Enum.GetValues(typeof(PetType)))
            {
                if (type != PetType.None && AllPets.All(x => x.TypeEnum != type))
                {
                    AllPets.Add(new Pet(type));
                }
            }
        }

        /// <summary>
        /// Links everything after a load or a new game, once the whole state exists: pet stats,
        /// crafting and dungeon flags, parties, gems and the equip bonus.
        /// </summary>
        public void Init(GameState state)
        {
            // This first pass sets the crafting and in-dungeon flags of every pet before any pet's
            // dungeon stats are built in the second pass.
            foreach (Pet pet in AllPets)
            {
                // A pet counts as crafting when any job in work names its type as crafter.
                pet.IsCrafting = CraftingsInWork.Any(x => x.Crafter == pet.TypeEnum);
                pet.SetIsInDungeon(state);
            }
            foreach (Pet pet in AllPets)
            {
                pet.InitDungeonStats(state);
            }
            // Party pet lists are rebuilt from state only after every pet's stats exist.
            foreach (DungeonParty party in DungeonParties)
            {
                party.InitPets(state);
            }
            ChallengeParty.InitPets(state);
            // Merges and sorts the loaded gem stacks.
            InitGems();
            Pet.InitOwlSparks(state);
            // Runs last, after all pet stats are initialized, because it reads each unlocked pet's
            // weapon, armor and accessory.
            SetEquipBonus(state);
        }

        /// <summary>
        /// Advances the started dungeons; the food of the pets runs down.
        /// </summary>
        public void UpdateDuration(long ms)
        {
            // Every started run gets the same elapsed value.
            foreach (Dungeon dungeon in StartedDungeons)
            {
                dungeon.UpdateDuration(ms);
            }
            foreach (Pet pet in AllPets)
            {
                // The feed timer counts down only while it is positive and is clamped at 0. For
                // example, 300 left with 500 elapsed gives -200, which is set to 0.
                if (pet.FeedTimer > 0)
                {
                    pet.FeedTimer -= ms;
                    if (pet.FeedTimer < 0)
                    {
                        pet.FeedTimer = 0;
                    }
                }
            }
        }

        public int UnlockedPetCount()
        {
            return AllPets.Count(x => x.IsUnlocked);
        }

        public int EvolvedPetCount()
        {
            // A pet that is evolved but still locked is not counted.
            return AllPets.Count(x => x.IsUnlocked && x.IsEvolved);
        }

        /// <summary>
        /// Returns a new list, so changes to it do not alter AllPets.
        /// </summary>
        public List<Pet> GetUnlockedPets()
        {
            return AllPets.Where(x => x.IsUnlocked).ToList();
        }

        /// <summary>
        /// Pets free for a village job: available, in no dungeon party, of the element (All for
        /// any), at least the class level and, unless told otherwise, evolved. The pet now in the
        /// slot is left out.
        /// </summary>
        public List<Pet> GetAvailablePets(Pet currentPet, Elements element = Elements.All, CDouble minClassLevel = null, bool onlyEvolved = true)
        {
            // A null minimum becomes 0, so by default any class level of 0 or more passes.
            if (minClassLevel == null)
            {
                minClassLevel = 0;
            }
            // A DungeonPartySlot of 0 means the pet is in no party. The type check keeps
            // currentPet itself out of the result.
            return AllPets.Where(x => x.IsAvailable && x.DungeonPartySlot == 0
                                      && (element == Elements.All || x.Dungeon.Element == element)
                                      && x.Dungeon.Class.Level >= minClassLevel
                                      && (!onlyEvolved || x.IsEvolved)
                                      && (currentPet == null || x.TypeEnum != currentPet.TypeEnum)).ToList();
        }

        /// <summary>
        /// Resolves a finished run and does the bookkeeping: the run is taken out of the started
        /// dungeons and its party and pets are free again. A rerun of the same Dungeon object
        /// starts from a clean summary. False when the time is not up.
        /// </summary>
        public bool FinishDungeon(GameState state, Dungeon dungeon, DungeonParty party)
        {
            // The pet list is rebuilt from state first, so the empty check and the loops below see
            // the party's current pets.
            party.InitPets(state);
            if (party.Pets.Count == 0)
            {
                // An empty party can never finish, so the run is given up.
                CancelDungeon(dungeon);
                return false;
            }

            // Clearing these before CalculateResult makes a rerun of the same object start with no
            // leftover rooms, summary or results.
            dungeon.LeftOverRoomsAfterDied = 0;
            dungeon.TotalSummary = "";
            dungeon.AllResults = new List<DungeonResult>();
            // When CalculateResult returns false, the run stays in StartedDungeons and the party
            // keeps its CurrentDungeon.
            if (!dungeon.CalculateResult(state, party, 1))
            {
                return false;
            }

            // The run is removed and the party freed only after the result was calculated.
            StartedDungeons.Remove(dungeon);
            party.CurrentDungeon = DungeonTypes.None;
            foreach (Pet pet in party.Pets)
            {
                pet.IsInDungeon = false;
                pet.Dungeon.Init(state, pet);
                // The description argument is 1 for party slots below 4 and 2 for the rest; for
                // example, slot 2 gives 1 and slot 5 gives 2.
                pet.SetDungeonDescription(pet.DungeonPartySlot < 4 ? 1 : 2);
            }
            // Every pet's in-dungeon flag is recomputed from state, not only this party's, after
            // the run and party were released above.
            foreach (Pet pet in AllPets)
            {
                pet.SetIsInDungeon(state);
            }
            return true;
        }

        /// <summary>
        /// Runs a challenge dungeon count times with the challenge party; the tries are used up
        /// except for the test dummy.
        /// </summary>
        public void FinishChallengeDungeon(GameState state, Dungeon dungeon, int count)
        {
            DungeonParty party = ChallengeParty;
            party.InitPets(state);
            // With no pets, or a count below 1, nothing happens: no tries are used and no summary
            // is cleared.
            if (party.Pets.Count == 0 || count < 1)
            {
                return;
            }
            // Stats are initialized before the runs and again after them, so the pets leave with
            // freshly built stats.
            foreach (Pet pet in party.Pets)
            {
                pet.Dungeon.Init(state, pet);
            }
            dungeon.TotalSummary = "";
            dungeon.AllResults = new List<DungeonResult>();
            dungeon.CalculateChallengeDungeon(state, party, count);
            // The test dummy costs no tries; any other type adds count, so 3 runs add 3 to
            // ChallengeTriesUsed.
            if (dungeon.Type != DungeonTypes.TestDummy)
            {
                ChallengeTriesUsed += count;
            }
            foreach (Pet pet in party.Pets)
            {
                pet.Dungeon.Init(state, pet);
            }
        }

        /// <summary>
        /// Stops a run without reward; its party and pets are free again.
        /// </summary>
        public void CancelDungeon(Dungeon dungeon)
        {
            // No result is calculated. CurrentDuration goes back to 0, so a later start of the
            // same object begins from zero.
            StartedDungeons.Remove(dungeon);
            dungeon.CurrentDuration = 0;
            // Every party whose CurrentDungeon matches this run's type is freed. The challenge
            // party is not in DungeonParties and is left as it is.
            foreach (DungeonParty party in DungeonParties.Where(x => x.CurrentDungeon == dungeon.Type))
            {
                party.CurrentDungeon = DungeonTypes.None;
                foreach (Pet pet in party.Pets)
                {
                    // Only the flag is cleared here; SetIsInDungeon is not called.
                    pet.IsInDungeon = false;
                }
            }
        }

        /// <summary>
        /// Resets the party slot of pets no party holds.
        /// </summary>
        public void CheckPetParties()
        {
            foreach (Pet pet in AllPets)
            {
                // A pet keeps a nonzero slot only when some party lists its type in PetIds. The
                // challenge party's list is not checked.
                if (pet.DungeonPartySlot != 0 && !DungeonParties.Any(x => x.PetIds.Contains(pet.TypeEnum)))
                {
                    pet.DungeonPartySlot = 0;
                }
            }
        }

        public void AddGems(Elements type, CDouble count, CDouble level)
        {
            // Gems stack by element and exact level. A level not yet held starts a new stack at 0
            // before count is added.
            Gem gem = Gems.FirstOrDefault(x => x.Type == type && x.Level == level);
            if (gem == null)
            {
                gem = new Gem(type) { Level = level, Count = 0 };
                Gems.Add(gem);
            }
            // Count is added as given, with no clamp, so a negative count lowers the stack.
            gem.Count += count;
        }

        /// <summary>
        /// Joins stacks of the same element and level, drops empty ones and sorts by element and
        /// level.
        /// </summary>
        public void InitGems()
        {
            // The first stack seen for each element and level is kept as the target, and later
            // duplicates add their count to it.
            List<Gem> gems = new List<Gem>();
            foreach (Gem gem in Gems)
            {
                Gem same = gems.FirstOrDefault(x => x.Type == gem.Type && x.Level == gem.Level);
                if (same != null)
                {
                    same.Count += gem.Count;
                }
                else
                {
                    gems.Add(gem);
                }
            }
            // After merging, stacks whose summed count is not above 0 are dropped. For example,
            // two Fire level 5 stacks of 2 and 3 become one stack of 5; the rest sort by element,
            // then level.
            Gems = gems.Where(x => x.Count > 0).OrderBy(x => x.Type).ThenBy(x => x.Level.Double).ToList();
        }

        /// <summary>
        /// Adds count of the item's type to the inventory; food and chocolate go to their counters.
        /// </summary>
        public void AddPetItem(Item item, CDouble count)
        {
            // Food and chocolate return early into their counters and never get an item stack.
            switch (item.Type)
            {
                case Items.PunyFood:
                    PunyFood += count;
                    return;
                case Items.StrongFood:
                    StrongFood += count;
                    return;
                case Items.MightyFood:
                    MightyFood += count;
                    return;
                case Items.Chocolate:
                    Chocolate += count;
                    return;
            }
            // Other types add to the single stack of that type, created with count 0 if absent, so
            // the passed item itself is never stored.
            Item stock = PetItems.FirstOrDefault(x => x.Type == item.Type);
            if (stock == null)
            {
                stock = new Item(item.Type);
                stock.Count = 0;
                PetItems.Add(stock);
            }
            stock.Count += count;
        }

        public void RemoveItem(Item item, CDouble count)
        {
            switch (item.Type)
            {
                case Items.PunyFood:
                    // Counters are clamped at 0, so 3 puny food minus 5 leaves 0, not -2.
                    PunyFood = Check.MinMax(PunyFood - count, 0, double.MaxValue);
                    return;
                case Items.StrongFood:
                    StrongFood = Check.MinMax(StrongFood - count, 0, double.MaxValue);
                    return;
                case Items.MightyFood:
                    MightyFood = Check.MinMax(MightyFood - count, 0, double.MaxValue);
                    return;
                case Items.Chocolate:
                    Chocolate = Check.MinMax(Chocolate - count, 0, double.MaxValue);
                    return;
            }
            // Removing a type that has no stack does nothing; a stack is clamped at 0 but stays in
            // the list.
            Item stock = PetItems.FirstOrDefault(x => x.Type == item.Type);
            if (stock != null)
            {
                stock.Count -= count;
                if (stock.Count < 0)
                {
                    stock.Count = 0;
                }
            }
        }

        /// <summary>
        /// Returns the stack object itself, or null; food and chocolate have no stack, so they
        /// return null.
        /// </summary>
        public Item GetItem(Items type)
        {
            return PetItems.FirstOrDefault(x => x.Type == type);
        }

        /// <summary>
        /// Food and chocolate are read from their counters, other types from their stack, and a
        /// missing stack gives 0.
        /// </summary>
        public int GetItemCount(Items type)
        {
            switch (type)
            {
                case Items.PunyFood:
                    return PunyFood.ToIntFloor();
                case Items.StrongFood:
                    return StrongFood.ToIntFloor();
                case Items.MightyFood:
                    return MightyFood.ToIntFloor();
                case Items.Chocolate:
                    return Chocolate.ToIntFloor();
            }
            Item stock = GetItem(type);
            return stock == null ? 0 : stock.Count.ToIntFloor();
        }

        /// <summary>
        /// How many owned pieces of this equip have at least the upgrade level and quality.
        /// </summary>
        public int GetEquipCount(Equips type, CDouble minLevel, Qualities minQuality)
        {
            // Compares with at least, so higher upgrades and qualities also count.
            return PetEquips.Count(x => x.Type == type && x.UpgradeLevel >= minLevel && x.Quality >= minQuality);
        }

        /// <summary>
        /// A fresh link id for the equip, higher than every id in use; it is set on the equip and
        /// returned.
        /// </summary>
        public int SetEquipId(PetEquip equip)
        {
            // The new id is one above the largest id in use, counting both owned equip and the
            // three slot ids of each pet. With 7 as the highest it gives 8; with none in use it
            // gives 1.
            int max = 0;
            foreach (PetEquip e in PetEquips)
            {
                max = Math.Max(max, e.EquipId);
            }
            foreach (Pet pet in AllPets)
            {
                max = Math.Max(max, Math.Max(pet.Dungeon.EquipIdWeapon, Math.Max(pet.Dungeon.EquipIdArmor, pet.Dungeon.EquipIdAcc)));
            }
            equip.EquipId = max + 1;
            return equip.EquipId;
        }

        /// <summary>
        /// Frees the equip linked by this id.
        /// </summary>
        public void ResetEquipId(int equipId)
        {
            // 0 is the unlinked id; returning here keeps the loop from clearing every unlinked
            // equip.
            if (equipId == 0)
            {
                return;
            }
            // Every equip carrying this id is freed if more than one shares it. The pets' slot ids
            // are not changed here.
            foreach (PetEquip equip in PetEquips.Where(x => x.EquipId == equipId))
            {
                equip.EquipId = 0;
                equip.PetEquipped = null;
            }
        }

        /// <summary>
        /// True when two owned equips share a link id, or two pet slots hold the same id.
        /// </summary>
        public bool CheckDuplicateEquipIds()
        {
            // Unlinked equip (id 0) is left out, so many unlinked pieces do not count as
            // duplicates.
            List<int> ids = PetEquips.Where(x => x.EquipId != 0).Select(x => x.EquipId).ToList();
            if (ids.Count != ids.Distinct().Count())
            {
                return true;
            }
            // The slot ids of all pets are pooled, so the same id on two pets, or on two slots of
            // one pet, counts as a duplicate.
            List<int> slots = new List<int>();
            foreach (Pet pet in AllPets)
            {
                slots.Add(pet.Dungeon.EquipIdWeapon);
                slots.Add(pet.Dungeon.EquipIdArmor);
                slots.Add(pet.Dungeon.EquipIdAcc);
            }
            // Empty slots hold 0 and are ignored.
            slots = slots.Where(x => x != 0).ToList();
            return slots.Count != slots.Distinct().Count();
        }

        /// <summary>
        /// Takes the equip off the pet wearing it; returns that pet's type, or None.
        /// </summary>
        public PetType RemoveEquipFromPet(PetEquip equip)
        {
            // When App.State is null, the slots are still cleared, but the owner's stats,
            // description and the bonus are not rebuilt.
            GameState state = App.State;
            Pet owner = null;
            // The owner is looked up by link id first, then by the PetEquipped back reference,
            // then by the same object sitting in a slot.
            if (equip.EquipId != 0)
            {
                owner = AllPets.FirstOrDefault(x => x.Dungeon.EquipIdWeapon == equip.EquipId || x.Dungeon.EquipIdArmor == equip.EquipId || x.Dungeon.EquipIdAcc == equip.EquipId);
            }
            if (owner == null)
            {
                owner = equip.PetEquipped ?? AllPets.FirstOrDefault(x => x.Dungeon.Weapon == equip || x.Dungeon.Armor == equip || x.Dungeon.Accessory == equip);
            }
            // With no owner, the equip only loses its id and None is returned.
            if (owner == null)
            {
                equip.EquipId = 0;
                return PetType.None;
            }
            // Each slot is checked on its own, so the equip is cleared from every slot of the
            // owner that holds it. The id match needs a nonzero id, so 0 never matches empty
            // slots, and a cleared slot gets an empty PetEquip rather than null.
            DungeonStats stats = owner.Dungeon;
            if (stats.Weapon == equip || equip.EquipId != 0 && stats.EquipIdWeapon == equip.EquipId)
            {
                stats.EquipIdWeapon = 0;
                stats.Weapon = new PetEquip();
            }
            if (stats.Armor == equip || equip.EquipId != 0 && stats.EquipIdArmor == equip.EquipId)
            {
                stats.EquipIdArmor = 0;
                stats.Armor = new PetEquip();
            }
            if (stats.Accessory == equip || equip.EquipId != 0 && stats.EquipIdAcc == equip.EquipId)
            {
                stats.EquipIdAcc = 0;
                stats.Accessory = new PetEquip();
            }
            // The equip is unlinked only after the slots were checked, because the id checks above
            // need its old id.
            equip.EquipId = 0;
            equip.PetEquipped = null;
            if (state != null)
            {
                stats.Init(state, owner);
                owner.SetDungeonDescription();
                SetEquipBonus(state);
            }
            return owner.TypeEnum;
        }

        /// <summary>
        /// Sums the player-wide specials of the equip on all pets.
        /// </summary>
        public void SetEquipBonus(GameState state)
        {
            // All totals restart at 0 and the multis at 1, so each call recomputes rather than
            // adds; equip on locked pets is left out.
            EquipPlayerHP = 0;
            EquipPlayerAttack = 0;
            EquipPlayerMystic = 0;
            EquipBuildingSpeed = 0;
            EquipCreatingSpeed = 0;
            EquipBuildingSpeedMulti = 1;
            EquipCreatingSpeedMulti = 1;
            foreach (Pet pet in AllPets.Where(x => x.IsUnlocked))
            {
                foreach (PetEquip equip in new[] { pet.Dungeon.Weapon, pet.Dungeon.Armor, pet.Dungeon.Accessory })
                {
                    // Null slots and equip without a name add nothing.
                    if (equip == null || string.IsNullOrEmpty(equip.Name))
                    {
                        continue;
                    }
                    switch (equip.Special)
                    {
                        case Specials.PlayerHP:
                            EquipPlayerHP += equip.SpecialEffectBoost;
                            break;
                        case Specials.PlayerAttack:
                            EquipPlayerAttack += equip.SpecialEffectBoost;
                            break;
                        case Specials.PlayerMystic:
                            EquipPlayerMystic += equip.SpecialEffectBoost;
                            break;
                        case Specials.BuildingSpeed:
                            EquipBuildingSpeed += equip.SpecialEffectBoost;
                            break;
                        case Specials.CreationSpeed:
                            EquipCreatingSpeed += equip.SpecialEffectBoost;
                            break;
                        // Event equip adds to the summed bonus and also multiplies the multi by 1
                        // plus the second boost over 100; two pieces with 20 give 1.2 times 1.2,
                        // which is 1.44.
                        case Specials.BuildingEvent:
                            EquipBuildingSpeed += equip.SpecialEffectBoost;
                            EquipBuildingSpeedMulti *= 1 + equip.SpecialEffectBoost2 / 100;
                            break;
                        case Specials.CreationEvent:
                            EquipCreatingSpeed += equip.SpecialEffectBoost;
                            EquipCreatingSpeedMulti *= 1 + equip.SpecialEffectBoost2 / 100;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Scraps an unequipped equip: its gem comes back and a few of its element's materials are
        /// given, one per tier.
        /// </summary>
        public void ScrapEquip(PetEquip equip)
        {
            GameState state = App.State;
            // Unequipping comes first, so the owner's stats and the bonus are rebuilt before the
            // equip leaves the inventory.
            RemoveEquipFromPet(equip);
            equip.RemoveGem(state);
            PetEquips.Remove(equip);
            // Gives max(1, tier) of the element's material, so tier 0 or 1 gives 1 and tier 3
            // gives 3.
            int count = Math.Max(1, equip.Tier.ToInt());
            AddPetItem(new Item(MaterialOf(equip.Element)), count);
            // A second Item is built only to read the material's name for the toast.
            Gui.GuiBase.ShowToast(equip.Name + " was scrapped. You received " + count + " " + new Item(MaterialOf(equip.Element)).Name + ".");
        }

        /// <summary>
        /// Turns a T3 SSS +20 equip into the elemental bars for T4 equip: 10 bars of its element, 15
        /// for magic pots and sticks, 8 for the alchemist cape and 5 inferno, forest and titanium
        /// bars for the magic hammer.
        /// </summary>
        public void ConvertEquip(PetEquip equip)
        {
            GameState state = App.State;
            // As in scrapping, the equip is taken off its pet, its gem is returned and it leaves
            // the inventory before any bars are added.
            RemoveEquipFromPet(equip);
            equip.RemoveGem(state);
            PetEquips.Remove(equip);
            if (equip.Type == Equips.MagicHammer)
            {
                AddPetItem(new Item(Items.InfernoBar), 5);
                AddPetItem(new Item(Items.ForestBar), 5);
                AddPetItem(new Item(Items.TitaniumBar), 5);
                return;
            }
            int count = 10;
            if (equip.Type == Equips.MagicPot || equip.Type == Equips.MagicStick)
            {
                count = 15;
            }
            if (equip.Type == Equips.AlchemistCape)
            {
                count = 8;
            }
            // Elements other than Fire, Water, Earth and Wind get titanium bars through BarOf's
            // default.
            AddPetItem(new Item(BarOf(equip.Element)), count);
        }

        public void SetEvoDescription(Pet pet, GameState state)
        {
            PetClass petClass = pet.Dungeon.Class;
            // The class is initialized for this pet first, so the needed growth and items are
            // current when the text is built.
            petClass.Init(pet.TypeEnum, pet, state);
            petClass.NeededItemsForEvo.Init();
            string desc = petClass.NeededGrowthForEvo.GuiText + " total growth (" + pet.GetTotalGrowth(state).GuiText + ")";
            // The item line appears only when an item is needed; the number in parentheses is the
            // owned count from GetItemCount.
            if (petClass.NeededItemsForEvo.Count > 0)
            {
                desc += "\n" + petClass.NeededItemsForEvo.Count.GuiText + " " + petClass.NeededItemsForEvo.Name + " (" + GetItemCount(petClass.NeededItemsForEvo.Type) + ")";
            }
            // The base and the current description are both set to the same text.
            petClass.EvoConditionDescBase = desc;
            petClass.EvoConditionDesc = desc;
        }

        /// <summary>
        /// Fire, Water, Earth and Wind map to their own bars; any other element falls to titanium.
        /// </summary>
        private static Items BarOf(Elements element)
        {
            switch (element)
            {
                case Elements.Fire:
                    return Items.InfernoBar;
                case Elements.Water:
                    return Items.TsunamiBar;
                case Elements.Earth:
                    return Items.ForestBar;
                case Elements.Wind:
                    return Items.HurricaneBar;
                default:
                    return Items.TitaniumBar;
            }
        }

        /// <summary>
        /// Any element other than the four named ones gives iron bars.
        /// </summary>
        private static Items MaterialOf(Elements element)
        {
            switch (element)
            {
                case Elements.Fire:
                    return Items.FireStone;
                case Elements.Water:
                    return Items.NevermeltingIce;
                case Elements.Earth:
                    return Items.SpecialWood;
                case Elements.Wind:
                    return Items.BoundFeathers;
                default:
                    return Items.IronBar;
            }
        }

        public string Serialize()
        {
            // Each key names one field, and Deserialize reads the same key for it; changing a key
            // or the field under it breaks loading of saved strings.
            StringBuilder sb = new StringBuilder();
            sb.AppendList(AllPets, "a");
            sb.AppendList(DungeonParties, "b");
            sb.AppendList(StartedDungeons, "c");
            sb.AppendList(PetItems, "d");
            sb.AppendList(PetEquips, "e");
            sb.AppendList(Gems, "f");
            sb.AppendList(CraftingsInWork, "g");
            sb.AppendList(CraftingsInQueue, "h");
            // Nested objects are written as their own serialized strings under one key.
            sb.AppendValue("i", ChallengeParty.Serialize());
            sb.AppendList(PetCards, "j");
            sb.AppendValue("k", MileStones.Serialize());
            sb.AppendValue("l", PetStones.Serialize());
            sb.AppendValue("m", PetStonesSpent.Serialize());
            sb.AppendValue("n", FreeExpPool.Serialize());
            sb.AppendValue("o", PunyFood.Serialize());
            sb.AppendValue("p", StrongFood.Serialize());
            sb.AppendValue("q", MightyFood.Serialize());
            sb.AppendValue("r", Chocolate.Serialize());
            sb.AppendValue("s", AdPoints.Serialize());
            sb.AppendValue("t", AdsWatched);
            sb.AppendValue("u", RTIPetSlots.Serialize());
            sb.AppendValue("v", CraftingQueueSlots);
            sb.AppendValue("w", ChallengeTriesUsed.Serialize());
            sb.AppendValue("x", GemExtraSlot);
            sb.AppendValue("y", InfinityPartsSlot);
            sb.AppendValue("z", PetPowerMultiCampaigns.Serialize());
            sb.AppendValue("aa", SpaceDimBoost.Serialize());
            sb.AppendValue("ab", UBV4FightTimeReduction.Serialize());
            sb.AppendValue("ac", EarlySpaceDim);
            sb.AppendValue("ad", ChpCrystalSacrifice);
            sb.AppendValue("ae", ChpGemKeepLv);
            sb.AppendValue("af", ChpQuestOvertime);
            sb.AppendValue("ag", ChpD4BossRoom.Serialize());
            sb.AppendValue("ah", ChpDungeonCraftingBoost.Serialize());
            sb.AppendValue("ai", ChpDungeonDropBoost.Serialize());
            sb.AppendValue("aj", ChpDungeonExpBoost.Serialize());
            sb.AppendValue("ak", ChpDungeonTime.Serialize());
            sb.AppendValue("al", ChpMaxChallengetries.Serialize());
            sb.AppendValue("am", Factory.Serialize());
            // The name passed here must match the one StringPartsFromBase64 gets in Deserialize.
            return sb.ToString().ToBase64("Ext");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Ext");
            // Saved pets replace the constructor's pet of the same type in place, so a type
            // missing from the save keeps a fresh pet, and a loaded pet of type None is dropped.
            foreach (string s in Entries(parts, "a"))
            {
                Pet pet = new Pet(s);
                int index = AllPets.FindIndex(x => x.TypeEnum == pet.TypeEnum);
                if (index >= 0)
                {
                    AllPets[index] = pet;
                }
                else if (pet.TypeEnum != PetType.None)
                {
                    AllPets.Add(pet);
                }
            }
            // Lists are replaced wholesale rather than merged, and Entries skips empty entries.
            DungeonParties = Entries(parts, "b").Select(x => new DungeonParty(x)).ToList();
            StartedDungeons = Entries(parts, "c").Select(x => new Dungeon(x)).ToList();
            PetItems = Entries(parts, "d").Select(x => new Item(x)).ToList();
            PetEquips = Entries(parts, "e").Select(x => new PetEquip(x)).ToList();
            Gems = Entries(parts, "f").Select(x => new Gem(x)).ToList();
            CraftingsInWork = Entries(parts, "g").Select(x => new Crafting(x)).ToList();
            CraftingsInQueue = Entries(parts, "h").Select(x => new Crafting(x)).ToList();
            string challengeParty = parts.getStringFromParts("i");
            // An empty or missing string gives a new empty party instead of parsing an empty
            // string.
            ChallengeParty = string.IsNullOrEmpty(challengeParty) ? new DungeonParty() : new DungeonParty(challengeParty);
            PetCards = Entries(parts, "j").Select(x => new PetCard(x)).ToList();
            string milestones = parts.getStringFromParts("k");
            MileStones = string.IsNullOrEmpty(milestones) ? new Milestones() : new Milestones(milestones);
            PetStones = parts.getCDoubleFromParts("l");
            PetStonesSpent = parts.getCDoubleFromParts("m");
            FreeExpPool = parts.getCDoubleFromParts("n");
            PunyFood = parts.getCDoubleFromParts("o");
            StrongFood = parts.getCDoubleFromParts("p");
            MightyFood = parts.getCDoubleFromParts("q");
            Chocolate = parts.getCDoubleFromParts("r");
            AdPoints = parts.getCDoubleFromParts("s");
            AdsWatched = parts.getIntFromParts("t");
            RTIPetSlots = parts.getCDoubleFromParts("u");
            CraftingQueueSlots = parts.getIntFromParts("v");
            ChallengeTriesUsed = parts.getCDoubleFromParts("w");
            GemExtraSlot = parts.getBoolFromParts("x");
            InfinityPartsSlot = parts.getBoolFromParts("y");
            PetPowerMultiCampaigns = parts.getCDoubleFromParts("z");
            // A value of 0 or less is reset to the neutral 1, so it cannot zero or flip the pet
            // power it multiplies.
            if (PetPowerMultiCampaigns <= 0)
            {
                PetPowerMultiCampaigns = 1;
            }
            SpaceDimBoost = parts.getCDoubleFromParts("aa");
            UBV4FightTimeReduction = parts.getCDoubleFromParts("ab");
            EarlySpaceDim = parts.getBoolFromParts("ac");
            ChpCrystalSacrifice = parts.getBoolFromParts("ad");
            ChpGemKeepLv = parts.getBoolFromParts("ae");
            ChpQuestOvertime = parts.getBoolFromParts("af");
            ChpD4BossRoom = parts.getCDoubleFromParts("ag");
            ChpDungeonCraftingBoost = parts.getCDoubleFromParts("ah");
            ChpDungeonDropBoost = parts.getCDoubleFromParts("ai");
            ChpDungeonExpBoost = parts.getCDoubleFromParts("aj");
            ChpDungeonTime = parts.getCDoubleFromParts("ak");
            ChpMaxChallengetries = parts.getCDoubleFromParts("al");
            // The factory parses its own nested string.
            Factory.Deserialize(parts.getStringFromParts("am"));
        }

        /// <summary>
        /// Drops empty strings from a key's list, so no object is ever constructed from an empty
        /// string.
        /// </summary>
        private static IEnumerable<string> Entries(string[] parts, string key)
        {
            return parts.getListArrayFromParts(key).Where(x => !string.IsNullOrEmpty(x));
        }
    }
}
