/*
 * Turns a trap's Traps value into display text: Name gives the enum member's name and Description
 * a fixed English sentence for each trap kind. Both are recomputed from Type on every read, so
 * changing Type changes both.
 */
using UnityEngine;

namespace Assets.Scripts.Dungeons {
	public class Trap {
		/// <summary>
		/// The only state here; both properties are derived from it.
		/// </summary>
		public Traps Type;//trap type

		public string Name { get {
			// Enum ToString yields the member name as written, so LethalPoison reads
			// "LethalPoison", without a space.
			return Type.ToString();
		}
		}


		public string Description { get {
			// Starts empty, so a Traps value with no case below returns an empty description
			// rather than throwing.
			string description = "";
			switch (Type) {
					case Traps.Spikes:
					// The "\n" puts the effect and the item that prevents it on separate lines.
					description = "Does 20% damage to all pets. \nA rogue can prevent that.";
					break;
					case Traps.Poison:
					description = "Does 2% damage to all pets every turn. \nAn antidote can prevent that.";
					break;
					case Traps.Weaken:
					description = "Pets will do 25% less damage in battle.\nGinger can prevent that.";
					break;
					case Traps.Pit:
					description = "Pets will fall down a pit, taking 20% damage, delaying the next battle by 15 minutes.\nFlying Boots can prevent that.";
					break;
					case Traps.Darkness:
					description = "Pets will have a 50% chance to miss in battle.\nA torch can prevent that.";
					break;
					case Traps.Quagmire:
					description = "Pets will do their actions in battle only half as fast.\nFlying Boots can prevent that.";
					break;
					case Traps.Burn:
					description = "Pets will take 3% damage every turn, their defense is reduced by 20%, and all their attacks are fire element.\nNevermelting Ice can prevent that.";
					break;
					case Traps.Railgun:
					description = "Hits a random pet for 20,000^(1 + 0.035 * difficulty) damage every turn, ignoring def. A pet hit by a railgun can't use phoenix feathers in the same room.";
					break;
					case Traps.LethalPoison:
					description = "Unhealable poison which gets worse every turn.";
					break;
					case Traps.Oilburn:
					description = "Pets have their fire element reduced by 100 * difficulty and take 5% max hp damage every turn.";
					break;
					case Traps.Stungun:
					description = "Randomly stuns one pet every turn.";
					break;
					case Traps.Gravitybomb:
					description = "All pets have their speed reduced by 99%.";
					break;
			}

			// The switch has no default, so an unhandled value falls through to here unchanged.
			return description;
		}
		}
	}
}
