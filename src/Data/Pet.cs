using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// One pet of the player. There is one for every PetType; a pet is locked until it is
    /// unlocked. Its dungeon level, class and equip ids live in Dungeon.
    /// </summary>
    public class Pet : Serializer
    {
        public PetType TypeEnum = PetType.None;
        public string Name = "";
        public DungeonStats Dungeon = new DungeonStats();
        public bool IsUnlocked;
        public bool IsEvolved;
        public bool IsUpgraded;
        public bool IsInDungeon;
        public bool IsCrafting;
        public bool IsInRTI;
        public bool IsInCampaign;
        public bool IsInFront;
        public bool IsSelected;
        public bool SelectedForUBV4;
        public bool ShouldGiveExpToDojo;
        public SpecialStatus Status = SpecialStatus.None;
        public PetVillageSlot VillageSlot = PetVillageSlot.None;
        public PetType Partner = PetType.None;

        /// <summary>
        /// 0 = not in a party, 1-3 front row, 4-6 back row.
        /// </summary>
        public int DungeonPartySlot;

        /// <summary>
        /// 0 = normal art; 2 = the alternative art unlocked by the caterpillar.
        /// </summary>
        public int AlternativeArt;

        public CDouble BaseGrowth = 0;
        public CDouble Level = 1;
        public CDouble ShadowCloneCount = 0;
        public CDouble CraftingExpPerHour = 0;

        /// <summary>
        /// How long the pet stays fed, in ms.
        /// </summary>
        public CDouble FeedTimer = 0;

        /// <summary>
        /// Growth gained as a Dojo pupil since the game was started.
        /// </summary>
        public CDouble DojoGrowthGained = 0;

        public string ActionDesc = "";
        public string DungeonDescription = "";
        public string DojoMasterExp = "";
        public string StrategyRoomExp = "";

        public static bool Has3OWlSparks;
        public static bool HasShroud;

        private Texture2D image;
        private string imagePathLoaded;
        private Texture2D imageEvo;

        public Pet()
        {
        }

        public Pet(PetType type)
        {
            TypeEnum = type;
            Name = type.ToString().SpaceBeforeUppercase(false);
            Dungeon.Level = 1;
            InitDungeonStats();
        }

        public Pet(string base64String)
        {
            Deserialize(base64String);
        }

        public int Id => (int) TypeEnum;

        public string ImagePath
        {
            get
            {
                string path = "Gui/pets/" + TypeEnum.ToString().ToLower();
                if (AlternativeArt > 1)
                {
                    path += "_alt";
                }
                return path;
            }
        }

        /// <summary>
        /// Loaded by ImagePath, with "_evo" once evolved. A texture set from outside stays until
        /// the art or the evolution changes.
        /// </summary>
        public Texture2D Image
        {
            get
            {
                string path = IsEvolved ? ImagePath + "_evo" : ImagePath;
                if (image == null || imagePathLoaded != path)
                {
                    image = (Texture2D) Resources.Load(path, typeof(Texture2D));
                    imagePathLoaded = path;
                }
                return image;
            }
            set
            {
                image = value;
                imagePathLoaded = IsEvolved ? ImagePath + "_evo" : ImagePath;
            }
        }

        public Texture2D ImageEvo
        {
            get
            {
                if (imageEvo == null)
                {
                    imageEvo = (Texture2D) Resources.Load(ImagePath + "_evo", typeof(Texture2D));
                }
                return imageEvo;
            }
        }

        /// <summary>
        /// Free for a new job: unlocked and not in a dungeon, crafting, RTI, a campaign or a
        /// village slot. A place in a dungeon party is checked separately by the callers.
        /// </summary>
        public bool IsAvailable => IsUnlocked && !IsInDungeon && !IsCrafting && !IsInRTI && !IsInCampaign && VillageSlot == PetVillageSlot.None;

        public bool IsElemental => TypeEnum == PetType.Undine || TypeEnum == PetType.Gnome || TypeEnum == PetType.Salamander || TypeEnum == PetType.Sylph;

        public bool IsAngelic => TypeEnum == PetType.Cherub || TypeEnum == PetType.Cupid || TypeEnum == PetType.Valkyrie || TypeEnum == PetType.Fairy;

        public bool IsFiendish => TypeEnum == PetType.Succubus || TypeEnum == PetType.Balrog || TypeEnum == PetType.Nightmare || TypeEnum == PetType.Vampire;

        /// <summary>
        /// Dojo other-exp boost times the BonusExp specials of the equipped items.
        /// </summary>
        public CDouble ClassExpMultiNoDungeon
        {
            get
            {
                CDouble multi = 1;
                if (App.State != null)
                {
                    multi = App.State.Village.Dojo.OtherExpGainMulti;
                }
                CDouble bonus = 0;
                foreach (PetEquip equip in EquippedItems())
                {
                    if (equip.Special == Specials.BonusExp)
                    {
                        bonus += equip.SpecialEffectBoost;
                    }
                }
                return multi * (1 + bonus / 100);
            }
        }

        /// <summary>
        /// Name of the crafter working on this pet's weapon, empty when none.
        /// </summary>
        public string WeaponInCrafting => CrafterOfSlot(EquipSlot.Weapon);

        public string ArmorInCrafting => CrafterOfSlot(EquipSlot.Armor);

        public string AccInCrafting => CrafterOfSlot(EquipSlot.Accessory);

        public string Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Growth: " + GetTotalGrowth(App.State).ToGuiText(false));
                sb.Append("\nDungeon level: " + Dungeon.Level.GuiText + ", " + Dungeon.Element);
                if (Dungeon.Class.Type != PetClasses.None)
                {
                    sb.Append("\nClass: " + Dungeon.Class.Type + " " + Dungeon.Class.Level.GuiText);
                }
                if (!string.IsNullOrEmpty(ActionDesc) && VillageSlot != PetVillageSlot.None)
                {
                    sb.Append("\n" + ActionDesc);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The stat this pet boosts while in RTI: class level plus (evo bonus * 100)^0.8 percent,
        /// for the stats of its class.
        /// </summary>
        public string RTIBonusDesc
        {
            get
            {
                if (Dungeon.Class.Type == PetClasses.None || Dungeon.Class.Level <= 0)
                {
                    return Name + "\nNeeds a class level above 0 to boost RTI.";
                }
                CDouble value = Dungeon.Class.Level + Math.Pow(Dungeon.Class.BonusPercentLevelIncreaseRTI.Double * 100, 0.8);
                string stats = "";
                switch (Dungeon.Class.Type)
                {
                    case PetClasses.Blacksmith:
                        stats = "Space Dim";
                        break;
                    case PetClasses.Alchemist:
                        stats = "God Crystal";
                        break;
                    case PetClasses.Adventurer:
                        stats = "TBS";
                        break;
                    case PetClasses.Defender:
                        stats = "Mystic and Creating";
                        break;
                    case PetClasses.Supporter:
                        stats = "Building Speed";
                        break;
                    case PetClasses.Rogue:
                        stats = "Divinity";
                        break;
                    case PetClasses.Assassin:
                        stats = "Physical and Battle";
                        break;
                    case PetClasses.Mage:
                        stats = "Creating Speed";
                        break;
                }
                return Name + " (" + Dungeon.Class.Type + " " + Dungeon.Class.Level.GuiText + ")\nRTI bonus: +" + value.ToGuiText(false) + "% " + stats + ".";
            }
        }

        public string GetCampaignDescription()
        {
            return Name + "\n" + Description;
        }

        /// <summary>
        /// Base growth times the growth boost of the equipped items.
        /// </summary>
        public CDouble GetTotalGrowth(GameState state)
        {
            return BaseGrowth * EquipGrowthMulti();
        }

        /// <summary>
        /// The sum of the dungeon stats HP, attack, defense and speed.
        /// </summary>
        public CDouble GetTotalStats()
        {
            return Dungeon.MaxHP + Dungeon.Attack + Dungeon.Defense + Dungeon.Speed;
        }

        public void SetBaseGrowth(CDouble growth)
        {
            BaseGrowth = growth;
        }

        /// <summary>
        /// Adds base growth, by default times the challenge growth multiplier, and rebuilds the
        /// dungeon stats unless the pet is in a running dungeon.
        /// </summary>
        public void AddBaseGrowth(CDouble growth, bool withGrowthMulti = true, bool initStats = true)
        {
            GameState state = App.State;
            if (withGrowthMulti && state != null)
            {
                growth *= state.Statistic.PGCGrowthMulti(state);
            }
            BaseGrowth += growth;
            if (initStats && state != null && IsUnlocked && !IsInDungeon)
            {
                Dungeon.Init(state, this);
            }
        }

        /// <summary>
        /// Growth from a dungeon event. Equipment with a growth bonus raises it; the returned text
        /// names that extra part.
        /// </summary>
        public string AddDungeonEventGrowth(CDouble growth, GameState state)
        {
            CDouble multi = EquipGrowthMulti();
            AddBaseGrowth(growth * multi, true, false);
            if (multi > 1)
            {
                CDouble extra = growth * (multi - 1) * state.Statistic.PGCGrowthMulti(state);
                return Name + " received " + extra.ToGuiText(false) + " extra growth from its equipment.\n";
            }
            return "";
        }

        /// <summary>
        /// A pupil gains the Dojo's pupil growth per hour; a master only teaches.
        /// </summary>
        public void AddDojoMasterExp(GameState state, double ms, bool isPupil)
        {
            if (isPupil)
            {
                CDouble growth = state.Village.Dojo.PupilGrowthGain * ms / 3600000;
                AddBaseGrowth(growth, false, false);
                DojoGrowthGained += growth;
                DojoMasterExp = Name + " gains " + state.Village.Dojo.PupilGrowthGain.ToGuiText() + " growth per hour as pupil.\nGained so far: " + DojoGrowthGained.ToGuiText();
            }
            else
            {
                DojoMasterExp = Name + " teaches in the Dojo.";
            }
        }

        /// <summary>
        /// Every 5 seconds in a slot: sqrt(growth, capped at 1 million) * class level *
        /// sqrt(Strategy Room level) / 3600 dungeon experience.
        /// </summary>
        public void AddStrategyRoomExp(GameState state, double ms)
        {
            CDouble perFiveSeconds = Math.Sqrt(Check.MinMax(GetTotalGrowth(state), 0, 1000000).Double) * Dungeon.Class.Level
                                     * Math.Sqrt(state.Village.StrategyRoom.Level.Double) / 3600;
            CDouble exp = perFiveSeconds * ms / 5000;
            if (exp > 0)
            {
                Dungeon.AddExpGained(state, this, exp);
            }
            StrategyRoomExp = "Gains " + perFiveSeconds.ToGuiText() + " dungeon experience every 5 seconds.";
        }

        public void RemoveCloneCount(CDouble count, GameState state = null)
        {
            if (state == null)
            {
                state = App.State;
            }
            if (ShadowCloneCount <= count)
            {
                count = ShadowCloneCount;
            }
            if (count <= 0)
            {
                return;
            }
            ShadowCloneCount -= count;
            ShadowCloneCount.Round();
            state.Clones.RemoveUsedShadowClones(count);
        }

        /// <summary>
        /// In a dungeon while one of the parties holding this pet runs one.
        /// </summary>
        public void SetIsInDungeon(GameState state)
        {
            IsInDungeon = state.Ext.DungeonParties.Any(x => x.CurrentDungeon != DungeonTypes.None && x.PetIds.Contains(TypeEnum));
        }

        public void Unlock()
        {
            IsUnlocked = true;
            FinishUnlocking();
        }

        /// <summary>
        /// Marks the pet unlocked and rebuilds its art, class, dungeon stats and the pet
        /// statistics.
        /// </summary>
        public void FinishUnlocking()
        {
            IsUnlocked = true;
            image = null;
            imageEvo = null;
            GameState state = App.State;
            InitDungeonStats(state);
            if (state != null)
            {
                state.Statistic.SetPetStats(state);
            }
        }

        /// <summary>
        /// Sets the links of the dungeon stats to this pet and rebuilds class and stats.
        /// </summary>
        public void InitDungeonStats(GameState state = null)
        {
            Dungeon.PetType = TypeEnum;
            Dungeon.Name = Name;
            Dungeon.pet = this;
            Dungeon.Class.Init(TypeEnum, this, state);
            SetEvoCost();
            if (state != null)
            {
                Dungeon.Init(state, this);
                SetCraftingExpPerHour(state);
            }
            SetDungeonDescription();
        }

        /// <summary>
        /// The items evolving and changing the class cost: 10 and 20 of the class's cost item.
        /// </summary>
        public void SetEvoCost()
        {
            Dungeon.Class.NeededItemsForEvo = new Item(Dungeon.Class.NeededItemsForEvo.Type) { Count = 10 };
            Dungeon.Class.NeededItemsForClassChange = new Item(Dungeon.Class.NeededItemsForClassChange.Type) { Count = 20 };
        }

        /// <summary>
        /// The tooltip of the pet in dungeon views; 1 = front row, 2 = back row.
        /// </summary>
        public void SetDungeonDescription(int row = 0)
        {
            StringBuilder sb = new StringBuilder(Name);
            sb.Append("\nLevel " + Dungeon.Level.GuiText + ", " + Dungeon.Element);
            if (Dungeon.Class.Type != PetClasses.None)
            {
                sb.Append(", " + Dungeon.Class.Type + " " + Dungeon.Class.Level.GuiText);
            }
            sb.Append("\nHP: " + Dungeon.MaxHP.GuiText + ", Attack: " + Dungeon.Attack.GuiText + ", Defense: " + Dungeon.Defense.GuiText + ", Speed: " + Dungeon.Speed.GuiText);
            sb.Append("\nFire: " + Dungeon.Fire.GuiText + ", Water: " + Dungeon.Water.GuiText + ", Wind: " + Dungeon.Wind.GuiText + ", Earth: " + Dungeon.Earth.GuiText);
            foreach (PetEquip equip in EquippedItems())
            {
                sb.Append("\n" + equip.NameWithInfo());
            }
            if (row == 1)
            {
                sb.Append("\nFront row");
            }
            else if (row == 2)
            {
                sb.Append("\nBack row");
            }
            DungeonDescription = sb.ToString();
        }

        /// <summary>
        /// 50 class experience per hour times the crafting experience multiplier of its class and
        /// equip.
        /// </summary>
        public void SetCraftingExpPerHour(GameState state)
        {
            CraftingExpPerHour = 50 * Dungeon.CraftingExpMulti(state, this, false);
        }

        /// <summary>
        /// Refreshes the Owl's spark and shroud state and its stats after crafting.
        /// </summary>
        public void SetOwlBonus(GameState state)
        {
            InitOwlSparks(state);
            Dungeon.Init(state, this);
            SetCraftingExpPerHour(state);
            SetDungeonDescription();
        }

        /// <summary>
        /// Loot bonus of the evolved Lucky Coin: damage done ^0.3 / 10 percent, at most 100.
        /// </summary>
        public CDouble LuckyCoinDropBonusPerc(GameState state)
        {
            return Check.MinMax(Math.Pow(Math.Max(Dungeon.GetDamageDone().Double, 0), 0.3) / 10, 0, 100);
        }

        /// <summary>
        /// Crafting speed the Anteater gains from the ants in the inventory: sqrt(ants).
        /// </summary>
        public CDouble AnteaterBSBonus(GameState state)
        {
            return Math.Sqrt(Math.Max(state.Ext.GetItemCount(Items.Ant), 0));
        }

        /// <summary>
        /// Crafting speed the Vampire gains from the monster blood in the inventory:
        /// sqrt(blood).
        /// </summary>
        public CDouble VampireCraftingBonus(GameState state)
        {
            return Math.Sqrt(Math.Max(state.Ext.GetItemCount(Items.MonsterBlood), 0));
        }

        /// <summary>
        /// Empty when the equip may be put on now, else the reason why not.
        /// </summary>
        public string IsEquipableNow(PetEquip equip)
        {
            if (IsInDungeon)
            {
                return "You can't change equip while " + Name + " is in a dungeon.";
            }
            if (equip.IsInCrafting)
            {
                return equip.Name + " is being crafted.";
            }
            if (!string.IsNullOrEmpty(CrafterOfSlot(equip.Slot)))
            {
                return "Your crafter " + CrafterOfSlot(equip.Slot) + " is currently working on this equip.";
            }
            if (equip.PetEquipped != null && equip.PetEquipped != this && equip.PetEquipped.IsInDungeon)
            {
                return equip.Name + " is used by " + equip.PetEquipped.Name + " in a dungeon.";
            }
            return "";
        }

        /// <summary>
        /// Puts the equip into its slot and rebuilds the stats; with check it is refused with a
        /// toast when IsEquipableNow says so.
        /// </summary>
        public void EquipEquipment(GameState state, PetEquip equip, bool check)
        {
            if (check)
            {
                string reason = IsEquipableNow(equip);
                if (!string.IsNullOrEmpty(reason))
                {
                    Gui.GuiBase.ShowToast(reason);
                    return;
                }
            }
            Dungeon.SetEquip(state, this, equip);
            SetCraftingExpPerHour(state);
            SetDungeonDescription();
        }

        /// <summary>
        /// This crafter's jobs waiting in the queue.
        /// </summary>
        public List<Crafting> GetEquipQueue(GameState state)
        {
            return state.Ext.CraftingsInQueue.Where(x => x.Crafter == TypeEnum).ToList();
        }

        /// <summary>
        /// This crafter's running jobs, the furthest advanced first.
        /// </summary>
        public List<Crafting> GetEquipsInCrafting(GameState state)
        {
            return state.Ext.CraftingsInWork.Where(x => x.Crafter == TypeEnum).OrderByDescending(x => x.CurrentCraftingTime.Double).ToList();
        }

        /// <summary>
        /// Has3OWlSparks: all three sparks are in the inventory. HasShroud: a Shroud of
        /// Enlightenment is owned or being crafted.
        /// </summary>
        public static void InitOwlSparks(GameState state)
        {
            Has3OWlSparks = state.Ext.GetItemCount(Items.SparkOfGenius) > 0 && state.Ext.GetItemCount(Items.SparkOfEmpathy) > 0 &&
                            state.Ext.GetItemCount(Items.SparkOfPassion) > 0;
            HasShroud = state.Ext.PetEquips.Any(x => x.Type == Equips.ShroudOfEnlightenment)
                        || state.Ext.CraftingsInWork.Concat(state.Ext.CraftingsInQueue).Any(x => x.Equip.Type == Equips.ShroudOfEnlightenment || x.CurrentEquipCrafting == Equips.ShroudOfEnlightenment);
        }

        /// <summary>
        /// Refreshes the names and descriptions of the food items.
        /// </summary>
        public static void SetPetFoodDescription(GameState state)
        {
            foreach (Item item in state.Ext.PetItems.Concat(Item.AllItems))
            {
                item.SetFoodDescription();
            }
        }

        private IEnumerable<PetEquip> EquippedItems()
        {
            return new[] { Dungeon.Weapon, Dungeon.Armor, Dungeon.Accessory }.Where(x => x != null && !string.IsNullOrEmpty(x.Name));
        }

        private CDouble EquipGrowthMulti()
        {
            CDouble multi = 1;
            foreach (PetEquip equip in EquippedItems())
            {
                multi *= equip.GrowthMulti;
            }
            return multi;
        }

        private string CrafterOfSlot(EquipSlot slot)
        {
            GameState state = App.State;
            if (state == null)
            {
                return "";
            }
            Crafting crafting = state.Ext.CraftingsInWork.Concat(state.Ext.CraftingsInQueue)
                .FirstOrDefault(x => x.Owner == TypeEnum && x.Equip != null && x.Equip.Slot == slot && !string.IsNullOrEmpty(x.Equip.Name));
            if (crafting == null)
            {
                return "";
            }
            Pet crafter = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == crafting.Crafter);
            return crafter != null ? crafter.Name : crafting.Crafter.ToString();
        }

        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendValue("a", (int) TypeEnum);
            sb.AppendValue("b", Name);
            sb.AppendValue("c", IsUnlocked);
            sb.AppendValue("d", IsEvolved);
            sb.AppendValue("e", IsUpgraded);
            sb.AppendValue("f", Dungeon.Serialize());
            sb.AppendValue("g", BaseGrowth.Serialize());
            sb.AppendValue("h", Level.Serialize());
            sb.AppendValue("i", ShadowCloneCount.Serialize());
            sb.AppendValue("j", DungeonPartySlot);
            sb.AppendValue("k", (int) Status);
            sb.AppendValue("l", (int) VillageSlot);
            sb.AppendValue("m", (int) Partner);
            sb.AppendValue("n", IsInRTI);
            sb.AppendValue("o", IsCrafting);
            sb.AppendValue("p", ShouldGiveExpToDojo);
            sb.AppendValue("q", AlternativeArt);
            sb.AppendValue("r", (int) Dungeon.Class.EvoBoni);
            sb.AppendValue("s", Dungeon.Class.NeededGrowthForEvo.Serialize());
            sb.AppendValue("t", FeedTimer.Serialize());
            return sb.ToString().ToBase64("Pet");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Pet");
            TypeEnum = (PetType) parts.getIntFromParts("a", (int) PetType.None);
            Name = parts.getStringFromParts("b");
            if (string.IsNullOrEmpty(Name))
            {
                Name = TypeEnum.ToString().SpaceBeforeUppercase(false);
            }
            IsUnlocked = parts.getBoolFromParts("c");
            IsEvolved = parts.getBoolFromParts("d");
            IsUpgraded = parts.getBoolFromParts("e");
            string dungeon = parts.getStringFromParts("f");
            Dungeon = string.IsNullOrEmpty(dungeon) ? new DungeonStats() : new DungeonStats(dungeon);
            BaseGrowth = parts.getCDoubleFromParts("g");
            Level = parts.getCDoubleFromParts("h");
            ShadowCloneCount = parts.getCDoubleFromParts("i");
            DungeonPartySlot = parts.getIntFromParts("j");
            Status = (SpecialStatus) parts.getIntFromParts("k");
            VillageSlot = (PetVillageSlot) parts.getIntFromParts("l");
            Partner = (PetType) parts.getIntFromParts("m", (int) PetType.None);
            IsInRTI = parts.getBoolFromParts("n");
            IsCrafting = parts.getBoolFromParts("o");
            ShouldGiveExpToDojo = parts.getBoolFromParts("p");
            AlternativeArt = parts.getIntFromParts("q");
            Dungeon.Class.EvoBoni = (EvoBonus) parts.getIntFromParts("r");
            CDouble neededGrowth = parts.getCDoubleFromParts("s");
            if (neededGrowth > 0)
            {
                Dungeon.Class.NeededGrowthForEvo = neededGrowth;
            }
            FeedTimer = parts.getCDoubleFromParts("t");
            if (Dungeon.Level < 1)
            {
                Dungeon.Level = 1;
            }
            InitDungeonStats();
        }
    }
}
