/*
 * Holds one dungeon pet party: the chosen pet types, the items it carries, its difficulty and
 * depth settings, and the front/back row split used in combat. Serialize and Deserialize convert
 * the settings to and from a keyed, base64-encoded string, but not the live Pets list. InitPets
 * rebuilds Pets from PetIds by looking each type up in state.Ext.AllPets. The slot editors change
 * PetIds and slot numbers, then call InitPets so Pets matches. In battle, GetPetsToAttack calls
 * SetFrontBack before choosing targets, and AddItem and ClearItems move item counts between
 * state.Ext stock and ItemsToUse.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.Dungeons
{
	public class DungeonParty : Serializer
	{
		public DungeonTypes CurrentDungeon;

		public int DifficultyD1;

		public int DifficultyD2;

		public int DifficultyD3;

		public bool StayOnSameFloor;

		public int PartyId;

		public DungeonTypes FavDungeon;

		public int FavDungeonRooms;

		public int DifficultyD4;

		public int InfStartingFloor;

		public List<PetType> PetIds = new List<PetType>();

		public List<Item> ItemsToUse = new List<Item>();

		public int TargetDepth = 1;

		public List<int> ChallengePartySlots = new List<int>();

		public string Name = "";

		public List<Pet> Pets = new List<Pet>();

		/// <summary>
		/// SetFrontBack rebuilds FrontRow and BackRow. IsInFront and IsInBack read whatever it last
		/// produced, so the rows go stale when HP or slots change until it runs again.
		/// </summary>
		private List<Pet> FrontRow = new List<Pet>();

		private List<Pet> BackRow = new List<Pet>();

		/// <summary>
		/// GetPetsToAttack resets this to empty each time it finds at least one living pet.
		/// </summary>
		public string CounterText = "";

		public DungeonParty()
		{
		}

		public DungeonParty(string base64String)
		{
			Deserialize(base64String);
		}

		/// <summary>
		/// Each field is written under a one-letter key, and Deserialize reads the same keys, so a
		/// new field needs a new key in both methods. PartyId, InfStartingFloor and Pets are not
		/// written and must be restored another way, such as through InitPets.
		/// </summary>
		public string Serialize()
		{
			StringBuilder stringBuilder = new StringBuilder();
			Conv.AppendList(stringBuilder, PetIds, "a");
			Conv.AppendValue(stringBuilder, "b", (int)CurrentDungeon);
			Conv.AppendList(stringBuilder, ItemsToUse, "c");
			Conv.AppendValue(stringBuilder, "d", TargetDepth);
			Conv.AppendValue(stringBuilder, "e", DifficultyD1);
			Conv.AppendValue(stringBuilder, "f", DifficultyD2);
			Conv.AppendValue(stringBuilder, "g", DifficultyD3);
			Conv.AppendList(stringBuilder, ChallengePartySlots, "h");
			Conv.AppendValue(stringBuilder, "i", Name);
			Conv.AppendValue(stringBuilder, "j", StayOnSameFloor);
			Conv.AppendValue(stringBuilder, "k", (int)FavDungeon);
			Conv.AppendValue(stringBuilder, "l", FavDungeonRooms);
			Conv.AppendValue(stringBuilder, "m", DifficultyD4);
			return stringBuilder.ToString().ToBase64("DungeonParty");
		}

		/// <summary>
		/// Each list key holds '&amp;'-separated parts, and empty parts are skipped, so an empty
		/// list reads back as empty and a trailing separator adds nothing. Every list is replaced
		/// with a new one rather than appended to.
		/// </summary>
		public void Deserialize(string base64String)
		{
			if (string.IsNullOrEmpty(base64String))
			{
				Log.Error("DungeonParty.Deserialize with empty value!");
			}
			string[] array = base64String.StringPartsFromBase64("DungeonParty");
			PetIds = new List<PetType>();
			string[] array2 = array.getStringFromParts("a").Split('&', System.StringSplitOptions.None);
			foreach (string text in array2)
			{
				if (!string.IsNullOrEmpty(text))
				{
					PetIds.Add((PetType)text.StringToInt());
				}
			}
			CurrentDungeon = (DungeonTypes)array.getIntFromParts("b");
			ItemsToUse = new List<Item>();
			array2 = array.getStringFromParts("c").Split('&', System.StringSplitOptions.None);
			foreach (string text2 in array2)
			{
				if (!string.IsNullOrEmpty(text2))
				{
					ItemsToUse.Add(new Item(text2));
				}
			}
			TargetDepth = array.getIntFromParts("d");
			DifficultyD1 = array.getIntFromParts("e");
			DifficultyD2 = array.getIntFromParts("f");
			DifficultyD3 = array.getIntFromParts("g");
			ChallengePartySlots = new List<int>();
			array2 = array.getStringFromParts("h").Split('&', System.StringSplitOptions.None);
			foreach (string text3 in array2)
			{
				if (!string.IsNullOrEmpty(text3))
				{
					ChallengePartySlots.Add(text3.StringToInt());
				}
			}
			Name = array.getStringFromParts("i");
			StayOnSameFloor = array.getBoolFromParts("j");
			// A depth of 0 or less is raised to 1, which matches the field's default.
			if (TargetDepth < 1)
			{
				TargetDepth = 1;
			}
			FavDungeon = (DungeonTypes)array.getIntFromParts("k");
			FavDungeonRooms = array.getIntFromParts("l");
			DifficultyD4 = array.getIntFromParts("m");
		}

		/// <summary>
		/// Pets with HP 0 or less go into neither row. A living pet with a slot number below 4 goes
		/// to the front row and any other living pet goes to the back row. Both rows keep the order
		/// of Pets.
		/// </summary>
		public void SetFrontBack()
		{
			FrontRow = new List<Pet>();
			BackRow = new List<Pet>();
			foreach (Pet pet in Pets)
			{
				if (pet.DungeonPartySlot < 4 && pet.Dungeon.CurrentHP > 0)
				{
					FrontRow.Add(pet);
				}
				else if (pet.Dungeon.CurrentHP > 0)
				{
					BackRow.Add(pet);
				}
			}
		}

		/// <summary>
		/// Matches by pet type, not by reference, so any Pet object with the same TypeEnum counts
		/// as being in the row.
		/// </summary>
		public bool IsInFront(Pet pet)
		{
			return FrontRow.FirstOrDefault((Pet x) => x.TypeEnum == pet.TypeEnum) != null;
		}

		public bool IsInBack(Pet pet)
		{
			return BackRow.FirstOrDefault((Pet x) => x.TypeEnum == pet.TypeEnum) != null;
		}

		/// <summary>
		/// The pets' bonuses add up rather than multiply: each pet adds its class DropMulti minus
		/// 1, then 1 is added back. For example, pets at 1.2 and 1.1 give 1.3, not 1.32, and a
		/// party with no pets gives 1. A second factor starts at 1, or 1.5 with a LuckyTalisman of
		/// positive count, and is scaled by the premium percent and by the space dimension rate
		/// when that is above 1. A talisman with a 20% premium gives 1.5 × 120 / 100 = 1.8. The
		/// product is then scaled by the ChpDungeonDropBoost percent.
		/// </summary>
		public CDouble GetDropMulti(GameState state, bool isInfinityTower)
		{
			if (isInfinityTower)
			{
				return 1.0;
			}
			CDouble multi = 0.0;
			foreach (Pet pet in Pets)
			{
				multi += pet.Dungeon.Class.DropMulti(state, pet, true) - 1.0;
			}
			multi += 1.0;
			CDouble result = 1.0;
			Item item = ItemsToUse.FirstOrDefault((Item x) => x.Type == Items.LuckyTalisman);
			if (item != null && item.Count > 0)
			{
				result = 1.5;
			}
			if (state.PremiumBoni.PetDungeonDropBonus > 0)
			{
				result = result * (100 + state.PremiumBoni.PetDungeonDropBonus) / 100;
			}
			if (state.SpaceDim.MultiDungeonDropRate > 1)
			{
				result *= state.SpaceDim.MultiDungeonDropRate;
			}
			return multi * result * (100 + state.Ext.ChpDungeonDropBoost) / 100;
		}

		/// <summary>
		/// Returns the DungeonStats of every pet with positive HP, in the order of Pets.
		/// </summary>
		public List<DungeonStats> GetAllAlivePets()
		{
			List<DungeonStats> list = new List<DungeonStats>();
			foreach (Pet pet in Pets)
			{
				if (pet.Dungeon.CurrentHP > 0)
				{
					list.Add(pet.Dungeon);
				}
			}
			return list;
		}

		/// <summary>
		/// Picks up to count targets from this party. Defenders and scared pets are chosen first,
		/// then the rest is filled according to targets. Any Elephant or upgraded BlackTortoise
		/// among the targets gets its flag set before their stats are returned.
		/// </summary>
		public List<DungeonStats> GetPetsToAttack(int count, StringBuilder battleLog, bool areDefenders, PetClasses skippedClass, bool isConfused, Targets targets, DungeonStats attacker, int room, int depth)
		{
			List<Pet> list = new List<Pet>();
			SetFrontBack();
			// When no pet is alive the result is null, not an empty list.
			if (FrontRow.Count + BackRow.Count == 0)
			{
				return null;
			}
			CounterText = "";
			foreach (Pet pet in Pets)
			{
				// Dead, sleeping or stunned pets can neither defend nor be pulled in as scared
				// targets.
				if (!(pet.Dungeon.CurrentHP > 0) || pet.Dungeon.Aliment == Aliments.Sleep || pet.Dungeon.Aliment == Aliments.Stun)
				{
					continue;
				}
				bool flag = false;
				// When this party is defending and the attacker is not confused, each pet with the
				// Defend attack rolls to intercept. The threshold is 50, 60 for the Defender evo
				// bonus, or 65 for a Leviathan with that bonus. The integer roll runs from 0 to 99
				// and succeeds when it is at or below the threshold, so a threshold of 50 succeeds
				// on 51 of 100 outcomes.
				if (areDefenders && !isConfused)
				{
					bool flag2 = pet.Dungeon.PossibleAttacks.Contains(Attacks.Defend);
					bool flag3 = false;
					CDouble cDouble = 50.0;
					if (pet.Dungeon.Class.EvoBoni == EvoBonus.Defender)
					{
						cDouble = 60.0;
						if (pet.TypeEnum == PetType.Leviathan)
						{
							cDouble = 65.0;
						}
					}
					if (flag2)
					{
						flag3 = (double)UnityEngine.Random.Range(0, 100) <= cDouble;
					}
					if (flag3)
					{
						// The flag is set even when the list is already full, so a pet that passed
						// the roll is not then tried for the scared draw.
						flag = true;
						if (list.Count < count)
						{
							battleLog.Append(pet.Name + " used the defender skill to take damage for another party member.\n");
							list.Add(pet);
							if (pet.TypeEnum == PetType.Leviathan)
							{
								// A defending Leviathan counters for (its current HP / 5 −
								// attacker defense) × elemental modifier × DefMulti, with a
								// minimum of 1. For example, 1000 HP against defense 50 with both
								// modifiers at 1 deals 150 damage.
								CDouble elementalDamageMod = attacker.GetElementalDamageMod(pet.Dungeon, false, 1);
								CDouble cDouble2 = pet.Dungeon.DefMulti(attacker.Defense);
								CDouble cDouble3 = (pet.Dungeon.CurrentHP / 5.0 - attacker.Defense) * elementalDamageMod * cDouble2;
								if (cDouble3 < 1.0)
								{
									cDouble3 = 1.0;
								}
								battleLog.Append(string.Concat(pet.Name, " countered and did ", cDouble3.GuiText, " damage to ", attacker.Name, "!\n"));
								attacker.ReceiveDamage(room, depth, cDouble3);
								pet.Dungeon.AddDamageDone(room, depth, cDouble3);
							}
						}
					}
				}
				// A scared pet that did not defend is added on a roll of 51 to 99, which is 49 of
				// 100 outcomes, if there is still room.
				if (!flag && pet.Dungeon.IsScared && UnityEngine.Random.Range(0, 100) > 50 && list.Count < count)
				{
					list.Add(pet);
				}
			}
			// Appends front-row pets in row order until count is reached and never targets the
			// back row.
			if (targets == Targets.FrontRow)
			{
				for (int i = 0; i < FrontRow.Count; i++)
				{
					if (list.Count < count)
					{
						Pet item = FrontRow[i];
						list.Add(item);
					}
				}
			}
			else if (targets == Targets.Column)
			{
				// Picks one random front index and takes that front pet, plus the back pet at the
				// same index if one exists and there is room. For example, 3 front and 2 back with
				// index 2 takes only the front pet. With an empty front row the index is 0, so
				// only BackRow[0] can be chosen.
				int num = UnityEngine.Random.Range(0, FrontRow.Count);
				if (FrontRow.Count > 0)
				{
					Pet item2 = FrontRow[num];
					list.Add(item2);
				}
				if (list.Count < count && BackRow.Count > num)
				{
					list.Add(BackRow[num]);
				}
			}
			else
			{
				// Fills the remaining places one draw at a time. A roll of 35 to 99 picks a random
				// front pet when the front row has any; otherwise a back pet is picked, and a
				// front pet is picked if the back row is empty. Draws can repeat the same pet.
				for (int j = list.Count; j < count; j++)
				{
					Pet pet2 = null;
					if (UnityEngine.Random.Range(0, 100) >= 35 && FrontRow.Count > 0)
					{
						pet2 = FrontRow[UnityEngine.Random.Range(0, FrontRow.Count)];
					}
					else if (BackRow.Count > 0)
					{
						pet2 = BackRow[UnityEngine.Random.Range(0, BackRow.Count)];
					}
					else if (FrontRow.Count > 0)
					{
						pet2 = FrontRow[UnityEngine.Random.Range(0, FrontRow.Count)];
					}
					// A drawn pet of the skipped class is swapped for the first front pet, or
					// failing that the first back pet, that is not of that class. If every living
					// pet is of that class, the original draw is kept.
					if (skippedClass != 0 && pet2.Dungeon.Class.Type == skippedClass)
					{
						Pet pet3 = pet2;
						pet2 = FrontRow.FirstOrDefault((Pet x) => x.Dungeon.Class.Type != skippedClass);
						if (pet2 == null)
						{
							pet2 = BackRow.FirstOrDefault((Pet x) => x.Dungeon.Class.Type != skippedClass);
						}
						if (pet2 == null)
						{
							pet2 = pet3;
						}
					}
					list.Add(pet2);
				}
			}
			List<DungeonStats> list2 = new List<DungeonStats>();
			foreach (Pet item3 in list)
			{
				// These flags are only ever set to true in this method, never cleared.
				if (item3.TypeEnum == PetType.Elephant)
				{
					item3.Dungeon.IsBurningElephant = true;
				}
				if (item3.TypeEnum == PetType.BlackTortoise && item3.IsUpgraded)
				{
					item3.Dungeon.IsBlackTurtle = true;
				}
				list2.Add(item3.Dungeon);
			}
			return list2;
		}

		/// <summary>
		/// An empty party counts as dead. Otherwise the party is dead only when no pet has positive
		/// HP.
		/// </summary>
		public bool IsDead()
		{
			if (Pets.Count == 0)
			{
				return true;
			}
			foreach (Pet pet in Pets)
			{
				if (pet.Dungeon.CurrentHP > 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns each carried item's full count to stock. The four food and chocolate types go
		/// back to their own counters and every other type goes through AddPetItem. The list is
		/// then emptied.
		/// </summary>
		public void ClearItems(GameState state)
		{
			foreach (Item item in ItemsToUse)
			{
				if (item.Type == Items.PunyFood)
				{
					state.Ext.PunyFood += item.Count;
				}
				else if (item.Type == Items.StrongFood)
				{
					state.Ext.StrongFood += item.Count;
				}
				else if (item.Type == Items.MightyFood)
				{
					state.Ext.MightyFood += item.Count;
				}
				else if (item.Type == Items.Chocolate)
				{
					state.Ext.Chocolate += item.Count;
				}
				else
				{
					state.Ext.AddPetItem(item, item.Count);
				}
			}
			ItemsToUse = new List<Item>();
		}

		/// <summary>
		/// Takes up to count from stock, limited to what is on hand. For example, asking for 10
		/// PunyFood with 4 in stock moves 4 and leaves 0. A pet item that is missing or at zero
		/// shows a toast and adds nothing, but the four food types still add an entry with count 0
		/// when stock is empty. Each call appends a new entry, even when that type is already
		/// listed.
		/// </summary>
		public void AddItem(GameState state, Items type, CDouble count)
		{
			Item item = new Item(type);
			if (type == Items.PunyFood)
			{
				if (state.Ext.PunyFood < count)
				{
					count = state.Ext.PunyFood;
				}
				state.Ext.PunyFood -= count;
			}
			else if (type == Items.StrongFood)
			{
				if (state.Ext.StrongFood < count)
				{
					count = state.Ext.StrongFood;
				}
				state.Ext.StrongFood -= count;
			}
			else if (type == Items.MightyFood)
			{
				if (state.Ext.MightyFood < count)
				{
					count = state.Ext.MightyFood;
				}
				state.Ext.MightyFood -= count;
			}
			else if (type == Items.Chocolate)
			{
				if (state.Ext.Chocolate < count)
				{
					count = state.Ext.Chocolate;
				}
				state.Ext.Chocolate -= count;
			}
			else
			{
				Item item2 = state.Ext.PetItems.FirstOrDefault((Item x) => x.Type == type);
				if (item2 == null || item2.Count == 0.0)
				{
					Gui.GuiBase.ShowToast(type.ToString() + " not available!");
					return;
				}
				if (item2.Count < count)
				{
					count = item2.Count;
				}
				item2.Count -= count;
			}
			item.Count = count;
			item.Init();
			ItemsToUse.Add(item);
		}

		public void InitPets(GameState state)
		{
			// PartyId is this party's 1-based position in DungeonParties, or 0 if the party is not
			// in that list.
			PartyId = state.Ext.DungeonParties.IndexOf(this) + 1;
			Pets = new List<Pet>();
			foreach (PetType id in PetIds)
			{
				// Every type in PetIds must exist in AllPets, because the found pet is used
				// without a null check. The description argument is 1 for a slot below 4 (front)
				// and 2 otherwise.
				Pet pet = state.Ext.AllPets.FirstOrDefault((Pet x) => x.TypeEnum == id);
				Pets.Add(pet);
				pet.SetDungeonDescription((pet.DungeonPartySlot < 4) ? 1 : 2);
			}
			state.Ext.CheckPetParties();
		}

		/// <summary>
		/// index is 0-based and maps to slot index + 1. The pet in that slot is dropped from
		/// PetIds, unslotted, and has its dungeon stats re-initialized. InitPets runs even when the
		/// slot was empty.
		/// </summary>
		public void RemovePet(GameState state, int index)
		{
			if (index < 0 || index > 5)
			{
				Gui.GuiBase.ShowToast("Wrong index, can't remove pet!");
				return;
			}
			Pet pet = Pets.FirstOrDefault((Pet x) => x.DungeonPartySlot == index + 1);
			if (pet != null)
			{
				pet.DungeonPartySlot = 0;
				PetIds.Remove(pet.TypeEnum);
				pet.Dungeon.Init(state, pet);
			}
			InitPets(state);
		}

		/// <summary>
		/// Unslots every current pet and resets its dungeon stats, so Pets is empty after InitPets.
		/// </summary>
		public void Clear(GameState state)
		{
			foreach (Pet pet in Pets)
			{
				pet.DungeonPartySlot = 0;
				pet.Dungeon.Init(state, pet);
			}
			PetIds = new List<PetType>();
			InitPets(state);
		}

		/// <summary>
		/// Ranks all pets by dungeon level from highest to lowest, reading App.State rather than
		/// the state parameter. It removes only the first Gray or Owl found, then slots available,
		/// unslotted pets until the party has six.
		/// </summary>
		public void AutoFill(GameState state)
		{
			List<Pet> list = (from x in App.State.Ext.AllPets
				orderby x.Dungeon.Level.ToInt() descending
				select x).ToList();
			Pet pet = list.FirstOrDefault((Pet x) => x.TypeEnum == PetType.Gray || x.TypeEnum == PetType.Owl);
			if (pet != null)
			{
				list.Remove(pet);
			}
			for (int i = 0; PetIds.Count < 6 && i < list.Count; i++)
			{
				Pet pet2 = list[i];
				if (pet2.IsAvailable && pet2.DungeonPartySlot == 0)
				{
					pet2.DungeonPartySlot = GetFreeSlot();
					PetIds.Add(pet2.TypeEnum);
					// Pets must be rebuilt after each addition, because GetFreeSlot reads Pets.
					// Without this step, every new pet would receive the same slot.
					InitPets(state);
				}
			}
		}

		/// <summary>
		/// Returns the lowest slot from 1 to 6 not used by a pet in Pets. For example, with slots
		/// 1, 2 and 4 taken it returns 3. When all six are taken it logs an error and returns 0,
		/// the unslotted value.
		/// </summary>
		private int GetFreeSlot()
		{
			List<int> list = new List<int>
			{
				1,
				2,
				3,
				4,
				5,
				6
			};
			foreach (Pet pet in Pets)
			{
				if (list.Contains(pet.DungeonPartySlot))
				{
					list.Remove(pet.DungeonPartySlot);
				}
			}
			if (list.Count > 0)
			{
				return list[0];
			}
			Log.Error("No free slots available!");
			return 0;
		}

		/// <summary>
		/// index 0 to 5 maps to slot index + 1. An occupant of a different type is dropped from
		/// PetIds and unslotted, but its stats are not reset. A pet already in Pets only changes
		/// slot and is not added again, which frees its old slot.
		/// </summary>
		public void AddPet(GameState state, Pet pet, int index)
		{
			if (index < 0 || index > 5)
			{
				Gui.GuiBase.ShowToast("Wrong index, can't add pet!");
				return;
			}
			Pet pet2 = Pets.FirstOrDefault((Pet x) => x.DungeonPartySlot == index + 1);
			if (pet2 != null && pet2.TypeEnum != pet.TypeEnum)
			{
				PetIds.Remove(pet2.TypeEnum);
				pet2.DungeonPartySlot = 0;
			}
			pet.DungeonPartySlot = index + 1;
			if (Pets.FirstOrDefault((Pet x) => x.TypeEnum == pet.TypeEnum) == null && PetIds.Count < 6)
			{
				PetIds.Add(pet.TypeEnum);
			}
			InitPets(state);
		}

		/// <summary>
		/// PetIds and ChallengePartySlots are parallel lists, so entry i of one belongs with entry
		/// i of the other. If their lengths differ, both are cleared. An occupant of the slot is
		/// removed as a pair and the new pair is appended, so entries follow insertion order, not
		/// slot order. The pet's DungeonPartySlot is not changed.
		/// </summary>
		public void AddPetChallengeDungeon(GameState state, Pet pet, int index)
		{
			if (index < 0 || index > 5)
			{
				Gui.GuiBase.ShowToast("Wrong index, can't add pet!");
				return;
			}
			if (ChallengePartySlots.Count != PetIds.Count)
			{
				ChallengePartySlots = new List<int>();
				PetIds = new List<PetType>();
			}
			int num = -1;
			for (int i = 0; i < ChallengePartySlots.Count; i++)
			{
				if (ChallengePartySlots[i] == index + 1)
				{
					num = i;
				}
			}
			if (num != -1)
			{
				ChallengePartySlots.RemoveAt(num);
				PetIds.RemoveAt(num);
			}
			if (PetIds.Count < 6)
			{
				ChallengePartySlots.Add(index + 1);
				PetIds.Add(pet.TypeEnum);
			}
			InitPets(state);
		}

		/// <summary>
		/// Returns the pet at the same position as the slot's entry. This relies on InitPets having
		/// built Pets from PetIds in the same order.
		/// </summary>
		public Pet GetChallengePetFromIndex(int index)
		{
			if (index < 0 || index > 5)
			{
				Gui.GuiBase.ShowToast("Wrong index, can't remove pet!");
				return null;
			}
			int num = -1;
			for (int i = 0; i < ChallengePartySlots.Count; i++)
			{
				if (ChallengePartySlots[i] == index + 1)
				{
					num = i;
				}
			}
			if (num == -1)
			{
				return null;
			}
			return Pets[num];
		}

		public void RemovePetChallengeDungeon(GameState state, int index)
		{
			if (index < 0 || index > 5)
			{
				Gui.GuiBase.ShowToast("Wrong index, can't remove pet!");
				return;
			}
			// With one entry or fewer, or mismatched lengths, both lists are cleared and the
			// method returns without calling InitPets, so Pets keeps the old pets until InitPets
			// next runs.
			if (ChallengePartySlots.Count <= 1 || ChallengePartySlots.Count != PetIds.Count)
			{
				ChallengePartySlots = new List<int>();
				PetIds = new List<PetType>();
				return;
			}
			int num = -1;
			for (int i = 0; i < ChallengePartySlots.Count; i++)
			{
				if (ChallengePartySlots[i] == index + 1)
				{
					num = i;
				}
			}
			if (num != -1)
			{
				ChallengePartySlots.RemoveAt(num);
				PetIds.RemoveAt(num);
			}
			InitPets(state);
		}

		/// <summary>
		/// Empties both parallel lists and rebuilds Pets. The pets' DungeonPartySlot values are
		/// left unchanged.
		/// </summary>
		public void ClearChallengeDungeon(GameState state)
		{
			ChallengePartySlots = new List<int>();
			PetIds = new List<PetType>();
			InitPets(state);
		}
	}
}
