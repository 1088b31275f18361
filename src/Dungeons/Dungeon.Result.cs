/*
 * Simulates a finished dungeon or tower run for one party and applies its rewards to the game
 * state. Pet-type bonuses are applied first. Only once CurrentDuration has reached TotalDuration
 * does the method build and fight each room, using two seeded random streams (RandomState for
 * monsters and RandomStateEvents for traps and events) and collecting every RoomResult into
 * Result. After the room loop it splits experience, feeds the free exp pool, grants loot and
 * unlock flags if any pet survived, and writes Result.Summary and TotalSummary. If the party wiped
 * with rooms left over, it calls itself again for a retry pass that shares Floor,
 * LeftOverRoomsAfterDied and TotalSummary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Dungeons
{
    public partial class Dungeon : Serializer
    {
        /// <summary>
        /// Returns false when the party has no pets or the run's time is not up yet, and true when
        /// TotalDuration is zero or once a full run has been simulated. It mutates the party, its
        /// pets, this dungeon and much of GameState, so calling it twice repeats every reward.
        /// </summary>
        public bool CalculateResult(GameState state, DungeonParty party, CDouble eventMulti)
        {
            // An empty party is detached from its dungeon by setting CurrentDungeon to None. This
            // check also guarantees that the ToList()[0] speed lookup and Pets[0] further down
            // always have an element to read.
            if (party.Pets.Count == 0)
            {
                party.CurrentDungeon = DungeonTypes.None;
                return false;
            }
            // A zero TotalDuration returns early. This also keeps the later exp-per-hour division
            // from dividing by zero.
            if (this.TotalDuration == 0)
            {
                return true;
            }
            // FirstOrDefault means only the first pet of each of these types supplies its bonus. A
            // second pet of the same type adds nothing.
            var firefox = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Firefox);
            var witch = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Witch);
            var alien = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Alien);
            var elemental = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Elemental);
            var strategist = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.Strategist);
            foreach (var pet in party.Pets)
            {
                // Init(state, pet) runs before the bonuses so that each bonus scales the values
                // Init just produced. Fox stones are added to Fire before the Elemental
                // multiplier, so that multiplier also scales the flat fox bonus.
                pet.Dungeon.Init(state, pet);
                if (firefox != null)
                {
                    pet.Dungeon.Fire += state.Statistic.FoxStones;
                }
                if (witch != null)
                {
                    // The Witch gives 0.5% Water per class level, so level 20 gives 1.1x. This
                    // stacks multiplicatively with the Elemental bonus below.
                    pet.Dungeon.Water = pet.Dungeon.Water * (1 + witch.Dungeon.Class.Level * 0.005);
                }
                if (elemental != null)
                {
                    // The Elemental scales all four elements by 0.5% per level. Level 40 gives
                    // 1.2x, and with a level 20 Witch also present, Water ends at 1.1 * 1.2 =
                    // 1.32x.
                    CDouble multi1 = 1 + elemental.Dungeon.Class.Level * 0.005;
                    pet.Dungeon.Water = pet.Dungeon.Water * multi1;
                    pet.Dungeon.Fire = pet.Dungeon.Fire * multi1;
                    pet.Dungeon.Wind = pet.Dungeon.Wind * multi1;
                    pet.Dungeon.Earth = pet.Dungeon.Earth * multi1;
                }
                if (strategist != null)
                {
                    // The Strategist raises MaxHP and refills CurrentHP, so every pet starts at
                    // the new maximum.
                    CDouble multi = state.GetStrategistHpMulti();
                    pet.Dungeon.MaxHP *= multi;
                    pet.Dungeon.CurrentHP = pet.Dungeon.MaxHP;
                }
            }
            this.SpecialBoss = SpecialBosses.None;
            // This speed is captured before the Hourglass time boost below, so every room receives
            // the party's top speed without that boost.
            CDouble highestpetspeed = party.Pets.OrderByDescending(x => x.Dungeon.Speed.Double).ToList()[0].Dungeon.Speed;

            // Everything inside this block runs only when the run's time is up. Otherwise control
            // skips to the toast at the end and the method returns false.
            if (CurrentDuration >= TotalDuration)
            {
                // From the indexing below, dungeons[d - 1] holds the dungeon for depth d. The run
                // starts at dungeons[0] with depth 1.
                List<Dungeon> dungeons = GetDungeon(this);
                double timeBoost = 1;
                var harry = party.Pets.FirstOrDefault(y => y.TypeEnum == PetType.Hourglass);
                // An Hourglass pet boosts speed only in the Supporter class, by 1% per level
                // capped at 50. Level 30 gives 1.3x and level 80 gives 1.5x.
                if (harry != null && harry.Dungeon.Class.Type == PetClasses.Supporter)
                {
                    timeBoost = 1 + Check.MinMax(harry.Dungeon.Class.Level.Double, 0, 50) / 100;
                }
                foreach (var pet in party.Pets)
                {
                    // Every pet starts the run at full HP, and its speed is multiplied by the time
                    // boost computed above.
                    pet.Dungeon.CurrentHP = pet.Dungeon.MaxHP;
                    pet.Dungeon.Speed = pet.Dungeon.Speed * (CDouble)timeBoost;
                }
                // A retry pass started after a wipe plays only the rooms left over from the
                // previous pass instead of the usual target count.
                var roomCount = TargetRooms(state);
                if (LeftOverRoomsAfterDied > 0)
                {
                    roomCount = LeftOverRoomsAfterDied;
                }
                // Seeding from the stored RandomState makes monster generation reproducible. The
                // state is saved back and swapped with the event stream inside each room.
                Random.InitState(RandomState);
                CurrentDungeon = dungeons[0];
                Result = new DungeonResult();
                // depth is the depth currently being played, and finalRoom is the zero-based room
                // index of that depth's boss (index 5 is the sixth room). bossroom stays true for
                // one iteration, so the room after a boss knows to advance.
                var depth = 1;
                var finalRoom = 5;
                var bossroom = false;

                // Tower runs record their starting floor and stay-on-floor choice in Result, and
                // every room in them is a tower floor fight.
                bool isTower = CurrentDungeon.IsInfinityTower();
                if (isTower)
                {
                    Result.IsInfinityTower = true;
                    Result.StartingFloor = this.Floor;
                    Result.StayOnSameFloor = party.StayOnSameFloor;
                }

                // Front and back rows must be assigned before IsInFront is read for each pet.
                party.SetFrontBack();
                foreach (var ele in party.Pets)
                {
                    // A fresh Damages list per pass feeds the per-depth and per-room summaries
                    // built after the loop.
                    ele.Dungeon.Damages = new List<RoomDamage>();

                    ele.Dungeon.Init();
                    ele.IsInFront = party.IsInFront(ele);
                }
                // This runs before any room is built, because every room copies
                // SupporterDamageMulti and SupporterBarrierText.
                SetSupporterDamageMulti(party);

                var vermilionpheasant = party.Pets.FirstOrDefault(y => y.TypeEnum == PetType.VermilionPheasant);
                if (vermilionpheasant != null && vermilionpheasant.IsUpgraded)
                {
                    // An upgraded Vermilion Pheasant shows 0.25% per level capped at 25%, so level
                    // 60 shows 15%. The text is appended to SupporterBarrierText, which each room
                    // copies.
                    SupporterBarrierText += "\n" + vermilionpheasant.Name + " increases the speed damage your pets do by " + Check.MinMax(vermilionpheasant.Dungeon.Class.Level * 0.25, 0, 25).GuiText + "%.";
                }

                // This holds the one-based room where the party died, for the retry message near
                // the end.
                var roomsnr = 0;
                // roomCount is re-read on every iteration because CalculateBattle can change it by
                // ref, RoomCountChange can adjust it, and a wipe sets it and breaks out.
                for (int i = 0; i < roomCount; i++)
                {
                    List<DungeonMonster> monsters = new List<DungeonMonster>();
                    List<Trap> traps = new List<Trap>();
                    DungeonEvent dungeonEvent = null;
                    bool eventfight = false;
                    // Tower floors never have boss rooms. Monsters come from the current floor,
                    // the type and this dungeon's Monsters.
                    if (isTower)
                    {
                        bossroom = false;
                        monsters = GetTowerMonsters(this.Floor, this.Type, this.Monsters);
                    }
                    else if (bossroom)
                    {
                        // This is the room right after a boss. It is flagged eventfight so it
                        // cannot become a boss room itself. If the party's TargetDepth is not
                        // reached, play moves to the next depth's dungeon and the next boss index:
                        // 15 for depth 2, 29 for depth 3, and 59 minus ChpD4BossRoom for depth 4.
                        eventfight = true;
                        bossroom = false;
                        if (depth < party.TargetDepth && dungeons.Count > depth - 1)
                        {
                            CurrentDungeon = dungeons[depth];
                            depth++;
                            finalRoom = 15;
                            if (depth == 3) finalRoom = 29;
                            if (depth == 4) finalRoom = 59 - state.Ext.ChpD4BossRoom.ToInt();
                            // The field Depth follows the dungeon being played, and later checks
                            // such as the event rules read it.
                            this.Depth = CurrentDungeon.Depth;
                        }
                    }
                    // The boss room is the room whose index equals finalRoom, except in towers and
                    // in the room that directly follows a boss.
                    if (i == finalRoom && !eventfight && !isTower)
                    {
                        // AddBoss fills the monster list for this room. bossroom = true makes the
                        // next iteration advance the depth.
                        AddBoss(state, party, depth, monsters);
                        eventfight = false;
                        bossroom = true;
                    }
                    else
                    {
                        // In normal rooms any special boss info from a previous boss room is
                        // cleared.
                        SpecialBossInfo = "";
                        bossroom = false;
                        // The first two rooms are smaller. With MaxMonsters 5, room 0 allows 3
                        // monsters, room 1 allows 4, and later rooms allow 5.
                        var max = CurrentDungeon.MaxMonsters.ToInt();
                        if (i == 0)
                        {
                            max -= 2;
                        }
                        if (i == 1)
                        {
                            max -= 1;
                        }
                        bool mimicspawn = false;
                        // Range(0, 100) yields 0 to 99, so >= 90 gives one mimic roll per room
                        // with a 10% chance. The roll is made once, before the fill loop.
                        var mimicspwanchance = Random.Range(0, 100) >= 90;
                        // The monster table is swept repeatedly until max monsters are placed.
                        // With max at zero or below, no regular monster is generated.
                        while (monsters.Count < max)
                        {
                            foreach (ElementWithChance<DungeonMonster> mon in CurrentDungeon.Monsters)
                            {
                                mon.Element.SetStatsDescription();
                                // The test is <=, so a Chance of 30 passes on 31 of the 100
                                // possible rolls, and even a Chance of 0 passes on a roll of 0.
                                if (Random.Range(0, 100) <= mon.Chance && monsters.Count < max)
                                {
                                    DungeonMonster newMon = DungeonMonster.GenerateMonster(mon.Element.Type, false, CurrentDungeon.Depth, this.GetDifficulty(CurrentDungeon.Depth));
                                    // A duplicate name gets a numeric suffix: a second Goblin
                                    // becomes "Goblin 2", a third "Goblin 3", and so on, so every
                                    // monster in a room has a unique name.
                                    DungeonMonster mon2 = monsters.FirstOrDefault(x => x.Name.Equals(newMon.Name));
                                    string startname = newMon.Name;
                                    int counter = 2;
                                    while (mon2 != null)
                                    {
                                        newMon.Name = startname + " " + counter.ToString();
                                        counter++;
                                        mon2 = monsters.FirstOrDefault(x => x.Name.Equals(newMon.Name));
                                    }
                                    monsters.Add(newMon);
                                }
                            }
                            // The mimics are tied to party items. A Nothing item enables the depth
                            // 3 Mimic and a NotNothing item enables the depth 4 Ancient Mimic.
                            // Each spawn uses up one of the item.
                            var itemForMig = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.NotNothing);
                            Item itemAntiMig = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.Nothing);
                            // The mimic is added after the regular fill, and mimicspawn allows at
                            // most one per room. If the regular fill had already reached max, the
                            // room ends with max + 1 monsters.
                            if (CurrentDungeon.Depth == 3 & mimicspwanchance && (itemAntiMig != null && itemAntiMig.Count > 0) && !mimicspawn)
                            {
                                DungeonMonster dungeonMonster = new DungeonMonster();
                                dungeonMonster.Type = Dungeons.Monsters.Mimic;
                                dungeonMonster.Name = "Mimic";
                                mimicspawn = true;
                                itemAntiMig.Count--;
                                int diff = this.GetDifficulty(CurrentDungeon.Depth);
                                // Difficulty scales the Mimic linearly. At difficulty 5, HP,
                                // defense, speed and elements are 1.75x and attack is 2.0x, so
                                // MaxHP is 43750.
                                double multihp = 1 + 0.2 * diff;
                                double multihpdef = 1 + 0.15 * diff;
                                dungeonMonster.Stats = new DungeonStats();
                                // Name here is this dungeon's Name member, not the monster name
                                // "Mimic" set above.
                                dungeonMonster.Stats.Name = Name;
                                dungeonMonster.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget };
                                dungeonMonster.Stats.Experience = 4500;
                                dungeonMonster.Stats.Element = Elements.Neutral;
                                dungeonMonster.Stats.MaxHP = 25000 * multihpdef;
                                dungeonMonster.Stats.CurrentHP = 25000 * multihpdef;
                                dungeonMonster.Stats.Attack = 2999 * multihp;
                                dungeonMonster.Stats.Defense = 999 * multihpdef;
                                dungeonMonster.Stats.Speed = 999 * multihpdef;
                                dungeonMonster.Stats.Fire = 250 * multihpdef;
                                dungeonMonster.Stats.Water = 250 * multihpdef;
                                dungeonMonster.Stats.Wind = 250 * multihpdef;
                                dungeonMonster.Stats.Earth = 250 * multihpdef;
                                dungeonMonster.Stats.Class.Level = 40;
                                dungeonMonster.Stats.IsPet = false;
                                Item shinyStone = Item.AllItems.FirstOrDefault(x => x.Type == Items.ShinyStone);
                                // The Mimic drops a Shiny Stone with a loot chance of 25.
                                dungeonMonster.Stats.Loot.Add(new ElementWithChance<Item>(shinyStone, 25));
                                dungeonMonster.Stats.Init();
                                monsters.Add(dungeonMonster);
                            }
                            if (CurrentDungeon.Depth == 4 & mimicspwanchance && (itemForMig != null && itemForMig.Count > 0) && !mimicspawn)
                            {
                                DungeonMonster dungeonMonster = new DungeonMonster();
                                dungeonMonster.Type = Dungeons.Monsters.AncientMimic;
                                mimicspawn = true;
                                itemForMig.Count--;
                                int diff = this.GetDifficulty(CurrentDungeon.Depth);
                                // The Ancient Mimic grows exponentially. At difficulty 3, expo =
                                // 1.4^3 = 2.744, so MaxHP is about 68.6 million and attack about
                                // 411,600.
                                CDouble expo = (CDouble)Math.Pow(1.4, (float)diff);
                                dungeonMonster.Stats = new DungeonStats();
                                dungeonMonster.Stats.PossibleAttacks = new List<Attacks>() { Attacks.Pierce };
                                dungeonMonster.Stats.Ability = SpecialAbility.FrozenAura;
                                dungeonMonster.Stats.Experience = 10000 * Math.Pow(1.1, diff);
                                dungeonMonster.Stats.Fire = 1500 * expo;
                                dungeonMonster.Stats.Water = 1500 * expo;
                                dungeonMonster.Stats.Wind = 1500 * expo;
                                dungeonMonster.Stats.Earth = 1500 * expo;
                                // All elements start at 1500 * expo. Scrapyard raises all four to
                                // 4000, and each elemental dungeon raises one element to 9000 and
                                // gives the mimic that element. A Volcano, for example, yields an
                                // "Ancient Water Mimic". Any other type stays Neutral.
                                var elementthis = Elements.Neutral;
                                if (CurrentDungeon.Type.Equals(DungeonTypes.Scrapyard))
                                {
                                    dungeonMonster.Stats.Fire = 4000 * expo;
                                    dungeonMonster.Stats.Water = 4000 * expo;
                                    dungeonMonster.Stats.Wind = 4000 * expo;
                                    dungeonMonster.Stats.Earth = 4000 * expo;
                                }
                                if (CurrentDungeon.Type.Equals(DungeonTypes.WaterTemple))
                                {
                                    dungeonMonster.Stats.Earth = 9000 * expo;

                                    elementthis = Elements.Earth;
                                }
                                if (CurrentDungeon.Type.Equals(DungeonTypes.Volcano))
                                {
                                    dungeonMonster.Stats.Water = 9000 * expo;
                                    elementthis = Elements.Water;
                                }
                                if (CurrentDungeon.Type.Equals(DungeonTypes.Mountain))
                                {
                                    dungeonMonster.Stats.Fire = 9000 * expo;
                                    elementthis = Elements.Fire;
                                }
                                if (CurrentDungeon.Type.Equals(DungeonTypes.Forest))
                                {
                                    dungeonMonster.Stats.Wind = 9000 * expo;
                                    elementthis = Elements.Wind;
                                }
                                dungeonMonster.Name = "Ancient " + elementthis.ToString() + " Mimic";
                                dungeonMonster.Stats.Name = Name;
                                dungeonMonster.Stats.Element = elementthis;
                                dungeonMonster.Stats.MaxHP = 25000000 * expo;
                                dungeonMonster.Stats.CurrentHP = 25000000 * expo;
                                dungeonMonster.Stats.Attack = 150000 * expo;
                                dungeonMonster.Stats.Defense = 500 * expo;
                                dungeonMonster.Stats.Speed = 10000 * expo;
                                dungeonMonster.Stats.Class.Level = 100;
                                dungeonMonster.Stats.IsPet = false;
                                Item itemToLoot = Item.AllItems.FirstOrDefault(x => x.Type == Items.ShinierStone);
                                dungeonMonster.Stats.Loot.Add(new ElementWithChance<Item>(itemToLoot, 25));
                                dungeonMonster.Stats.Init();
                                monsters.Add(dungeonMonster);
                            }
                        }
                    }
                    // The monster stream's state is saved before reseeding with the event stream,
                    // so traps and events do not shift which monsters later rooms get.
                    RandomState = Conv.GetRandomState();
                    Random.InitState(RandomStateEvents);
                    foreach (ElementWithChance<Trap> trap in CurrentDungeon.Traps)
                    {
                        // The trap test uses strict <, so a trap Chance of 10 triggers on exactly
                        // 10 of the 100 rolls.
                        if (Random.Range(0, 100) < trap.Chance)
                        {
                            traps.Add(trap.Element);
                        }
                    }
                    // One roll picks the event. The first listed event wins on rolls below its
                    // chance, and the second wins on rolls below both chances combined. With
                    // chances 20 and 10, a roll of 25 picks the second. Events listed after the
                    // second can be chosen only by the forced rule just below.
                    int rndEvent = Random.Range(0, 100);
                    int ctrEvent = 0;
                    CDouble rarer = 0;
                    foreach (ElementWithChance<DungeonEvent> evt in CurrentDungeon.Events)
                    {
                        // Under the Elvivel2 challenge with PGCValue above 5, the Mountain depth 3
                        // boss room forces the PortalFromBeyond event, if it is in the list,
                        // regardless of the roll.
                        if (state.Statistic.IsElvivel2Challenge && state.Statistic.PGCValue > 5 && bossroom && Type == DungeonTypes.Mountain && Depth == 3 && evt.Element.Type == Dungeons.Events.PortalFromBeyond)
                        {
                            dungeonEvent = evt.Element;
                            break;
                        }
                        CDouble chance = evt.Chance;
                        // The event chance in a depth 4 boss room is 50. The alien boost below
                        // applies only to chances under 50, so it never raises this one.
                        if (Depth == 4 & bossroom)
                        {
                            chance = 50;
                        }
                        if (alien != null && alien.Dungeon.Class.Level > 0 &&  chance < 50)
                        {
                            // The Alien adds 0.5% per level, capped at 1.25x. At level 30 the
                            // multiplier is 1.15, so a 20 chance becomes 23.
                            CDouble multi = Check.MinMax(1 + alien.Dungeon.Class.Level * 0.005, 1, 1.25);
                            chance *= multi;
                        }
                        if (ctrEvent == 0)
                        {
                            rarer = chance;
                        }
                        if ((rndEvent < chance && ctrEvent == 0) || (rndEvent < rarer + chance && ctrEvent == 1))
                        {                            
                            dungeonEvent = evt.Element;
                            break;
                        }
                        ctrEvent++;

                    }
                    // The event stream's state is stored and the monster stream is restored before
                    // the battle, which draws from it.
                    RandomStateEvents = Conv.GetRandomState();
                    Random.InitState(RandomState);
                    // Runs with fewer than 6 rooms never get an event, even when one was rolled.
                    if (roomCount < 6)
                    {
                        dungeonEvent = null;
                    }


                    DungeonRoom dungeonRoom = new DungeonRoom();
                    dungeonRoom.HighestPetSpeed = highestpetspeed;
                    dungeonRoom.monsters = monsters;

                    // The room receives this dungeon's monster templates and its first boss
                    // template, or null when it has none, alongside the monsters actually
                    // generated.
                    List<DungeonMonster> normalMonsters = new List<DungeonMonster>();
                    foreach (ElementWithChance<DungeonMonster> monsterThis in CurrentDungeon.Monsters)
                    {
                        normalMonsters.Add(monsterThis.Element);
                    }
                    DungeonMonster boss = null;
                    if (CurrentDungeon.BossMonsters.Count > 0)
                    {
                        boss = CurrentDungeon.BossMonsters[0].Element;
                    }

                    dungeonRoom.SupporterBarrierText = SupporterBarrierText;
                    dungeonRoom.SupporterDamageMulti = SupporterDamageMulti;
                    dungeonRoom.Traps = traps;
                    dungeonRoom.SpecialBossInfo = SpecialBossInfo;
                    dungeonRoom.eventMulti = eventMulti.Double;
                    dungeonRoom.TriggeredEvent = dungeonEvent;
                    // The room gets the shared Result and this dungeon, so battle outcomes can be
                    // written into the run's result.
                    dungeonRoom.Init(this.Type, normalMonsters, boss, SpecialBoss, CurrentDungeon.Depth, this.GetDifficulty(CurrentDungeon.Depth), bossroom, Result, this);                    
                    RoomResult element = new RoomResult();
                    // CalculateBattle may change roomCount through ref. If it throws, only the
                    // stack trace is logged, and the empty RoomResult created above is recorded,
                    // so the run continues.
                    try
                    {
                        element = dungeonRoom.CalculateBattle(party, i + 1, ref roomCount);
                    }
                    catch (Exception ex)
                    {

                        Log.Error(ex.StackTrace);
                    }
                    // Used-up items are collected first and then removed, because removing from
                    // ItemsToUse while iterating it would throw.
                    List<Item> notNull = new List<Item>();
                    foreach (Item item in party.ItemsToUse)
                    {
                        if (item.Count <= 0)
                        {
                            notNull.Add(item);
                        }
                    }
                    foreach (Item item in notNull)
                    {
                        party.ItemsToUse.Remove(item);
                    }

                    bool allpetsdied = true;
                    foreach (Pet pet in party.Pets)
                    {
                        // Aliments, boosts, the damage multiplier and the no-damage flag are reset
                        // between rooms. HP is not refilled, so damage carries into the next room.
                        pet.Dungeon.AlimentDuration = 0;
                        pet.Dungeon.Aliment = Aliments.None;
                        pet.Dungeon.BoostDuration = 0;
                        pet.Dungeon.DamageMulti = 1;
                        pet.Dungeon.NoDamageThisRoom = false;
                        if (pet.Dungeon.CurrentHP > 0)
                        {
                            allpetsdied = false;
                        }
                    }
                    element.Floor = Floor;


                    // A wipe is decided by every pet being at 0 HP or below after the room.
                    if (allpetsdied)
                    {
                        roomsnr = i + 1;
                        string died = "\nYour whole party died in room " + roomsnr + ", turn " + element.TurnFinished + " and they lost all items they found!";
                        Result.Summary += died;
                        element.BattleLog += died;
                        if (!isTower)
                        {
                            // The rooms left for a retry are the remaining count minus a penalty:
                            // 4 rooms in dungeons and 2 floors in towers. With 40 rooms and a wipe
                            // at index 10, a dungeon retry gets 26 rooms.
                            LeftOverRoomsAfterDied = roomCount - i - 4;
                        }
                        else
                        {
                            LeftOverRoomsAfterDied = roomCount - i - 2;
                        }
                        if (SpecialBoss == SpecialBosses.EvoBalrog && BossMonster != null)
                        {
                            // After a wipe in an evolved Balrog fight, the boss's remaining HP is
                            // stored in the statistics.
                            state.Statistic.EvoBalrogHP = BossMonster.Stats.CurrentHP;
                        }
                        // A wipe costs one tower floor, though Floor never goes below 0.
                        if (Floor > 0)
                        {
                            Floor--;
                        }
                    }
                    else
                    {
                        // Under the NRDC challenge, a cleared boss room multiplies campaign pet
                        // power by a base per depth, raised 10% per difficulty step. Depth 1 at
                        // difficulty 5 gives 2 * 1.5 = 3, and depth 3 at difficulty 10 gives 70 *
                        // 2 = 140. Other depths give 1.
                        state.Statistic.DungeonRoomsBeaten++;
                        if (state.Statistic.Challenge == ChallengeType.NRDC && bossroom)
                        {
                            CDouble bossmultinrdc = new CDouble(1);
                            if (depth == 1)
                            {
                                bossmultinrdc = 2 * (1 + (DifficultyD1 / 10d));
                            }
                            else if (depth == 2)
                            {
                                bossmultinrdc = 12 * (1 + (DifficultyD2 / 10d));
                            }
                            else if (depth == 3)
                            {
                                bossmultinrdc = 70 * (1 + (DifficultyD3 / 10d));
                            }
                            state.Ext.PetPowerMultiCampaigns *= bossmultinrdc;
                            Result.Summary += "\nThe boss multiplied your pet stats for defeating bosses with " + bossmultinrdc.ToGuiText(false, 2, false) + ".\n";
                        }
                        if (isTower)
                        {
                            // Each cleared tower floor awards points equal to the floor number
                            // capped at 100, so floor 150 gives 100 points. The points go to the
                            // pool matching the tower's type.
                            CDouble floor = this.Floor;
                            if (floor > 100)
                            {
                                floor = 100;

                            }
                            if (CurrentDungeon.Type == DungeonTypes.EarthTower)
                            {
                                state.Statistic.InfinityTower.PointsEarth += floor;
                            }
                            if (CurrentDungeon.Type == DungeonTypes.ElementalTower)
                            {
                                state.Statistic.InfinityTower.PointsElemental += floor;
                            }
                            if (CurrentDungeon.Type == DungeonTypes.WindTower)
                            {
                                state.Statistic.InfinityTower.PointsWind += floor;
                            }
                            if (CurrentDungeon.Type == DungeonTypes.WaterTower)
                            {
                                state.Statistic.InfinityTower.PointsWater += floor;
                            }
                            if (CurrentDungeon.Type == DungeonTypes.FireTower)
                            {
                                state.Statistic.InfinityTower.PointsFire += floor;
                            }
                            if (CurrentDungeon.Type == DungeonTypes.NeutralTower)
                            {
                                state.Statistic.InfinityTower.PointsNeutral += floor;
                            }
                            // The message shortens the type name, so EarthTower shows as "Earth".
                            element.EndDesc += "\nYou received " + floor + " " + CurrentDungeon.Type.ToString().Replace("Tower", "") + " points!";
                        }
                    }
                    // The room log is stored even for the wipe room, before the loop breaks.
                    Result.RoomLogs.Add(element);
                    if (allpetsdied)
                    {
                        // After a wipe, roomCount becomes i - 1, and the later thresholds and the
                        // ant count use that value. A wipe in room index 10 leaves 9, and a wipe
                        // in the first room leaves -1.
                        roomCount = i - 1;
                        break;
                    }

                    // A room can grow or shrink the run through RoomCountChange.
                    if (element.RoomCountChange != null)
                    {
                        roomCount += element.RoomCountChange.ToInt();
                    }
                    // Unless the party stays on its floor, every surviving tower room moves up one
                    // floor. Floor - 1, the floor just cleared, becomes the new record and is sent
                    // to the leaderboard when it beats the stored maximum.
                    if (isTower && !party.StayOnSameFloor)
                    {
                        Floor++;
                        if (CurrentDungeon.Type == DungeonTypes.EarthTower && (Floor - 1) > state.Statistic.InfinityTower.MaxFloorEarth)
                        {
                            state.Statistic.InfinityTower.MaxFloorEarth = (Floor - 1);
                            Leaderboards.SubmitStat(LeaderBoardType.TowerEarth, state.Statistic.InfinityTower.MaxFloorEarth.ToInt());
                        }
                        if (CurrentDungeon.Type == DungeonTypes.WindTower && (Floor - 1) > state.Statistic.InfinityTower.MaxFloorWind)
                        {
                            state.Statistic.InfinityTower.MaxFloorWind = (Floor - 1);
                            Leaderboards.SubmitStat(LeaderBoardType.TowerWind, state.Statistic.InfinityTower.MaxFloorWind.ToInt());
                        }
                        if (CurrentDungeon.Type == DungeonTypes.WaterTower && (Floor - 1) > state.Statistic.InfinityTower.MaxFloorWater)
                        {
                            state.Statistic.InfinityTower.MaxFloorWater = (Floor - 1);
                            Leaderboards.SubmitStat(LeaderBoardType.TowerWater, state.Statistic.InfinityTower.MaxFloorWater.ToInt());
                        }
                        if (CurrentDungeon.Type == DungeonTypes.FireTower && (Floor - 1) > state.Statistic.InfinityTower.MaxFloorFire)
                        {
                            state.Statistic.InfinityTower.MaxFloorFire = (Floor - 1);
                            Leaderboards.SubmitStat(LeaderBoardType.TowerFire, state.Statistic.InfinityTower.MaxFloorFire.ToInt());
                        }
                        if (CurrentDungeon.Type == DungeonTypes.NeutralTower && (Floor - 1) > state.Statistic.InfinityTower.MaxFloorNeutral)
                        {
                            state.Statistic.InfinityTower.MaxFloorNeutral = (Floor - 1);
                            Leaderboards.SubmitStat(LeaderBoardType.TowerNeutral, state.Statistic.InfinityTower.MaxFloorNeutral.ToInt());
                        }
                        if (CurrentDungeon.Type == DungeonTypes.ElementalTower && (Floor - 1) > state.Statistic.InfinityTower.MaxFloorElemental)
                        {
                            state.Statistic.InfinityTower.MaxFloorElemental = (Floor - 1);
                            Leaderboards.SubmitStat(LeaderBoardType.TowerElemental, state.Statistic.InfinityTower.MaxFloorElemental.ToInt());
                        }
                    }
                }
                // Experience sharing starts here. Pets with LeechExp or LeechExp2 weapons, or with
                // Gram, take a larger share of the party's pooled experience.
                string resultsum = "";

                List<Pet> egoswordpets = new List<Pet>();
                List<Pet> normalpets = new List<Pet>();
                CDouble totalExpGained = 0;
                // For each leech pet, totalsplit adds half its SpecialEffectBoost times the number
                // of dungeon parties (Gram adds a flat 1.04). multi sums the leech shares, with
                // Gram counting as 100.
                if (party.Pets.Count > 1)
                {
                    CDouble multi = 0;
                    CDouble totalsplit = 0;
                    foreach (Pet pet in party.Pets)
                    {
                        if (pet.Dungeon.Weapon.Special == Specials.LeechExp || pet.Dungeon.Weapon.Special == Specials.LeechExp2 || pet.Dungeon.Weapon.Type == Equips.Gram)
                        {
                            pet.Dungeon.Weapon.InitSpecialDesc();
                            egoswordpets.Add(pet);
                            if (pet.Dungeon.Weapon.Type == Equips.Gram)
                            {
                                totalsplit += 1.04;
                                multi += 100;
                            }
                            else
                            {
                                totalsplit += pet.Dungeon.Weapon.SpecialEffectBoost / 2 * state.Ext.DungeonParties.Count;
                                multi += pet.Dungeon.Weapon.PartyLeechBoost;
                            }

                        }
                        else
                        {
                            normalpets.Add(pet);
                        }
                        // totalExpGained pools every pet's experience before any redistribution.
                        totalExpGained += pet.Dungeon.ExpGained;
                    }

                    // The pooled exp is scaled by the leech bonus, so a totalsplit of 10 gives
                    // 1.1x. The bonus is disabled once any Dojo experience has been spent.
                    CDouble bonusMulti = 1 + totalsplit / 100;
                    if (state.Village.Dojo.ExperienceSpent > 0)
                    {
                        bonusMulti = 1;
                    }
                    totalExpGained *= bonusMulti;


                    CDouble totalexpiffair = 0;
                    // Without a leech pet in the party, every pet simply keeps its own ExpGained.
                    if (egoswordpets.Count > 0)
                    {
                        CDouble percentforegosword = 0;
                        CDouble percentforsplit = 100;
                        // With 4 pets and one leech pet at PartyLeechBoost 40, each of the 3
                        // normal pets gets (100 - 40) / 4 = 15%. percentforsplit then becomes 100
                        // - 45 - 15 = 40, and the leech pet gets 40 / 40 * 40 + 15 = 55%, for a
                        // total of 100%.
                        if (multi < 100)
                        {
                            foreach (Pet pet in normalpets)
                            {
                                pet.Dungeon.ExpPercent = (100 - multi) / party.Pets.Count;
                                percentforegosword = pet.Dungeon.ExpPercent;
                                pet.Dungeon.ExpGained = pet.Dungeon.ExpPercent * totalExpGained / 100;
                                percentforsplit -= pet.Dungeon.ExpPercent;
                                totalexpiffair += pet.Dungeon.ExpGained;
                                Log.Info("ExpPercent: " + pet.Dungeon.ExpPercent.ToGuiText(false, 2, false));
                            }
                        }
                        else
                        {
                            // When the leech shares add up to 100 or more, normal pets get
                            // nothing. Each leech pet then takes its boost divided by multi times
                            // 100, so a lone Gram takes 100%.
                            foreach (Pet pet in normalpets)
                            {
                                pet.Dungeon.ExpGained = 0;
                            }
                        }
                        percentforsplit -= percentforegosword * egoswordpets.Count;
                        foreach (Pet pet in egoswordpets)
                        {
                            if (pet.Dungeon.Weapon.Type == Equips.Gram)
                            {
                                // Gram counts as a leech share of 100, matching what was added to
                                // multi above.
                                pet.Dungeon.ExpPercent = 100 / multi * percentforsplit + percentforegosword;
                            }
                            else
                            {
                                pet.Dungeon.ExpPercent = pet.Dungeon.Weapon.PartyLeechBoost / multi * percentforsplit + percentforegosword;
                            }

                            pet.Dungeon.ExpGained = pet.Dungeon.ExpPercent * totalExpGained / 100;
                            totalexpiffair += pet.Dungeon.ExpGained;
                            Debug.Log("ExpPercent: " + pet.Dungeon.ExpPercent.ToGuiText(false, 2, false));
                        }
                    }
                    Log.Info("bonusMulti: " + bonusMulti.ToGuiText(false, 2, false));
                    Log.Info("total exp gained: " + totalExpGained.GuiText);
                    Log.Info("total exp gained: " + totalexpiffair.GuiText);
                }
                else
                {
                    // A single pet keeps exactly what it earned.
                    totalExpGained = party.Pets[0].Dungeon.ExpGained;
                }
                // Each pet adds its exp divided by the party size, so the pool is fed the party's
                // average. It is divided by 10 further down.
                CDouble freeexppool = 0;
                foreach (var pet in party.Pets)
                {
                    if (pet.Dungeon.ExpGained > 0)
                    {
                        CDouble expthis = pet.Dungeon.ExpGained;
                        // A PatreonBoss weapon adds 1% per upgrade level, so level 10 gives 1.1x.
                        // The boosted amount is what counts toward the pool.
                        if (pet.Dungeon.Weapon.Special.Equals(Specials.PatreonBoss))
                        {
                            expthis *= 1 + pet.Dungeon.Weapon.UpgradeLevel * 0.01;
                        }

                        freeexppool += expthis / party.Pets.Count;
                        string egoswordultimatemsg = "";
                        // A Flying Eyeball in the Adventurer class gets double dungeon exp when no
                        // leech pet is in the party. The pool still counts only the single amount.
                        if (egoswordpets.Count == 0 && pet.TypeEnum == PetType.FlyingEyeball && pet.Dungeon.Class.Type == PetClasses.Adventurer)
                        {
                            //he should get extra exp if you have no ego sword
                            egoswordultimatemsg = pet.Dungeon.AddExpGained(state, pet, expthis * 2);
                            resultsum += pet.Name + " gained a total of " + (expthis * 2).GuiText + " experience.\n";
                        }
                        else
                        {
                            egoswordultimatemsg = pet.Dungeon.AddExpGained(state, pet, expthis);
                            resultsum += pet.Name + " gained a total of " + expthis.GuiText + " experience.\n";
                        }

                        // Only the listed classes also gain class experience. Alchemist qualifies
                        // only for Stale Tortilla and Vampire, and Adventurer only for Flying
                        // Eyeball and Shadow Clone.
                        if (pet.Dungeon.Class.Type == PetClasses.Assassin || pet.Dungeon.Class.Type == PetClasses.Defender || pet.Dungeon.Class.Type == PetClasses.Mage ||
                            pet.Dungeon.Class.Type == PetClasses.Rogue || pet.Dungeon.Class.Type == PetClasses.Supporter || pet.Dungeon.Class.Type == PetClasses.Blacksmith ||
                             (pet.Dungeon.Class.Type == PetClasses.Alchemist && (
                             pet.TypeEnum == PetType.StaleTortilla || pet.TypeEnum == PetType.Vampire
                             )) ||
                             (pet.Dungeon.Class.Type == PetClasses.Adventurer && (
                             pet.TypeEnum == PetType.FlyingEyeball || pet.TypeEnum == PetType.ShadowClone)
                             ))
                        {
                            // A Bat in a party that has a leech pet gets its class exp divided by
                            // 1.4.
                            if (egoswordpets.Count > 0 && pet.TypeEnum == PetType.Bat)
                            {
                                egoswordultimatemsg += pet.Dungeon.Class.AddExpGained(state, pet, expthis / 1.4, false);
                            }
                            else
                            {
                                egoswordultimatemsg += pet.Dungeon.Class.AddExpGained(state, pet, expthis, false);
                            }
                        }
                        if (!string.IsNullOrEmpty(egoswordultimatemsg))
                        {
                            resultsum += egoswordultimatemsg;
                        }
                        // After gaining experience, the pet's dungeon stats are rebuilt from the
                        // state.
                        pet.Dungeon.Init(state, pet);
                    }
                }
                resultsum += "\n";
                int egoswordpetsout = 0;
                CDouble totalSumOut = 0;
                // With no Dojo exp spent, the run's exp per hour is recorded, treating
                // TotalDuration as milliseconds. 1,000,000 exp over 1,800,000 gives 2,000,000 per
                // hour. Only the last 30 entries are kept.
                if (state.Village.Dojo.ExperienceSpent <= 0)
                {
                    CDouble expHour = totalExpGained * 3600000 / TotalDuration;

                    state.Statistic.LastEgoExpHs.Add(expHour.ToInt());
                    if (state.Statistic.LastEgoExpHs.Count > 30)
                    {
                        state.Statistic.LastEgoExpHs.RemoveAt(0);
                    }
                    // Pets whose DungeonPartySlot is 0 and who hold a leech weapon get a cut of
                    // the party's total exp, with a minimum of 1.
                    foreach (Pet pet in state.Ext.AllPets)
                    {
                        if (pet.DungeonPartySlot == 0)
                        {
                            if (pet.Dungeon.Weapon.Special == Specials.LeechExp || pet.Dungeon.Weapon.Special == Specials.LeechExp2)
                            {
                                pet.Dungeon.Weapon.InitSpecialDesc();
                                CDouble boost = pet.Dungeon.Weapon.SpecialEffectBoost;
                                // The cut is totalExpGained times SpecialEffectBoost percent, so
                                // 5% of 200,000 is 10,000.
                                CDouble value = totalExpGained * boost / 100;
                                if (value < 1)
                                {
                                    value = 1;
                                }
                                totalSumOut += value;
                                pet.Dungeon.Init();
                                pet.Dungeon.Name = pet.Name;
                                string egoswordultimatemsg = "";
                                // Pets in RTI, and evolved pets with a nonzero village slot,
                                // receive the cut as class experience. All other pets receive it
                                // as dungeon experience.
                                if (pet.IsInRTI || (pet.IsEvolved && (int)pet.VillageSlot != 0))
                                {
                                    egoswordultimatemsg = pet.Dungeon.Class.AddExpGained(state, pet, value, false);
                                }
                                else
                                {
                                    egoswordultimatemsg = pet.Dungeon.AddExpGained(state, pet, value);
                                }
                                resultsum += egoswordultimatemsg;
                                egoswordpetsout++;
                            }
                        }
                    }
                }
                // The average is refreshed after LastEgoExpHs may have gained an entry.
                state.SetAvgEgoSwordExp();
                int longestturns = 0;
                int longestturnsroom = 0;
                // The test is strict >, so on a tie the earliest room with the most turns is
                // reported.
                foreach (RoomResult room in Result.RoomLogs)
                {
                    if (room.TurnFinished > longestturns)
                    {
                        longestturns = room.TurnFinished;
                        longestturnsroom = room.RoomNumber;
                    }
                }
                resultsum += "Longest turn needed to win: " + longestturns + " (room " + longestturnsroom + ")\n\n";
                if (egoswordpetsout > 0)
                {
                    resultsum += "Your " + egoswordpetsout + " pets with an exp leech weapon outside dungeons received a total of " + totalSumOut.GuiText + " experience additionally.\n";
                }
                // The pool keeps one tenth of the summed average, and the patreon multiplier adds
                // to that. With 5000 summed and PetFreeExpMulti 1.2, the pool gets 500 plus 100
                // extra, so 600 in total.
                freeexppool /= (CDouble)10;
                CDouble petsfreeprepatreons = freeexppool * Data.App.PetFreeExpMulti - freeexppool;
                freeexppool += petsfreeprepatreons;
                state.Ext.FreeExpPool += freeexppool;

                CDouble toadd = freeexppool;
                // Past this GrowingPurchaseTimer value, only half of the pool gain counts toward
                // GrowingPurchasePetFreeExp.
                if (state.Statistic.GrowingPurchaseTimer > 2592000000L)
                {
                    toadd /= 2;
                }
                state.Statistic.GrowingPurchasePetFreeExp += toadd;

                string pp = "";
                if (petsfreeprepatreons > 0)
                {
                    pp = " (" + petsfreeprepatreons.GuiText + " from patreons)";
                }
                resultsum += "Your free exp pool gained " + freeexppool.GuiText + pp + " experience.\n\n";

                // The exp report goes first, ahead of the wipe and boss texts appended during the
                // rooms.
                Result.Summary = resultsum + Result.Summary;
                // Rewards below need at least one pet alive at the end of the pass.
                bool allpetsdiedout = true;
                foreach (Pet pet in party.Pets)
                {
                    if (pet.Dungeon.CurrentHP > 0)
                    {
                        allpetsdiedout = false;
                    }
                }

                if (!allpetsdiedout)
                {
                    if (SpecialBoss == SpecialBosses.EvoBalrog)
                    {
                        state.Statistic.EvolvedBalrogDefeated = true;
                        Result.Summary += "Congratulations, you defeated evolved Balrog!\n\n";
                    }
                    // Beating the Creator turns a not yet evolved Basilisk into a level 1 Mage
                    // with added growth. The message is shown either way.
                    if (SpecialBoss == SpecialBosses.Creator)
                    {
                        Pet basi = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Basilisk);
                        if (!basi.IsEvolved)
                        {
                            basi.Name = "Ancient Basilisk";
                            basi.Dungeon.Class.Type = PetClasses.Mage;
                            basi.Dungeon.Class.Level = 1;
                            basi.AddBaseGrowth(60000, true, true);
                            basi.FinishUnlocking();
                        }
                        Result.Summary += "\nThe Creator, now free from his corrupted chain’s, unlocks the secret of Basilisk, granting it a fraction of his own power.\n\n";
                    }
                    // Beating the Creator at D4 difficulty 10 also upgrades the Basilisk.
                    if (SpecialBoss == SpecialBosses.Creator && DifficultyD4 == 10)
                    {
                        state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Basilisk).IsUpgraded = true;
                        Result.Summary += "Congratulation!\nYou have beaten the Creators final form. Basilisk will now do 100% more damage with explosion.\n\n";
                    }
                    // The second D4 boss counts as beaten when the room count passed the depth 4
                    // boss room index. The message is shown only the first time.
                    if (Depth == 4 && DifficultyD4 > 1 && roomCount > 59 - state.Ext.ChpD4BossRoom && !state.Statistic.HasBeatenD4_2Boss)
                    {
                        state.Statistic.HasBeatenD4_2Boss = true;
                        GuiBase.ShowBigMessage("Congratulations, you can now craft items to auto solve Traps and Events for D1-3!");
                    }
                    // Regular loot is computed once and added to the pet items. Event rewards are
                    // listed separately below.
                    Result.CalculateAllLoot();
                    StringBuilder resultLoot = new StringBuilder();
                    if (Result.Loot.Count > 0)
                    {
                        resultLoot.Append("You found (without events):\n");
                    }
                    foreach (Item item2 in Result.Loot)
                    {
                        state.Ext.AddPetItem(item2, item2.Count);
                        resultLoot.Append(item2.Count + " x " + item2.Name + "\n");
                    }
                    Result.Summary += resultLoot;
                    if (Result.EventLoot.Count > 0 || Result.EventGodPower > 0 || Result.EventGrowth > 0 || Result.EventPetStones > 0 || Result.LuckyDraws > 0)
                    {
                        resultLoot = new StringBuilder();
                        resultLoot.Append("\nYou found (from events):\n");
                        if (Result.EventGodPower > 0)
                        {
                            resultLoot.Append(Result.EventGodPower.GuiText + " x God Power\n");
                            // With a Clam in the party, the event God Power goes through
                            // AddGpFromPets and the extra amount is reported.
                            if (party.PetIds.Contains(PetType.Clam))
                            {
                                Result.EventGodPower = state.PremiumBoni.AddGpFromPets(Result.EventGodPower);
                                resultLoot.Append("Your clam found an extra " + Result.EventGodPower.GuiText + " God Power!\n");
                                Result.EventGodPower += Result.EventGodPower;
                            }
                        }
                        if (Result.EventPetStones > 0)
                        {
                            resultLoot.Append(Result.EventPetStones.GuiText + " x Pet Stone\n");
                        }
                        if (Result.EventGrowth > 0)
                        {
                            resultLoot.Append(Result.EventGrowth.GuiText + " total growth for every pet in the team (" + (Result.EventGrowth * party.Pets.Count).GuiText + " total)\n");
                        }
                        if (Result.LuckyDraws > 0)
                        {
                            resultLoot.Append(Result.LuckyDraws.GuiText + " x Lucky Draw\n");
                        }
                        foreach (Item item2 in Result.EventLoot)
                        {
                            item2.Count.Round();
                            state.Ext.AddPetItem(item2, item2.Count);
                            resultLoot.Append(item2.Count + " x " + item2.Name + "\n");
                        }
                        Result.Summary += resultLoot;
                    }

                    // Depth2DungeonsBeaten is a five-character flag string seeded to "00000". The
                    // character at (int)Type - 2 is set once a run reached depth 2 with at least
                    // 16 rooms.
                    if (Depth >= 2 && roomCount >= 16)
                    {
                        if (String.IsNullOrEmpty(state.Statistic.Depth2DungeonsBeaten))
                        {
                            state.Statistic.Depth2DungeonsBeaten = "00000";
                        }
                        StringBuilder sb = new StringBuilder(state.Statistic.Depth2DungeonsBeaten);
                        sb[(int)Type - 2] = '1';
                        state.Statistic.Depth2DungeonsBeaten = sb.ToString();
                    }
                }
                // Per pet, damage entries are summed over consecutive entries with the same Depth,
                // and a line is flushed whenever the depth changes. Entries at depths 1, 1, 2 give
                // two lines. Every room is also listed separately.
                StringBuilder totalSummary = new StringBuilder();
                StringBuilder totalSummaryChars = new StringBuilder();
                foreach (Pet key in party.Pets)
                {
                    totalSummary.Append(key.Name + ":\n");
                    totalSummaryChars.Append(key.Name + ":\n");

                    int deptheach = 1;
                    CDouble depthEachDmg = 0;
                    CDouble depthEachDmgTaken = 0;
                    CDouble depthEachHealed = 0;
                    foreach (var dmg in key.Dungeon.Damages)
                    {
                        if (dmg.Depth == deptheach)
                        {
                            depthEachDmg += dmg.Damage;
                            depthEachDmgTaken += dmg.DamageTaken;
                            depthEachHealed += dmg.DamageHealed;
                        }
                        else
                        {
                            // This flushes the finished depth's totals, then restarts the sums
                            // with the current entry.
                            totalSummary.Append("Depth " + deptheach + ": " + depthEachDmg.GuiText + " damage done, " + depthEachDmgTaken.GuiText + " damage taken");
                            if (depthEachHealed > 0)
                            {
                                totalSummary.Append(", healed " + depthEachHealed.GuiText + " hp");
                            }
                            totalSummary.Append(".\n");
                            deptheach = dmg.Depth;
                            depthEachDmg = 0;
                            depthEachDmgTaken = 0;
                            depthEachHealed = 0;
                            depthEachDmg += dmg.Damage;
                            depthEachDmgTaken += dmg.DamageTaken;
                            depthEachHealed += dmg.DamageHealed;
                        }
                    }
                    // The last depth's totals are flushed after the loop. Without this, the final
                    // depth would never appear.
                    totalSummary.Append("Depth " + deptheach + ": " + depthEachDmg.GuiText + " damage done, " + depthEachDmgTaken.GuiText + " damage taken");
                    if (depthEachHealed > 0)
                    {
                        totalSummary.Append(", healed " + depthEachHealed.GuiText + " hp");
                    }
                    totalSummary.Append(".\n\n");
                    foreach (var dmg in key.Dungeon.Damages)
                    {
                        totalSummaryChars.Append("Room " + dmg.RoomNr + ": " + dmg.Damage.GuiText + " damage done, " + dmg.DamageTaken.GuiText + " damage taken");
                        if (dmg.DamageHealed > 0)
                        {
                            totalSummaryChars.Append(", healed " + dmg.DamageHealed.GuiText + " hp");
                        }
                        totalSummaryChars.Append(".\n");
                    }
                    totalSummaryChars.Append("\n");
                }
                string diedPets = "";
                if (!String.IsNullOrEmpty(Result.DiedPetsText))
                {
                    diedPets = "\n" + Result.DiedPetsText;
                }

                Result.Summary += "\n\n" + Result.EventsText + diedPets + "\n" + totalSummary + "\n" + totalSummaryChars;
                // TotalSummary keeps growing across retry passes, with each pass's summary
                // appended after a blank line.
                if (String.IsNullOrEmpty(TotalSummary))
                {
                    TotalSummary = Result.Summary;
                }
                else
                {
                    TotalSummary += "\n\n" + Result.Summary;
                }

                // The monster stream's state is saved, so the next calculation continues the
                // stream.
                RandomState = Conv.GetRandomState();
                if (isTower)
                {
                    Result.Name = CurrentDungeon.Name;
                }
                else
                {
                    // Dungeon results are named with all four depth difficulties. Tower results
                    // use only the tower's name.
                    Result.Name = CurrentDungeon.Name + " (" + DifficultyD1 + "/" + DifficultyD2 + "/" + DifficultyD3 + "/" + DifficultyD4 + ")";
                }

                // Ants equal three per room times the drop multiplier and the overtime multiplier,
                // truncated by ToInt. 20 rooms at 1.5 gives 90, and a count at or below zero gives
                // none.
                int ants = ((CDouble)(roomCount * 3) * party.GetDropMulti(state, false) * this.OverTimeDurationMulti).ToInt();
                if (ants > 0)
                {
                    state.Ext.AddPetItem(new Item(Items.Ant), ants);
                    TotalSummary += "\n" + ants + " ants also followed you. You tried to scare them away but they didn't want to listen.";
                }
                AllResults.Add(Result);
                // After a wipe with rooms left, the pets are reinitialized and the method runs
                // again on the same dungeon. The next pass's roomCount comes from
                // LeftOverRoomsAfterDied, and a fresh Result is added to AllResults.
                if (allpetsdiedout && LeftOverRoomsAfterDied > 0)
                {
                    string roomsordungeon = "room ";
                    if (isTower)
                    {
                        roomsordungeon = "floor ";
                    }
                    TotalSummary += "\n\nIt took your pets 1 hour to recover, then they tried again.\nYour pets died in " + roomsordungeon + roomsnr + ", and after the rest, they still had time for " + LeftOverRoomsAfterDied + " more rooms\n";

                    foreach (Pet pet in party.Pets)
                    {
                        pet.Dungeon.Init(state, pet);
                    }
                    this.CalculateResult(state, party, eventMulti);
                }
                // Used-up items are cleared again after any retry pass, with their counts clamped
                // to 0 before removal.
                List<Item> notNullItemAfterCalc = new List<Item>();
                foreach (Item item in party.ItemsToUse)
                {
                    if (item.Count <= 0)
                    {
                        item.Count = 0;
                        notNullItemAfterCalc.Add(item);
                    }
                }
                foreach (Item item in notNullItemAfterCalc)
                {
                    party.ItemsToUse.Remove(item);
                }
                // Any NewbieGround run beyond 5 rooms grants one Aether Ring, but only if neither
                // the stored pet items nor the party's items already hold one.
                if (Type == DungeonTypes.NewbieGround && roomCount > 5)
                {
                    Item ring = state.Ext.PetItems.FirstOrDefault(x => x.Type == Items.AetherRing);
                    if (ring == null)
                    {
                        ring = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.AetherRing);
                    }
                    if (ring == null)
                    {
                        ring = new Item();
                        ring.Count = 1;
                        ring.Type = Items.AetherRing;
                        ring.Init();
                        state.Ext.PetItems.Add(ring);
                        TotalSummary += "\nYou found an aether ring!";
                    }
                }
                // A surviving Cardboard Box run at depth 3 with 30 or more rooms sets one of five
                // flags, one per dungeon type.
                var box = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.CardboardBox);
                if (!allpetsdiedout && box != null && CurrentDungeon.Depth == 3 && roomCount >= 30)
                {
                    if (String.IsNullOrEmpty(state.Statistic.CardboardCatBosses))
                    {
                        state.Statistic.CardboardCatBosses = "00000";
                    }
                    StringBuilder sb = new StringBuilder(state.Statistic.CardboardCatBosses);
                    if (Type == DungeonTypes.Scrapyard)
                    {
                        sb[0] = '1';
                    }
                    else if (Type == DungeonTypes.Forest)
                    {
                        sb[1] = '1';
                    }
                    else if (Type == DungeonTypes.Mountain)
                    {
                        sb[2] = '1';
                    }
                    else if (Type == DungeonTypes.Volcano)
                    {
                        sb[3] = '1';
                    }
                    else if (Type == DungeonTypes.WaterTemple)
                    {
                        sb[4] = '1';
                    }
                    state.Statistic.CardboardCatBosses = sb.ToString();
                }
                Pet chamele = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Chameleon);
                if (!allpetsdiedout)
                {

                    // At depth 2 with 48 or more rooms (if Chameleon is unlocked), or after
                    // beating the Chameleon special boss, the type's flag is set. When all five
                    // are set and Chameleon is still locked, it unlocks and the flags reset to
                    // "00000".
                    if ((chamele.IsUnlocked && CurrentDungeon.Depth == 2 && roomCount >= 48) || (SpecialBoss == SpecialBosses.Chameleon))
                    {
                        if (String.IsNullOrEmpty(state.Statistic.Depth2ChameleonMet))
                        {
                            state.Statistic.Depth2ChameleonMet = "00000";
                        }
                        StringBuilder sb = new StringBuilder(state.Statistic.Depth2ChameleonMet);
                        if (Type == DungeonTypes.Scrapyard)
                        {
                            sb[0] = '1';
                        }
                        else if (Type == DungeonTypes.Forest)
                        {
                            sb[1] = '1';
                        }
                        else if (Type == DungeonTypes.Mountain)
                        {
                            sb[2] = '1';
                        }
                        else if (Type == DungeonTypes.Volcano)
                        {
                            sb[3] = '1';
                        }
                        else if (Type == DungeonTypes.WaterTemple)
                        {
                            sb[4] = '1';
                        }
                        state.Statistic.Depth2ChameleonMet = sb.ToString();
                        // The Chameleon special boss is cleared once beaten, so it does not carry
                        // over.
                        if (SpecialBoss == SpecialBosses.Chameleon)
                        {
                            SpecialBoss = SpecialBosses.None;
                        }
                        if (state.Statistic.Depth2ChameleonMet.Equals("11111") && !chamele.IsUnlocked)
                        {
                            chamele.IsUnlocked = true;
                            chamele.FinishUnlocking();
                            TotalSummary += "\nYou unlocked the Chameleon pet!";
                            state.Statistic.Depth2ChameleonMet = "00000";
                        }
                    }
                }
                if (!allpetsdiedout && SpecialBoss == SpecialBosses.Nothing)
                {
                    Pet nothing = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Nothing);
                    // Beating the Nothing boss with Nothing alone, classless and at step 2 moves
                    // it to step 3. It gains growth, becomes a Rogue with the all-classes evo
                    // bonus, and is renamed Anything.
                    if (state.Statistic.AnythingStep == 2 && nothing.IsUnlocked && nothing.Dungeon.Class.Type == PetClasses.None && party.Pets.Count == 1 && party.Pets[0].TypeEnum == PetType.Nothing)
                    {
                        state.Statistic.AnythingStep = 3;
                        nothing.AddBaseGrowth(30000, true, true);
                        nothing.Dungeon.Class.Type = PetClasses.Rogue;
                        nothing.Dungeon.Class.EvoBoni = EvoBonus.AllClasses;
                        nothing.Dungeon.Class.NeededGrowthForEvo = 75000;
                        nothing.Name = "Anything";
                        PetUi.Instance.Init();
                        GuiBase.ShowToast("Nothing evolved into Anything!");
                    }
                    else if (state.Statistic.AnythingStep == 1 && !nothing.IsUnlocked)
                    {
                        // At step 1 the same win simply unlocks Nothing.
                        nothing.IsUnlocked = true;
                        nothing.FinishUnlocking();
                    }
                }
                else if (!allpetsdiedout && SpecialBoss == SpecialBosses.Fool && state.Ext.GetItemCount(Items.FoolsCoin) > 100)
                {
                    // Beating the Fool while holding more than 100 Fool's Coins unlocks him. Once
                    // he is unlocked, a win with FoolRightName false grants the fools card and
                    // upgrades him.
                    Pet fool = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Fool);
                    if (!fool.IsUnlocked)
                    {
                        fool.IsUnlocked = true;
                        fool.Dungeon.Class.NeededGrowthForEvo = 75000;
                        fool.Name = "Fool";
                        fool.FinishUnlocking();
                        PetUi.Instance.Init();
                    }
                    else if (!FoolRightName)
                    {
                        GameState.FoolsCardUnlocked = true;
                        fool.IsUpgraded = true;
                        GuiBase.ShowBigMessage("Congratulations!\nYou actually managed to beat the true fool at full power.\nThe fool is impressed and gives you his fools card!\nOwning this card increases your battle stat by 7007% (except in UACs)");
                    }
                }
                if (!allpetsdiedout)
                {

                    // The highest D4 difficulty beaten is raised, never lowered.
                    if (Depth == 4 && DifficultyD4 > state.Statistic.HighestDepth4Beaten)
                    {
                        state.Statistic.HighestDepth4Beaten = DifficultyD4;
                    }
                    if (SpecialBoss == SpecialBosses.DeliriousEssence)
                    {
                        // Every Delirious Essence win is counted. The first 50 also give Aether
                        // growth of 0.2 times ChallengePoints, and the message shows that growth
                        // scaled by PGCGrowthMulti.
                        state.Statistic.AetherFights++;
                        if (state.Statistic.AetherFights <= 50)
                        {
                            Pet aether = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Aether);
                            var newGrowth = state.Statistic.ChallengePoints * 0.2;
                            aether.AddBaseGrowth(newGrowth, true, true);
                            TotalSummary += "\nYour aether ring increased in power!\nAether received " + (newGrowth * state.Statistic.PGCGrowthMulti(state)).GuiText + " total growth and improved its campaign bonuses.\nThe next time you will fight Delirious Essence of the Forgotten he will be stronger.";
                        }
                        else
                        {
                            TotalSummary += "\nYour aether ring increased in power!\nAether improved its campaign bonuses.\nThe next time you will fight Delirious Essence of the Forgotten he will be stronger.";
                        }
                        var ring = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.AetherRing);
                        ring.Init();
                    }
                    // This compares enum values, so every special boss ordered at or after TriCamp
                    // applies. Without an owned or in-progress Gram, a new SSS Gram at level 20 is
                    // granted.
                    if (SpecialBoss >= SpecialBosses.TriCamp)
                    {
                        var gram = state.Ext.PetEquips.FirstOrDefault(x => x.Type == Equips.Gram);
                        bool gramCrafting = false;
                        foreach (Crafting crafting in state.Ext.CraftingsInWork)
                        {
                            if (crafting.Equip.Type == Equips.Gram)
                            {
                                gramCrafting = true;
                            }
                        }
                        if (gram == null && !gramCrafting)
                        {
                            gram = new PetEquip();
                            gram.Type = Equips.Gram;
                            gram.ElementEnhance = 20;
                            gram.UpgradeLevel = 20;
                            gram.Quality = Qualities.SSS;
                            gram.Init();
                            DungeonCraftingUi.Instance.CraftingExpText = "";
                            GuiBase.FinishedEquip = gram;
                            state.Ext.PetEquips.Add(gram);
                        }
                        else if (gram != null)
                        {
                            // An existing Gram is raised to 20 + (value - 101) * 2, so a boss
                            // value of 105 gives 28. It only ever goes up.
                            int i = (int)SpecialBoss;
                            CDouble amount = 20 + (i - 101) * 2;
                            if (amount > gram.ElementEnhance)
                            {
                                gram.ElementEnhance = amount;
                                gram.UpgradeLevel = amount;
                                gram.Init();
                                DungeonCraftingUi.Instance.CraftingExpText = "";
                                GuiBase.FinishedEquip = gram;
                            }
                        }
                    }
                }
                
                // The run was fully simulated, including any retry passes.
                return true;
            }
            // The run's time is not up yet, so nothing was simulated.
            GuiBase.ShowToast("Please wait until the time is up.");
            return false;
        }
    }
}
