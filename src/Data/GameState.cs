using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Adv;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using Assets.Scripts.MV;
using Assets.Scripts.PetVillage;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The whole state of one game.
    /// </summary>
    public class GameState : Serializer
    {
        /// <summary>
        /// Set once the Fool's card is won; kept for the whole run of the program.
        /// </summary>
        public static bool FoolsCardUnlocked;

        public CDouble Divinity = 0;
        public CDouble CreatingPowerBase = 1;
        public CDouble BattlePowerBase = 1;
        public CDouble MysticPowerBase = 1;
        public CDouble PhysicalPowerBase = 1;
        public int CloneAttackDivider = 1;
        public int CloneDefenseDivider = 1;
        public int CloneHealthDivider = 1;
        public bool IsBuyUnlocked;
        public bool IsCrystalFactoryAvailable;
        public bool ShouldSubmitScore;
        public bool ChangeAvatarName;

        /// <summary>
        /// When the game was last saved, in ms since 1970; offline progress starts there.
        /// </summary>
        public long LastSaveTime;

        public string AvatarName = "";
        public CDouble AvatarPoints = 0;
        public string AndroidId = "";
        public string AndroidName = "";
        public string SteamId = "";
        public string SteamName = "";
        public long SteamIdLong;
        public string KongUserId = "";
        public string KongUserName = "";

        /// <summary>
        /// Time left of the bought creating speed boni, in ms.
        /// </summary>
        public CDouble CreatingSpeedBoniDuration = 0;

        public CDouble ClassExpSinceRebirth = 0;
        public CDouble AvgEgoExp = 0;
        public CDouble SphinxExpMulti = 1;
        public CDouble MimicDamageMulti = 1;
        public CDouble FoolsDefenseMulti = 1;

        public Clones Clones = new Clones();
        public Multiplier Multiplier = new Multiplier();
        public Statistic Statistic = new Statistic();
        public Premium PremiumBoni = new Premium();
        public GameSettings GameSettings = new GameSettings();
        public Ext Ext = new Ext();
        public Avatar Avatar = new Avatar();
        public Critical Crits = new Critical();
        public HomePlanet HomePlanet = new HomePlanet();
        public Generator Generator = new Generator();
        public PrinnyBaal PrinnyBaal = new PrinnyBaal();
        public Village Village = new Village();
        public Fishing Fishing = new Fishing();
        public Adventure Adventure = new Adventure();
        public EventGame EventGame = new EventGame();
        public SpaceDim SpaceDim = new SpaceDim();
        public RTIBonuses RTI = new RTIBonuses();
        public Multiverse Multiverse = new Multiverse();
        public BattleUBV4 UBV4Battle = new BattleUBV4();
        public OverflowBoosts OverflowBoost = new OverflowBoosts();
        public UltimateOverflowBoosts UOverflowBoost = new UltimateOverflowBoosts();
        public EquipInventory Equip = new EquipInventory();

        public List<Training> AllTrainings = new List<Training>();
        public List<Skill> AllSkills = new List<Skill>();
        public List<Fight> AllFights = new List<Fight>();

        /// <summary>
        /// The creations 1 to 28, each guarded by the god of the same number.
        /// </summary>
        public List<Creation> AllCreations = Enumerable.Range(1, 28).Select(i => new Creation((Creation.CreationType) i)).ToList();

        public List<Monument> AllMonuments = Enum.GetValues(typeof(Monument.MonumentType)).Cast<Monument.MonumentType>()
            .Select(x => new Monument { TypeEnum = x }).ToList();

        public List<Might> AllMights = Enum.GetValues(typeof(Might.MightType)).Cast<Might.MightType>().Select(x => new Might(x)).ToList();

        /// <summary>
        /// Sets up what is not saved, after a new game starts and after a save is loaded.
        /// </summary>
        public void Init()
        {
            Ext.Init(this);
            PremiumBoni.SetCrystalPowerMulti(this);
            Multiplier.UpdatePetMultis(this, false);
            PetDungeonUi.Instance.Init(this);
            PetUi.Instance.Init(this);
            if (SpaceDim.Elements.Count == 0)
            {
                SpaceDim.Init();
            }
            if (Multiverse.Elements.Count == 0)
            {
                Multiverse.Elements = MultiverseElement.Initial();
            }
            RTI.Init();
            RTI.SetPetMultis(this);
            RTI.SetMultis(this);
            SpaceDim.Elements.ForEach(x => x.Init(SpaceDim, this));
            SpaceDim.SetIdleClones(this);
            Multiverse.Init(this);
            Ubv4Ui.Instance.Init(this);
            SpaceDimUi.Instance.Init();
            RtiUi.Instance.Init();
            MultiverseUi.Instance.Init();
            Village.Init();
            Village.Init(this);
            Village.Dojo.Init(this);
            Village.StrategyRoom.Init(this);
            Village.Tavern.InitBaseQuests();
            Village.Tavern.InitSpecialQuests(this);
            Village.Tavern.Init();
            Village.Tavern.SetPetsInUse(this);
            PetVillageUi.Instance.Init(this);
            Fishing.InitStats(this);
            EventGame.Init();
            EventUi.Instance.Init(this);
            MainUi.InitPurchases();
            EventGameUi.Instance.Init();
            PetCardUi.Instance.Init(this);
            Challenge.SetUCCReward(this);
            OverflowBoost.SetUCCBonus(this);
            OverflowBoost.SetCPBonusUnicorn(Ext.AllPets.First(x => x.TypeEnum == PetType.Unicorn));
            Ext.MileStones.Init(this);
        }

        /// <summary>
        /// Advances every time-driven part of the game by ms milliseconds. Offline time is fished
        /// by Fishing.OfflineCalc instead.
        /// </summary>
        public void UpdateDuration(long ms, bool offline = false)
        {
            Statistic.TimePlayedSinceRebirth += ms;
            Challenge.CheckFinished(this, ms);
            PremiumBoni.UpdateDuration(ms, GameSettings);
            Ext.UpdateDuration(ms);
            EventGame.UpdateDuration(ms, this);
            SpaceDim.UpdateDuration(this, ms);
            RTI.UpdateDuration(this, ms);
            UBV4Battle.UpdateDuration(this, ms);
            Multiverse.UpdateDuration(ms);
            Adventure.UpdateDuration(ms, this);
            Statistic.BlackHoleGPTimer += ms;
            while (Statistic.BlackHoleGPTimer >= 3600000)
            {
                Statistic.BlackHoleGPTimer -= 3600000;
                SpaceDim.AddHourlyBaalPower(this);
                Multiverse.AddHourlyGains(this);
            }
            Crafting.UpdateCraftings(this, ms);
            if (!offline)
            {
                Fishing.UpdateDuration(ms);
            }
            Village.UpdateDuration(ms);
            Village.Tavern.UpdateDuration(this, ms);
            villageMs += ms;
            if (villageMs > 5000)
            {
                Village.Dojo.UpdateDuration(this, villageMs);
                Village.StrategyRoom.UpdateDuration(this, villageMs);
                villageMs = 0;
            }
        }

        /// <summary>
        /// Time gathered for the dojo and the strategy room, which give exp only for more than 5 s at once.
        /// </summary>
        private long villageMs;

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", Divinity.Serialize());
            sb.AppendValue("b", CreatingPowerBase.Serialize());
            sb.AppendValue("c", BattlePowerBase.Serialize());
            sb.AppendValue("d", MysticPowerBase.Serialize());
            sb.AppendValue("e", PhysicalPowerBase.Serialize());
            sb.AppendValue("f", CloneAttackDivider);
            sb.AppendValue("g", CloneDefenseDivider);
            sb.AppendValue("h", CloneHealthDivider);
            sb.AppendValue("i", IsBuyUnlocked);
            sb.AppendValue("j", LastSaveTime);
            sb.AppendValue("k", Clones.Serialize());
            sb.AppendValue("l", Multiplier.Serialize());
            sb.AppendValue("m", Statistic.Serialize());
            sb.AppendValue("n", PremiumBoni.Serialize());
            sb.AppendValue("o", GameSettings.Serialize());
            sb.AppendValue("p", Ext.Serialize());
            sb.AppendValue("q", Avatar.Serialize());
            sb.AppendValue("r", Crits.Serialize());
            sb.AppendValue("s", HomePlanet.Serialize());
            sb.AppendValue("t", Generator.Serialize());
            sb.AppendValue("u", PrinnyBaal.Serialize());
            sb.AppendValue("v", UOverflowBoost.Serialize());
            sb.AppendList(AllCreations, "w");
            sb.AppendList(AllMonuments, "x");
            sb.AppendList(AllMights, "y");
            sb.AppendList(AllTrainings, "z");
            sb.AppendList(AllSkills, "aa");
            sb.AppendList(AllFights, "ab");
            sb.AppendValue("ac", AvatarName);
            sb.AppendValue("ad", AvatarPoints.Serialize());
            sb.AppendValue("ae", ClassExpSinceRebirth.Serialize());
            sb.AppendValue("af", CreatingSpeedBoniDuration.Serialize());
            sb.AppendValue("ag", IsCrystalFactoryAvailable);
            sb.AppendValue("s11a", SpaceDim.Serialize());
            sb.AppendValue("s11b", RTI.Serialize());
            sb.AppendValue("s12a", UBV4Battle.Serialize());
            sb.AppendValue("s12b", Multiverse.Serialize());
            sb.AppendValue("s5a", Village.Serialize());
            sb.AppendValue("s6a", Fishing.Serialize());
            sb.AppendValue("s9a", EventGame.Serialize());
            sb.AppendValue("s8a", OverflowBoost.Serialize());
            sb.AppendValue("s7a", Adventure.Serialize());
            return sb.ToString().ToBase64("GameState");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("GameState");
            Divinity = parts.getCDoubleFromParts("a");
            CreatingPowerBase = parts.getCDoubleFromParts("b");
            BattlePowerBase = parts.getCDoubleFromParts("c");
            MysticPowerBase = parts.getCDoubleFromParts("d");
            PhysicalPowerBase = parts.getCDoubleFromParts("e");
            CloneAttackDivider = parts.getIntFromParts("f");
            CloneDefenseDivider = parts.getIntFromParts("g");
            CloneHealthDivider = parts.getIntFromParts("h");
            IsBuyUnlocked = parts.getBoolFromParts("i");
            LastSaveTime = parts.getStringFromParts("j").StringToLong();
            Clones.Deserialize(parts.getStringFromParts("k"));
            Multiplier.Deserialize(parts.getStringFromParts("l"));
            Statistic.Deserialize(parts.getStringFromParts("m"));
            PremiumBoni.Deserialize(parts.getStringFromParts("n"));
            GameSettings.Deserialize(parts.getStringFromParts("o"));
            Ext.Deserialize(parts.getStringFromParts("p"));
            Avatar.Deserialize(parts.getStringFromParts("q"));
            Crits.Deserialize(parts.getStringFromParts("r"));
            HomePlanet.Deserialize(parts.getStringFromParts("s"));
            Generator.Deserialize(parts.getStringFromParts("t"));
            PrinnyBaal.Deserialize(parts.getStringFromParts("u"));
            UOverflowBoost.Deserialize(parts.getStringFromParts("v"));
            AllCreations = Saved(parts, "w").Select(x => new Creation(x)).ToList();
            AllMonuments = Saved(parts, "x").Select(x => new Monument(x)).ToList();
            AllMights = Saved(parts, "y").Select(x => new Might(x)).ToList();
            AllTrainings = Saved(parts, "z").Select(x => new Training(x)).ToList();
            AllSkills = Saved(parts, "aa").Select(x => new Skill(x)).ToList();
            AllFights = Saved(parts, "ab").Select(x => new Fight(x)).ToList();
            AvatarName = parts.getStringFromParts("ac");
            AvatarPoints = parts.getCDoubleFromParts("ad");
            ClassExpSinceRebirth = parts.getCDoubleFromParts("ae");
            CreatingSpeedBoniDuration = parts.getCDoubleFromParts("af");
            IsCrystalFactoryAvailable = parts.getBoolFromParts("ag");
            if (parts.getStringFromParts("s11a") != "")
            {
                SpaceDim = new SpaceDim(parts.getStringFromParts("s11a"));
            }
            if (parts.getStringFromParts("s11b") != "")
            {
                RTI = new RTIBonuses(parts.getStringFromParts("s11b"));
            }
            if (parts.getStringFromParts("s12a") != "")
            {
                UBV4Battle = new BattleUBV4(parts.getStringFromParts("s12a"));
            }
            if (parts.getStringFromParts("s12b") != "")
            {
                Multiverse = new Multiverse(parts.getStringFromParts("s12b"));
            }
            if (parts.getStringFromParts("s5a") != "")
            {
                Village = new Village(parts.getStringFromParts("s5a"));
            }
            if (parts.getStringFromParts("s6a") != "")
            {
                Fishing = new Fishing(parts.getStringFromParts("s6a"));
            }
            if (parts.getStringFromParts("s9a") != "")
            {
                EventGame = new EventGame(parts.getStringFromParts("s9a"));
            }
            if (parts.getStringFromParts("s8a") != "")
            {
                OverflowBoost = new OverflowBoosts(parts.getStringFromParts("s8a"));
            }
            if (parts.getStringFromParts("s7a") != "")
            {
                Adventure = new Adventure(parts.getStringFromParts("s7a"));
            }
        }

        /// <summary>
        /// The saved elements of a list, empty entries left out.
        /// </summary>
        private static IEnumerable<string> Saved(string[] parts, string key)
        {
            return parts.getListArrayFromParts(key).Where(x => x != "");
        }

        /// <summary>
        /// The unlocked pet with the least total growth.
        /// </summary>
        public Pet GetPetWithLowestGrowth()
        {
            return Ext.AllPets.Where(x => x.IsUnlocked).OrderBy(x => x.GetTotalGrowth(this)).FirstOrDefault();
        }

        /// <summary>
        /// A volcano pet in the party gives the weakest pet extra growth from an event: the
        /// event's growth times the volcano's share. Returns the text that says so.
        /// </summary>
        public string AddVolcanoEventGrowth(CDouble growth, CDouble volcanoShare, Pet volcano)
        {
            Pet lowest = GetPetWithLowestGrowth();
            if (volcano == null || lowest == null || volcanoShare <= 0)
            {
                return "";
            }

            CDouble extra = growth * volcanoShare;
            lowest.AddBaseGrowth(extra, true, true);
            return " " + volcano.Name + " gave " + lowest.Name + " " + extra.ToGuiText(false) + " growth.";
        }

        public CDouble GetMonumentLevel(Monument.MonumentType type)
        {
            return AllMonuments.FirstOrDefault(x => x.TypeEnum == type)?.Level ?? 0;
        }

        public bool IsBaalDefeated()
        {
            return AllCreations.Any(x => x.GodToDefeat.TypeEnum == God.GodType.Tyrant_Overlord_Baal && x.GodToDefeat.IsDefeated);
        }

        /// <summary>
        /// The black hole god power per hour: one per black hole level up to the overflow cap,
        /// times Space Dim's black hole multiplier.
        /// </summary>
        public CDouble BHGPHour = 0;

        public void SetBHGPHour()
        {
            CDouble blackHoles = Check.MinMax(GetMonumentLevel(Monument.MonumentType.black_hole), 0, OverflowBoost.MaxBlackHolesTotal);
            BHGPHour = blackHoles * SpaceDim.MultiBlackHoles;
        }

        public int GetT3Count() => Ext.PetEquips.Count(x => x.Tier == 3);

        public int GetT4Count() => Ext.PetEquips.Count(x => x.Tier == 4);

        /// <summary>
        /// The Day Extreme Building Challenge points: every monument level and upgrade level built.
        /// </summary>
        public CDouble GetCurrentDEBCPoints()
        {
            CDouble points = 0;
            foreach (Monument monument in AllMonuments)
            {
                points += monument.Level + monument.Upgrade.Level;
            }

            return points;
        }

        /// <summary>
        /// The greedy gods steal every creation at the start of their challenge.
        /// </summary>
        public void InitGGCSteals()
        {
            foreach (Creation creation in AllCreations)
            {
                creation.count = 0;
            }
        }

        /// <summary>
        /// Two crystals of one grade in a module make one of the next grade.
        /// </summary>
        public bool CheckIfCrystalsCanBeImproved()
        {
            return Ext.Factory.AllModules.Any(m => m.Crystals.Any(c => c.Count >= 2));
        }

        /// <summary>
        /// A strategist in the party gives every pet 0.5% more hit points per class level.
        /// </summary>
        public CDouble GetStrategistHpMulti()
        {
            Pet strategist = Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Strategist);
            return strategist == null ? 1 : 1 + strategist.Dungeon.Class.Level * 0.005;
        }

        /// <summary>
        /// The crafting speed (percent points) the elf and the dwarf add: their class levels; the
        /// bee's percent is half its class level.
        /// </summary>
        public CDouble ElfCraftingBonus() => ClassLevelOf(PetType.Elf);

        public CDouble DwarfCraftingBonus() => ClassLevelOf(PetType.Dwarf);

        public CDouble BeeCraftingSpeedBonus() => ClassLevelOf(PetType.Bee) / 2;

        private CDouble ClassLevelOf(PetType type)
        {
            Pet pet = Ext.AllPets.FirstOrDefault(x => x.TypeEnum == type);
            return pet != null && pet.IsUnlocked ? pet.Dungeon.Class.Level : 0;
        }

        /// <summary>
        /// The mean of the ego sword exp per hour of the last runs.
        /// </summary>
        public void SetAvgEgoSwordExp()
        {
            List<int> last = Statistic.LastEgoExpHs;
            AvgEgoExp = last.Count == 0 ? 0 : last.Average();
        }

        /// <summary>
        /// Gray's children follow their mother: her dungeon and class levels.
        /// </summary>
        public void SetGray()
        {
            Pet gray = Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Gray);
            if (gray == null)
            {
                return;
            }

            foreach (Pet child in Ext.AllPets.Where(x => x.Status == SpecialStatus.GrayChild))
            {
                child.Dungeon.Level = gray.Dungeon.Level;
                child.Dungeon.Class.Level = gray.Dungeon.Class.Level;
                child.Dungeon.Init(this, child);
            }
        }

        /// <summary>
        /// Marks every equip that a crafting job (running or queued) works on.
        /// </summary>
        public void CheckEquipsInCrafting()
        {
            foreach (PetEquip equip in Ext.PetEquips)
            {
                equip.IsInCrafting = false;
            }

            foreach (Crafting crafting in Ext.CraftingsInWork.Concat(Ext.CraftingsInQueue))
            {
                if (crafting.Equip != null && crafting.Equip.Type != Equips.None)
                {
                    crafting.Equip.IsInCrafting = true;
                }

                foreach (PetEquip equip in crafting.EquipInUse)
                {
                    equip.IsInCrafting = true;
                }
            }
        }

        /// <summary>
        /// The pets of a started dungeon whose party carries Rebirth Bacon eat it: one each, which
        /// keeps them fed for 24 hours.
        /// </summary>
        public void CheckDungeonsForRebirthBacon()
        {
            foreach (Dungeon dungeon in Ext.StartedDungeons)
            {
                DungeonParty party = Ext.DungeonParties.ElementAtOrDefault(dungeon.PartyIndex);
                Item bacon = party?.ItemsToUse.FirstOrDefault(x => x.Type == Items.RebirthBacon);
                foreach (Pet pet in party?.Pets ?? new List<Pet>())
                {
                    if (bacon == null || bacon.Count < 1)
                    {
                        break;
                    }

                    bacon.Count -= 1;
                    pet.FeedTimer = 24 * 3600000L;
                }
            }
        }

        /// <summary>
        /// Gives every free pet the best free equip for each empty slot. Pets in dungeons are left
        /// out, and a crafting or campaigning pet keeps its weapon slot (the hammer, pot or stick
        /// it works with) empty.
        /// </summary>
        public void AutoEquip()
        {
            CheckEquipsInCrafting();
            foreach (Pet pet in Ext.AllPets.Where(x => x.IsUnlocked && !x.IsInDungeon))
            {
                bool busy = pet.IsCrafting || pet.IsInCampaign;
                foreach (EquipSlot slot in new[] { EquipSlot.Weapon, EquipSlot.Armor, EquipSlot.Accessory })
                {
                    int equipped = slot == EquipSlot.Weapon ? pet.Dungeon.EquipIdWeapon : slot == EquipSlot.Armor ? pet.Dungeon.EquipIdArmor : pet.Dungeon.EquipIdAcc;
                    if (equipped != 0 || slot == EquipSlot.Weapon && busy)
                    {
                        continue;
                    }

                    PetEquip equip = PetDungeonUi.Instance.GetBestEquip(slot, pet.Dungeon.Element);
                    if (equip != null && !equip.IsInCrafting)
                    {
                        pet.Dungeon.SetEquip(this, pet, equip);
                    }
                }

                pet.Dungeon.Init(this, pet);
            }

            Ext.SetEquipBonus(this);
        }

        /// <summary>
        /// The shadow clones not put to work; floored unless whole is off.
        /// </summary>
        public CDouble GetAvailableClones(bool whole = true)
        {
            CDouble available = Check.MinMax(Clones.Count - Clones.UsedShadowClones, 0, double.MaxValue);
            return whole ? available.Floored : available;
        }

        /// <summary>
        /// Puts the clones (at most the clones to use) on the RTI elements whose NextAt is not
        /// reached, in parts as their spread ratios say (all the same when no ratio is set).
        /// </summary>
        public void SpreadClonesRTI(CDouble clones)
        {
            List<int> ratios = RTI.Elements.Select(x => x.NextAt != 0 && x.NextAt <= x.LevelTemp ? -1 : x.SpreadRatio).ToList();
            List<CDouble> parts = SplitByRatio(clones < GameSettings.ClonesToAddCount ? clones : GameSettings.ClonesToAddCount, ratios);
            for (int i = 0; i < RTI.Elements.Count; i++)
            {
                RTI.Elements[i].AddCloneCount(parts[i]);
            }
        }

        /// <summary>
        /// Puts the clones (at most the clones to use) on the multiverse and its elements (shown
        /// after an UOC) whose NextAt is not reached, in parts as their spread ratios say (all the
        /// same when no ratio is set).
        /// </summary>
        public void SpreadClonesMultiverse(CDouble clones)
        {
            List<TrainingBase> targets = new List<TrainingBase> { Multiverse };
            targets.AddRange(Multiverse.Elements);
            List<int> ratios = new List<int> { Multiverse.NextAt != 0 && Multiverse.NextAt <= Multiverse.Level ? -1 : Multiverse.SpreadRatio };
            ratios.AddRange(Multiverse.Elements.Select(x => Statistic.UOCsFinished == 0 || x.NextAt != 0 && x.NextAt <= x.Level ? -1 : x.SpreadRatio));
            List<CDouble> parts = SplitByRatio(clones < GameSettings.ClonesToAddCount ? clones : GameSettings.ClonesToAddCount, ratios);
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].AddCloneCount(parts[i]);
            }
        }

        private static List<CDouble> SplitByRatio(CDouble clones, List<int> ratios)
        {
            if (ratios.All(x => x <= 0))
            {
                ratios = ratios.Select(x => x < 0 ? x : 1).ToList();
            }

            int total = ratios.Where(x => x > 0).Sum();
            return ratios.Select(x => x > 0 ? (clones * x / total).Floored : new CDouble(0)).ToList();
        }

        /// <summary>
        /// Takes the clones back from everything that holds them.
        /// </summary>
        public void RemoveAllClones(bool updateTexts)
        {
            foreach (RtiElement element in RTI.Elements)
            {
                element.ShadowCloneCount = 0;
            }

            List<TrainingBase> multiverse = new List<TrainingBase> { Multiverse, Multiverse.Boost };
            multiverse.AddRange(Multiverse.Elements);
            foreach (TrainingBase part in multiverse)
            {
                part.ShadowCloneCount = 0;
            }

            UBV4Battle.Clones = 0;
            Clones.UsedShadowClones = 0;
            if (updateTexts)
            {
                UpdateAllInfoTexts();
            }
        }

        public void UpdateAllInfoTexts()
        {
            Multiverse.ShouldUpdateText = true;
            Multiverse.Boost.ShouldUpdateText = true;
            foreach (TrainingBase element in Multiverse.Elements)
            {
                element.ShouldUpdateText = true;
            }

            foreach (RtiElement element in RTI.Elements)
            {
                element.ShouldUpdateText = true;
            }
        }

        /// <summary>
        /// The multiverse bonuses rise from 0 to full at 24 hours since rebirth, then fall back to 0
        /// at 48 hours.
        /// </summary>
        public CDouble MVTimeMultiplier()
        {
            double hours = Statistic.TimePlayedSinceRebirth.Double / 3600000;
            return hours <= 24 ? hours / 24 : Math.Max(0, (48 - hours) / 24);
        }

        /// <summary>
        /// Building speed in percent: the base 100 plus what god power bought, times Space Dim's
        /// multiplier unless only the bought part is asked for.
        /// </summary>
        public CDouble BuildingSpeedMulti(bool withSpaceDim)
        {
            CDouble multi = (100 + PremiumBoni.BSFromGP) / 100;
            return withSpaceDim ? multi * SpaceDim.MultiBuildSpeed : multi;
        }

        /// <summary>
        /// Creating speed: the base plus what god power bought, times Space Dim's multiplier when
        /// asked, times 2 while bought creating speed boni last.
        /// </summary>
        public CDouble CreationSpeedMulti(bool withSpaceDim)
        {
            CDouble multi = (100 + PremiumBoni.CSFromGP) / 100;
            if (withSpaceDim)
            {
                multi *= SpaceDim.MultiCreationSpeed;
            }

            return CreatingSpeedBoniDuration > 0 ? multi * 2 : multi;
        }

        /// <summary>
        /// Divinity per second from the divinity generator, with Space Dim's worker multiplier
        /// when asked.
        /// </summary>
        public CDouble DivinityGainSec(bool withSpaceDim)
        {
            CDouble gain = Generator.IsBuilt ? Generator.DivinitySecWithWorkerCrystal : 0;
            return withSpaceDim ? gain * SpaceDim.MultiDivGenWorker : gain;
        }
    }
}
