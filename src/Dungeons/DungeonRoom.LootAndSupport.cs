/*
 * Works out the rewards and support actions of a dungeon room fight: experience and item drops
 * when a monster falls, buffs and heals, and which living monsters an attack hits. AddLoot applies
 * item, premium, event and global multipliers to a monster's base experience, credits the result
 * to living pets, writes drop lines into the log and updates the defeat statistics. Buff and Heal
 * each pick targets from the list they are given, change those targets' stats, append a line to
 * the battle log and return whether anything was done. The monster-selection helpers choose
 * targets by reading Stats.CurrentHP and related flags on each monster.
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
        /// Combat state for one room; each instance starts with empty lists and a new party and
        /// result.
        /// </summary>
        public List<Trap> Traps = new List<Trap>();
        public List<DungeonMonster> monsters = new List<DungeonMonster>();
        public List<DungeonMonster> SummonableMonsters = new List<DungeonMonster>();
        public DungeonMonster SummonableBoss = new DungeonMonster();
        public CDouble SupporterDamageMulti = 1;
        public string SupporterBarrierText = "";

        public DungeonParty Party = new DungeonParty();
        public DungeonTypes Type = DungeonTypes.NewbieGround;
        public CDouble HighestPetSpeed = 9999;
        public DungeonResult Result = new DungeonResult();
        public double eventMulti = 1;
        public string SpecialBossInfo = "";

        private List<IniElement> IniList = new List<IniElement>();

        /// <summary>
        /// Returns the final experience for one defeated monster, and every living pet is credited
        /// with that same value. eventMulti scales only the event bonuses. Example: base 100 with a
        /// Wise Talisman in stock and a PetDungeonExpBonus of 20 gives 100 × 1.5 = 150, then 150 ×
        /// 120 / 100 = 180, before the later multipliers are applied.
        /// </summary>
        private CDouble AddLoot(DungeonParty party, StringBuilder drops, DungeonStats monster, EventResults eventResultType, RoomResult result, bool bossFight, double eventMulti)
        {
            // The talisman counts only while the party holds at least one. It is found by its
            // type, not by its position in ItemsToUse.
            var crystal = party.ItemsToUse.FirstOrDefault(x => x.Type == Items.WiseTalisman);
            var exp = monster.Experience;
            if (crystal != null && crystal.Count > 0)
            {
                exp *= 1.5;
            }

            if (App.State.PremiumBoni.PetDungeonExpBonus > 0)
            {
                exp = exp * (100 + App.State.PremiumBoni.PetDungeonExpBonus) / 100;
            }

            if ((eventResultType == EventResults.EXP25EnemyHPPower50))
            {
                exp *= 1 + (0.25 * eventMulti);
            }

            if (eventResultType == EventResults.GP30EnemyHPPower50Exp15)
            {
                exp *= 1 + (0.15 * eventMulti);
            }

            // eventResultType holds one value, so each call applies at most one event bonus. With
            // eventMulti 1, TripleExp multiplies by 3 and the three events in the next branch
            // multiply by 2.
            if (eventResultType == EventResults.TripleExp)
            {
                exp *= 1 + (2.0 * eventMulti);
            }
            else if (eventResultType == EventResults.RandomMonsterDiesExpBoost || eventResultType == EventResults.PetsDamageExpBoost || eventResultType == EventResults.MonstersLoseSpeedExp)
            {
                exp *= 1 + (1.0 * eventMulti);
            }

            // Each global multiplier is applied only above 1, or above 0 for ChpDungeonExpBoost,
            // which counts as a percentage. A value at or below that point leaves exp unchanged.
            if (App.State.SpaceDim.MultiPetDungeonExp > 1)
            {
                exp *= App.State.SpaceDim.MultiPetDungeonExp;
            }

            if (App.State.Village.Dojo.DungeonExpGainMulti > 1)
            {
                exp *= App.State.Village.Dojo.DungeonExpGainMulti;
            }

            if (App.State.Ext.ChpDungeonExpBoost > 0)
            {
                exp *= 1 + ((App.State.Ext.ChpDungeonExpBoost) * 0.01);
            }

            if (App.State.SphinxExpMulti > 1)
            {
                // The cap of 1.10 is written back into the shared state, not just used here, so
                // later readers of SphinxExpMulti also see the capped value.
                if (App.State.SphinxExpMulti > 1.10)
                {
                    App.State.SphinxExpMulti = 1.10;
                }

                exp *= App.State.SphinxExpMulti;
            }

            if (Dungeon.OverTimeDurationMulti > 1)
            {
                exp *= Dungeon.OverTimeDurationMulti;
            }

            // Applied with no guard: a value of 1 changes nothing, and 0 would remove all
            // experience for the monster.
            exp *= App.PatreonDungeonExpMulti;

            // Under this event a monster with an empty loot table gives no experience. The zero is
            // still passed on to the pets, the log and the return value.
            if (eventResultType == EventResults.BossAttackNoLoot && monster.Loot.Count == 0)
            {
                exp = 0;
            }

            // bonusEXP is used only in the log text. It becomes negative when exp was set to zero
            // above.
            var bonusEXP = exp - monster.Experience;
            foreach (var pet in party.Pets)
            {
                // Fallen pets get nothing. Under MonsterHalfHealthDefenderExp each living pet gets
                // three times exp in total (exp plus 2 × exp).
                if (pet.Dungeon.CurrentHP > 0)
                {
                    pet.Dungeon.ExpGained += exp;
                    if (eventResultType == EventResults.MonsterHalfHealthDefenderExp)
                    {
                        pet.Dungeon.ExpGained += (exp * 2);
                    }
                }
            }

            // The experience line is skipped when base experience is zero or when no log builder
            // was passed in.
            if (monster.Experience > 0 && drops != null)
            {
                drops.Append(monster.Name + " gave " + exp.GuiText + " experience (" + monster.Experience.GuiText + " base, " + bonusEXP.GuiText + " bonus) to your party.\n");
            }

            if (eventResultType == EventResults.MonsterHalfHealthDefenderExp)
            {
                drops.Append("Party gained " + (exp * 2).GuiText + " extra experience.\n");
            }

            // NoLoot stops all item drops, including the boss drops and the owl check below.
            // Experience and the defeat statistics are still handled.
            if (eventResultType != EventResults.NoLoot)
            {
                foreach (var loot in monster.Loot)
                {
                    // The drop multiplier is the party's own multiplier for the current state and
                    // tower flag, multiplied by the overtime multiplier. Only a positive count
                    // returned by AddItemDrop is logged.
                    var dropCount = result.AddItemDrop(loot, party.GetDropMulti(App.State, IsInfinityTower) * Dungeon.OverTimeDurationMulti);
                    if (dropCount > 0 && drops != null)
                    {
                        drops.Append(monster.Name + " dropped " + dropCount + " x " + loot.Element.Name + ".\n");
                    }
                }

                if (bossFight)
                {
                    // Boss drops are matched by the monster's display name. Whispers Of The Wind
                    // is added with chance 100 only while the Sylph pet is locked and fewer than
                    // 15 are held.
                    if ("Screeching Gralk".Equals(monster.Name))
                    {
                        var wotw = App.State.Ext.AllPets.FirstOrDefault(X => X.TypeEnum == PetType.Sylph);

                        if (!wotw.IsUnlocked)
                        {
                            var wind = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == Items.WhispersOfTheWind);
                            if (wind == null || wind.Count < 15)
                            {
                                var w = new ElementWithChance<Item>(new Item(Items.WhispersOfTheWind), 100);
                                result.AddItemDrop(w, Dungeon.OverTimeDurationMulti);
                                drops.Append(monster.Name + " dropped 1 x " + w.Element.Name + ".\n");
                            }
                        }
                    }

                    // Shadow Essence drops only when an Undine is in the party and still alive.
                    var undine = party.Pets.FirstOrDefault(X => X.TypeEnum == PetType.Undine);
                    if (undine != null && undine.Dungeon.CurrentHP > 0)
                    {
                        if ("Rogue Shadow Clone".Equals(monster.Name))
                        {
                            var w = new ElementWithChance<Item>(new Item(Items.ShadowEssence), 100);
                            result.AddItemDrop(w, Dungeon.OverTimeDurationMulti);
                            drops.Append(monster.Name + " dropped 1 x " + w.Element.Name + ".\n");
                        }
                    }

                    // While the Owl pet is locked, every boss fight compares the item counts the
                    // party carries against one exact combination.
                    var owl = App.State.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Owl);
                    if (!owl.IsUnlocked)
                    {
                        var boundFeathers = 0;
                        var wiseTalisman = 0;
                        var mightyFood = 0;
                        var chocolate = 0;
                        var sunStone = 0;
                        var cure = 0;
                        var elixir = 0;
                        var sacredStone = 0;
                        // If an item type appears more than once in ItemsToUse, the last entry
                        // wins. Types that are absent stay at 0.
                        foreach (var item in party.ItemsToUse)
                        {
                            if (item.Type == Items.BoundFeathers)
                            {
                                boundFeathers = item.Count.ToInt();
                            }

                            if (item.Type == Items.WiseTalisman)
                            {
                                wiseTalisman = item.Count.ToInt();
                            }

                            if (item.Type == Items.MightyFood)
                            {
                                mightyFood = item.Count.ToInt();
                            }

                            if (item.Type == Items.Chocolate)
                            {
                                chocolate = item.Count.ToInt();
                            }

                            if (item.Type == Items.SunStone)
                            {
                                sunStone = item.Count.ToInt();
                            }

                            if (item.Type == Items.Cure)
                            {
                                cure = item.Count.ToInt();
                            }

                            if (item.Type == Items.Elixir)
                            {
                                elixir = item.Count.ToInt();
                            }

                            if (item.Type == Items.SacredStone)
                            {
                                sacredStone = item.Count.ToInt();
                            }
                        }

                        // Every count must match exactly; the talisman may be either of two
                        // values. On a match, the pet is marked unlocked, every carried item count
                        // is set to 0, the owl progress statistics are cleared, and only then is
                        // FinishUnlocking called.
                        if (boundFeathers == 4500)
                        {
                            if (wiseTalisman == 495 || wiseTalisman == 500)
                            {
                                if (mightyFood == 8000 && chocolate == 180 && sunStone == 5 && cure == 30 && elixir == 100 && sacredStone == 3000)
                                {
                                    owl.IsUnlocked = true;
                                    foreach (var item in party.ItemsToUse)
                                    {
                                        item.Count = 0;
                                    }

                                    App.State.Statistic.OwlStep = 0;
                                    App.State.Statistic.OwlTimer = 0;
                                    owl.FinishUnlocking();
                                }
                            }
                        }
                    }
                }
            }

            // A boss with zero base experience is counted as an ordinary monster defeat.
            if (bossFight && monster.Experience > 0)
            {
                App.State.Statistic.DungeonBossesDefeated++;
            }
            else
            {
                App.State.Statistic.DungeonMonstersDefeated++;
            }

            return exp;
        }

        /// <summary>
        /// Gives one target an attack or defense buff for durationTurns. Targets are tried from the
        /// highest value of the buffed stat down, members that already have that buff are skipped,
        /// and the first free one receives it. Returns false when every target is already buffed or
        /// the list is empty. Example: attacks of 50, 80 and 30, with the 80 already buffed, give
        /// the buff to the 50.
        /// </summary>
        private bool Buff(List<DungeonStats> targets, DungeonStats supporter, StringBuilder battleLog, CDouble ini, Attacks supportType, int durationTurns)
        {
            List<DungeonStats> orderedTargetsByAtk = null;
            if (supportType == Attacks.AttackBuff)
            {
                orderedTargetsByAtk = targets.OrderByDescending(x => x.Attack.Double).ToList();
            }
            else if (supportType == Attacks.DefenseBuff)
            {
                orderedTargetsByAtk = targets.OrderByDescending(x => x.Defense.Double).ToList();
            }

            // Each log line starts with the initiative value ini and the supporter's name.
            var ininame = ini.GuiText + ": " + supporter.Name + " increased the ";
            foreach (var target in orderedTargetsByAtk)
            {
                if (supportType == Attacks.AttackBuff)
                {
                    if (target.AttackBuffDuration > 0)
                    {
                        continue;
                    }

                    target.AttackBuffDuration = durationTurns;
                    battleLog.Append(ininame + "attack of ").Append(target.Name).Append(" for " + durationTurns + " actions.").Append("\n");
                    return true;
                }
                else if (supportType == Attacks.DefenseBuff)
                {
                    if (target.DefenseBuffDuration > 0)
                    {
                        continue;
                    }

                    target.DefenseBuffDuration = durationTurns;
                    battleLog.Append(ininame + "defense of ").Append(target.Name).Append(" for " + durationTurns + " hits.").Append("\n");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Heals one chosen target, or every member when healAll is set, and returns whether any
        /// healing happened. In single mode the target is the living member missing the most HP. A
        /// MistSphere healer also shields that target and up to two other random members. In
        /// heal-all mode each living member gets a quarter-strength heal.
        /// </summary>
        private bool Heal(List<DungeonStats> targets, DungeonStats healer, StringBuilder battleLog, CDouble ini, bool healAll = false, bool isEnemyBoss = false)
        {
            var oneWasHealed = false;
            CDouble basePower;
            CDouble basePercent;
            bool walkOn = false;
            if (!healAll)
            {
                basePower = healer.HealPower();
                // An enemy boss healer uses 70% of its flat power, plus a fixed 5% of the target's
                // MaxHP in place of its own percent.
                if (isEnemyBoss)
                {
                    basePower *= 0.7;
                }

                basePercent = healer.HealPercent();
                if (isEnemyBoss)
                {
                    basePercent = 0.05;
                }

                // An empty list returns here, before targets[0] is read.
                if (targets.Count == 0)
                {
                    return false;
                }

                // Starts from the first living member, or from targets[0] if none is alive.
                var target = targets.FirstOrDefault(x => x.CurrentHP > 0) ?? targets[0];
                DungeonStats fawn = null;
                // The strict greater-than keeps the earlier member on ties. A guest whose name
                // contains Fawn is remembered as a fallback target; if there are several, the last
                // one found is kept.
                foreach (var pet in targets)
                {
                    if (pet.MissingHP > target.MissingHP && pet.CurrentHP > 0)
                    {
                        target = pet;
                    }

                    if (pet.IsGuest && pet.Name.Contains("Fawn"))
                    {
                        fawn = pet;
                    }
                }

                // For a MistSphere, walkOn forces the heal below and turns it into a percent-only
                // heal. The shield is 0.4025 × heal power × the first target's HealMulti. The main
                // target gets the full value and up to two other distinct members get half, each
                // capped at half its own MaxHP. Example: power 1000 and HealMulti 1 give 402.5 and
                // 201.25.
                if (healer.pet != null && healer.pet.TypeEnum == PetType.MistSphere)
                {
                    walkOn = true;

                    var healedPower = healer.HealPower() * 0.4025 * targets[0].HealMulti;
                    var healedText = "";
                    DungeonStats healed1 = null;
                    DungeonStats healed2 = null;
                    if (targets.Count > 1)
                    {
                        // Random draws repeat until a member other than the main target comes up.
                        // The chosen member's HP is not checked.
                        while (healed1 == null)
                        {
                            var ri = Random.Range(0, targets.Count);
                            healed1 = targets[ri];
                            if (healed1 != target)
                            {
                                healed1.HPShield = healedPower / 2;
                                if (healed1.HPShield > healed1.MaxHP / 2)
                                {
                                    healed1.HPShield = healed1.MaxHP / 2;
                                }
                            }
                            else
                            {
                                healed1 = null;
                            }
                        }
                    }

                    // The second shield needs at least three members, so it can go to someone
                    // distinct from both the main target and the first pick.
                    if (targets.Count > 2)
                    {
                        while (healed2 == null)
                        {
                            var ri = Random.Range(0, targets.Count);
                            healed2 = targets[ri];
                            if (healed2 != target && healed2 != healed1)
                            {
                                healed2.HPShield = healedPower / 2;
                                if (healed2.HPShield > healed2.MaxHP / 2)
                                {
                                    healed2.HPShield = healed2.MaxHP / 2;
                                }
                            }
                            else
                            {
                                healed2 = null;
                            }
                        }
                    }

                    if (healed1 != null && healed2 != null)
                    {
                        healedText = healed1.Name + " and " + healed2.Name;
                    }
                    else if (healed1 != null)
                    {
                        healedText = healed1.Name;
                    }

                    target.HPShield = healedPower;
                    if (target.HPShield > target.MaxHP / 2)
                    {
                        target.HPShield = target.MaxHP / 2;
                    }

                    battleLog.Append(ini.GuiText + ": " + healer.pet.Name + " applied a shield of " + target.HPShield.GuiText + " to " + target.Name + ", and a shield half of that to " + healedText + ".\n");
                }

                // The heal goes ahead if the flat power would not fill the target to MaxHP, or if
                // MissingHP is above 0.40. Otherwise a remembered Fawn guest takes the heal.
                // Example: MaxHP 1000, CurrentHP 700 and power 200 give 900 < 1000, so the target
                // is healed.
                var shouldHeal = target.CurrentHP + basePower < target.MaxHP || target.MissingHP > 0.40;
                if (!shouldHeal && fawn != null)
                {
                    shouldHeal = true;
                    target = fawn;
                }

                if (walkOn)
                {
                    shouldHeal = true;
                }

                if (shouldHeal)
                {
                    var percent = basePercent;
                    // Guests get no percent part. Under walkOn that makes the heal zero, because
                    // basePower is then MaxHP × 0.
                    if (target.IsGuest)
                    {
                        percent = 0;
                    }

                    basePower += target.MaxHP * percent;

                    if (walkOn)
                    {
                        basePower = target.MaxHP * percent;
                    }

                    // A token heal stores 30% of the computed power on the target, on top of the
                    // heal applied now.
                    if (healer.HasTokenHeal)
                    {
                        target.HealTokenValue = basePower * 0.3;
                        battleLog.Append(ini.GuiText + ": " + healer.Name + " added a heal trigger of " + (basePower * 0.3).GuiText + " to " + target.Name + ".\n");
                    }

                    // The amount returned by target.Heal is what gets logged and added to the
                    // healer's record for this RoomNumber and Depth.
                    var healed = target.Heal(basePower);
                    oneWasHealed = true;

                    battleLog.Append(ini.GuiText + ": " + healer.Name + " healed " + healed.GuiText + " HP of " + target.Name + ".\n");
                    healer.AddHealedHp(RoomNumber, Depth, healed);
                }
            }
            else
            {
                // Heal-all uses a quarter of both the flat power and the percent; an enemy boss
                // halves the percent again. Example: power 400, percent 0.2 and MaxHP 1000 give
                // 100 + 1000 × 0.05 = 150 per member.
                basePower = healer.HealPower() / 4;
                basePercent = healer.HealPercent() / 4;
                if (isEnemyBoss)
                {
                    basePercent /= 2;
                }

                CDouble totalHPHealed = 0;
                foreach (var target in targets)
                {
                    if (target.CurrentHP > 0)
                    {
                        // Each living member heals for the flat part plus the percent of its own
                        // MaxHP.
                        var memberPower = basePower + target.MaxHP * basePercent;
                        var healed = target.Heal(memberPower);
                        if (healed > 0)
                        {
                            totalHPHealed += healed;
                            healer.AddHealedHp(RoomNumber, Depth, healed);
                            oneWasHealed = true;
                        }
                    }
                }

                // One summary line is written, and only when some member gained HP.
                if (oneWasHealed)
                {
                    battleLog.Append(ini.GuiText + ": " + healer.Name + " healed all team members for a total of " + totalHPHealed.GuiText + " HP.\n");
                }
            }

            return oneWasHealed;
        }

        /// <summary>
        /// Returns at most one entry: the living monster with the smallest MaxHP. OrderBy is
        /// stable, so ties keep their input order. The list is empty when no monster is alive.
        /// </summary>
        public List<DungeonStats> GetMonsterWithLowestMaxHp(List<DungeonMonster> monsters)
        {
            var orderedMonsters = monsters.OrderBy(x => x.Stats.MaxHP.Double).ToList();

            var r = new List<DungeonStats>();
            foreach (var m in orderedMonsters)
            {
                if (m.Stats.CurrentHP > 0)
                {
                    r.Add(m.Stats);
                    return r;
                }
            }

            return r;
        }

        /// <summary>
        /// Keeps the stats of living monsters in their original order.
        /// </summary>
        public List<DungeonStats> GetAllAliveMonsters(List<DungeonMonster> monsters)
        {
            var r = new List<DungeonStats>();
            foreach (var m in monsters)
            {
                if (m.Stats.CurrentHP > 0)
                {
                    r.Add(m.Stats);
                }
            }

            return r;
        }

        /// <summary>
        /// Builds a list of up to count hits, filled in stages: defenders, then summons when
        /// priorizeSummons is set, then monsters with TargetedValue above -1, then scared monsters
        /// on a random roll, then random living monsters. The same monster can appear more than
        /// once. The method returns as soon as count is reached. With no living monster the list is
        /// empty.
        /// </summary>
        public List<DungeonStats> GetRandomMonsters(List<DungeonMonster> monsters, int count, StringBuilder battleLog, bool canDefend = true, bool isScare = false, bool priorizeSummons = false)
        {
            var aliveMonsters = new List<DungeonStats>();
            var targets = new List<DungeonStats>();
            var scaredTargets = new List<DungeonStats>();
            foreach (var m in monsters)
            {
                if (m.Stats.CurrentHP > 0)
                {
                    // Each living monster draws a random entry from its own PossibleAttacks, so
                    // that list must not be empty. Drawing Defend while defending is allowed, and
                    // while the monster is neither asleep nor stunned, makes it a target.
                    if (m.Stats.PossibleAttacks[Random.Range(0, m.Stats.PossibleAttacks.Count)] == Attacks.Defend
                        && canDefend && m.Stats.Aliment != Aliments.Sleep && m.Stats.Aliment != Aliments.Stun && targets.Count < count)
                    {
                        battleLog.Append(m.Name + " used the defender skill to take damage for a party member.\n");
                        targets.Add(m.Stats);
                    }

                    aliveMonsters.Add(m.Stats);
                    // Despite its name, scaredTargets collects the living monsters that are not
                    // scared, and the scare stage below takes from it.
                    if (!m.Stats.IsScared)
                    {
                        scaredTargets.Add(m.Stats);
                    }
                }
            }

            if (monsters.Count == 0 || aliveMonsters.Count == 0)
            {
                return targets;
            }

            if (count <= targets.Count)
            {
                return targets;
            }

            if (priorizeSummons)
            {
                foreach (var m in monsters)
                {
                    if (m.Stats.CurrentHP > 0)
                    {
                        if (m.Stats.IsSummon && targets.Count < count)
                        {
                            targets.Add(m.Stats);
                        }
                    }
                }
            }

            foreach (var m in monsters)
            {
                int failSafe = 15;
                // Adds the same monster repeatedly until count is reached, at most 15 times per
                // monster because of failSafe.
                while (m.Stats.CurrentHP > 0 && m.Stats.TargetedValue > -1 && targets.Count < count)
                {
                    failSafe--;
                    targets.Add(m.Stats);
                    if (failSafe < 1)
                    {
                        break;
                    }
                }
            }

            // countLeft is taken here, before the scared stage, and is used by the two branches
            // after it.
            var countLeft = count - targets.Count;

            if (count <= targets.Count)
            {
                return targets;
            }

            foreach (var m in monsters)
            {
                if (m.Stats.CurrentHP > 0)
                {
                    // Outside a scare attack, each scared living monster is added when
                    // Random.Range(0, 100) exceeds 50, which is 49 of the 100 possible values.
                    if (!isScare && m.Stats.IsScared && Random.Range(0, 100) > 50)
                    {
                        if (targets.Count < count)
                        {
                            targets.Add(m.Stats);
                        }
                    }
                }
            }

            if (count <= targets.Count)
            {
                return targets;
            }

            // When the earlier stages picked nothing and one hit is requested, a single random
            // living monster is returned.
            if (countLeft == count && count == 1)
            {
                targets.Add(aliveMonsters[Random.Range(0, aliveMonsters.Count)]);
                return targets;
            }

            // A scare takes the first countLeft not-scared monsters in list order, but only when
            // there are enough of them.
            if (isScare && countLeft <= scaredTargets.Count)
            {
                for (int i = 0; i < countLeft; i++)
                {
                    targets.Add(scaredTargets[i]);
                }
            }

            // Any remaining slots are filled at random from all living monsters, and repeats are
            // allowed.
            for (int i = targets.Count; i < count; i++)
            {
                targets.Add(aliveMonsters[Random.Range(0, aliveMonsters.Count)]);
            }

            return targets;
        }

        /// <summary>
        /// Returns true for an empty list, or when every monster has CurrentHP at or below 0.
        /// </summary>
        private bool AllMonsterDead(List<DungeonMonster> monsters)
        {
            if (monsters.Count == 0)
            {
                return true;
            }

            foreach (var m in monsters)
            {
                if (m.Stats.CurrentHP > 0)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Totals of damage dealt, taken and healed, tagged with a room number and depth. Each amount
    /// starts at 0.
    /// </summary>
    public class RoomDamage
    {
        public int RoomNr;
        public int Depth;
        public CDouble Damage = 0;
        public CDouble DamageTaken = 0;
        public CDouble DamageHealed = 0;
    }
}
