using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The multipliers of the four stats (battle, creating, mystic, physical) from achievements,
    /// the current rebirth and monuments, and the god multiplier a rebirth gives.
    /// </summary>
    public class Multiplier : Serializer
    {
        public CDouble AchievementMultiBattle = 1;
        public CDouble AchievementMultiCreating = 1;
        public CDouble AchievementMultiMystic = 1;
        public CDouble AchievementMultiPhysical = 1;
        public CDouble CurrentMultiBattle = 1;
        public CDouble CurrentMultiCreating = 1;
        public CDouble CurrentMultiMystic = 1;
        public CDouble CurrentMultiPhysical = 1;
        public CDouble MonumentMultiBattle = 1;
        public CDouble MonumentMultiCreating = 1;
        public CDouble MonumentMultiMystic = 1;
        public CDouble MonumentMultiPhysical = 1;
        public CDouble GodMultiFromRebirth = 1;

        /// <summary>
        /// The stat multipliers from lucky draws and ad points; they last until the rebirth.
        /// </summary>
        public CDouble DrawMultiBattle = 1;
        public CDouble DrawMultiCreating = 1;
        public CDouble DrawMultiMystic = 1;
        public CDouble DrawMultiPhysical = 1;

        /// <summary>
        /// The stat multipliers from the pets, set by UpdatePetMultis.
        /// </summary>
        public CDouble PetMultiBattle = 1;
        public CDouble PetMultiCreation = 1;
        public CDouble PetMultiMystic = 1;
        public CDouble PetMultiPhysical = 1;

        /// <summary>
        /// Sets the pet multipliers from the total growth of the unlocked pets: each point of
        /// growth adds 1% to creating, and to physical, mystic and battle times the strategy room
        /// share and the dojo boost of that stat. withoutPets (a run without pets) sets all four
        /// to 1.
        /// </summary>
        public void UpdatePetMultis(GameState state, bool withoutPets)
        {
            PetMultiBattle = 1;
            PetMultiCreation = 1;
            PetMultiMystic = 1;
            PetMultiPhysical = 1;
            if (withoutPets)
            {
                return;
            }

            CDouble growth = 0;
            foreach (var pet in state.Ext.AllPets)
            {
                if (pet.IsUnlocked)
                {
                    growth += pet.GetTotalGrowth(state);
                }
            }

            CDouble percent = growth / 100;
            var room = state.Village.StrategyRoom;
            var dojo = state.Village.Dojo;
            PetMultiPhysical = 1 + percent * room.PetPhysicalMulti * dojo.PhysicalMulti;
            PetMultiMystic = 1 + percent * room.PetMysticMulti * dojo.MysticMulti;
            PetMultiBattle = 1 + percent * room.PetBattleMulti * dojo.BattleMulti;
            PetMultiCreation = 1 + percent;
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", AchievementMultiBattle.Serialize());
            sb.AppendValue("b", AchievementMultiCreating.Serialize());
            sb.AppendValue("c", AchievementMultiMystic.Serialize());
            sb.AppendValue("d", AchievementMultiPhysical.Serialize());
            sb.AppendValue("e", CurrentMultiBattle.Serialize());
            sb.AppendValue("f", CurrentMultiCreating.Serialize());
            sb.AppendValue("g", CurrentMultiMystic.Serialize());
            sb.AppendValue("h", CurrentMultiPhysical.Serialize());
            sb.AppendValue("i", MonumentMultiBattle.Serialize());
            sb.AppendValue("j", MonumentMultiCreating.Serialize());
            sb.AppendValue("k", MonumentMultiMystic.Serialize());
            sb.AppendValue("l", MonumentMultiPhysical.Serialize());
            sb.AppendValue("m", GodMultiFromRebirth.Serialize());
            sb.AppendValue("n", DrawMultiBattle.Serialize());
            sb.AppendValue("o", DrawMultiCreating.Serialize());
            sb.AppendValue("p", DrawMultiMystic.Serialize());
            sb.AppendValue("q", DrawMultiPhysical.Serialize());
            return sb.ToString().ToBase64("Multiplier");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("Multiplier");
            AchievementMultiBattle = parts.getCDoubleFromParts("a");
            AchievementMultiCreating = parts.getCDoubleFromParts("b");
            AchievementMultiMystic = parts.getCDoubleFromParts("c");
            AchievementMultiPhysical = parts.getCDoubleFromParts("d");
            CurrentMultiBattle = parts.getCDoubleFromParts("e");
            CurrentMultiCreating = parts.getCDoubleFromParts("f");
            CurrentMultiMystic = parts.getCDoubleFromParts("g");
            CurrentMultiPhysical = parts.getCDoubleFromParts("h");
            MonumentMultiBattle = parts.getCDoubleFromParts("i");
            MonumentMultiCreating = parts.getCDoubleFromParts("j");
            MonumentMultiMystic = parts.getCDoubleFromParts("k");
            MonumentMultiPhysical = parts.getCDoubleFromParts("l");
            GodMultiFromRebirth = parts.getCDoubleFromParts("m");
            DrawMultiBattle = parts.getCDoubleFromParts("n");
            DrawMultiCreating = parts.getCDoubleFromParts("o");
            DrawMultiMystic = parts.getCDoubleFromParts("p");
            DrawMultiPhysical = parts.getCDoubleFromParts("q");
        }
    }
}
