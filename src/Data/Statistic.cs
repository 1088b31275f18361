/*
 * Holds the game-wide counters, records and running-challenge state, and turns them into a keyed
 * save string and back. Serialize writes every saved field under a short fixed key and Deserialize
 * reads the same keys, so the two lists must stay in step. AllChallenges and PetFoodBonus are not
 * written: ChallengePoints builds the challenge list when it is first read, and Deserialize ends
 * by recomputing the pet food bonus. While a challenge runs, the fields ending in
 * BeforeUBCChallenge, BeforeUAC and BeforeSDRCStarted keep what the challenge took from the game
 * state. CancelChallenge hands those back through RestoreBeforeChallenge before it clears the
 * challenge fields. The other methods derive scores, multipliers and totals from the stored
 * counters together with App.State or a passed GameState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Counters and times of the whole game.
    /// </summary>
    public class Statistic : Serializer
    {
        /// <summary>
        /// Lifetime totals that no method in this class changes; they are only saved and loaded
        /// under the keys a, b and c.
        /// </summary>
        public CDouble TotalAchievements = 0;
        public CDouble TotalGodsDefeated = 0;
        public CDouble TotalRebirths = 0;

        /// <summary>
        /// Time the game was open, in ms.
        /// </summary>
        public CDouble TimePlayed = 0;

        /// <summary>
        /// Time the game was closed, in seconds.
        /// </summary>
        public CDouble TimeOffline = 0;

        /// <summary>
        /// Game time since the last rebirth, offline progress included, in ms.
        /// </summary>
        public CDouble TimePlayedSinceRebirth = 0;

        /// <summary>
        /// The challenge that is running; None when there is none.
        /// </summary>
        public ChallengeType Challenge = ChallengeType.None;

        /// <summary>
        /// Hard mode of the running challenge, saved as its int value under key h; CancelChallenge
        /// sets it back to None together with Challenge.
        /// </summary>
        public HardModeType HardMode = HardModeType.None;
        /// <summary>
        /// Saved under key i. CancelChallenge leaves this flag, the UCC timer and the two UCC lists
        /// below as they are.
        /// </summary>
        public bool HasStartedUCC;

        /// <summary>
        /// Game time since the running challenge started, in ms.
        /// </summary>
        public CDouble TimeAfterChallengeStarted = 0;

        /// <summary>
        /// Game time since the running UCC started, in ms.
        /// </summary>
        public CDouble TimeAfterUCCChallengeStartedNew = 0;

        /// <summary>
        /// Saved as a list under key l. On load each entry's int is cast back to ChallengeType, so
        /// the enum's numbers must stay fixed for old saves to read correctly.
        /// </summary>
        public List<ChallengeType> ChallengesFinishedInUCC = new List<ChallengeType>();
        /// <summary>
        /// Saved under key m; on load each non-empty entry is rebuilt with the CDouble string
        /// constructor.
        /// </summary>
        public List<CDouble> LastUSCPointsForUCC = new List<CDouble>();

        /// <summary>
        /// Multiverse levels reached in the earlier rebirths of the running Day Multiverse Challenge.
        /// </summary>
        public List<int> LastMultiverseLevels = new List<int>();

        /// <summary>
        /// The described challenges; rebuilt with Challenge.GetChallenges, not saved.
        /// </summary>
        public List<Challenge> AllChallenges = new List<Challenge>();

        /// <summary>
        /// Hard mode progress per challenge type.
        /// </summary>
        public List<ChallengeExtra> ChallengeExtras = new List<ChallengeExtra>();

        /// <summary>
        /// The premium bonuses saved when a GP reset challenge started; empty when none.
        /// </summary>
        public string PremiumStatsBeforeUBCChallenge = "";

        /// <summary>
        /// Clone maxima kept from before a GP reset challenge. RestoreBeforeChallenge writes them
        /// back to state.Clones, but only when PremiumStatsBeforeUBCChallenge is not empty, because
        /// it returns before reaching them otherwise.
        /// </summary>
        public CDouble AbsoluteMaxClonesBeforeUBCChallenge = 0;
        public CDouble MaxClonesBeforeUBCChallenge = 0;

        /// <summary>
        /// God power bought during a reset challenge, paid out when it is finished.
        /// </summary>
        public CDouble GpMissingInResetChallenge = 0;

        /// <summary>
        /// Rebirth counts inside the running challenge. CancelChallenge zeroes
        /// RebirthsAfterChallenge and RebirthsAfterUAC but keeps the two minimum records.
        /// LightClonesAvGInRB divides by RebirthsAfterChallenge.
        /// </summary>
        public CDouble RebirthsAfterChallenge = 0;
        public CDouble RebirthsAfterUAC = 0;
        public CDouble MinRebirthsAfterUBC = 0;
        public CDouble MinRebirthsAfterUAC = 0;

        /// <summary>
        /// Skill usage counts in AllSkills order, comma separated, saved when the UAC started.
        /// </summary>
        public string SkillUsageCountBeforeUAC = "";

        /// <summary>
        /// Light clone count written back into state.SpaceDim.LightClones when an SDRC is
        /// cancelled; the value itself is not cleared afterwards.
        /// </summary>
        public CDouble LCsBeforeSDRCStarted = 0;
        /// <summary>
        /// CancelChallenge zeroes CrystalPowerGainedInChallenge, PGCExtraGPGained and PGCValue, and
        /// sets every Is...Challenge flag and BoughtGPInDGPC below back to false.
        /// </summary>
        public CDouble CrystalPowerGainedInChallenge = 0;
        public CDouble PGCExtraGPGained = 0;
        public CDouble PGCValue = 0;
        public bool IsCalcChallenge;
        public bool IsRenleRaChallenge;
        public bool IsSymevanChallenge;
        public bool IsSyverixChallenge;
        public bool IsAmelChallenge;
        public bool IsElvivel2Challenge;
        public bool IsRykkerChallenge;
        public bool IsRykker2Challenge;
        /// <summary>
        /// Each of these flags is saved as its own bool key, from ac to al, in this same order.
        /// </summary>
        public bool IsChallengeWithNoPetGP;
        public bool BoughtGPInDGPC;

        /// <summary>
        /// Might from the earlier rebirths of the running Day Might Challenge.
        /// </summary>
        public CDouble DMCMightGained = 0;

        /// <summary>
        /// Monument points from the earlier rebirths of the running Day No Divinity Challenge.
        /// </summary>
        public CDouble DayNoDivChallengeMonuments = 0;

        /// <summary>
        /// CancelChallenge does not touch GrowthSinceTGC, BonusTBSRebirth or BSMultiUfCC.
        /// BSMultiUfCC starts at 1 rather than 0.
        /// </summary>
        public CDouble GrowthSinceTGC = 0;
        public CDouble LightClonesSinceLCCStarted = 0;
        public CDouble BonusTBSRebirth = 0;
        public CDouble BSMultiUfCC = 1;
        /// <summary>
        /// Zeroed by CancelChallenge together with the other running-challenge values.
        /// </summary>
        public CDouble HighestGodInUAC = 0;
        public bool CheckedMaxMMCs;
        public bool SealHighestInDPC;
        /// <summary>
        /// Finish counters per challenge kind. Most are CDouble and saved with their own Serialize.
        /// The ones declared as double are written with the round-trip "R" format in the invariant
        /// culture and read back through StringToDouble, so a culture with a decimal comma cannot
        /// change them.
        /// </summary>
        public CDouble OverflowChallengesFinished = 0;
        public double UniverseChallengesFinished = 0;
        public CDouble UMCsFinished = 0;
        public CDouble PatreonGodChallengesFinished = 0;
        public double UltimateBaalChallengesFinished = 0;
        public CDouble NTCsFinished = 0;
        public CDouble MQCFinished = 0;
        public CDouble PLCsFinished = 0;
        public CDouble UltimatePetChallengesFinished = 0;
        public CDouble TGSCsFinished = 0;
        public CDouble GodSkipChallengesFinished = 0;
        public CDouble EMCsFinished = 0;
        public CDouble UltimateBlackHoleChallengesFinished = 0;
        public CDouble SDGCsFinished = 0;
        public double GodPowerChallengesFinished = 0;
        public CDouble DoubleRebirthChallengesFinished = 0;
        public CDouble LCCFinished = 0;
        public CDouble SDRCsfinished = 0;
        public CDouble USCsFinished = 0;
        public CDouble UfCCsinished = 0;
        public CDouble TLCFinished = 0;
        public CDouble UltimateGodsChallengesFinished = 0;
        public double RTIChallengesFinished = 0;
        public CDouble OneCCChallengesFinished = 0;
        public CDouble MonumentMultiChallengesFinished = 0;
        public CDouble SpaceDimChallengesFinished = 0;
        public CDouble ASCsFinished = 0;
        public CDouble UBV4ChallengesFinished = 0;
        public CDouble UBV2ChallengesFinished = 0;
        public CDouble BlackHoleChallengesFinished = 0;
        public CDouble AchievementChallengesFinished = 0;
        public CDouble UOCsFinished = 0;
        public CDouble CloneBuildupChallengesFinished = 0;
        public CDouble OnekChallengesFinished = 0;
        public CDouble TotalMightChallengesFinished = 0;
        public CDouble BaseSpeedChallengesFinished = 0;
        public CDouble TotalGrowthChallengesFinished = 0;
        public CDouble MightAccumulationChallengesFinished = 0;
        public CDouble PUCsFinished = 0;
        public CDouble GreedyGodChallengesFinished = 0;
        public CDouble NoDivMonumentChallengesFinished = 0;
        public CDouble DivGenChallengesFinished = 0;
        public CDouble MaxCrystalChallengesFinished = 0;
        public CDouble NoDivChallengesFinished = 0;
        public CDouble PlanetMultiChallengesFinished = 0;
        public CDouble NRCPCChallengesFinished = 0;
        public CDouble NoRbChallengesFinished = 0;
        public double ArtyChallengesFinished = 0;
        public CDouble CrystalPowerChallengesFinished = 0;
        public CDouble UltimateChallengeChallengesFinished = 0;
        public double OneKBlackHoleChallengesFinished = 0;
        public CDouble PBaalChallengesFinished = 0;
        public double DayBaalChallengesFinished = 0;
        public double DayUniverseChallengesFinished = 0;
        public double DayPetChallengesFinished = 0;
        public double DayMightChallengesFinished = 0;
        public double DayEBCsFinished = 0;
        public double DayMultiverseChallengesFinished = 0;
        public double DayNoRebirthChallengesFinished = 0;
        public double DayGpChallengesFinished = 0;
        public double DayNoDivinityChallengesFinished = 0;
        public CDouble NoRebirthDungeonChallengesFinished = 0;
        /// <summary>
        /// Fastest times per challenge kind, each saved under its own key from df to dr.
        /// </summary>
        public CDouble FastestUUCallenge = 0;
        public CDouble FastestDRCallenge = 0;
        public CDouble FastestBHCallenge = 0;
        public CDouble FastestUPCallenge = 0;
        public CDouble FastestNTC = 0;
        public CDouble Fastest1KCCallenge = 0;
        public CDouble FastestNoDivChallenge = 0;
        public CDouble FastestNoRbCCallenge = 0;
        public CDouble FastestOneKBlackHoleChallenge = 0;
        public CDouble FastestCloneBuildupChallenge = 0;
        public CDouble FastestUBCallenge = 0;
        public CDouble FastestUACallenge = 0;
        public CDouble FastestITRTGV4Defeat = 0;
        /// <summary>
        /// Highest results per challenge kind, saved under ds to ee. HighestMightOneDay feeds
        /// DMCLevelBoost, HighestPetMultiOneDay feeds SetPetFoodBonus, and the two
        /// HighestGPinDayGPC fields are compared in GetHighestGPinDayGPC.
        /// </summary>
        public CDouble HighestGodDefeated = 0;
        public CDouble HighestBaalOneDay = 0;
        public CDouble HighestUniversesOneDay = 0;
        public CDouble HighestPetMultiOneDay = 0;
        public CDouble HighestMightOneDay = 0;
        public CDouble DayEBCMaxPoints = 0;
        public CDouble HighestDMVCLevels = 0;
        public CDouble HighestGodDayNoRebirthChallenge = 0;
        public CDouble HighestGPinDayGPC = 0;
        public CDouble HighestGPinDayGPCPurchase = 0;
        public CDouble HighestDayNoDivPoints = 0;
        public CDouble HighestPBaalInRTI = 0;
        public CDouble HighestGrowthOneGC = 0;
        /// <summary>
        /// Plain int, saved and read with the int helpers under key ef.
        /// </summary>
        public int HighestDepth4Beaten;
        /// <summary>
        /// Per-hour values saved under eg to ej.
        /// </summary>
        public CDouble GPHour = 0;
        public CDouble CPHour = 0;
        public CDouble LCHour = 0;
        public CDouble PetStonesHour = 0;
        public CDouble TotalDivinitySpent = 0;
        /// <summary>
        /// Lifetime totals saved under ek to en; no method here changes them.
        /// </summary>
        public CDouble TotalShadowClonesDied = 0;
        public CDouble AfkyGodPower = 0;
        public CDouble DivGainedSinceRebirthBought = 0;
        /// <summary>
        /// TotalOverflowPoints returns this base value, and OverFlowPoints subtracts
        /// OverflowPointsSpent from it.
        /// </summary>
        public CDouble TotalOverflowPointsBase = 0;
        public CDouble OverflowPointsSpent = 0;
        /// <summary>
        /// Overwritten by SetPetStats on each call; saving them keeps the last count between loads
        /// until SetPetStats runs again.
        /// </summary>
        public CDouble UnlockedPets = 0;
        public CDouble EvolvedPets = 0;
        public CDouble TotalPetGrowth = 0;

        /// <summary>
        /// Sum of the 36 highest pet dungeon levels.
        /// </summary>
        public CDouble TotalPetDungeonLevels = 0;

        public CDouble TotalPetFeeds = 0;
        /// <summary>
        /// Recounted by CheckCouples as the number of whole mutual pairs.
        /// </summary>
        public CDouble Couples = 0;
        public bool HasMadeCouple;
        /// <summary>
        /// Starts as true on a new object; Deserialize replaces it with the value saved under ex.
        /// </summary>
        public bool CanBashPignata = true;
        public CDouble PignataBashes = 0;
        public CDouble NothingsTradedToday = 0;
        public bool HasSacrificedCrystals;
        public CDouble FoxStones = 0;
        public CDouble OctoCraftingBonus = 0;
        public CDouble OctopusHammers = 0;
        /// <summary>
        /// Plain ints saved under fe and ff with the int helpers.
        /// </summary>
        public int HourglassDays;
        public int LivingDrawBoosts;
        public CDouble MeteorHoursCamps = 0;
        /// <summary>
        /// Timers kept as long. Deserialize reads them as strings and converts them with
        /// StringToLong instead of the int helper used for int fields.
        /// </summary>
        public long OneHourTimer;
        public long BlackHoleGPTimer;
        /// <summary>
        /// Nested results, each serialized as a single value under fj and fk. Deserialize builds a
        /// default object when the stored text is empty.
        /// </summary>
        public InfinityTowerResult InfinityTower = new InfinityTowerResult();
        public DungeonChallengeResult DungeonChallenges = new DungeonChallengeResult();
        /// <summary>
        /// Dungeon totals saved under fl to fo.
        /// </summary>
        public CDouble DungeonRoomsBeaten = 0;
        public CDouble DungeonBossesDefeated = 0;
        public CDouble DungeonMonstersDefeated = 0;
        public CDouble AncientMimicPoints = 0;
        /// <summary>
        /// List of ints saved under fp; empty entries are skipped on load.
        /// </summary>
        public List<int> LastEgoExpHs = new List<int>();
        /// <summary>
        /// Step counters saved as ints under fq to fs.
        /// </summary>
        public int AnythingStep;
        public int BasiliskStep;
        public int OwlStep;
        public long OwlTimer;
        public CDouble OwlBonusExpGained = 0;
        /// <summary>
        /// Step read by GetOwlMessage; the values 3 to 7 have their own text.
        /// </summary>
        public int OwlPuzzleStep;
        /// <summary>
        /// Read by GetOwlMessage at step 3 to choose between its two texts.
        /// </summary>
        public bool TwelveNanotrapsFinished;
        public long HurricaneTimer;
        public int HurricaneItemsSalvaged;
        public CDouble CaterpillarUpgrades = 0;
        public bool HasCraftedOver9000ANothings;
        public bool CanCraftCelestialBow;
        public CDouble AetherFights = 0;
        /// <summary>
        /// Free-form strings saved and loaded unchanged under gd to gf.
        /// </summary>
        public string Depth2DungeonsBeaten = "";
        public string Depth2ChameleonMet = "";
        public string CardboardCatBosses = "";
        public bool HasBeatenD4_2Boss;
        /// <summary>
        /// Saved under gh and gi next to each other.
        /// </summary>
        public CDouble EvoBalrogHP = 0;
        public bool EvolvedBalrogDefeated;
        public bool PurchasedStarterPack;
        public bool PurchasedStarterDungeonPack;
        public bool HasStarterDungeonPackShown;
        public bool HasPurchasedT2Mats;
        /// <summary>
        /// Growing purchase values saved under gn to gr, timer included.
        /// </summary>
        public CDouble GrowingPurchaseGodPower = 0;
        public CDouble GrowingPurchasePetStones = 0;
        public CDouble GrowingPurchaseBaalPower = 0;
        public CDouble GrowingPurchasePetFreeExp = 0;

        /// <summary>
        /// Time since the growing purchase was last bought, in ms.
        /// </summary>
        public CDouble GrowingPurchaseTimer = 0;

        /// <summary>
        /// Purchase counts kept as plain ints under gs to gw.
        /// </summary>
        public int GodlyHammerPurchases;
        public int MerryMantlePurchases;
        public int GrowingLovePurchases;
        public int EasterStatue2024Purchases;
        public int SummerStatue2024Purchases;

        /// <summary>
        /// The event currency.
        /// </summary>
        public CDouble EvenItems = 0;

        /// <summary>
        /// Saved next to EvenItems under key gy.
        /// </summary>
        public CDouble EvenItemsTotal = 0;
        /// <summary>
        /// Minigame values saved under gz to hc.
        /// </summary>
        public CDouble CurrencyFromMinigame = 0;
        public CDouble BatShooterScore = 0;
        public CDouble DefendVampireScore = 0;
        public CDouble GhostDefenderScore = 0;
        public bool BoughtEventPetToken;
        public bool BoughtEventAvatarPoints;
        /// <summary>
        /// Card trading and card battle values saved under hf to hj.
        /// </summary>
        public CDouble CardTradingPoints = 0;
        public CDouble CardTradingPointsSpentToday = 0;
        public CDouble TotalCardBattlesWon = 0;
        public CDouble TotalCardBattlesLost = 0;
        public CDouble TotalCardBattleScore = 0;

        /// <summary>
        /// Pet food growth bonus in percent from the best Day Pet Challenge; set by SetPetFoodBonus.
        /// </summary>
        public CDouble PetFoodBonus = 0;

        /// <summary>
        /// True while a challenge runs that reset the god power bonuses when it started.
        /// </summary>
        public bool HasStartedGPResetChallenge
        {
            get
            {
                // Compares the running Challenge with the four reset types CBC, UBC, PGC and UAC;
                // any other value, None included, gives false.
                return Challenge == ChallengeType.CBC || Challenge == ChallengeType.UBC ||
                       Challenge == ChallengeType.PGC || Challenge == ChallengeType.UAC;
            }
        }

        /// <summary>
        /// Sum of the challenge points of AllChallenges. The list is built first if it is empty.
        /// </summary>
        public CDouble ChallengePoints
        {
            get
            {
                // The list is built lazily, and only for the statistic that App.State holds,
                // because GetChallenges is given that state. For any other instance an empty list
                // stays empty and the sum is 0.
                if (AllChallenges.Count == 0 && App.State != null && App.State.Statistic == this)
                {
                    // The result is stored in AllChallenges, so later reads reuse it as long as it
                    // is not empty.
                    AllChallenges = Assets.Scripts.Data.Challenge.GetChallenges(ChallengeRebirthType.All, App.State);
                }

                // Adds ChallengePointsTotal of each challenge: three challenges worth 10, 0 and 25
                // give 35.
                CDouble total = 0;
                foreach (var challenge in AllChallenges)
                {
                    total += challenge.ChallengePointsTotal;
                }
                return total;
            }
        }

        /// <summary>
        /// Extra attack power of unleashed mights in percent per level: square root of the best
        /// Day Might Challenge might (maxed at 443556) / 500.
        /// </summary>
        public CDouble DMCLevelBoost
        {
            // sqrt(443556) is 666, so the boost tops out at 666 / 500 = 1.332. A best might of
            // 10000 gives 100 / 500 = 0.2, and 0 gives 0.
            get { return Math.Sqrt(Math.Min(HighestMightOneDay.Double, 443556)) / 500; }
        }

        /// <summary>
        /// Ends the running challenge without its reward. What a GP reset challenge took away when
        /// it started is put back.
        /// </summary>
        public void CancelChallenge(bool showMessage)
        {
            GameState state = App.State;
            // The game state is only restored when this object is the statistic of App.State;
            // otherwise only the fields below are cleared.
            if (state != null && state.Statistic == this)
            {
                // Must run before Challenge is set to None, because RestoreBeforeChallenge chooses
                // what to restore from the running challenge type.
                RestoreBeforeChallenge(state);
            }

            // From here on only fields of this object are reset. ChallengeExtras, the UCC fields,
            // the finish counters and the records are kept.
            Challenge = ChallengeType.None;
            HardMode = HardModeType.None;
            TimeAfterChallengeStarted = 0;
            RebirthsAfterChallenge = 0;
            RebirthsAfterUAC = 0;
            HighestGodInUAC = 0;
            CrystalPowerGainedInChallenge = 0;
            PGCExtraGPGained = 0;
            PGCValue = 0;
            IsCalcChallenge = false;
            IsRenleRaChallenge = false;
            IsSymevanChallenge = false;
            IsSyverixChallenge = false;
            IsAmelChallenge = false;
            IsElvivel2Challenge = false;
            IsRykkerChallenge = false;
            IsRykker2Challenge = false;
            IsChallengeWithNoPetGP = false;
            BoughtGPInDGPC = false;
            // Accumulators of the earlier rebirths of the Day Might and Day No Divinity Challenges
            // are dropped along with the challenge.
            DMCMightGained = 0;
            DayNoDivChallengeMonuments = 0;
            // With this and RebirthsAfterChallenge both at 0, LightClonesAvGInRB returns 0 / 1 = 0
            // until new light clones are recorded.
            LightClonesSinceLCCStarted = 0;
            // A new empty list replaces the old one, so the levels of earlier Day Multiverse
            // Challenge rebirths no longer count.
            LastMultiverseLevels = new List<int>();
            // showMessage only controls the toast; the reset above happens either way.
            if (showMessage)
            {
                GuiBase.ShowToast("Your challenge was cancelled.");
            }
        }

        /// <summary>
        /// Puts back what the running challenge took from state: the light clone count for an SDRC,
        /// the planet and skill usages for a UAC, and then premium bonuses, clone maxima, minimum
        /// god power and missing god power when a premium string was saved. CancelChallenge calls
        /// it while Challenge still holds the running type.
        /// </summary>
        private void RestoreBeforeChallenge(GameState state)
        {
            // An SDRC gets the light clone count that was saved when it started.
            if (Challenge == ChallengeType.SDRC)
            {
                state.SpaceDim.LightClones = LCsBeforeSDRCStarted;
            }

            if (Challenge == ChallengeType.UAC)
            {
                // A UAC ends with the home planet created again. The upgrade level becomes the
                // higher of the normal and the arty challenge level: 4 and 6 give 6, while 7 and 2
                // keep 7.
                state.HomePlanet.IsCreated = true;
                if (state.HomePlanet.UpgradeLevelArtyChallenge > state.HomePlanet.UpgradeLevel)
                {
                    state.HomePlanet.UpgradeLevel = state.HomePlanet.UpgradeLevelArtyChallenge;
                }
                // The arty challenge level goes back to 0 once it has been merged above.
                state.HomePlanet.UpgradeLevelArtyChallenge = 0;
                // Each ultimate being is available exactly when its tier is at most the restored
                // upgrade level: with level 6 a tier 6 being is available and a tier 7 one is not.
                foreach (var being in state.HomePlanet.UltimateBeings)
                {
                    being.IsAvailable = being.Tier <= state.HomePlanet.UpgradeLevel;
                }

                // The saved counts are comma separated in AllSkills order and are added to the
                // current counts rather than written over them, so a skill with 12 saved usages
                // and 3 during the challenge ends at 15. The loop stops at the shorter of the two
                // lists, so extra entries on either side are ignored.
                string[] skillUsages = SkillUsageCountBeforeUAC.Split(',');
                for (int i = 0; i < skillUsages.Length && i < state.AllSkills.Count; i++)
                {
                    state.AllSkills[i].Extension.UsageCount += skillUsages[i].StringToInt();
                }
                // Cleared so a later restore cannot add the same counts a second time.
                SkillUsageCountBeforeUAC = "";
            }

            // With no saved premium string nothing below runs, so clone maxima, minimum god power
            // and missing god power stay as they are.
            if (string.IsNullOrEmpty(PremiumStatsBeforeUBCChallenge))
            {
                return;
            }

            // The premium bonuses used during the challenge are kept in prem, the saved ones are
            // loaded from the string, and prem is then passed to AddPremiumAfterChallenge on the
            // loaded object.
            var prem = state.PremiumBoni;
            state.PremiumBoni = Premium.FromString(PremiumStatsBeforeUBCChallenge);
            state.PremiumBoni.AddPremiumAfterChallenge(prem, false);
            // Cleared so HasStartedGPResetChallenge-style restores do not load the same premium
            // string again.
            PremiumStatsBeforeUBCChallenge = "";
            // Clone maxima and minimum god power go back to their values from before the
            // challenge; the saved minimum is then set to 0.
            state.Clones.AbsoluteMaximum = AbsoluteMaxClonesBeforeUBCChallenge;
            state.Clones.MaxShadowClones = MaxClonesBeforeUBCChallenge;
            state.GameSettings.MinGodPower = state.GameSettings.MinGodPowerBeforeResetChallenge;
            state.GameSettings.MinGodPowerBeforeResetChallenge = 0;
            // God power bought during the challenge is added, after ToInt, to both GodPowerBought
            // and GodPower, then zeroed: 25 adds 25 to each.
            if (GpMissingInResetChallenge > 0)
            {
                state.PremiumBoni.GodPowerBought += GpMissingInResetChallenge.ToInt();
                state.PremiumBoni.GodPower += GpMissingInResetChallenge.ToInt();
                GpMissingInResetChallenge = 0;
            }
            // Runs last, after PremiumBoni has been replaced and god power added, so the crystal
            // power multiplier is worked out from the restored values.
            state.PremiumBoni.SetCrystalPowerMulti(state);
        }

        /// <summary>
        /// Hard mode completions of the running challenge.
        /// </summary>
        public CDouble GetHardModeCompletions()
        {
            // Starts at 0, which is the result when no entry matches the running challenge.
            CDouble completions = 0;
            // Every entry is checked; if the same type occurs twice, the later entry's completions
            // win.
            foreach (var extra in ChallengeExtras)
            {
                if (extra.Type == Challenge)
                {
                    completions = extra.Completions;
                }
            }
            // A new CDouble is built from the found value before it is returned.
            return new CDouble(completions.Double);
        }

        /// <summary>
        /// Best god power gained in a Day God Power Challenge; with includePurchased the runs in
        /// which god power was bought count too.
        /// </summary>
        public CDouble GetHighestGPinDayGPC(bool includePurchased)
        {
            // Normal best 50 and purchase best 80 give 80 with includePurchased and 50 without; a
            // purchase best of 30 gives 50 either way.
            if (includePurchased && HighestGPinDayGPCPurchase > HighestGPinDayGPC)
            {
                return new CDouble(HighestGPinDayGPCPurchase.Double);
            }
            return new CDouble(HighestGPinDayGPC.Double);
        }

        /// <summary>
        /// Light clones gained per rebirth since the Light Clone Challenge started.
        /// </summary>
        public CDouble LightClonesAvGInRB()
        {
            // Rebirth counts below 1 are treated as 1, so there is no division by zero: 200 light
            // clones with 0 rebirths give 200, and with 4 rebirths 50.
            CDouble rebirths = RebirthsAfterChallenge < 1 ? 1 : RebirthsAfterChallenge;
            return LightClonesSinceLCCStarted / rebirths;
        }

        /// <summary>
        /// Monument multiplier for the Monument Multi Challenge: the product of (1 + level) *
        /// (1 + upgrade level) of the monuments that still count. Every 5 finishes the weakest
        /// monument type stops counting, down to black holes only.
        /// </summary>
        public CDouble MultiMonumentsMMC()
        {
            CDouble multi = 1;
            // Without a live game state the neutral multiplier 1 is returned.
            if (App.State == null)
            {
                return multi;
            }

            // Integer division: 12 finishes give 12 / 5 = 2, so monument types numbered 0 and 1
            // are skipped. The cut never goes past the black hole type, so black holes always
            // count.
            int weakestType = Math.Min(MonumentMultiChallengesFinished.ToInt() / 5, (int)Monument.MonumentType.black_hole);
            foreach (Monument monument in App.State.AllMonuments)
            {
                if ((int)monument.TypeEnum >= weakestType)
                {
                    // Each counted monument multiplies in (1 + level) * (1 + upgrade level); level
                    // 3 with upgrade level 1 adds a factor of 8.
                    multi *= (1 + monument.Level) * (1 + monument.Upgrade.Level);
                }
            }
            return multi;
        }

        /// <summary>
        /// Might levels of all mights in the current rebirth.
        /// </summary>
        public CDouble TotalMightThisRebirth(GameState state)
        {
            CDouble total = 0;
            foreach (var might in state.AllMights)
            {
                // Sums each might's TotalLevel for the given state; an empty might list gives 0.
                total += might.TotalLevel(state);
            }
            return total;
        }

        /// <summary>
        /// Day Multiverse Challenge score: the 5 highest multiverse levels of its rebirths, the
        /// current one included, with the highest counted twice.
        /// </summary>
        public CDouble GetCurrentDayMultiversePoints(GameState state)
        {
            // The current multiverse level is appended to a copy, so LastMultiverseLevels is not
            // changed, and the list always has at least one entry, which keeps best[0] valid.
            var levels = new List<int>(LastMultiverseLevels) { state.Multiverse.Level.ToInt() };
            // Highest first; with fewer than 5 levels all of them are used.
            var best = levels.OrderByDescending(x => x).Take(5).ToList();
            // best[0] is the highest level and the loop adds it again with the rest. Saved 40, 25,
            // 5, 30 and 12 with current 20 take 40, 30, 25, 20 and 12, scoring 40 + 40 + 30 + 25 +
            // 20 + 12 = 167.
            CDouble points = best[0];
            foreach (int level in best)
            {
                points += level;
            }
            return points;
        }

        /// <summary>
        /// Day No Divinity Challenge score: highest god in this rebirth * unique creations ^ 2 *
        /// monument points of all its rebirths.
        /// </summary>
        public CDouble DNDCPoints(GameState state)
        {
            CDouble highestGod = 0;
            // With PrinnyBaal unlocked the god value is its level plus 27, so level 3 gives 30.
            if (state.PrinnyBaal.IsUnlocked)
            {
                highestGod = state.PrinnyBaal.Level.ToInt() + 27;
            }
            else
            {
                // Otherwise it is the number of non-challenge creations whose god has been
                // defeated.
                highestGod = state.AllCreations.Count(x => x.TypeEnum != Creation.CreationType.challenge && x.GodToDefeat.IsDefeated);
            }

            // Creations of the challenge type are left out; a creation counts once its count is
            // above 0.
            int uniqueCreations = state.AllCreations.Count(x => x.TypeEnum != Creation.CreationType.challenge && x.Count > 0);
            // Monument points of the earlier rebirths of this challenge plus those of the current
            // rebirth.
            CDouble monumentPoints = DayNoDivChallengeMonuments + DNDCMonumentPoints(state);
            // God 10, 4 unique creations and 3 monument points give 10 * 4 * 4 * 3 = 480; a zero
            // in any factor makes the score 0.
            return highestGod * uniqueCreations * uniqueCreations * monumentPoints;
        }

        /// <summary>
        /// Day No Divinity Challenge monument points of the current rebirth: square root(level) *
        /// 1 for mighty statues up to * 7 for temples of god, multiplied with 1 + (500 * minutes -
        /// minutes ^ 2) / 10000 if the rebirth is longer than 30 minutes (minutes capped at 180).
        /// </summary>
        public CDouble DNDCMonumentPoints(GameState state)
        {
            CDouble points = 0;
            foreach (Monument monument in state.AllMonuments)
            {
                // The monument type number plus one is its weight; black holes and any type
                // numbered above them are left out.
                int tier = (int)monument.TypeEnum;
                if (tier < (int)Monument.MonumentType.black_hole)
                {
                    // Level 16 of the type numbered 2 adds sqrt(16) * 3 = 12.
                    points += Math.Sqrt(monument.Level.Double) * (tier + 1);
                }
            }

            // TimePlayedSinceRebirth is in ms, so 60000 ms make one minute.
            double minutes = TimePlayedSinceRebirth.Double / 60000;
            // Up to exactly 30 minutes the points stay unscaled. Above that, 60 minutes give a
            // factor of 1 + (30000 - 3600) / 10000 = 3.64, and from 180 minutes on it stays at 1 +
            // (90000 - 32400) / 10000 = 6.76.
            if (minutes > 30)
            {
                minutes = Math.Min(minutes, 180);
                points *= 1 + (500 * minutes - minutes * minutes) / 10000;
            }
            return points;
        }

        /// <summary>
        /// Sets PetFoodBonus from the best Day Pet Challenge multiplier: log2(multiplier), between
        /// 0 and 50, rounded.
        /// </summary>
        public void SetPetFoodBonus(GameState state)
        {
            // Reset first, so a best multiplier of 1 or less leaves the bonus at 0.
            PetFoodBonus = 0;
            if (HighestPetMultiOneDay > 1)
            {
                // Log base 2 of the best multiplier, kept between 0 and 50: a multiplier of 1000
                // gives about 9.97, rounded to 10, and 2^50 or more gives 50.
                PetFoodBonus = Check.MinMax(Math.Log(HighestPetMultiOneDay.Double, 2), 0, 50);
                PetFoodBonus.Round();
            }
        }

        /// <summary>
        /// Recounts the pet totals: unlocked and evolved pets, their total growth and the sum of the
        /// 36 highest dungeon levels.
        /// </summary>
        public void SetPetStats(GameState state)
        {
            // Only unlocked pets take part in every total below; the list is built once and
            // reused.
            var unlocked = state.Ext.AllPets.Where(x => x.IsUnlocked).ToList();
            UnlockedPets = unlocked.Count;
            // Counts the unlocked pets that are evolved.
            EvolvedPets = unlocked.Count(x => x.IsEvolved);
            CDouble growth = 0;
            foreach (Pet pet in unlocked)
            {
                // Growth is summed with each pet's GetTotalGrowth for the given state.
                growth += pet.GetTotalGrowth(state);
            }
            TotalPetGrowth = growth;
            CDouble levels = 0;
            // Sorts the unlocked pets by dungeon level, highest first, and sums the top 36; with
            // fewer pets all of them are summed.
            foreach (Pet pet in unlocked.OrderByDescending(x => x.Dungeon.Level.Double).Take(36))
            {
                levels += pet.Dungeon.Level;
            }
            TotalPetDungeonLevels = levels;
        }

        /// <summary>
        /// Counts the couples: pairs of pets that are each other's partner.
        /// </summary>
        public void CheckCouples(GameState state)
        {
            // Each pet whose partner points back at it counts once, so a mutual pair adds 2.
            int pairedPets = 0;
            foreach (Pet pet in state.Ext.AllPets)
            {
                // PetType.None means no partner, and a partner link that is not returned does not
                // count.
                if (pet.Partner != PetType.None &&
                    state.Ext.AllPets.Any(x => x.TypeEnum == pet.Partner && x.Partner == pet.TypeEnum))
                {
                    pairedPets++;
                }
            }
            // Integer division turns paired pets into couples: A and B partnered with each other
            // plus C partnered with A give 2 / 2 = 1.
            Couples = pairedPets / 2;
        }

        /// <summary>
        /// Whole days the game has run, open or closed.
        /// </summary>
        public int DaysPlayed()
        {
            // TimePlayed is in ms and TimeOffline in seconds, so the offline part is multiplied by
            // 1000 before dividing by 86,400,000 ms per day. 30 hours open plus 20 hours closed
            // give 180,000,000 / 86,400,000 = 2.08, cut to 2.
            return (int)((TimePlayed.Double + TimeOffline.Double * 1000) / 86400000);
        }

        /// <summary>
        /// The owl's message for the current step of the owl puzzle.
        /// </summary>
        public string GetOwlMessage()
        {
            // Steps 3 to 7 have their own text, and step 3 has two, chosen by
            // TwelveNanotrapsFinished; any other step, lower ones included, gets the default line.
            switch (OwlPuzzleStep)
            {
                case 3:
                    if (TwelveNanotrapsFinished)
                    {
                        return "The owl nods at your twelve nanotraps.\nNext: send a single pet wearing Ear Muffs into the Mountain at depth 1 for at least 6 rooms.";
                    }
                    return "The owl hoots at the dungeon difficulties 5, 7, 5 and 4.\nNext: craft exactly twelve Nanotraps at once.";
                case 4:
                    return "The owl heard the mountain listen.\nNext: scrap nine Hurricane items within two minutes.";
                case 5:
                    return "The owl watched the hurricane items break apart and is pleased.";
                case 6:
                    return "The owl is hungry.\nNext: keep 1000 Fishbones.";
                case 7:
                    return "The owl counted 1000 Fishbones. You solved the owl puzzle!";
                default:
                    return "The owl looks at you and says nothing.";
            }
        }

        /// <summary>
        /// All overflow points gained. Only the base points exist so far.
        /// </summary>
        public CDouble TotalOverflowPoints()
        {
            // A new CDouble built from the base value; OverFlowPoints subtracts from this.
            return new CDouble(TotalOverflowPointsBase.Double);
        }

        /// <summary>
        /// Overflow points that are not spent.
        /// </summary>
        public CDouble OverFlowPoints()
        {
            // Total minus spent: 120 gained and 45 spent leave 75.
            return TotalOverflowPoints() - OverflowPointsSpent;
        }

        /// <summary>
        /// Pet growth multiplier from Patreon Gods Challenges: 1% per finish, doubled once all 25
        /// are finished.
        /// </summary>
        public CDouble PGCGrowthMulti(GameState state)
        {
            // Finishes are capped at 25: 10 finishes give 1 + 0.10 = 1.10, and 25 or more give 1 +
            // 0.25 * 2 = 1.50.
            double finished = Math.Min(PatreonGodChallengesFinished.Double, 25);
            double bonus = finished * 0.01;
            if (finished >= 25)
            {
                bonus *= 2;
            }
            return 1 + bonus;
        }

        /// <summary>
        /// Elemental boost of the evolved Black Hole Chan: one per black hole challenge of any kind
        /// finished.
        /// </summary>
        public CDouble BHChanEvoBoost()
        {
            // Sum of the normal, ultimate and 1K black hole challenge finishes: 3, 2 and 1 give 6.
            return BlackHoleChallengesFinished + UltimateBlackHoleChallengesFinished + OneKBlackHoleChallengesFinished;
        }


        /// <summary>
        /// Writes each saved field under a short key, in the order Deserialize reads them; a new
        /// field needs a key that neither method uses yet. AllChallenges and PetFoodBonus are not
        /// written.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", TotalAchievements.Serialize());
            sb.AppendValue("b", TotalGodsDefeated.Serialize());
            sb.AppendValue("c", TotalRebirths.Serialize());
            sb.AppendValue("d", TimePlayed.Serialize());
            sb.AppendValue("e", TimeOffline.Serialize());
            sb.AppendValue("f", TimePlayedSinceRebirth.Serialize());
            // Enums are stored as their int values, so renumbering ChallengeType or HardModeType
            // changes what old saves load as.
            sb.AppendValue("g", (int)Challenge);
            sb.AppendValue("h", (int)HardMode);
            sb.AppendValue("i", HasStartedUCC);
            sb.AppendValue("j", TimeAfterChallengeStarted.Serialize());
            sb.AppendValue("k", TimeAfterUCCChallengeStartedNew.Serialize());
            // Lists go through AppendList; Deserialize splits them back and skips empty entries.
            sb.AppendList(ChallengesFinishedInUCC, "l");
            sb.AppendList(LastUSCPointsForUCC, "m");
            sb.AppendList(LastMultiverseLevels, "n");
            sb.AppendList(ChallengeExtras, "o");
            // String fields such as the saved premium bonuses and skill usages are stored
            // unchanged.
            sb.AppendValue("p", PremiumStatsBeforeUBCChallenge);
            sb.AppendValue("q", AbsoluteMaxClonesBeforeUBCChallenge.Serialize());
            sb.AppendValue("r", MaxClonesBeforeUBCChallenge.Serialize());
            sb.AppendValue("s", GpMissingInResetChallenge.Serialize());
            sb.AppendValue("t", RebirthsAfterChallenge.Serialize());
            sb.AppendValue("u", RebirthsAfterUAC.Serialize());
            sb.AppendValue("v", MinRebirthsAfterUBC.Serialize());
            sb.AppendValue("w", MinRebirthsAfterUAC.Serialize());
            sb.AppendValue("x", SkillUsageCountBeforeUAC);
            sb.AppendValue("y", LCsBeforeSDRCStarted.Serialize());
            sb.AppendValue("z", CrystalPowerGainedInChallenge.Serialize());
            sb.AppendValue("aa", PGCExtraGPGained.Serialize());
            sb.AppendValue("ab", PGCValue.Serialize());
            sb.AppendValue("ac", IsCalcChallenge);
            sb.AppendValue("ad", IsRenleRaChallenge);
            sb.AppendValue("ae", IsSymevanChallenge);
            sb.AppendValue("af", IsSyverixChallenge);
            sb.AppendValue("ag", IsAmelChallenge);
            sb.AppendValue("ah", IsElvivel2Challenge);
            sb.AppendValue("ai", IsRykkerChallenge);
            sb.AppendValue("aj", IsRykker2Challenge);
            sb.AppendValue("ak", IsChallengeWithNoPetGP);
            sb.AppendValue("al", BoughtGPInDGPC);
            sb.AppendValue("am", DMCMightGained.Serialize());
            sb.AppendValue("an", DayNoDivChallengeMonuments.Serialize());
            sb.AppendValue("ao", GrowthSinceTGC.Serialize());
            sb.AppendValue("ap", LightClonesSinceLCCStarted.Serialize());
            sb.AppendValue("aq", BonusTBSRebirth.Serialize());
            sb.AppendValue("ar", BSMultiUfCC.Serialize());
            sb.AppendValue("as", HighestGodInUAC.Serialize());
            sb.AppendValue("at", CheckedMaxMMCs);
            sb.AppendValue("au", SealHighestInDPC);
            sb.AppendValue("av", OverflowChallengesFinished.Serialize());
            // Counters declared as double are written with the round-trip "R" format in the
            // invariant culture, keeping every digit and a dot as decimal sign.
            sb.AppendValue("aw", UniverseChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("ax", UMCsFinished.Serialize());
            sb.AppendValue("ay", PatreonGodChallengesFinished.Serialize());
            sb.AppendValue("az", UltimateBaalChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("ba", NTCsFinished.Serialize());
            sb.AppendValue("bb", MQCFinished.Serialize());
            sb.AppendValue("bc", PLCsFinished.Serialize());
            sb.AppendValue("bd", UltimatePetChallengesFinished.Serialize());
            sb.AppendValue("be", TGSCsFinished.Serialize());
            sb.AppendValue("bf", GodSkipChallengesFinished.Serialize());
            sb.AppendValue("bg", EMCsFinished.Serialize());
            sb.AppendValue("bh", UltimateBlackHoleChallengesFinished.Serialize());
            sb.AppendValue("bi", SDGCsFinished.Serialize());
            sb.AppendValue("bj", GodPowerChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("bk", DoubleRebirthChallengesFinished.Serialize());
            sb.AppendValue("bl", LCCFinished.Serialize());
            sb.AppendValue("bm", SDRCsfinished.Serialize());
            sb.AppendValue("bn", USCsFinished.Serialize());
            sb.AppendValue("bo", UfCCsinished.Serialize());
            sb.AppendValue("bp", TLCFinished.Serialize());
            sb.AppendValue("bq", UltimateGodsChallengesFinished.Serialize());
            sb.AppendValue("br", RTIChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("bs", OneCCChallengesFinished.Serialize());
            sb.AppendValue("bt", MonumentMultiChallengesFinished.Serialize());
            sb.AppendValue("bu", SpaceDimChallengesFinished.Serialize());
            sb.AppendValue("bv", ASCsFinished.Serialize());
            sb.AppendValue("bw", UBV4ChallengesFinished.Serialize());
            sb.AppendValue("bx", UBV2ChallengesFinished.Serialize());
            sb.AppendValue("by", BlackHoleChallengesFinished.Serialize());
            sb.AppendValue("bz", AchievementChallengesFinished.Serialize());
            sb.AppendValue("ca", UOCsFinished.Serialize());
            sb.AppendValue("cb", CloneBuildupChallengesFinished.Serialize());
            sb.AppendValue("cc", OnekChallengesFinished.Serialize());
            sb.AppendValue("cd", TotalMightChallengesFinished.Serialize());
            sb.AppendValue("ce", BaseSpeedChallengesFinished.Serialize());
            sb.AppendValue("cf", TotalGrowthChallengesFinished.Serialize());
            sb.AppendValue("cg", MightAccumulationChallengesFinished.Serialize());
            sb.AppendValue("ch", PUCsFinished.Serialize());
            sb.AppendValue("ci", GreedyGodChallengesFinished.Serialize());
            sb.AppendValue("cj", NoDivMonumentChallengesFinished.Serialize());
            sb.AppendValue("ck", DivGenChallengesFinished.Serialize());
            sb.AppendValue("cl", MaxCrystalChallengesFinished.Serialize());
            sb.AppendValue("cm", NoDivChallengesFinished.Serialize());
            sb.AppendValue("cn", PlanetMultiChallengesFinished.Serialize());
            sb.AppendValue("co", NRCPCChallengesFinished.Serialize());
            sb.AppendValue("cp", NoRbChallengesFinished.Serialize());
            sb.AppendValue("cq", ArtyChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("cr", CrystalPowerChallengesFinished.Serialize());
            sb.AppendValue("cs", UltimateChallengeChallengesFinished.Serialize());
            sb.AppendValue("ct", OneKBlackHoleChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("cu", PBaalChallengesFinished.Serialize());
            sb.AppendValue("cv", DayBaalChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("cw", DayUniverseChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("cx", DayPetChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("cy", DayMightChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("cz", DayEBCsFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("da", DayMultiverseChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("db", DayNoRebirthChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("dc", DayGpChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("dd", DayNoDivinityChallengesFinished.ToString("R", CultureInfo.InvariantCulture));
            sb.AppendValue("de", NoRebirthDungeonChallengesFinished.Serialize());
            sb.AppendValue("df", FastestUUCallenge.Serialize());
            sb.AppendValue("dg", FastestDRCallenge.Serialize());
            sb.AppendValue("dh", FastestBHCallenge.Serialize());
            sb.AppendValue("di", FastestUPCallenge.Serialize());
            sb.AppendValue("dj", FastestNTC.Serialize());
            sb.AppendValue("dk", Fastest1KCCallenge.Serialize());
            sb.AppendValue("dl", FastestNoDivChallenge.Serialize());
            sb.AppendValue("dm", FastestNoRbCCallenge.Serialize());
            sb.AppendValue("dn", FastestOneKBlackHoleChallenge.Serialize());
            sb.AppendValue("do", FastestCloneBuildupChallenge.Serialize());
            sb.AppendValue("dp", FastestUBCallenge.Serialize());
            sb.AppendValue("dq", FastestUACallenge.Serialize());
            sb.AppendValue("dr", FastestITRTGV4Defeat.Serialize());
            sb.AppendValue("ds", HighestGodDefeated.Serialize());
            sb.AppendValue("dt", HighestBaalOneDay.Serialize());
            sb.AppendValue("du", HighestUniversesOneDay.Serialize());
            sb.AppendValue("dv", HighestPetMultiOneDay.Serialize());
            sb.AppendValue("dw", HighestMightOneDay.Serialize());
            sb.AppendValue("dx", DayEBCMaxPoints.Serialize());
            sb.AppendValue("dy", HighestDMVCLevels.Serialize());
            sb.AppendValue("dz", HighestGodDayNoRebirthChallenge.Serialize());
            sb.AppendValue("ea", HighestGPinDayGPC.Serialize());
            sb.AppendValue("eb", HighestGPinDayGPCPurchase.Serialize());
            sb.AppendValue("ec", HighestDayNoDivPoints.Serialize());
            sb.AppendValue("ed", HighestPBaalInRTI.Serialize());
            sb.AppendValue("ee", HighestGrowthOneGC.Serialize());
            sb.AppendValue("ef", HighestDepth4Beaten);
            sb.AppendValue("eg", GPHour.Serialize());
            sb.AppendValue("eh", CPHour.Serialize());
            sb.AppendValue("ei", LCHour.Serialize());
            sb.AppendValue("ej", PetStonesHour.Serialize());
            sb.AppendValue("ek", TotalDivinitySpent.Serialize());
            sb.AppendValue("el", TotalShadowClonesDied.Serialize());
            sb.AppendValue("em", AfkyGodPower.Serialize());
            sb.AppendValue("en", DivGainedSinceRebirthBought.Serialize());
            sb.AppendValue("eo", TotalOverflowPointsBase.Serialize());
            sb.AppendValue("ep", OverflowPointsSpent.Serialize());
            sb.AppendValue("eq", UnlockedPets.Serialize());
            sb.AppendValue("er", EvolvedPets.Serialize());
            sb.AppendValue("es", TotalPetGrowth.Serialize());
            sb.AppendValue("et", TotalPetDungeonLevels.Serialize());
            sb.AppendValue("eu", TotalPetFeeds.Serialize());
            sb.AppendValue("ev", Couples.Serialize());
            sb.AppendValue("ew", HasMadeCouple);
            sb.AppendValue("ex", CanBashPignata);
            sb.AppendValue("ey", PignataBashes.Serialize());
            sb.AppendValue("ez", NothingsTradedToday.Serialize());
            sb.AppendValue("fa", HasSacrificedCrystals);
            sb.AppendValue("fb", FoxStones.Serialize());
            sb.AppendValue("fc", OctoCraftingBonus.Serialize());
            sb.AppendValue("fd", OctopusHammers.Serialize());
            sb.AppendValue("fe", HourglassDays);
            sb.AppendValue("ff", LivingDrawBoosts);
            sb.AppendValue("fg", MeteorHoursCamps.Serialize());
            // Long timers go in as plain values and come back as strings converted with
            // StringToLong.
            sb.AppendValue("fh", OneHourTimer);
            sb.AppendValue("fi", BlackHoleGPTimer);
            // Nested objects write their own serialized text as a single value.
            sb.AppendValue("fj", InfinityTower.Serialize());
            sb.AppendValue("fk", DungeonChallenges.Serialize());
            sb.AppendValue("fl", DungeonRoomsBeaten.Serialize());
            sb.AppendValue("fm", DungeonBossesDefeated.Serialize());
            sb.AppendValue("fn", DungeonMonstersDefeated.Serialize());
            sb.AppendValue("fo", AncientMimicPoints.Serialize());
            sb.AppendList(LastEgoExpHs, "fp");
            sb.AppendValue("fq", AnythingStep);
            sb.AppendValue("fr", BasiliskStep);
            sb.AppendValue("fs", OwlStep);
            sb.AppendValue("ft", OwlTimer);
            sb.AppendValue("fu", OwlBonusExpGained.Serialize());
            sb.AppendValue("fv", OwlPuzzleStep);
            sb.AppendValue("fw", TwelveNanotrapsFinished);
            sb.AppendValue("fx", HurricaneTimer);
            sb.AppendValue("fy", HurricaneItemsSalvaged);
            sb.AppendValue("fz", CaterpillarUpgrades.Serialize());
            sb.AppendValue("ga", HasCraftedOver9000ANothings);
            sb.AppendValue("gb", CanCraftCelestialBow);
            sb.AppendValue("gc", AetherFights.Serialize());
            sb.AppendValue("gd", Depth2DungeonsBeaten);
            sb.AppendValue("ge", Depth2ChameleonMet);
            sb.AppendValue("gf", CardboardCatBosses);
            sb.AppendValue("gg", HasBeatenD4_2Boss);
            sb.AppendValue("gh", EvoBalrogHP.Serialize());
            sb.AppendValue("gi", EvolvedBalrogDefeated);
            sb.AppendValue("gj", PurchasedStarterPack);
            sb.AppendValue("gk", PurchasedStarterDungeonPack);
            sb.AppendValue("gl", HasStarterDungeonPackShown);
            sb.AppendValue("gm", HasPurchasedT2Mats);
            sb.AppendValue("gn", GrowingPurchaseGodPower.Serialize());
            sb.AppendValue("go", GrowingPurchasePetStones.Serialize());
            sb.AppendValue("gp", GrowingPurchaseBaalPower.Serialize());
            sb.AppendValue("gq", GrowingPurchasePetFreeExp.Serialize());
            sb.AppendValue("gr", GrowingPurchaseTimer.Serialize());
            sb.AppendValue("gs", GodlyHammerPurchases);
            sb.AppendValue("gt", MerryMantlePurchases);
            sb.AppendValue("gu", GrowingLovePurchases);
            sb.AppendValue("gv", EasterStatue2024Purchases);
            sb.AppendValue("gw", SummerStatue2024Purchases);
            sb.AppendValue("gx", EvenItems.Serialize());
            sb.AppendValue("gy", EvenItemsTotal.Serialize());
            sb.AppendValue("gz", CurrencyFromMinigame.Serialize());
            sb.AppendValue("ha", BatShooterScore.Serialize());
            sb.AppendValue("hb", DefendVampireScore.Serialize());
            sb.AppendValue("hc", GhostDefenderScore.Serialize());
            sb.AppendValue("hd", BoughtEventPetToken);
            sb.AppendValue("he", BoughtEventAvatarPoints);
            sb.AppendValue("hf", CardTradingPoints.Serialize());
            sb.AppendValue("hg", CardTradingPointsSpentToday.Serialize());
            sb.AppendValue("hh", TotalCardBattlesWon.Serialize());
            sb.AppendValue("hi", TotalCardBattlesLost.Serialize());
            sb.AppendValue("hj", TotalCardBattleScore.Serialize());
            // The keyed text is base64 encoded under the name "Statistic", which Deserialize
            // passes to StringPartsFromBase64 to read it back.
            return sb.ToString().ToBase64("Statistic");
        }

        public void Deserialize(string base64String)
        {
            // Decodes with the same "Statistic" name that Serialize used, then looks each field up
            // by its key.
            string[] parts = base64String.StringPartsFromBase64("Statistic");
            TotalAchievements = parts.getCDoubleFromParts("a");
            TotalGodsDefeated = parts.getCDoubleFromParts("b");
            TotalRebirths = parts.getCDoubleFromParts("c");
            TimePlayed = parts.getCDoubleFromParts("d");
            TimeOffline = parts.getCDoubleFromParts("e");
            TimePlayedSinceRebirth = parts.getCDoubleFromParts("f");
            // Casts the stored int back to the enum, the inverse of the int cast in Serialize.
            Challenge = (ChallengeType)parts.getIntFromParts("g");
            HardMode = (HardModeType)parts.getIntFromParts("h");
            HasStartedUCC = parts.getBoolFromParts("i");
            TimeAfterChallengeStarted = parts.getCDoubleFromParts("j");
            TimeAfterUCCChallengeStartedNew = parts.getCDoubleFromParts("k");
            // Each list is replaced by a new one, so entries held before the load never mix with
            // the saved ones; empty entries are skipped.
            ChallengesFinishedInUCC = new List<ChallengeType>();
            foreach (string entry in parts.getListArrayFromParts("l").Where(x => !string.IsNullOrEmpty(x)))
            {
                ChallengesFinishedInUCC.Add((ChallengeType)entry.StringToInt());
            }
            LastUSCPointsForUCC = new List<CDouble>();
            foreach (string entry in parts.getListArrayFromParts("m").Where(x => !string.IsNullOrEmpty(x)))
            {
                LastUSCPointsForUCC.Add(new CDouble(entry));
            }
            LastMultiverseLevels = new List<int>();
            foreach (string entry in parts.getListArrayFromParts("n").Where(x => !string.IsNullOrEmpty(x)))
            {
                LastMultiverseLevels.Add(entry.StringToInt());
            }
            ChallengeExtras = new List<ChallengeExtra>();
            foreach (string entry in parts.getListArrayFromParts("o").Where(x => !string.IsNullOrEmpty(x)))
            {
                ChallengeExtras.Add(new ChallengeExtra(entry));
            }
            // Strings are read as stored; an empty premium string later makes
            // RestoreBeforeChallenge skip the premium restore.
            PremiumStatsBeforeUBCChallenge = parts.getStringFromParts("p");
            AbsoluteMaxClonesBeforeUBCChallenge = parts.getCDoubleFromParts("q");
            MaxClonesBeforeUBCChallenge = parts.getCDoubleFromParts("r");
            GpMissingInResetChallenge = parts.getCDoubleFromParts("s");
            RebirthsAfterChallenge = parts.getCDoubleFromParts("t");
            RebirthsAfterUAC = parts.getCDoubleFromParts("u");
            MinRebirthsAfterUBC = parts.getCDoubleFromParts("v");
            MinRebirthsAfterUAC = parts.getCDoubleFromParts("w");
            SkillUsageCountBeforeUAC = parts.getStringFromParts("x");
            LCsBeforeSDRCStarted = parts.getCDoubleFromParts("y");
            CrystalPowerGainedInChallenge = parts.getCDoubleFromParts("z");
            PGCExtraGPGained = parts.getCDoubleFromParts("aa");
            PGCValue = parts.getCDoubleFromParts("ab");
            IsCalcChallenge = parts.getBoolFromParts("ac");
            IsRenleRaChallenge = parts.getBoolFromParts("ad");
            IsSymevanChallenge = parts.getBoolFromParts("ae");
            IsSyverixChallenge = parts.getBoolFromParts("af");
            IsAmelChallenge = parts.getBoolFromParts("ag");
            IsElvivel2Challenge = parts.getBoolFromParts("ah");
            IsRykkerChallenge = parts.getBoolFromParts("ai");
            IsRykker2Challenge = parts.getBoolFromParts("aj");
            IsChallengeWithNoPetGP = parts.getBoolFromParts("ak");
            BoughtGPInDGPC = parts.getBoolFromParts("al");
            DMCMightGained = parts.getCDoubleFromParts("am");
            DayNoDivChallengeMonuments = parts.getCDoubleFromParts("an");
            GrowthSinceTGC = parts.getCDoubleFromParts("ao");
            LightClonesSinceLCCStarted = parts.getCDoubleFromParts("ap");
            BonusTBSRebirth = parts.getCDoubleFromParts("aq");
            BSMultiUfCC = parts.getCDoubleFromParts("ar");
            HighestGodInUAC = parts.getCDoubleFromParts("as");
            CheckedMaxMMCs = parts.getBoolFromParts("at");
            SealHighestInDPC = parts.getBoolFromParts("au");
            OverflowChallengesFinished = parts.getCDoubleFromParts("av");
            // Counters declared as double come back through getStringFromParts and StringToDouble,
            // matching the "R" format they were written in.
            UniverseChallengesFinished = parts.getStringFromParts("aw").StringToDouble();
            UMCsFinished = parts.getCDoubleFromParts("ax");
            PatreonGodChallengesFinished = parts.getCDoubleFromParts("ay");
            UltimateBaalChallengesFinished = parts.getStringFromParts("az").StringToDouble();
            NTCsFinished = parts.getCDoubleFromParts("ba");
            MQCFinished = parts.getCDoubleFromParts("bb");
            PLCsFinished = parts.getCDoubleFromParts("bc");
            UltimatePetChallengesFinished = parts.getCDoubleFromParts("bd");
            TGSCsFinished = parts.getCDoubleFromParts("be");
            GodSkipChallengesFinished = parts.getCDoubleFromParts("bf");
            EMCsFinished = parts.getCDoubleFromParts("bg");
            UltimateBlackHoleChallengesFinished = parts.getCDoubleFromParts("bh");
            SDGCsFinished = parts.getCDoubleFromParts("bi");
            GodPowerChallengesFinished = parts.getStringFromParts("bj").StringToDouble();
            DoubleRebirthChallengesFinished = parts.getCDoubleFromParts("bk");
            LCCFinished = parts.getCDoubleFromParts("bl");
            SDRCsfinished = parts.getCDoubleFromParts("bm");
            USCsFinished = parts.getCDoubleFromParts("bn");
            UfCCsinished = parts.getCDoubleFromParts("bo");
            TLCFinished = parts.getCDoubleFromParts("bp");
            UltimateGodsChallengesFinished = parts.getCDoubleFromParts("bq");
            RTIChallengesFinished = parts.getStringFromParts("br").StringToDouble();
            OneCCChallengesFinished = parts.getCDoubleFromParts("bs");
            MonumentMultiChallengesFinished = parts.getCDoubleFromParts("bt");
            SpaceDimChallengesFinished = parts.getCDoubleFromParts("bu");
            ASCsFinished = parts.getCDoubleFromParts("bv");
            UBV4ChallengesFinished = parts.getCDoubleFromParts("bw");
            UBV2ChallengesFinished = parts.getCDoubleFromParts("bx");
            BlackHoleChallengesFinished = parts.getCDoubleFromParts("by");
            AchievementChallengesFinished = parts.getCDoubleFromParts("bz");
            UOCsFinished = parts.getCDoubleFromParts("ca");
            CloneBuildupChallengesFinished = parts.getCDoubleFromParts("cb");
            OnekChallengesFinished = parts.getCDoubleFromParts("cc");
            TotalMightChallengesFinished = parts.getCDoubleFromParts("cd");
            BaseSpeedChallengesFinished = parts.getCDoubleFromParts("ce");
            TotalGrowthChallengesFinished = parts.getCDoubleFromParts("cf");
            MightAccumulationChallengesFinished = parts.getCDoubleFromParts("cg");
            PUCsFinished = parts.getCDoubleFromParts("ch");
            GreedyGodChallengesFinished = parts.getCDoubleFromParts("ci");
            NoDivMonumentChallengesFinished = parts.getCDoubleFromParts("cj");
            DivGenChallengesFinished = parts.getCDoubleFromParts("ck");
            MaxCrystalChallengesFinished = parts.getCDoubleFromParts("cl");
            NoDivChallengesFinished = parts.getCDoubleFromParts("cm");
            PlanetMultiChallengesFinished = parts.getCDoubleFromParts("cn");
            NRCPCChallengesFinished = parts.getCDoubleFromParts("co");
            NoRbChallengesFinished = parts.getCDoubleFromParts("cp");
            ArtyChallengesFinished = parts.getStringFromParts("cq").StringToDouble();
            CrystalPowerChallengesFinished = parts.getCDoubleFromParts("cr");
            UltimateChallengeChallengesFinished = parts.getCDoubleFromParts("cs");
            OneKBlackHoleChallengesFinished = parts.getStringFromParts("ct").StringToDouble();
            PBaalChallengesFinished = parts.getCDoubleFromParts("cu");
            DayBaalChallengesFinished = parts.getStringFromParts("cv").StringToDouble();
            DayUniverseChallengesFinished = parts.getStringFromParts("cw").StringToDouble();
            DayPetChallengesFinished = parts.getStringFromParts("cx").StringToDouble();
            DayMightChallengesFinished = parts.getStringFromParts("cy").StringToDouble();
            DayEBCsFinished = parts.getStringFromParts("cz").StringToDouble();
            DayMultiverseChallengesFinished = parts.getStringFromParts("da").StringToDouble();
            DayNoRebirthChallengesFinished = parts.getStringFromParts("db").StringToDouble();
            DayGpChallengesFinished = parts.getStringFromParts("dc").StringToDouble();
            DayNoDivinityChallengesFinished = parts.getStringFromParts("dd").StringToDouble();
            NoRebirthDungeonChallengesFinished = parts.getCDoubleFromParts("de");
            FastestUUCallenge = parts.getCDoubleFromParts("df");
            FastestDRCallenge = parts.getCDoubleFromParts("dg");
            FastestBHCallenge = parts.getCDoubleFromParts("dh");
            FastestUPCallenge = parts.getCDoubleFromParts("di");
            FastestNTC = parts.getCDoubleFromParts("dj");
            Fastest1KCCallenge = parts.getCDoubleFromParts("dk");
            FastestNoDivChallenge = parts.getCDoubleFromParts("dl");
            FastestNoRbCCallenge = parts.getCDoubleFromParts("dm");
            FastestOneKBlackHoleChallenge = parts.getCDoubleFromParts("dn");
            FastestCloneBuildupChallenge = parts.getCDoubleFromParts("do");
            FastestUBCallenge = parts.getCDoubleFromParts("dp");
            FastestUACallenge = parts.getCDoubleFromParts("dq");
            FastestITRTGV4Defeat = parts.getCDoubleFromParts("dr");
            HighestGodDefeated = parts.getCDoubleFromParts("ds");
            HighestBaalOneDay = parts.getCDoubleFromParts("dt");
            HighestUniversesOneDay = parts.getCDoubleFromParts("du");
            HighestPetMultiOneDay = parts.getCDoubleFromParts("dv");
            HighestMightOneDay = parts.getCDoubleFromParts("dw");
            DayEBCMaxPoints = parts.getCDoubleFromParts("dx");
            HighestDMVCLevels = parts.getCDoubleFromParts("dy");
            HighestGodDayNoRebirthChallenge = parts.getCDoubleFromParts("dz");
            HighestGPinDayGPC = parts.getCDoubleFromParts("ea");
            HighestGPinDayGPCPurchase = parts.getCDoubleFromParts("eb");
            HighestDayNoDivPoints = parts.getCDoubleFromParts("ec");
            HighestPBaalInRTI = parts.getCDoubleFromParts("ed");
            HighestGrowthOneGC = parts.getCDoubleFromParts("ee");
            HighestDepth4Beaten = parts.getIntFromParts("ef");
            GPHour = parts.getCDoubleFromParts("eg");
            CPHour = parts.getCDoubleFromParts("eh");
            LCHour = parts.getCDoubleFromParts("ei");
            PetStonesHour = parts.getCDoubleFromParts("ej");
            TotalDivinitySpent = parts.getCDoubleFromParts("ek");
            TotalShadowClonesDied = parts.getCDoubleFromParts("el");
            AfkyGodPower = parts.getCDoubleFromParts("em");
            DivGainedSinceRebirthBought = parts.getCDoubleFromParts("en");
            TotalOverflowPointsBase = parts.getCDoubleFromParts("eo");
            OverflowPointsSpent = parts.getCDoubleFromParts("ep");
            UnlockedPets = parts.getCDoubleFromParts("eq");
            EvolvedPets = parts.getCDoubleFromParts("er");
            TotalPetGrowth = parts.getCDoubleFromParts("es");
            TotalPetDungeonLevels = parts.getCDoubleFromParts("et");
            TotalPetFeeds = parts.getCDoubleFromParts("eu");
            Couples = parts.getCDoubleFromParts("ev");
            HasMadeCouple = parts.getBoolFromParts("ew");
            CanBashPignata = parts.getBoolFromParts("ex");
            PignataBashes = parts.getCDoubleFromParts("ey");
            NothingsTradedToday = parts.getCDoubleFromParts("ez");
            HasSacrificedCrystals = parts.getBoolFromParts("fa");
            FoxStones = parts.getCDoubleFromParts("fb");
            OctoCraftingBonus = parts.getCDoubleFromParts("fc");
            OctopusHammers = parts.getCDoubleFromParts("fd");
            HourglassDays = parts.getIntFromParts("fe");
            LivingDrawBoosts = parts.getIntFromParts("ff");
            MeteorHoursCamps = parts.getCDoubleFromParts("fg");
            // Long timers are read as strings and converted with StringToLong.
            OneHourTimer = parts.getStringFromParts("fh").StringToLong();
            BlackHoleGPTimer = parts.getStringFromParts("fi").StringToLong();
            string infinityTowerText = parts.getStringFromParts("fj");
            // An empty stored text gives a fresh default result instead of being parsed.
            InfinityTower = string.IsNullOrEmpty(infinityTowerText) ? new InfinityTowerResult() : new InfinityTowerResult(infinityTowerText);
            string dungeonChallengesText = parts.getStringFromParts("fk");
            DungeonChallenges = string.IsNullOrEmpty(dungeonChallengesText) ? new DungeonChallengeResult() : new DungeonChallengeResult(dungeonChallengesText);
            DungeonRoomsBeaten = parts.getCDoubleFromParts("fl");
            DungeonBossesDefeated = parts.getCDoubleFromParts("fm");
            DungeonMonstersDefeated = parts.getCDoubleFromParts("fn");
            AncientMimicPoints = parts.getCDoubleFromParts("fo");
            LastEgoExpHs = new List<int>();
            foreach (string entry in parts.getListArrayFromParts("fp").Where(x => !string.IsNullOrEmpty(x)))
            {
                LastEgoExpHs.Add(entry.StringToInt());
            }
            AnythingStep = parts.getIntFromParts("fq");
            BasiliskStep = parts.getIntFromParts("fr");
            OwlStep = parts.getIntFromParts("fs");
            OwlTimer = parts.getStringFromParts("ft").StringToLong();
            OwlBonusExpGained = parts.getCDoubleFromParts("fu");
            OwlPuzzleStep = parts.getIntFromParts("fv");
            TwelveNanotrapsFinished = parts.getBoolFromParts("fw");
            HurricaneTimer = parts.getStringFromParts("fx").StringToLong();
            HurricaneItemsSalvaged = parts.getIntFromParts("fy");
            CaterpillarUpgrades = parts.getCDoubleFromParts("fz");
            HasCraftedOver9000ANothings = parts.getBoolFromParts("ga");
            CanCraftCelestialBow = parts.getBoolFromParts("gb");
            AetherFights = parts.getCDoubleFromParts("gc");
            Depth2DungeonsBeaten = parts.getStringFromParts("gd");
            Depth2ChameleonMet = parts.getStringFromParts("ge");
            CardboardCatBosses = parts.getStringFromParts("gf");
            HasBeatenD4_2Boss = parts.getBoolFromParts("gg");
            EvoBalrogHP = parts.getCDoubleFromParts("gh");
            EvolvedBalrogDefeated = parts.getBoolFromParts("gi");
            PurchasedStarterPack = parts.getBoolFromParts("gj");
            PurchasedStarterDungeonPack = parts.getBoolFromParts("gk");
            HasStarterDungeonPackShown = parts.getBoolFromParts("gl");
            HasPurchasedT2Mats = parts.getBoolFromParts("gm");
            GrowingPurchaseGodPower = parts.getCDoubleFromParts("gn");
            GrowingPurchasePetStones = parts.getCDoubleFromParts("go");
            GrowingPurchaseBaalPower = parts.getCDoubleFromParts("gp");
            GrowingPurchasePetFreeExp = parts.getCDoubleFromParts("gq");
            GrowingPurchaseTimer = parts.getCDoubleFromParts("gr");
            GodlyHammerPurchases = parts.getIntFromParts("gs");
            MerryMantlePurchases = parts.getIntFromParts("gt");
            GrowingLovePurchases = parts.getIntFromParts("gu");
            EasterStatue2024Purchases = parts.getIntFromParts("gv");
            SummerStatue2024Purchases = parts.getIntFromParts("gw");
            EvenItems = parts.getCDoubleFromParts("gx");
            EvenItemsTotal = parts.getCDoubleFromParts("gy");
            CurrencyFromMinigame = parts.getCDoubleFromParts("gz");
            BatShooterScore = parts.getCDoubleFromParts("ha");
            DefendVampireScore = parts.getCDoubleFromParts("hb");
            GhostDefenderScore = parts.getCDoubleFromParts("hc");
            BoughtEventPetToken = parts.getBoolFromParts("hd");
            BoughtEventAvatarPoints = parts.getBoolFromParts("he");
            CardTradingPoints = parts.getCDoubleFromParts("hf");
            CardTradingPointsSpentToday = parts.getCDoubleFromParts("hg");
            TotalCardBattlesWon = parts.getCDoubleFromParts("hh");
            TotalCardBattlesLost = parts.getCDoubleFromParts("hi");
            TotalCardBattleScore = parts.getCDoubleFromParts("hj");
            // PetFoodBonus is not saved, so it is recomputed from the loaded
            // HighestPetMultiOneDay; passing null works because only that field is read.
            SetPetFoodBonus(null);
        }
    }
}
