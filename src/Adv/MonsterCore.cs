/*
 * A monster core item that records the monster type, tier, count and quality. ToString turns these
 * into a readable line. Serialize and Deserialize round-trip the fields through keyed values
 * wrapped in base64, and the string constructor calls Deserialize. Both methods use the same keys
 * and tag, so the two must change together.
 */
using System;
using System.Text;
using Assets.Scripts.Adv;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Data;

namespace Assets.Scripts.Adv
{
    public class MonsterCore : Serializer
    {
        public AdvCharacterType Type;
        public CDouble Tier = 0;
        public CDouble Count = 0;
        public Qualities Quality;

        public MonsterCore()
        {

        }

        public MonsterCore(AdvCharacterType type)
        {
            Type = type;
        }

        public MonsterCore(string base64String)
        {
            Deserialize(base64String);
        }

        public override string ToString()
        {
            return Helper.Conv.SpaceBeforeUppercase(Type.ToString(), false) + ", Tier " + Tier.GuiText + ", Quality " + Quality.ToString() + " Monster Core";
        }

        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();

            // Enums are stored as ints and CDoubles as their ToString text, each under a
            // one-letter key. Changing a key, or renumbering AdvCharacterType or Qualities,
            // changes how stored data loads.
            Helper.Conv.AppendValue(sb, "a", (int)Type);
            Helper.Conv.AppendValue(sb, "b", Tier.ToString());
            Helper.Conv.AppendValue(sb, "c", Count.ToString());
            Helper.Conv.AppendValue(sb, "d", (int)Quality);

            return Helper.Conv.ToBase64(sb.ToString(), "MVBattleStats");
        }

        public void Deserialize(string base64String)
        {

            // On null or empty input, the method logs an error and leaves the fields as they were,
            // which after the string constructor means their defaults (Tier and Count 0).
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("MVBattleStats.FromString with empty value!");
                return;
            }

            var parts = Helper.Conv.StringPartsFromBase64(base64String, "MVBattleStats");
            Type = (AdvCharacterType)Helper.Conv.getIntFromParts(parts, "a");
            Tier = Helper.Conv.getCDoubleFromParts(parts, "b");
            Count = Helper.Conv.getCDoubleFromParts(parts, "c");
            Quality = (Qualities)Helper.Conv.getIntFromParts(parts, "d");
        }
        
        /// <summary>
        /// Count keeps its default of 0 here.
        /// </summary>
        public MonsterCore(AdvCharacterType type, Qualities quality, CDouble tier)
        {
            Type = type;
            Quality = quality;
            Tier = tier;
        }      
    }
}
