using System;
using System.Text;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Premium items and boni: what was bought, how many items are left and how long the running
    /// ones still last (ms).
    /// </summary>
    public class Premium : Serializer
    {
        /// <summary>
        /// How long one godly liquid or chakra pill lasts: 90 minutes.
        /// </summary>
        public const long ItemDuration = 5400000;

        /// <summary>
        /// The wait for the next free draw, daily pack or daily ad pack: one day.
        /// </summary>
        public const long OneDay = 86400000;

        public int TotalItemsBought;
        public int GodlyLiquidCount;
        public int ChakraPillCount;
        public int UltimateShadowSummonCount;
        public long GodlyLiquidDuration;
        public long ChakraPillDuration;

        public int GodlyLiquidV2Count;
        public bool GodlyLiquidV2InUse;
        public int ChakraPillV2Count;
        public bool ChakraPillV2InUse;

        public CDouble LuckyDraws = 0;
        public int DrawsUsedSinceFreeDraw;
        public CDouble TimeForNextLuckyDraw = 0;
        public CDouble DailyPackDays = 0;
        public long TimeForNextDailyPack;
        public CDouble DailyAdPacks = 0;
        public CDouble TimeForNextAdPack = 0;

        public int GodPower;
        public int GodPowerBought;
        public long TotalGodPowerSpent;
        public CDouble GodPowerFromMilestones = 0;
        /// <summary>
        /// God power gained since the rebirth from dungeons and from everything else.
        /// </summary>
        public CDouble GodPowerSinceRebirthFromDungeons = 0;
        public CDouble GodPowerSinceRebirthWithoutDungeons = 0;
        public CDouble DollarsPurchaseValue = 0;
        public bool HasPurchasedGodPowerOnce;

        /// <summary>
        /// Building speed, creating speed (both in %) and creation count from god power.
        /// </summary>
        public CDouble BSFromGP = 0;
        public CDouble CSFromGP = 0;
        public CDouble creationCountBoni = 0;
        public CDouble AutoBuyCostReduction = 0;
        public CDouble TotalMight = 0;
        public bool TotalMightIsUnlocked;
        public bool ImprovedNextAt;
        public bool ChallengeImprovedNextAt;
        public bool HasGPResetTBS;

        public CDouble CrystalPower = 0;
        public CDouble CrystalPowerMulti = 1;

        /// <summary>
        /// CrystalPowerMulti times the crystal power multipliers of overflow boosts and space dim;
        /// set by SetCrystalPowerMulti.
        /// </summary>
        public CDouble CrystalPowerMultiTotal = 1;
        public bool HasCrystalImprovement;
        public CDouble MaxCrystals = 4;

        public CDouble PetToken = 0;
        public bool BoughtLimitedPetToken;
        public CDouble ClassChangeToken = 0;
        public CDouble EvoToken = 0;
        public bool PetFoodAfterRebirth;
        public bool HasPetHalfStats;
        public bool HasCustomHalfStats;
        public bool HasImprovedCampaigns;
        public bool HasInfinityRepeat;
        public bool HasUnlimitedGenderChange;
        public CDouble MaxEquipSlots = 50;
        public CDouble MaxPetTeams = 1;
        public CDouble PetDungeonDropBonus = 0;
        public CDouble PetDungeonExpBonus = 0;
        public CDouble PetDungeonCraftingBonus = 0;
        public CDouble PetDungeonItemSlots = 4;
        public CDouble CampaignExpBoost = 0;

        /// <summary>
        /// Crystal power with all its multipliers.
        /// </summary>
        public CDouble TotalCrystalPower => CrystalPower * CrystalPowerMultiTotal;

        public static Premium FromString(string base64String)
        {
            var premium = new Premium();
            if (!string.IsNullOrEmpty(base64String))
            {
                premium.Deserialize(base64String);
            }

            return premium;
        }

        /// <summary>
        /// Counts the timers down. The free draw and the packs are ready once their timer is below
        /// 0. A godly liquid or chakra pill that runs out is followed by the next one when its auto
        /// setting is on.
        /// </summary>
        public void UpdateDuration(long ms, GameSettings settings = null)
        {
            TimeForNextLuckyDraw -= ms;
            TimeForNextAdPack -= ms;
            TimeForNextDailyPack -= ms;

            if (GodlyLiquidDuration > 0)
            {
                GodlyLiquidDuration -= ms;
                if (GodlyLiquidDuration <= 0 && settings != null && settings.AutoUseLiquid && GodlyLiquidCount > 0)
                {
                    GodlyLiquidCount--;
                    GodlyLiquidDuration += ItemDuration;
                }

                if (GodlyLiquidDuration < 0)
                {
                    GodlyLiquidDuration = 0;
                }
            }
            else if (settings != null && settings.AutoUseLiquid && GodlyLiquidCount > 0)
            {
                GodlyLiquidCount--;
                GodlyLiquidDuration = ItemDuration;
            }

            if (ChakraPillDuration > 0)
            {
                ChakraPillDuration -= ms;
                if (ChakraPillDuration <= 0 && settings != null && settings.AutoUseChakra && ChakraPillCount > 0)
                {
                    ChakraPillCount--;
                    ChakraPillDuration += ItemDuration;
                }

                if (ChakraPillDuration < 0)
                {
                    ChakraPillDuration = 0;
                }
            }
            else if (settings != null && settings.AutoUseChakra && ChakraPillCount > 0)
            {
                ChakraPillCount--;
                ChakraPillDuration = ItemDuration;
            }
        }

        /// <summary>
        /// Called on a rebirth: the V2 items end, and new ones are used when their auto setting is
        /// on. The god power counted since the rebirth starts again.
        /// </summary>
        public void Rebirth(GameState state)
        {
            GodlyLiquidV2InUse = false;
            ChakraPillV2InUse = false;
            GodPowerSinceRebirthFromDungeons = 0;
            GodPowerSinceRebirthWithoutDungeons = 0;
            if (state.GameSettings.AutoUseLiquidV2 && GodlyLiquidV2Count > 0)
            {
                GodlyLiquidV2Count--;
                GodlyLiquidV2InUse = true;
            }

            if (state.GameSettings.AutoUseChakraV2 && ChakraPillV2Count > 0)
            {
                ChakraPillV2Count--;
                ChakraPillV2InUse = true;
            }
        }

        /// <summary>
        /// Opens one lucky draw (at most 100 between two free draws) and returns what it gave.
        /// </summary>
        public string UseLuckyDraw()
        {
            if (LuckyDraws < 1)
            {
                return "You don't have any lucky draws!";
            }

            if (DrawsUsedSinceFreeDraw >= 100)
            {
                return "You can open up to 100 lucky draws a day. Get your next free draw to open more.";
            }

            LuckyDraws--;
            DrawsUsedSinceFreeDraw++;
            string text = LuckyDraw.Open(App.State);
            App.State.Ext.Lucky.LastDrawText = text;
            return text;
        }

        /// <summary>
        /// The daily free draw: one lucky draw, the daily draw, ad, trade, bash, couple and
        /// sacrifice limits start again, the tavern offers new quests, and the next free draw is
        /// ready in a day.
        /// </summary>
        public void GetFreeLuckyDraw()
        {
            if (TimeForNextLuckyDraw >= 0)
            {
                GuiBase.ShowToast("Your free draw is not ready yet!");
                return;
            }

            LuckyDraws++;
            DrawsUsedSinceFreeDraw = 0;
            TimeForNextLuckyDraw = OneDay;
            App.State.Ext.AdsWatched = 0;
            App.State.Statistic.CanBashPignata = true;
            App.State.Statistic.HasMadeCouple = false;
            App.State.Statistic.HasSacrificedCrystals = false;
            App.State.Statistic.NothingsTradedToday = 0;
            App.State.Statistic.CardTradingPointsSpentToday = 0;
            App.State.Village.Tavern.QuestsUpdated = false;
            App.State.Village.Tavern.UpdateQuests();
            GuiBase.ShowToast("You received your free lucky draw!");
        }

        /// <summary>
        /// Opens one daily pack: two lucky draws, 9 growth for each unlocked pet and the god power
        /// the shop shows (2 with the purchase bonus, plus one per 10 gods defeated outside UAC).
        /// </summary>
        public void GetDailyPack()
        {
            if (DailyPackDays <= 0 || TimeForNextDailyPack >= 0)
            {
                return;
            }

            var state = App.State;
            DailyPackDays--;
            TimeForNextDailyPack = OneDay;
            LuckyDraws += 2;
            foreach (var pet in state.Ext.AllPets)
            {
                if (pet.IsUnlocked)
                {
                    pet.AddBaseGrowth(9, true, false);
                }
            }

            int gp = 2 * (100 + GodPowerPurchaseBonusPercent()) / 100;
            if (state.Statistic.Challenge != ChallengeType.UAC)
            {
                gp += (state.Statistic.HighestGodDefeated / 10).ToInt();
            }

            GodPower += gp;
            GodPowerSinceRebirthWithoutDungeons += gp;
            state.Statistic.GPHour += gp;
            GuiBase.ShowToast("You received 2 lucky draws, 9 growth for each pet and " + gp + " god power!");
        }

        /// <summary>
        /// Opens one daily ad pack: 20 ad points.
        /// </summary>
        public void GetDailyAdPack()
        {
            if (DailyAdPacks <= 0 || TimeForNextAdPack >= 0)
            {
                return;
            }

            DailyAdPacks--;
            TimeForNextAdPack = OneDay;
            App.State.Ext.AdPoints += 20;
            GuiBase.ShowToast("You received 20 ad points!");
        }

        public void UseGodlyLiquid()
        {
            UseGodlyLiquids(1);
        }

        public void Use8GodlyLiquid()
        {
            UseGodlyLiquids(8);
        }

        /// <summary>
        /// Uses up to count godly liquids; each adds 90 minutes of double creating speed.
        /// </summary>
        private void UseGodlyLiquids(int count)
        {
            count = Math.Min(count, GodlyLiquidCount);
            if (count <= 0)
            {
                GuiBase.ShowToast("You don't have any godly liquid!");
                return;
            }

            GodlyLiquidCount -= count;
            GodlyLiquidDuration += count * ItemDuration;
            GuiBase.ShowToast("Your creating speed is doubled for " + GodlyLiquidDuration.MsToGuiText() + "!");
        }

        /// <summary>
        /// Uses one godly liquid V2: double creating speed until the next rebirth.
        /// </summary>
        public void UseGodlyLiquidRebirth()
        {
            if (GodlyLiquidV2InUse)
            {
                GuiBase.ShowToast("A godly liquid V2 is already in use until your next rebirth!");
                return;
            }

            if (GodlyLiquidV2Count <= 0)
            {
                GuiBase.ShowToast("You don't have any godly liquid V2!");
                return;
            }

            GodlyLiquidV2Count--;
            GodlyLiquidV2InUse = true;
            GuiBase.ShowToast("Your creating speed is doubled until your next rebirth!");
        }

        public void UseChakraPill()
        {
            UseChakraPills(1);
        }

        public void Use8ChakraPill()
        {
            UseChakraPills(8);
        }

        /// <summary>
        /// Uses up to count chakra pills; each adds 90 minutes of double building speed.
        /// </summary>
        private void UseChakraPills(int count)
        {
            count = Math.Min(count, ChakraPillCount);
            if (count <= 0)
            {
                GuiBase.ShowToast("You don't have any chakra pills!");
                return;
            }

            ChakraPillCount -= count;
            ChakraPillDuration += count * ItemDuration;
            GuiBase.ShowToast("Your building speed is doubled for " + ChakraPillDuration.MsToGuiText() + "!");
        }

        /// <summary>
        /// Uses one chakra pill V2: double building speed until the next rebirth.
        /// </summary>
        public void UseChakraPillRebirth()
        {
            if (ChakraPillV2InUse)
            {
                GuiBase.ShowToast("A chakra pill V2 is already in use until your next rebirth!");
                return;
            }

            if (ChakraPillV2Count <= 0)
            {
                GuiBase.ShowToast("You don't have any chakra pill V2!");
                return;
            }

            ChakraPillV2Count--;
            ChakraPillV2InUse = true;
            GuiBase.ShowToast("Your building speed is doubled until your next rebirth!");
        }

        /// <summary>
        /// Uses one ultimate shadow summon: the shadow clones are filled up to their maximum.
        /// </summary>
        public void UseUltimateShadowSummon()
        {
            if (UltimateShadowSummonCount <= 0)
            {
                GuiBase.ShowToast("You don't have any ultimate shadow summons!");
                return;
            }

            var clones = App.State.Clones;
            if (clones.Count >= clones.MaxShadowClones)
            {
                GuiBase.ShowToast("Your shadow clones are already maxed!");
                return;
            }

            UltimateShadowSummonCount--;
            CDouble created = clones.MaxShadowClones - clones.Count;
            clones.Count = new CDouble(clones.MaxShadowClones.Double);
            clones.TotalClonesCreated += created;
            GuiBase.ShowToast("You summoned " + created.GuiText + " shadow clones!");
        }

        /// <summary>
        /// Adds god power found by pets in dungeons, as a whole number, and returns the amount
        /// added. The pet that found it may be given.
        /// </summary>
        public CDouble AddGpFromPets(CDouble gp, Pet pet = null)
        {
            if (gp == null || gp <= 0)
            {
                return 0;
            }

            int added = gp.ToInt();
            GodPower += added;
            GodPowerSinceRebirthFromDungeons += added;
            return added;
        }

        /// <summary>
        /// The bought teams plus the slots bought with gems and with infinity points.
        /// </summary>
        public CDouble TotalMaxPetTeams(GameState state)
        {
            CDouble teams = MaxPetTeams;
            if (state.Ext.GemExtraSlot)
            {
                teams += 1;
            }
            if (state.Ext.InfinityPartsSlot)
            {
                teams += 1;
            }
            return teams;
        }

        /// <summary>
        /// The extra god power purchases give, in %: 1% per 10 dollars spent and 1% per 1000 god
        /// power gained (spent or owned), each up to 100%.
        /// </summary>
        public int GodPowerPurchaseBonusPercent()
        {
            return BonusPercentFromPurchases() + BonusPercentFromGodPower();
        }

        private int BonusPercentFromPurchases()
        {
            return Math.Min(100, Math.Max(0, (int) (DollarsPurchaseValue.Double / 10)));
        }

        private int BonusPercentFromGodPower()
        {
            return (int) Math.Min(100, Math.Max(0, (TotalGodPowerSpent + GodPower) / 1000));
        }

        public string GPPercentInfo => "From purchases: " + BonusPercentFromPurchases() + "% (1% per 10 dollars, up to 100%)\n" +
                                       "From god power: " + BonusPercentFromGodPower() + "% (1% per 1000 god power gained, up to 100%)";

        /// <summary>
        /// The creation count from god power; with withChallengeBonus the greedy god challenges
        /// add 0.5% each, 25% once 25 are finished.
        /// </summary>
        public CDouble CreationCountBoni(bool withChallengeBonus)
        {
            if (!withChallengeBonus)
            {
                return creationCountBoni;
            }

            var finished = App.State?.Statistic.GreedyGodChallengesFinished ?? 0;
            CDouble multi = finished >= 25 ? 1.25 : 1 + finished.Double * 0.005;
            return creationCountBoni * multi;
        }

        public void AddCreationCountBoni(CDouble count)
        {
            creationCountBoni += count;
        }

        public void AddCreationSpeed(CDouble percent)
        {
            CSFromGP += percent;
        }

        public void AddBuildingSpeed(CDouble percent)
        {
            BSFromGP += percent;
        }

        /// <summary>
        /// Sets the total crystal power multiplier: CrystalPowerMulti (god skip challenges) times
        /// the overflow boost and space dim crystal power multipliers.
        /// </summary>
        public void SetCrystalPowerMulti(GameState state)
        {
            CrystalPowerMultiTotal = CrystalPowerMulti * state.OverflowBoost.CrystalPowerMultiTotal * state.SpaceDim.MultiCrystalPower;
        }

        /// <summary>
        /// Keeps the god power boni and bought upgrades within their limits.
        /// </summary>
        public void CheckGPBoniValues()
        {
            if (GodPower < 0) GodPower = 0;
            BSFromGP = BSFromGP.MinMax(0, double.MaxValue);
            CSFromGP = CSFromGP.MinMax(0, double.MaxValue);
            creationCountBoni = creationCountBoni.MinMax(0, double.MaxValue);
            AutoBuyCostReduction = AutoBuyCostReduction.MinMax(0, 20);
            CrystalPowerMulti = CrystalPowerMulti.MinMax(1, 2);
            MaxCrystals = MaxCrystals.MinMax(4, 6);
            MaxEquipSlots = MaxEquipSlots.MinMax(50, double.MaxValue);
            MaxPetTeams = MaxPetTeams.MinMax(1, double.MaxValue);
            PetDungeonItemSlots = PetDungeonItemSlots.MinMax(4, 8);
            PetDungeonDropBonus = PetDungeonDropBonus.MinMax(0, 50);
            PetDungeonExpBonus = PetDungeonExpBonus.MinMax(0, 50);
            PetDungeonCraftingBonus = PetDungeonCraftingBonus.MinMax(0, 25);
            CampaignExpBoost = CampaignExpBoost.MinMax(0, 100);
        }

        /// <summary>
        /// A god power reset challenge starts with a new Premium that takes over from the old one
        /// only the items, timers and bought upgrades; god power and everything bought with it
        /// start from nothing. Improved next at stays only with the challenge upgrade.
        /// </summary>
        public void AddPremiumWhenStartChallenge(Premium old)
        {
            CopyKeptValues(old);
            CrystalPowerMulti = old.CrystalPowerMulti;
            ImprovedNextAt = old.ChallengeImprovedNextAt && old.ImprovedNextAt;
        }

        /// <summary>
        /// After a god power reset challenge the Premium from before it is restored and takes over
        /// from the challenge's Premium the items, timers, bought upgrades and what was bought
        /// with money; with addGodPower also the god power left at its end.
        /// </summary>
        public void AddPremiumAfterChallenge(Premium challenge, bool addGodPower)
        {
            bool improvedNextAt = ImprovedNextAt || challenge.ImprovedNextAt;
            CopyKeptValues(challenge);
            ImprovedNextAt = improvedNextAt;
            GodPowerBought += challenge.GodPowerBought;
            DollarsPurchaseValue += challenge.DollarsPurchaseValue;
            HasPurchasedGodPowerOnce = HasPurchasedGodPowerOnce || challenge.HasPurchasedGodPowerOnce;
            if (addGodPower)
            {
                GodPower += challenge.GodPower;
            }
        }

        private void CopyKeptValues(Premium from)
        {
            TotalItemsBought = from.TotalItemsBought;
            GodlyLiquidCount = from.GodlyLiquidCount;
            ChakraPillCount = from.ChakraPillCount;
            UltimateShadowSummonCount = from.UltimateShadowSummonCount;
            GodlyLiquidDuration = from.GodlyLiquidDuration;
            ChakraPillDuration = from.ChakraPillDuration;
            GodlyLiquidV2Count = from.GodlyLiquidV2Count;
            GodlyLiquidV2InUse = from.GodlyLiquidV2InUse;
            ChakraPillV2Count = from.ChakraPillV2Count;
            ChakraPillV2InUse = from.ChakraPillV2InUse;
            LuckyDraws = new CDouble(from.LuckyDraws.Double);
            DrawsUsedSinceFreeDraw = from.DrawsUsedSinceFreeDraw;
            TimeForNextLuckyDraw = new CDouble(from.TimeForNextLuckyDraw.Double);
            DailyPackDays = new CDouble(from.DailyPackDays.Double);
            TimeForNextDailyPack = from.TimeForNextDailyPack;
            DailyAdPacks = new CDouble(from.DailyAdPacks.Double);
            TimeForNextAdPack = new CDouble(from.TimeForNextAdPack.Double);
            TotalMightIsUnlocked = from.TotalMightIsUnlocked;
            ChallengeImprovedNextAt = from.ChallengeImprovedNextAt;
            HasGPResetTBS = from.HasGPResetTBS;
            HasCrystalImprovement = from.HasCrystalImprovement;
            MaxCrystals = new CDouble(from.MaxCrystals.Double);
            PetToken = new CDouble(from.PetToken.Double);
            BoughtLimitedPetToken = from.BoughtLimitedPetToken;
            ClassChangeToken = new CDouble(from.ClassChangeToken.Double);
            EvoToken = new CDouble(from.EvoToken.Double);
            PetFoodAfterRebirth = from.PetFoodAfterRebirth;
            HasPetHalfStats = from.HasPetHalfStats;
            HasCustomHalfStats = from.HasCustomHalfStats;
            HasImprovedCampaigns = from.HasImprovedCampaigns;
            HasInfinityRepeat = from.HasInfinityRepeat;
            HasUnlimitedGenderChange = from.HasUnlimitedGenderChange;
            MaxEquipSlots = new CDouble(from.MaxEquipSlots.Double);
            MaxPetTeams = new CDouble(from.MaxPetTeams.Double);
            PetDungeonDropBonus = new CDouble(from.PetDungeonDropBonus.Double);
            PetDungeonExpBonus = new CDouble(from.PetDungeonExpBonus.Double);
            PetDungeonCraftingBonus = new CDouble(from.PetDungeonCraftingBonus.Double);
            PetDungeonItemSlots = new CDouble(from.PetDungeonItemSlots.Double);
            CampaignExpBoost = new CDouble(from.CampaignExpBoost.Double);
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", TotalItemsBought);
            sb.AppendValue("b", GodlyLiquidCount);
            sb.AppendValue("c", ChakraPillCount);
            sb.AppendValue("d", UltimateShadowSummonCount);
            sb.AppendValue("e", GodlyLiquidDuration);
            sb.AppendValue("f", ChakraPillDuration);
            sb.AppendValue("g", GodlyLiquidV2Count);
            sb.AppendValue("h", GodlyLiquidV2InUse);
            sb.AppendValue("i", ChakraPillV2Count);
            sb.AppendValue("j", ChakraPillV2InUse);
            sb.AppendValue("k", LuckyDraws.Serialize());
            sb.AppendValue("l", DrawsUsedSinceFreeDraw);
            sb.AppendValue("m", TimeForNextLuckyDraw.Serialize());
            sb.AppendValue("n", DailyPackDays.Serialize());
            sb.AppendValue("o", TimeForNextDailyPack);
            sb.AppendValue("p", DailyAdPacks.Serialize());
            sb.AppendValue("q", TimeForNextAdPack.Serialize());
            sb.AppendValue("r", GodPower);
            sb.AppendValue("s", GodPowerBought);
            sb.AppendValue("t", TotalGodPowerSpent);
            sb.AppendValue("u", GodPowerFromMilestones.Serialize());
            sb.AppendValue("v", GodPowerSinceRebirthFromDungeons.Serialize());
            sb.AppendValue("w", GodPowerSinceRebirthWithoutDungeons.Serialize());
            sb.AppendValue("x", DollarsPurchaseValue.Serialize());
            sb.AppendValue("y", HasPurchasedGodPowerOnce);
            sb.AppendValue("z", BSFromGP.Serialize());
            sb.AppendValue("aa", CSFromGP.Serialize());
            sb.AppendValue("ab", creationCountBoni.Serialize());
            sb.AppendValue("ac", AutoBuyCostReduction.Serialize());
            sb.AppendValue("ad", TotalMight.Serialize());
            sb.AppendValue("ae", TotalMightIsUnlocked);
            sb.AppendValue("af", ImprovedNextAt);
            sb.AppendValue("ag", ChallengeImprovedNextAt);
            sb.AppendValue("ah", HasGPResetTBS);
            sb.AppendValue("ai", CrystalPower.Serialize());
            sb.AppendValue("aj", CrystalPowerMulti.Serialize());
            sb.AppendValue("ak", HasCrystalImprovement);
            sb.AppendValue("al", MaxCrystals.Serialize());
            sb.AppendValue("am", PetToken.Serialize());
            sb.AppendValue("an", BoughtLimitedPetToken);
            sb.AppendValue("ao", ClassChangeToken.Serialize());
            sb.AppendValue("ap", EvoToken.Serialize());
            sb.AppendValue("aq", PetFoodAfterRebirth);
            sb.AppendValue("ar", HasPetHalfStats);
            sb.AppendValue("as", HasCustomHalfStats);
            sb.AppendValue("at", HasImprovedCampaigns);
            sb.AppendValue("au", HasInfinityRepeat);
            sb.AppendValue("av", HasUnlimitedGenderChange);
            sb.AppendValue("aw", MaxEquipSlots.Serialize());
            sb.AppendValue("ax", MaxPetTeams.Serialize());
            sb.AppendValue("ay", PetDungeonDropBonus.Serialize());
            sb.AppendValue("az", PetDungeonExpBonus.Serialize());
            sb.AppendValue("ba", PetDungeonCraftingBonus.Serialize());
            sb.AppendValue("bb", PetDungeonItemSlots.Serialize());
            sb.AppendValue("bc", CampaignExpBoost.Serialize());
            return sb.ToString().ToBase64("Premium");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Premium");
            TotalItemsBought = parts.getIntFromParts("a");
            GodlyLiquidCount = parts.getIntFromParts("b");
            ChakraPillCount = parts.getIntFromParts("c");
            UltimateShadowSummonCount = parts.getIntFromParts("d");
            GodlyLiquidDuration = parts.getStringFromParts("e").StringToLong();
            ChakraPillDuration = parts.getStringFromParts("f").StringToLong();
            GodlyLiquidV2Count = parts.getIntFromParts("g");
            GodlyLiquidV2InUse = parts.getBoolFromParts("h");
            ChakraPillV2Count = parts.getIntFromParts("i");
            ChakraPillV2InUse = parts.getBoolFromParts("j");
            LuckyDraws = parts.getCDoubleFromParts("k");
            DrawsUsedSinceFreeDraw = parts.getIntFromParts("l");
            TimeForNextLuckyDraw = parts.getCDoubleFromParts("m");
            DailyPackDays = parts.getCDoubleFromParts("n");
            TimeForNextDailyPack = parts.getStringFromParts("o").StringToLong();
            DailyAdPacks = parts.getCDoubleFromParts("p");
            TimeForNextAdPack = parts.getCDoubleFromParts("q");
            GodPower = parts.getIntFromParts("r");
            GodPowerBought = parts.getIntFromParts("s");
            TotalGodPowerSpent = parts.getStringFromParts("t").StringToLong();
            GodPowerFromMilestones = parts.getCDoubleFromParts("u");
            GodPowerSinceRebirthFromDungeons = parts.getCDoubleFromParts("v");
            GodPowerSinceRebirthWithoutDungeons = parts.getCDoubleFromParts("w");
            DollarsPurchaseValue = parts.getCDoubleFromParts("x");
            HasPurchasedGodPowerOnce = parts.getBoolFromParts("y");
            BSFromGP = parts.getCDoubleFromParts("z");
            CSFromGP = parts.getCDoubleFromParts("aa");
            creationCountBoni = parts.getCDoubleFromParts("ab");
            AutoBuyCostReduction = parts.getCDoubleFromParts("ac");
            TotalMight = parts.getCDoubleFromParts("ad");
            TotalMightIsUnlocked = parts.getBoolFromParts("ae");
            ImprovedNextAt = parts.getBoolFromParts("af");
            ChallengeImprovedNextAt = parts.getBoolFromParts("ag");
            HasGPResetTBS = parts.getBoolFromParts("ah");
            CrystalPower = parts.getCDoubleFromParts("ai");
            CrystalPowerMulti = parts.getCDoubleFromParts("aj");
            HasCrystalImprovement = parts.getBoolFromParts("ak");
            MaxCrystals = parts.getCDoubleFromParts("al");
            PetToken = parts.getCDoubleFromParts("am");
            BoughtLimitedPetToken = parts.getBoolFromParts("an");
            ClassChangeToken = parts.getCDoubleFromParts("ao");
            EvoToken = parts.getCDoubleFromParts("ap");
            PetFoodAfterRebirth = parts.getBoolFromParts("aq");
            HasPetHalfStats = parts.getBoolFromParts("ar");
            HasCustomHalfStats = parts.getBoolFromParts("as");
            HasImprovedCampaigns = parts.getBoolFromParts("at");
            HasInfinityRepeat = parts.getBoolFromParts("au");
            HasUnlimitedGenderChange = parts.getBoolFromParts("av");
            MaxEquipSlots = parts.getCDoubleFromParts("aw");
            MaxPetTeams = parts.getCDoubleFromParts("ax");
            PetDungeonDropBonus = parts.getCDoubleFromParts("ay");
            PetDungeonExpBonus = parts.getCDoubleFromParts("az");
            PetDungeonCraftingBonus = parts.getCDoubleFromParts("ba");
            PetDungeonItemSlots = parts.getCDoubleFromParts("bb");
            CampaignExpBoost = parts.getCDoubleFromParts("bc");
            CheckGPBoniValues();
        }
    }
}
