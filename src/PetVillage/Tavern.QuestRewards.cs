/*
 * Settles tavern quests against the shared quest table: Init rebuilds the offered list from
 * AvailableQuests and refreshes the started quests from BaseQuests, and FinishQuest pays out a
 * finished quest and removes it through EndQuest. FinishQuest first checks that the quest exists,
 * has run its full duration and that its pets meet the needs and requirements. It then applies the
 * bonus, hour and Ale multipliers and pays quest points, class exp and god power. After that it
 * adds special progress and the extra reward. The progress fields BeanStalkRank, ProblemsSolved
 * and the Haposti upgrade level feed ApplySpecialValues, which FinishQuest reruns at its end so
 * the table reflects the new progress.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.PetVillage
{
    public partial class Tavern
    {
        /// <summary>
        /// Material tiers drawn by the RandT1 to RandT4 and RandBar rewards; AddRandomItems draws a
        /// uniform random index, so each of the five entries in a list is equally likely per draw.
        /// </summary>
        private static readonly Items[] MaterialsT1 = { Items.IronOre, Items.IceBlock, Items.Wood, Items.Feather, Items.HotStone };
        private static readonly Items[] MaterialsT2 = { Items.IronBar, Items.NevermeltingIce, Items.SpecialWood, Items.BoundFeathers, Items.FireStone };
        private static readonly Items[] MaterialsT3 = { Items.MagicOre, Items.MagicIce, Items.MagicWood, Items.MagicFeather, Items.MagicFireStone };
        private static readonly Items[] MaterialsT4 = { Items.Mythril, Items.OceanStone, Items.JungleStone, Items.SkyStone, Items.SunStone };
        private static readonly Items[] MaterialsBars = { Items.TitaniumBar, Items.TsunamiBar, Items.ForestBar, Items.HurricaneBar, Items.InfernoBar };

        /// <summary>
        /// Builds BaseQuestsAvailable from AvailableQuests and refills the started quests, which
        /// only save type, progress, pets and random value, from the quest table. The table is
        /// loaded first if it was not loaded yet.
        /// </summary>
        public void Init()
        {
            // The table is built only when empty, so calling Init again keeps the loaded entries.
            if (BaseQuests.Count == 0)
            {
                InitBaseQuests();
            }

            // With a null state the Count25 levels are not raised here; InitSpecialQuests raises
            // them once a state is at hand.
            ApplySpecialValues(null);

            BaseQuestsAvailable = new List<Quest>();
            // An offer whose type has no table entry is skipped for this list, but it stays in
            // AvailableQuests.
            foreach (var available in AvailableQuests)
            {
                var baseQuest = BaseQuests.FirstOrDefault(x => x.Type == available.Type);
                if (baseQuest == null)
                {
                    continue;
                }

                var quest = baseQuest.Copy();
                // The rank comes from the current QuestRank, not from the saved offer, so a raised
                // quest rank also lifts offers made earlier.
                quest.Rank = GetOfferedRank(baseQuest);
                quest.RandomValue = available.RandomValue;
                BaseQuestsAvailable.Add(quest);
            }

            // Each value below is read from the table, so a table change reaches quests already
            // running; a started quest with no table entry keeps what it was loaded with.
            foreach (var quest in StartedQuests)
            {
                var baseQuest = BaseQuests.FirstOrDefault(x => x.Type == quest.Type);
                if (baseQuest == null)
                {
                    continue;
                }

                quest.PetNeeded = baseQuest.PetNeeded;
                quest.PetRequirements = baseQuest.PetRequirements;
                quest.PetBonus = baseQuest.PetBonus;
                // The rank is recomputed on every Init, so a running multi-rank quest follows a
                // raised QuestRank.
                quest.Rank = GetOfferedRank(baseQuest);
                quest.QuestPoints = baseQuest.QuestPoints;
                quest.Description = baseQuest.Description;
                quest.TotalDuration = baseQuest.TotalDuration;
                quest.ExpReward = baseQuest.ExpReward;
                quest.ExtraReward = baseQuest.ExtraReward;
                quest.Special = baseQuest.Special;
                quest.GPReward = baseQuest.GPReward;
                quest.MultipleRanks = baseQuest.MultipleRanks;
            }
        }

        /// <summary>
        /// Sets the progress dependent values of the special quests in the base lists: the rank of
        /// the once-per-rank quest and the required class levels, which rise with each finish.
        /// </summary>
        public void InitSpecialQuests(GameState state)
        {
            ApplySpecialValues(state);
        }

        /// <summary>
        /// Hands out the rewards of a finished quest and removes it. Required pets and classes
        /// must be met or the quest gives nothing; met bonus conditions give 20% more. Quests
        /// that can be cancelled with reward pay per counted hour.
        /// </summary>
        public string FinishQuest(GameState state, Quest quest)
        {
            // A quest that was already finished and removed, or was never started, gives nothing
            // and keeps all state as it is.
            if (!StartedQuests.Contains(quest))
            {
                return quest.Name + " does not exist!";
            }

            // Durations are in milliseconds, as the hour count below divides by 3600000.
            if (quest.CurrentDuration < quest.TotalDuration)
            {
                return quest.Name + " is not finished yet.";
            }

            // Runs before PetsUsed and PetTypesUsed are read below.
            quest.Init(state);
            var pets = quest.PetsUsed;
            var text = new StringBuilder();
            text.Append("The quest " + quest.Name + " (rank " + quest.Rank + ") is finished.\n\n");

            // A single missing needed pet type fails the quest; checking the requirements is then
            // skipped.
            var reached = true;
            foreach (var petType in quest.PetNeeded)
            {
                if (!quest.PetTypesUsed.Contains(petType))
                {
                    reached = false;
                }
            }

            // The same two pools go to the requirement check and then to the bonus check, so the
            // bonus check works with whatever the first check leaves in them.
            var petExtrasAvailable = new List<Pet>(pets);
            var petClassesAvailable = new List<Pet>(pets);
            if (reached)
            {
                reached = CheckIfRequirementReached(pets, quest.PetRequirements, petExtrasAvailable, ref petClassesAvailable);
            }

            // A failed quest is still removed and its text stored, so the pets are not kept on it.
            if (!reached)
            {
                text.Append("Your pets did not meet the required pets or classes, so the quest failed and gave no reward.");
                return EndQuest(state, quest, text);
            }

            CDouble bonus = 1;
            // A quest without bonus conditions always keeps the bonus at 1.
            if (quest.PetBonus.Count > 0 && CheckIfRequirementReached(pets, quest.PetBonus, petExtrasAvailable, ref petClassesAvailable))
            {
                bonus = 1.2;
                text.Append("Your pets met all bonus conditions, so the rewards are 20% higher.\n");
            }

            CDouble factor = 1;
            var hours = 0;
            if (quest.Special == QuestSpecial.CancelableWithReward)
            {
                // Whole hours, rounded down; hours past 24 count only 80%, truncated. For example
                // 30 hours give 24 + (int)(6 * 0.8) = 28, and 100 hours give 24 + (int)60.8 = 84.
                hours = (quest.CurrentDuration / 3600000).ToIntFloor();
                if (hours > 24)
                {
                    hours = 24 + (int)((hours - 24) * 0.8);
                }

                // The factor multiplies quest points, exp, god power and the extra reward; for
                // other quests it stays 1.
                factor = hours;
                // Under one hour the quest ends with no payout, yet it is still removed.
                if (hours < 1)
                {
                    text.Append("The quest ran for less than one hour, so it gave no reward.");
                    return EndQuest(state, quest, text);
                }

                text.Append("Rewards are given for " + hours + " hours.\n");
            }

            CDouble aleMulti = 1;
            // Ale is handed out only with a keeper and at least one pet on the quest.
            if (Keeper != null && pets.Count > 0)
            {
                var aleCount = 1;
                CDouble aleFactor = 3;
                // Setting 1 uses 10 Ale per pet with factor 6, setting 2 uses 100 with factor 10,
                // and any other value uses 1 with factor 3. For example a level 200 keeper with
                // setting 1 gives 1 + 200 * 0.001 * 6 = 2.2, and 3 pets need 30 Ale.
                if (state.GameSettings.TavernAleSetting == 1)
                {
                    aleCount = 10;
                    aleFactor = 6;
                }
                else if (state.GameSettings.TavernAleSetting == 2)
                {
                    aleCount = 100;
                    aleFactor = 10;
                }

                var aleNeeded = aleCount * pets.Count;
                var ale = state.Ext.PetItems.FirstOrDefault(x => x.Type == Items.Ale);
                // All or nothing: with too little Ale none is spent and the exp multiplier stays
                // 1.
                if (ale != null && ale.Count >= aleNeeded)
                {
                    ale.Count -= aleNeeded;
                    // The Ale multiplier applies only to the pets' class exp, not to points, god
                    // power or the extra reward.
                    aleMulti = 1 + Keeper.Dungeon.Class.Level * 0.001 * aleFactor;
                    text.Append(Keeper.Name + " gave " + aleNeeded + " x Ale to your questers, their exp is multiplied by " + aleMulti.ToGuiText() + ".\n");
                    // The keeper learns nothing from Ale handed out for a quest cancelled before 6
                    // hours, and Gray never gains exp from it.
                    if (Keeper.TypeEnum != PetType.Gray && (quest.Special != QuestSpecial.CancelableWithReward || hours >= 6))
                    {
                        // 300 exp per Ale handed out, so 30 Ale give the keeper 9000.
                        CDouble keeperExp = 300 * aleNeeded;
                        text.Append(Keeper.Name + " gained " + keeperExp.GuiText + " class exp.\n");
                        text.Append(Keeper.Dungeon.Class.AddExpGained(state, Keeper, keeperExp));
                    }
                }
                else
                {
                    text.Append("You don't have enough Ale for your keeper (" + aleNeeded + " needed).\n");
                }
            }

            // Quest points use the hour factor and bonus but not Ale; 10 points over 28 hours with
            // the bonus give 10 * 28 * 1.2 = 336.
            var points = quest.QuestPoints * factor * bonus;
            AddQuestExp(points);
            // AddQuestExp raises the level by at most one, so further levels reached are added here.
            while (QuestPoints > PointsNeeded(QuestLevel) - 1)
            {
                AddQuestExp(0);
            }

            text.Append("You received " + points.GuiText + " quest points.\n");

            // Each pet on the quest receives the full amount; it is not split among them.
            var exp = quest.TotalExpReward(state) * factor * bonus * aleMulti;
            if (exp > 0)
            {
                foreach (var pet in pets)
                {
                    text.Append(pet.Name + " gained " + exp.GuiText + " class exp.\n");
                    text.Append(pet.Dungeon.Class.AddExpGained(state, pet, exp));
                }
            }

            if (quest.GPReward > 0)
            {
                // Floored after multiplying: a GPReward of 5 over 28 hours with the bonus gives
                // floor(168.0) = 168.
                var gp = (quest.GPReward * factor * bonus).ToIntFloor();
                state.PremiumBoni.GodPower += gp;
                state.Statistic.GPHour += gp;
                text.Append("You received " + gp + " god power.\n");
            }

            // Special progress comes before the extra reward, so UniqueArmorAfter99 sees
            // ProblemsSolved after this finish's increment and the 99th finish already grants the
            // armor.
            AddSpecialProgress(state, quest, text);
            AddExtraReward(state, quest, pets, factor * bonus, text);

            // Runs after the progress above changed, so the table's rank and required levels match
            // the next offers.
            InitSpecialQuests(state);
            return EndQuest(state, quest, text);
        }

        private string EndQuest(GameState state, Quest quest, StringBuilder text)
        {
            // The text is stored on the quest before removal, so the caller and the quest both
            // keep it.
            quest.ResultText = text.ToString();
            RemoveFinishedQuest(state, quest);
            return quest.ResultText;
        }

        /// <summary>
        /// Counts a finish of a special quest: unique quests are done, the once-per-rank quest
        /// moves one rank up (done after SSS), the countable quests are done after 99 or 25.
        /// </summary>
        private void AddSpecialProgress(GameState state, Quest quest, StringBuilder text)
        {
            // The unlock happens once; later finishes with the Elemental unlocked add no text.
            if (quest.Type == QuestType.ElementalSummon)
            {
                var elemental = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Elemental);
                if (elemental != null && !elemental.IsUnlocked)
                {
                    elemental.IsUnlocked = true;
                    elemental.FinishUnlocking();
                    text.Append("You summoned the Elemental! It is now your pet.\n");
                }
            }

            // A missing Haposti is created at its initial level and then raised, so the first
            // finish gives +1. The element enhance follows the level but stops at 20, so +23 keeps
            // 20.
            if (quest.Type == QuestType.Haposti)
            {
                var haposti = state.Ext.PetEquips.FirstOrDefault(x => x.Type == Equips.Haposti);
                if (haposti == null)
                {
                    haposti = new PetEquip { Type = Equips.Haposti, Quality = Qualities.SSS };
                    state.Ext.PetEquips.Add(haposti);
                }

                haposti.UpgradeLevel = haposti.UpgradeLevel + 1;
                haposti.ElementEnhance = haposti.UpgradeLevel > 20 ? 20 : haposti.UpgradeLevel;
                haposti.Init();
                GuiBase.FinishedEquip = haposti;
                text.Append("Your Haposti is now +" + haposti.UpgradeLevel.GuiText + ".\n");
            }

            // The Count25 case counts the Haposti upgrade level, which the Haposti block above has
            // already raised for this finish.
            switch (quest.Special)
            {
                case QuestSpecial.Unique:
                    UniqueQuestsFinished.Add(quest.Type);
                    break;
                case QuestSpecial.UniquePerRank:
                    // Below SSS the next offer moves one rank up through BeanStalkRank, which
                    // ApplySpecialValues copies into the table; at SSS the quest is done for good.
                    if (quest.Rank >= Qualities.SSS)
                    {
                        UniqueQuestsFinished.Add(quest.Type);
                    }
                    else
                    {
                        BeanStalkRank = quest.Rank + 1;
                        text.Append("The next " + quest.Name + " quest will be rank " + BeanStalkRank + ".\n");
                    }
                    break;
                case QuestSpecial.Count99:
                    ProblemsSolved += 1;
                    text.Append("You finished this quest " + ProblemsSolved.GuiText + " / 99 times.\n");
                    if (ProblemsSolved >= 99)
                    {
                        UniqueQuestsFinished.Add(quest.Type);
                    }
                    break;
                case QuestSpecial.Count25:
                    var count = GetHapostiLevel(state);
                    text.Append("You finished this quest " + count.GuiText + " / 25 times.\n");
                    if (count >= 25)
                    {
                        UniqueQuestsFinished.Add(quest.Type);
                    }
                    break;
            }
        }

        /// <summary>
        /// The extra reward grows with the quest rank (1 for F to 9 for SSS) and, except for the
        /// fixed ones, with the number of pets on the quest.
        /// </summary>
        private void AddExtraReward(GameState state, Quest quest, List<Pet> pets, CDouble multi, StringBuilder text)
        {
            // The rank as a number from 1 up to 9; for Growth at SSS with multi 1.2 this gives
            // floor(2 * 81 * 1.2) = floor(194.4) = 194 base growth per pet.
            var rank = (int)quest.Rank + 1;
            switch (quest.ExtraReward)
            {
                case QuestReward.UniqueAxe:
                    if (quest.Rank >= Qualities.SSS)
                    {
                        AddUniqueEquip(state, Equips.WonderAxe, text);
                    }
                    break;
                case QuestReward.UniqueArmorAfter99:
                    if (ProblemsSolved >= 99)
                    {
                        AddUniqueEquip(state, Equips.EnlightmentVest, text);
                    }
                    break;
                case QuestReward.ClassExp:
                    // Scales with the number of pets on the quest but goes to every unlocked
                    // evolved pet, those on the quest included; Ale does not raise it.
                    var allExp = quest.TotalExpReward(state) * 0.1 * pets.Count * multi;
                    text.Append("All your evolved pets gained " + allExp.GuiText + " class exp.\n");
                    foreach (var pet in state.Ext.AllPets)
                    {
                        if (pet.IsUnlocked && pet.IsEvolved)
                        {
                            text.Append(pet.Dungeon.Class.AddExpGained(state, pet, allExp));
                        }
                    }
                    break;
                case QuestReward.Growth:
                    var growth = (2 * rank * rank * multi).Floored;
                    foreach (var pet in pets)
                    {
                        pet.AddBaseGrowth(growth, true, false);
                        text.Append(pet.Name + " gained " + growth.GuiText + " base growth.\n");
                    }
                    break;
                case QuestReward.RandT1:
                    // Amounts per pet before flooring: 20, 10, 3, 1 and 1 times rank times multi,
                    // so RandT1 at SSS with multi 1 gives 180 per pet.
                    AddRandomItems(state, MaterialsT1, 20 * rank * multi, pets.Count, text);
                    break;
                case QuestReward.RandT2:
                    AddRandomItems(state, MaterialsT2, 10 * rank * multi, pets.Count, text);
                    break;
                case QuestReward.RandT3:
                    AddRandomItems(state, MaterialsT3, 3 * rank * multi, pets.Count, text);
                    break;
                case QuestReward.RandT4:
                    AddRandomItems(state, MaterialsT4, rank * multi, pets.Count, text);
                    break;
                case QuestReward.RandBar:
                    AddRandomItems(state, MaterialsBars, rank * multi, pets.Count, text);
                    break;
                case QuestReward.ExpMage:
                    AddClassExp(state, quest, pets, PetClasses.Mage, true, multi, text);
                    break;
                case QuestReward.ExpAdventurer:
                    AddClassExp(state, quest, pets, PetClasses.Adventurer, false, multi, text);
                    break;
                case QuestReward.ExpSupporter:
                    AddClassExp(state, quest, pets, PetClasses.Supporter, true, multi, text);
                    break;
                case QuestReward.ExpBlacksmith:
                    AddClassExp(state, quest, pets, PetClasses.Blacksmith, true, multi, text);
                    break;
                case QuestReward.ExpRogue:
                    AddClassExp(state, quest, pets, PetClasses.Rogue, true, multi, text);
                    break;
                case QuestReward.ExpAssassin:
                    AddClassExp(state, quest, pets, PetClasses.Assassin, true, multi, text);
                    break;
                case QuestReward.ExpDefender:
                    AddClassExp(state, quest, pets, PetClasses.Defender, true, multi, text);
                    break;
                case QuestReward.ExpAlchemist:
                    AddClassExp(state, quest, pets, PetClasses.Alchemist, false, multi, text);
                    break;
                case QuestReward.Div10h:
                    // 36000 seconds, which is ten hours of the current divinity gain; the hour
                    // factor and bonus do not apply here.
                    CDouble divinity = state.DivinityGainSec(true) * 36000;
                    state.Divinity += divinity;
                    text.Append("You received " + divinity.GuiText + " divinity.\n");
                    break;
                case QuestReward.LuckyDraw:
                    state.PremiumBoni.LuckyDraws += 3;
                    text.Append("You received 3 lucky draws.\n");
                    break;
            }
        }

        /// <summary>
        /// Every pet on the quest draws one random material of the list.
        /// </summary>
        private void AddRandomItems(GameState state, Items[] materials, CDouble countEach, int petCount, StringBuilder text)
        {
            // The amount is floored and is at least 1; every pet draws its material separately, so
            // two pets can get the same one twice.
            var count = countEach.Floored;
            if (count < 1)
            {
                count = 1;
            }

            for (var i = 0; i < petCount; i++)
            {
                // The integer Range excludes its upper bound, so the index lies from 0 to Length -
                // 1.
                var item = new Item(materials[UnityEngine.Random.Range(0, materials.Length)]);
                state.Ext.AddPetItem(item, count);
                text.Append("You received " + count.GuiText + " x " + item.Name + ".\n");
            }
        }

        /// <summary>
        /// Pets of the class on the quest get half the quest exp again as class exp, and a tenth
        /// of it as dungeon exp when the class has that.
        /// </summary>
        private void AddClassExp(GameState state, Quest quest, List<Pet> pets, PetClasses petClass, bool withDungeonExp, CDouble multi, StringBuilder text)
        {
            // Class exp is half and dungeon exp a tenth of the quest exp, times the multiplier but
            // without Ale. Adventurer and Alchemist are called without dungeon exp.
            var classExp = quest.TotalExpReward(state) * 0.5 * multi;
            var dungeonExp = quest.TotalExpReward(state) * 0.1 * multi;
            foreach (var pet in pets)
            {
                if (pet.Dungeon.Class.Type != petClass)
                {
                    continue;
                }

                text.Append(pet.Name + " gained " + classExp.GuiText + " extra class exp.\n");
                text.Append(pet.Dungeon.Class.AddExpGained(state, pet, classExp));
                if (withDungeonExp)
                {
                    text.Append(pet.Name + " gained " + dungeonExp.GuiText + " dungeon exp.\n");
                    text.Append(pet.Dungeon.AddExpGained(state, pet, dungeonExp));
                }
            }
        }

        private void AddUniqueEquip(GameState state, Equips type, StringBuilder text)
        {
            // Unique equips are given once; a player who already owns one gets nothing and no
            // text.
            if (state.Ext.PetEquips.Any(x => x.Type == type))
            {
                return;
            }

            // Given at SSS quality, upgrade +20 and full element enhance.
            var equip = new PetEquip { Type = type, Quality = Qualities.SSS, UpgradeLevel = 20, ElementEnhance = 20 };
            equip.Init();
            state.Ext.PetEquips.Add(equip);
            GuiBase.FinishedEquip = equip;
            text.Append("You received the unique equip " + equip.Name + "!\n");
        }

        private CDouble GetHapostiLevel(GameState state)
        {
            var haposti = state.Ext.PetEquips.FirstOrDefault(x => x.Type == Equips.Haposti);
            // Without a Haposti the level counts as 0.
            return haposti == null ? 0 : haposti.UpgradeLevel;
        }

        /// <summary>
        /// Multi-rank quests are offered at the top of the current rank window, but not below
        /// their lowest rank; the once-per-rank quest keeps its own rank.
        /// </summary>
        private Qualities GetOfferedRank(Quest baseQuest)
        {
            // Single-rank quests and the once-per-rank quest keep the rank of the table entry.
            if (!baseQuest.MultipleRanks || baseQuest.Special == QuestSpecial.UniquePerRank)
            {
                return baseQuest.Rank;
            }

            // The lower of QuestRank and MaxTavernRank, then at least the quest's own rank: with
            // QuestRank A, maximum S and table rank C, the offer is A.
            var top = QuestRank < MaxTavernRank ? QuestRank : MaxTavernRank;
            return top > baseQuest.Rank ? top : baseQuest.Rank;
        }

        /// <summary>
        /// Levels are only raised (never lowered), so running this again gives the same result.
        /// Without a state the Haposti level is skipped.
        /// </summary>
        private void ApplySpecialValues(GameState state)
        {
            foreach (var quest in BaseQuests)
            {
                // Zero raises nothing, so quests that are not special keep their table levels.
                CDouble minLevel = 0;
                switch (quest.Special)
                {
                    case QuestSpecial.UniquePerRank:
                        quest.Rank = BeanStalkRank;
                        // Ten levels per rank step: rank number 3 requires level 30.
                        minLevel = 10 * (int)BeanStalkRank;
                        break;
                    case QuestSpecial.Count99:
                        // One level above the finishes so far: after 40 finishes the requirement
                        // is 41.
                        minLevel = ProblemsSolved + 1;
                        break;
                    case QuestSpecial.Count25:
                        if (state != null)
                        {
                            // 50 plus two per Haposti upgrade: +10 requires 70, and from +25 on
                            // the cap below holds it at 100.
                            minLevel = 50 + GetHapostiLevel(state) * 2;
                        }
                        break;
                }

                // Required levels never go above 100.
                if (minLevel > 100)
                {
                    minLevel = 100;
                }

                foreach (var requirement in quest.PetRequirements)
                {
                    if (requirement.Level < minLevel)
                    {
                        requirement.Level = minLevel;
                    }
                }
            }
        }
    }
}
