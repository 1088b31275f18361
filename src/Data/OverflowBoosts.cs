/*
 * Stores how many of each overflow-point boost has been bought, as base values that start at fixed
 * floors and move by 1 or 0.01 per purchase. BuyOverflowBoost prices a purchase with GetCost, adds
 * the price to the game statistics' spent points and raises or lowers one base value. The *Total
 * properties then add the bonuses from SetUCCBonus and SetCPBonusUnicorn, which are not
 * serialized, so they stay at 0 on a freshly built instance until those setters run. Serialize and
 * Deserialize round-trip the base values through keyed base64 text, and Deserialize ends with
 * CheckMinValues. GetDescription and GetValueText supply the display texts for each Overflows
 * entry.
 */
using System.Linq;
using System.Text;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class OverflowBoosts : Serializer
    {
        /// <summary>
        /// Bonus from finished ultimate challenges, set by SetUCCBonus. Each point adds 1 to the
        /// count totals and to HPRegenTotal, adds 0.01 to the multiplier totals and takes 1 off
        /// MightV2AutokillTotal.
        /// </summary>
        public CDouble UCCBonus = 0;
        
        //actual overflow point boosts
        public CDouble MaxBlackHoles = 40;
        /// <summary>
        /// Most of these starting values are the floors CheckMinValues restores. GetCost subtracts
        /// an offset just below each start, so the first purchase of each boost costs one price
        /// step.
        /// </summary>
        public CDouble MaxBlackHoleUpgrades = 50;
        public CDouble GemCap = 15;
        public CDouble GemGainMulti = 1;
        /// <summary>
        /// Unlike the other boosts, this value falls with each purchase.
        /// </summary>
        public CDouble MightV2Autokill = 250;
        /// <summary>
        /// Holds whole percentage points rather than a factor, which is why GetValueText shows 100
        /// + HPRegenTotal.
        /// </summary>
        public CDouble HPRegen = 0;
        public CDouble CrystalPowerMulti = 1;
        public CDouble LightClones = 0;
        public CDouble CreationStatMulti = 1;
        public CDouble PowersurgeMulti = 1;
        public CDouble CCMulti = 1;
        public CDouble MightSpeedMulti = 1;
        public CDouble StatsMulti = 1;
        /// <summary>
        /// Starts at 0 rather than 1, so the value is the added fraction alone: three purchases
        /// give 0.03, which GetValueText shows as 3%.
        /// </summary>
        public CDouble SpaceDimMulti = 0;

        /// <summary>
        /// Crystal power fraction from the unicorn pet's dungeon class level, set by
        /// SetCPBonusUnicorn and added only to CrystalPowerMultiTotal.
        /// </summary>
        public CDouble CPBonusUnicorn = 0;

        public OverflowBoosts() { }

        /// <summary>
        /// Builds an instance directly from text produced by Serialize.
        /// </summary>
        public OverflowBoosts(string base64String)
        {
            Deserialize(base64String);
        }
        
        public string Serialize()
        {
            // Each base value goes under a one-letter key, and Deserialize reads the same letters,
            // so a key can only be changed if both methods change together. UCCBonus and
            // CPBonusUnicorn are not written.
            var build = new StringBuilder();
            build.AppendValue("a", MaxBlackHoles.Serialize());
            build.AppendValue("b", MaxBlackHoleUpgrades.Serialize());
            build.AppendValue("c", GemCap.Serialize());
            build.AppendValue("d", GemGainMulti.Serialize());
            build.AppendValue("e", MightV2Autokill.Serialize());
            build.AppendValue("f", HPRegen.Serialize());
            build.AppendValue("g", CrystalPowerMulti.Serialize());
            build.AppendValue("h", LightClones.Serialize());
            build.AppendValue("i", CreationStatMulti.Serialize());
            build.AppendValue("j", PowersurgeMulti.Serialize());
            build.AppendValue("k", CCMulti.Serialize());
            build.AppendValue("l", MightSpeedMulti.Serialize());
            build.AppendValue("m", StatsMulti.Serialize());
            build.AppendValue("n", SpaceDimMulti.Serialize());
            // The same "OverflowBoosts" label is passed to StringPartsFromBase64 in Deserialize.
            return build.ToString().ToBase64("OverflowBoosts");
        }
        
        public void Deserialize(string base64String)
        {
            if(string.IsNullOrEmpty(base64String)) Log.Error("OverflowBoosts.Deserialize with empty value!");
            
            var parts = base64String.StringPartsFromBase64("OverflowBoosts");
            MaxBlackHoles = parts.getCDoubleFromParts("a");
            MaxBlackHoleUpgrades = parts.getCDoubleFromParts("b");
            GemCap = parts.getCDoubleFromParts("c");
            GemGainMulti = parts.getCDoubleFromParts("d");
            MightV2Autokill = parts.getCDoubleFromParts("e");
            HPRegen = parts.getCDoubleFromParts("f");
            CrystalPowerMulti = parts.getCDoubleFromParts("g");
            LightClones = parts.getCDoubleFromParts("h");
            CreationStatMulti = parts.getCDoubleFromParts("i");
            PowersurgeMulti = parts.getCDoubleFromParts("j");
            CCMulti = parts.getCDoubleFromParts("k");
            MightSpeedMulti = parts.getCDoubleFromParts("l");
            StatsMulti = parts.getCDoubleFromParts("m");
            SpaceDimMulti = parts.getCDoubleFromParts("n");

            // Runs last, so any loaded value below its floor is raised back to its starting value
            // before totals or costs read it.
            CheckMinValues();
        }

        /// <summary>
        /// Totals combine the stored purchases with UCCBonus while the stored fields stay
        /// purchase-only, so GetCost ignores the bonus. With UCCBonus 3, MaxBlackHolesTotal starts
        /// at 40 + 3 = 43, and GemGainMulti 1.02 gives a GemGainMultiTotal of 1.05.
        /// </summary>
        public CDouble MaxBlackHolesTotal => MaxBlackHoles + UCCBonus;
        public CDouble MaxBlackHoleUpgradesTotal => MaxBlackHoleUpgrades + UCCBonus;
        public CDouble GemCapTotal => GemCap + UCCBonus;
        public CDouble GemGainMultiTotal => GemGainMulti + UCCBonus * 0.01;
        /// <summary>
        /// Subtracts because a lower value means fewer might levels are needed: 245 stored with
        /// UCCBonus 4 gives 241.
        /// </summary>
        public CDouble MightV2AutokillTotal => MightV2Autokill - UCCBonus;
        public CDouble HPRegenTotal => HPRegen + UCCBonus * 1;
        /// <summary>
        /// Also adds CPBonusUnicorn: for example 1.02 + 0.02 + 0.15 = 1.19.
        /// </summary>
        public CDouble CrystalPowerMultiTotal => CrystalPowerMulti + UCCBonus * 0.01 + CPBonusUnicorn;
        public CDouble CreationStatMultiTotal => CreationStatMulti + UCCBonus * 0.01;
        public CDouble PowersurgeMultiTotal => PowersurgeMulti + UCCBonus * 0.01;
        public CDouble CCMultiTotal => CCMulti + UCCBonus * 0.01;
        public CDouble MightSpeedMultiTotal => MightSpeedMulti + UCCBonus * 0.01;
        public CDouble StatMultiTotal => StatsMulti + UCCBonus * 0.01;
        public CDouble SpaceDimMultiTotal => SpaceDimMulti + UCCBonus * 0.01;

        /// <summary>
        /// HPRegen, LightClones and SpaceDimMulti have no floor here. MightV2Autokill is reset only
        /// when it is exactly 0, since purchases lower it below its starting value.
        /// </summary>
        public void CheckMinValues()
        {
            if(MaxBlackHoles < 40) MaxBlackHoles = 40;
            if(MaxBlackHoleUpgrades < 50) MaxBlackHoleUpgrades = 50;
            if(GemCap < 15) GemCap = 15;
            if(GemGainMulti < 1) GemGainMulti = 1;
            if(MightV2Autokill == 0) MightV2Autokill = 250;
            if(CrystalPowerMulti < 1) CrystalPowerMulti = 1;
            if(CreationStatMulti < 1) CreationStatMulti = 1;
            if(PowersurgeMulti < 1) PowersurgeMulti = 1;
            if(CCMulti < 1) CCMulti = 1;
            if(MightSpeedMulti < 1) MightSpeedMulti = 1;
            if(StatsMulti < 1) StatsMulti = 1;
        }

        /// <summary>
        /// Below 50 finished the bonus is 0. From 50 on it grows by 1 for every 5 more, so 60
        /// finished gives (60 - 50) / 5 = 2. The value is recomputed only when this method runs.
        /// </summary>
        public void SetUCCBonus(GameState state)
        {
            if(state.Statistic.UltimateChallengeChallengesFinished < 50)
                UCCBonus = 0;
            else UCCBonus = ((state.Statistic.UltimateChallengeChallengesFinished.ToInt() - 50) / 5);
        }

        /// <summary>
        /// Halves the unicorn's dungeon class level, passes it through MinMax(0, 25) and divides by
        /// 100. Level 30 gives 15, then 0.15 added to the crystal power total. GetDescription shows
        /// the same halved figure as a percentage.
        /// </summary>
        public void SetCPBonusUnicorn(Pet unicorn)
        {
            CPBonusUnicorn = (unicorn.Dungeon.Class.Level / 2).MinMax(0, 25) / 100;
        }

        /// <summary>
        /// Returns fixed explanatory text for each boost type, and an empty string for any other
        /// type.
        /// </summary>
        public string GetDescription(Overflows type)
        {
            switch(type)
            {
                case Overflows.BlackHole:
                    return "Increases the maximum number of Black Holes which can give you passive GP generation by 1 (this increase only does something if you have maxed BHCs).";
                
                case Overflows.BlackHoleUpgrade:
                    return "Increases the number of Black Hole Upgrades which give you God Power after rebirthing by 1.";
                
                case Overflows.GemCap:
                    return "Increases the level cap of gems.";
                
                case Overflows.GemGain:
                    return "Increases the gems you gain from Challenge Dungeons by 1%";
                
                case Overflows.V2AutoKillMight:
                    return "Decreases the might levels you need for UBV2 autokills by 1 per tier (requires autokill enabled, capped at 50).";
                
                case Overflows.HpRegen:
                    return "Increases HP recovery by 1%";
                
                case Overflows.CrystalPower:
                    var desc = "Increases the boost from Crystal Power by 1%";
                    // The unicorn line is appended only when game state exists and the unicorn's
                    // class level is above 0.
                    if (App.State != null)
                    {
                        var unicorn = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Unicorn);
                        if (unicorn.Dungeon.Class.Level > 0)
                        {
                            desc += $"\nUnicorn bonus: {((unicorn.Dungeon.Class.Level / 2).MinMax(0, 25)).ToGuiText(false, 2)}%";
                        }
                    }

                    return desc;
                
                case Overflows.SpaceDim:
                    return "Increases the level speed of SpaceDim elements by 1%. The boost is additive with RTI. See the statistics-other page for the total value. This shows only the % it adds from Overflow Points.";
                
                case Overflows.CreationStat:
                    return "Increases the creation speed you get from the creation stat by 1%";
                
                case Overflows.Powersurge:
                    return "Increases the stats you get, and the clones you need for powersurge by 1%.";
                
                case Overflows.CreationCount:
                    return "Multiplies your Creation Count with 1% (doesn't work in gp reset challenges or OCCCs)";
                
                case Overflows.MightSpeed:
                    return "Multiplies your Might training speed with 1%.";
                
                case Overflows.StatsMulti:
                    return "Multiplies your Physical, Mystic, Battle and Creating by 1%.";
                
                default: return "";
            }
        }

        /// <summary>
        /// Formats the current total: counts as plain numbers, and multipliers times 100 with a
        /// percent sign, so a GemGainMultiTotal of 1.05 shows as "105%". Other types give an empty
        /// string.
        /// </summary>
        public string GetValueText(Overflows type)
        {
            switch (type)
            {
                case Overflows.BlackHole:
                    return MaxBlackHolesTotal.GuiText;
                
                case Overflows.BlackHoleUpgrade:
                    return MaxBlackHoleUpgradesTotal.GuiText;
                
                case Overflows.GemCap:
                    return GemCapTotal.GuiText;
                
                case Overflows.GemGain:
                    return (GemGainMultiTotal * 100).GuiText + "%";
                
                case Overflows.V2AutoKillMight:
                    return MightV2AutokillTotal.GuiText;
                
                case Overflows.HpRegen:
                    // Because HPRegen holds percentage points, it is added to 100 instead of
                    // multiplied: 3 shows as "103%".
                    return (100 + HPRegenTotal).GuiText + "%";
                
                case Overflows.CrystalPower:
                    return (CrystalPowerMultiTotal * 100).GuiText + "%";
                
                case Overflows.SpaceDim:
                    return (SpaceDimMultiTotal * 100).GuiText + "%";
                
                case Overflows.CreationStat:
                    return (CreationStatMultiTotal * 100).GuiText + "%";
                
                case Overflows.Powersurge:
                    return (PowersurgeMultiTotal * 100).GuiText + "%";
                
                case Overflows.CreationCount:
                    return (CCMultiTotal * 100).GuiText + "%";
                
                case Overflows.MightSpeed:
                    return (MightSpeedMultiTotal * 100).GuiText + "%";
                
                case Overflows.StatsMulti:
                    return (StatMultiTotal * 100).GuiText + "%";
                
                default: return "";
            }
        }

        /// <summary>
        /// Prices grow linearly with the purchases already made and use the stored fields, so
        /// UCCBonus never changes them. Types without a case cost 99999.
        /// </summary>
        public CDouble GetCost(Overflows type)
        {
            var default_ = new CDouble(99999);
            switch (type)
            {
                case Overflows.BlackHole:
                    // At the start 40 gives (40 - 39) * 15 = 15; after one purchase 41 gives 30.
                    return (MaxBlackHoles - 39) * 15;
                
                case Overflows.BlackHoleUpgrade:
                    return (MaxBlackHoleUpgrades - 49) * 7;
                
                case Overflows.GemCap:
                    return (GemCap - 14) * 3500;
                
                case Overflows.GemGain:
                    // The 0.99 offset makes 1.00 cost 0.01 * 700 = 7, and 1.01 cost 14.
                    return (GemGainMulti - 0.99) * 700;
                
                case Overflows.V2AutoKillMight:
                    // The subtraction is reversed because the value falls: 250 gives (251 - 250) *
                    // 3 = 3, and 249 gives 6.
                    return (251 - MightV2Autokill) * 3;
                
                case Overflows.HpRegen:
                    // 0 purchases cost 10, 1 costs 20.
                    return 10 * (1 + HPRegen);
                
                case Overflows.CrystalPower:
                    return (CrystalPowerMulti - 0.99) * 700;
                
                case Overflows.SpaceDim:
                    // Starts from 0, so the first purchase costs 0.01 * 3000 = 30.
                    return (SpaceDimMulti + 0.01) * 3000;
                
                case Overflows.CreationStat:
                    return (CreationStatMulti - 0.99) * 2000;
                
                case Overflows.Powersurge:
                    return (PowersurgeMulti - 0.99) * 400;
                
                case Overflows.CreationCount:
                    return (CCMulti - 0.99) * 3000;
                
                case Overflows.MightSpeed:
                    return (MightSpeedMulti - 0.99) * 3000;
                
                case Overflows.StatsMulti:
                    return (StatsMulti - 0.99) * 1000;
                
                default: return default_;
            }
        }

        /// <summary>
        /// Takes back a tenth of the spent points, scaled by the base's share of all overflow
        /// points, from the base total. With 200 spent, a base of 800 and a total of 1000, the
        /// share is 0.8, so 200 * 0.1 * 0.8 = 16 and the base becomes 784.
        /// </summary>
        public void ResetOverflowBoosts(GameState state)
        {
            var previousPercentage = state.Statistic.TotalOverflowPointsBase / state.Statistic.TotalOverflowPoints();
            
            var newGoverness = (state.Statistic.OverflowPointsSpent * 0.1 * previousPercentage).Rounded;
            state.Statistic.TotalOverflowPointsBase -= newGoverness;
            
            state.Statistic.OverflowPointsSpent = 0;
            // The state then refers to a new instance at the floors, with UCCBonus and
            // CPBonusUnicorn at 0. The instance this method ran on is no longer the state's.
            state.OverflowBoost = new OverflowBoosts();
        }

        public void BuyOverflowBoost(Overflows type, GameState state)
        {
            var cost = GetCost(type);
            // If the available points are short, only a toast is shown and nothing changes.
            if (state.Statistic.OverFlowPoints() < cost)
            {
                GuiBase.ShowToast("You don't have enough overflow points!");
                return;
            }

            // The spend is recorded at the price of the current level, computed before the value
            // moves.
            state.Statistic.OverflowPointsSpent += cost;
            switch (type)
            {
                case Overflows.BlackHole:
                    MaxBlackHoles++;
                    // The state's black hole GP rate is recomputed as soon as the cap changes.
                    state.SetBHGPHour();
                    GuiBase.ShowToast("The maximum passive effect from black holes is now reached at " + MaxBlackHolesTotal.GuiText + "!");
                    break;
                
                case Overflows.BlackHoleUpgrade:
                    MaxBlackHoleUpgrades++;
                    GuiBase.ShowToast("The maximum black hole upgrades who give you god power after rebirthing is now " + MaxBlackHoleUpgradesTotal.GuiText + "!");
                    break;
                
                case Overflows.GemCap:
                    GemCap++;
                    GuiBase.ShowToast("You can now upgrade your gems up to level " + GemCapTotal.GuiText + "!");
                    break;
                case Overflows.GemGain:
                    GemGainMulti += 0.01;
                    // 100 + (total - 1) * 100 equals total * 100, so 1.04 shows as 104%.
                    GuiBase.ShowToast("You will now receive " + (100 + (GemGainMultiTotal - 1) * 100).GuiText + "% gems from challenge dungeons!");
                    break;
                
                case Overflows.V2AutoKillMight:
                    MightV2Autokill--;
                    GuiBase.ShowToast("Now you only need " + MightV2AutokillTotal.GuiText + " levels per tier to auto kill UBV2s!");
                    break;
                
                case Overflows.HpRegen:
                    HPRegen++;
                    GuiBase.ShowToast("Your HP regen from Overflow points is now " + HPRegenTotal.GuiText + "%!");
                    break;
                
                case Overflows.CrystalPower:
                    CrystalPowerMulti += 0.01;
                    // Refreshes the premium crystal power multiplier through App.State rather than
                    // the state argument.
                    App.State.PremiumBoni.SetCrystalPowerMulti(App.State);
                    GuiBase.ShowToast("Your crystal power has now " + (100 + (CrystalPowerMultiTotal - 1) * 100).GuiText + "% effectiveness!");
                    break;
                
                case Overflows.SpaceDim:
                    SpaceDimMulti += 0.01;
                    GuiBase.ShowToast("Your SpaceDim elements will level 1% faster!");
                    break;
                
                case Overflows.CreationStat:
                    CreationStatMulti += 0.01;
                    GuiBase.ShowToast("You will now receive " + (100 + (CreationStatMultiTotal - 1) * 100).GuiText + "% creating speed from creation stat!");
                    break;
                
                case Overflows.Powersurge:
                    PowersurgeMulti += 0.01;
                    // The stats figure uses the total including UCCBonus, but the clone figure
                    // uses the stored PowersurgeMulti alone. With 1.05 stored and UCCBonus 2, the
                    // toast shows 107% stats and 105% clones.
                    GuiBase.ShowToast("You will now receive " + (100 + (PowersurgeMultiTotal - 1) * 100).GuiText + "% stats from powersurge and need " + (100 + (PowersurgeMulti - 1) * 100).GuiText + "% clones to cap it!");
                    break;
                
                case Overflows.CreationCount:
                    CCMulti += 0.01;
                    GuiBase.ShowToast("Your creating count from Overflow Points is now " + (100 + (CCMultiTotal - 1) * 100).GuiText + "%!");
                    break;
                
                case Overflows.MightSpeed:
                    MightSpeedMulti += 0.01;
                    GuiBase.ShowToast("Your might training speed from Overflow Points is now " + (100 + (MightSpeedMultiTotal - 1) * 100).GuiText + "%!");
                    break;
                
                case Overflows.StatsMulti:
                    StatsMulti += 0.01;
                    GuiBase.ShowToast("Your stats multi from Overflow Points is now " + (100 + (StatMultiTotal - 1) * 100).GuiText + "%!");
                    break;
            }
        }
    }
}
