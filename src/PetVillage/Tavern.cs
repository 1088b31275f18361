/*
 * Keeps the pet village tavern's quest state: which quests are offered, which are running, quest
 * points and rank, and a timed building upgrade that raises the tavern level. Serialize and
 * Deserialize store the instance fields under one-letter keys in a single base64 string, and
 * Deserialize ends by calling Init. InitBaseQuests parses a tab-separated text asset into shared
 * static lists, one per rank. UpdateQuests then seeds Unity's random generator with RandomState
 * and draws the day's offers from the ranks allowed by tavern level and quest rank. UpdateDuration
 * advances the upgrade and the started quests with elapsed milliseconds, while StartQuest,
 * CancelQuest and RemoveFinishedQuest move quests between the offered and started lists and call
 * SetPetsInUse to re-mark questing pets and the tavern keeper.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.PetVillage
{
    public partial class Tavern : Serializer
    {
        /// <summary>
        /// Running quests. Order matters: UpdateDuration treats the first MaxQuestsConcurrently
        /// entries as active and the rest as queued.
        /// </summary>
        public List<Quest> StartedQuests = new List<Quest>();
        public Qualities BeanStalkRank = Qualities.F;
        /// <summary>
        /// Quest types listed here are left out of BaseQuests, BaseQuestsMultiRank and every
        /// per-rank list when InitBaseQuests rebuilds them.
        /// </summary>
        public List<QuestType> UniqueQuestsFinished = new List<QuestType>();
        /// <summary>
        /// Cumulative points. AddQuestExp never subtracts them, so they are compared against the
        /// growing thresholds from PointsNeeded.
        /// </summary>
        public CDouble QuestPoints = 0;
        public CDouble QuestLevel = 0;
        /// <summary>
        /// Gate for UpdateQuests. While true, no new offers are drawn. UpdateDuration clears it
        /// when an upgrade completes.
        /// </summary>
        public bool QuestsUpdated = false;
        /// <summary>
        /// Caps the number of offers UpdateQuests builds, and the always-added Eggs offer counts
        /// toward it.
        /// </summary>
        public CDouble MaxQuestsPerDay = 5;
        public CDouble MaxQuestsConcurrently = 1;
        public CDouble ProblemsSolved = 0;
        /// <summary>
        /// Tavern level. It rises by one per finished upgrade and sets the rank window through
        /// MinTavernRank and MaxTavernRank.
        /// </summary>
        public CDouble Level = 0;
        /// <summary>
        /// Milliseconds of upgrade progress. It only grows while UpgradeIsPaid is set, and it is
        /// compared against TotalDuration.
        /// </summary>
        public CDouble CurrentDuration = 0;
        public bool UpgradeIsPaid = false;
        /// <summary>
        /// Seed for UnityEngine.Random.InitState in UpdateQuests. It is saved, so the same state
        /// reproduces the same offer list. Zero is treated as unset by Deserialize.
        /// </summary>
        public int RandomState = 0;
        public CDouble DailyQuestsBought = 0;
        public CDouble QuestSlotsBought = 0;
        public CDouble QuestQueue = 0;

        /// <summary>
        /// Quests currently offered. UpdateQuests replaces the whole list, and StartQuest and
        /// RemoveFinishedQuest move single entries out and back in.
        /// </summary>
        public List<Quest> AvailableQuests = new List<Quest>();

        /// <summary>
        /// Only KeeperId is saved. SetPetsInUse resolves Keeper from it and may clear both if the
        /// pet no longer qualifies.
        /// </summary>
        public Pet Keeper;
        public PetType KeeperId = PetType.None;

        /// <summary>
        /// Highest level reached. TotalDuration and GetUpgradeCost scale with this value rather
        /// than with Level.
        /// </summary>
        public CDouble MaxLevel = 0;

        /// <summary>
        /// Static, so every Tavern instance shares these lists, and each InitBaseQuests call
        /// replaces them. BaseQuests ends up holding every parsed quest with a type, minus unique
        /// quests already finished.
        /// </summary>
        public static List<Quest> BaseQuests = new List<Quest>();
        public static List<Quest> BaseQuestsMultiRank = new List<Quest>();
        public static List<Quest> BaseQuestsF = new List<Quest>();
        public static List<Quest> BaseQuestsE = new List<Quest>();
        public static List<Quest> BaseQuestsD = new List<Quest>();
        public static List<Quest> BaseQuestsC = new List<Quest>();
        public static List<Quest> BaseQuestsB = new List<Quest>();
        public static List<Quest> BaseQuestsA = new List<Quest>();
        public static List<Quest> BaseQuestsS = new List<Quest>();
        public static List<Quest> BaseQuestsSS = new List<Quest>();
        public static List<Quest> BaseQuestsSSS = new List<Quest>();

        /// <summary>
        /// StartQuest removes the started quest from this list.
        /// </summary>
        public List<Quest> BaseQuestsAvailable = new List<Quest>();

        public Tavern()
        {
            
        }

        /// <summary>
        /// Restores a saved tavern. The lists start empty here, which Deserialize relies on because
        /// it appends to them.
        /// </summary>
        public Tavern(string base64String)
        {
            this.Deserialize(base64String);
        }

        /// <summary>
        /// Each key written here must match the key Deserialize reads back. Keeper itself is not
        /// stored; SetPetsInUse rebuilds it from KeeperId.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            Conv.AppendList(sb, StartedQuests, "a");
            Conv.AppendValue(sb, "b", (int) BeanStalkRank);
            Conv.AppendList(sb, UniqueQuestsFinished, "c");
            Conv.AppendValue(sb, "d", QuestPoints.Serialize());
            Conv.AppendValue(sb, "e", QuestLevel.Serialize());
            Conv.AppendValue(sb, "g", QuestsUpdated);
            Conv.AppendValue(sb, "i", MaxQuestsPerDay.Serialize());
            Conv.AppendValue(sb, "j", MaxQuestsConcurrently.Serialize());
            Conv.AppendValue(sb, "l", ProblemsSolved.Serialize());
            Conv.AppendValue(sb, "m", Level.Serialize());
            Conv.AppendValue(sb, "n", CurrentDuration.Serialize());
            Conv.AppendValue(sb, "o", UpgradeIsPaid);
            Conv.AppendValue(sb, "p", RandomState);
            Conv.AppendValue(sb, "q", DailyQuestsBought.Serialize());
            Conv.AppendValue(sb, "r", QuestSlotsBought.Serialize());
            Conv.AppendValue(sb, "s", QuestQueue.Serialize());
            Conv.AppendList(sb, AvailableQuests, "t");
            Conv.AppendValue(sb, "u", (int) KeeperId);
            Conv.AppendValue(sb, "v", MaxLevel.Serialize());

            // The "Tavern" label must match the one Deserialize passes to StringPartsFromBase64.
            return Conv.ToBase64(sb.ToString(), "Tavern");
        }

        /// <summary>
        /// Lists are appended to, not cleared, so loading into a fresh instance gives exactly the
        /// saved contents. Fields are read in any order, but the MaxLevel and RandomState
        /// adjustments and the final Init must come after all values are loaded.
        /// </summary>
        public void Deserialize(string base64String)
        {
            // This only logs, and execution falls through to the parsing below.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Tavern.Deserialize with empty value!");
            }

            var parts = Conv.StringPartsFromBase64(base64String, "Tavern");

            // Blank entries are skipped so separators do not produce empty quests.
            var values = Conv.getListArrayFromParts(parts, "a");
            foreach (var value in values)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    StartedQuests.Add(new Quest(value));
                }
            }

            BeanStalkRank = (Qualities)Conv.getIntFromParts(parts, "b");

            values = Conv.getListArrayFromParts(parts, "c");
            foreach (var value in values)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    UniqueQuestsFinished.Add((QuestType)Conv.StringToInt(value));
                }
            }

            // Adding 0.01 before flooring absorbs tiny rounding loss. For example, a stored
            // 299.995 becomes 300.005 and floors to 300, while 300.5 floors to 300.
            QuestPoints = (Conv.getCDoubleFromParts(parts, "d") + 0.01).Floored;
            QuestLevel = Conv.getCDoubleFromParts(parts, "e");

            QuestsUpdated = Conv.getBoolFromParts(parts, "g");

            // Entries under key "h" are bare quest type numbers. Each becomes a new Quest with a
            // RandomValue from 0 to 99, added ahead of the full quests read from key "t".
            var oldTavernAvailable = new List<QuestType>();
            var oldValues = Conv.getListArrayFromParts(parts, "h");
            foreach (var value in oldValues)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    oldTavernAvailable.Add((QuestType)Conv.StringToInt(value));
                }
            }

            if (oldTavernAvailable.Count > 0)
            {
                foreach (var questType in oldTavernAvailable)
                {
                    AvailableQuests.Add(new Quest() { Type = questType, RandomValue = UnityEngine.Random.Range(0, 100) });
                }
            }

            MaxQuestsPerDay = Conv.getCDoubleFromParts(parts, "i");
            MaxQuestsConcurrently = Conv.getCDoubleFromParts(parts, "j");

            ProblemsSolved = Conv.getCDoubleFromParts(parts, "l");
            Level = Conv.getCDoubleFromParts(parts, "m");
            CurrentDuration = Conv.getCDoubleFromParts(parts, "n");

            UpgradeIsPaid = Conv.getBoolFromParts(parts, "o");
            RandomState = Conv.getIntFromParts(parts, "p");
            DailyQuestsBought = Conv.getIntFromParts(parts, "q");
            QuestSlotsBought = Conv.getIntFromParts(parts, "r");
            QuestQueue = Conv.getIntFromParts(parts, "s");

            values = Conv.getListArrayFromParts(parts, "t");
            foreach (var value in values)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    AvailableQuests.Add(new Quest(value));
                }
            }

            KeeperId = (PetType)Conv.getIntFromParts(parts, "u");
            MaxLevel = Conv.getCDoubleFromParts(parts, "v");

            // Keeps MaxLevel at least Level, so a save with Level 4 and MaxLevel 0 loads with
            // MaxLevel 4. Without this, upgrade time and cost would fall back to their base
            // values.
            if (MaxLevel < Level)
            {
                MaxLevel = Level;
            }

            // A zero seed counts as unset and is replaced with a value from a fixed positive
            // range, so UpdateQuests never seeds with zero.
            if (RandomState == 0)
            {
                RandomState = UnityEngine.Random.Range(157757193, 957757193);
            }
            
            // Init runs only after every field is loaded, because it works from the restored
            // state.
            Init();
        }

        /// <summary>
        /// Upgrade length in milliseconds: 1000 at MaxLevel 0, otherwise 6000 per MaxLevel. For
        /// example, MaxLevel 3 gives 18000.
        /// </summary>
        public CDouble TotalDuration
        {
            get
            {
                return MaxLevel == 0 ? 1000 : 1000 * MaxLevel * 6;
            }
        }

        /// <summary>
        /// Remaining points before the current threshold. Points are cumulative, so this is
        /// threshold minus total, and it can be zero or negative after a large gain.
        /// </summary>
        public CDouble PointsNeededForNextLv()
        {
            return (PointsNeeded(QuestLevel)) - QuestPoints;
        }

        /// <summary>
        /// Thresholds grow threefold per level: 100 at level 0, 300 at level 1, 900 at level 2,
        /// 2700 at level 3.
        /// </summary>
        public CDouble PointsNeeded(CDouble level)
        {
            if (level == 0)
            {
                return 100;
            }
            else
            {
                return Math.Pow(3, level.Double) * 100;
            }
        }

        /// <summary>
        /// Points are added and never consumed, and the level rises by at most one per call. For
        /// example, at level 0 with 0 points, adding 1000 reaches level 1 only; the 300 threshold
        /// for level 2 is checked on the next call.
        /// </summary>
        public void AddQuestExp(CDouble exp)
        {
            QuestPoints += exp;
            var needed = PointsNeeded(QuestLevel);
            // Comparing against needed - 1 makes whole-number totals equal to the threshold count
            // as reached.
            if (QuestPoints > needed - 1)
            {
                QuestLevel += 1;
            }
        }
        
        /// <summary>
        /// Levels up to 8 are cast straight to the Qualities value with that number, and anything
        /// above 8 returns SSS.
        /// </summary>
        public Qualities QuestRank
        {
            get
            {
                return QuestLevel > 8 ? Qualities.SSS : (Qualities) QuestLevel.ToInt();
            }
        }

        /// <summary>
        /// Rebuilds the static quest lists from a text asset. Row one is a header, and each later
        /// row is split on tabs, with column 0 the rank, 2 the type, 3 points, 4 the description, 5
        /// the duration, 6 the needed pets, 7 the requirements, 8 the bonus pets, 9 to 12 the
        /// rewards and the special flag. "Random" requirements are resolved from ProblemsSolved at
        /// parse time, so a rebuild can change them.
        /// </summary>
        public void InitBaseQuests()
        {
            var removeList = new List<Quest>();

            var quests = Resources.Load("ITRTG Pet Evolutions - Quests") as TextAsset;
            BaseQuestsMultiRank = new List<Quest>();
            BaseQuestsF = new List<Quest>();
            BaseQuestsE = new List<Quest>();
            BaseQuestsD = new List<Quest>();
            BaseQuestsC = new List<Quest>();
            BaseQuestsB = new List<Quest>();
            BaseQuestsA = new List<Quest>();
            BaseQuestsS = new List<Quest>();
            BaseQuestsSS = new List<Quest>();
            BaseQuestsSSS = new List<Quest>();
            
            // Carriage returns are stripped so CRLF files do not leave a trailing '\r' in the last
            // column of each row.
            string[] lines = quests.text.Replace("\r", "").Split('\n');
            var lineI = 0;
            foreach (var line in lines)
            {
                // lineI is incremented before the comparison, so only the first line is skipped.
                if (++lineI < 2)
                {
                    continue;
                }

                var values = line.Split('\t');
                // Rows with an empty rank column are skipped, which includes the empty string left
                // after a trailing newline.
                if (string.IsNullOrEmpty(values[0]))
                {
                    continue;
                }

                var quest = new Quest();
                for (var i = 0; i < values.Length; i++)
                {
                    var value = values[i];

                    // Empty cells leave the Quest's default for that column.
                    if (string.IsNullOrEmpty(value))
                    {
                        continue;
                    }
                    
                    // "F-SSS" and "B-SSS" mark a multi-rank quest and store its lowest rank. Other
                    // text is parsed case-insensitively by Enum.Parse, which is not wrapped in a
                    // try here, unlike the type column.
                    if (i == 0)
                    {
                        if (value.Equals("F-SSS"))
                        {
                            quest.MultipleRanks = true;
                            quest.Rank = Qualities.F;
                        }
                        else if (value.Equals("B-SSS"))
                        {
                            quest.MultipleRanks = true;
                            quest.Rank = Qualities.B;
                        }
                        else
                        {
                            quest.Rank = (Qualities) Enum.Parse(typeof(Qualities), value, true);
                        }
                    }
                    else if (i == 2)
                    {
                        // An unknown type name is logged, and if Type is left as QuestType.None
                        // the row is dropped at the end of the loop.
                        try
                        {
                            quest.Type = (QuestType) Enum.Parse(typeof(QuestType), value, true);
                        }
                        catch (Exception)
                        {
                            Log.Error("Failed to load quest: " + value);
                        }
                    }
                    else if (i == 3)
                    {
                        quest.QuestPoints = Conv.StringToInt(value, 0);
                    }
                    else if (i == 4)
                    {
                        quest.Description = value;
                    }
                    else if (i == 5)
                    {
                        quest.TotalDuration = Conv.StringToLong(value);
                    }
                    else if (i == 6)
                    {
                        // Names that fail to parse still add an entry to the list, holding the
                        // enum's default value, rather than being skipped.
                        quest.PetNeeded = new List<PetType>();
                        var petparts = value.Split(',');
                        foreach (var pet in petparts)
                        {
                            PetType petType = PetType.None;
                            Enum.TryParse(pet.Trim(), true, out petType);
                            quest.PetNeeded.Add(petType);
                        }
                    }
                    else if (i == 7)
                    {
                        // Each comma entry is "Name" or "Name:Level". The name is tried as a pet
                        // class, then as a bonus type, then as a pet type, and each next enum is
                        // tried only when the previous one came out None.
                        quest.PetRequirements = new List<PetRequirement>();
                        var petparts = value.Split(',');
                        foreach (var pet in petparts)
                        {
                            var petRequirement = new PetRequirement();
                            var petDetails = pet.Split(':');

                            if (pet.Contains("Random"))
                            {
                                // Picks a class value from 1 to 8 using ProblemsSolved. For
                                // example, ProblemsSolved 13 gives 13 % 8 + 1 = 6.
                                petRequirement.Class = (PetClasses)(ProblemsSolved.ToInt() % 8 + 1);
                            }
                            else
                            {
                                Enum.TryParse(petDetails[0].Trim(), true, out petRequirement.Class);
                                if (petRequirement.Class == PetClasses.None)
                                {
                                    Enum.TryParse(petDetails[0].Trim(), true, out petRequirement.Extra);
                                    if (petRequirement.Extra == PetBonusType.None)
                                    {
                                        Enum.TryParse(petDetails[0].Trim(), true, out petRequirement.PetType);
                                    }
                                }
                            }
                            
                            // Without a ":Level" suffix, the requirement keeps its default level.
                            if (petDetails.Length > 1)
                            {
                                petRequirement.Level = Conv.StringToInt(petDetails[1].Trim());
                            }

                            quest.PetRequirements.Add(petRequirement);
                        }
                    }
                    else if (i == 8)
                    {
                        // Parsed like column 7, except that the ":Level" suffix is only read for
                        // entries that are not "Random".
                        quest.PetBonus = new List<PetRequirement>();
                        var petparts = value.Split(',');
                        foreach (var pet in petparts)
                        {
                            var petRequirement = new PetRequirement();

                            var petDetails = pet.Split(':');

                            if (pet.Contains("Random"))
                            {
                                petRequirement.Class = (PetClasses)(ProblemsSolved.ToInt() % 8 + 1);
                            }
                            else
                            {
                                Enum.TryParse(petDetails[0].Trim(), true, out petRequirement.Class);
                                if (petRequirement.Class == PetClasses.None)
                                {
                                    Enum.TryParse(petDetails[0].Trim(), true, out petRequirement.Extra);
                                    if (petRequirement.Extra == PetBonusType.None)
                                    {
                                        Enum.TryParse(petDetails[0].Trim(), true, out petRequirement.PetType);
                                    }
                                }

                                if (petDetails.Length > 1)
                                {
                                    petRequirement.Level = Conv.StringToInt(petDetails[1].Trim());
                                }
                            }
                            
                            quest.PetBonus.Add(petRequirement);
                        }
                    }
                    else if (i == 9)
                    {
                        quest.ExpReward = Conv.StringToInt(value, 0);
                    }
                    else if (i == 10)
                    {
                        quest.GPReward = Conv.StringToInt(value, 0);
                    }
                    else if (i == 11)
                    {
                        // TryParse leaves the field at the enum default when the text does not
                        // match.
                        Enum.TryParse(value, true, out quest.ExtraReward);
                    }
                    else if (i == 12)
                    {
                        Enum.TryParse(value, true, out quest.Special);
                    }
                }

                // Only quests with a parsed type are kept. This list becomes BaseQuests below.
                if (quest.Type != QuestType.None)
                {
                    removeList.Add(quest);
                }
            }

            // Collects finished unique quests. They are kept out of the rank lists here and
            // removed from BaseQuests afterwards.
            var list = new List<Quest>();
            foreach (var quest in removeList)
            {
                if(UniqueQuestsFinished.Contains(quest.Type))
                {
                    list.Add(quest);
                    continue;
                }

                // Multi-rank quests go only to BaseQuestsMultiRank. UpdateQuests adds them by
                // their lowest rank.
                if(quest.MultipleRanks)
                {
                    BaseQuestsMultiRank.Add(quest);
                    continue;
                }
                    
                if (quest.Rank == Qualities.F)
                {
                    BaseQuestsF.Add(quest);
                }
                else if (quest.Rank == Qualities.E)
                {
                    BaseQuestsE.Add(quest);
                }
                else if (quest.Rank == Qualities.D)
                {
                    BaseQuestsD.Add(quest);
                }
                else if (quest.Rank == Qualities.C)
                {
                    BaseQuestsC.Add(quest);
                }
                else if (quest.Rank == Qualities.B)
                {
                    BaseQuestsB.Add(quest);
                }
                else if (quest.Rank == Qualities.A)
                {
                    BaseQuestsA.Add(quest);
                }
                else if (quest.Rank == Qualities.S)
                {
                    BaseQuestsS.Add(quest);
                }
                else if (quest.Rank == Qualities.SS)
                {
                    BaseQuestsSS.Add(quest);
                }
                else if (quest.Rank == Qualities.SSS)
                {
                    BaseQuestsSSS.Add(quest);
                }
            }

            // BaseQuests becomes the same list object as removeList, so the removals below change
            // it directly.
            BaseQuests = removeList;
            foreach (var quest in list)
            {
                BaseQuests.Remove(quest);

                if(BaseQuestsMultiRank.Contains(quest))
                {
                    BaseQuestsMultiRank.Remove(quest);
                }
            }
        }

        /// <summary>
        /// Re-derives pet slots from the quest and keeper state. It inits each started quest first
        /// because the marking reads PetTypesUsed and quest.Name.
        /// </summary>
        public void SetPetsInUse(GameState state)
        {
            foreach (var quest in StartedQuests)
            {
                quest.Init(state);
            }

            foreach (var pet in state.Ext.AllPets)
            {
                // Every questing slot is cleared before re-marking, so pets from quests that were
                // removed are freed.
                if (pet.VillageSlot == PetVillageSlot.Questing)
                {
                    pet.VillageSlot = PetVillageSlot.None;
                }

                foreach (var quest in StartedQuests)
                {
                    foreach (var petType in quest.PetTypesUsed)
                    {
                        if (petType == pet.TypeEnum)
                        {

                            pet.VillageSlot = PetVillageSlot.Questing;
                            pet.ActionDesc = "Questing, " + quest.Name;
                        }
                    }
                }
            }

            if (KeeperId != PetType.None)
            {
                // Lookup by KeeperId; the checks below decide whether the pet keeps the post.
                Keeper = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == KeeperId);
                var keeperAvail = Keeper.IsAvailable;
                // The pet type with value 0 is only available as keeper from class level 10.
                if (Keeper.TypeEnum == (PetType)0 && Keeper.Dungeon.Class.Level < 10)
                {
                    keeperAvail = false;
                }

                // A pet already sitting in the Tavern slot keeps it even when the availability
                // checks fail.
                if ((keeperAvail && Keeper.Dungeon.Class.Level > 0) || Keeper.VillageSlot == PetVillageSlot.Tavern)
                {
                    Keeper.VillageSlot = PetVillageSlot.Tavern;
                    Keeper.ActionDesc = "Tavern";
                    // When the LevelRTIPets setting is off, all of the keeper's shadow clones are
                    // removed via RemoveCloneCount.
                    if (state.GameSettings.LevelRTIPets)
                    {
                        return;
                    }
                    else
                    {
                        Keeper.RemoveCloneCount(Keeper.ShadowCloneCount, state);
                        return;
                    }
                }

                // A keeper that fails the checks is dropped, and the id is cleared so it is not
                // saved.
                Keeper = null;
                KeeperId = PetType.None;
            }
            else
            {
                // With no keeper id, any keeper still held is released from the Tavern slot.
                if (Keeper != null)
                {
                    Keeper.VillageSlot = PetVillageSlot.None;
                }

                Keeper = null;
            }
        }

        /// <summary>
        /// Lowest offer rank: F up to level 3, then Level - 3. For example, level 5 gives
        /// (Qualities)2. No upper cap is applied here.
        /// </summary>
        public Qualities MinTavernRank
        {
            get
            {
                var rank = Qualities.F;
                if (Level > 3)
                {
                    rank = (Qualities)(Level.ToInt() - 3);
                }

                return rank;
            }
        }

        /// <summary>
        /// Highest offer rank: F up to level 1, then Level - 1, capped at SSS. For example, level 4
        /// gives (Qualities)3.
        /// </summary>
        public Qualities MaxTavernRank
        {
            get
            {
                var rank = Qualities.F;
                if (Level > 1)
                {
                    rank = (Qualities)(Level.ToInt() - 1);
                }

                if (rank > Qualities.SSS)
                {
                    rank = Qualities.SSS;
                }

                return rank;
            }
        }

        /// <summary>
        /// Draws a new offer list. The base lists are rebuilt first so finished unique quests and
        /// special quests are current, then random picks fill AvailableQuests from a pool built
        /// from the rank window.
        /// </summary>
        public void UpdateQuests()
        {
            if(QuestsUpdated)
            {
                return;
            }

            // Rebuilding here also restores any quest that an earlier call removed from the static
            // lists, such as ElementalSummon.
            InitBaseQuests();
            if (App.State != null)
            {
                InitSpecialQuests(App.State);
            }
            
            // Seeding from the saved state makes the picks below repeatable for the same save
            // until RandomState is replaced at the end.
            UnityEngine.Random.InitState(RandomState);

            AvailableQuests = new List<Quest>();

            var pool = new List<Quest>();

            // The window runs from min(MinTavernRank, QuestRank) to min(QuestRank, MaxTavernRank).
            // For example, at Level 6 with QuestRank (Qualities)1, min drops from 3 to 1 and max
            // stays 1, so only rank 1 lists are used.
            var min = MinTavernRank;
            var max = QuestRank;
            if (min > QuestRank)
            {
                min = QuestRank;
            }

            if(MaxTavernRank < QuestRank)
            {
                max = MaxTavernRank;
            }

            // Multi-rank quests only need their lowest rank at or below max, and the minimum is
            // ignored. Eggs is excluded because it is added separately below.
            foreach (var quest in BaseQuestsMultiRank)
            {
                var owlEvolved = true;
                if(App.State != null)
                {
                    var owl = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Owl);
                    if(!owl.IsEvolved)
                    {
                        owlEvolved = false;
                    }
                }

                // Haposti is offered only once the Owl is evolved. When App.State is null the Owl
                // check is skipped and it counts as evolved.
                if(quest.Rank <= max && quest.Type != QuestType.Eggs)
                {
                    if(quest.Type == QuestType.Haposti)
                    {
                        if(owlEvolved)
                        {
                            pool.Add(quest);
                        }
                    }
                    else
                    {
                        pool.Add(quest);
                    }
                }
            }

            // Once the Elemental pet is unlocked, ElementalSummon is taken out of the static SSS
            // list before the pool is built, so it is no longer offered.
            Quest elementalQuest = null;
            if (App.State != null)
            {
                foreach (var quest in BaseQuestsSSS)
                {
                    if (quest.Type == QuestType.ElementalSummon)
                    {
                        var elemental = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Elemental);
                        if (elemental.IsUnlocked)
                        {
                            elementalQuest = quest;
                        }
                    }
                }
            }
            if(elementalQuest != null)
            {
                BaseQuestsSSS.Remove(elementalQuest);
            }

            // Adds every per-rank list whose rank lies inside the min to max window.
            foreach (Qualities rank in Enum.GetValues(typeof(Qualities)))
            {
                if (rank >= min && rank <= max)
                {
                    switch (rank)
                    {
                        case Qualities.F:
                            pool.AddRange(BaseQuestsF);
                            break;
                        case Qualities.E:
                            pool.AddRange(BaseQuestsE);
                            break;
                        case Qualities.D:
                            pool.AddRange(BaseQuestsD);
                            break;
                        case Qualities.C:
                            pool.AddRange(BaseQuestsC);
                            break;
                        case Qualities.B:
                            pool.AddRange(BaseQuestsB);
                            break;
                        case Qualities.A:
                            pool.AddRange(BaseQuestsA);
                            break;
                        case Qualities.S:
                            pool.AddRange(BaseQuestsS);
                            break;
                        case Qualities.SS:
                            pool.AddRange(BaseQuestsSS);
                            break;
                        case Qualities.SSS:
                            pool.AddRange(BaseQuestsSSS);
                            break;
                    }
                }
            }

            // Counts offers built so far. The Eggs offer is added first unless an Eggs quest is
            // already running.
            var eggOneIncluded = 0;
            if (StartedQuests.FirstOrDefault(x => x.Type == QuestType.Eggs) == null)
            {
                AvailableQuests.Add(new Quest { Type = QuestType.Eggs });
                eggOneIncluded = 1;
            }

            var safetyValue = 0;
            // Picks repeat until the count reaches MaxQuestsPerDay or pool.Count. pool.Count
            // counts entries, not distinct unstarted types, so the cap of 80 iterations ends the
            // loop when too few new types remain.
            while (eggOneIncluded < MaxQuestsPerDay && eggOneIncluded < pool.Count)
            {
                safetyValue++;
                if (safetyValue > 80)
                {
                    break;
                }

                // Each pick consumes random values, as does the RandomValue roll for an accepted
                // pick, so changing either call shifts every later result for a given seed.
                var pickedValue = UnityEngine.Random.Range(0, pool.Count);
                var quest = pool[pickedValue];

                var startedQuest = StartedQuests.FirstOrDefault(x => x.Type == quest.Type);
                var pickedQuestExists = false;
                foreach (var availableQuest in AvailableQuests)
                {
                    if (availableQuest.Type == quest.Type)
                    {
                        pickedQuestExists = true;
                    }
                }

                if (!pickedQuestExists)
                {
                    if (startedQuest == null)
                    {
                        eggOneIncluded++;
                        AvailableQuests.Add(new Quest { Type = quest.Type, RandomValue = UnityEngine.Random.Range(0, 100) });
                    }
                }
            }

            // The state is replaced with Conv.GetRandomState() and saved, so the next draw starts
            // from that state.
            RandomState = Conv.GetRandomState();

            // The flag makes later calls return early until it is cleared.
            QuestsUpdated = true;
            this.Init();
        }

        /// <summary>
        /// Advances the upgrade, then quest progress. The first MaxQuestsConcurrently started
        /// quests are active. On ticks over 30 ms, time that finished quests no longer use is
        /// handed to the queued quests. On shorter ticks, each finished quest widens the active
        /// window by one.
        /// </summary>
        public void UpdateDuration(GameState state, CDouble ms)
        {
            // When the upgrade completes, Level and MaxLevel each rise by one. Progress resets to
            // 0, discarding any overshoot, and offers are redrawn and pets re-marked.
            if (UpgradeIsPaid)
            {
                CurrentDuration += ms;
                if (CurrentDuration >= TotalDuration)
                {
                    Level++;
                    MaxLevel++;
                    CurrentDuration = 0;
                    UpgradeIsPaid = false;
                    QuestsUpdated = false;
                    UpdateQuests();
                    SetPetsInUse(state);
                }
            }

            // Active window size. Index j is active while j is below this value.
            var currentQuests = MaxQuestsConcurrently.ToInt();
            // Long tick. For example, with concurrency 1, quest 0 at 950 of 1000 ms, quest 1
            // queued and ms = 100: quest 0 reaches 1050, its 50 ms overshoot becomes bonus, and
            // quest 1 receives 50.
            if (ms > 30)
            {
                CDouble bonusTimeFromFullQuests = 0;
                List<Quest> fromQuests = new List<Quest>();

                int doneQuests = 0;
                // Queued quests are those at or beyond the active window.
                for (int j = 0; j < StartedQuests.Count; j++)
                {
                    var quest = StartedQuests[j];
                    if (currentQuests <= j)
                    {
                        fromQuests.Add(quest);
                    }
                }

                for (int j = 0; j < StartedQuests.Count; j++)
                {
                    var quest = StartedQuests[j];
                    // A quest that was already full yields the whole tick as bonus, counted only
                    // while doneQuests is below the number of queued quests. It keeps gaining time
                    // only when ChpQuestOvertime is set.
                    if (quest.CurrentDuration >= quest.TotalDuration)
                    {
                        if (fromQuests.Count > doneQuests)
                        {
                            doneQuests++;
                            bonusTimeFromFullQuests += ms;
                        }

                        if (state.Ext.ChpQuestOvertime)
                        {
                            quest.CurrentDuration += ms;
                        }
                    }
                    else if (currentQuests > j)
                    {
                        // An active quest that finishes during this tick yields only its overshoot
                        // past TotalDuration.
                        quest.CurrentDuration += ms;
                        if (quest.CurrentDuration >= quest.TotalDuration && fromQuests.Count > doneQuests)
                        {
                            doneQuests++;
                            bonusTimeFromFullQuests += quest.CurrentDuration - quest.TotalDuration;
                        }
                    }
                }
                
                // The bonus is capped at one full tick per queued quest.
                if(bonusTimeFromFullQuests > ms * fromQuests.Count)
                {
                    bonusTimeFromFullQuests = ms * fromQuests.Count;
                }

                if (bonusTimeFromFullQuests > 0 && fromQuests.Count > 0)
                {
                    // doneQuests never exceeds the queued count because of the guards above, so
                    // each of the first doneQuests queued quests gets an equal share.
                    var divider = (CDouble)doneQuests;
                    if (fromQuests.Count < divider)
                    {
                        divider = fromQuests.Count;
                    }
                    var distriButed = bonusTimeFromFullQuests / divider;
                    for (int j = 0; j < divider; j++)
                    {
                        fromQuests[j].CurrentDuration += distriButed;
                    }
                }
            }
            else
            {
                // Short tick. For example, with concurrency 1, a finished quest 0 raises the
                // window to 2, so both quest 0 and quest 1 gain ms.
                for (int j = 0; j < StartedQuests.Count; j++)
                {
                    var quest = StartedQuests[j];
                    // Finished quests here gain time whatever ChpQuestOvertime is set to.
                    if (quest.CurrentDuration >= quest.TotalDuration)
                    {
                        currentQuests++;
                    }

                    if (currentQuests > j)
                    {
                        quest.CurrentDuration += ms;
                    }
                }
            }
        }

        /// <summary>
        /// The multiplier is 1 at MaxLevel 0, otherwise 3 × MaxLevel². For example, MaxLevel 2
        /// gives 12, costing 12000 iron ore, 24000 wood, 1200 torches, 12000 mighty food and 1200
        /// ale.
        /// </summary>
        public List<Item> GetUpgradeCost()
        {
            CDouble mult = 1;
            if (MaxLevel > 0)
            {
                mult = MaxLevel * MaxLevel * 3;
            }

            var costs = new List<Item>();
            costs.Add(new Item(Items.IronOre) { Count = 1000 * mult });
            costs.Add(new Item(Items.Wood) { Count = 2000 * mult });
            costs.Add(new Item(Items.Torch) { Count = 100 * mult });
            costs.Add(new Item(Items.MightyFood) { Count = 1000 * mult });
            costs.Add(new Item(Items.Ale) { Count = 100 * mult });

            foreach (var cost in costs)
            {
                cost.Init();
            }

            return costs;
        }

        /// <summary>
        /// The passed instance itself joins StartedQuests. The matching offer is then removed by
        /// type, and pets are re-marked through App.State.
        /// </summary>
        public void StartQuest(Quest quest, List<Pet> pets)
        {
            StartedQuests.Add(quest);
            foreach (var pet in pets)
            {
                // PetTypesUsed is appended to and not cleared, so a reused quest object keeps its
                // earlier pet types.
                quest.PetTypesUsed.Add(pet.TypeEnum);
            }

            // Progress restarts at 0 whatever the quest held before.
            quest.CurrentDuration = 0;

            BaseQuestsAvailable.Remove(quest);

            Quest toRemove = null;
            // When several offers share the type, the last match is the one removed.
            foreach (var q in AvailableQuests)
            {
                if (q.Type == quest.Type)
                {
                    toRemove = q;
                }
            }

            if (toRemove != null)
            {
                AvailableQuests.Remove(toRemove);
            }

            SetPetsInUse(App.State);
        }

        /// <summary>
        /// A quest marked CancelableWithReward with at least 1000 ms of progress is ended early
        /// with rewards. Setting TotalDuration to the current progress makes it count as complete,
        /// and FinishQuest's result is returned.
        /// </summary>
        public string CancelQuest(GameState state, Quest quest)
        {
            if (quest.CurrentDuration >= 1000 && quest.Special == QuestSpecial.CancelableWithReward)
            {
                quest.TotalDuration = quest.CurrentDuration;
                return FinishQuest(state, quest);
            }

            // A plain cancel frees the pets and puts the quest back on offer, and the method
            // returns an empty string.
            if (StartedQuests.Contains(quest))
            {
                RemoveFinishedQuest(state, quest, true);
                GuiBase.ShowToast("The quest was cancelled for no reward.");
                return "";
            }

            // Reached when the quest is neither reward-cancelable nor running.
            GuiBase.ShowToast(quest.Name + " does not exist!");
            return "";
        }

        /// <summary>
        /// Checks the requirements in order and stops at the first one that fails. Both pools are
        /// shared across calls: the element pool is changed in place, and the class pool is
        /// replaced with a sorted copy through ref. Pets used by one requirement are therefore
        /// unavailable to later ones. An empty requirement list returns true.
        /// </summary>
        private bool CheckIfRequirementReached(List<Pet> petsInQuest, List<PetRequirement> PetRequirements, List<Pet> petExtrasAvailableForUse, ref List<Pet> petClassesAvailableForUse)
        {
            var valueReached = true;
            if (PetRequirements.Count > 0)
            {
                foreach (var requirement in PetRequirements)
                {
                    if (!valueReached)
                    {
                        break;
                    }

                    // A specific pet type must be among the quest's pets with at least the
                    // required class level. It is not taken from either pool.
                    if (requirement.PetType != PetType.None)
                    {
                        var pet = petsInQuest.FirstOrDefault(x => x.TypeEnum == requirement.PetType);
                        if (pet == null || pet.Dungeon.Class.Level < requirement.Level)
                        {
                            valueReached = false;
                        }
                    }
                    else if (requirement.Class != PetClasses.None)
                    {
                        // Sorting by class level ascending means the weakest qualifying pet is
                        // used, which keeps stronger pets for later requirements.
                        petClassesAvailableForUse = petClassesAvailableForUse.OrderBy(x => x.Dungeon.Class.Level.ToInt()).ToList();
                        Pet selectedPet = null;
                        foreach (var pet in petClassesAvailableForUse)
                        {
                            // Upgraded Book or Nothing pets are passed over on the first scan and
                            // only used below as a fallback.
                            var isUpgradedSpecialOrNothing = (pet.TypeEnum == PetType.Book || pet.TypeEnum == PetType.Nothing) && pet.IsUpgraded;
                            if (pet.Dungeon.Class.Type == requirement.Class && pet.Dungeon.Class.Level >= requirement.Level && !isUpgradedSpecialOrNothing)
                            {
                                selectedPet = pet;
                                break;
                            }
                        }

                        // The fallback accepts an upgraded Book or Nothing pet at the required
                        // level, without checking its class.
                        if(selectedPet == null)
                        {
                            foreach (var pet in petClassesAvailableForUse)
                            {
                                if (pet.TypeEnum == PetType.Book || pet.TypeEnum == PetType.Nothing)
                                {
                                    if (pet.IsUpgraded && pet.Dungeon.Class.Level >= requirement.Level)
                                    {
                                        selectedPet = pet;
                                        break;
                                    }
                                }
                            }
                        }
                        
                        if (selectedPet == null)
                        {
                            valueReached = false;
                        }
                        else
                        {
                            petClassesAvailableForUse.Remove(selectedPet);
                        }
                    }
                    else if (requirement.Extra != PetBonusType.None)
                    {
                        // The requirement starts as failed and passes only if a pet with the
                        // matching element and level is found. Any Extra value other than the five
                        // elements listed here fails.
                        valueReached = false;
                        if (requirement.Extra == PetBonusType.EarthPet)
                        {
                            foreach (var pet in petExtrasAvailableForUse)
                            {
                                if (pet.Dungeon.Element == Elements.Earth && pet.Dungeon.Class.Level >= requirement.Level)
                                {
                                    petExtrasAvailableForUse.Remove(pet);
                                    valueReached = true;
                                    break;
                                }
                            }
                        }
                        else if (requirement.Extra == PetBonusType.WindPet)
                        {
                            foreach (var pet in petExtrasAvailableForUse)
                            {
                                if (pet.Dungeon.Element == Elements.Wind && pet.Dungeon.Class.Level >= requirement.Level)
                                {
                                    petExtrasAvailableForUse.Remove(pet);
                                    valueReached = true;
                                    break;
                                }
                            }
                        }
                        else if (requirement.Extra == PetBonusType.WaterPet)
                        {
                            foreach (var pet in petExtrasAvailableForUse)
                            {
                                if (pet.Dungeon.Element == Elements.Water && pet.Dungeon.Class.Level >= requirement.Level)
                                {
                                    petExtrasAvailableForUse.Remove(pet);
                                    valueReached = true;
                                    break;
                                }
                            }
                        }
                        else if (requirement.Extra == PetBonusType.FirePet)
                        {
                            foreach (var pet in petExtrasAvailableForUse)
                            {
                                if (pet.Dungeon.Element == Elements.Fire && pet.Dungeon.Class.Level >= requirement.Level)
                                {
                                    petExtrasAvailableForUse.Remove(pet);
                                    valueReached = true;
                                    break;
                                }
                            }
                        }
                        else if (requirement.Extra == PetBonusType.NeutralPet)
                        {
                            foreach (var pet in petExtrasAvailableForUse)
                            {
                                if (pet.Dungeon.Element == Elements.Neutral && pet.Dungeon.Class.Level >= requirement.Level)
                                {
                                    petExtrasAvailableForUse.Remove(pet);
                                    valueReached = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return valueReached;
        }

        /// <summary>
        /// Frees the quest's pets and removes the started entry, optionally puts it back on offer,
        /// then calls Init and SetPetsInUse so slots reflect the change.
        /// </summary>
        private void RemoveFinishedQuest(GameState state, Quest quest, bool addToAvailable = false)
        {
            foreach (var petType in quest.PetTypesUsed)
            {
                var pet = state.Ext.AllPets.First(x => x.TypeEnum == petType);
                pet.VillageSlot = PetVillageSlot.None;
            }

            // Started entries are matched by type. The last match wins, and the passed instance is
            // the fallback when no entry matches.
            Quest toRemove = quest;
            foreach (var q in StartedQuests)
            {
                if (q.Type == quest.Type)
                {
                    toRemove = q;
                }
            }

            StartedQuests.Remove(toRemove);
            // Starts as addToAvailable and turns false if another started quest of this type still
            // remains.
            var startedQuestExists = addToAvailable;
            foreach (var startedQuest in StartedQuests)
            {
                if (startedQuest.Type == quest.Type)
                {
                    startedQuestExists = false;
                }
            }

            // Set when an offer of this type already exists, which prevents a duplicate offer.
            bool addedToAvailable = false;
            foreach (var eq in AvailableQuests)
            {
                if (eq.Type == quest.Type)
                {
                    addedToAvailable = true;
                }
            }

            if (addToAvailable && !addedToAvailable && startedQuestExists)
            {
                // The re-offered quest gets a new RandomValue from 0 to 99.
                quest.RandomValue = UnityEngine.Random.Range(0, 100);
                AvailableQuests.Add(quest);
            }

            this.Init();
            SetPetsInUse(state);
        }
    }
}
