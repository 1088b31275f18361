using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The whole state of one game.
    /// </summary>
    public class GameState : Serializer
    {
        public CDouble Divinity = 0;
        public CDouble CreatingPowerBase = 1;
        public CDouble BattlePowerBase = 1;
        public CDouble MysticPowerBase = 1;
        public CDouble PhysicalPowerBase = 1;
        public int CloneAttackDivider = 1;
        public int CloneDefenseDivider = 1;
        public int CloneHealthDivider = 1;
        public bool IsBuyUnlocked;

        /// <summary>
        /// When the game was last saved, in ms since 1970; offline progress starts there.
        /// </summary>
        public long LastSaveTime;

        public Clones Clones = new Clones();
        public Multiplier Multiplier = new Multiplier();
        public Statistic Statistic = new Statistic();
        public Premium PremiumBoni = new Premium();
        public GameSettings GameSettings = new GameSettings();

        public List<Training> AllTrainings = new List<Training>();
        public List<Creation> AllCreations = new List<Creation>();
        public List<Skill> AllSkills = new List<Skill>();
        public List<Fight> AllFights = new List<Fight>();
        public List<Monument> AllMonuments = new List<Monument>();

        /// <summary>
        /// Advances every time-driven part of the game by ms milliseconds.
        /// </summary>
        public void UpdateDuration(long ms)
        {
            Statistic.TimePlayedSinceRebirth += ms;
        }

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
        }
    }
}
