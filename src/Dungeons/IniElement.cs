/*
 * Pairs either a pet or a monster with a value. ToString shows whichever one is set, followed by
 * the value as a percentage, and falls back to the bare value in short text.
 */
using Assets.Scripts.Data;

namespace Assets.Scripts.Dungeons
{
	public class IniElement
	{
		public Pet Pet;

		public DungeonMonster Monster;

		public CDouble Value = 0.0;

		public IniElement(Pet pet, CDouble val)
		{
			Pet = pet;
			Value = val;
		}

		public IniElement(DungeonMonster monster, CDouble val)
		{
			Monster = monster;
			Value = val;
		}

		public override string ToString()
		{
			if (Pet != null)
			{
				return Pet.ToString() + ", " + Value.ToGuiText() + "%";
			}
			if (Monster != null)
			{
				return Monster.ToString() + ", " + Value.ToGuiText() + "%";
			}
			return Value.ToShortText();
		}
	}
}
