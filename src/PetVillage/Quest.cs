/*
 * Defines quest data for the pet village and how it is saved and shown. A Quest keeps only its
 * type, current duration, pet types used and random value in the saved string. Its rank, rewards,
 * requirements and description travel only through in-memory assignment and Copy. After loading,
 * Init turns the stored pet types back into live Pet objects from the game state. The describe
 * methods turn the Special and ExtraReward enums into player-facing text. PetRequirement follows
 * the same key-and-base64 save pattern for one requirement.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;

namespace Assets.Scripts.PetVillage
{
    /// <summary>
    /// Describes one condition a quest puts on its pets: a class, a minimum level, a pet type and a
    /// bonus type.
    /// </summary>
    public class PetRequirement : Serializer
    {
        public CDouble Level = 0;
        public PetClasses Class;
        public PetType PetType = PetType.None;
        public PetBonusType Extra;
        /// <summary>
        /// The Pet reference is not part of the serialized string, so it is null after Deserialize.
        /// </summary>
        public Pet Pet;
        /// <summary>
        /// Writes the four enum and level values under the short keys a to d. Deserialize reads
        /// them back under the same keys, so both methods must change together.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            Conv.AppendValue(sb, "a", (int)Class);
            Conv.AppendValue(sb, "b", Level.Serialize());
            Conv.AppendValue(sb, "c", (int)PetType);
            Conv.AppendValue(sb, "d", (int)Extra);
            return Conv.ToBase64(sb.ToString(), "PetRequirement");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("PetRequirement.Deserialize with empty value!");
            }
            // Parsing runs even after the empty-input error is logged. The tag passed here matches
            // the one used in Serialize.
            var parts = Conv.StringPartsFromBase64(base64String, "PetRequirement");
            Class = (PetClasses)Conv.getIntFromParts(parts, "a");
            Level = Conv.getCDoubleFromParts(parts,"b");
            PetType = (PetType)Conv.getIntFromParts(parts, "c");
            Extra = (PetBonusType)Conv.getIntFromParts(parts, "d");
        }

        public PetRequirement() { }

        public PetRequirement(string base64String)
        {
            Deserialize(base64String);
        }
    }
    /// <summary>
    /// Quest holds both persistent progress and static definition data. Only the fields written in
    /// Serialize survive a save and load.
    /// </summary>
    public class Quest : Serializer
    {
        public QuestType Type;
        public CDouble CurrentDuration = 0;
        public List<PetType> PetTypesUsed = new List<PetType>();
        public List<PetType> PetNeeded = new List<PetType>();
        public List<PetRequirement> PetRequirements = new List<PetRequirement>();
        public List<PetRequirement> PetBonus = new List<PetRequirement>();
        /// <summary>
        /// Saved alongside progress, and also carried over by Copy.
        /// </summary>
        public int RandomValue;
        public Qualities Rank;
        public CDouble QuestPoints = 0;
        public string Description = "";
        public CDouble TotalDuration = 0;
        public CDouble ExpReward = 0;
        public QuestReward ExtraReward;
        public QuestSpecial Special;
        public CDouble GPReward = 0;
        public bool MultipleRanks;
        /// <summary>
        /// Derived at runtime by Init from PetTypesUsed and never serialized.
        /// </summary>
        public List<Pet> PetsUsed = new List<Pet>();
        public string ResultText = "";

        public Quest()
        {
        }

        public Quest(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Stores only type, elapsed duration, the list of pet types and RandomValue. Every other
        /// field keeps its default after a round trip through Deserialize.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            Conv.AppendValue(sb, "a", (int)Type);
            Conv.AppendValue(sb, "b", CurrentDuration.Serialize());
            Conv.AppendList(sb, PetTypesUsed, "c");
            Conv.AppendValue(sb, "d", RandomValue);
            return Conv.ToBase64(sb.ToString(), "Quest");
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Quest.Deserialize with empty value!");
            }
            var parts = Conv.StringPartsFromBase64(base64String, "Quest");
            Type = (QuestType)Conv.getIntFromParts(parts, "a");
            CurrentDuration = Conv.getCDoubleFromParts(parts, "b");
            // Entries are appended, not replaced, so PetTypesUsed must start empty. The field
            // initializer guarantees this when the Quest(string) constructor is used. Blank list
            // entries are skipped, so an empty saved list yields no pets.
            foreach (var value in Conv.getListArrayFromParts(parts, "c"))
            {
                if (!string.IsNullOrEmpty(value))
                    PetTypesUsed.Add((PetType)Conv.StringToInt(value));
            }
            RandomValue = Conv.getIntFromParts(parts, "d");
        }

        public override string ToString()
        {
            return Type.ToString() + ", " + Rank.ToString();
        }
        /// <summary>
        /// With no game state the base reward is returned unchanged. Otherwise it is scaled by the
        /// dojo multiplier, for example 200 base with a 1.5 multiplier gives 300.
        /// </summary>
        public CDouble TotalExpReward(GameState state)
        {
            if (state == null)
                return ExpReward;
            return state.Village.Dojo.OtherExpGainMulti * ExpReward;
        }
        /// <summary>
        /// Turns the enum name into a readable title by inserting spaces before capital letters.
        /// </summary>
        public string Name => Type.ToString().SpaceBeforeUppercase(false);

        /// <summary>
        /// Replaces PetsUsed with every pet in AllPets whose type appears in PetTypesUsed. Results
        /// follow the order of AllPets. If a type appears twice in PetTypesUsed, the matching pet
        /// is added twice.
        /// </summary>
        public void Init(GameState state)
        {
            PetsUsed = new List<Pet>();
            foreach (var pet in state.Ext.AllPets)
            {
                foreach (var t in PetTypesUsed)
                {
                    if (t == pet.TypeEnum)
                        PetsUsed.Add(pet);
                }
            }
        }

        /// <summary>
        /// Makes a new quest from the definition fields. The PetNeeded, PetRequirements and
        /// PetBonus lists are shared by reference, so changing one quest's lists changes the
        /// other's. Progress fields such as CurrentDuration, PetTypesUsed and PetsUsed start fresh.
        /// </summary>
        public Quest Copy()
        {
            var quest = new Quest()
            {
                Type = Type,
                PetNeeded = PetNeeded,
                PetRequirements = PetRequirements,
                PetBonus = PetBonus,
                Rank = Rank,
                QuestPoints = QuestPoints,
                Description = Description,
                TotalDuration = TotalDuration,
                ExpReward = ExpReward,
                ExtraReward = ExtraReward,
                Special = Special,
                GPReward = GPReward,
                MultipleRanks = MultipleRanks,
                RandomValue = RandomValue
            };
            return quest;
        }

        /// <summary>
        /// The checks are separate ifs, but they compare one value, so at most one matches. Any
        /// other Special value returns an empty string.
        /// </summary>
        public string GetSpecialDesc()
        {
            var str = "";
            if (Special == QuestSpecial.Unique)
                str = "Unique, you can do this only once.";
            if (Special == QuestSpecial.UniquePerRank)
                str = "Unique per rank. After you do it once, it increases its rank, you can do it once per rank.";
            if (Special == QuestSpecial.CancelableWithReward)
                str = "Cancelable, you can cancel this quest and still get a reward after at least one hour.";
            if (Special == QuestSpecial.Count99)
                str = "Increases in difficulty after you finish it. Doable 99 times.";
            if (Special == QuestSpecial.Count25)
                str = "Increases in difficulty after you finish it. Doable 25 times.";
            return str;
        }

        public string GetExtraRewardDes()
        {
            switch (ExtraReward)
            {
                case QuestReward.UniqueAxe:
                    return "A unique axe after you finish it with rank SSS.";
                case QuestReward.ClassExp:
                    return "All pets will get extra class experience depending on the quest rank.";
                case QuestReward.UniqueArmorAfter99:
                    return "A unique armor after finishing all 99 quests.";
                case QuestReward.Growth:
                    return "Growth for your pets depending on the quest rank.";
                case QuestReward.RandT1:
                    return "Random tier 1 materials.";
                case QuestReward.RandT2:
                    return "Random tier 2 materials.";
                case QuestReward.RandT3:
                    return "Random tier 3 materials.";
                case QuestReward.RandT4:
                    return "Random tier 4 materials.";
                case QuestReward.RandBar:
                    return "Random T3 Bars.";
                case QuestReward.ExpMage:
                    return "All mages doing this quest will get extra dungeon and class experience depending on the quest rank.";
                case QuestReward.ExpAdventurer:
                    return "All adventurers doing this quest will get extra class experience depending on the quest rank.";
                case QuestReward.ExpSupporter:
                    return "All supporters doing this quest will get extra dungeon and class experience depending on the quest rank.";
                case QuestReward.ExpBlacksmith:
                    return "All blacksmiths doing this quest will get extra dungeon and class experience depending on the quest rank.";
                case QuestReward.ExpRogue:
                    return "All rogues doing this quest will get extra dungeon and class experience depending on the quest rank.";
                case QuestReward.ExpAssassin:
                    return "All assassins doing this quest will get extra dungeon and class experience depending on the quest rank.";
                case QuestReward.ExpDefender:
                    return "All defenders doing this quest will get extra dungeon and class experience depending on the quest rank.";
                case QuestReward.ExpAlchemist:
                    return "All alchemists pets doing this quest will get extra class experience depending on the quest rank.";
                case QuestReward.Div10h:
                    return "10 hours of divinity gain.";
                case QuestReward.LuckyDraw:
                    return "Three lucky draws.";
                // Reward types without custom text fall back to the enum name with spaces added.
                default:
                    return $"{ExtraReward.ToString().SpaceBeforeUppercase(false)}";
            }
        }

    }
}
