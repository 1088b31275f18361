using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The divinity generator: whether it is built, its three upgrades (capacity, divinity gain,
    /// converting speed), its divinity per second and the worker clones it needs.
    /// </summary>
    public class Generator : Serializer
    {
        /// <summary>
        /// One upgrade of the generator.
        /// </summary>
        public class Upgrade : Serializer
        {
            public CDouble Level = 0;

            public Upgrade()
            {
            }

            public Upgrade(string base64String)
            {
                Deserialize(base64String);
            }

            public string Serialize()
            {
                var sb = new StringBuilder();
                sb.AppendValue("a", Level.Serialize());
                return sb.ToString().ToBase64("GeneratorUpgrade");
            }

            public void Deserialize(string base64String)
            {
                var parts = base64String.StringPartsFromBase64("GeneratorUpgrade");
                Level = parts.getCDoubleFromParts("a");
            }
        }

        public bool IsBuilt;

        /// <summary>
        /// Capacity, divinity gain and converting speed, in that order.
        /// </summary>
        public List<Upgrade> Upgrades = new List<Upgrade> { new Upgrade(), new Upgrade(), new Upgrade() };

        /// <summary>
        /// The divinity per second the generator gives with its worker clones.
        /// </summary>
        public CDouble DivinitySecWithWorkerCrystal = 0;

        /// <summary>
        /// The worker clones that fill the capacity.
        /// </summary>
        public CDouble ClonesForCap = 0;

        /// <summary>
        /// The worker clones that reach the max cap; set by SetClonesForCapMax.
        /// </summary>
        public CDouble ClonesForCapMax = 0;

        /// <summary>
        /// The clones for the max cap: the clones for the cap times the Space Dim max percent,
        /// fewer as each worker clone carries more (Space Dim worker multiplier).
        /// </summary>
        public void SetClonesForCapMax(GameState state)
        {
            ClonesForCapMax = ClonesForCap * state.SpaceDim.DivGenMaxPercent / 100 / state.SpaceDim.MultiDivGenWorker;
            ClonesForCapMax.Round();
        }

        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("a", IsBuilt);
            sb.AppendList(Upgrades, "b");
            return sb.ToString().ToBase64("Generator");
        }

        public void Deserialize(string base64String)
        {
            var parts = base64String.StringPartsFromBase64("Generator");
            IsBuilt = parts.getBoolFromParts("a");
            int i = 0;
            foreach (string value in parts.getListArrayFromParts("b"))
            {
                if (string.IsNullOrEmpty(value) || i >= Upgrades.Count)
                {
                    continue;
                }
                Upgrades[i] = new Upgrade(value);
                i++;
            }
        }
    }
}
