/*
 * Builds the monster list for one tower floor by copying each base monster a fixed number of times
 * and scaling the copies. A level value derived from the floor drives the stat multipliers, while
 * the raw floor sets experience, class level and loot chance. Copies with the same name get number
 * suffixes.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Dungeons
{
    public partial class Dungeon : Serializer
    {
        public static List<DungeonMonster> GetTowerMonsters(int floor, DungeonTypes type, List<ElementWithChance<DungeonMonster>> baseMonsters)
        {
            var monsters = new List<DungeonMonster>();
            // Each base monster yields five copies, or one copy in an elemental tower.
            int monsterCount = 5;
            if (type == DungeonTypes.ElementalTower)
            {
                monsterCount = 1;
            }
            // Below floor 50 the level value is the floor itself. From floor 50 it starts at 50,
            // and each block of 50 floors adds twice as much per floor as the block before it:
            // floor 120 gives 50 + 50×2 + 20×4 = 230.
            int realFloor = floor / 50;
            double floor2 = floor;
            int addLevel = 2;
            if (floor >= 50)
            {
                floor2 = 50;
                while(realFloor > 0)
                {
                    realFloor--;
                    int towerFloor = 50;
                    if (realFloor == 0)
                    {
                        towerFloor = floor % 50;
                    }
                    for (int i = 0; i < towerFloor; i++)
                    {
                        floor2 += addLevel;
                    }
                    addLevel *= 2;
                }
            }

            foreach (var m in baseMonsters)
            {
                var baseMonster = m.Element;
                // Fills the base monster's descriptions first, so each copy gets that text.
                baseMonster.SetStatsDescription(1);
                for (int i = 0; i < monsterCount; i++)
                {
                    var monster = new DungeonMonster
                    {
                        Type = baseMonster.Type,
                        Name = baseMonster.Name,
                        Description = baseMonster.Description,
                        StatsDescription = baseMonster.StatsDescription,
                        StatsDescriptionShort = baseMonster.StatsDescriptionShort
                    };
                    monster.Stats = baseMonster.Stats.NewCopy();
                    // With a level value of 230, attack is multiplied by 116, and defense, HP and
                    // speed by 93.
                    double scalingFloors = 1 + (0.5 * floor2);
                    double scaleDefAndHP = 1 + (0.4 * floor2);
                    monster.Stats.Attack *= scalingFloors;
                    monster.Stats.Defense *= scaleDefAndHP;
                    monster.Stats.MaxHP *= scaleDefAndHP;
                    monster.Stats.Speed *= scaleDefAndHP;
                    // Only positive element values are scaled; zero or negative values stay as
                    // they are.
                    if (monster.Stats.Fire > 0)
                    {
                        monster.Stats.Fire *= scaleDefAndHP;
                    }
                    if (monster.Stats.Water > 0)
                    {
                        monster.Stats.Water *= scaleDefAndHP;
                    }
                    if (monster.Stats.Wind > 0)
                    {
                        monster.Stats.Wind *= scaleDefAndHP;
                    }
                    if (monster.Stats.Earth > 0)
                    {
                        monster.Stats.Earth *= scaleDefAndHP;
                    }
                    // Experience is the raw floor bounded by Check.MinMax to 0 and 200, then
                    // multiplied by 15.
                    int exp = Assets.Scripts.Helper.Check.MinMax(floor, 0, 200);
                    monster.Stats.Experience = exp * 15;
                    monster.Stats.CurrentHP = monster.Stats.MaxHP;
                    monster.Stats.Class.Level = floor;

                    // number if more than 1
                    var mc = monsters.FirstOrDefault(x => x.Name.Equals(monster.Name));
                    string n = monster.Name;
                    int count = 2;
                    // The first copy keeps the plain name, and later ones become "Name 2", "Name
                    // 3" and so on. Each name is checked against every monster already added,
                    // including copies of other base monsters.
                    while (mc != null)
                    {
                        monster.Name = n + " " + count;
                        count++;
                        mc = monsters.FirstOrDefault(x => x.Name.Equals(monster.Name));
                    }

                    foreach(var l in monster.Stats.Loot)
                    {
                        // Loot chance scales linearly with the floor, so on floor 0 it becomes
                        // zero.
                        l.Chance *= floor;
                    }
                    // Rebuilds the descriptions from the scaled stats.
                    monster.SetStatsDescription(1);
                    monsters.Add(monster);
                }
            }
            return monsters;
        }
    }
}
