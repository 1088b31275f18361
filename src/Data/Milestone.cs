/*
 * Models one game milestone: its Type, whether it is achieved, whether it was claimed, and the
 * reward it pays. Only Type, Achieved and Claimed are saved. Serialize writes them as keyed parts
 * under the "Milestone" tag, and Deserialize reads them back. Init rebuilds everything else from a
 * GameState: the name, description, requirement threshold and reward amounts, plus a fresh
 * Achieved flag. For that reason Init has to run after loading and before RewardText or
 * ClaimMilestone are used. ClaimMilestone checks the flags, pays one reward into the state, and
 * then asks the milestone collection to re-check which milestones are achieved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// One instance per milestone type. Every reward field starts at zero, empty or None, and Init
    /// sets the one or two that apply to this Type. A reward counts as present when its amount is
    /// above zero, or when its enum is not None.
    /// </summary>
    public class Milestone : Serializer
    {
        /// <summary>
        /// Init chooses its switch branch from this value. It is also the only identity that
        /// Serialize stores, as the enum's integer value.
        /// </summary>
        public MilestoneTypes Type;
        /// <summary>
        /// The persisted value is only a snapshot. Init sets it to false and then recomputes it
        /// from the live state, so after Init it reflects the current game and not the saved data.
        /// </summary>
        public bool Achieved;
        /// <summary>
        /// Set to true once by ClaimMilestone, before the reward is paid. After that, any further
        /// claim returns the "already claimed" message. This flag is persisted, so a claim survives
        /// a reload.
        /// </summary>
        public bool Claimed;

        /// <summary>
        /// Built by Init from the enum name. The equipment-count milestones also show it inside
        /// their Description.
        /// </summary>
        public string Name = "";
        /// <summary>
        /// Filled by Init. It stays empty for types that have no requirement defined, and also for
        /// any Type value that no case matches.
        /// </summary>
        public string Description = "";

        /// <summary>
        /// The reward fields below are read in two places. ClaimMilestone pays only the first
        /// nonzero field in its else-if chain. RewardText instead keeps the last matching field in
        /// its own order, and the two orders differ. When two fields are set on one milestone, as
        /// FirstDungeon-style item lists never combine with amounts but TotalGrowth50M zeroes
        /// Growth to leave only Pet, both methods must still agree.
        /// </summary>
        public CDouble GP = 0;
        /// <summary>
        /// RewardText shows this as lucky draws. ClaimMilestone adds it to PremiumBoni.LuckyDraws.
        /// </summary>
        public CDouble LuckyDraws = 0;
        /// <summary>
        /// Added to state.AvatarPoints when claimed. Granted by BH10k and MaxAfkyGod.
        /// </summary>
        public CDouble AvatarPoints = 0;
        /// <summary>
        /// Each Dungeons.Item carries its own Count. A claim grants every entry, so several stacks
        /// can make up one reward. Init replaces the whole list on every call.
        /// </summary>
        public List<Dungeons.Item> Items = new List<Dungeons.Item>();
        /// <summary>
        /// Paid only when its Type is not Dungeons.Equips.None. A claim adds this exact object to
        /// state.Ext.PetEquips.
        /// </summary>
        public Dungeons.PetEquip Equip = new Dungeons.PetEquip();
        /// <summary>
        /// Added to state.Ext.Chocolate. Granted by FeedPet and by the pet-evolution milestones, in
        /// amounts from 10 to 1000.
        /// </summary>
        public CDouble Chocolate = 0;
        /// <summary>
        /// When claimed, the amount goes both into PremiumBoni.CrystalPower and into
        /// Statistic.CPHour. The CrystalPower milestones compare against the same PremiumBoni
        /// value.
        /// </summary>
        public CDouble CrystalPower = 0;
        /// <summary>
        /// Added to Ext.PetStones and to Statistic.PetStonesHour.
        /// </summary>
        public CDouble PetStones = 0;
        /// <summary>
        /// Added to SpaceDim.LightClones, which the LightClone milestones test, and to
        /// Statistic.LCHour.
        /// </summary>
        public CDouble LightClones = 0;
        /// <summary>
        /// Added to PremiumBoni.ClassChangeToken. All five pet-evolution-count milestones grant 1.
        /// </summary>
        public CDouble ClassChangeToken = 0;
        /// <summary>
        /// RewardText labels this "Creating Count", and a claim passes it to
        /// PremiumBoni.AddCreationCountBoni.
        /// </summary>
        public CDouble CC = 0;
        /// <summary>
        /// RewardText labels this "% Creating Speed", and a claim passes it to
        /// PremiumBoni.AddCreationSpeed. It is granted by the building-speed milestones.
        /// </summary>
        public CDouble CS = 0;
        /// <summary>
        /// RewardText labels this "% Building Speed", and a claim passes it to
        /// PremiumBoni.AddBuildingSpeed. It is granted by the monument milestones and the
        /// creating-speed milestones.
        /// </summary>
        public CDouble BS = 0;
        /// <summary>
        /// Raises both Clones.AbsoluteMaximum and Clones.MaxShadowClones by the same amount.
        /// </summary>
        public CDouble Clones = 0;
        /// <summary>
        /// Added to Ext.FreeExpPool. This reward returns its own message and skips the closing
        /// re-check.
        /// </summary>
        public CDouble FreeExp = 0;
        /// <summary>
        /// Added to Statistic.TotalOverflowPointsBase. Granted by the challenge-point milestones.
        /// </summary>
        public CDouble OverflowPoints = 0;
        /// <summary>
        /// Applied to every pet in Ext.AllPets through AddBaseGrowth, rather than to one pet.
        /// </summary>
        public CDouble Growth = 0;
        /// <summary>
        /// The same count is added as level-1 gems for each of the five elements Neutral, Water,
        /// Wind, Earth and Fire.
        /// </summary>
        public CDouble Gems = 0;
        /// <summary>
        /// When set, the claim unlocks this pet. If it is already unlocked, the claim gives 50,000
        /// pet stones instead. RewardText ranks this field last, so it wins over every other field.
        /// </summary>
        public PetType Pet = PetType.None;

        /// <summary>
        /// Leaves Type at the enum's default value and every other field at its initializer.
        /// </summary>
        public Milestone()
        {
        }

        /// <summary>
        /// Sets only the identity. Init must still run before Name, Description, rewards or
        /// Achieved are meaningful.
        /// </summary>
        public Milestone(MilestoneTypes type)
        {
            Type = type;
        }

        /// <summary>
        /// Restores the three persisted fields from a string made by Serialize. The text and reward
        /// fields stay at their defaults until Init runs.
        /// </summary>
        public Milestone(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Stores only Type, Achieved and Claimed, under the one-letter keys "a", "b" and "c".
        /// These keys must match the ones Deserialize reads. Reward amounts and texts are not
        /// stored because Init derives them from Type.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            // The enum is written as an int. If MilestoneTypes members were reordered or
            // renumbered, saved milestones would load as different types.
            sb.AppendValue("a", (int)Type);
            sb.AppendValue("b", Achieved);
            sb.AppendValue("c", Claimed);
            // The "Milestone" tag passed here is the same one Deserialize gives
            // StringPartsFromBase64. Both sides must use identical text.
            return sb.ToString().ToBase64("Milestone");
        }

        /// <summary>
        /// Overwrites only the three persisted fields, leaving the other fields unchanged.
        /// </summary>
        public void Deserialize(string base64String)
        {
            // A null or empty string is logged as an error, but the method does not return.
            // Parsing is still attempted on the next line.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error($"Milestone.Deserialize with empty value!");
            }
            var parts = base64String.StringPartsFromBase64("Milestone");
            // A C# cast to an enum does not check the value. An integer that names no member still
            // loads, and Init's switch then matches no case: Achieved stays false and Description
            // stays empty.
            Type = (MilestoneTypes)parts.getIntFromParts("a");
            Achieved = parts.getBoolFromParts("b");
            Claimed = parts.getBoolFromParts("c");
        }

        /// <summary>
        /// Debug text such as "Hyperion True, False", giving Type, Achieved and Claimed in that
        /// order.
        /// </summary>
        public override string ToString()
        {
            return $"{Type.ToString()} {Achieved.ToString()}, {Claimed.ToString()}";
        }

        /// <summary>
        /// Recomputes this milestone from the given state. It sets Name, resets Items, picks the
        /// threshold and reward for Type, writes Description and decides Achieved. Several branches
        /// look up one entry with First, which throws InvalidOperationException when no entry
        /// matches. So the state must already hold the creations, monuments and pets those branches
        /// name. Reward fields other than Items are not cleared here; each branch sets the ones it
        /// needs.
        /// </summary>
        public void Init(GameState state)
        {
            // Start as not achieved. A Type with no case in the switch then stays unachieved and
            // cannot be claimed.
            Achieved = false;
            // A new list is created before any branch calls Items.Add, so calling Init repeatedly
            // does not pile up duplicate item rewards.
            Items = new List<Dungeons.Item>();
            var s = state.Statistic;
            // The enum name is spaced by SpaceBeforeUppercase, then several fragments are
            // rewritten. For example, a fragment "SS Sp " becomes "SSS +", and "T 3" and "T 4"
            // lose their inner space.
            Name = Type.ToString().SpaceBeforeUppercase().Replace("SS Sp ", "SSS +").Replace("o G", "oG").Replace("o P", "oP").Replace("T 3", "T3").Replace("T 4", "T4");
            // Only for names that contain "T3": every "or" gets a leading space, which splits a
            // joined fragment such as "T3or" into "T3 or".
            if (Name.Contains("T3")) Name = Name.Replace("or", " or");
            // Shared requirement threshold. The eight monument milestones that check for 10k never
            // reassign it and use this 10000. Every grouped branch below overwrites it before
            // comparing.
            CDouble bs = 10000;
            // The switch has no default case, so a Type not listed here keeps Achieved false, an
            // empty Description and no reward.
            switch (Type)
            {
                case MilestoneTypes.PetOwner:
                    Description = "Get your first pet. You can get a free one just from clicking the feedback button on the info page.";
                    // Counts pets unlocked in the statistics. Any value above zero meets the goal,
                    // which rewards 5 god power.
                    Achieved = s.UnlockedPets > 0;
                    GP = 5;
                    break;
                case MilestoneTypes.Hyperion:
                    Description = "Defeat the first god, Hyperion. You can get more power by adjusting clones to physical, skill trainings and fighting monsters.";
                    // A value above zero means at least one god has been beaten.
                    Achieved = s.HighestGodDefeated > 0;
                    CS = 50;
                    break;
                case MilestoneTypes.Light500:
                    Description = "Go to the creating page and create 500 light.";
                    // Finds the Light creation by type and compares its lifetime TotalCreated with
                    // 500. The count therefore includes light created before earlier rebirths, if
                    // TotalCreated keeps it.
                    Achieved = state.AllCreations.First(x => x.TypeEnum == Creation.CreationType.Light).TotalCreated >= 500;
                    CS = 50;
                    break;
                case MilestoneTypes.Reborn:
                    Description = "Go to the rebirth page on the left side and then rebirth. At the beginning, before you beat Baal, it is best to wait until all values are green. Later on that might change.";
                    Achieved = s.TotalRebirths > 0;
                    GP = 5;
                    break;
                case MilestoneTypes.Suijin:
                    Description = "Defeat Suijin. He is not special, just another step towards becoming the strongest in the universe, and he gives you a pet for free.";
                    // Finds the creation whose GodToDefeat is Suijin and reads that god's
                    // IsDefeated. The god checks below for Odin, Coatlicue and
                    // Tyrant_Overlord_Baal work the same way.
                    Achieved = state.AllCreations.First(x => x.GodToDefeat.TypeEnum == God.GodType.Suijin).GodToDefeat.IsDefeated;
                    GP = 5;
                    break;
                case MilestoneTypes.Odin:
                    Description = "Defeat Odin, a powerful god, but you will become much stronger. This also unlocks the Armadillo Pet.";
                    Achieved = state.AllCreations.First(x => x.GodToDefeat.TypeEnum == God.GodType.Odin).GodToDefeat.IsDefeated;
                    GP = 5;
                    break;
                case MilestoneTypes.Coatlicue:
                    Description = "You're almost to the end, you'll unlock another creation with this.";
                    Achieved = state.AllCreations.First(x => x.GodToDefeat.TypeEnum == God.GodType.Coatlicue).GodToDefeat.IsDefeated;
                    GP = 10;
                    break;
                case MilestoneTypes.TyrantOverlordBaal:
                    Description = "The final God. When you defeat him, you can finally start the real game. This will unlock the main part of the game, the challenges.";
                    Achieved = state.AllCreations.First(x => x.GodToDefeat.TypeEnum == God.GodType.Tyrant_Overlord_Baal).GodToDefeat.IsDefeated;
                    GP = 25;
                    break;
                case MilestoneTypes.FeedPet:
                    Description = "Feed your pets at least once. They become hungry over time and after 3 hours in one rebirth you can feed them. Even just feeding free food helps, but you can buy better food from either the Card Minigame, Baal Power or God Power.";
                    // Reads the same Statistic object as the alias s. Any feed count above zero
                    // meets the goal.
                    Achieved = state.Statistic.TotalPetFeeds > 0;
                    Chocolate = 10;
                    break;
                case MilestoneTypes.Clones10k:
                    Description = "Have at least 10.000 Shadow Clones. More clones are always better. Up to 99.999 clones, you can get more clones just from creating them and getting them killed, then rebirth.\n You can see on the rebirth page how high your maximum is after your rebirth.";
                    // "> 9999" means at least 10,000 clones, matching the description text.
                    Achieved = state.Clones.Count > 9999;
                    LuckyDraws = 3;
                    break;
                case MilestoneTypes.MightyStatue:
                    Description = "Have at least one Mighty Statue.\nYou need 2000 stones to create one, monuments are often very useful to create and make your god stronger.";
                    // Reads the monument at index 0 by position. MightyStatueUpgrade below finds
                    // the mighty statue by its type instead.
                    Achieved = state.AllMonuments[0].Level > 0;
                    BS = 20;
                    break;
                case MilestoneTypes.TempleOfGod:
                    Description = "Have at least one Temple of God.\nThis will drastically increase your total strength, as well as unlock the Divinity Generator.";
                    // Finds the temple by its MonumentType, so the list order does not matter
                    // here.
                    Achieved = state.AllMonuments.First(x => x.TypeEnum == Monument.MonumentType.temple_of_god).Level > 0;
                    BS = 30;
                    break;
                case MilestoneTypes.DivinityGenerator:
                    Description = "Build the Divinity Generator.\nThis is one of the fastest ways to get Divinity, it is very useful in order to buy creations. After you built it, you just need to input creations to get an output of more than the divinity cost of the creations you add.\nIt is always worth it!";
                    // Achieved as soon as the generator reports itself built. The level of its
                    // upgrades is not considered here.
                    Achieved = state.Generator.IsBuilt;
                    LuckyDraws = 3;
                    break;
                case MilestoneTypes.MightyStatueUpgrade:
                    Description = "Upgrade your Mighty Statue.\nThis greatly boosts your God's strength, it also increases your rebirth multiplier. Monuments are the best contributers to your rebirth multiplier and the mighty statue is the beginning of it.";
                    // Checks the level of the statue's Upgrade, not the statue's own Level. A
                    // single upgrade level is enough.
                    Achieved = state.AllMonuments.First(x => x.TypeEnum == Monument.MonumentType.mighty_statue).Upgrade.Level > 0;
                    PetStones = 2000;
                    break;
                case MilestoneTypes.DivGenUpgrade:
                    Description = "Upgrade Capacity, Divinity gain and Converting speed of your Divinity generator at least once.\nYou can upgrade your Divinity Generator with clones, upgrade Divinity Gain once. This might take long, but increases the divinity output a lot.";
                    // Assume achieved, then clear the flag if any generator upgrade is still below
                    // level 1. With an empty Upgrades list the flag stays true.
                    Achieved = true;
                    foreach (var up in state.Generator.Upgrades)
                    {
                        if (up.Level < 1) Achieved = false;
                    }
                    BS = 50;
                    break;
                case MilestoneTypes.MightUnlock:
                    Description = "Unlock all skills, then you will see might. The might unleash will increase your power to fight gods tremendously.";
                    // A single flag from PremiumBoni decides this goal. It rewards 10,000 extra
                    // clone capacity.
                    Achieved = state.PremiumBoni.TotalMightIsUnlocked;
                    Clones = 10000;
                    break;
                case MilestoneTypes.FirstDungeon:
                    Description = "Dungeons might look complicated and not so useful at first, but they give a huge boost to your pets. The earlier you do them, the better.\nStart with doing a newbie dungeon and then work towards harder dungeons.";
                    // Five item stacks of 20 each. No amount field is set for this type, so
                    // ClaimMilestone reaches its Items branch and grants all five.
                    Items.Add(new Dungeons.Item { Type = Dungeons.Items.SpecialWood, Count = 20 });
                    Items.Add(new Dungeons.Item { Type = Dungeons.Items.BoundFeathers, Count = 20 });
                    Items.Add(new Dungeons.Item { Type = Dungeons.Items.NevermeltingIce, Count = 20 });
                    Items.Add(new Dungeons.Item { Type = Dungeons.Items.FireStone, Count = 20 });
                    Items.Add(new Dungeons.Item { Type = Dungeons.Items.IronBar, Count = 20 });
                    // Beating any dungeon room counts.
                    Achieved = state.Statistic.DungeonRoomsBeaten > 0;
                    break;
                case MilestoneTypes.Clones110k:
                    Description = "Get a total of 110,000 clones or more. This means you need to start buying them with god power. At the beginning that might seem expensive, but the longer you play, the easier it is to earn god power.";
                    // "> 109999" means at least 110,000 clones in total.
                    Achieved = state.Clones.Count > 109999;
                    Clones = 10000;
                    break;
                case MilestoneTypes.MightyStatue10k:
                    // bs is still the 10000 from the top of Init, so all eight monument cases
                    // share that threshold and show it through GuiText.
                    Description = $"Have {bs.GuiText} mighty statues in one rebirth.";
                    // Uses GetMonumentLevel with a monument type and compares the result with the
                    // same bs. Each sibling case differs only in monument type and reward.
                    Achieved = state.GetMonumentLevel(Monument.MonumentType.mighty_statue) >= bs;
                    LuckyDraws = 5;
                    break;
                case MilestoneTypes.Garden10k:
                    Description = $"Have {bs.GuiText} mystic gardens in one rebirth.";
                    Achieved = state.GetMonumentLevel(Monument.MonumentType.mystic_garden) >= bs;
                    GP = 50;
                    break;
                case MilestoneTypes.ToG10k:
                    Description = $"Have {bs.GuiText} tomb of gods in one rebirth.";
                    Achieved = state.GetMonumentLevel(Monument.MonumentType.tomb_of_god) >= bs;
                    LuckyDraws = 10;
                    break;
                case MilestoneTypes.Lighthouse10k:
                    Description = $"Have {bs.GuiText} lighthouses in one rebirth.";
                    Achieved = state.GetMonumentLevel(Monument.MonumentType.everlasting_lighthouse) >= bs;
                    GP = 100;
                    break;
                case MilestoneTypes.GS10k:
                    Description = $"Have {bs.GuiText} godly statues in one rebirth.";
                    Achieved = state.GetMonumentLevel(Monument.MonumentType.godly_statue) >= bs;
                    BS = 1000;
                    break;
                case MilestoneTypes.PoP10k:
                    Description = $"Have {bs.GuiText} pyramids of power in one rebirth.";
                    Achieved = state.GetMonumentLevel(Monument.MonumentType.pyramids_of_power) >= bs;
                    CS = 1000;
                    break;
                case MilestoneTypes.Temple10k:
                    Description = $"Have {bs.GuiText} temples of gods in one rebirth.";
                    Achieved = state.GetMonumentLevel(Monument.MonumentType.temple_of_god) >= bs;
                    CC = 10;
                    break;
                case MilestoneTypes.BH10k:
                    Description = $"Have {bs.GuiText} black holes in one rebirth.";
                    Achieved = state.GetMonumentLevel(Monument.MonumentType.black_hole) >= bs;
                    AvatarPoints = 100;
                    break;
                case MilestoneTypes.Clones1M:
                    // Each clone tier replaces bs, then compares Clones.Count with it. For
                    // example, Clones5M sets bs to 5,000,000 and CC to 5, so 4,999,999 clones is
                    // not enough.
                    bs = (CDouble)1000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 2;
                    break;
                case MilestoneTypes.Clones5M:
                    bs = (CDouble)5000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 5;
                    break;
                case MilestoneTypes.Clones10M:
                    bs = (CDouble)10000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 10;
                    break;
                case MilestoneTypes.Clones50M:
                    bs = (CDouble)50000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 25;
                    break;
                case MilestoneTypes.Clones100M:
                    bs = (CDouble)100000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 50;
                    break;
                case MilestoneTypes.Clones250M:
                    bs = (CDouble)250000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 100;
                    break;
                case MilestoneTypes.Clones500M:
                    bs = (CDouble)500000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 250;
                    break;
                case MilestoneTypes.Clones1B:
                    bs = (CDouble)1000000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 500;
                    break;
                case MilestoneTypes.Clones5B:
                    // 5,000,000,000 is beyond the Int32 range, so this literal is a long before
                    // the cast to CDouble.
                    bs = (CDouble)5000000000;
                    Description = $"Have at least {bs.GuiText} clones.";
                    Achieved = state.Clones.Count >= bs;
                    CC = 1000;
                    break;
                case MilestoneTypes.BS100:
                    bs = (CDouble)100;
                    // The threshold is a percentage compared with PremiumBoni.BSFromGP. For
                    // example, BS1k needs BSFromGP of 1000 or more and rewards 200 creating speed
                    // (CS), not building speed.
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 50;
                    break;
                case MilestoneTypes.BS500:
                    bs = (CDouble)500;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 100;
                    break;
                case MilestoneTypes.BS1k:
                    bs = (CDouble)1000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 200;
                    break;
                case MilestoneTypes.BS5k:
                    bs = (CDouble)5000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 500;
                    break;
                case MilestoneTypes.BS10k:
                    bs = (CDouble)10000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 1000;
                    break;
                case MilestoneTypes.BS50k:
                    bs = (CDouble)50000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 2000;
                    break;
                case MilestoneTypes.BS100k:
                    bs = (CDouble)100000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 5000;
                    break;
                case MilestoneTypes.BS500k:
                    bs = (CDouble)500000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 10000;
                    break;
                case MilestoneTypes.BS1M:
                    bs = (CDouble)1000000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 20000;
                    break;
                case MilestoneTypes.BS5M:
                    bs = (CDouble)5000000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 50000;
                    break;
                case MilestoneTypes.BS10M:
                    bs = (CDouble)10000000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 100000;
                    break;
                case MilestoneTypes.BS25M:
                    bs = (CDouble)25000000;
                    Description = $"Have at least {bs.GuiText}% building speed from god power.";
                    Achieved = state.PremiumBoni.BSFromGP >= bs;
                    CS = 200000;
                    break;
                // The twelve creating-speed tiers share one body. The if chain picks the threshold
                // bs and a reward paid in building speed (BS), mirroring the building-speed tiers,
                // which pay creating speed.
                case MilestoneTypes.CS100:
                case MilestoneTypes.CS500:
                case MilestoneTypes.CS1k:
                case MilestoneTypes.CS5k:
                case MilestoneTypes.CS10k:
                case MilestoneTypes.CS50k:
                case MilestoneTypes.CS100k:
                case MilestoneTypes.CS500k:
                case MilestoneTypes.CS1M:
                case MilestoneTypes.CS5M:
                case MilestoneTypes.CS10M:
                case MilestoneTypes.CS25M:
                    // Exactly one of these ifs matches the current Type. For example, CS1k sets BS
                    // = 200 and bs = 1000, so Achieved needs CSFromGP of at least 1000.
                    if (Type == MilestoneTypes.CS100)
                    {
                        BS = 50;
                        bs = 100;
                    }
                    if (Type == MilestoneTypes.CS500)
                    {
                        BS = 100;
                        bs = 500;
                    }
                    if (Type == MilestoneTypes.CS1k)
                    {
                        BS = 200;
                        bs = 1000;
                    }
                    if (Type == MilestoneTypes.CS5k)
                    {
                        BS = 500;
                        bs = 5000;
                    }
                    if (Type == MilestoneTypes.CS10k)
                    {
                        BS = 1000;
                        bs = 10000;
                    }
                    if (Type == MilestoneTypes.CS50k)
                    {
                        BS = 2000;
                        bs = 50000;
                    }
                    if (Type == MilestoneTypes.CS100k)
                    {
                        BS = 5000;
                        bs = 100000;
                    }
                    if (Type == MilestoneTypes.CS500k)
                    {
                        BS = 10000;
                        bs = 500000;
                    }
                    if (Type == MilestoneTypes.CS1M)
                    {
                        BS = 20000;
                        bs = 1000000;
                    }
                    if (Type == MilestoneTypes.CS5M)
                    {
                        BS = 50000;
                        bs = 5000000;
                    }
                    if (Type == MilestoneTypes.CS10M)
                    {
                        BS = 100000;
                        bs = 10000000;
                    }
                    if (Type == MilestoneTypes.CS25M)
                    {
                        BS = 200000;
                        bs = 25000000;
                    }
                    // The comparison and the description run after the chain, so they use the bs
                    // chosen above.
                    Achieved = state.PremiumBoni.CSFromGP >= bs;
                    Description = $"Have at least {bs.GuiText}% creating speed from god power.";
                    break;
                case MilestoneTypes.CrystalPower1k:
                case MilestoneTypes.CrystalPower5k:
                case MilestoneTypes.CrystalPower10k:
                case MilestoneTypes.CrystalPower50k:
                case MilestoneTypes.CrystalPower100k:
                case MilestoneTypes.CrystalPower500k:
                case MilestoneTypes.CrystalPower1M:
                case MilestoneTypes.CrystalPower2M:
                    // Crystal power tiers pay light clones, while the light clone tiers below pay
                    // crystal power. For example, CrystalPower10k needs 10,000 crystal power and
                    // gives 2,000 light clones.
                    if (Type == MilestoneTypes.CrystalPower1k)
                    {
                        bs = 1000;
                        LightClones = 500;
                    }
                    if (Type == MilestoneTypes.CrystalPower5k)
                    {
                        bs = 5000;
                        LightClones = 1000;
                    }
                    if (Type == MilestoneTypes.CrystalPower10k)
                    {
                        bs = 10000;
                        LightClones = 2000;
                    }
                    if (Type == MilestoneTypes.CrystalPower50k)
                    {
                        bs = 50000;
                        LightClones = 5000;
                    }
                    if (Type == MilestoneTypes.CrystalPower100k)
                    {
                        bs = 100000;
                        LightClones = 10000;
                    }
                    if (Type == MilestoneTypes.CrystalPower500k)
                    {
                        bs = 500000;
                        LightClones = 20000;
                    }
                    if (Type == MilestoneTypes.CrystalPower1M)
                    {
                        bs = 1000000;
                        LightClones = 50000;
                    }
                    if (Type == MilestoneTypes.CrystalPower2M)
                    {
                        bs = 2000000;
                        LightClones = 100000;
                    }
                    // The crystal power tiers compare against PremiumBoni.CrystalPower. The
                    // LightClone and TBS crit rewards also add to that value when claimed.
                    Achieved = state.PremiumBoni.CrystalPower >= bs;
                    Description = $"Have at least {bs.GuiText} Crystal Power";
                    break;
                case MilestoneTypes.LightClone1:
                case MilestoneTypes.LightClone1k:
                case MilestoneTypes.LightClone10k:
                case MilestoneTypes.LightClone50k:
                case MilestoneTypes.LightClone100k:
                case MilestoneTypes.LightClone500k:
                case MilestoneTypes.LightClone1M:
                case MilestoneTypes.LightClone2M:
                case MilestoneTypes.LightClone5M:
                case MilestoneTypes.LightClone10M:
                    // The lowest tier needs just 1 light clone and gives 50 crystal power. The
                    // steps up to 10,000,000 clones give up to 20,000 crystal power.
                    if (Type == MilestoneTypes.LightClone1)
                    {
                        bs = 1;
                        CrystalPower = 50;
                    }
                    if (Type == MilestoneTypes.LightClone1k)
                    {
                        bs = 1000;
                        CrystalPower = 100;
                    }
                    if (Type == MilestoneTypes.LightClone10k)
                    {
                        bs = 10000;
                        CrystalPower = 200;
                    }
                    if (Type == MilestoneTypes.LightClone50k)
                    {
                        bs = 50000;
                        CrystalPower = 500;
                    }
                    if (Type == MilestoneTypes.LightClone100k)
                    {
                        bs = 100000;
                        CrystalPower = 1000;
                    }
                    if (Type == MilestoneTypes.LightClone500k)
                    {
                        bs = 500000;
                        CrystalPower = 2000;
                    }
                    if (Type == MilestoneTypes.LightClone1M)
                    {
                        bs = 1000000;
                        CrystalPower = 5000;
                    }
                    if (Type == MilestoneTypes.LightClone2M)
                    {
                        bs = 2000000;
                        CrystalPower = 7500;
                    }
                    if (Type == MilestoneTypes.LightClone5M)
                    {
                        bs = 5000000;
                        CrystalPower = 10000;
                    }
                    if (Type == MilestoneTypes.LightClone10M)
                    {
                        bs = 10000000;
                        CrystalPower = 20000;
                    }
                    // Compares the current SpaceDim.LightClones value. Claiming a crystal power
                    // tier adds to this value.
                    Achieved = state.SpaceDim.LightClones >= bs;
                    Description = $"Have at least {bs.GuiText} Light Clones";
                    break;
                case MilestoneTypes.TotalMight2500:
                case MilestoneTypes.TotalMight25k:
                case MilestoneTypes.TotalMight250k:
                case MilestoneTypes.TotalMight1M:
                case MilestoneTypes.TotalMight5M:
                case MilestoneTypes.TotalMight10M:
                case MilestoneTypes.TotalMight25M:
                case MilestoneTypes.TotalMight50M:
                    // Each line sets the might threshold and the clone capacity reward together.
                    // For example, TotalMight1M needs 1,000,000 total might and gives 200,000
                    // clones.
                    if (Type == MilestoneTypes.TotalMight2500) { bs = 2500; Clones = 10000; }
                    if (Type == MilestoneTypes.TotalMight25k) { bs = 25000; Clones = 50000; }
                    if (Type == MilestoneTypes.TotalMight250k) { bs = 250000; Clones = 100000; }
                    if (Type == MilestoneTypes.TotalMight1M) { bs = 1000000; Clones = 200000; }
                    if (Type == MilestoneTypes.TotalMight5M) { bs = 5000000; Clones = 500000; }
                    if (Type == MilestoneTypes.TotalMight10M) { bs = 10000000; Clones = 1000000; }
                    if (Type == MilestoneTypes.TotalMight25M) { bs = 25000000; Clones = 2000000; }
                    if (Type == MilestoneTypes.TotalMight50M) { bs = 50000000; Clones = 4000000; }
                    Achieved = state.PremiumBoni.TotalMight >= bs;
                    Description = $"Have at least {bs.GuiText} Total Might.";
                    break;
                case MilestoneTypes.RBMulti100:
                    // This type gets no description or reward and is left unachieved, so
                    // ClaimMilestone refuses it with "Not achieved yet!".
                    Description = ""; Achieved = false;
                    GP = 0;
                    break;
                case MilestoneTypes.CHP100:
                case MilestoneTypes.CHP500:
                case MilestoneTypes.CHP1k:
                case MilestoneTypes.CHP2k:
                case MilestoneTypes.CHP5k:
                case MilestoneTypes.CHP9001:
                case MilestoneTypes.CHP15k:
                case MilestoneTypes.CHP20k:
                case MilestoneTypes.CHP30k:
                case MilestoneTypes.CHP40k:
                    {
                        // These defaults belong to CHP100, which has no line of its own in the
                        // chain below. Each other tier overwrites both values. For example,
                        // CHP9001 sets bs = 9001 and OverflowPoints = 1500.
                        bs = 100;
                        OverflowPoints = 100;
                        if (Type == MilestoneTypes.CHP500) { OverflowPoints = 200; bs = 500; }
                        if (Type == MilestoneTypes.CHP1k) { OverflowPoints = 300; bs = 1000; }
                        if (Type == MilestoneTypes.CHP2k) { OverflowPoints = 500; bs = 2000; }
                        if (Type == MilestoneTypes.CHP5k) { OverflowPoints = 1000; bs = 5000; }
                        if (Type == MilestoneTypes.CHP9001) { OverflowPoints = 1500; bs = 9001; }
                        if (Type == MilestoneTypes.CHP15k) { OverflowPoints = 2500; bs = 15000; }
                        if (Type == MilestoneTypes.CHP20k) { OverflowPoints = 3500; bs = 20000; }
                        if (Type == MilestoneTypes.CHP30k) { OverflowPoints = 5000; bs = 30000; }
                        if (Type == MilestoneTypes.CHP40k) { OverflowPoints = 7500; bs = 40000; }
                        // Compares Statistic.ChallengePoints with the chosen threshold, inclusive.
                        Achieved = state.Statistic.ChallengePoints >= bs;
                        Description = $"Have at least {bs.GuiText} challenge points.";
                    }
                    break;
                case MilestoneTypes.Afky3800Fire:
                    Description = $"Max out the firing speed for Afky God to 3800.";
                    // A FiringSpeed level of 3800 or more counts as maxed out.
                    Achieved = state.Ext.AfkGame.FiringSpeed.Level >= 3800;
                    GP = 20;
                    break;
                case MilestoneTypes.MaxAfkyGod:
                    Description = $"Get your afky power to ∞. Now your afky god will kill everything!";
                    // Achieved when the power is above the fixed CDouble bound, or when its Double
                    // value has become infinite. Either condition alone is enough.
                    Achieved = state.Statistic.AfkyGodPower > (CDouble)1.7976931348623158e+307 || double.IsInfinity(state.Statistic.AfkyGodPower.Double);
                    AvatarPoints = 100;
                    break;
                case MilestoneTypes.TBS1000Critdam:
                    Description = $"Get your critical damage in TBS to 1000% or more.\nIf you don't like to do it manually, you will reach this automatically with a high Day Universe Score.";
                    Achieved = state.Crits.CriticalDamage >= 1000;
                    // The reward is a pet, not an amount. RewardText and ClaimMilestone handle it
                    // in their Pet branches.
                    Pet = PetType.Penguin;
                    break;
                case MilestoneTypes.TBS50Crit:
                    Description = $"Get your critical chance in TBS to 50% or more.\nIf you don't like to do it manually, you will reach this automatically with a high Day Universe Score.";
                    // CriticalPercent is given the GameSettings.TBSEyesIsMirrored flag, so the
                    // percentage compared with 50 depends on that setting.
                    Achieved = state.Crits.CriticalPercent(state.GameSettings.TBSEyesIsMirrored) >= 50;
                    CrystalPower = 50;
                    break;
                case MilestoneTypes.TBS100Crit:
                    Description = $"Get your critical chance in TBS to 100% or more.\nIf you don't like to do it manually, you will reach this automatically with a high Day Universe Score.";
                    Achieved = state.Crits.CriticalPercent(state.GameSettings.TBSEyesIsMirrored) >= 100;
                    CrystalPower = 100;
                    break;
                case MilestoneTypes.KillUBs:
                    Description = "Kill at least one of each Ultimate Being in your current rebirth.";
                    // Only the last entry of UltimateBeings is checked. The list must be non-empty
                    // for this index to be valid.
                    Achieved = state.HomePlanet.UltimateBeings[state.HomePlanet.UltimateBeings.Count - 1].TimesDefeated > 0;
                    GP = 50;
                    break;
                case MilestoneTypes.KillUBV2s:
                    Description = "Kill all Ultimate Being V2s in your current rebirth. They are unlocked after you finished one Ultimate Baal or Universe Challenge.";
                    // As above, the last V2 entry alone decides the result, here through its
                    // IsDefeated flag.
                    Achieved = state.HomePlanet.UltimateBeingsV2[state.HomePlanet.UltimateBeingsV2.Count - 1].IsDefeated;
                    GP = 500;
                    break;
                case MilestoneTypes.KillUBV4s:
                    Description = "Kill all Ultimate Being V4s in your current rebirth.\nYou need to have decent dungeon pets and have beaten P.Baal V50 or higher first.";
                    // Delegates the whole check to UBV4Battle.AllBeaten.
                    Achieved = state.UBV4Battle.AllBeaten;
                    GP = 2000;
                    break;
                // None of these many types gets a requirement or reward. Each stays unachieved
                // after Init, so none of them can be claimed.
                case MilestoneTypes.DUC1024Universes:
                case MilestoneTypes.DUC1M:
                case MilestoneTypes.DUC1BUniverses:
                case MilestoneTypes.DUC100BUniverses:
                case MilestoneTypes.DUC3point4TUniverses:
                case MilestoneTypes.DBCV10:
                case MilestoneTypes.DBCV25:
                case MilestoneTypes.DBCV66:
                case MilestoneTypes.DBC80:
                case MilestoneTypes.DBCV111:
                case MilestoneTypes.RTI50:
                case MilestoneTypes.RTI100:
                case MilestoneTypes.RTI150:
                case MilestoneTypes.RTI175:
                case MilestoneTypes.RTI200:
                case MilestoneTypes.DPC100M:
                case MilestoneTypes.DPC1:
                case MilestoneTypes.DPC50B:
                case MilestoneTypes.DPC1T:
                case MilestoneTypes.DPC10T:
                case MilestoneTypes.DMCMight5k:
                case MilestoneTypes.DMC10k:
                case MilestoneTypes.DMC50k:
                case MilestoneTypes.DMC100k:
                case MilestoneTypes.DMC443556:
                case MilestoneTypes.DNDC1M:
                case MilestoneTypes.DNDC10M:
                case MilestoneTypes.DNDC100M:
                case MilestoneTypes.DNDC500M:
                case MilestoneTypes.DNDC1point1B:
                case MilestoneTypes.DNRC30:
                case MilestoneTypes.DNRC40:
                case MilestoneTypes.DNRC50:
                case MilestoneTypes.DNRC60:
                case MilestoneTypes.DNRC70:
                    Description = ""; Achieved = false; GP = 0;
                    break;
                case MilestoneTypes.EvolveAether:
                case MilestoneTypes.EvolveCamel:
                case MilestoneTypes.EvolveGoat:
                case MilestoneTypes.EvolveApe:
                case MilestoneTypes.EvolveUndine:
                case MilestoneTypes.EvolveGnome:
                case MilestoneTypes.EvolveSalamander:
                case MilestoneTypes.EvolveBook:
                case MilestoneTypes.EvolveSecretPet1:
                case MilestoneTypes.EvolveSecretPet2:
                case MilestoneTypes.EvolveSeed:
                case MilestoneTypes.EvolveSylph:
                    // Each evolution type sets its chocolate amount and reads IsEvolved from the
                    // matching pet, found with First. EvolveSecretPet1 maps to PetType.Nothing,
                    // EvolveSecretPet2 to PetType.Owl, and EvolveSeed to PetType.Yggdrasil.
                    if (Type == MilestoneTypes.EvolveCamel) { Chocolate = 10; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Camel).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveGoat) { Chocolate = 20; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Goat).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveApe) { Chocolate = 30; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Ape).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveBook) { Chocolate = 200; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Book).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveUndine) { Chocolate = 100; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Undine).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveGnome) { Chocolate = 100; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Gnome).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveSalamander) { Chocolate = 100; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Salamander).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveSylph) { Chocolate = 100; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Sylph).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveAether) { Chocolate = 100; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Aether).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveSecretPet1) { Chocolate = 200; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Nothing).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveSecretPet2) { Chocolate = 200; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Owl).IsEvolved; }
                    if (Type == MilestoneTypes.EvolveSeed) { Chocolate = 1000; Achieved = state.Ext.AllPets.First(x => x.TypeEnum == PetType.Yggdrasil).IsEvolved; }
                    // The pet name in the text is the enum name with "Evolve" removed. For
                    // example, EvolveCamel gives "Camel" and EvolveSecretPet1 gives "SecretPet1".
                    Description = $"Evolve the pet {Type.ToString().Replace("Evolve", "")}.\nYou might find in-game hints on how to unlock and evolve them, but you can also look at the wiki to figure it out more easily.";
                    break;
                case MilestoneTypes.EvolvePet:
                case MilestoneTypes.Evolve10Pets:
                case MilestoneTypes.Evolve25Pets:
                case MilestoneTypes.Evolve50Pets:
                case MilestoneTypes.Evolve100Pets:
                    // The 1000 is a placeholder; each of the five types then sets its own count.
                    // Every tier gives one class change token. For example, Evolve25Pets needs
                    // EvolvedPetCount() of 25 or more.
                    bs = 1000;
                    ClassChangeToken = 1;
                    if (Type == MilestoneTypes.EvolvePet) bs = 1;
                    if (Type == MilestoneTypes.Evolve10Pets) bs = 10;
                    if (Type == MilestoneTypes.Evolve25Pets) bs = 25;
                    if (Type == MilestoneTypes.Evolve50Pets) bs = 50;
                    if (Type == MilestoneTypes.Evolve100Pets) bs = 100;
                    Description = $"Have at least {bs.GuiText} pet evolved.";
                    Achieved = state.Ext.EvolvedPetCount() >= bs;
                    break;
                case MilestoneTypes.GrowthCamp100:
                case MilestoneTypes.GrowthCamp500:
                case MilestoneTypes.GrowthCamp1k:
                case MilestoneTypes.GrowthCamp2k:
                case MilestoneTypes.GrowthCamp5k:
                case MilestoneTypes.GrowthCamp10k:
                case MilestoneTypes.GrowthCamp20k:
                    // These defaults are always replaced, because each of the seven types has its
                    // own line below. For example, GrowthCamp2k needs 2000 growth in one campaign
                    // and gives 15,000 pet stones.
                    bs = 100;
                    PetStones = 0;
                    if (Type == MilestoneTypes.GrowthCamp100) { bs = 100; PetStones = 1000; }
                    if (Type == MilestoneTypes.GrowthCamp500) { bs = 500; PetStones = 5000; }
                    if (Type == MilestoneTypes.GrowthCamp1k) { bs = 1000; PetStones = 10000; }
                    if (Type == MilestoneTypes.GrowthCamp2k) { bs = 2000; PetStones = 15000; }
                    if (Type == MilestoneTypes.GrowthCamp5k) { bs = 5000; PetStones = 20000; }
                    if (Type == MilestoneTypes.GrowthCamp10k) { bs = 10000; PetStones = 30000; }
                    if (Type == MilestoneTypes.GrowthCamp20k) { bs = 20000; PetStones = 50000; }
                    // The current best value is built into the text, so the description shows
                    // HighestGrowthOneGC as it was at the last Init.
                    Description = $"Gain at least {bs.GuiText} growth from a single growth campaign.\nYour current highest value: {state.Statistic.HighestGrowthOneGC.GuiText}";
                    Achieved = state.Statistic.HighestGrowthOneGC >= bs;
                    break;
                case MilestoneTypes.TotalGrowth10k:
                case MilestoneTypes.TotalGrowth50k:
                case MilestoneTypes.TotalGrowth100k:
                case MilestoneTypes.TotalGrowth500k:
                case MilestoneTypes.TotalGrowth1M:
                case MilestoneTypes.TotalGrowth2M:
                case MilestoneTypes.TotalGrowth5M:
                case MilestoneTypes.TotalGrowth10M:
                case MilestoneTypes.TotalGrowth20M:
                case MilestoneTypes.TotalGrowth50M:
                    // Each tier sets the threshold and a base growth reward applied to all pets.
                    // The top tier, TotalGrowth50M, sets Growth to 0 and Pet to Leviathan, so its
                    // reward is the pet.
                    bs = 100;
                    Growth = 0;
                    if (Type == MilestoneTypes.TotalGrowth10k) { bs = 10000; Growth = 10; }
                    if (Type == MilestoneTypes.TotalGrowth50k) { bs = 50000; Growth = 50; }
                    if (Type == MilestoneTypes.TotalGrowth100k) { bs = 100000; Growth = 100; }
                    if (Type == MilestoneTypes.TotalGrowth500k) { bs = 500000; Growth = 250; }
                    if (Type == MilestoneTypes.TotalGrowth1M) { bs = 1000000; Growth = 500; }
                    if (Type == MilestoneTypes.TotalGrowth2M) { bs = 2000000; Growth = 750; }
                    if (Type == MilestoneTypes.TotalGrowth5M) { bs = 5000000; Growth = 1000; }
                    if (Type == MilestoneTypes.TotalGrowth10M) { bs = 10000000; Growth = 1500; }
                    if (Type == MilestoneTypes.TotalGrowth20M) { bs = 20000000; Growth = 2500; }
                    if (Type == MilestoneTypes.TotalGrowth50M) { bs = 50000000; Growth = 0; Pet = PetType.Leviathan; }
                    Description = $"Have a total growth from all pets combined of at least {bs.GuiText}.";
                    // Compares combined pet growth from Statistic.TotalPetGrowth, not the best
                    // single-campaign value used above.
                    Achieved = state.Statistic.TotalPetGrowth >= bs;
                    break;
                case MilestoneTypes.DungeonTeam2:
                case MilestoneTypes.DungeonTeam3:
                case MilestoneTypes.DungeonTeam4:
                case MilestoneTypes.DungeonTeam5:
                case MilestoneTypes.DungeonTeam6:
                case MilestoneTypes.DungeonTeam7:
                case MilestoneTypes.DungeonTeam8:
                    // For example, DungeonTeam5 needs TotalMaxPetTeams of 5 or more and grants
                    // 5000 level-1 gems for each element.
                    bs = 2;
                    if (Type == MilestoneTypes.DungeonTeam2) { bs = 2; Gems = 500; }
                    if (Type == MilestoneTypes.DungeonTeam3) { bs = 3; Gems = 1000; }
                    if (Type == MilestoneTypes.DungeonTeam4) { bs = 4; Gems = 2500; }
                    if (Type == MilestoneTypes.DungeonTeam5) { bs = 5; Gems = 5000; }
                    if (Type == MilestoneTypes.DungeonTeam6) { bs = 6; Gems = 10000; }
                    if (Type == MilestoneTypes.DungeonTeam7) { bs = 7; Gems = 20000; }
                    if (Type == MilestoneTypes.DungeonTeam8) { bs = 8; Gems = 30000; }
                    // TotalMaxPetTeams receives the state itself to work out the team count.
                    Achieved = state.PremiumBoni.TotalMaxPetTeams(state) >= bs;
                    Description = $"Have at least {bs.GuiText} dungeon teams.\nYou can get 2 dungeon teams from Challenge Points, one Team from Pet Stones, one Team from Gems, one team from Infinity Tower Points and one team from Ultimate Overflow Points.";
                    break;
                case MilestoneTypes.DungeonLevels100:
                case MilestoneTypes.DungeonLevels500:
                case MilestoneTypes.DungeonLevels1k:
                case MilestoneTypes.DungeonLevels2k:
                case MilestoneTypes.DungeonLevels5k:
                case MilestoneTypes.DungeonLevels10k:
                case MilestoneTypes.DungeonLevels20k:
                    // The initial 2 is replaced by every listed tier. For example, DungeonLevels1k
                    // needs 1000 levels and gives 5,000,000 free pet exp.
                    bs = 2;
                    if (Type == MilestoneTypes.DungeonLevels100) { bs = 100; FreeExp = 1000000; }
                    if (Type == MilestoneTypes.DungeonLevels500) { bs = 500; FreeExp = 2000000; }
                    if (Type == MilestoneTypes.DungeonLevels1k) { bs = 1000; FreeExp = 5000000; }
                    if (Type == MilestoneTypes.DungeonLevels2k) { bs = 2000; FreeExp = 10000000; }
                    if (Type == MilestoneTypes.DungeonLevels5k) { bs = 5000; FreeExp = 20000000; }
                    if (Type == MilestoneTypes.DungeonLevels10k) { bs = 10000; FreeExp = 50000000; }
                    if (Type == MilestoneTypes.DungeonLevels20k) { bs = 20000; FreeExp = 100000000; }
                    Achieved = state.Statistic.TotalPetDungeonLevels >= bs;
                    Description = $"Have at least {bs.GuiText} dungeon levels from your top 50 pets combined.";
                    break;
                case MilestoneTypes.DungeonBossesDefeated1k:
                case MilestoneTypes.DungeonBossesDefeated5k:
                case MilestoneTypes.DungeonBossesDefeated10k:
                case MilestoneTypes.DungeonBossesDefeated20k:
                case MilestoneTypes.DungeonBossesDefeated50k:
                    bs = 1000;
                    if (Type == MilestoneTypes.DungeonBossesDefeated1k) { bs = 1000; FreeExp = 1000000; }
                    // The 5k tier gives the Wizard pet instead of free exp. The other four tiers
                    // give exp that grows from 1,000,000 to 20,000,000.
                    if (Type == MilestoneTypes.DungeonBossesDefeated5k) { bs = 5000; Pet = PetType.Wizard; }
                    if (Type == MilestoneTypes.DungeonBossesDefeated10k) { bs = 10000; FreeExp = 5000000; }
                    if (Type == MilestoneTypes.DungeonBossesDefeated20k) { bs = 20000; FreeExp = 10000000; }
                    if (Type == MilestoneTypes.DungeonBossesDefeated50k) { bs = 50000; FreeExp = 20000000; }
                    Achieved = state.Statistic.DungeonBossesDefeated >= bs;
                    Description = $"Defeat at least {bs.GuiText} dungeon bosses.";
                    break;
                // This group of kill milestones has no requirement or reward, so it is left
                // unachieved and cannot be claimed.
                case MilestoneTypes.KillSuperRogueShadowClone:
                case MilestoneTypes.KillNothing:
                case MilestoneTypes.KillEvoBalrog:
                case MilestoneTypes.KillNobina:
                case MilestoneTypes.KillWisps:
                case MilestoneTypes.KillZombieGeneral:
                case MilestoneTypes.KillLerneanHydra:
                case MilestoneTypes.KillDeliriousEssence50:
                case MilestoneTypes.KillDungeonSeiryuu:
                case MilestoneTypes.KillDungeonSuzaku:
                case MilestoneTypes.KillDungeonByakko:
                case MilestoneTypes.KillDungeonGenbu:
                    Description = ""; Achieved = false; GP = 0;
                    break;
                case MilestoneTypes.BeatElementalTower25:
                case MilestoneTypes.BeatNeutralTower25:
                case MilestoneTypes.BeatWaterTower25:
                case MilestoneTypes.BeatFireTower25:
                case MilestoneTypes.BeatWindTower25:
                case MilestoneTypes.BeatEarthTower25:
                case MilestoneTypes.BeatElementalTower50:
                case MilestoneTypes.BeatNeutralTower50:
                case MilestoneTypes.BeatWaterTower50:
                case MilestoneTypes.BeatFireTower50:
                case MilestoneTypes.BeatWindTower50:
                case MilestoneTypes.BeatEarthTower50:
                case MilestoneTypes.BeatElementalTower100:
                case MilestoneTypes.BeatNeutralTower100:
                case MilestoneTypes.BeatWaterTower100:
                case MilestoneTypes.BeatFireTower100:
                case MilestoneTypes.BeatWindTower100:

                case MilestoneTypes.BeatEarthTower100:
                    // All tower types listed above, from 25 to 100, share this empty setup and
                    // remain unclaimable.
                    Description = ""; Achieved = false; GP = 0;
                    break;
                case MilestoneTypes.CC10:
                case MilestoneTypes.CC50:
                case MilestoneTypes.CC100:
                case MilestoneTypes.CC500:
                case MilestoneTypes.CC1000:
                case MilestoneTypes.CC2500:
                case MilestoneTypes.CC5000:
                case MilestoneTypes.CC10000:
                case MilestoneTypes.CC25000:
                case MilestoneTypes.CC50000:
                case MilestoneTypes.CC100000:
                    // For example, CC500 needs 500 creation count from god power and gives 200,000
                    // clone capacity.
                    bs = 10;
                    if (Type == MilestoneTypes.CC10) { Clones = 10000; bs = 10; }
                    if (Type == MilestoneTypes.CC50) { Clones = 50000; bs = 50; }
                    if (Type == MilestoneTypes.CC100) { Clones = 100000; bs = 100; }
                    if (Type == MilestoneTypes.CC500) { Clones = 200000; bs = 500; }
                    if (Type == MilestoneTypes.CC1000) { Clones = 250000; bs = 1000; }
                    if (Type == MilestoneTypes.CC2500) { Clones = 500000; bs = 2500; }
                    if (Type == MilestoneTypes.CC5000) { Clones = 1000000; bs = 5000; }
                    if (Type == MilestoneTypes.CC10000) { Clones = 2500000; bs = 10000; }
                    if (Type == MilestoneTypes.CC25000) { Clones = 5000000; bs = 25000; }
                    if (Type == MilestoneTypes.CC50000) { Clones = 10000000; bs = 50000; }
                    if (Type == MilestoneTypes.CC100000) { Clones = 20000000; bs = 100000; }
                    // Compares PremiumBoni.creationCountBoni, which the CC-rewarding milestones
                    // raise through AddCreationCountBoni when claimed.
                    Achieved = state.PremiumBoni.creationCountBoni >= bs;
                    Description = $"Have at least {bs.GuiText} creation count from god power.";
                    break;
                case MilestoneTypes.HaveForgingHammer:
                case MilestoneTypes.HaveWalkingStick:
                case MilestoneTypes.HaveIronPot:
                case MilestoneTypes.HaveSSSp20MagicHammer:
                case MilestoneTypes.HaveSSSp20MagicStick:
                case MilestoneTypes.HaveSSSp20MagicPot:
                case MilestoneTypes.HaveSSSp20LegendaryHammer:
                case MilestoneTypes.HaveSSSp20LegendaryStick:
                case MilestoneTypes.HaveSSSp20LegendaryPot:
                case MilestoneTypes.HaveShapingHammer:
                case MilestoneTypes.HaveJourneyingStick:
                case MilestoneTypes.HaveSteelPot:
                    // This A-quality hammer is only a starting value. Each of the twelve types
                    // below assigns its own needed equipment. The plain equipment types set no
                    // Quality or UpgradeLevel, so they leave those at PetEquip's defaults.
                    var needed = new Dungeons.PetEquip { Quality = Dungeons.Qualities.A, Type = Dungeons.Equips.ForgingHammer };
                    // ShapingHammer rewards the Crab pet. The other equipment types below reward
                    // item stacks instead.
                    if (Type == MilestoneTypes.HaveShapingHammer) { needed = new Dungeons.PetEquip { Type = Dungeons.Equips.ShapingHammer }; Pet = PetType.Crab; }
                    if (Type == MilestoneTypes.HaveJourneyingStick) { needed = new Dungeons.PetEquip { Type = Dungeons.Equips.JourneyingStick }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.SpecialWood, Count = 40 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.Whetstone, Count = 30 }); }
                    if (Type == MilestoneTypes.HaveSteelPot) { needed = new Dungeons.PetEquip { Type = Dungeons.Equips.SteelPot }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.IronBar, Count = 40 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.Whetstone, Count = 30 }); }
                    if (Type == MilestoneTypes.HaveForgingHammer) { needed = new Dungeons.PetEquip { Type = Dungeons.Equips.ForgingHammer }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.IronOre, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.Wood, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.HotStone, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.IronBar, Count = 5 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SpecialWood, Count = 5 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.FireStone, Count = 5 }); }
                    if (Type == MilestoneTypes.HaveWalkingStick) { needed = new Dungeons.PetEquip { Type = Dungeons.Equips.WalkingStick }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.Wood, Count = 60 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SpecialWood, Count = 15 }); }
                    if (Type == MilestoneTypes.HaveIronPot) { needed = new Dungeons.PetEquip { Type = Dungeons.Equips.IronPot }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.IronOre, Count = 60 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.IronBar, Count = 15 }); }
                    // The SSS +20 types require Quality SSS and UpgradeLevel 20 as well as the
                    // equipment type.
                    if (Type == MilestoneTypes.HaveSSSp20MagicHammer) { needed = new Dungeons.PetEquip { Quality = Dungeons.Qualities.SSS, UpgradeLevel = 20, Type = Dungeons.Equips.MagicHammer }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.MagicFireStone, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.MagicOre, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.MagicWood, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 20 }); }
                    if (Type == MilestoneTypes.HaveSSSp20MagicStick) { needed = new Dungeons.PetEquip { Quality = Dungeons.Qualities.SSS, UpgradeLevel = 20, Type = Dungeons.Equips.MagicStick }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.MagicWood, Count = 40 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 40 }); }
                    if (Type == MilestoneTypes.HaveSSSp20MagicPot) { needed = new Dungeons.PetEquip { Quality = Dungeons.Qualities.SSS, UpgradeLevel = 20, Type = Dungeons.Equips.MagicPot }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.MagicOre, Count = 40 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 40 }); }
                    if (Type == MilestoneTypes.HaveSSSp20LegendaryHammer) { needed = new Dungeons.PetEquip { Quality = Dungeons.Qualities.SSS, UpgradeLevel = 20, Type = Dungeons.Equips.LegendaryHammer }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.SunStone, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.Mythril, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.JungleStone, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 100 }); }
                    if (Type == MilestoneTypes.HaveSSSp20LegendaryStick) { needed = new Dungeons.PetEquip { Quality = Dungeons.Qualities.SSS, UpgradeLevel = 20, Type = Dungeons.Equips.LegendaryStick }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.ForestBar, Count = 30 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.JungleStone, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 100 }); }
                    if (Type == MilestoneTypes.HaveSSSp20LegendaryPot) { needed = new Dungeons.PetEquip { Quality = Dungeons.Qualities.SSS, UpgradeLevel = 20, Type = Dungeons.Equips.LegendaryPot }; Items.Add(new Dungeons.Item { Type = Dungeons.Items.TitaniumBar, Count = 30 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.Mythril, Count = 20 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 100 }); }
                    // needed is initialized before NameWithInfo reads it for the description.
                    needed.Init();
                    // Any owned equipment of the same Type with at least the required upgrade
                    // level and quality counts. The quality check uses the enum's >= ordering, so
                    // a higher quality also qualifies.
                    Achieved = state.Ext.PetEquips.FirstOrDefault(x => x.Type == needed.Type && x.UpgradeLevel >= needed.UpgradeLevel && x.Quality >= needed.Quality) != null;
                    Description = $"Have at least one {needed.NameWithInfo(false)}";
                    break;
                case MilestoneTypes.Have10Equips:
                case MilestoneTypes.Have50Equips:
                case MilestoneTypes.Have100Equips:
                case MilestoneTypes.Have10T3orT4Equips:
                case MilestoneTypes.Have50T3orT4Equips:
                case MilestoneTypes.Have100T3orT4Equips:
                case MilestoneTypes.Have200T3orT4Equips:
                case MilestoneTypes.Have500T3orT4Equips:
                case MilestoneTypes.Have10T4Equips:
                case MilestoneTypes.Have50T4Equips:
                case MilestoneTypes.Have100T4Equips:
                case MilestoneTypes.Have200T4Equips:
                case MilestoneTypes.Have50SSSp20E20T4Equips:
                case MilestoneTypes.Have100SSSp20E20T4Equips:
                    // The plain counts use Ext.PetEquips.Count. The T3 and T4 tiers read the
                    // counters Milestones.T3Equips and Milestones.T4Equips, which this class does
                    // not compute.
                    if (Type == MilestoneTypes.Have10Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.Whetstone, Count = 50 }); Achieved = state.Ext.PetEquips.Count >= 10; }
                    if (Type == MilestoneTypes.Have50Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.Whetstone, Count = 200 }); Achieved = state.Ext.PetEquips.Count >= 50; }
                    if (Type == MilestoneTypes.Have100Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.Whetstone, Count = 500 }); Achieved = state.Ext.PetEquips.Count >= 100; }
                    if (Type == MilestoneTypes.Have10T3orT4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 20 }); Achieved = Milestones.T3Equips >= 10; }
                    if (Type == MilestoneTypes.Have50T3orT4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 100 }); Achieved = Milestones.T3Equips >= 50; }
                    if (Type == MilestoneTypes.Have100T3orT4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 200 }); Achieved = Milestones.T3Equips >= 100; }
                    if (Type == MilestoneTypes.Have200T3orT4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 400 }); Achieved = Milestones.T3Equips >= 200; }
                    if (Type == MilestoneTypes.Have500T3orT4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.SacredStone, Count = 1000 }); Achieved = Milestones.T3Equips >= 500; }
                    if (Type == MilestoneTypes.Have10T4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.ForestBar, Count = 10 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.HurricaneBar, Count = 10 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.InfernoBar, Count = 10 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.TsunamiBar, Count = 10 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.TitaniumBar, Count = 10 }); Achieved = Milestones.T4Equips >= 10; }
                    if (Type == MilestoneTypes.Have50T4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.ForestBar, Count = 50 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.HurricaneBar, Count = 50 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.InfernoBar, Count = 50 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.TsunamiBar, Count = 50 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.TitaniumBar, Count = 50 }); Achieved = Milestones.T4Equips >= 50; }
                    if (Type == MilestoneTypes.Have100T4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.ForestBar, Count = 100 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.HurricaneBar, Count = 100 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.InfernoBar, Count = 100 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.TsunamiBar, Count = 100 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.TitaniumBar, Count = 100 }); Achieved = Milestones.T4Equips >= 100; }
                    if (Type == MilestoneTypes.Have200T4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.ForestBar, Count = 200 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.HurricaneBar, Count = 200 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.InfernoBar, Count = 200 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.TsunamiBar, Count = 200 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.TitaniumBar, Count = 200 }); Achieved = Milestones.T4Equips >= 200; }
                    // Cheap filter first: fewer than 50 T4 items leaves Achieved false without
                    // scanning. Otherwise each equipment item counts when it is SSS quality,
                    // upgrade level 20 or more, tier 4 and ElementEnhance 20 or more, and 50
                    // matches are needed. The 100 tier below repeats this with 100.
                    if (Type == MilestoneTypes.Have50SSSp20E20T4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.Mythril, Count = 100 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.OceanStone, Count = 100 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SunStone, Count = 100 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SkyStone, Count = 100 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.JungleStone, Count = 100 }); Achieved = false; if (Milestones.T4Equips >= 50) { var tempTotal = 0; foreach (var equp in state.Ext.PetEquips) { if (equp.Quality == Dungeons.Qualities.SSS && equp.UpgradeLevel >= 20 && equp.Tier == 4 && equp.ElementEnhance >= 20) { tempTotal++; } } Achieved = tempTotal >= 50; } }
                    if (Type == MilestoneTypes.Have100SSSp20E20T4Equips) { Items.Add(new Dungeons.Item { Type = Dungeons.Items.Mythril, Count = 200 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.OceanStone, Count = 200 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SunStone, Count = 200 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.SkyStone, Count = 200 }); Items.Add(new Dungeons.Item { Type = Dungeons.Items.JungleStone, Count = 200 }); Achieved = false; if (Milestones.T4Equips >= 100) { var tempTotal = 0; foreach (var equp in state.Ext.PetEquips) { if (equp.Quality == Dungeons.Qualities.SSS && equp.UpgradeLevel >= 20 && equp.Tier == 4 && equp.ElementEnhance >= 20) { tempTotal++; } } Achieved = tempTotal >= 100; } }
                    // The derived Name is reused as the first line of the text, followed by the
                    // rule about where the items must be.
                    Description = $"{Name}\nYou need to have them in the inventory or equipped to pets. If they are in crafting, they don't count.";
                    break;
            }
        }
        /// <summary>
        /// Picks one reward label by testing fields in a fixed order, where each later match
        /// overwrites the earlier text. The effective priority therefore runs from last to first:
        /// Pet, Equip, Gems, Items, FreeExp and so on. For a Pet reward it reads App.State rather
        /// than a passed state. If that pet is already unlocked, the label becomes "50,000 Pet
        /// Stones", matching what the claim pays. With no reward set it returns an empty string.
        /// </summary>
        public string RewardText { get { string refgiver = ""; if (GP > 0) { refgiver = $"{GP.GuiText} God Power"; } if (LuckyDraws > 0) { refgiver = $"{LuckyDraws.GuiText} Lucky draws"; } if (AvatarPoints > 0) { refgiver = $"{AvatarPoints.GuiText} Avatar Points"; } if (Chocolate > 0) { refgiver = $"{Chocolate.GuiText} Chocolate"; } if (CrystalPower > 0) { refgiver = $"{CrystalPower.GuiText} Crystal Power"; } if (PetStones > 0) { refgiver = $"{PetStones.GuiText} Pet Stones"; } if (LightClones > 0) { refgiver = $"{LightClones.GuiText} Light Clones"; } if (ClassChangeToken > 0) { refgiver = $"{ClassChangeToken.GuiText} Class Change Token"; } if (CC > 0) { refgiver = $"{CC.GuiText} Creating Count"; } if (CS > 0) { refgiver = $"{CS.GuiText}% Creating Speed"; } if (OverflowPoints > 0) { refgiver = $"{OverflowPoints.GuiText} base overflow points"; } if (BS > 0) { refgiver = $"{BS.GuiText}% Building Speed"; } if (Clones > 0) { refgiver = $"{Clones.GuiText} Shadow Clones"; } if (Growth > 0) { refgiver = $"{Growth.GuiText} base growth to all pets"; } if (FreeExp > 0) { refgiver = "Free Pet Exp"; } if (Items.Count > 0) { refgiver = "various Dungeon Items"; } if (Gems > 0) { refgiver = $"{Gems.GuiText} level 1 gems each element"; } if (Equip.Type != Dungeons.Equips.None) { refgiver = Equip.Name; } if (Pet != PetType.None) { refgiver = $"unlocks pet {Pet.ToString()}"; if (App.State != null) { var uncp = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Pet); if (uncp != null && uncp.IsUnlocked) { refgiver = "50,000 Pet Stones"; } } } return refgiver; } }

        /// <summary>
        /// The checks run in this order: no active challenge, not claimed yet, achieved. The first
        /// failing check returns its message and changes nothing. After that the milestone is
        /// marked claimed, and exactly one reward branch runs, the first nonzero one in this
        /// else-if chain. The FreeExp branch, the Items branch and the pet-unlock path return their
        /// own messages before the closing re-check. All other rewards fall through to the re-check
        /// and the generic message.
        /// </summary>
        public string ClaimMilestone(GameState state)
        {
            // Any nonzero Challenge value means a challenge is running, and claims are refused
            // during it.
            if (state.Statistic.Challenge != 0) return "You can't claim milestones in challenges. Please finish your challenge first.";
            if (Claimed) return "This milestone was already claimed!";
            if (!Achieved) return "Not achieved yet!";
            // Claimed is set before the reward is paid, so an early return inside a reward branch
            // still leaves the milestone claimed.
            Claimed = true;
            if (GP > 0)
            {
                // GodPower receives GP as an int, while GodPowerFromMilestones and the hourly
                // statistic keep the CDouble amount.
                state.PremiumBoni.GodPower += GP.ToInt();
                state.PremiumBoni.GodPowerFromMilestones += GP;
                state.Statistic.GPHour += GP;
            }
            else if (LuckyDraws > 0) state.PremiumBoni.LuckyDraws += LuckyDraws;
            else if (AvatarPoints > 0) state.AvatarPoints += AvatarPoints;
            else if (Chocolate > 0) state.Ext.Chocolate += Chocolate;
            else if (CrystalPower > 0)
            {
                state.PremiumBoni.CrystalPower += CrystalPower;
                state.Statistic.CPHour += CrystalPower;
            }
            else if (PetStones > 0)
            {
                state.Statistic.PetStonesHour += PetStones;
                state.Ext.PetStones += PetStones;
            }
            else if (LightClones > 0)
            {
                state.Statistic.LCHour += LightClones;
                state.SpaceDim.LightClones += LightClones;
            }
            else if (ClassChangeToken > 0) state.PremiumBoni.ClassChangeToken += ClassChangeToken;
            else if (Gems > 0)
            {
                // One call per element, each adding Gems level-1 gems. So DungeonTeam2 adds 500
                // gems to each of the five elements.
                state.Ext.AddGems(Dungeons.Elements.Neutral, Gems, 1);
                state.Ext.AddGems(Dungeons.Elements.Water, Gems, 1);
                state.Ext.AddGems(Dungeons.Elements.Wind, Gems, 1);
                state.Ext.AddGems(Dungeons.Elements.Earth, Gems, 1);
                state.Ext.AddGems(Dungeons.Elements.Fire, Gems, 1);
            }
            else if (CC > 0) state.PremiumBoni.AddCreationCountBoni(CC);
            else if (CS > 0) state.PremiumBoni.AddCreationSpeed(CS);
            else if (BS > 0) state.PremiumBoni.AddBuildingSpeed(BS);
            else if (OverflowPoints > 0) state.Statistic.TotalOverflowPointsBase += OverflowPoints;
            else if (Growth > 0)
            {
                foreach (var p in state.Ext.AllPets)
                {
                    // Every pet in Ext.AllPets gets the same base growth, whether or not it is
                    // unlocked as far as this loop checks.
                    p.AddBaseGrowth(Growth, true, false);
                }
            }
            else if (Clones > 0)
            {
                // Both the absolute cap and the current maximum rise, so the new clone capacity
                // can be used at once.
                state.Clones.AbsoluteMaximum += Clones;
                state.Clones.MaxShadowClones += Clones;
            }
            else if (FreeExp > 0)
            {
                state.Ext.FreeExpPool += FreeExp;
                // Returns its own message right away, skipping the re-check and the generic
                // message at the end.
                return $"You received {FreeExp.GuiText} free pet dungeon exp!";
            }
            else if (Items.Count > 0)
            {
                var txt = "You received ";
                foreach (var item in Items)
                {
                    // Each item is initialized before AddPetItem and before its Name is read for
                    // the message. The message gets one line per stack, for example "Iron Bar *
                    // 20".
                    item.Init();
                    state.Ext.AddPetItem(item, item.Count);
                    txt += $"{item.Name} * {item.Count.GuiText}\n";
                }
                return txt;
            }
            else if (Equip.Type != Dungeons.Equips.None) { state.Ext.PetEquips.Add(Equip); }
            else if (Pet != PetType.None)
            {
                // FirstOrDefault is followed directly by IsUnlocked, so the pet must exist in
                // Ext.AllPets.
                var owneds = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Pet);
                if (owneds.IsUnlocked)
                {
                    // A pet that is already unlocked gives 50,000 pet stones instead, then falls
                    // through to the re-check and the generic message.
                    state.Ext.PetStones += 50000;
                }
                else
                {
                    // The label is taken before the pet is unlocked. Once IsUnlocked is true,
                    // RewardText would report the pet-stone text instead of the pet, whenever
                    // App.State is this state.
                    var milestoneName = RewardText;
                    owneds.IsUnlocked = true;
                    // Completes the unlock on the pet object after the flag is set. This path
                    // returns without the re-check below.
                    owneds.FinishUnlocking();
                    return $"You received {milestoneName}!";
                }
            }

            // Rewards raise values that other milestones test; for example, claimed CrystalPower
            // feeds the crystal power tiers. So the milestone collection is asked to re-check
            // achieved milestones once the reward is applied.
            state.Ext.MileStones.CheckAchievedOnes();

            // RewardText is read again here. It reflects the reward fields, and for Pet rewards
            // the unlock state in App.State.
            return $"You received {RewardText}!";
        }
    }
}
