/*
 * Scores how far a player has come by turning a GameState into percent and point values for gods,
 * challenges, pets, village buildings and god power. Init must run before any of these fields are
 * read, because it overwrites every one of them in a single pass. Percents are measured against
 * fixed endgame targets and are mostly clamped, while points use fixed divisors and can pass 100.
 * The sub-scores feed the pet total, then a weighted overall score, and finally a tier name. One
 * shared Instance holds the latest results.
 */
using Assets.Scripts.Helper;
using Math = System.Math;

namespace Assets.Scripts.Data
{
    public class Gameprogress
    {
        /// <summary>
        /// Each area keeps a Perc and a Points pair, both filled in by Init.
        /// </summary>
        public CDouble GodProgressPerc  = 0;
        public CDouble GodProgressPoints  = 0;
        public CDouble ChallengeProgressPerc  = 0;
        public CDouble ChallengeProgressPoints  = 0;
        public CDouble PetGrowthPerc  = 0;
        public CDouble PetGrowthPoints  = 0;
        public CDouble PetsUnlockedPerc  = 0;
        public CDouble PetsUnlockedPoints  = 0;
        public CDouble PetClassLevelPerc  = 0;
        public CDouble PetClassLevelPoints  = 0;
        public CDouble PetDungeonLevelPerc  = 0;
        public CDouble PetDungeonLevelPoints  = 0;
        public CDouble PetEquipPerc  = 0;
        public CDouble PetEquipPoints  = 0;
        public CDouble PetElePerc  = 0;
        public CDouble PetElePoints  = 0;

        public CDouble StratroomPerc  = 0;
        public CDouble StratroomPoints  = 0;
        public CDouble DojoPerc  = 0;
        public CDouble DojoPoints  = 0;
        public CDouble FishingPerc  = 0;
        public CDouble FishingPoints  = 0;
        public CDouble TavernPerc  = 0;
        public CDouble TavernPoints  = 0;
        public CDouble PetVillagePerc  = 0;
        public CDouble PetVillagePoints  = 0;
        public CDouble PetProgressPerc  = 0;
        public CDouble PetProgressPoints  = 0;
        public CDouble GpSpentPerc  = 0;
        public CDouble GpSpentPoints  = 0;
        public CDouble OverallProgressPerc  = 0;
        public CDouble OverallProgressPoints  = 0;
        public string GodDesc = "";
        public string GodPowerDesc = "";
        public string ChallengeDesc = "";
        public string PetDesc = "";
        public string GameProgressName = "";
        public const int MaxGodPoints = 526; // P.Baal V250
        public const int MaxChp = 55000;
        public const int GrowthPerPet = 1000000;
        public const int AvgDungeonLevel = 500;
        public const int TotalElements = 7 * 100000;
        /// <summary>
        /// Recomputes every score from the state. Later steps read fields set earlier, such as
        /// PetGrowthPerc, FishingPerc and DojoPoints, so the order of the steps matters.
        /// </summary>
        public void Init(GameState state)
        {
            var godpoints = state.Statistic.HighestGodDefeated;
            // Gods above 154 count three times. For example, highest god 200 gives 154 + 46 * 3 =
            // 292 weighted gods.
            if (state.Statistic.HighestGodDefeated > 154)
            {
                godpoints = 154 + (state.Statistic.HighestGodDefeated - 154) * 3;
            }
            GodProgressPerc = ((godpoints / MaxGodPoints) * 100).MinMax(0, 100);
            GodProgressPoints = ((godpoints / 376) * 100);
            GodDesc = "As the ultimate goal is to become the strongest ever, this boils down to your highest god defeated, which in turn is mostly limited by your RTI score.\n" +
                      "As it is much easier to climb the first 154 gods than the gods above that, Gods above that will count thrice as much. As of August 2024, the god to defeat for 100% is P.Baal V250. This might be increased in the future. Points are based on P.Baal V200 and can go over 100.";
            // The ratio is clamped to 0..1 before it is scaled. For example, 27500 points give
            // 50%, and the points value is 27500 / 450 ≈ 61.1.
            ChallengeProgressPerc = (state.Statistic.ChallengePoints / MaxChp).MinMax(0, 1) * 100;
            ChallengeProgressPoints = (state.Statistic.ChallengePoints / 450);
            ChallengeDesc = "The percent is calculated with your current challenge points / " + MaxChp + " and capped at 100%. The divider will increase with more challenge added to the game." +
                            "The points are calculated with / 45000 and can go over 100.";
            // The target is one million growth per pet, so 40 pets need 40,000,000 for 100%. The
            // points use a per-pet divisor of 800,000 instead.
            var totalpetgrowth = (CDouble)state.Ext.AllPets.Count * GrowthPerPet;
            PetGrowthPerc = (state.Statistic.TotalPetGrowth / totalpetgrowth).MinMax(0, 1) * 100;
            PetGrowthPoints = (state.Statistic.TotalPetGrowth / (GrowthPerPet * 0.8d));
            var unlocked = (state.Statistic.UnlockedPets / state.Ext.AllPets.Count) * 100;
            var evolved = (state.Statistic.EvolvedPets / state.Ext.AllPets.Count) * 100;
            // This is the average of the unlocked share and the evolved share of all pets, so it
            // reaches 100 only when every pet is both unlocked and evolved.
            PetsUnlockedPerc = PetsUnlockedPoints = (unlocked + evolved) / 2;
            CDouble elementpart = 0;
            CDouble equippart = 0;
            CDouble classlevels = 0;
            // Only unlocked pets add class levels, equipment bonuses and the four element values.
            foreach (var pet in state.Ext.AllPets)
            {
                if (pet.IsUnlocked)
                {
                    classlevels += pet.Dungeon.Class.Level;
                    equippart += pet.Dungeon.Weapon.TotalPercBonus;
                    equippart += pet.Dungeon.Armor.TotalPercBonus;
                    equippart += pet.Dungeon.Accessory.TotalPercBonus;
                    elementpart += (pet.Dungeon.Water + pet.Dungeon.Fire + pet.Dungeon.Wind + pet.Dungeon.Earth);
                }
            }
            // A class level of 100 on every pet gives 100.
            PetClassLevelPerc = PetClassLevelPoints = (classlevels / (state.Ext.AllPets.Count * 100d) * 100d);
            PetDungeonLevelPerc = (state.Statistic.TotalPetDungeonLevels / (CDouble)25000 * 100d).MinMax(0d,100d);
            PetDungeonLevelPoints = (state.Statistic.TotalPetDungeonLevels / 250);
            // Equip points use the sum over all unlocked pets. They must be taken before the next
            // step turns equippart into a per-pet average.
            PetEquipPoints = (equippart / 650);
            if (state.Statistic.UnlockedPets > 0)
            {
                equippart /= state.Statistic.UnlockedPets;
            }
            // This is the per-pet equipment maximum. With 36 pets it is 23400 / 36 = 650, and each
            // pet beyond 36 adds 442 to the numerator.
            var maxequip = (CDouble)((((state.Ext.AllPets.Count - 36) * 442) + 23400) / state.Ext.AllPets.Count);
            PetEquipPerc = (equippart / maxequip) * 100;
            PetElePerc = ((elementpart / (CDouble)TotalElements) * 100).MinMax(0, 100);
            PetElePoints = (elementpart / 5000);
            // Health counts one tenth and defense counts double. The square root is taken before
            // dividing by 5, so a weighted total of 250,000 gives sqrt 500 / 5 = 100.
            var stratroomTotal = ((CDouble)state.Village.StrategyRoom.HealthBoost / 10) + state.Village.StrategyRoom.AttackBoost + state.Village.StrategyRoom.DefenseBoost * 2 + state.Village.StrategyRoom.SpeedBoost;
            stratroomTotal = Math.Sqrt(stratroomTotal.Double);
            StratroomPerc = (stratroomTotal / 5).MinMax(0, 100);
            StratroomPoints = (stratroomTotal / 5);
            // The percent is the plain average of the four dojo stats. The points take half of
            // that average, plus a pupil bonus only when there are pupil slots.
            DojoPerc = DojoPoints = (state.Village.Dojo.Health + state.Village.Dojo.Attack + state.Village.Dojo.Speed + state.Village.Dojo.SpeedDamage) / 4;
            DojoPoints *= 0.5;
            if (state.Village.Dojo.Pupilslots > 0)
            {
                DojoPoints += state.Village.Dojo.PupilGrowthGain * state.Village.Dojo.Pupilslots * 0.16;
            }
            // Fishing level 40 reaches 100%, and its points are the level times 2.5, so level 40
            // also gives 100 points.
            FishingPerc = ((state.Fishing.Level / 40).MinMax(0, 1)) * 100;;
            FishingPoints = state.Fishing.Level * 2.5;
            // The quest points divided by 2200 are clamped to 0..100 without being scaled by 100.
            TavernPerc = (((CDouble)state.Village.Tavern.QuestPoints / 2200).MinMax(0d,100d));
            TavernPoints = ( state.Village.Tavern.QuestPoints / 3000);
            // Fishing and tavern are averaged into one part, which counts as one of three parts
            // next to strat room and dojo.
            PetVillagePerc = ((FishingPerc + TavernPerc) / 2 + StratroomPerc + DojoPerc) / 3;
            PetVillagePoints =  ((FishingPoints + TavernPoints) / 2 + StratroomPoints + DojoPoints) / 3;;
            PetDesc = "This is calculated as a mix of your total pet growth, unlocked, evolved pets, class levels, dungeon levels, equip, elements, and pet village buildings.\n" +
                      "The percent values change depending on future updates and are in general compared to the most endgame value and might decrease once in a while. The point values in bracets are calculated depending on set values and will always increase.\n" +
                      $"Growth: {PetGrowthPerc.ToGuiText(false, 2, false)}% ({PetGrowthPoints.ToGuiText(false, 2, false)})\n" +
                      $"Class Level: {PetClassLevelPerc.ToGuiText(false, 2, false)}% ({PetClassLevelPoints.ToGuiText(false, 2, false)})\n" +
                      $"Unlocked / Evolved pets: {unlocked.ToGuiText(false, 2, false)}% ({PetsUnlockedPoints.ToGuiText(false, 2, false)})\n" +
                      $"Dungeon Level: {PetDungeonLevelPerc.ToGuiText(false, 2, false)}% ({PetDungeonLevelPoints.ToGuiText(false, 2, false)})\n" +
                      $"Equip: {PetEquipPerc.ToGuiText(false, 2, false)}% ({PetEquipPoints.ToGuiText(false, 2, false)})\n" +
                      $"Elements: {PetElePerc.ToGuiText(false, 2, false)}% ({PetElePoints.ToGuiText(false, 2, false)})\n" +
                      $"Fishing: {FishingPerc.ToGuiText(false, 2, false)}% ({FishingPoints.ToGuiText(false, 2, false)})\n" +
                      $"Tavern: {TavernPerc.ToGuiText(false, 2, false)}% ({TavernPoints.ToGuiText(false, 2, false)})\n" +
                      $"Dojo: {DojoPerc.ToGuiText(false, 2, false)}% ({DojoPoints.ToGuiText(false, 2, false)})\n" +
                      $"Strat Room: {StratroomPerc.ToGuiText(false, 2, false)}% ({StratroomPoints.ToGuiText(false, 2, false)})\n";
            // The pet score is the mean of six parts, with equip and elements averaged into one of
            // them.
            PetProgressPerc = (PetGrowthPerc + PetsUnlockedPerc + PetClassLevelPerc + PetDungeonLevelPerc + (PetEquipPerc + PetElePerc) / 2d + PetVillagePerc) / 6;
            PetProgressPoints =
                (PetGrowthPoints + PetsUnlockedPoints + PetClassLevelPoints + PetDungeonLevelPoints + (PetEquipPoints + PetElePoints) / 2d + PetVillagePoints) / 6;
            // If no god power has been spent, the value stays 1, so both results become 1^0.27 =
            // 1. Otherwise the value is the spent god power plus the current god power.
            var totalspentgp = 1d;
            if (state.PremiumBoni.TotalGodPowerSpent > 0)
            {
                totalspentgp = (state.PremiumBoni.TotalGodPowerSpent + state.PremiumBoni.GodPower);
            }
            // For example, 1,000,000 god power gives 10^(6 * 0.27) ≈ 41.7.
            GpSpentPerc = ((CDouble)Math.Pow(totalspentgp, 0.27d)).MinMax(0d, 100d);
            GpSpentPoints = (CDouble)Math.Pow(totalspentgp, 0.27d);
            GodPowerDesc = "This depends on how much god power you gained in the game. Currently both are currently gp^0.27, the percent value is capped to 100% and subject to change in the future.";
            // God power carries half weight, so the total weight is 1 + 1 + 1 + 0.5 = 3.5.
            OverallProgressPerc = ((PetProgressPerc + ChallengeProgressPerc + GodProgressPerc + GpSpentPerc / 2) / 3.5);
            OverallProgressPoints = (PetProgressPoints + ChallengeProgressPoints + GodProgressPoints + GpSpentPoints / 2) / 3.5;
            // The checks run from the lowest threshold to the highest and each one overwrites the
            // last, so the highest threshold passed decides the tier. For example, 65 points give
            // "Late Game".
            GameProgressName = "Newbie";
            if (OverallProgressPoints > 10)
            {
                GameProgressName = "Early Game";
            }
            if (OverallProgressPoints > 30)
            {
                GameProgressName = "Mid Game";
            }
            if (OverallProgressPoints > 60)
            {
                GameProgressName = "Late Game";
            }
            if (OverallProgressPoints > 80)
            {
                GameProgressName = "End Game";
            }
            if (OverallProgressPoints > 100)
            {
                GameProgressName = "Super End Game";
            }
        }
        /// <summary>
        /// This is the shared instance. It holds zeros and empty strings until Init is called on
        /// it.
        /// </summary>
        public static Gameprogress Instance = new Gameprogress();
    }
}
