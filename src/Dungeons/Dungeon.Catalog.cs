/*
 * Builds the dungeon catalog and per-run dungeon data for the partial Dungeon class. InitDungeons
 * parses a tab-separated text resource into six static area lists (Newbie, Scrapyard, WaterTemple,
 * Volcano, Forest, Mountain) of template dungeons, one per depth. InitInfinityTowers builds the
 * six endless towers in code, using GetInfinityMonsters and GetInfinityTraps. GetDungeon turns a
 * selected dungeon into the list of depths to play: tower types come back as freshly built towers,
 * and area types are copied from the static lists with monsters regenerated at the selected
 * difficulty. SetSupporterDamageMulti reads a party's pets to set SupporterDamageMulti and
 * SupporterBarrierText.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Dungeons
{
    public partial class Dungeon : Serializer
    {
        /// <summary>
        /// Finds the highest-level Supporter pet other than the Hourglass and turns its level into
        /// a damage-taken multiplier of (100 - level) / 100, floored at 0.5. For example, level 20
        /// gives 0.8 and the text "decreases damage taken by 20%", and level 70 gives 0.3, raised
        /// to 0.5. Below level 10, or with no such supporter, the multiplier stays 1 and no barrier
        /// text is set.
        /// </summary>
        private void SetSupporterDamageMulti(DungeonParty party)
        {
            // Both outputs are reset first so that values from a previous party never carry over
            // when the new party has no qualifying supporter.
            SupporterBarrierText = "";
            SupporterDamageMulti = 1;
            List<Pet> supporters = new List<Pet>();
            foreach (Pet pet in party.Pets)
            {
                // The Hourglass is left out even when it is a Supporter, because it adds its own
                // speed line further down instead of a damage reduction.
                if (pet.Dungeon.Class.Type == PetClasses.Supporter && pet.TypeEnum != PetType.Hourglass)
                {
                    supporters.Add(pet);
                }
            }
            if (supporters.Count > 0)
            {
                // Sorting by level in descending order puts the strongest supporter at index 0,
                // and only that one pet counts. OrderByDescending is stable, so pets with equal
                // levels keep their party order.
                supporters = supporters.OrderByDescending(x => x.Dungeon.Class.Level.Double).ToList();
                if (supporters[0].Dungeon.Class.Level >= 10)
                {
                    // Level 10 gives 0.9, a 10% reduction, and each further level lowers the
                    // multiplier by 0.01 until the 0.5 floor.
                    CDouble dmgBlock = (100 - supporters[0].Dungeon.Class.Level) / 100;
                    if (dmgBlock < 0.5)
                    {
                        dmgBlock = 0.5f;
                    }
                    SupporterDamageMulti = dmgBlock;
                    SupporterBarrierText = supporters[0].Name + " decreases damage taken by " + ((1 - dmgBlock) * 100).GuiText + "%.";
                }
            }

            // Only the first Hourglass in the party is looked at, and it contributes only while
            // its class is Supporter.
            Pet hourGlass = party.Pets.FirstOrDefault(y => y.TypeEnum == PetType.Hourglass);
            if (hourGlass != null && hourGlass.Dungeon.Class.Type == PetClasses.Supporter)
            {
                // The line is appended after a newline, so it follows any barrier text, or starts
                // with a blank line when there is none. The percentage shown is the level passed
                // through Check.MinMax with bounds 0 and 50. This method only builds the text and
                // sets no speed value itself.
                SupporterBarrierText += "\n" + hourGlass.Name + " increases the speed of your pets by " + Check.MinMax(hourGlass.Dungeon.Class.Level, 0, 50).GuiText + "%.";
            }
        }

        /// <summary>
        /// Returns the playable depths for the given dungeon's Type. Area types read the static
        /// lists that InitDungeons fills, so they depend on it having run first. A type not matched
        /// by the switch leaves the list empty, and an empty list is returned.
        /// </summary>
        public static List<Dungeon> GetDungeon(Dungeon currentlDun)
        {
            // The six towers are rebuilt on every call, including calls for area types that never
            // use them.
            List<Dungeon> infTowers = InitInfinityTowers();

            List<Dungeon> dungeons = new List<Dungeon>();
            switch (currentlDun.Type)
            {
                // For area types this holds the shared static list itself. The loop below only
                // reads it and builds new Dungeon objects, so the catalog entries are not
                // replaced.
                case DungeonTypes.NewbieGround: dungeons = Dungeon.Newbie; break;
                case DungeonTypes.Scrapyard: dungeons = Scrapyard; break;
                case DungeonTypes.WaterTemple: dungeons = WaterTemple; break;
                case DungeonTypes.Volcano: dungeons = Volcano; break;
                case DungeonTypes.Forest: dungeons = Forest; break;
                case DungeonTypes.Mountain: dungeons = Mountain; break;
                // The tower indexes follow the loop order in InitInfinityTowers: 0 Elemental, 1
                // Neutral, 2 Water, 3 Fire, 4 Wind, 5 Earth.
                case DungeonTypes.ElementalTower: dungeons.Add(infTowers[0]); break;
                case DungeonTypes.NeutralTower: dungeons.Add(infTowers[1]); break;
                case DungeonTypes.WaterTower: dungeons.Add(infTowers[2]); break;
                case DungeonTypes.FireTower: dungeons.Add(infTowers[3]); break;
                case DungeonTypes.WindTower: dungeons.Add(infTowers[4]); break;
                case DungeonTypes.EarthTower: dungeons.Add(infTowers[5]); break;
            }

            // Tower dungeons are returned as built, as one entry, with no difficulty copy and no
            // monster regeneration.
            if (currentlDun.Type == DungeonTypes.ElementalTower || currentlDun.Type == DungeonTypes.FireTower || currentlDun.Type == DungeonTypes.WaterTower || currentlDun.Type == DungeonTypes.NeutralTower || currentlDun.Type == DungeonTypes.WindTower || currentlDun.Type == DungeonTypes.EarthTower)
            {
                return dungeons;
            }

            List<Dungeon> dun = new List<Dungeon>();
            // Depth counts entries by their position in the area list, starting at 1, and does not
            // use the stored d.Depth. The third template therefore generates its monsters at depth
            // 3.
            int depth = 1;
            foreach (Dungeon d in dungeons)
            {
                Dungeon nd = new Dungeon();
                nd.Name = d.Name;
                nd.Depth = d.Depth;
                nd.Description = d.Description;
                // Rooms and the other values are copied field by field. Traps and Events are list
                // references, so the new dungeon shares those lists with the catalog template.
                nd.Rooms = d.Rooms;
                nd.MaxMonsters = d.MaxMonsters;
                nd.Element = d.Element;
                nd.Traps = d.Traps;
                nd.Events = d.Events;
                // Each difficulty from the selected dungeon goes through Check.MinMax with bounds
                // 0 and 10 before it is copied to every depth.
                nd.DifficultyD1 = Check.MinMax(currentlDun.DifficultyD1, 0, 10);
                nd.DifficultyD2 = Check.MinMax(currentlDun.DifficultyD2, 0, 10);
                nd.DifficultyD3 = Check.MinMax(currentlDun.DifficultyD3, 0, 10);
                nd.DifficultyD4 = Check.MinMax(currentlDun.DifficultyD4, 0, 10);
                nd.Type = currentlDun.Type;
                foreach (ElementWithChance<DungeonMonster> dm in d.Monsters)
                {
                    // Only the monster type is taken from the template. A new monster is generated
                    // at this depth with currentlDun.GetDifficulty(depth), so the template's
                    // stats, which were built at difficulty 0, are discarded.
                    DungeonMonster m = DungeonMonster.GenerateMonster(dm.Element.Type, false, depth, currentlDun.GetDifficulty(depth));
                    m.Stats.Init();
                    // The spawn chance is carried over unchanged from the template entry.
                    nd.Monsters.Add(new ElementWithChance<DungeonMonster>(m, dm.Chance));
                }
                // Boss entries go through the same regeneration with the boss flag set to true.
                foreach (ElementWithChance<DungeonMonster> dm in d.BossMonsters)
                {
                    DungeonMonster m = DungeonMonster.GenerateMonster(dm.Element.Type, true, depth, currentlDun.GetDifficulty(depth));
                    m.Stats.Init();
                    nd.BossMonsters.Add(new ElementWithChance<DungeonMonster>(m, dm.Chance));
                }
                depth++;
                dun.Add(nd);
            }
            return dun;
        }

        /// <summary>
        /// Builds the six infinity towers, one per loop index. Index 0 keeps the defaults:
        /// ElementalTower, Elements.All and the all-elements description. Indexes 1 to 5 replace
        /// the element, type and description. The name comes from the enum name passed through
        /// SpaceBeforeUppercase. Depth, Rooms, MaxMonsters, BossMonsters and Events are not set
        /// here.
        /// </summary>
        public static List<Dungeon> InitInfinityTowers()
        {
            List<Dungeon> dungeons = new List<Dungeon>();
            for (int i = 0; i < 6; i++)
            {
                string description = "Infinite Elemental Tower\nYou will fight enemies of all elements which will grow stronger every floor." +
                    "\nEach enemy has a special ability which makes your life harder.\nHere you will receive Elemental Points depending on the floors you have won.";
                Elements element = Elements.All;
                DungeonTypes type = DungeonTypes.ElementalTower;
                if (i == 1)
                {
                    element = Elements.Neutral;
                    type = DungeonTypes.NeutralTower;
                    description = "Infinite Neutral Tower\nYou will fight only neutral enemies which will grow stronger every floor here. The enemies can reflect 50% of the damage you do (capped at their max hp).\nHere you will receive Neutral Points depending on the floors you have won.";
                }
                else if (i == 2)
                {
                    element = Elements.Water;
                    type = DungeonTypes.WaterTower;
                    description = "Infinite Water Tower\nYou will fight only water enemies which will grow stronger every floor here. The enemies will revive once to full hp after being defeated and can freeze your pets.\nHere you will receive Water Points depending on the floors you have won.";
                }
                else if (i == 3)
                {
                    element = Elements.Fire;
                    type = DungeonTypes.FireTower;
                    description = "Infinite Fire Tower\nYou will fight only fire enemies which will grow stronger every floor here. The enemies will ignore the defense of your pets and can burn them.\nHere you will receive Fire Points depending on the floors you have won.";
                }
                else if (i == 4)
                {
                    element = Elements.Wind;
                    type = DungeonTypes.WindTower;
                    description = "Infinite Wind Tower\nYou will fight only wind enemies which will grow stronger every floor here. The enemies have a chance to dodge your attacks depending on your speed vs their speed and can poison your pets.\nHere you will receive Wind Points depending on the floors you have won.";
                }
                else if (i == 5)
                {
                    element = Elements.Earth;
                    type = DungeonTypes.EarthTower;
                    description = "Infinite Earth Tower\nYou will fight only earth enemies which will grow stronger every floor here. The enemies have a high defense and are immune to defense reduction abilities like knives.\nHere you will receive Earth Points depending on the floors you have won.";
                }
                dungeons.Add(new Dungeon()
                {
                    Name = type.ToString().SpaceBeforeUppercase(),
                    Description = description,
                    Type = type,
                    Element = element,
                    Monsters = GetInfinityMonsters(type),
                    Traps = GetInfinityTraps(type)
                });
            }
            return dungeons;
        }

        /// <summary>
        /// ElementalTower gets all five trap types at weight 20 each. Every other tower type gets
        /// one trap at weight 100: Neutral Spikes, Water Poison, Fire Burn, Wind Quagmire, Earth
        /// Darkness. Any other type returns an empty list.
        /// </summary>
        private static List<ElementWithChance<Trap>> GetInfinityTraps(DungeonTypes type)
        {
            int chance = 100;
            if (type == DungeonTypes.ElementalTower)
            {
                chance = 20;
            }
            List<ElementWithChance<Trap>> traps = new List<ElementWithChance<Trap>>();
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.NeutralTower)
            {
                traps.Add(new ElementWithChance<Trap>(new Trap() { Type = Assets.Scripts.Dungeons.Traps.Spikes }, chance));
            }
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.WaterTower)
            {
                traps.Add(new ElementWithChance<Trap>(new Trap() { Type = Assets.Scripts.Dungeons.Traps.Poison }, chance));
            }
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.FireTower)
            {
                traps.Add(new ElementWithChance<Trap>(new Trap() { Type = Assets.Scripts.Dungeons.Traps.Burn }, chance));
            }
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.WindTower)
            {
                traps.Add(new ElementWithChance<Trap>(new Trap() { Type = Assets.Scripts.Dungeons.Traps.Quagmire }, chance));
            }
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.EarthTower)
            {
                traps.Add(new ElementWithChance<Trap>(new Trap() { Type = Assets.Scripts.Dungeons.Traps.Darkness }, chance));
            }
            return traps;
        }

        /// <summary>
        /// ElementalTower gets all five monsters, and each single-element tower gets only its own.
        /// Every entry has weight 20. Each monster has fixed level-30 stats and three loot items
        /// with chances 1, 0.25 and 0.05.
        /// </summary>
        public static List<ElementWithChance<DungeonMonster>> GetInfinityMonsters(DungeonTypes type)
        {
            List<ElementWithChance<DungeonMonster>> monsters = new List<ElementWithChance<DungeonMonster>>();
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.NeutralTower)
            {
                // The neutral monster has 0 defense and 30 in each element value. Its ability is
                // DamageReflect, which the tower description explains as reflecting 50% of damage,
                // capped at the monster's max HP.
                DungeonMonster m = new DungeonMonster();
                m.Type = Assets.Scripts.Dungeons.Monsters.InfinityNeutral;
                m.Name = "Mirror of Ruin";
                m.Stats = new DungeonStats();
                m.Stats.Name = m.Name;
                m.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.AttackBuff, Attacks.Heal };
                m.Stats.Ability = SpecialAbility.DamageReflect;
                m.Stats.Element = Elements.Neutral;
                m.Stats.MaxHP = 3333;
                m.Stats.CurrentHP = 3333;
                m.Stats.Attack = 150;
                m.Stats.Defense = 0;
                m.Stats.Speed = 100;
                m.Stats.Fire = 30;
                m.Stats.Water = 30;
                m.Stats.Wind = 30;
                m.Stats.Earth = 30;
                m.Stats.Class.Level = 30;
                m.Stats.IsPet = false;
                // The loot items are looked up in Item.AllItems by type, so that list must already
                // be filled. When no item matches, FirstOrDefault returns the default value, and
                // that value is added as loot.
                Item item = Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicOre);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 1));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.GoldenStone);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.25f));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.Mythril);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.05));
                monsters.Add(new ElementWithChance<DungeonMonster>(m, 20));
            }
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.WaterTower)
            {
                DungeonMonster m = new DungeonMonster();
                m.Type = Assets.Scripts.Dungeons.Monsters.InfinityWater;
                m.Name = "Ice Queen";
                m.Stats = new DungeonStats();
                m.Stats.Name = m.Name;
                m.Stats.StatusAttack = Aliments.Freeze;
                // Revive matches the Water Tower description, in which the enemy returns once at
                // full HP after being defeated.
                m.Stats.Ability = SpecialAbility.Revive;
                m.Stats.PossibleAttacks = new List<Attacks>() { Attacks.MultiTargetMagic, Attacks.HealAll };
                m.Stats.Element = Elements.Water;
                m.Stats.MaxHP = 1600;
                m.Stats.CurrentHP = 1600;
                m.Stats.Attack = 100;
                m.Stats.Defense = 100;
                m.Stats.Speed = 100;
                m.Stats.Fire = 0;
                m.Stats.Water = 100;
                m.Stats.Wind = 0;
                m.Stats.Earth = -20;
                m.Stats.Class.Level = 30;
                m.Stats.IsPet = false;
                Item item = Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicIce);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 1));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.FrozenAlloy);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.25f));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.OceanStone);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.05));
                monsters.Add(new ElementWithChance<DungeonMonster>(m, 20));
            }
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.FireTower)
            {
                DungeonMonster m = new DungeonMonster();
                m.Type = Assets.Scripts.Dungeons.Monsters.InfinityFire;
                m.Name = "Flare Lord";
                m.Stats = new DungeonStats();
                m.Stats.Name = m.Name;
                m.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget };
                m.Stats.StatusAttack = Aliments.Burn;
                // IgnoreDef makes this monster's attacks ignore pet defense. It has the lowest HP
                // of the five (666) and the highest attack (200).
                m.Stats.Ability = SpecialAbility.IgnoreDef;
                m.Stats.Element = Elements.Fire;
                m.Stats.MaxHP = 666;
                m.Stats.CurrentHP = 666;
                m.Stats.Attack = 200;
                m.Stats.Defense = 50;
                m.Stats.Speed = 150;
                m.Stats.Fire = 120;
                m.Stats.Water = -20;
                m.Stats.Wind = 0;
                m.Stats.Earth = 0;
                m.Stats.Class.Level = 30;
                m.Stats.IsPet = false;
                Item item = Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicFireStone);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 1));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.MagmaStone);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.25f));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.SunStone);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.05));
                monsters.Add(new ElementWithChance<DungeonMonster>(m, 20));
            }
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.WindTower)
            {
                DungeonMonster m = new DungeonMonster();
                m.Type = Assets.Scripts.Dungeons.Monsters.InfinityWind;
                m.Name = "Sky King";
                m.Stats = new DungeonStats();
                m.Stats.Name = m.Name;
                m.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.Scare, Attacks.TwoTargets, Attacks.TwoTargets };
                m.Stats.StatusAttack = Aliments.Poison;
                // Dodge is paired with speed 500, the highest of the five monsters, and the tower
                // description ties the dodge chance to the pets' speed against the monster's
                // speed.
                m.Stats.Ability = SpecialAbility.Dodge;
                m.Stats.Element = Elements.Wind;
                m.Stats.MaxHP = 1800;
                m.Stats.CurrentHP = 1800;
                m.Stats.Attack = 80;
                m.Stats.Defense = 80;
                m.Stats.Speed = 500;
                m.Stats.Fire = -20;
                m.Stats.Water = 0;
                m.Stats.Wind = 100;
                m.Stats.Earth = 0;
                m.Stats.Class.Level = 30;
                m.Stats.IsPet = false;
                Item item = Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicFeather);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 1));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.RainbowOre);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.25f));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.SkyStone);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.05));
                monsters.Add(new ElementWithChance<DungeonMonster>(m, 20));
            }
            if (type == DungeonTypes.ElementalTower || type == DungeonTypes.EarthTower)
            {
                DungeonMonster m = new DungeonMonster();
                m.Type = Assets.Scripts.Dungeons.Monsters.InfinityEarth;
                m.Name = "Unbreakable Armor";
                m.Stats = new DungeonStats();
                m.Stats.Name = m.Name;
                m.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget, Attacks.Heal, Attacks.Defend };
                m.Stats.StatusAttack = Aliments.Slow;
                m.Stats.Element = Elements.Earth;
                // DefBreakImmune is paired with defense 5000. The description says
                // defense-reducing abilities such as knives do not affect this monster, so that
                // defense stays in place.
                m.Stats.Ability = SpecialAbility.DefBreakImmune;
                m.Stats.MaxHP = 1300;
                m.Stats.CurrentHP = 1300;
                m.Stats.Attack = 80;
                m.Stats.Defense = 5000;
                m.Stats.Speed = 20;
                m.Stats.Fire = 0;
                m.Stats.Water = 0;
                m.Stats.Wind = -20;
                m.Stats.Earth = 100;
                m.Stats.Class.Level = 30;
                m.Stats.IsPet = false;
                Item item = Item.AllItems.FirstOrDefault(x => x.Type == Items.MagicWood);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 1));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.TransparentStone);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.25f));
                item = Item.AllItems.FirstOrDefault(x => x.Type == Items.JungleStone);
                m.Stats.Loot.Add(new ElementWithChance<Item>(item, 0.05));
                monsters.Add(new ElementWithChance<DungeonMonster>(m, 20));
            }
            // Stat descriptions are built after all entries are added, and always with the
            // argument 1.
            foreach (ElementWithChance<DungeonMonster> evs in monsters)
            {
                evs.Element.SetStatsDescription(1);
            }
            return monsters;
        }

        /// <summary>
        /// Rebuilds the area catalog from the text resource. The six static lists are replaced
        /// first, so a repeated call discards earlier entries. Also returns every parsed row in
        /// file order, including rows whose names match no area.
        /// </summary>
        public static List<Dungeon> InitDungeons()
        {
            Newbie = new List<Dungeon>();
            Scrapyard = new List<Dungeon>();
            WaterTemple = new List<Dungeon>();
            Volcano = new List<Dungeon>();
            Forest = new List<Dungeon>();
            Mountain = new List<Dungeon>();

            List<Dungeon> list = new List<Dungeon>();
            // The text is split on newline after carriage returns are removed, so both Windows and
            // Unix line endings give the same rows.
            string[] lines = (Resources.Load("ITRTG Pet Evolutions - Dungeons") as TextAsset).text.Replace("\r", "").Split('\n');
            int count = 0;
            foreach (string line1 in lines)
            {
                count++;
                // The first three lines of the resource are skipped.
                if (count < 4)
                {
                    continue;
                }

                string[] line = line1.Split('\t');
                // A row with an empty first column is skipped entirely. Inside a row, empty cells
                // are skipped one by one, so an unused monster or trap slot adds no entry.
                if (string.IsNullOrEmpty(line[0]))
                {
                    continue;
                }
                Dungeon d = new Dungeon();
                // Column layout: 0 name, 1 description, 2 rooms, 3 max monsters, 4 element, 5 to
                // 20 eight monster/chance pairs, 21 to 24 two boss pairs, 25 to 30 three trap
                // pairs, 31 to 34 two event pairs. Each name column is read together with the
                // chance in the column that follows it.
                for (int i = 0; i < line.Length; i++)
                {
                    string s = line[i];
                    if (string.IsNullOrEmpty(s))
                    {
                        continue;
                    }
                    if (i == 0)
                    {
                        d.Name = s.SpaceBeforeUppercase();
                        d.Depth = 1;
                        // Depth comes from a digit in the name, and the checks run in order, so
                        // the last match wins. "Forest 3" gives 3, a name containing no digit 2 to
                        // 4 gives 1, and one containing both 2 and 4 gives 4.
                        if (d.Name.Contains("2"))
                        {
                            d.Depth = 2;
                        }
                        if (d.Name.Contains("3"))
                        {
                            d.Depth = 3;
                        }
                        if (d.Name.Contains("4"))
                        {
                            d.Depth = 4;
                        }
                    }
                    else if (i == 1)
                    {
                        d.Description = s;
                    }
                    else if (i == 2)
                    {
                        d.Rooms = s.StringToInt();
                    }
                    else if (i == 3)
                    {
                        d.MaxMonsters = s.StringToInt();
                    }
                    else if (i == 4)
                    {
                        // All enum cells are parsed without regard to case. A value that names no
                        // enum member makes Enum.Parse throw an ArgumentException, which stops the
                        // whole load.
                        d.Element = (Elements)Enum.Parse(typeof(Elements), s, true);
                    }
                    else if (i == 5 || i == 7 || i == 9 || i == 11 || i == 13 || i == 15 || i == 17 || i == 19)
                    {
                        // Column 0 is processed before the monster columns, so d.Depth is already
                        // set here. These template monsters use difficulty 0, and GetDungeon
                        // regenerates them for each run.
                        DungeonMonster m = DungeonMonster.GenerateMonster((Monsters)Enum.Parse(typeof(Monsters), s, true), false, d.Depth, 0);
                        d.Monsters.Add(new ElementWithChance<DungeonMonster>(m, line[i + 1].StringToInt()));
                    }
                    else if (i == 21 || i == 23)
                    {
                        DungeonMonster m = DungeonMonster.GenerateMonster((Monsters)Enum.Parse(typeof(Monsters), s, true), true, d.Depth, 0);
                        d.BossMonsters.Add(new ElementWithChance<DungeonMonster>(m, line[i + 1].StringToInt()));
                    }
                    else if (i == 25 || i == 27 || i == 29)
                    {
                        d.Traps.Add(new ElementWithChance<Trap>(new Trap() { Type = (Traps)Enum.Parse(typeof(Traps), s, true) }, line[i + 1].StringToInt()));
                    }
                    else if (i == 31 || i == 33)
                    {
                        DungeonEvent ev = new DungeonEvent() { Type = (Events)Enum.Parse(typeof(Events), s, true) };
                        // Each event is initialised before it is added to the dungeon.
                        ev.Init();
                        d.Events.Add(new ElementWithChance<DungeonEvent>(ev, line[i + 1].StringToInt()));
                    }
                }
                // The area is picked by a substring of the name. The checks are not exclusive: a
                // name matching two keywords is added to both lists and keeps the last Type set. A
                // name matching none keeps the default Type and is only added to the returned
                // list.
                if (d.Name.Contains("Newbie"))
                {
                    d.Type = DungeonTypes.NewbieGround;
                    Dungeon.Newbie.Add(d);
                }
                if (d.Name.Contains("Scrap"))
                {
                    d.Type = DungeonTypes.Scrapyard;
                    Dungeon.Scrapyard.Add(d);
                }
                if (d.Name.Contains("Water"))
                {
                    d.Type = DungeonTypes.WaterTemple;
                    Dungeon.WaterTemple.Add(d);
                }
                if (d.Name.Contains("Volcano"))
                {
                    d.Type = DungeonTypes.Volcano;
                    Dungeon.Volcano.Add(d);
                }
                if (d.Name.Contains("Forest"))
                {
                    d.Type = DungeonTypes.Forest;
                    Dungeon.Forest.Add(d);
                }
                if (d.Name.Contains("Mountain"))
                {
                    d.Type = DungeonTypes.Mountain;
                    Dungeon.Mountain.Add(d);
                }
                list.Add(d);
            }
            return list;
        }
    }
}
