/*
 * Describes one adventure area: which monster kinds appear there, their usual level and how many
 * may appear at once. It also produces random monsters from that list. Init fills these values
 * from a switch on the area type and levels each template monster, Description lists them, and
 * GenerateRandomMonster copies a random template's type at a level near the average.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System.Collections.Generic;
namespace Assets.Scripts.Adv
{
    public class AdventureArea
    {
        public Areas Type;
        public int MinMonsters = 1;
        public int MaxMonsters = 1;
        public int AverageLevel = 1;
        public CDouble TimerForNewMonster = 2500;
        public CDouble MonsterTimer = 2500;
        /// <summary>
        /// Templates only; GenerateRandomMonster builds new characters and reuses just their Type.
        /// </summary>
        public List<AdvBattleCharacter> Monsters = new List<AdvBattleCharacter>();

        public AdventureArea(Areas type)
        {
            Type = type;
            Init();
        }

        public string Name {
            get {
                return Conv.SpaceBeforeUppercase(Type.ToString());
            }
        }


        public string Description
        {
            get
            {
                var s = "Monsters available in this area:\n";
                foreach (var m in Monsters)
                    s += m.Description + "\n";
                s += "Average level: " + AverageLevel.ToString();
                return s;
            }
        }

        /// <summary>
        /// Rebuilds the monster list from scratch, so calling it again does not duplicate entries.
        /// </summary>
        public void Init()
        {
            Monsters = new List<AdvBattleCharacter>();
            AverageLevel = 1;
            // Default for cases that do not override it; Meadows and Riverside lower it to 1.
            MaxMonsters = 2;
            switch (Type){
                case Areas.Meadows:
                    AverageLevel = 1;
                    MaxMonsters = 1;
                    Monsters.Add(new AdvBattleCharacter { Type = AdvCharacterType.Slime });
                    break;
                case Areas.Riverside:
                    AverageLevel = 5;
                    MaxMonsters = 1;
                    Monsters.Add(new AdvBattleCharacter { Type = AdvCharacterType.Imp });
                    Monsters.Add(new AdvBattleCharacter { Type = AdvCharacterType.Goblin });
                    break;
                case Areas.SmallCave:
                    AverageLevel = 10;
                    Monsters.Add(new AdvBattleCharacter { Type = AdvCharacterType.Goblin });
                    Monsters.Add(new AdvBattleCharacter { Type = AdvCharacterType.Ghoul });
                    break;
                case Areas.YellowHill:
                    AverageLevel = 20;
                    Monsters.Add(new AdvBattleCharacter { Type = AdvCharacterType.Kobold });
                    Monsters.Add(new AdvBattleCharacter { Type = AdvCharacterType.Ghoul });
                    break;
                // These areas keep an empty monster list, level 1 and MaxMonsters 2.
                case Areas.StonyMaze:
                    break;
                case Areas.Canyon:
                    break;
                case Areas.PurpleForest:
                    break;
                case Areas.FieryUnderground:
                    break;
            }
            // Each template gets the area's level before its own Init runs, so templates are
            // initialised at AverageLevel.
            foreach (var a in Monsters)
            {
                a.Level = AverageLevel;
                a.Init();
            }
        }

        public AdvBattleCharacter GenerateRandomMonster()
        {
            // Picks a float within 10 percent of the average. For AverageLevel 20 the raw value
            // lies between 18 and 22 and is then passed on as mLevel.Rounded.
            CDouble mLevel = UnityEngine.Random.Range(AverageLevel * 0.9f, AverageLevel * 1.1f);
            // The integer overload of Random.Range excludes its upper bound, so the index runs
            // from 0 to Monsters.Count - 1.
            return new AdvBattleCharacter(Monsters[UnityEngine.Random.Range(0, Monsters.Count)].Type, mLevel.Rounded);
        }
    }
}
