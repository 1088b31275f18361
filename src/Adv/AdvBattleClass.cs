/*
 * Defines adventure battle classes. Each class type gets fixed base stat percentages, elemental
 * modifiers, prerequisite classes with required levels and up to five skills unlocked at set
 * levels, all assigned by Init from Type. Only Type, Level, Experience and Tier are persisted.
 * Deserialize restores those four and calls Init to rebuild everything else, including the display
 * texts and the experience threshold. AddExpGained spends experience on as many levels as it
 * covers, caps Level at 100 and reruns Init so texts and skills follow the new level.
 * AvailableSkills matches the class and its direct prerequisites against a player's own class
 * instances to list unlocked skills, and InitAllClasses fills a static catalogue with one level-0
 * instance per type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Adv
{
    /// <summary>
    /// Init writes stat fields such as MaxHp, Attack, Int, Res and the element attack and
    /// resistance values, which are inherited from AdvBattleStats. Here they hold percentages that
    /// Level then scales.
    /// </summary>
    public class AdvBattleClass : AdvBattleStats, Serializer
    {
        /// <summary>
        /// Catalogue of every class type except None, each at Level 0. InitAllClasses replaces it
        /// as a whole, and it stays empty until that method runs.
        /// </summary>
        public static List<AdvBattleClass> AllClasses = new List<AdvBattleClass>();

        /// <summary>
        /// Decides every stat, requirement and skill that Init assigns. It is persisted as its
        /// integer value under key "a".
        /// </summary>
        public AdvClasses Type;
        /// <summary>
        /// Each level adds 1% of each base stat value to the multipliers below. AddExpGained caps
        /// it at 100. On requirement entries it holds the required level instead.
        /// </summary>
        public CDouble Level = 0;
        /// <summary>
        /// After AddExpGained this is the remainder below ExpToNextLevel, not a lifetime total.
        /// </summary>
        public CDouble Experience = 0;
        /// <summary>
        /// Serialized, but Init overwrites it from Type for every type, so the stored value does
        /// not survive a load.
        /// </summary>
        public CDouble Tier = 0;
        /// <summary>
        /// Not serialized. SetExpNeeded derives it from Level each time Init or AddExpGained runs.
        /// </summary>
        public CDouble ExpToNextLevel = 0;
        /// <summary>
        /// Init clears and refills this list. Entries are bare instances carrying only Type and the
        /// required Level, and Init is never run on them.
        /// </summary>
        public List<AdvBattleClass> Requirements = new List<AdvBattleClass>();
        /// <summary>
        /// AddUnlockableSkills replaces this list. The None case never calls it, so the list keeps
        /// its current contents.
        /// </summary>
        public List<AdvBattleSkill> UnlockableSkills = new List<AdvBattleSkill>();

        /// <summary>
        /// Built by Init from Requirements, and set to "None" when the class has no prerequisites.
        /// </summary>
        public string Requirement = "";
        /// <summary>
        /// Holds the per-level formula lines. StatModifierTotal holds the same stats evaluated at
        /// the Level current when Init last ran.
        /// </summary>
        public string StatModifier = "";
        public string StatModifierTotal = "";

        public AdvBattleClass()
        {
        }

        /// <summary>
        /// Restores a saved class. On null or empty input, Deserialize only logs, so the instance
        /// keeps its defaults and Init is not run.
        /// </summary>
        public AdvBattleClass(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Writes four keyed values and encodes them with the same key that Deserialize decodes
        /// with. Stats, requirements, skills and texts are left out because Init derives them from
        /// Type.
        /// </summary>
        public string Serialize()
        {
            var builder = new StringBuilder();
            builder.AppendValue("a", (int)this.Type);
            builder.AppendValue("b", this.Level.Serialize());
            builder.AppendValue("c", this.Experience.Serialize());
            builder.AppendValue("d", this.Tier.Serialize());
            return builder.ToString().ToBase64("MVBattleStats");
        }

        public void Deserialize(string base64String)
        {
            // Returns before Init, so a failed load leaves every field at its previous value.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("MVBattleStats.FromString with empty value!");
                return;
            }

            var parts = base64String.StringPartsFromBase64("MVBattleStats");
            // A missing "a" entry falls back to 0, which is then cast to an AdvClasses value.
            this.Type = (AdvClasses)parts.getIntFromParts("a", 0);
            this.Level = parts.getCDoubleFromParts("b");
            this.Experience = parts.getCDoubleFromParts("c");
            this.Tier = parts.getCDoubleFromParts("d");

            // Needed because stats, requirements, skills, texts and ExpToNextLevel are not stored.
            // It also replaces the Tier just read with the value for the type.
            Init();
        }

        /// <summary>
        /// Each multiplier is the base percentage plus Level percent of it, expressed as a
        /// fraction. Example: Squire Attack 110 at Level 10 gives 110 + 10 * 110 / 100 = 121, and
        /// 121 / 100 = 1.21. At Level 0 it is simply 1.1.
        /// </summary>
        public CDouble MaxHPMulti       { get { return (this.MaxHp + this.Level * this.MaxHp / 100) / 100;    } }
        public CDouble AttackMulti      { get { return (this.Attack + this.Level * this.Attack / 100) / 100; } }
        public CDouble DefenseMulti     { get { return (this.Defense + this.Level * this.Defense / 100) / 100; } }
        public CDouble MagicAttackMulti { get { return (this.Int + this.Level * this.Int / 100) / 100;       } }
        public CDouble MagicDefenseMulti{ get { return (this.Res + this.Level * this.Res / 100) / 100;       } }
        public CDouble HitMulti         { get { return (this.Hit + this.Level * this.Hit / 100) / 100;       } }
        public CDouble SpeedMulti       { get { return (this.Speed + this.Level * this.Speed / 100) / 100;   } }

        /// <summary>
        /// Bonus damage equals the element percentage of combined physical and magic attack.
        /// Example: Pyromancer FireAttack 50 with attack 200 and magic attack 300 gives 50 * 500 /
        /// 100 = 250. A negative percentage, such as the Pyromancer's WaterAttack of -50, gives a
        /// negative value.
        /// </summary>
        public CDouble WaterAttackValue(CDouble attack, CDouble magicAttack)
        {
            return this.WaterAttack * (attack + magicAttack) / 100;
        }
        public CDouble FireAttackValue(CDouble attack, CDouble magicAttack)
        {
            return this.FireAttack * (attack + magicAttack) / 100;
        }
        public CDouble WindAttackkValue(CDouble attack, CDouble magicAttack)
        {
            return this.WindAttack * (attack + magicAttack) / 100;
        }
        public CDouble EarthAttackValue(CDouble attack, CDouble magicAttack)
        {
            return this.EarthAttack * (attack + magicAttack) / 100;
        }
        public CDouble LightAttackValue(CDouble attack, CDouble magicAttack)
        {
            return this.LightAttack * (attack + magicAttack) / 100;
        }
        public CDouble DarkAttackValue(CDouble attack, CDouble magicAttack)
        {
            return this.DarkAttack * (attack + magicAttack) / 100;
        }

        public string Name
        {
            // The enum name with spaces inserted before capitals. Requirement lines, stat texts
            // and the level-up message all use it.
            get { return this.Type.ToString().SpaceBeforeUppercase(); }
        }

        public string DescriptionBase
        {
            // Requirement comes from the last Init, so this text is empty-valued until Init has
            // run.
            get { return this.Name + "\nTier: " + this.Tier.ToGuiText(false, 2) + "\nRequirements: " + this.Requirement; }
        }

        public string DescriptionStatMods
        {
            get { return "Stat modifier\n" + this.StatModifier; }
        }

        public string DescriptionTotal
        {
            // Uses StatModifierTotal, so the numbers shown reflect the Level current at the last
            // Init, not the live Level.
            get { return this.DescriptionBase + "\n\nStat modifier\n" + this.StatModifierTotal; }
        }
        
        /// <summary>
        /// Init assigns only the stat and element fields that the case for Type names. Any other
        /// field keeps its current value. It then rebuilds the requirement and modifier texts and
        /// recomputes the experience threshold. Deserialize, InitAllClasses and AddExpGained call
        /// it, so it must stay safe to repeat.
        /// </summary>
        public void Init()
        {
            // Clearing first keeps repeated calls, one per level-up, from piling up duplicate
            // prerequisite entries.
            Requirements = new List<AdvBattleClass>();
            switch (Type)
            {
                // Sets only Tier, with no stats, requirements or skills. InitAllClasses skips this
                // type.
                case AdvClasses.None:
                    {
                        Tier = 0;
                        break;   
                    }
                case AdvClasses.Newbie: 
                    {
                        Tier = 0;
                        MaxHp       = 60;
                        Attack      = 60;
                        Defense     = 60;
                        Int         = 60;
                        Res         = 60;
                        Hit         = 60;
                        Speed       = 60;
                    
                        // A class with a single tree root: Newbie has no requirements, so its
                        // Requirement text becomes "None".
                        AddUnlockableSkills(BattleSkills.BasicAttack, BattleSkills.FirstAid);
                        break;
                    }
                case AdvClasses.Adventurer:
                    {
                        Tier = 1;
                        MaxHp       = 90;
                        Attack      = 100;
                        Defense     = 90;
                        Int         = 60;
                        Res         = 60;
                        Hit         = 90;
                        Speed       = 100;
                        
                        // Tier 1 classes each need Newbie at level 10. Tier 2 classes need one
                        // tier 1 class at level 15.
                        AddRequirementClass(AdvClasses.Newbie, 10);
                        AddUnlockableSkills(BattleSkills.Bash, BattleSkills.Prepare, BattleSkills.DropsBoost, BattleSkills.SpeedBoost);
                        break;
                    }
                case AdvClasses.Squire:
                    {
                        Tier = 1;
                        MaxHp       = 110;
                        Attack      = 110;
                        Defense     = 110;
                        Int         = 50;
                        Res         = 50;
                        Hit         = 80;
                        Speed       = 80;
                        
                        AddRequirementClass(AdvClasses.Newbie, 10);
                        AddUnlockableSkills(BattleSkills.Attack, BattleSkills.QuickHit, BattleSkills.AttackBoost, BattleSkills.DefenseBoost);
                        break;
                    }
                case AdvClasses.Student:
                    {
                        Tier = 1;
                        MaxHp       = 70;
                        Attack      = 70;
                        Defense     = 70;
                        Int         = 110;
                        Res         = 110;
                        Hit         = 70;
                        Speed       = 90;
                        
                        AddRequirementClass(AdvClasses.Newbie, 10);
                        AddUnlockableSkills(BattleSkills.MagicArrow, BattleSkills.RandomBlast, BattleSkills.MagicBoost, BattleSkills.MagicDefenseBoost);
                        break;
                    }
                case AdvClasses.Thief:
                    {
                        Tier = 2;
                        MaxHp       = 100;
                        Attack      = 110;
                        Defense     = 80;
                        Int         = 60;
                        Res         = 60;
                        Hit         = 100;
                        Speed       = 130;
                        
                        AddRequirementClass(AdvClasses.Adventurer, 15);
                        AddUnlockableSkills(BattleSkills.DaggerMastery, BattleSkills.DoubleAttack, BattleSkills.Steal, BattleSkills.Dodge, BattleSkills.Hide);
                        break;
                    }
                case AdvClasses.Archer:
                    {
                        Tier = 2;
                        MaxHp       = 90;
                        Attack      = 110;
                        Defense     = 80;
                        Int         = 70;
                        Res         = 80;
                        Hit         = 110;
                        Speed       = 100;
                        
                        AddRequirementClass(AdvClasses.Adventurer, 15);
                        AddUnlockableSkills(BattleSkills.BowMastery, BattleSkills.DoubleShot, BattleSkills.Trap, BattleSkills.Ambush, BattleSkills.ArrowRain);
                        break;
                    }
                case AdvClasses.Warrior:
                    {
                        Tier = 2;
                        MaxHp       = 110;
                        Attack      = 140;
                        Defense     = 110;
                        Int         = 50;
                        Res         = 50;
                        Hit         = 80;
                        Speed       = 100;
                        
                        AddRequirementClass(AdvClasses.Squire, 15);
                        AddUnlockableSkills(BattleSkills.SwordMastery, BattleSkills.AuraBlade, BattleSkills.DefenseBreak, BattleSkills.ImprovedHealthRegen, BattleSkills.SwordRush);
                        break;
                    }
                case AdvClasses.Fighter:
                    {
                        Tier = 2;
                        MaxHp       = 110;
                        Attack      = 110;
                        Defense     = 120;
                        Int         = 50;
                        Res         = 60;
                        Hit         = 100;
                        Speed       = 90;
                        
                        AddRequirementClass(AdvClasses.Squire, 15);
                        AddUnlockableSkills(BattleSkills.FistMastery, BattleSkills.AuraShot, BattleSkills.DragonPunch, BattleSkills.CounterStrike, BattleSkills.WhirlingFoot);
                        break;
                    }
                case AdvClasses.Mage:
                    {
                        Tier = 2;
                        MaxHp       = 70;
                        Attack      = 70;
                        Defense     = 70;
                        Int         = 140;
                        Res         = 120;
                        Hit         = 80;
                        Speed       = 90;
                        
                        AddRequirementClass(AdvClasses.Student, 15);
                        AddUnlockableSkills(BattleSkills.BookMastery, BattleSkills.MagicMissile, BattleSkills.ElementalBlast, BattleSkills.CastingBoost, BattleSkills.PushBlast);
                        break;
                    }
                case AdvClasses.Cleric:
                    {
                        Tier = 2;
                        MaxHp       = 90;
                        Attack      = 70;
                        Defense     = 80;
                        Int         = 110;
                        Res         = 110;
                        Hit         = 80;
                        Speed       = 100;
                        
                        AddRequirementClass(AdvClasses.Student, 15);
                        AddUnlockableSkills(BattleSkills.Heal, BattleSkills.HealBoost, BattleSkills.HolyLight, BattleSkills.AlimentResistance, BattleSkills.Bless);
                        break;
                    }
                case AdvClasses.Rogue:
                    {
                        Tier = 3;
                        MaxHp       = 100;
                        Attack      = 125;
                        Defense     = 100;
                        Int         = 60;
                        Res         = 80;
                        Hit         = 110;
                        Speed       = 125;
                        
                        WindAttack = 50;
                        WindResistance = -50;
                        
                        // Most tier 3 classes need two tier 2 classes at 35, and both appear in
                        // the Requirement text in the order added.
                        AddRequirementClass(AdvClasses.Thief, 35);
                        AddRequirementClass(AdvClasses.Archer, 35);
                        AddUnlockableSkills(BattleSkills.WeakenEnemy, BattleSkills.DualWield, BattleSkills.BackStab, BattleSkills.ExtraAttack, BattleSkills.RaidAttack);
                        break;
                    }
                case AdvClasses.Assassin:
                    {
                        Tier = 3;
                        MaxHp       = 90;
                        Attack      = 160;
                        Defense     = 100;
                        Int         = 60;
                        Res         = 60;
                        Hit         = 100;
                        Speed       = 130;
                        
                        LightAttack = -50;
                        LightResistance = -50;
                        DarkAttack = 50;
                        DarkResistance = 50;
                        
                        AddRequirementClass(AdvClasses.Thief, 35);
                        AddRequirementClass(AdvClasses.Fighter, 35);
                        AddUnlockableSkills(BattleSkills.PoisonAttack, BattleSkills.PoisonMastery, BattleSkills.KillingStrike, BattleSkills.Stealth, BattleSkills.SmokeScreen);
                        break;
                    }
                case AdvClasses.Sniper:
                    {
                        Tier = 3;
                        MaxHp       = 90;
                        Attack      = 180;
                        Defense     = 80;
                        Int         = 60;
                        Res         = 90;
                        Hit         = 120;
                        Speed       = 80;
                        
                        FireAttack = 50;
                        FireResistance = -50;
                        
                        AddRequirementClass(AdvClasses.Warrior, 35);
                        AddRequirementClass(AdvClasses.Archer, 35);
                        AddUnlockableSkills(BattleSkills.SharpShooting, BattleSkills.Concentration, BattleSkills.MarkTarget, BattleSkills.ExpBoost, BattleSkills.ChargeUp);
                        break;
                    }
                case AdvClasses.Knight:
                    {
                        Tier = 3;
                        MaxHp       = 110;
                        Attack      = 110;
                        Defense     = 150;
                        Int         = 50;
                        Res         = 100;
                        Hit         = 90;
                        Speed       = 90;
                        
                        // Resistances are percentages and may be negative. Here the Knight gains
                        // physical and elemental resistance but loses 50% magic resistance.
                        PhysicalResistance = 10;
                        WaterResistance = 10;
                        FireResistance = 10;
                        WindResistance = 10;
                        EarthResistance = 10;
                        MagicResistance = -50;
                        
                        AddRequirementClass(AdvClasses.Warrior, 35);
                        AddRequirementClass(AdvClasses.Fighter, 35);
                        AddUnlockableSkills(BattleSkills.SpearMastery, BattleSkills.Pierce, BattleSkills.ChargeAttack, BattleSkills.HPBoost, BattleSkills.WhirlingSpear);
                        break;
                    }
                case AdvClasses.Pyromancer:
                    {
                        Tier = 3;
                        MaxHp       = 70;
                        Attack      = 80;
                        Defense     = 70;
                        Int         = 180;
                        Res         = 120;
                        Hit         = 90;
                        Speed       = 90;
                        
                        FireAttack = 50;
                        FireResistance = 50;
                        
                        WaterAttack = -50;
                        WaterResistance = -50;
                        
                        // The four elemental mage classes need only Mage, at level 50.
                        AddRequirementClass(AdvClasses.Mage, 50);
                        AddUnlockableSkills(BattleSkills.FireBall, BattleSkills.FireBoost, BattleSkills.FirePillar, BattleSkills.FireResistance, BattleSkills.Explosion);
                        break;
                    }
                case AdvClasses.Aeromancer:
                    {
                        Tier = 3;
                        MaxHp       = 70;
                        Attack      = 70;
                        Defense     = 70;
                        Int         = 140;
                        Res         = 120;
                        Hit         = 110;
                        Speed       = 120;
                        
                        WindAttack = 50;
                        WindResistance = 50;
                        
                        EarthAttack = -50;
                        EarthResistance = -50;
                        
                        AddRequirementClass(AdvClasses.Mage, 50);
                        AddUnlockableSkills(BattleSkills.Gust, BattleSkills.WindBoost, BattleSkills.AirCompression, BattleSkills.WindResistance, BattleSkills.WindSplicer);
                        break;
                    }
                case AdvClasses.Geomancer:
                    {
                        Tier = 3;
                        MaxHp       = 80;
                        Attack      = 70;
                        Defense     = 110;
                        Int         = 150;
                        Res         = 120;
                        Hit         = 80;
                        Speed       = 90;
                        
                        WindAttack = -50;
                        WindResistance = -50;
                        
                        EarthAttack = 50;
                        EarthResistance = 50;
                        
                        AddRequirementClass(AdvClasses.Mage, 50);
                        AddUnlockableSkills(BattleSkills.RockShot, BattleSkills.EarthBoost, BattleSkills.Quagmire, BattleSkills.EarthResistance, BattleSkills.EarthQuake);
                        break;
                    }
                case AdvClasses.Aquamancer:
                    {
                        Tier = 3;
                        MaxHp       = 70;
                        Attack      = 70;
                        Defense     = 70;
                        Int         = 160;
                        Res         = 140;
                        Hit         = 100;
                        Speed       = 90;
                        
                        FireAttack = -50;
                        FireResistance = -50;
                        
                        WaterAttack = 50;
                        WaterResistance = 50;
                        
                        AddRequirementClass(AdvClasses.Mage, 50);
                        AddUnlockableSkills(BattleSkills.WaterPunch, BattleSkills.WaterBoost, BattleSkills.Whirlpool, BattleSkills.WaterResistance, BattleSkills.Tsunami);
                        break;
                    }
                case AdvClasses.Priest:
                    {
                        Tier = 3;
                        MaxHp       = 100;
                        Attack      = 70;
                        Defense     = 100;
                        Int         = 110;
                        Res         = 110;
                        Hit         = 80;
                        Speed       = 110;
                        
                        LightAttack = 50;
                        LightResistance = 50;
                        
                        DarkAttack = -50;
                        DarkResistance = -50;
                        
                        AddRequirementClass(AdvClasses.Cleric, 50);
                        AddUnlockableSkills(BattleSkills.TurnUndead, BattleSkills.LightBoost, BattleSkills.Purify, BattleSkills.BlindingLight, BattleSkills.Exorcismus);
                        break;
                    }
                case AdvClasses.Paladin:
                    {
                        // The only fractional tier. It needs Knight and Cleric at level 40.
                        Tier = 3.5;
                        MaxHp       = 100;
                        Attack      = 100;
                        Defense     = 130;
                        Int         = 100;
                        Res         = 100;
                        Hit         = 90;
                        Speed       = 90;
                        
                        MagicResistance = 20;
                        WaterResistance = 20;
                        FireResistance = 20;
                        WindResistance = 20;
                        EarthResistance = 20;

                        LightAttack = 25;
                        LightResistance = 25;

                        DarkAttack = -50;
                        DarkResistance = -50;

                        AddRequirementClass(AdvClasses.Knight, 40);
                        AddRequirementClass(AdvClasses.Cleric, 40);
                        AddUnlockableSkills(BattleSkills.ShieldMastery, BattleSkills.ShieldCharge, BattleSkills.HolyCross, BattleSkills.DefensiveAura, BattleSkills.Sacrifice);
                        break;
                    }
            }
            
            Requirement = "";
            // Each prerequisite adds "Name: Level <level>; ". For Rogue that gives a Thief line
            // and an Archer line, both at 35.
            foreach (var req in Requirements)
            {
                Requirement += req.Name + ": Level " + req.Level.GuiText + "; ";
            }
            if (Requirements.Count > 0)
            {
                // Removes the trailing "; " left by the last entry. This only happens when at
                // least one entry exists, so the Substring never goes negative.
                Requirement = Requirement.Substring(0, Requirement.Length - 2);
            }
            else
            {
                Requirement = "None";
            }

            // Int is labelled as magic attack and Res as magic defense, matching MagicAttackMulti
            // and MagicDefenseMulti.
            StatModifier =
                StatModText("Max HP", MaxHp) +
                StatModText("Attack", Attack) +
                StatModText("Defense", Defense) +
                StatModText("MagicAttack", Int) +
                StatModText("Magic Defense", Res) +
                StatModText("Hit", Hit) +
                StatModText("Speed", Speed);

            // Uses the same formula as the Multi properties, but in percent and at the Level
            // current now.
            StatModifierTotal =
                StatModTotalText("Max HP", MaxHp) +
                StatModTotalText("Attack", Attack) +
                StatModTotalText("Defense", Defense) +
                StatModTotalText("MagicAttack", Int) +
                StatModTotalText("Magic Defense", Res) +
                StatModTotalText("Hit", Hit) +
                StatModTotalText("Speed", Speed);

            // Element and resistance lines appear only for nonzero values, in the fixed order
            // below. The same block is appended to both texts because these values do not scale
            // with Level.
            var statModElementResist = "";
            if (WaterAttack != 0)
            {
                statModElementResist += ElementModText("Water Attack", WaterAttack);
            }
            if (FireAttack != 0)
            {
                statModElementResist += ElementModText("Fire Attack", FireAttack);
            }
            if (WindAttack != 0)
            {
                statModElementResist += ElementModText("Wind Attack", WindAttack);
            }
            if (EarthAttack != 0)
            {
                statModElementResist += ElementModText("Earth Attack", EarthAttack);
            }
            if (LightAttack != 0)
            {
                statModElementResist += ElementModText("Light Attack", LightAttack);
            }
            if (DarkAttack != 0)
            {
                statModElementResist += ElementModText("Dark Attack", DarkAttack);
            }

            if (PhysicalResistance != 0)
            {
                    statModElementResist += "Physical Resistance: " + PhysicalResistance.ToGuiText(true, 2) + "%\n";
            }
            if (MagicResistance != 0)
            {
                    statModElementResist += "Magic Resistance: " + MagicResistance.ToGuiText(true, 2) + "%\n";
            }
            if (WaterResistance != 0)
            {
                    statModElementResist += "Water Resistance: " + WaterResistance.ToGuiText(true, 2) + "%\n";
            }
            if (FireResistance != 0)
            {
                    statModElementResist += "Fire Resistance: " + FireResistance.ToGuiText(true, 2) + "%\n";
            }
            if (WindResistance != 0)
            {
                    statModElementResist += "Wind Resistance: " + WindResistance.ToGuiText(true, 2) + "%\n";
            }
            if (EarthResistance != 0)
            {
                    statModElementResist += "Earth Resistance: " + EarthResistance.ToGuiText(true, 2) + "%\n";
            }
            if (LightResistance != 0)
            {
                    statModElementResist += "Light Resistance: " + LightResistance.ToGuiText(true, 2) + "%\n";
            }
            if (DarkResistance != 0)
            {
                    statModElementResist += "Dark Resistance: " + DarkResistance.ToGuiText(true, 2) + "%\n";
            }

            StatModifier += statModElementResist;
            StatModifierTotal += statModElementResist;

            // Runs last, so the threshold matches Level after every Init.
            SetExpNeeded();
        }

        private string StatModText(string stat, CDouble value)
        {
            // Example: Squire Attack 110 reads as 110% plus 1.1 times Squire Level, with the
            // number formatting left to GuiText and ToGuiText.
            return stat + ": " + value.GuiText + "% + " + (value / 100).ToGuiText(false, 2) + " * " + this.Name + " Level\n";
        }

        private string StatModTotalText(string stat, CDouble value)
        {
            // Example: Squire Attack 110 at Level 10 shows 121%.
            return stat + ": " + (value + this.Level * value / 100).ToGuiText(false, 2) + "%\n";
        }

        private string ElementModText(string element, CDouble value)
        {
            // Describes in text the same formula that the element AttackValue methods compute.
            return element + ": " + value.GuiText + "% * (Attack + Magic Attack)\n";
        }

        /// <summary>
        /// Creates a stub without running Init, so its own Requirements and UnlockableSkills stay
        /// empty. Its Level holds the level the prerequisite must reach, and Name still works
        /// because it needs only Type.
        /// </summary>
        private void AddRequirementClass(AdvClasses type, int level)
        {
            Requirements.Add(
                new AdvBattleClass
                {
                    Type = type,
                    Level = level
                });
        }

        /// <summary>
        /// Unlock levels are fixed by position: 1, 10, 20, 35 and 50. Passing None skips a slot
        /// without shifting later slots to earlier levels. The list is replaced, not appended, so
        /// repeated Init calls do not duplicate skills, and every skill starts at Level 1.
        /// </summary>
        private void AddUnlockableSkills(BattleSkills skill1, BattleSkills skill2 = BattleSkills.None, BattleSkills skill3 = BattleSkills.None, BattleSkills skill4 = BattleSkills.None, BattleSkills skill5 = BattleSkills.None)
        {
            UnlockableSkills = new List<AdvBattleSkill>();
            var bash = new AdvBattleSkill(skill1)
            {
                UnlockRequirementLevel = 1,
                Level = 1,
            };
            UnlockableSkills.Add(bash);

            if (skill2 != BattleSkills.None)
            {
                var prep = new AdvBattleSkill(skill2)
                {
                    UnlockRequirementLevel = 10,
                    Level = 1,
                };
                UnlockableSkills.Add(prep);
            }

            if (skill3 != BattleSkills.None)
            {
                var b = new AdvBattleSkill(skill3)
                {
                    UnlockRequirementLevel = 20,
                    Level = 1,
                };
                UnlockableSkills.Add(b);

            }

            if (skill4 != BattleSkills.None)
            {
                var c = new AdvBattleSkill(skill4)
                {
                    UnlockRequirementLevel = 35,
                    Level = 1,
                };
                UnlockableSkills.Add(c);
            }

            if (skill5 != BattleSkills.None)
            {
                var d = new AdvBattleSkill(skill5)
                {
                    UnlockRequirementLevel = 50,
                    Level = 1,
                };
                UnlockableSkills.Add(d);
            }

            // Each skill's Init runs only after its unlock level and Level have been set by the
            // initializer.
            foreach (var skill in UnlockableSkills)
            {
                skill.Init();
            }
        }

        /// <summary>
        /// Lists the skills a player has unlocked for this class and its prerequisites. Levels come
        /// from the player's own class instances, not from the stubs in Requirements. Example: with
        /// Adventurer at 20 and Newbie at 12, the result is BasicAttack, FirstAid, Bash, Prepare
        /// and DropsBoost; SpeedBoost waits for 35. First throws InvalidOperationException if the
        /// player has no instance of one of these types.
        /// </summary>
        public List<AdvBattleSkill> AvailableSkills(AdvBattleCharacter player)
        {
            // Returns a new list, so adding this below does not change Requirements.
            var classes = GetPrerequisiteClasses(Requirements);
            var skills = new List<AdvBattleSkill>();
            classes.Add(this);
            foreach (var element in classes)
            {
                // Only Type is taken from the entry. The matching player instance supplies both
                // the level and the skill list.
                var cla = player.Classes.First(x => x.Type == element.Type);
                foreach (var skill in cla.UnlockableSkills)
                {
                    // The comparison uses the player's level in that class, not the required level
                    // stored on the stub.
                    if (cla.Level >= skill.UnlockRequirementLevel)
                        skills.Add(skill);
                }
            }

            return skills;
        }

        /// <summary>
        /// The return inside the loop means only the first requirement is followed. Requirement
        /// stubs have empty Requirements lists, so the recursive call adds nothing and goes
        /// straight to the copy below. When called from AvailableSkills with Requirements as the
        /// list, the result is therefore a copy of the direct prerequisites.
        /// </summary>
        public List<AdvBattleClass> GetPrerequisiteClasses(List<AdvBattleClass> list)
        {
            foreach (var element in this.Requirements)
            {
                list.AddRange(element.Requirements);
                return element.GetPrerequisiteClasses(list);
            }

            // Copies the list in first-seen order, dropping entries that Contains reports as
            // already present. The copy is a new list, so callers can add to it freely.
            var newList = new List<AdvBattleClass>();
            foreach (var element in list)
            {
                if (!newList.Contains(element))
                    newList.Add(element);
            }

            return newList;
        }

        /// <summary>
        /// Builds one Level-0 instance per enum value in declaration order, each fully set up by
        /// Init.
        /// </summary>
        public static void InitAllClasses()
        {
            var classes = Enum.GetValues(typeof(AdvClasses)).Cast<AdvClasses>();
            AllClasses = new List<AdvBattleClass>();
            foreach (var type in classes)
            {
                if (type == AdvClasses.None)
                    continue;

                var cla = new AdvBattleClass();
                cla.Type = type;
                cla.Init();

                AllClasses.Add(cla);
            }
        }

        /// <summary>
        /// The threshold is 10 + 20 * Level squared, rounded. Level 0 needs 10, Level 1 needs 30,
        /// Level 5 needs 510 and Level 99 needs 196030.
        /// </summary>
        private void SetExpNeeded()
        {
            this.ExpToNextLevel = 10 + Math.Pow(this.Level.Double, 2) * 20;
            this.ExpToNextLevel.Round();

            // At Level 100 the threshold becomes double.MaxValue, which stops the level-up loop in
            // AddExpGained.
            if (this.Level == 100)
                this.ExpToNextLevel = double.MaxValue;
        }

        /// <summary>
        /// Returns the level-up message, or an empty string when no level was gained.
        /// </summary>
        public string AddExpGained(CDouble experience)
        {
            var info = "";
            Experience += experience;

            CDouble levelsGained = 0;
            // Refreshing the threshold here means a Level changed elsewhere since the last Init is
            // still honoured.
            this.SetExpNeeded();

            // Experience is rounded before the comparisons, so the loop works on a whole-number
            // total.
            this.Experience.Round();
            // One large gain can raise several levels in one call. The threshold is recalculated
            // after each level. Example: from level 0 with 300 experience, 10 is spent for level 1,
            // 30 for level 2 and 90 for level 3, then 170 is not enough for the 190 needed at
            // level 3, so 170 remains.
            while (this.Experience >= this.ExpToNextLevel)
            {
                this.Experience -= this.ExpToNextLevel;
                this.Level++;
                levelsGained++;

                this.SetExpNeeded();
            }

            // The loop itself stops at 100 because of the maximal threshold. This clamp covers a
            // Level that was already above 100.
            if (this.Level > 100)
                this.Level = 100;

            if (levelsGained > 0)
            {
                info = this.Name + " Level increased to " + Level.GuiText + "!\n";
                // Rerunning Init refreshes StatModifierTotal and the threshold for the new level,
                // and rebuilds UnlockableSkills as new skill objects.
                Init();
            }
            return info;
        }

    }
}
