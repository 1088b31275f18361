/*
 * Holds a set of flat battle stats: HP, attack, defense, magic stats, speed, hit, and an attack
 * and a resistance value for each element, all starting at zero. Serialize and Deserialize convert
 * the whole set to and from a base64 string of single-letter keyed values tagged "MVBattleStats".
 * AdvBattleMod inherits this set unchanged.
 */
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Adv
{
	public class AdvBattleStats : Serializer
	{
		public Assets.Scripts.Data.CDouble MaxHp = 0.0;
		public Assets.Scripts.Data.CDouble HP = 0.0;
		public Assets.Scripts.Data.CDouble Attack = 0.0;
		public Assets.Scripts.Data.CDouble Defense = 0.0;
		public Assets.Scripts.Data.CDouble Int = 0.0;
		public Assets.Scripts.Data.CDouble Res = 0.0;
		public Assets.Scripts.Data.CDouble Hit = 0.0;
		public Assets.Scripts.Data.CDouble Speed = 0.0;
		public Assets.Scripts.Data.CDouble WaterAttack = 0.0;
		public Assets.Scripts.Data.CDouble FireAttack = 0.0;
		public Assets.Scripts.Data.CDouble WindAttack = 0.0;
		public Assets.Scripts.Data.CDouble EarthAttack = 0.0;
		public Assets.Scripts.Data.CDouble LightAttack = 0.0;
		public Assets.Scripts.Data.CDouble DarkAttack = 0.0;
		public Assets.Scripts.Data.CDouble PhysicalResistance = 0.0;
		public Assets.Scripts.Data.CDouble MagicResistance = 0.0;
		public Assets.Scripts.Data.CDouble WaterResistance = 0.0;
		public Assets.Scripts.Data.CDouble FireResistance = 0.0;
		public Assets.Scripts.Data.CDouble WindResistance = 0.0;
		public Assets.Scripts.Data.CDouble EarthResistance = 0.0;
		public Assets.Scripts.Data.CDouble LightResistance = 0.0;
		public Assets.Scripts.Data.CDouble DarkResistance = 0.0;

        /// <summary>
        /// Leaves every stat at zero.
        /// </summary>
        public AdvBattleStats()
		{
		}

		/// <summary>
		/// Restores stats from a string produced by Serialize.
		/// </summary>
		public AdvBattleStats(string base64String)
		{
			Deserialize(base64String);
		}

		/// <summary>
		/// Key letters follow save order, not declaration order: Speed is "c" and Hit is written
		/// last as "v". A new stat needs an unused letter here and the same letter in Deserialize.
		/// </summary>
		public string Serialize()
		{
			var sb = new StringBuilder();
			Conv.AppendValue(sb, "a", MaxHp.Serialize());
			Conv.AppendValue(sb, "b", HP.Serialize());
			Conv.AppendValue(sb, "c", Speed.Serialize());
			Conv.AppendValue(sb, "d", Attack.Serialize());
			Conv.AppendValue(sb, "e", Defense.Serialize());
			Conv.AppendValue(sb, "f", Int.Serialize());
			Conv.AppendValue(sb, "g", Res.Serialize());
			Conv.AppendValue(sb, "h", WaterAttack.Serialize());
			Conv.AppendValue(sb, "i", FireAttack.Serialize());
			Conv.AppendValue(sb, "j", WindAttack.Serialize());
			Conv.AppendValue(sb, "k", EarthAttack.Serialize());
			Conv.AppendValue(sb, "l", LightAttack.Serialize());
			Conv.AppendValue(sb, "m", DarkAttack.Serialize());
			Conv.AppendValue(sb, "n", PhysicalResistance.Serialize());
			Conv.AppendValue(sb, "o", MagicResistance.Serialize());
			Conv.AppendValue(sb, "p", WaterResistance.Serialize());
			Conv.AppendValue(sb, "q", FireResistance.Serialize());
			Conv.AppendValue(sb, "r", WindResistance.Serialize());
			Conv.AppendValue(sb, "s", EarthResistance.Serialize());
			Conv.AppendValue(sb, "t", LightResistance.Serialize());
			Conv.AppendValue(sb, "u", DarkResistance.Serialize());
			Conv.AppendValue(sb, "v", Hit.Serialize());
			// The tag must equal the one Deserialize passes to StringPartsFromBase64.
			return Conv.ToBase64(sb.ToString(), "MVBattleStats");
		}

		public void Deserialize(string base64String)
		{
			// Empty input is logged and ignored, so every stat keeps its previous value.
			if (string.IsNullOrEmpty(base64String))
			{
				Log.Error("MVBattleStats.FromString with empty value!");
				return;
			}
			var parts = Conv.StringPartsFromBase64(base64String, "MVBattleStats");
			// Every stat is overwritten from its key, HP included, so a load replaces the current
			// values entirely.
			MaxHp = Conv.getCDoubleFromParts(parts, "a");
			HP = Conv.getCDoubleFromParts(parts, "b");
			Speed = Conv.getCDoubleFromParts(parts, "c");
			Attack = Conv.getCDoubleFromParts(parts, "d");
			Defense = Conv.getCDoubleFromParts(parts, "e");
			Int = Conv.getCDoubleFromParts(parts, "f");
			Res = Conv.getCDoubleFromParts(parts, "g");
			WaterAttack = Conv.getCDoubleFromParts(parts, "h");
			FireAttack = Conv.getCDoubleFromParts(parts, "i");
			WindAttack = Conv.getCDoubleFromParts(parts, "j");
			EarthAttack = Conv.getCDoubleFromParts(parts, "k");
			LightAttack = Conv.getCDoubleFromParts(parts, "l");
			DarkAttack = Conv.getCDoubleFromParts(parts, "m");
			PhysicalResistance = Conv.getCDoubleFromParts(parts, "n");
			MagicResistance = Conv.getCDoubleFromParts(parts, "o");
			WaterResistance = Conv.getCDoubleFromParts(parts, "p");
			FireResistance = Conv.getCDoubleFromParts(parts, "q");
			WindResistance = Conv.getCDoubleFromParts(parts, "r");
			EarthResistance = Conv.getCDoubleFromParts(parts, "s");
			LightResistance = Conv.getCDoubleFromParts(parts, "t");
			DarkResistance = Conv.getCDoubleFromParts(parts, "u");
			Hit = Conv.getCDoubleFromParts(parts, "v");
		}
		
	}
}
