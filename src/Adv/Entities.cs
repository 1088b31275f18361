/*
 * Defines the adventure equipment and item records and their save format. Each record writes its
 * fields as short keyed values that Helper.Conv packs into a tagged base64 string, and the string
 * constructor reads them back. AdvEquip keeps stored base values apart from derived ones. Init
 * rebuilds Slot, Name and the scaled Stats from Type, UpgradeLevel, Quality and BaseStats, and it
 * runs after both loading and AutoGenerate. AutoGenerate rolls a new equip in place, then
 * registers it with the adventure state's ids and owned list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Adv {
	/// <summary>
	/// The fields from Type through EquippedSlot are saved. The fields from Slot down are derived
	/// or transient and are not written.
	/// </summary>
	public class AdvEquip : Serializer {

		public AdvEquips         Type;
		public CDouble           UpgradeLevel     = 0;
		public AdvPrefixes       Quality          = AdvPrefixes.Poor;
		public int               EquipId          = 0;
		public Elements          Element;
		public List<EquipSpecial> SpecialAbilities = new List<EquipSpecial>();
		public AdvBattleStats    BaseStats        = new AdvBattleStats();
		public bool              IsTwohanded      = false;
		public AdvEquipSlot      EquippedSlot;

		public AdvEquipSlot      Slot;
		public string            Name             = "";
		public string            Description      = "";
		public AdvBattleStats    Stats            = new AdvBattleStats();
		public CDouble           AutoGenerationPower = 0;

		/// <summary>
		/// Cache for the Image property.
		/// </summary>
		private Texture2D image;

		public AdvEquip(){}

		public AdvEquip(string base64String) {
			Deserialize(base64String);
		}

		public string Serialize() {
			var sb = new System.Text.StringBuilder();

			Helper.Conv.AppendValue(sb, "a", (int) Type);
			Helper.Conv.AppendValue(sb, "b", UpgradeLevel.Serialize());
			Helper.Conv.AppendValue(sb, "c", (int) Quality);
			Helper.Conv.AppendValue(sb, "d", EquipId);
			Helper.Conv.AppendValue(sb, "e", (int) Element);
			Helper.Conv.AppendList(sb, SpecialAbilities, "g");
			Helper.Conv.AppendValue(sb, "h", BaseStats.Serialize());
			Helper.Conv.AppendValue(sb, "i", IsTwohanded);
			Helper.Conv.AppendValue(sb, "j", (int) EquippedSlot);

			return Helper.Conv.ToBase64(sb.ToString(), "PetEquip");
		}

		public void Deserialize(string base64String) {
			if(!String.IsNullOrEmpty(base64String) && base64String.Equals("0")){
				Log.Info("PetEquip.Deserialize with empty value!");
			}
			// A failure part way keeps the fields read so far and leaves the rest as they were.
			// Init still runs afterwards, so Stats, Slot and Name match whatever was loaded.
			try {
				string[] parts = Helper.Conv.StringPartsFromBase64(base64String, "PetEquip");

				Type        = (AdvEquips) Helper.Conv.getIntFromParts(parts, "a");
				UpgradeLevel = Helper.Conv.getCDoubleFromParts(parts, "b");
				// Upgrade levels are whole numbers, so any stored fraction is dropped.
				UpgradeLevel.Floor();
				int quality = Helper.Conv.getIntFromParts(parts, "c");
				Quality     = (AdvPrefixes) quality;
				EquipId     = Helper.Conv.getIntFromParts(parts, "d");
				Element     = (Elements) Helper.Conv.getIntFromParts(parts, "e");
				string specialsString = Helper.Conv.getStringFromParts(parts, "g");
				// The specials list is split on '&' and empty pieces are skipped. Each remaining
				// piece is decoded as one EquipSpecial.
				string[] specialsParts = specialsString.Split('&');
				SpecialAbilities = new List<EquipSpecial>();
				foreach (var i in specialsParts) {
					if(!String.IsNullOrEmpty(i)){
						SpecialAbilities.Add(new EquipSpecial(i));
					}
				}
				BaseStats    = new AdvBattleStats(Helper.Conv.getStringFromParts(parts, "h"));
				IsTwohanded  = Helper.Conv.getBoolFromParts(parts, "i");
				EquippedSlot = (AdvEquipSlot) Helper.Conv.getIntFromParts(parts, "j", 0);
			}
			catch(System.Exception e){
				Log.Error("Failed to load pet equip: " +base64String +"\n" + e.StackTrace);
			}
			Init();
		}

		public override string ToString() {
			return EquipId + ": " + Type + ", Quali: " + Quality + ", Level: " + UpgradeLevel?.ToString();
		}

		/// <summary>
		/// Returns null without changes once more than 100 equips are owned; at exactly 100 it
		/// still adds one. Otherwise it fills this object in place, so Type and AutoGenerationPower
		/// should be set beforehand.
		/// </summary>
		public AdvEquip AutoGenerate(GameState state){
			var maxEquipCnt = 100;
			if(state.Adventure.OwnedEquips.Count > maxEquipCnt){
				return null;
			}
			// Power varies by up to half either way. For example, AutoGenerationPower 100 yields
			// 50 to 150.
			var power = AutoGenerationPower * UnityEngine.Random.Range(0.5f, 1.5f);

			SetSlot();

			// Base stats from any earlier roll are discarded.
			BaseStats = new AdvBattleStats();

			// Range(0, 100) gives 0 to 99. So Poor, Flawed, Normal and Good each have a 20%
			// chance, Superior 15% and Exceptional 5%.
			var rand = UnityEngine.Random.Range(0, 100);
			if(rand < 20){
				Quality = AdvPrefixes.Poor;
			}
			else if(rand < 40){
				Quality = AdvPrefixes.Flawed;
			}
			else if(rand < 60){
				Quality = AdvPrefixes.Normal;
			}
			else if(rand < 80){
				Quality = AdvPrefixes.Good;
			}
			else if(rand < 95){
				Quality = AdvPrefixes.Superior;
			}
			else {
				Quality = AdvPrefixes.Exceptional;
			}

			// The rolled power goes into one base stat picked by type. For example, ClothBoots
			// sets Speed, and both ClothMantle and ClothPants set Defense.
			switch(Type) {
				case AdvEquips.RustyKnife:
					BaseStats.Attack = power;
					break;
				case AdvEquips.ClothMantle:
					BaseStats.Defense = power;
					break;
				case AdvEquips.ClothBracers:
					BaseStats.Hit = power;
					break;
				case AdvEquips.ClothBoots:
					BaseStats.Speed = power;
					break;
				case AdvEquips.ClothHood:
					BaseStats.Int = power;
					break;
				case AdvEquips.ClothPants:
					BaseStats.Defense = power;
					break;
				case AdvEquips.LeatherBelt:
					break;
				case AdvEquips.IronRing:
					break;
				case AdvEquips.IronNecklace:
					break;
				case AdvEquips.IronKnuckles:
					break;
				case AdvEquips.ShortBow:
					break;
				case AdvEquips.IronDagger:
					break;
				case AdvEquips.WoodenShield:
					break;
				case AdvEquips.IronWand:
					break;
				case AdvEquips.IronSword:
					break;
				case AdvEquips.IronSpear:
					break;

				case AdvEquips.MagicBook:
					break;

			}

			// Init runs first so the item is registered with its scaled Stats, Slot and Name
			// already set.
			Init();
			state.Adventure.SetId(this);
			state.Adventure.OwnedEquips.Add(this);
			return this;
		}

		/// <summary>
		/// Every stat is BaseStats times one multiplier, mp = (1 + UpgradeLevel / 20) *
		/// QualityMulti(Quality). For instance, UpgradeLevel 20 doubles what QualityMulti alone
		/// gives.
		/// </summary>
		public void Init() {
			SetSlot();
			Name = Conv.SpaceBeforeUppercase(Type.ToString());
			var mp = (1 + UpgradeLevel / 20) * QualityMulti(Quality);
			Stats.MaxHp     = BaseStats.MaxHp * mp;
			Stats.HP        = BaseStats.HP * mp;
			Stats.Attack    = BaseStats.Attack * mp;
			Stats.Defense   = BaseStats.Defense * mp;
			Stats.Int       = BaseStats.Int * mp;
			Stats.Res       = BaseStats.Res * mp;
			Stats.Hit       = BaseStats.Hit * mp;
			Stats.Speed     = BaseStats.Speed * mp;
			Stats.WaterAttack  = BaseStats.WaterAttack * mp;
			Stats.FireAttack   = BaseStats.FireAttack * mp;
			Stats.WindAttack   = BaseStats.WindAttack * mp;
			Stats.EarthAttack  = BaseStats.EarthAttack * mp;
			Stats.LightAttack  = BaseStats.LightAttack * mp;
			Stats.DarkAttack   = BaseStats.DarkAttack * mp;
			Stats.PhysicalResistance = BaseStats.PhysicalResistance * mp;
			Stats.MagicResistance    = BaseStats.MagicResistance * mp;
			Stats.WaterResistance    = BaseStats.WaterResistance * mp;
			Stats.FireResistance     = BaseStats.FireResistance * mp;
			Stats.WindResistance     = BaseStats.WindResistance * mp;
			Stats.EarthResistance    = BaseStats.EarthResistance * mp;
			Stats.LightResistance    = BaseStats.LightResistance * mp;
			Stats.DarkResistance     = BaseStats.DarkResistance * mp;
		}

		/// <summary>
		/// Types not listed, such as None, leave Slot as it was.
		/// </summary>
		public void SetSlot() {
			switch(Type) {
				case AdvEquips.RustyKnife:
					Slot = AdvEquipSlot.Weapon;
					break;
				case AdvEquips.ClothMantle:
					Slot = AdvEquipSlot.Chest;
					break;
				case AdvEquips.ClothBracers:
					Slot = AdvEquipSlot.Bracers;
					break;
				case AdvEquips.ClothBoots:
					Slot = AdvEquipSlot.Shoes;
					break;
				case AdvEquips.ClothHood:
					Slot = AdvEquipSlot.Headgear;
					break;
				case AdvEquips.ClothPants:
					Slot = AdvEquipSlot.Pants;
					break;
				case AdvEquips.LeatherBelt:
					Slot = AdvEquipSlot.Accessory;
					break;
				case AdvEquips.IronRing:
					Slot = AdvEquipSlot.Accessory;
					break;
				case AdvEquips.IronNecklace:
					Slot = AdvEquipSlot.Neck;
					break;
				case AdvEquips.IronKnuckles:
					Slot = AdvEquipSlot.BothHanded;
					break;
				case AdvEquips.ShortBow:
					Slot = AdvEquipSlot.BothHanded;
					break;
				case AdvEquips.IronDagger:
					Slot = AdvEquipSlot.Weapon;
					break;
				case AdvEquips.WoodenShield:
					Slot = AdvEquipSlot.OffHand;
					break;
				case AdvEquips.IronWand:
					Slot = AdvEquipSlot.BothHanded;
					break;
				case AdvEquips.IronSword:
					Slot = AdvEquipSlot.Weapon;
					break;

				case AdvEquips.IronSpear:
					Slot = AdvEquipSlot.BothHanded;
					break;

				case AdvEquips.MagicBook:
					Slot = AdvEquipSlot.Weapon;
					break;
			}
		}

		/// <summary>
		/// Reads the quality's underlying enum value as a percentage, so a value of 100 gives a
		/// multiplier of 1.
		/// </summary>
		public static CDouble QualityMulti(AdvPrefixes quality){
			return (int) quality / 100f;
		}

		/// <summary>
		/// An empty Name marks an empty slot. Otherwise the result is the quality and name, then '
		/// + ' and the upgrade level text when the level is above 0.
		/// </summary>
		public string NameWithInfo(){
			if(String.IsNullOrEmpty(Name)){
				return "No " + Slot + " equipped";
			}
			var name = Quality + " " + Name;
			if(UpgradeLevel > 0){
				name += " + " + UpgradeLevel.GuiText;
			}
			return name;
		}

		/// <summary>
		/// The empty case names the slot argument, not this item's Slot. Otherwise NameWithInfo is
		/// followed by Description on a new line.
		/// </summary>
		public string NameWithSpecialDesc(bool withGem = true, EquipSlot slot = EquipSlot.Accessory){
			if(String.IsNullOrEmpty(Name)){
				return "No " + slot + " equipped";
			}
			return NameWithInfo() + "\n" + Description;
		}

		/// <summary>
		/// Lists the scaled Stats. The first seven values carry a percent sign, the elemental
		/// attacks do not, and resistances are left out.
		/// </summary>
		public string StatsDesc(){
			return NameWithInfo() + "\n" +
				"HP: " + Stats.MaxHp.GuiText + "%, " +
				"Attack: " + Stats.Attack.GuiText + " %, " +
				"Defense: " + Stats.Defense.GuiText + "%, " +
				"Magic Attack: " + Stats.Int.GuiText +" %, " +
				"Magic Defense: " +Stats.Res.GuiText + "%, " +
				"Hit: " + Stats.Hit.GuiText + "%, " +
				"Speed: " + Stats.Speed.GuiText + "%, " +
				"Water Attack: " + Stats.WaterAttack.GuiText + ", " +
				"Fire Attack: " + Stats.FireAttack.GuiText + ", " +
				"Earth Attack: " + Stats.EarthAttack.GuiText + ", " +
				"Wind Attack: " +Stats.WindAttack.GuiText + ", " +
				"Light Attack: " + Stats.LightAttack.GuiText + ", " +
				"Dark Attack: " + Stats.DarkAttack.GuiText + ".\n";
		}

		/// <summary>
		/// Loaded on first use and cached; a load that returns null is retried on the next read.
		/// Type None shows a slot placeholder. Both accessory slots share the ring image, and
		/// Weapon and BothHanded share the main-hand one.
		/// </summary>
		public Texture2D Image {
			get {
				if(image == null) {
					if(Type == AdvEquips.None) {
						var filename = Slot.ToString().ToLower() + "_background";
						if(Slot == AdvEquipSlot.Accessory1 || Slot == AdvEquipSlot.Accessory2) {
							filename = "ring_background";
						}else if(Slot == AdvEquipSlot.Weapon || Slot == AdvEquipSlot.BothHanded){
							filename = "mainhand_background";
						}
						image = (Texture2D)Resources.Load("Gui/mv/equip/" + filename, typeof(Texture2D));
					}
					else {
						// All hand slots look in the shared weapons folder. Other slots use a
						// folder named after the slot.
						if(Slot == AdvEquipSlot.OffHand || Slot == AdvEquipSlot.MainHand || Slot == AdvEquipSlot.Weapon || Slot == AdvEquipSlot.BothHanded) {
							image = (Texture2D)Resources.Load("Gui/mv/equip/weapons/" + Type.ToString().ToLower(), typeof(Texture2D));
							return image;
						}
						image = (Texture2D)Resources.Load("Gui/mv/equip/" + Slot.ToString().ToLower() + "/" + Type.ToString().ToLower(), typeof(Texture2D));
					}
				}
				return image;
			}
		}

	}

	/// <summary>
	/// Stores only the item type and count, in the same keyed base64 form under the AdvItem tag. A
	/// failed load is logged and keeps the fields as far as they were read.
	/// </summary>
	public class AdvItem : Serializer {

		public AdvItems Type;
		public CDouble Count = 0;

		public AdvItem(){}

		public AdvItem(string base64String) {
			Deserialize(base64String);
		}

		public string Serialize() {
			var sb = new System.Text.StringBuilder();

			Helper.Conv.AppendValue(sb, "a", (int) Type);
			Helper.Conv.AppendValue(sb, "b", Count.Serialize());

			return Helper.Conv.ToBase64(sb.ToString(), "AdvItem");
		}

		public void Deserialize(string base64String) {
			if(String.IsNullOrEmpty(base64String)){
				Log.Info("PetEquip.Deserialize with empty value!");
			}
			try {
				string[] parts = Helper.Conv.StringPartsFromBase64(base64String, "AdvItem");

				Type        = (AdvItems) Helper.Conv.getIntFromParts(parts, "a");
				Count       = Helper.Conv.getCDoubleFromParts(parts, "b");
			}
			catch(System.Exception e){
				Log.Error("Failed to load AdvItem: " +base64String +"\n" + e.StackTrace);
			}
		}
	}

	public class AdvResearch {
		public AdvResearch() {}
	}
}
