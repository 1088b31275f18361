using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Dungeons
{
    public partial class Crafting
    {
        /// <summary>
        /// Element materials by rank, indexed by Elements: Neutral, Fire, Water, Earth, Wind.
        /// </summary>
        private static readonly Items[] BasicMaterials = { Items.IronOre, Items.HotStone, Items.IceBlock, Items.Wood, Items.Feather };
        private static readonly Items[] RefinedMaterials = { Items.IronBar, Items.FireStone, Items.NevermeltingIce, Items.SpecialWood, Items.BoundFeathers };
        private static readonly Items[] MagicMaterials = { Items.MagicOre, Items.MagicFireStone, Items.MagicIce, Items.MagicWood, Items.MagicFeather };
        private static readonly Items[] StoneMaterials = { Items.Mythril, Items.SunStone, Items.OceanStone, Items.JungleStone, Items.SkyStone };
        private static readonly Items[] BarMaterials = { Items.TitaniumBar, Items.InfernoBar, Items.TsunamiBar, Items.ForestBar, Items.HurricaneBar };

        private const long Hour = 3600000;

        /// <summary>
        /// Sets Name, BaseDescription, the base time in ms, ItemsNeeded and EquipNeeded for an
        /// equip job: forging CurrentEquipCrafting (UpgradeType None) or one step of Upgrade,
        /// Reforge, Enhance or Gemming on Equip. TotalCraftingTimeAuto is rebuilt here as the base
        /// time of the further auto steps, because Init divides it by the speed on every call.
        /// </summary>
        private void InitEquipForging(CDouble level, GameState state)
        {
            TotalCraftingTimeAuto = 0;

            PetEquip equip = Equip;
            if (UpgradeType == EquipUpgrades.None || Equip.Type == Equips.None)
            {
                equip = new PetEquip { Type = CurrentEquipCrafting };
                equip.Init();
            }
            int tier = equip.Tier.ToInt();
            if (tier < 1)
                tier = 1;
            int ele = MaterialIndex(equip.Element);
            string name = string.IsNullOrEmpty(equip.Name) ? Conv.SpaceBeforeUppercase(equip.Type.ToString(), false) : equip.Name;

            switch (UpgradeType)
            {
                case EquipUpgrades.Upgrade:
                {
                    int upgradeLevel = equip.UpgradeLevel.ToInt();
                    Name = name + " +" + (upgradeLevel + 1);
                    BaseDescription = "It is upgrading " + name + " from +" + upgradeLevel + " to +" + (upgradeLevel + 1) + ".";
                    TotalCraftingTime = UpgradeTime(tier, upgradeLevel);
                    ItemsNeeded.Add(new Item(UpgradeMaterial(tier, ele)) { Count = 2 + upgradeLevel });
                    ItemsNeeded.Add(new Item(tier < 3 ? Items.Whetstone : Items.SacredStone) { Count = 1 + upgradeLevel / 4 });
                    int maxLevel = equip.Type == Equips.CandyCane ? 25 : 20;
                    for (int step = upgradeLevel + 1; step < AutoUpgrade && step < maxLevel; step++)
                        TotalCraftingTimeAuto += UpgradeTime(tier, step);
                    break;
                }
                case EquipUpgrades.Reforge:
                {
                    int quality = (int)equip.Quality;
                    Name = name + " " + (Qualities)(quality + 1);
                    BaseDescription = "It is reforging " + name + " from " + equip.Quality + " to " + (Qualities)(quality + 1) + ".";
                    TotalCraftingTime = ReforgeTime(tier, quality);
                    ItemsNeeded.Add(new Item(UpgradeMaterial(tier, ele)) { Count = 2 * (1 + quality) });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = tier * (1 + quality) });
                    for (int step = quality + 1; step < AutoUpgrade && step < (int)Qualities.SSS; step++)
                        TotalCraftingTimeAuto += ReforgeTime(tier, step);
                    break;
                }
                case EquipUpgrades.Enhance:
                {
                    int enchants = equip.ElementEnhance.ToInt();
                    Name = name + " E" + (enchants + 1);
                    BaseDescription = "It is enchanting " + name + " from " + enchants + " to " + (enchants + 1) + " element enchants.";
                    TotalCraftingTime = EnhanceTime(tier, enchants);
                    ItemsNeeded.Add(new Item(Items.MagicHerb) { Count = 1 + enchants });
                    ItemsNeeded.Add(new Item(Items.HolyWater) { Count = tier });
                    for (int step = enchants + 1; step < AutoUpgrade && step < 20; step++)
                        TotalCraftingTimeAuto += EnhanceTime(tier, step);
                    break;
                }
                case EquipUpgrades.Gemming:
                    Name = name + " gem";
                    BaseDescription = "It is embedding a " + GemToAdd.Type + " gem lv " + GemToAdd.Level.GuiText + " into " + name + ".";
                    TotalCraftingTime = StepTime(tier) * (1 + GemToAdd.Level);
                    break;
                default:
                    Name = name;
                    BaseDescription = "It is forging " + name + ".";
                    InitForgeCosts(equip, tier, ele);
                    break;
            }
        }

        /// <summary>
        /// Forging: T1 takes basic materials, T2 to T5 refined, magic, bars and stones plus the
        /// equip of the tier below. Demonic, Divine, the robe, the celestial bow and tier-less
        /// extras need no base equip; the shroud takes the three sparks.
        /// </summary>
        private void InitForgeCosts(PetEquip equip, int tier, int ele)
        {
            long[] forgeHours = { 2, 8, 24, 72, 168 };
            TotalCraftingTime = forgeHours[System.Math.Min(tier, 5) - 1] * Hour;

            if (equip.Type == Equips.ShroudOfEnlightenment)
            {
                ItemsNeeded.Add(new Item(Items.SparkOfGenius) { Count = 1 });
                ItemsNeeded.Add(new Item(Items.SparkOfEmpathy) { Count = 1 });
                ItemsNeeded.Add(new Item(Items.SparkOfPassion) { Count = 1 });
                return;
            }

            switch (tier)
            {
                case 1:
                    ItemsNeeded.Add(new Item(BasicMaterials[ele]) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.Whetstone) { Count = 2 });
                    break;
                case 2:
                    ItemsNeeded.Add(new Item(RefinedMaterials[ele]) { Count = 10 });
                    ItemsNeeded.Add(new Item(BasicMaterials[ele]) { Count = 10 });
                    ItemsNeeded.Add(new Item(Items.Whetstone) { Count = 5 });
                    break;
                case 3:
                    ItemsNeeded.Add(new Item(MagicMaterials[ele]) { Count = 10 });
                    ItemsNeeded.Add(new Item(RefinedMaterials[ele]) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 5 });
                    break;
                case 4:
                    ItemsNeeded.Add(new Item(BarMaterials[ele]) { Count = 10 });
                    ItemsNeeded.Add(new Item(StoneMaterials[ele]) { Count = 5 });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 20 });
                    break;
                default:
                    ItemsNeeded.Add(new Item(BarMaterials[ele]) { Count = 20 });
                    ItemsNeeded.Add(new Item(StoneMaterials[ele]) { Count = 20 });
                    ItemsNeeded.Add(new Item(Items.SacredStone) { Count = 50 });
                    break;
            }

            if (equip.Type == Equips.DemonicArmor || equip.Type == Equips.DemonicSword || equip.Type == Equips.DemonicRing)
                ItemsNeeded.Add(new Item(Items.DemonicRune) { Count = 5 });
            if (equip.Type == Equips.DivineArmor || equip.Type == Equips.DivineBow || equip.Type == Equips.DivineRing)
                ItemsNeeded.Add(new Item(Items.HolyRune) { Count = 5 });

            Equips baseEquip = BaseEquipFor(equip.Type);
            if (baseEquip != Equips.None)
            {
                PetEquip needed = new PetEquip { Type = baseEquip };
                needed.Init();
                EquipNeeded.Add(needed);
            }
        }

        /// <summary>
        /// The equip consumed to forge type: the one a tier below in the same line, or None.
        /// </summary>
        private static Equips BaseEquipFor(Equips type)
        {
            // The lines from IronVest to BurstingKnives come in threes (tier 1, 2, 3).
            if (type >= Equips.IronVest && type <= Equips.BurstingKnives)
            {
                if (((int)type - (int)Equips.IronVest) % 3 == 0)
                    return Equips.None;
                return type - 1;
            }
            switch (type)
            {
                case Equips.MythrilArmor: return Equips.TitaniumArmor;
                case Equips.SunArmor: return Equips.InfernoArmor;
                case Equips.OceanArmor: return Equips.TsunamiArmor;
                case Equips.JungleArmor: return Equips.ForestArmor;
                case Equips.SkyArmor: return Equips.HurricaneArmor;
                case Equips.MythrilShield: return Equips.TitaniumSword;
                case Equips.SunSword: return Equips.InfernoSword;
                case Equips.OceanSpear: return Equips.TsunamiSpear;
                case Equips.JungleAxe: return Equips.ForestAxe;
                case Equips.SkyBow: return Equips.HurricaneBow;
                case Equips.MythrilRing: return Equips.TitaniumRing;
                case Equips.SunGloves: return Equips.InfernoGloves;
                case Equips.OceanNecklace: return Equips.TsunamiNecklace;
                case Equips.JungleBracelet: return Equips.ForestBracelet;
                case Equips.SkyRing: return Equips.HurricaneRing;
                case Equips.LegendaryHammer: return Equips.MagicHammer;
                case Equips.LegendaryStick: return Equips.MagicStick;
                case Equips.LegendaryPot: return Equips.MagicPot;
                case Equips.SoulSword: return Equips.EgoSword;
                case Equips.ExplodingKnives: return Equips.BurstingKnives;
                case Equips.ManaCape: return Equips.AlchemistCape;
            }
            return Equips.None;
        }

        private static int MaterialIndex(Elements element)
        {
            if (element == Elements.Fire || element == Elements.Water || element == Elements.Earth || element == Elements.Wind)
                return (int)element;
            return 0;
        }

        /// <summary>
        /// Upgrade and reforge material by tier: refined for T1, magic for T2, stones above.
        /// </summary>
        private static Items UpgradeMaterial(int tier, int ele)
        {
            if (tier <= 1)
                return RefinedMaterials[ele];
            if (tier == 2)
                return MagicMaterials[ele];
            return StoneMaterials[ele];
        }

        /// <summary>
        /// Base time of one improvement step: half an hour at T1, doubling with each tier.
        /// </summary>
        private static CDouble StepTime(int tier)
        {
            return Hour / 2 * System.Math.Pow(2, System.Math.Min(tier, 5) - 1);
        }

        private static CDouble UpgradeTime(int tier, int fromLevel)
        {
            return StepTime(tier) * (1 + fromLevel / 2d);
        }

        private static CDouble ReforgeTime(int tier, int fromQuality)
        {
            return StepTime(tier) * 2 * (1 + fromQuality);
        }

        private static CDouble EnhanceTime(int tier, int fromEnchants)
        {
            return StepTime(tier) * (1 + fromEnchants / 2d);
        }

        /// <summary>
        /// Applies the finished step (forge, upgrade, reforge, enchant or gem), puts the equip
        /// back into PetEquips and, unless isAuto, back on Owner. Grants the crafter's class exp
        /// into text, removes this job and frees the crafter. Without isAuto the head of the
        /// crafter's queue starts; an auto step leaves that to AutoStartNewCrafting.
        /// </summary>
        public PetEquip FinishEquipCrafting(GameState state, Pet crafter, ref string text, bool isAuto = false)
        {
            if (crafter == null)
                crafter = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Crafter);

            PetEquip result = Equip;
            List<PetEquip> results = new List<PetEquip>();
            switch (UpgradeType)
            {
                case EquipUpgrades.Upgrade:
                    Equip.UpgradeLevel += 1;
                    Equip.MinorUpgrade();
                    break;
                case EquipUpgrades.Reforge:
                    Equip.Reforge();
                    break;
                case EquipUpgrades.Enhance:
                    Equip.ApplyUpgrades(EquipUpgrades.Enhance, true);
                    break;
                case EquipUpgrades.Gemming:
                    if (GemToAdd.Level > 0)
                    {
                        Equip.GemElement = GemToAdd.Type;
                        Equip.GemLevel = GemToAdd.Level;
                        Equip.Gem = null;
                        Equip.Init();
                    }
                    GemToAdd = new Gem();
                    break;
                default:
                    int count = Count.ToInt() < 1 ? 1 : Count.ToInt();
                    for (int i = 0; i < count; i++)
                        results.Add(ForgeOne(state, crafter));
                    result = results[0];
                    break;
            }
            if (results.Count == 0)
                results.Add(result);

            ItemsInUse = new List<Item>();
            EquipInUse = new List<PetEquip>();

            Pet owner = Owner == PetType.None ? null : state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == Owner);
            foreach (PetEquip finished in results)
            {
                finished.IsInCrafting = false;
                if (!state.Ext.PetEquips.Contains(finished))
                    state.Ext.PetEquips.Add(finished);
            }
            if (owner != null && !isAuto)
                owner.Dungeon.SetEquip(state, owner, result, true, true, 1);

            text = "";
            if (crafter != null)
            {
                crafter.SetCraftingExpPerHour(state);
                CDouble addCraftingExp = crafter.CraftingExpPerHour * (TotalCraftingTime / 3600000);
                if (crafter.TypeEnum == PetType.Gray)
                    addCraftingExp = 0;
                string expText = crafter.Dungeon.Class.AddExpGained(state, crafter, addCraftingExp, false);
                text = crafter.Name + " received " + (addCraftingExp * crafter.ClassExpMultiNoDungeon).GuiText + " class experience.\n" + expText;
                if (crafter.TypeEnum == PetType.Owl)
                    crafter.SetOwlBonus(state);
            }

            Remove = true;
            state.Ext.CraftingsInWork.Remove(this);
            if (crafter != null)
            {
                crafter.IsCrafting = false;
                if (!isAuto)
                    StartNextInQueue(state, crafter, 0);
            }
            state.CheckEquipsInCrafting();
            return result;
        }

        /// <summary>
        /// The crafting tick: advances every running job by ms. A finished auto upgrade, reforge
        /// or enchant goes on with its next step, and its equip goes back on Owner when it does
        /// not. A job that sets Remove leaves the list and its crafter's queue moves on. Other
        /// finished jobs wait for "Finish".
        /// </summary>
        public static void UpdateCraftings(GameState state, long ms)
        {
            foreach (Crafting crafting in state.Ext.CraftingsInWork.ToList())
            {
                Pet crafter = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == crafting.Crafter);
                if (crafter == null)
                    continue;
                CDouble rest = crafting.UpdateDuration(state, ms);
                if (rest >= 0)
                {
                    // Remove is set only when the step was finished and taken off the list.
                    crafting.AutoStartNextUpgradeEnchant(state);
                    if (crafting.Remove && !crafting.Equip.IsInCrafting && crafting.Owner != PetType.None)
                    {
                        Pet owner = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == crafting.Owner);
                        owner?.Dungeon.SetEquip(state, owner, crafting.Equip, true, true, 1);
                    }
                }
                if (!string.IsNullOrEmpty(crafting.OfflineDescription))
                    GuiBase.ShowToast(crafting.OfflineDescription);
                if (crafting.Remove && state.Ext.CraftingsInWork.Remove(crafting))
                {
                    crafter.IsCrafting = state.Ext.CraftingsInWork.Any(x => x.Crafter == crafter.TypeEnum);
                    if (!crafter.IsCrafting)
                        StartNextInQueue(state, crafter, 0);
                }
            }
        }

        /// <summary>
        /// Starts the head of the crafter's queue; its materials were paid when it was queued.
        /// </summary>
        private static void StartNextInQueue(GameState state, Pet crafter, CDouble restTime)
        {
            List<Crafting> queue = crafter.GetEquipQueue(state);
            if (queue.Count > 0)
            {
                Crafting nextFromQueue = queue[0];
                state.Ext.CraftingsInQueue.Remove(nextFromQueue);
                nextFromQueue.Init(state);
                nextFromQueue.AutoStartNewCrafting(state, restTime, crafter, nextFromQueue.Equip, true);
            }
        }

        /// <summary>
        /// Rolls one forged equip. The quality of the consumed base equip improves the odds;
        /// Demonic, Divine and the robe roll as if it were S, and the shroud is always S.
        /// </summary>
        private PetEquip ForgeOne(GameState state, Pet blacksmith)
        {
            if (CurrentEquipCrafting == Equips.ShroudOfEnlightenment)
            {
                PetEquip shroud = new PetEquip { Type = CurrentEquipCrafting, Quality = Qualities.S };
                shroud.Init();
                Pet.InitOwlSparks(state);
                return shroud;
            }

            Qualities usedQuality = Qualities.F;
            foreach (PetEquip used in EquipInUse)
            {
                if (used.Quality > usedQuality)
                    usedQuality = used.Quality;
            }
            if (CurrentEquipCrafting == Equips.RobeOfEconomy || CurrentEquipCrafting == Equips.DemonicArmor
                || CurrentEquipCrafting == Equips.DemonicRing || CurrentEquipCrafting == Equips.DemonicSword
                || CurrentEquipCrafting == Equips.DivineArmor || CurrentEquipCrafting == Equips.DivineBow
                || CurrentEquipCrafting == Equips.DivineRing)
                usedQuality = Qualities.S;

            PetEquip forged = PetEquip.ForgeEquip(CurrentEquipCrafting, blacksmith, usedQuality);
            // A T4 roll reseeds from the class state, so the state moves on after each roll.
            if (forged.Tier == 4)
                blacksmith.Dungeon.Class.RandomStateT4 = Conv.GetRandomState();
            return forged;
        }
    }
}
