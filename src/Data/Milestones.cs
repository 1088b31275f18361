/*
 * Keeps the player's milestones as one master list that is saved to and loaded from a base64
 * string, plus four category lists that Init rebuilds from it. The string constructor or
 * Deserialize fills the master list from saved text; Init then creates one milestone per enum
 * value if nothing was loaded, re-initialises each milestone when a game state is given, and sorts
 * references into the Newbie, Progress, Pets and Challenges lists. Init and CheckAchievedOnes both
 * recompute the static HasAchievedOnes flag. While any newbie milestone is unclaimed, that flag
 * reflects only newbie milestones; after that it reflects every milestone. Init also totals
 * overflow points from claimed challenge milestones.
 */
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The category lists hold references to the same Milestone objects as AllMilestones, so
    /// claiming through a category list changes the master entry too.
    /// </summary>
    public class Milestones : Serializer
    {
        /// <summary>
        /// Static, so it is shared by every Milestones instance, and each call to Init or
        /// CheckAchievedOnes overwrites it. It is true when there is at least one achieved but
        /// unclaimed milestone in the set that is currently being counted.
        /// </summary>
        public static bool HasAchievedOnes = false;

        /// <summary>
        /// Static equipment counts taken from the game state in Init. They keep their previous
        /// values when Init runs without a state.
        /// </summary>
        public static CDouble T3Equips = 0;
        public static CDouble T4Equips = 0;

        /// <summary>
        /// The only list that is serialized. The four lists below are derived from it and are
        /// rebuilt on each Init.
        /// </summary>
        public List<Milestone> AllMilestones = new List<Milestone>();

        public List<Milestone> Newbie = new List<Milestone>();
        public List<Milestone> Progress = new List<Milestone>();
        public List<Milestone> Challenges = new List<Milestone>();
        public List<Milestone> Pets = new List<Milestone>();

        /// <summary>
        /// Recomputed from zero on each Init, so it always reflects the current claimed challenge
        /// milestones rather than a running total.
        /// </summary>
        public CDouble OverflowPointsGained = 0;

        public Milestones()
        {
        }

        /// <summary>
        /// Only loads the master list. Init must still run before the category lists or
        /// HasAchievedOnes are usable.
        /// </summary>
        public Milestones(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();
            // Writes every milestone under the key "a". Deserialize reads the same key, so the two
            // must stay in step.
            Conv.AppendList(builder, AllMilestones, "a");
            
            return Conv.ToBase64(builder.ToString(), "Milestones");
        }

        /// <summary>
        /// Appends to AllMilestones without clearing it first, so calling this on an instance that
        /// already holds milestones leaves duplicates in the list.
        /// </summary>
        public void Deserialize(string base64String)
        {
            // Only logs the problem; parsing still continues with the empty value.
            if (string.IsNullOrEmpty(base64String))
                Log.Error("Milestones.Deserialize with empty value!");
            IEnumerable<string> stringArray = Conv.StringPartsFromBase64(base64String, "Milestones");

            // Blank entries are skipped, so an empty part produces no milestone.
            foreach (string s in Conv.getListArrayFromParts(stringArray, "a"))
                if (!string.IsNullOrEmpty(s))
                    AllMilestones.Add(new Milestone(s));
        }

        /// <summary>
        /// The state may be null. In that case the milestones are not re-initialised and the static
        /// equipment counts are left unchanged.
        /// </summary>
        public void Init(GameState state = null)
        {
            // setup first time
            if (AllMilestones.Count == 0)
            {
                // Builds one milestone per enum value only when nothing was loaded. A loaded list
                // is kept as it is, so an enum value missing from the save is not added here.
                AllMilestones = new List<Milestone>();
                foreach (MilestoneTypes type in (MilestoneTypes[])Enum.GetValues(typeof(MilestoneTypes)))
                {
                    Milestone ms = new Milestone(type);
                    AllMilestones.Add(ms);
                }
            }

            Newbie = new List<Milestone>();
            Progress = new List<Milestone>();
            Challenges = new List<Milestone>();
            Pets = new List<Milestone>();

            // Membership in this list decides which milestones count toward newbieClaimed and what
            // goes into the Newbie list. Its order is also the display order of Newbie.
            List<MilestoneTypes> newbieTypes = new List<MilestoneTypes>()
            {
                MilestoneTypes.Hyperion,
                MilestoneTypes.Light500,
                MilestoneTypes.PetOwner,
                MilestoneTypes.Reborn,
                MilestoneTypes.Suijin,
                MilestoneTypes.FeedPet,
                MilestoneTypes.MightyStatue,
                MilestoneTypes.Clones10k,
                MilestoneTypes.TempleOfGod,
                MilestoneTypes.DivinityGenerator,
                MilestoneTypes.MightyStatueUpgrade,
                MilestoneTypes.DivGenUpgrade,
                MilestoneTypes.Odin,
                MilestoneTypes.MightUnlock,
                MilestoneTypes.FirstDungeon,
                MilestoneTypes.Coatlicue,
                MilestoneTypes.Clones110k,
                MilestoneTypes.TyrantOverlordBaal
            };

            // Each type listed here must exist in AllMilestones, because the First call below
            // throws InvalidOperationException when no milestone matches.
            List<MilestoneTypes> progressTypes = new List<MilestoneTypes>()
            {
                MilestoneTypes.Clones1M,
                MilestoneTypes.Clones5M,
                MilestoneTypes.Clones10M,
                MilestoneTypes.Clones50M,
                MilestoneTypes.Clones100M,
                MilestoneTypes.Clones250M,
                MilestoneTypes.Clones500M,
                MilestoneTypes.Clones1B,
                MilestoneTypes.Clones5B,
                MilestoneTypes.CC10,
                MilestoneTypes.CC50,
                MilestoneTypes.CC100,
                MilestoneTypes.CC500,
                MilestoneTypes.CC1000,
                MilestoneTypes.CC2500,
                MilestoneTypes.CC5000,
                MilestoneTypes.CC10000,
                MilestoneTypes.CC25000,
                MilestoneTypes.CC50000,
                MilestoneTypes.CC100000,
                MilestoneTypes.BS100,
                MilestoneTypes.BS500,
                MilestoneTypes.BS1k,
                MilestoneTypes.BS5k,
                MilestoneTypes.BS10k,
                MilestoneTypes.BS50k,
                MilestoneTypes.BS100k,
                MilestoneTypes.BS500k,
                MilestoneTypes.BS1M,
                MilestoneTypes.BS5M,
                MilestoneTypes.BS10M,
                MilestoneTypes.BS25M,
                MilestoneTypes.CS100,
                MilestoneTypes.CS500,
                MilestoneTypes.CS1k,
                MilestoneTypes.CS5k,
                MilestoneTypes.CS10k,
                MilestoneTypes.CS50k,
                MilestoneTypes.CS100k,
                MilestoneTypes.CS500k,
                MilestoneTypes.CS1M,
                MilestoneTypes.CS5M,
                MilestoneTypes.CS10M,
                MilestoneTypes.CS25M,
                MilestoneTypes.CrystalPower1k,
                MilestoneTypes.CrystalPower5k,
                MilestoneTypes.CrystalPower10k,
                MilestoneTypes.CrystalPower50k,
                MilestoneTypes.CrystalPower100k,
                MilestoneTypes.CrystalPower500k,
                MilestoneTypes.CrystalPower1M,
                MilestoneTypes.CrystalPower2M,
                MilestoneTypes.LightClone1,
                MilestoneTypes.LightClone1k,
                MilestoneTypes.LightClone10k,
                MilestoneTypes.LightClone50k,
                MilestoneTypes.LightClone100k,
                MilestoneTypes.LightClone500k,
                MilestoneTypes.LightClone1M,
                MilestoneTypes.LightClone2M,
                MilestoneTypes.LightClone5M,
                MilestoneTypes.LightClone10M,
                MilestoneTypes.TotalMight2500,
                MilestoneTypes.TotalMight25k,
                MilestoneTypes.TotalMight250k,
                MilestoneTypes.TotalMight1M,
                MilestoneTypes.TotalMight5M,
                MilestoneTypes.TotalMight10M,
                MilestoneTypes.TotalMight25M,
                MilestoneTypes.TotalMight50M,
                MilestoneTypes.MightyStatue10k,
                MilestoneTypes.Garden10k,
                MilestoneTypes.ToG10k,
                MilestoneTypes.Lighthouse10k,
                MilestoneTypes.GS10k,
                MilestoneTypes.PoP10k,
                MilestoneTypes.Temple10k,
                MilestoneTypes.BH10k,
                MilestoneTypes.Afky3800Fire,
                MilestoneTypes.MaxAfkyGod,
                MilestoneTypes.TBS50Crit,
                MilestoneTypes.TBS100Crit,
                MilestoneTypes.TBS1000Critdam,
                MilestoneTypes.KillUBs,
                MilestoneTypes.KillUBV2s,
                MilestoneTypes.KillUBV4s
            };

            // These go into the Pets list in the order shown. The same rule applies: a type
            // missing from AllMilestones makes First throw.
            List<MilestoneTypes> petsTypes = new List<MilestoneTypes>()
            {
                MilestoneTypes.EvolveCamel,
                MilestoneTypes.EvolveGoat,
                MilestoneTypes.EvolveApe,
                MilestoneTypes.EvolveBook,
                MilestoneTypes.EvolveUndine,
                MilestoneTypes.EvolveGnome,
                MilestoneTypes.EvolveSalamander,
                MilestoneTypes.EvolveSylph,
                MilestoneTypes.EvolveAether,
                MilestoneTypes.EvolveSecretPet1,
                MilestoneTypes.EvolveSecretPet2,
                MilestoneTypes.EvolveSeed,
                MilestoneTypes.EvolvePet,
                MilestoneTypes.Evolve10Pets,
                MilestoneTypes.Evolve25Pets,
                MilestoneTypes.Evolve50Pets,
                MilestoneTypes.Evolve100Pets,
                MilestoneTypes.GrowthCamp100,
                MilestoneTypes.GrowthCamp500,
                MilestoneTypes.GrowthCamp1k,
                MilestoneTypes.GrowthCamp2k,
                MilestoneTypes.GrowthCamp5k,
                MilestoneTypes.GrowthCamp10k,
                MilestoneTypes.GrowthCamp20k,
                MilestoneTypes.TotalGrowth10k,
                MilestoneTypes.TotalGrowth50k,
                MilestoneTypes.TotalGrowth100k,
                MilestoneTypes.TotalGrowth500k,
                MilestoneTypes.TotalGrowth1M,
                MilestoneTypes.TotalGrowth2M,
                MilestoneTypes.TotalGrowth5M,
                MilestoneTypes.TotalGrowth10M,
                MilestoneTypes.TotalGrowth20M,
                MilestoneTypes.TotalGrowth50M,
                MilestoneTypes.HaveForgingHammer,
                MilestoneTypes.HaveWalkingStick,
                MilestoneTypes.HaveIronPot,
                MilestoneTypes.HaveShapingHammer,
                MilestoneTypes.HaveJourneyingStick,
                MilestoneTypes.HaveSteelPot,
                MilestoneTypes.Have10Equips,
                MilestoneTypes.Have50Equips,
                MilestoneTypes.Have100Equips,
                MilestoneTypes.HaveSSSp20MagicHammer,
                MilestoneTypes.HaveSSSp20MagicStick,
                MilestoneTypes.HaveSSSp20MagicPot,
                MilestoneTypes.Have10T3orT4Equips,
                MilestoneTypes.Have50T3orT4Equips,
                MilestoneTypes.Have100T3orT4Equips,
                MilestoneTypes.Have200T3orT4Equips,
                MilestoneTypes.Have500T3orT4Equips,
                MilestoneTypes.HaveSSSp20LegendaryHammer,
                MilestoneTypes.HaveSSSp20LegendaryStick,
                MilestoneTypes.HaveSSSp20LegendaryPot,
                MilestoneTypes.Have10T4Equips,
                MilestoneTypes.Have50T4Equips,
                MilestoneTypes.Have100T4Equips,
                MilestoneTypes.Have200T4Equips,
                MilestoneTypes.Have50SSSp20E20T4Equips,
                MilestoneTypes.Have100SSSp20E20T4Equips,
                MilestoneTypes.DungeonTeam2,
                MilestoneTypes.DungeonTeam3,
                MilestoneTypes.DungeonTeam4,
                MilestoneTypes.DungeonTeam5,
                MilestoneTypes.DungeonTeam6,
                MilestoneTypes.DungeonTeam7,
                MilestoneTypes.DungeonLevels100,
                MilestoneTypes.DungeonLevels500,
                MilestoneTypes.DungeonLevels1k,
                MilestoneTypes.DungeonLevels2k,
                MilestoneTypes.DungeonLevels5k,
                MilestoneTypes.DungeonLevels10k,
                MilestoneTypes.DungeonLevels20k,
                MilestoneTypes.DungeonBossesDefeated1k,
                MilestoneTypes.DungeonBossesDefeated5k,
                MilestoneTypes.DungeonBossesDefeated10k,
                MilestoneTypes.DungeonBossesDefeated20k,
                MilestoneTypes.DungeonBossesDefeated50k,
            };

            // These milestones are also the only source of OverflowPointsGained.
            List<MilestoneTypes> challengeTypes = new List<MilestoneTypes>()
            {
                MilestoneTypes.CHP100,
                MilestoneTypes.CHP500,
                MilestoneTypes.CHP1k,
                MilestoneTypes.CHP2k,
                MilestoneTypes.CHP5k,
                MilestoneTypes.CHP9001,
                MilestoneTypes.CHP15k,
                MilestoneTypes.CHP20k,
                MilestoneTypes.CHP30k,
                MilestoneTypes.CHP40k,
            };

            // Updated before the ms.Init calls below, so milestones that read these static counts
            // see the current values.
            if (state != null)
            {
                T3Equips = state.GetT3Count();
                T4Equips = state.GetT4Count();
            }

            // Both the flag and newbieClaimed are reset before recounting. The recount uses the
            // Achieved values as they were before ms.Init runs in the next loop.
            bool newbieClaimed = true;
            HasAchievedOnes = false;

            // newbieClaimed stays true only if every newbie milestone is claimed. If even one is
            // unclaimed, just the newbie milestones can raise the flag.
            foreach (Milestone ms in AllMilestones)
            {
                if (newbieTypes.Contains(ms.Type))
                {
                    if (!ms.Claimed)
                        newbieClaimed = false;

                    if (ms.Achieved && !ms.Claimed)
                        HasAchievedOnes = true;
                }
            }

            // This loop runs for every milestone so that each one is re-initialised against the
            // state, even though the flag may only change here once the newbie milestones are all
            // claimed.
            foreach(Milestone ms in AllMilestones)
            {
                if (state != null)
                    ms.Init(state);

                // For example, suppose one newbie milestone is still unclaimed and some progress
                // milestone is achieved but unclaimed. Then newbieClaimed is false, so this test
                // never sets the flag.
                if(ms.Achieved && !ms.Claimed && newbieClaimed)
                {
                    HasAchievedOnes = true;
                }
            }


            // Once every newbie milestone is claimed, Newbie stays empty. CheckAchievedOnes relies
            // on this to skip straight to scanning all milestones.
            if(!newbieClaimed)
            {
                foreach(MilestoneTypes ele in newbieTypes)
                {
                    // First returns the earliest match, so if AllMilestones holds duplicates, the
                    // later copies are not used here.
                    Newbie.Add(AllMilestones.First(x => x.Type == ele));
                }
            }

            // Progress and Pets are filled every time, regardless of claim state.
            foreach (MilestoneTypes ele in progressTypes)
            {
                Progress.Add(AllMilestones.First(x => x.Type == ele));
            }

            foreach (MilestoneTypes ele in petsTypes)
            {
                Pets.Add(AllMilestones.First(x => x.Type == ele));
            }

            // For example, if CHP100 is claimed with 5 overflow points and CHP500 is unclaimed
            // with 10, the total is 5.
            OverflowPointsGained = 0;
            foreach (MilestoneTypes ele in challengeTypes)
            {
                Milestone m = AllMilestones.First(x => x.Type == ele);
                Challenges.Add(m);
                // Unclaimed milestones, and milestones whose points are zero or less, add nothing.
                if (m.OverflowPoints > 0 && m.Claimed)
                {
                    OverflowPointsGained += m.OverflowPoints;
                }
            }
        }

        /// <summary>
        /// A cheaper recount than Init. It uses the current Achieved and Claimed values without
        /// calling ms.Init, and reads the Newbie list built by the last Init instead of the type
        /// list.
        /// </summary>
        public void CheckAchievedOnes()
        {
            bool newbieClaimed = true;
            HasAchievedOnes = false;

            // If Newbie is empty, either because all newbie milestones were claimed at the last
            // Init or because Init has not run, this loop does nothing and newbieClaimed stays
            // true.
            foreach (Milestone ms in Newbie)
            {
                if (!ms.Claimed)
                    newbieClaimed = false;

                if (ms.Achieved && !ms.Claimed)
                    HasAchievedOnes = true;
            }

            // While any newbie milestone is unclaimed, the flag reflects only the newbie
            // milestones, matching the rule that Init applies.
            if(!newbieClaimed)
            {
                return;
            }

            // Reached only when every newbie milestone is claimed. Any achieved but unclaimed
            // milestone anywhere then sets the flag.
            foreach (Milestone ms in AllMilestones)
            {
                if (ms.Achieved && !ms.Claimed)
                    HasAchievedOnes = true;
            }
        }
    }
}
