/*
 * Holds one special ability of an equip (its kind, base power and level) and converts it to and
 * from a tagged base64 string. AdvEquip stores its specials as a list of these strings and
 * rebuilds each one through the string constructor.
 */
using System;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Adv {
	public class EquipSpecial : Serializer {

		public AdvSpecials Special;
		public CDouble BasePower   = 0;
		public CDouble Level       = 0;

		public EquipSpecial() {}

		public EquipSpecial(string base64String) {
			Deserialize(base64String);
		}

		public string Serialize() {
			var sb = new System.Text.StringBuilder();

			Helper.Conv.AppendValue(sb, "a", (int) Special);
			Helper.Conv.AppendValue(sb, "b", BasePower.Serialize());
			Helper.Conv.AppendValue(sb, "c", Level.Serialize());

			return Helper.Conv.ToBase64(sb.ToString(), "EquipSpecial");
		}

		/// <summary>
		/// A failed load is only logged, leaving the record as far as it was read.
		/// </summary>
		public void Deserialize(string base64String) {
			try {
				string[] parts = Helper.Conv.StringPartsFromBase64(base64String, "EquipSpecial");

				Special      = (AdvSpecials) Helper.Conv.getIntFromParts(parts, "a");
				BasePower    = Helper.Conv.getCDoubleFromParts(parts, "b");
				Level        = Helper.Conv.getCDoubleFromParts(parts, "c");
			}
			catch(System.Exception e){
				Log.Error("Failed to load pet equip: " +base64String +"\n" + e.StackTrace);
			}
		}
	}
}
