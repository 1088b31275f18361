/*
 * Models one battle skill: its kind, its progress counters and the combat parameters that drive
 * damage and the player-facing description. Only the kind, level, experience and usage count are
 * saved. Every other parameter is rebuilt by Init from the kind, so both the kind-based
 * constructor and Deserialize call Init after Type is set. Description turns those parameters into
 * text. CalculateDamage combines the skill's power, its physical or magic path and its element
 * with the attacker's and defender's stats to produce a damage value.
 */
using System;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Adv
{
	public class AdvBattleSkill : Serializer
	{
	    /// <summary>
	    /// Selects the per-skill parameters in Init and is saved as its integer value under key
	    /// "a".
	    /// </summary>
	    public BattleSkills Type;
	    /// <summary>
	    /// Saved progress value; Deserialize raises a stored Level below 1 to 1.
	    /// </summary>
	    public Assets.Scripts.Data.CDouble Level = new Assets.Scripts.Data.CDouble(0.0);
	    public Assets.Scripts.Data.CDouble Experience = new Assets.Scripts.Data.CDouble(0.0);
	    /// <summary>
	    /// Saved counter, shown in Description for active skills other than Prepare.
	    /// </summary>
	    public Assets.Scripts.Data.CDouble UsageCount = new Assets.Scripts.Data.CDouble(0.0);
	    /// <summary>
	    /// Set by Init: true for skills that act in combat, false for the passive boosts, which
	    /// only get a SpecialDesc.
	    /// </summary>
	    public bool IsActiveSkill;
	    public Assets.Scripts.Dungeons.Elements Element;
	    public bool IsPhysical = true;
	    /// <summary>
	    /// When not None, Description names this aliment together with AlimentDuration in seconds.
	    /// </summary>
	    public Assets.Scripts.Dungeons.Aliments AlimentAttack;
	    public Assets.Scripts.Data.CDouble AlimentDuration = 1.0;
	    /// <summary>
	    /// Percentage of the attacker's attack or magic attack used as base damage; 100 uses the
	    /// stat once, 115 adds 15%.
	    /// </summary>
	    public Assets.Scripts.Data.CDouble AttackPowerPercent = 100.0;
	    public int AutoUsePercent = 100;
	    /// <summary>
	    /// This and DelayMultiplier are shown with two decimals in Description; Init sets both to 1
	    /// unless the kind overrides them.
	    /// </summary>
	    public Assets.Scripts.Data.CDouble AttackTimeMultiplier = 1.0;
	    public Assets.Scripts.Data.CDouble DelayMultiplier = 1.0;
	    /// <summary>
	    /// Init sets this and HealInsteadOfDamage to true only for FirstAid.
	    /// </summary>
	    public bool PlayerTarget;
	    public bool HealInsteadOfDamage;
	    public int UnlockRequirementLevel = 50;
	    /// <summary>
	    /// Appended at the end of Description when not empty.
	    /// </summary>
	    public string SpecialDesc = "";
	    
	    /// <summary>
	    /// Leaves every field at its initializer without running Init.
	    /// </summary>
	    public AdvBattleSkill()
		{
		}

		/// <summary>
		/// Restores a saved skill through Deserialize, which also runs Init.
		/// </summary>
		public AdvBattleSkill(string base64String)
		{
			Deserialize(base64String);
		}

		/// <summary>
		/// Builds a fresh skill of the given kind; Level keeps its initial 0 here, since only
		/// Deserialize raises it to 1.
		/// </summary>
		public AdvBattleSkill(BattleSkills type)
		{
			Type = type;
			Init();
		}

		/// <summary>
		/// Writes the four saved values under single-letter keys and wraps them in base64 tagged
		/// "MVBattleSkill"; keys and tag must match Deserialize, and anything not written here is
		/// recomputed by Init on load.
		/// </summary>
		public string Serialize()
		{
			var sb = new StringBuilder();
			Conv.AppendValue(sb, "a", (int)Type);
			Conv.AppendValue(sb, "b", Level.Serialize());
			Conv.AppendValue(sb, "c", Experience.Serialize());
			Conv.AppendValue(sb, "d", UsageCount.Serialize());
			return Conv.ToBase64(sb.ToString(), "MVBattleSkill");
		}

		public void Deserialize(string base64String)
		{
			// Empty input is logged and ignored, leaving the current fields untouched and Init not
			// run.
			if (string.IsNullOrEmpty(base64String))
			{
				Log.Error("MVBattleStats.FromString with empty value!");
				return;
			}
			var parts = Conv.StringPartsFromBase64(base64String, "MVBattleSkill");
			// A missing kind key falls back to 0.
			Type = (BattleSkills)Conv.getIntFromParts(parts, "a", 0);
			Level = Conv.getCDoubleFromParts(parts, "b");
			Experience = Conv.getCDoubleFromParts(parts, "c");
			UsageCount = Conv.getCDoubleFromParts(parts, "d");
			// A stored level of 0 becomes 1, so a loaded skill is always at least level 1.
			if (Level < 1.0) Level = 1.0;
			// Runs after Type is read so the combat parameters match the loaded kind.
			Init();
		}

		public string Name => Conv.SpaceBeforeUppercase(Type.ToString(), false);

		/// <summary>
		/// Builds multi-line text: name and level, then, for active skills except Prepare, the
		/// usage count, element, attack kind, power, timing multipliers and any aliment, then
		/// SpecialDesc. For Bash this lists a Neutral physical attack, power 115, multipliers 1.2
		/// and 1.1, and that it can inflict Stun.
		/// </summary>
		public string Description
		{
			get
			{
				var text = Name + ", level " + Level.GuiText + "\n\n";
				// Prepare is active but sets no attack parameters, so only its SpecialDesc follows
				// the header.
				if (IsActiveSkill && Type != BattleSkills.Prepare)
				{
					text = text + "Usage Count: " + UsageCount.GuiText + "\n" + Element + " ";
					// A heal label takes precedence over the physical or magic label.
					if (HealInsteadOfDamage)
					{
						text += " Heal\n";
					}
					else if (IsPhysical)
					{
						text += "Physical Attack\n";
					}
					else
					{
						text += "Magic Attack\n";
					}
					text = string.Concat(text, "Power: ", AttackPowerPercent.GuiText, "%\nStart time multiplier: ", AttackTimeMultiplier.ToGuiText(false, 2, false), "\nDelay Multiplier: ", DelayMultiplier.ToGuiText(false, 2, false), "\n");
					if (AlimentAttack != Aliments.None)
					{
						text = string.Concat(text, "Can inflict ", AlimentAttack, " for ", AlimentDuration.ToGuiText(false, 2, false), " seconds.\n");
					}
				}
				if (!string.IsNullOrEmpty(SpecialDesc))
				{
					text = text + SpecialDesc + "\n";
				}
				return text;
			}
		}

		/// <summary>
		/// Resets power, element, physical flag, auto-use percent, timing multipliers and the
		/// active flag to defaults, then applies the kind's overrides; kinds whose case only sets
		/// IsActiveSkill act as Neutral physical attacks at 100% power.
		/// </summary>
		public void Init()
		{
			AttackPowerPercent = 100.0;
			Element = Elements.Neutral;
			IsPhysical = true;
			AutoUsePercent = 0;
			AttackTimeMultiplier = 1.0;
			DelayMultiplier = 1.0;
			IsActiveSkill = false;
			switch (Type)
			{
			case BattleSkills.None:
				return;
			case BattleSkills.BasicAttack:
				IsActiveSkill = true;
				return;
			case BattleSkills.FirstAid:
				IsActiveSkill = true;
				PlayerTarget = true;
				HealInsteadOfDamage = true;
				AttackPowerPercent = 30.0;
				AttackTimeMultiplier = 1.2;
				DelayMultiplier = 1.1;
				return;
			case BattleSkills.Bash:
				IsActiveSkill = true;
				AttackPowerPercent = 115.0;
				AttackTimeMultiplier = 1.2;
				DelayMultiplier = 1.1;
				AlimentAttack = Aliments.Stun;
				return;
			case BattleSkills.Prepare:
				IsActiveSkill = true;
				SpecialDesc = "After winning a fight, you will sit to recover until you are healed to max HP before searching for a new enemy.";
				return;
			// Passive boosts only set SpecialDesc; IsActiveSkill stays false from the reset above.
			case BattleSkills.DropsBoost:
				SpecialDesc = "Increases the chance of getting enemy drops by 10% + 5% per skill level.";
				return;
			case BattleSkills.SpeedBoost:
				SpecialDesc = "Increases your speed by 10% + 5% per skill level.";
				return;
			case BattleSkills.Attack:
				IsActiveSkill = true;
				return;
			case BattleSkills.QuickHit:
				IsActiveSkill = true;
				return;
			case BattleSkills.AttackBoost:
				SpecialDesc = "Increases your attack by 10% + 5% per skill level.";
				return;
			case BattleSkills.DefenseBoost:
				SpecialDesc = "Increases your defense by 10% + 5% per skill level.";
				return;
			case BattleSkills.MagicArrow:
				IsActiveSkill = true;
				return;
			case BattleSkills.RandomBlast:
				IsActiveSkill = true;
				return;
			case BattleSkills.MagicBoost:
				SpecialDesc = "Increases your magic attack by 10% + 5% per skill level.";
				return;
			case BattleSkills.MagicDefenseBoost:
				SpecialDesc = "Increases your magic defense by 10% + 5% per skill level.";
				return;
			case BattleSkills.DoubleAttack:
				IsActiveSkill = true;
				return;
			case BattleSkills.Steal:
				IsActiveSkill = true;
				return;
			case BattleSkills.Hide:
				IsActiveSkill = true;
				return;
			case BattleSkills.DoubleShot:
				IsActiveSkill = true;
				return;
			case BattleSkills.Trap:
				IsActiveSkill = true;
				return;
			case BattleSkills.ArrowRain:
				IsActiveSkill = true;
				return;
			case BattleSkills.AuraBlade:
				IsActiveSkill = true;
				return;
			case BattleSkills.DefenseBreak:
				IsActiveSkill = true;
				return;
			case BattleSkills.SwordRush:
				IsActiveSkill = true;
				return;
			case BattleSkills.AuraShot:
				IsActiveSkill = true;
				return;
			case BattleSkills.DragonPunch:
				IsActiveSkill = true;
				return;
			case BattleSkills.WhirlingFoot:
				IsActiveSkill = true;
				return;
			case BattleSkills.MagicMissile:
				IsActiveSkill = true;
				return;
			case BattleSkills.ElementalBlast:
				IsActiveSkill = true;
				return;
			case BattleSkills.PushBlast:
				IsActiveSkill = true;
				return;
			case BattleSkills.Heal:
				IsActiveSkill = true;
				return;
			case BattleSkills.HolyLight:
				IsActiveSkill = true;
				return;
			case BattleSkills.Bless:
				IsActiveSkill = true;
				return;
			case BattleSkills.WeakenEnemy:
				IsActiveSkill = true;
				return;
			case BattleSkills.BackStab:
				IsActiveSkill = true;
				return;
			case BattleSkills.RaidAttack:
				IsActiveSkill = true;
				return;
			case BattleSkills.PoisonAttack:
				IsActiveSkill = true;
				AttackPowerPercent = 60.0;
				AttackTimeMultiplier = 0.3;
				DelayMultiplier = 0.9;
				AlimentAttack = Aliments.Poison;
				return;
			case BattleSkills.KillingStrike:
				IsActiveSkill = true;
				return;
			case BattleSkills.SmokeScreen:
				IsActiveSkill = true;
				return;
			case BattleSkills.SharpShooting:
				IsActiveSkill = true;
				return;
			case BattleSkills.MarkTarget:
				IsActiveSkill = true;
				return;
			case BattleSkills.ChargeUp:
				IsActiveSkill = true;
				return;
			case BattleSkills.Pierce:
				IsActiveSkill = true;
				return;
			case BattleSkills.ChargeAttack:
				IsActiveSkill = true;
				return;
			case BattleSkills.WhirlingSpear:
				IsActiveSkill = true;
				return;
			// FireBall is magic, so CalculateDamage uses magic attack, magic resistance and magic
			// defense before and after the fire terms.
			case BattleSkills.FireBall:
				IsActiveSkill = true;
				Element = Elements.Fire;
				IsPhysical = false;
				AttackPowerPercent = 110.0;
				AttackTimeMultiplier = 1.15;
				DelayMultiplier = 0.9;
				AlimentAttack = Aliments.Burn;
				return;
			case BattleSkills.FirePillar:
				IsActiveSkill = true;
				return;
			case BattleSkills.Explosion:
				IsActiveSkill = true;
				Element = Elements.Fire;
				IsPhysical = false;
				AttackPowerPercent = 9001.0;
				AttackTimeMultiplier = 10.0;
				DelayMultiplier = 100.0;
				AlimentAttack = Aliments.Burn;
				return;
			case BattleSkills.Gust:
				IsActiveSkill = true;
				return;
			case BattleSkills.AirCompression:
				IsActiveSkill = true;
				return;
			case BattleSkills.WindSplicer:
				IsActiveSkill = true;
				return;
			case BattleSkills.RockShot:
				IsActiveSkill = true;
				return;
			case BattleSkills.Quagmire:
				IsActiveSkill = true;
				return;
			case BattleSkills.EarthQuake:
				IsActiveSkill = true;
				return;
			// WaterPunch keeps IsPhysical true, so it is a physical hit that still adds water
			// attack and applies water resistance.
			case BattleSkills.WaterPunch:
				IsActiveSkill = true;
				Element = Elements.Water;
				AttackPowerPercent = 90.0;
				AttackTimeMultiplier = 0.9;
				DelayMultiplier = 0.9;
				return;
			case BattleSkills.Whirlpool:
				IsActiveSkill = true;
				return;
			case BattleSkills.Tsunami:
				IsActiveSkill = true;
				return;
			case BattleSkills.TurnUndead:
				IsActiveSkill = true;
				return;
			case BattleSkills.Purify:
				IsActiveSkill = true;
				return;
			case BattleSkills.Exorcismus:
				IsActiveSkill = true;
				return;
			case BattleSkills.ShieldCharge:
				IsActiveSkill = true;
				return;
			case BattleSkills.HolyCross:
				IsActiveSkill = true;
				return;
			case BattleSkills.Sacrifice:
				IsActiveSkill = true;
				return;
			// Kinds without a case stay inactive with the reset defaults.
			default:
				return;
			}
		}

		/// <summary>
		/// Attacker and defender stats come from AdvBattleCharacter methods. For FireBall with
		/// magic attack 100, magic resistance 0, fire attack 10, fire resistance 50 and magic
		/// defense 20, the value runs 110, then 120, then 60, then 40.
		/// </summary>
		public Assets.Scripts.Data.CDouble CalculateDamage(AdvBattleCharacter attacker, AdvBattleCharacter defender)
		{
			// Base physical damage: attack times power times the unresisted share, divided by
			// 10000 to undo both percentages; attack 200, power 115 and resistance 20 give
			// 200*115*80/10000 = 184.
			var num = attacker.Attack() * AttackPowerPercent * (100.0 - defender.PhysicalResistance()) / 10000.0;
			// Magic skills replace the base with the magic attack and magic resistance version.
			if (!IsPhysical)
				num = attacker.MagicAttack() * AttackPowerPercent * (100.0 - defender.MagicResistance()) / 10000.0;
			// Single elements add the attacker's element attack to the base, then scale the sum by
			// the defender's matching resistance; Neutral matches no case and leaves the base
			// unchanged.
			switch (Element)
			{
			case Elements.Fire:
				num += attacker.FireAttack();
				num *= (100.0 - defender.FireResistance()) / 100.0;
				break;
			case Elements.Water:
				num += attacker.WaterAttack();
				num *= (100.0 - defender.WaterResistance()) / 100.0;
				break;
			case Elements.Earth:
				num += attacker.EarthAttack();
				num *= (100.0 - defender.EarthResistance()) / 100.0;
				break;
			case Elements.Wind:
				num += attacker.WindAttack();
				num *= (100.0 - defender.WindResistance()) / 100.0;
				break;
			case Elements.Dark:
				num += attacker.DarkAttack();
				num *= (100.0 - defender.DarkResistance()) / 100.0;
				break;
			case Elements.Light:
				num += attacker.LightAttack();
				num *= (100.0 - defender.LightResistance()) / 100.0;
				break;
			// All leaves the base unscaled and adds each of the six element attacks, each reduced
			// by its own resistance.
			case Elements.All:
				num += attacker.FireAttack() * (100.0 - defender.FireResistance()) / 100.0;
				num += attacker.WaterAttack() * (100.0 - defender.WaterResistance()) / 100.0;
				num += attacker.EarthAttack() * (100.0 - defender.EarthResistance()) / 100.0;
				num += attacker.WindAttack() * (100.0 - defender.WindResistance()) / 100.0;
				num += attacker.DarkAttack() * (100.0 - defender.DarkResistance()) / 100.0;
				num += attacker.LightAttack() * (100.0 - defender.LightResistance()) / 100.0;
				break;
			}
			// Flat defense is subtracted last, using magic defense for magic skills.
			var num2 = num - defender.Defense();
			if (!IsPhysical)
				num2 = num - defender.MagicDefense();
			// A result of zero or below becomes 1, e.g. 184 against defense 200 yields 1 instead
			// of -16.
			if (num2 <= 0.0)
				num2 = 1.0;
			return num2;
		}
	}
}
