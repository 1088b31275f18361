/*
 * Models one pet equipment item: a small persisted core (type, upgrade level, quality, element
 * enchants, gem, export id, hide flag) packed into a keyed base64 string, plus derived stats
 * rebuilt from that core. Init looks the type up in a static template list read once from a
 * tab-separated resource, or in hard-coded templates for special items. It then scales the
 * template stats by upgrade level and quality and adds enchant and gem bonuses. InitSpecialDesc
 * runs at the end of Init and turns the item's special effect into per-item numbers and the
 * Description and ForgeDescription texts. ForgeEquip creates new items by rolling a quality from
 * CraftingChance weights, and the upgrade methods change the core values and, when asked, call
 * Init again.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Dungeons {
	/// <summary>
	/// Only the fields written by Serialize survive a save, so everything else must be reproducible
	/// by Init from Type, UpgradeLevel, Quality, ElementEnhance, GemLevel and GemElement.
	/// </summary>
	public class PetEquip : Serializer {
		/// <summary>
		/// Type through Hide are the only values Serialize writes, under keys a to i; an item with
		/// Type None is skipped by Init and keeps whatever stats it had.
		/// </summary>
		public Equips Type = Equips.None;
		/// <summary>
		/// A whole number once Deserialize floors it; each level adds 5% of the base stats, because
		/// Init multiplies by 1 + UpgradeLevel / 20, so level 20 doubles them.
		/// </summary>
		public CDouble UpgradeLevel = 0;
		/// <summary>
		/// Its integer value, capped at 8 by Deserialize, feeds QualityMod, SpecialEffectBoost and
		/// CraftingChance; the AlchemyCost text treats 0 as F and 8 as SSS.
		/// </summary>
		public Qualities Quality = Qualities.A;
		public int EquipId = 0;
		/// <summary>
		/// Enchant count, rounded on load and clamped to 20 by Init except on Gram and RunePatch.
		/// </summary>
		public CDouble ElementEnhance = 0;
		/// <summary>
		/// Zero means no gem; otherwise Init adds GemLevel * Tier to the stat that GemElement
		/// selects.
		/// </summary>
		public CDouble GemLevel = 0;
		public Elements GemElement = Elements.Neutral;
		public int ExportId = 0;
		public bool Hide = false;
		public Pet PetEquipped = null;

		/// <summary>
		/// Cache for Image; it stays null, and is looked up again on the next get, as long as no
		/// texture is found.
		/// </summary>
		private Texture2D image;
		private Gem gem;

		/// <summary>
		/// Slot, Element and Special are copied from the template by Init, so setting them by hand
		/// only lasts until the next Init.
		/// </summary>
		public EquipSlot Slot = EquipSlot.Accessory;
		/// <summary>
		/// Element decides how enchants work: Neutral items get flat element bonuses, all other
		/// items only lose their negative elements.
		/// </summary>
		public Elements Element = Elements.Neutral;
		/// <summary>
		/// Special selects the effect factor and the description text in InitSpecialDesc, and the
		/// formula branch in SpecialEffectBoost.
		/// </summary>
		public Specials Special = Specials.None;
		public bool IsInCrafting = false;

		/// <summary>
		/// Tier, Name and BaseDescription come from the template in Init; Description and
		/// ForgeDescription are built by InitSpecialDesc.
		/// </summary>
		public CDouble Tier = 0;
		public string Name = "";
		public string Description = "";
		public string BaseDescription = "";
		public string ForgeDescription = "";

		/// <summary>
		/// Final percentage stats after level, quality and gem scaling; StatsDesc prints them with
		/// a % sign.
		/// </summary>
		public CDouble HP = 0;
		public CDouble Attack = 0;
		public CDouble Defense = 0;
		public CDouble Speed = 0;

		/// <summary>
		/// Final element values; they can be negative when the template base is negative.
		/// </summary>
		public CDouble Fire = 0;
		public CDouble Water = 0;
		public CDouble Wind = 0;
		public CDouble Earth = 0;
		public CDouble Dark = 0;
		public CDouble Light = 0;

		/// <summary>
		/// Template values copied in Init; of these, only Gram's BaseAttack is changed afterwards,
		/// based on its upgrade level.
		/// </summary>
		public CDouble BaseHP = 0;
		public CDouble BaseAttack = 0;
		public CDouble BaseDefense = 0;
		public CDouble BaseSpeed = 0;

		public CDouble BaseFire = 0;
		public CDouble BaseWater = 0;
		public CDouble BaseWind = 0;
		public CDouble BaseEarth = 0;
		public CDouble BaseDark = 0;
		public CDouble BaseLight = 0;


		/// <summary>
		/// Per-point factor for the special effect, chosen by Special in InitSpecialDesc and
		/// multiplied in SpecialEffectBoost by quality, level and tier; SpecialEffectBase2 plays
		/// the same role for SpecialEffectBoost2.
		/// </summary>
		CDouble SpecialEffectBase = 0;
		CDouble SpecialEffectBase2 = 0;
		/// <summary>
		/// Set only for the leech specials, to twice the default factor, and read by
		/// PartyLeechBoost.
		/// </summary>
		public CDouble PartyLeechBoostBase = 0;

		/// <summary>
		/// Empty item used for templates and by ForgeEquip; its stats stay at their defaults until
		/// Init runs.
		/// </summary>
		public PetEquip() { }
		/// <summary>
		/// Restores a saved item; Deserialize ends with Init, so the new object already has its
		/// derived stats.
		/// </summary>
		public PetEquip(string base64String) {
			Deserialize(base64String);
		}

		/// <summary>
		/// Writes only the persisted core. CDouble fields use their own Serialize text and enums
		/// use their integer value, so renumbering Equips, Qualities or Elements changes what old
		/// saves load as.
		/// </summary>
		public string Serialize() {
			var builder = new System.Text.StringBuilder();
			Conv.AppendValue(builder, "a", (int)Type);
			Conv.AppendValue(builder, "b", UpgradeLevel.Serialize());
			Conv.AppendValue(builder, "c", (int)Quality);
			Conv.AppendValue(builder, "d", EquipId);
			Conv.AppendValue(builder, "e", ElementEnhance.Serialize());
			Conv.AppendValue(builder, "f", GemLevel.Serialize());
			Conv.AppendValue(builder, "g", (int)GemElement);
			Conv.AppendValue(builder, "h", ExportId);
			Conv.AppendValue(builder, "i", Hide);
			return Conv.ToBase64(builder.ToString(), "PetEquip");
		}

		/// <summary>
		/// Reads the same keys that Serialize writes and then always calls Init, even after a
		/// failed parse, so the item ends up with stats derived from whatever fields were read.
		/// </summary>
		public void Deserialize(string base64String) {
			// A bare "0" is only logged; it still goes through the parse below.
			if (!string.IsNullOrEmpty(base64String) && base64String.Equals("0")) {
				Log.Info("PetEquip.Deserialize with empty value!");
			}
			// If anything in this block throws partway, fields already assigned keep their new
			// values and the rest keep their previous ones.
			try {
				string[] parts = Conv.StringPartsFromBase64(base64String, "PetEquip");
				Type = (Equips)Conv.getIntFromParts(parts, "a");
				UpgradeLevel = Conv.getCDoubleFromParts(parts, "b");
				// Flooring drops any fraction, so a stored 12.7 loads as level 12.
				UpgradeLevel.Floor();
				var quali = Conv.getIntFromParts(parts, "c");
				// Values above 8 are clamped to 8, the top grade in the descriptions; lower values
				// are cast as they are.
				if (quali > 8) {
					quali = 8;
				}
				Quality = (Qualities)(quali);
				EquipId = Conv.getIntFromParts(parts, "d");
				ElementEnhance = Conv.getCDoubleFromParts(parts, "e");
				// Enchants are rounded rather than floored, so a stored 4.7 loads as 5.
				ElementEnhance.Round();
				GemLevel = Conv.getCDoubleFromParts(parts, "f");
				GemElement = (Elements)Conv.getIntFromParts(parts, "g");
				ExportId = Conv.getIntFromParts(parts, "h");
				Hide = Conv.getBoolFromParts(parts, "i");
			}
			catch (System.Exception ex) {
				// Logs the raw input with the stack trace and carries on to Init.
				Log.Error("Failed to load pet equip: " + base64String + "\n" + ex.StackTrace);
			}
			Init();
		}

		public override string ToString() {
			return EquipId + ": " + Type + ", Quali: " + Quality + ", Level: " + UpgradeLevel;
		}
		/// <summary>
		/// Event items; IsUnique counts them too, and IsScrapable lets them be scrapped only below
		/// upgrade level 20.
		/// </summary>
		public bool IsEventEquip {
			get {
				return (
					Type == Equips.CandyCane
					|| Type == Equips.Spectrometers
					|| Type == Equips.MasterGloves
					|| Type == Equips.LearningCoat
					|| Type == Equips.MagicEgg
					|| Type == Equips.CreatorsVest
					|| Type == Equips.GodlyHammer
					|| Type == Equips.MerryMantle
					|| Type == Equips.GrowingLovePendant
				);
			}
		}
		/// <summary>
		/// Unique items cannot be scrapped, apart from event items below level 20; every event item
		/// is included through IsEventEquip.
		/// </summary>
		public bool IsUnique {
			get {
				return (
					Type == Equips.Gram
					|| Type == Equips.Haposti
					|| Type == Equips.RunePatch
					|| Type == Equips.EnlightmentVest
					|| Type == Equips.WonderAxe
					|| Type == Equips.ShroudOfEnlightenment
					|| IsEventEquip
				);
			}
		}
		/// <summary>
		/// The event check must come first because IsUnique is also true for event items. For
		/// example, a CandyCane at level 19 is scrapable, at level 20 it is not; a Gram never is; a
		/// non-unique item always is.
		/// </summary>
		public bool IsScrapable {
			get {
				if (IsEventEquip && UpgradeLevel < 20) {
					return true;
				}
				if (IsUnique) {
					return false;
				}
				return true;
			}
		}
		public bool IsBow {
			get {
				return (
					Type == Equips.FeatherBow
					|| Type == Equips.HurricaneBow
					|| Type == Equips.StormBow
					|| Type == Equips.CelestialBow
					|| Type == Equips.DivineBow
					|| Type == Equips.SkyBow
				);
			}
		}
		/// <summary>
		/// True for four crafting specials, and also for RunePatch, MasterGloves and EarMuffs by
		/// type, whatever their Special is.
		/// </summary>
		public bool HasCraftingBonus {
			get {
				return (
					Special == Specials.AlchemyBoost
					|| Special == Specials.AlchCostRed
					|| Special == Specials.AlchemyT3
					|| Special == Specials.SmithingBoost
					|| Type == Equips.RunePatch
					|| Type == Equips.MasterGloves
					|| Type == Equips.EarMuffs
				);
			}
		}
		/// <summary>
		/// Sum of the four final percentage stats; TotalStats returns the same sum.
		/// </summary>
		public CDouble TotalPercBonus {
			get {
				return Attack + Defense + HP + Speed;
			}
		}
		/// <summary>
		/// Sum of all six final elements, so negative elements lower the total.
		/// </summary>
		public CDouble TotalElements {
			get {
				return Water + Fire + Wind + Earth + Light + Dark;
			}
		}
		/// <summary>
		/// Only BonusGrowth changes the multiplier. For example, level 20 at quality value 8 gives
		/// SpecialEffectBoost 1.5 * 20 / 8 * 8 = 30, so the result is 1.3; every other special
		/// gives 1.
		/// </summary>
		public CDouble GrowthMulti {
			get {
				CDouble result = 1;
				if (Special == Specials.BonusGrowth) {
					result = 1 + SpecialEffectBoost / 100;
				}
				return result;
			}
		}

		/// <summary>
		/// Appends upgrade level, quality, enchants and gem to the name in that order, each only
		/// when it applies. An empty Name, as on an item Init skipped for Type None, gives the "No
		/// &lt;Slot&gt; equipped" text instead.
		/// </summary>
		public string NameWithInfo(bool withGem = true) {
			if (string.IsNullOrEmpty(Name)) {
				return "No " + Slot + " equipped";
			}
			var result = Name;
			if (UpgradeLevel > 0) {
				result += " + " + UpgradeLevel.GuiText;
			}
			result += ", " + Quality;
			if (ElementEnhance > 0) {
				result += " (" + ElementEnhance.GuiText + ")";
			}
			if (GemLevel > 0 && withGem) {
				result += ", " + GemElement + " gem lv " + GemLevel.GuiText;
			}
			return result;
		}
		/// <summary>
		/// The empty-name message uses the slot argument, not the Slot field, so callers can name
		/// the empty position; otherwise the result is the NameWithInfo text with Description on a
		/// new line.
		/// </summary>
		public string NameWithSpecialDesc(bool withGem = true, EquipSlot slot = EquipSlot.Accessory) {
			if (string.IsNullOrEmpty(Name)) {
				return "No " + slot + " equipped";
			}
			return NameWithInfo(withGem) + "\n" + Description;
		}
		/// <summary>
		/// Adjusts stats for display only, without changing any field. An upgraded Rabbit wearing
		/// an Earth item sees attack times 1.5 and speed plus Tier * 5, so Attack 40 and Speed 20
		/// on a tier 3 item read 60 and 35. A Sylph sees wind times 1.5. Light and Dark are not
		/// listed.
		/// </summary>
		public string StatsDesc(Pet pet = null) {
			CDouble attack = Attack;
			CDouble speed = Speed;
			if (pet != null && pet.TypeEnum == PetType.Rabbit && pet.IsUpgraded && Element == Elements.Earth) {
				attack *= 1.5;
				speed += Tier * 5;
			}
			CDouble wind = Wind;
			if (pet != null && pet.TypeEnum == PetType.Sylph) {
				wind *= 1.5;
			}
			return NameWithInfo(true) + "\nHP: " + HP.GuiText + "%, Attack: " + attack.GuiText + " %, Defense: " + Defense.GuiText + "%, Speed: " + speed.GuiText + "%, "
				+ "Fire: " + Fire.GuiText + ", Water: " + Water.GuiText + ", Earth: " + Earth.GuiText + ", Wind: " + wind.GuiText + ".\n";
		}
		/// <summary>
		/// Loads the texture lazily from a folder chosen by Slot, using the lowercased Type name as
		/// the file name; any other slot value leaves it null.
		/// </summary>
		public Texture2D Image {
			get {
				if (image == null) {
					if (Slot == EquipSlot.Weapon) {
						image = Resources.Load("Gui/Items/Weapons/" + Type.ToString().ToLower(), typeof(Texture2D)) as Texture2D;
					}
					else if (Slot == EquipSlot.Armor) {
						image = Resources.Load("Gui/Items/Armors/" + Type.ToString().ToLower(), typeof(Texture2D)) as Texture2D;
					}
					else if (Slot == EquipSlot.Accessory) {
						image = Resources.Load("Gui/Items/Accessories/" + Type.ToString().ToLower(), typeof(Texture2D)) as Texture2D;
					}
				}
				return image;
			}
		}
		/// <summary>
		/// Built once from GemElement and GemLevel; later changes to those fields do not reach the
		/// cached Gem unless a new one is assigned through the setter.
		/// </summary>
		public Gem Gem {
			get {
				if (gem == null) {
					gem = new Gem(GemElement) {
						Level = GemLevel
					};
				}
				return gem;
			}
			set {
				gem = value;
			}
		}
		/// <summary>
		/// Linear in the quality value, 0.1 per step: 0 gives 0.5, 5 gives 1.0 and 8 gives 1.3. The
		/// subtraction is done in int before the float division.
		/// </summary>
		public static CDouble QualityMod(Qualities quality) {
			return 1f + ((int)quality - 5) / 10f;
		}

		public CDouble TotalStats() {
			return HP + Attack + Speed + Defense;
		}

		/// <summary>
		/// Rebuilds every derived stat from the persisted core. The steps run in this order: copy
		/// the template, scale the stats by level and quality, apply enchants, add the gem, then
		/// rebuild the descriptions. Run it after any change to Type, UpgradeLevel, Quality,
		/// ElementEnhance, GemLevel or GemElement.
		/// </summary>
		public void Init() {
			// The template list is static and loaded on first use; if loading leaves it empty, the
			// file is read again on the next call.
			if (BaseEquips.Count == 0) {
				InitBaseEquip();
			}
			// Returns before any field is touched, so such an item keeps its empty Name and its
			// current stats.
			if (Type == Equips.None) {
				return;
			}
			// Template lookup by Type; the hard-coded blocks below replace it for special items,
			// so their numbers win over any resource row with the same type.
			PetEquip baseEquip = BaseEquips.FirstOrDefault(x => x.Type == Type);
			// Only the Base values, Tier, Name, BaseDescription, Slot, Element and Special of
			// these templates are copied later; the Fire, Water, Wind and Earth assignments inside
			// them are never read.
			if (Type == Equips.CelestialBow) {
				baseEquip = new PetEquip() {
					Type = Equips.CelestialBow,
					Name = "Celestial Bow",
					BaseDescription = "An ever powerful bow which is said its arrows will hit all its targets without ever missing.\nEach arrow drawn and loosed is faster that the one before.\nBe warned that the bow, including gems, will be lost after finishing the challenge!",
					BaseHP = 0,
					BaseAttack = 50,
					BaseDefense = 0,
					BaseSpeed = 20,
					Element = Elements.Wind,
					Slot = EquipSlot.Weapon,
					BaseWind = 150,
					Tier = 4,
					Special = Specials.DodgeIgnore,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			if (Type == Equips.Gram) {
				baseEquip = new PetEquip() {
					Type = Equips.Gram,
					Name = "Gram",
					BaseDescription = "A sword made by Odin. It is said to be the strongest sword in the universe but lost a bit of its power. Defeating unique bosses will increase its power.\nWill leech exp from dungeon party members and increases the combined experience the wielder receives from dungeons by 20%.\n",
					BaseHP = 0,
					BaseAttack = 28,
					BaseDefense = 0,
					BaseSpeed = 0,
					Element = Elements.Neutral,
					Slot = EquipSlot.Weapon,
					BaseWind = 7,
					BaseWater = 7,
					BaseFire = 7,
					BaseEarth = 7,
					Tier = 4,
					Special = Specials.PatreonBoss,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.CandyCane) {
				baseEquip = new PetEquip() {
					Type = Equips.CandyCane,
					Name = "Candy Cane",
					BaseDescription = "A candy stick from santa. It probably tastes good, but it is too good for campaigns to eat it! ",
					BaseHP = 0,
					BaseAttack = 5,
					BaseDefense = 0,
					BaseSpeed = 40,
					Element = Elements.Neutral,
					Slot = EquipSlot.Weapon,
					BaseWind = 10,
					BaseWater = 10,
					BaseFire = 10,
					BaseEarth = 10,
					Tier = 4,
					Special = Specials.CampaignBoost,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.MerryMantle) {
				baseEquip = new PetEquip() {
					Type = Equips.MerryMantle,
					Name = "Merry Mantle",
					BaseDescription = "A blue mantle which makes you feel a bit happy! ",
					BaseHP = 17,
					BaseAttack = 0,
					BaseDefense = 28,
					BaseSpeed = 0,
					Element = Elements.Water,
					Slot = EquipSlot.Armor,
					BaseWind = 5,
					BaseWater = 80,
					BaseFire = -15,
					BaseEarth = 5,
					Tier = 4,
					Special = Specials.CampaignBoost2,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.GrowingLovePendant) {
				baseEquip = new PetEquip() {
					Type = Equips.GrowingLovePendant,
					Name = "Growing Love Pendant",
					BaseDescription = "A green pendant with the power of love and growth. ",
					BaseHP = 55,
					BaseAttack = 0,
					BaseDefense = 0,
					BaseSpeed = 0,
					Element = Elements.Earth,
					Slot = EquipSlot.Accessory,
					BaseWind = -40,
					BaseWater = -40,
					BaseFire = -40,
					BaseEarth = 220,
					Tier = 4,
					Special = Specials.PassiveGrowth,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.Spectrometers) {
				baseEquip = new PetEquip() {
					Type = Equips.Spectrometers,
					Name = "Spectrometers",
					BaseDescription = "Glasses which will allow an alchemist to use all materials to their fullest potential. It also allows the crafting of T3 and T4 materials if it has a quality of SSS.",
					BaseHP = 6,
					BaseAttack = 19,
					BaseDefense = 6,
					BaseSpeed = 19,
					Element = Elements.Neutral,
					Slot = EquipSlot.Accessory,
					BaseWind = 15,
					BaseWater = 5,
					BaseFire = 5,
					BaseEarth = 15,
					Tier = 4,
					Special = Specials.AlchCostRed,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.MasterGloves) {
				baseEquip = new PetEquip() {
					Type = Equips.MasterGloves,
					Name = "Master Gloves",
					BaseDescription = "Gloves from a legendary Master Blacksmith. It will increase the crafting speed of any blacksmith who wears them.",
					BaseHP = 25,
					BaseAttack = 0,
					BaseDefense = 0,
					BaseSpeed = 25,
					Element = Elements.Wind,
					Slot = EquipSlot.Accessory,
					BaseWind = 140,
					BaseWater = 10,
					BaseFire = -160,
					BaseEarth = 10,
					Tier = 4,
					Special = Specials.BSSpeed,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.CreatorsVest) {
				baseEquip = new PetEquip() {
					Type = Equips.CreatorsVest,
					Name = "Creators Vest",
					BaseDescription = "A legendary vest from a powerful person who was said to be able to create anything. ",
					BaseHP = 10,
					BaseAttack = 35,
					BaseDefense = 0,
					BaseSpeed = 0,
					Element = Elements.Fire,
					Slot = EquipSlot.Armor,
					BaseWind = -120,
					BaseWater = 0,
					BaseFire = 160,
					BaseEarth = 0,
					Tier = 4,
					Special = Specials.CreationEvent,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.GodlyHammer) {
				baseEquip = new PetEquip() {
					Type = Equips.GodlyHammer,
					Name = "Godly Hammer",
					BaseDescription = "A Hammer made from an ancient god. It emanates an aura to increase your motivation to build things faster. ",
					BaseHP = 0,
					BaseAttack = 0,
					BaseDefense = 35,
					BaseSpeed = 10,
					Element = Elements.Earth,
					Slot = EquipSlot.Weapon,
					BaseWind = 0,
					BaseWater = -120,
					BaseFire = 0,
					BaseEarth = 160,
					Tier = 4,
					Special = Specials.BuildingEvent,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.LearningCoat) {
				baseEquip = new PetEquip() {
					Type = Equips.LearningCoat,
					Name = "Learning Coat",
					BaseDescription = "A coat from a legendary adventurer. If a pet has it equipped it can feel the past experiences and gains more experience from most things.\nGray won't gain experience through this coat and giving free experience to a pet with it equipped also won't increase experience.",
					BaseHP = 15,
					BaseAttack = 15,
					BaseDefense = 15,
					BaseSpeed = 15,
					Element = Elements.Water,
					Slot = EquipSlot.Armor,
					BaseWind = 20,
					BaseWater = 160,
					BaseFire = 20,
					BaseEarth = -150,
					Tier = 4,
					Special = Specials.BonusExp,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.MagicEgg) {
				baseEquip = new PetEquip() {
					Type = Equips.MagicEgg,
					Name = "Magic Egg",
					BaseDescription = "A glowing egg imbued with magic power. It might never hatch but pets who hold it grow faster than normal. It also increases the pets base growth.",
					BaseHP = 10,
					BaseAttack = 30,
					BaseDefense = 10,
					BaseSpeed = 10,
					Element = Elements.Neutral,
					Slot = EquipSlot.Weapon,
					BaseWind = 10,
					BaseWater = 10,
					BaseFire = 10,
					BaseEarth = 10,
					Tier = 4,
					Special = Specials.BonusGrowth,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.RunePatch) {
				baseEquip = new PetEquip() {
					Type = Equips.RunePatch,
					Name = "Rune Patch",
					BaseDescription = "A shield-like armor which helps blacksmiths to reach their full potential. It is decorated with runes to boost its wearer. \nIf it is maxed out with +25, a blacksmith which wears it in dungeons can buff the damage of all non-mage party members by 25% and mages by 50%.",
					BaseHP = 30,
					BaseAttack = 10,
					BaseDefense = 20,
					BaseSpeed = 0,
					Element = Elements.Neutral,
					Slot = EquipSlot.Armor,
					BaseWind = 10,
					BaseWater = 10,
					BaseFire = 10,
					BaseEarth = 10,
					Tier = 4,
					Special = Specials.BlacksmithExtra,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.Haposti) {
				baseEquip = new PetEquip() {
					Type = Equips.Haposti,
					Name = "Haposti",
					BaseDescription = "A weird combination of a legendary hammer, pot and stick. It has the same effect as all 3 weapons at once. You can only improve it with the Haposti quest. ",
					BaseHP = 15,
					BaseAttack = 15,
					BaseDefense = 15,
					BaseSpeed = 15,
					Element = Elements.Neutral,
					Slot = EquipSlot.Weapon,
					BaseWind = 10,
					BaseWater = 10,
					BaseFire = 10,
					BaseEarth = 10,
					Tier = 4,
					Special = Specials.SmithAlchCampBoost,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.WonderAxe) {
				baseEquip = new PetEquip() {
					Type = Equips.WonderAxe,
					Name = "Wonder Axe",
					BaseDescription = "An axe which is said to bring wonders. Nobody ever saw a wonder from it, but at the very least the enemies wonder how an axe can be so strong.\nIf a non mage equips it, has 10% chance to ignore the targets defense.",
					BaseHP = 10,
					BaseAttack = 75,
					BaseDefense = 10,
					BaseSpeed = 10,
					Element = Elements.Neutral,
					Slot = EquipSlot.Weapon,
					BaseWind = 50,
					BaseWater = 50,
					BaseFire = 50,
					BaseEarth = 50,
					Tier = 5,
					Special = Specials.DefensePierce10Perc,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.EnlightmentVest) {
				baseEquip = new PetEquip() {
					Type = Equips.EnlightmentVest,
					Name = "Enlightment Vest",
					BaseDescription = "This vest is said to enlighten the owner to know everything. Increases crafting speed by 50% (multiplicative)",
					BaseHP = 10,
					BaseAttack = 10,
					BaseDefense = 10,
					BaseSpeed = 75,
					Element = Elements.Neutral,
					Slot = EquipSlot.Armor,
					BaseWind = 50,
					BaseWater = 50,
					BaseFire = 50,
					BaseEarth = 50,
					Tier = 5,
					Special = Specials.CraftingSpeed50,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			else if (Type == Equips.ShroudOfEnlightenment) {
				baseEquip = new PetEquip() {
					Type = Equips.ShroudOfEnlightenment,
					Name = "Shroud of enlightenment",
					BaseDescription = "A cloak woven out of genius, empathy and passion, this scholarly garb allows owl and his friends to pursue enlightenment together.",
					BaseHP = 30,
					BaseAttack = 30,
					BaseDefense = 30,
					BaseSpeed = 30,
					Element = Elements.Neutral,
					Slot = EquipSlot.Armor,
					BaseWind = 50,
					BaseWater = 50,
					BaseFire = 50,
					BaseEarth = 50,
					Tier = 5,
					Special = Specials.OwlTeaching,
					Fire = BaseFire,
					Water = BaseWater,
					Wind = BaseWind,
					Earth = BaseEarth,
				};
			}
			// Reached when a type has neither a resource row nor a hard-coded template; the item
			// keeps its old stats.
			if (baseEquip == null) {
				GuiBase.ShowBigMessage("Base equip is null! Failed to initialize pet equip.");
				return;
			}
			// Only template data is copied here; the scaled values below are recomputed from
			// scratch, so repeated Init calls do not compound.
			Tier = baseEquip.Tier;
			Name = baseEquip.Name;
			BaseDescription = baseEquip.BaseDescription;
			BaseHP = baseEquip.BaseHP;
			BaseAttack = baseEquip.BaseAttack;
			BaseDefense = baseEquip.BaseDefense;
			BaseSpeed = baseEquip.BaseSpeed;
			Slot = baseEquip.Slot;
			Element = baseEquip.Element;
			Special = baseEquip.Special;
			BaseFire = baseEquip.BaseFire;
			BaseWater = baseEquip.BaseWater;
			BaseWind = baseEquip.BaseWind;
			BaseEarth = baseEquip.BaseEarth;
			BaseLight = baseEquip.BaseLight;
			BaseDark = baseEquip.BaseDark;

			// For example, BaseAttack 50 at UpgradeLevel 10 and quality value 8 gives leveledMod
			// 1.5, qualityMod 1.3, and Attack 50 * 1.5 * 1.3 = 97.5.
			var qualityMod = QualityMod(Quality);
			CDouble leveledMod = 1d + UpgradeLevel / 20;

			HP = BaseHP * leveledMod * qualityMod;
			// Gram's attack grows with its level on top of the level multiplier. Level 30 gives
			// BaseAttack 28 + 10 / 2 = 33, then 33 * 2.5 * qualityMod; below level 20 it drops
			// under 28. This must come after the template copy and before Attack is computed.
			if (Type == Equips.Gram) {
				BaseAttack = 28 + (UpgradeLevel - 20) / 2;
			}
			Attack = BaseAttack * leveledMod * qualityMod;
			Defense = BaseDefense * leveledMod * qualityMod;
			Speed = BaseSpeed * leveledMod * qualityMod;

			Fire = BaseFire * leveledMod * qualityMod;
			Water = BaseWater * leveledMod * qualityMod;
			Wind = BaseWind * leveledMod * qualityMod;
			Earth = BaseEarth * leveledMod * qualityMod;
			Light = BaseLight * leveledMod * qualityMod;
			Dark = BaseDark * leveledMod * qualityMod;

			if (ElementEnhance > 0) {
				// The clamp writes back to the field, so the capped value is what Serialize saves
				// next time.
				if (ElementEnhance > 20 && Type != Equips.Gram && Type != Equips.RunePatch) {
					ElementEnhance = 20;
				}
				// Neutral items turn enchants into flat bonuses on the four main elements, leaving
				// Light and Dark alone. Tier 3 with 10 enchants adds 10 * 3 / 2.2 ≈ 13.64 to each;
				// tier 4 uses Tier * 0.8 instead, so 10 enchants add 32.
				if (Element == Elements.Neutral) {
					CDouble enhanceValue = ElementEnhance * Tier / 2.2;
					if (Tier == 4) {
						enhanceValue = ElementEnhance * Tier * 0.8;
					}
					Fire += enhanceValue;
					Water += enhanceValue;
					Wind += enhanceValue;
					Earth += enhanceValue;
				}
				else {
					// Elemental items only shrink their negative elements, by 5% of the penalty
					// per enchant: 10 enchants turn Fire -40 into -20, and 20 enchants remove it
					// entirely.
					if (Fire < 0) {
						Fire *= (1 - ElementEnhance / 20);
					}
					if (Water < 0) {
						Water *= (1 - ElementEnhance / 20);
					}
					if (Wind < 0) {
						Wind *= (1 - ElementEnhance / 20);
					}
					if (Earth < 0) {
						Earth *= (1 - ElementEnhance / 20);
					}
					if (Dark < 0) {
						Dark *= (1 - ElementEnhance / 20);
					}
					if (Light < 0) {
						Light *= (1 - ElementEnhance / 20);
					}
				}
			}
			// The gem bonus is flat, GemLevel * Tier, and is added after scaling, so level and
			// quality do not multiply it; a level 3 Fire gem on a tier 4 item adds 12 to Attack. A
			// gem element without a branch adds nothing.
			if (GemLevel > 0) {
				CDouble gemValue = GemLevel * Tier;
				if (GemElement == Elements.Neutral) {
					Fire += gemValue;
					Water += gemValue;
					Wind += gemValue;
					Earth += gemValue;
				}
				else if (GemElement == Elements.Fire) {
					Attack += gemValue;
				}
				else if (GemElement == Elements.Water) {
					HP += gemValue;
				}
				else if (GemElement == Elements.Earth) {
					Defense += gemValue;
				}
				else if (GemElement == Elements.Wind) {
					Speed += gemValue;
				}
			}
			// The descriptions depend on Tier, Special, Quality and UpgradeLevel, so they are
			// rebuilt last.
			InitSpecialDesc();
		}

		/// <summary>
		/// Resets both effect factors and picks them by Special. It then writes Description with
		/// the current numbers from SpecialEffectBoost and ForgeDescription with the "up to"
		/// numbers. InitBaseEquip also calls it on templates, whose level and quality are still the
		/// defaults.
		/// </summary>
		public void InitSpecialDesc() {
			SpecialEffectBase2 = 0;
			// Default factor for specials not matched below.
			SpecialEffectBase = 0.088185;
			if (Special == Specials.SmithAlchCampBoost || Special == Specials.OwlTeaching) {
				SpecialEffectBase = 0.0712261;
			}
			if (Special == Specials.BuildingSpeed || Special == Specials.CreationSpeed) {
				SpecialEffectBase = 0.004405;
			}
			if (Special == Specials.DefBreak) {
				SpecialEffectBase = 0.0017635;
			}
			if (Special == Specials.DefBreak2) {
				SpecialEffectBase = 0.00088175;
			}
			if (Special == Specials.SmallSmithing) {
				SpecialEffectBase = 0.05291005291;
			}
			// PartyLeechBoostBase is taken from the default factor, 0.088185 * 2 = 0.17637, before
			// SpecialEffectBase is replaced. With more than one pet team the per-party factor is
			// split between the teams, so 3 teams give 0.014698 / 3 ≈ 0.0049; when App.State is
			// null the factor is not split.
			if (Special == Specials.LeechExp || Special == Specials.LeechExp2) {
				SpecialEffectBase2 = 0.008818;
				PartyLeechBoostBase = SpecialEffectBase * 2;
				SpecialEffectBase = 0.0146975;
				if (App.State != null && App.State.PremiumBoni.TotalMaxPetTeams(App.State) > 1) {
					SpecialEffectBase = 0.014698 / App.State.PremiumBoni.TotalMaxPetTeams(App.State);
				}
			}
			if (Special == Specials.CreationEvent || Special == Specials.BuildingEvent) {
				SpecialEffectBase = 0.02204585;
				SpecialEffectBase2 = 0.00881834;
			}
			if (Special == Specials.PassiveGrowth) {
				SpecialEffectBase = 0.00088175;
			}
			// Tier multiplier for the forge texts only: tier 4 counts as 6 and tier 5 as 8, except
			// LeechExp2, which uses 3. SpecialEffectBoost has its own mapping.
			CDouble tierBoost = Tier;
			if (Tier == 4) {
				if (Special == Specials.LeechExp2) {
					tierBoost = 3;
				}
				else {
					tierBoost = 6;
				}
			}
			if (Tier == 5) {
				if (Special == Specials.LeechExp2) {
					tierBoost = 3;
				}
				else {
					tierBoost = 8;
				}
			}
			// The factor 9 * 21 equals (1 + 8) * (1 + 20), the quality and level terms
			// SpecialEffectBoost uses at quality value 8 and level 20. For example, the default
			// factor on a tier 4 item gives 6 * 0.088185 * 189 ≈ 100.0.
			var boost1t = tierBoost * SpecialEffectBase;
			var boost9t = tierBoost * SpecialEffectBase * 9 * 21;
			var boost1t2 = tierBoost * SpecialEffectBase2;
			var boost9t2 = tierBoost * SpecialEffectBase2 * 9 * 21;
			// Applied after the forge numbers above, so the 1.5 factor shows up in Description
			// through SpecialEffectBoost but not in the "up to" text of ForgeDescription.
			if (Special == Specials.CampaignBoost2) {
				SpecialEffectBase = SpecialEffectBase * 1.5;
			}
			// The per-step factor is shown with four decimals and the maximum with two.
			var boost1t_GUI = boost1t.ToGuiText(false, 4, false) + "%";

			var boost9t_GUI = boost9t.ToGuiText(false, 2, false);
			var boost9t_string = "up to " + boost9t_GUI + "%. (" + boost1t_GUI + " * (1 + upgrade level) * quality multiplier).";

			var boost1t2_GUI = boost1t2.ToGuiText(false, 4, false) + "%";

			var boost9t2_GUI = boost9t2.ToGuiText(false, 2, false);
			var boost9t2_string = "up to " + boost9t2_GUI + "%. (" + boost1t2_GUI + " * (1 + upgrade level) * quality multiplier).";

			// Twice the second-factor range; only the LeechExp2 regen line uses it.
			var boost9t3 = (boost9t2 * 2).ToGuiText(false, 2, false);
			var boost9t3_string = "up to " + boost9t3 + "%. (" + (boost1t2 * 2).ToGuiText(false, 4, false) + "% * (1 + upgrade level) * quality multiplier).";

			// ForgeDescription is cleared here, but Description is only written in the cases
			// below, so a Special with no case keeps its earlier Description.
			ForgeDescription = "";
			switch (Special) {
				case Specials.AlchemyT3:
					// Alchemy specials append fixed text to BaseDescription and use it for both
					// descriptions.
					ForgeDescription = Description = BaseDescription + "If equipped, lets an Alchemist forge T3 materials.";
					break;
				case Specials.AlchemyT4:
					ForgeDescription = Description = BaseDescription + "If equipped, lets an Alchemist forge T3 and T4 materials if it has a quality of SSS.";
					break;
				case Specials.AlchemyCost:
					// For example, 20 upgrades and 5 enchants at quality value 8 give 25 * 9 / 9 =
					// 25.
					ForgeDescription = Description = BaseDescription + "If equipped together with a Mana Cape or Spectrometers, decreases the cost for crafting T4 materials by (Upgrades + Enchants) * (Quality + 1) / 9 (F = 0, SSS = 8, max cost reduction = 40).\nCurrent cost reduction: " + ((UpgradeLevel + ElementEnhance) * ((int)Quality + 1) / 9).GuiText;
					break;
				case Specials.PlayerHP:
					// In these cases ForgeDescription shows the maximum and Description shows the
					// current SpecialEffectBoost.
					ForgeDescription = "Increases the player hp by " + boost9t_string + " Adds up with all equipped items on all pets.";
					Description = BaseDescription + "Increases the player hp by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.PlayerAttack:
					ForgeDescription = "Increases the player attack by " + boost9t_string + " Adds up with all equipped items on all pets.";
					Description = BaseDescription + "Increases the player attack by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.PlayerMystic:
					ForgeDescription = "Increases the player mystic by " + boost9t_string + " Adds up with all equipped items on all pets.";
					Description = BaseDescription + "Increases the player mystic by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.BuildingSpeed:
					ForgeDescription = "Increases the building speed by " + boost9t_string + " Adds up with all equipped items on all pets.";
					Description = BaseDescription + "Increases the building speed by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.CreationSpeed:
					ForgeDescription = "Increases the creating speed by " + boost9t_string + " Adds up with all equipped items on all pets.";
					Description = BaseDescription + "Increases the creating speed by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.CreationEvent:
					ForgeDescription = "Increases the creating speed by " + boost9t_string + " (additive to other equip) and " + boost9t2_string + " (multiplicative)";
					Description = BaseDescription + "Increases the creating speed by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "% (additive to other equip) and " + SpecialEffectBoost2.ToGuiText(false, 2, false) + "% (multiplicative)";
					break;
				case Specials.BuildingEvent:
					ForgeDescription = "Increases the building speed by " + boost9t_string + " (additive to other equip) and " + boost9t2_string + " (multiplicative)";
					Description = BaseDescription + "Increases the building speed by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "% (additive to other equip) and " + SpecialEffectBoost2.ToGuiText(false, 2, false) + "% (multiplicative)";
					break;
				case Specials.SmithingBoost:
					ForgeDescription = "Increases the crafting speed and quality for blacksmiths who equip it by " + boost9t_string;
					Description = BaseDescription + "Increases the crafting speed and quality for blacksmiths who equip it by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.CampaignBoost:
					ForgeDescription = "Increases the campaign boost for all campaigns for the equipped pet by " + boost9t_string;
					Description = BaseDescription + "Increases the campaign boost for all campaigns for the equipped pet by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					// Replaces the "100" of the computed maximum with "101", in line with
					// SpecialEffectBoost returning 101 for an SSS CandyCane at level 20.
					if (Type == Equips.CandyCane) {
						ForgeDescription = ForgeDescription.Replace("100", "101");
					}
					break;
				case Specials.CampaignBoost2:
					ForgeDescription = "Increases the campaign boost for all campaigns for the equipped pet by " + boost9t_string;
					Description = BaseDescription + "Increases the campaign boost for all campaigns for the equipped pet by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.PassiveGrowth:
					ForgeDescription = "Gives passively " + boost9t_string + " growth * evolved pets to the pet which has it equipped once an hour.";
					Description = BaseDescription + "Gives passively " + SpecialEffectBoost.ToGuiText(false, 2, false) + " * evolved pets growth to the pet which has it equipped once an hour.\nThis only works if its growth is below your 10th highest growth pet (including pets not unlocked).";
					break;
				case Specials.AlchemyBoost:
					ForgeDescription = "Increases the crafting speed for alchemists who equip it by " + boost9t_string;
					Description = BaseDescription + "Increases the crafting speed for alchemists who equip it by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.SmithAlchCampBoost:
					ForgeDescription = "Increases the crafting speed and quality for equipped alchemists or blacksmiths and campaign bonus for adventurers by " + boost9t_string;
					Description = BaseDescription + "Increases the crafting speed and quality for equipped alchemists or blacksmiths and campaign bonus for adventurers by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.OwlTeaching:
					ForgeDescription = " Teaches your weakest evolved pet and weakest pet in a dungeon by giving it up to 100% as much as its earned class exp (dungeon exp for dungeon pet). Also gives as much growth Owl gains from feeding to the pet with the lowest growth.";
					Description = BaseDescription + " Teaches your weakest evolved pet and weakest pet in a dungeon by giving it " + SpecialEffectBoost.ToGuiText(false, 2, false) + "% as much as Owl earned class exp (as dungeon exp for the dungeon pet). Also gives as much growth Owl gains from feeding to the pet with the lowest growth.";
					break;
				case Specials.LeechExp:
				case Specials.LeechExp2:
					// Share stolen inside a party, used for the forge text: 33.33 at tier 1 or
					// below, 66.67 at tier 2, 100 from tier 3 on. Description uses PartyLeechBoost
					// instead.
					CDouble percentAdderd = 33.33d;
					if (Tier == 2) {
						percentAdderd = 66.67;
					}
					if (Tier >= 3) {
						percentAdderd = 100;
					}
					var addWater = "";
					if (Special == Specials.LeechExp2) {
						addWater = "\nIncreases the hp regen of your god by " + boost9t3_string;
					}
					// Substring drops the final period of boost9t_string so the sentence can
					// continue.
					ForgeDescription = "If pet is not in a party: it receives " + boost9t_string.Substring(0, boost9t_string.Length - 1) + " % dungeon exp (or class exp if the pet is in RTI or pet village) from each party. If pet is in a party, it steals " + percentAdderd.ToGuiText(false, 2, false) + " % of gained exp from other pets." + addWater;
					Description = BaseDescription + "If pet is not in a party: it receives " + SpecialEffectBoost.ToGuiText(false, 2, false) + " % dungeon exp (or class exp if the pet is in RTI or pet village) from each party. If pet is in a party, it steals " + PartyLeechBoost.ToGuiText(false, 2, false) + "% of gained exp from other pets." + addWater;
					break;
				case Specials.DefBreak:
					ForgeDescription = "Pierces the defense of targets hit with it by " + boost9t_string + " This stacks until the defense is 0. Has no special effect if mages use it.";
					Description = BaseDescription + "Pierces the defense of targets hit with it by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%. This stacks until the defense is 0. Has no special effect if mages use it.";
					break;
				case Specials.DefBreak2:
					ForgeDescription = "Pierces the defense and all elements of targets hit with it by " + boost9t_string + " This stacks until the defense is 0. The elements can only be reduced to half of the initial elements. Has no special effect if mages use it.";
					Description = BaseDescription + "Pierces the defense and all elements of targets hit with it by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%. This stacks until the defense is 0. The elements can only be reduced to half of the initial elements. Has no special effect if mages use it.";
					break;
				case Specials.PatreonBoss:
					// Replaces each "20" in the base text with the current level, so Gram's 20%
					// reads 25% at level 25.
					ForgeDescription = BaseDescription.Replace("20", UpgradeLevel.GuiText);
					Description = BaseDescription.Replace("20", UpgradeLevel.GuiText);
					break;
				case Specials.BlacksmithExtra:
					ForgeDescription = "Not upgradeable by crafting. It will increase the crafting speed and quality if equipped on a blacksmith by " + UpgradeLevel.GuiText + "%.";
					// The extra dungeon line appears from level 25 on.
					if (UpgradeLevel >= 25) {
						ForgeDescription += "\nIn dungeons it will boost the damage of all non mages by an extra 25% and the damage of mages by 50%.";
					}
					Description = ForgeDescription;
					break;
				case Specials.AlchCostRed:
					var extraString = "";
					if (Quality == Qualities.SSS) {
						extraString = "It also allows the crafting of T3 and T4 materials.";
					}
					// The chance is UpgradeLevel / 8 * quality value, so level 20 at value 8 gives
					// 20%.
					ForgeDescription = "Not upgradeable or gemable by crafting. An alchemist who has equipped them will have a " + (UpgradeLevel / 8d * (int)Quality).ToGuiText(false, 2, false) + "% chance to not use up any materials (only works for continous crafting). " + extraString;
					Description = ForgeDescription;
					break;
				case Specials.BSSpeed:
					// Same shape times 1.5, so level 20 at value 8 gives 30%.
					ForgeDescription = "Increases the crafting speed of a blacksmith who equips it by " + (1.5d * UpgradeLevel / 8d * (int)Quality).ToGuiText(false, 2, false) + "%. ";
					Description = ForgeDescription;
					break;
				case Specials.SmallSmithing:
					ForgeDescription = "Increases the crafting speed for alchemists and blacksmiths who equip it by " + boost9t_string;
					Description = BaseDescription + "Increases the crafting speed for alchemists and blacksmiths who equip it by " + SpecialEffectBoost.ToGuiText(false, 2, false) + "%.";
					break;
				case Specials.BonusExp:
					// Same formula that SpecialEffectBoost returns for BonusExp, so level 20 at
					// value 8 gives 50%.
					ForgeDescription = "Increases the class experience outside dungeons of pets who equips it by " + (2.5d * UpgradeLevel / 8d * (int)Quality).ToGuiText(false, 2, false) + "%. (Additive to Owl, Bat or similar pet bonuses)";
					Description = ForgeDescription;
					break;
				case Specials.BonusGrowth:
					ForgeDescription = "Increases growth, and growth gained in dungeon events of pets who equips it by " + (1.5d * UpgradeLevel / 8d * (int)Quality).ToGuiText(false, 2, false) + "%.";
					Description = ForgeDescription;
					break;
				case Specials.DefensePierce10Perc:
					ForgeDescription = BaseDescription;
					Description = BaseDescription;
					break;
				case Specials.CraftingSpeed50:
					ForgeDescription = BaseDescription;
					Description = BaseDescription;
					break;
			}
			// Enchant and gem lines go only into ForgeDescription, after the special text.
			if (ElementEnhance > 0) {
				ForgeDescription = ForgeDescription + "\nElement Enchants: " + ElementEnhance.GuiText;
			}
			if (GemLevel > 0) {
				ForgeDescription = ForgeDescription + "\nGem: " + GemElement + ", level " + GemLevel.GuiText;
			}
		}

		/// <summary>
		/// Current effect size in percent. BonusExp and BonusGrowth use their own linear formulas.
		/// Every other special uses factor * (1 + quality value) * (1 + level) * tier boost, with
		/// tiers above 3 counted as 6 and SoulSword fixed at 3. For example, the default factor on
		/// a tier 2 item at quality value 5 and level 10 gives 0.088185 * 6 * 11 * 2 ≈ 11.64.
		/// </summary>
		public CDouble SpecialEffectBoost {
			get {
				if (Special == Specials.BonusExp) {
					return 2.5d * UpgradeLevel / 8d * (int)Quality;
				}
				else if(Special == Specials.BonusGrowth){
					return 1.5d * UpgradeLevel / 8d * (int)Quality;
				}
				CDouble tierBoost = Tier;
				if (Tier > 3) {
					tierBoost = 6;
				}
				if (Type == Equips.SoulSword) {
					tierBoost = 3;
				}
				var result = SpecialEffectBase * (1 + (int)Quality) * (1 + UpgradeLevel) * tierBoost;
				// Only level 20 exactly is rounded to two decimals; other levels keep full
				// precision.
				if (UpgradeLevel == 20) {
					result = (result * 100).Rounded / 100;
				}
				// For an SSS CandyCane, fixed values at levels 20 and 25 replace the formula
				// result.
				if (Type == Equips.CandyCane && Quality == Qualities.SSS) {
					if (UpgradeLevel == 20) {
						result = 101;
					}
					if (UpgradeLevel == 25) {
						result = 125;
					}
				}
				return result;
			}
		}
		/// <summary>
		/// Same formula with the second factor and no special cases; it is zero for specials that
		/// leave SpecialEffectBase2 at 0.
		/// </summary>
		public CDouble SpecialEffectBoost2 {
			get {
				CDouble tierBoost = Tier;
				if (Tier > 3) {
					tierBoost = 6;
				}
				var result = SpecialEffectBase2 * (1 + (int)Quality) * (1 + UpgradeLevel) * tierBoost;
				if (UpgradeLevel == 20) {
					result = (result * 100).Rounded / 100;
				}
				return result;
			}
		}

		/// <summary>
		/// Uses Tier directly rather than a tier boost, and passes the product with the bounds 0
		/// and 100 to Check.MinMax. For example, tier 1, quality value 5 and level 10 give 0.17637
		/// * 6 * 11 ≈ 11.64.
		/// </summary>
		public CDouble PartyLeechBoost {
			get {
				return Check.MinMax(PartyLeechBoostBase * (1 + (int)Quality) * (1 + UpgradeLevel) * Tier, 0, 100);
			}
		}

		/// <summary>
		/// Last quality roll made by ForgeEquip; it is static, so every item shares it.
		/// </summary>
		public static CDouble LastForgeRng = 0;
		/// <summary>
		/// Creates an item of the given type. Init runs first so Tier and Element are known for the
		/// chances, then again after the roll so the stats reflect the rolled quality.
		/// </summary>
		public static PetEquip ForgeEquip(Equips type, Pet blacksmith, Qualities usedEquipQuali) {
			PetEquip equip = new PetEquip() {
				Type = type
			};
			equip.Init();

			var addElement = 0d;
			// If the item's element matches the blacksmith's dungeon element, the quality
			// multiplier rises by 10%.
			if (equip.Element == blacksmith.Dungeon.Element) {
				addElement = 10;
			}
			var isT4 = equip.Tier == 4;
			// For tier 4 the Unity generator is reseeded from the blacksmith's class state, so the
			// same state gives the same roll; other tiers continue the current random sequence.
			if (equip.Tier == 4) {
				UnityEngine.Random.InitState(blacksmith.Dungeon.Class.RandomStateT4);
			}
			// The roll in 0..100 is compared against running sums of the chances from SSS down,
			// and a roll above all eight sums leaves F. For example, chances SSS 4, SS 5 and S 6
			// with a roll of 12 give S, since 12 > 9 and 12 <= 15.
			var rng = UnityEngine.Random.Range(0.0f, 100.0f);
			LastForgeRng = rng;
			Qualities quali = Qualities.F;
			CDouble percSSS = equip.CraftingChance(Qualities.SSS, blacksmith, usedEquipQuali, (int)addElement, isT4);
			CDouble percSS = equip.CraftingChance(Qualities.SS, blacksmith, usedEquipQuali, (int)addElement, isT4);
			CDouble percS = equip.CraftingChance(Qualities.S, blacksmith, usedEquipQuali, (int)addElement, isT4);
			CDouble percA = equip.CraftingChance(Qualities.A, blacksmith, usedEquipQuali, (int)addElement, isT4);
			CDouble percB = equip.CraftingChance(Qualities.B, blacksmith, usedEquipQuali, (int)addElement, isT4);
			CDouble percC = equip.CraftingChance(Qualities.C, blacksmith, usedEquipQuali, (int)addElement, isT4);
			CDouble percD = equip.CraftingChance(Qualities.D, blacksmith, usedEquipQuali, (int)addElement, isT4);
			CDouble percE = equip.CraftingChance(Qualities.E, blacksmith, usedEquipQuali, (int)addElement, isT4);
			if (rng <= percSSS) {
				quali = Qualities.SSS;
			}
			else if (rng <= percSSS + percSS) {
				quali = Qualities.SS;
			}
			else if (rng <= percSSS + percSS + percS) {
				quali = Qualities.S;
			}
			else if (rng <= percSSS + percSS + percS + percA) {
				quali = Qualities.A;
			}
			else if (rng <= percSSS + percSS + percS + percA + percB) {
				quali = Qualities.B;
			}
			else if (rng <= percSSS + percSS + percS + percA + percB + percC) {
				quali = Qualities.C;
			}
			else if (rng <= percSSS + percSS + percS + percA + percB + percC + percD) {
				quali = Qualities.D;
			}
			else if (rng <= percSSS + percSS + percS + percA + percB + percC + percD + percE) {
				quali = Qualities.E;
			}
			equip.Quality = quali;
			equip.Init();
			return equip;
		}
		/// <summary>
		/// Returns the chance in percent for one grade. Each grade gets the weight (k - baseQuality
		/// + usedEquipBonus) * workMulti, with k running from 5 for SSS to 12 for E, so lower
		/// grades weigh more. That weight is capped at 100 minus the raw weights of all better
		/// grades and floored at 0; whatever the eight grades leave below 100 goes to F in
		/// ForgeEquip.
		/// </summary>
		public CDouble CraftingChance(Qualities quality, Pet blacksmith, Qualities qualityUsedEquip, double elementBonus, bool isT4) {
			CDouble workMulti = blacksmith.Dungeon.BlackSmithQualityMulti(App.State, blacksmith, isT4) * (1 + elementBonus / 100);
			// The consumed item's quality value times 0.2, so value 8 adds 1.6 to every weight.
			CDouble usedEquipBonus = (int)qualityUsedEquip * 2;
			usedEquipBonus /= 10;
			// Higher tiers lower every weight: tier 4 counts as 6 and tier 5 as 10. At tier 5 the
			// SSS weight is (usedEquipBonus - 5) * workMulti, which is zero unless the bonus
			// exceeds 5.
			CDouble baseQuality = Tier;
			if (Tier == 4) {
				baseQuality = 6;
			}
			if (Tier > 4) {
				baseQuality = Tier * 2;
			}
			// For example, tier 1 with no used-equip bonus and workMulti 1 gives weights 4, 5, 6,
			// 7, 8, 9, 10 and 11, which sum to 60, so F gets the remaining 40%.
			CDouble Esss = (5 - baseQuality + usedEquipBonus) * workMulti;
			CDouble Ess = (6 - baseQuality + usedEquipBonus) * workMulti;
			CDouble Es = (7 - baseQuality + usedEquipBonus) * workMulti;
			CDouble Ea = (8 - baseQuality + usedEquipBonus) * workMulti;
			CDouble Eb = (9 - baseQuality + usedEquipBonus) * workMulti;
			CDouble Ec = (10 - baseQuality + usedEquipBonus) * workMulti;
			CDouble Ed = (11 - baseQuality + usedEquipBonus) * workMulti;
			CDouble Ee = (12 - baseQuality + usedEquipBonus) * workMulti;

			// The caps keep the running sums at most 100. With tier 1 and workMulti 3 the weights
			// are 12, 15, 18, 21, 24, 27, 30 and 33; C is capped to 100 - 90 = 10, and D and E
			// fall to 0.
			CDouble minOtherChance = 100;
			// This default is only returned for a grade without a case, such as F.
			CDouble result = 100 - Esss - Ess - Es - Ea - Eb - Ec - Ed - Ee;
			switch (quality) {
				case Qualities.E:
					minOtherChance = 100 - Esss - Ess - Es - Ea - Eb - Ec - Ed;
					result = Ee;
					break;
				case Qualities.D:
					minOtherChance = 100 - Esss - Ess - Es - Ea - Eb - Ec;
					result = Ed;
					break;
				case Qualities.C:
					minOtherChance = 100 - Esss - Ess - Es - Ea - Eb;
					result = Ec;
					break;
				case Qualities.B:
					minOtherChance = 100 - Esss - Ess - Es - Ea;
					result = Eb;
					break;
				case Qualities.A:
					minOtherChance = 100 - Esss - Ess - Es;
					result = Ea;
					break;
				case Qualities.S:
					minOtherChance = 100 - Esss - Ess;
					result = Es;
					break;
				case Qualities.SS:
					minOtherChance = 100 - Esss;
					result = Ess;
					break;
				case Qualities.SSS:
					minOtherChance = 100;
					result = Esss;
					break;
			}
			if (result > minOtherChance) {
				result = minOtherChance;
			}
			if (result < 0) {
				result = 0;
			}
			return result;
		}
		/// <summary>
		/// Shared template list, filled by InitBaseEquip and searched by Init.
		/// </summary>
		public static List<PetEquip> BaseEquips = new List<PetEquip>();
		/// <summary>
		/// Reads the resource as tab-separated rows, skipping the first two lines and any row whose
		/// first cell is empty. The columns are, in order: type, description, HP, attack, defense,
		/// speed, element, slot, fire, water, wind, earth, dark, light, tier and special. The new
		/// list replaces BaseEquips only after every row has been read.
		/// </summary>
		public static void InitBaseEquip() {
			var result = new List<PetEquip>();
			TextAsset data = Resources.Load("ITRTG Pet Evolutions - Equip") as TextAsset;
			var lines = data.text.Replace("\r", "").Split('\n');
			var rowNr = 0;
			foreach (var line in lines) {
				rowNr++;
				if (rowNr < 3) {
					continue;
				}
				var values = line.Split('\t');
				if (string.IsNullOrEmpty(values[0])) {
					continue;
				}
				var equip = new PetEquip();
				for (int valuesIndex = 0; valuesIndex < values.Length; valuesIndex++) {
					var value = values[valuesIndex];
					// Empty cells keep the constructor defaults, so a row with no special column
					// leaves Specials.None.
					if (string.IsNullOrEmpty(value)) {
						continue;
					}
					if (valuesIndex == 0) {
						// Enum names are matched ignoring case; an unknown name makes Enum.Parse
						// throw.
						equip.Type = (Equips)System.Enum.Parse(typeof(Equips), value, true);
						equip.Name = Conv.SpaceBeforeUppercase(equip.Type.ToString(), false);
					}
					else if (valuesIndex == 1) {
						equip.BaseDescription = value;
					}
					else if (valuesIndex == 2) {
						equip.BaseHP = equip.HP = Conv.StringToInt(value);
					}
					else if (valuesIndex == 3) {
						equip.BaseAttack = equip.Attack = Conv.StringToInt(value);
					}
					else if (valuesIndex == 4) {
						equip.BaseDefense = equip.Defense = Conv.StringToInt(value);
					}
					else if (valuesIndex == 5) {
						equip.BaseSpeed = equip.Speed = Conv.StringToInt(value);
					}
					else if (valuesIndex == 6) {
						equip.Element = (Elements)System.Enum.Parse(typeof(Elements), value, true);
					}
					else if (valuesIndex == 7) {
						equip.Slot = (EquipSlot)System.Enum.Parse(typeof(EquipSlot), value, true);
					}
					else if (valuesIndex == 8) {
						equip.BaseFire = Conv.StringToInt(value);
					}
					else if (valuesIndex == 9) {
						equip.BaseWater = Conv.StringToInt(value);
					}
					else if (valuesIndex == 10) {
						equip.BaseWind = Conv.StringToInt(value);
					}
					else if (valuesIndex == 11) {
						equip.BaseEarth = Conv.StringToInt(value);
					}
					else if (valuesIndex == 12) {
						equip.BaseDark = Conv.StringToInt(value);
					}
					else if (valuesIndex == 13) {
						equip.BaseLight = Conv.StringToInt(value);
					}
					else if (valuesIndex == 14) {
						equip.Tier = Conv.StringToInt(value);
					}
					else if (valuesIndex == 15) {
						equip.Special = (Specials)System.Enum.Parse(typeof(Specials), value, true);
					}
					// The current elements are set to the base values after every cell, so
					// templates carry unscaled element values.
					equip.Fire = equip.BaseFire;
					equip.Water = equip.BaseWater;
					equip.Wind = equip.BaseWind;
					equip.Earth = equip.BaseEarth;
					equip.Dark = equip.BaseDark;
					equip.Light = equip.BaseLight;
				}
				// Gives each template its descriptions at the default quality and level.
				equip.InitSpecialDesc();
				result.Add(equip);
			}
			BaseEquips = result;
		}
		/// <summary>
		/// Returns a gem one level lower, or at the same level when ChpGemKeepLv is set, so a level
		/// 1 gem returns nothing without that flag. The stats keep the gem bonus until Init runs
		/// again, and the cached Gem object is not cleared.
		/// </summary>
		public void RemoveGem(GameState state) {
			if (GemLevel > 0) {
				var gemReturn = GemLevel - 1;
				if (state.Ext.ChpGemKeepLv) {
					gemReturn = GemLevel;
				}
				if (gemReturn > 0) {
					state.Ext.AddGems(GemElement, 1, gemReturn);
				}
				GuiBase.ShowToast("Your " + GemElement + " gem lv " + GemLevel.GuiText + " was removed.");
				GemLevel = 0;
			}
		}
		/// <summary>
		/// Rebuilds the stats after the caller raised UpgradeLevel.
		/// </summary>
		public void MinorUpgrade() {
			Init();
		}
		/// <summary>
		/// Raises the quality by one grade, up to SSS.
		/// </summary>
		public void Reforge() {
			ApplyUpgrades(EquipUpgrades.Reforge, true);
		}
		/// <summary>
		/// Applies one step of the given improvement: +1 upgrade level, +1 quality grade (capped at
		/// SSS) or +1 element enchant. With init the stats are rebuilt right away.
		/// </summary>
		public void ApplyUpgrades(EquipUpgrades upgradeType, bool init) {
			// Pass init as false to apply several steps and call Init once afterwards.
			// UpgradeLevel has no cap here, and ElementEnhance is only clamped when Init runs.
			switch (upgradeType) {
				case EquipUpgrades.Upgrade:
					UpgradeLevel += 1;
					break;
				case EquipUpgrades.Reforge:
					// Moves to the next enum value, so quality value 5 becomes 6.
					if (Quality < Qualities.SSS) {
						Quality = Quality + 1;
					}
					break;
				case EquipUpgrades.Enhance:
					ElementEnhance += 1;
					break;
			}
			if (init) {
				Init();
			}
		}
		/// <summary>
		/// Finds the pet wearing this very item in one of its slots.
		/// </summary>
		public bool IsEquippedOnPet(GameState state, out Pet pet) {
			// Takes the first pet whose weapon, armor or accessory slot holds this instance; pet
			// is null when there is none.
			pet = state.Ext.AllPets.FirstOrDefault(x => x.Dungeon.Weapon == this || x.Dungeon.Armor == this || x.Dungeon.Accessory == this);
			return pet != null;
		}
	}
}
