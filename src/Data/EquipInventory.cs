/*
 * Keeps the equip list private, but GetAllEquip returns the live list, so callers' changes alter
 * the inventory itself.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The general equipment inventory (GameState.Equip).
    /// </summary>
    public class EquipInventory
    {
        private readonly List<Equip> equips = new List<Equip>();

        public List<Equip> GetAllEquip()
        {
            return equips;
        }

        public void Remove(Equip equip)
        {
            equips.Remove(equip);
        }
    }
}
