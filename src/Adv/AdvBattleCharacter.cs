/*
 * Models one fighter in an adventure battle, player or enemy, holding its level, rank, experience,
 * class, skills, equipment and battle timers. Init is the central rebuild step: it refreshes
 * equipment totals, resolves skill types into skill objects, fills base stats from a per-type
 * table, derives class stats for the player and refills HP. The constructors, Deserialize,
 * SetCurrentClass and level-ups all go through Init. Each stat getter sums base, class and
 * equipment values, scales the sum by rank and can add buffs and debuffs on top. In battle a
 * caller ticks UpdateDuration, which returns true once the current skill's timer fills, and then
 * calls AttackEnemy, which deals damage, clears the skill and, on a kill, grants experience and
 * rolls loot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Adv
{
    /// <summary>
    /// Stats are kept in three layers, BaseStats, ClassStats and EquipStats, which are summed on
    /// demand rather than merged, so each layer can be rebuilt on its own.
    /// </summary>
    public class AdvBattleCharacter : Serializer
    {
        /// <summary>
        /// Selects the stat table, skills, loot and image that Init applies, and also goes into the
        /// serialized data and the display name.
        /// </summary>
        public AdvCharacterType Type;
        public AdvClasses CurrentClassType;
        public AdvBattleClass CurrentClass;
        /// <summary>
        /// Drives every base stat and the experience curve; AddExpGained clamps it to 100.
        /// </summary>
        public CDouble Level = 0;
        /// <summary>
        /// Scales every stat through RankMulti and is passed on to enemy loot.
        /// </summary>
        public CDouble Rank = 1;
        /// <summary>
        /// One entry per class the player has used; SetCurrentClass checks requirements against the
        /// levels stored here.
        /// </summary>
        public List<AdvBattleClass> Classes = new List<AdvBattleClass>();
        /// <summary>
        /// Skill objects the character owns; Init looks up each type in SetActiveSkills and
        /// SetPassiveSkills here, so every set type must have a matching learned skill.
        /// </summary>
        public List<AdvBattleSkill> LearnedSkills = new List<AdvBattleSkill>();
        /// <summary>
        /// Skill types that are persisted under key "h"; ActiveSkills holds the matching live
        /// objects that SetSkill cycles through.
        /// </summary>
        public List<BattleSkills> SetActiveSkills = new List<BattleSkills>();

        public List<BattleSkills> SetPassiveSkills = new List<BattleSkills>();

        /// <summary>
        /// DeathCount, EnemiesDefeated and MaxDamageOneHit are serialized under keys "j", "k" and
        /// "l"; MaxDamageOneHit is raised in AttackEnemy whenever a single hit beats it.
        /// </summary>
        public CDouble DeathCount = 0;
        public CDouble EnemiesDefeated = 0;
        public CDouble MaxDamageOneHit = 0;

        /// <summary>
        /// Screen position of the character; Init resets it to 110/150 and AttackEnemy draws damage
        /// text 50 above the target's TopPos.
        /// </summary>
        public int LeftPos;
        public int TopPos;

        /// <summary>
        /// Built by Init from SetActiveSkills when empty; enemy types also get their signature
        /// skill appended here in Init.
        /// </summary>
        public List<AdvBattleSkill> ActiveSkills = new List<AdvBattleSkill>();
        public List<AdvBattleSkill> PassiveSkills = new List<AdvBattleSkill>();

        public AdvBattleSkill CurrentSkill;
        /// <summary>
        /// Position of the next skill SetSkill takes from ActiveSkills; it wraps to 0 once it
        /// passes the end.
        /// </summary>
        private int CurrentSkillIndex;
        public Texture2D Image;

        // Experience
        public CDouble Experience = 0;

        /// <summary>
        /// Set by SetExpNeeded from Level; AddExpGained and CheckLevel subtract it from Experience
        /// on each level-up.
        /// </summary>
        public CDouble ExpToNextLevel = 0;

        // Loot
        public AdvEnemyLoot Loot = new AdvEnemyLoot();

        // Attack timer
        public CDouble BaseAttackTime = 3000;

        /// <summary>
        /// Milliseconds the current skill needs before it fires, set by SetSkill as the skill's
        /// multiplier times BaseAttackTime.
        /// </summary>
        public CDouble AttackTime = 3000;
        /// <summary>
        /// Milliseconds accumulated toward AttackTime by UpdateDuration, reset to 0 when the attack
        /// fires.
        /// </summary>
        public CDouble AttackProgress = 0;
        /// <summary>
        /// Base pause after an attack; the actual pause is the skill's DelayMultiplier times this
        /// value.
        /// </summary>
        public CDouble BaseAttackDelay = 1000;
        /// <summary>
        /// Counts down in UpdateDuration; while it is above zero the attack timer does not advance.
        /// </summary>
        public CDouble AfterAttackDelay = 0;
        /// <summary>
        /// Holds the starting value of AfterAttackDelay so GetAttacktimePercent can show how much
        /// of the pause remains.
        /// </summary>
        public CDouble TotalAttackDelay = 0;

        // Base
        public AdvBattleStats BaseStats = new AdvBattleStats();

        /// <summary>
        /// Only the Player branch of Init fills this; other types keep it as first created.
        /// </summary>
        public AdvBattleStats ClassStats = new AdvBattleStats();
        /// <summary>
        /// Rebuilt from scratch by InitEquipStats, so it must be recomputed after any change to
        /// Equips.
        /// </summary>
        public AdvBattleStats EquipStats = new AdvBattleStats();

        /// <summary>
        /// Buffs and DeBuffs are added flat and unscaled in the stat getters, and only when
        /// withBuffs is true.
        /// </summary>
        public List<AdvBattleMod> Buffs = new List<AdvBattleMod>();
        public List<AdvBattleMod> DeBuffs = new List<AdvBattleMod>();

        // Current
        public CDouble HP = 0;

        /// <summary>
        /// Advanced by UpdateDuration on each tick that does not end in an attack or during
        /// revival.
        /// </summary>
        public BattleAnim CurrentAnim = new BattleAnim();

        // Revive
        public CDouble ReviveTime = 0;

        /// <summary>
        /// Holds only equipped items; each keeps its slot in EquippedSlot, and SetEquip keeps at
        /// most one item per slot.
        /// </summary>
        public List<AdvEquip> Equips = new List<AdvEquip>();

        // Dungeon battle stats
        public CDouble DamageDone = 0;

        /// <summary>
        /// DamageDone and DamageReceived are raised in AttackEnemy on the attacker and the target;
        /// unlike the lifetime counters, Serialize does not write them.
        /// </summary>
        public CDouble DamageReceived = 0;

        /// <summary>
        /// With the default Type and Level 0, every Level-based base stat comes out as zero.
        /// </summary>
        public AdvBattleCharacter()
        {
            Init();
        }

        /// <summary>
        /// Type and Level must be set before Init because Init's stat table and loot depend on
        /// both.
        /// </summary>
        public AdvBattleCharacter(AdvCharacterType type, CDouble level)
        {
            Type = type;
            Level = level;
            Init();
        }

        /// <summary>
        /// Deserialize calls Init itself at its end, so this constructor ends with a fully built
        /// character unless the string is empty.
        /// </summary>
        public AdvBattleCharacter(string base64String)
        {
            Deserialize(base64String);
        }

        public override string ToString()
        {
            return $"{Type}, level {Level.GuiText}";
        }

        /// <summary>
        /// Writes each persisted field under a one-letter key; Deserialize reads back with the same
        /// keys, so a key must change in both places together. Battle timers, HP, buffs and stat
        /// layers are not written because Init rebuilds them.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            Conv.AppendValue(sb, "a", (int) Type);
            Conv.AppendValue(sb, "b", Level.Serialize());
            Conv.AppendValue(sb, "c", Experience.Serialize());
            Conv.AppendValue(sb, "d", Rank.Serialize());
            Conv.AppendValue(sb, "e", (int) CurrentClassType);
            Conv.AppendList(sb, Classes, "f");
            // Active and passive skills are merged into the learned list so that, after loading,
            // Init can find every type listed under "h" and "i" among LearnedSkills.
            Conv.AppendList(sb, LearnedSkills.Union(ActiveSkills).Union(PassiveSkills), "g");
            // Only the skill types are stored for the active and passive sets; Init turns them
            // back into objects.
            Conv.AppendList(sb, ActiveSkills.Select(x => x.Type), "h");
            Conv.AppendList(sb, PassiveSkills.Select(x => x.Type), "i");
            Conv.AppendValue(sb, "j", DeathCount.Serialize());
            Conv.AppendValue(sb, "k", EnemiesDefeated.Serialize());
            Conv.AppendValue(sb, "l", MaxDamageOneHit.Serialize());
            Conv.AppendList(sb, Equips, "m");
            return Conv.ToBase64(sb.ToString(), "MVBattleStats");
        }

        /// <summary>
        /// Replaces the lists wholesale rather than appending, then runs Init so derived stats,
        /// skills and HP match the loaded level, rank and class.
        /// </summary>
        public void Deserialize(string base64String)
        {
            // An empty string logs an error and returns before Init, leaving the character with
            // its field defaults.
            if (String.IsNullOrEmpty(base64String))
            {
                Log.Error(@"MVBattleStats.FromString with empty value!");
                return;
            }

            var parts = Conv.StringPartsFromBase64(base64String, "MVBattleStats");

            Type = (AdvCharacterType)Conv.getIntFromParts(parts, "a");
            Level = Conv.getCDoubleFromParts(parts, "b");
            Experience = Conv.getCDoubleFromParts(parts, "c");
            Rank = Conv.getCDoubleFromParts(parts, "d");
            CurrentClassType = (AdvClasses) Conv.getIntFromParts(parts, "e");

            Classes = new List<AdvBattleClass>();
            // Splitting an empty part yields a single empty string, and a trailing separator
            // yields one too; both are skipped by the IsNullOrEmpty checks below.
            var classStrings = Conv.getStringFromParts(parts, "f").Split('&');
            foreach (var s in classStrings)
            {
                if(!String.IsNullOrEmpty(s)) Classes.Add(new AdvBattleClass(s));
            }
            
            LearnedSkills = new List<AdvBattleSkill>();
            var skillStrings = Conv.getStringFromParts(parts, "g").Split('&');
            foreach (var s in skillStrings)
            {
                if(!String.IsNullOrEmpty(s)) LearnedSkills.Add(new AdvBattleSkill(s));
            }
            
            // SetActiveSkills
            SetActiveSkills = new List<BattleSkills>();
            var setActiveStrings = Conv.getStringFromParts(parts, "h").Split('&');
            foreach (var s in setActiveStrings)
            {
                if(!String.IsNullOrEmpty(s)) SetActiveSkills.Add((BattleSkills) Conv.StringToInt(s));
            }
            
            // SetPassiveSkills
            SetPassiveSkills = new List<BattleSkills>();
            var setPassiveStrings = Conv.getStringFromParts(parts, "i").Split('&');
            foreach (var s in setPassiveStrings)
            {
                if(!String.IsNullOrEmpty(s)) SetPassiveSkills.Add((BattleSkills) Conv.StringToInt(s));
            }
            
            DeathCount = Conv.getCDoubleFromParts(parts, "j");
            EnemiesDefeated = Conv.getCDoubleFromParts(parts, "k");
            MaxDamageOneHit = Conv.getCDoubleFromParts(parts, "l");

            var equipStrings = Conv.getStringFromParts(parts, "m").Split('&');
            Equips = new List<AdvEquip>();
            foreach (var s in equipStrings)
            {
                if(!String.IsNullOrEmpty(s)) Equips.Add(new AdvEquip(s));
            }

            // ActiveSkills and PassiveSkills are still empty here, so Init rebuilds them from the
            // loaded type lists.
            Init();
        }

        public string Name => Conv.SpaceBeforeUppercase(Type.ToString());

        /// <summary>
        /// Uses the stat getters without buffs, so the text shows rank-scaled base, class and
        /// equipment totals only.
        /// </summary>
        public string Description =>
            $"{Name}, HP: {MaxHp().GuiText}, Attack: {Attack().GuiText}, Defense: {Defense().GuiText}, Magic Attack: {MagicAttack().GuiText}, Magic Defense: {MagicDefense().GuiText}";

        public string CurrentSkillName
        {
            get
            {
                // Revival takes priority over any skill, and the text shows the remaining time.
                if (ReviveTime > 0) return $"Recovering\n{Conv.MsToGuiText(ReviveTime)}";
                // CurrentSkill is null from the moment AttackEnemy clears it until UpdateDuration
                // picks the next skill after the pause.
                if(CurrentSkill == null) return "Delay";
                return CurrentSkill.Name;
            }
        }

        public string CurrentSkillDescription
        {
            get
            {
                if (CurrentSkill == null) return "After attack delay. Each skill has a delay after an attack.";
                return CurrentSkill.Description;
            }
        }

        /// <summary>
        /// Clearing the slot first keeps one item per slot; for hand slots RemoveEquip also drops a
        /// BothHanded item.
        /// </summary>
        public void SetEquip(AdvEquip equip, AdvEquipSlot position)
        {
            RemoveEquip(position);
            equip.EquippedSlot = position;
            Equips.Add(equip);
            InitEquipStats();
        }

        public void RemoveEquip(AdvEquipSlot slot)
        {
            // A main-hand or off-hand item cannot sit beside a two-handed item, so the two-handed
            // one is removed through a recursive call.
            if (slot == AdvEquipSlot.MainHand || slot == AdvEquipSlot.OffHand)
            {
                RemoveEquip(AdvEquipSlot.BothHanded);
            }
            // Only the first item in the slot is removed; SetEquip's removal step keeps that the
            // only one.
            var currentEquip = Equips.FirstOrDefault(x => x.EquippedSlot == slot);
            if (currentEquip != null)
            {
                currentEquip.EquippedSlot = AdvEquipSlot.None;
                Equips.Remove(currentEquip);
            }

            InitEquipStats();
        }

        /// <summary>
        /// Matches by EquipId rather than by reference, and clears the slot both on the given
        /// object and on the stored one.
        /// </summary>
        public void RemoveEquip(AdvEquip equip)
        {
            equip.EquippedSlot = AdvEquipSlot.None;
            var currentEquip = Equips.FirstOrDefault(x => x.EquipId == equip.EquipId);
            if (currentEquip != null)
            {
                currentEquip.EquippedSlot = AdvEquipSlot.None;
                Equips.Remove(currentEquip);
            }

            InitEquipStats();
        }

        /// <summary>
        /// Never returns null: an empty slot gives a new placeholder with only Slot set, and that
        /// placeholder is not added to Equips.
        /// </summary>
        public AdvEquip GetEquip(AdvEquipSlot slot)
        {
            var currentEquip = Equips.FirstOrDefault(e => e.EquippedSlot == slot);
            if (currentEquip == null) return new AdvEquip() { Slot = slot };
            return currentEquip;
        }

        /// <summary>
        /// Summing into a new AdvBattleStats means removed gear stops counting; every method that
        /// changes Equips calls this.
        /// </summary>
        public void InitEquipStats()
        {
            EquipStats = new AdvBattleStats();
            foreach (var equip in Equips)
            {
                EquipStats.MaxHp += equip.Stats.MaxHp;
                EquipStats.HP += equip.Stats.HP;
                EquipStats.Attack += equip.Stats.Attack;
                EquipStats.Defense += equip.Stats.Defense;
                EquipStats.Int += equip.Stats.Int;
                EquipStats.Res += equip.Stats.Res;
                EquipStats.Hit += equip.Stats.Hit;
                EquipStats.Speed += equip.Stats.Speed;
                EquipStats.WaterAttack += equip.Stats.WaterAttack;
                EquipStats.FireAttack += equip.Stats.FireAttack;
                EquipStats.WindAttack += equip.Stats.WindAttack;
                EquipStats.EarthAttack += equip.Stats.EarthAttack;
                EquipStats.LightAttack += equip.Stats.LightAttack;
                EquipStats.DarkAttack += equip.Stats.DarkAttack;
                EquipStats.PhysicalResistance += equip.Stats.PhysicalResistance;
                EquipStats.MagicResistance += equip.Stats.MagicResistance;
                EquipStats.WaterResistance += equip.Stats.WaterResistance;
                EquipStats.FireResistance += equip.Stats.FireResistance;
                EquipStats.WindResistance += equip.Stats.WindResistance;
                EquipStats.EarthResistance += equip.Stats.EarthResistance;
                EquipStats.LightResistance += equip.Stats.LightResistance;
                EquipStats.DarkResistance += equip.Stats.DarkResistance;
            }
        }

        /// <summary>
        /// Rank 1 gives 0.8 + 1/5 = 1.0, so stats are unscaled; rank 5 gives 0.8 + 5/5 = 1.8.
        /// </summary>
        private CDouble RankMulti => (CDouble) 0.8 + Rank / 5;

        /// <summary>
        /// Rank scaling applies only to the base, class and equipment sum; buffs and debuffs are
        /// added after it. Debuffs are added, not subtracted, so a debuff lowers the stat only when
        /// its value is negative. With a total of 300 at rank 1, a +50 buff and a -20 debuff give
        /// 330.
        /// </summary>
        public CDouble MaxHp(bool withBuffs = false)
        {
            var value = BaseStats.MaxHp + ClassStats.MaxHp + EquipStats.MaxHp;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.MaxHp;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.MaxHp;
                }
            }

            return value;
        }

        /// <summary>
        /// Same shape as MaxHp: (base + class + equip) times RankMulti, then flat buffs and debuffs
        /// when withBuffs is true.
        /// </summary>
        public CDouble Hit(bool withBuffs = false)
        {
            var value = BaseStats.Hit + ClassStats.Hit + EquipStats.Hit;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.Hit;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.Hit;
                }
            }

            return value;
        }

        public CDouble Speed(bool withBuffs = false)
        {
            var value = BaseStats.Speed + ClassStats.Speed + EquipStats.Speed;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.Speed;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.Speed;
                }
            }

            return value;
        }

        /// <summary>
        /// With base 40, class 8 and equipment 12 at rank 1, the result is 60; a +10 buff and a -5
        /// debuff raise it to 65 when withBuffs is true.
        /// </summary>
        public CDouble Attack(bool withBuffs = false)
        {
            var value = BaseStats.Attack + ClassStats.Attack + EquipStats.Attack;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.Attack;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.Attack;
                }
            }

            return value;
        }

        public CDouble Defense(bool withBuffs = false)
        {
            var value = BaseStats.Defense + ClassStats.Defense + EquipStats.Defense;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.Defense;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.Defense;
                }
            }

            return value;
        }

        /// <summary>
        /// Reads the Int field of each layer, so Int holds magic attack throughout.
        /// </summary>
        public CDouble MagicAttack(bool withBuffs = false)
        {
            var value = BaseStats.Int + ClassStats.Int + EquipStats.Int;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.Int;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.Int;
                }
            }

            return value;
        }

        /// <summary>
        /// Reads the Res field of each layer, so Res holds magic defense throughout.
        /// </summary>
        public CDouble MagicDefense(bool withBuffs = false)
        {
            var value = BaseStats.Res + ClassStats.Res + EquipStats.Res;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.Res;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.Res;
                }
            }

            return value;
        }

        /// <summary>
        /// The elemental attacks follow the same layering; only ClassStats varies with the player's
        /// class, through the class's value functions.
        /// </summary>
        public CDouble WaterAttack(bool withBuffs = false)
        {
            var value = BaseStats.WaterAttack + ClassStats.WaterAttack + EquipStats.WaterAttack;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.WaterAttack;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.WaterAttack;
                }
            }

            return value;
        }

        public CDouble FireAttack(bool withBuffs = false)
        {
            var value = BaseStats.FireAttack + ClassStats.FireAttack + EquipStats.FireAttack;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.FireAttack;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.FireAttack;
                }
            }

            return value;
        }

        public CDouble WindAttack(bool withBuffs = false)
        {
            var value = BaseStats.WindAttack + ClassStats.WindAttack + EquipStats.WindAttack;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.WindAttack;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.WindAttack;
                }
            }

            return value;
        }

        public CDouble EarthAttack(bool withBuffs = false)
        {
            var value = BaseStats.EarthAttack + ClassStats.EarthAttack + EquipStats.EarthAttack;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.EarthAttack;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.EarthAttack;
                }
            }

            return value;
        }

        public CDouble LightAttack(bool withBuffs = false)
        {
            var value = BaseStats.LightAttack + ClassStats.LightAttack + EquipStats.LightAttack;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.LightAttack;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.LightAttack;
                }
            }

            return value;
        }

        public CDouble DarkAttack(bool withBuffs = false)
        {
            var value = BaseStats.DarkAttack + ClassStats.DarkAttack + EquipStats.DarkAttack;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.DarkAttack;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.DarkAttack;
                }
            }

            return value;
        }

        /// <summary>
        /// Resistances are also scaled by RankMulti, just like the attack stats.
        /// </summary>
        public CDouble PhysicalResistance(bool withBuffs = false)
        {
            var value = BaseStats.PhysicalResistance + ClassStats.PhysicalResistance +
                        EquipStats.PhysicalResistance;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.PhysicalResistance;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.PhysicalResistance;
                }
            }

            return value;
        }

        public CDouble MagicResistance(bool withBuffs = false)
        {
            var value = BaseStats.MagicResistance + ClassStats.MagicResistance + EquipStats.MagicResistance;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.MagicResistance;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.MagicResistance;
                }
            }

            return value;
        }

        public CDouble WaterResistance(bool withBuffs = false)
        {
            var value = BaseStats.WaterResistance + ClassStats.WaterResistance + EquipStats.WaterResistance;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.WaterResistance;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.WaterResistance;
                }
            }

            return value;
        }

        public CDouble FireResistance(bool withBuffs = false)
        {
            var value = BaseStats.FireResistance + ClassStats.FireResistance + EquipStats.FireResistance;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.FireResistance;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.FireResistance;
                }
            }

            return value;
        }

        public CDouble WindResistance(bool withBuffs = false)
        {
            var value = BaseStats.WindResistance + ClassStats.WindResistance + EquipStats.WindResistance;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.WindResistance;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.WindResistance;
                }
            }

            return value;
        }

        public CDouble EarthResistance(bool withBuffs = false)
        {
            var value = BaseStats.EarthResistance + ClassStats.EarthResistance + EquipStats.EarthResistance;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.EarthResistance;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.EarthResistance;
                }
            }

            return value;
        }

        public CDouble LightResistance(bool withBuffs = false)
        {
            var value = BaseStats.LightResistance + ClassStats.LightResistance + EquipStats.LightResistance;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.LightResistance;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.LightResistance;
                }
            }

            return value;
        }

        public CDouble DarkResistance(bool withBuffs = false)
        {
            var value = BaseStats.DarkResistance + ClassStats.DarkResistance + EquipStats.DarkResistance;
            value *= RankMulti;
            if (withBuffs)
            {
                foreach (var x in Buffs)
                {
                    value += x.DarkResistance;
                }

                foreach (var x in DeBuffs)
                {
                    value += x.DarkResistance;
                }
            }

            return value;
        }

        /// <summary>
        /// Order matters: equipment totals first, then skills, then the per-type base stats, then
        /// class stats derived from those base stats, and last HP from the full MaxHp. Because it
        /// ends by setting HP to the buffed maximum, every call refills HP, including level-ups and
        /// class changes.
        /// </summary>
        public void Init()
        {
            LeftPos = 110;
            TopPos = 150;
            InitEquipStats();

            // Every character knows at least BasicAttack, which keeps the lookups below and
            // SetSkill supplied with a skill.
            if (LearnedSkills.Count == 0)
            {
                LearnedSkills = new List<AdvBattleSkill> {new AdvBattleSkill(BattleSkills.BasicAttack)};
            }

            if (SetActiveSkills.Count == 0)
            {
                SetActiveSkills.Add(BattleSkills.BasicAttack);
            }

            // Rebuilt only when empty, so live skill objects survive repeated Init calls; First
            // throws if a set type has no learned skill.
            if (ActiveSkills.Count == 0)
            {
                foreach (var type in SetActiveSkills)
                {
                    var skill = LearnedSkills.First(x => x.Type == type);
                    ActiveSkills.Add(skill);
                }
            }

            if (PassiveSkills.Count == 0)
            {
                foreach (var type in SetPassiveSkills)
                {
                    var skill = LearnedSkills.First(x => x.Type == type);
                    PassiveSkills.Add(skill);
                }
            }

            // Reset to empty loot, which players keep; the enemy cases below replace it.
            Loot = new AdvEnemyLoot();

            // Loads an image named after the type and falls back to the default image when no such
            // resource exists.
            Image = (Texture2D) Resources.Load("Gui/mv/enemies/" + Type, typeof(Texture2D));
            if (Image == null)
                Image = (Texture2D) Resources.Load("Gui/mv/enemies/defaultImage", typeof(Texture2D));

            switch (Type)
            {
                case AdvCharacterType.Player:
                    // Base stats grow linearly with Level; a level 10 player gets 300 MaxHp and 40
                    // in each other listed stat.
                    BaseStats.MaxHp = Level * 30;
                    BaseStats.Attack = Level * 4;
                    BaseStats.Int = Level * 4;
                    BaseStats.Defense = Level * 4;
                    BaseStats.Res = Level * 4;
                    BaseStats.Hit = Level * 4;
                    BaseStats.Speed = Level * 4;


                    break;

                case AdvCharacterType.Slime:
                    BaseStats.MaxHp = Level * 20;
                    BaseStats.Attack = Level * 3;
                    BaseStats.Int = Level * 3;
                    BaseStats.Defense = Level * 2;
                    BaseStats.Res = Level * 7;
                    BaseStats.Hit = Level * 5;
                    BaseStats.Speed = Level * 2;
                    BaseStats.WaterAttack = Level * 2;

                    ActiveSkills.Add(new AdvBattleSkill(BattleSkills.WaterPunch) {AutoUsePercent = 60});

                    // Loot experience also scales with Level: a level 4 slime gives 12, which
                    // AttackEnemy grants to its killer.
                    Loot = new AdvEnemyLoot(Level * 3, AdvCharacterType.Slime, 1, Qualities.F, Rank);
                    // Drop chances are percentages compared against a roll from 0 to 100 in
                    // AttackEnemy, so 30 is about a 30% chance and 0.1 about one in a thousand.
                    Loot.AddItemDrop(AdvItems.StickyFluid, 30, 1);
                    break;

                case AdvCharacterType.Imp:
                    BaseStats.MaxHp = Level * 30;
                    BaseStats.Attack = Level * 2;
                    BaseStats.Int = Level * 5;
                    BaseStats.Defense = Level * 7;
                    BaseStats.Res = Level * 3;
                    BaseStats.Hit = Level * 4;
                    BaseStats.Speed = Level * 3;
                    BaseStats.FireAttack = Level * 2;

                    ActiveSkills.Add(new AdvBattleSkill(BattleSkills.FireBall) {AutoUsePercent = 60});

                    Loot = new AdvEnemyLoot(Level * 4, AdvCharacterType.Imp, 1, Qualities.F, Rank);
                    Loot.AddEquipDrop(AdvEquips.IronWand, 0.1, 1);
                    Loot.AddEquipDrop(AdvEquips.MagicBook, 0.1, 1);
                    Loot.AddEquipDrop(AdvEquips.IronWand, 0.1, 1);
                    break;

                case AdvCharacterType.Goblin:
                    BaseStats.MaxHp = Level * 35;
                    BaseStats.Attack = Level * 5;
                    BaseStats.Int = Level * 2;
                    BaseStats.Defense = Level * 4;
                    BaseStats.Res = Level * 3;
                    BaseStats.Hit = Level * 4;
                    BaseStats.Speed = Level * 5;


                    ActiveSkills.Add(new AdvBattleSkill(BattleSkills.PoisonAttack) {AutoUsePercent = 60});

                    Loot = new AdvEnemyLoot(Level * 5, AdvCharacterType.Goblin, 1, Qualities.F, Rank);
                    Loot.AddEquipDrop(AdvEquips.IronRing, 0.1, 1);
                    Loot.AddEquipDrop(AdvEquips.IronNecklace, 0.1, 1);
                    Loot.AddEquipDrop(AdvEquips.IronDagger, 0.1, 1);
                    Loot.AddEquipDrop(AdvEquips.IronKnuckles, 0.1, 1);
                    break;
            }

            if (Type == AdvCharacterType.Player)
            {
                // A player with no class is given Newbie, and a class missing from Classes is
                // created, initialized and added, so CurrentClass is never null for a player after
                // Init.
                if (CurrentClassType == AdvClasses.None) CurrentClassType = AdvClasses.Newbie;
                CurrentClass = Classes.FirstOrDefault(x => x.Type == CurrentClassType);
                if (CurrentClass == null)
                {
                    CurrentClass = new AdvBattleClass {Type = CurrentClassType};
                    CurrentClass.Init();
                    Classes.Add(CurrentClass);
                }

                ClassStats = new AdvBattleStats();
                // Storing multi times base minus base makes base plus class equal multi times
                // base: with base MaxHp 300 and a 1.2 multiplier, ClassStats gets 60 and the sum
                // is 360 before rank scaling.
                ClassStats.MaxHp = CurrentClass.MaxHPMulti * BaseStats.MaxHp - BaseStats.MaxHp;
                ClassStats.Attack = CurrentClass.AttackMulti * BaseStats.Attack - BaseStats.Attack;
                ClassStats.Defense = CurrentClass.DefenseMulti * BaseStats.Defense - BaseStats.Defense;
                ClassStats.Int = CurrentClass.MagicAttackMulti * BaseStats.Int - BaseStats.Int;
                ClassStats.Res = CurrentClass.MagicDefenseMulti * BaseStats.Res - BaseStats.Res;
                ClassStats.Hit = CurrentClass.HitMulti * BaseStats.Hit - BaseStats.Hit;
                ClassStats.Speed = CurrentClass.SpeedMulti * BaseStats.Speed - BaseStats.Speed;

                // Elemental attack bonuses are computed by the class from the physical and magic
                // base values.
                ClassStats.WaterAttack = CurrentClass.WaterAttackValue(BaseStats.Attack, BaseStats.Int);
                ClassStats.FireAttack = CurrentClass.FireAttackValue(BaseStats.Attack, BaseStats.Int);
                ClassStats.WindAttack = CurrentClass.WindAttackkValue(BaseStats.Attack, BaseStats.Int);
                ClassStats.EarthAttack = CurrentClass.EarthAttackValue(BaseStats.Attack, BaseStats.Int);
                ClassStats.LightAttack = CurrentClass.LightAttackValue(BaseStats.Attack, BaseStats.Int);
                ClassStats.DarkAttack = CurrentClass.DarkAttackValue(BaseStats.Attack, BaseStats.Int);

                ClassStats.PhysicalResistance = CurrentClass.PhysicalResistance;
                ClassStats.MagicResistance = CurrentClass.MagicResistance;

                ClassStats.WaterResistance = CurrentClass.WaterResistance;
                ClassStats.FireResistance = CurrentClass.FireResistance;
                ClassStats.WindResistance = CurrentClass.WindResistance;
                ClassStats.EarthResistance = CurrentClass.EarthResistance;
                ClassStats.LightResistance = CurrentClass.LightResistance;
                ClassStats.DarkResistance = CurrentClass.DarkResistance;
            }


            // Taken with buffs, so HP can start above the unbuffed maximum while buffs are active.
            HP = MaxHp(true);
            SetExpNeeded();
        }

        /// <summary>
        /// Every requirement must have a matching class in Classes at or above the required level;
        /// on failure nothing changes and false is returned. The given object itself is not stored:
        /// Init looks the class up by type in Classes or creates a fresh one.
        /// </summary>
        public bool SetCurrentClass(AdvBattleClass newClass)
        {
            var check = true;
            foreach (var requirement in newClass.Requirements)
            {
                var currentClass = Classes.FirstOrDefault(x => x.Type == requirement.Type);
                if (currentClass == null || currentClass.Level < requirement.Level)
                {
                    check = false;
                    break;
                }
            }

            if (!check) return false;

            CurrentClassType = newClass.Type;
            Init();
            return true;
        }

        /// <summary>
        /// Level 1 needs 10 + 1*40 = 50, level 2 needs 10 + 4*40 = 170, and level 3 needs 370. At
        /// level 100 the requirement becomes double.MaxValue, so the level-up loops stop there.
        /// </summary>
        private void SetExpNeeded()
        {
            ExpToNextLevel = 10 + Math.Pow(Level.Double, 2) * 40;
            ExpToNextLevel.Round();
            if (Level == 100) ExpToNextLevel = double.MaxValue;
        }

        /// <summary>
        /// Adds the experience, then takes off one requirement per level while enough remains. For
        /// example, 40 at level 1 plus 200 gives 240: minus 50 for level 2 leaves 190, minus 170
        /// for level 3 leaves 20, which is below 370. The message is built only when a level was
        /// gained, and Init then rebuilds stats and refills HP.
        /// </summary>
        public string AddExpGained(CDouble experience)
        {
            var addStr = "";
            Experience += experience;
            var levelIncreased = (CDouble) 0;
            // The requirement is refreshed before the loop so it matches the current Level even if
            // Level was changed directly.
            SetExpNeeded();
            Experience.Round();
            while (Experience >= ExpToNextLevel)
            {
                Experience -= ExpToNextLevel;
                Level++;
                levelIncreased++;
                SetExpNeeded();
            }

            if (Level > 100) Level = 100;
            if (levelIncreased > 0)
            {
                addStr += $" Level increased to {Level.GuiText}!\n";
                Init();
            }

            if (CurrentClass != null)
            {
                // The current class receives the full amount gained, not the remainder left after
                // levelling, and its message is appended.
                addStr += CurrentClass.AddExpGained(experience);
            }

            return addStr;
        }

        /// <summary>
        /// Runs the same level-up loop as AddExpGained but calls neither Init nor the class, so
        /// stats and HP keep their old values until Init runs.
        /// </summary>
        public void CheckLevel()
        {
            while (Experience >= ExpToNextLevel)
            {
                Experience -= ExpToNextLevel;
                Level++;
                SetExpNeeded();
            }
        }

        /// <summary>
        /// Returns a 0 to 1 fill value for one bar that has three phases. During revival it is 1
        /// minus the remaining time over 60000 ms, so 15000 ms left gives 0.75. During the pause
        /// after an attack it is remaining over total delay. Otherwise it is attack progress over
        /// AttackTime, or 0 when AttackTime is zero.
        /// </summary>
        public double GetAttacktimePercent()
        {
            if (ReviveTime > 0)
                return 1 - (ReviveTime.Double / 60000);
            if (AfterAttackDelay > 0 && TotalAttackDelay > 0)
                return AfterAttackDelay.Double / TotalAttackDelay.Double;
            return AttackTime == 0 ? 0d : AttackProgress.Double / AttackTime.Double;
        }

        /// <summary>
        /// Compares against the buffed maximum, so the result can exceed 1 if buffs expire and HP
        /// has not been lowered; a zero maximum returns 0 to avoid division by zero.
        /// </summary>
        public double GetHPPercent()
        {
            return MaxHp(true) == 0 ? 0 : HP.Double / MaxHp(true).Double;
        }

        // Returns whether the enemy died
        public bool AttackEnemy(Data.GameState state, Adventure adventure, AdvBattleCharacter enemy)
        {
            // CurrentSkill must be set, which UpdateDuration makes sure of before it returns true;
            // damage is rounded before it is recorded or applied.
            var dmg = CurrentSkill.CalculateDamage(this, enemy).Rounded;
            DamageDone += dmg;
            if (dmg > MaxDamageOneHit) MaxDamageOneHit = dmg;
            var dText = new BattleAnim();
            dText.SetStartPos(enemy.LeftPos, enemy.TopPos - 50);
            // The damage text is added to the adventure's list, which the adventure presumably
            // animates outside this class.
            dText.Start(
                100,
                20, 4, 0, 500f,
                $"-{dmg.GuiText}");
            adventure.DamageTexts.Add(dText);
            enemy.HP -= dmg;
            enemy.DamageReceived += dmg;
            Log.Info($"{Name} attacked {enemy.Name} with {CurrentSkill.Name} for {dmg.GuiText} damage.");
            // Clearing the skill makes UpdateDuration choose the next one once the pause after
            // this attack has run out.
            CurrentSkill = null;

            if (enemy.HP <= 0)
            {
                Log.Info($"{enemy.Name} died!");
                // Experience and loot are granted only for enemies, not for players or the enum's
                // zero value.
                if (enemy.Type != AdvCharacterType.Player && enemy.Type != 0)
                {
                    var loot = enemy.Loot;
                    AddExpGained(loot.Experience);
                    Log.Info($"{Name} received {loot.Experience.GuiText} experience.");
                    foreach (var x in loot.EquipDrops)
                    {
                        // Each equipment drop rolls on its own, so several items can drop from one
                        // kill; a roll at or below Chance succeeds.
                        if ((CDouble)(double)UnityEngine.Random.Range(0f, 100f) <= x.Chance)
                        {
                            x.Element.AutoGenerate(state);
                        }
                    }

                    // The core roll only logs a message here; nothing is added to the state.
                    if ((CDouble)(double)UnityEngine.Random.Range(0f, 100f) <= loot.Core.Chance)
                    {
                        Log.Info("You found a " + loot.Core.ToString() + ".");
                    }
                }

                return true;
            }


            return false;
        }

        /// <summary>
        /// Advances one tick of ms milliseconds and returns true only on the tick when an attack is
        /// ready, after which the caller should call AttackEnemy. A reviving character does nothing
        /// else, and its HP is restored to the unbuffed maximum when the countdown reaches zero.
        /// </summary>
        public bool UpdateDuration(CDouble ms)
        {
            if (ReviveTime > 0)
            {
                ReviveTime -= ms;
                if (ReviveTime <= 0)
                {
                    HP = MaxHp();
                }

                return false;
            }

            if (AfterAttackDelay > 0)
                AfterAttackDelay -= ms;
            // Not an else branch: a pause that reaches zero this tick lets the attack timer start
            // on the same tick.
            if (AfterAttackDelay <= 0)
            {
                // Picking the skill here sets AttackTime before progress is compared against it.
                if (CurrentSkill == null) SetSkill();

                AttackProgress += ms;
                // With AttackTime 3000 and 100 ms ticks, the attack fires on the 30th tick; any
                // time past the threshold is dropped when progress resets to 0.
                if (AttackProgress >= AttackTime)
                {
                    AttackProgress = 0;
                    // A skill with DelayMultiplier 2 pauses 2 * 1000 = 2000 ms before the next
                    // skill is chosen.
                    AfterAttackDelay = CurrentSkill.DelayMultiplier * BaseAttackDelay;
                    TotalAttackDelay = AfterAttackDelay;
                    return true;
                }
            }

            CurrentAnim.Update(ms);

            return false;
        }

        /// <summary>
        /// With no argument, takes skills from ActiveSkills in turn: with two skills, the index
        /// goes 0, 1, then wraps back to 0. ActiveSkills must not be empty, which Init arranges
        /// with BasicAttack. A skill with multiplier 1.5 gets 1.5 * 3000 = 4500 ms of AttackTime.
        /// </summary>
        public void SetSkill(AdvBattleSkill skill = null)
        {
            if (skill == null)
            {
                if (CurrentSkillIndex > ActiveSkills.Count - 1)
                    CurrentSkillIndex = 0;
                skill = ActiveSkills[CurrentSkillIndex];
                CurrentSkillIndex++;
            }

            CurrentSkill = skill;
            AttackTime = skill.AttackTimeMultiplier * BaseAttackTime;
        }
    }
}
