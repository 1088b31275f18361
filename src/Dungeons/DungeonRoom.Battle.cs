/*
 * Plays out the fight in one dungeon room and builds its RoomResult. CalculateBattle resets the
 * per-room fields and prepares both sides. It applies the triggered event and the traps, then
 * calls PlayTurn until one side is down or MaxTurns is reached. In each turn, BuildIniList orders
 * every action; PetAction and MonsterAction pick targets; HitPet and HitMonster pass through
 * GetDamage and DealDamage, which end in CheckDeath. EndOfTurn then applies damage over time,
 * monster abilities and status countdowns. The private fields below hold the current room's state,
 * and all of these methods share them.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Dungeons
{
    public partial class DungeonRoom
    {
        /// <summary>
        /// A room battle ends after this many turns at the latest, even when both sides still
        /// stand.
        /// </summary>
        public const int MaxTurns = 50;

        /// <summary>
        /// At most this many monsters can be alive at once; summons beyond it fail.
        /// </summary>
        public const int MaxAliveMonsters = 8;

        /// <summary>
        /// The result of the room being played. ApplyEventEffects and SetTraps add to its
        /// RoomCountChange, and MonsterDied passes it on to AddLoot.
        /// </summary>
        private RoomResult CurrentResult = new RoomResult();
        /// <summary>
        /// The outcome of this room's triggered event, or None when no event ran. EndOfTurn reads
        /// it for the burning weapons HP loss, and AddLoot receives it with every kill.
        /// </summary>
        private EventResults EventResultType = EventResults.None;
        /// <summary>
        /// Collects the loot text that AddLoot writes for each defeated monster. It is appended to
        /// the end description once the battle is over.
        /// </summary>
        private StringBuilder DropLog = new StringBuilder();
        /// <summary>
        /// The number of the current turn. It is 0 while the start description is built, which
        /// makes P return an empty prefix. Lethal poison and slime summons grow with it.
        /// </summary>
        private int Turn;
        /// <summary>
        /// Turn as a CDouble, used for the log prefix and passed on to Heal and Buff.
        /// </summary>
        private CDouble TurnIni = 0;
        /// <summary>
        /// Damage factors that GetDamage multiplies in. Each starts at 1 per room, and events and
        /// traps multiply into them, so effects stack: a Weaken trap (0.75) with PetsDamageExpBoost
        /// (1.3) gives 0.975.
        /// </summary>
        private CDouble PetDamageMulti = 1;
        private CDouble MonsterDamageMulti = 1;
        /// <summary>
        /// Speed factor for pets in EffectiveSpeed. Gravitybomb (0.01) together with PetsLoseSpeed
        /// (0.8) gives 0.008.
        /// </summary>
        private CDouble PetSpeedMulti = 1;
        /// <summary>
        /// Scales the number of pet actions in ActionsThisTurn. A Quagmire that is not countered
        /// halves it.
        /// </summary>
        private CDouble PetActionMulti = 1;
        private CDouble MonsterSpeedMulti = 1;
        /// <summary>
        /// Traps that no item countered; GetDamage, Misses and EndOfTurn read it. Those reads use
        /// Contains, so a trap type listed twice works the same as once.
        /// </summary>
        private List<Traps> ActiveTraps = new List<Traps>();
        /// <summary>
        /// Combatants whose death has already been handled. CheckDeath skips them, so each death
        /// gives its log text, loot and kill count once.
        /// </summary>
        private HashSet<DungeonStats> DeadStats = new HashSet<DungeonStats>();
        /// <summary>
        /// Pets that a Phoenix Feather has already revived in this room. A second death of the same
        /// pet in this room is final.
        /// </summary>
        private HashSet<DungeonStats> FeatherRevived = new HashSet<DungeonStats>();

        /// <summary>
        /// The prefix for log lines, such as "3: ". It is empty before the first turn, so event and
        /// trap lines in the start description carry no turn number.
        /// </summary>
        private string P => Turn > 0 ? TurnIni.GuiText + ": " : "";

        /// <summary>
        /// Plays this room: the triggered event, the traps, then turns in speed order until all
        /// monsters or all pets are down or MaxTurns is reached. Pets keep their HP afterwards;
        /// experience and loot are given per defeated monster through AddLoot (not in challenge
        /// dungeons). roomCount is the caller's loop bound and is left unchanged: changes to the
        /// number of rooms are returned in RoomCountChange.
        /// </summary>
        public RoomResult CalculateBattle(DungeonParty party, int roomNr, ref int roomCount)
        {
            // The game state is only needed here for the event calculation.
            GameState state = App.State;
            Party = party;
            RoomNumber = roomNr;
            RoomResult result = new RoomResult();
            // CurrentResult is set before the event and the traps run, because both write their
            // room count changes into it.
            CurrentResult = result;
            result.RoomNumber = roomNr;
            result.IsBossFight = IsBossFight;
            result.Traps = Traps;
            result.RoomName = "Room " + roomNr;

            // Every per-room field is reset here, so nothing from an earlier call on this object
            // carries into this battle.
            Turn = 0;
            TurnIni = 0;
            EventResultType = EventResults.None;
            DropLog = new StringBuilder();
            PetDamageMulti = 1;
            MonsterDamageMulti = 1;
            PetSpeedMulti = 1;
            PetActionMulti = 1;
            MonsterSpeedMulti = 1;
            ActiveTraps = new List<Traps>();
            DeadStats = new HashSet<DungeonStats>();
            FeatherRevived = new HashSet<DungeonStats>();
            // Missing lists are replaced with empty ones, so the loops below and SetTraps can
            // enumerate them.
            if (monsters == null)
            {
                monsters = new List<DungeonMonster>();
            }
            if (Traps == null)
            {
                Traps = new List<Trap>();
            }

            StringBuilder startDesc = new StringBuilder();
            StringBuilder battleLog = new StringBuilder();
            StringBuilder endDesc = new StringBuilder();

            // This runs before the event, because the event can already kill a monster through
            // CheckDeath. That needs the names and DeadStats to be set up first.
            PrepareCombatants(party);

            if (IsBossFight)
            {
                startDesc.Append("Boss room!\n");
            }
            if (!string.IsNullOrEmpty(SpecialBossInfo))
            {
                startDesc.Append(SpecialBossInfo).Append("\n");
            }
            if (!string.IsNullOrEmpty(SupporterBarrierText))
            {
                startDesc.Append(SupporterBarrierText.Trim('\n')).Append("\n");
            }

            // Challenge dungeons skip events. Without a Dungeon, the duration multiplier passed to
            // the event is 1.
            if (TriggeredEvent != null && !IsChallengeDungeon)
            {
                EventResult eventResult = TriggeredEvent.CalculateEvent(state, party, eventMulti, Difficulty, Dungeon != null ? Dungeon.OverTimeDurationMulti.Double : 1);
                EventResultType = eventResult.Type;
                result.DunEvent = eventResult.EventType;
                startDesc.Append("\n").Append(eventResult.InfoText);
                // These gains add up in Result, not in this room's result, and each room with an
                // event adds to them.
                Result.EventsText += "Room " + roomNr + ": " + eventResult.DescResult;
                Result.EventGrowth += eventResult.GrowthGained;
                Result.EventGodPower += eventResult.GPgained;
                Result.EventPetStones += eventResult.PetStonesGained;
                if (eventResult.LuckyDrawGained)
                {
                    Result.LuckyDraws += 1;
                }
                foreach (Item item in eventResult.GainedItems)
                {
                    // Event items with a count of 0 are not added as loot.
                    if (item.Count > 0)
                    {
                        Result.AddEventLoot(item);
                    }
                }
                // The event's room effects are applied here, after the event's rewards and texts
                // have been collected.
                ApplyEventEffects(party, startDesc);
            }

            // Traps come after the event, so their room count changes add to the event's. An
            // ExtraRoom (+1) plus a Pit that no boots countered (-1) nets 0.
            SetTraps(party, startDesc);

            // The monster list is written after the event, so monsters it added or strengthened
            // show up with their new values.
            if (monsters.Count > 0)
            {
                startDesc.Append("\nMonsters in this room:\n");
                foreach (DungeonMonster m in monsters)
                {
                    startDesc.Append(m.Name + " (" + m.Stats.Element + "), HP: " + m.Stats.CurrentHP.GuiText + " / " + m.Stats.MaxHP.GuiText
                        + ", Att: " + m.Stats.Attack.GuiText + ", Def: " + m.Stats.Defense.GuiText + ", Spd: " + m.Stats.Speed.GuiText + "\n");
                }
            }
            else
            {
                startDesc.Append("\nThe room was empty.\n");
            }

            // lastTurn stays 0 when a side is already down before turn 1.
            int lastTurn = 0;
            for (int turn = 1; turn <= MaxTurns; turn++)
            {
                // The check runs before each turn, so a battle decided in turn n never starts turn
                // n+1, and lastTurn is the deciding turn.
                if (AllMonsterDead(monsters) || party.IsDead())
                {
                    break;
                }
                // Turn and TurnIni are set before PlayTurn, so every log line of this turn gets
                // its prefix.
                Turn = turn;
                TurnIni = turn;
                lastTurn = turn;
                StringBuilder turnLog = new StringBuilder();
                PlayTurn(party, turnLog);
                battleLog.Append(turnLog);
                // Each turn's log is kept on its own in result.Logs and is also joined into
                // BattleLog.
                result.Logs.Add(new RoomLog(turn, turnLog.ToString()));
            }

            result.TurnFinished = lastTurn;
            bool monstersDead = AllMonsterDead(monsters);
            bool petsDead = party.IsDead();
            // If both sides are down, this branch wins. It needs at least one monster, so an empty
            // room never counts as a victory here.
            if (monstersDead && monsters.Count > 0)
            {
                result.TurnNumberEnemiesDied = lastTurn;
                endDesc.Append("All monsters were defeated in turn " + lastTurn + ".\n");
            }
            else if (petsDead)
            {
                result.TurnNumberDied = lastTurn;
                endDesc.Append("All your pets were defeated in turn " + lastTurn + ".\n");
            }
            else if (!monstersDead)
            {
                // Neither side fell, so the loop ran out at MaxTurns and lastTurn is 50 here.
                endDesc.Append("The battle ended after " + lastTurn + " turns without a winner.\n");
            }

            if (DropLog.Length > 0)
            {
                endDesc.Append(DropLog);
            }
            if (result.RoomCountChange > 0)
            {
                endDesc.Append("The number of rooms you can explore increased by " + result.RoomCountChange.GuiText + ".\n");
            }
            else if (result.RoomCountChange < 0)
            {
                // A negative change is shown as a positive count: -2 reads "decreased by 2".
                endDesc.Append("The number of rooms you can explore decreased by " + (result.RoomCountChange * -1).GuiText + ".\n");
            }

            endDesc.Append("\nParty after the battle:\n");
            foreach (Pet pet in party.Pets)
            {
                if (pet.Dungeon.CurrentHP > 0)
                {
                    endDesc.Append(pet.Name + ": " + pet.Dungeon.CurrentHP.GuiText + " / " + pet.Dungeon.MaxHP.GuiText + " HP\n");
                }
                else
                {
                    endDesc.Append(pet.Name + ": dead\n");
                }
            }

            // Challenge runs sum the damage themselves after the battle.
            if (!IsChallengeDungeon)
            {
                foreach (Pet pet in party.Pets)
                {
                    // The damage totals are read back from the pets' records by room number. This
                    // is why every ReceiveDamage and AddDamageDone call in this file passes
                    // RoomNumber.
                    result.DamageDoneInRoom += pet.Dungeon.GetDamageDone(roomNr);
                    result.DamageReceivedInRoom += pet.Dungeon.GetDamageTaken(roomNr);
                }
            }

            result.StartDesc = startDesc.ToString();
            result.BattleLog = battleLog.ToString();
            result.EndDesc = endDesc.ToString();
            return result;
        }

        /// <summary>
        /// Resets the per-room battle state of pets (HP carries over between rooms) and names the
        /// monsters' stats after the monsters, so every log line shows the right name.
        /// </summary>
        private void PrepareCombatants(DungeonParty party)
        {
            CDouble speedDamageBonus = 1;
            // An upgraded Vermilion Pheasant gives every pet in the party a speed-damage bonus of
            // 0.25% per class level, capped at 25%. At level 40, that is 1 + 10 / 100 = 1.10.
            Pet pheasant = party.Pets.FirstOrDefault(x => x.TypeEnum == PetType.VermilionPheasant);
            if (pheasant != null && pheasant.IsUpgraded)
            {
                speedDamageBonus = 1 + Check.MinMax(pheasant.Dungeon.Class.Level * 0.25, 0, 25) / 100;
            }

            foreach (Pet pet in party.Pets)
            {
                DungeonStats stats = pet.Dungeon;
                // The link back to the pet lets GetDamage apply the bonuses that depend on pet
                // type.
                stats.pet = pet;
                stats.IsPet = true;
                stats.Name = pet.Name;
                // Buffs, debuffs and room effects from the previous room are cleared. The HP
                // carried over is left alone.
                stats.AttackBuffDuration = 0;
                stats.DefenseBuffDuration = 0;
                stats.IsScared = false;
                stats.ScarePercent = 0;
                stats.SpeedDebuff = 0;
                stats.Ini = 0;
                stats.ExtraActionsNextTurn = 0;
                stats.IsBlinded = false;
                stats.IsInFlamesDuration = 0;
                stats.HydraPoisonStacks = 0;
                stats.HealMulti = 1;
                stats.OilBurn = 0;
                stats.Notrevivable = false;
                stats.AttackBonus = 0;
                stats.BrokenDefense = 0;
                stats.BrokenElements = 0;
                stats.HealTokenValue = 0;
                stats.IsBurningElephant = false;
                stats.IsBlackTurtle = false;
                stats.ExtraSpeedDamageMulti = speedDamageBonus;
                stats.HPShield = 0;
                // Barrier equipment gives a shield worth half the summed boost, as a percent of
                // max HP, capped at 50%. A boost of 40 shields 20% of max HP. Dead pets get no
                // shield.
                CDouble barrier = EquipBoost(stats, Specials.Barrier);
                if (barrier > 0 && stats.CurrentHP > 0)
                {
                    stats.HPShield = stats.MaxHP * Check.MinMax(barrier / 2, 0, 50) / 100;
                }
                // Pets that enter the room dead go into DeadStats, so CheckDeath never handles
                // their death again: no feather is used and no second death text appears.
                if (stats.CurrentHP <= 0)
                {
                    DeadStats.Add(stats);
                }
            }

            foreach (DungeonMonster m in monsters)
            {
                // The stats carry the monster's name so that every log line that only has the
                // stats can name it. Ini is reset so no leftover action fraction carries over.
                m.Stats.Name = m.Name;
                m.Stats.Ini = 0;
                if (m.Stats.CurrentHP <= 0)
                {
                    DeadStats.Add(m.Stats);
                }
            }
        }

        /// <summary>
        /// Applies the room-wide outcome of the triggered event: extra monsters or a boss, stat
        /// changes on either side, speed and damage factors, and room count changes.
        /// </summary>
        private void ApplyEventEffects(DungeonParty party, StringBuilder startDesc)
        {
            switch (EventResultType)
            {
                case EventResults.ExtraMonsters:
                    // Random.Range with int bounds excludes the upper bound, so 1 or 2 monsters
                    // join. Copies made with isSummon false keep the template's experience.
                    if (SummonableMonsters != null && SummonableMonsters.Count > 0)
                    {
                        int count = Random.Range(1, 3);
                        for (int i = 0; i < count; i++)
                        {
                            DungeonMonster template = SummonableMonsters[Random.Range(0, SummonableMonsters.Count)];
                            DungeonMonster extra = CopyMonster(template, false);
                            monsters.Add(extra);
                            startDesc.Append(extra.Name + " joined the monsters.\n");
                        }
                    }
                    break;
                case EventResults.ExtraRoom:
                    // Room count changes are only recorded in the result; this method does not
                    // change roomCount.
                    CurrentResult.RoomCountChange += 1;
                    break;
                case EventResults.LowClassExpLoseTime:
                    CurrentResult.RoomCountChange -= 1;
                    break;
                case EventResults.MonsterExtraDamage:
                    // A factor of 1.2 that stacks with any other damage factors of the room.
                    MonsterDamageMulti *= 1.2;
                    break;
                case EventResults.BossAttackNoLoot:
                    // The boss is added only when the summonable boss has stats with a positive
                    // max HP.
                    if (SummonableBoss != null && SummonableBoss.Stats != null && SummonableBoss.Stats.MaxHP > 0)
                    {
                        DungeonMonster boss = CopyMonster(SummonableBoss, false);
                        // Without loot entries AddLoot also gives no experience for it.
                        boss.Stats.Loot = new List<ElementWithChance<Item>>();
                        monsters.Add(boss);
                        startDesc.Append(boss.Name + " appeared!\n");
                    }
                    break;
                case EventResults.PetsLoseSpeed:
                    PetSpeedMulti *= 0.8;
                    break;
                case EventResults.MonstersGainSpeed:
                    MonsterSpeedMulti *= 1.25;
                    break;
                case EventResults.MonstersLoseSpeedExp:
                    MonsterSpeedMulti *= 0.8;
                    break;
                case EventResults.PetsDamageExpBoost:
                    PetDamageMulti *= 1.3;
                    break;
                case EventResults.PetsDamageBoostHpLoss:
                    // Besides the 10% damage bonus, EndOfTurn takes 5% of max HP from every pet
                    // each turn while this is the room's event.
                    PetDamageMulti *= 1.1;
                    break;
                case EventResults.RandomMonsterDiesExpBoost:
                    {
                        // A random living monster is killed through CheckDeath, so it gives loot
                        // like a normal kill. A monster with the Revive ability comes back at half
                        // HP.
                        List<DungeonMonster> alive = monsters.Where(x => x.Stats.CurrentHP > 0).ToList();
                        if (alive.Count > 0)
                        {
                            DungeonMonster victim = alive[Random.Range(0, alive.Count)];
                            victim.Stats.CurrentHP = 0;
                            StringBuilder log = new StringBuilder();
                            CheckDeath(victim.Stats, log);
                            startDesc.Append(log);
                        }
                    }
                    break;
                case EventResults.RandomMonsterMoreStats:
                    {
                        List<DungeonMonster> alive = monsters.Where(x => x.Stats.CurrentHP > 0).ToList();
                        if (alive.Count > 0)
                        {
                            DungeonMonster strong = alive[Random.Range(0, alive.Count)];
                            // Max HP and current HP both scale, so the HP ratio is kept: 800 /
                            // 1000 becomes 1200 / 1500.
                            strong.Stats.MaxHP *= 1.5;
                            strong.Stats.CurrentHP *= 1.5;
                            strong.Stats.Attack *= 1.5;
                            startDesc.Append(strong.Name + " is especially strong.\n");
                        }
                    }
                    break;
                case EventResults.MonsterHalfHealthDefenderExp:
                    foreach (DungeonMonster m in monsters)
                    {
                        // Each monster loses half its max HP, but LoseMaxHpPart leaves at least 1
                        // HP.
                        LoseMaxHpPart(m.Stats, 0.5);
                    }
                    break;
                case EventResults.MonsterLose25Pets50:
                    foreach (DungeonMonster m in monsters)
                    {
                        LoseMaxHpPart(m.Stats, 0.25);
                    }
                    foreach (Pet pet in party.Pets)
                    {
                        // Pets lose half their max HP here, yet none can die from it.
                        LoseMaxHpPart(pet.Dungeon, 0.5);
                    }
                    break;
                case EventResults.PetsLose20:
                    foreach (Pet pet in party.Pets)
                    {
                        LoseMaxHpPart(pet.Dungeon, 0.2);
                    }
                    break;
                case EventResults.GP30EnemyHPPower50Exp15:
                case EventResults.EXP25EnemyHPPower50:
                    // Both outcomes strengthen every monster in the room, including any the event
                    // added before.
                    foreach (DungeonMonster m in monsters)
                    {
                        m.Stats.MaxHP *= 1.5;
                        m.Stats.CurrentHP *= 1.5;
                        m.Stats.Attack *= 1.5;
                    }
                    break;
            }
        }

        /// <summary>
        /// Event damage as a part of max HP; it never kills, a living target keeps at least 1 HP.
        /// </summary>
        private void LoseMaxHpPart(DungeonStats stats, double part)
        {
            // Dead targets are left alone, so the event cannot touch them.
            if (stats.CurrentHP <= 0)
            {
                return;
            }
            // Example: max 1000 HP, current 300, part 0.5 gives 500. That is more than 299, so 299
            // is dealt and 1 HP is left. The damage goes through ReceiveDamage with the room
            // number, like any other hit.
            CDouble amount = stats.MaxHP * part;
            if (amount > stats.CurrentHP - 1)
            {
                amount = stats.CurrentHP - 1;
            }
            // A target at exactly 1 HP gets an amount of 0, and nothing happens.
            if (amount > 0)
            {
                stats.ReceiveDamage(RoomNumber, Depth, amount);
            }
        }

        /// <summary>
        /// Resolves the room's traps. A Demonic Rune disarms all of them in depths 1 to 3;
        /// otherwise each trap is prevented by its counter (a rogue or an item, one item used per
        /// trap) or becomes active for this room.
        /// </summary>
        private void SetTraps(DungeonParty party, StringBuilder startDesc)
        {
            if (Traps.Count == 0)
            {
                return;
            }

            startDesc.Append("\n");
            // In depths 1 to 3 outside the Infinity Tower, one Demonic Rune clears every trap of
            // the room. Without a rune, each trap is handled on its own below.
            if (Depth <= 3 && !IsInfinityTower)
            {
                Item rune = UseItem(party, Items.DemonicRune);
                if (rune != null)
                {
                    startDesc.Append("You used " + ItemName(rune) + " to disarm all traps in this room.\n");
                    return;
                }
            }

            // Each trap is handled on its own, so two traps of the same kind use up two counter
            // items.
            foreach (Trap trap in Traps)
            {
                startDesc.Append("Trap " + trap.Name + ": ");
                Item item = null;
                switch (trap.Type)
                {
                    case Dungeons.Traps.Spikes:
                        // Only a living Rogue spots the spikes.
                        Pet rogue = party.Pets.FirstOrDefault(x => x.Dungeon.CurrentHP > 0 && x.Dungeon.Class.Type == PetClasses.Rogue);
                        if (rogue != null)
                        {
                            startDesc.Append(rogue.Name + " noticed the spikes in time.\n");
                        }
                        else
                        {
                            startDesc.Append("All pets took 20% damage.\n");
                            foreach (Pet pet in party.Pets)
                            {
                                // PercentDamage can kill a pet and use a Phoenix Feather before
                                // the first turn. Its lines go into the start description without
                                // a turn prefix.
                                PercentDamage(pet.Dungeon, 0.2, startDesc, "spikes");
                            }
                        }
                        break;
                    case Dungeons.Traps.Poison:
                        item = UseItem(party, Items.Antidote);
                        if (item != null)
                        {
                            startDesc.Append("Your " + ItemName(item) + " protected the pets from the poison.\n");
                        }
                        else
                        {
                            ActiveTraps.Add(Dungeons.Traps.Poison);
                            startDesc.Append("The pets are poisoned and lose 2% hp every turn.\n");
                        }
                        break;
                    case Dungeons.Traps.Weaken:
                        item = UseItem(party, Items.Ginger);
                        if (item != null)
                        {
                            startDesc.Append("Your " + ItemName(item) + " kept the pets strong.\n");
                        }
                        else
                        {
                            PetDamageMulti *= 0.75;
                            startDesc.Append("The pets do 25% less damage in this room.\n");
                        }
                        break;
                    case Dungeons.Traps.Pit:
                        // Flying Boots counter both the Pit and the Quagmire, and each trap uses
                        // up one pair.
                        item = UseItem(party, Items.FlyingBoots);
                        if (item != null)
                        {
                            startDesc.Append("Your " + ItemName(item) + " carried the pets over the pit.\n");
                        }
                        else
                        {
                            startDesc.Append("The pets fell down a pit and took 20% damage. Climbing out took so long that you can explore one room less.\n");
                            foreach (Pet pet in party.Pets)
                            {
                                PercentDamage(pet.Dungeon, 0.2, startDesc, "the fall");
                            }
                            // The lost room is only recorded in the result, like the event's room
                            // changes.
                            CurrentResult.RoomCountChange -= 1;
                        }
                        break;
                    case Dungeons.Traps.Darkness:
                        item = UseItem(party, Items.Torch);
                        if (item != null)
                        {
                            startDesc.Append("Your " + ItemName(item) + " lit up the room.\n");
                        }
                        else
                        {
                            ActiveTraps.Add(Dungeons.Traps.Darkness);
                            startDesc.Append("The pets have a 50% chance to miss in the dark.\n");
                        }
                        break;
                    case Dungeons.Traps.Quagmire:
                        item = UseItem(party, Items.FlyingBoots);
                        if (item != null)
                        {
                            startDesc.Append("Your " + ItemName(item) + " kept the pets out of the quagmire.\n");
                        }
                        else
                        {
                            PetActionMulti *= 0.5;
                            startDesc.Append("The pets act only half as fast in this room.\n");
                        }
                        break;
                    case Dungeons.Traps.Burn:
                        item = UseItem(party, Items.NevermeltingIce);
                        if (item != null)
                        {
                            startDesc.Append("Your " + ItemName(item) + " cooled the pets down.\n");
                        }
                        else
                        {
                            ActiveTraps.Add(Dungeons.Traps.Burn);
                            startDesc.Append("The pets burn for 3% hp every turn, have 20% less defense and all their attacks are fire element.\n");
                        }
                        break;
                    case Dungeons.Traps.Railgun:
                        // Railgun, Lethal Poison, Burning Oil, Stungun and Gravity Bomb have no
                        // counter item in this switch and always take effect.
                        ActiveTraps.Add(Dungeons.Traps.Railgun);
                        startDesc.Append("A railgun fires at a random pet every turn.\n");
                        break;
                    case Dungeons.Traps.LethalPoison:
                        ActiveTraps.Add(Dungeons.Traps.LethalPoison);
                        foreach (Pet pet in party.Pets)
                        {
                            // A HealMulti of 0 also stops UsePotion for the rest of the room.
                            pet.Dungeon.HealMulti = 0;
                        }
                        startDesc.Append("The pets are hit by an unhealable poison which gets worse every turn.\n");
                        break;
                    case Dungeons.Traps.Oilburn:
                        ActiveTraps.Add(Dungeons.Traps.Oilburn);
                        foreach (Pet pet in party.Pets)
                        {
                            // The fire reduction grows with difficulty: at difficulty 3 it is 300.
                            pet.Dungeon.OilBurn = 100 * Difficulty;
                        }
                        startDesc.Append("Burning oil reduces the fire element of the pets by " + (100 * Difficulty) + " and burns them for 5% max hp every turn.\n");
                        break;
                    case Dungeons.Traps.Stungun:
                        ActiveTraps.Add(Dungeons.Traps.Stungun);
                        startDesc.Append("A stungun stuns a random pet every turn.\n");
                        break;
                    case Dungeons.Traps.Gravitybomb:
                        PetSpeedMulti *= 0.01;
                        startDesc.Append("The speed of all pets is reduced by 99%.\n");
                        break;
                    default:
                        startDesc.Append("Nothing happened.\n");
                        break;
                }
            }
        }

        /// <summary>
        /// One turn: every living pet and monster gets its actions for this turn, ordered by when
        /// in the turn they happen and by speed, then the end-of-turn effects run.
        /// </summary>
        private void PlayTurn(DungeonParty party, StringBuilder log)
        {
            // The list is built fresh from the living combatants each turn. A monster summoned
            // mid-turn first acts in the next turn, and a combatant that dies mid-turn loses its
            // remaining entries through the HP checks below.
            BuildIniList(party);
            foreach (IniElement ini in IniList)
            {
                // Checked before every action, so nothing acts once the battle is decided.
                if (AllMonsterDead(monsters) || party.IsDead())
                {
                    return;
                }
                if (ini.Pet != null)
                {
                    // A pet revived by a feather earlier in this turn still takes its remaining
                    // actions.
                    if (ini.Pet.Dungeon.CurrentHP > 0)
                    {
                        PetAction(party, ini.Pet, log);
                    }
                }
                else if (ini.Monster != null && ini.Monster.Stats.CurrentHP > 0)
                {
                    MonsterAction(party, ini.Monster, log);
                }
            }
            // EndOfTurn is skipped once a side is down, so a decided battle takes no damage over
            // time.
            if (AllMonsterDead(monsters) || party.IsDead())
            {
                return;
            }
            EndOfTurn(party, log);
        }

        /// <summary>
        /// Fills IniList for the coming turn. An actor with n actions acts at 0, 1/n, 2/n ... of
        /// the turn (the Value in percent), so faster actors act earlier and more often; equal
        /// points go to the faster one first.
        /// </summary>
        private void BuildIniList(DungeonParty party)
        {
            IniList = new List<IniElement>();
            Dictionary<IniElement, double> speeds = new Dictionary<IniElement, double>();
            foreach (Pet pet in party.Pets)
            {
                if (pet.Dungeon.CurrentHP <= 0)
                {
                    continue;
                }
                // ActionsThisTurn is called once per combatant per turn, because it uses up the
                // carried Ini fraction and ExtraActionsNextTurn. A combatant with 0 actions gets
                // no entry.
                int actions = ActionsThisTurn(pet.Dungeon, true);
                double speed = EffectiveSpeed(pet.Dungeon, true);
                for (int j = 0; j < actions; j++)
                {
                    // Example: 3 actions give the points 0, 33.3 and 66.7; 2 actions give 0 and
                    // 50. A pet with 3 and a monster with 2 act at 0, 0, 33.3, 50, 66.7.
                    IniElement element = new IniElement(pet, (CDouble)(100.0 * j / actions));
                    IniList.Add(element);
                    speeds[element] = speed;
                }
            }
            foreach (DungeonMonster m in monsters)
            {
                if (m.Stats.CurrentHP <= 0)
                {
                    continue;
                }
                int actions = ActionsThisTurn(m.Stats, false);
                double speed = EffectiveSpeed(m.Stats, false);
                for (int j = 0; j < actions; j++)
                {
                    IniElement element = new IniElement(m, (CDouble)(100.0 * j / actions));
                    IniList.Add(element);
                    speeds[element] = speed;
                }
            }
            // Speed only breaks ties at the same point. OrderBy is stable, so at equal speed pets
            // stay ahead of monsters, in the order they were added.
            IniList = IniList.OrderBy(x => x.Value.Double).ThenByDescending(x => speeds[x]).ToList();
        }

        /// <summary>
        /// Whole actions this turn from NumberOfActions; the fraction is kept in Ini and carried
        /// to the next turn.
        /// </summary>
        private int ActionsThisTurn(DungeonStats stats, bool isPet)
        {
            double speed = EffectiveSpeed(stats, isPet);
            // NumberOfActions reads 0 as "use own speed", so no speed left is passed as negative,
            // which gives the minimum of one action.
            CDouble actions = stats.NumberOfActions(speed > 0 ? speed : -1);
            if (isPet)
            {
                // The quagmire halves pet actions; Slow then halves the actions of either side.
                actions *= PetActionMulti;
            }
            if (stats.Aliment == Aliments.Slow)
            {
                actions *= 0.5;
            }
            // Example: 2.6 actions plus a carried 0.5 make 3.1. That gives 3 actions this turn and
            // keeps 0.1 in Ini for the next one.
            actions += stats.Ini;
            int count = actions.ToIntFloor();
            stats.Ini = actions - count;
            // Extra actions are added after rounding down, so they never change the carried
            // fraction. They are used up in this turn.
            count += stats.ExtraActionsNextTurn;
            stats.ExtraActionsNextTurn = 0;
            return count;
        }

        private double EffectiveSpeed(DungeonStats stats, bool isPet)
        {
            CDouble speed = stats.Speed;
            if (isPet)
            {
                speed *= PetSpeedMulti;
                // A living monster with Frozen Aura cuts pet speed by 20%. Several such monsters
                // still cut it only once.
                if (monsters.Any(x => x.Stats.CurrentHP > 0 && x.Stats.Ability == SpecialAbility.FrozenAura))
                {
                    speed *= 0.8;
                }
            }
            else
            {
                speed *= MonsterSpeedMulti;
            }
            if (stats.SpeedDebuff > 0)
            {
                // The debuff is capped at 99%, so it alone never brings speed to 0. A debuff of 30
                // gives 0.7 times the speed.
                speed *= 1 - Check.MinMax(stats.SpeedDebuff, 0, 99) / 100;
            }
            return speed.Double;
        }

        /// <summary>
        /// Supporters heal the most injured pet, or buff the attack of a pet when nobody needs
        /// healing; everybody else attacks: mages several random targets, the ghost scares its
        /// target, the rest one target. Confused pets may hit a party member instead.
        /// </summary>
        private void PetAction(DungeonParty party, Pet pet, StringBuilder log)
        {
            DungeonStats stats = pet.Dungeon;
            // Status items are used before the skip check. A Cure used on a sleeping or stunned
            // pet lets it act in this same action.
            UseStatusItems(party, stats, log);
            if (SkipsAction(stats, log))
            {
                return;
            }

            bool acted = false;
            // Healers first heal. If nobody needs healing, they give a 3-action attack buff, and
            // they attack only when neither worked.
            if (stats.PossibleAttacks.Contains(Attacks.Heal))
            {
                List<DungeonStats> alivePets = party.GetAllAlivePets();
                acted = Heal(alivePets, stats, log, TurnIni);
                if (!acted)
                {
                    acted = Buff(alivePets, stats, log, TurnIni, Attacks.AttackBuff, 3);
                }
            }

            if (!acted)
            {
                // Only pets that would attack are affected by confusion. With a 50% chance, they
                // hit a random living party member through HitPet, so that ally's dodge and
                // reflect apply. The list holds at least the acting pet.
                if (stats.Aliment == Aliments.Confuse && Random.Range(0, 100) < 50)
                {
                    List<DungeonStats> alivePets = party.GetAllAlivePets();
                    DungeonStats ally = alivePets[Random.Range(0, alivePets.Count)];
                    log.Append(P + stats.Name + " is confused.\n");
                    HitPet(stats, ally, 1, false, Aliments.None, log);
                }
                else if (stats.PossibleAttacks.Contains(Attacks.MultiTargetMagic))
                {
                    // The mage stops hitting once reflects or flames bring it down during its own
                    // attack.
                    List<DungeonStats> targets = GetRandomMonsters(monsters, stats.TargetsMage(pet.TypeEnum), log);
                    foreach (DungeonStats target in targets)
                    {
                        if (stats.CurrentHP <= 0)
                        {
                            break;
                        }
                        HitMonster(stats, target, 1, log);
                    }
                }
                else if (stats.PossibleAttacks.Contains(Attacks.Scare))
                {
                    List<DungeonStats> targets = GetRandomMonsters(monsters, 1, log, true, true);
                    foreach (DungeonStats target in targets)
                    {
                        HitMonster(stats, target, 1, log);
                        if (target.CurrentHP > 0 && !target.IsScared)
                        {
                            target.IsScared = true;
                            // The scare percent is 10 plus the attacker's class level, between 10
                            // and 50; level 25 gives 35%. A target already scared keeps its old
                            // percent.
                            target.ScarePercent = Check.MinMax(10 + stats.Class.Level, 10, 50);
                            log.Append(P + stats.Name + " scared " + target.Name + ", it does " + target.ScarePercent.GuiText + "% less damage.\n");
                        }
                    }
                }
                else
                {
                    List<DungeonStats> targets = GetRandomMonsters(monsters, 1, log);
                    foreach (DungeonStats target in targets)
                    {
                        HitMonster(stats, target, 1, log);
                    }
                }
            }

            // The buff counts down only on actions the pet actually took. A skipped action returns
            // earlier and keeps the buff.
            if (stats.AttackBuffDuration > 0)
            {
                stats.AttackBuffDuration--;
            }
        }

        /// <summary>
        /// Monsters pick one of their attacks at random. Bosses heal with the reduced boss heal;
        /// a heal or buff nobody needs turns into a normal attack.
        /// </summary>
        private void MonsterAction(DungeonParty party, DungeonMonster monster, StringBuilder log)
        {
            DungeonStats stats = monster.Stats;
            // Monsters use no status items, so they stay asleep, stunned or frozen until the hit
            // or the countdown ends it.
            if (SkipsAction(stats, log))
            {
                return;
            }

            if (stats.Aliment == Aliments.Confuse && Random.Range(0, 100) < 50)
            {
                List<DungeonStats> allies = GetAllAliveMonsters(monsters);
                DungeonStats ally = allies[Random.Range(0, allies.Count)];
                log.Append(P + stats.Name + " is confused.\n");
                // The confused monster hits a living monster through HitMonster. That monster's
                // shield can block the hit; the Dodge ability only works against pets.
                HitMonster(stats, ally, 1, log);
                return;
            }

            // A monster with no listed attacks makes a plain single-target attack.
            Attacks attack = Attacks.OneTarget;
            if (stats.PossibleAttacks.Count > 0)
            {
                attack = stats.PossibleAttacks[Random.Range(0, stats.PossibleAttacks.Count)];
            }

            switch (attack)
            {
                case Attacks.None:
                    break;
                case Attacks.Observe:
                    log.Append(P + stats.Name + " observes your party.\n");
                    break;
                case Attacks.Heal:
                case Attacks.HealAll:
                    // The boss flag lowers the heal in bosses. If no monster needs healing, the
                    // turn becomes a normal attack.
                    if (!Heal(GetAllAliveMonsters(monsters), stats, log, TurnIni, attack == Attacks.HealAll, IsBossFight))
                    {
                        MonsterHits(party, stats, 1, Targets.Random, 1, Aliments.None, log);
                    }
                    break;
                case Attacks.AttackBuff:
                case Attacks.DefenseBuff:
                    if (!Buff(GetAllAliveMonsters(monsters), stats, log, TurnIni, attack, 3))
                    {
                        MonsterHits(party, stats, 1, Targets.Random, 1, Aliments.None, log);
                    }
                    break;
                case Attacks.TwoTargets:
                    // Attacks on more targets hit each one for less: two targets at 0.75, three at
                    // 0.6.
                    MonsterHits(party, stats, 2, Targets.Random, 0.75, Aliments.None, log);
                    break;
                case Attacks.MultiTargetMagic:
                    MonsterHits(party, stats, 3, Targets.Random, 0.6, Aliments.None, log);
                    break;
                case Attacks.MultiTargetMagic2:
                case Attacks.HolyLight:
                    // These hit every living pet, without the defender choice of GetPetsToAttack:
                    // 0.5 for magic and holy light, 0.4 for a raid.
                    HitAllPets(party, stats, 0.5, log);
                    break;
                case Attacks.Raid:
                    HitAllPets(party, stats, 0.4, log);
                    break;
                case Attacks.Slash:
                    // Slash hits up to three pets in the front row at 0.8. Pierce hits up to two
                    // pets in a column at full damage.
                    MonsterHits(party, stats, 3, Targets.FrontRow, 0.8, Aliments.None, log);
                    break;
                case Attacks.Pierce:
                    MonsterHits(party, stats, 2, Targets.Column, 1, Aliments.None, log);
                    break;
                case Attacks.FelFire:
                    // Each hit of Fel Fire can also burn, if the target survives and InflictStatus
                    // allows it.
                    MonsterHits(party, stats, 3, Targets.Random, 0.8, Aliments.Burn, log);
                    break;
                case Attacks.ToxicRadulaHarpoon:
                    MonsterHits(party, stats, 1, Targets.Random, 1.5, Aliments.Venom, log);
                    break;
                case Attacks.DrainLife:
                    {
                        // The monster heals by the damage dealt, as far as Heal allows. A miss or
                        // a dodge gives 0 and heals nothing.
                        CDouble drained = MonsterHits(party, stats, 1, Targets.Random, 1, Aliments.None, log);
                        if (drained > 0 && stats.CurrentHP > 0)
                        {
                            CDouble healed = stats.Heal(drained);
                            if (healed > 0)
                            {
                                log.Append(P + stats.Name + " drained " + healed.GuiText + " HP.\n");
                            }
                        }
                    }
                    break;
                case Attacks.Scare:
                    {
                        List<DungeonStats> targets = party.GetPetsToAttack(1, log, true, PetClasses.None, false, Targets.Random, stats, RoomNumber, Depth);
                        // Checked right after target selection, because a defender's counter can
                        // kill the monster before it hits.
                        CheckDeath(stats, log);
                        if (targets == null || stats.CurrentHP <= 0)
                        {
                            break;
                        }
                        foreach (DungeonStats target in targets)
                        {
                            HitPet(stats, target, 1, false, Aliments.None, log);
                            if (target.CurrentHP > 0 && !target.IsScared)
                            {
                                target.IsScared = true;
                                target.ScarePercent = Check.MinMax(10 + stats.Class.Level, 10, 50);
                                log.Append(P + stats.Name + " scared " + target.Name + ", it does " + target.ScarePercent.GuiText + "% less damage.\n");
                            }
                        }
                    }
                    break;
                case Attacks.Summon:
                    Summon(stats, false, log);
                    break;
                case Attacks.SummonTentacle:
                    Summon(stats, true, log);
                    break;
                case Attacks.Duplicate:
                    Duplicate(monster, log);
                    break;
                case Attacks.Explode:
                    // The first use arms a two-turn fuse. If this attack is chosen again while the
                    // fuse runs, the monster attacks normally. Armed in turn t, it counts down to
                    // 1 at the end of t and explodes at the end of t + 1.
                    if (stats.TurnsUntilExplode > 0)
                    {
                        MonsterHits(party, stats, 1, Targets.Random, 1, Aliments.None, log);
                    }
                    else
                    {
                        stats.TurnsUntilExplode = 2;
                        log.Append(P + stats.Name + " starts to glow and will explode in 2 turns!\n");
                    }
                    break;
                case Attacks.SpeedDebuffAll:
                    foreach (DungeonStats pet in party.GetAllAlivePets())
                    {
                        // Each use adds 10 to every living pet's speed debuff, up to 50; three
                        // uses give 30.
                        pet.SpeedDebuff = Check.MinMax(pet.SpeedDebuff + 10, 0, 50);
                    }
                    log.Append(P + stats.Name + " slowed down all pets by 10%.\n");
                    break;
                case Attacks.WreathedInFlames:
                    // The flames last 3 turns and are counted down in EndOfTurn. DealDamage burns
                    // every attacker that hits the monster meanwhile.
                    stats.IsInFlamesDuration = 3;
                    log.Append(P + stats.Name + " is wreathed in flames. Pets attacking it get burned.\n");
                    break;
                case Attacks.SlothSleep:
                    {
                        List<DungeonStats> alive = party.GetAllAlivePets();
                        DungeonStats target = alive[Random.Range(0, alive.Count)];
                        // Sleep lasts 3 turns, but DealDamage wakes the pet as soon as it takes a
                        // hit and survives.
                        ApplyAliment(target, Aliments.Sleep, log);
                    }
                    break;
                case Attacks.SlothFood:
                    {
                        // Heals 10% of max HP; the log shows what Heal actually restored.
                        CDouble healed = stats.Heal(stats.MaxHP * 0.1);
                        log.Append(P + stats.Name + " ate and healed " + healed.GuiText + " HP.\n");
                    }
                    break;
                default:
                    MonsterHits(party, stats, 1, Targets.Random, 1, Aliments.None, log);
                    break;
            }

            if (stats.AttackBuffDuration > 0)
            {
                stats.AttackBuffDuration--;
            }
        }

        /// <summary>
        /// The monster attacks up to count pets chosen by GetPetsToAttack (defenders may step in).
        /// Returns the total damage dealt.
        /// </summary>
        private CDouble MonsterHits(DungeonParty party, DungeonStats attacker, int count, Targets mode, double multi, Aliments extraStatus, StringBuilder log)
        {
            CDouble total = 0;
            List<DungeonStats> targets = party.GetPetsToAttack(count, log, true, PetClasses.None, attacker.Aliment == Aliments.Confuse, mode, attacker, RoomNumber, Depth);
            // A Leviathan counter while defending can already defeat the attacker.
            CheckDeath(attacker, log);
            if (targets == null || attacker.CurrentHP <= 0)
            {
                return total;
            }
            foreach (DungeonStats target in targets)
            {
                if (attacker.CurrentHP <= 0)
                {
                    break;
                }
                // Targets killed earlier in the same attack are skipped.
                if (target.CurrentHP <= 0)
                {
                    continue;
                }
                total += HitPet(attacker, target, multi, false, extraStatus, log);
            }
            // Misses and dodges add 0. The sum is the uncapped damage of each hit, and DrainLife
            // uses it.
            return total;
        }

        /// <summary>
        /// The monster hits every living pet once; nobody can defend against it.
        /// </summary>
        private void HitAllPets(DungeonParty party, DungeonStats attacker, double multi, StringBuilder log)
        {
            // No GetPetsToAttack is used here, so defenders cannot step in.
            foreach (DungeonStats target in party.GetAllAlivePets())
            {
                if (attacker.CurrentHP <= 0)
                {
                    break;
                }
                if (target.CurrentHP > 0)
                {
                    HitPet(attacker, target, multi, false, Aliments.None, log);
                }
            }
        }

        /// <summary>
        /// One hit on a pet: miss and dodge checks, damage, on-hit effects and the death check.
        /// Returns the damage dealt.
        /// </summary>
        private CDouble HitPet(DungeonStats attacker, DungeonStats target, double multi, bool ignoreDefense, Aliments extraStatus, StringBuilder log)
        {
            // For monsters, only blindness causes misses; darkness affects pets alone.
            if (Misses(attacker))
            {
                log.Append(P + attacker.Name + " missed " + target.Name + ".\n");
                return 0;
            }
            // The dodge chance is half of the target's summed DodgeChance boost, capped at 50%; a
            // boost of 30 gives 15%. Monsters get 0 from EquipBoost, so only pets dodge here.
            CDouble dodge = Check.MinMax(EquipBoost(target, Specials.DodgeChance) / 2, 0, 50);
            if (dodge > 0 && Random.Range(0, 100) < dodge)
            {
                log.Append(P + target.Name + " dodged the attack of " + attacker.Name + ".\n");
                return 0;
            }
            CDouble damage = GetDamage(attacker, target, ignoreDefense, multi);
            DealDamage(attacker, target, damage, log);
            // The extra status lands only if the target survived and its InflictStatus check
            // against the attacker succeeds.
            if (extraStatus != Aliments.None && target.CurrentHP > 0 && target.InflictStatus(attacker))
            {
                ApplyAliment(target, extraStatus, log);
            }
            // Returns the full damage of the hit, not capped to the target's HP.
            return damage;
        }

        /// <summary>
        /// One hit on a monster: the no-damage, miss, dodge and shield checks, then damage and
        /// on-hit effects.
        /// </summary>
        private void HitMonster(DungeonStats attacker, DungeonStats target, double multi, StringBuilder log)
        {
            if (target.CurrentHP <= 0)
            {
                return;
            }
            // A pet flagged this way cannot hurt monsters at all, and the block comes before the
            // miss and dodge checks.
            if (attacker.NoDamageThisRoom)
            {
                log.Append(P + attacker.Name + " can't deal any damage in this room.\n");
                return;
            }
            if (Misses(attacker))
            {
                log.Append(P + attacker.Name + " missed " + target.Name + ".\n");
                return;
            }
            if (target.Ability == SpecialAbility.Dodge && attacker.IsPet && EquipBoost(attacker, Specials.DodgeIgnore) <= 0)
            {
                // The faster the monster is compared to the fastest pet, the more it dodges:
                // from 5% up to 50% at 2.5 times the pet speed.
                CDouble chance = 25;
                if (HighestPetSpeed > 0)
                {
                    // Example: a monster with speed 300 against a fastest pet of 200 gets 300 /
                    // 200 × 20 = 30%. With no pet speed known, the chance is 25%.
                    chance = Check.MinMax(target.Speed / HighestPetSpeed * 20, 5, 50);
                }
                if (Random.Range(0, 100) < chance)
                {
                    log.Append(P + target.Name + " dodged the attack of " + attacker.Name + ".\n");
                    return;
                }
            }
            if (target.AttacksShield > 0)
            {
                // A shield block uses one charge per attack and stops all damage and on-hit
                // effects of that attack.
                target.AttacksShield--;
                log.Append(P + target.Name + "'s shield blocked the attack of " + attacker.Name + " (" + target.AttacksShield + " blocks left).\n");
                return;
            }
            CDouble damage = GetDamage(attacker, target, false, multi);
            DealDamage(attacker, target, damage, log);
        }

        /// <summary>
        /// Applies the damage, records it, and runs the on-hit effects of both sides: defense
        /// breaks, leech, reflects, flames, heal triggers, status attacks and potions.
        /// </summary>
        private void DealDamage(DungeonStats attacker, DungeonStats target, CDouble damage, StringBuilder log)
        {
            // The shield counts toward what can be taken, so damage done is capped at HP plus
            // shield. A hit of 100 on 50 HP with a 20 shield records 70.
            CDouble before = target.CurrentHP + target.HPShield;
            target.ReceiveDamage(RoomNumber, Depth, damage);
            CDouble done = damage;
            if (before > 0 && done > before)
            {
                done = before;
            }
            attacker.AddDamageDone(RoomNumber, Depth, done);
            // The highest single hit uses the uncapped damage.
            if (damage > attacker.HighestDamageOneTurn)
            {
                attacker.HighestDamageOneTurn = damage;
            }
            // A defense buff counts down per hit received, not per turn.
            if (target.DefenseBuffDuration > 0)
            {
                target.DefenseBuffDuration--;
            }
            log.Append(P + attacker.Name + " attacked " + target.Name + " for " + damage.GuiText + " damage.\n");
            // A sleeping target that survives a hit wakes up at once.
            if (target.Aliment == Aliments.Sleep && target.CurrentHP > 0)
            {
                target.Aliment = Aliments.None;
                target.AlimentDuration = 0;
                log.Append(P + target.Name + " woke up.\n");
            }

            if (attacker.IsPet)
            {
                // Defense breaks pile up on the monster: defense up to 100% and elements up to
                // 50%. At 15 per hit, defense is fully broken after 7 hits.
                if (!target.IsPet && attacker.DefBreakAttack > 0 && target.Ability != SpecialAbility.DefBreakImmune && target.Ability != SpecialAbility.DefBreakSpeedImmune)
                {
                    target.BrokenDefense = Check.MinMax(target.BrokenDefense + attacker.DefBreakAttack, 0, 100);
                    if (attacker.HasElementalBreak)
                    {
                        target.BrokenElements = Check.MinMax(target.BrokenElements + attacker.DefBreakAttack, 0, 50);
                    }
                }
                // The pet heals a tenth of its summed HPLeech boost, as a percent of the damage
                // done, capped at 10%. A boost of 50 heals 5% of the capped damage.
                CDouble leech = Check.MinMax(EquipBoost(attacker, Specials.HPLeech) / 10, 0, 10);
                if (leech > 0 && attacker.CurrentHP > 0)
                {
                    CDouble healed = attacker.Heal(done * leech / 100);
                    if (healed > 0)
                    {
                        attacker.AddHealedHp(RoomNumber, Depth, healed);
                    }
                }
            }

            if (target.Ability == SpecialAbility.DamageReflect && attacker.CurrentHP > 0)
            {
                // A monster reflecting damage sends back half of the hit, at most its own max HP.
                // This reflected damage is not recorded as damage done.
                CDouble reflected = Check.MinMax(damage * 0.5, 0, target.MaxHP);
                attacker.ReceiveDamage(RoomNumber, Depth, reflected);
                log.Append(P + target.Name + " reflected " + reflected.GuiText + " damage to " + attacker.Name + ".\n");
            }
            if (target.IsPet && attacker.CurrentHP > 0)
            {
                // A pet reflects half of its summed DamageReflect boost in percent, capped at 50%.
                // The reflected damage counts as damage done by the pet.
                CDouble reflectPercent = Check.MinMax(EquipBoost(target, Specials.DamageReflect) / 2, 0, 50);
                if (reflectPercent > 0)
                {
                    CDouble reflected = damage * reflectPercent / 100;
                    attacker.ReceiveDamage(RoomNumber, Depth, reflected);
                    target.AddDamageDone(RoomNumber, Depth, reflected);
                    log.Append(P + target.Name + " reflected " + reflected.GuiText + " damage to " + attacker.Name + ".\n");
                }
            }
            if (target.IsInFlamesDuration > 0 && attacker.CurrentHP > 0)
            {
                // Every hit on a flaming monster costs the attacker 5% of its own max HP.
                CDouble burned = attacker.MaxHP * 0.05;
                attacker.ReceiveDamage(RoomNumber, Depth, burned);
                log.Append(P + attacker.Name + " got burned for " + burned.GuiText + " damage by the flames of " + target.Name + ".\n");
            }
            if (target.IsPet && target.HealTokenValue > 0 && target.CurrentHP > 0)
            {
                // A heal trigger fires once, then is cleared.
                CDouble healed = target.Heal(target.HealTokenValue);
                target.HealTokenValue = 0;
                log.Append(P + "The heal trigger on " + target.Name + " healed " + healed.GuiText + " HP.\n");
            }

            if (attacker.StatusAttack == Aliments.PowerUp)
            {
                // PowerUp adds 10% per hit that lands, up to 100%, and GetDamage reads it for both
                // sides.
                if (attacker.AttackBonus < 100)
                {
                    attacker.AttackBonus = Check.MinMax(attacker.AttackBonus + 10, 0, 100);
                    log.Append(P + attacker.Name + " powered up and does " + attacker.AttackBonus.GuiText + "% more damage.\n");
                }
            }
            else if (attacker.StatusAttack != Aliments.None && target.CurrentHP > 0 && target.InflictStatus(attacker))
            {
                ApplyAliment(target, attacker.StatusAttack, log);
            }

            // The target is checked first, so its death and loot text come before a death of the
            // attacker from reflects or flames.
            CheckDeath(target, log);
            CheckDeath(attacker, log);
            // The potion comes after the death checks, so only a survivor below 35% drinks: max
            // 1000 HP and 340 left qualifies. It uses the party stored in Party.
            if (target.IsPet && target.CurrentHP > 0 && target.CurrentHP < target.MaxHP * 0.35)
            {
                UsePotion(Party, target, log);
            }
        }

        /// <summary>
        /// Damage of one hit. Pets: attack with their pet and class multipliers plus speed damage;
        /// monsters: attack (1.5x with an attack buff). Then the elemental modifier, the target's
        /// defense (buffs, breaks and pierces applied), the event, trap and supporter factors, and a
        /// random spread of +-10%. At least 1.
        /// </summary>
        private CDouble GetDamage(DungeonStats attacker, DungeonStats target, bool ignoreDefense, double multi)
        {
            CDouble damage = attacker.Attack;
            Pet pet = attacker.IsPet ? attacker.pet : null;
            if (pet != null)
            {
                if (pet.TypeEnum == PetType.Witch)
                {
                    // The Witch gains 0.5% per class level: level 40 gives 1.2 times.
                    damage *= 1 + 0.005 * attacker.Class.Level;
                }
                if (pet.TypeEnum == PetType.Ape && pet.IsUpgraded)
                {
                    // An upgraded Ape gains 2% per class level: level 25 gives 1.5 times.
                    damage *= 1 + 0.02 * attacker.Class.Level;
                }
                if (pet.TypeEnum == PetType.Mimic)
                {
                    damage *= App.State.MimicDamageMulti;
                }
                // Includes the 1.5x attack buff for every class.
                damage *= attacker.DamageMultiPetClass(pet);
                // Speed damage is added after the class multiplier, so that multiplier does not
                // scale it. Mages add a third, others half: speed 600 with factors 1 and 1.1 adds
                // 330 for a non-mage.
                CDouble speedDamage = attacker.Speed * App.State.Village.Dojo.SpeedDamageMulti * attacker.ExtraSpeedDamageMulti;
                if (attacker.Class.Type == PetClasses.Mage)
                {
                    speedDamage /= 3;
                }
                else
                {
                    speedDamage /= 2;
                }
                damage += speedDamage;
                if (pet.TypeEnum == PetType.Carno)
                {
                    // The Carno bonus is also added flat, after the speed damage.
                    damage += ((attacker.Attack + attacker.Speed) / 3) * (1 + attacker.Class.Level / 50);
                }
            }
            else if (attacker.AttackBuffDuration > 0)
            {
                // Only monsters use this branch; the pets' buff lives in DamageMultiPetClass.
                damage *= 1.5;
            }
            if (attacker.AttackBonus > 0)
            {
                // PowerUp's bonus works for either side: 30 gives 1.3 times.
                damage *= 1 + attacker.AttackBonus / 100;
            }

            // While the burn trap is active, pet attacks count as fire for the elemental modifier.
            bool isBurn = attacker.IsPet && ActiveTraps.Contains(Dungeons.Traps.Burn);
            damage *= target.GetElementalDamageMod(attacker, isBurn, 1);

            // Ignoring defense skips the whole block, including breaks and pierces.
            if (!ignoreDefense && attacker.Ability != SpecialAbility.IgnoreDef)
            {
                CDouble defense = target.Defense;
                if (target.DefenseBuffDuration > 0)
                {
                    defense *= 1.5;
                }
                if (target.IsPet && ActiveTraps.Contains(Dungeons.Traps.Burn))
                {
                    defense *= 0.8;
                }
                if (target.BrokenDefense > 0)
                {
                    // The factors on defense multiply: 1000 defense, buffed (1.5), under the burn
                    // trap (0.8) and 50% broken leaves 600.
                    defense *= 1 - Check.MinMax(target.BrokenDefense, 0, 100) / 100;
                }
                // Pierce is half of the summed DefensePierce boost, capped at 50, plus 10 for the
                // DefensePierce10Perc special. A boost of 40 gives 20 + 10 = 30, so defense counts
                // at 0.7.
                CDouble pierce = Check.MinMax(EquipBoost(attacker, Specials.DefensePierce) / 2, 0, 50);
                if (HasEquipSpecial(attacker, Specials.DefensePierce10Perc))
                {
                    pierce += 10;
                }
                if (pierce > 0)
                {
                    defense *= 1 - Check.MinMax(pierce, 0, 100) / 100;
                }
                damage *= target.DefMulti(defense);
            }

            damage *= attacker.DamageMulti;
            damage *= multi;
            if (attacker.Aliment == Aliments.Weaken)
            {
                damage *= 0.75;
            }
            if (attacker.IsScared && attacker.ScarePercent > 0)
            {
                damage *= 1 - Check.MinMax(attacker.ScarePercent, 0, 100) / 100;
            }
            if (attacker.IsPet)
            {
                damage *= PetDamageMulti;
            }
            else
            {
                damage *= MonsterDamageMulti;
            }
            // The supporter factor applies to every hit on a pet, including hits from confused
            // pets.
            if (target.IsPet)
            {
                damage *= SupporterDamageMulti;
            }
            // The float overload of Random.Range gives a factor between 0.9 and 1.1.
            damage *= Random.Range(0.9f, 1.1f);
            // Even a hit the defense fully absorbs deals 1.
            if (damage < 1)
            {
                damage = 1;
            }
            return damage;
        }

        /// <summary>
        /// Darkness makes pets miss half of their attacks, and so does the blind status.
        /// </summary>
        private bool Misses(DungeonStats attacker)
        {
            // Darkness and blindness roll separately, so a blinded pet in the dark misses 75% of
            // the time.
            if (attacker.IsPet && ActiveTraps.Contains(Dungeons.Traps.Darkness) && Random.Range(0, 100) < 50)
            {
                return true;
            }
            return attacker.IsBlinded && Random.Range(0, 100) < 50;
        }

        /// <summary>
        /// Sleep, stun and freeze cost the action.
        /// </summary>
        private bool SkipsAction(DungeonStats stats, StringBuilder log)
        {
            // The check runs once per action entry, so a stunned actor with 3 actions loses all
            // three in this turn.
            if (stats.Aliment == Aliments.Sleep)
            {
                log.Append(P + stats.Name + " is asleep.\n");
                return true;
            }
            if (stats.Aliment == Aliments.Stun)
            {
                log.Append(P + stats.Name + " is stunned.\n");
                return true;
            }
            if (stats.Aliment == Aliments.Freeze)
            {
                log.Append(P + stats.Name + " is frozen.\n");
                return true;
            }
            return false;
        }

        /// <summary>
        /// A new status replaces the old one. Durations count down at the end of each turn: 3 for
        /// damage and weakening statuses, 2 for stun and freeze (the rest of this turn and the
        /// next). Venom stacks. PowerUp is handled by the attacker itself.
        /// </summary>
        private void ApplyAliment(DungeonStats target, Aliments aliment, StringBuilder log)
        {
            if (aliment == Aliments.None || aliment == Aliments.PowerUp || target.CurrentHP <= 0)
            {
                return;
            }
            // Monsters immune to defense breaks and speed loss cannot be slowed.
            if (aliment == Aliments.Slow && target.Ability == SpecialAbility.DefBreakSpeedImmune)
            {
                return;
            }
            int duration = 3;
            if (aliment == Aliments.Stun || aliment == Aliments.Freeze)
            {
                duration = 2;
            }
            // Each venom hit adds a stack and resets the duration to 3. Any other status replacing
            // venom drops the stacks.
            if (aliment == Aliments.Venom)
            {
                target.HydraPoisonStacks++;
            }
            else if (target.Aliment == Aliments.Venom)
            {
                target.HydraPoisonStacks = 0;
            }
            // Blindness follows only the newest status, so another status ends it.
            target.IsBlinded = aliment == Aliments.Blind;
            target.Aliment = aliment;
            target.AlimentDuration = duration;
            string text = aliment.ToString().SpaceBeforeUppercase(false).ToLower();
            if (aliment == Aliments.Venom && target.HydraPoisonStacks > 1)
            {
                text += " (" + target.HydraPoisonStacks + " stacks)";
            }
            log.Append(P + target.Name + " is affected by " + text + ".\n");
        }

        /// <summary>
        /// Traps, status damage, monster abilities and countdowns at the end of a turn.
        /// </summary>
        private void EndOfTurn(DungeonParty party, StringBuilder log)
        {
            foreach (Pet pet in party.Pets)
            {
                DungeonStats stats = pet.Dungeon;
                // Trap damage hits every pet; PercentDamage skips the dead ones.
                if (ActiveTraps.Contains(Dungeons.Traps.Poison))
                {
                    PercentDamage(stats, 0.02, log, "poison");
                }
                if (ActiveTraps.Contains(Dungeons.Traps.Burn))
                {
                    PercentDamage(stats, 0.03, log, "the burn trap");
                }
                if (ActiveTraps.Contains(Dungeons.Traps.Oilburn))
                {
                    PercentDamage(stats, 0.05, log, "burning oil");
                }
                if (ActiveTraps.Contains(Dungeons.Traps.LethalPoison))
                {
                    // Lethal poison grows by 1% of max HP per turn number: turn 10 takes 10%.
                    PercentDamage(stats, 0.01 * Turn, log, "lethal poison");
                }
                if (EventResultType == EventResults.PetsDamageBoostHpLoss)
                {
                    PercentDamage(stats, 0.05, log, "the burning weapons");
                }
            }

            if (ActiveTraps.Contains(Dungeons.Traps.Railgun))
            {
                List<DungeonStats> alive = party.GetAllAlivePets();
                if (alive.Count > 0)
                {
                    DungeonStats target = alive[Random.Range(0, alive.Count)];
                    // The railgun ignores defense and grows with difficulty: 20000 at difficulty
                    // 0. It marks the pet so that no feather can revive it in this room.
                    CDouble damage = (CDouble)Math.Pow(20000, 1 + 0.035 * Difficulty);
                    target.Notrevivable = true;
                    target.ReceiveDamage(RoomNumber, Depth, damage);
                    log.Append(P + "The railgun hit " + target.Name + " for " + damage.GuiText + " damage.\n");
                    CheckDeath(target, log);
                }
            }

            // The list includes dead combatants. The status damage below skips them, but the
            // countdown further down also reaches them.
            List<DungeonStats> everyone = new List<DungeonStats>();
            foreach (Pet pet in party.Pets)
            {
                everyone.Add(pet.Dungeon);
            }
            foreach (DungeonMonster m in monsters)
            {
                everyone.Add(m.Stats);
            }

            foreach (DungeonStats stats in everyone)
            {
                // Status damage runs before the countdown, so a 3-turn status applied in turn t
                // hurts at the end of turns t, t + 1 and t + 2.
                if (stats.CurrentHP <= 0 || stats.AlimentDuration <= 0)
                {
                    continue;
                }
                switch (stats.Aliment)
                {
                    case Aliments.Burn:
                        PercentDamage(stats, 0.04, log, "burn");
                        break;
                    case Aliments.Burn2:
                        PercentDamage(stats, 0.08, log, "burn");
                        break;
                    case Aliments.Poison:
                        PercentDamage(stats, 0.03, log, "poison");
                        break;
                    case Aliments.Poison2:
                        PercentDamage(stats, 0.06, log, "poison");
                        break;
                    case Aliments.Venom:
                        // Venom deals 2% of max HP per stack: 3 stacks take 6%.
                        PercentDamage(stats, 0.02 * stats.HydraPoisonStacks, log, "venom");
                        break;
                    case Aliments.Drain:
                        PercentDamage(stats, 0.03, log, "drain");
                        break;
                }
            }

            foreach (DungeonMonster m in monsters.ToList())
            {
                DungeonStats stats = m.Stats;
                if (stats.CurrentHP <= 0)
                {
                    continue;
                }
                if (stats.Ability == SpecialAbility.Regenerate)
                {
                    // Regeneration heals 5% of max HP and is logged only when Heal restored
                    // something.
                    CDouble healed = stats.Heal(stats.MaxHP * 0.05);
                    if (healed > 0)
                    {
                        log.Append(P + stats.Name + " regenerated " + healed.GuiText + " HP.\n");
                    }
                }
                if (stats.Ability == SpecialAbility.HealingAura)
                {
                    CDouble total = 0;
                    foreach (DungeonStats ally in GetAllAliveMonsters(monsters))
                    {
                        // Each living monster, the aura holder included, heals 2% of its max HP.
                        // Every aura monster heals again.
                        total += ally.Heal(ally.MaxHP * 0.02);
                    }
                    if (total > 0)
                    {
                        log.Append(P + "The healing aura of " + stats.Name + " healed the monsters for " + total.GuiText + " HP.\n");
                    }
                }
                if (stats.Ability == SpecialAbility.ElementalAuras)
                {
                    // The aura cycles Fire, Water, Wind, Earth and back to Fire. An element
                    // outside the cycle gets index -1 and becomes Fire.
                    Elements[] cycle = { Elements.Fire, Elements.Water, Elements.Wind, Elements.Earth };
                    int index = Array.IndexOf(cycle, stats.Element);
                    stats.Element = cycle[(index + 1) % cycle.Length];
                    log.Append(P + stats.Name + " changed its aura to " + stats.Element + ".\n");
                }
                if (stats.IsInFlamesDuration > 0)
                {
                    stats.IsInFlamesDuration--;
                }
                if (stats.TurnsUntilExplode > 0)
                {
                    stats.TurnsUntilExplode--;
                    if (stats.TurnsUntilExplode == 0)
                    {
                        // The explosion kills the monster without CheckDeath, so Revive does not
                        // apply and no loot is given.
                        Explode(party, m, log);
                    }
                }
            }

            foreach (DungeonStats stats in everyone)
            {
                if (stats.AlimentDuration > 0)
                {
                    // Statuses run out here. A status at 1 ends now, and its blindness and venom
                    // stacks are cleared with it.
                    stats.AlimentDuration--;
                    if (stats.AlimentDuration == 0)
                    {
                        stats.Aliment = Aliments.None;
                        stats.IsBlinded = false;
                        stats.HydraPoisonStacks = 0;
                    }
                }
            }

            if (ActiveTraps.Contains(Dungeons.Traps.Stungun))
            {
                List<DungeonStats> alive = party.GetAllAlivePets();
                if (alive.Count > 0)
                {
                    DungeonStats target = alive[Random.Range(0, alive.Count)];
                    target.Aliment = Aliments.Stun;
                    // This is set after the countdown, so the stun lasts through the next turn and
                    // ends at that turn's countdown. It replaces the pet's current status.
                    target.AlimentDuration = 1;
                    log.Append(P + "The stungun stunned " + target.Name + " for the next turn.\n");
                }
            }
        }

        /// <summary>
        /// Damage as a part of max HP that ignores defense (traps and status effects).
        /// </summary>
        private void PercentDamage(DungeonStats stats, double part, StringBuilder log, string source)
        {
            if (stats.CurrentHP <= 0 || part <= 0)
            {
                return;
            }
            // The damage ignores defense and is a fixed part of max HP: 5000 max HP at 0.03 takes
            // 150. The log shows the full amount even when less HP was left.
            CDouble damage = stats.MaxHP * part;
            stats.ReceiveDamage(RoomNumber, Depth, damage);
            log.Append(P + stats.Name + " took " + damage.GuiText + " damage from " + source + ".\n");
            CheckDeath(stats, log);
        }

        /// <summary>
        /// The exploding monster deals three times its attack to every living pet and dies
        /// without loot or experience.
        /// </summary>
        private void Explode(DungeonParty party, DungeonMonster monster, StringBuilder log)
        {
            DungeonStats stats = monster.Stats;
            log.Append(P + stats.Name + " exploded!\n");
            foreach (DungeonStats target in party.GetAllAlivePets())
            {
                // The blast goes through GetDamage at 3 times, so defense, elements and the ±10%
                // spread apply, but there is no miss or dodge.
                CDouble damage = GetDamage(stats, target, false, 3);
                target.ReceiveDamage(RoomNumber, Depth, damage);
                stats.AddDamageDone(RoomNumber, Depth, damage);
                log.Append(P + target.Name + " took " + damage.GuiText + " damage from the explosion.\n");
                CheckDeath(target, log);
            }
            // Adding the monster to DeadStats keeps CheckDeath from handling it again; the kill
            // counter still goes up.
            stats.CurrentHP = 0;
            DeadStats.Add(stats);
            Result.MonstersKilled++;
        }

        private void CheckDeath(DungeonStats stats, StringBuilder log)
        {
            // Nothing happens for the living or for deaths already handled, so each death is
            // processed once.
            if (stats.CurrentHP > 0 || DeadStats.Contains(stats))
            {
                return;
            }
            if (stats.IsPet)
            {
                PetDied(stats, log);
            }
            else
            {
                MonsterDied(stats, log);
            }
        }

        /// <summary>
        /// A Phoenix Feather revives a pet once per room with half its HP, unless a railgun hit it
        /// in this room. Otherwise the death is logged for the summary.
        /// </summary>
        private void PetDied(DungeonStats stats, StringBuilder log)
        {
            if (!stats.Notrevivable && !FeatherRevived.Contains(stats))
            {
                // The feather is taken from Party's item supply, like the other battle items.
                Item feather = UseItem(Party, Items.PhoenixFeather);
                if (feather != null)
                {
                    FeatherRevived.Add(stats);
                    // The pet comes back at half its max HP with its status cleared; the shield is
                    // not restored.
                    stats.CurrentHP = stats.MaxHP * 0.5;
                    stats.Aliment = Aliments.None;
                    stats.AlimentDuration = 0;
                    log.Append(P + stats.Name + " died but was revived by a " + ItemName(feather) + " with " + stats.CurrentHP.GuiText + " HP.\n");
                    return;
                }
            }
            DeadStats.Add(stats);
            stats.CurrentHP = 0;
            stats.HPShield = 0;
            stats.Aliment = Aliments.None;
            stats.AlimentDuration = 0;
            log.Append(P + stats.Name + " died.\n");
            // The death is recorded in the run-wide summary with its room and turn.
            Result.DiedPetsText += stats.Name + " died in room " + RoomNumber + ", turn " + Turn + ".\n";
        }

        /// <summary>
        /// A monster with the revive ability comes back once with half its HP. Otherwise it is
        /// counted and, outside challenge dungeons, gives its experience and loot.
        /// </summary>
        private void MonsterDied(DungeonStats stats, StringBuilder log)
        {
            // Notrevivable doubles as the mark that the revive was used, so the second death is
            // final. Duplicate copies this flag, so a copy of a revived monster does not revive.
            if (stats.Ability == SpecialAbility.Revive && !stats.Notrevivable)
            {
                stats.Notrevivable = true;
                stats.CurrentHP = stats.MaxHP * 0.5;
                log.Append(P + stats.Name + " was defeated but revived with " + stats.CurrentHP.GuiText + " HP!\n");
                return;
            }
            DeadStats.Add(stats);
            stats.CurrentHP = 0;
            stats.Aliment = Aliments.None;
            stats.AlimentDuration = 0;
            log.Append(P + stats.Name + " was defeated.\n");
            Result.MonstersKilled++;
            if (!IsChallengeDungeon)
            {
                // Loot and experience come only outside challenge dungeons, and the loot text is
                // written to DropLog.
                AddLoot(Party, DropLog, stats, EventResultType, CurrentResult, IsBossFight, eventMulti);
            }
        }

        /// <summary>
        /// Summons a monster: in challenge dungeons a slime that grows stronger every turn, for a
        /// tentacle a weaker copy of the summoner, otherwise a copy of a monster of this dungeon.
        /// Summons give no loot and no experience.
        /// </summary>
        private void Summon(DungeonStats summoner, bool tentacle, StringBuilder log)
        {
            // Only living monsters count toward the cap; dead ones stay in the list and don't
            // block summons.
            if (GetAllAliveMonsters(monsters).Count >= MaxAliveMonsters)
            {
                log.Append(P + summoner.Name + " tried to summon a monster, but there was no room left.\n");
                return;
            }
            DungeonMonster summon;
            if (IsChallengeDungeon)
            {
                summon = new DungeonMonster();
                summon.Name = UniqueName("Slime");
                summon.Stats = new DungeonStats();
                Elements[] elements = { Elements.Fire, Elements.Water, Elements.Wind, Elements.Earth };
                summon.Stats.Element = elements[Random.Range(0, elements.Length)];
                summon.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget };
                summon.Stats.Class.Level = summoner.Class.Level;
                // Grows by a tenth of its base power every turn: at class level 30 a slime has
                // 31,000 HP in turn 1 and 186,000 HP in turn 50.
                CDouble power = (summoner.Class.Level + 1) * (1 + Turn / 10.0);
                // At class level 30 in turn 10, power is 31 × 2 = 62, giving 62,000 HP, 620
                // attack, 310 defense and 620 speed.
                summon.Stats.MaxHP = power * 1000;
                summon.Stats.Attack = power * 10;
                summon.Stats.Defense = power * 5;
                summon.Stats.Speed = power * 10;
                summon.Stats.Fire = power * 2;
                summon.Stats.Water = power * 2;
                summon.Stats.Wind = power * 2;
                summon.Stats.Earth = power * 2;
                summon.Stats.Init();
            }
            else
            {
                List<DungeonMonster> templates = new List<DungeonMonster>();
                if (SummonableMonsters != null)
                {
                    // Templates leave out any monster already in the room's list and any without
                    // stats or HP.
                    templates = SummonableMonsters.Where(x => x.Stats != null && x.Stats.MaxHP > 0 && !monsters.Contains(x)).ToList();
                }
                // A tentacle summon, or a summoner without templates, gets a weaker minion of
                // itself.
                if (tentacle || templates.Count == 0)
                {
                    summon = MinionOf(summoner, tentacle ? "Tentacle" : summoner.Name + " Minion");
                }
                else
                {
                    summon = CopyMonster(templates[Random.Range(0, templates.Count)], true);
                }
            }
            // Every path ends here, so each summon gets no experience and no loot.
            summon.Stats.IsSummon = true;
            summon.Stats.IsPet = false;
            summon.Stats.Experience = 0;
            summon.Stats.Loot = new List<ElementWithChance<Item>>();
            summon.Stats.Name = summon.Name;
            monsters.Add(summon);
            log.Append(P + summoner.Name + " summoned " + summon.Name + ".\n");
        }

        /// <summary>
        /// The monster splits: the copy and the original share its current HP.
        /// </summary>
        private void Duplicate(DungeonMonster monster, StringBuilder log)
        {
            DungeonStats stats = monster.Stats;
            // The split fails when the room is full or the monster has under 2 HP; the monster
            // then makes a normal attack instead.
            if (GetAllAliveMonsters(monsters).Count >= MaxAliveMonsters || stats.CurrentHP < 2)
            {
                MonsterHits(Party, stats, 1, Targets.Random, 1, Aliments.None, log);
                return;
            }
            DungeonMonster copy = CopyMonster(monster, true);
            copy.Stats.Notrevivable = stats.Notrevivable;
            copy.Stats.Experience = 0;
            copy.Stats.Loot = new List<ElementWithChance<Item>>();
            // The HP is halved and both share it: 900 HP gives 450 each.
            stats.CurrentHP = stats.CurrentHP / 2;
            copy.Stats.CurrentHP = stats.CurrentHP;
            monsters.Add(copy);
            log.Append(P + stats.Name + " split itself and " + copy.Name + " appeared.\n");
        }

        /// <summary>
        /// A fresh copy of a monster at the same strength, with a name not yet used in this room.
        /// </summary>
        private DungeonMonster CopyMonster(DungeonMonster template, bool isSummon)
        {
            DungeonMonster copy = new DungeonMonster();
            // The name is made unique against the monsters currently in the list.
            copy.Name = UniqueName(template.Name);
            copy.Description = template.Description;
            copy.StatsDescription = template.StatsDescription;
            copy.StatsDescriptionShort = template.StatsDescriptionShort;
            copy.Stats = template.Stats.NewCopy();
            copy.Stats.MonsterType = template.Stats.MonsterType;
            copy.Stats.Experience = template.Stats.Experience;
            copy.Stats.Class.Level = template.Stats.Class.Level;
            copy.Stats.Dark = template.Stats.Dark;
            copy.Stats.Light = template.Stats.Light;
            copy.Stats.IsPet = false;
            copy.Stats.IsSummon = isSummon;
            copy.Stats.Name = copy.Name;
            return copy;
        }

        /// <summary>
        /// A weaker helper of the summoner: a tenth of its max HP, half its attack and defense,
        /// its speed and half its elements, attacking one target.
        /// </summary>
        private DungeonMonster MinionOf(DungeonStats summoner, string name)
        {
            DungeonMonster minion = new DungeonMonster();
            minion.Name = UniqueName(name);
            minion.Stats = new DungeonStats();
            minion.Stats.Element = summoner.Element;
            minion.Stats.PossibleAttacks = new List<Attacks>() { Attacks.OneTarget };
            minion.Stats.Class.Level = summoner.Class.Level;
            // Example: a summoner with 50,000 HP, 800 attack and 400 defense makes a minion with
            // 5,000 HP, 400 attack and 200 defense.
            minion.Stats.MaxHP = summoner.MaxHP / 10;
            minion.Stats.Attack = summoner.Attack / 2;
            minion.Stats.Defense = summoner.Defense / 2;
            minion.Stats.Speed = summoner.Speed;
            minion.Stats.Fire = summoner.Fire / 2;
            minion.Stats.Water = summoner.Water / 2;
            minion.Stats.Wind = summoner.Wind / 2;
            minion.Stats.Earth = summoner.Earth / 2;
            minion.Stats.Init();
            return minion;
        }

        /// <summary>
        /// Drops the number suffixes of earlier copies ("Slimy 2" becomes "Slimy"), then appends
        /// " 2", " 3" ... while another monster in the room has the name.
        /// </summary>
        private string UniqueName(string name)
        {
            string[] words = name.Split(' ');
            int keep = words.Length;
            // Only trailing numbers are dropped, and one word always stays: "Slime 2 3" becomes
            // "Slime", and "7" stays "7".
            while (keep > 1 && int.TryParse(words[keep - 1], out _))
            {
                keep--;
            }
            name = string.Join(" ", words, 0, keep);
            string unique = name;
            int counter = 2;
            // With "Slime" and "Slime 2" present, the new one is "Slime 3". Counting always starts
            // at 2, so a gap left by a name that is gone gets filled.
            while (monsters.Any(x => x.Name.Equals(unique)))
            {
                unique = name + " " + counter;
                counter++;
            }
            return unique;
        }

        /// <summary>
        /// Antidotes cure poison, a Cure any other lasting negative status, one item per use.
        /// </summary>
        private void UseStatusItems(DungeonParty party, DungeonStats stats, StringBuilder log)
        {
            // All poison kinds try an Antidote first. Without one, they fall through to a Cure
            // below.
            if (stats.Aliment == Aliments.Poison || stats.Aliment == Aliments.Poison2 || stats.Aliment == Aliments.Venom)
            {
                Item antidote = UseItem(party, Items.Antidote);
                if (antidote != null)
                {
                    log.Append(P + stats.Name + " used " + ItemName(antidote) + " and is no longer poisoned.\n");
                    ClearAliment(stats);
                    return;
                }
            }
            // A status in its last turn is not cured, and PowerUp never is.
            if (stats.Aliment != Aliments.None && stats.Aliment != Aliments.PowerUp && stats.AlimentDuration > 1)
            {
                Item cure = UseItem(party, Items.Cure);
                if (cure != null)
                {
                    log.Append(P + stats.Name + " used " + ItemName(cure) + " and is no longer affected by " + stats.Aliment.ToString().SpaceBeforeUppercase(false).ToLower() + ".\n");
                    ClearAliment(stats);
                }
            }
        }

        private void ClearAliment(DungeonStats stats)
        {
            stats.Aliment = Aliments.None;
            stats.AlimentDuration = 0;
            stats.IsBlinded = false;
            stats.HydraPoisonStacks = 0;
        }

        /// <summary>
        /// A pet below 35% HP drinks the weakest potion the party carries: Health Potion 25% of
        /// max HP, Health Potion X 40%, Health Potion S 60%, Elixir 100%. Nothing is used while
        /// healing is blocked.
        /// </summary>
        private void UsePotion(DungeonParty party, DungeonStats stats, StringBuilder log)
        {
            if (party == null || stats.HealMulti <= 0)
            {
                return;
            }
            Items[] potions = { Items.HealthPotion, Items.HealthPotionX, Items.HealthPotionS, Items.Elixir };
            double[] parts = { 0.25, 0.4, 0.6, 1.0 };
            // Potions are tried from weakest to strongest, and only the first one found is used.
            for (int i = 0; i < potions.Length; i++)
            {
                Item potion = UseItem(party, potions[i]);
                if (potion != null)
                {
                    CDouble healed = stats.Heal(stats.MaxHP * parts[i]);
                    log.Append(P + stats.Name + " used " + ItemName(potion) + " and healed " + healed.GuiText + " HP.\n");
                    return;
                }
            }
        }

        /// <summary>
        /// Takes one of the item from the party's supply; null if none is left.
        /// </summary>
        private Item UseItem(DungeonParty party, Items type)
        {
            // The first stack of this type with items left is used. The count drops on the party's
            // own list, so the item stays used up after this room.
            Item item = party.ItemsToUse.FirstOrDefault(x => x.Type == type && x.Count > 0);
            if (item == null)
            {
                return null;
            }
            item.Count -= 1;
            return item;
        }

        private string ItemName(Item item)
        {
            // Without a set name, the type name with spaces is used, such as "Phoenix Feather".
            if (!string.IsNullOrEmpty(item.Name))
            {
                return item.Name;
            }
            return item.Type.ToString().SpaceBeforeUppercase(false);
        }

        /// <summary>
        /// Sum of SpecialEffectBoost over the pet's equipment with this special; 0 for monsters.
        /// </summary>
        private CDouble EquipBoost(DungeonStats stats, Specials special)
        {
            CDouble boost = 0;
            if (!stats.IsPet)
            {
                return boost;
            }
            // Boosts from the weapon, armor and accessory add up: two pieces with 20 and 30 give
            // 50.
            foreach (PetEquip equip in new[] { stats.Weapon, stats.Armor, stats.Accessory })
            {
                if (equip != null && equip.Special == special)
                {
                    boost += equip.SpecialEffectBoost;
                }
            }
            return boost;
        }

        private bool HasEquipSpecial(DungeonStats stats, Specials special)
        {
            if (!stats.IsPet)
            {
                return false;
            }
            // True if any of the three slots has the special; monsters have none.
            return (stats.Weapon != null && stats.Weapon.Special == special)
                || (stats.Armor != null && stats.Armor.Special == special)
                || (stats.Accessory != null && stats.Accessory.Special == special);
        }
    }
}
